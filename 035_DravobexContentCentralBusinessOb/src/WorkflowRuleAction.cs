/*
 * Entity for one row linking a workflow rule to a workflow action, with lazily loaded parent
 * objects and query plumbing. Each UpTo property loads its parent by the matching foreign key on
 * first read and caches it in a backing field. It also registers the parent with SetPreSave under
 * the property's name, and its setter keeps the key column and the cache in step. Before a save,
 * ApplyPreSaveKeys copies each cached parent's Id back into its key column. One query object is
 * created on demand and shared by GetDynamicQuery, Query and Load until QueryReset drops it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleAction : esWorkflowRuleAction
	{
		/// <summary>
		/// Cached query shared by GetDynamicQuery, Query and Load; null until first needed or after
		/// QueryReset.
		/// </summary>
		private WorkflowRuleActionQuery query;

		#region UpToWorkflowActionByWorkflowActionId - 1:1 FK_WorkflowRuleActions_WorkflowActions

        [XmlIgnore]
        public WorkflowAction UpToWorkflowActionByWorkflowActionId
		{
			get
			{
				// Loads only when nothing is cached and WorkflowActionId has a value. With a null
				// key the getter returns null and caches nothing, so a key assigned later is still
				// picked up on the next read.
				if(_UpToWorkflowActionByWorkflowActionId == null)
				{
                    if (this.WorkflowActionId.HasValue)
                    {
                        _UpToWorkflowActionByWorkflowActionId = new WorkflowAction();
                        // The parent takes this entity's connection name, so its load runs against
                        // the same named connection.
                        _UpToWorkflowActionByWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToWorkflowActionByWorkflowActionId", _UpToWorkflowActionByWorkflowActionId);
                        _UpToWorkflowActionByWorkflowActionId.Query.Where(
                            _UpToWorkflowActionByWorkflowActionId.Query.Id == this.WorkflowActionId);
                        // The result of Load is not checked: the new instance is cached and
                        // returned even if no row matched the key.
                        _UpToWorkflowActionByWorkflowActionId.Query.Load();
                    }
				}
				return _UpToWorkflowActionByWorkflowActionId;
			}
			set
			{
                // The old registration is dropped first, so assigning null leaves none behind.
                this.RemovePreSave("UpToWorkflowActionByWorkflowActionId");
				
				// Computed before the field changes; assigning the same instance again rewrites
				// the key but raises no PropertyChanged.
				bool changed = _UpToWorkflowActionByWorkflowActionId != value;

				if(value == null)
				{
                    // Clearing the parent also clears the foreign key column.
                    this.WorkflowActionId = null;
					this._UpToWorkflowActionByWorkflowActionId = null;
				}
				else
				{
                    this.WorkflowActionId = value.Id;
					this._UpToWorkflowActionByWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByWorkflowActionId", _UpToWorkflowActionByWorkflowActionId);
				}
				
 				if(changed)
				{
					this.OnPropertyChanged("UpToWorkflowActionByWorkflowActionId");
				}
			}
		}
		#endregion
		
		#region UpToWorkflowRuleByWorkflowRuleId - 1:1 FK_WorkflowRuleActions_WorkflowRules

        [XmlIgnore]
        public WorkflowRule UpToWorkflowRuleByWorkflowRuleId
		{
			get
			{
				// Same lazy pattern as UpToWorkflowActionByWorkflowActionId, keyed on
				// WorkflowRuleId.
				if(_UpToWorkflowRuleByWorkflowRuleId == null)
				{
                    if (this.WorkflowRuleId.HasValue)
                    {
                        _UpToWorkflowRuleByWorkflowRuleId = new WorkflowRule();
                        _UpToWorkflowRuleByWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToWorkflowRuleByWorkflowRuleId", _UpToWorkflowRuleByWorkflowRuleId);
                        _UpToWorkflowRuleByWorkflowRuleId.Query.Where(
                            _UpToWorkflowRuleByWorkflowRuleId.Query.Id == this.WorkflowRuleId);
                        _UpToWorkflowRuleByWorkflowRuleId.Query.Load();
                    }
				}
				return _UpToWorkflowRuleByWorkflowRuleId;
			}
			set
			{
                this.RemovePreSave("UpToWorkflowRuleByWorkflowRuleId");
				
				bool changed = _UpToWorkflowRuleByWorkflowRuleId != value;

				if(value == null)
				{
                    this.WorkflowRuleId = null;
					this._UpToWorkflowRuleByWorkflowRuleId = null;
				}
				else
				{
                    this.WorkflowRuleId = value.Id;
					this._UpToWorkflowRuleByWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByWorkflowRuleId", _UpToWorkflowRuleByWorkflowRuleId);
				}
				
 				if(changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
				}
			}
		}
		#endregion
		

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
	
		protected override void ApplyPreSaveKeys()
		{
            // Skipped for deleted entities. Otherwise each cached parent's Id overwrites its key
            // column, so the key matches the parent's Id as it stands at save time.
            if (!this.es.IsDeleted && this._UpToWorkflowActionByWorkflowActionId != null)
			{
				this.WorkflowActionId = this._UpToWorkflowActionByWorkflowActionId.Id;
			}
            if (!this.es.IsDeleted && this._UpToWorkflowRuleByWorkflowRuleId != null)
			{
				this.WorkflowRuleId = this._UpToWorkflowRuleByWorkflowRuleId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

        protected override void ApplyPostOneSaveKeys()
        {
        }

		#region Housekeeping

		public WorkflowRuleAction()
		{

		}

		public WorkflowRuleAction(DataRow row) : base(row)
		{
		}
		
		#endregion

		override protected IMetadata Meta
		{
			get
			{
				return WorkflowRuleActionMetadata.Meta();
			}
		}	
		
	
		
		protected override esWorkflowRuleActionQuery GetDynamicQuery()
		{
			// Lazily creates and initialises the query the base class builds its dynamic queries
			// on.
			if (this.query == null)
			{
				this.query = new WorkflowRuleActionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
	
		[Browsable(false)]
		public WorkflowRuleActionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new WorkflowRuleActionQuery();
					InitQuery(query);
				}

				return this.query;
			}
		}

		
		public void QueryReset()
		{
			// The next Query or GetDynamicQuery call creates a fresh query.
			this.query = null;
		}
	
		public bool Load(WorkflowRuleActionQuery query)
		{
			// Replaces the cached query with the caller's, so later Query reads return this same
			// object.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
	
	}
}
