/*
 * Supplies the abstract EntitySpaces collection base for DocumentVersionAnnotations entities.
 * Queries are wired to it through HookupQuery and InitQuery, and their result table fills the
 * collection in OnQueryLoaded. Typed wrappers return DocumentVersionAnnotations in place of the
 * base entity type.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	abstract public class esDocumentVersionAnnotationsCollection : esEntityCollection
	{
		public esDocumentVersionAnnotationsCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocumentVersionAnnotationsCollection";
		}

		#region Protected Properties
		
		protected void InitQuery(esDocumentVersionAnnotationsQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Reports true when the loaded table produced at least one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// Expects an esDocumentVersionAnnotationsQuery; any other query becomes null through
			// the as-cast, and InitQuery needs a non-null one.
			this.InitQuery(query as esDocumentVersionAnnotationsQuery);
		}
		#endregion
				
		#region Overrides
		
		public virtual DocumentVersionAnnotations DetachEntity(DocumentVersionAnnotations entity)
		{
			return base.DetachEntity(entity) as DocumentVersionAnnotations;
		}
		
		public virtual DocumentVersionAnnotations AttachEntity(DocumentVersionAnnotations entity)
		{
			return base.AttachEntity(entity) as DocumentVersionAnnotations;
		}
		
		public virtual void Combine(DocumentVersionAnnotationsCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocumentVersionAnnotations this[int index]
		{
			get
			{
				return base[index] as DocumentVersionAnnotations;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(DocumentVersionAnnotations);
		}
		#endregion
	}	

}
