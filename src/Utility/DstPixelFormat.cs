namespace Calrevia.CalreviaCamAPI.NET.Utility
{
    /// <summary>
    ///Date conversion pixel format
    /// </summary>
    public enum DstPixelFormat
    {
        /// <summary>
        ///Bmp:BGR24 format
        /// </summary
        BGR24 = 0x1,
        /// <summary>
        ///Bmp:BGRA32 format
        /// </summary
        BGRA32 = 0
    }
}
