namespace Calrevia.CalreviaCamAPI.NET
{

    /// <summary>
    ///define return value of CameraAPI functions.
    /// </summary>
    public enum CamApiStatus
    {
        /// <summary>
        ///Unexpected error occurred.
        /// </summary>
        Unsuccessful = -1,

        /// <summary>
        ///DataDiscarded
        /// </summary>
        DataDiscarded = 0xA100,

        /// <summary>
        ///PayloadSizeNotAligned
        /// </summary>
        PayloadSizeNotAligned = 0xA003,

        /// <summary>
        ///A non-essential error has occurred from stream or parameter information by the camera.
        /// </summary>
        InvalidParameterFromCam = 0x8002,

        /// <summary>
        ///Specified file does not exist.
        /// </summary>
        FileNotFound = 0x2004,

        /// <summary>
        ///File reading error occurred.
        /// </summary>
        FileReadError = 0x2003,

        /// <summary>
        ///File writing error occurred.
        /// </summary>
        FileWriteError = 0x2002,

        /// <summary>
        ///File opening error occurred.
        /// </summary>
        FileOpenError = 0x2001,

        /// <summary>
        ///Failed to load driver module.
        /// </summary>
        Driver_LoadError = 0x100F,

        /// <summary>
        ///Buffer Data was flushed due to unplugging of the camera.
        /// </summary>
        FlushedByCameraRemove = 0x100E,

        /// <summary>
        ///Buffer Data was flushed by stream stop request.
        /// </summary>
        FlushedByD0Exit = 0x100D,

        /// <summary>
        ///Too many packets are missing. Buffer Data was flushed.
        /// </summary>
        TooManyPacketMissing = 0x100C,

        /// <summary>
        ///Buffer Data was flushed by buffer release.
        /// </summary>
        FlushRequested = 0x100B,

        /// <summary>
        ///Packet Data could not be acquired.
        /// </summary>
        MissingPackets = 0x100A,

        /// <summary>
        ///Packet Data could not be acquired.
        /// </summary>
        PacketUnavailable = 0x1009,

        /// <summary>
        ///During packet resending (Resend) due to the packet shortage during Bulk reception, 
        ///it was determined that the transferred packet has not been implemented.
        /// </summary>
        ResendNotImplemented = 0x1008,

        /// <summary>
        ///Packet Data is received as an incomplete packet.
        /// </summary>
        PacketStatusError = 0x1007,

        /// <summary>
        ///Unexpected data is received in a data fields of Bulk response packet.
        /// </summary>
        UnexpectedNumber = 0x1006,

        /// <summary>
        ///The received size does not match the buffer size.
        /// </summary>
        UnexpectedBufferSize = 0x1005,

        /// <summary>
        ///The number of buffers queued in the driver has reached the upper limit.
        /// </summary>
        BufferFull = 0x1004,

        /// <summary>
        ///GenApi query for parameter acquisition timed out.
        /// </summary>
        ResponseTimeout = 0x1003,

        /// <summary>
        ///Retransmission request to the camera timed out.
        /// </summary>
        ResendTimeout = 0x1002,

        /// <summary>
        ///Command request to the camera timed out.
        /// </summary>
        RequestTimeout = 0x1001,

        /// <summary>
        ///Parameter is not there.
        /// </summary>
        NotAvailable = 0x0808,

        /// <summary>
        ///Unable to write the parameters.
        /// </summary>
        NotWritable = 0x0807,

        /// <summary>
        ///Unable to read the parameter.
        /// </summary>
        NotReadable = 0x0806,

        /// <summary>
        ///Parameters being used.
        /// </summary>
        Busy = 0x0805,

        /// <summary>
        ///Access denied.
        /// </summary>
        AccessDenied = 0x0804,

        /// <summary>
        ///Unsupported buffer size is specified.
        /// </summary>
        BadAlignment = 0x0803,

        /// <summary>
        ///Cannot write to the parameter.
        /// </summary>
        WriteProtect = 0x0802,

        /// <summary>
        ///Parameter value is invalid.
        /// </summary>
        InvalidAddress = 0x0801,

