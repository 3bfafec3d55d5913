/*
 * Typed dynamic query for thumbnail rows. The string overload stores a join alias for use when
 * this query is joined to another.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.DynamicQuery.Sql;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocumentThumbnailQuery : esPostScanDocumentThumbnailQuery
	{
		public PostScanDocumentThumbnailQuery()
		{
		}
		
		public PostScanDocumentThumbnailQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
