/*
 * Gives a WorkflowTrigger entity lazily loaded navigation to related rows through EntitySpaces
 * queries. Each collection property, on first read, builds a child collection on the same
 * connection name and registers it under its own property name with SetPostSave. When this trigger
 * has an Id, it also loads the children whose foreign key column equals that Id. Each UpTo
 * property works the other way: it loads the single parent whose Id equals one of this trigger's
 * foreign key values, and registers that parent with SetPreSave. Results stay cached in backing
 * fields until a setter clears or replaces them, and each setter raises OnPropertyChanged only
 * when the cached value actually changed.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		#region Foreign Key Collections

		/// <summary>
		/// Children of this trigger found through the AutoStartCaptureWorkflowTriggerId column.
		/// XmlIgnore makes XmlSerializer skip the property, so serializing a trigger never runs
		/// this getter's query and does not write the children out.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId
		{
			get
			{
				// The backing field doubles as a load-once flag. While it is non-null, the getter
				// returns it without querying again, so rows added elsewhere later are not seen
				// until the setter is given null.
				if(this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId == null)
				{
					this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId = new ApprovalProcessCollection();
					// Copying the connection name makes the child query run against the same named
					// connection as this trigger, not a default one.
					this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					// Registration happens before the Id check, so a trigger without an Id still
					// hands this collection over under this key. The setter's RemovePostSave call
					// relies on the same key string.
					this.SetPostSave("ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId", this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId);
	
					// A trigger with no Id gets an empty collection with no query and no fks
					// entry. That empty collection stays cached even after the trigger later
					// receives an Id.
					if(this.Id.HasValue)
					{
						// The == here does not compare values; it builds a query condition that
						// Where adds to the collection's query. For an Id of 42, only
						// ApprovalProcess rows whose AutoStartCaptureWorkflowTriggerId holds 42
						// are loaded.
						this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId.Query.Where(this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId.Query.AutoStartCaptureWorkflowTriggerId == this.Id);
						
						// Load runs the filtered query into the collection. The fks entry that
						// follows records the column name and this Id on the same collection.
						this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId.fks.Add("AutoStartCaptureWorkflowTriggerId", this.Id);
					}
				}

				// Never null: the getter returns either the cached collection or the one it just
				// built.
				return this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId;
			}
			
			set
			{
				// Only null is accepted, and assigning any collection throws. The setter therefore
				// serves purely to drop the cached children so the next read queries afresh.
				if(value != null) throw new Exception("'value' Must be null");
				
				// When nothing is cached, nothing happens, so setting null twice raises the change
				// event at most once.
				if(this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId != null) 
				{ 
					// Undoes the getter's SetPostSave registration under the same key before the
					// field is cleared.
					this.RemovePostSave("ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId"); 
					this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// Same lazy pattern as above, but filtered on DeadlineWorkflowTriggerId. An
		/// ApprovalProcess holding this Id in both columns therefore appears in both collections,
		/// each cached separately.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByDeadlineWorkflowTriggerId
		{
			get
			{
				// Cached independently of the auto-start collection, so clearing one leaves the
				// other loaded.
				if(this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId == null)
				{
					this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("ApprovalProcessCollectionByDeadlineWorkflowTriggerId", this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId);
	
					// Without an Id, no query runs and the collection stays empty.
					if(this.Id.HasValue)
					{
						// The condition here uses DeadlineWorkflowTriggerId; changing the column
						// in this line means also changing the name passed to fks.Add below.
						this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId.Query.Where(this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId.Query.DeadlineWorkflowTriggerId == this.Id);
						
						this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId.fks.Add("DeadlineWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId;
			}
			
			set
			{
				// As with every collection setter here, a non-null value throws.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessCollectionByDeadlineWorkflowTriggerId"); 
					this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessCollectionByDeadlineWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// ApprovalProcessGroup rows whose AutoStartArrivalWorkflowTriggerId equals this trigger's
		/// Id. The two properties below read the same table through other trigger columns.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroupCollection ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId
		{
			get
			{
				if(this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId == null)
				{
					// The collection is created before the Id check, so callers get an empty,
					// non-null collection even for an unsaved trigger.
					this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId = new ApprovalProcessGroupCollection();
					this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId", this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId);
	
					if(this.Id.HasValue)
					{
						// Filters on AutoStartArrivalWorkflowTriggerId; the same string is used as
						// the fks key and must match the column.
						this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId.Query.Where(this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId.Query.AutoStartArrivalWorkflowTriggerId == this.Id);
						
						this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId.fks.Add("AutoStartArrivalWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				// Clearing only when a collection is cached keeps the change event from firing for
				// nothing.
				if(this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId"); 
					this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// Group rows linked through AutoStartCaptureWorkflowTriggerId. These are loaded and cached
		/// separately from the arrival and update variants.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroupCollection ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId
		{
			get
			{
				if(this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId == null)
				{
					this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId = new ApprovalProcessGroupCollection();
					this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId", this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId);
	
					// The query and fks entry are both skipped when Id has no value.
					if(this.Id.HasValue)
					{
						this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId.Query.Where(this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId.Query.AutoStartCaptureWorkflowTriggerId == this.Id);
						
						this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId.fks.Add("AutoStartCaptureWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId"); 
					this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// Group rows linked through AutoStartUpdateWorkflowTriggerId, following the same load-once
		/// rule.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroupCollection ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId
		{
			get
			{
				if(this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId == null)
				{
					this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId = new ApprovalProcessGroupCollection();
					this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId", this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId);
	
					if(this.Id.HasValue)
					{
						// For an Id of 5, this loads groups whose AutoStartUpdateWorkflowTriggerId
						// is 5.
						this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId.Query.Where(this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId.Query.AutoStartUpdateWorkflowTriggerId == this.Id);
						
						this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId.fks.Add("AutoStartUpdateWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId != null) 
				{ 
					// The key string must equal the one used in the getter's SetPostSave, or the
					// registration stays behind.
					this.RemovePostSave("ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId"); 
					this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// ApprovalProcessMember rows whose ArrivalWorkflowTriggerId equals this Id.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId
		{
			get
			{
				if(this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId == null)
				{
					this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId = new ApprovalProcessMemberCollection();
					// Shares this trigger's connection name, like every related object built in
					// this class.
					this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId", this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId);
	
					if(this.Id.HasValue)
					{
						// Builds the ArrivalWorkflowTriggerId condition before Load runs it.
						this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId.Query.Where(this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId.Query.ArrivalWorkflowTriggerId == this.Id);
						
						this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId.fks.Add("ArrivalWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId"); 
					this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// Member rows reached through DeadlineWorkflowTriggerId. A member referencing this trigger
		/// in both columns shows up here and in the arrival collection.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId
		{
			get
			{
				if(this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId == null)
				{
					this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId", this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId);
	
					if(this.Id.HasValue)
					{
						// Filters members on DeadlineWorkflowTriggerId equal to this Id.
						this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId.Query.Where(this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId.Query.DeadlineWorkflowTriggerId == this.Id);
						
						this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId.fks.Add("DeadlineWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId"); 
					this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// WorkflowRuleTrigger rows whose WorkflowTriggerId equals this trigger's Id.
		/// </summary>
		[XmlIgnore]
		public WorkflowRuleTriggerCollection WorkflowRuleTriggerCollectionByWorkflowTriggerId
		{
			get
			{
				if(this._WorkflowRuleTriggerCollectionByWorkflowTriggerId == null)
				{
					this._WorkflowRuleTriggerCollectionByWorkflowTriggerId = new WorkflowRuleTriggerCollection();
					this._WorkflowRuleTriggerCollectionByWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("WorkflowRuleTriggerCollectionByWorkflowTriggerId", this._WorkflowRuleTriggerCollectionByWorkflowTriggerId);
	
					// An Id is needed to query; otherwise the empty collection is cached as is.
					if(this.Id.HasValue)
					{
						this._WorkflowRuleTriggerCollectionByWorkflowTriggerId.Query.Where(this._WorkflowRuleTriggerCollectionByWorkflowTriggerId.Query.WorkflowTriggerId == this.Id);
						
						this._WorkflowRuleTriggerCollectionByWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowRuleTriggerCollectionByWorkflowTriggerId.fks.Add("WorkflowTriggerId", this.Id);
					}
				}

				return this._WorkflowRuleTriggerCollectionByWorkflowTriggerId;
			}
			
			set
			{
				// Any non-null assignment throws; null drops the cache and its post-save
				// registration.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._WorkflowRuleTriggerCollectionByWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("WorkflowRuleTriggerCollectionByWorkflowTriggerId"); 
					this._WorkflowRuleTriggerCollectionByWorkflowTriggerId = null;
					
					this.OnPropertyChanged("WorkflowRuleTriggerCollectionByWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// WorkflowTriggerGroup rows linked by WorkflowTriggerId, loaded on first read.
		/// </summary>
		[XmlIgnore]
		public WorkflowTriggerGroupCollection WorkflowTriggerGroupCollectionByWorkflowTriggerId
		{
			get
			{
				if(this._WorkflowTriggerGroupCollectionByWorkflowTriggerId == null)
				{
					this._WorkflowTriggerGroupCollectionByWorkflowTriggerId = new WorkflowTriggerGroupCollection();
					this._WorkflowTriggerGroupCollectionByWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("WorkflowTriggerGroupCollectionByWorkflowTriggerId", this._WorkflowTriggerGroupCollectionByWorkflowTriggerId);
	
					if(this.Id.HasValue)
					{
						// Uses the same WorkflowTriggerId column name as the rule-trigger and user
						// collections, each against its own table.
						this._WorkflowTriggerGroupCollectionByWorkflowTriggerId.Query.Where(this._WorkflowTriggerGroupCollectionByWorkflowTriggerId.Query.WorkflowTriggerId == this.Id);
						
						this._WorkflowTriggerGroupCollectionByWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowTriggerGroupCollectionByWorkflowTriggerId.fks.Add("WorkflowTriggerId", this.Id);
					}
				}

				return this._WorkflowTriggerGroupCollectionByWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._WorkflowTriggerGroupCollectionByWorkflowTriggerId != null) 
				{ 
					this.RemovePostSave("WorkflowTriggerGroupCollectionByWorkflowTriggerId"); 
					this._WorkflowTriggerGroupCollectionByWorkflowTriggerId = null;
					
					this.OnPropertyChanged("WorkflowTriggerGroupCollectionByWorkflowTriggerId");
				} 
			} 			
		}
		
		/// <summary>
		/// WorkflowTriggerUser rows linked by WorkflowTriggerId, loaded on first read.
		/// </summary>
		[XmlIgnore]
		public WorkflowTriggerUserCollection WorkflowTriggerUserCollectionByWorkflowTriggerId
		{
			get
			{
				if(this._WorkflowTriggerUserCollectionByWorkflowTriggerId == null)
				{
					this._WorkflowTriggerUserCollectionByWorkflowTriggerId = new WorkflowTriggerUserCollection();
					this._WorkflowTriggerUserCollectionByWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;					
					this.SetPostSave("WorkflowTriggerUserCollectionByWorkflowTriggerId", this._WorkflowTriggerUserCollectionByWorkflowTriggerId);
	
					if(this.Id.HasValue)
					{
						// Loads only users whose WorkflowTriggerId equals this trigger's Id.
						this._WorkflowTriggerUserCollectionByWorkflowTriggerId.Query.Where(this._WorkflowTriggerUserCollectionByWorkflowTriggerId.Query.WorkflowTriggerId == this.Id);
						
						this._WorkflowTriggerUserCollectionByWorkflowTriggerId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowTriggerUserCollectionByWorkflowTriggerId.fks.Add("WorkflowTriggerId", this.Id);
					}
				}

				return this._WorkflowTriggerUserCollectionByWorkflowTriggerId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._WorkflowTriggerUserCollectionByWorkflowTriggerId != null) 
				{ 
					// Removes the registration before nulling the field, in the same order as
					// every collection setter here.
					this.RemovePostSave("WorkflowTriggerUserCollectionByWorkflowTriggerId"); 
					this._WorkflowTriggerUserCollectionByWorkflowTriggerId = null;
					
					this.OnPropertyChanged("WorkflowTriggerUserCollectionByWorkflowTriggerId");
				} 
			} 			
		}
		#endregion
		
		#region Forign Key Properties
		
		/// <summary>
		/// The ApprovalProcess this trigger points to through ApprovalProcessId. It is loaded on
		/// first read and registered with SetPreSave rather than SetPostSave.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				// Loads only when nothing is cached and ApprovalProcessId holds a value. With a
				// null foreign key, the getter returns null and runs no query. Once cached, the
				// object is returned without being compared with the current ApprovalProcessId.
				if(this._UpToApprovalProcessByApprovalProcessId == null
					&& ApprovalProcessId != null					)
				{
					this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					// The parent is registered before it is loaded. The key string matches the one
					// the setter removes and adds again.
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);				
					// For an ApprovalProcessId of 7, this builds the condition Id == 7 on the
					// parent's query.
					this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					// The result of Load is not checked, so the new instance is cached and
					// returned whether or not a row matched.
					this._UpToApprovalProcessByApprovalProcessId.Query.Load();
				}
				
				return this._UpToApprovalProcessByApprovalProcessId;
			}
			
			set
			{
				// The old registration is removed first. A null value then leaves no parent
				// registered, and a non-null value is registered afresh below.
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
				
				// Measured before either field is touched. Assigning the same instance again
				// leaves changed false, yet still re-copies the Id and re-registers the parent.
				bool changed = this._UpToApprovalProcessByApprovalProcessId != value;

				if(value == null)
				{
					// Clearing the foreign key together with the cache stops the getter from
					// reloading the old parent, since it only queries while ApprovalProcessId is
					// non-null.
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
					// The foreign key takes the parent's Id at the moment of assignment; for a
					// parent with Id 12, ApprovalProcessId becomes 12.
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);

				}
				
				if(changed)
				{
					// Raised only when the assigned value differs from the cached one.
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
				}
			}
		}

		/// <summary>
		/// The ApprovalProcessGroup referenced by ApprovalProcessGroupId, following the same load,
		/// cache and pre-save rules as the property above.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessGroup UpToApprovalProcessGroupByApprovalProcessGroupId
		{
			get
			{
				// A null ApprovalProcessGroupId makes the getter return null without creating or
				// querying anything.
				if(this._UpToApprovalProcessGroupByApprovalProcessGroupId == null
					&& ApprovalProcessGroupId != null					)
				{
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = new ApprovalProcessGroup();
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);				
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Where(this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Id == this.ApprovalProcessGroupId);
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Load();
				}
				
				return this._UpToApprovalProcessGroupByApprovalProcessGroupId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessGroupByApprovalProcessGroupId");
				
				// Compared before the assignment below overwrites the cache.
				bool changed = this._UpToApprovalProcessGroupByApprovalProcessGroupId != value;

				if(value == null)
				{
					this.ApprovalProcessGroupId = null;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
				}
				else
				{
					// Copies the group's Id into this trigger's foreign key, so the two stay in
					// step after assignment.
					this.ApprovalProcessGroupId = value.Id;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = value;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);

				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessGroupByApprovalProcessGroupId");
				}
			}
		}

		/// <summary>
		/// The ApprovalProcessMember referenced by ApprovalProcessMemberId.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessMember UpToApprovalProcessMemberByApprovalProcessMemberId
		{
			get
			{
				if(this._UpToApprovalProcessMemberByApprovalProcessMemberId == null
					&& ApprovalProcessMemberId != null					)
				{
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = new ApprovalProcessMember();
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);				
					// Selects the member whose Id equals ApprovalProcessMemberId.
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Where(this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Id == this.ApprovalProcessMemberId);
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Load();
				}
				
				return this._UpToApprovalProcessMemberByApprovalProcessMemberId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessMemberByApprovalProcessMemberId");
				
				bool changed = this._UpToApprovalProcessMemberByApprovalProcessMemberId != value;

				if(value == null)
				{
					// Setting null clears both the key and the cache, so a later read returns
					// null.
					this.ApprovalProcessMemberId = null;
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
				}
				else
				{
					this.ApprovalProcessMemberId = value.Id;
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = value;
					this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);

				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
				}
			}
		}

		/// <summary>
		/// The Catalog referenced by CatalogId, loaded on first read when CatalogId is set.
		/// </summary>
		[XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				if(this._UpToCatalogByCatalogId == null
					&& CatalogId != null					)
				{
					this._UpToCatalogByCatalogId = new Catalog();
					this._UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);				
					// Builds the Id == CatalogId condition on the catalog's own query.
					this._UpToCatalogByCatalogId.Query.Where(this._UpToCatalogByCatalogId.Query.Id == this.CatalogId);
					this._UpToCatalogByCatalogId.Query.Load();
				}
				
				return this._UpToCatalogByCatalogId;
			}
			
			set
			{
				this.RemovePreSave("UpToCatalogByCatalogId");
				
				bool changed = this._UpToCatalogByCatalogId != value;

				if(value == null)
				{
					this.CatalogId = null;
					this._UpToCatalogByCatalogId = null;
				}
				else
				{
					// The catalog's Id becomes this trigger's CatalogId before the catalog is
					// cached.
					this.CatalogId = value.Id;
					this._UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);

				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCatalogByCatalogId");
				}
			}
		}

		/// <summary>
		/// The DocType referenced by DocTypeId, loaded on first read when DocTypeId is set.
		/// </summary>
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				if(this._UpToDocTypeByDocTypeId == null
					&& DocTypeId != null					)
				{
					this._UpToDocTypeByDocTypeId = new DocType();
					this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);				
					this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Load();
				}
				
				return this._UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// Removes any earlier registration under this key before deciding what to
				// register.
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				
				bool changed = this._UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);

				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}

		/// <summary>
		/// The DocTypeField referenced by DocTypeFieldId, the last of the parent lookups, built the
		/// same way.
		/// </summary>
		[XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
			get
			{
				if(this._UpToDocTypeFieldByDocTypeFieldId == null
					&& DocTypeFieldId != null					)
				{
					this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);				
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
					// Runs the single-row query; a missing row still leaves the new instance
					// cached.
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
				
				bool changed = this._UpToDocTypeFieldByDocTypeFieldId != value;

				if(value == null)
				{
					this.DocTypeFieldId = null;
					this._UpToDocTypeFieldByDocTypeFieldId = null;
				}
				else
				{
					// For a field with Id 3, DocTypeFieldId becomes 3 and the field is registered
					// again for pre-save.
					this.DocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);

				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
				}
			}
		}
		#endregion
	}
}
