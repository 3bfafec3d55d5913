/*
 * Opens or closes a service host and loads or empties the document launcher's local documents.
 */
namespace Dravobex.ContentCentral.ContentDirector.Domain
{
    public interface INotifyIconAppServiceHost
    {
        void OpenHost();
        void CloseHost();
        void FillMonitoringDocumentLauncherWithLocalDocuments();
        void ClearMonitoringDocumentLauncher();
    }
}
