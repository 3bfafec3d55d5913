/*
 * Typed collection of DocumentFolder entities over esEntityCollection. HookupQuery wires an
 * esDocumentFolderQuery to this collection's connection and load callback, and the loaded table
 * then fills the collection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentFolderCollection : esEntityCollection
	{
		public esDocumentFolderCollection()
		{
  
		}

		protected override string GetCollectionName()
		{
			return "DocumentFolderCollection";
		} 
		
		protected void InitQuery(esDocumentFolderQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded, so an empty result reports
			// failure.
			return (this.RowCount > 0) ? true : false;
		}
		
		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocumentFolderQuery);
		}

		virtual public DocumentFolder DetachEntity(DocumentFolder entity)
		{
			return base.DetachEntity(entity) as DocumentFolder;
		}
		
		virtual public DocumentFolder AttachEntity(DocumentFolder entity)
		{
			return base.AttachEntity(entity) as DocumentFolder;
		}
		
		virtual public void Combine(DocumentFolderCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocumentFolder this[int index]
		{
			get
			{
				// The as cast gives null, rather than throwing, for an element that is not a
				// DocumentFolder.
				return base[index] as DocumentFolder;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentFolder);
		}
	}
}
