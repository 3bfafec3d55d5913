/*
 * Loads and holds ExternalDataSource entities through one lazily built ExternalDataSourceQuery
 * kept in the query field, which Query, GetDynamicQuery and Load all share. Callers either add
 * conditions to Query and then load, or pass a prepared query to Load. QueryReset drops the cached
 * query so the next access starts from a new one. Rows become ExternalDataSource objects through
 * the two entity factory overrides. The typed enumerator and the List conversion let callers treat
 * the collection as ExternalDataSource items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ExternalDataSourceCollection")]	
	public class ExternalDataSourceCollection : esExternalDataSourceCollection, IEnumerable<ExternalDataSource>
	{
		private ExternalDataSourceQuery query;

		public ExternalDataSourceCollection()
		{
		}

		public bool LoadAllOdbc()
		{			
			// The stored type is matched as text against the enum member's name, and results are
			// sorted by Name ascending before loading.
			this.Query.Where(this.Query.DataSourceType == ExternalDataSourceType.Odbc.ToString());
			this.Query.OrderBy(this.Query.Name.Ascending);
			return this.Query.Load();
		}		
		
		public override bool LoadAll()
		{
			this.Query.OrderBy(this.Query.Name.Ascending);
			return base.LoadAll();
		}

		public static implicit operator List<ExternalDataSource>(ExternalDataSourceCollection coll)
		{
			List<ExternalDataSource> list = new List<ExternalDataSource>();
			// The cast selects the typed enumerator below. coll must not be null, or the foreach
			// throws.
			foreach (ExternalDataSource entity in (IEnumerable<ExternalDataSource>)coll)
			{
				list.Add(entity);
			}
			return list;
		}

		protected override IMetadata Meta
		{
			get
			{
				return ExternalDataSourceMetadata.Meta();
			}
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ExternalDataSourceQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ExternalDataSource(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ExternalDataSource();
		}

		[Browsable(false)]
		public ExternalDataSourceQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ExternalDataSourceQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ExternalDataSourceQuery query)
		{
			// This replaces any cached query, so conditions added earlier through Query are
			// dropped. Query then returns this object.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public ExternalDataSource AddNew()
		{
			ExternalDataSource entity = base.AddNewEntity() as ExternalDataSource;
			return entity;
		}

		public ExternalDataSource FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as ExternalDataSource;
		}

		IEnumerator<ExternalDataSource> IEnumerable<ExternalDataSource>.GetEnumerator()
		{
			IEnumerable enumerable = this;
			IEnumerator iterator = enumerable.GetEnumerator();
			while (iterator.MoveNext())
			{
				// An item that is not an ExternalDataSource comes through as null instead of
				// throwing.
				yield return iterator.Current as ExternalDataSource;
			}
		}
	}
}
