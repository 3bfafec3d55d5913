/*
 * Typed query for DocTypeShortLinkSharePermission. The parameterless constructor leaves the join
 * alias unset, and the string one stores it in es.JoinAlias.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeShortLinkSharePermissionQuery : esDocTypeShortLinkSharePermissionQuery
	{
	
		public DocTypeShortLinkSharePermissionQuery()
		{
		}
		
		public DocTypeShortLinkSharePermissionQuery(string joinAlias)
		{
	        this.es.JoinAlias = joinAlias; 
		}		
	}
}
