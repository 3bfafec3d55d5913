/*
 * Typed dynamic query for DocumentShortLink rows, created empty or with a join alias for joins.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentShortLink' table
	/// </summary>
	
	[Serializable]
	public class DocumentShortLinkQuery : esDocumentShortLinkQuery
	{	
		public DocumentShortLinkQuery()
		{
		}
		
		public DocumentShortLinkQuery(string joinAlias)
		{
			// Alias used when this query joins another.
			this.es.JoinAlias = joinAlias;
		}
	}
	
}
