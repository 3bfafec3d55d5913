using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects;

public partial class PdfHits : esPdfHits
{
}
