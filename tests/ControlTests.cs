/*
 * Tests CameraControl setters, user sets, the user-defined name, read-only access and GenApi nodes
 * against a TestRig. Most setter tests give AssertRanges pairs of lambdas, one value the camera
 * takes and one it refuses, where the refused value usually sits just past a limit, such as 129
 * frames or 256 for a value capped at 255. Two failure kinds are kept apart.
 * InvalidParameterFromCam marks values the camera refuses. InvalidParameter marks some
 * out-of-range selectors and indexes, null names or nodes, and an integer write to the Gain node.
 */
using System;
using Xunit;

namespace Calrevia.CalreviaCamAPI.NET.Tests
{
    public class ControlTests
    {
        /// <summary>Each pair: a call with a value in range, then one with a value out of range.</summary>
        private static void AssertRanges(params Func<CamApiStatus>[] calls)
        {
            // The loop steps by two, so calls must come as accepted-then-refused pairs; an odd
            // count would make calls[i + 1] index past the array end.
            for (int i = 0; i < calls.Length; i += 2)
            {
                Assert.Equal(CamApiStatus.Success, calls[i]());
                // Pairs run in order on the same camera, so a value accepted by one pair is still
                // set when the next pair runs.
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, calls[i + 1]());
            }
        }

        [Fact]
        public void GeometryAndFormatSetters_CheckTheirRanges()
        {
            // The using block disposes the rig even when an assertion throws.
            using (TestRig rig = new TestRig())
            {
                CameraControl c = rig.Control;
                // The values fit a 640 x 480 area, with arguments read as width, height, offset X,
                // offset Y. The ROI 320 x 240 at 320, 240 ends at 640, 480, while offset X 321
                // would reach 641. Width 321 at offset 320 and offset Y 480 with height 240
                // overflow in the same way. Once offset Y is 0, height 480 fits and 481 does not.
                // Binning and decimation accept 2 (vertical binning 4) and refuse 5 or 0.
                AssertRanges(
                    () => c.SetRoi(320, 240, 320, 240), () => c.SetRoi(320, 240, 321, 0),
                    () => c.SetWidth(320), () => c.SetWidth(321),
                    () => c.SetOffsetX(0), () => c.SetOffsetX(-1),
                    () => c.SetOffsetY(0), () => c.SetOffsetY(480),
                    () => c.SetHeight(480), () => c.SetHeight(481),
                    () => c.SetBinningHorizontal(2), () => c.SetBinningHorizontal(5),
                    () => c.SetBinningVertical(4), () => c.SetBinningVertical(0),
                    () => c.SetDecimationHorizontal(2), () => c.SetDecimationHorizontal(5),
                    () => c.SetDecimationVertical(2), () => c.SetDecimationVertical(5),
                    () => c.SetImageFormatSelector(CameraImageFormat.Format2), () => c.SetImageFormatSelector((CameraImageFormat)3),
                    () => c.SetPixelFormat(CameraPixelFormat.BGR12), () => c.SetPixelFormat(CameraPixelFormat.Unkonwn),
                    () => c.SetTestPattern(CameraTestPattern.ColorBar), () => c.SetTestPattern((CameraTestPattern)9));
                Assert.Equal(CamApiStatus.Success, c.SetReverseX(true));
                Assert.Equal(CamApiStatus.Success, c.SetReverseY(true));
            }
        }

        [Fact]
        public void AcquisitionAndTriggerSetters_CheckTheirRanges()
        {
            using (TestRig rig = new TestRig())
            {
                CameraControl c = rig.Control;
                // Limits probed here: frame count 128 accepted and 129 refused, frame rate 60
                // against 1001, trigger additional parameter 255 against 256, trigger delay 100
                // against -1, and enum values cast from integers just past each type's accepted
                // values.
                AssertRanges(
                    () => c.SetAcquisitionFrameCount(128), () => c.SetAcquisitionFrameCount(129),
                    () => c.SetAcquisitionFrameRateControl(CameraAcqFrameRateCtrl.Manual), () => c.SetAcquisitionFrameRateControl((CameraAcqFrameRateCtrl)2),
                    () => c.SetAcquisitionFrameRate(60), () => c.SetAcquisitionFrameRate(1001),
                    () => c.SetImageBufferMode(CameraImageBufferMode.On), () => c.SetImageBufferMode((CameraImageBufferMode)2),
                    () => c.SetTriggerSequence(CameraTriggerSequence.Sequence6), () => c.SetTriggerSequence((CameraTriggerSequence)2),
                    () => c.SetTriggerSource(CameraTriggerSource.Line2), () => c.SetTriggerSource((CameraTriggerSource)3),
                    () => c.SetTriggerAdditionalParameter(255), () => c.SetTriggerAdditionalParameter(256),
                    () => c.SetTriggerDelay(100), () => c.SetTriggerDelay(-1),
                    () => c.SetTriggerActivation(CameraTriggerActivation.FallingEdge), () => c.SetTriggerActivation((CameraTriggerActivation)2));
                Assert.Equal(CamApiStatus.Success, c.SetTriggerMode(true));
            }
        }