        /// <summary>
        ///Failed to load the dynamic link library module.
        /// </summary>
        DLL_LoadError = 0x103,

        /// <summary>
        ///Error in GenAPI object.
        /// </summary>
        GenICamError = 0x102,

        /// <summary>
        ///Failed to load the XML file for GenAPI object.
        /// </summary>
        XML_LoadError = 0x101,

        /// <summary>
        ///I/O port Access error.
        /// </summary>
        IoDeviceError = 0x20,

        /// <summary>
        ///Access mode setting error.
        /// </summary>
        AccessModeSetError = 0x16,

        /// <summary>
        ///Sequence interruption is not possible.
        /// </summary>
        NotReady = 0x15,

        /// <summary>
        ///No Buffer Data remains.
        /// </summary>
        EmptyCompleteQueue = 0x14,

        /// <summary>
        ///Not responding due to camera disconnection.
        /// </summary>
        CameraNotResponding = 0x13,

        /// <summary>
        ///Not implemented.
        /// </summary>
        NotImplemented = 0x11,

        /// <summary>
        ///Attempted to access unsecured memory.
        /// </summary>
        MemoryNoAccess = 0x10,

        /// <summary>
        ///Not enough memory available.
        /// </summary>
        NoMemory = 0x0F,

        /// <summary>
        ///Required buffer size is greater than gfBufferSize.
        /// </summary>
        BufferTooSmall = 0x0E,

        /// <summary>
        ///Parameter value is invalid.
        /// </summary>
        InvalidParameter = 0x0D,

        /// <summary>
        ///Attempted to refer to the non exist event handle.
        /// </summary>
        InvalidEventHandle = 0x0B,

        /// <summary>
        ///Attempted to refer to the non exist command handle.
        /// </summary>
        InvalidRequestHandle = 0x0A,

        /// <summary>
        ///Attempted to refer to the non exist stream handle.
        /// </summary>
        InvalidStreamHandle = 0x09,

        /// <summary>
        ///Attempted to refer to the non exist node handle.
        /// </summary>
        InvalidNodeHandle = 0x08,

        /// <summary>
        ///Attempted to refer to the non exist camera handle.
        /// </summary>
        InvalidCameraHandle = 0x07,

        /// <summary>
        ///Attempted to specify the non exist camera index.
        /// </summary>
        InvalidCameraIndex = 0x06,

        /// <summary>
        ///Stream/Event/Packet has already started.
        /// </summary>
        AlreadyActivated = 0x05,

        /// <summary>
        ///Camera is already opened.
        /// </summary>
        AlreadyOpened = 0x04,

        /// <summary>
        ///Camera is not found.
        /// </summary>
        NotFound = 0x03,

        /// <summary>
        ///Already to initializing of the API.
        /// </summary>
        AlreadyInitialized = 0x02,

        /// <summary>
        ///API is not initialized.
        /// </summary>
        NotInitialize = 0x01,

        /// <summary>
        ///Success(No error).
        /// </summary>
        Success = 0x00,

        /// <summary>
        ///Timeout error.
        /// </summary>
        Timeout = 0x12
    }

    /// <summary>
    ///define access mode of camera.
    /// </summary>
    public enum CameraAccessMode
    {
        /// <summary>
        ///Exclusive mode.
        /// </summary>
        Exclusive = 3,

        /// <summary>
        ///Control Only mode.
        /// </summary>
        Control = 1,

        /// <summary>
        ///Normal open mode.
        /// </summary
        Open = 0
    }

    /// <summary>
    ///define AcqFrameRate parameter Control mode of camera.
    /// </summary>
    public enum CameraAcqFrameRateCtrl
    {
        /// <summary>
        ///Minual.
        /// </summary>
        Manual = 1,

        /// <summary>
        ///Does not set.
        /// </summary>
        NoSpecify = 0
    }

    /// <summary>
    ///define AcquisitionMode parameter of camera.
    /// </summary>
    public enum CameraAcquisitionMode
    {
        /// <summary>
        ///The only buffer is acquired.
        /// </summary>
        ImageBufferRead = 10,

