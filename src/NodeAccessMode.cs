namespace Calrevia.CalreviaCamAPI.NET
{
    /// <summary>
    ///define AccessMode of node.
    /// </summary>
    public enum NodeAccessMode
    {
        /// <summary>
        ///Unknown.
        /// </summary>
        Unknown = 0x6,

        /// <summary>
        ///Undefined.
        /// </summary>
        Undefined = 0x5,

        /// <summary>
        ///Read and Write.
        /// </summary>
        ReadAndWrite = 0x4,

        /// <summary>
        ///Read Only.
        /// </summary
        ReadOnly = 0x3,

        /// <summary>
        ///Write Only.
        /// </summary
        WriteOnly = 0x2,

        /// <summary>
        ///Not available.
        /// </summary>
        NotAvailable = 0x1,

        /// <summary>
        ///Not implemented.
        /// </summary>
        NotImplemented = 0
    }

    /// <summary>
    ///define CachingMode of node.
    /// </summary>
    public enum NodeCachingMode
    {
        /// <summary>
        ///Unknown.
        /// </summary>
        Unknown = 0x4,

        /// <summary>
        ///Undefined.
        /// </summary>
        Undefined = 0x3,

        /// <summary>
        ///Rewrite when the camera is required to access.
        /// </summary>
        WriteAround = 0x2,

        /// <summary>
        ///Once read from cache. 
        ///Write to the camera at the same time as the cache when writing.
        /// </summary
        WriteThrough = 0x1,

        /// <summary>
        ///Always access the camera because it wll not use cache.
        /// </summary>
        NoCache = 0
    }

    /// <summary>
    ///define FloatNotation of node.
    /// </summary>
    public enum NodeFloatNotation
    {
        /// <summary>
        ///Unknown.
        /// </summary>
        Unknown = 0x4,

        /// <summary>
        ///Undefined.
        /// </summary>
        Undefined = 0x3,

        /// <summary>
        ///Exponential formula display.
        /// </summary>
        Scientific = 0x2,

        /// <summary>
        ///Fixed decimal point display.
        /// </summary>
        Fixed = 0x1,

        /// <summary>
        ///Auto.
        /// </summary
        Automatic = 0
    }

    /// <summary>
    ///define Representation of node.
    /// </summary>
    public enum NodeRepresentation
    {
        /// <summary>
        ///Unknown.
        /// </summary>
        Unknown = 0x8,

        /// <summary>
        ///Undefined.
        /// </summary>
        Undefined = 0x7,

        /// <summary>
        ///Display it as a Mac address.
        /// </summary>
        MACAddress = 0x6,

        /// <summary>
        ///Display it as a IPv4 address.
        /// </summary>
        IPV4Address = 0x5,

        /// <summary>
        ///Display it as a hex number.
        /// </summary>
        HexNumber = 0x4,

        /// <summary>
        ///Display it as a decimal value.
        /// </summary>
        PureNumber = 0x3,

        /// <summary>
        ///Display it as a two-valued value.
        /// </summary>
        Boolean = 0x2,

        /// <summary>
        ///Display it on a log scale.
        /// </summary>
        Logarithmic = 0x1,

        /// <summary>
        ///Display it on a linear scale.
        /// </summary>
        Linear = 0
    }

    /// <summary>
    ///define NodeType.
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        ///Unknown.
        /// </summary>
        Unknown = 0xC,

        /// <summary>
        ///Port.
        /// </summary>
        Port = 0xB,

        /// <summary>
        ///EnumEntry.
        /// </summary>
        EnumEntry = 0xA,

        /// <summary>
        ///Enumeration.
        /// </summary
        Enumeration = 0x9,

        /// <summary>
        ///Category.
        /// </summary>
        Category = 0x8,

        /// <summary>
        ///Register.
        /// </summary>
        Register = 0x7,

        /// <summary>
        ///String.
        /// </summary>
        String = 0x6,

        /// <summary>
        ///Float.
        /// </summary>
        Float = 0x5,

        /// <summary>
        ///Command.
        /// </summary>
        Command = 0x4,

        /// <summary>
        ///Boolean.
        /// </summary
        Boolean = 0x3,

        /// <summary>
        ///Integer value.
        /// </summary
        Integer = 0x2,

        /// <summary>
        ///Value.
        /// </summary
        Value = 0,

        /// <summary>
        ///Base.
        /// </summary
        Base = 0x1
    }

    /// <summary>
    ///define Visibility of node.
    /// </summary>
    public enum NodeVisibility
    {
        /// <summary>
        ///Unknown.
        /// </summary>
        Unknown = 0x5,

        /// <summary>
        ///Undefined.
        /// </summary>
        Undefined = 0x4,

        /// <summary>
        ///Be invisible.
        /// </summary
        Invisible = 0x3,

        /// <summary>
        ///For experts only.
        /// </summary
        Guru = 0x2,
        /// <summary>
        /// Expert sits between Beginner and Guru. The visibility values rise from Beginner 0 up to
        /// Invisible 3.
        /// </summary>
        Expert = 0x1,

        /// <summary>
        ///Beginner only.
        /// </summary
        Beginner = 0
    }
}
