/*
 * Abstract EntitySpaces collection base for WorkflowTrigger records. HookupQuery wires a query's
 * load callback and connection to this collection, and OnQueryLoaded fills the collection from the
 * result table. The convenience members cast the base collection's objects to WorkflowTrigger.
 */
using System;

using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowTriggerCollection : esEntityCollection
	{
        public esWorkflowTriggerCollection() {}

        protected override string GetCollectionName()
        {
            return "WorkflowTriggerCollection";
        }

		#region Query Logic
		protected void InitQuery(esWorkflowTriggerQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded, so an empty result gives false
			// instead of an error.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as-cast yields null for a query of another type, and InitQuery then throws
			// NullReferenceException when it sets the delegate.
			this.InitQuery(query as esWorkflowTriggerQuery);
		}
		#endregion
		
		#region Convenience Methods
		public virtual WorkflowTrigger DetachEntity(WorkflowTrigger entity)
		{
			return base.DetachEntity(entity) as WorkflowTrigger;
		}
		
		public virtual WorkflowTrigger AttachEntity(WorkflowTrigger entity)
		{
			return base.AttachEntity(entity) as WorkflowTrigger;
		}
		
		public virtual void Combine(WorkflowTriggerCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer; the as-cast returns null instead of throwing for an item that is
		/// not a WorkflowTrigger.
		/// </summary>
		new public WorkflowTrigger this[int index]
		{
			get { return base[index] as WorkflowTrigger; }
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowTrigger);
		}
		#endregion
		
	}
}
