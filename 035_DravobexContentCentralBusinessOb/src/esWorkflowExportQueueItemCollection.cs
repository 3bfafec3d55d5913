/*
 * Base collection of WorkflowExportQueueItem entities. It wires an esWorkflowExportQueueItemQuery
 * so that loaded rows fill this collection, and narrows the base attach, detach, combine and
 * indexer members to WorkflowExportQueueItem types.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esWorkflowExportQueueItemCollection : esEntityCollection
	{
		public esWorkflowExportQueueItemCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "WorkflowExportQueueItemCollection";
		}

        #region Query Logic
        protected void InitQuery(esWorkflowExportQueueItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            // Returns true when at least one row was loaded and false for an empty result.
            return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException, so only esWorkflowExportQueueItemQuery instances can be
			// hooked up.
			this.InitQuery(query as esWorkflowExportQueueItemQuery);
		}
		#endregion
				
		virtual public WorkflowExportQueueItem DetachEntity(WorkflowExportQueueItem entity)
		{
			return base.DetachEntity(entity) as WorkflowExportQueueItem;
		}
		
		virtual public WorkflowExportQueueItem AttachEntity(WorkflowExportQueueItem entity)
		{
			return base.AttachEntity(entity) as WorkflowExportQueueItem;
		}
		
		virtual public void Combine(WorkflowExportQueueItemCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; the as cast returns null when the element at index is not a
		/// WorkflowExportQueueItem.
		/// </summary>
		new public WorkflowExportQueueItem this[int index]
		{
			get
			{
				return base[index] as WorkflowExportQueueItem;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowExportQueueItem);
		}
	}
}