        [Fact]
        public void ExposureGainAndColourSetters_CheckTheirRanges()
        {
            using (TestRig rig = new TestRig())
            {
                CameraControl c = rig.Control;
                // SetBalanceRatio takes its value by ref, so the values are locals captured by the
                // lambdas; a literal cannot be passed by ref.
                double ratio = 2.0, tooHigh = 5.0;
                // Among the pairs: exposure 20000 accepted and 5 refused, gain 12 against 25,
                // black level 16 against 256, gamma 2.2 against 5, hue -90 against 181, saturation
                // 150 against 201, sharpness 15 against 16, and matrix entry 1.5 against 2.5.
                AssertRanges(
                    () => c.SetExposureTimeControl(CameraExposureTimeCtrl.Auto), () => c.SetExposureTimeControl((CameraExposureTimeCtrl)3),
                    () => c.SetExposureTime(20000), () => c.SetExposureTime(5),
                    () => c.SetGain(12), () => c.SetGain(25),
                    () => c.SetGainAuto(CameraGainAuto.Auto), () => c.SetGainAuto((CameraGainAuto)0),
                    () => c.SetBlackLevel(16), () => c.SetBlackLevel(256),
                    () => c.SetGamma(2.2), () => c.SetGamma(5),
                    () => c.SetBalanceRatio(CameraBalanceRatioSelector.Blue, ref ratio), () => c.SetBalanceRatio(CameraBalanceRatioSelector.Red, ref tooHigh),
                    () => c.SetBalanceWhiteAuto(CameraBalanceWhiteAuto.Once), () => c.SetBalanceWhiteAuto((CameraBalanceWhiteAuto)0),
                    () => c.SetHue(-90), () => c.SetHue(181),
                    () => c.SetSaturation(150), () => c.SetSaturation(201),
                    () => c.SetSharpness(15), () => c.SetSharpness(16),
                    () => c.SetColorCorrectionMatrix(CameraColorCorrectionMatrixSelector.BG, 1.5), () => c.SetColorCorrectionMatrix(CameraColorCorrectionMatrixSelector.RG, 2.5));
                // Selector 3 gets InvalidParameter, a different status from the camera refusals in
                // the pairs above.
                Assert.Equal(CamApiStatus.InvalidParameter, c.SetBalanceRatio((CameraBalanceRatioSelector)3, ref ratio));
            }
        }

        [Fact]
        public void LineAndTimerSetters_CheckTheirRanges()
        {
            using (TestRig rig = new TestRig())
            {
                CameraControl c = rig.Control;
                // The three All setters refuse 8, with LineModeAll accepting 7. Timer delay
                // 10000001 and anti-glitch 1001 are refused, as are timer duration -1 and
                // anti-chattering -1.
                AssertRanges(
                    () => c.SetLineModeAll(7), () => c.SetLineModeAll(8),
                    () => c.SetLineInverterAll(1), () => c.SetLineInverterAll(8),
                    () => c.SetUserOutputValueAll(2), () => c.SetUserOutputValueAll(8),
                    () => c.SetLineSource(CameraLineSelector.Line2, CameraLineSource.UserOutput), () => c.SetLineSource(CameraLineSelector.Line1, (CameraLineSource)5),
                    () => c.SetTimerDuration(1000), () => c.SetTimerDuration(-1),
                    () => c.SetTimerDelay(500), () => c.SetTimerDelay(10000001),
                    () => c.SetTimerTriggerSource(CameraTimerTriggerSource.FrameTrigger), () => c.SetTimerTriggerSource((CameraTimerTriggerSource)1),
                    () => c.SetAntiGlitch(10), () => c.SetAntiGlitch(1001),
                    () => c.SetAntiChattering(100), () => c.SetAntiChattering(-1),
                    () => c.SetFrameSynchronization(CameraFrameSynchronization.Bus), () => c.SetFrameSynchronization((CameraFrameSynchronization)2));
                // An out-of-range line selector gets InvalidParameter rather than the camera's
                // refusal status.
                Assert.Equal(CamApiStatus.InvalidParameter, c.SetLineSource((CameraLineSelector)3, CameraLineSource.Off));
            }
        }

