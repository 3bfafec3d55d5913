/*
 * Typed query for catalogs; the alias constructor sets JoinAlias so it can be joined by name, as
 * "[c]" is in the folder-link loaders.
 */
#region Using directives

using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CatalogQuery : esCatalogQuery
	{
		public CatalogQuery()
		{
		}
		
		public CatalogQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
