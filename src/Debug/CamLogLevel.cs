using System.Runtime.ExceptionServices;
using System.Security.Permissions;

using Calrevia.CalreviaCamAPI.NET;

namespace Calrevia.CalreviaCamAPI.NET.Debug
{
    /// <summary>
    ///The kind of log message 
    /// </summary>
    public enum CamLogLevel
    {
        /// <summary>
        ///Errors that cannot continue processing
        /// </summary>
        Fatal = 0x04,

        /// <summary>
        ///Warnings that might interrupt processing
        /// </summary>
        Warn = 0x02,

        /// <summary>
        ///Processing information
        /// </summary>
        Info = 0x01,

        /// <summary>
        ///Debug information
        /// </summary>
        Debug = 0x00,

        /// <summary>
        ///Errors that can continue processing
        /// </summary>
        Error = 0x03
    }
}
