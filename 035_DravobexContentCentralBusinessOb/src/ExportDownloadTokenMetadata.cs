namespace Dravobex.ContentCentral.BusinessObjects;

public partial class ExportDownloadToken : esExportDownloadToken
{
}
