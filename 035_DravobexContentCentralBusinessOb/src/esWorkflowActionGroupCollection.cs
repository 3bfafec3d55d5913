/*
 * Typed base for a collection of WorkflowActionGroup entities. It wires each
 * esWorkflowActionGroupQuery to load its result table into this collection, using the collection's
 * own connection. It also wraps the base attach, detach, combine and index members so they return
 * WorkflowActionGroup.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.SqlTypes;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowActionGroupCollection : esEntityCollection
	{
		public esWorkflowActionGroupCollection()
		{
	
		}
	
		protected override string GetCollectionName()
		{
			return "WorkflowActionGroupCollection";
		}
	
		#region Query Logic
		/// <summary>
		/// HookupQuery casts with as, so a query of another type arrives here as null and the first
		/// assignment throws NullReferenceException.
		/// </summary>
		protected void InitQuery(esWorkflowActionGroupQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
	
		/// <summary>
		/// Returns true only when the populated collection holds at least one row.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esWorkflowActionGroupQuery);
		}
		#endregion
			
		public virtual WorkflowActionGroup DetachEntity(WorkflowActionGroup entity)
		{
			return base.DetachEntity(entity) as WorkflowActionGroup;
		}
		
		public virtual WorkflowActionGroup AttachEntity(WorkflowActionGroup entity)
		{
			return base.AttachEntity(entity) as WorkflowActionGroup;
		}
		
		public virtual void Combine(WorkflowActionGroupCollection collection)
		{
			base.Combine(collection);
		}
		
		new public WorkflowActionGroup this[int index]
		{
			get
			{
				return base[index] as WorkflowActionGroup;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowActionGroup);
		}
	}
}
