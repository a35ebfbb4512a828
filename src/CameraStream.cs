/*
 * Bridges the native streaming channel of one camera device to managed events. Open calls the
 * native stream open and stores the stream handle and the optional completion event. It then wraps
 * the three private handlers in delegates held by GCHandles, which keep them from being collected
 * while native code holds their function pointers, and registers them in order: acquired image,
 * error image, busy buffer. Each handler turns the native arguments into an event-args object and
 * raises the matching event, and OnImageAcquired also sets the completion event. Close clears the
 * callbacks, closes the native stream and, when a handle was held, frees the GCHandles and zeroes
 * the pointers; results are kept in the parent's lastStatus.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Calrevia.CalreviaCamAPI.NET
{
    public partial class CameraStream
    {
        #region Constructor
        /// <summary>
        /// A stream belongs to one camera device; the three callback guards start signalled.
        /// </summary>
        internal CameraStream(CameraDevice sender)
        {
            // Every call below uses the parent's camHandle and records its result in the parent's
            // lastStatus.
            parent = sender;
            // Being auto-reset, each guard lets a single waiter through and then resets itself.
            acquiredAutoResetEvent = new AutoResetEvent(true);
            errorAutoResetEvent = new AutoResetEvent(true);
            busyAutoResetEvent = new AutoResetEvent(true);
        }
        #endregion

        #region Callback pointers
        // The native callback pointers of the delegates kept alive by Open.
        internal unsafe void* m_funcAcquiredImage { get { return m_ipAcquiredImage.ToPointer(); } }
        internal unsafe void* m_funcErrorImage { get { return m_ipErrorImage.ToPointer(); } }
        internal unsafe void* m_funcBusyBuffer { get { return m_ipBusyBuffer.ToPointer(); } }

        /// <summary>
        /// Runs on the native callback path and copies each native image field into a managed
        /// CameraImageInfo, narrowing unsigned sizes and offsets to Int32. The pixel data itself is
        /// not copied, only its address, which is why the example reads BufferPointer before
        /// calling UnlockBuffer.
        /// </summary>
        private unsafe void OnImageAcquired(UInt64 hCam, UInt64 hStrm, _CAM_IMAGE_INFO* pImageInfo, UInt32 bufferIndex, void* pContext)
        {
            CameraImageInfo info = new CameraImageInfo();
            info.timestamp = pImageInfo->timestamp;
            info.pixelFormat = (CameraPixelFormat)pImageInfo->pixelFormat;
            info.sizeX = (Int32)pImageInfo->sizeX;
            info.sizeY = (Int32)pImageInfo->sizeY;
            info.offsetX = (Int32)pImageInfo->offsetX;
            info.offsetY = (Int32)pImageInfo->offsetY;
            info.paddingX = (Int32)pImageInfo->paddingX;
            info.blockID = pImageInfo->blockId;
            info.bufferPtr = (IntPtr)pImageInfo->buffer;
            info.size = (Int32)pImageInfo->size;
            info.imageID = pImageInfo->imageId;
            info.status = (CamApiStatus)pImageInfo->status;
            ImageAcquiredEventArgs args = new ImageAcquiredEventArgs();
            args.imageInfo = info;
            args.bufferIndex = (Int32)bufferIndex;
            // The field is read once into a local, so a change to compEvent between the null check
            // and Set cannot lead to a null dereference.
            AutoResetEvent aev = compEvent;
            if (aev != null)
            {
                // The completion event is set before the managed event is raised, so a thread
                // waiting on it can wake while ImageAcquired handlers are still running.
                aev.Set();
            }
            raise_ImageAcquired(this, args);
        }

        /// <summary>
        /// Passes the native error code on as a CamApiStatus, together with the index of the buffer
        /// it concerns.
        /// </summary>
        private unsafe void OnImageError(UInt64 hCam, UInt64 hStrm, UInt32 errorStatus, UInt32 bufferIndex, void* pContext)
        {
            ImageErrorReceivedEventArgs args = new ImageErrorReceivedEventArgs();
            args.errorStatus = (CamApiStatus)errorStatus;
            args.bufferIndex = (Int32)bufferIndex;
            raise_ImageErrorReceived(this, args);
        }

        private unsafe void OnBufferBusy(UInt64 hCam, UInt64 hStrm, UInt32 bufferIndex, void* pContext)
        {
            BufferBusyReceivedEventArgs args = new BufferBusyReceivedEventArgs();
            args.bufferIndex = (Int32)bufferIndex;
            raise_BufferBusyReceived(this, args);
        }
        #endregion

        #region APIs
        /// <summary>
        /// Open a streaming channel of a parent camera device.
        /// </summary>
        /// <param name="compEvent">an event that is set for each acquired image; it can be null.</param>
        /// <param name="bufferCount">the number of image buffers of the stream.</param>
        /// <param name="maxPacketSize">the maximum packet size; 0 takes the adapter's default.</param>
        /// <param name="maxPayloadSize">total buffer size for a frame in bytes.</param>
        /// <returns>the execution status of this method.</returns>
        public unsafe CamApiStatus Open(AutoResetEvent compEvent, Int32 bufferCount, Int32 maxPacketSize, out Int32 maxPayloadSize)
        {
            // The ENTER and EXIT lines are written only when the log has been initialized, with
            // handles printed as 16 hex digits.
            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(CamApiStatus.Success,
                    String.Format("ENTER:CameraStream.Open, camHandle=0x{0}, bufferCount={1}, maxPacketSize={2}",
                    parent.camHandle.ToString("X16"), bufferCount, maxPacketSize));
            // The native call writes its outputs through the addresses of these locals, so
            // streamHandle changes only when the open succeeds.
            UInt64 hStrm = 0;
            UInt32 payloadSize = 0;
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Open(
                parent.camHandle,
                &hStrm,
                &payloadSize,
                (UInt32)bufferCount,
                (UInt32)maxPacketSize);
            // maxPayloadSize is assigned on every path, as the out parameter requires; if the
            // native call leaves payloadSize untouched it stays 0.
            maxPayloadSize = (Int32)payloadSize;
            if (parent.lastStatus == CamApiStatus.Success)
            {
                streamHandle = hStrm;
                this.compEvent = compEvent;
                // The delegate is kept in a field and held by a GCHandle; a function pointer from
                // GetFunctionPointerForDelegate stays callable only while its delegate is alive.
                m_fpAcquiredImage = new CallbackImageAcquiredEventHandler(OnImageAcquired);
                m_gchAcquiredImage = GCHandle.Alloc(m_fpAcquiredImage);
                m_ipAcquiredImage = Marshal.GetFunctionPointerForDelegate(m_fpAcquiredImage);
                m_fpErrorImage = new CallbackImageErrorEventHandler(OnImageError);
                m_gchErrorImage = GCHandle.Alloc(m_fpErrorImage);
                m_ipErrorImage = Marshal.GetFunctionPointerForDelegate(m_fpErrorImage);
                m_fpBusyBuffer = new CallbackBufferBusyEventHandler(OnBufferBusy);
                m_gchBusyBuffer = GCHandle.Alloc(m_fpBusyBuffer);
                m_ipBusyBuffer = Marshal.GetFunctionPointerForDelegate(m_fpBusyBuffer);
                // Registration runs in order and stops at the first call that does not return
                // Success, so the busy-buffer callback is set only after the other two succeeded.
                if (SetCallbackImageAcquired() == CamApiStatus.Success && SetCallbackErrorImage() == CamApiStatus.Success)
                {
                    SetCallbackBusyBuffer();
                }
            }
            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(parent.lastStatus,
                    String.Format("EXIT:CameraStream.Open, streamHandle=0x{0}, maxPayloadSize={1}",
                    streamHandle.ToString("X16"), maxPayloadSize));
            return parent.lastStatus;
        }

        /// <summary>
        /// Close a streaming channel of a parent camera device.
        /// </summary>
        /// <returns>the execution status of this method.</returns>
        public CamApiStatus Close()
        {
            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(CamApiStatus.Success,
                    String.Format("ENTER:CameraStream.Close, streamHandle=0x{0}", streamHandle.ToString("X16")));
            // Callbacks are cleared before the native close and before the GCHandles below are
            // freed.
            ClearCallbackImageAcquired();
            ClearCallbackErrorImage();
            ClearCallbackBusyBuffer();
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._Strm_Close(streamHandle);
            // Cleanup runs only while a handle is held, so a second Close does not call
            // GCHandle.Free twice, which throws for a handle already freed.
            if (streamHandle != 0)
            {
                streamHandle = 0;
                // Closing the channel also resets the parent's streaming flag.
                parent.isStartedStrm = false;
                m_gchAcquiredImage.Free();
                m_gchErrorImage.Free();
                m_gchBusyBuffer.Free();
                m_fpAcquiredImage = null;
                m_fpErrorImage = null;
                m_fpBusyBuffer = null;
                m_ipAcquiredImage = IntPtr.Zero;
                m_ipErrorImage = IntPtr.Zero;
                m_ipBusyBuffer = IntPtr.Zero;
            }
            if (CalreviaCamApi.g_bLogInit)
                CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:CameraStream.Close"));
            return parent.lastStatus;
        }

        /// <summary>
        /// Closes the streaming channel when one is open.
        /// </summary>
        internal void ReleaseInstance()
        {
            // The guard makes ReleaseInstance do nothing when no stream is open, so it can be
            // called during teardown in any state.
            if (streamHandle != 0)
            {
                Close();
            }
        }
        #endregion
    }
}
