/*
 * Base collection for DocumentVersionForm entities. Dynamic queries are hooked up so their results
 * populate this collection over the collection's own connection. Typed wrappers cast the base
 * members to DocumentVersionForm.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentVersionFormCollection : esEntityCollection
	{
		public esDocumentVersionFormCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocumentVersionFormCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esDocumentVersionFormQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded; an empty result returns false.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query) 
		{
			// The as cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException when it sets OnLoadDelegate.
			this.InitQuery(query as esDocumentVersionFormQuery);
		}

		#endregion
			
		#region DocumentVersionForm Members

		virtual public DocumentVersionForm DetachEntity(DocumentVersionForm entity)
		{
			return base.DetachEntity(entity) as DocumentVersionForm;
		}
		
		virtual public DocumentVersionForm AttachEntity(DocumentVersionForm entity)
		{
			return base.AttachEntity(entity) as DocumentVersionForm;
		}
		
		virtual public void Combine(DocumentVersionFormCollection collection)
		{
			base.Combine(collection);
		}
		
		public new DocumentVersionForm this[int index]
		{
			get
			{
				// Returns null when the element at index is not a DocumentVersionForm.
				return base[index] as DocumentVersionForm;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocumentVersionForm);
		}
		
		#endregion
	}
}