        [Fact]
        public void UserSets_StoreAndRestoreTheFeatures()
        {
            using (TestRig rig = new TestRig())
            {
                CameraControl c = rig.Control;
                // Width 320 is saved into UserSet1. Width 640 then leaves no room for offset X 320
                // (640 + 320 > 640), and loading UserSet1 brings width 320 back, so offset 320
                // fits.
                Assert.Equal(CamApiStatus.Success, c.SetWidth(320));
                Assert.Equal(CamApiStatus.Success, c.ExecuteUserSetSave(CameraUserSetSelector.UserSet1));
                Assert.Equal(CamApiStatus.Success, c.SetWidth(640));
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, c.SetOffsetX(320));
                Assert.Equal(CamApiStatus.Success, c.ExecuteUserSetLoad(CameraUserSetSelector.UserSet1));
                Assert.Equal(CamApiStatus.Success, c.SetOffsetX(320));

                // The default set is loaded when the camera is opened.
                Assert.Equal(CamApiStatus.Success, c.ExecuteUserSetSaveAndSetDefault(CameraUserSetSelector.UserSet2));
                // UserSet2 was saved with width 320 and offset X 320, so after the reopen loads
                // it, width 321 would end at 641 and is refused.
                Assert.Equal(CamApiStatus.Success, rig.Device.Close());
                Assert.Equal(CamApiStatus.Success, rig.Device.Open());
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, c.SetWidth(321));
                // The default goes back to the Default set, so later opens of this camera no
                // longer load UserSet2.
                Assert.Equal(CamApiStatus.Success, c.SetUserSetDefault(CameraUserSetSelector.Default));
                Assert.Equal(CamApiStatus.Success, c.ExecuteUserSetQuickSave(CameraUserSetSelector.UserSet3));

