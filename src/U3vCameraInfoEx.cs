namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// Extended Camera and Interface details for U3V Interface.
    /// </summary>
    public class U3vCameraInfoEx
    {
        /// <summary>
        /// Nothing in this class sets these values; assemblies outside this one only see them
        /// through the read-only properties.
        /// </summary>
        internal int portNumber;
        internal int hubNumber;
        internal string  deviceLocationPaths;

        /// <summary>
        /// Returns the Camera Port Number.
        /// </summary>
        public int PortNumber { get { return this.portNumber; } }
        /// <summary>
        /// Returns the Camera Hub Number.
        /// </summary>
        public int HubNumber { get { return this.hubNumber; } }
        /// <summary>
        /// Returns the Camera Device Location Paths.
        /// </summary>
        public string DeviceLocationPaths { get { return this.deviceLocationPaths; } }
    }
}
