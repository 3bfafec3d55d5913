/*
 * Holds a set of WorkflowActionGroup rows and loads them through a lazily created typed query. The
 * query object is shared by Query, Load and GetDynamicQuery until QueryReset clears it, and each
 * loaded row is wrapped as a WorkflowActionGroup entity. The typed enumerator and list conversion
 * walk the base non-generic enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowActionGroup' table
	/// </summary>
	[Serializable]
	[XmlType("WorkflowActionGroupCollection")]
	public partial class WorkflowActionGroupCollection : esWorkflowActionGroupCollection, IEnumerable<WorkflowActionGroup>
	{
		public WorkflowActionGroupCollection()
		{
		}

		#region IEnumerable<WorkflowActionGroup> Members

		/// <summary>
		/// Each item is cast with as, so one that is not a WorkflowActionGroup yields null instead
		/// of throwing.
		/// </summary>
		IEnumerator<WorkflowActionGroup> IEnumerable<WorkflowActionGroup>.GetEnumerator()
		{
			IEnumerable entities = this;
			foreach (object entity in entities)
				yield return entity as WorkflowActionGroup;
		}

		#endregion

		/// <summary>
		/// Copies the current entity objects into a new list that is independent of the
		/// collection's membership.
		/// </summary>
		public static implicit operator List<WorkflowActionGroup>(WorkflowActionGroupCollection coll)
		{
			List<WorkflowActionGroup> list = new List<WorkflowActionGroup>();
			
			foreach (WorkflowActionGroup emp in (IEnumerable<WorkflowActionGroup>)coll)
				list.Add(emp);
				
			return list;
		}

		public WorkflowActionGroup AddNew()
		{
			// Casts with as, so the result is null if the base creates another entity type.
			WorkflowActionGroup entity = base.AddNewEntity() as WorkflowActionGroup;

			return entity;
		}

		public WorkflowActionGroup FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkflowActionGroup;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return WorkflowActionGroupMetadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public WorkflowActionGroupQuery Query
		{
			get
			{
				// Created and bound on first access, then reused until QueryReset.
				if (this.query == null)
				{
					this.query = new WorkflowActionGroupQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the stored query with the caller's, binds it, and loads through it.
		/// </summary>
		public bool Load(WorkflowActionGroupQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkflowActionGroupQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		/// <summary>
		/// Called for each loaded row so that the collection holds WorkflowActionGroup entities.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkflowActionGroup(row);
		}

		protected override esEntity CreateEntity()
		{
			return new WorkflowActionGroup();
		}
		#endregion

		private WorkflowActionGroupQuery query;
	}
}
