using System;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	[XmlType("GridResultsFieldCollection")]
	public partial class GridResultsFieldCollection : esGridResultsFieldCollection
	{}
}
