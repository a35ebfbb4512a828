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
        protected void raise_Removed(CameraDevice sender, EventArgs args)
        {
            RemovedEventHandler eventHandler = this.Removed;
            if (eventHandler != null)
            {
                eventHandler(sender, args);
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
        /// Closes the Camera when it is open and disposes the helper objects.
        /// </summary>
        private void FinalizeInternal()
        {
            if (this.isOpen)
            {
                Close();
            }
            camStream.Dispose();
            camEvent.Dispose();
            camControl.Dispose();
            genApi.Dispose();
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
        /// Open the Camera.
        /// </summary>
        /// <param name="useGenApi">TRUE to use the GenApi nodemap of the Camera.</param>
        /// <param name="removedEvent">The event that is set when the Camera is removed; it can be null.</param>
        /// <param name="accessMode">The access mode of the Camera.</param>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public unsafe CamApiStatus Open([MarshalAs(UnmanagedType.U1)] bool useGenApi, AutoResetEvent removedEvent, CameraAccessMode accessMode)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.Open, camIndex={0}, useGenApi={1}, accessMode={2}", this.camIndex, useGenApi, accessMode));
            }
            void* removedSignal;
            void* terminateSignal;
            CalreviaCamApi._Misc_CreateSignal(&removedSignal);
            CalreviaCamApi._Misc_CreateSignal(&terminateSignal);
            ulong handle;
            lastStatus = (CamApiStatus)CalreviaCamApi._Cam_Open((uint)this.camIndex, &handle, removedSignal, useGenApi, (uint)accessMode);
            if (lastStatus == CamApiStatus.Success)
            {
                this.camHandle = handle;
                this.removedEvent = removedSignal;
                this.threadTerminateEvent = terminateSignal;
                this.isOpen = true;
                this.isRemoved = false;
                this.accessMode = accessMode;
                CameraInfo info = null;
                if (this.parent.GetCameraInformation(this.camIndex, ref info) == CamApiStatus.Success)
                {
                    this.camType = info.CamType;
                }
                this.parent.AnnounceOpenCamera(this);
                this.bMonitoringThreadTerminated = false;
                this.eventMonitoringThread = new System.Threading.Thread(() => this.MonitorEvents(removedEvent));
                this.eventMonitoringThread.IsBackground = true;
                this.eventMonitoringThread.Start();
            }
            else
            {
                CalreviaCamApi._Misc_CloseSignal(removedSignal);
                CalreviaCamApi._Misc_CloseSignal(terminateSignal);
            }
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.Open, camHandle=0x{0}", this.camHandle.ToString("X16")));
            }
            return lastStatus;
        }

        /// <summary>
        /// Waits for the removal of the Camera until the terminate signal comes.
        /// </summary>
        private unsafe void MonitorEvents(AutoResetEvent removedEvent)
        {
            void** signals = stackalloc void*[2];
            signals[0] = this.removedEvent;
            signals[1] = this.threadTerminateEvent;
            uint index;
            while (CalreviaCamApi._Misc_WaitForSignals(2, signals, 0xFFFFFFFF, &index) == (int)CamApiStatus.Success && index == 0)
            {
                this.isRemoved = true;
                if (removedEvent != null)
                {
                    removedEvent.Set();
                }
                raise_Removed(this, EventArgs.Empty);
            }
            this.bMonitoringThreadTerminated = true;
        }

        /// <summary>
        /// Close the Camera, with its stream and event channels.
        /// </summary>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public unsafe CamApiStatus Close()
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.Close, camHandle=0x{0}", this.camHandle.ToString("X16")));
            }
            this.closeResetEvent.WaitOne();
            try
            {
                this.camStream.ReleaseInstance();
                this.camEvent.ReleaseInstance();
                lastStatus = (CamApiStatus)CalreviaCamApi._Cam_Close(this.camHandle);
                if (this.eventMonitoringThread != null)
                {
                    CalreviaCamApi._Misc_SetSignal(this.threadTerminateEvent);
                    this.eventMonitoringThread.Join();
                    this.eventMonitoringThread = null;
                    CalreviaCamApi._Misc_CloseSignal(this.removedEvent);
                    CalreviaCamApi._Misc_CloseSignal(this.threadTerminateEvent);
                    this.removedEvent = (void*)0;
                    this.threadTerminateEvent = (void*)0;
                }
                if (this.isOpen)
                {
                    this.isOpen = false;
                    this.isStartedStrm = false;
                    this.camHandle = 0;
                    this.parent.AnnounceCloseCamera(this);
                }
            }
            finally
            {
                this.closeResetEvent.Set();
            }
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.Close"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  SetHeartbeat
        /// </summary>
        public CamApiStatus SetHeartbeat([MarshalAs(UnmanagedType.U1)] bool enable, int hbTimeout)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.SetHeartbeat, camHandle=0x{0}, enable={1}, hbTimeout={2}", this.camHandle.ToString("X16"), enable, hbTimeout));
            }
            // The result is stored in lastStatus before it is returned, so the latest native
            // status can still be read later. A negative timeout is cast to a very large unsigned
            // value.
            lastStatus = (CamApiStatus)CalreviaCamApi._Cam_SetHeartbeat(this.camHandle, enable, (System.UInt32)hbTimeout);
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.SetHeartbeat"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  ResetPort
        /// </summary>
        public CamApiStatus ResetPort()
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.ResetPort, camHandle=0x{0}", this.camHandle.ToString("X16")));
            }
            lastStatus = (CamApiStatus)CalreviaCamApi._Cam_ResetPort(this.camHandle);
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.ResetPort"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  AbortPipe
        /// </summary>
        public CamApiStatus AbortPipe(U3vCameraPipe pipe)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.AbortPipe, camHandle=0x{0}, pipe={1}", this.camHandle.ToString("X16"), pipe));
            }
            // U3vCameraPipe is cast straight to the native flag type, so the numbers of the two
            // enums must stay the same.
            lastStatus = (CamApiStatus)CalreviaCamApi._Cam_AbortPipe(this.camHandle, (_CAM_IF_FLG)pipe);
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.AbortPipe"));
            }
            return lastStatus;
        }

        /// <summary>
        ///  ResetPipe
        /// </summary>
        public CamApiStatus ResetPipe(U3vCameraPipe pipe)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraDevice.ResetPipe, camHandle=0x{0}, pipe={1}", this.camHandle.ToString("X16"), pipe));
            }
            lastStatus = (CamApiStatus)CalreviaCamApi._Cam_ResetPipe(this.camHandle, (_CAM_IF_FLG)pipe);
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraDevice.ResetPipe"));
            }
            return lastStatus;
        }
        #endregion
    }
}
