/*
 * Typed query for the retention policy table; the alias constructor names it so it can be told
 * apart in joins.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeRetentionPolicyQuery : esDocTypeRetentionPolicyQuery
	{
        public DocTypeRetentionPolicyQuery() : base()
		{
		}
		
		public DocTypeRetentionPolicyQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
