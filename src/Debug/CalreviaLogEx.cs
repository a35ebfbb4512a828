using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;

using Calrevia.CalreviaCamAPI.NET;

namespace Calrevia.CalreviaCamAPI.NET.Debug
{
    /// <summary>
    ///The kind of log message 
    /// </summary>
    public enum CalreviaLogLevel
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

    /// <summary>
    /// Internal marker for where log output goes. Nothing in this file reads or sets it, so it does
    /// not track whether InitializeMemEx or InitializeFileEx has been called.
    /// </summary>
    internal enum CalreviaLogType
    {
        None,
        Memory
    }

    /// <summary>
    ///log kind of cameras
    /// </summary>
    public class CalreviaLogEx : IDisposable
    {
        /// <summary>
        /// Stays Unknown only until the constructor runs. Dispose sets it back to Unknown, and
        /// every later call then passes Unknown as the camera type.
        /// </summary>
        private CameraType cameraType = CameraType.Unknown;

        /// <summary>
        ///Constructor to use EX functions to log a camera of the specified type.
        /// </summary>
        /// <returns>
        ///N/A
        /// </returns>
        public CalreviaLogEx(CameraType camType)
        {
            // The camera type is stored once and cast to CAM_TYPE on every call. Its numeric value
            // must therefore match the native camera type values, with TypeAll at 0xFFFF and
            // Unknown at 0.
            cameraType = camType;
        }

        /// <summary>
        ///Destructor to use EX functions to log a camera of the specified type.
        /// </summary>
        ~CalreviaLogEx()
        {
            // The finalizer takes the false path. That path only resets the camera type and never
            // calls TerminateEx, so logging started through this object keeps running after it is
            // collected.
            this.Dispose(false);
        }

        /// <summary>
        ///Reserve memory for log output and start output to memory.
        /// </summary>
        /// <param name="bufferSize">Size of log output memory</param>
        /// <param name="level">Log output level</param>
        /// <returns>
        ///If the function succeeds, the return value is Success.
        ///If it fails, the return value is other than Success.
        /// </returns>
        public CamApiStatus InitializeMemEx(int bufferSize, CamLogLevel level)
        {
            // The buffer size is cast from int to UInt32 without a range check. A negative size
            // such as -1 reaches the native side as 4294967295. The level goes across as its
            // numeric value, from Debug 0 to Fatal 4.
            return (CamApiStatus)CalreviaCamApi._Log_InitializeMemEx((CAM_TYPE)this.cameraType,
                                                              (UInt32)(bufferSize),
                                                              (UInt32)(level));
        }

        /// <summary>
        ///Start log output to the specified file.
        /// </summary>
        /// <param name="filename">The name of log output file</param>
        /// <param name="bAppendMode">
        ///[true]  Specify to add to the existing file. 
        ///[false] To create a new file, delete the file of the same name
        ///</param>
        /// <param name="level">Log output level</param>
        /// <returns>
        ///If the function succeeds, the return value is Success.
        ///If it fails, the return value is other than Success.
        /// </returns>
        public unsafe CamApiStatus InitializeFileEx(String filename,
            [MarshalAs(UnmanagedType.U1)]Boolean bAppendMode, CamLogLevel level)
        {
            // The file name is copied into an unmanaged ANSI buffer, because the native call takes
            // a char pointer. Characters outside the system code page do not survive this
            // conversion.
            IntPtr pFilename = Marshal.StringToHGlobalAnsi(filename);
            CamApiStatus ret;
            // The try/finally frees the unmanaged copy even when the native call throws.
            try
            {
                // bAppendMode goes across as a single byte, per the U1 marshalling on the
                // parameter. The level is cast to UInt32 just as in InitializeMemEx.
                ret =
                    (CamApiStatus)CalreviaCamApi._Log_InitializeFileEx((CAM_TYPE)this.cameraType,
                                                                 (sbyte*)pFilename.ToPointer(),
                                                                 bAppendMode,
                                                                 (UInt32)(level));
            }
            finally
            {
                // The buffer must stay allocated until the native call returns. Freeing it any
                // earlier would leave the native side reading freed memory.
                Marshal.FreeHGlobal(pFilename);
            }

            return ret;
        }

