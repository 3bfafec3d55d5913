/*
 * Query builder for approval process member rows; the string constructor sets the alias used when
 * it is joined into another query.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
	
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessMemberQuery : esApprovalProcessMemberQuery
	{
		public ApprovalProcessMemberQuery()
			: base()
		{
        }
        
        public ApprovalProcessMemberQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
	}
}
