/*
 * Base collection of DocumentVersionFullText entities, loaded through
 * esDocumentVersionFullTextQuery. HookupQuery passes each query to InitQuery, which shares the
 * collection's connection and routes results to OnQueryLoaded. Unlike the single entity, the
 * collection accepts any number of rows.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionFullTextCollection : esEntityCollection
	{
		public esDocumentVersionFullTextCollection()
		{}

		#region Housekeeping methods
		
		override protected string GetCollectionName()
		{
			return "DocumentVersionFullTextCollection";
		}  

		protected void InitQuery(esDocumentVersionFullTextQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}		

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports success only when the load produced at least one row; an empty result
			// returns false.
			return (this.RowCount > 0) ? true : false;
		}			

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentVersionFullTextQuery);
		}
		
		#endregion		
		
		#region Public Properties
		
		/// <summary>
		/// Typed wrappers over the base methods; the as cast gives null if the base returns an
		/// object of another type.
		/// </summary>
		public virtual DocumentVersionFullText DetachEntity(DocumentVersionFullText entity)
		{
			return base.DetachEntity(entity) as DocumentVersionFullText;
		}		
		

		public virtual DocumentVersionFullText AttachEntity(DocumentVersionFullText entity)
		{
			return base.AttachEntity(entity) as DocumentVersionFullText;
		}
		
		public virtual void Combine(DocumentVersionFullTextCollection collection)
		{
			base.Combine(collection);
		}
		
		#endregion  
		
		#region Indexers
		
		/// <summary>
		/// The as cast yields null for an element that is not a DocumentVersionFullText.
		/// </summary>
		public DocumentVersionFullText this[int index]
		{
			get { return base[index] as DocumentVersionFullText; }
		}
		
		#endregion

        /// <summary>
        /// Tells the base collection which concrete entity type it holds.
        /// </summary>
        public override Type GetEntityType()
        {
            return typeof(DocumentVersionFullText);
        }
	}
}
