/*
 * Collection base for DocumentVersionThumbnail entities that narrows the general
 * esEntityCollection members to that type. HookupQuery hands a query to InitQuery, which routes
 * loaded tables to OnQueryLoaded and shares the collection's connection.
 */
using System;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionThumbnailCollection : esEntityCollection
	{
		public esDocumentVersionThumbnailCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocumentVersionThumbnailCollection";
		}

		#region Query Logic
		protected void InitQuery(esDocumentVersionThumbnailQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
        protected bool OnQueryLoaded(DataTable table)
        {
			this.PopulateCollection(table);
			// An empty result populates nothing and returns false; one or more rows returns true.
			return (this.RowCount > 0) ? true : false;
        }
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery would then throw
			// NullReferenceException on its first line.
			this.InitQuery(query as esDocumentVersionThumbnailQuery);
		}		
		#endregion

		public virtual DocumentVersionThumbnail DetachEntity(DocumentVersionThumbnail entity)
		{
			return base.DetachEntity(entity) as DocumentVersionThumbnail;
		}
		
		public virtual DocumentVersionThumbnail AttachEntity(DocumentVersionThumbnail entity)
		{
			return base.AttachEntity(entity) as DocumentVersionThumbnail;
		}
		
		public virtual void Combine(DocumentVersionThumbnailCollection collection)
		{
			base.Combine(collection);
		}

		new public DocumentVersionThumbnail this[int index]
		{
			get
			{
				// Hides the base indexer with a typed one; an item of another type comes back as
				// null from the as cast.
				return base[index] as DocumentVersionThumbnail;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentVersionThumbnail);
		}
	}
}
