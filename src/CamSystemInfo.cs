using System;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// System information of the Camera interfaces.
    /// </summary>
    public class CamSystemInfo
    {
        private string apiDllVersion;
        private string dnetDllVersion;
        /// <summary>
        /// U3V System specific information.
        /// </summary>
        public U3vSystemInfo u3vInfo;
        /// <summary>
        /// GEV System specific information.
        /// </summary>
        public GevSystemInfo gevInfo;

        /// <summary>
        /// Returns the API dll Version.
        /// </summary>
        public string APIDllVersion { get { return this.apiDllVersion; } }
        /// <summary>
        /// Returns the .NET API dll Version.
        /// </summary>
        public string APIDNetDllVersion { get { return this.dnetDllVersion; } }
    }
}
