/*
 * Typed query for catalog-folder link rows; the alias constructor sets JoinAlias so the query can
 * be named in joins, as "[cftc]" is in the collection loaders.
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
	public class CatalogFolderToCatalogQuery : esCatalogFolderToCatalogQuery
	{
		public CatalogFolderToCatalogQuery()
		{
		}
		
		public CatalogFolderToCatalogQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
