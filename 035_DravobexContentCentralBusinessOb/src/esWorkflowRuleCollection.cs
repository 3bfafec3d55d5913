/*
 * Typed collection of WorkflowRule rows. Queries attached by HookupQuery fill it through
 * OnQueryLoaded and use the collection's connection, and the typed indexer and entity methods cast
 * the base results to WorkflowRule.
 */
using System;
using System.Data;
using System.Collections;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleCollection : esEntityCollection
	{
		public esWorkflowRuleCollection() {  }
	
		protected override string GetCollectionName()
		{
			return "WorkflowRuleCollection";
		}
		
		#region Query Logic
		
		protected void InitQuery(esWorkflowRuleQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Shares the collection's connection with the query, so the load runs against the same
			// database.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// A query with no matching rows returns false.
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast passes null for any query that is not an esWorkflowRuleQuery.
			this.InitQuery(query as esWorkflowRuleQuery);
		}
		
		#endregion
		
		#region Fill Collection
		
		
		#endregion
		
		#region Collection Properties
		#endregion
		
		#region Collection Methods
	
		public virtual WorkflowRule DetachEntity(WorkflowRule entity)
		{
			return base.DetachEntity(entity) as WorkflowRule;
		}
		
		public virtual WorkflowRule AttachEntity(WorkflowRule entity)
		{
			return base.AttachEntity(entity) as WorkflowRule;
		}
		
		
		public virtual void Combine(WorkflowRuleCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		#region IEnumerable Members
		
		public WorkflowRule this[int index]
		{
			get
			{
				// Returns null rather than throwing when the stored entity is not a WorkflowRule.
				return base[index] as WorkflowRule;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowRule);
		}
		#endregion
	}
}
