using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// This is a class that represents a Calrevia packet info of a GigE Vision camera device
    /// </summary>
    public class GevStreamStats
    {
        public GevStreamStats()
        {
        }
        /// <summary>
        /// All counters are filled inside the library; outside code can only read them through the
        /// properties.
        /// </summary>
        internal UInt64 requestCount;
        internal UInt64 successCount;
        internal UInt64 errorCount;
        internal UInt64 resendRequestCount;
        internal UInt64 resendReceiveCount;
        internal UInt64 missing20Count;

        /// <summary>
        /// A total packet request count for a gravity image captured in this stream
        /// </summary>
        public UInt64 RequestCount
        {
            get { return requestCount; }
        }

        /// <summary>
        /// A total packet reception count excluding packet errors for a gravity image captured in this stream
        /// </summary>
        public UInt64 SuccessCount
        {
            get { return successCount; }
        }

        /// <summary>
        /// A total packet reception error count for a gravity image captured in this stream
        /// </summary>
        public UInt64 ErrorCount
        {
            get { return errorCount; }
        }

        /// <summary>
        /// A total resend packet request count for a gravity image captured in this stream
        /// </summary>
        public UInt64 ResendRequestCount
        {
            get { return resendRequestCount; }
        }

        /// <summary>
        /// A total resend packet reception count for a gravity image captured in this stream
        /// </summary>
        public UInt64 ResendReceiveCount
        {
            get { return resendReceiveCount; }
        }

        /// <summary>
        /// A total missing packet count for a gravity image captured in this stream. 
        /// This feature is valid only in case of extended chunk mode.
        /// </summary>
        public UInt64 Missing20Count
        {
            get { return missing20Count; }
        }
    }

    /// <summary>
    /// Provides ImageInfo and BufferIndex for ImageAcquired event.
    /// </summary>
    /// <remarks>
    /// This class is used for ImageAcquired event.
    /// </remarks> 
    public class ImageAcquiredEventArgs : EventArgs
    {
        internal CameraImageInfo imageInfo;
        /// <summary>
        /// A CameraImageInfo structure in this event.
        /// </summary>
        public CameraImageInfo ImageInfo
        { get { return imageInfo; } }

        internal int bufferIndex;
        /// <summary>
        /// A buffer index in the image in this event.
        /// </summary>
        public int BufferIndex
        { get { return bufferIndex; } }
    }

    /// <summary>
    /// Provides ErrorStatus and BufferIndex for ImageErrorReceived event.
    /// </summary>
    /// <remarks>
    /// This class is used for ImageErrorReceived event.
    /// </remarks>  
    public class ImageErrorReceivedEventArgs : EventArgs
    {
        internal CamApiStatus errorStatus;
        /// <summary>
        /// A CamApiStatus error code in this event.
        /// </summary>
        public CamApiStatus ErrorStatus
        { get { return errorStatus; } }

        internal int bufferIndex;
        /// <summary>
        /// A buffer index in the image in this event.
        /// </summary>
        public int BufferIndex
        { get { return bufferIndex; } }
    }

    /// <summary>
    /// Provides BufferIndex for BufferBusyReceived event.
    /// </summary>
    /// <remarks>
    /// This class is used for BufferBusyReceived event.
    /// </remarks>  
    public class BufferBusyReceivedEventArgs : EventArgs
    {
        internal int bufferIndex;
        /// <summary>
        /// A buffer index in the image in this event.
        /// </summary>
        public int BufferIndex
        { get { return bufferIndex; } }
    }

    /// <summary>
    /// This is a class that supports image streams with a camera device.
    /// </summary>
    /// <remarks>
    /// This class supports image streams with a camera device.
    /// The CameraStream object is an abstraction object allocated under a CameraDevice object.
    /// The CameraDevice object must be acquired in a CameraDeviceFinder before creating a CameraStream object.
    /// This class support events such as 'ImageAcquired', 'ImageErrorReceived' and 'BufferBusyReceived'.
    /// </remarks>  
    public partial class CameraStream : IDisposable
    {
        #region Variables
        /// <summary>
        /// Set before ReleaseInstance on both Dispose(true) and Finalise, but not on the finalizer
        /// path.
        /// </summary>
        private Boolean disposing;
        /// <summary>
        /// Cleared at the end of every Start call, whatever that call returned.
        /// </summary>
        private Boolean strmStopping;
		internal CameraDevice	parent;		// parent CameraDevice of CameraStream 
		internal UInt64			streamHandle;	// handle of stream
        #endregion

        #region Properties
        /// <summary>
        /// A parent camera device of a camera stream.
        /// </summary>
		public CameraDevice		Parent			{ get { return parent;		} }
        #endregion

        // Operations
        #region private access
        internal AutoResetEvent compEvent;
        /// <summary>
        /// Each of the three events guards one native callback slot, so setting and clearing the
        /// same callback never overlap.
        /// </summary>
        internal AutoResetEvent acquiredAutoResetEvent;
        internal AutoResetEvent errorAutoResetEvent;
        internal AutoResetEvent busyAutoResetEvent;
        #endregion

        #region Event operations
        internal unsafe delegate void CallbackImageAcquiredEventHandler(
            UInt64 hCam,
            UInt64 hStrm,
            _CAM_IMAGE_INFO* pImageInfo,
            UInt32 bufferIndex,
            void* pContext
        );

        /// <summary>
        /// The delegate, its GCHandle and its pointer keep the managed callback alive while native
        /// code holds it; the GC may collect a delegate that has no references.
        /// </summary>
        internal CallbackImageAcquiredEventHandler	m_fpAcquiredImage	= null;
		internal GCHandle							m_gchAcquiredImage;
		internal IntPtr								m_ipAcquiredImage	= new IntPtr(0);

		/// <summary>
		/// Waits up to 100 ms for the guard and, if that fails, pumps the Windows message queue,
		/// sleeps 10 ms and waits another 150 ms. The pump lets a UI-thread handler that holds the
		/// guard finish. If both waits fail, Busy is returned and no native call is made.
		/// </summary>
		internal unsafe CamApiStatus SetCallbackImageAcquired()
		{
			Boolean aev = acquiredAutoResetEvent.WaitOne(100);
			if (!aev)
			{
				System.Windows.Forms.Application.DoEvents();
				CalreviaCamApi.Sleep(10);
				aev = acquiredAutoResetEvent.WaitOne(150);
				if (!aev)
				{
					parent.lastStatus = CamApiStatus.Busy;
					return parent.lastStatus;
				}
			}
			try
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_SetCallbackImageAcquired(
					streamHandle, 
					0, 
					m_funcAcquiredImage); 
			}
			finally
			{
				// The guard is set again in finally, so a native exception cannot leave the
				// callback slot locked for ever.
				acquiredAutoResetEvent.Set();
			}
			return parent.lastStatus;
		}
		
		/// <summary>
		/// A zero stream handle means no stream is open, so there is nothing to clear and Success
		/// is returned without touching the guard.
		/// </summary>
		internal unsafe CamApiStatus ClearCallbackImageAcquired()
		{
			if (streamHandle == 0)
			{
				return CamApiStatus.Success;
			}

			Boolean aev = acquiredAutoResetEvent.WaitOne(100);
			if (!aev)
			{
				System.Windows.Forms.Application.DoEvents();
				CalreviaCamApi.Sleep(10);
				aev = acquiredAutoResetEvent.WaitOne(150);
				if (!aev)
				{
					parent.lastStatus = CamApiStatus.Busy;
					return parent.lastStatus;
				}
			}
			try
			{
				// Passing null unregisters the native callback for this stream.
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_SetCallbackImageAcquired(
					streamHandle, 
					0, 
					null);
			}
			finally
			{
				acquiredAutoResetEvent.Set();
			}
			return parent.lastStatus;
		}

		/// <summary>
        /// 	Image acquired callback event function pointer type definition.                                                                                          
        /// 	<para>
        ///   	Callback function must be 
        ///   	defined in the following function format.
        ///   	</para>
        /// 	<para>void AcquiredImageEventHandler(sender, args)</para>
        /// ---------------------------------------------------------------------<para/>
		/// 	<param name="sender">
		/// 	The first parameter is a handle of CameraStream which invokes 
		/// 	ImageAcquired Event.
		/// 	</param>
        /// 	<para/>
        /// ----------------------------------------------------------------------<para/>
		/// 	<param name="args">
		/// 	The 2th parameter is a structure of ImageAcquiredEventArgs 
		/// 	which gravity image is represented to in ImageInfo.
		/// 	</param>
        /// -----------------------------------------------------------------------<para/>
        /// </summary> 
        public event ImageAcquiredEventHandler ImageAcquired;
        /// <summary>   
        /// 	Raise NewImage event when image acquired of stream is referenced.   
        /// 	<param name="value0">
        /// 	The first parameter is a handle of CameraSream which invokes 
        /// 	ImageAcquired Event
        /// 	</param>                      
        /// ----------------------------------------------------------------------<para/>
        ///   
        /// 	<param name="value1">
        /// 	A structure of AcquiredImageEventArgs,
        /// 	which represents the information of acquired images.
        /// 	</param>                      
        /// ---------------------------------------------------------------------<para/>
        /// </summary>
        protected void raise_ImageAcquired(CameraStream value0, ImageAcquiredEventArgs value1)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // cannot cause a null call between the check and the invoke.
            ImageAcquiredEventHandler handler = ImageAcquired;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        internal unsafe delegate void CallbackImageErrorEventHandler(
            UInt64 hCam,
            UInt64 hStrm,
            UInt32 errorStatus,
            UInt32 bufferIndex,
            void* pContext
        );

        internal CallbackImageErrorEventHandler m_fpErrorImage = null;
        internal GCHandle m_gchErrorImage;
		internal IntPtr m_ipErrorImage			= new IntPtr(0);

		/// <summary>
		/// Same two-stage wait as SetCallbackImageAcquired: 100 ms, then a message pump, a 10 ms
		/// sleep and 150 ms more, otherwise Busy.
		/// </summary>
		internal unsafe CamApiStatus SetCallbackErrorImage()
		{
			Boolean aev = errorAutoResetEvent.WaitOne(100);
			if (!aev)
			{
				System.Windows.Forms.Application.DoEvents();
				CalreviaCamApi.Sleep(10);
				aev = errorAutoResetEvent.WaitOne(150);
				if (!aev)
				{
					parent.lastStatus = CamApiStatus.Busy;
					return parent.lastStatus;
				}
			}
			try
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_SetCallbackImageError(
					streamHandle, 
					0, 
					m_funcErrorImage);
			}
			finally
			{
				errorAutoResetEvent.Set();
			}
			return parent.lastStatus;
		}
		/// <summary>
		/// Returns Success without waiting when no stream handle exists.
		/// </summary>
		internal unsafe CamApiStatus ClearCallbackErrorImage()
		{
			if (streamHandle == 0)
			{
				return CamApiStatus.Success;
			}

			Boolean aev = errorAutoResetEvent.WaitOne(100);
			if (!aev)
			{
				System.Windows.Forms.Application.DoEvents();
				CalreviaCamApi.Sleep(10);
				aev = errorAutoResetEvent.WaitOne(150);
				if (!aev)
				{
					parent.lastStatus = CamApiStatus.Busy;
					return parent.lastStatus;
				}
			}
			try
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_SetCallbackImageError(
					streamHandle, 
					0, 
					null);
			}
			finally
			{
				errorAutoResetEvent.Set();
			}
			return parent.lastStatus;
		}

		/// <summary>
        /// 	Image error callback event function pointer type definition.                       
        /// 	<para>
        ///  	Callback function must be 
        ///   	defined in the following function format.
        ///   	</para>
        /// 	<para>void ErrorImageEventHanlder(sender, args)</para>
        /// ----------------------------------------------------------------------------<para/>
		/// 	<param name="sender">
		/// 	The first parameter is a handle of CameraStream which invokes 
		/// 	ImageErrorReceivedEvent.
		/// 	</param>
        /// 	<para/>
        /// -----------------------------------------------------------------------------<para/>
		/// 	<param name="args">
		/// 	The 2th parameter is a structure of ImageErrorReceivedEventArgs.
		/// 	</param>
        /// ------------------------------------------------------------------------------<para/>
        /// </summary>
        public event ImageErrorReceivedEventHandler ImageErrorReceived;
        /// <summary>
        /// 	Raise ImageErrorReceived event when image error of stream is referenced.
        /// 	<param name="value0">
        /// 	The first parameter is a handle of CameraSream which invokes 
        /// 	ImageErrorReceived Event
        /// 	</param>                      
        /// ----------------------------------------------------------------------------<para/>
        ///   
        /// 	<param name="value1">
        /// 	A structure of ImageErrorReceivedEventArgs,
        /// 	which contains ErrorStatus and BufferIndex.
        /// 	</param>                      
        /// ------------------------------------------------------------------------------<para/>
        /// </summary>
        protected void raise_ImageErrorReceived(CameraStream value0, ImageErrorReceivedEventArgs value1)
        {
            ImageErrorReceivedEventHandler handler = ImageErrorReceived;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        internal unsafe delegate void CallbackBufferBusyEventHandler(
            UInt64 hCam,
            UInt64 hStrm,
            UInt32 bufferIndex,
            void* pContext
        );

        internal CallbackBufferBusyEventHandler m_fpBusyBuffer	= null;
		internal GCHandle						m_gchBusyBuffer;
		internal IntPtr							m_ipBusyBuffer	= new IntPtr(0);

		/// <summary>
		/// Same two-stage wait as the other callback setters, using the busy-buffer guard.
		/// </summary>
		internal unsafe CamApiStatus SetCallbackBusyBuffer()
		{
			Boolean aev = busyAutoResetEvent.WaitOne(100);
			if (!aev)
			{
				System.Windows.Forms.Application.DoEvents();
				CalreviaCamApi.Sleep(10);
				aev = busyAutoResetEvent.WaitOne(150);
				if (!aev)
				{
					parent.lastStatus = CamApiStatus.Busy;
					return parent.lastStatus;
				}
			}
			try
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_SetCallbackBufferBusy(
					streamHandle, 
					0, 
					m_funcBusyBuffer);
			}
			finally
			{
				busyAutoResetEvent.Set();
			}
			return parent.lastStatus;
		}

		/// <summary>
		/// Returns Success without waiting when no stream handle exists.
		/// </summary>
		internal unsafe CamApiStatus ClearCallbackBusyBuffer()
		{
			if (streamHandle == 0)
			{
				return CamApiStatus.Success;
			}

			Boolean aev = busyAutoResetEvent.WaitOne(100);
			if (!aev)
			{
				System.Windows.Forms.Application.DoEvents();
				CalreviaCamApi.Sleep(10);
				aev = busyAutoResetEvent.WaitOne(150);
				if (!aev)
				{
					parent.lastStatus = CamApiStatus.Busy;
					return parent.lastStatus;
				}
			}
			try
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_SetCallbackBufferBusy(
					streamHandle, 
					0, 
					null);
			}
			finally
			{
				busyAutoResetEvent.Set();
			}
			return parent.lastStatus;
		}

		/// <summary>
        /// 	Buffer busy callback event function pointer type definition.                                                                                            
        /// 	<para>
        ///   	Callback function must be 
        ///   	defined in the following function format.
        ///   	</para>
        /// 	<para>void BufferBusyEventHandler(sender, args)</para>
        /// --------------------------------------------------------------------<para/>
		/// 	<param name="sender">
		/// 	The first parameter is a handle of CameraStream which invokes 
		/// 	BufferBusyReceivedEvent.
		/// 	</param>
        /// 	<para/>
        /// --------------------------------------------------------------------<para/>
		/// 	<param name="args">
		/// 	The 2th parameter is a structure of BufferbusyReceivedEventArgs.
		/// 	</param>
        /// --------------------------------------------------------------------<para/>
        /// </summary>
        public event BufferBusyReceivedEventHandler BufferBusyReceived;
        /// <summary>
        /// Raise BufferBusyReceived event when buffer busy of stream is referenced.
        /// <param name="value0">
        /// 	The first parameter is a handle of CameraStream which invokes 
        /// 	BufferBusyReceived Event
        /// </param>
        /// ----------------------------------------------------------<para/>
        ///   
        /// <param name="value1">
        /// 	A structure of BufferBusyReceivedEventArgs,
        /// 	which contains BufferIndex
        /// </param>
        /// ------------------------------------------------------------<para/>
        /// </summary>
        protected void raise_BufferBusyReceived(CameraStream value0, BufferBusyReceivedEventArgs value1)
        {
            BufferBusyReceivedEventHandler handler = BufferBusyReceived;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }
        #endregion

		#region Destructor
		private void Finalise()
		{
            disposing = true;
			// Sets the disposing flag, then releases native state as Dispose(true) does; nothing
			// in this class calls it.
			ReleaseInstance();
		}

		~CameraStream()
		{
			Dispose(false);
		}
		#endregion

        #region APIs
        /// <summary>
        /// Open a streaming channel of a parent camera device.
        /// </summary>
        /// <param name="maxPayloadSize">total buffer size for a frame in bytes.</param>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus Open(out Int32 maxPayloadSize)
		{ 
			// The default overload passes no completion event, the value 8 and 0 to the full Open
			// overload.
			return Open((AutoResetEvent)null, 8, 0, out maxPayloadSize); 
		}

        /// <summary>
        /// Start a image stream operation of a streaming channel with a specific acquisition mode.
        /// </summary>
        /// <param name="mode">Image acquisition mode to be set to a parent camera device.</param>
        /// <returns>the execution status of this method.</returns>
        /// <remarks>There are 4 modes of acquisition modes - 
        ///	"CameraAcquisitionMode.SingleFrame" for getting only one single frame,
        ///	"CameraAcquisitionMode.MultiFrame" for getting multi frames which must be defined with 
        ///	 a ExposureBurstFrameCount not larger than 128, 
        ///      "CameraAcquisitionMode.RecorderMode" for getting a limited number of images with standad recording mode,
        ///	"CameraAcquisitionMode.Continuous" for continuous streaming.
        ///	Recommend sending 'CameraStream.Stop()' in case of "CameraAcquisitionMode.MultiFrame" mode.
        ///	Send 'CameraStream.Stop()' before changing an acquisition mode.
        /// </remarks>   
		public CamApiStatus Start(CameraAcquisitionMode mode)
		{
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:CameraStream.Start, streamHandle=0x{0}, mode={1}", 
					((UInt64)(streamHandle)).ToString("X16"),
					mode));
			CameraDevice pca = parent;
			// An access mode of 0 is refused with Unsuccessful, and so is a missing parent. When
			// parent is null the else branch dereferences it, so Start needs a parent.
			if ((pca != null) && ((Int32)pca.accessMode != 0))
			{
				AutoResetEvent aev = compEvent;
				if (aev != null)
				{
					// The completion event is reset before starting, so a signal left over from an
					// earlier run cannot be taken as this run's.
					aev.Reset();
				}
                parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Start(
					streamHandle, 
					(CAM_ACQ_MODE_TYPE)mode);
				pca = parent;
                if (pca.lastStatus == CamApiStatus.Success)
                {
                    // isStartedStrm becomes true only when the native start reports Success.
                    pca.isStartedStrm = true;
                }
            }
            else
            {
                pca.lastStatus = CamApiStatus.Unsuccessful;
            }
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:CameraStream.Start"));
            strmStopping = false;
			return parent.lastStatus;
		}
        /// <summary>
        /// Start a default image stream operation of a streaming channel with a 'CameraAcquisitionMode.Continuous'.
        /// </summary>
        /// <returns>the execution status of this method.</returns>
        public CamApiStatus Start()
		{
			return Start(CameraAcquisitionMode.Continuous);
		}

        /// <summary>
        /// Stop a current image stream operation of a streaming channel.
        /// </summary>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus Stop()
		{
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:CameraStream.Stop, streamHandle=0x{0}", 
					((UInt64)(streamHandle)).ToString("X16")));
			// The same parent and access-mode rule as Start applies.
			CameraDevice pca = parent;
			if ((pca != null) && ((Int32)pca.accessMode != 0))
			{
                parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Stop(streamHandle);
				pca = parent;
                if (pca.lastStatus == CamApiStatus.Success)
				{
					pca.isStartedStrm = false;
				}
				else if (pca.isRemoved)
				{
					pca.lastStatus = CamApiStatus.Success;
					parent.isStartedStrm = false;
				}
			}
			else
			{
				pca.lastStatus = CamApiStatus.Unsuccessful;
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:CameraStream.Stop"));
			return parent.lastStatus;
		}
        /// <summary>
        /// Abort a current image stream operation of a streaming channel immediately without considering timeouts.<para/>
        /// It is strongly recommended not to call an abort() method in a ImageAcquired Event Callback Function.
        /// </summary>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus Abort()
		{
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success, 
					String.Format("ENTER:CameraStream.Abort, streamHandle=0x{0}", 
					((UInt64)(streamHandle)).ToString("X16")));
			CameraDevice pca = parent;
			if ((pca != null) && ((Int32)pca.accessMode != 0))
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Abort(
                    streamHandle);
				pca = parent;
                if (pca.lastStatus == CamApiStatus.Success)
				{
					pca.isStartedStrm = false;
				}
				else if (pca.isRemoved)
				{
					pca.lastStatus = CamApiStatus.Success;
					parent.isStartedStrm = false;
				}
			}
			else
			{
				pca.lastStatus = CamApiStatus.Unsuccessful;
			}
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:CameraStream.Abort"));
			return parent.lastStatus;
		}

        /// <summary>
        /// Unlock a buffer for image acquisition operation of a streaming channel.
        /// </summary>
        /// <returns>the execution status of this method.</returns>
		public CamApiStatus UnlockBuffer(Int32 bufferIndex)
		{
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success,
					String.Format("ENTER:CameraStream.UnlockBuffer, streamHandle=0x{0}", 
					((UInt64)(streamHandle)).ToString("X16")));
			// The index is cast to UInt32, so a negative index becomes a large value; for example
			// -1 becomes 4294967295.
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_UnlockBuffer(
				streamHandle, 
				(UInt32)bufferIndex);
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:CameraStream.UnlockBuffer"));
			return parent.lastStatus;
		}

		/// <summary>
		/// Attach a specific buffer of a frame in a CalreviaCamApi stream.
		/// </summary>
		/// <param name="buffer">
		/// A pointer of buffer which has a structure of a frame in a camera stream.
		/// </param> 
		/// <param name="payloadSize">
		/// A total buffer size of a image including chunk and image data.
		/// </param>
		/// <returns>the execution status of this method.</returns>
		public unsafe CamApiStatus ChunkAttachBuffer(IntPtr buffer, UInt32 payloadSize)
		{
			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(CamApiStatus.Success,
					String.Format("ENTER:CameraStream.ChunkAttachBuffer, streamHandle=0x{0}", 
					((UInt64)(streamHandle)).ToString("X16")));
			// The pointer is handed to native code as it is; the caller keeps the buffer valid and
			// at least payloadSize bytes long for as long as the library uses it.
			parent.lastStatus = (CamApiStatus)CalreviaCamApi._Chunk_AttachBuffer(
				streamHandle,
				buffer.ToPointer(),
				payloadSize);

			if (CalreviaCamApi.g_bLogInit)
				CalreviaCamApi.WriteLog(parent.lastStatus, 
					String.Format("EXIT:CameraStream.ChunkAttachBuffer"));
			return parent.lastStatus;
		}

        #endregion

		#region IDisposable Members

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean e)
		{
			// Both branches release the native instance; only explicit disposal sets the disposing
			// flag first.
			if (e)
			{
			    disposing = true;
				ReleaseInstance();
			}
			else
			{
				ReleaseInstance();
			}
		}	
	
		public void Dispose()
		{
			// Finalization is suppressed after release, so ReleaseInstance does not run a second
			// time from the finalizer.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}

    /// <summary>
    /// This class supports with an extended method of Calrevia CameraStreamEx with a camera device.
    /// </summary>
    /// <remarks>
    /// </remarks> 
    public class CameraStreamEx
    {
        /// <summary>
        /// Sets the ring buffer count for internal Calrevia GigE Vision API's image stream.
        /// </summary>
        /// <param name="count">the ring buffer count to be defined.</param>
        /// <returns>the execution status of this method.</returns>
        /// <remarks>
        /// The default ring buffer count of an internal Calrevia GigE Vision API's image stream is 4.
        /// Maximum ring buffer count for stream is 512.
        /// Minimum ring buffer count for stream is 2.
        /// This API must be called before calling 'CameraStream.Open()' API.
        /// This feature is applied to all camera streaming channels.
        /// </remarks>
        public static CamApiStatus SetApiInternalStrmRingBufferCount(UInt32 count)
        {
            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(CamApiStatus.Success,
                    String.Format("ENTER:SetApiInternalStrmRingBufferCount, count={0}",
                    ((UInt32)(count)).ToString()));
            // The native result is returned directly and is not stored on any device, because this
            // call is not tied to a camera.
            CamApiStatus s = (CamApiStatus)CalreviaCamApi._Strm_SetApiInternalRingBufferCountEx(count);

            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(s,
                    String.Format("EXIT:SetApiInternalStrmRingBufferCount"));
            return s;
        }
    }
}
