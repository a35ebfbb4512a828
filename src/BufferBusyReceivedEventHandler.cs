using System;
using Calrevia.CalreviaCamAPI.NET;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    ///Event which is raised when some one call BufferBusyReceived event.
    /// </summary>
    /// <param name="sender">
    ///CameraStream object which register this event.
    ///</param>
    /// <param name="e">
    ///Information about event. contain BufferKey IntPtr.
    ///</param>
    /// <returns>
    ///N/A
    /// </returns>
    public delegate void BufferBusyReceivedEventHandler(CameraStream sender, BufferBusyReceivedEventArgs e);
}
