/*
 * Tests the camera system's enumeration, per-camera information, device creation by index or by
 * matching criteria, and the shared initialization state across several system objects. Each test
 * creates its own CameraSystem and calls Initialize before querying, except where a test shows
 * that one system's initialization serves another. Default initialization is expected to find two
 * cameras, a USB3 Vision one at index 0 and a GigE Vision one at index 1, and the later tests rely
 * on that order.
 */
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    public class SystemTests
    {
        [Fact]
        public void Initialize_FindsTheCamerasOfTheGivenTypes()
        {
            using (CameraSystem system = new CameraSystem())
            {
                int count;
                // Initializing with TypeAll finds both cameras. Terminate is needed before each
                // new Initialize with a different type filter.
                Assert.Equal(CamApiStatus.Success, system.Initialize(CameraType.TypeAll));
                Assert.Equal(CamApiStatus.Success, system.GetNumOfCameras(out count));
                Assert.Equal(2, count);
                Assert.Equal(CamApiStatus.Success, system.Terminate());
                foreach (CameraType type in new[] { CameraType.TypeU3v, CameraType.TypeGev })
                {
                    Assert.Equal(CamApiStatus.Success, system.Initialize(type));
                    Assert.Equal(CamApiStatus.Success, system.GetNumOfCameras(out count));
                    Assert.Equal(1, count);
                    CameraInfo info = null;
                    // After filtering by type, index 0 is that type's only camera, so indices
                    // count within the filtered list.
                    Assert.Equal(CamApiStatus.Success, system.GetCameraInformation(0, ref info));
                    Assert.Equal(type, info.CamType);
                    Assert.Equal(CamApiStatus.Success, system.Terminate());
                }
            }
        }

        [Fact]
        public void GetCameraInformation_ReadsEachPartOfTheRecord()
        {
            using (CameraSystem system = new CameraSystem())
            {
                Assert.Equal(CamApiStatus.Success, system.Initialize());
                // Default Initialize puts the USB3 Vision camera at index 0 and the GigE Vision
                // camera at index 1.
                CameraInfo u3v = null, gev = null;
                Assert.Equal(CamApiStatus.Success, system.GetCameraInformation(0, ref u3v));
                Assert.Equal(CamApiStatus.Success, system.GetCameraInformation(1, ref gev));

                Assert.Equal(CameraType.TypeU3v, u3v.CamType);
                Assert.Equal("Standin Optics", u3v.Manufacturer);
                Assert.Equal("SO-U640", u3v.ModelName);
                Assert.Equal("U640-000101", u3v.SerialNumber);
                Assert.Equal("u3v-cam", u3v.UserDefinedName);
                Assert.Equal("SO-640 Series", u3v.u3vCamInfo.FamilyName);
                Assert.Equal("1.2.0", u3v.u3vCamInfo.DeviceVersion);
                Assert.Equal(0xFFF1u, u3v.u3vCamInfo.AdapterVendorID);
                Assert.Equal(65536, u3v.u3vCamInfo.AdapterDfltMaxPacketSize);
                // Each record fills only the sub-record of its own transport; the other one stays
                // null.
                Assert.Null(u3v.gevCamInfo);

                Assert.Equal(CameraType.TypeGev, gev.CamType);
                Assert.Equal("G640-000202", gev.SerialNumber);
                Assert.Equal("SO-G640 (G640-000202)", gev.gevCamInfo.DisplayName);
                Assert.Equal(new byte[] { 0x02, 0x00, 0x5E, 0x10, 0x06, 0x40 }, gev.gevCamInfo.MACAddress);
                // The GigE Vision flags are read individually: link-local support is set,
                // link-local is not in use, and the persistent setting is in use.
                Assert.True(gev.gevCamInfo.SupportIP_LLA);
                Assert.False(gev.gevCamInfo.CurrentIP_LLA);
                Assert.True(gev.gevCamInfo.CurrentIP_Persistent);
                Assert.Equal(new byte[] { 127, 0, 0, 2 }, gev.gevCamInfo.IPAddress);
                Assert.Equal(new byte[] { 255, 0, 0, 0 }, gev.gevCamInfo.Subnet);
                Assert.Equal(new byte[] { 127, 0, 0, 1 }, gev.gevCamInfo.AdapterIPAddress);
                Assert.Equal("Loopback stand-in adapter", gev.gevCamInfo.AdapterDisplayName);
                Assert.Null(gev.u3vCamInfo);
            }
        }

        [Fact]
        public void CreateDeviceObjectFromInfo_MatchesEveryGivenCriterion()
        {
            using (CameraSystem system = new CameraSystem())
            {
                Assert.Equal(CamApiStatus.Success, system.Initialize());
                CameraDevice device = null;
                // The three arguments are matched as serial number, model name and user-defined
                // name, and a null argument is not compared. The same device variable is reused by
                // ref and overwritten on each success.
                Assert.Equal(CamApiStatus.Success, system.CreateDeviceObjectFromInfo("G640-000202", null, null, ref device));
                // CamIndex follows the enumeration order: the second camera's serial gives index
                // 1.
                Assert.Equal(1, device.CamIndex);
                Assert.Equal(CamApiStatus.Success, system.CreateDeviceObjectFromInfo(null, "SO-U640", "u3v-cam", ref device));
                Assert.Equal(0, device.CamIndex);
                // Every given criterion must match the same camera: a matching model with a
                // user-defined name that belongs to neither camera is refused.
                Assert.Equal(CamApiStatus.InvalidParameter, system.CreateDeviceObjectFromInfo(null, "SO-U640", "gev-cam", ref device));
                Assert.Equal(CamApiStatus.InvalidParameter, system.CreateDeviceObjectFromInfo("X-0", null, null, ref device));
                // Leaving all criteria null matches nothing and returns InvalidParameter.
                Assert.Equal(CamApiStatus.InvalidParameter, system.CreateDeviceObjectFromInfo(null, null, null, ref device));
            }
        }

        [Fact]
        public void CreateDeviceObject_RefusesAnIndexPastTheCameras()
        {
            using (CameraSystem system = new CameraSystem())
            {
                Assert.Equal(CamApiStatus.Success, system.Initialize());
                CameraDevice device = null;
                // With two cameras, valid indices are 0 and 1. Index 5 returns InvalidCameraIndex
                // and leaves the device null.
                Assert.Equal(CamApiStatus.InvalidCameraIndex, system.CreateDeviceObject(5, ref device));
                Assert.Null(device);
            }
        }

        [Fact]
        public void Dispose_TerminatesOnlyWithTheLastSystem()
        {
            CameraSystem first = new CameraSystem();
            using (CameraSystem second = new CameraSystem())
            {
                // Only the first system calls Initialize. The second, never initialized itself,
                // still reports two cameras below, so the initialization is shared.
                Assert.Equal(CamApiStatus.Success, first.Initialize());
                first.Dispose();
                // A second Dispose on the same object has no further effect: the second system
                // stays usable.
                first.Dispose();
                int count;
                Assert.Equal(CamApiStatus.Success, second.GetNumOfCameras(out count));
                Assert.Equal(2, count);
            }
            using (CameraSystem system = new CameraSystem())
            {
                int count;
                // Once both systems are disposed, a new system reports NotInitialize until it
                // calls Initialize itself.
                Assert.Equal(CamApiStatus.NotInitialize, system.GetNumOfCameras(out count));
            }
        }
    }
}
