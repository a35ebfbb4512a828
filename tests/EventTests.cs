/*
 * Tests CameraEvent. Activation needs an open event channel, and ExposureEnd arrives once per
 * frame while activated and stops after Deactivate. FrameTrigger arrives in trigger mode only
 * after a software trigger, and a second Activate of one type is refused. Events come in on
 * another thread, so handlers record into locked lists or set wait handles, and short sleeps let
 * late events arrive before counts are checked.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    public class EventTests
    {
        [Fact]
        public void ExposureEnd_IsRaisedForEachFrameUntilDeactivated()
        {
            using (TestRig rig = new TestRig())
            {
                CameraEvent events = rig.Device.camEvent;
                List<CameraEvent> senders = new List<CameraEvent>();
                events.ExposureEndReceived += (sender, e) => { lock (senders) senders.Add(sender); };
                AutoResetEvent received = new AutoResetEvent(false);
                Assert.Equal(CamApiStatus.Success, events.Open());
                // received is signalled for the activated type, alongside the managed
                // ExposureEndReceived handler.
                Assert.Equal(CamApiStatus.Success, events.Activate(CameraEventType.ExposureEnd, received));

                AutoResetEvent compEvent = new AutoResetEvent(false);
                int maxPayloadSize;
                // The stream is opened with 8 buffers and packet size 0, and compEvent is set for
                // each acquired image.
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Open(compEvent, 8, 0, out maxPayloadSize));
                // Two frames in MultiFrame mode should give two ExposureEnd events, hence two
                // entries for the same sender.
                Assert.Equal(CamApiStatus.Success, rig.Control.SetAcquisitionFrameCount(2));
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Start(CameraAcquisitionMode.MultiFrame));
                Assert.True(received.WaitOne(2000));
                // The wait on received returns at the first event, and the sleep lets the second
                // one arrive before Stop.
                Thread.Sleep(300);
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Stop());
                lock (senders)
                {
                    Assert.Equal(new[] { events, events }, senders);
                }

                Assert.Equal(CamApiStatus.Success, events.Deactivate(CameraEventType.ExposureEnd));
                // After Deactivate, a second two-frame run still signals compEvent but adds
                // nothing to senders.
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Start(CameraAcquisitionMode.MultiFrame));
                Assert.True(compEvent.WaitOne(2000));
                Thread.Sleep(100);
                lock (senders)
                {
                    Assert.Equal(2, senders.Count);
                }
            }
        }

        [Fact]
        public void FrameTrigger_ComesWithTheSoftwareTrigger()
        {
            using (TestRig rig = new TestRig())
            {
                CameraEvent events = rig.Device.camEvent;
                ManualResetEvent triggered = new ManualResetEvent(false);
                events.FrameTriggerReceived += (sender, e) => triggered.Set();
                Assert.Equal(CamApiStatus.Success, events.Open());
                Assert.Equal(CamApiStatus.Success, events.Activate(CameraEventType.FrameTrigger));
                // Activating a type that is already active gives AlreadyActivated.
                Assert.Equal(CamApiStatus.AlreadyActivated, events.Activate(CameraEventType.FrameTrigger));
                int maxPayloadSize;
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Open(out maxPayloadSize));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetTriggerMode(true));
                Assert.Equal(CamApiStatus.Success, rig.Device.camStream.Start());
                // In trigger mode, no frame trigger arrives within 200 ms of Start;
                // ExecuteSoftwareTrigger produces one.
                Assert.False(triggered.WaitOne(200));
                Assert.Equal(CamApiStatus.Success, rig.Control.ExecuteSoftwareTrigger());
                Assert.True(triggered.WaitOne(2000));
            }
        }

        [Fact]
        public void Activate_NeedsAnOpenEventChannel()
        {
            using (TestRig rig = new TestRig())
            {
                // Before Open, the event channel has no handle, so Activate gives
                // InvalidEventHandle.
                Assert.Equal(CamApiStatus.InvalidEventHandle, rig.Device.camEvent.Activate(CameraEventType.ExposureStart));
                Assert.Equal(CamApiStatus.Success, rig.Device.camEvent.Open());
                Assert.Equal(CamApiStatus.Success, rig.Device.camEvent.Activate(CameraEventType.ExposureStart));
            }
        }
    }
}
