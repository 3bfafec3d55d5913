/*
 * Typed EntitySpaces collection of WorkflowActionUser entities. It exposes the base collection's
 * members as a generic sequence, converts to a List, and creates or finds typed members. Query,
 * GetDynamicQuery and Load share one lazily built query field that InitQuery wires to this
 * collection.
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
	/// Encapsulates the 'WorkflowActionUser' table
	/// </summary>
	[Serializable]
	[XmlType("WorkflowActionUserCollection")]
	public partial class WorkflowActionUserCollection : esWorkflowActionUserCollection, IEnumerable<WorkflowActionUser>
	{
		public WorkflowActionUserCollection()
		{
		}

		#region IEnumerable<WorkflowActionUser> Members

		IEnumerator<WorkflowActionUser> IEnumerable<WorkflowActionUser>.GetEnumerator()
		{
			// Goes through the non-generic enumerator; any member that is not a WorkflowActionUser
			// comes out as null because of the as cast.
			IEnumerable entities = this;
			foreach (object entity in entities)
				yield return entity as WorkflowActionUser;
		}

		#endregion

		public static implicit operator List<WorkflowActionUser>(WorkflowActionUserCollection coll)
		{
			// Copies the members into a new list, so adding to or removing from it leaves the
			// collection unchanged; a null collection throws when the foreach starts.
			List<WorkflowActionUser> list = new List<WorkflowActionUser>();
			
			foreach (WorkflowActionUser emp in (IEnumerable<WorkflowActionUser>)coll)
				list.Add(emp);
				
			return list;
		}

		public WorkflowActionUser AddNew()
		{
			WorkflowActionUser entity = base.AddNewEntity() as WorkflowActionUser;

			return entity;
		}

		/// <summary>
		/// Returns null when the base lookup finds nothing or finds an entity of another type.
		/// </summary>
		public WorkflowActionUser FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkflowActionUser;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return WorkflowActionUserMetadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public WorkflowActionUserQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new WorkflowActionUserQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// The next Query or GetDynamicQuery access builds and wires a new query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(WorkflowActionUserQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkflowActionUserQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		/// <summary>
		/// Builds each member for a loaded DataRow as the concrete WorkflowActionUser type.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkflowActionUser(row);
		}

		protected override esEntity CreateEntity()
		{
			return new WorkflowActionUser();
		}
		#endregion

		private WorkflowActionUserQuery query;
	}
}
