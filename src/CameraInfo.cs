namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// Camera Information (Read Only).
    /// This information is used from CameraSystem.GetCameraInformation.
    /// </summary>
    public class CameraInfo
    {
        /// <summary>
        /// These fields are internal so that enumeration code in this assembly can fill them;
        /// callers only get read access through the properties.
        /// </summary>
        internal CameraType camType;
        internal string manufacturer;
        internal string modelName;
        internal string serialNumber;
        internal string userDefinedName;
        /// <summary>
        /// U3V Camera specific information.
        /// </summary>
        public U3vCameraInfo u3vCamInfo;
        /// <summary>
        /// GEV Camera specific information.
        /// </summary>
        public GevCameraInfo gevCamInfo;

        /// <summary>
        /// Returns the CameraType.
        /// </summary>
        public CameraType CamType { get { return this.camType;} }
        /// <summary>
        /// Returns the Manufacturer of the Camera.
        /// </summary>
        public string Manufacturer { get { return this.manufacturer; } }
        /// <summary>
        /// Returns the ModelName of the Camera.
        /// </summary>
        public string ModelName { get { return this.modelName; } }
        /// <summary>
        /// Returns the SerialNumber of the Camera.
        /// </summary>
        public string SerialNumber { get { return this.serialNumber; } }
        /// <summary>
        /// Returns the UserDefinedName of the Camera.
        /// </summary>
        public string UserDefinedName { get { return this.userDefinedName; } }

    }
}
