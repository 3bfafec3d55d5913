/*
 * Provides a typed collection base for DocumentVersion entities on top of esEntityCollection.
 * InitQuery points a query's load callback at OnQueryLoaded and shares the collection's
 * connection, so loading fills this collection and returns true only when rows arrived. The
 * indexer, attach and detach helpers cast results to DocumentVersion and yield null for other
 * types.
 */
using System;
using System.Data;
using System.Security.Principal;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;


////// Encapsulates the 'DocumentVersion' table

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionCollection : esEntityCollection
	{
		public esDocumentVersionCollection()
		{
		}

        protected override string GetCollectionName()
        {
            return "DocumentVersionCollection";
        }

		#region Query Logic
		protected void InitQuery(esDocumentVersionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}	

		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of another type becomes null through the as cast, and InitQuery then throws
			// NullReferenceException.
			InitQuery(query as esDocumentVersionQuery);
		}
		
		#endregion

		virtual public DocumentVersion DetachEntity(DocumentVersion entity)
		{
			return base.DetachEntity(entity) as DocumentVersion;
		}
		
		virtual public DocumentVersion AttachEntity(DocumentVersion entity)
		{
			return base.AttachEntity(entity) as DocumentVersion;
		}
		
		virtual public void Combine(DocumentVersionCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocumentVersion this[int index]
		{
			get
			{
				return base[index] as DocumentVersion;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocumentVersion);
		}
	}
}
