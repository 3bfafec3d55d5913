namespace Dravobex.ContentCentral.BusinessObjects;

public partial class ExportDownloadTokenCollection
{
}
