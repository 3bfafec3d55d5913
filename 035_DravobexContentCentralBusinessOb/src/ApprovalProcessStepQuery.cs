/*
 * Typed query over approval step rows; the second constructor sets es.JoinAlias, which names this
 * query's table when it is joined with others.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]	
	public class ApprovalProcessStepQuery : esApprovalProcessStepQuery
	{
		public ApprovalProcessStepQuery()
			: base()
		{
		}
		
		public ApprovalProcessStepQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
