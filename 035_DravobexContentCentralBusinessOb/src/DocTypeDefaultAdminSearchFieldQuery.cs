/*
 * Query type for admin search field rows; the alias constructor names the table so it can take
 * part in joins such as LoadCustom's.
 */
using System;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultAdminSearchFieldQuery : esDocTypeDefaultAdminSearchFieldQuery
	{
		public DocTypeDefaultAdminSearchFieldQuery()
		{

		}
		
		public DocTypeDefaultAdminSearchFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
