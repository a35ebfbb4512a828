using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Calrevia.CalreviaCamAPI.NET.Debug;

namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    /// CameraSystem class manages or controls Camera interface. For example, it gets interface version, enumerates camera number or etc.
    /// </summary>
    public partial class CameraSystem : System.IDisposable
    {
        private CamApiStatus lastStatus;
        private int cameraCount;
        private bool disposed;
        internal readonly System.Collections.ArrayList createCamList = new ArrayList();

        /// <summary>
        /// Constructor
        /// </summary>
        public CameraSystem()
        {
            createCamList.Clear();
            // The native system is shared through a process-wide reference count. Every instance
            // created must be disposed, or the count never gets back to zero; a second Dispose of the
            // same instance does nothing.
            CalreviaCamApi.nRefInitiallize++;
            CalreviaLog.OpenDebugLog();
        }

        #region Private方法
        /// <summary>
        /// Disposes and Terminate the Camera System interface. If the interface is terminated, it can not be handled any camera.
        /// Please care that the interface is terminated after all camera is closed.
        /// </summary>
        private void DisposeInternal()
        {
            // Only the last instance to be disposed terminates the native system and closes the
            // log. For example, with two instances, the first Dispose brings the count to 1 and
            // does nothing more.
            CalreviaCamApi.nRefInitiallize--;
            if (CalreviaCamApi.nRefInitiallize == 0)
            {
                Terminate();
                CalreviaLog.CloseDebugLog();
            }
        }

        private void FinalizeInternal()
        {
            CalreviaCamApi.nRefInitiallize--;
            if (CalreviaCamApi.nRefInitiallize == 0)
            {
                Terminate();
                CalreviaLog.CloseDebugLog();
            }
        }
        #endregion

        #region IDisposable メンバ

        /// <summary>
        /// Disposes and Terminate the Camera System interface. If the interface is terminated, it can not be handled any camera.
        /// Please care that the interface is terminated after all camera is closed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (disposing)
            {
                //managed and unmanaged
                DisposeInternal();
            }
            else
            {
                //unmanaged
                FinalizeInternal();
            }
        }

        /// <summary>
        /// Disposes and Terminate the Camera System interface. If the interface is terminated, it can not be handled any camera.
        /// Please care that the interface is terminated after all camera is closed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Add to use when the Camera is open
        /// </summary>
        /// <param name="device">CameraDevice</param>
        internal void AnnounceOpenCamera(CameraDevice device)
        {
            // Adding the same device twice is ignored, so each device appears in the list at most
            // once.
            int i;
            bool match = false;

            for (i = 0; i < createCamList.Count; i++)
            {
                if (createCamList[i] == device)
                {
                    match = true;
                    break;
                }
            }
            if (match == false)
            {
                createCamList.Add(device);
            }
        }

        /// <summary>
        /// Remove from the list when the Camera is close
        /// </summary>
        /// <param name="device">CameraDevice</param>
        internal void AnnounceCloseCamera(CameraDevice device)
        {
            int i = 0;

            // Only the first match is removed, and a device that is not in the list is silently
            // ignored.
            for (i = 0; i < createCamList.Count; i++)
            {
                if (createCamList[i] == device)
                {
                    createCamList.RemoveAt(i);
                    break;
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Initializes the System Object.
        /// To call it first of all is necessary. It is necessary to call Terminate
        /// method at the end of process.
        /// </summary>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public CamApiStatus Initialize(CameraType cameraType)
        {
            CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraSystem.Initialize, cameraType={0}", cameraType));
            // A zero return from the loader means the DLL loaded; only then can the native
            // initialize be called.
            if (CalreviaCamApi.CalreviaCamApiDLL_Load() == 0)
            {
                lastStatus = (CamApiStatus)CalreviaCamApi._Sys_Initialize((CAM_TYPE)cameraType);
            }
            else
            {
                lastStatus = CamApiStatus.DLL_LoadError;
            }
            CalreviaCamApi.WriteLog(this.lastStatus, string.Format("EXIT:CameraSystem.Initialize"));
            return lastStatus;
        }

        /// <summary>
        /// Initializes the System Object.
        /// </summary>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public CamApiStatus Initialize()
        {
            return this.Initialize(CameraType.TypeAll);
        }

        /// <summary>
        /// Terminates the System Object. The cameras opened through this object are closed first.
        /// </summary>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public CamApiStatus Terminate()
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraSystem.Terminate"));
            }
            // Each Close removes its device from the list.
            while (createCamList.Count > 0)
            {
                ((CameraDevice)createCamList[0]).Close();
            }
            lastStatus = (CalreviaCamApi.CalreviaCamApiDLL_Load() == 0) ? (CamApiStatus)CalreviaCamApi._Sys_Terminate() : CamApiStatus.DLL_LoadError;
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraSystem.Terminate"));
            }
            return lastStatus;
        }

        /// <summary>
        /// Gets the number of the Cameras.
        /// </summary>
        /// <param name="cameraNum">The number of the Cameras</param>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public unsafe CamApiStatus GetNumOfCameras(out int cameraNum)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraSystem.GetNumOfCameras"));
            }
            uint count = 0;
            lastStatus = (CamApiStatus)CalreviaCamApi._Sys_GetNumOfCameras(&count);
            cameraCount = (int)count;
            cameraNum = cameraCount;
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraSystem.GetNumOfCameras, cameraNum={0}", cameraNum));
            }
            return lastStatus;
        }

        /// <summary>
        /// Gets the information of a Camera.
        /// </summary>
        /// <param name="camIndex">The index of the Camera</param>
        /// <param name="camInfo">The information of the Camera; it is created when it is null</param>
        /// <returns>CamApiStatus.Success is returned when the method is success.</returns>
        public unsafe CamApiStatus GetCameraInformation(int camIndex, ref CameraInfo camInfo)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraSystem.GetCameraInformation, camIndex={0}", camIndex));
            }
            _CAM_INFO info;
            lastStatus = (CamApiStatus)CalreviaCamApi._Sys_GetCameraInformation((uint)camIndex, &info);
            if (lastStatus == CamApiStatus.Success)
            {
                if (camInfo == null)
                {
                    camInfo = new CameraInfo();
                }
                camInfo.camType = (CameraType)info.camType;
                camInfo.manufacturer = new string(info.manufacturer);
                camInfo.modelName = new string(info.modelName);
                camInfo.serialNumber = new string(info.serialNumber);
                camInfo.userDefinedName = new string(info.userDefinedName);
                camInfo.u3vCamInfo = (camInfo.camType == CameraType.TypeU3v) ? new U3vCameraInfo(&info) : null;
                camInfo.gevCamInfo = (camInfo.camType == CameraType.TypeGev) ? new GevCameraInfo(&info) : null;
            }
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraSystem.GetCameraInformation"));
            }
            return lastStatus;
        }

        /// <summary>
        /// Generates a CameraDevice of a Camera index.
        /// </summary>
        /// <param name="camIndex">The index of the Camera</param>
        /// <param name="camera">Generated CameraDevice</param>
        /// <returns>CamApiStatus.Success is returned when it is success.</returns>
        public CamApiStatus CreateDeviceObject(int camIndex, ref CameraDevice camera)
        {
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraSystem.CreateDeviceObject, camIndex={0}", camIndex));
            }
            int numCameras;
            if (GetNumOfCameras(out numCameras) == CamApiStatus.Success)
            {
                if ((camIndex < 0) || (camIndex >= numCameras))
                {
                    lastStatus = CamApiStatus.InvalidCameraIndex;
                }
                else
                {
                    camera = new CameraDevice(this, camIndex);
                }
            }
            if (CalreviaCamApi.g_bLogInit)
            {
                CalreviaCamApi.WriteLog(lastStatus, string.Format("EXIT:CameraSystem.CreateDeviceObject"));
            }
            return lastStatus;
        }

        /// <summary>
        /// Generates a CameraDevice from camera information.
        /// </summary>
        /// <param name="serialNo">Camera information; serialu number</param>
        /// <param name="modelName">Camera information; model name</param>
        /// <param name="userDefinedName">Camera information; user defined name</param>
        /// <param name="camera">Generated CameraDevice</param>
        /// <returns>CamApiStatus.Success is returned when it is success.</returns>
        public CamApiStatus CreateDeviceObjectFromInfo(string serialNo, string modelName, string userDefinedName, ref CameraDevice camera)
        {
            CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("ENTER:CameraSystem.CreateDeviceObjectFromInfo, serialNo={0}, modelName={1}, userDefinedName={2})", serialNo, modelName, userDefinedName));
            int ii;
            int numCameras;
            CameraInfo camInfo;

            // At least one criterion has to be given. A null argument means "don't filter on
            // this", while an empty string has to match exactly.
            if ((serialNo == null) && (modelName == null) && (userDefinedName == null))
            {
                CalreviaCamApi.WriteLog(CamApiStatus.InvalidParameter, string.Format("EXIT:CameraSystem.CreateDeviceObjectFromInfo"));
                return CamApiStatus.InvalidParameter;
            }

            camInfo = null;
            if (CamApiStatus.Success != this.GetNumOfCameras(out numCameras))
            {
                CalreviaCamApi.WriteLog(CamApiStatus.Unsuccessful, string.Format("EXIT:CameraSystem.CreateDeviceObjectFromInfo"));
                return CamApiStatus.Unsuccessful;
            }

            for (ii = 0; ii < numCameras; ii++)
            {
                // The information from the previous camera is released before the next lookup.
                if (camInfo != null)
                {
                    IDisposable idispose = camInfo as IDisposable;
                    if (idispose != null)
                    {
                        idispose.Dispose();
                    }
                    camInfo = null;
                }
                // A camera whose information cannot be read is skipped instead of failing the
                // whole search.
                if (CamApiStatus.Success == this.GetCameraInformation(ii, ref camInfo))
                {
                    if (serialNo != null)
                    {
                        // String.Compare without options compares case-sensitively using the
                        // current culture. All the criteria that were given must match.
                        if (String.Compare(serialNo, camInfo.serialNumber) != 0)
                        {
                            continue;
                        }
                    }

                    if (modelName != null)
                    {
                        if (String.Compare(modelName, camInfo.modelName) != 0)
                        {
                            continue;
                        }
                    }

                    if (userDefinedName != null)
                    {
                        if (String.Compare(userDefinedName, camInfo.userDefinedName) != 0)
                        {
                            continue;
                        }
                    }

                    {
                        // All the previous Info is matched.
                        int camIndex = ii;
                        CalreviaCamApi.WriteLog(CamApiStatus.Success, string.Format("EXIT:CameraSystem.CreateDeviceObjectFromInfo, camIndex={0}", camIndex.ToString()));
                        // The first camera that matches in enumeration order is opened, so when
                        // several cameras match, the one with the lowest index wins.
                        return this.CreateDeviceObject(ii, ref camera);
                    }
                }
            }

            // it reaches here only if camera was not found
            CalreviaCamApi.WriteLog(CamApiStatus.InvalidParameter, string.Format("EXIT:CameraSystem.CreateDeviceObjectFromInfo(NotFound)"));
            // A search that finds nothing returns InvalidParameter, the same code as calling with
            // no criteria at all.
            return CamApiStatus.InvalidParameter;
        }

        #endregion
    }
}
