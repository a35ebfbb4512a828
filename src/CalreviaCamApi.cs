using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using Calrevia.CalreviaCamAPI.NET.Debug;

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
        /// 	<param name="sender">
        /// 	The first parameter is a handle of CameraSream which invokes 
        /// 	ImageAcquired Event
        /// 	</param>                      
        /// ----------------------------------------------------------------------<para/>
        ///   
        /// 	<param name="args">
        /// 	A structure of AcquiredImageEventArgs,
        /// 	which represents the information of acquired images.
        /// 	</param>                      
        /// ---------------------------------------------------------------------<para/>
        /// </summary>
        protected void raise_ImageAcquired(CameraStream sender, ImageAcquiredEventArgs args)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // cannot cause a null call between the check and the invoke.
            ImageAcquiredEventHandler handler = ImageAcquired;
            if (handler != null)
            {
                handler(sender, args);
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
        /// 	<param name="sender">
        /// 	The first parameter is a handle of CameraSream which invokes 
        /// 	ImageErrorReceived Event
        /// 	</param>                      
        /// ----------------------------------------------------------------------------<para/>
        ///   
        /// 	<param name="args">
        /// 	A structure of ImageErrorReceivedEventArgs,
        /// 	which contains ErrorStatus and BufferIndex.
        /// 	</param>                      
        /// ------------------------------------------------------------------------------<para/>
        /// </summary>
        protected void raise_ImageErrorReceived(CameraStream sender, ImageErrorReceivedEventArgs args)
        {
            ImageErrorReceivedEventHandler handler = ImageErrorReceived;
            if (handler != null)
            {
                handler(sender, args);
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
        /// <param name="sender">
        /// 	The first parameter is a handle of CameraStream which invokes 
        /// 	BufferBusyReceived Event
        /// </param>
        /// ----------------------------------------------------------<para/>
        ///   
        /// <param name="args">
        /// 	A structure of BufferBusyReceivedEventArgs,
        /// 	which contains BufferIndex
        /// </param>
        /// ------------------------------------------------------------<para/>
        /// </summary>
        protected void raise_BufferBusyReceived(CameraStream sender, BufferBusyReceivedEventArgs args)
        {
            BufferBusyReceivedEventHandler handler = BufferBusyReceived;
            if (handler != null)
            {
                handler(sender, args);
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
			return Open(null, 8, 0, out maxPayloadSize); 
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
					streamHandle.ToString("X16"),
					mode));
			// An access mode of Open is refused with Unsuccessful, and so is a missing parent. When
			// parent is null the else branch dereferences it, so Start needs a parent.
			if ((parent != null) && (parent.accessMode != CameraAccessMode.Open))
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
                if (parent.lastStatus == CamApiStatus.Success)
                {
                    // isStartedStrm becomes true only when the native start reports Success.
                    parent.isStartedStrm = true;
                }
            }
            else
            {
                parent.lastStatus = CamApiStatus.Unsuccessful;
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
					streamHandle.ToString("X16")));
			// The same parent and access-mode rule as Start applies.
			if ((parent != null) && (parent.accessMode != CameraAccessMode.Open))
			{
                parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Stop(streamHandle);
                if (parent.lastStatus == CamApiStatus.Success)
				{
					parent.isStartedStrm = false;
				}
				else if (parent.isRemoved)
				{
					parent.lastStatus = CamApiStatus.Success;
					parent.isStartedStrm = false;
				}
			}
			else
			{
				parent.lastStatus = CamApiStatus.Unsuccessful;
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
					streamHandle.ToString("X16")));
			if ((parent != null) && (parent.accessMode != CameraAccessMode.Open))
			{
				parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Abort(
                    streamHandle);
                if (parent.lastStatus == CamApiStatus.Success)
				{
					parent.isStartedStrm = false;
				}
				else if (parent.isRemoved)
				{
					parent.lastStatus = CamApiStatus.Success;
					parent.isStartedStrm = false;
				}
			}
			else
			{
				parent.lastStatus = CamApiStatus.Unsuccessful;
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
					streamHandle.ToString("X16")));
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
					streamHandle.ToString("X16")));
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
                    count.ToString()));
            // The native result is returned directly and is not stored on any device, because this
            // call is not tied to a camera.
            CamApiStatus s = (CamApiStatus)CalreviaCamApi._Strm_SetApiInternalRingBufferCountEx(count);

            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(s,
                    String.Format("EXIT:SetApiInternalStrmRingBufferCount"));
            return s;
        }
    }

    /// <summary>
    /// A camera information record filled by _Sys_GetCameraInformation (packed, 1530 bytes).
    /// U3vCameraInfo and GevCameraInfo read their own parts by byte offset.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 1530)]
    internal unsafe struct _CAM_INFO
    {
        [FieldOffset(0)]	internal UInt32			camType;
        [FieldOffset(4)]	internal fixed SByte	manufacturer[64];
        [FieldOffset(68)]	internal fixed SByte	modelName[64];
        [FieldOffset(132)]	internal fixed SByte	serialNumber[64];
        [FieldOffset(196)]	internal fixed SByte	userDefinedName[64];
    }

    /// <summary>
    /// An image record handed to the image acquired callback; one field for each field of
    /// CameraImageInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct _CAM_IMAGE_INFO
    {
        internal UInt64		timestamp;
        internal UInt32		pixelFormat;
        internal UInt32		sizeX;
        internal UInt32		sizeY;
        internal UInt32		offsetX;
        internal UInt32		offsetY;
        internal UInt32		paddingX;
        internal UInt64		blockId;
        internal void*		buffer;
        internal UInt32		size;
        internal UInt64		imageId;
        internal Int32		status;
    }

    // The native enum types carry the numbers of the public enums unchanged.
    internal enum CAM_TYPE { }
    internal enum CAM_ACQ_MODE_TYPE { }
    internal enum CAM_IMAGE_FORMAT_SELECTOR_TYPE { }
    internal enum CAM_TEST_PATTERN_TYPE { }
    internal enum CAM_ACQ_FRAME_RATE_CTRL_TYPE { }
    internal enum CAM_IMAGE_BUFFER_MODE_TYPE { }
    internal enum CAM_TRIGGER_SEQUENCE_TYPE { }
    internal enum CAM_TRIGGER_SOURCE_TYPE { }
    internal enum CAM_TRIGGER_ACTIVATION_TYPE { }
    internal enum CAM_EXPOSURE_TIME_CONTROL_TYPE { }
    internal enum CAM_LINE_SELECTOR_TYPE { }
    internal enum CAM_LINE_SOURCE_TYPE { }
    internal enum CAM_TIMER_TRIGGER_SOURCE_TYPE { }
    internal enum CAM_GAIN_AUTO_TYPE { }
    internal enum CAM_BALANCE_RATIO_SELECTOR_TYPE { }
    internal enum CAM_BALANCE_WHITE_AUTO_TYPE { }
    internal enum CAM_COLOR_CORRECTION_MATRIX_TYPE { }
    internal enum CAM_USER_SET_SELECTOR_TYPE { }
    internal enum CAM_FRAME_SYNCHRONIZATION_TYPE { }
    internal enum _CAM_IF_FLG { }

    /// <summary>
    /// The binding to the native camera driver library: every native call of the library, the
    /// log switch and the system reference count.
    /// </summary>
    internal static unsafe class CalreviaCamApi
    {
        private const String Dll = "CalreviaCamAPI";

        /// <summary>
        /// True while the API log is open; every ENTER/EXIT line is written only then.
        /// </summary>
        internal static Boolean g_bLogInit;
        /// <summary>
        /// The number of CameraSystem instances that are not disposed yet.
        /// </summary>
        internal static Int32 nRefInitiallize;

        internal static void Sleep(Int32 ms)
        {
            Thread.Sleep(ms);
        }

        /// <summary>
        /// Writes a log line with the status in it: Success at Debug level, any other status at
        /// Error level. Nothing is written while the log is not open.
        /// </summary>
        internal static void WriteLog(CamApiStatus status, String text)
        {
            if (!g_bLogInit)
                return;
            CalreviaLog.Write(
                (status == CamApiStatus.Success) ? CalreviaLogLevel.Debug : CalreviaLogLevel.Error,
                String.Format("{0}, status={1}", text, status));
        }

        /// <summary>
        /// Returns 0 when every native entry of the driver library resolves, else non-zero.
        /// </summary>
        internal static Int32 CalreviaCamApiDLL_Load()
        {
            try
            {
                Marshal.PrelinkAll(typeof(CalreviaCamApi));
                return 0;
            }
            catch (TypeLoadException)
            {
                return 1;
            }
        }

        #region System
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Sys_Initialize(CAM_TYPE camType);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Sys_Terminate();
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Sys_GetNumOfCameras(UInt32* count);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Sys_GetCameraInformation(UInt32 index, _CAM_INFO* info);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Misc_CreateSignal(void** signal);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Misc_SetSignal(void* signal);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Misc_WaitForSignals(UInt32 count, void** signals, UInt32 timeoutMs, UInt32* signaledIndex);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Misc_CloseSignal(void* signal);
        #endregion

        #region Camera
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Cam_Open(UInt32 index, UInt64* hCam, void* removedSignal, [MarshalAs(UnmanagedType.U1)] Boolean useGenApi, UInt32 accessMode);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Cam_Close(UInt64 hCam);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Cam_SetHeartbeat(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean enable, UInt32 timeoutMs);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Cam_ResetPort(UInt64 hCam);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Cam_AbortPipe(UInt64 hCam, _CAM_IF_FLG pipe);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Cam_ResetPipe(UInt64 hCam, _CAM_IF_FLG pipe);
        #endregion

        #region Stream
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_Open(UInt64 hCam, UInt64* hStrm, UInt32* maxPayloadSize, UInt32 bufferCount, UInt32 maxPacketSize);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_Close(UInt64 hStrm);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_SetCallbackImageAcquired(UInt64 hStrm, UInt64 context, void* callback);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_SetCallbackImageError(UInt64 hStrm, UInt64 context, void* callback);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_SetCallbackBufferBusy(UInt64 hStrm, UInt64 context, void* callback);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_Start(UInt64 hStrm, CAM_ACQ_MODE_TYPE mode);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_Stop(UInt64 hStrm);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_Abort(UInt64 hStrm);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_UnlockBuffer(UInt64 hStrm, UInt32 bufferIndex);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Strm_SetApiInternalRingBufferCountEx(UInt32 count);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Chunk_AttachBuffer(UInt64 hStrm, void* buffer, UInt32 payloadSize);
        #endregion

        #region Event
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Evt_Open(UInt64 hCam, UInt64* hEvt, UInt32 eventNum);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Evt_Close(UInt64 hEvt);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Evt_Activate(UInt64 hEvt, UInt32 eventType, void* callback, UInt64 context);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Evt_Deactivate(UInt64 hEvt, UInt32 eventType);
        #endregion

        #region Node
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_GetNode(UInt64 hCam, SByte* name, UInt64* hNode);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_SetIntValue(UInt64 hCam, UInt64 hNode, Int64 value, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_SetFloatValue(UInt64 hCam, UInt64 hNode, Double value, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_SetBoolValue(UInt64 hCam, UInt64 hNode, [MarshalAs(UnmanagedType.U1)] Boolean value, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_SetEnumIntValue(UInt64 hCam, UInt64 hNode, Int64 value, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_SetEnumStrValue(UInt64 hCam, UInt64 hNode, SByte* name, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_SetStrValue(UInt64 hCam, UInt64 hNode, SByte* value, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Nd_CmdExecute(UInt64 hCam, UInt64 hNode, [MarshalAs(UnmanagedType.U1)] Boolean verify);
        #endregion

        #region Control
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamUserDefinedName(UInt64 hCam, SByte* name);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamImageFormatSelector(UInt64 hCam, CAM_IMAGE_FORMAT_SELECTOR_TYPE format);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamRoi(UInt64 hCam, UInt32 width, UInt32 height, UInt32 offsetX, UInt32 offsetY);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamWidth(UInt64 hCam, UInt32 width);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamHeight(UInt64 hCam, UInt32 height);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamOffsetX(UInt64 hCam, UInt32 offsetX);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamOffsetY(UInt64 hCam, UInt32 offsetY);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamBinningHorizontal(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamBinningVertical(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamDecimationHorizontal(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamDecimationVertical(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamReverseX(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamReverseY(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamPixelFormat(UInt64 hCam, UInt32 pixelFormat);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTestPattern(UInt64 hCam, CAM_TEST_PATTERN_TYPE testPattern);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamAcquisitionFrameCount(UInt64 hCam, UInt32 frameCount);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamAcquisitionFrameRateControl(UInt64 hCam, CAM_ACQ_FRAME_RATE_CTRL_TYPE value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamAcquisitionFrameRate(UInt64 hCam, Double frameRate);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamImageBufferMode(UInt64 hCam, CAM_IMAGE_BUFFER_MODE_TYPE mode);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _ExecuteCamImageBufferRead(UInt64 hCam);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTriggerMode(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTriggerSequence(UInt64 hCam, CAM_TRIGGER_SEQUENCE_TYPE sequence);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTriggerSource(UInt64 hCam, CAM_TRIGGER_SOURCE_TYPE source);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTriggerAdditionalParameter(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTriggerDelay(UInt64 hCam, Double microseconds);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _ExecuteCamSoftwareTrigger(UInt64 hCam);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTriggerActivation(UInt64 hCam, CAM_TRIGGER_ACTIVATION_TYPE activation);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamExposureTimeControl(UInt64 hCam, CAM_EXPOSURE_TIME_CONTROL_TYPE value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamExposureTime(UInt64 hCam, Double microseconds);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamLineModeAll(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamLineInverterAll(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamUserOutputValueAll(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamLineSource(UInt64 hCam, CAM_LINE_SELECTOR_TYPE selector, CAM_LINE_SOURCE_TYPE source);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTimerDuration(UInt64 hCam, Double microseconds);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTimerDelay(UInt64 hCam, Double microseconds);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamTimerTriggerSource(UInt64 hCam, CAM_TIMER_TRIGGER_SOURCE_TYPE source);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamGain(UInt64 hCam, Double gain);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamGainAuto(UInt64 hCam, CAM_GAIN_AUTO_TYPE value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamBlackLevel(UInt64 hCam, Double blackLevel);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamGamma(UInt64 hCam, Double gamma);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamBalanceRatio(UInt64 hCam, CAM_BALANCE_RATIO_SELECTOR_TYPE selector, Double value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamBalanceWhiteAuto(UInt64 hCam, CAM_BALANCE_WHITE_AUTO_TYPE value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamHue(UInt64 hCam, Double hue);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamSaturation(UInt64 hCam, Double saturation);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamSharpness(UInt64 hCam, UInt32 sharpness);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamColorCorrectionMatrix(UInt64 hCam, CAM_COLOR_CORRECTION_MATRIX_TYPE selector, Double matrix);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamLutEnable(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamLutValue(UInt64 hCam, UInt32 index, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _ExecuteCamUserSetLoad(UInt64 hCam, CAM_USER_SET_SELECTOR_TYPE selector);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _ExecuteCamUserSetSave(UInt64 hCam, CAM_USER_SET_SELECTOR_TYPE selector);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _ExecuteCamUserSetQuickSave(UInt64 hCam, CAM_USER_SET_SELECTOR_TYPE selector);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _ExecuteCamUserSetSaveAndSetDefault(UInt64 hCam, CAM_USER_SET_SELECTOR_TYPE selector);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamUserSetDefault(UInt64 hCam, CAM_USER_SET_SELECTOR_TYPE selector);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamSequentialShutterEnable(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamSequentialShutterTerminateAt(UInt64 hCam, UInt32 value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamSequentialShutterEntry(UInt64 hCam, UInt32 index, UInt32 entry);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamChunkModeActive(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamAntiGlitch(UInt64 hCam, Double value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamAntiChattering(UInt64 hCam, Double value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamFrameSynchronization(UInt64 hCam, CAM_FRAME_SYNCHRONIZATION_TYPE value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamDpcEnable(UInt64 hCam, [MarshalAs(UnmanagedType.U1)] Boolean value);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamDpcNumber(UInt64 hCam, UInt32 number);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _SetCamDpcPosition(UInt64 hCam, UInt32 index, UInt32 entryX, UInt32 entryY);
        #endregion

        #region Log
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern CamApiStatus _WriteLog(CalreviaLogLevel level, [MarshalAs(UnmanagedType.U1)] Boolean toDebugger, SByte* text);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Log_InitializeMemEx(CAM_TYPE camType, UInt32 bufferSize, UInt32 level);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Log_InitializeFileEx(CAM_TYPE camType, SByte* fileName, [MarshalAs(UnmanagedType.U1)] Boolean append, UInt32 level);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Log_TerminateEx(CAM_TYPE camType);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Log_WriteEx(CAM_TYPE camType, UInt32 level, SByte* text);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Log_MemFlushEx(CAM_TYPE camType);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern Int32 _Log_OutMemToFileEx(CAM_TYPE camType, SByte* fileName);
        #endregion
    }
}
