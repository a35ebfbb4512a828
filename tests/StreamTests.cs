/*
 * Tests image acquisition through a device's camStream, using a rig that initializes the camera
 * system and creates device 0, opened unless asked otherwise. Each test sets up the stream through
 * the stream itself and through the rig's control. It attaches a Recorder, which collects what the
 * driver raises on its own thread, while the test thread polls the Recorder with a two-second
 * limit. Most tests go Open, control settings, Start, then Stop or Abort, and assert the returned
 * status at every step. Where a test must show that no further image arrives, it sleeps for
 * several frame periods at 100 frames per second and compares counts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    public class StreamTests
    {
        /// <summary>
        /// Keeps each acquired image and its first bytes. The handlers run on the driver's thread,
        /// so they only record: every call through the device stores its status in the device,
        /// and a call from the handler would change the status another thread's call returns.
        /// </summary>
        private sealed class Recorder
        {
            /// <summary>
            /// Images and FirstBytes are appended together under one lock, so index i in both lists
            /// belongs to the same acquired image.
            /// </summary>
            internal readonly List<ImageAcquiredEventArgs> Images = new List<ImageAcquiredEventArgs>();
            internal readonly List<byte[]> FirstBytes = new List<byte[]>();
            internal readonly List<ImageErrorReceivedEventArgs> Errors = new List<ImageErrorReceivedEventArgs>();
            /// <summary>
            /// Holds the BufferIndex of each busy report, in the order the reports arrive.
            /// </summary>
            internal readonly List<int> BusyBuffers = new List<int>();
            /// <summary>
            /// Every handler sets this event, but it only wakes WaitFor early. The condition is
            /// checked again on each pass anyway, so a merged or missed signal delays the check by
            /// at most 50 milliseconds.
            /// </summary>
            internal readonly AutoResetEvent Received = new AutoResetEvent(false);

            internal Recorder(CameraStream stream)
            {
                stream.ImageAcquired += (sender, e) =>
                {
                    // The first four pixel bytes are copied while the handler runs, so the test
                    // later reads them from a managed array instead of through BufferPointer.
                    byte[] bytes = new byte[4];
                    Marshal.Copy(e.ImageInfo.BufferPointer, bytes, 0, bytes.Length);
                    // Locks on the Recorder itself, the same object that Count and WaitFor lock,
                    // so the test thread never reads a list while a handler is adding to it.
                    lock (this) { Images.Add(e); FirstBytes.Add(bytes); }
                    Received.Set();
                };
                stream.ImageErrorReceived += (sender, e) => { lock (this) Errors.Add(e); Received.Set(); };
                stream.BufferBusyReceived += (sender, e) => { lock (this) BusyBuffers.Add(e.BufferIndex); Received.Set(); };
            }

            /// <summary>
            /// Reads the count under the lock for the same reason the handlers add under it.
            /// </summary>
            internal int Count { get { lock (this) return Images.Count; } }

            /// <summary>Waits until the condition holds, at most two seconds.</summary>
            internal bool WaitFor(Func<bool> condition)
            {
                // The deadline is fixed once, so repeated 50-millisecond waits cannot stretch the
                // total time past two seconds.
                DateTime end = DateTime.Now.AddSeconds(2);
                while (true)
                {
                    // The condition runs inside the lock, so it may read the lists directly, but
                    // it must not block, or the handlers would stall.
                    lock (this) { if (condition()) return true; }
                    // The condition is tested before the deadline, so one last check happens even
                    // after the time is up.
                    if (DateTime.Now > end) return false;
                    Received.WaitOne(50);
                }
            }
        }

        [Fact]
        public void Continuous_DeliversImagesOfTheSetFormat()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                // Sets a 320 by 240 region at X offset 16, and the ramp pattern then makes the
                // first pixel values depend on that offset.
                Assert.Equal(CamApiStatus.Success, rig.Control.SetRoi(320, 240, 16, 8));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetPixelFormat(CameraPixelFormat.Mono8));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetTestPattern(CameraTestPattern.HorizontalRamp));
                Recorder rec = new Recorder(stream);
                AutoResetEvent compEvent = new AutoResetEvent(false);
                int maxPayloadSize;
                // The event passed here is expected to be signalled by the time Stop returns, as
                // checked below.
                Assert.Equal(CamApiStatus.Success, stream.Open(compEvent, 8, 0, out maxPayloadSize));
                // The test expects 640 * 480 * 6 = 1,843,200 bytes even though the region is only
                // 320 by 240, so the reported maximum does not follow the region set before Open.
                Assert.Equal(640 * 480 * 6, maxPayloadSize);

                Assert.Equal(CamApiStatus.Success, stream.Start());
                Assert.True(rec.WaitFor(() => rec.Images.Count >= 3));
                Assert.Equal(CamApiStatus.Success, stream.Stop());
                // WaitOne(0) does not block: the event must already be signalled when Stop
                // returns.
                Assert.True(compEvent.WaitOne(0));

                CameraImageInfo image = rec.Images[0].ImageInfo;
                Assert.Equal(320, image.SizeX);
                Assert.Equal(240, image.SizeY);
                Assert.Equal(16, image.OffsetX);
                Assert.Equal(CameraPixelFormat.Mono8, image.PixelFormat);
                // Mono8 is one byte per pixel, so the size is 320 * 240 = 76,800 bytes.
                Assert.Equal(320 * 240, image.Size);
                // The expected bytes 16 to 19 match OffsetX 16, so the ramp values follow the
                // sensor column rather than the column within the region.
                Assert.Equal(new byte[] { 16, 17, 18, 19 }, rec.FirstBytes[0]);
                // ImageIDs must increase across consecutive deliveries.
                Assert.True(rec.Images[1].ImageInfo.ImageID > image.ImageID);
                Assert.True(rec.Images[2].ImageInfo.ImageID > rec.Images[1].ImageInfo.ImageID);
            }
        }

        [Fact]
        public void MultiFrame_DeliversTheFrameCount()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                Recorder rec = new Recorder(stream);
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, stream.Open(out maxPayloadSize));
                // A frame count of 2 at 100 frames per second gives one frame every 10
                // milliseconds.
                Assert.Equal(CamApiStatus.Success, rig.Control.SetAcquisitionFrameCount(2));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetAcquisitionFrameRate(100));
                Assert.Equal(CamApiStatus.Success, stream.Start(CameraAcquisitionMode.MultiFrame));
                Assert.True(rec.WaitFor(() => rec.Images.Count >= 2));
                // The wait lasts 200 milliseconds, about twenty frame periods, in which a third
                // frame would have arrived had the count not stopped acquisition.
                Thread.Sleep(200);
                Assert.Equal(2, rec.Count);
                // Stop still returns Success after the multi-frame run has already ended by
                // itself.
                Assert.Equal(CamApiStatus.Success, stream.Stop());
            }
        }

        [Fact]
        public void LockedBuffers_AreReportedBusyUntilUnlocked()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                Recorder rec = new Recorder(stream);
                int maxPayloadSize;
                // With 2 buffers, the valid indices are 0 and 1, which is why UnlockBuffer(2)
                // below is rejected.
                Assert.Equal(CamApiStatus.Success, stream.Open(null, 2, 0, out maxPayloadSize));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetAcquisitionFrameRate(100));
                Assert.Equal(CamApiStatus.Success, stream.Start());
                // Neither buffer is unlocked after its image is delivered, so once two images fill
                // both buffers, the next frame is reported as busy on buffer 0.
                Assert.True(rec.WaitFor(() => rec.BusyBuffers.Count >= 1));
                // Exactly two images were delivered before the busy report; no third image was
                // delivered while both buffers were held.
                Assert.Equal(2, rec.Count);
                Assert.Equal(0, rec.BusyBuffers[0]);
                Assert.Equal(CamApiStatus.Success, stream.UnlockBuffer(0));
                // Unlocking buffer 0 lets the next frame land there, which is why the third image
                // reports BufferIndex 0.
                Assert.True(rec.WaitFor(() => rec.Images.Count == 3));
                Assert.Equal(0, rec.Images[2].BufferIndex);
                Assert.Equal(CamApiStatus.InvalidParameter, stream.UnlockBuffer(2));
                Assert.Equal(CamApiStatus.Success, stream.Stop());
            }
        }

        [Fact]
        public void StopAndAbort_EndTheStream()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                Recorder rec = new Recorder(stream);
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, stream.Open(null, 32, 0, out maxPayloadSize));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetAcquisitionFrameRate(100));
                // Runs the same cycle twice on one open stream, ending it first with Stop and then
                // with Abort, so a restart after each kind of end is also tested.
                foreach (Func<CamApiStatus> end in new Func<CamApiStatus>[] { stream.Stop, stream.Abort })
                {
                    Assert.Equal(CamApiStatus.Success, stream.Start());
                    // A second Start while acquisition is running returns Busy instead of
                    // restarting.
                    Assert.Equal(CamApiStatus.Busy, stream.Start());
                    // The baseline is taken per cycle, so the second cycle must deliver an image
                    // of its own.
                    int before = rec.Count;
                    Assert.True(rec.WaitFor(() => rec.Images.Count > before));
                    Assert.Equal(CamApiStatus.Success, end());
                    // The count is taken after the ending call returns, so any image delivered
                    // after that point fails the check below. 100 milliseconds is about ten frame
                    // periods.
                    int after = rec.Count;
                    Thread.Sleep(100);
                    Assert.Equal(after, rec.Count);
                }
            }
        }

        [Fact]
        public void Start_IsRefusedOnADeviceOpenedForReading()
        {
            // The rig leaves the device unopened, so it can be opened here with
            // CameraAccessMode.Open instead of the default Open() call.
            using (TestRig rig = new TestRig(0, false))
            {
                Assert.Equal(CamApiStatus.Success, rig.Device.Open(true, null, CameraAccessMode.Open));
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Open(out maxPayloadSize));
                // The stream itself opens, but Start returns Unsuccessful in this access mode.
                Assert.Equal(CamApiStatus.Unsuccessful, rig.Device.camStream.Start());
            }
        }

        [Fact]
        public void TriggerMode_WaitsForTheSoftwareTrigger()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                Recorder rec = new Recorder(stream);
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, stream.Open(out maxPayloadSize));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetTriggerMode(true));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetTriggerSource(CameraTriggerSource.Software));
                Assert.Equal(CamApiStatus.Success, stream.Start());
                // Trigger mode is on with a software source, so no frame may arrive during 200
                // milliseconds without a trigger.
                Thread.Sleep(200);
                Assert.Equal(0, rec.Count);
                // SetWidth returns NotWritable once acquisition has started.
                Assert.Equal(CamApiStatus.NotWritable, rig.Control.SetWidth(640));
                Assert.Equal(CamApiStatus.Success, rig.Control.ExecuteSoftwareTrigger());
                Assert.True(rec.WaitFor(() => rec.Images.Count == 1));
                // Each trigger yields exactly one image; the extra wait shows that no second image
                // follows.
                Thread.Sleep(100);
                Assert.Equal(1, rec.Count);
            }
        }

        [Fact]
        public void RemovingTheCamera_FlushesTheStream()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                Recorder rec = new Recorder(stream);
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, stream.Open(out maxPayloadSize));
                Assert.Equal(CamApiStatus.Success, stream.Start());
                Assert.True(rec.WaitFor(() => rec.Images.Count >= 1));
                // Unplugs camera index 0 while it is streaming; a return of 0 is expected.
                Assert.Equal(0, TestRig._Stub_RemoveCamera(0));
                // The removal is reported once through ImageErrorReceived, not through
                // ImageAcquired.
                Assert.True(rec.WaitFor(() => rec.Errors.Count == 1));
                Assert.Equal(CamApiStatus.FlushedByCameraRemove, rec.Errors[0].ErrorStatus);
            }
        }

        [Fact]
        public void RingBufferCount_MustBeInItsRange()
        {
            using (TestRig rig = new TestRig(0, false))
            {
                // Only the two values just outside the range are checked: 1 and 513 are both
                // rejected. The rig is left unopened for this call.
                Assert.Equal(CamApiStatus.InvalidParameter, CameraStreamEx.SetApiInternalStrmRingBufferCount(1));
                Assert.Equal(CamApiStatus.InvalidParameter, CameraStreamEx.SetApiInternalStrmRingBufferCount(513));
            }
        }

        [Fact]
        public void ChunkAttachBuffer_NeedsChunkModeAndAFrameSizedBuffer()
        {
            using (TestRig rig = new TestRig())
            {
                CameraStream stream = rig.Device.camStream;
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, stream.Open(out maxPayloadSize));
                IntPtr buffer = Marshal.AllocHGlobal(640 * 480);
                try
                {
                    // The checks run in a fixed order: a zero pointer returns InvalidParameter
                    // before chunk mode is checked, and with chunk mode off a valid buffer returns
                    // NotReady.
                    Assert.Equal(CamApiStatus.InvalidParameter, stream.ChunkAttachBuffer(IntPtr.Zero, 640 * 480));
                    Assert.Equal(CamApiStatus.NotReady, stream.ChunkAttachBuffer(buffer, 640 * 480));
                    Assert.Equal(CamApiStatus.Success, rig.Control.SetChunkModeActive(true));
                    // With chunk mode on, 307,199 bytes, one less than 640 * 480, returns
                    // BufferTooSmall, and exactly 307,200 bytes is accepted.
                    Assert.Equal(CamApiStatus.BufferTooSmall, stream.ChunkAttachBuffer(buffer, 640 * 480 - 1));
                    Assert.Equal(CamApiStatus.Success, stream.ChunkAttachBuffer(buffer, 640 * 480));
                }
                finally
                {
                    // The unmanaged block is freed even when an assertion throws, and before the
                    // rig is disposed.
                    Marshal.FreeHGlobal(buffer);
                }
            }
        }
    }
}
