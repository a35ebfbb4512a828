using System;
using Calrevia.CalreviaCamAPI.NET;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    ///Event which is raised when someone unplug the camera.
    /// </summary>
    /// <param name="sender">
    ///CameraDevice object which register this event.
    ///</param>
    /// <param name="e">
    ///Information about event.
    ///</param>
    /// <returns>
    ///N/A
    /// </returns>
    public delegate void RemovedEventHandler(CameraDevice sender, System.EventArgs e);
}
