/*
 * Base for a typed collection of WorkflowRuleCompletion entities. HookupQuery passes a dynamic
 * query to InitQuery, which sends loaded tables to OnQueryLoaded and uses this collection's
 * connection. The typed members wrap the base calls and cast their results to
 * WorkflowRuleCompletion.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleCompletionCollection : esEntityCollection
	{
		public esWorkflowRuleCompletionCollection()
		{

		}
	
		protected override string GetCollectionName()
		{
            return "WorkflowRuleCompletionCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esWorkflowRuleCompletionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
				
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when the load produced at least one row; an empty result returns false
			// without error.
			return (this.RowCount > 0);
		}		
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException on it.
			this.InitQuery(query as esWorkflowRuleCompletionQuery);
		}
		#endregion

		
		public virtual WorkflowRuleCompletion DetachEntity(WorkflowRuleCompletion entity)
		{
			return base.DetachEntity(entity) as WorkflowRuleCompletion;
		}

		public virtual WorkflowRuleCompletion AttachEntity(WorkflowRuleCompletion entity)
		{
			return base.AttachEntity(entity) as WorkflowRuleCompletion;
		}

		public virtual void Combine(WorkflowRuleCompletionCollection collection)
		{
			base.Combine(collection);
		}
		
		new public WorkflowRuleCompletion this[int index]
		{
			// The as cast returns null instead of throwing if an element at the index is not a
			// WorkflowRuleCompletion.
			get { return base[index] as WorkflowRuleCompletion; }
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowRuleCompletion);
		}
	}
}
