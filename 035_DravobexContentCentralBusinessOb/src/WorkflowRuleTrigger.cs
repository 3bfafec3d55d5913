using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowRuleTrigger' table
	/// </summary>

	[Serializable]
	public class WorkflowRuleTrigger : esWorkflowRuleTrigger
	{
		private WorkflowRuleCollection _WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId;
		private WorkflowRuleTriggerQuery query;

		#region LoadBy... Methods 
		/// <summary>
		/// Finds the link row for one exact pair of rule and trigger, and returns false when none
		/// is found.
		/// </summary>
		public bool LoadByWorkflowRuleAndTrigger(System.Guid workflowRuleId, System.Guid workflowTriggerId)
		{
			this.Query.Where(this.Query.And( this.Query.WorkflowRuleId.Equal(workflowRuleId), this.Query.WorkflowTriggerId.Equal(workflowTriggerId))); 
			return this.Query.Load();
		}
		#endregion
				
		#region Housekeeping methods
		[System.Xml.Serialization.XmlIgnore]		
		public WorkflowRuleCollection WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId
		{
			get
			{
				// Built and registered for post-save once. It is loaded only when this trigger
				// already has an Id; otherwise it stays empty and waits for ApplyPostSaveKeys.
				if(this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId == null)
				{
					this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId = new WorkflowRuleCollection();
					this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId", this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId);
				
					if (this.Id.HasValue)
					{
						this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId.Query.Where(this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId.Query.PrimaryWorkflowRuleTriggerId == this.Id);
						this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId.fks.Add(WorkflowRuleMetadata.ColumnNames.PrimaryWorkflowRuleTriggerId, this.Id);
					}
				}

				return this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId;
			}
			
			set
			{
				// The only value allowed is null, which drops the cached collection so the next
				// get reloads it.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId != null) 
				{ 
					// Removing the post-save link stops a collection that has been discarded from
					// being saved along with this trigger.
					this.RemovePostSave("WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId"); 
					this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId = null;
					
					this.OnPropertyChanged("WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId");
				}
			}
		}
				
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowRule UpToWorkflowRuleByWorkflowRuleId
		{
			get
			{
				if(this._UpToWorkflowRuleByWorkflowRuleId == null)
				{
					if(this.WorkflowRuleId != null)
					{
						this._UpToWorkflowRuleByWorkflowRuleId = new WorkflowRule();
						this._UpToWorkflowRuleByWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToWorkflowRuleByWorkflowRuleId", this._UpToWorkflowRuleByWorkflowRuleId);	
						this._UpToWorkflowRuleByWorkflowRuleId.Query.Where(this._UpToWorkflowRuleByWorkflowRuleId.Query.Id == this.WorkflowRuleId);
						this._UpToWorkflowRuleByWorkflowRuleId.Query.Load();
					}
				}

				return this._UpToWorkflowRuleByWorkflowRuleId;
			}
			
			set
			{
				this.RemovePreSave("UpToWorkflowRuleByWorkflowRuleId");
				

				// This compares references, so assigning the same parent again raises no event.
				bool changed = this._UpToWorkflowRuleByWorkflowRuleId != value;

				if(value == null)
				{
					this.WorkflowRuleId = (System.Guid?)null;
					this._UpToWorkflowRuleByWorkflowRuleId = null;
				}
				else
				{
					this.WorkflowRuleId = value.Id;
					this._UpToWorkflowRuleByWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByWorkflowRuleId", this._UpToWorkflowRuleByWorkflowRuleId);										
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
				}
			}
		}
				
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByWorkflowTriggerId
		{
			get
			{
				if(this._UpToWorkflowTriggerByWorkflowTriggerId == null)
				{
					if(this.WorkflowTriggerId != null)
					{
						this._UpToWorkflowTriggerByWorkflowTriggerId = new WorkflowTrigger();
						this._UpToWorkflowTriggerByWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToWorkflowTriggerByWorkflowTriggerId", this._UpToWorkflowTriggerByWorkflowTriggerId);	
						this._UpToWorkflowTriggerByWorkflowTriggerId.Query.Where(this._UpToWorkflowTriggerByWorkflowTriggerId.Query.Id == this.WorkflowTriggerId);
						this._UpToWorkflowTriggerByWorkflowTriggerId.Query.Load();
					}
				}

				return this._UpToWorkflowTriggerByWorkflowTriggerId;
			}
			
			set
			{
				// The old pre-save link is dropped before any new one is set, so only the current
				// parent can supply WorkflowTriggerId.
				this.RemovePreSave("UpToWorkflowTriggerByWorkflowTriggerId");
				

				bool changed = this._UpToWorkflowTriggerByWorkflowTriggerId != value;

				if(value == null)
				{
					this.WorkflowTriggerId = (System.Guid?)null;
					this._UpToWorkflowTriggerByWorkflowTriggerId = null;
				}
				else
				{
					this.WorkflowTriggerId = value.Id;
					this._UpToWorkflowTriggerByWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByWorkflowTriggerId", this._UpToWorkflowTriggerByWorkflowTriggerId);										
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByWorkflowTriggerId");
				}
			}
		}
		#endregion
		
		#region Querying Preloading Housekeeping methods
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			// Lists the child rule collection so that hierarchical binding can navigate to it.
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId", typeof(WorkflowRuleCollection), new WorkflowRule()));

			return props;
		}
			
		/// <summary>
		/// Intercepts Save() calls. Looks for objects in our graph and updates
		/// values in our object appropriately. Some atypical ORMs put this into the
		/// entity's Save() method but we didn't see any reason to kludge up your
		/// entity just for this, IMO it belongs here. 
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Parent Ids are copied just before save, so parents that were newly added and saved
			// first supply their generated keys.
			if(!this.es.IsDeleted && this._UpToWorkflowRuleByWorkflowRuleId != null)
			{
				this.WorkflowRuleId = this._UpToWorkflowRuleByWorkflowRuleId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowTriggerByWorkflowTriggerId != null)
			{
				this.WorkflowTriggerId = this._UpToWorkflowTriggerByWorkflowTriggerId.Id;
			}
		}
		
		/// <summary>
		/// Intercepts Save() calls. Looks for objects in our graph and updates
		/// values in our object appropriately. Some atypical ORMs put this into the
		/// entity's Save() method but we didn't see any reason to kludge up your
		/// entity just for this, IMO it belongs here. 
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Runs after this trigger saves, so that rules added as children pick up its now-known
			// Id. Existing rules are left unchanged.
			if(this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId != null)
			{
				foreach(WorkflowRule obj in this._WorkflowRuleCollectionByPrimaryWorkflowRuleTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.PrimaryWorkflowRuleTriggerId = this.Id;
					}
				}
			}
			
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrement keys on SQL databases.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			
		}
		#endregion


		#region Constructors
		public WorkflowRuleTrigger() {}

		public WorkflowRuleTrigger(DataRow row) : base(row) {}
		#endregion

     	
		#region Housekeeping methods
		/// <summary>
		/// Gets and sets the EntitySpaces metadata related to this entity.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return WorkflowRuleTriggerMetadata.Meta();
			}
		}

		/// <summary>
		/// Gets and sets the EntitySpaces dynamic query related to this entity which enables runtime
		/// inspection and manipulation of query details.
		/// </summary>
		protected override esWorkflowRuleTriggerQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new WorkflowRuleTriggerQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion
		
		#region Query Logic
		[BrowsableAttribute( false )]
		public WorkflowRuleTriggerQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new WorkflowRuleTriggerQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the current query object to null so a new one is created
		/// on the next request
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		public bool Load(WorkflowRuleTriggerQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		#endregion
	}
}
