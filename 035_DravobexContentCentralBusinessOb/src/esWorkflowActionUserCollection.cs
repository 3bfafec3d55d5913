/*
 * Typed collection of WorkflowActionUser rows. HookupQuery wires dynamic queries so their result
 * table fills the collection through OnQueryLoaded, and the typed members cast the base
 * collection's entities to WorkflowActionUser.
 */
using System;
using System.Data;
using System.Collections;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowActionUserCollection : esEntityCollection
	{
		public esWorkflowActionUserCollection() {  }
	
		protected override string GetCollectionName()
		{
			return "WorkflowActionUserCollection";
		}
		
		#region Query Logic
		
		protected void InitQuery(esWorkflowActionUserQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			// Gives the query the collection's connection, so the load runs against the same
			// database.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result returns false even though the collection was populated.
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query that is not an esWorkflowActionUserQuery.
			this.InitQuery(query as esWorkflowActionUserQuery);
		}
		
		#endregion
		
		#region Fill Collection
		
		
		#endregion
		
		#region Collection Properties
		#endregion
		
		#region Collection Methods
	
		public virtual WorkflowActionUser DetachEntity(WorkflowActionUser entity)
		{
			return base.DetachEntity(entity) as WorkflowActionUser;
		}
		
		public virtual WorkflowActionUser AttachEntity(WorkflowActionUser entity)
		{
			return base.AttachEntity(entity) as WorkflowActionUser;
		}
		
		
		public virtual void Combine(WorkflowActionUserCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		#region IEnumerable Members
		
		public WorkflowActionUser this[int index]
		{
			get
			{
				// The as cast returns null instead of throwing if the stored entity is not a
				// WorkflowActionUser.
				return base[index] as WorkflowActionUser;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(WorkflowActionUser);
		}
		#endregion
	}
}
