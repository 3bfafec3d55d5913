/*
 * Links one workflow trigger to one group as a row on top of the EntitySpaces base
 * esWorkflowTriggerGroup. One lazily created query object is shared by Query, GetDynamicQuery and
 * the Load methods, so filters set through any of them act on the same instance until QueryReset
 * drops it. The two parent properties load the referenced Group or WorkflowTrigger on first read,
 * register it with SetPreSave, and keep the foreign key columns in step when they are assigned.
 * Before a save, ApplyPreSaveKeys copies each cached parent's Id back into the matching key
 * column.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class WorkflowTriggerGroup : esWorkflowTriggerGroup
    {
        //=================================================================
        //  	Public Method Loading methods generated for table: "WorkflowTriggerGroup"
        //=================================================================
        //  	public bool LoadByWorkflowTriggerAndGroup(System.Guid workflowTriggerId, System.Guid groupId)
        //=================================================================
        #region LoadByWorkflowTriggerAndGroup

        public bool LoadByWorkflowTriggerAndGroup(System.Guid workflowTriggerId, System.Guid groupId)
        {
            // Both conditions are joined with And, so a row loads only when the trigger id and the
            // group id both match. The filter goes onto the same cached query that Query hands
            // out, and the bool from Load is returned unchanged.
            this.Query.Where(this.Query.And(this.Query.WorkflowTriggerId.Equal(workflowTriggerId), this.Query.GroupId.Equal(groupId)));
            return this.Query.Load();
        }

        #endregion
        /// <summary>
        /// Cached query shared by Query, GetDynamicQuery and Load; it is null until first used and
        /// again after QueryReset.
        /// </summary>
        private WorkflowTriggerGroupQuery query;

        //=================================================================
        //  	Property accessors to access "up" records of Foreign Key
        //  	public Group UpToGroupByGroupId
        //=================================================================
        #region Group
        [XmlIgnore]
        public Group UpToGroupByGroupId
        {
            get
            {
                // Loads at most once per cached value. After the first read the field is non-null
                // even if no Group row matched, so later reads return that same object without
                // querying again. Nothing is loaded while GroupId is null.
                if (this._UpToGroupByGroupId == null && GroupId != null)
                {
                    this._UpToGroupByGroupId = new Group();
                    // The parent reads through the same named connection as this entity.
                    this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
                    // Registered before loading so the parent takes part in this entity's
                    // hierarchical save; the setter removes this same key again.
                    this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
                    this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
                    this._UpToGroupByGroupId.Query.Load();
                }
                return this._UpToGroupByGroupId;
            }
            set
            {
                // The old registration is removed first, so a replaced parent is no longer saved
                // along with this entity.
                this.RemovePreSave("UpToGroupByGroupId");
                // Computed before the field is overwritten; it decides whether PropertyChanged is
                // raised at the end.
                bool changed = this._UpToGroupByGroupId != value;
                if (value == null)
                {
                    // Clearing the parent also clears the foreign key column.
                    this.GroupId = null;
                    this._UpToGroupByGroupId = null;
                }
                else
                {
                    // The key is taken from the parent now, and ApplyPreSaveKeys copies it again
                    // just before saving.
                    this.GroupId = value.Id;
                    this._UpToGroupByGroupId = value;
                    this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
                }
                // Assigning the same parent again still re-registers it but raises no change
                // notification.
                if (changed)
                {
                    this.OnPropertyChanged("UpToGroupByGroupId");
                }
            }
        }
        #endregion

        //=================================================================
        //  	Property accessors to access "up" records of Foreign Key
        //  	public WorkflowTrigger UpToWorkflowTriggerByWorkflowTriggerId
        //=================================================================
        #region WorkflowTrigger
        [XmlIgnore]
        public WorkflowTrigger UpToWorkflowTriggerByWorkflowTriggerId
        {
            get
            {
                // Uses the same load-once rule as the group parent, keyed on WorkflowTriggerId.
                if (this._UpToWorkflowTriggerByWorkflowTriggerId == null && WorkflowTriggerId != null)
                {
                    this._UpToWorkflowTriggerByWorkflowTriggerId = new WorkflowTrigger();
                    this._UpToWorkflowTriggerByWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToWorkflowTriggerByWorkflowTriggerId", this._UpToWorkflowTriggerByWorkflowTriggerId);
                    this._UpToWorkflowTriggerByWorkflowTriggerId.Query.Where(this._UpToWorkflowTriggerByWorkflowTriggerId.Query.Id == this.WorkflowTriggerId);
                    this._UpToWorkflowTriggerByWorkflowTriggerId.Query.Load();
                }
                return this._UpToWorkflowTriggerByWorkflowTriggerId;
            }
            set
            {
                // Mirrors the group setter: unregister, update WorkflowTriggerId, re-register a
                // non-null value, then notify only when the value changed.
                this.RemovePreSave("UpToWorkflowTriggerByWorkflowTriggerId");
                bool changed = this._UpToWorkflowTriggerByWorkflowTriggerId != value;
                if (value == null)
                {
                    this.WorkflowTriggerId = null;
                    this._UpToWorkflowTriggerByWorkflowTriggerId = null;
                }
                else
                {
                    this.WorkflowTriggerId = value.Id;
                    this._UpToWorkflowTriggerByWorkflowTriggerId = value;
                    this.SetPreSave("UpToWorkflowTriggerByWorkflowTriggerId", this._UpToWorkflowTriggerByWorkflowTriggerId);
                }
                if (changed)
                {
                    this.OnPropertyChanged("UpToWorkflowTriggerByWorkflowTriggerId");
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty list, so no child collections are exposed as hierarchical properties.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            return props;
        }

        /// <summary>
        /// 	Used internally for retrieving AutoIncrementing keys
        /// 	during hierarchical PreSave.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            // Deleted rows are skipped. For other rows, each cached parent's Id overwrites the
            // foreign key. For example, if the getter cached group A and GroupId is later set to B
            // directly, the row is saved with A's Id.
            if (!this.es.IsDeleted && this._UpToGroupByGroupId != null)
            {
                this.GroupId = this._UpToGroupByGroupId.Id;
            }
            if (!this.es.IsDeleted && this._UpToWorkflowTriggerByWorkflowTriggerId != null)
            {
                this.WorkflowTriggerId = this._UpToWorkflowTriggerByWorkflowTriggerId.Id;
            }
        }

        /// <summary>
        /// 	Used internally for retrieving AutoIncrementing keys
        /// 	during hierarchical PostSave.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {
        }

        /// <summary>
        /// Left empty like ApplyPostSaveKeys: only parent references are held, and their keys are
        /// applied before the save.
        /// </summary>
        protected override void ApplyPostOneSaveKeys()
        {
        }

        public WorkflowTriggerGroup()
        {
        }

        /// <summary>
        /// Wraps an already loaded row; the collection calls this while filling itself.
        /// </summary>
        public WorkflowTriggerGroup(DataRow row)
                : base(row)
        {
        }

        #region IMetadata Overrides

        /// <summary>
        /// Returns the same metadata the collection uses, so the entity and the collection describe
        /// the table alike.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return WorkflowTriggerGroupMetadata.Meta(); }
        }

        #endregion

        #region Query Logic
        /// <summary>
        /// Shares the cached query with the Query property: whichever is called first creates and
        /// initializes it, and both then return that instance.
        /// </summary>
        protected override esWorkflowTriggerGroupQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowTriggerGroupQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public WorkflowTriggerGroupQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowTriggerGroupQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// After this, the next Query access builds a new query, so earlier Where conditions no
        /// longer apply.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's and initializes it for this entity. It then
        /// loads through Query, which now returns that instance; the passed query stays cached for
        /// later calls.
        /// </summary>
        public bool Load(WorkflowTriggerGroupQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion
    }
}
