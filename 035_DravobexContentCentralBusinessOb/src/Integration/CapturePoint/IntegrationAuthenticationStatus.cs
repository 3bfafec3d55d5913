namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Outcome of IntegrationClientAuthenticator.Authenticate; only Success carries a principal.
    /// </summary>
    public enum IntegrationAuthenticationStatus
    {
        Invalid,
        Success,
        Revoked,
        Expired,
        DatabaseUpgradeRequired
    }
}
