using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects;

public partial class LogCollection : esLogCollection, IEnumerable<Log>
{
}
