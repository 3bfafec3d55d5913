/*
 * Abstract EntitySpaces collection of DocumentVersionFile entities. HookupQuery passes a dynamic
 * query to InitQuery, which sets the query's load callback to OnQueryLoaded and gives it the
 * collection's connection. OnQueryLoaded fills the collection and returns true only when at least
 * one row arrived. The typed members cast base results to DocumentVersionFile.
 */
using System;
using System.Data;
using System.Xml.Schema;
using System.Security.Permissions;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionFileCollection : esEntityCollection
	{
		public esDocumentVersionFileCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "DocumentVersionFileCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esDocumentVersionFileQuery query)
		{
            query.OnLoadDelegate = OnQueryLoaded;		
            query.es.Connection = ((EntitySpaces.Core.IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table) 
		{
	        this.PopulateCollection(table);
	        return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query) 
		{
			// The "as" cast yields null for any query that is not an esDocumentVersionFileQuery.
			this.InitQuery(query as esDocumentVersionFileQuery);
		}
		#endregion		
		
		virtual public DocumentVersionFile DetachEntity(DocumentVersionFile entity)
		{
			return base.DetachEntity(entity) as DocumentVersionFile;
		}
		
		virtual public DocumentVersionFile AttachEntity(DocumentVersionFile entity)
		{
			return base.AttachEntity(entity) as DocumentVersionFile;
		}
		
		virtual public void Combine(DocumentVersionFileCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer. An element that is not a DocumentVersionFile comes back as null
		/// rather than throwing.
		/// </summary>
		public new DocumentVersionFile this[int index]
		{
			get
			{
				return base[index] as DocumentVersionFile;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentVersionFile);
		}
	}
}
