/*
 * Base collection of DocumentApprovalProcess entities. HookupQuery passes a query to InitQuery,
 * which points the query's load callback at OnQueryLoaded and gives it this collection's
 * connection, and the typed members cast base results to DocumentApprovalProcess.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocumentApprovalProcessCollection : esEntityCollection
	{
		public esDocumentApprovalProcessCollection()
		{
		}		

		protected override string GetCollectionName()
		{
			return "DocumentApprovalProcessCollection";
		}

		protected void InitQuery(esDocumentApprovalProcessQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when at least one row came back; an empty load returns false.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query that is not an esDocumentApprovalProcessQuery becomes null here and makes
			// InitQuery throw.
			this.InitQuery(query as esDocumentApprovalProcessQuery);
		}

		#region IEnumerable<DocumentApprovalProcess> Members

		public virtual DocumentApprovalProcess DetachEntity(DocumentApprovalProcess entity)
		{
			return base.DetachEntity(entity) as DocumentApprovalProcess;
		}
		
		public virtual DocumentApprovalProcess AttachEntity(DocumentApprovalProcess entity)
		{
			return base.AttachEntity(entity) as DocumentApprovalProcess;
		}
		
		public virtual void Combine(DocumentApprovalProcessCollection collection)
		{
			base.Combine(collection);
		}

        new public DocumentApprovalProcess this[int index]
		{
			get
			{
				// Yields null instead of throwing when the stored item is not a
				// DocumentApprovalProcess.
				return base[index] as DocumentApprovalProcess;
			}
		}

        public override Type GetEntityType()
		{
			return typeof(DocumentApprovalProcess);
		}

		#endregion
	}
}
