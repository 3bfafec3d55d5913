/*
 * Abstract collection of DocumentS entities. HookupQuery passes each query to InitQuery, which
 * points its load callback at OnQueryLoaded and shares the collection's connection. OnQueryLoaded
 * fills the collection from the returned table. The typed members cast base results to DocumentS
 * so callers get the entity type directly.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentSCollection : esEntityCollection
	{
		public esDocumentSCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocumentSCollection";
		}

		#region Protected Query Methods
		
		protected void InitQuery(esDocumentSQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result table gives false; one or more rows give true.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentSQuery);
		}
		#endregion
				
		virtual public DocumentS DetachEntity(DocumentS entity)
		{
			// The as cast yields null if the base call returns something other than a DocumentS.
			return base.DetachEntity(entity) as DocumentS;
		}
		
		virtual public DocumentS AttachEntity(DocumentS entity)
		{
			return base.AttachEntity(entity) as DocumentS;
		}
		
		virtual public void Combine(DocumentSCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// The indexer is read-only here and hides the base indexer, casting its element to
		/// DocumentS.
		/// </summary>
		new public DocumentS this[int index]
		{
			get
			{
				return base[index] as DocumentS;
			}
		}

        public override Type GetEntityType()
        {
            return typeof(DocumentS);
        }
	}
}
