/*
 * Abstract EntitySpaces collection of Catalog entities. `HookupQuery` and `InitQuery` point a
 * query's load callback at `OnQueryLoaded` and share the collection's connection. Loaded rows fill
 * the collection, and the member wrappers cast base results to Catalog.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCatalogCollection : esEntityCollection
	{
		public esCatalogCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "CatalogCollection";
		}

		#region Housekeeping methods

		protected void InitQuery(esCatalogQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Reports success only when the load produced at least one row. An empty result returns
		/// false.
		/// </summary>
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esCatalogQuery);
		}
		
		#endregion
		
		
		public virtual Catalog DetachEntity(Catalog entity)
		{
			return base.DetachEntity(entity) as Catalog;
		}
		
		public virtual Catalog AttachEntity(Catalog entity)
		{
			return base.AttachEntity(entity) as Catalog;
		}

		public virtual void Combine(CatalogCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Casts with `as`, so an element that is not a Catalog comes back as null.
		/// </summary>
		new public Catalog this[int index]
		{
			get
			{
				return base[index] as Catalog;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(Catalog);
		}
	}
}
