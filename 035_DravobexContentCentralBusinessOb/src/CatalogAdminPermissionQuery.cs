/*
 * Typed dynamic query for catalog-admin permission rows, optionally given a join alias through its
 * string constructor.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogAdminPermissionQuery : esCatalogAdminPermissionQuery
	{
		public CatalogAdminPermissionQuery()
		{

		}

		public CatalogAdminPermissionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
