/*
 * Typed query for DocumentVersion. The string constructor sets its join alias so it can appear in
 * joins.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersionQuery : esDocumentVersionQuery
	{
		public DocumentVersionQuery()
		{
		}

		public DocumentVersionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
