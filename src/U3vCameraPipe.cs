namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    ///define enum of U3V camera I/F
    /// </summary>
    public enum U3vCameraPipe
    {
        /// <summary>
        ///U3V camera device event I/F.
        /// </summary
        DeviceEventInterface = 0x2,

        /// <summary>
        ///U3V camera device streaming I/F.
        /// </summary>
        DeviceStreamingInterface = 0x1,

        /// <summary>
        ///U3V camera device control I/F.
        /// </summary
        DeviceControlInterface = 0
    }
}
