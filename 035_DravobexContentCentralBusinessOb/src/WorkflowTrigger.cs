/*
 * Extends the generated WorkflowTrigger entity with trigger-type resolution, save-time rules,
 * copying and service-command creation. On first need it registers one instance of every known
 * trigger type in Types, and resolves the active one from the stored Type and SubType strings.
 * LoadByPrimaryKey records the loaded type, catalog and doc type, and Save compares against them
 * to refuse changes once workflow rules reference the trigger. Copying either clones a trigger
 * as-is for the UI or remaps related ids through a shared old-to-new id map during a bulk copy.
 * Static helpers build capture and coding-queue parameter dictionaries and hand them to
 * trigger-type doc types, but only for the Enterprise and Hosting editions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using System.Data.Common;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		#region Private Members

		/// <summary>
		/// Set true only by AddNew on a non-nested runtime type; left false for loaded objects, so
		/// Save applies the rule-reference check to every trigger that was not created here.
		/// </summary>
		public bool IsNew;
		/// <summary>
		/// Captured only after a successful load; while null, Save skips the type-change check.
		/// </summary>
		private TriggerType OriginalTriggerType;
		//Exposing Field & DocType settings from UI, for handling in UI code
		//because the following do not exist in real db table
		//and are individual arrays
		public string SessionDocTypeFieldString; //Setting For For ContentQuery TriggerType
		/// <summary>
		/// Not persisted; AddNew, LoadByPrimaryKey and Save never read or set these Session fields.
		/// </summary>
		public string SessionUserGroupSourceString; //For Extra groups for ApprovalProjectTriggerTypes
		public Guid? SessionCatalogId;
		public Guid? SessionDocTypeId;

		public const string SessionTriggerPageNo = "SessionTriggerPageNo";
		public const string SessionTriggerTextFilter = "SessionTriggerTextFilter";

		#endregion

		#region Object Utility Methods

		/// <summary>
		/// Type and SubType start blank, so ActiveTriggerType has no real type until a caller sets
		/// Type. Nested subclasses, whose runtime type has a declaring type, skip both the IsNew
		/// flag and type registration.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			this.Type = "";
			this.SubType = "";
			this.IsScheduled = false;

			if (this.GetType().DeclaringType == null)
			{
				this.IsNew = true;

				if (this.Types.Count == 0)
				{
					this.AddTriggerTypes();
				}
			}
		}
		/// <summary>
		/// Trigger types are registered even when the load fails. The original values are captured
		/// only on success, after registration, because ActiveTriggerType resolves against Types.
		/// </summary>
		public override bool LoadByPrimaryKey(Guid id)
		{
			bool loaded = base.LoadByPrimaryKey(id);

			if (this.Types.Count == 0)
			{
				this.AddTriggerTypes();
			}
			if (loaded)
			{
				this.OriginalTriggerType = this.ActiveTriggerType;
				this.OriginalCatalogId = this.CatalogId;
				this.OriginalDocTypeId = this.DocTypeId;
			}

			return loaded;
		}
		/// <summary>
		/// Rules apply only to Added and Modified rows; deleted or unchanged rows go straight to
		/// the base save.
		/// </summary>
		public override void Save()
		{
			//Assure that Catalog always equals DocType's Catalog
			if (this.es.RowState == DataRowState.Added ||
				this.es.RowState == DataRowState.Modified)
			{
				// Only a missing CatalogId is filled from the doc type; a CatalogId that is
				// already set is kept. Calling .Value throws if that doc type has no catalog.
				if (this.DocTypeId != null && this.CatalogId == null)
				{
					this.CatalogId = this.UpToDocTypeByDocTypeId.CatalogId.Value;
				}

				//Settings Record.IsScheduled
				//Convenience Field on record, for quicker queries
				//to load scheduled triggers (WorkflowRule.IsScheduled set to true).
				if (this.ActiveTriggerType.TriggerEventType == TriggerType.EventType.Scheduled)
				{
					this.IsScheduled = true;
				}
				else
				{
					this.IsScheduled = false;
				}

				//Disallow changes to Trigger's Catalog & DocType for
				//WorkflowTrigger objects related to existing rules.
				if (!this.IsNew && WorkflowRuleTriggerCollection.GetCountByWorkflowTrigger(this.Id.Value) > 0)
				{
					// The object casts force a reference comparison, so any overloaded == on
					// TriggerType is bypassed. A different Type or SubType resolves to a different
					// instance and throws.
					if (this.OriginalTriggerType != null && (object)this.ActiveTriggerType != (object)this.OriginalTriggerType)
					{
						throw new Exception(LocalizedResources.SR_WorkflowTrigger_Save_TypeSubTypePartOfRule);
					}

					// Lifted Guid? comparison: null equals null, but null against a value counts
					// as a change. For example, original catalog A and current null throws.
					if (this.CatalogId != this.OriginalCatalogId  ||
						this.DocTypeId != this.OriginalDocTypeId)
					{
						throw new Exception(LocalizedResources.SR_WorkflowTrigger_Save_CatalogDocTypePartOfRule);
					}

				}
			}

			// Runs only if none of the checks above threw, so a rejected change never reaches the
			// database.
			base.Save();
		}
		#endregion

		#region Persisted Properties

		/// <summary>
		/// Values longer than the column are cut rather than rejected. With a 50-character column,
		/// a 60-character name keeps its first 50. A null value throws on .Length.
		/// </summary>
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				int maxSize = Dravobex.ContentCentral.BusinessObjects.Common.GetColumnMaxLength(this, "Name");

				if (value.Length > maxSize)
				{
					value = value.Substring(0, maxSize);
				}

				base.Name = value;
			}
		}
		/// <summary>
		/// Same truncation rule as Name, using the Description column length.
		/// </summary>
		public override string Description
		{
			get
			{
				return base.Description;
			}
			set
			{
				int maxSize = Dravobex.ContentCentral.BusinessObjects.Common.GetColumnMaxLength(this, "Description");

				if (value.Length > maxSize)
				{
					value = value.Substring(0, maxSize);
				}

				base.Description = value;
			}
		}

		#endregion

		#region Trigger Type Settings

		/// <summary>
		/// Looks up the registered type whose Type matches exactly, then narrows it to a subtype
		/// when SubType is non-empty. If no registered type matches and SubType is empty, the
		/// result is null.
		/// </summary>
		public TriggerType ActiveTriggerType
		{
			get
			{
				if (this.Types.Count == 0)
				{
					this.AddTriggerTypes();
				}

				TriggerType activeTriggerType = this.GetTriggerType(this.Type);

				if (!string.IsNullOrEmpty(this.SubType))
				{
					activeTriggerType = activeTriggerType.GetTriggerSubType(this.SubType);
				}

				return activeTriggerType;
			}
		}
		/// <summary>
		/// Adds 25 instances, each owned by this trigger, with no duplicate guard; every caller
		/// here first checks that Types is empty.
		/// </summary>
		public void AddTriggerTypes()
		{
			Types.Add(new ApprovalProcessQuery(this, false));
			Types.Add(new CodingQueueAge(this, false));
			Types.Add(new CodingQueueArrival(this, false));
			Types.Add(new CodingQueueCommit(this, false));
			Types.Add(new CodingQueueDelete(this, false));
			Types.Add(new CodingQueueField(this, false));
			Types.Add(new CodingQueueQuery(this, false));
			Types.Add(new ContentAge(this, false));
			Types.Add(new ContentDelay(this, false));
			Types.Add(new ContentCapture(this, false));
			Types.Add(new ContentCheckIn(this, false));
			Types.Add(new ContentCheckOut(this, false));
			Types.Add(new ContentDelete(this, false));
			Types.Add(new ContentDocTypeChange(this, false));
			Types.Add(new ContentField(this, false));
			Types.Add(new ContentQuery(this, false));
			Types.Add(new ContentRevisionUpload(this, false));
			Types.Add(new QueueItems(this, false));
			Types.Add(new PacketQuery(this, false));
			Types.Add(new Reports(this, false));
			Types.Add(new SignatureQueueAge(this, false));
			Types.Add(new SystemQuery(this, false));
			Types.Add(new WorkQueueAge(this, false));
			Types.Add(new WorkQueueArrival(this, false));
			Types.Add(new WorkQueueDeparture(this, false));
		}
		/// <summary>
		/// The closure captures typeName and compares with string ==, an ordinal, case-sensitive
		/// match.
		/// </summary>
		public static Predicate<TriggerType> FindByNamePredicate(string typeName)
		{
			return delegate(TriggerType triggerType)
			{
				return triggerType.Type == typeName;
			};
		}
		/// <summary>
		/// Returns the first match in registration order, or null when none matches.
		/// </summary>
		public TriggerType GetTriggerType(string typeName)
		{
			return this.Types.Find(WorkflowTrigger.FindByNamePredicate(typeName));
		}
		#endregion

		/// <summary>
		/// The result has the form "[process or group text ]Catalog[:DocType]". For example,
		/// catalog HR and doc type Invoices with no approval link gives "HR:Invoices". An approval
		/// process wins over a process group, and a trigger with neither catalog nor doc type gives
		/// "".
		/// </summary>
		public string GetDefaultTriggerDescription()
		{
			//Used when auto creating a rule (can tell what rule was
			//before rename action)
			//Keeping it simple and readable
			//By now the Trigger Settings have verified their
			//settings

			string result = "";

			if (this.ApprovalProcessId.HasValue)
			{
				result = string.Format(LocalizedResources.SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcess,
					this.UpToApprovalProcessByApprovalProcessId.Name) + " ";
			}
			else if (this.ApprovalProcessGroupId.HasValue)
			{
				result = string.Format(LocalizedResources.SR_WorkflowTrigger_GetDefaultTriggerDescription_ApprovaProcessGroup,
					this.UpToApprovalProcessGroupByApprovalProcessGroupId.Name) + " ";
			}

			if (this.CatalogId.HasValue)
			{
				result += this.UpToCatalogByCatalogId.Name;
			}
			if (this.DocTypeId.HasValue)
			{
				if (!this.CatalogId.HasValue)
				{
					// With no CatalogId, the catalog name comes from the doc type's own catalog,
					// so the prefix is still present.
					result += this.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				}
				result = result + ":" + this.UpToDocTypeByDocTypeId.Name;
			}

			return result;
		}

		#region Copy

		/// <summary>
		/// A UI copy prefixes the name and copies related ids and Xml verbatim. A bulk copy maps
		/// every related id through objectMap, which must already hold the copies of the referenced
		/// process, group, member and field, or the lookup throws KeyNotFoundException. It then
		/// records this trigger's own mapping for later copies to use.
		/// </summary>
		public static void CreateNewFromExisting(WorkflowTrigger fromWt, Guid? newCatalogId, Guid? newDocTypeId,
			ref Dictionary<Guid,Guid> objectMap, bool isUICopy)
		{
			string copy_name = fromWt.Name;
			if (isUICopy)
			{
				copy_name = LocalizedResources.SR_CopyOfSpace + copy_name;
			}

			// Truncation happens after the prefix is added, so a long name loses its end, never
			// the prefix.
			long maxLen = Dravobex.ContentCentral.BusinessObjects.Common.GetColumnMaxLength(fromWt,"Name");

			if (copy_name.Length > maxLen)
			{
				copy_name = copy_name.Substring(0, (int)maxLen);
			}

			WorkflowTrigger b = new WorkflowTrigger();
			// AddNew marks the copy as new, so Save skips the rule-reference check.
			b.AddNew();

			if (isUICopy)
			{
				b.ApprovalProcessId = fromWt.ApprovalProcessId;
			}
			else if (fromWt.ApprovalProcessId != null)
			{
				b.ApprovalProcessId = objectMap[fromWt.ApprovalProcessId.Value];
			}

			if (isUICopy)
			{
				b.ApprovalProcessGroupId = fromWt.ApprovalProcessGroupId;
			}
			else if (fromWt.ApprovalProcessGroupId != null)
			{
				b.ApprovalProcessGroupId = objectMap[fromWt.ApprovalProcessGroupId.Value];
			}

			if (isUICopy)
			{
				b.ApprovalProcessMemberId = fromWt.ApprovalProcessMemberId;
			}
			else if (fromWt.ApprovalProcessMemberId != null)
			{
				b.ApprovalProcessMemberId = objectMap[fromWt.ApprovalProcessMemberId.Value];
			}

			// The packet template is shared rather than remapped in both modes.
			b.PacketTemplateId = fromWt.PacketTemplateId;

			// Catalog and doc type come from the caller in both modes, never from the source
			// trigger.
			b.CatalogId = newCatalogId;
			b.DocTypeId = newDocTypeId;

			if (isUICopy)
			{
				b.DocTypeFieldId = fromWt.DocTypeFieldId;
			}
			else if (fromWt.DocTypeFieldId != null)
			{
				b.DocTypeFieldId = objectMap[fromWt.DocTypeFieldId.Value];
			}

			b.Description = fromWt.Description;

			if (!isUICopy)
			{
				// UI copies leave DisableUIEdit at its default so the copy stays editable. Calling
				// .Value throws if the source value is null; the same applies to IsScheduled.
				b.DisableUIEdit = fromWt.DisableUIEdit.Value;
			}
			b.IsScheduled = fromWt.IsScheduled.Value;
			b.Name = copy_name;
			b.ProcessInterval = fromWt.ProcessInterval;
			b.ProcessStartDay = fromWt.ProcessStartDay;
			b.ProcessStartHour = fromWt.ProcessStartHour;
			b.ProcessStartMinute = fromWt.ProcessStartMinute;
			b.SubType = fromWt.SubType;
			b.Type = fromWt.Type;

			if (isUICopy)
			{
				b.Xml = fromWt.Xml;
			}
			else if (!string.IsNullOrEmpty(fromWt.Xml))
			{
				// Ids inside the settings Xml are rewritten through the same map, keeping them
				// consistent with the remapped columns.
				b.Xml = DocType.CopyXml(fromWt.Xml, objectMap);
			}

			// The first save gives b an Id, which the map entry and the child rows below need.
			b.Save();

			// Dictionary.Add throws if this source trigger was already mapped, so each trigger can
			// be copied only once per map.
			objectMap.Add(fromWt.Id.Value, b.Id.Value);

			// User and group ids are copied unchanged, because they point to users and groups
			// outside the copied structure.
			foreach (WorkflowTriggerUser db_user in fromWt.WorkflowTriggerUserCollectionByWorkflowTriggerId)
			{
				WorkflowTriggerUser wttUser = b.WorkflowTriggerUserCollectionByWorkflowTriggerId.AddNew();
				wttUser.UserId = db_user.UserId.Value;
			}
			foreach (WorkflowTriggerGroup db_group in fromWt.WorkflowTriggerGroupCollectionByWorkflowTriggerId)
			{
				WorkflowTriggerGroup wttGroup = b.WorkflowTriggerGroupCollectionByWorkflowTriggerId.AddNew();
				wttGroup.GroupId = db_group.GroupId.Value;
			}

			//Save TriggerUsers and TriggerGroups before assigning them to the
			//ApprovalProcessGroup, so we don't try to cascade save and try to
			//get them to also attach to the ProcessGroup
			b.Save();


			#region Set any Approval Project fields for the new Project from the old project
			// Points the already-copied approval objects back at this new trigger, replacing their
			// references to the source trigger. Each referencing object must have a map entry; if
			// its copy fails to load, that object is skipped without error.
			if (!isUICopy)
			{
				foreach (ApprovalProcess int_ap in fromWt.ApprovalProcessCollectionByDeadlineWorkflowTriggerId)
				{
					ApprovalProcess copyTo = new ApprovalProcess();
					if (copyTo.LoadByPrimaryKey(objectMap[int_ap.Id.Value]))
					{
						copyTo.DeadlineWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcess int_ap in fromWt.ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId)
				{
					ApprovalProcess copyTo = new ApprovalProcess();
					if (copyTo.LoadByPrimaryKey(objectMap[int_ap.Id.Value]))
					{
						copyTo.AutoStartCaptureWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcess int_ap in fromWt.ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId)
				{
					ApprovalProcess copyTo = new ApprovalProcess();
					if (copyTo.LoadByPrimaryKey(objectMap[int_ap.Id.Value]))
					{
						copyTo.AutoStartArrivalWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcessGroup int_apg in fromWt.ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId)
				{
					ApprovalProcessGroup copyTo = new ApprovalProcessGroup();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apg.Id.Value]))
					{
						copyTo.AutoStartCaptureWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcessGroup int_apg in fromWt.ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId)
				{
					ApprovalProcessGroup copyTo = new ApprovalProcessGroup();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apg.Id.Value]))
					{
						copyTo.AutoStartArrivalWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcessGroup int_apg in fromWt.ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId)
				{
					ApprovalProcessGroup copyTo = new ApprovalProcessGroup();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apg.Id.Value]))
					{
						copyTo.AutoStartUpdateWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcessMember int_apm in fromWt.ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId)
				{
					ApprovalProcessMember copyTo = new ApprovalProcessMember();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apm.Id.Value]))
					{
						copyTo.DeadlineWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
				foreach (ApprovalProcessMember int_apm in fromWt.ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId)
				{
					ApprovalProcessMember copyTo = new ApprovalProcessMember();
					if (copyTo.LoadByPrimaryKey(objectMap[int_apm.Id.Value]))
					{
						copyTo.ArrivalWorkflowTriggerId = b.Id.Value;
						copyTo.Save();
					}
				}
			}
			#endregion
		}

		#endregion

		#region Service Commands

		/// <summary>
		/// Discards the success flag; use the Try overload when the outcome matters.
		/// </summary>
		public static void CreateContentCaptureServiceCommand(Guid documentId,
			Guid? catalogId, Guid? docTypeId,
			TriggerType.CaptureSourceType captureSource, string fileName,
			Dictionary<Guid, string> fieldsById,
			Dictionary<Guid, Guid> apGroupsById, Dictionary<Guid, Guid> apGroupUsersByGroupId,
			Guid? userId, bool skipWorkflowEvent, ContentCentralEdition edition)
		{
			TryCreateContentCaptureServiceCommand(documentId, catalogId, docTypeId,
				captureSource, fileName, fieldsById, apGroupsById, apGroupUsersByGroupId,
				userId, skipWorkflowEvent, edition);
		}

		/// <summary>
		/// Passes a null service command id, leaving the choice of id to the trigger type.
		/// </summary>
		public static bool TryCreateContentCaptureServiceCommand(Guid documentId,
			Guid? catalogId, Guid? docTypeId,
			TriggerType.CaptureSourceType captureSource, string fileName,
			Dictionary<Guid, string> fieldsById,
			Dictionary<Guid, Guid> apGroupsById, Dictionary<Guid, Guid> apGroupUsersByGroupId,
			Guid? userId, bool skipWorkflowEvent, ContentCentralEdition edition)
		{
			return TryCreateContentCaptureServiceCommand(documentId, catalogId, docTypeId,
				captureSource, fileName, fieldsById, apGroupsById, apGroupUsersByGroupId,
				userId, skipWorkflowEvent, edition, null);
		}

		/// <summary>
		/// A suppressed event and an edition other than Enterprise or Hosting both report success
		/// without creating anything. Otherwise the result comes from the trigger type's
		/// TryCreateServiceCommand.
		/// </summary>
		public static bool TryCreateContentCaptureServiceCommand(Guid documentId,
			Guid? catalogId, Guid? docTypeId,
			TriggerType.CaptureSourceType captureSource, string fileName,
			Dictionary<Guid, string> fieldsById,
			Dictionary<Guid, Guid> apGroupsById, Dictionary<Guid, Guid> apGroupUsersByGroupId,
			Guid? userId, bool skipWorkflowEvent, ContentCentralEdition edition, Guid? serviceCommandId)
		{
			// do not launch the workflow event if it is suppressed
			if (skipWorkflowEvent)
			{
				return true;
			}
			
			switch (edition)
			{
				case ContentCentralEdition.Enterprise:
				case ContentCentralEdition.Hosting:
					ContentCapture.DocType wtDocType = new ContentCapture.DocType(null, false);
					Dictionary<string, string> parameters = BuildContentCaptureParameters(catalogId, docTypeId,
						captureSource, fileName, fieldsById,
						apGroupsById, apGroupUsersByGroupId, userId);
					return wtDocType.TryCreateServiceCommand(documentId, true, false, parameters,
						serviceCommandId);
				default:
					break;
			}

			return true;
		}


		/// <summary>
		/// Builds the same parameters but returns the command from BuildServiceCommand. No skip
		/// flag or edition check applies here, so the caller decides whether to use it.
		/// </summary>
		internal static ServiceCommand BuildContentCaptureServiceCommand(Guid documentId,
			Guid? catalogId, Guid? docTypeId,
			TriggerType.CaptureSourceType captureSource, string fileName,
			Dictionary<Guid, string> fieldsById,
			Dictionary<Guid, Guid> apGroupsById, Dictionary<Guid, Guid> apGroupUsersByGroupId,
			Guid? userId, Guid serviceCommandId)
		{
			ContentCapture.DocType wtDocType = new ContentCapture.DocType(null, false);
			Dictionary<string, string> parameters = BuildContentCaptureParameters(catalogId, docTypeId,
				captureSource, fileName, fieldsById,
				apGroupsById, apGroupUsersByGroupId, userId);
			return wtDocType.BuildServiceCommand(documentId, true, false, parameters, serviceCommandId);
		}

		/// <summary>
		/// Ids are written in "N" form, 32 hex digits without hyphens, and are left out when null.
		/// CaptureFormat is the file extension, so "scan.pdf" gives ".pdf" and a name without an
		/// extension gives "".
		/// </summary>
		private static Dictionary<string, string> BuildContentCaptureParameters(Guid? catalogId, Guid? docTypeId,
			TriggerType.CaptureSourceType captureSource, string fileName,
			Dictionary<Guid, string> fieldsById,
			Dictionary<Guid, Guid> apGroupsById, Dictionary<Guid, Guid> apGroupUsersByGroupId,
			Guid? userId)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			
			if (catalogId.HasValue)
			{
				parameters.Add("CatalogId", catalogId.Value.ToString("N"));
			}
			if (docTypeId.HasValue)
			{
				parameters.Add("DocTypeId", docTypeId.Value.ToString("N"));
			}
			if(userId.HasValue)
			{
				parameters.Add("UserId", userId.Value.ToString("N"));
			}
			parameters.Add("CaptureSource", captureSource.ToString());
			parameters.Add("CaptureFormat",
				Path.GetExtension(fileName));
			parameters.Add("DocTypeFieldValues",
				Document.FieldsByIdToXml(fieldsById));
			parameters.Add("ApprovalProcesses",
				Document.ApprovalProcessesToXml(apGroupsById, apGroupUsersByGroupId));

			return parameters;
		}
		
		/// <summary>
		/// Builds the same parameter set as BuildContentCaptureParameters, but inline, and passes
		/// the reversed flag pair to CreateServiceCommand. It returns nothing and gives no outcome
		/// to the caller.
		/// </summary>
		public static void CreateCodingQueueArrivalServiceCommand(Guid psdId,
			Guid? catalogId, Guid? docTypeId,
			TriggerType.CaptureSourceType captureSource, string fileName,
			Dictionary<Guid, string> fieldsById,
			Dictionary<Guid, Guid> apGroupsById, Dictionary<Guid, Guid> apGroupUsersByGroupId,
			Guid? userId, bool skipWorkflowEvent, ContentCentralEdition edition)
		{
			if (skipWorkflowEvent)
			{
				return;
			}
			
			switch (edition)
			{
				case ContentCentralEdition.Enterprise:
				case ContentCentralEdition.Hosting:
					CodingQueueArrival.DocType wtCodingQueueArrivalDocType = new CodingQueueArrival.DocType(null, false);

					Dictionary<string, string> parameters = new Dictionary<string, string>();
					
					if (catalogId.HasValue)
					{
						parameters.Add("CatalogId", catalogId.Value.ToString("N"));
					}
					if (docTypeId.HasValue)
					{
						parameters.Add("DocTypeId", docTypeId.Value.ToString("N"));
					}
					if(userId.HasValue)
					{
						parameters.Add("UserId", userId.Value.ToString("N"));
					}
					parameters.Add("CaptureSource", captureSource.ToString());
					parameters.Add("CaptureFormat",
						Path.GetExtension(fileName));
					parameters.Add("DocTypeFieldValues",
						Document.FieldsByIdToXml(fieldsById));
					parameters.Add("ApprovalProcesses",
						Document.ApprovalProcessesToXml(apGroupsById, apGroupUsersByGroupId));

					wtCodingQueueArrivalDocType.CreateServiceCommand(psdId, false, true, parameters);
					break;
				default:
					break;
			}
		}

		#endregion

		#region AutoCreate Possible Rules



		/// <summary>
		/// Creating a possible rule should set the Name and any other
		/// fields needed for the 'Possible' rule to be saved.
		/// 
		/// This method is intended to create the trigger, set its
		/// initial type and subtype settings, and settings that can
		/// be prefilled and saved without dialog interaction.
		/// </summary>
		public void SetValuesForApprovalProcessDeadlineMessage(string name, string description,
							ApprovalProcess approvalProcess, Guid? approvalProcessMemberId,
							int deadlineMultiplier, WorkflowRule.AgeIntervalType deadlineInterval,
							int scheduleResetMultiplier, WorkflowRule.AgeIntervalType scheduleResetInterval)
		{
			// Type and SubType must be set before this call, because the final step dispatches
			// through ActiveTriggerType. The approval process's doc type must have a catalog, or
			// .Value throws.
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			this.CatalogId = approvalProcess.UpToDocTypeByDocTypeId.CatalogId.Value;
			this.DocTypeId = approvalProcess.DocTypeId.Value;
			this.ApprovalProcessId = approvalProcess.Id.Value;
			if (approvalProcessMemberId != null)
			{
				this.ApprovalProcessMemberId = approvalProcessMemberId.Value;
			}

			// Runs on a quarter-hour interval starting at minute 1; the age and reset values go
			// into the type's own settings.
			this.ProcessInterval = WorkflowRule.ProcessIntervalType.QuarterHour.ToString();
			this.ProcessStartMinute = 1;

			this.ActiveTriggerType.SetAgeAndScheduleResetForApprovalProcess(deadlineMultiplier, deadlineInterval,
				scheduleResetMultiplier, scheduleResetInterval);
		}

		public void SetValuesForApprovalProcessArrivalMessage(string name, string description,
							ApprovalProcess approvalProcess, Guid approvalProcessMemberId)
		{
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			this.CatalogId = approvalProcess.UpToDocTypeByDocTypeId.CatalogId.Value;
			this.DocTypeId = approvalProcess.DocTypeId.Value;
			this.ApprovalProcessId = approvalProcess.Id.Value;

			// Stage-change settings are applied before the member id is assigned, so this call
			// sees the trigger with catalog, doc type and process already set.
			this.ActiveTriggerType.SetStageChangeForApprovalProcess(TriggerType.StageChangeEvaluationType.ArrivalToStage);

			this.ApprovalProcessMemberId = approvalProcessMemberId;
		}

		public void SetValuesForContentCaptureAutoStart(string name, string description, Guid catalogId, Guid docTypeId)
		{
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			this.CatalogId = catalogId;
			this.DocTypeId = docTypeId;

			// Only catalog and doc type are set, with no approval link, before the type applies
			// its auto-start capture options.
			this.ActiveTriggerType.SetContentCaptureOptionsForAutoStart();
		}

		public void SetValuesForAPAssignmentUpdateAutoStart(string name, string description,
							ApprovalProcessGroup approvalProcessGroup)
		{
			this.DisableUIEdit = true;

			this.Name = name;
			this.Description = description;

			this.CatalogId = approvalProcessGroup.UpToDocTypeByDocTypeId.CatalogId.Value;
			this.DocTypeId = approvalProcessGroup.DocTypeId.Value;
			this.ApprovalProcessGroupId = approvalProcessGroup.Id.Value;

			// Links the trigger to the process group rather than a single process; the catalog is
			// taken from the group's doc type.
			this.ActiveTriggerType.SetAPAssignmentUpdateOptionsForAutoStart();			
		}

		#endregion

		#region CCE Specific Properties

		/// <summary>
		/// Loads lazily on first get, on the trigger's own connection, and registers the collection
		/// for saving after this trigger is saved. When Id is null, the collection stays empty and
		/// unqueried, with no foreign key hookup.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId
		{
			get
			{
				if(this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId == null)
				{
					this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId", this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId);
	
					if (this.Id != null)
					{
						this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId.Query.Where(this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId.Query.AutoStartArrivalWorkflowTriggerId == this.Id);
						// Once loaded, the foreign key entry below makes newly added items receive
						// this trigger's Id as their AutoStartArrivalWorkflowTriggerId.
						this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId.Query.Load();
			
						// Auto-hookup Foreign Keys
						this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId.fks.Add("AutoStartArrivalWorkflowTriggerId", this.Id);
					}
				}

				return this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId;
			}
			
			set
			{
				// Only null is accepted; assigning null drops the cached collection.
				if (value != null) throw new Exception("'value' Must be null");
				
				if(this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId != null) 
				{ 
					// Removing the post-save entry and clearing the field means the next get
					// reloads from the database, and unsaved changes in the old collection are no
					// longer saved with the trigger.
					this.RemovePostSave("ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId"); 
					this._ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId = null;
					
					this.OnPropertyChanged("ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId");
				} 
			} 			
		}
		private ApprovalProcessCollection _ApprovalProcessCollectionByAutoStartArrivalWorkflowTriggerId;

		private ApprovalProcessCollection _ApprovalProcessCollectionByAutoStartCaptureWorkflowTriggerId;
		private ApprovalProcessCollection _ApprovalProcessCollectionByDeadlineWorkflowTriggerId;
		private ApprovalProcessGroupCollection _ApprovalProcessGroupCollectionByAutoStartArrivalWorkflowTriggerId;
		private ApprovalProcessGroupCollection _ApprovalProcessGroupCollectionByAutoStartCaptureWorkflowTriggerId;
		private ApprovalProcessGroupCollection _ApprovalProcessGroupCollectionByAutoStartUpdateWorkflowTriggerId;
		private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByArrivalWorkflowTriggerId;
		private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByDeadlineWorkflowTriggerId;
		private WorkflowRuleTriggerCollection _WorkflowRuleTriggerCollectionByWorkflowTriggerId;
		private WorkflowTriggerGroupCollection _WorkflowTriggerGroupCollectionByWorkflowTriggerId;
		private WorkflowTriggerUserCollection _WorkflowTriggerUserCollectionByWorkflowTriggerId;

		#endregion
		
		#region Query Logic
		#region Grid support
		private WorkflowTriggerQuery query;
		#endregion
		#endregion


	}
}
