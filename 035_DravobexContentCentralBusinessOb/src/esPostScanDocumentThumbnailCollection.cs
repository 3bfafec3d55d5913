/*
 * Base collection of PostScanDocumentThumbnail entities. Queries run against it are hooked up so
 * that their result table fills the collection, and its indexer and attach, detach and combine
 * helpers cast to the concrete entity type.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentThumbnailCollection : esEntityCollection
	{
		public esPostScanDocumentThumbnailCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "PostScanDocumentThumbnailCollection";
		}
	
		#region Query Logic		
		
		/// <summary>
		/// Sends loaded tables to OnQueryLoaded and gives the query this collection's connection.
		/// </summary>
		protected void InitQuery(esPostScanDocumentThumbnailQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			base.PopulateCollection(table);
			// Reports success only when at least one row was loaded.
			return (this.RowCount > 0);
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of another type becomes null through the as cast and reaches InitQuery as
			// null.
			this.InitQuery(query as esPostScanDocumentThumbnailQuery);
		}
		
		#endregion
			
		#region DetachEntity/AttachEntity/Combine Methods

		public virtual PostScanDocumentThumbnail DetachEntity(PostScanDocumentThumbnail entity)
		{
			return base.DetachEntity(entity) as PostScanDocumentThumbnail;
		}
		
		public virtual PostScanDocumentThumbnail AttachEntity(PostScanDocumentThumbnail entity)
		{
			return base.AttachEntity(entity) as PostScanDocumentThumbnail;
		}
		
		public virtual void Combine(PostScanDocumentThumbnailCollection collection)
		{
			base.Combine(collection);
		}
		
		new public PostScanDocumentThumbnail this[int index]
		{
			get
			{
				// The as cast yields null if the stored item is not a PostScanDocumentThumbnail.
				return base[index] as PostScanDocumentThumbnail;
			}
		}

		#endregion

		#region IEnumerable<PostScanDocumentThumbnail> Members

		public override Type GetEntityType()
		{
			return typeof(PostScanDocumentThumbnail);
		}

		#endregion

	}
}
