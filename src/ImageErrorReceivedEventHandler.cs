using Calrevia.CalreviaCamAPI.NET;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    ///Event which is raised when some one call ImageErrorReceived event.
    /// </summary>
    /// <param name="sender">
    ///CameraStream object which register this event.
    ///</param>
    /// <param name="e">
    ///Information about event.
    ///</param>
    /// <returns>
    ///N/A
    /// </returns>
    public delegate void ImageErrorReceivedEventHandler(CameraStream sender, ImageErrorReceivedEventArgs e);
}