        /// <summary>
        ///The count of "acquisition count" is acquired. 
        /// </summary>
        MultiFrame = 9,

        /// <summary>
        /// Execution is continued until "STOP" command.
        /// </summary
        Continuous = 8
    }

    /// <summary>
    ///define BalanceRatioSelector parameter of camera.
    /// </summary>
    public enum CameraBalanceRatioSelector
    {
        /// <summary>
        ///Blue.
        /// </summary>
        Blue = 2,

        /// <summary>
        ///Red.
        /// </summary>
        Red = 1
    }

    /// <summary>
    ///define BalanceWhiteAuto parameter of camera.
    /// </summary>
    public enum CameraBalanceWhiteAuto
    {
        /// <summary>
        ///Once.
        /// </summary>
        Once = 3,

        /// <summary>
        ///Continuous.
        /// </summary
        Continuous = 2,

        /// <summary>
        ///Off.
        /// </summary
        Off = 1
    }

    /// <summary>
    ///define ColorCorrectionMatrixSelector parameter of camera.
    /// </summary>
    public enum CameraColorCorrectionMatrixSelector
    {
        /// <summary>
        /// The names cover each ordered pair of R, G and B. The values 0 to 5 are passed to the
        /// camera as they are, so they must not be renumbered.
        /// </summary>
        BG = 5,
        BR = 4,
        GB = 3,
        GR = 2,
        RB = 1,
        RG = 0
    }

    /// <summary>
    ///Event which is raised when some one call EventReceived event.
    /// </summary>
    /// <param name="sender">
    ///CameraEvent object which register this event.
    ///</param>
    /// <param name="e">
    ///Information about event.
    ///</param>
    /// <returns>
    ///N/A
    /// </returns>
    public delegate void CameraEventReceivedEventHandler(CameraEvent sender, System.EventArgs e);

    /// <summary>
    ///define EventReceived of camera.
    /// </summary>
    public enum CameraEventType
    {
        /// <summary>
        /// Just Do Exposure End signal has output.
        /// </summary
        ExposureEnd = 6,

        /// <summary>
        /// Exposure has started.
        /// </summary
        ExposureStart = 5,

        /// <summary>
        /// External trigger signal is input, it waits next exposure.
        /// </summary
        FrameTriggerWait = 2,

        /// <summary>
        /// External trigger signal has input normally.
        /// </summary
        FrameTrigger = 0,

        /// <summary>
        /// Just ALC operation has converged.
        /// </summary
        ALCConverged = 10,

        /// <summary>
        /// The latest operation count information of ALC has updated.
        /// </summary
        ALCLatestInformation = 9,

        /// <summary>
        /// Just Timer0Done signal has output.
        /// </summary
        Timer0End = 8,

        /// <summary>
        /// Output of Timer0ActiveSignal has started.
        /// </summary
        Timer0Start = 7,

        /// <summary>
        /// Becomes ready for next frame transmission.
        /// </summary
        FrameTransferEnd = 4,

        /// <summary>
        /// Signal operation for frame transmission has completed.
        /// </summary
        FrameTransferStart = 3,

        /// <summary>
        /// An error message has output.
        /// </summary
        FrameTriggerError = 1
    }

    /// <summary>
    ///define ExposureTimeCtrl of camera.
    /// </summary>
    public enum CameraExposureTimeCtrl
    {
        /// <summary>
        ///Auto.
        /// </summary>
        Auto = 2,

        /// <summary>
        ///Manual.
        /// </summary>
        Manual = 1,

        /// <summary>
        ///Does not set.
        /// </summary>
        NoSpecify = 0
    }

    /// <summary>
    ///define FrameSynchronization of camera.
    /// </summary>
    public enum CameraFrameSynchronization
    {
        /// <summary>
        ///Bus.
        /// </summary>
        Bus = 1,

        /// <summary>
        ///Off.
        /// </summary
        Off = 0
    }

    /// <summary>
    ///define GainAuto parameter of camera.
    /// </summary>
    public enum CameraGainAuto
    {
        /// <summary>
        ///Auto.
        /// </summary>
        Auto = 2,

