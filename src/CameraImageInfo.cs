using System;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// Output Image information (Read only).
    /// It has been notified by CameraDevice.CameraStream.ImageOutputEvent.
    /// </summary>
    public class CameraImageInfo
    {
        /// <summary>
        /// Timestamp is in nanoseconds, so a value of 1000000 means one millisecond.
        /// </summary>
        internal ulong timestamp;
        internal CameraPixelFormat pixelFormat;
        internal int sizeX;
        internal int sizeY;
        internal int offsetX;
        internal int offsetY;
        internal int paddingX;
        internal ulong blockID;
        /// <summary>
        /// The image memory comes from native code. This pointer only covers Size bytes and only
        /// while the native side keeps that buffer alive.
        /// </summary>
        internal System.IntPtr bufferPtr;
        internal int size;
        internal ulong imageID;
        internal CamApiStatus status;

        /// <summary>
        /// The constructor is internal, so instances only come from this library's own image
        /// delivery code.
        /// </summary>
        internal CameraImageInfo()
        {
        }

        /// <summary>
        /// Returns the Timestamp (nano seconds).
        /// </summary>
        public ulong Timestamp { get { return this.timestamp; } }
        /// <summary>
        /// Returns the CameraPixelFormat.
        /// </summary>
        public CameraPixelFormat PixelFormat { get { return this.pixelFormat; } }
        /// <summary>
        /// Returns the Width.
        /// </summary>
        public int SizeX { get { return this.sizeX; } }
        /// <summary>
        /// Returns the Height.
        /// </summary>
        public int SizeY { get { return this.sizeY; } }
        /// <summary>
        /// Returns the OffsetX.
        /// </summary>
        public int OffsetX { get { return this.offsetX; } }
        /// <summary>
        /// Returns the OffsetY.
        /// </summary>
        public int OffsetY { get { return this.offsetY; } }
        /// <summary>
        /// Returns the PaddingX.
        /// </summary>
        public int PaddingX { get { return this.paddingX; } }
        /// <summary>
        /// Returns the BlockID.
        /// </summary>
        public ulong BlockID { get { return this.blockID; } }
        /// <summary>
        /// Returns the Pointer of image data.
        /// </summary>
        public System.IntPtr BufferPointer { get { return this.bufferPtr; } }
        /// <summary>
        /// Returns the Size of the image data.
        /// </summary>
        public int Size { get { return this.size; } }
        /// <summary>
        /// Returns the ImageID.
        /// </summary>
        public ulong ImageID { get { return this.imageID; } }
        /// <summary>
        /// Returns the Status.
        /// </summary>
        public CamApiStatus Status { get { return this.status; } }
    }
}
