namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    /// <summary>
    /// Result of pushing an install registration to the licensing service.
    /// </summary>
    public sealed class InstallPushResult
    {
        public bool IsSuccess { get; internal set; }
        /// <summary>
        /// This distinguishes failures worth retrying from permanent ones; IsSuccess alone cannot
        /// tell them apart.
        /// </summary>
        public bool IsTransientFailure { get; internal set; }
        public int HttpStatus { get; internal set; }
        public string InstallId { get; internal set; }
        public string LicenseKey { get; internal set; }
        public string Status { get; internal set; }
        public string ErrorCode { get; internal set; }
    }
}
