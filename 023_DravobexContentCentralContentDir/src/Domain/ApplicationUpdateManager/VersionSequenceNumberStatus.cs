namespace Dravobex.ContentCentral.ContentDirector.Domain.ApplicationUpdateManager
{
    /// <summary>
    /// How the upgrade sequence number stored in the settings compares with the program's own.
    /// </summary>
    public enum VersionSequenceNumberStatus
    {
        Same = 0,
        AppNumberIsLarger = 1,
        StoredNumberIsLarger = 2
    }
}
