namespace Dravobex.ContentCentral.HealthService
{
    /// <summary>
    /// Win32 error codes the service compares against.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>The service control manager has no service of the given name.</summary>
        internal const int ERROR_SERVICE_DOES_NOT_EXIST = 1060;
    }
}
