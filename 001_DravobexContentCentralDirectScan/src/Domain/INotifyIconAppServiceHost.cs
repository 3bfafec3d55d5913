/*
 * Declares a host contract with paired OpenHost and CloseHost calls.
 */
namespace Dravobex.ContentCentral.DirectScanAgent.Domain
{
    public interface INotifyIconAppServiceHost
    {
        void OpenHost();
        void CloseHost();
    }
}
