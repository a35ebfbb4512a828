/*
 * Forwards camera settings and commands from managed callers to native CalreviaCamApi functions,
 * always using the handle of the owning device. Every method follows the same path: an ENTER log
 * line when CalreviaCamApi.g_bLogInit is true, then one native call whose result is cast to
 * CamApiStatus and stored in the parent's lastStatus, then an EXIT log line carrying that status,
 * then a return of the same status. The parent device is the only state kept here, so the handle
 * and the last status are shared with that device object. No method checks argument ranges or
 * inspects the status it returns. Dispose only drops the parent reference, and setters called
 * after it fail when they dereference it.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace Calrevia.CalreviaCamAPI.NET
{
    // -------------------------------------------------------
    //  CameraControl class
    // -------------------------------------------------------
    public class CameraControl : IDisposable
    {

        /// <summary>
        /// Every setter reads camHandle from this device and writes lastStatus back to it, so it
        /// must stay non-null from construction until Dispose clears it.
        /// </summary>
        internal CameraDevice parent = null;
        /// <summary>
        /// Gives callers the owning device without letting them replace it; it returns null once
        /// Dispose has run.
        /// </summary>
        public CameraDevice Parent
        {
            get
            {
                return parent;
            }
        }

        /// <summary>
        /// The constructor is internal, so only code in the same assembly creates controls. The
        /// reference is stored, not copied, so a status written through parent.lastStatus is
        /// visible on the device object itself.
        /// </summary>
        internal CameraControl(CameraDevice sender)
        {
            // Copy a instance of CameraDevice class.
            parent = sender;
        }


        // ユーザー定義名称を設定します。
        public CamApiStatus SetUserDefinedName(string name)
        {
            // The ENTER entry always carries Success because nothing has run yet. "X16" prints the
            // handle as 16 zero-padded uppercase hex digits, so a handle of 0x1A logs as
            // 0x000000000000001A, and a null name formats as an empty string.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetUserDefinedName, camHandle=0x{0}, name={1}", parent.camHandle.ToString("X16"), name)); }

            // The name becomes a null-terminated string in unmanaged memory, encoded with the
            // system ANSI code page, so characters that code page cannot represent do not survive.
            // A null name yields IntPtr.Zero, which then reaches the native call as a null
            // pointer.
            IntPtr pszName = Marshal.StringToHGlobalAnsi(name);
            unsafe
            {
                // The native function takes an sbyte pointer, so the HGlobal address is
                // reinterpreted in place rather than copied; this needs the unsafe block and a
                // build that allows unsafe code.
                sbyte* ptrName = (sbyte*)pszName.ToPointer();

                // The try/finally releases the unmanaged buffer even when the native call throws,
                // so no path leaks it.
                try
                {
                    // The status is stored on the device before the EXIT log, so the log line and
                    // the return value report the same result.
                    parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamUserDefinedName(parent.camHandle, ptrName);
                }
                finally
                {
                    // FreeHGlobal releases exactly the block that StringToHGlobalAnsi returned. The
                    // buffer must be freed once and only here; freeing it before the native call
                    // returns would hand the driver freed memory.
                    Marshal.FreeHGlobal(pszName);
                }
            }

            // The logging flag is read again here rather than remembered from entry, so whether
            // the EXIT line appears depends on the flag at this moment.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetUserDefinedName")); }

            // A failure comes back as a status value, not an exception, so callers must check it.
            return parent.lastStatus;
        }


        // 画像フォーマットを設定します。
        public CamApiStatus SetImageFormatSelector(CameraImageFormat format)
        {
            // String.Format writes the enum by member name; a value that matches no defined member
            // prints as its number instead.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetImageFormatSelector, camHandle=0x{0}, format={1}", parent.camHandle.ToString("X16"), format)); }

            // An enum-to-enum cast keeps the underlying number, so the native side receives
            // exactly the caller's numeric value; nothing here rejects values outside the defined
            // members.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamImageFormatSelector(parent.camHandle, (CAM_IMAGE_FORMAT_SELECTOR_TYPE)format);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetImageFormatSelector")); }

            return parent.lastStatus;
        }


        // ROIを設定します。
        public CamApiStatus SetRoi(int width, int height, int offsetX, int offsetY)
        {
            // Each argument is formatted as a signed decimal, so the log shows -1 where the native
            // side receives 4294967295.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetRoi, camHandle=0x{0}, width={1}, height={2}, offsetX={3}, offsetY={4}", parent.camHandle.ToString("X16"), width.ToString(), height.ToString(), offsetX.ToString(), offsetY.ToString())); }

            // The four ints are cast to uint without range checks, so in an unchecked context a
            // negative value wraps: offsetX of -1 arrives as 4294967295. Width, height and both
            // offsets go in one native call, unlike the single-value setters that follow.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamRoi(parent.camHandle, (uint)width, (uint)height, (uint)offsetX, (uint)offsetY);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetRoi")); }

            return parent.lastStatus;
        }

        // Widthを設定します。
        public CamApiStatus SetWidth(int width)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetWidth, camHandle=0x{0}, width={1}", parent.camHandle.ToString("X16"), width.ToString())); }

            // Only the width is sent. Nothing here compares it with the current offset or height,
            // so any rejection comes back only as the returned status.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamWidth(parent.camHandle, (uint)width);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetWidth")); }

            return parent.lastStatus;
        }

        // Heightを設定します。
        public CamApiStatus SetHeight(int height)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetHeight, camHandle=0x{0}, height={1}", parent.camHandle.ToString("X16"), height.ToString())); }

            // The same unsigned cast as SetWidth applies: a height of 0 passes through as 0, and a
            // negative height wraps to a large unsigned value.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamHeight(parent.camHandle, (uint)height);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetHeight")); }

            return parent.lastStatus;
        }

        // OffsetXを設定します。
        public CamApiStatus SetOffsetX(int offsetX)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetOffsetX, camHandle=0x{0}, offsetX={1}", parent.camHandle.ToString("X16"), offsetX.ToString())); }

            // The X offset travels alone. To change the region and its position together, use
            // SetRoi, which sends all four values in one call.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamOffsetX(parent.camHandle, (uint)offsetX);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetOffsetX")); }

            return parent.lastStatus;
        }


        // OffsetYを設定します。
        public CamApiStatus SetOffsetY(int offsetY)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetOffsetY, camHandle=0x{0}, offsetY={1}", parent.camHandle.ToString("X16"), offsetY.ToString())); }

            // Setting X and then Y takes two native calls, and afterwards lastStatus holds only
            // the second result; keep each return value to tell which call failed.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamOffsetY(parent.camHandle, (uint)offsetY);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetOffsetY")); }

            return parent.lastStatus;
        }


        // 水平Binningを設定します。
        public CamApiStatus SetBinningHorizontal(int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetBinningHorizontal, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The horizontal factor is forwarded after the uint cast with no lower bound, so 0 or
            // a negative factor still reaches the native call.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamBinningHorizontal(parent.camHandle, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetBinningHorizontal")); }

            return parent.lastStatus;
        }


        // 垂直Binningを設定します。
        public CamApiStatus SetBinningVertical(int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetBinningVertical, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The vertical factor is independent of the horizontal one; setting both takes two
            // calls, each replacing lastStatus.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamBinningVertical(parent.camHandle, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetBinningVertical")); }

            return parent.lastStatus;
        }


        // 水平Decimationを設定します。
        public CamApiStatus SetDecimationHorizontal(int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetDecimationHorizontal, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The decimation factor follows the same uint cast, so -2 would be sent as 4294967294.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamDecimationHorizontal(parent.camHandle, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetDecimationHorizontal")); }

            return parent.lastStatus;
        }


        // 垂直Decimationを設定します。
        public CamApiStatus SetDecimationVertical(int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetDecimationVertical, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The vertical decimation value is forwarded unchanged apart from the uint cast; its
            // allowed range is judged only by the native side.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamDecimationVertical(parent.camHandle, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetDecimationVertical")); }

            return parent.lastStatus;
        }


        // 水平反転を設定します。
        public CamApiStatus SetReverseX([MarshalAs(UnmanagedType.U1)] bool value)
        {
            // bool.ToString logs "True" or "False".
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetReverseX, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The MarshalAs attribute on this managed parameter is only metadata; how the bool
            // crosses into native code is decided by the declaration of _SetCamReverseX.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamReverseX(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetReverseX")); }

            return parent.lastStatus;
        }


        // 垂直反転を設定します。
        public CamApiStatus SetReverseY([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetReverseY, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The vertical flip is a separate native call from the horizontal one, so flipping
            // both axes takes two calls.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamReverseY(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetReverseY")); }

            return parent.lastStatus;
        }


        // ピクセルフォーマットを設定します。
        public CamApiStatus SetPixelFormat(CameraPixelFormat pixelFormat)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetPixelFormat, camHandle=0x{0}, pixelFormat={1}", parent.camHandle.ToString("X16"), pixelFormat)); }

            // Unlike the other enum setters, the pixel format is cast to uint rather than to a
            // native enum type, so its numeric value is sent directly.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamPixelFormat(parent.camHandle, (uint)pixelFormat);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetPixelFormat")); }

            return parent.lastStatus;
        }


        // テストパターンを設定します。
        public CamApiStatus SetTestPattern(CameraTestPattern testPattern)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTestPattern, camHandle=0x{0}, testPattern={1}", parent.camHandle.ToString("X16"), testPattern)); }

            // The test pattern value is cast to the native pattern type by number, so a value
            // outside the defined members is forwarded as is.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTestPattern(parent.camHandle, (CAM_TEST_PATTERN_TYPE)testPattern);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTestPattern")); }

            return parent.lastStatus;
        }


        // フレーム数を設定します。
        public CamApiStatus SetAcquisitionFrameCount(int frameCount)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetAcquisitionFrameCount, camHandle=0x{0}, frameCount={1}", parent.camHandle.ToString("X16"), frameCount.ToString())); }

            // The frame count is cast to uint, so a count of -1 would arrive as 4294967295 rather
            // than being refused here.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamAcquisitionFrameCount(parent.camHandle, (uint)frameCount);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetAcquisitionFrameCount")); }

            return parent.lastStatus;
        }


        // フレームレート制御を設定します。
        public CamApiStatus SetAcquisitionFrameRateControl(CameraAcqFrameRateCtrl value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetAcquisitionFrameRateControl, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value)); }

            // This call sends only the control setting; the rate itself is sent separately by
            // SetAcquisitionFrameRate.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamAcquisitionFrameRateControl(parent.camHandle, (CAM_ACQ_FRAME_RATE_CTRL_TYPE)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetAcquisitionFrameRateControl")); }

            return parent.lastStatus;
        }

        // フレームレートを設定します。
        public CamApiStatus SetAcquisitionFrameRate(double frameRate)
        {
            // "F9" prints nine decimal places using the current culture, so 29.97 logs as
            // 29.970000000, with a comma instead of a point in cultures that use one.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetAcquisitionFrameRate, camHandle=0x{0}, frameRate={1}", parent.camHandle.ToString("X16"), frameRate.ToString("F9"))); }

            // The double is forwarded unchanged. NaN and infinities are not filtered, and the log
            // shows them as "NaN" or the culture's infinity symbol.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamAcquisitionFrameRate(parent.camHandle, frameRate);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetAcquisitionFrameRate")); }

            return parent.lastStatus;
        }


        // 画像バッファモードを設定します。
        public CamApiStatus SetImageBufferMode(CameraImageBufferMode mode)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetImageBufferMode, camHandle=0x{0}, mode={1}", parent.camHandle.ToString("X16"), mode)); }

            // The buffer mode is passed by number to the native buffer-mode type; reading out the
            // buffer is a separate command, ExecuteImageBufferRead.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamImageBufferMode(parent.camHandle, (CAM_IMAGE_BUFFER_MODE_TYPE)mode);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetImageBufferMode")); }

            return parent.lastStatus;
        }


        // 画像バッファの読み出しを実行します。
        public CamApiStatus ExecuteImageBufferRead()
        {
            // Command methods such as this one log only the handle, because the handle is their
            // only argument.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:ExecuteImageBufferRead, camHandle=0x{0}", parent.camHandle.ToString("X16"))); }

            // Only the handle is passed; the status reports whether the native side accepted the
            // command.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._ExecuteCamImageBufferRead(parent.camHandle);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:ExecuteImageBufferRead")); }

            return parent.lastStatus;
        }


        // トリガーモードを設定します。
        public CamApiStatus SetTriggerMode([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTriggerMode, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The flag is forwarded as a bool; trigger source, sequence and activation are set by
            // their own calls.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTriggerMode(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTriggerMode")); }

            return parent.lastStatus;
        }


        // トリガーシーケンスを設定します。
        public CamApiStatus SetTriggerSequence(CameraTriggerSequence sequence)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTriggerSequence, camHandle=0x{0}, sequence={1}", parent.camHandle.ToString("X16"), sequence)); }

            // The sequence value is cast to the native sequence type by number, without
            // validation.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTriggerSequence(parent.camHandle, (CAM_TRIGGER_SEQUENCE_TYPE)sequence);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTriggerSequence")); }

            return parent.lastStatus;
        }


        // トリガーソースを設定します。
        public CamApiStatus SetTriggerSource(CameraTriggerSource source)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTriggerSource, camHandle=0x{0}, source={1}", parent.camHandle.ToString("X16"), source)); }

            // The source selection reaches native code as the numeric value of the caller's enum.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTriggerSource(parent.camHandle, (CAM_TRIGGER_SOURCE_TYPE)source);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTriggerSource")); }

            return parent.lastStatus;
        }


        // トリガー追加パラメータを設定します。
        public CamApiStatus SetTriggerAdditionalParameter(int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTriggerAdditionalParameter, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The extra parameter is cast to uint, so negative input wraps instead of being
            // refused.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTriggerAdditionalParameter(parent.camHandle, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTriggerAdditionalParameter")); }

            return parent.lastStatus;
        }


        // トリガー遅延を設定します。
        public CamApiStatus SetTriggerDelay(double microseconds)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTriggerDelay, camHandle=0x{0}, microseconds={1}", parent.camHandle.ToString("X16"), microseconds.ToString("F9"))); }

            // No unit conversion happens: the double named microseconds is passed through exactly
            // as given.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTriggerDelay(parent.camHandle, microseconds);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTriggerDelay")); }

            return parent.lastStatus;
        }


        // ソフトウェアトリガーを実行します。
        public CamApiStatus ExecuteSoftwareTrigger()
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:ExecuteSoftwareTrigger, camHandle=0x{0}", parent.camHandle.ToString("X16"))); }

            // The software trigger is a one-shot command with no arguments beyond the handle, and
            // its status is recorded like that of any setter.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._ExecuteCamSoftwareTrigger(parent.camHandle);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:ExecuteSoftwareTrigger")); }

            return parent.lastStatus;
        }


        // トリガーアクティベーションを設定します。
        public CamApiStatus SetTriggerActivation(CameraTriggerActivation activation)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTriggerActivation, camHandle=0x{0}, activation={1}", parent.camHandle.ToString("X16"), activation)); }

            // The activation value is forwarded by number to the native activation type.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTriggerActivation(parent.camHandle, (CAM_TRIGGER_ACTIVATION_TYPE)activation);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTriggerActivation")); }

            return parent.lastStatus;
        }


        // 露光時間モードを設定します。
        public CamApiStatus SetExposureTimeControl(CameraExposureTimeCtrl value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetExposureTimeControl, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value)); }

            // This sets only the exposure control mode; the exposure duration itself goes through
            // SetExposureTime.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamExposureTimeControl(parent.camHandle, (CAM_EXPOSURE_TIME_CONTROL_TYPE)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetExposureTimeControl")); }

            return parent.lastStatus;
        }


        // 露光時間を設定します。
        public CamApiStatus SetExposureTime(double microseconds)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetExposureTime, camHandle=0x{0}, microseconds={1}", parent.camHandle.ToString("X16"), microseconds.ToString("F9"))); }

            // The microseconds value crosses unchanged as a double, so fractional values such as
            // 12.5 are kept.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamExposureTime(parent.camHandle, microseconds);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetExposureTime")); }

            return parent.lastStatus;
        }


        // ラインモードを一括で設定します。
        public CamApiStatus SetLineModeAll(UInt32 value)
        {
            // The UInt32 is logged in decimal, so a value of 0x05 appears as 5 in the log.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetLineModeAll, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // No cast is needed because the parameter is already UInt32, so the full unsigned
            // range reaches native code unchanged.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamLineModeAll(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetLineModeAll")); }

            return parent.lastStatus;
        }


        // ラインインバーターを一括で設定します。
        public CamApiStatus SetLineInverterAll(UInt32 value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetLineInverterAll, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The inverter value is forwarded as the caller's UInt32, with no masking or range
            // check.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamLineInverterAll(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetLineInverterAll")); }

            return parent.lastStatus;
        }


        // ユーザー出力値を一括で設定します。
        public CamApiStatus SetUserOutputValueAll(UInt32 value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetUserOutputValueAll, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The output value goes across in a single call as one UInt32, exactly as supplied.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamUserOutputValueAll(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetUserOutputValueAll")); }

            return parent.lastStatus;
        }


        // ラインソースを設定します。
        public CamApiStatus SetLineSource(CameraLineSelector selector, CameraLineSource source)
        {
            // Both enums are logged by member name, which makes the chosen line and source
            // readable in the log.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetLineSource, camHandle=0x{0}, selector={1}, sourve={2}", parent.camHandle.ToString("X16"), selector, source)); }

            // The selector and the source are each cast by number to their native types; setting
            // several lines takes one call per selector.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamLineSource(parent.camHandle, (CAM_LINE_SELECTOR_TYPE)selector, (CAM_LINE_SOURCE_TYPE)source);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetLineSource")); }

            return parent.lastStatus;
        }


        // タイマー発生時間を設定します。
        public CamApiStatus SetTimerDuration(double microseconds)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTimerDuration, camHandle=0x{0}, microseconds={1}", parent.camHandle.ToString("X16"), microseconds.ToString("F9"))); }

            // The duration is forwarded unchanged, with no unit conversion or clamping.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTimerDuration(parent.camHandle, microseconds);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTimerDuration")); }

            return parent.lastStatus;
        }


        // タイマー遅延を設定します。
        public CamApiStatus SetTimerDelay(double microseconds)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTimerDelay, camHandle=0x{0}, microseconds={1}", parent.camHandle.ToString("X16"), microseconds.ToString("F9"))); }

            // The delay and the duration are separate calls, each replacing lastStatus.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTimerDelay(parent.camHandle, microseconds);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTimerDelay")); }

            return parent.lastStatus;
        }


        // タイマートリガーソースを設定します。
        public CamApiStatus SetTimerTriggerSource(CameraTimerTriggerSource source)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetTimerTriggerSource, camHandle=0x{0}, sourve={1}", parent.camHandle.ToString("X16"), source)); }

            // The trigger source is passed by number to the native timer source type.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamTimerTriggerSource(parent.camHandle, (CAM_TIMER_TRIGGER_SOURCE_TYPE)source);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetTimerTriggerSource")); }

            return parent.lastStatus;
        }


        // ゲインを設定します。
        public CamApiStatus SetGain(double gain)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetGain, camHandle=0x{0}, gain={1}", parent.camHandle.ToString("X16"), gain.ToString("F9"))); }

            // The gain is sent as given, so negative or NaN values reach native code and any
            // refusal shows up only in the returned status.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamGain(parent.camHandle, gain);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetGain")); }

            return parent.lastStatus;
        }


        // ゲインAutoを設定します。
        public CamApiStatus SetGainAuto(CameraGainAuto value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetGainAuto, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value)); }

            // The auto-gain mode is cast by number; a manual gain set before or after is a
            // separate call.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamGainAuto(parent.camHandle, (CAM_GAIN_AUTO_TYPE)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetGainAuto")); }

            return parent.lastStatus;
        }


        // ブラックレベルを設定します。
        public CamApiStatus SetBlackLevel(double blackLevel)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetBlackLevel, camHandle=0x{0}, blackLevel={1}", parent.camHandle.ToString("X16"), blackLevel.ToString("F9"))); }

            // The black level is forwarded as a double without clamping.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamBlackLevel(parent.camHandle, blackLevel);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetBlackLevel")); }

            return parent.lastStatus;
        }


        // Gammaを設定します。
        public CamApiStatus SetGamma(double gamma)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetGamma, camHandle=0x{0}, gamma={1}", parent.camHandle.ToString("X16"), gamma.ToString("F9"))); }

            // The gamma value crosses unchanged; the log shows it to nine decimals.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamGamma(parent.camHandle, gamma);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetGamma")); }

            return parent.lastStatus;
        }


        // BalanceRatioを設定します。
        public CamApiStatus SetBalanceRatio(CameraBalanceRatioSelector selector, ref double value)
        {
            // Although value is a ref parameter, it is only read: it is logged here and passed by
            // value below, and this method never assigns it, so the caller's variable is unchanged
            // on return.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetBalanceRatio, camHandle=0x{0}, selector={1}, value={2}", parent.camHandle.ToString("X16"), selector, value.ToString("F9"))); }

            // The selector and the ratio go in one call, so each selected channel needs its own
            // call.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamBalanceRatio(parent.camHandle, (CAM_BALANCE_RATIO_SELECTOR_TYPE)selector, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetBalanceRatio")); }

            return parent.lastStatus;
        }


        // ホワイトバランスAutoを設定します。
        public CamApiStatus SetBalanceWhiteAuto(CameraBalanceWhiteAuto value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetBalanceWhiteAuto, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value)); }

            // The automatic white balance mode is cast by number to the native type, with no
            // validation.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamBalanceWhiteAuto(parent.camHandle, (CAM_BALANCE_WHITE_AUTO_TYPE)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetBalanceWhiteAuto")); }

            return parent.lastStatus;
        }


        // Hueを設定します。
        public CamApiStatus SetHue(double hue)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetHue, camHandle=0x{0}, hue={1}", parent.camHandle.ToString("X16"), hue.ToString("F9"))); }

            // The hue value is forwarded unchanged as a double.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamHue(parent.camHandle, hue);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetHue")); }

            return parent.lastStatus;
        }


        // Saturationを設定します。
        public CamApiStatus SetSaturation(double saturation)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetSaturation, camHandle=0x{0}, saturation={1}", parent.camHandle.ToString("X16"), saturation.ToString("F9"))); }

            // The saturation value is forwarded unchanged as a double.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamSaturation(parent.camHandle, saturation);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetSaturation")); }

            return parent.lastStatus;
        }


        // Sharpnessを設定します。
        public CamApiStatus SetSharpness(int sharpness)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetSharpness, camHandle=0x{0}, sharpness={1}", parent.camHandle.ToString("X16"), sharpness.ToString())); }

            // Sharpness is an int cast to uint, so -1 would arrive as 4294967295.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamSharpness(parent.camHandle, (uint)sharpness);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetSharpness")); }

            return parent.lastStatus;
        }


        // カラーコレクションマトリクスを設定します。
        public CamApiStatus SetColorCorrectionMatrix(CameraColorCorrectionMatrixSelector selector, double matrix)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetColorCorrectionMatrix, camHandle=0x{0}, selector={1}, matrix={2}", parent.camHandle.ToString("X16"), selector, matrix.ToString("F9"))); }

            // Each call sends one double for one selector, so filling the whole matrix takes one
            // call per selector value, each replacing lastStatus.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamColorCorrectionMatrix(parent.camHandle, (CAM_COLOR_CORRECTION_MATRIX_TYPE)selector, matrix);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetColorCorrectionMatrix")); }

            return parent.lastStatus;
        }


        // LUTの有効／無効を設定します。
        public CamApiStatus SetLutEnable([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetLutEnable, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // Enabling the table and writing its entries are separate calls.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamLutEnable(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetLutEnable")); }

            return parent.lastStatus;
        }


        // LUT値を設定します。
        public CamApiStatus SetLutValue(int index, int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetLutValue, camHandle=0x{0}, index={1}, value={2}", parent.camHandle.ToString("X16"), index.ToString(), value.ToString())); }

            // Index and value are both cast to uint; an index of 255 with a value of 1023 arrives
            // as 255 and 1023, and filling a table takes one call per entry.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamLutValue(parent.camHandle, (uint)index, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetLutValue")); }

            return parent.lastStatus;
        }


        // ユーザーセットのロードを実行します。
        public CamApiStatus ExecuteUserSetLoad(CameraUserSetSelector selector)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:ExecuteUserSetLoad, camHandle=0x{0}, selector={1}", parent.camHandle.ToString("X16"), selector)); }

            // The user-set selector is cast by number to the native selector type; the load itself
            // is performed in native code.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._ExecuteCamUserSetLoad(parent.camHandle, (CAM_USER_SET_SELECTOR_TYPE)selector);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:ExecuteUserSetLoad")); }

            return parent.lastStatus;
        }


        // ユーザーセットの保存を実行します。
        public CamApiStatus ExecuteUserSetSave(CameraUserSetSelector selector)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:ExecuteUserSetSave, camHandle=0x{0}, selector={1}", parent.camHandle.ToString("X16"), selector)); }

            // Saving uses the same selector cast as loading, so the same enum value addresses the
            // same user set in both calls.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._ExecuteCamUserSetSave(parent.camHandle, (CAM_USER_SET_SELECTOR_TYPE)selector);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:ExecuteUserSetSave")); }

            return parent.lastStatus;
        }


        // ユーザーセットへのクイック保存を実行します。
        public CamApiStatus ExecuteUserSetQuickSave(CameraUserSetSelector selector)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:ExecuteUserSetQuickSave, camHandle=0x{0}, selector={1}", parent.camHandle.ToString("X16"), selector)); }

            // The quick save takes the same selector type as the other user-set commands and
            // forwards it by number.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._ExecuteCamUserSetQuickSave(parent.camHandle, (CAM_USER_SET_SELECTOR_TYPE)selector);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:ExecuteUserSetQuickSave")); }

            return parent.lastStatus;
        }


        // ユーザーセットの保存と電源On時に起動するユーザーセット設定を実行します。
        public CamApiStatus ExecuteUserSetSaveAndSetDefault(CameraUserSetSelector selector)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:ExecuteUserSetSaveAndSetDefault, camHandle=0x{0}, selector={1}", parent.camHandle.ToString("X16"), selector)); }

            // Saving and marking the power-on default happen in a single native call, so one
            // status covers both.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._ExecuteCamUserSetSaveAndSetDefault(parent.camHandle, (CAM_USER_SET_SELECTOR_TYPE)selector);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:ExecuteUserSetSaveAndSetDefault")); }

            return parent.lastStatus;
        }


        // 電源On時に起動するユーザーセットを設定します。
        public CamApiStatus SetUserSetDefault(CameraUserSetSelector selector)
        {
            // The ENTER line records only the handle, so the chosen selector does not appear in
            // the log.
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetUserSetDefault, camHandle=0x{0}", parent.camHandle.ToString("X16"))); }

            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamUserSetDefault(parent.camHandle, (CAM_USER_SET_SELECTOR_TYPE)selector);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetUserSetDefault")); }

            return parent.lastStatus;
        }

        // シーケンシャルシャッター機能の有効/無効を設定します。
        public CamApiStatus SetSequentialShutterEnable([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetSequentialShutterEnable, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The enable flag is forwarded as a bool; the entries and end point are configured by
            // the two methods that follow.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamSequentialShutterEnable(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetSequentialShutterEnable")); }

            return parent.lastStatus;
        }

        // シーケンシャルシャッターの終了場所を設定します。
        public CamApiStatus SetSequentialShutterTerminateAt(int value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetSequentialShutterTerminateAt, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The terminate position is cast to uint without range checks.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamSequentialShutterTerminateAt(parent.camHandle, (uint)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetSequentialShutterTerminateAt")); }

            return parent.lastStatus;
        }

        // シーケンシャルシャッターのエントリー設定を行います。 
        public CamApiStatus SetSequentialShutterEntry(int index, int entry)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetSequentialShutterEntry, camHandle=0x{0}, index={1}, entry={2}", parent.camHandle.ToString("X16"), index.ToString(), entry.ToString())); }

            // Index and entry are each cast to uint, so one call sets one slot; configuring n
            // entries takes n calls.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamSequentialShutterEntry(parent.camHandle, (uint)index, (uint)entry);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetSequentialShutterEntry")); }

            return parent.lastStatus;
        }

        // ChunkModeの有効化/無効化を設定します。

        public CamApiStatus SetChunkModeActive([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetChunkModeActive, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // The flag crosses as a bool, and the result is recorded in lastStatus like that of
            // every other setter.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamChunkModeActive(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetChunkModeActive")); }

            return parent.lastStatus;
        }

        // アンチグリッチ時間を設定します。
        public CamApiStatus SetAntiGlitch(double value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetAntiGlitch, camHandle=0x{0}, AntiGlitch={1}", parent.camHandle.ToString("X16"), value.ToString("F9"))); }

            // The anti-glitch time is forwarded unchanged as a double and logged to nine decimals.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamAntiGlitch(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetAntiGlitch")); }

            return parent.lastStatus;
        }


        // アンチチャタリング時間を設定します。
        public CamApiStatus SetAntiChattering(double value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetAntiChattering, camHandle=0x{0}, AntiChattering={1}", parent.camHandle.ToString("X16"), value.ToString("F9"))); }

            // The anti-chattering time is a separate call from the anti-glitch time, with the same
            // unchanged double forwarding.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamAntiChattering(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetAntiChattering")); }

            return parent.lastStatus;
        }


        // フレーム同期を設定します。
        public CamApiStatus SetFrameSynchronization(CameraFrameSynchronization value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetFrameSynchronization, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value)); }

            // The synchronization value is cast by number to the native type, without validation.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamFrameSynchronization(parent.camHandle, (CAM_FRAME_SYNCHRONIZATION_TYPE)value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetFrameSynchronization")); }

            return parent.lastStatus;
        }


        // 欠損画素補間の有効／無効を設定します。
        public CamApiStatus SetDpcEnable([MarshalAs(UnmanagedType.U1)] bool value)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetDpcEnable, camHandle=0x{0}, value={1}", parent.camHandle.ToString("X16"), value.ToString())); }

            // Turning correction on or off is separate from registering pixel positions with
            // SetDpcNumber and SetDpcPosition.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamDpcEnable(parent.camHandle, value);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetDpcEnable")); }

            return parent.lastStatus;
        }


        // 登録する欠損画素の登録数を設定します。
        public CamApiStatus SetDpcNumber(int number)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetDpcNumber, camHandle=0x{0}, number={1}", parent.camHandle.ToString("X16"), number.ToString())); }

            // The count is cast to uint, so a negative number wraps rather than being refused.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamDpcNumber(parent.camHandle, (uint)number);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetDpcNumber")); }

            return parent.lastStatus;
        }


        // 欠損画素の個別フラグを設定します。
        public CamApiStatus SetDpcPosition(int index, int entryX, int entryY)
        {
            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(CamApiStatus.Success, String.Format("ENTER:SetDpcPosition, camHandle=0x{0}, index={1}, entryX={2}, entryY={3}", parent.camHandle.ToString("X16"), index.ToString(), entryX.ToString(), entryY.ToString())); }

            // All three ints are cast to uint; index 0 at (10, 20) arrives as 0, 10 and 20, and
            // each registered pixel takes its own call.
            parent.lastStatus = (CamApiStatus)CalreviaCamApi._SetCamDpcPosition(parent.camHandle, (uint)index, (uint)entryX, (uint)entryY);

            if (CalreviaCamApi.g_bLogInit) { CalreviaCamApi.WriteLog(parent.lastStatus, String.Format("EXIT:SetDpcPosition")); }

            return parent.lastStatus;
        }


        // -------------------------------------------------------
        //  Dispose
        // -------------------------------------------------------

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches only drop the device reference; nothing on the device or its handle is
            // closed here, so the device stays usable through other references.
            if (disposing)
            {
                // Delete resources

                parent = null;
            }
            else
            {
                // Forget resources

                parent = null;
            }
        }
        /// <summary>
        /// After this runs, Parent returns null and any setter throws NullReferenceException when
        /// it reads parent.camHandle; calling Dispose again just clears the already-null reference.
        /// </summary>
        public void Dispose()
        {
            // Passing true marks an explicit dispose; the false branch is reached only through a
            // direct call to the protected overload.
            Dispose(true);

            // Suppress finalization of this instance
            GC.SuppressFinalize(this);
        }
    }
}
