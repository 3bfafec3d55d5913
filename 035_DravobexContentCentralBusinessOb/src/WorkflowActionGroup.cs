/*
 * Represents one row linking a workflow action to a group through the WorkflowActionId and GroupId
 * keys, with each parent available as a lazily loaded object. Each parent property loads its
 * record on first read when the key is set, using this entity's connection name, and registers the
 * parent for pre-save; assigning a parent sets the key and replaces that registration. Before
 * saving, ApplyPreSaveKeys copies the Id of each held parent back into its key, so the keys follow
 * the parent objects. The entity keeps its own lazily created query object in the same way as the
 * collections.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowActionGroup' table
	/// </summary>
	[Serializable]
	public partial class WorkflowActionGroup : esWorkflowActionGroup
	{
		#region UpToWorkflowActionByWorkflowActionId - Many To One

		[System.Xml.Serialization.XmlIgnore]
		public WorkflowAction UpToWorkflowActionByWorkflowActionId
		{
			get
			{
				// Loads only when nothing is cached and the key is set; a null key returns null,
				// and once cached the same object is returned even if the key changes later.
				if(this._UpToWorkflowActionByWorkflowActionId == null
					&& WorkflowActionId != null)
				{
					this._UpToWorkflowActionByWorkflowActionId = new WorkflowAction();
					// The parent uses the same named connection so it is read from the same
					// database as this row.
					this._UpToWorkflowActionByWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					// Registered for pre-save before the load, so the parent takes part in this
					// row's hierarchical save.
					this.SetPreSave("UpToWorkflowActionByWorkflowActionId", this._UpToWorkflowActionByWorkflowActionId);
					this._UpToWorkflowActionByWorkflowActionId.Query.Where(this._UpToWorkflowActionByWorkflowActionId.Query.Id == this.WorkflowActionId);
					this._UpToWorkflowActionByWorkflowActionId.Query.Load();
				}

				return this._UpToWorkflowActionByWorkflowActionId;
			}
			
			set
			{
				// The old registration is removed first so a replaced parent is not saved along
				// with this row.
				this.RemovePreSave("UpToWorkflowActionByWorkflowActionId");

				// Assigning null clears both the key and the cached parent, leaving no pre-save
				// registration.
				if(value == null)
				{
					this.WorkflowActionId = null;
					this._UpToWorkflowActionByWorkflowActionId = null;
				}
				else
				{
					this.WorkflowActionId = value.Id;
					this._UpToWorkflowActionByWorkflowActionId = value;
					// WorkflowActionId takes value.Id now and is refreshed from the parent again
					// in ApplyPreSaveKeys.
					this.SetPreSave("UpToWorkflowActionByWorkflowActionId", this._UpToWorkflowActionByWorkflowActionId);
				}
			}
		}

		#endregion

		#region UpToGroupByGroupId - Many To One

		[System.Xml.Serialization.XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				// Same lazy load as the action parent, keyed on GroupId.
				if(this._UpToGroupByGroupId == null
					&& GroupId != null)
				{
					this._UpToGroupByGroupId = new Group();
					this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
					this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
					this._UpToGroupByGroupId.Query.Load();
				}

				return this._UpToGroupByGroupId;
			}
			
			set
			{
				// Same steps as the action setter: drop the registration, then set or clear
				// GroupId and the cached group.
				this.RemovePreSave("UpToGroupByGroupId");

				if(value == null)
				{
					this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
					this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
				}
			}
		}

		#endregion

		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Returned empty: this entity exposes no child collections.
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted rows; otherwise the Id of each held parent is copied into the
			// key, so a parent saved first passes its current key down.
			if(!this.es.IsDeleted && this._UpToWorkflowActionByWorkflowActionId != null)
			{
				this.WorkflowActionId = this._UpToWorkflowActionByWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				this.GroupId = this._UpToGroupByGroupId.Id;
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

		public WorkflowActionGroup()
		{
		}

		/// <summary>
		/// Used by the collection to wrap each loaded row.
		/// </summary>
		public WorkflowActionGroup(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get
			{
				return WorkflowActionGroupMetadata.Meta();
			}
		}

		protected override esWorkflowActionGroupQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new WorkflowActionGroupQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Created on first access and kept until QueryReset.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public WorkflowActionGroupQuery Query
		{
			get
			{
				if(this.query == null)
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
		/// Stores and binds the caller's query, then loads through it.
		/// </summary>
		public bool Load(WorkflowActionGroupQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		private WorkflowActionGroupQuery query;
	}
}