        /// <summary>
        ///Stop log output. 
        /// </summary>
        /// <returns>
        ///If the function succeeds, the return value is Success.
        ///If it fails, the return value is other than Success.
        /// </returns>
        public CamApiStatus TerminateEx()
        {
            // Stops log output for this camera type only. Other types keep logging, since each
            // call is keyed by the stored camera type.
            return (CamApiStatus)CalreviaCamApi._Log_TerminateEx((CAM_TYPE)this.cameraType);
        }

        /// <summary>
        ///Output to log.
        /// </summary>
        /// <param name="level">Log output level</param>
        /// <param name="text">The log message to log</param>
        /// <returns>
        ///If the function succeeds, the return value is Success.
        ///If it fails, the return value is other than Success.
        /// </returns>
        public unsafe CamApiStatus WriteEx(CamLogLevel level, String text)
        {
            // The message is converted to an ANSI copy because the native writer takes a char
            // pointer. The copy is freed in the finally block after the call returns.
            IntPtr pText = Marshal.StringToHGlobalAnsi(text);
            CamApiStatus ret;
            try
            {
                // The status is held in a local variable so that the finally block can free the
                // copy before the method returns.
                ret =
                    (CamApiStatus)CalreviaCamApi._Log_WriteEx((CAM_TYPE)this.cameraType,
                                                        (UInt32)(level),
                                                        (sbyte*)pText.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(pText);
            }

            return ret;
        }

        /// <summary>
        ///Outputs the log existing in the internal buffer to an output destination.
        /// </summary>
        /// <returns>
        ///If the function succeeds, the return value is Success.
        ///If it fails, the return value is other than Success.
        /// </returns>
        public CamApiStatus MemFlushEx()
        {
            // Moves whatever the memory buffer currently holds to its output destination. It
            // applies only after InitializeMemEx for the same camera type.
            return (CamApiStatus)CalreviaCamApi._Log_MemFlushEx((CAM_TYPE)this.cameraType);
        }

        /// <summary>
        ///Export the log existing in the internal buffer to a file.
        /// </summary>
        /// <param name="filename">The name of log output file</param>
        /// <returns>
        ///If the function succeeds, the return value is Success.
        ///If it fails, the return value is other than Success.
        /// </returns>
        public unsafe CamApiStatus MemOutFileEx(String filename)
        {
            // Same string handling as InitializeFileEx: an ANSI copy that lives only for the
            // duration of the native call.
            IntPtr pFilename = Marshal.StringToHGlobalAnsi(filename);
            CamApiStatus ret;
            try
            {
                // MemOutFileEx maps to _Log_OutMemToFileEx. The public name and the native name
                // differ, so search for both when tracing callers.
                ret =
                    (CamApiStatus)CalreviaCamApi._Log_OutMemToFileEx((CAM_TYPE)this.cameraType,
                                                               (sbyte*)pFilename.ToPointer());
            }
            finally
            {
                Marshal.FreeHGlobal(pFilename);
            }

            return ret;
        }
        #region IDisposable メンバ

        /// <summary>
        /// This attribute lets the method see corrupted-state exceptions raised by native code. The
        /// current body makes no native calls, though.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches do the same thing. Neither one releases native log state; they only
            // clear the camera type.
            if (disposing)
            {
                cameraType = CameraType.Unknown;
            }
            else
            {
                cameraType = CameraType.Unknown;
            }
        }

        /// <summary>
        ///Release all resources used by this CalreviaLogEx.
        /// </summary>
        /// <returns>
        ///N/A
        /// </returns>
        public void Dispose()
        {
            // The true path marks the dispose as explicit. The finalizer uses the false path
            // instead.
            this.Dispose(true);
            // Suppressing finalization stops the finalizer from running Dispose(false) again after
            // an explicit Dispose.
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
