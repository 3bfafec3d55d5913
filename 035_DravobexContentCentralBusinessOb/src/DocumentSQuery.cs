/*
 * Typed dynamic query for the DocumentS table, optionally carrying a join alias.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentS' table
	/// </summary>
	
	[Serializable]
	public class DocumentSQuery : esDocumentSQuery
	{	
		public DocumentSQuery()
		{
		}
		
		public DocumentSQuery(string joinAlias)
		{
			// Alias used when this query joins another.
			this.es.JoinAlias = joinAlias;
		}
	}
	
}
