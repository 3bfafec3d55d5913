/*
 * Typed EntitySpaces collection base for DocTypeFieldExternalLookupItem entities. When the
 * framework hooks up a query, InitQuery gives it this collection's connection and a load callback,
 * so rows the query loads populate this collection. The casting helpers narrow base-class results
 * to the entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupItemCollection : esEntityCollection
	{
		public esDocTypeFieldExternalLookupItemCollection() : base()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "DocTypeFieldExternalLookupItemCollection";		
		}
		
		protected void InitQuery(esDocTypeFieldExternalLookupItemQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = (this as IEntityCollection).Connection;
		}

		
		/// <summary>
		/// Fills the collection from the loaded table and returns true only if it then holds at
		/// least one row, so an empty result yields false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeFieldExternalLookupItemQuery);
		}
		
		#region Casting Convenience Methods
		public virtual DocTypeFieldExternalLookupItem DetachEntity(DocTypeFieldExternalLookupItem entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldExternalLookupItem;
		}
		
		public virtual DocTypeFieldExternalLookupItem AttachEntity(DocTypeFieldExternalLookupItem entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldExternalLookupItem;
		}
		
		public virtual void Combine(DocTypeFieldExternalLookupItemCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; an element that is not a DocTypeFieldExternalLookupItem comes
		/// back as null because of the as cast.
		/// </summary>
		new public DocTypeFieldExternalLookupItem this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldExternalLookupItem;
			}
		}
		#endregion
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldExternalLookupItem);
		}
	}
}
