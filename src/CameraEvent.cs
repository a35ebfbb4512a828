namespace Calrevia.CalreviaCamAPI.NET
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    public partial class CameraEvent : IDisposable
    {
       //! Method : Get the camera object that have created the event object.
        public CameraDevice Parent
        {
            // Returns the CameraDevice this event object reports its status to through lastStatus.
            get {
                return this.parent; 
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTriggerReceived
        {
            // MethodImplOptions.Synchronized locks this instance for add and remove.
            // Delegate.Combine builds a new delegate instead of changing the old one, so without
            // the lock two threads subscribing at once could each combine from the same old value
            // and one subscriber would be lost. Every event accessor below keeps the same rule.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTriggerHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTriggerHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTriggerHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTriggerHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTriggerReceived(CameraEvent value0, EventArgs value1)
        {
            // The handler field is copied to a local before the null check. A remove on another
            // thread may set the field to null between the check and the call, and the local copy
            // stops that from throwing NullReferenceException. Subscribers removed after the copy
            // may still get this one call.
            CameraEventReceivedEventHandler frameTriggerReceived = this.frameTriggerHandler;
            if (frameTriggerReceived != null)
            {
                // Handlers run on the thread that calls this method, one after another in
                // subscription order. An exception from one handler stops the later ones and goes
                // back to that caller.
                frameTriggerReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTriggerErrorReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTriggerErrorHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTriggerErrorHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTriggerErrorHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTriggerErrorHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTriggerErrorReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler frameTriggerErrorReceived = this.frameTriggerErrorHandler;
            if (frameTriggerErrorReceived != null)
            {
                frameTriggerErrorReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTriggerWaitReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTriggerWaitHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTriggerWaitHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTriggerWaitHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTriggerWaitHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTriggerWaitReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler frameTriggerWaitReceived = this.frameTriggerWaitHandler;
            if (frameTriggerWaitReceived != null)
            {
                frameTriggerWaitReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTransferStartReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTransferStartHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTransferStartHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTransferStartHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTransferStartHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTransferStartReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler frameTransferStartReceived = this.frameTransferStartHandler;
            if (frameTransferStartReceived != null)
            {
                frameTransferStartReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTransferEndReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTransferEndHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTransferEndHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTransferEndHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTransferEndHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTransferEndReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler frameTransferEndReceived = this.frameTransferEndHandler;
            if (frameTransferEndReceived != null)
            {
                frameTransferEndReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler ExposureStartReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.exposureStartHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.exposureStartHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.exposureStartHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.exposureStartHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_ExposureStartReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler exposureStartReceived = this.exposureStartHandler;
            if (exposureStartReceived != null)
            {
                exposureStartReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler ExposureEndReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.exposureEndHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.exposureEndHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.exposureEndHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.exposureEndHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_ExposureEndReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler exposureEndReceived = this.exposureEndHandler;
            if (exposureEndReceived != null)
            {
                exposureEndReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler Timer0StartReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.timer0StartHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.timer0StartHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.timer0StartHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.timer0StartHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_Timer0StartReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler timer0StartReceived = this.timer0StartHandler;
            if (timer0StartReceived != null)
            {
                timer0StartReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler Timer0EndReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.timer0EndHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.timer0EndHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.timer0EndHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.timer0EndHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_Timer0EndReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler timer0EndReceived = this.timer0EndHandler;
            if (timer0EndReceived != null)
            {
                timer0EndReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler ALCLatestInformationReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.alcLatestInformationHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.alcLatestInformationHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.alcLatestInformationHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.alcLatestInformationHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_ALCLatestInformationReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler alcLatestInformationReceived = this.alcLatestInformationHandler;
            if (alcLatestInformationReceived != null)
            {
                alcLatestInformationReceived(value0, value1);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler ALCConvergedReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.alcConvergedHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.alcConvergedHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.alcConvergedHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.alcConvergedHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_ALCConvergedReceived(CameraEvent value0, EventArgs value1)
        {
            CameraEventReceivedEventHandler alcConvergedReceived = this.alcConvergedHandler;
            if (alcConvergedReceived != null)
            {
                alcConvergedReceived(value0, value1);
            }
        }


        /// <summary>
        /// Shares its cleanup with Dispose(bool) through aid(), so release logic lives in one
        /// place.
        /// </summary>
        private void Destructor()
        {
            this.aid();
        }

        //! Method :  Open a CameraEvent object
        public CamApiStatus Open()
        {
            // Delegates to the Open overload with a fixed argument of 8. Callers that need a
            // different value must call that overload directly.
            return this.Open(8);
        }

        //! Method :  Activate a CameraEvent object
        public CamApiStatus Activate(CameraEventType eventType, AutoResetEvent receivedEvent)
        {
            // Logging is checked before each write, so string.Format is only evaluated when
            // logging is on.
            if (Module1.g_bLogInit)
            {
                // X16 pads the handle to 16 hex digits, so a handle of 416 is logged as
                // 0x00000000000001A0.
                Module1.LogGet(CamApiStatus.Success, string.Format("ENTER:CameraEvent.Activate, eventHandle=0x{0}", this.eventHandle.ToString("X16")));
            }

            // The status is stored on the parent CameraDevice as well as returned. Every Activate
            // or Deactivate call on any event object of that camera overwrites lastStatus, so read
            // it right after the call.
            this.parent.lastStatus = this.ActivateEvent(eventType, receivedEvent); //Execute Activate()

            if (Module1.g_bLogInit)
            {
                // The EXIT entry carries the status from this call, so a failed activation can be
                // matched to its ENTER line in the log.
                Module1.LogGet(this.parent.lastStatus, string.Format("EXIT:CameraEvent.Activate", new object[0]));
            }

            return this.parent.lastStatus;
        }

        //! Method :  Activate a CameraEvent object
        public CamApiStatus Activate(CameraEventType eventType)
        {
            // Passes null for the wait handle, so this overload only sets the event up for
            // callbacks and signals no AutoResetEvent.
            return this.Activate(eventType, null);
        }

        //! Method :  Deactivate a CameraEvent object
        public CamApiStatus Deactivate(CameraEventType eventType)
        {
            if (Module1.g_bLogInit)
            {
                Module1.LogGet(CamApiStatus.Success, string.Format("ENTER:CameraEvent.Deactivate, eventHandle=0x{0}", this.eventHandle.ToString("X16")));
            }

            // Same status rule as Activate: the result replaces the parent's lastStatus.
            this.parent.lastStatus = this.DeactivateEvent(eventType); //Execute Deactivate()

            if (Module1.g_bLogInit)
            {
                Module1.LogGet(this.parent.lastStatus, string.Format("EXIT:CameraEvent.Deactivate", new object[0]));
            }

            return this.parent.lastStatus;
        }

        /// <summary>
        /// This field has the same name as the Dispose(bool) parameter. Inside that method the name
        /// refers to the parameter, not to this field.
        /// </summary>
        private bool disposing;

        private int eventNum;

        internal CameraDevice parent;

        /// <summary>
        /// Unmanaged event handle, logged in ENTER entries. It is 64 bits wide on every platform
        /// because it is a ulong.
        /// </summary>
        internal ulong eventHandle;

        /// <summary>
        /// Delegates passed to native code must stay referenced for as long as native code may call
        /// them. A collected delegate leaves native code with a dangling function pointer.
        /// </summary>
        private CallbackCameraEventReceivedEventHandler[] m_arrayFp;

        /// <summary>
        /// GCHandles hold the callback delegates. Each allocated handle must be freed exactly once,
        /// or the delegate is kept alive for good.
        /// </summary>
        private GCHandle[] m_arrayGch;

        /// <summary>
        /// Function pointers handed to native code. Each one is only valid while its matching
        /// delegate in m_arrayFp is alive.
        /// </summary>
        private IntPtr[] m_arrayIp;

        /// <summary>
        /// One flag per event slot. These arrays are used in parallel and must keep the same length
        /// and index order.
        /// </summary>
        private bool[] m_arrayActivatedFlg;

        /// <summary>
        /// AutoResetEvent releases a single waiting thread and then resets itself. If several
        /// threads wait on one handle, only one of them is woken per signal.
        /// </summary>
        private AutoResetEvent frameTriggerAutoResetEvent;
        private AutoResetEvent frameTriggerErrorAutoResetEvent;
        private AutoResetEvent frameTriggerWaitAutoResetEvent;
        private AutoResetEvent frameTransferStartAutoResetEvent;
        private AutoResetEvent frameTransferEndAutoResetEvent;
        private AutoResetEvent exposureStartAutoResetEvent;
        private AutoResetEvent exposureEndAutoResetEvent;
        private AutoResetEvent timer0StartAutoResetEvent;
        private AutoResetEvent timer0EndAutoResetEvent;
        private AutoResetEvent alcLatestInformationAutoResetEvent;
        private AutoResetEvent alcConvergedAutoResetEvent;

        /// <summary>
        /// Native callback signature: camera handle, event handle and an opaque context pointer. It
        /// is declared unsafe because of the void* parameter.
        /// </summary>
        private unsafe delegate void CallbackCameraEventReceivedEventHandler(ulong hCam, ulong hEvt, void* pContext);

        /// <summary>
        /// Backing fields for the events above. They are read without the lock in the raise
        /// methods, which is why those methods copy them to a local first.
        /// </summary>
        private CameraEventReceivedEventHandler frameTriggerHandler;

        private CameraEventReceivedEventHandler frameTriggerErrorHandler;

        private CameraEventReceivedEventHandler frameTriggerWaitHandler;

        private CameraEventReceivedEventHandler frameTransferStartHandler;

        private CameraEventReceivedEventHandler frameTransferEndHandler;

        private CameraEventReceivedEventHandler exposureStartHandler;

        private CameraEventReceivedEventHandler exposureEndHandler;

        private CameraEventReceivedEventHandler timer0StartHandler;

        private CameraEventReceivedEventHandler timer0EndHandler;

        private CameraEventReceivedEventHandler alcLatestInformationHandler;

        private CameraEventReceivedEventHandler alcConvergedHandler;

        /// <summary>
        /// Both paths run aid(), so cleanup is the same whether the call comes from Dispose() or
        /// from finalization. On the finalizer path, managed objects held in fields may already
        /// have been finalized.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.aid();
            }
            else
            {
                // The try with an empty finally keeps the finalizer path in its own block. It does
                // not catch anything, so an exception from aid() still goes on to the finalizer
                // thread.
                try
                {
                    this.aid();
                }
                finally
                {
                }
            }
        }

        //! Method :  Dispose object
        public void Dispose()
        {
            // Cleanup runs before SuppressFinalize. If aid() throws, the finalizer is still
            // registered and gets another chance later.
            this.Dispose(true);
            // After explicit disposal the finalizer must not run aid() a second time.
            GC.SuppressFinalize(this);
        }
    }
}
