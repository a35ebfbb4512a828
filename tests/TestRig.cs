using System;
using System.Runtime.InteropServices;
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    /// <summary>
    /// An initialized camera system with one device of it, opened unless asked otherwise.
    /// </summary>
    internal sealed class TestRig : IDisposable
    {
        internal readonly CameraSystem System = new CameraSystem();
        internal CameraDevice Device;

        internal TestRig(int index = 0, bool open = true)
        {
            try
            {
                Assert.Equal(CamApiStatus.Success, System.Initialize());
                Assert.Equal(CamApiStatus.Success, System.CreateDeviceObject(index, ref Device));
                if (open)
                {
                    Assert.Equal(CamApiStatus.Success, Device.Open());
                }
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        internal CameraControl Control { get { return Device.camControl; } }

        public void Dispose()
        {
            if (Device != null)
            {
                Device.Dispose();
            }
            System.Dispose();
        }

        /// <summary>The stand-in's own call: the camera of that index is unplugged.</summary>
        [DllImport("CalreviaCamAPI")]
        internal static extern int _Stub_RemoveCamera(uint index);
    }
}
