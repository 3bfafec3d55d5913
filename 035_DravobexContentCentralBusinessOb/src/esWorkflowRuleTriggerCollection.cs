/*
 * Typed collection base for WorkflowRuleTrigger entities. HookupQuery passes a query to InitQuery,
 * which wires the query's load callback and connection to this collection, and OnQueryLoaded fills
 * the collection from the result table. The other members cast esEntityCollection results to
 * WorkflowRuleTrigger.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleTriggerCollection : esEntityCollection
	{
		public esWorkflowRuleTriggerCollection()
		{
		}
	
        #region IEventProviderClient Implementation
        override protected string GetCollectionName()
        {
            return "WorkflowRuleTriggerCollection";
        }
        #endregion
		
		#region query hookup

        protected void InitQuery(esWorkflowRuleTriggerQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }
		
		/// <summary>
		/// Returns true only when RowCount is above zero after population.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast turns a query of any other type into null.
			this.InitQuery(query as esWorkflowRuleTriggerQuery);
		}

		#endregion
		
		public virtual WorkflowRuleTrigger DetachEntity(WorkflowRuleTrigger entity)
		{
			return base.DetachEntity(entity) as WorkflowRuleTrigger;
		}
		
		public virtual WorkflowRuleTrigger AttachEntity(WorkflowRuleTrigger entity)
		{
			return base.AttachEntity(entity) as WorkflowRuleTrigger;
		}
		
		public virtual void Combine(WorkflowRuleTriggerCollection collection)
		{
			base.Combine(collection);
		}

        new public WorkflowRuleTrigger this[int index]
        {
            // Returns null for an element that is not a WorkflowRuleTrigger.
            get { return base[index] as WorkflowRuleTrigger; }
        }

        public override Type GetEntityType()
        {
            return typeof(WorkflowRuleTrigger);
        }
    }
}
