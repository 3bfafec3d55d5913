/*
 * Extends the WorkflowActionUser entity with two many-to-one links, one to a WorkflowAction and
 * one to a User, each cached as an object beside its foreign-key column. Reading a link loads the
 * parent on demand on this entity's connection, and setting a link writes the parent's Id into the
 * key. Cached parents are registered with SetPreSave, and ApplyPreSaveKeys copies their Ids back
 * into the keys unless the entity is deleted. Query, GetDynamicQuery and Load share one lazily
 * built query field that InitQuery wires to this entity.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowActionUser' table
	/// </summary>
	[Serializable]
	public partial class WorkflowActionUser : esWorkflowActionUser
	{
		#region UpToWorkflowActionByWorkflowActionId - Many To One

		[System.Xml.Serialization.XmlIgnore]
		public WorkflowAction UpToWorkflowActionByWorkflowActionId
		{
			get
			{
				// Loads only when nothing is cached and the key is set, so a null WorkflowActionId
				// makes the getter return null. The Load result is not checked, so the returned
				// parent can be empty when no row matches.
				if(this._UpToWorkflowActionByWorkflowActionId == null
					&& WorkflowActionId != null)
				{
					this._UpToWorkflowActionByWorkflowActionId = new WorkflowAction();
					// Copying the connection name makes the parent load from the same database as
					// this entity.
					this._UpToWorkflowActionByWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowActionByWorkflowActionId", this._UpToWorkflowActionByWorkflowActionId);
					this._UpToWorkflowActionByWorkflowActionId.Query.Where(this._UpToWorkflowActionByWorkflowActionId.Query.Id == this.WorkflowActionId);
					this._UpToWorkflowActionByWorkflowActionId.Query.Load();
				}

				return this._UpToWorkflowActionByWorkflowActionId;
			}
			
			set
			{
				// Dropping the earlier registration first keeps a replaced parent from still being
				// tracked under this name.
				this.RemovePreSave("UpToWorkflowActionByWorkflowActionId");

				if(value == null)
				{
					this.WorkflowActionId = null;
					this._UpToWorkflowActionByWorkflowActionId = null;
				}
				else
				{
					// Example: assigning an action whose Id is G sets WorkflowActionId to G and
					// caches that same action object.
					this.WorkflowActionId = value.Id;
					this._UpToWorkflowActionByWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByWorkflowActionId", this._UpToWorkflowActionByWorkflowActionId);
				}
			}
		}

		#endregion

		#region UpToUserByUserId - Many To One

		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy pattern as the action link, keyed on UserId and querying User.Id.
				if(this._UpToUserByUserId == null
					&& UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
			}
		}

		#endregion

		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// A cached parent's Id may change after it was assigned, so its current Id is copied
			// into the key again here; deleted rows keep their keys.
			if(!this.es.IsDeleted && this._UpToWorkflowActionByWorkflowActionId != null)
			{
				this.WorkflowActionId = this._UpToWorkflowActionByWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public WorkflowActionUser()
		{
		}

		public WorkflowActionUser(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get
			{
				return WorkflowActionUserMetadata.Meta();
			}
		}

		protected override esWorkflowActionUserQuery GetDynamicQuery()
		{
			// GetDynamicQuery and Query create the same field on first use, so both return one
			// shared query until QueryReset clears it.
			if(this.query == null)
			{
				this.query = new WorkflowActionUserQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public WorkflowActionUserQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new WorkflowActionUserQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(WorkflowActionUserQuery query)
		{
			// The passed query replaces the stored one and is wired by InitQuery before loading,
			// so its rows populate this entity.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		private WorkflowActionUserQuery query;
	}
}
