/*
 * Abstract collection base that holds DocTypeDefaultUserSearchResultField entities. HookupQuery
 * and InitQuery attach a query so that its loaded table is poured into the collection and it uses
 * the collection's connection. The remaining members narrow the base collection's attach, detach,
 * combine and indexer to the concrete entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeDefaultUserSearchResultFieldCollection : esEntityCollection
	{
		public esDocTypeDefaultUserSearchResultFieldCollection()
		{
		}

    	protected override string GetCollectionName()
		{
			return "DocTypeDefaultUserSearchResultFieldCollection";
		}
    	
    	#region Query Logic
		protected void InitQuery(esDocTypeDefaultUserSearchResultFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true when at least one row was loaded, false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of another type, and InitQuery then throws
			// NullReferenceException on the first assignment.
			this.InitQuery(query as esDocTypeDefaultUserSearchResultFieldQuery);
		}
		#endregion
			
		public virtual DocTypeDefaultUserSearchResultField DetachEntity(DocTypeDefaultUserSearchResultField entity)
		{
			return base.DetachEntity(entity) as DocTypeDefaultUserSearchResultField;
		}
		
		public virtual DocTypeDefaultUserSearchResultField AttachEntity(DocTypeDefaultUserSearchResultField entity)
		{
			return base.AttachEntity(entity) as DocTypeDefaultUserSearchResultField;
		}
		
		public virtual void Combine(DocTypeDefaultUserSearchResultFieldCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeDefaultUserSearchResultField this[int index]
		{
			get
			{
				// Yields null if the element at index is not a
				// DocTypeDefaultUserSearchResultField.
				return base[index] as DocTypeDefaultUserSearchResultField;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocTypeDefaultUserSearchResultField);
		}
	}
}
