/*
 * Collection of WorkflowAction entities. HookupQuery binds a dynamic query's load callback and
 * connection to this collection, so loading the query fills the collection. The typed wrappers
 * cast base results to WorkflowAction.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowActionCollection : esEntityCollection
	{
		public esWorkflowActionCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "WorkflowActionCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esWorkflowActionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}

		/// <summary>
		/// Reports success only if the table added at least one row; zero rows returns false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}

		/// <summary>
		/// A query of any type other than esWorkflowActionQuery becomes null through 'as', and
		/// InitQuery then throws NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esWorkflowActionQuery);
		}		
		#endregion
		
		virtual public WorkflowAction DetachEntity(WorkflowAction entity)
		{
			return base.DetachEntity(entity) as WorkflowAction;
		}
		
		virtual public WorkflowAction AttachEntity(WorkflowAction entity)
		{
			return base.AttachEntity(entity) as WorkflowAction;
		}
		
		virtual public void Combine(WorkflowActionCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// An element that isn't a WorkflowAction comes back as null because of the 'as' cast.
		/// </summary>
		new public WorkflowAction this[int index]
		{
			get
			{
				return base[index] as WorkflowAction;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowAction);
		}
	}
}
