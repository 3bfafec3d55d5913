/*
 * Base collection of DocumentPacketCompletion entities. It hooks dynamic queries to this
 * collection, fills the collection from loaded tables, and wraps the base methods with typed ones.
 * When a query is handed to HookupQuery, InitQuery points its load callback at OnQueryLoaded and
 * gives it the collection's connection.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentPacketCompletionCollection : esEntityCollection
	{
		public esDocumentPacketCompletionCollection() 
		{  
		}	
		
		/// <summary>
		/// Name reported for this collection type.
		/// </summary>
		protected override string GetCollectionName()
		{
			return "DocumentPacketCompletionCollection";
		}	
		
		#region Query Logic
		protected void InitQuery(esDocumentPacketCompletionQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}			
		
		/// <summary>
		/// Returns true only when at least one row was loaded, so an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// Expects an esDocumentPacketCompletionQuery, because the as cast yields null for any
		/// other query type.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentPacketCompletionQuery);
		}
		#endregion
				
		/// <summary>
		/// Typed wrappers over the base methods. The as cast gives null when the base returns
		/// something other than a DocumentPacketCompletion.
		/// </summary>
		public virtual DocumentPacketCompletion DetachEntity(DocumentPacketCompletion entity)
		{
			return base.DetachEntity(entity) as DocumentPacketCompletion;
		}
		
		public virtual DocumentPacketCompletion AttachEntity(DocumentPacketCompletion entity)
		{
			return base.AttachEntity(entity) as DocumentPacketCompletion;
		}
		
		public virtual void Combine(DocumentPacketCompletionCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer to return the typed entity. Element types other than
		/// DocumentPacketCompletion read as null.
		/// </summary>
		new public DocumentPacketCompletion this[int index]
		{
			get
			{
				return base[index] as DocumentPacketCompletion;
			}
		}
		
		/// <summary>
		/// Tells the base collection which entity type to create for each loaded row.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(DocumentPacketCompletion);
		}
	}
}
