/*
 * Three-level result of a startup check: Ok, Warn or Fail.
 */
namespace Dravobex.ContentCentral.WebUI.AppCode
{
    public enum StartupCheckStatus
    {
        Ok,
        Warn,
        Fail,
    }
}
