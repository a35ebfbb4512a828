using System;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// System and Interface details for U3V Interface.
    /// </summary>
    public class U3vSystemInfo
    {
        /// <summary>
        /// Nothing in this class sets these version strings; they stay null until code elsewhere in
        /// this library fills them.
        /// </summary>
        private string driverVersion;
        private string dllVersion;
        private string dllExVersion;

        /// <summary>
        /// Returns the USB Driver Version.
        /// </summary>
        public string DriverVersion { get { return this.driverVersion; } }
        /// <summary>
        /// Returns the CalreviaCamAPI6433.dll Version.
        /// </summary>
        public string DllVersion { get { return this.dllVersion; } }
        /// <summary>
        /// Returns the CalreviaCamAPI6433Ex.dll Version.
        /// </summary>
        public string DllExVersion { get { return this.dllExVersion; } }
    }
}
