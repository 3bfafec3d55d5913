/*
 * Abstract collection base for DocTypeField entities, following the same pattern as the search
 * result field collection. An attached query fills the collection from its loaded table and uses
 * the collection's connection, and typed wrappers narrow attach, detach, combine and indexing to
 * DocTypeField.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeFieldCollection : esEntityCollection
	{
		public esDocTypeFieldCollection()
		{
		}

    	protected override string GetCollectionName()
		{
			return "DocTypeFieldCollection";
		}
    	
    	#region Query Logic
		protected void InitQuery(esDocTypeFieldQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when the load produced at least one row.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of any other type casts to null, and InitQuery then fails on its first
			// assignment.
			this.InitQuery(query as esDocTypeFieldQuery);
		}
		#endregion
			
		public virtual DocTypeField DetachEntity(DocTypeField entity)
		{
			return base.DetachEntity(entity) as DocTypeField;
		}
		
		public virtual DocTypeField AttachEntity(DocTypeField entity)
		{
			return base.AttachEntity(entity) as DocTypeField;
		}
		
		public virtual void Combine(DocTypeFieldCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeField this[int index]
		{
			get
			{
				return base[index] as DocTypeField;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocTypeField);
		}
	}
}
