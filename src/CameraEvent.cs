/*
 * Wraps the native event API of a camera device: a CameraEvent opens a native event handle for its
 * parent CameraDevice, then activates single CameraEventType values so the driver calls back into
 * managed code. Each activation builds a delegate bound to its type, passes that delegate's
 * function pointer to _Evt_Activate and keeps the delegate alive with a GCHandle until
 * deactivation. When the driver calls back, OnEventReceived signals that type's optional
 * AutoResetEvent and then raises the matching .NET event. Calls go Open, then Activate or
 * Deactivate, then Close; Close and Dispose deactivate whatever is still active before they
 * release the native handle, and each public call stores its status in the parent's lastStatus.
 */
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
            get {
                // Set once in the constructor; Open, Close, Activate and Deactivate read this
                // device's camHandle or write their result to its lastStatus.
                return this.parent; 
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTriggerReceived
        {
            // Synchronized locks on this instance, so concurrent subscribe and unsubscribe calls
            // cannot lose each other's Combine or Remove; when the last handler is removed,
            // Delegate.Remove leaves the field null.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTriggerHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTriggerHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTriggerHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTriggerHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTriggerReceived(CameraEvent sender, EventArgs args)
        {
            // Copying the field to a local first means that a handler removed on another thread,
            // between the null check and the call, cannot turn the invocation into a
            // NullReferenceException; the handlers run synchronously on the thread that entered
            // OnEventReceived, which is the thread the driver uses for its callback.
            CameraEventReceivedEventHandler frameTriggerReceived = this.frameTriggerHandler;
            if (frameTriggerReceived != null)
            {
                frameTriggerReceived(sender, args);
            }
        }

        //! Method : Get callback functions of events.
        public event CameraEventReceivedEventHandler FrameTriggerErrorReceived
        {
            // Same locking pattern as FrameTriggerReceived; these handlers are reached only when
            // the driver reports FrameTriggerError for an activated type.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.frameTriggerErrorHandler = (CameraEventReceivedEventHandler)Delegate.Combine(this.frameTriggerErrorHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.frameTriggerErrorHandler = (CameraEventReceivedEventHandler)Delegate.Remove(this.frameTriggerErrorHandler, value); }
        }

        //! Method :  Raise callback functions of events.
        [SpecialName]
        protected void raise_FrameTriggerErrorReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler frameTriggerErrorReceived = this.frameTriggerErrorHandler;
            if (frameTriggerErrorReceived != null)
            {
                frameTriggerErrorReceived(sender, args);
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
        protected void raise_FrameTriggerWaitReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler frameTriggerWaitReceived = this.frameTriggerWaitHandler;
            if (frameTriggerWaitReceived != null)
            {
                frameTriggerWaitReceived(sender, args);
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
        protected void raise_FrameTransferStartReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler frameTransferStartReceived = this.frameTransferStartHandler;
            if (frameTransferStartReceived != null)
            {
                frameTransferStartReceived(sender, args);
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
        protected void raise_FrameTransferEndReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler frameTransferEndReceived = this.frameTransferEndHandler;
            if (frameTransferEndReceived != null)
            {
                frameTransferEndReceived(sender, args);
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
        protected void raise_ExposureStartReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler exposureStartReceived = this.exposureStartHandler;
            if (exposureStartReceived != null)
            {
                exposureStartReceived(sender, args);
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
        protected void raise_ExposureEndReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler exposureEndReceived = this.exposureEndHandler;
            if (exposureEndReceived != null)
            {
                exposureEndReceived(sender, args);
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
        protected void raise_Timer0StartReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler timer0StartReceived = this.timer0StartHandler;
            if (timer0StartReceived != null)
            {
                timer0StartReceived(sender, args);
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
        protected void raise_Timer0EndReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler timer0EndReceived = this.timer0EndHandler;
            if (timer0EndReceived != null)
            {
                timer0EndReceived(sender, args);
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
        protected void raise_ALCLatestInformationReceived(CameraEvent sender, EventArgs args)
        {
            // Same local-copy pattern as the other raise_ methods, so subscribers that are added
            // or removed while a callback is running see a consistent delegate list for that call.
            CameraEventReceivedEventHandler alcLatestInformationReceived = this.alcLatestInformationHandler;
            if (alcLatestInformationReceived != null)
            {
                alcLatestInformationReceived(sender, args);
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
        protected void raise_ALCConvergedReceived(CameraEvent sender, EventArgs args)
        {
            CameraEventReceivedEventHandler alcConvergedReceived = this.alcConvergedHandler;
            if (alcConvergedReceived != null)
            {
                alcConvergedReceived(sender, args);
            }
        }


        //! Method :  Create the CameraEvent object of a camera device
        internal CameraEvent(CameraDevice sender)
        {
            this.parent = sender;
            // The arrays are indexed by (int)eventType, so they are sized to the number of
            // CameraEventType members; ActivateEvent and DeactivateEvent reject any index outside
            // 0 to count-1.
            int count = Enum.GetValues(typeof(CameraEventType)).Length;
            this.m_arrayFp = new CallbackCameraEventReceivedEventHandler[count];
            this.m_arrayGch = new GCHandle[count];
            this.m_arrayIp = new IntPtr[count];
            this.m_arrayActivatedFlg = new bool[count];
        }

        //! Method :  Open a CameraEvent object with a number of events to be queued
        public unsafe CamApiStatus Open(int eventNum)
        {
            // Logging is skipped entirely until the logger has been initialized.
            if (CalreviaCamApi.g_bLogInit)
            {
                // X16 pads the handle to 16 hex digits, so a handle of 0x1A is logged as
                // 000000000000001A.
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraEvent.Open, camHandle=0x{0}, eventNum={1}", this.parent.camHandle.ToString("X16"), eventNum));
            }
            ulong handle = 0;
            // The native call writes the new handle through the pointer to the stack variable; the
            // status is stored on the parent so that callers can read it later.
            this.parent.lastStatus = (CamApiStatus)CalreviaCamApi._Evt_Open(this.parent.camHandle, &handle, (uint)eventNum);
            // On failure eventHandle and eventNum keep their earlier values, and eventHandle is
            // still 0 if the object was never opened.
            if (this.parent.lastStatus == CamApiStatus.Success)
            {
                this.eventHandle = handle;
                this.eventNum = eventNum;
            }
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(this.parent.lastStatus, string.Format("EXIT:CameraEvent.Open, eventHandle=0x{0}", this.eventHandle.ToString("X16")));
            }
            return this.parent.lastStatus;
        }

        //! Method :  Close a CameraEvent object, deactivating the active events
        public CamApiStatus Close()
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraEvent.Close, eventHandle=0x{0}", this.eventHandle.ToString("X16")));
            }
            // Each type that is still active is deactivated first, so the native side stops
            // calling back and each GCHandle is freed before the event handle goes away; the
            // individual deactivation statuses are not kept.
            for (int i = 0; i < this.m_arrayActivatedFlg.Length; i++)
            {
                if (this.m_arrayActivatedFlg[i])
                {
                    this.DeactivateEvent((CameraEventType)i);
                }
            }
            // Only the close status ends up in lastStatus, replacing anything set earlier.
            this.parent.lastStatus = (CamApiStatus)CalreviaCamApi._Evt_Close(this.eventHandle);
            // Zeroing the handle marks the object as closed, which is what ReleaseInstance checks
            // so that it does not close twice.
            this.eventHandle = 0;
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(this.parent.lastStatus, string.Format("EXIT:CameraEvent.Close"));
            }
            return this.parent.lastStatus;
        }

        //! Method :  Close the CameraEvent object when it is open
        internal void ReleaseInstance()
        {
            // eventHandle is 0 before a successful Open and after Close, so disposing an unopened
            // or already closed object makes no native call.
            if (this.eventHandle != 0)
            {
                this.Close();
            }
        }

        //! Method :  The AutoResetEvent field of an event type
        private ref AutoResetEvent ReceivedEventOf(CameraEventType eventType)
        {
            // Returns a reference to the field itself and not its value, so callers can both read
            // it and assign through it: ActivateEvent stores a handle and DeactivateEvent clears
            // it. Any value that matches no case, ALCConverged included, maps to
            // alcConvergedAutoResetEvent.
            switch (eventType)
            {
                case CameraEventType.FrameTrigger: return ref this.frameTriggerAutoResetEvent;
                case CameraEventType.FrameTriggerError: return ref this.frameTriggerErrorAutoResetEvent;
                case CameraEventType.FrameTriggerWait: return ref this.frameTriggerWaitAutoResetEvent;
                case CameraEventType.FrameTransferStart: return ref this.frameTransferStartAutoResetEvent;
                case CameraEventType.FrameTransferEnd: return ref this.frameTransferEndAutoResetEvent;
                case CameraEventType.ExposureStart: return ref this.exposureStartAutoResetEvent;
                case CameraEventType.ExposureEnd: return ref this.exposureEndAutoResetEvent;
                case CameraEventType.Timer0Start: return ref this.timer0StartAutoResetEvent;
                case CameraEventType.Timer0End: return ref this.timer0EndAutoResetEvent;
                case CameraEventType.ALCLatestInformation: return ref this.alcLatestInformationAutoResetEvent;
                default: return ref this.alcConvergedAutoResetEvent;
            }
        }

        //! Method :  Called by the camera driver when an event of a type is received
        private void OnEventReceived(CameraEventType eventType)
        {
            // The wait handle is signalled before the .NET event is raised, so a thread blocked on
            // it can resume while the handlers are still running; an AutoResetEvent releases one
            // waiter and then resets itself.
            AutoResetEvent receivedEvent = this.ReceivedEventOf(eventType);
            // The field is null when the type was activated without an AutoResetEvent or has been
            // deactivated.
            if (receivedEvent != null)
            {
                receivedEvent.Set();
            }
            // A value that matches no case raises no .NET event.
            switch (eventType)
            {
                case CameraEventType.FrameTrigger: this.raise_FrameTriggerReceived(this, EventArgs.Empty); break;
                case CameraEventType.FrameTriggerError: this.raise_FrameTriggerErrorReceived(this, EventArgs.Empty); break;
                case CameraEventType.FrameTriggerWait: this.raise_FrameTriggerWaitReceived(this, EventArgs.Empty); break;
                case CameraEventType.FrameTransferStart: this.raise_FrameTransferStartReceived(this, EventArgs.Empty); break;
                case CameraEventType.FrameTransferEnd: this.raise_FrameTransferEndReceived(this, EventArgs.Empty); break;
                case CameraEventType.ExposureStart: this.raise_ExposureStartReceived(this, EventArgs.Empty); break;
                case CameraEventType.ExposureEnd: this.raise_ExposureEndReceived(this, EventArgs.Empty); break;
                case CameraEventType.Timer0Start: this.raise_Timer0StartReceived(this, EventArgs.Empty); break;
                case CameraEventType.Timer0End: this.raise_Timer0EndReceived(this, EventArgs.Empty); break;
                case CameraEventType.ALCLatestInformation: this.raise_ALCLatestInformationReceived(this, EventArgs.Empty); break;
                case CameraEventType.ALCConverged: this.raise_ALCConvergedReceived(this, EventArgs.Empty); break;
            }
        }

        //! Method :  Activate an event type with a callback kept alive until it is deactivated
        private unsafe CamApiStatus ActivateEvent(CameraEventType eventType, AutoResetEvent receivedEvent)
        {
            int i = (int)eventType;
            // This range check guards every array access below; for example, if the enum had 11
            // members, an index of 11 or -1 would return InvalidParameter without calling the
            // driver.
            if ((i < 0) || (i >= this.m_arrayActivatedFlg.Length))
            {
                return CamApiStatus.InvalidParameter;
            }
            // Activating the same type twice is refused, so an earlier callback and its GCHandle
            // are never overwritten without being freed.
            if (this.m_arrayActivatedFlg[i])
            {
                return CamApiStatus.AlreadyActivated;
            }
            // The AutoResetEvent is in place before the first callback can come.
            this.ReceivedEventOf(eventType) = receivedEvent;
            // The lambda captures eventType, so one delegate type serves every event type; the
            // camera handle, event handle and context pointer that the driver passes back are
            // ignored.
            CallbackCameraEventReceivedEventHandler callback = (hCam, hEvt, pContext) => this.OnEventReceived(eventType);
            // The function pointer stays valid only while the delegate is alive, which is why the
            // delegate is stored and held by a GCHandle below.
            IntPtr ip = Marshal.GetFunctionPointerForDelegate(callback);
            // The context argument is passed as 0; the type index tells the driver which event to
            // report.
            CamApiStatus status = (CamApiStatus)CalreviaCamApi._Evt_Activate(this.eventHandle, (uint)i, ip.ToPointer(), 0);
            // Bookkeeping happens only on success, so a failed activation leaves the type marked
            // inactive with nothing to free.
            if (status == CamApiStatus.Success)
            {
                this.m_arrayFp[i] = callback;
                this.m_arrayGch[i] = GCHandle.Alloc(callback);
                this.m_arrayIp[i] = ip;
                this.m_arrayActivatedFlg[i] = true;
            }
            return status;
        }

        //! Method :  Deactivate an event type and release its callback
        private CamApiStatus DeactivateEvent(CameraEventType eventType)
        {
            int i = (int)eventType;
            if ((i < 0) || (i >= this.m_arrayActivatedFlg.Length))
            {
                return CamApiStatus.InvalidParameter;
            }
            // The driver is asked to deactivate even when the type is not marked active, and its
            // status is what this method returns.
            CamApiStatus status = (CamApiStatus)CalreviaCamApi._Evt_Deactivate(this.eventHandle, (uint)i);
            // Managed resources are released only after the native deactivation call, so the
            // delegate is still held while the driver might call it.
            if (this.m_arrayActivatedFlg[i])
            {
                // Freeing the handle lets the collector reclaim the delegate; resetting the flag
                // lets the type be activated again.
                this.m_arrayGch[i].Free();
                this.m_arrayFp[i] = null;
                this.m_arrayIp[i] = IntPtr.Zero;
                this.m_arrayActivatedFlg[i] = false;
                // The reference is only dropped, not disposed, so a later callback for this type
                // signals nothing.
                this.ReceivedEventOf(eventType) = null;
            }
            return status;
        }

        /// <summary>
        /// Shares its cleanup with Dispose(bool) through ReleaseInstance(), so release logic lives in one
        /// place.
        /// </summary>
        private void Destructor()
        {
            this.ReleaseInstance();
        }

        //! Method :  Open a CameraEvent object
        public CamApiStatus Open()
        {
            // Uses 8 as the eventNum passed to the native open.
            return this.Open(8);
        }

        //! Method :  Activate a CameraEvent object
        public CamApiStatus Activate(CameraEventType eventType, AutoResetEvent receivedEvent)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraEvent.Activate, eventHandle=0x{0}", this.eventHandle.ToString("X16")));
            }

            // ActivateEvent's own refusals, InvalidParameter and AlreadyActivated, are stored in
            // lastStatus just like driver statuses.
            this.parent.lastStatus = this.ActivateEvent(eventType, receivedEvent); //Execute Activate()

            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(this.parent.lastStatus, string.Format("EXIT:CameraEvent.Activate"));
            }

            return this.parent.lastStatus;
        }

        //! Method :  Activate a CameraEvent object
        public CamApiStatus Activate(CameraEventType eventType)
        {
            // With no AutoResetEvent, callbacks for this type only raise the .NET event.
            return this.Activate(eventType, null);
        }

        //! Method :  Deactivate a CameraEvent object
        public CamApiStatus Deactivate(CameraEventType eventType)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraEvent.Deactivate, eventHandle=0x{0}", this.eventHandle.ToString("X16")));
            }

            // Unlike the deactivations inside Close, this records the deactivation status in the
            // parent's lastStatus.
            this.parent.lastStatus = this.DeactivateEvent(eventType); //Execute Deactivate()

            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(this.parent.lastStatus, string.Format("EXIT:CameraEvent.Deactivate"));
            }

            return this.parent.lastStatus;
        }

        private bool disposing;

        /// <summary>
        /// Queue size from the last successful Open.
        /// </summary>
        private int eventNum;

        /// <summary>
        /// Owning device; it supplies camHandle and receives lastStatus.
        /// </summary>
        internal CameraDevice parent;

        /// <summary>
        /// Native event handle; 0 means the object is not open.
        /// </summary>
        internal ulong eventHandle;

        /// <summary>
        /// Keeps each active type's callback delegate reachable, indexed by (int)eventType, so the
        /// function pointer given to the driver stays valid.
        /// </summary>
        private CallbackCameraEventReceivedEventHandler[] m_arrayFp;

        /// <summary>
        /// Allocated on activation and freed on deactivation; an entry holds a live handle only
        /// while its flag is set.
        /// </summary>
        private GCHandle[] m_arrayGch;

        /// <summary>
        /// Function pointers passed to _Evt_Activate, reset to IntPtr.Zero on deactivation.
        /// </summary>
        private IntPtr[] m_arrayIp;

        /// <summary>
        /// True between a successful ActivateEvent and the matching DeactivateEvent; Close walks
        /// this array to find what to deactivate.
        /// </summary>
        private bool[] m_arrayActivatedFlg;

        /// <summary>
        /// Optional wait handles, one per event type, reached through ReceivedEventOf and signalled
        /// by OnEventReceived; each is null while its type is inactive or was activated without
        /// one.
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
        /// Signature the native driver calls back with; the unsafe modifier is needed for the void*
        /// context parameter.
        /// </summary>
        private unsafe delegate void CallbackCameraEventReceivedEventHandler(ulong hCam, ulong hEvt, void* pContext);

        /// <summary>
        /// Backing fields for the events above; each is null when nobody is subscribed and is read
        /// by its raise_ method.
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
        /// Both paths run ReleaseInstance(), so cleanup is the same whether the call comes from Dispose() or
        /// from finalization. On the finalizer path, managed objects held in fields may already
        /// have been finalized.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is true when the call comes from Dispose() below.
            if (disposing)
            {
                this.ReleaseInstance();
            }
            else
            {
                // The try with an empty finally keeps the finalizer path in its own block. It does
                // not catch anything, so an exception from ReleaseInstance() still goes on to the finalizer
                // thread.
                try
                {
                    this.ReleaseInstance();
                }
                finally
                {
                }
            }
        }

        //! Method :  Dispose object
        public void Dispose()
        {
            // Cleanup runs before SuppressFinalize. If ReleaseInstance() throws, the finalizer is still
            // registered and gets another chance later.
            this.Dispose(true);
            // After explicit disposal the finalizer must not run ReleaseInstance() a second time.
            GC.SuppressFinalize(this);
        }
    }
}
