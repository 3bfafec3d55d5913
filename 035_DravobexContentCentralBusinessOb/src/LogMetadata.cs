namespace Dravobex.ContentCentral.BusinessObjects;

public partial class Log : esLog
{
}
