/*
 * Typed query for DocumentVersionFullText. The string constructor sets the alias this query uses
 * when it is joined with others.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersionFullTextQuery : esDocumentVersionFullTextQuery
	{
		public DocumentVersionFullTextQuery()
		{
		}

		public DocumentVersionFullTextQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
