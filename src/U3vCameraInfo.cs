using System;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// Camera and Interface details for U3V Interface.
    /// </summary>
    public class U3vCameraInfo
    {
        /// <summary>
        /// Every field is set once in the constructor and never changed afterwards, so an instance
        /// is a snapshot taken at enumeration time.
        /// </summary>
        private string familyName;
        private string deviceVersion;
        private string manufacturerInfo;
        private uint adapterVendorID;
        private uint adapterDeviceID;
        private int adapterDfltMaxPacketSize;

        /// <summary>
        /// Returns the Camera Family Name.
        /// </summary>
        public string FamilyName { get { return this.familyName; } }
        /// <summary>
        /// Returns the Camera Device Version.
        /// </summary>
        public string DeviceVersion { get { return this.deviceVersion; } }
        /// <summary>
        /// Returns the Camera Manufacturer Information.
        /// </summary>
        public string ManufacturerInfo { get { return this.manufacturerInfo; } }
        /// <summary>
        /// Returns the USB Adapter Vendor ID.
        /// </summary>
        public uint AdapterVendorID { get { return this.adapterVendorID; } }
        /// <summary>
        /// Returns the USB Adapter Device ID.
        /// </summary>
        public uint AdapterDeviceID { get { return this.adapterDeviceID; } }
        /// <summary>
        /// Returns the USB Adapter Default Maximum Packet Size.
        /// </summary>
        public int AdapterDfltMaxPacketSize { get { return this.adapterDfltMaxPacketSize; } }

        /// <summary>
        /// Constructor; it is internal constructor.
        /// You can only get U3vCameraInfo via CameraInfo.
        /// CameraInfo can be obtained from CameraSystem.GetCameraInformation.
        /// </summary>
        /// <param name="pUniCamInfo">CameraInfo pointer</param>
        internal unsafe U3vCameraInfo(_CAM_INFO* pUniCamInfo)
        {
            // The native record is read by fixed byte offsets, so these numbers must match the
            // native structure layout exactly. The three strings start at 260, 324 and 388, 64
            // bytes apart, and each is read up to its first zero byte.
            this.familyName = new string((sbyte*)(pUniCamInfo) + 260);
            this.deviceVersion = new string((sbyte*)(pUniCamInfo) + 324);
            this.manufacturerInfo = new string((sbyte*)(pUniCamInfo) + 388);
            // The three numeric fields sit back to back at 452, 456 and 460, four bytes each, so
            // 464 is where the record continues for the GEV part.
            this.adapterVendorID = *((uint*)((byte*)pUniCamInfo + 452));
            this.adapterDeviceID = *((uint*)((byte*)pUniCamInfo + 456));
            this.adapterDfltMaxPacketSize = *((int*)((byte*)pUniCamInfo + 460));
        }
    }
}
