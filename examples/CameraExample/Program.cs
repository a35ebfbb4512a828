/*
 * Initializes the camera system and prints each camera's identity, plus its u3v or gev details
 * when present. It then opens camera 0 and sets a 320 x 240 Mono8 horizontal-ramp test pattern
 * with a frame count of 5. It streams in MultiFrame mode while the ImageAcquired handler prints
 * the first eight bytes of each frame and unlocks that frame's buffer. The fifth frame sets an
 * AutoResetEvent that Main waits on for up to five seconds before stopping, closing and disposing.
 * Main returns 1 if initialization or counting fails, otherwise 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Calrevia.CalreviaCamAPI.NET;

namespace CameraExample
{
    /// <summary>
    /// Lists the cameras, then streams five test pattern frames from the first one.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            // The using block disposes the system on every way out, including the early return 1.
            using (CameraSystem system = new CameraSystem())
            {
                CamApiStatus status = system.Initialize();
                Console.WriteLine("Initialize: {0}", status);
                int count;
                // The || short-circuits, so GetNumOfCameras runs only after a successful
                // Initialize; the early return covers the case where count was never assigned,
                // which is why the loop below may read it.
                if (status != CamApiStatus.Success || system.GetNumOfCameras(out count) != CamApiStatus.Success)
                {
                    return 1;
                }
                for (int i = 0; i < count; i++)
                {
                    CameraInfo info = null;
                    system.GetCameraInformation(i, ref info);
                    Console.WriteLine("Camera {0}: {1}, {2} {3}, serial {4}, user defined name \"{5}\"",
                        i, info.CamType, info.Manufacturer, info.ModelName, info.SerialNumber, info.UserDefinedName);
                    // Each detail block is printed only when its matching info object is non-null,
                    // and the two checks are independent.
                    if (info.u3vCamInfo != null)
                    {
                        // X4 prints each adapter ID as four upper-case hex digits, e.g. 1234 as
                        // 04D2.
                        Console.WriteLine("  family {0}, version {1}, adapter {2:X4}:{3:X4}",
                            info.u3vCamInfo.FamilyName, info.u3vCamInfo.DeviceVersion,
                            info.u3vCamInfo.AdapterVendorID, info.u3vCamInfo.AdapterDeviceID);
                    }
                    if (info.gevCamInfo != null)
                    {
                        // BitConverter.ToString joins the MAC bytes as dash-separated hex pairs,
                        // and string.Join prints the address and subnet elements with dots, e.g.
                        // 192.168.0.10.
                        Console.WriteLine("  {0}, MAC {1}, IP {2}, subnet {3}, adapter {4}",
                            info.gevCamInfo.DisplayName, BitConverter.ToString(info.gevCamInfo.MACAddress),
                            string.Join(".", info.gevCamInfo.IPAddress), string.Join(".", info.gevCamInfo.Subnet),
                            info.gevCamInfo.AdapterDisplayName);
                    }
                }

                CameraDevice camera = null;
                system.CreateDeviceObject(0, ref camera);
                Console.WriteLine("Open: {0}", camera.Open());
                // The setter statuses here are not printed; only Open, Start, Stop and Close
                // results are.
                camera.camControl.SetRoi(320, 240, 0, 0);
                camera.camControl.SetPixelFormat(CameraPixelFormat.Mono8);
                camera.camControl.SetTestPattern(CameraTestPattern.HorizontalRamp);
                // Five frames match the count of 5 that the handler waits for before signalling.
                camera.camControl.SetAcquisitionFrameCount(5);

                int frames = 0;
                // Starts unsignalled, so the WaitOne below blocks until the fifth frame or the
                // timeout.
                AutoResetEvent lastFrame = new AutoResetEvent(false);
                camera.camStream.ImageAcquired += (stream, e) =>
                {
                    CameraImageInfo image = e.ImageInfo;
                    // Only eight bytes are copied from the unmanaged buffer; with Mono8 each byte
                    // is one pixel, so these are the first eight ramp pixels.
                    byte[] pixels = new byte[8];
                    Marshal.Copy(image.BufferPointer, pixels, 0, pixels.Length);
                    Console.WriteLine("Frame {0}: {1} x {2}, {3}, {4} bytes, first pixels {5}",
                        image.ImageID, image.SizeX, image.SizeY, image.PixelFormat, image.Size, string.Join(" ", pixels));
                    // The buffer is handed back only after Marshal.Copy has read from
                    // BufferPointer; the copy has to come first.
                    stream.UnlockBuffer(e.BufferIndex);
                    // Interlocked keeps the count exact if callbacks overlap, and only the
                    // increment that reaches exactly 5 sets the event.
                    if (Interlocked.Increment(ref frames) == 5)
                    {
                        lastFrame.Set();
                    }
                };
                int maxPayloadSize;
                // The handler is attached before the stream is opened and started, so it is in
                // place for the first frame.
                camera.camStream.Open(out maxPayloadSize);
                Console.WriteLine("Start: {0}", camera.camStream.Start(CameraAcquisitionMode.MultiFrame));
                // Waits at most 5000 ms; the result is not inspected, so on a timeout the program
                // still stops and closes.
                lastFrame.WaitOne(5000);
                Console.WriteLine("Stop: {0}", camera.camStream.Stop());
                Console.WriteLine("Close: {0}", camera.Close());
                // The device is disposed inside the using block, before the system that created
                // it.
                camera.Dispose();
            }
            return 0;
        }
    }
}
