namespace Dravobex.ContentCentral.BusinessObjects;

public partial class ExportDataTemplate : esExportDataTemplate
{
}
