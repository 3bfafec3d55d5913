using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects;

public partial class PdfHits : esPdfHits
{
}
