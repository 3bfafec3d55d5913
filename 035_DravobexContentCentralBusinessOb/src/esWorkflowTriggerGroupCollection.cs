/*
 * Abstract EntitySpaces collection of WorkflowTriggerGroup entities. HookupQuery hands a dynamic
 * query to InitQuery, which sets the query's load callback to OnQueryLoaded and gives it the
 * collection's connection, so loading the query fills this collection. The typed members cast base
 * results to WorkflowTriggerGroup.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowTriggerGroupCollection : esEntityCollection
	{
		public esWorkflowTriggerGroupCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "WorkflowTriggerGroupCollection";
		}

		#region Query Logic
		protected void InitQuery(esWorkflowTriggerGroupQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports success only when at least one row was loaded; an empty result returns
			// false.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esWorkflowTriggerGroupQuery);
		}
		#endregion
		
		virtual public WorkflowTriggerGroup DetachEntity(WorkflowTriggerGroup entity)
		{
			return base.DetachEntity(entity) as WorkflowTriggerGroup;
		}
		
		virtual public WorkflowTriggerGroup AttachEntity(WorkflowTriggerGroup entity)
		{
			return base.AttachEntity(entity) as WorkflowTriggerGroup;
		}
		
		virtual public void Combine(WorkflowTriggerGroupCollection collection)
		{
			base.Combine(collection);
		}
		
		new public WorkflowTriggerGroup this[int index]
		{
			get
			{
				// The as cast yields null instead of throwing when the stored entity is not a
				// WorkflowTriggerGroup.
				return base[index] as WorkflowTriggerGroup;
			}
		}
		
		override public Type GetEntityType()
		{
			return typeof(WorkflowTriggerGroup);
		}
	}
}
