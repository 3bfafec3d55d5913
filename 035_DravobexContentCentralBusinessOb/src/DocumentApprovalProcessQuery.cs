/*
 * Typed query over approval process rows; the alias constructor names this query when it is joined
 * to another query.
 */
using System;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentApprovalProcessQuery : esDocumentApprovalProcessQuery
	{
        public DocumentApprovalProcessQuery()
        {

        }

		public DocumentApprovalProcessQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
