using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// CameraDevice class is open/close control of a Camera. Open a camera using CameraSystem.CreateDeviceObject.
    /// </summary>
    public partial class CameraDevice : IDisposable
    {
        /// <summary>
        /// The Event is generated when the Camera is closed.
        /// Sets some process of event handler when the Camera connection is lost.
        /// </summary>
        public event RemovedEventHandler Removed;
        /// <summary>
        /// The delegate is copied to a local first, so a handler that unsubscribes on another
        /// thread between the null check and the call cannot cause a null call.
        /// </summary>
        protected void raise_Removed(CameraDevice value0, EventArgs value1)
        {
            RemovedEventHandler eventHandler = this.Removed;
            if (eventHandler != null)
            {
                eventHandler(value0, value1);
            }
        }

        private int camIndex;
        private unsafe void* removedEvent;
        private unsafe void* threadTerminateEvent;
        private CameraSystem parent;
        private bool isOpen;

        private System.Threading.Thread eventMonitoringThread;
        private bool bMonitoringThreadTerminated;
        private System.Threading.AutoResetEvent closeResetEvent;

        internal ulong camHandle;
        internal CamApiStatus lastStatus;
        internal bool isStartedStrm;
        internal bool isRemoved;
        internal CameraType camType;
        internal CameraAccessMode accessMode;

        /// <summary>
        /// The access method to camera stream
        /// </summary>
        public CameraStream camStream;
        /// <summary>
        /// The access method to camera event
        /// </summary>
        public CameraEvent camEvent;
        /// <summary>
        /// The access method to camera control
        /// </summary>
        public CameraControl camControl;
        /// <summary>
        /// The access method to camera GenApi nodemap
        /// </summary>
        public GenApiWrapper genApi;

        internal unsafe CameraDevice(CameraSystem parent, int index)
        {
            this.parent = parent;
            this.camIndex = index;
            this.removedEvent = (void*)0;
            this.eventMonitoringThread = null;
            this.isOpen = false;
            this.isStartedStrm = false;
            this.camType = CameraType.Unknown;
            this.isRemoved = false;

            // The reset event starts signaled, so the first wait passes without blocking.
            this.closeResetEvent = new AutoResetEvent(true);

            // The helper objects are created once here and keep a reference back to this device
            // for its whole lifetime.
            camStream = new CameraStream(this);
            camEvent = new CameraEvent(this);
            camControl = new CameraControl(this);
            this.genApi = new GenApiWrapper(this);
       }

        #region IDisposable Members
        /// <summary>
        /// Disposes and Close the Camera and delete this object.
        /// Call this method as the Camera is finished to be handled.
        /// </summary>
        private void DisposeInternal()
        {
            FinalizeInternal();
        }

        /// <summary>
        /// This attribute lets exceptions that signal a corrupted process state be caught during
        /// cleanup, because teardown touches native resources.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                //managed and unmanaged
                DisposeInternal();
            }
            else
            {
                //unmanaged
                FinalizeInternal();
            }
        }

        /// <summary>
        /// Disposes and Close the Camera and delete this object.
        /// Call this method as the Camera is finished to be handled.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped after an explicit Dispose, so cleanup does not run a second
            // time from the finalizer.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the CameraType.
        /// </summary>
        public CameraType CamType { get { return this.camType; } }
        /// <summary>
        /// Returns the Index; that is an index action by CameraSystem.CreateDeviceObject.
        /// </summary>
        public int CamIndex { get { return this.camIndex; } }
        /// <summary>
        /// Returns TRUE when the camera is open.
        /// </summary>
        public bool IsOpen { [return: MarshalAs(UnmanagedType.U1)] get { return this.isOpen; } }
        /// <summary>
        /// Returns the CamHandle, that it is used for Genicam API.
        /// </summary>
        public ulong CamHandle { get { return this.camHandle; } }

        /// <summary>
        /// Open the Camera for writable access.
        /// </summary>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public CamApiStatus Open()
        {
            // The parameterless overload always opens the camera with Control access.
            return this.Open(true, null, CameraAccessMode.Control); 
        }

        /// <summary>
        ///  SetHeartbeat
        /// </summary>
        public CamApiStatus SetHeartbeat([MarshalAs(UnmanagedType.U1)] bool enable, int hbTimeout)
        {
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.SetHeartbeat, camHandle=0x{0}, enable={1}, hbTimeout={2}", this.camHandle.ToString("X16"), enable, hbTimeout));
            }
            // The result is stored in lastStatus before it is returned, so the latest native
            // status can still be read later. A negative timeout is cast to a very large unsigned
            // value.
            lastStatus = (CamApiStatus)Module1._Cam_SetHeartbeat(this.camHandle, enable, (System.UInt32)hbTimeout); ;
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.SetHeartbeat"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  ResetPort
        /// </summary>
        public CamApiStatus ResetPort()
        {
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.ResetPort, camHandle=0x{0}", this.camHandle.ToString("X16")));
            }
            lastStatus = (CamApiStatus)Module1._Cam_ResetPort(this.camHandle); ;
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.ResetPort"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  AbortPipe
        /// </summary>
        public CamApiStatus AbortPipe(U3vCameraPipe pipe)
        {
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.AbortPipe, camHandle=0x{0}, pipe={1}", this.camHandle.ToString("X16"), pipe));
            }
            // U3vCameraPipe is cast straight to the native flag type, so the numbers of the two
            // enums must stay the same.
            lastStatus = (CamApiStatus)Module1._Cam_AbortPipe(this.camHandle, (_CAM_IF_FLG)pipe); ;
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.AbortPipe"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  ResetPipe
        /// </summary>
        public CamApiStatus ResetPipe(U3vCameraPipe pipe)
        {
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.ResetPipe, camHandle=0x{0}, pipe={1}", this.camHandle.ToString("X16"), pipe));
            }
            lastStatus = (CamApiStatus)Module1._Cam_ResetPipe(this.camHandle, (_CAM_IF_FLG)pipe); ;
            if (Module1.g_bLogInit)
            {
                Module1.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.ResetPipe"));
            }
            return lastStatus;
        }
        #endregion
    }
}
