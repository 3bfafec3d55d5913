/*
 * Typed query for approval status rows; the alias constructor sets es.JoinAlias so the query can
 * be joined under that name.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects{
	[Serializable]
	public class ApprovalProcessStatusQuery : esApprovalProcessStatusQuery
	{
		public ApprovalProcessStatusQuery()
		{

		}		
		
		public ApprovalProcessStatusQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
