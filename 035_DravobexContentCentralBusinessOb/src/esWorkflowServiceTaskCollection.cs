/*
 * A typed collection of WorkflowServiceTask entities. The base class calls HookupQuery, which
 * wires the query's load callback and shares the connection; the loaded table then fills the
 * collection, and the load reports true only if at least one row arrived. The indexer,
 * AttachEntity and DetachEntity cast base results with as, which yields null for any other type.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowServiceTaskCollection : esEntityCollection
	{
		public esWorkflowServiceTaskCollection()
		{
  		}

		protected override string GetCollectionName()
		{
			return "WorkflowServiceTaskCollection";
		}

        #region Dynamic Query Engine

		protected void InitQuery(esWorkflowServiceTaskQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
	
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result returns false even though the load itself succeeded.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query) 
		{
			this.InitQuery(query as esWorkflowServiceTaskQuery);
		}

		#endregion
		
		virtual public WorkflowServiceTask DetachEntity(WorkflowServiceTask entity)
		{
			return base.DetachEntity(entity) as WorkflowServiceTask;
		}
		
		virtual public WorkflowServiceTask AttachEntity(WorkflowServiceTask entity)
		{
			return base.AttachEntity(entity) as WorkflowServiceTask;
		}
		
		virtual public void Combine(WorkflowServiceTaskCollection collection)
		{
			base.Combine(collection);
		}
		
		new public WorkflowServiceTask this[int index]
		{
			get
			{
				return base[index] as WorkflowServiceTask;
			}
		}
		
		public override Type GetEntityType()
		{
		    return typeof(WorkflowServiceTask);
		}
	}
}
