#region Using directives

using System; 
using System.Data;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection base for DocumentVersionFileCB entities, with indexer and attach/detach
	/// casts to that type.
	/// </summary>
	[Serializable]
	public abstract class esDocumentVersionFileCBCollection : esEntityCollection
	{
		public esDocumentVersionFileCBCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocumentVersionFileCBCollection";
		}
		
		#region Query Logic		
		protected void InitQuery(esDocumentVersionFileCBQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
		    this.PopulateCollection(table);
		    // An empty result returns false without throwing. Any number of rows is accepted,
		    // unlike the single entity.
		    return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query) 
		{
			// Only an esDocumentVersionFileCBQuery works here. Any other query type becomes null
			// through the cast, and InitQuery then dereferences it.
			this.InitQuery(query as esDocumentVersionFileCBQuery);
		}
		#endregion
				
		#region Casting Methods
		
		public virtual DocumentVersionFileCB DetachEntity(DocumentVersionFileCB entity)
		{
			return base.DetachEntity(entity) as DocumentVersionFileCB;
		}

		public virtual DocumentVersionFileCB AttachEntity(DocumentVersionFileCB entity)
		{
			return base.AttachEntity(entity) as DocumentVersionFileCB;
		}

		/// <summary>
		/// Combines data from the provided collection to this collection. It adds
		/// rows from the provided collection to this collection and copies the data
		/// from the provided collection to existing rows in the attached collection.
		/// </summary>
		/// <remarks> 
		/// You should be attached to a database before calling this method.
		/// This method is useful for paging.  You can get a page at a time
		/// and append each page to the same collection.
		/// </remarks>
		/// <param name="collection">Collection to combine with.</param>
		public virtual void Combine(DocumentVersionFileCBCollection collection)
		{
			base.Combine(collection);
		}
		
		public new DocumentVersionFileCB this[int index]
		{
			// The cast yields null if the stored entity is not a DocumentVersionFileCB.
			get { return base[index] as DocumentVersionFileCB; }
		}
		
		public override System.Type GetEntityType()
		{
			return typeof(DocumentVersionFileCB);
		}
		#endregion
	}
}
