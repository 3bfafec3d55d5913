/*
 * Provides the abstract collection base for PostScanDocumentField entities, with typed access,
 * attach and detach, and query wiring. When the base collection hands over a query, HookupQuery
 * casts it to esPostScanDocumentFieldQuery. InitQuery then shares the collection's connection with
 * the query and routes loaded tables to OnQueryLoaded, which fills the collection.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentFieldCollection : esEntityCollection
	{
		public esPostScanDocumentFieldCollection()
		{}
	
		protected override string GetCollectionName()
		{
			return "PostScanDocumentFieldCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esPostScanDocumentFieldQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only if at least one row was loaded.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// Any query that is not an esPostScanDocumentFieldQuery becomes null here, and
			// InitQuery then throws a NullReferenceException.
			this.InitQuery(query as esPostScanDocumentFieldQuery);
		}
		#endregion
		
	
		public virtual PostScanDocumentField DetachEntity(PostScanDocumentField entity)
		{
			return base.DetachEntity(entity) as PostScanDocumentField;
		}

		public virtual PostScanDocumentField AttachEntity(PostScanDocumentField entity)
		{
			return base.AttachEntity(entity) as PostScanDocumentField;
		}

		public virtual void Combine(PostScanDocumentFieldCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer and returns null for an element that is not a
		/// PostScanDocumentField.
		/// </summary>
		new public PostScanDocumentField this[int index]
		{
			get
			{
				return base[index] as PostScanDocumentField;
			}
		}
		

		public override Type GetEntityType()
		{
			return typeof(PostScanDocumentField);
		}
	}
}
