using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Encapsulates the 'DocTypeFieldChoiceListFilter' table
	/// </summary>

	public partial class DocTypeFieldChoiceListFilter : esDocTypeFieldChoiceListFilter
	{
	}
}
