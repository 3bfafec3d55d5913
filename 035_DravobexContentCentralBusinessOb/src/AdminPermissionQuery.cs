/*
 * Typed query for admin permission rows; the alias constructor names the query when it is used in
 * joins.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects{
	[Serializable]
	public class AdminPermissionQuery : esAdminPermissionQuery
	{
		public AdminPermissionQuery()
		{

		}		
		
		public AdminPermissionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
