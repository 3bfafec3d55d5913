/*
 * Links one workflow trigger to one user as a row on top of the EntitySpaces base
 * esWorkflowTriggerUser. A single lazily created query object backs Query, GetDynamicQuery and
 * both Load methods until QueryReset discards it. The User and WorkflowTrigger parent properties
 * fetch their record once on first read, register it with SetPreSave, and update UserId or
 * WorkflowTriggerId when assigned. ApplyPreSaveKeys then writes each cached parent's Id into its
 * key column before the row is saved.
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
    public class WorkflowTriggerUser : esWorkflowTriggerUser
    {
        //=================================================================
        //  	Public Method Loading methods generated for table: "WorkflowTriggerUser"
        //=================================================================
        //  	public bool LoadByWorkflowTriggerAndUser(System.Guid workflowTriggerId, System.Guid userId)
        //=================================================================
        #region LoadByWorkflowTriggerAndUser

        public bool LoadByWorkflowTriggerAndUser(System.Guid workflowTriggerId, System.Guid userId)
        {
            // The trigger id and the user id must both match, since the two conditions are
            // combined with And. The filter is added to the shared cached query, and Load's bool
            // is passed back as is.
            this.Query.Where(this.Query.And(this.Query.WorkflowTriggerId.Equal(workflowTriggerId), this.Query.UserId.Equal(userId)));
            return this.Query.Load();
        }

        #endregion
        /// <summary>
        /// Query instance shared by Query, GetDynamicQuery and Load; it stays null until first
        /// needed and again after QueryReset.
        /// </summary>
        private WorkflowTriggerUserQuery query;

        //=================================================================
        //  	Property accessors to access "up" records of Foreign Key
        //  	public User UpToUserByUserId
        //=================================================================
        #region User
        [XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                // Fetches only once: the field becomes non-null before the load, so even when no
                // User row matched, later reads reuse the empty object instead of querying again.
                // A null UserId skips loading and returns null.
                if (this._UpToUserByUserId == null && UserId != null)
                {
                    this._UpToUserByUserId = new User();
                    // The parent uses the same named connection as this entity.
                    this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                    // Registered before the load so the user is saved as part of this entity's
                    // hierarchy; the setter removes this same key.
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                    this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
                    this._UpToUserByUserId.Query.Load();
                }
                return this._UpToUserByUserId;
            }
            set
            {
                // Unregisters the previous user first, so a replaced parent is no longer saved
                // along with this row.
                this.RemovePreSave("UpToUserByUserId");
                // Taken before the field changes; it controls whether PropertyChanged fires at the
                // end.
                bool changed = this._UpToUserByUserId != value;
                if (value == null)
                {
                    // Removing the parent also nulls the foreign key.
                    this.UserId = null;
                    this._UpToUserByUserId = null;
                }
                else
                {
                    // The key is copied from the parent now, and ApplyPreSaveKeys copies it once
                    // more right before saving.
                    this.UserId = value.Id;
                    this._UpToUserByUserId = value;
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                }
                // Reassigning the same user re-registers it but sends no notification.
                if (changed)
                {
                    this.OnPropertyChanged("UpToUserByUserId");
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
                // Same load-once rule as the user parent, keyed on WorkflowTriggerId.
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
                // Works like the user setter: unregister, set or clear WorkflowTriggerId, register
                // a non-null value, then notify only on a real change.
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
        /// The list is empty, so this entity exposes no child collections as hierarchical
        /// properties.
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
            // Skipped for deleted rows. Otherwise each cached parent's Id replaces the foreign
            // key. For example, if user U was cached by the getter and UserId is then set to V
            // directly, the save writes U's Id.
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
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
        /// Empty, as is ApplyPostSaveKeys: the entity holds only parent references, and their keys
        /// are applied before saving.
        /// </summary>
        protected override void ApplyPostOneSaveKeys()
        {
        }

        public WorkflowTriggerUser()
        {
        }

        /// <summary>
        /// Wraps a row that is already loaded; the collection's CreateEntityForCollection calls
        /// this.
        /// </summary>
        public WorkflowTriggerUser(DataRow row)
                : base(row)
        {
        }

        #region IMetadata Overrides

        /// <summary>
        /// Shares its metadata source with WorkflowTriggerUserCollection.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return WorkflowTriggerUserMetadata.Meta(); }
        }

        #endregion

        #region Query Logic
        /// <summary>
        /// Returns the same cached instance as Query, creating and initializing it on first call.
        /// </summary>
        protected override esWorkflowTriggerUserQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new WorkflowTriggerUserQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public WorkflowTriggerUserQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new WorkflowTriggerUserQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Once cleared, Query builds a new query, and earlier Where conditions are gone.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Stores the caller's query as the cached one and initializes it. Loading goes through
        /// Query, which now returns that instance, and it stays cached afterwards.
        /// </summary>
        public bool Load(WorkflowTriggerUserQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion
    }
}
