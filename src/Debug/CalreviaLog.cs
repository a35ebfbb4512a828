using System;
using System.Runtime.InteropServices; 

namespace Calrevia.CalreviaCamAPI.NET.Debug
{
	/// <summary>
    /// This is a class that supports log function with a CalreviaCamAPI .NET.
    /// </summary>
    /// <remarks>
    /// CalreviaCamAPI.DLL output the debugging text messages to log files or the debugger output.
    /// The log level can be user define with 'Debug.Level' key of the CalreviaCamApi.ini.
    /// Maximum log file size can be user define with 'Debug.FileSize' key of the CalreviaCamApi.ini.
    /// </remarks>
    public class CalreviaLog
    {
        /// <summary>
        /// Writes log text messages to log files or the debugger output.
        /// </summary>
        /// <param name="logLevel">text messages which describes the logging level.</param>
        /// <param name="text">text messages which describes the opinion. 
        /// To avoid performance degradation such as logging, logging capacity per second is limited.
        /// </param>
        /// <returns>the execution status of this method.</returns>
        /// <remarks>
        /// Log names are CalreviaCamApiLog_xxx.log in case of mono library and CalreviaCamApiLog_xxx_866_x86.log in case of .net library.
        /// 'xxx' is a process ID of the application.
        /// </remarks>
        public static unsafe CamApiStatus Write(CalreviaLogLevel logLevel, String text)
		{
			// The text is copied to unmanaged ANSI memory that this method owns, and the finally
			// block frees it even when the native write throws.
			SByte* pszText			= 
				(SByte*)(void *)Marshal.StringToHGlobalAnsi(text);
			try
			{
				return CalreviaCamApi._WriteLog(
                			logLevel, false, pszText);
			}
			finally
			{
				Marshal.FreeHGlobal((IntPtr)pszText);
			}
		}

		/// <summary>
		/// Opens the API log: the ENTER/EXIT lines are written once the native library loads.
		/// </summary>
		internal static void OpenDebugLog()
		{
			CalreviaCamApi.g_bLogInit = (CalreviaCamApi.CalreviaCamApiDLL_Load() == 0);
		}

		/// <summary>
		/// Closes the API log; no ENTER/EXIT line is written afterwards.
		/// </summary>
		internal static void CloseDebugLog()
		{
			CalreviaCamApi.g_bLogInit = false;
		}
    }
}
