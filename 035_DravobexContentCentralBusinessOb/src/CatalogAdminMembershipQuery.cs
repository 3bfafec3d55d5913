/*
 * Typed dynamic query for catalog-admin membership rows; the string constructor sets the join
 * alias that names this query within a join.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogAdminMembershipQuery : esCatalogAdminMembershipQuery
	{
		public CatalogAdminMembershipQuery()
		{

		}

		public CatalogAdminMembershipQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
