using Calrevia.CalreviaCamAPI.NET;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    ///Event which is raised when some one call ImageAcquired event.
    /// </summary>
    /// <param name="sender">
    ///CameraStream object which register this event.
    ///</param>
    /// <param name="e">
    ///Information about event.contain buffer of image data and parameters.
    ///</param>
    /// <returns>
    ///N/A
    /// </returns>
    public delegate void ImageAcquiredEventHandler(CameraStream sender, ImageAcquiredEventArgs e);
}
