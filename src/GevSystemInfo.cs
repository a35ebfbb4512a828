using System;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// System and Interface details for GEV Interface.
    /// </summary>
    public class GevSystemInfo
    {
        /// <summary>
        /// These strings are only set from inside the library and are null until that happens.
        /// </summary>
        private string driverVersion;
        private string dllVersion;
        private string dllExVersion;

        /// <summary>
        /// Returns the As200.sys Version.
        /// </summary>
        public string DriverVersion { get { return this.driverVersion; } }
        /// <summary>
        /// Returns the CalreviaCamAPI64gc.dll Version.
        /// </summary>
        public string DllVersion { get { return this.dllVersion; } }
        /// <summary>
        /// Returns the CalreviaCamAPI64gcEx.dll Version.
        /// </summary>
        public string DllExVersion { get { return this.dllExVersion; } }
    }
}
