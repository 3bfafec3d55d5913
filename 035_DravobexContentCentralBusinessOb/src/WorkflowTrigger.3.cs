/*
 * Extends the WorkflowTrigger entity with EntitySpaces persistence plumbing and defines the nested
 * trigger types that read and write its settings. A parent PacketTemplate is loaded lazily and
 * registered with SetPreSave. Before a save, ApplyPreSaveKeys copies cached parents' Ids into this
 * row's foreign keys. After the save, ApplyPostSaveKeys stamps this row's Id onto newly added
 * children in every loaded child collection. Each TriggerType subclass fixes its event, object and
 * scope kind in its constructor, builds web controls in RenderUIDetails, writes the choices into
 * Trigger.Xml in SaveUIDetails, and summarises them in GetAbstractDetails. Scheduled types select
 * documents in GetObjectForScheduledEvent and recheck them in SecondaryTriggerPasses.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		#region Parents

		/// <summary>
		/// Represents the parent of the current object (UpToPacketTemplateByPacketTemplateId).
		/// The resulting PacketTemplate is stored in the _UpToPacketTemplateByPacketTemplateId field.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			// Loads the parent only when nothing is cached and PacketTemplateId has a value; with
			// a null key the getter returns null and queries nothing. Once the field is set, later
			// reads return the cached object without querying again.
			get
			{
				if(this._UpToPacketTemplateByPacketTemplateId == null
					&& this.PacketTemplateId != null					)
				{
					this._UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
					// The parent uses the same named connection as this trigger, so its query goes
					// to the same database.
					this._UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					// Registers the parent under the property name, the same key the setter
					// removes and re-adds.
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
					this._UpToPacketTemplateByPacketTemplateId.Query.Where(this._UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
					// The field is already assigned before Load runs and the returned bool is not
					// checked, so a key with no matching row still leaves a non-null, empty
					// PacketTemplate cached and the getter will not retry.
					this._UpToPacketTemplateByPacketTemplateId.Query.Load();
				}
				return this._UpToPacketTemplateByPacketTemplateId;
			}
			
			set
			{
				// The old registration is removed first so at most one parent is registered under
				// this key, even when the new value is null.
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");
				// Computed before the field is overwritten; this is the only way to tell whether a
				// notification is due.
				bool changed = this._UpToPacketTemplateByPacketTemplateId != value;
				if(value == null)
				{
					// Clearing the parent also clears the foreign key, so the lazy getter will not
					// reload it.
					this.PacketTemplateId = null;
					this._UpToPacketTemplateByPacketTemplateId = null;
				}
				else
				{
					// The foreign key is copied at once; ApplyPreSaveKeys copies it again before
					// saving, which picks up an Id the parent only receives when it is saved
					// itself.
					this.PacketTemplateId = value.Id;
					this._UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
				}
				
				// Assigning the same instance again still re-registers it and rewrites
				// PacketTemplateId, but raises no PropertyChanged.
				if(changed)
				{
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
				}
			}
		}
		
		#endregion
		
		#region Children

		/// <summary>
		/// Gets the Hierarchical properties.
		/// </summary>
		protected override List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Describes the eleven child collections for hierarchical binding; each descriptor
			// pairs a property name with its collection type and a blank item instance of the
			// element type.
			List<EntitySpaces.Core.esPropertyDescriptor> props = 
				new List<EntitySpaces.Core.esPropertyDescriptor>();
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessCollectionByDeadlineWorkflowTriggerId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId", typeof(ApprovalProcessGroupCollection), new ApprovalProcessGroup()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId", typeof(ApprovalProcessGroupCollection), new ApprovalProcessGroup()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId", typeof(ApprovalProcessGroupCollection), new ApprovalProcessGroup()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "WorkflowRuleTriggerCollectionByWorkflowTriggerId", typeof(WorkflowRuleTriggerCollection), new WorkflowRuleTrigger()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "WorkflowTriggerGroupCollectionByWorkflowTriggerId", typeof(WorkflowTriggerGroupCollection), new WorkflowTriggerGroup()));
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "WorkflowTriggerUserCollectionByWorkflowTriggerId", typeof(WorkflowTriggerUserCollection), new WorkflowTriggerUser()));
			return props;
		}
		
		#endregion
		
		#region Data Properties

		/// <summary>
		/// Applys the pre save keys.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// For each of the seven cached parents, copies the parent's current Id into the
			// matching foreign key so a parent saved in the same batch passes on its key. Deleted
			// rows are skipped, so their stored keys are not rewritten. A parent that was never
			// cached leaves its key untouched.
			if(!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
			if(!this.es.IsDeleted && this._UpToApprovalProcessGroupByApprovalProcessGroupId != null)
			{
				this.ApprovalProcessGroupId = this._UpToApprovalProcessGroupByApprovalProcessGroupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToApprovalProcessMemberByApprovalProcessMemberId != null)
			{
				this.ApprovalProcessMemberId = this._UpToApprovalProcessMemberByApprovalProcessMemberId.Id;
			}
			if(!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
			{
				this.CatalogId = this._UpToCatalogByCatalogId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
		}
	
		/// <summary>
		/// Applys the post save keys.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Runs once this trigger's Id is known. A null collection was never loaded and is
			// skipped. Within a loaded collection only rows with IsAdded set get this Id, so
			// existing children keep their stored keys. ApprovalProcess and ApprovalProcessGroup
			// each refer to a trigger through several columns, and each collection sets only its
			// own column. For example, a new ApprovalProcess in the deadline collection gets
			// DeadlineWorkflowTriggerId, while its AutoStart columns are left as they were.
			if(this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId != null)
			{
				foreach(ApprovalProcess obj in this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.AutoStartArrivalWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId != null)
			{
				foreach(ApprovalProcess obj in this._ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.AutoStartCaptureWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId != null)
			{
				foreach(ApprovalProcess obj in this._ApprovalProcessCollectionByDeadlineWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.DeadlineWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId != null)
			{
				foreach(ApprovalProcessGroup obj in this._ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.AutoStartArrivalWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId != null)
			{
				foreach(ApprovalProcessGroup obj in this._ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.AutoStartCaptureWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId != null)
			{
				foreach(ApprovalProcessGroup obj in this._ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.AutoStartUpdateWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId != null)
			{
				foreach(ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.ArrivalWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId != null)
			{
				foreach(ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.DeadlineWorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._WorkflowRuleTriggerCollectionByWorkflowTriggerId != null)
			{
				foreach(WorkflowRuleTrigger obj in this._WorkflowRuleTriggerCollectionByWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.WorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._WorkflowTriggerGroupCollectionByWorkflowTriggerId != null)
			{
				foreach(WorkflowTriggerGroup obj in this._WorkflowTriggerGroupCollectionByWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.WorkflowTriggerId = this.Id;
					}
				}
			}
			if(this._WorkflowTriggerUserCollectionByWorkflowTriggerId != null)
			{
				foreach(WorkflowTriggerUser obj in this._WorkflowTriggerUserCollectionByWorkflowTriggerId)
				{
					if(obj.es.IsAdded)
					{
						obj.WorkflowTriggerId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Applies the post one save keys.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion

		#region Custom Members

		public List<TriggerType> Types = new List<TriggerType>();

		private Guid? OriginalDocTypeId = Guid.Empty;
		private Guid? OriginalCatalogId = Guid.Empty;

		#endregion
		#region Constructors

		public WorkflowTrigger() : base() { }

		/// <summary>
		/// Hands the row to the base class, which builds the entity from that DataRow.
		/// </summary>
		public WorkflowTrigger(DataRow row) : base(row) { }

		#endregion
		#region esMetadata

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				// Returns WorkflowTriggerMetadata.Meta() on every read; nothing is cached in this
				// class.
				return WorkflowTriggerMetadata.Meta();
			}
		}

		#endregion
		#region Dynamic Query

		/// <summary>
		/// Shares the query field with the Query property, so whichever is read first creates and
		/// initialises the one instance both return.
		/// </summary>
		protected override esWorkflowTriggerQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkflowTriggerQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		#endregion
		#region Query

		[Browsable(false)]
		public WorkflowTriggerQuery Query
		{
			get
			{
				// Created and passed to InitQuery on first access only; later reads return the
				// same object, and its Where clauses build up until QueryReset.
				if (this.query == null)
				{
					this.query = new WorkflowTriggerQuery();
					this.InitQuery(this.query); 
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			// The next read of Query or GetDynamicQuery builds a fresh, initialised query.
			this.query = null;
		}

		/// <summary>
		/// Replaces any cached query with the caller's object and initialises it, so later reads of
		/// Query return that object. The result is whatever its Load reports.
		/// </summary>
		public bool Load(WorkflowTriggerQuery query)
		{
			this.query = query;
			this.InitQuery(this.query); 
			return Query.Load();
		}

		#endregion

		/// <summary>
		/// Groups one sub-type. Its own overrides render and save nothing, return empty details,
		/// never pass either check, and return null for scheduled events.
		/// </summary>
		public class Template : TriggerType
		{
			public Template(WorkflowTrigger trigger, bool setTriggerToThisType)
				: base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_Template_Description;

				this.SubTypes = new List<TriggerType>();
				// The sub-type shares this Trigger and receives false for the flag; the caller's
				// flag goes only to this object's base constructor.
				this.SubTypes.Add(new TemplateSubType(this.Trigger, false));
			}

			#region IWorkflowTriggerType Members

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
			}

			public override void SaveUIDetails(Control UI)
			{
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return new Dictionary<string, string>();
			}

			public override bool LiveEventObjectPasses(Object objectToProcess, Dictionary<string, string> parameters)
			{
				return false;
			}

			public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
			{
				return false;
			}

			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<TriggerType>();
			}

			public override Object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return null;
			}

			#endregion

			/// <summary>
			/// A live, document, global-scope type whose overrides are all inert, like its
			/// parent's.
			/// </summary>
			public class TemplateSubType : TriggerType
			{
				public TemplateSubType(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_TemplateSubType_Description;

					this.TriggerEventType = TriggerType.EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.Global;
				}

				#region IWorkflowTriggerType Members

				public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
				{
				}

				public override void SaveUIDetails(Control UI)
				{
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					return new Dictionary<string, string>();
				}

				public override bool LiveEventObjectPasses(Object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}

				public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
				{
					return false;
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<TriggerType>();
				}

				public override Object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return null;
				}

				#endregion
			}
		}

		public partial class ApprovalProcessQuery : TriggerType
		{
			/// <summary>
			/// Groups the approval-process trigger types in display order: Age, AssignmentUpdate,
			/// Items, StageAge, StageChange, StageItems. All share this Trigger and receive false
			/// for the flag. The group's own overrides are inert.
			/// </summary>
			public ApprovalProcessQuery(WorkflowTrigger trigger, bool setTriggerToThisType)
				: base(trigger, setTriggerToThisType)
			{
				this.Description = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessQuery_Description;

				this.SubTypes = new List<TriggerType>();
				this.SubTypes.Add(new Age(this.Trigger, false));
				this.SubTypes.Add(new AssignmentUpdate(this.Trigger, false));
				this.SubTypes.Add(new Items(this.Trigger, false));
				this.SubTypes.Add(new StageAge(this.Trigger, false));
				this.SubTypes.Add(new StageChange(this.Trigger, false));
				this.SubTypes.Add(new StageItems(this.Trigger, false));
			}

			#region IWorkflowTriggerType Members

			public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
			{
			}

			public override void SaveUIDetails(Control UI)
			{
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return new Dictionary<string, string>();
			}

			public override bool LiveEventObjectPasses(Object objectToProcess, Dictionary<string, string> parameters)
			{
				return false;
			}

			public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
			{
				return false;
			}

			public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
			{
				return new List<TriggerType>();
			}

			public override Object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				return null;
			}

			#endregion

			public class Age : TriggerType
			{
				/// <summary>
				/// Scheduled, document-based and scoped to a document type.
				/// </summary>
				public Age(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_Age_Description;

					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region IWorkflowTriggerType Members

				public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
				{
					bool processedOK = true;
					// Outside a document-type context the catalog and doc-type drop-downs go first
					// in a table. Only the catalog drop-down's result sets processedOK; the
					// doc-type drop-down's result is not checked. In a document-type context
					// processedOK stays true and the table is skipped.
					if (!isDocType)
					{
						Table tableLayout = GenerateTable();
						processedOK = RenderCatalogDropDown(postBackData, tableLayout, true);
						RenderDocTypeDropDown(postBackData, tableLayout, true);
						UI.Controls.Add(tableLayout);

						if (processedOK)
						{
							this.GenerateRule(UI);
						}
					}
					if (processedOK)
					{
						bool SelectorRenderedOk = false;

						DropDownList ddl = RenderAPGroupEvaluationTypeDropDown(postBackData, UI);
						this.GenerateRule(UI);
						// Parses the selected text by name; for example, "Group" selects the
						// approval-process group selector. Enum.Parse throws an ArgumentException
						// for an empty or unknown value.
						APGroupEvaluationType evaluationType = (TriggerType.APGroupEvaluationType)Enum.Parse(typeof(TriggerType.APGroupEvaluationType), ddl.SelectedValue);
						switch (evaluationType)
						{
							case APGroupEvaluationType.Single:
								SelectorRenderedOk = RenderApprovalProcessSelector(postBackData, UI, false);
								break;
							case APGroupEvaluationType.Group:
								SelectorRenderedOk = RenderApprovalProcessGroupSelector(postBackData, UI, false);
								break;
						}

						// The age and schedule selectors appear only when the chosen process or
						// group selector reports success; any enum value other than Single or
						// Group leaves SelectorRenderedOk false.
						if (SelectorRenderedOk)
						{
							this.GenerateRule(UI);
							RenderAgeSelector(postBackData, UI, LocalizedResources.SR_WorkflowTrigger_Age);
							this.GenerateRule(UI);
							RenderScheduleSelector(postBackData, UI, true);
						}
					}
				}

				public override void SaveUIDetails(Control UI)
				{
					// Runs before any XML is built. Trigger.Xml is assigned only after every
					// section has been written, so an exception part way through leaves the stored
					// XML unchanged.
					CheckForAvailableCatalogsAndDocTypes();

					XmlDocument xDoc = GenerateXml();
					SaveAPGroupEvaluationTypeToXml(xDoc, UI);
					SaveAgeToXml(xDoc, UI);
					SaveScheduleOptionsToXml(xDoc, UI);
					Trigger.Xml = xDoc.OuterXml;
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					Dictionary<string, string> details = new Dictionary<string, string>();
					AddAPGroupEvaluationTypeToDetails(details);
					// Adds the process name or the group name, matching the evaluation type, and
					// then the age.
					switch (APGroupEvaluation)
					{
						case APGroupEvaluationType.Single:
							AddApprovalProcessNameToDetails(details);
							break;
						case APGroupEvaluationType.Group:
							AddApprovalProcessGroupNameToDetails(details);
							break;
					}
					AddAgeToDetails(details);
					return details;
				}

				public override bool LiveEventObjectPasses(Object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}

				public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
				{
					// Both checks must pass: a process or group must be chosen, and both parts of
					// the age must be set. Otherwise the trigger fails without querying.
					if (!this.Trigger.ApprovalProcessId.HasValue && !this.Trigger.ApprovalProcessGroupId.HasValue) { return false; }
					if (!this.AgeMultiplier.HasValue || !this.AgeInterval.HasValue) { return false; }

					Guid docId;
					try
					{
						// The object must be a string holding a Guid. A null, a non-string such as
						// a boxed Guid, or a malformed string throws, and the catch turns that
						// into a failed trigger.
						docId = new Guid((string)objectToProcess);
					}
					catch
					{
						return false;
					}

					// The nullable AgeMultiplier is cast to int here, which is valid because
					// HasValue was checked above. The interval becomes a date part through
					// GetDatePartFromAgeInterval. Any row returned means the document still meets
					// the age rule.
					int rowCount = DocumentCollection.CheckApprovalProcessAgeForSecondaryWorkflowTrigger(docId, this.Trigger.ApprovalProcessId, this.Trigger.ApprovalProcessGroupId, processDateTime, GetDatePartFromAgeInterval(this.AgeInterval.Value), (int) this.AgeMultiplier);
					if (rowCount == 0)
					{
						return false;
					}

					return true;
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<TriggerType>();
				}

				public override Object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					// Returns null unless a process or group is chosen and all four age and
					// schedule-reset values are set.
					if ((!this.Trigger.ApprovalProcessId.HasValue && !this.Trigger.ApprovalProcessGroupId.HasValue)
						|| !this.AgeMultiplier.HasValue || !this.AgeInterval.HasValue
						|| !this.ScheduleResetInterval.HasValue || !this.ScheduleResetMultiplier.HasValue)
					{
						return null;
					}

					// Both the age and the reset period are turned into minutes back from
					// processDateTime using business hours. This is why the query below receives
					// the unit "mi" twice instead of the stored intervals.
					int minutes = GetMinutesInPastUsingBusinessHours(processDateTime, (int) this.AgeMultiplier, this.AgeInterval.Value);
					int resetMinutes = GetMinutesInPastUsingBusinessHours(processDateTime, (int) this.ScheduleResetMultiplier, this.ScheduleResetInterval.Value);

					DocumentCollection coll = new DocumentCollection();
					// rowStart and rowEnd page the result, and workflowRuleId is handed to the
					// query together with the reset window. The loaded collection is returned even
					// when it holds no documents.
					coll.LoadByApprovalProcessAgeForWorkflow(this.Trigger.ApprovalProcessId, this.Trigger.ApprovalProcessGroupId, workflowRuleId, processDateTime, rowStart, rowEnd, "mi", minutes, "mi", resetMinutes);
					return coll;
				}

				#endregion
			}

			/// <summary>
			/// Live, document-based and scoped to a document type.
			/// </summary>
			public class AssignmentUpdate : TriggerType
			{
				public AssignmentUpdate(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessQuery_AssignmentUpdate_Description;

					this.TriggerEventType = TriggerType.EventType.Live;
					this.ObjectType = WorkflowRule.ObjectType.Document;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region IWorkflowTriggerType Members

				public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
				{
					bool processedOK = true;
					if (!isDocType)
					{
						Table tableLayout = GenerateTable();
						processedOK = RenderCatalogDropDown(postBackData, tableLayout, true);
						RenderDocTypeDropDown(postBackData, tableLayout, true);
						UI.Controls.Add(tableLayout);

						if (processedOK)
						{
							this.GenerateRule(UI);
						}
					}
					if (processedOK)
					{
						// The approval-process group selector comes first here, unlike Age and
						// Items. Everything after it appears only when that selector succeeds.
						bool SelectorRenderedOk = RenderApprovalProcessGroupSelector(postBackData, UI, true);
						if (SelectorRenderedOk)
						{
							this.GenerateRule(UI);
							DropDownList apDDL = RenderApprovalProcessEvaluationTypeDropDown(postBackData, UI);
							// The process selector is added only when the evaluation drop-down's
							// value equals the text of ApprovalProcessEvaluationType.Selected.
							if (apDDL.SelectedValue == ApprovalProcessEvaluationType.Selected.ToString())
							{
								this.GenerateRule(UI);
								RenderApprovalProcessSelector(postBackData, UI, true);
							}
							this.GenerateRule(UI);
							RenderUserAndGroupOptions(postBackData, UI, "");
						}
					}
				}

				public override void SaveUIDetails(Control UI)
				{
					CheckForAvailableCatalogsAndDocTypes();
					// Also checks approval-process groups, since this type always renders a group
					// selector.
					CheckForAvailableAPGroups();

					XmlDocument xDoc = GenerateXml();
					SaveApprovalProcessEvaluationTypeToXml(xDoc, UI);
					SaveUsersAndGroupsSelected(xDoc, UI);
					Trigger.Xml = xDoc.OuterXml;
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					Dictionary<string, string> details = new Dictionary<string, string>();
					AddApprovalProcessEvaluationTypeToDetails(details);
					// The process name is added only when a specific approval process is stored on
					// the trigger.
					if (this.Trigger.ApprovalProcessId.HasValue)
					{
						AddApprovalProcessNameToDetails(details);
					}
					AddUsersAndGroupsSelectedtoDetails(details);
					return details;
				}

				public override bool LiveEventObjectPasses(Object objectToProcess, Dictionary<string, string> parameters)
				{
					// The three checks run in order and stop at the first failure. All of them
					// read only the event parameters; objectToProcess is not consulted.
					if (!ApprovalProcessAssignmentUpdatePasses(parameters)) { return false; }
					if (!ApprovalProcessAssignmentPasses(parameters)) { return false; }
					if (!UserGroupEvaluationPasses(parameters)) { return false; }
					return true;
				}

				public override bool SecondaryTriggerPasses(Object objectToProcess, DateTime processDateTime)
				{
					return false;
				}

				public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
				{
					return new List<TriggerType>();
				}

				public override Object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
				{
					return null;
				}

				#endregion
			}

			public partial class Items : TriggerType
			{
				/// <summary>
				/// Scheduled and scoped to a document type like Age, but its ObjectType is Integer
				/// rather than Document.
				/// </summary>
				public Items(WorkflowTrigger trigger, bool setTriggerToThisType)
					: base(trigger, setTriggerToThisType)
				{
					this.Description = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessQuery_Items_Description;

					this.TriggerEventType = TriggerType.EventType.Scheduled;
					this.ObjectType = WorkflowRule.ObjectType.Integer;
					this.ScopeType = WorkflowRule.ScopeType.DocType;
				}

				#region IWorkflowTriggerType Members

				public override void RenderUIDetails(Control UI, bool isDocType, System.Collections.Specialized.NameValueCollection postBackData)
				{
					bool processedOK = true;
					if (!isDocType)
					{
						Table tableLayout = GenerateTable();
						processedOK = RenderCatalogDropDown(postBackData, tableLayout, true);
						RenderDocTypeDropDown(postBackData, tableLayout, true);
						UI.Controls.Add(tableLayout);

						if (processedOK)
						{
							this.GenerateRule(UI);
						}
					}
					if (processedOK)
					{
						bool SelectorRenderedOk = false;

						DropDownList ddl = RenderAPGroupEvaluationTypeDropDown(postBackData, UI);
						this.GenerateRule(UI);
						// Single shows the process selector with a per-process minimum label, and
						// Group shows the group selector with a per-group label. Any other parsed
						// value leaves the label empty and skips the remaining selectors.
						APGroupEvaluationType evaluationType = (TriggerType.APGroupEvaluationType)Enum.Parse(typeof(TriggerType.APGroupEvaluationType), ddl.SelectedValue);
						string totalItemsLabel = "";
						switch (evaluationType)
						{
							case APGroupEvaluationType.Single:
								SelectorRenderedOk = RenderApprovalProcessSelector(postBackData, UI, false);
								totalItemsLabel = LocalizedResources.SR_WorkflowTrigger_MinimumItemsOnProcess;
								break;
							case APGroupEvaluationType.Group:
								SelectorRenderedOk = RenderApprovalProcessGroupSelector(postBackData, UI, false);
								totalItemsLabel = LocalizedResources.SR_WorkflowTrigger_MinumumItemsInGroup;
								break;
						}

						if (SelectorRenderedOk)
						{
							this.GenerateRule(UI);
							// IdApprovalProcessTotalItems is the key the count is rendered, saved
							// and read back under; SaveUIDetails and GetAbstractDetails use the
							// same key.
							RenderTotalItemsSelector(postBackData, UI, IdApprovalProcessTotalItems, totalItemsLabel);
							this.GenerateRule(UI);
							RenderScheduleSelector(postBackData, UI, true);
						}
					}
				}

				public override void SaveUIDetails(Control UI)
				{
					// Trigger.Xml is replaced only after every section has been written to the new
					// document.
					CheckForAvailableCatalogsAndDocTypes();

					XmlDocument xDoc = GenerateXml();
					SaveAPGroupEvaluationTypeToXml(xDoc, UI);
					SaveTotalItemsToXml(xDoc, UI, IdApprovalProcessTotalItems);
					SaveScheduleOptionsToXml(xDoc, UI);
					Trigger.Xml = xDoc.OuterXml;
				}

				public override Dictionary<string, string> GetAbstractDetails()
				{
					Dictionary<string, string> details = new Dictionary<string, string>();
					AddAPGroupEvaluationTypeToDetails(details);
					switch (APGroupEvaluation)
					{
						case APGroupEvaluationType.Single:
							AddApprovalProcessNameToDetails(details);
							break;
						case APGroupEvaluationType.Group:
							AddApprovalProcessGroupNameToDetails(details);
							break;
					}

					Dictionary<string, string> countDict;
					// Reads the minimum count back from the stored XML; the detail is added only
					// when a non-empty value comes back.
					string totalItems = LoadPropertyFromXml(this.Trigger.Xml, IdApprovalProcessTotalItems, out countDict);
					if (!string.IsNullOrEmpty(totalItems))
					{
						details.Add(LocalizedResources.SR_WorkflowTrigger_MinimumItems, totalItems);
					}

					return details;
				}

				/// <summary>
				/// As a scheduled type, it never passes a live event.
				/// </summary>
				public override bool LiveEventObjectPasses(Object objectToProcess, Dictionary<string, string> parameters)
				{
					return false;
				}
				#endregion
			}
		}
	}
}
