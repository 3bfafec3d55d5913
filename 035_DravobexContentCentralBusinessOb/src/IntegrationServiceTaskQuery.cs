/*
 * Typed query over integration service tasks; the alias constructor sets es.JoinAlias so the query
 * can be named inside a join.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class IntegrationServiceTaskQuery : esIntegrationServiceTaskQuery
	{
		public IntegrationServiceTaskQuery()
		{
		}
		
		public IntegrationServiceTaskQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
