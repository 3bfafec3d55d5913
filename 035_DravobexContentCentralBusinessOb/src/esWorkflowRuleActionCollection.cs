/*
 * Typed base for a collection of WorkflowRuleAction entities. HookupQuery casts a generic query to
 * esWorkflowRuleActionQuery and connects its load callback and connection to this collection.
 * OnQueryLoaded then fills the collection from the returned table. The casting members wrap base
 * methods so that callers get WorkflowRuleAction in place of base types.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
	
	
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleActionCollection : esEntityCollection
	{
		public esWorkflowRuleActionCollection()
		{
		}

		#region Query Logic
		protected override string GetCollectionName()
		{
			return "WorkflowRuleActionCollection";
		}

		
		protected void InitQuery(esWorkflowRuleActionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when the load produced at least one row, and false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esWorkflowRuleActionQuery);
		}
		#endregion
		
		#region Casting
		public virtual WorkflowRuleAction DetachEntity(WorkflowRuleAction entity)
		{
			return base.DetachEntity(entity) as WorkflowRuleAction;
		}

		public virtual WorkflowRuleAction AttachEntity(WorkflowRuleAction entity)
		{
			return base.AttachEntity(entity) as WorkflowRuleAction;
		}

		public virtual void Combine(WorkflowRuleActionCollection collection)
		{
			base.Combine(collection);
		}
		
		new public WorkflowRuleAction this[int index]
		{
			get
			{
				// The as-cast yields null, rather than throwing, when the stored entity is not a
				// WorkflowRuleAction.
				return base[index] as WorkflowRuleAction;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowRuleAction);
		}
		#endregion
	}
}
