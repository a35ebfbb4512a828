/*
 * Tests the CameraDevice lifecycle on a TestRig: open and close, refusing a second open of one
 * camera, closing by Dispose and by system Terminate, the Removed notification, pipe reset by
 * camera type, and calls on an unopened device. Here index 0 reports TypeU3v and index 1 TypeGev.
 * With TestRig(0, false) each test opens rig.Device itself, while TestRig() hands over a device
 * already open, as the AlreadyOpened result for a second object on index 0 shows.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    public class DeviceTests
    {
        [Fact]
        public void Open_GivesAHandleAndTheCameraType_AndCloseLetsItOpenAgain()
        {
            using (TestRig rig = new TestRig(0, false))
            {
                CameraDevice gev = null;
                // Two different cameras can be open at the same time.
                Assert.Equal(CamApiStatus.Success, rig.System.CreateDeviceObject(1, ref gev));
                Assert.Equal(CamApiStatus.Success, rig.Device.Open());
                Assert.Equal(CamApiStatus.Success, gev.Open());
                Assert.True(rig.Device.IsOpen);
                Assert.NotEqual(0ul, rig.Device.CamHandle);
                Assert.Equal(CameraType.TypeU3v, rig.Device.CamType);
                Assert.Equal(CameraType.TypeGev, gev.CamType);

                // Close followed by Open on the same object opens it again.
                Assert.Equal(CamApiStatus.Success, rig.Device.Close());
                Assert.False(rig.Device.IsOpen);
                Assert.Equal(CamApiStatus.Success, rig.Device.Open());
                Assert.True(rig.Device.IsOpen);
            }
        }

        [Fact]
        public void Open_RefusesACameraThatIsAlreadyOpen()
        {
            using (TestRig rig = new TestRig())
            {
                CameraDevice second = null;
                Assert.Equal(CamApiStatus.Success, rig.System.CreateDeviceObject(0, ref second));
                // A second object for a camera already open is refused and stays closed.
                Assert.Equal(CamApiStatus.AlreadyOpened, second.Open());
                Assert.False(second.IsOpen);
            }
        }

        [Fact]
        public void DisposeAndTerminate_CloseAnOpenDevice()
        {
            using (TestRig rig = new TestRig())
            {
                // Dispose closes the device and frees index 0 for a new object, which Terminate
                // then closes as well.
                rig.Device.Dispose();
                Assert.False(rig.Device.IsOpen);
                CameraDevice again = null;
                Assert.Equal(CamApiStatus.Success, rig.System.CreateDeviceObject(0, ref again));
                Assert.Equal(CamApiStatus.Success, again.Open());

                Assert.Equal(CamApiStatus.Success, rig.System.Terminate());
                Assert.False(again.IsOpen);
            }
        }

        [Fact]
        public void RemovingTheCamera_RaisesRemovedOnce_AndLaterCallsGetNoAnswer()
        {
            using (TestRig rig = new TestRig(0, false))
            {
                AutoResetEvent removedEvent = new AutoResetEvent(false);
                ManualResetEvent raised = new ManualResetEvent(false);
                List<CameraDevice> senders = new List<CameraDevice>();
                // The handler runs on another thread, so senders is locked and raised signals that
                // the handler has run.
                rig.Device.Removed += (sender, e) => { lock (senders) senders.Add(sender); raised.Set(); };
                // The removedEvent given to Open is signalled as well as the Removed event.
                Assert.Equal(CamApiStatus.Success, rig.Device.Open(true, removedEvent, CameraAccessMode.Control));

                Assert.Equal(0, TestRig._Stub_RemoveCamera(0));
                Assert.True(removedEvent.WaitOne(2000));
                Assert.True(raised.WaitOne(2000));
                // The pause gives a duplicate Removed time to arrive, so the list check below can
                // show it was raised only once.
                Thread.Sleep(200);
                lock (senders)
                {
                    Assert.Equal(new[] { rig.Device }, senders);
                }
                // After removal, calls on the device give CameraNotResponding.
                Assert.Equal(CamApiStatus.CameraNotResponding, rig.Device.SetHeartbeat(true, 3000));
            }
        }

        [Fact]
        public void PipeCalls_AreForTheU3vCameraOnly()
        {
            using (TestRig rig = new TestRig())
            {
                CameraDevice gev = null;
                rig.System.CreateDeviceObject(1, ref gev);
                Assert.Equal(CamApiStatus.Success, gev.Open());
                // ResetPipe succeeds on the u3v camera but gives NotImplemented on the gev one,
                // while SetHeartbeat succeeds on gev.
                Assert.Equal(CamApiStatus.Success, rig.Device.ResetPipe(U3vCameraPipe.DeviceStreamingInterface));
                Assert.Equal(CamApiStatus.NotImplemented, gev.ResetPipe(U3vCameraPipe.DeviceStreamingInterface));
                Assert.Equal(CamApiStatus.Success, gev.SetHeartbeat(true, 3000));
            }
        }

        [Fact]
        public void CallsOnADeviceThatIsNotOpen_GiveInvalidCameraHandle()
        {
            using (TestRig rig = new TestRig(0, false))
            {
                // On an unopened device, both ResetPort and Close give InvalidCameraHandle.
                Assert.Equal(CamApiStatus.InvalidCameraHandle, rig.Device.ResetPort());
                Assert.Equal(CamApiStatus.InvalidCameraHandle, rig.Device.Close());
            }
        }
    }
}