        /// <summary>
        ///Off.
        /// </summary
        Off = 1
    }

    /// <summary>
    ///define ImageBufferMode parameter of camera.
    /// </summary>
    public enum CameraImageBufferMode
    {
        /// <summary>
        ///On.
        /// </summary>
        On = 1,

        /// <summary>
        ///Off.
        /// </summary
        Off = 0
    }

    /// <summary>
    ///define ImageFormat parameter of camera.
    /// </summary>
    public enum CameraImageFormat
    {
        /// <summary>
        /// These format numbers are camera-defined values passed through unchanged.
        /// </summary>
        Format2 = 2,
        Format1 = 1,
        Format0 = 0
    }

    /// <summary>
    ///define LineSelector parameter of camera.
    /// </summary>
    public enum CameraLineSelector
    {
        /// <summary>
        ///Line2.
        /// </summary>
        Line2 = 2,

        /// <summary>
        ///Line1.
        /// </summary>
        Line1 = 1,

        /// <summary>
        ///Line0.
        /// </summary>
        Line0 = 0
    }

    /// <summary>
    ///define LineSource parameter of camera.
    /// </summary>
    public enum CameraLineSource
    {
        /// <summary>
        ///ExposureActive.
        /// </summary>
        ExposureActive = 0x7B,

        /// <summary>
        ///FrameTransferActive.
        /// </summary>
        FrameTransferActive = 0x73,

        /// <summary>
        ///FrameActive.
        /// </summary>
        FrameActive = 0x6B,

        /// <summary>
        ///FrameTriggerWait.
        /// </summary
        FrameTriggerWait = 0x6A,

        /// <summary>
        ///AcquisitionActive.
        /// </summary>
        AcquisitionActive = 0x63,

        /// <summary>
        ///Timer0Active.
        /// </summary>
        Timer0Active = 0x40,

        /// <summary>
        ///UserOutput.
        /// </summary>
        UserOutput = 0x20,

        /// <summary>
        ///VD.
        /// </summary>
        VD = 0x11,

        /// <summary>
        ///Off.
        /// </summary>
        Off = 0
    }
    /// <summary>
    ///define PixelFormat parameter of camera.
    /// </summary>
    public enum CameraPixelFormat
    {
        /// <summary>
        /// These are fixed codes that are exchanged with the camera and native layer. Keep each
        /// value exactly as it is, even when adding members or reordering them.
        /// </summary>
        YUV8 = 0x2180020,
        YUV422_8 = 0x210001F,
        YUV411_8 = 0x20C001E,
        BGR12 = 0x230001B,
        BGR10 = 0x2300019,
        BGR8 = 0x2180015,
        RGB8 = 0x2180014,
        BayerBG12 = 0x1100013,
        BayerBG10 = 0x110000F,
        BayerBG8 = 0x108000B,
        BayerGB12 = 0x1100012,
        BayerGB10 = 0x110000E,
        BayerGB8 = 0x108000A,
        BayerRG12 = 0x1100011,
        BayerRG10 = 0x110000D,
        BayerRG8 = 0x1080009,
        BayerGR12 = 0x1100010,
        BayerGR10 = 0x110000C,
        BayerGR8 = 0x1080008,
        Mono16 = 0x1100007,
        Mono12 = 0x1100005,
        Mono10 = 0x1100003,
        Mono8 = 0x1080001,
        /// <summary>
        /// Zero is the fallback when a format is not recognised. The misspelled member name is part
        /// of the public surface, and renaming it would break callers.
        /// </summary>
        Unkonwn = 0x0,
    }

    /// <summary>
    ///define TestPattern parameter of camera.
    /// </summary>
    public enum CameraTestPattern
    {
        /// <summary>
        /// VerticalRamp has no doc comment, but like the other patterns it maps to a fixed camera
        /// value.
        /// </summary>
        VerticalRamp = 0x8,

        /// <summary>
        ///ColorBar.
        /// </summary
        ColorBar = 0x7,

