/*
 * Base collection for Document entities. It names the collection and ties dynamic queries to
 * itself, so that loaded rows fill it. It also wraps the inherited attach, detach, combine and
 * indexer members with Document-typed signatures.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{

	/// <summary>
	/// Encapsulates a collection of Document objects.
	/// </summary>
	[Serializable]
	public abstract class esDocumentCollection : esEntityCollection
	{	
		public esDocumentCollection()
		{			
		}	
	
		#region Query Logic
		protected override string GetCollectionName()
		{
			return "DocumentCollection";
		}	
		 	
		protected void InitQuery(esDocumentQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded.
			return (this.RowCount > 0) ? true : false;
		}	

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for any query that is not an esDocumentQuery, and InitQuery
			// then throws NullReferenceException on its first line.
			this.InitQuery(query as esDocumentQuery);
		}
		#endregion
		
        public virtual Document DetachEntity(Document entity)
        {
            return base.DetachEntity(entity) as Document;
        }
        
        public virtual Document AttachEntity(Document entity)
        {
            return base.AttachEntity(entity) as Document;
        }
		
		public virtual void Combine(DocumentCollection collection)
        {
            base.Combine(collection);
        }
		
		new public Document this[int index]
		{
			get
			{
				// Returns null, not an exception, when the stored item is not a Document.
				return base[index] as Document;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(Document);
		}
	}
}
