/*
 * Query builder for approval process group member rows; the string constructor sets a join alias
 * so the query can take part in a join.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
	
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessGroupMemberQuery : esApprovalProcessGroupMemberQuery
	{
		public ApprovalProcessGroupMemberQuery()
			: base()
		{
        }
        
        public ApprovalProcessGroupMemberQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
	}
}