        /// <summary>
        ///GrayScale.
        /// </summary
        GreyScale = 0x6,

        /// <summary>
        /// HorizontalRamp sits at 5 and VerticalRamp at 8. The numbering does not pair them, so
        /// never infer one value from the other.
        /// </summary>
        HorizontalRamp = 0x5,

        /// <summary>
        /// GreyB and GreyA are camera-defined test patterns, kept at their fixed values.
        /// </summary>
        GreyB = 0x4,

        GreyA = 0x3,

        /// <summary>
        ///White.
        /// </summary>
        White = 0x2,

        /// <summary>
        ///Black.
        /// </summary>
        Black = 0x1,

        /// <summary>
        ///Off.
        /// </summary>
        Off = 0
    }

    /// <summary>
    ///define TimerTriggerSource parameter of camera.
    /// </summary>
    public enum CameraTimerTriggerSource
    {
        /// <summary>
        /// The trigger-source codes are sparse camera values rather than a continuous range.
        /// ExposureStart and ExposureEnd here are 0x7C and 0x7D, while the event enum uses 5 and 6
        /// for them.
        /// </summary>
        ExposureEnd = 0x7D,

        ExposureStart = 0x7C,

        FrameTrigger = 0x68,

        /// <summary>
        /// Line0Active shares the value 0x20 with CameraLineSource.UserOutput. These are different
        /// enums, so do not cast between them.
        /// </summary>
        Line0Active = 0x20,

        /// <summary>
        ///Off.
        /// </summary
        Off = 0
    }

    /// <summary>
    ///define TriggerActivation parameter of camera.
    /// </summary>
    public enum CameraTriggerActivation
    {
        /// <summary>
        /// The rising edge.
        /// </summary>
        RisingEdge = 1,

        /// <summary>
        ///The falling edge.
        /// </summary>
        FallingEdge = 0
    }

    /// <summary>
    ///define TriggerSequence parameter of camera.
    /// </summary>
    public enum CameraTriggerSequence
    {
        /// <summary>
        /// Sequence numbers 2 to 5 are not defined here. Only 0, 1 and 6 are valid to pass.
        /// </summary>
        Sequence6 = 6,
        Sequence1 = 1,
        Sequence0 = 0
    }

    /// <summary>
    ///define TriggerSource parameter of camera.
    /// </summary>
    public enum CameraTriggerSource
    {
        /// <summary>
        ///Software.
        /// </summary
        Software = 0x40,

        /// <summary>
        ///EXT_IN 3.
        /// </summary>
        Line2 = 2,

        /// <summary>
        ///EXT_IN 2.
        /// </summary
        Line1 = 1,

        /// <summary>
        ///EXT_IN 1.
        /// </summary
        Line0 = 0
    }

    /// <summary>
    ///define type of camera.
    /// </summary>
    public enum CameraType
    {
        /// <summary>
        ///All of.
        /// </summary>
        TypeAll = 0xFFFF,

        /// <summary>
        ///GigE Vision.
        /// </summary>
        TypeGev = 0x2,

        /// <summary>
        ///USB3 Vision.
        /// </summary>
        TypeU3v = 0x1,

        /// <summary>
        ///Unknown.
        /// </summary
        Unknown = 0x0
    }

    /// <summary>
    ///define UserSetSelector parameter of camera.
    /// </summary>
    public enum CameraUserSetSelector
    {
        /// <summary>
        /// Each user set number equals its value, from 1 to 15, and Default is 0. The enum covers
        /// 16 slots in total.
        /// </summary>
        UserSet15 = 0xF,
        UserSet14 = 0xE,
        UserSet13 = 0xD,
        UserSet12 = 0xC,
        UserSet11 = 0xB,
        UserSet10 = 0xA,
        UserSet9 = 0x9,
        UserSet8 = 0x8,
        UserSet7 = 0x7,
        UserSet6 = 0x6,
        UserSet5 = 0x5,
        UserSet4 = 0x4,
        UserSet3 = 0x3,
        UserSet2 = 0x2,
        UserSet1 = 0x1,
        Default = 0
    }
}
