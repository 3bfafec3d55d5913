/*
 * Typed query for retention policies; the string constructor sets the alias used when this query
 * is joined to others.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentRetentionPolicyQuery : esDocumentRetentionPolicyQuery
	{
		public DocumentRetentionPolicyQuery() 
		{

		}
		
		public DocumentRetentionPolicyQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
