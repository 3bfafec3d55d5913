namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// How eagerly to look.
    /// </summary>
    public enum DecodeProfile
    {
        Fast,
        Balanced,
        Accurate
    }

    /// <summary>
    /// The outcome of a single read.
    /// </summary>
    public enum ReadStatus
    {
        /// <summary>
        /// The members up to NoEngineAvailable take 0 to 5 in order. Inserting one renumbers those
        /// after it, while InternalError stays 99.
        /// </summary>
        Ok,
        /// <summary>The bytes could not be decoded as an image.</summary>
        InvalidImage,
        ImageTooLarge,
        /// <summary>The page timeout elapsed.</summary>
        TimedOut,
        Cancelled,
        NoEngineAvailable,
        /// <summary>An unanticipated failure.</summary>
        InternalError = 99
    }

    /// <summary>Confidence the read is correct.</summary>
    public enum ConfidenceLevel
    {
        /// <summary>
        /// Values rise in this order, so Low &lt; Medium &lt; High.
        /// </summary>
        Low,
        Medium,
        High
    }
}
