/*
 * Typed DocTypePermissionS query; the string constructor records a join alias in es.JoinAlias.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypePermissionSQuery : esDocTypePermissionSQuery
	{
	
		public DocTypePermissionSQuery()
		{
		}
		
		public DocTypePermissionSQuery(string joinAlias)
		{
	        this.es.JoinAlias = joinAlias; 
		}		
	}
}
