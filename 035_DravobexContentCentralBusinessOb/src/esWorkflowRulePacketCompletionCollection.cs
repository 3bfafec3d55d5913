/*
 * Typed collection base for WorkflowRulePacketCompletion entities. A query passed to HookupQuery
 * receives this collection's load callback and connection, and its result table fills the
 * collection. The indexer and the attach, detach and combine members only narrow
 * esEntityCollection's results to the concrete entity type.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRulePacketCompletionCollection : esEntityCollection
	{
		public esWorkflowRulePacketCompletionCollection()
		{
		}
	
        #region IEventProviderClient Implementation
        override protected string GetCollectionName()
        {
            return "WorkflowRulePacketCompletionCollection";
        }
        #endregion
		
		#region query hookup

        protected void InitQuery(esWorkflowRulePacketCompletionQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }
		
		/// <summary>
		/// Returns true when at least one row was loaded and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// Expects an esWorkflowRulePacketCompletionQuery; any other query type becomes null
		/// through the as cast.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esWorkflowRulePacketCompletionQuery);
		}

		#endregion
		
		public virtual WorkflowRulePacketCompletion DetachEntity(WorkflowRulePacketCompletion entity)
		{
			return base.DetachEntity(entity) as WorkflowRulePacketCompletion;
		}
		
		public virtual WorkflowRulePacketCompletion AttachEntity(WorkflowRulePacketCompletion entity)
		{
			return base.AttachEntity(entity) as WorkflowRulePacketCompletion;
		}
		
		public virtual void Combine(WorkflowRulePacketCompletionCollection collection)
		{
			base.Combine(collection);
		}

        new public WorkflowRulePacketCompletion this[int index]
        {
            // The as cast yields null, rather than throwing, for an item of another type.
            get { return base[index] as WorkflowRulePacketCompletion; }
        }

        public override Type GetEntityType()
        {
            return typeof(WorkflowRulePacketCompletion);
        }
    }
}
