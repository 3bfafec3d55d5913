/*
 * Collection of catalog-folder link rows that adds three database lookups: rows whose catalog is
 * not a named catalog, rows for a set of catalog ids, and a count of rows for a named catalog. The
 * first and last join the link query, aliased "[cftc]", to a CatalogQuery aliased "[c]" on
 * CatalogId. The id lookup builds a parameterized IN statement as text. Loaded rows become
 * CatalogFolderToCatalog entities through CreateEntityForCollection. Typed enumeration and the
 * List conversion both wrap the base non-generic enumerator.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Xml.Serialization;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

#endregion


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CatalogFolderToCatalogCollection")]
	public class CatalogFolderToCatalogCollection : esCatalogFolderToCatalogCollection, IEnumerable<CatalogFolderToCatalog>
	{
		public CatalogFolderToCatalogCollection()
		{
		}

		/// <summary>
		/// Convert a CatalogFolderToCatalogCollection into a List of CatalogFolderToCatalog.
		/// </summary>
		public static implicit operator List<CatalogFolderToCatalog>(CatalogFolderToCatalogCollection coll)
		{
			List<CatalogFolderToCatalog> list = new List<CatalogFolderToCatalog>();
			
			// The cast selects the explicit typed enumerator below; any item that is not a
			// CatalogFolderToCatalog is added as null.
			foreach (CatalogFolderToCatalog rec in (IEnumerable<CatalogFolderToCatalog>)coll)
			{
				list.Add(rec);
			}
			
			return list;
		}


		public bool LoadAllMinus(string catalogName)
		{
			CatalogFolderToCatalogQuery qry = new CatalogFolderToCatalogQuery("[cftc]");
			CatalogQuery cQry = new CatalogQuery("[c]");

			// Selecting only the link query's own columns keeps the joined catalog columns out of
			// the loaded rows; the inner join drops links whose catalog row does not exist.
			qry.Select(qry);
			qry.InnerJoin(cQry).On(cQry.Id == qry.CatalogId);
			qry.Where(cQry.Name != catalogName);

			return Load(qry);
		}

		public bool LoadByCatalogIds(IEnumerable<Guid> catalogIds)
		{
			var ids = catalogIds == null ? new List<Guid>() : new List<Guid>(catalogIds);

			// A null or empty id set returns true without querying, leaving the collection as it
			// was.
			if (ids.Count == 0)
				return true;

			esParameters ps = new esParameters();
			// The IN list holds parameter placeholders built from "catalogId", and the matching
			// GUID values go into ps, so no id text is placed in the SQL.
			string inClause = Common.GetInClauseParams(ids, "catalogId");
			Common.AddInClauseParamValues(ps, ids, "catalogId");

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("SELECT [t1].* FROM [{0}] AS [t1] WHERE [t1].[{1}] IN ({2})",
				es.Source, "CatalogId", inClause);

			return base.Load(esQueryType.Text, sb.ToString(), ps);
		}

		public static int GetFolderCount(string catalogName)
		{
			CatalogFolderToCatalogQuery qry = new CatalogFolderToCatalogQuery("[cftc]");
			CatalogQuery cQry = new CatalogQuery("[c]");

			qry.InnerJoin(cQry).On(cQry.Id == qry.CatalogId);
			qry.Where(cQry.Name == catalogName);

			// CountAll turns the query into a row count, so ExecuteScalar returns the number of
			// link rows whose joined catalog has the given name.
			qry.es.CountAll = true;

			return (int)qry.ExecuteScalar();
		}

		protected override IMetadata Meta
		{
			get { return CatalogFolderToCatalogMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CatalogFolderToCatalogQuery();
				InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CatalogFolderToCatalog(row);
		}

		protected override esEntity CreateEntity()
		{
			return new CatalogFolderToCatalog();
		}

		[Browsable(false)]
		public CatalogFolderToCatalogQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new CatalogFolderToCatalogQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CatalogFolderToCatalogQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}

		public CatalogFolderToCatalog AddNew()
		{
			// The entity comes from CreateEntity, so the cast yields a CatalogFolderToCatalog.
			CatalogFolderToCatalog entity = base.AddNewEntity() as CatalogFolderToCatalog;
			return entity;
		}

		public CatalogFolderToCatalog FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as CatalogFolderToCatalog;
		}
		
	#region IEnumerable<CatalogFolderToCatalog> Members

		IEnumerator<CatalogFolderToCatalog> IEnumerable<CatalogFolderToCatalog>.GetEnumerator()
		{
			// Casting to non-generic IEnumerable reaches the base enumerator instead of
			// re-entering this typed method.
			IEnumerable enumerable = (IEnumerable)this;
			IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as CatalogFolderToCatalog;
			}
		}

	#endregion
		
		private CatalogFolderToCatalogQuery query;
	}
}
