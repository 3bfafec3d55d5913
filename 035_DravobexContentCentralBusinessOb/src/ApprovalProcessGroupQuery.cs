/*
 * Query builder for approval process group rows; the string constructor sets the alias used when
 * it is joined into another query.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
	
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessGroupQuery : esApprovalProcessGroupQuery
	{
		public ApprovalProcessGroupQuery()
			: base()
		{
        }
        
        public ApprovalProcessGroupQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
	}
}
