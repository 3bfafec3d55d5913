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
	/// Encapsulates the 'WorkflowRulePacketCompletion' table
	/// </summary>

	[Serializable]
	public class WorkflowRulePacketCompletion : esWorkflowRulePacketCompletion
	{
		private WorkflowRulePacketCompletionQuery query;

        public override void Save()
        {
            // The check for an existing row and the save both run inside the bucket for this
            // table, template, rule and key field value, so callers using the same bucket cannot
            // both insert a row for one key. PacketTemplateId.Value throws if the template id is
            // null.
            PacketValuePersistence.WithBucket("WorkflowRulePacketCompletion", this.PacketTemplateId.Value, this.WorkflowRuleId, this.PacketTemplateKeyFieldValue, () =>
            {
                // Only new entities go through the existing-row check. Modified rows save as they
                // are.
                if(this.es.IsAdded)
                {
                    //Do a check before we run the save...
                    var modifiedUtc = this.ModifiedUtc;
                    var existingPacketId = PacketValuePersistence.ExistingId("WorkflowRulePacketCompletion", this.PacketTemplateId.Value, this.WorkflowRuleId, this.PacketTemplateKeyFieldValue, null);
                    if(existingPacketId != null)
                    {
                        //It already exists! So instead of creating a new one, just load from it and change any desired values..Say the ModifiedUtc...
                        LoadByPrimaryKey(existingPacketId.Value);
                        ModifiedUtc = modifiedUtc;
                    }
                }

                base.Save ();
            });
        }

        /// <summary>
        /// packet must not be null. The match is on template, key field value and rule together.
        /// </summary>
        public bool LoadByPacketAndWorkflowRule(Packet packet, Guid workflowRuleId)
        {
            // Filters are added to the stored query, so calling this a second time without
            // QueryReset combines both sets of conditions.
            this.Query.Where(Query.And( Query.PacketTemplateId.Equal(packet.PacketTemplateId),
                                         Query.PacketTemplateKeyFieldValue.Equal(packet.PacketTemplateKeyFieldValue),
                                         Query.WorkflowRuleId.Equal(workflowRuleId)));
            return this.Query.Load();
        }

		#region Housekeeping methods
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			get
			{
				// Loaded lazily and only once. It stays null while PacketTemplateId is null.
				if(this._UpToPacketTemplateByPacketTemplateId == null)
				{
					if(this.PacketTemplateId != null)
					{
						this._UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
						this._UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
						// Registered to run before save, so that ApplyPreSaveKeys can copy the
						// parent's Id into PacketTemplateId.
						this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);	
						this._UpToPacketTemplateByPacketTemplateId.Query.Where(this._UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
						this._UpToPacketTemplateByPacketTemplateId.Query.Load();
					}
				}

				return this._UpToPacketTemplateByPacketTemplateId;
			}
			
			set
			{
				// The old pre-save link is dropped first, so a parent that has been replaced
				// cannot push its Id back in on save.
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");
				

				// This compares references, so assigning the same instance raises no change event.
				bool changed = this._UpToPacketTemplateByPacketTemplateId != value;

				if(value == null)
				{
					// Setting null also clears the foreign key, not just the cached parent.
					this.PacketTemplateId = (Guid?)null;
					this._UpToPacketTemplateByPacketTemplateId = null;
				}
				else
				{
					this.PacketTemplateId = value.Id;
					this._UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);										
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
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
				

				bool changed = this._UpToWorkflowRuleByWorkflowRuleId != value;

				if(value == null)
				{
					this.WorkflowRuleId = (Guid?)null;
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
		#endregion
		
		#region Querying Preloading Housekeeping methods
		/// <summary>
		/// There are no child collections to expose for hierarchical binding.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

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
			// Deleted rows keep their keys as they are, so the delete still matches the stored
			// row.
			if(!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToWorkflowRuleByWorkflowRuleId != null)
			{
				this.WorkflowRuleId = this._UpToWorkflowRuleByWorkflowRuleId.Id;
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
			
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrement keys on SQL databases.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			
		}
		#endregion


		#region Constructors
		/// <summary>
		/// This constructor and the one from a DataRow are the only ways the collection creates
		/// entities.
		/// </summary>
		public WorkflowRulePacketCompletion() {}

		public WorkflowRulePacketCompletion(DataRow row) : base(row) {}
		#endregion

     	
		#region Housekeeping methods
		/// <summary>
		/// Gets and sets the EntitySpaces metadata related to this entity.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return WorkflowRulePacketCompletionMetadata.Meta();
			}
		}

		/// <summary>
		/// Gets and sets the EntitySpaces dynamic query related to this entity which enables runtime
		/// inspection and manipulation of query details.
		/// </summary>
		protected override esWorkflowRulePacketCompletionQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new WorkflowRulePacketCompletionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion
		
		#region Query Logic
		[BrowsableAttribute( false )]
		public WorkflowRulePacketCompletionQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new WorkflowRulePacketCompletionQuery();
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
		
		public bool Load(WorkflowRulePacketCompletionQuery query)
		{
			// The supplied query replaces the lazily built one, and any filters added earlier are
			// dropped.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		#endregion
	}
}
