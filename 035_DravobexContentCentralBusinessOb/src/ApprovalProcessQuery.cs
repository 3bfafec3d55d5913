/*
 * Query builder for approval process rows; the alias constructor is how the group member
 * collection joins it as "apq".
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
	
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessQuery : esApprovalProcessQuery
	{
		public ApprovalProcessQuery()
			: base()
		{
        }
        
        public ApprovalProcessQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
	}
}