                // Default can be chosen as the start-up set, but saving into it is refused, and
                // selector 16 gets InvalidParameter.
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, c.ExecuteUserSetSave(CameraUserSetSelector.Default));
                Assert.Equal(CamApiStatus.InvalidParameter, c.ExecuteUserSetLoad((CameraUserSetSelector)16));
            }
        }

        [Fact]
        public void SequentialShutterChunkLutAndDpcSetters_CheckTheirRanges()
        {
            using (TestRig rig = new TestRig())
            {
                CameraControl c = rig.Control;
                // Pairs: terminate-at 16 against 17, entry value 15 against 16, LUT value 255
                // against 256, DPC count 64 against 65. The accepted DPC position 63, 639, 479 is
                // the last entry at the last pixel of 640 x 480, while x 640 is refused.
                AssertRanges(
                    () => c.SetSequentialShutterTerminateAt(16), () => c.SetSequentialShutterTerminateAt(17),
                    () => c.SetSequentialShutterEntry(1, 15), () => c.SetSequentialShutterEntry(1, 16),
                    () => c.SetLutValue(255, 255), () => c.SetLutValue(255, 256),
                    () => c.SetDpcNumber(64), () => c.SetDpcNumber(65),
                    () => c.SetDpcPosition(63, 639, 479), () => c.SetDpcPosition(0, 640, 0));
                Assert.Equal(CamApiStatus.Success, c.SetSequentialShutterEnable(true));
                Assert.Equal(CamApiStatus.Success, c.SetChunkModeActive(true));
                Assert.Equal(CamApiStatus.Success, c.SetLutEnable(true));
                Assert.Equal(CamApiStatus.Success, c.SetDpcEnable(true));
                // LUT index 256 gives InvalidParameter, unlike LUT value 256 above, which the
                // camera refuses.
                Assert.Equal(CamApiStatus.InvalidParameter, c.SetLutValue(256, 0));
            }
        }

        [Fact]
        public void SetUserDefinedName_IsWhatTheSystemReportsAndFinds()
        {
            using (TestRig rig = new TestRig())
            {
                // The name set through CameraControl is reported by GetCameraInformation for index
                // 0, and with the first two search arguments null, CreateDeviceObjectFromInfo
                // finds index 0 by this name.
                Assert.Equal(CamApiStatus.Success, rig.Control.SetUserDefinedName("line-a"));
                CameraInfo info = null;
                Assert.Equal(CamApiStatus.Success, rig.System.GetCameraInformation(0, ref info));
                Assert.Equal("line-a", info.UserDefinedName);
                CameraDevice found = null;
                Assert.Equal(CamApiStatus.Success, rig.System.CreateDeviceObjectFromInfo(null, null, "line-a", ref found));
                Assert.Equal(0, found.CamIndex);
                // A 64-character name is refused by the camera.
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, rig.Control.SetUserDefinedName(new string('n', 64)));
            }
        }

        [Fact]
        public void ADeviceOpenedForReading_IsRefusedEveryWrite()
        {
            // The rig leaves the device closed, so the test opens it with CameraAccessMode.Open;
            // writes are then refused both by CameraControl and by a GenApi node, while node
            // lookup still succeeds.
            using (TestRig rig = new TestRig(0, false))
            {
                Assert.Equal(CamApiStatus.Success, rig.Device.Open(true, null, CameraAccessMode.Open));
                Assert.Equal(CamApiStatus.AccessDenied, rig.Control.SetWidth(320));
                GenApiNode node;
                Assert.Equal(CamApiStatus.Success, rig.Device.genApi.GetNode("Gain", out node));
                Assert.Equal(CamApiStatus.AccessDenied, rig.Device.genApi.SetFloatValue(node, 1));
            }
        }

        [Fact]
        public void GenApiNodes_WriteTheSameFeatures()
        {
            using (TestRig rig = new TestRig())
            {
                // Node writes and CameraControl setters reach the same feature: width 320 via the
                // node leaves room for offset X 320 via control, and then width 321 via the node
                // would end at 641 and is refused.
                GenApiWrapper genApi = rig.Device.genApi;
                GenApiNode width, gain, pixelFormat, missing;
                Assert.Equal(CamApiStatus.Success, genApi.GetNode("Width", out width));
                Assert.Equal(CamApiStatus.Success, genApi.SetIntValue(width, 320));
                Assert.Equal(CamApiStatus.Success, rig.Control.SetOffsetX(320));
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, genApi.SetIntValue(width, 321));

                Assert.Equal(CamApiStatus.Success, genApi.GetNode("Gain", out gain));
                // Gain is written with SetFloatValue in the read-only test, and SetIntValue on it
                // gives InvalidParameter.
                Assert.Equal(CamApiStatus.InvalidParameter, genApi.SetIntValue(gain, 1));
                // A failed lookup reports NotFound and sets the out node to null.
                Assert.Equal(CamApiStatus.NotFound, genApi.GetNode("NoSuchNode", out missing));
                Assert.Null(missing);
                Assert.Equal(CamApiStatus.InvalidParameter, genApi.GetNode(null, out missing));
                Assert.Equal(CamApiStatus.InvalidParameter, genApi.SetIntValue(null, 1));

                Assert.Equal(CamApiStatus.Success, genApi.GetNode("PixelFormat", out pixelFormat));
                Assert.Equal(CamApiStatus.Success, genApi.SetEnumStrValue(pixelFormat, "Mono8"));
                Assert.Equal(CamApiStatus.InvalidParameterFromCam, genApi.SetEnumStrValue(pixelFormat, "Bogus"));
            }
        }

        [Fact]
        public void GenApiNodes_NeedTheNodemap()
        {
            using (TestRig rig = new TestRig(0, false))
            {
                // With false as the first Open argument, GetNode gives GenICamError, which the
                // test name links to the nodemap.
                Assert.Equal(CamApiStatus.Success, rig.Device.Open(false, null, CameraAccessMode.Control));
                GenApiNode node;
                Assert.Equal(CamApiStatus.GenICamError, rig.Device.genApi.GetNode("Width", out node));
            }
        }
    }
}
