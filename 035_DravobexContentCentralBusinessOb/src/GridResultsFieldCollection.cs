using System;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	public partial class GridResultsFieldCollection : esGridResultsFieldCollection
	{}
}
