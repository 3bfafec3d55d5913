/*
 * Typed EntitySpaces collection base for ExternalApplication entities. Queries hooked to it
 * through HookupQuery load their rows through OnQueryLoaded. The as-casts expose the base
 * collection's members with the ExternalApplication type.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
	using System;
    using System.Data;
    using System.Data.SqlClient;

    using EntitySpaces.Interfaces;
    using EntitySpaces.Core;
    using EntitySpaces.DynamicQuery;
	
	[Serializable]
	abstract public class esExternalApplicationCollection : esEntityCollection
	{
		public esExternalApplicationCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "ExternalApplicationCollection";
		}

		// This is called when a query is hooked up to this collection.
		protected void InitQuery(esExternalApplicationQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Fills the collection and reports true when at least one row arrived.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esExternalApplicationQuery);
		}

		#region Indexers
		
		public virtual ExternalApplication DetachEntity(ExternalApplication entity)
		{
			return base.DetachEntity(entity) as ExternalApplication;
		}
		
		public virtual ExternalApplication AttachEntity(ExternalApplication entity)
		{
			return base.AttachEntity(entity) as ExternalApplication;
		}
		
		public virtual void Combine(ExternalApplicationCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer to return ExternalApplication; an element of another type comes
		/// back as null.
		/// </summary>
		public new ExternalApplication this[int index]
		{
			get { return base[index] as ExternalApplication; }
		}
		#endregion
		
		#region _ExternalApplicationCollection_EntityType
		public override Type GetEntityType()
		{
			return typeof(ExternalApplication);
		}
		#endregion
	}
}
