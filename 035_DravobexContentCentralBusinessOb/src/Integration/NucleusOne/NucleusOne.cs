/*
 * Migrates a local document repository into a Nucleus One organization in stages, recording
 * progress in a Settings object so each stage can resume after a break or an error. Catalogs
 * become projects and doc type fields become project fields first, then users become organization
 * members, then documents are uploaded one at a time. The step name in CurrentMigrationStep moves
 * from catalogs to users to documents, then to completion and finalization. Static setup methods
 * create hidden verification doc type fields and scheduled workflow rules whose actions drive
 * document export, verification and finalization. Each uploaded document carries its local ID and
 * a verification group; documents found again in Nucleus One by group are marked verified and
 * counted toward completion. Finalization deletes the helper fields and workflow items and strips
 * the ID suffixes from project field names.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using System.Linq;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.NucleusOne;
using Dravobex.NucleusOneDotNetSdk;
using Dravobex.NucleusOneDotNetSdk.Model;
using Dravobex.NucleusOneDotNetSdk.Hierarchy;
using System.Configuration;

using N1Project = Dravobex.NucleusOneDotNetSdk.Model.OrganizationProject;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne
{
	/// <summary>
	/// Each instance binds one API key and one destination organization; the static members hold
	/// naming rules and workflow setup shared by all instances.
	/// </summary>
	public class NucleusOne
	{
		#region Fields

		/// <summary>
		/// Task progress objects are read from this object, changed, and recorded by assigning the
		/// property again; several methods save only at chosen points, so unsaved changes are lost
		/// if the process stops.
		/// </summary>
		private readonly Settings _settings;

		private readonly string _apiKey;
		private readonly string _destinationN1OrgId;
		private readonly string _destinationN1OrgName;

		private readonly NucleusOneApp _n1App;
		private readonly NucleusOneAppOrganization _n1AppOrg;
		private readonly OrganizationForClient _n1Org;

		/// <summary>
		/// Event log source for every full exception text written by this class.
		/// </summary>
		private const string EventSourceName = "AdmCCWorkflowSvc";

		/// <summary>
		/// Matches a project field name made of any text, the separator " - ", and a trailing
		/// dashed GUID, for example "Invoice Number - 1b4e28ba-2fa1-11d2-883f-0016d3cca427": group
		/// 1 is "Invoice Number" and group 3 is the GUID. Finalization uses group 3 to decide
		/// whether to strip the suffix.
		/// </summary>
		private static readonly Regex _targetN1FieldNameRegex = new Regex(@"(^.+)( - )([a-fA-F0-9]{8}-(?:[a-fA-F0-9]{4}-){3}[a-fA-F0-9]{12}$)", RegexOptions.Compiled);

		/// <summary>
		/// Hidden doc type field holding a document's migration state, using the values in
		/// CCVerificationDocTypeFieldValue.
		/// </summary>
		private const string CCNeedsVerificationDocTypeFieldName = "MigratedToN1_NeedsVerification";
		/// <summary>
		/// Hidden doc type field holding the verification group number; it is also sent to Nucleus
		/// One, where the verification step searches on it.
		/// </summary>
		private const string CCAndN1VerificationGroupDocTypeFieldName = "MigratedToN1_VerificationGroup";
		/// <summary>
		/// An empty value means not yet uploaded, "1" means uploaded and waiting for verification,
		/// and "2" means found again in Nucleus One.
		/// </summary>
		private class CCVerificationDocTypeFieldValue
		{
			public const string NotMigrated = "";
			public const string NeedsVerification = "1";
			public const string Verified = "2";
		}
		/// <summary>
		/// Workflow name under which admin messages are sent.
		/// </summary>
		private const string WorkflowNameForInternalMessages = "Content Central to Nucleus One Migration";

		/// <summary>
		/// Plain name of the project field holding the local document ID; the project field itself
		/// is created under the suffixed effective name below.
		/// </summary>
		private const string N1ContentCentralDocIdFieldName = "Content Central Document ID";
		/// <summary>
		/// Effective project field name for the document ID, computed once in the static
		/// constructor.
		/// </summary>
		private static readonly string N1ContentCentralDocIdFieldName_EffectiveName;

		/// <summary>
		/// Effective project field name for the verification group; while it is still null,
		/// GetEffectTargetN1FieldName builds the name the normal way.
		/// </summary>
		private static readonly string N1ContentCentralVerificationGroupFieldName_EffectiveName;

		/// <summary>
		/// These descriptions are both saved on workflow items and used to find and delete them, so
		/// changing one means items saved under the old text are no longer found by the delete
		/// step.
		/// </summary>
		private const string Task_DocsAndFolders_WorkflowDescription = "Nucleus One Migration - Global Content Export";
		private const string Task_MigrationVerification_WorkflowDescription = "Nucleus One Migration - Global Content Export Verification";
		private const string Task_MigrationFinalization_WorkflowDescription = "Nucleus One Migration - Finalization";

		#endregion
		#region Constructors

		/// <summary>
		/// Computes both effective names with an empty conflict dictionary, so neither gets a
		/// "(Local: ...)" part. The verification group name must be computed while its own static
		/// field is still null, otherwise GetEffectTargetN1FieldName would return that null field.
		/// </summary>
		static NucleusOne()
		{
			N1ContentCentralDocIdFieldName_EffectiveName = GetEffectTargetN1FieldName(BuildContentCentralDocIdField(), new System.Collections.Generic.Dictionary<Guid, DocTypeField>());

			N1ContentCentralVerificationGroupFieldName_EffectiveName = GetEffectTargetN1FieldName(BuildContentCentralVerificationGroupField(), new System.Collections.Generic.Dictionary<Guid, DocTypeField>());

			// Blocks type initialization until the SDK is initialized; a failure surfaces as an
			// AggregateException inside a TypeInitializationException on first use of the class.
			Task.Run(() => NucleusOneDotNetSdk.NucleusOne.InitializeSdk()).Wait();
		}

		/// <summary>
		/// Builds the API client and organization handle from settings. A missing organization is
		/// only logged, so construction still succeeds.
		/// </summary>
		public NucleusOne(Settings settings)
		{
			_settings = settings;

			_apiKey = _settings.ApiKey;
			_destinationN1OrgId = _settings.DestinationN1OrgId;
			_destinationN1OrgName = _settings.DestinationN1OrgName;

			_n1App = GetStandardApp(_apiKey);
			_n1AppOrg = _n1App.Organization(_destinationN1OrgId);
			// Result blocks on the lookup, and any failure comes out wrapped in an
			// AggregateException.
			_n1Org = N1OrganizationManager.GetById(_n1App, _destinationN1OrgId).Result;
			if (_n1Org is null)
			{
				var error = new Exception($"Unable to locate the configured target organization \"{_destinationN1OrgName}\" in Nucleus One.");
				LogGeneralMigrationError(error);
			}
		}

		#endregion
		#region Public Static Methods

		/// <summary>
		/// Global verification fields are made first because the per-doc-type copies link to them.
		/// The fields are then added to every doc type of every catalog, and the export and
		/// verification rules are rebuilt around the global needs-verification field.
		/// </summary>
		public static void CreateMigrationWorkflowRules(Guid integrationApplicationId)
		{
			var globalMigrationVerificationDocTypeFields = EnsureGlobalMigrationVerificationDocTypeFieldsExist();

			CatalogCollection catalogs = new CatalogCollection();

			if (catalogs.LoadAll())
			{
				foreach (Catalog catalog in catalogs)
				{
					DocTypeCollection docTypes = new DocTypeCollection();
					if (docTypes.LoadByCatalogId(catalog.Id.Value))
					{
						AddMigrationVerificationDocTypeFieldsToDocTypes(docTypes);
					}
				}
			}

			// First throws if the ensure step returned no field with this name.
			var dtfNeedsVerification = globalMigrationVerificationDocTypeFields.First(x => x.Name == CCNeedsVerificationDocTypeFieldName);

			CreateContentQueryWorkflowRuleForDocumentMigration(integrationApplicationId, dtfNeedsVerification.Id.Value);
			CreateContentQueryWorkflowRuleForMigrationVerification(integrationApplicationId, dtfNeedsVerification.Id.Value);
		}

		/// <summary>
		/// Adds any missing per-doc-type verification fields to each doc type in the collection.
		/// </summary>
		private static void AddMigrationVerificationDocTypeFieldsToDocTypes(DocTypeCollection docTypes)
		{
			foreach (DocType docType in docTypes)
			{
				//Create the field if it doesn't already exist.
				EnsureDocumentMigrationVerificationDocTypeFieldsExist(docType.Id.Value);
			}
		}

		/// <summary>
		/// Rebuilds the scheduled export rule. Its trigger selects documents whose
		/// needs-verification field lacks a value, which is the not-yet-uploaded state. Once
		/// MigrateDocument sets the field to "1", that document drops out of this query.
		/// </summary>
		private static void CreateContentQueryWorkflowRuleForDocumentMigration(Guid integrationApplicationId, Guid migrationDocumentMigratedDocTypeFieldId)
		{
			// Removes items from earlier runs so rerunning setup replaces the rule instead of
			// adding a second one.
			DeleteExistingWorkflowItemsMatchingDescription(Task_DocsAndFolders_WorkflowDescription);

			var trigger = new WorkflowTrigger
			{
				Type = typeof(WorkflowTrigger.ContentQuery).Name,
				SubType = typeof(WorkflowTrigger.ContentCapture.Global).Name,
				IsScheduled = true,
				DisableUIEdit = true,
				ProcessInterval = WorkflowRule.ProcessIntervalType.Minute.ToString(),
				Xml = "<TriggerDetails>" +
				string.Format("<IdContentQueryType>{0}</IdContentQueryType>", WorkflowTrigger.TriggerType.ContentQueryType.FieldValue) +
				string.Format("<IdContentQueryReturnType>{0}</IdContentQueryReturnType>", WorkflowTrigger.TriggerType.ContentQueryReturnType.All) +
				string.Format("<IdDocTypeFieldEvaluationType>{0}</IdDocTypeFieldEvaluationType>", WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.LacksValue) +
				string.Format("<IdCaptureFormatType>{0}</IdCaptureFormatType>", WorkflowTrigger.TriggerType.CaptureFormatType.All) +
				"<IdScheduleResetMultiplier>5</IdScheduleResetMultiplier>" +
				string.Format("<IdScheduleResetInterval>{0}</IdScheduleResetInterval>", WorkflowRule.AgeIntervalType.Minute) +
				"</TriggerDetails>",
				DocTypeFieldId = migrationDocumentMigratedDocTypeFieldId,
				Name = "Nucleus One Migration - All Content",
				Description = Task_DocsAndFolders_WorkflowDescription,
			};

			// Saving assigns the Id that CreateWorkflowRuleFromTriggerAndAction links to, so
			// trigger and action must both be saved first.
			trigger.Save();

			var action = new WorkflowAction
			{
				Name = "Nucleus One Migration - Content - Export",
				Description = Task_DocsAndFolders_WorkflowDescription,
				Type = "ContentExport",
				Global = true,
				DisableUIEdit = true,
				Xml =
				"<ActionDetails>" +
				"<IdXmlSchema>None</IdXmlSchema>" +
				string.Format("<IdContentExport_Destination>{0}</IdContentExport_Destination>", WorkflowAction.ActionType.ContentExportDestination.NucleusOne) +
				"</ActionDetails>",
				HideFromDocTypeScope = true,
				IntegrationApplicationId = integrationApplicationId
			};

			action.Save();

			CreateWorkflowRuleFromTriggerAndAction(Task_DocsAndFolders_WorkflowDescription, trigger, action);
		}

		/// <summary>
		/// Rebuilds the scheduled verification rule. Its trigger selects documents whose
		/// needs-verification field equals "1", and its action runs the document migration
		/// verification handler.
		/// </summary>
		private static void CreateContentQueryWorkflowRuleForMigrationVerification(Guid integrationApplicationId, Guid migrationNeedsVerificationDocTypeFieldId)
		{
			DeleteExistingWorkflowItemsMatchingDescription(Task_MigrationVerification_WorkflowDescription);

			var trigger = new WorkflowTrigger
			{
				Type = typeof(WorkflowTrigger.ContentQuery).Name,
				SubType = typeof(WorkflowTrigger.ContentCapture.Global).Name,
				IsScheduled = true,
				DisableUIEdit = true,
				ProcessInterval = WorkflowRule.ProcessIntervalType.Minute.ToString(),
				Xml = "<TriggerDetails>" +
				string.Format("<IdContentQueryType>{0}</IdContentQueryType>", WorkflowTrigger.TriggerType.ContentQueryType.FieldValue) +
				string.Format("<IdContentQueryReturnType>{0}</IdContentQueryReturnType>", WorkflowTrigger.TriggerType.ContentQueryReturnType.All) +
				string.Format("<IdDocTypeFieldEvaluationType>{0}</IdDocTypeFieldEvaluationType>", WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.Selected) +
				string.Format("<IdDocTypeFieldNumericType>{0}</IdDocTypeFieldNumericType>", WorkflowTrigger.TriggerType.DocTypeFieldTextType.Equals) +
				string.Format("<IdDocTypeFieldValue IdDocTypeFieldId=\"{0:N}\">{1}</IdDocTypeFieldValue>", migrationNeedsVerificationDocTypeFieldId, CCVerificationDocTypeFieldValue.NeedsVerification) +
				string.Format("<IdDocTypeFieldValueType>{0}</IdDocTypeFieldValueType>", WorkflowRule.DocTypeFieldValueType.TextEquals) +
				string.Format("<IdCaptureFormatType>{0}</IdCaptureFormatType>", WorkflowTrigger.TriggerType.CaptureFormatType.All) +
				"<IdScheduleResetMultiplier>5</IdScheduleResetMultiplier>" +
				string.Format("<IdScheduleResetInterval>{0}</IdScheduleResetInterval>", WorkflowRule.AgeIntervalType.Minute) +
				"</TriggerDetails>",
				DocTypeFieldId = migrationNeedsVerificationDocTypeFieldId,
				Name = "Nucleus One Migration - Docs Needing Verification",
				Description = Task_MigrationVerification_WorkflowDescription,
			};

			trigger.Save();

			var action = new WorkflowAction
			{
				Name = "Nucleus One Migration - Verification",
				Description = Task_MigrationVerification_WorkflowDescription,
				Type = "NucleusOne_DocumentMigrationVerification",
				Global = true,
				DisableUIEdit = true,
				Xml = "<ActionDetails></ActionDetails>",
				HideFromDocTypeScope = true,
				IntegrationApplicationId = integrationApplicationId
			};

			action.Save();

			CreateWorkflowRuleFromTriggerAndAction(Task_MigrationVerification_WorkflowDescription, trigger, action);
		}

		/// <summary>
		/// Rebuilds the finalization rule. Its trigger is an all-content, newest-first query with
		/// no doc type field condition, and its action runs the migration finalization handler.
		/// </summary>
		public static void CreateWorkflowRuleForMigrationFinalization(Guid integrationApplicationId)
		{
			DeleteExistingWorkflowItemsMatchingDescription(Task_MigrationFinalization_WorkflowDescription);

			var trigger = new WorkflowTrigger
			{
				Type = typeof(WorkflowTrigger.ContentQuery).Name,
				SubType = typeof(WorkflowTrigger.ContentCapture.Global).Name,
				IsScheduled = true,
				DisableUIEdit = true,
				ProcessInterval = WorkflowRule.ProcessIntervalType.Minute.ToString(),
				Xml = "<TriggerDetails>" +
				string.Format("<IdContentQueryType>{0}</IdContentQueryType>", WorkflowTrigger.TriggerType.ContentQueryType.All) +
				string.Format("<IdContentQueryReturnType>{0}</IdContentQueryReturnType>", WorkflowTrigger.TriggerType.ContentQueryReturnType.Newest) +
				string.Format("<IdCaptureFormatType>{0}</IdCaptureFormatType>", WorkflowTrigger.TriggerType.CaptureFormatType.All) +
				"<IdScheduleResetMultiplier>1</IdScheduleResetMultiplier>" +
				string.Format("<IdScheduleResetInterval>{0}</IdScheduleResetInterval>", WorkflowRule.AgeIntervalType.Minute) +
				"</TriggerDetails>",
				Name = Task_MigrationFinalization_WorkflowDescription,
				Description = Task_MigrationFinalization_WorkflowDescription,
			};

			trigger.Save();

			var action = new WorkflowAction
			{
				Name = Task_MigrationFinalization_WorkflowDescription,
				Description = Task_MigrationFinalization_WorkflowDescription,
				Type = "NucleusOne_MigrationFinalization",
				Global = true,
				DisableUIEdit = true,
				Xml = "<ActionDetails></ActionDetails>",
				HideFromDocTypeScope = true,
				IntegrationApplicationId = integrationApplicationId
			};

			action.Save();

			CreateWorkflowRuleFromTriggerAndAction(Task_MigrationFinalization_WorkflowDescription, trigger, action);
		}

		/// <summary>
		/// Deletes every workflow rule whose description matches, together with its primary trigger
		/// and all linked actions. The action IDs are collected before the rule is deleted; the
		/// rule is removed first, then the trigger, then the actions.
		/// </summary>
		private static void DeleteExistingWorkflowItemsMatchingDescription(string description)
		{
			var ruleCollection = new WorkflowRuleCollection();
			if (ruleCollection.LoadByDescription(description))
			{
				foreach (WorkflowRule existingRule in ruleCollection)
				{
					List<Guid> actionIds = new List<Guid>();
					WorkflowRule existingRuleRecord = new WorkflowRule();
					// Reloads each rule by key so its navigation properties to trigger and actions
					// can be followed.
					if (existingRuleRecord.LoadByPrimaryKey(existingRule.Id.Value))
					{
						// Null when the rule has no primary trigger link, in which case the
						// trigger deletion below is skipped.
						WorkflowTrigger existingTriggerRecord = existingRuleRecord.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId?.UpToWorkflowTriggerByWorkflowTriggerId;
						var ruleActions = existingRuleRecord.WorkflowRuleActionCollectionByWorkflowRuleId;
						foreach (WorkflowRuleAction ruleAction in ruleActions)
						{
							if (ruleAction.WorkflowActionId.HasValue)
							{
								actionIds.Add(ruleAction.WorkflowActionId.Value);
							}
						}
						existingRuleRecord.MarkAsDeleted();
						existingRuleRecord.Save();

						if (existingTriggerRecord is not null)
						{
							existingTriggerRecord.MarkAsDeleted();
							existingTriggerRecord.Save();
						}

						foreach (Guid actionId in actionIds)
						{
							var existingActionRecord = new WorkflowAction();
							// Actions that no longer load are skipped.
							if (existingActionRecord.LoadByPrimaryKey(actionId))
							{
								existingActionRecord.MarkAsDeleted();
								existingActionRecord.Save();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Saves the rule first to get its Id, then the rule-trigger link, then saves the rule
		/// again with that link as its primary trigger, and finally links the action as the first
		/// item. Each record needs an Id assigned by an earlier save, so this order cannot change.
		/// </summary>
		private static void CreateWorkflowRuleFromTriggerAndAction(string description, WorkflowTrigger trigger, WorkflowAction action)
		{
			var rule = new WorkflowRule
			{
				Enabled = true,
				DisableUIEdit = true,
				Name = description,
				Description = description,
				HideFromDocTypeScope = true
			};

			rule.Save();

			var ruleTrigger = new WorkflowRuleTrigger
			{
				WorkflowRuleId = rule.Id.Value,
				WorkflowTriggerId = trigger.Id.Value
			};
			ruleTrigger.Save();

			rule.PrimaryWorkflowRuleTriggerId = ruleTrigger.Id.Value;
			rule.Save();

			var ruleAction = new WorkflowRuleAction
			{
				WorkflowRuleId = rule.Id.Value,
				WorkflowActionId = action.Id.Value,
				ItemOrder = 1,
			};

			ruleAction.Save();
		}

		/// <summary>
		/// Runs user migration unless its task already has a completion date, then points the
		/// migration at documents.
		/// </summary>
		public bool EnsureUsersAreMigrated()
		{
			try
			{
				var task = _settings.Task_Users;
				if (!task.DateCompleted.HasValue)
				{
					// Task.Run plus Wait runs the async method to completion on this thread; its
					// failures arrive as an AggregateException.
					Task.Run(() => MigrateUsers()).Wait();
				}
			}
			catch (Exception ex)
			{
				// StoppedAtError makes admins get only one notification while the same task keeps
				// failing. MigrateUsers clears the flag after each user that gets through.
				LogGeneralMigrationError(ex);
				var task = _settings.Task_Users;
				if (!task.StoppedAtError)
				{
					task.StoppedAtError = true;
					_settings.Task_Users = task;
					NotifyAdminsOfBlockingError(ex.ToString());
				}
				throw;
			}

			// Also reached when users were already done, so every call recounts the documents.
			SetMigrationNextStepToDocsAndFolders();
			return true;
		}

		/// <summary>
		/// Sets the document task total to the current count of all documents, then records the
		/// next step name.
		/// </summary>
		private void SetMigrationNextStepToDocsAndFolders()
		{
			_settings.OperateOnTask_DocsAndFolders((task) =>
			{
				task.TotalItems = new DocumentCollection().GetCount();

				return true;
			});

			_settings.CurrentMigrationStep = "Task_DocsAndFolders";
		}

		/// <summary>
		/// Adds each local user that has an email to the organization, one request per user. Users
		/// without email are skipped and not counted during the loop. At the end, sent and
		/// completed are both set to the full user count and the completion date is saved. If
		/// loading users fails, the loop is skipped and the task is still marked complete.
		/// </summary>
		private async Task MigrateUsers()
		{
			var task = _settings.Task_Users;

			var allCCUsers = new UserCollection();
			if (allCCUsers.LoadAll() is true)
			{
				task.ItemsSent = 0;
				task.ItemsCompleted = 0;
				task.TotalItems = allCCUsers.Count;
				_settings.Task_Users = task;
				int usersMigrated = 0;
				foreach (User ccUser in allCCUsers)
				{
					if (string.IsNullOrEmpty(ccUser.Email) is false)
					{
						var organizationMember = OrganizationMember.FromApiModel(new NucleusOneDotNetSdk.ApiModel.OrganizationMember { UserEmail = ccUser.Email }, app: null);
						var member = new OrganizationMemberCollection(new[] { organizationMember }, app: null);

						try
						{
							await _n1AppOrg.AddMembers(member);
							LogUserMigrationAction(ccUser.Id!.Value, ccUser.DomainUserName, ccUser.Email);
						}
						catch (NucleusOneHttpException ex)
						{
							// A rejected key would fail every remaining user, so only Unauthorized
							// aborts the run; other HTTP errors for a single user are ignored and
							// the loop moves on. Non-HTTP exceptions are not caught here.
							if (ex.Status == HttpStatusCode.Unauthorized)
							{
								throw;
							}
						}

						task.ItemsSent = task.ItemsCompleted = ++usersMigrated;
						task.StoppedAtError = false;

						// Progress is saved every fifth user, for example after users 5, 10 and
						// 15, so a crash can lose up to four counted users.
						if (usersMigrated % 5 == 0)
						{
							_settings.Task_Users = task;
						}
					}
				}
			}
			LogGeneralMigrationMessage("User migration complete.");
			task.ItemsSent = task.ItemsCompleted = allCCUsers.Count;
			task.DateCompleted = DateTime.Now;
			_settings.Task_Users = task;
		}

		/// <summary>
		/// The base URL override comes from the appSettings key and is null when the key is not
		/// configured.
		/// </summary>
		public static NucleusOneApp GetStandardApp(string apiKey)
		{
			string apiBaseUrlOverride = ConfigurationManager.AppSettings["NucleusOneApiBaseUrlOverride"];
			return new NucleusOneApp(new NucleusOneOptions(apiBaseUrlOverride, apiKey));
		}

		/// <summary>
		/// Any exception from listing organizations counts as a failed connection; the returned
		/// list itself is ignored.
		/// </summary>
		public static async Task<bool> TestConnection(string apiKey)
		{
			var app = GetStandardApp(apiKey);
			try
			{
				var test = await app.GetOrganizations();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Uploads one document with its mapped field values into the project named after its
		/// catalog, then marks it as needing verification. It returns early without changing
		/// progress when the document's ID is already found in the project. Each stage logs its own
		/// error text and rethrows.
		/// </summary>
		public async Task MigrateDocument(Document doc, int currentItemsSentCount)
		{
			var docS = doc.DocumentS;
			string fullFilePath = GetFullFilePathFromDocumentS(docS);

			LogDocumentMigrationStartedAction(doc.Id.Value, fullFilePath);

			// Integer division puts consecutively sent documents into groups of 24: counts 0 to 23
			// give group "0", and a count of 50 gives "2". The group is stored locally before the
			// upload so it travels with the document's fields.
			int verificationGroupNumber = currentItemsSentCount / 24;
			SetDocumentMigrationVerificationGroup(docS, verificationGroupNumber.ToString());

			OrganizationProject project;
			try
			{
				project = await GetN1OrgProjectFromDoc(doc, throwErrorIfProjectDoesNotExist: true);
			}
			catch (Exception ex)
			{
				LogDocumentMigrationError(doc.Id.Value, fullFilePath, ex, "The error occurred while locating the Nucleus One project.");
				throw;
			}

			var n1AppProj = new NucleusOneAppProject(_n1AppOrg, project.Id);
			await N1ProjectMemberManager.EnsureUserIsProjectMemberBasedOnDocument(_n1AppOrg, project, doc);

			Dictionary<string, Field> expectedN1FieldsIndexedByName;

			try
			{
				// Passing false asks for child fields rather than fields marked as folder fields.
				expectedN1FieldsIndexedByName = await N1ProjectManager.GetAllFieldsIndexedByName(n1AppProj, false);
			}
			catch (Exception ex)
			{
				LogDocumentMigrationError(doc.Id.Value, fullFilePath, ex, "The error occurred while retrieving project fields in Nucleus One.");
				throw;
			}

			try
			{
				// This lookup catches a document that was uploaded before its local status was
				// saved, so it is not uploaded a second time.
				if (await DoesDocumentExistInN1(n1AppProj, expectedN1FieldsIndexedByName, doc) is true)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				LogDocumentMigrationError(doc.Id.Value, fullFilePath, ex, "The error occurred while determining if the document had already been migrated to Nucleus One.");
				throw;
			}

			bool usedPlaceholderDocument = false;
			Stream docStream = null;
			// Set when the upload step has already logged its error, so the outer catch does not
			// log the same failure twice.
			bool failClosedOnFailures = false;
			try
			{
				try
				{
					// On a missing or unreadable file this either rethrows or returns a
					// placeholder, depending on settings.
					docStream = GetDocumentStream(fullFilePath, out usedPlaceholderDocument);
				}
				catch (Exception ex)
				{
					LogDocumentMigrationError(doc.Id.Value, fullFilePath, ex, "The error occurred while reading the document's file from disk.");
					throw;
				}
				failClosedOnFailures = false;

				try
				{
					var mimeType = Dravobex.ContentCentral.BusinessObjects.MimeType.GetMIMEType(fullFilePath);

					// Throws if the doc type lost its verification field; that field is also left
					// out of the uploaded values below.
					var dtfVerification = GetDocumentMigrationNeedsVerificationDocTypeField(doc.DocTypeId.Value, throwErrorIfNonexistant: true, catalogNameForError: docS.CatalogName, docTypeNameForError: docS.DocTypeName);

					DocumentFieldCollection docFields = doc.DocumentFieldCollectionByDocumentId;
					// Keys are project field IDs and values are lists because a multi-select field
					// can send several values.
					var documentFieldFields = new Dictionary<string, List<string>>(docFields.Count);

					// The document ID is always sent under the effective ID field. The indexer
					// throws if the project lacks that field, which catalog migration creates.
					documentFieldFields.Add(expectedN1FieldsIndexedByName[N1ContentCentralDocIdFieldName_EffectiveName].Id, new List<string> { GetDocIdAsString(doc) });

					// This conflict set decides whether a local field gets the "(Local: doc type)"
					// part, so names match the ones used when the fields were created.
					var gdtfCache = await CCFieldsManager.GetConflictingLocalAndGlobalDTFsIndexedById(CCFieldsManager.ReturnedFieldType.Local);
					foreach (DocumentField docField in docFields)
					{
						DocTypeField dtf = docField.UpToDocTypeFieldByDocTypeFieldId;

						if (dtf is not null && dtf.Id != dtfVerification.Id)
						{
							var effectiveFieldName = GetEffectTargetN1FieldName(dtf, gdtfCache);

							// Fields with no matching project field, such as those filtered out at
							// creation, are silently left out.
							if (expectedN1FieldsIndexedByName.ContainsKey(effectiveFieldName))
							{
								var n1Field = expectedN1FieldsIndexedByName[effectiveFieldName];

								documentFieldFields.Add(n1Field.Id, new List<string>(GetDocumentFieldsAsN1Values(doc, dtf)));
							}
						}
					}

					var documentTags = new HashSet<string>();
					// The doc type name is the tag; project fields carry the same doc type names
					// as their DocumentTags.
					documentTags.Add(doc.DocumentS.DocTypeName);

					NucleusOneAppDocumentFolder documentFolder;

					try
					{
						// An empty folder array means the document sits at the root, so it is
						// uploaded straight to the project.
						var folders = await N1ProjectFolderManager.RetrieveOrCreateFolderPath(n1AppProj, doc.GetLogicalRelativeFolderPathStartingBelowRoot(nullSafe: true));
						if (folders.Length > 0)
						{
							// The last returned folder is used as the upload target.
							var parentFolder = folders.Last();
							documentFolder = n1AppProj.DocumentFolder(parentFolder.Id);

							await documentFolder.UploadDocument(
								displayName: null,
								fileNameWithExtension: docS.CurrentBaseName,
								docType: mimeType,
								data: docStream,
								documentFields: documentFieldFields,
								tags: documentTags,
								searchable: true,
								showBilling: true);
						}
						else
						{
							await n1AppProj.UploadDocument(
								displayName: null,
								fileNameWithExtension: docS.CurrentBaseName,
								docType: mimeType,
								data: docStream,
								folderPath: null,
								documentFields: documentFieldFields,
								tags: documentTags,
								searchable: true,
								showBilling: true);
						}

						// Setting "1" takes the document out of the export rule's lacks-value
						// query and into the verification rule's query.
						SetThatDocumentMigrationNeedsVerification(doc, doc.DocTypeId.Value, dtfVerification);

						LogDocumentMigrationCompleteAction(doc.Id.Value, fullFilePath, usedPlaceholderDocument);
					}
					catch (Exception ex)
					{
						LogDocumentMigrationError(doc.Id.Value, fullFilePath, ex, "The error occurred while uploading the document to Nucleus One.");
						failClosedOnFailures = true;
						throw;
					}

					// ItemsSent grows only after a successful upload; an error here is logged once
					// by the outer catch.
					_settings.OperateOnTask_DocsAndFolders((task) =>
					{
						task.ItemsSent++;
						task.StoppedAtError = false;

						return true;
					});
				}
				catch (Exception ex)
				{
					if (!failClosedOnFailures)
					{
						LogDocumentMigrationError(doc.Id.Value, fullFilePath, ex);
					}
					throw;
				}
			}
			finally
			{
				// Stream disposal errors are swallowed so they cannot replace the exception
				// already propagating.
				try
				{
					docStream?.Dispose();
				}
				catch
				{
					//Hide
				}
			}
		}

		/// <summary>
		/// Verified only when the needs-verification field holds exactly "2"; throws if the field
		/// is missing from the doc type.
		/// </summary>
		private static bool IsDocumentMigrationVerified(Document doc)
		{
			var docS = doc.DocumentS;
			var dtf = GetDocumentMigrationNeedsVerificationDocTypeField(doc.DocTypeId.Value, throwErrorIfNonexistant: true, catalogNameForError: docS.CatalogName, docTypeNameForError: docS.DocTypeName);
			return doc.GetFieldData(dtf.Id!.Value) == CCVerificationDocTypeFieldValue.Verified;
		}

		/// <summary>
		/// Sets that the document needs migration verification in its migration status / verification doc property.
		/// </summary>
		/// <param name="doc">The content document.</param>
		/// <param name="docTypeId">The document type identifier.</param>
		private static void SetThatDocumentMigrationNeedsVerification(Document doc, Guid docTypeId, DocTypeField dtfMigrationVerification)
		{
			// The changed-or-not result is not needed when marking a fresh upload.
			_ = SetDocumentMigrationVerificationStatus(doc, docTypeId, dtfMigrationVerification, false);
		}

		/// <summary>
		/// Sets that the document migration is fully verified in its migration status / verification doc property.
		/// </summary>
		/// <param name="doc">The content document.</param>
		/// <param name="docTypeId">The document type identifier.</param>
		private static bool SetThatDocumentMigrationIsVerified(Document doc, Guid docTypeId, DocTypeField dtfMigrationVerification)
		{
			return SetDocumentMigrationVerificationStatus(doc, docTypeId, dtfMigrationVerification, true);
		}

		/// <summary>
		/// Writes "1" or "2" to the document's needs-verification row, creating the row if it does
		/// not exist. It returns false without saving when the value is already there, and true
		/// after a save. For example, marking verified over "1" saves "2" and returns true, and a
		/// second call returns false. Verification relies on this so each document is counted only
		/// once.
		/// </summary>
		private static bool SetDocumentMigrationVerificationStatus(Document doc, Guid docTypeId, DocTypeField dtfMigrationVerification, bool verified)
		{
			var migrationVerificationValue = verified ? CCVerificationDocTypeFieldValue.Verified : CCVerificationDocTypeFieldValue.NeedsVerification;

			var docId = doc.Id.Value;

			var existingDocField = new DocumentField();
			if (existingDocField.LoadByDocumentAndFieldName(docId, docTypeId, CCNeedsVerificationDocTypeFieldName))
			{
				var existingValue = doc.GetFieldData(existingDocField.DocTypeFieldId.Value);
				if (existingValue == migrationVerificationValue)
				{
					//No need to do anything.
					return false;
				}
			}
			else
			{
				existingDocField.AddNew();
				existingDocField.DocumentId = docId;
				existingDocField.DocTypeFieldId = dtfMigrationVerification.Id;
			}

			DocumentPropertiesCommon.SetIndexFieldData(existingDocField, dtfMigrationVerification, migrationVerificationValue, false, true);

			existingDocField.Save();

			return true;
		}

		/// <summary>
		/// Writes the group number into the document's verification group row, creating the row if
		/// needed. It always saves, even when the value is unchanged. It logs and throws when the
		/// doc type no longer has the field.
		/// </summary>
		private static void SetDocumentMigrationVerificationGroup(DocumentS docS, string verificationGroup)
		{
			var docId = docS.DocumentId.Value;
			var docTypeId = docS.DocTypeId.Value;

			DocTypeField dtfMigrationVerification = new DocTypeField();
			if (!dtfMigrationVerification.LoadByDocTypeAndName(docTypeId, CCAndN1VerificationGroupDocTypeFieldName))
			{
				var ex = new Exception($"Unable to find the migration verifications field \"{CCAndN1VerificationGroupDocTypeFieldName}\" in the Document Type \"{docS.DocTypeName}\" ({docS.DocTypeId}).  This likely means it was manually deleted.");
				LogDocumentMigrationError(docId, GetFullFilePathFromDocumentS(docS), ex);
				throw ex;
			}

			var existingDocField = new DocumentField();
			if (!existingDocField.LoadByDocumentAndFieldName(docId, docTypeId, CCAndN1VerificationGroupDocTypeFieldName))
			{
				existingDocField.AddNew();
				existingDocField.DocumentId = docId;
				existingDocField.DocTypeFieldId = dtfMigrationVerification.Id;
			}

			DocumentPropertiesCommon.SetIndexFieldData(existingDocField, dtfMigrationVerification, verificationGroup, false, true);

			existingDocField.Save();
		}

		/// <summary>
		/// Finds the oldest project named like the document's catalog. When the flag is false, a
		/// missing project yields null instead of an exception.
		/// </summary>
		private async Task<Dravobex.NucleusOneDotNetSdk.Model.OrganizationProject> GetN1OrgProjectFromDoc(Document doc, bool throwErrorIfProjectDoesNotExist)
		{
			var catalogName = doc.DocumentS.CatalogName;
			var docS = doc.DocumentS;
			var n1Project = await N1ProjectManager.GetOldestByName(_n1AppOrg, catalogName);
			if (n1Project is null)
			{
				if (throwErrorIfProjectDoesNotExist)
				{
					var ex = new Exception($"Unable to locate a Nucleus One project with the name \"{catalogName}\" under the \"{_settings.DestinationN1OrgName}\" organization.");
					LogDocumentMigrationError(doc.Id.Value, GetFullFilePathFromDocumentS(docS), ex);
					throw ex;
				}
			}
			return n1Project;
		}

		/// <summary>
		/// Combines the document folder with the current file name on disk.
		/// </summary>
		private static string GetFullFilePathFromDocumentS(DocumentS docS)
		{
			return System.IO.Path.Combine(docS.DocFolder, docS.CurrentDocName);
		}

		/// <summary>
		/// The "N" format gives 32 hex digits without hyphens. GetDocIdFromString parses only that
		/// format and throws FormatException on anything else.
		/// </summary>
		private static string GetDocIdAsString(Document doc)
		{
			return doc.Id.Value.ToString("N");
		}

		private static Guid GetDocIdFromString(string docId)
		{
			return Guid.ParseExact(docId, format: "N");
		}

		/// <summary>
		/// Reads this document's local verification group and searches its project for all
		/// documents carrying the same group. It looks for the group field among child fields
		/// first, then among parent fields, stopping when exactly one field matches. If neither
		/// pass finds exactly one, the second pass's result is kept; only an empty result throws.
		/// </summary>
		private async Task<SearchResult[]> GetAllDocumentsWithVerificationGroup(Document doc)
		{
			var docS = doc.DocumentS;
			var dtfVerificationGroup = GetDocumentMigrationVerificationGroupDocTypeField(doc.DocTypeId.Value, throwErrorIfNonexistant: true, catalogNameForError: docS.CatalogName, docTypeNameForError: docS.DocTypeName);

			var verificationGroup = doc.GetFieldData(dtfVerificationGroup.Id!.Value);

			var n1Proj = await GetN1OrgProjectFromDoc(doc, throwErrorIfProjectDoesNotExist: true);

			var n1AppProj = new NucleusOneAppProject(_n1AppOrg, n1Proj.Id);

			Dictionary<string, Field> dictN1FieldsByName = null;

			var flipChildOrParentRetrieval = 0;
			while (flipChildOrParentRetrieval < 2)
			{
				var fetchParentFields = flipChildOrParentRetrieval == 1;
				var indexWithoutFolderFieldQualification = await N1ProjectManager.GetAllFieldsIndexedByName(n1AppProj, fetchParentFields);
				dictN1FieldsByName = indexWithoutFolderFieldQualification.Where(x => x.Value.Name == N1ContentCentralVerificationGroupFieldName_EffectiveName).ToDictionary(x => x.Key, x => x.Value, StringComparer.InvariantCultureIgnoreCase);

				if (dictN1FieldsByName.Count == 1)
				{
					break;
				}
				flipChildOrParentRetrieval++;
			}
			if (dictN1FieldsByName.Count == 0)
			{
				throw new Exception($"Unable to find field \"{N1ContentCentralVerificationGroupFieldName_EffectiveName}\" in Nucleus One project \"{n1Proj.Name}\".  This likely means it was manually deleted.");
			}

			var allDocsWithSameVerificationGroup = await GetAllDocumentsWithVerificationGroup(n1AppProj, dictN1FieldsByName, verificationGroup);
			return allDocsWithSameVerificationGroup;
		}

		/// <summary>
		/// Returns null rather than an empty array when the search gives nothing, and the caller
		/// treats null as nothing to verify.
		/// </summary>
		private async Task<SearchResult[]> GetAllDocumentsWithVerificationGroup(NucleusOneAppProject n1Proj, Dictionary<string, Field> n1FieldIndex, string verificationGroup)
		{
			Dictionary<string, string> dictSearchFilters = new Dictionary<string, string> { { n1FieldIndex[N1ContentCentralVerificationGroupFieldName_EffectiveName].Id, verificationGroup } };

			var n1DocsWithSameVerificationGroup = await n1Proj.SearchAllDocuments(dictSearchFilters);
			if (n1DocsWithSameVerificationGroup?.Items.Length is null or 0)
			{
				return null;
			}

			return n1DocsWithSameVerificationGroup.Items;
		}

		/// <summary>
		/// Determines if a document that has not yet been migrated to Nucleus One has already been migrated.  This happens when a document is migrated, but the document migration status does not get saved to the CC database before the content export completes.  In such cases, the document migration status field is still empty, but the migration actually did complete.
		/// </summary>
		private async Task<bool> DoesDocumentExistInN1(NucleusOneAppProject n1Proj, Dictionary<string, Field> n1FieldIndex, Document doc)
		{
			// Searches on the effective ID field with the "N"-formatted ID; a null response makes
			// the lifted comparison false.
			Dictionary<string, string> dictSearchFilters = new Dictionary<string, string> { { n1FieldIndex[N1ContentCentralDocIdFieldName_EffectiveName].Id, GetDocIdAsString(doc) } };

			var docInN1 = await n1Proj.SearchAllDocuments(dictSearchFilters);
			return docInN1?.Items.Length > 0;
		}

		/// <summary>
		/// Opens the file read-only while allowing other readers. Any open failure is rethrown when
		/// settings say missing files are errors; otherwise a placeholder read from resources is
		/// returned and the out flag is set so the completion log says so. The caller disposes the
		/// stream.
		/// </summary>
		private Stream GetDocumentStream(string fullFilePath, out bool usedPlaceholderDocument)
		{
			usedPlaceholderDocument = false;
			try
			{
				return new FileStream(fullFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			}
			catch
			{
				if (_settings.MissingDocumentFileHandlingEnum == MissingDocumentFileHandling.Error) throw;
				usedPlaceholderDocument = true;
				var placeholderBuffer = Properties.Resources.N1MigrationMissingDocPlaceholder;
				return new MemoryStream(placeholderBuffer);
			}
		}

		/// <summary>
		/// Converts one field to upload values, with dates in yyyy-MM-dd form. Line-item fields
		/// become one value with a row per line, for example rows "A", "" and "C" give "A\n\nC".
		/// Multi-select lists split on commas and drop empty parts, so "Red,,Blue" gives "Red" and
		/// "Blue". Every other field gives one value.
		/// </summary>
		private static string[] GetDocumentFieldsAsN1Values(Document doc, DocTypeField dtf)
		{
			bool docFieldIsADropDownList = IsFieldADropDownList(dtf);

			if (dtf.IsLineItem.Value)
			{
				// The row count comes from the document, not the field, so every line-item field
				// sends the same number of rows.
				var count = doc.GetLineItemCount();

				var lines = new List<string>(count);
				for (int i = 0; i < count; i++)
				{
					lines.Add(doc.GetFieldDataForLineItems(dtf.Id.Value, i, "yyyy-MM-dd"));
				}

				return new string[] { string.Join("\n", lines) };
			}

			var data = doc.GetFieldData(dtf.Id.Value, "yyyy-MM-dd");

			if (docFieldIsADropDownList)
			{
				if (dtf.AllowMultiSelect.Value)
				{
					return data.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				}
			}

			return new[] { data };
		}

		/// <summary>
		/// The assignment inside the condition sets the out flag. Line-item fields are always Text
		/// because their rows are joined into one string; otherwise Numeric maps to Number, Date to
		/// Date, and everything else to Text.
		/// </summary>
		private string GetN1FieldTypeFromDocTypeField(DocTypeField dtf, out bool isLineItemField)
		{
			if (isLineItemField = dtf.IsLineItem.Value)
			{
				return FieldType.Text.ToString();
			}
			else switch (dtf.DataTypeEnum)
				{
					case DocTypeFieldDataType.Numeric: return FieldType.Number.ToString();
					case DocTypeFieldDataType.Date: return FieldType.Date.ToString();
					case DocTypeFieldDataType.Text:
					default:
						return FieldType.Text.ToString();
				}
		}

		#endregion

		#region Migration - Catalog - Project - DocType - Field

		/// <summary>
		/// Runs catalog and doc type migration unless it already has a completion date, then points
		/// the migration at users. The long-running break exception passes through unlogged,
		/// whether thrown directly or wrapped by Wait in an AggregateException, so the workflow can
		/// stop and resume later. Other errors are logged, flagged, reported once and rethrown.
		/// </summary>
		public bool EnsureCatalogsAndDocTypesAreMigrated()
		{
			try
			{
				var task = _settings.Task_CatalogsAndDocTypes;

				if (!task.DateCompleted.HasValue)
				{
					Task.Run(() => MigrateCatalogsAndDocTypes()).Wait();
				}
			}
			catch (WorkflowActionLongRunningOperationBreakException)
			{
				throw;
			}
			catch (AggregateException ex) when (WorkflowAction.IsAggregateExceptionWorkflowActionLongRunningOperationBreakException(ex, out var longRunningError))
			{
				throw longRunningError;
			}
			catch (Exception ex)
			{
				LogGeneralMigrationError(ex);
				var task = _settings.Task_CatalogsAndDocTypes;
				if (!task.StoppedAtError)
				{
					task.StoppedAtError = true;
					_settings.Task_CatalogsAndDocTypes = task;
					NotifyAdminsOfBlockingError(ex.ToString());
				}
				throw;
			}

			_settings.CurrentMigrationStep = "Task_Users";
			return true;
		}

		/// <summary>
		/// Makes one project per catalog and migrates its doc type fields, skipping catalogs
		/// already listed in CompletedCatalogIds. Progress is saved after each newly handled
		/// catalog. Work is capped at about 60 seconds per call by throwing the long-running break
		/// exception; the next call skips finished catalogs.
		/// </summary>
		private async Task MigrateCatalogsAndDocTypes()
		{
			try
			{
				var task = _settings.Task_CatalogsAndDocTypes;

				var catalogs = new CatalogCollection();
				if (catalogs.LoadAll() is true)
				{
					task.TotalItems = catalogs.Count;
					_settings.Task_CatalogsAndDocTypes = task;
					task.ItemsSent = task.ItemsCompleted = 0;
					DateTime loopStart = DateTime.Now;
					foreach (Catalog catalog in catalogs)
					{
						bool catalogAlreadyHandled = task.CompletedCatalogIds.Contains(catalog.Id.Value);
						if (!catalogAlreadyHandled)
						{
							var catalogName = catalog.Name;
							// Reuses the oldest project with the catalog's name before creating
							// one. The project cache is cleared after creating so later lookups
							// see the new project.
							var n1Project = await N1ProjectManager.GetOldestByName(_n1AppOrg, catalogName);
							if (n1Project is null)
							{
								n1Project = await _n1AppOrg.CreateProject(catalog.Name, null, false);
								if (n1Project is null)
								{
									throw new Exception($"Unable to find or create project \"{catalog.Name}\" in Nucleus One.");
								}
								N1ProjectManager.InvalidateProjectCache();
							}

							await MigrateDocTypeFieldsToProject(catalog, n1Project);
							LogCatalogMigrationAction(catalogName);
							task.CompletedCatalogIds.Add(catalog.Id.Value);
						}

						// Counters were reset to zero above, so both counters count every catalog
						// passed, skipped or not.
						task.ItemsSent = task.ItemsCompleted = ++task.ItemsSent;
						task.StoppedAtError = false;
						// Skipped catalogs restart the clock, so the budget covers only new work.
						// For example, with new catalogs taking 25 seconds each, the third one
						// makes the elapsed time 75 seconds and the break is thrown after its
						// progress is saved.
						if (catalogAlreadyHandled)
						{
							loopStart = DateTime.Now;
						}
						else
						{
							_settings.Task_CatalogsAndDocTypes = task;
							if ((DateTime.Now - loopStart).TotalSeconds > 60)
							{
								throw new WorkflowActionLongRunningOperationBreakException();
							}
						}
					}

					N1ProjectManager.InvalidateProjectCache();
				}
				LogGeneralMigrationMessage("Catalog & Document Type migration complete.");
				task.DateCompleted = DateTime.Now;
				_settings.Task_CatalogsAndDocTypes = task;
			}
			catch (Exception ex)
			{
				// Every exception, including the break exception, is written to the event log
				// before it is rethrown.
				EventLog.WriteEntry(EventSourceName, ex.ToString(), EventLogEntryType.Error);
				throw;
			}
		}

		/// <summary>
		/// The needs-verification field and special results fields stay local; the verification
		/// group field is sent. Names are compared exactly.
		/// </summary>
		private static bool IsOkSendDocTypeFieldToN1(DocTypeField dtf)
		{
			if (dtf.Name == CCNeedsVerificationDocTypeFieldName)
			{
				return false;
			}

			if (DocTypeField.SpecialResultsFields.Contains(dtf.Name, StringComparer.InvariantCulture))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Creates the project fields for all doc types in one catalog. Dependent fields are
		/// created after their parents so the parent's project ID is known. Fields already in the
		/// project by effective name are mapped but not changed. Each new field gets a rank,
		/// selection list items and doc type tags, and the method waits until every field is
		/// visible in the project.
		/// </summary>
		private async Task MigrateDocTypeFieldsToProject(Catalog catalog, N1Project n1Project)
		{
			var n1AppProj = new NucleusOneAppProject(_n1AppOrg, n1Project.Id);

			var docTypes = new DocTypeCollection();

			if (docTypes.LoadByCatalogId(catalog.Id.Value))
			{
				var n1FieldIndexByName = await N1ProjectManager.GetAllFieldsIndexedByName(n1AppProj, retrieveFieldsMarkedAsFolderFieldsInsteadOfChildFields: false);
				// Maps local field IDs to project fields so a dependent field can find its
				// parent's project ID.
				var n1FieldIndexByDtfId = new Dictionary<Guid, Field>(n1FieldIndexByName.Count);

				var conflictingLocalDTFsById = await CCFieldsManager.GetConflictingLocalAndGlobalDTFsIndexedById(CCFieldsManager.ReturnedFieldType.Local);

				foreach (DocType docType in docTypes)
				{
					EnsureDocumentMigrationVerificationDocTypeFieldsExist(docType.Id.Value);
				}

				// Maps each lowercased effective name to the names of the doc types containing
				// that field; the dictionary ignores case, so later lookups with the original
				// casing still match. These names become each field's DocumentTags.
				var docTypesContainingFieldByEffectiveName = docTypes
					.SelectMany(docType => docType.DocTypeFieldCollectionByDocTypeId)
					.GroupBy(dtf => GetEffectTargetN1FieldName(dtf, conflictingLocalDTFsById).ToLowerInvariant())
					.ToDictionary(
						x => x.Key,
						x => x.Select(y => y.UpToDocTypeByDocTypeId.Name).ToArray(),
						StringComparer.OrdinalIgnoreCase
					);
				// The document ID field is not a real doc type field, so it is tagged with every
				// doc type in the catalog.
				docTypesContainingFieldByEffectiveName[N1ContentCentralDocIdFieldName_EffectiveName] = docTypes.Select(x => x.Name).ToArray();

				foreach (DocType docType in docTypes)
				{
					bool isGlobalField;

					List<DocTypeField> sortedDocTypeFields = SortAccordingToFieldDependencyRecursive(docType.DocTypeFieldCollectionByDocTypeId);

					// Ranks order normal fields first, then line items, then the two verification
					// fields, each by template order, in steps of 1000. For example, two normal
					// fields and one line item rank 0, 1000 and 2000.
					var docTypeFieldRanks = docType.DocTypeFieldCollectionByDocTypeId
						.Where(obj => IsOkSendDocTypeFieldToN1(obj))
						.OrderBy(obj =>
						{
							return obj.Name == CCNeedsVerificationDocTypeFieldName || obj.Name == CCAndN1VerificationGroupDocTypeFieldName ? 2 : obj.IsLineItem.Value ? 1 : 0;
						})
						.ThenBy(obj => obj.TemplateFieldOrder)
						.Select((obj, i) => new { obj.Id, Rank = i * 1000 })
						.ToDictionary(x => x.Id, x => x.Rank);

					// The built ID field is never saved. It gets the next rank after the highest,
					// 3000 in the example above, and its effective name matches the static one as
					// long as its ID is not in the conflict set.
					DocTypeField dtfMigrationVerification = BuildContentCentralDocIdField();
					sortedDocTypeFields.Add(dtfMigrationVerification);
					docTypeFieldRanks[dtfMigrationVerification.Id.Value] = docTypeFieldRanks.Max(x => x.Value) + 1000;

					foreach (DocTypeField dtf in sortedDocTypeFields)
					{
						bool isOkSendDocTypeFieldToN1 = IsOkSendDocTypeFieldToN1(dtf);
						if (!isOkSendDocTypeFieldToN1)
						{
							continue;
						}
						var effectiveFieldName = GetEffectTargetN1FieldName(dtf, conflictingLocalDTFsById);
						// A field that already exists is recorded for parent lookup and then
						// skipped, so existing project fields keep their settings.
						if (n1FieldIndexByName.TryGetValue(effectiveFieldName, out var updateAlreadyCreatedN1Field))
						{
							n1FieldIndexByDtfId[dtf.Id.Value] = updateAlreadyCreatedN1Field;
						}

						var alreadyExisted = n1FieldIndexByName.ContainsKey(effectiveFieldName);
						if (alreadyExisted is true) continue;

						// The out value is the line-item flag, so in this loop isGlobalField means
						// line item. Line items get no selection list, are multi-line, and show 3
						// rows.
						var typeNamePossiblyQualifiedByQualifiers = GetN1FieldTypeFromDocTypeField(dtf, out isGlobalField);
						var displaySelectionList = !isGlobalField && IsFieldADropDownList(dtf);
						int rows = isGlobalField && !displaySelectionList ? 3 : 1;

						var docTypesContainingField = docTypesContainingFieldByEffectiveName.TryGetValue(effectiveFieldName, out _) ? new HashSet<string>(docTypesContainingFieldByEffectiveName[effectiveFieldName]) : null;

						var n1FieldToCreate = Field.FromApiModel(new NucleusOneDotNetSdk.ApiModel.Field
						{
							ParentFieldId = dtf.FieldChoicesDependOnDocTypeFieldId.HasValue && n1FieldIndexByDtfId.ContainsKey(dtf.FieldChoicesDependOnDocTypeFieldId.Value) ? n1FieldIndexByDtfId[dtf.FieldChoicesDependOnDocTypeFieldId.Value].Id : null,
							Name = effectiveFieldName,
							Label = string.IsNullOrEmpty(dtf.DisplayName) ? "" : dtf.DisplayName,
							Type = typeNamePossiblyQualifiedByQualifiers,
							DisplaySelectionList = displaySelectionList,
							SelectionListIsDependent = displaySelectionList && dtf.FieldChoicesDependOnDocTypeFieldId.HasValue,
							AllowMultipleLines = dtf.MultiLineText.Value | isGlobalField,
							Rows = rows,
							AllowMultipleValues = displaySelectionList && dtf.AllowMultiSelect.Value,
							AllowNewSelectionListItems = displaySelectionList && dtf.AllowNewEntry.Value,
							SaveNewSelectionListItems = displaySelectionList && dtf.AddNewEntry.Value,
							DecimalPlaces = dtf.DecimalLength.GetValueOrDefault(),
							Mask = dtf.UseCustomMask.GetValueOrDefault() ? dtf.Format : null,
							Required = dtf.RequiredEntry.GetValueOrDefault(),
							UseCreationDate = dtf.AutoCaptureDate.GetValueOrDefault(),
							DocumentTags = docTypesContainingField
						}, null);

						// The field is created first and ranked with a second update call; the
						// created copy replaces the index entries.
						var fieldCollection = await n1AppProj.CreateFields(new FieldCollection(new[] { n1FieldToCreate }, null));
						var createdN1Field = fieldCollection.Items[0];
						createdN1Field.Rank = docTypeFieldRanks[dtf.Id.Value];

						createdN1Field = await n1AppProj.UpdateField(createdN1Field);

						n1FieldIndexByName[effectiveFieldName] = createdN1Field;
						n1FieldIndexByDtfId[dtf.Id.Value] = createdN1Field;

						// Re-reading the field confirms it exists before list items are added; a
						// null read throws so a later run can retry.
						var n1Field = await n1AppProj.GetField(createdN1Field.Id);
						if (n1Field is null)
						{
							throw new Exception($"Unable to verify created field \"{n1FieldToCreate.Name}\" in Nucleus One project \"{n1Project.Name}\"; will retry shortly.");
						}

						if (displaySelectionList && dtf.FieldChoicesDependOnDocTypeFieldId.HasValue)
						{
							// Dependent list items are pairs of parent value and choice, flattened
							// from the parent value to choice group to choices mapping.
							List<KeyValuePair<string, string>> choices = new List<KeyValuePair<string, string>>();
							var dictParentChoicesByParentTriggerValue = DocTypeField.GetParentChoicesByParentTriggerValue(dtf.FieldChoicesDependOnDocTypeFieldId.Value, null, out _);
							var dictParentValueChildChoices = DocTypeField.GetSelectiveFieldChoicesByParentTriggerValue(dtf, dictParentChoicesByParentTriggerValue);
							foreach (var parentValuePair in dictParentValueChildChoices)
							{
								foreach (var choiceGroupPair in parentValuePair.Value)
								{
									foreach (var choice in choiceGroupPair.Value.FieldChoices)
									{
										choices.Add(new KeyValuePair<string, string>(choiceGroupPair.Key, choice));
									}
								}
							}
							var choicesKeyValuePair = choices;

							var n1Field_List = choicesKeyValuePair.Select(x => FieldListItem.FromApiModel(new NucleusOneDotNetSdk.ApiModel.FieldListItem { ParentValue = x.Key, Value = x.Value }, n1AppProj.App)).ToArray();
							if (n1Field_List.Length > 0)
							{
								var n1FieldWrap = new NucleusOneAppField(n1AppProj, createdN1Field.Id);
								await n1FieldWrap.AddListItems(new FieldListItemCollection(n1Field_List, n1AppProj.App));
							}
						}
						else if (displaySelectionList)
						{
							var fieldChoices = dtf.GetLocalOrSharedFieldChoices(null, null, null, false, null);
							// Every character of Environment.NewLine is a separator and empty
							// pieces are dropped, so "A\r\nB" gives "A" and "B". Plain list items
							// have no parent value.
							var choicesKeyValuePair = fieldChoices.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Select(x => new KeyValuePair<string, string>(null, x));

							var n1Field_List = choicesKeyValuePair.Select(x => FieldListItem.FromApiModel(new NucleusOneDotNetSdk.ApiModel.FieldListItem { ParentValue = x.Key, Value = x.Value }, n1AppProj.App)).ToArray();
							if (n1Field_List.Length > 0)
							{
								var n1FieldWrap = new NucleusOneAppField(n1AppProj, createdN1Field.Id);
								await n1FieldWrap.AddListItems(new FieldListItemCollection(n1Field_List, n1AppProj.App));
							}
						}
					}
				}

				await WaitForN1FieldsToFinishCreation(n1AppProj, n1FieldIndexByName);
			}
		}

		/// <summary>
		/// Orders fields depth-first from those with no dependency, placing each field before its
		/// dependents. For example, with root A, B depending on A, C depending on B, and root D,
		/// the order is A, B, C, D. A field whose parent is not in the list cannot be reached from
		/// a root and is left out of the result.
		/// </summary>
		private static List<DocTypeField> SortAccordingToFieldDependencyRecursive(List<DocTypeField> docTypeFields)
		{
			var visited = new HashSet<Guid?>(docTypeFields.Count());
			var result = new List<DocTypeField>(docTypeFields.Count());

			void Visit(DocTypeField item, List<DocTypeField> allItems)
			{
				if (!visited.Contains(item.Id))
				{
					visited.Add(item.Id);
					result.Add(item);
					foreach (var dependent in allItems.Where(i => i.FieldChoicesDependOnDocTypeFieldId == item.Id))
					{
						Visit(dependent, allItems);
					}
				}
			}

			foreach (var item in docTypeFields.Where(i => !i.FieldChoicesDependOnDocTypeFieldId.HasValue))
			{
				Visit(item, docTypeFields.ToList());
			}

			return result;
		}

		private static DocTypeField GetDocumentMigrationNeedsVerificationDocTypeField(Guid docTypeId, bool throwErrorIfNonexistant, string catalogNameForError = null, string docTypeNameForError = null)
		{
			var dtf = GetDocumentMigrationVerificationDocTypeFieldInternal(docTypeId, throwErrorIfNonexistant, catalogNameForError, docTypeNameForError, CCNeedsVerificationDocTypeFieldName);
			return dtf;
		}

		private static DocTypeField GetDocumentMigrationVerificationGroupDocTypeField(Guid docTypeId, bool throwErrorIfNonexistant, string catalogNameForError = null, string docTypeNameForError = null)
		{
			var dtf = GetDocumentMigrationVerificationDocTypeFieldInternal(docTypeId, throwErrorIfNonexistant, catalogNameForError, docTypeNameForError, CCAndN1VerificationGroupDocTypeFieldName);
			return dtf;
		}

		/// <summary>
		/// Loads the named field of the doc type; when it is missing it either throws a message
		/// naming the catalog and doc type, or returns null.
		/// </summary>
		private static DocTypeField GetDocumentMigrationVerificationDocTypeFieldInternal(Guid docTypeId, bool throwErrorIfNonexistant, string catalogNameForError, string docTypeNameForError, string fieldName)
		{
			var dtf = new DocTypeField();

			if (dtf.LoadByDocTypeAndName(docTypeId, fieldName))
			{
				return dtf;
			}
			else if (throwErrorIfNonexistant)
			{
				throw new Exception($"The N1 migration verification field in Content Central, \"{fieldName}\", for Catalog \"{catalogNameForError}\" and Document Type \"{docTypeNameForError}\" could not be loaded.  This most likely means it was manually deleted.");
			}

			return null;
		}

		/// <summary>
		/// Creates each missing per-doc-type verification field. The global field of the same name
		/// must already exist, because the new field copies the global field's ID.
		/// </summary>
		private static void EnsureDocumentMigrationVerificationDocTypeFieldsExist(Guid docTypeId)
		{
			if (GetDocumentMigrationNeedsVerificationDocTypeField(docTypeId, throwErrorIfNonexistant: false) is null)
			{
				DocTypeField newDtf = new DocTypeField();
				CreateMigrationNeedsVerificationDocTypeField(newDtf, docTypeId);
			}

			if (GetDocumentMigrationVerificationGroupDocTypeField(docTypeId, throwErrorIfNonexistant: false) is null)
			{
				DocTypeField newDtf = new DocTypeField();
				CreateMigrationVerificationGroupDocTypeField(newDtf, docTypeId);
			}
		}

		/// <summary>
		/// Ensures that the Nucleus One migration verification doc type field exists.
		/// </summary>
		public static DocTypeField[] EnsureGlobalMigrationVerificationDocTypeFieldsExist()
		{
			// Loads both global verification fields, creating any that are missing.
			return GetCreateGlobalMigrationVerificationDocTypeFieldsInternal(createIfNotExists: true);
		}

		private static DocTypeField[] GetGlobalMigrationVerificationDocTypeFields()
		{
			return GetCreateGlobalMigrationVerificationDocTypeFieldsInternal(createIfNotExists: false);
		}

		/// <summary>
		/// Handles the needs-verification field first, then the group field. Each is loaded as a
		/// global field, created if missing and allowed, and returned only if it has an ID. The
		/// result holds zero to two fields.
		/// </summary>
		private static DocTypeField[] GetCreateGlobalMigrationVerificationDocTypeFieldsInternal(bool createIfNotExists)
		{
			List<DocTypeField> dtfList = new List<DocTypeField>();
			var dtfNeedsVerification = new DocTypeField();
			if (!dtfNeedsVerification.LoadGlobalField(CCNeedsVerificationDocTypeFieldName) && createIfNotExists)
			{
				CreateMigrationNeedsVerificationDocTypeField(dtfNeedsVerification, null);
			}
			if (dtfNeedsVerification.Id.HasValue)
			{
				dtfList.Add(dtfNeedsVerification);
			}

			var dtfVerificationGroup = new DocTypeField();
			if (!dtfVerificationGroup.LoadGlobalField(CCAndN1VerificationGroupDocTypeFieldName) && createIfNotExists)
			{
				CreateMigrationVerificationGroupDocTypeField(dtfVerificationGroup, null);
			}
			if (dtfVerificationGroup.Id.HasValue)
			{
				dtfList.Add(dtfVerificationGroup);
			}

			return dtfList.ToArray();
		}

		/// <summary>
		/// The needs-verification field is created with the Numeric data type.
		/// </summary>
		private static void CreateMigrationNeedsVerificationDocTypeField(DocTypeField newDtf, Guid? docTypeId)
		{
			CreateMigrationVerificationDocTypeFieldInternal(newDtf, docTypeId, CCNeedsVerificationDocTypeFieldName, DocTypeFieldDataType.Numeric);
		}

		/// <summary>
		/// The group field is created with the Text data type.
		/// </summary>
		private static void CreateMigrationVerificationGroupDocTypeField(DocTypeField newDtf, Guid? docTypeId)
		{
			CreateMigrationVerificationDocTypeFieldInternal(newDtf, docTypeId, CCAndN1VerificationGroupDocTypeFieldName, DocTypeFieldDataType.Text);
		}

		/// <summary>
		/// Creates a hidden template field with the given name and type. A null doc type creates
		/// the global field. Otherwise the field is tied to that doc type, linked to the global
		/// field of the same name, and placed after the doc type's largest template order.
		/// </summary>
		private static void CreateMigrationVerificationDocTypeFieldInternal(DocTypeField newDtf, Guid? docTypeId, string fieldName, DocTypeFieldDataType dataType)
		{
			newDtf.AddNew();
			newDtf.Name = fieldName;
			newDtf.DisplayName = fieldName;
			newDtf.DataTypeEnum = dataType;
			newDtf.UseNumberGroupSeparator = false;
			newDtf.UseFreeTextSearchInput = false;
			newDtf.UseEntryList = false;
			newDtf.TemplateField = true;
			newDtf.KeepFieldChoicesSorted = false;
			newDtf.RequiredEntryDependsOnValue = "";
			newDtf.HideFieldInUI = true;

			if (docTypeId.HasValue)
			{
				newDtf.DocTypeId = docTypeId.Value;

				var dtfGlobalMigrationVerification = new DocTypeField();
				_ = dtfGlobalMigrationVerification.LoadGlobalField(fieldName);
				// Value throws if the global field was never created.
				newDtf.GlobalDocTypeFieldId = dtfGlobalMigrationVerification.Id.Value;

				newDtf.TemplateFieldOrder = DocTypeFieldCollection.GetLargestTemplateFieldOrder(docTypeId.Value) + 1;
			}

			newDtf.Save();
		}

		/// <summary>
		/// Polls the project's fields every 2 seconds, for up to 120 seconds, until every expected
		/// name is present, comparing names without case. On success it clears the project's field
		/// cache so later reads see the new fields. On timeout it throws with the names still
		/// missing.
		/// </summary>
		private static async Task WaitForN1FieldsToFinishCreation(NucleusOneAppProject n1Proj, Dictionary<string, Field> expectedFieldsByName)
		{
			HashSet<string> fieldsNamesInN1;
			DateTime abortTime = DateTime.Now.AddSeconds(120);
			HashSet<string> expectedFieldNames = new HashSet<string>(expectedFieldsByName.Values.Select(x => x.Name), StringComparer.InvariantCultureIgnoreCase);
			string[] missingFields;
			do
			{
				var allFields = await n1Proj.GetAllFields();
				var allN1FieldNames = allFields.Select(x => x.Name);
				fieldsNamesInN1 = new HashSet<string>(allN1FieldNames, StringComparer.InvariantCultureIgnoreCase);

				missingFields = expectedFieldNames.Where(x => !fieldsNamesInN1.Contains(x)).ToArray();
				if (missingFields.Length is 0)
				{
					N1ProjectManager.InvalidateProjectFieldsCache(n1Proj.Id);
					return;
				}

				// Thread.Sleep blocks the running thread inside this async method.
				Thread.Sleep(2000);
			}
			while (DateTime.Now < abortTime);

			var missingFieldNames = "\"" + string.Join("\", \"", missingFields) + "\"";
			throw new Exception($"Waiting for newly-created N1 fields to finalize took longer than the expected 60 seconds.  Still waiting for the following fields to finalize.  This isn't necessarily an error.  More time may just be needed.\r\n{missingFieldNames}");
		}

		/// <summary>
		/// A field counts as a drop-down list exactly when it uses an entry list.
		/// </summary>
		private static bool IsFieldADropDownList(DocTypeField dtf)
		{
			return dtf.UseEntryList.Value;
		}

		private static DocTypeField BuildContentCentralDocIdField()
		{
			var dtfDocId = new DocTypeField()
			{
				Id = Guid.Empty,
				Name = N1ContentCentralDocIdFieldName,
				DisplayName = N1ContentCentralDocIdFieldName,
				DataTypeEnum = DocTypeFieldDataType.Text,
				UseEntryList = false
			};
			return dtfDocId;
		}

		/// <summary>
		/// The fixed ID gives the verification group field the same effective name on every run.
		/// </summary>
		private static DocTypeField BuildContentCentralVerificationGroupField()
		{
			var dtf = new DocTypeField()
			{
				Id = Guid.Parse("EEDA964E-F8F9-48DD-86A9-02F526C43ECA"),
				Name = CCAndN1VerificationGroupDocTypeFieldName,
				DataTypeEnum = DocTypeFieldDataType.Text,
				UseEntryList = false
			};
			return dtf;
		}

		/// <summary>
		/// Builds the project field name from the field name, an optional "(Local: doc type)" part
		/// for conflicting local fields, and " - " plus the global field's ID, or the field's own
		/// ID when it has no global. For example, a conflicting local "Amount" in doc type
		/// "Invoice" becomes "Amount (Local: Invoice) - " plus its ID. Fields linked to the same
		/// global share one name. Verification group fields all map to the one precomputed name.
		/// </summary>
		private static string GetEffectTargetN1FieldName(DocTypeField dtf, Dictionary<Guid, DocTypeField> conflictingLocalDTFsById)
		{
			if (dtf.Name == CCAndN1VerificationGroupDocTypeFieldName && N1ContentCentralVerificationGroupFieldName_EffectiveName is not null)
			{
				return N1ContentCentralVerificationGroupFieldName_EffectiveName;
			}

			var effectiveDocTypeFieldId = GetEffectiveDocTypeFieldIdForNames(dtf, out var isLocalField);

			var needsLocalNameAlteration = isLocalField && (conflictingLocalDTFsById.ContainsKey(dtf.Id.Value));

			var alteration = needsLocalNameAlteration ? $" (Local: {dtf.UpToDocTypeByDocTypeId.Name})" : "";

			//By adding the doc type field IDs, we prevent a local field from overwriting data in an existing global field of the same name; the suffixed name is treated as a separate field by N1.
			string effectiveFieldName = $"{dtf.Name}{alteration} - {effectiveDocTypeFieldId}";
			return effectiveFieldName;
		}

		/// <summary>
		/// Fields linked to a global field use the global ID, so every doc type sharing that global
		/// maps to one project field; the out flag is true for fields with no global link.
		/// </summary>
		private static Guid GetEffectiveDocTypeFieldIdForNames(DocTypeField dtf, out bool isLocalField)
		{
			isLocalField = dtf.GlobalDocTypeFieldId is null;
			if (!isLocalField)
			{
				return dtf.GlobalDocTypeFieldId.Value;
			}

			return dtf.Id.Value;
		}

		#endregion

		#region Migration Completion

		/// <summary>
		/// Logs completion, records the completion step and notifies admins that the result needs
		/// review.
		/// </summary>
		public void MarkDocumentMigrationAsComplete()
		{
			LogGeneralMigrationMessage("Document migration complete.");
			_settings.CurrentMigrationStep = "Task_DocumentMigrationComplete";
			NotifyAdminsMigrationCompleteNeedsReview();
		}

		#endregion Migration Completion

		#region Migration Logging

		internal static void LogGeneralMigrationMessage(string message)
		{
			LogMigrationActionInternal(message, null);
		}

		internal static void LogCatalogMigrationAction(string catalogName)
		{
			var message = $"Migrated catalog \"{catalogName}\".";
			LogMigrationActionInternal(message, null);
		}

		internal static void LogUserMigrationAction(Guid userId, string domainUserName, string emailAddress)
		{
			var message = $"Migrated user \"{domainUserName}\" ({userId}) with email address {emailAddress}.";
			LogMigrationActionInternal(message, null);
		}

		internal static void LogDocumentMigrationStartedAction(Guid documentId, string documentPath)
		{
			var message = $"Started/resumed migrating document \"{documentPath}\" ({documentId}).";
			LogMigrationActionInternal(message, documentPath);
		}

		internal static void LogDocumentMigrationCompleteAction(Guid documentId, string documentPath, bool usedPlaceholderDocument)
		{
			var placeholderMessage = usedPlaceholderDocument ? $" with a placeholder document" : "";
			var message = $"Finished migrating document \"{documentPath}\" ({documentId}){placeholderMessage}.  Nucleus One may still be processing it, though.";
			LogMigrationActionInternal(message, documentPath);
		}

		/// <summary>
		/// The full exception goes to the event log, and a shorter message with only the exception
		/// message goes to the migration log. The two-space prefix keeps the extra text spaced as a
		/// separate sentence.
		/// </summary>
		internal static void LogGeneralMigrationError(Exception ex, string additionalInformation = null)
		{
			EventLog.WriteEntry(EventSourceName, ex.ToString(), EventLogEntryType.Error);

			if (!string.IsNullOrEmpty(additionalInformation))
			{
				additionalInformation = "  " + additionalInformation;
			}
			var message = $"A general error occurred.{additionalInformation}  Additional details can be found in the Windows Event Viewer.\r\n\r\n{ex.Message}";

			LogMigrationActionInternal(message, null);
		}

		/// <summary>
		/// Same as the general error log, with the document's path and ID added so the log entry
		/// can be tied to the file.
		/// </summary>
		internal static void LogDocumentMigrationError(Guid documentId, string documentPath, Exception ex, string additionalInformation = null)
		{
			EventLog.WriteEntry(EventSourceName, ex.ToString(), EventLogEntryType.Error);

			if (!string.IsNullOrEmpty(additionalInformation))
			{
				additionalInformation = "  " + additionalInformation;
			}
			var message = $"Error migrating document \"{documentPath}\" ({documentId}).{additionalInformation}  Additional details can be found in the Windows Event Viewer.\r\n\r\n{ex.Message}";

			LogMigrationActionInternal(message, documentPath);
		}

		/// <summary>
		/// Writes a migration log entry under the workflow service identity. A failed save is
		/// swallowed, so logging never stops the migration.
		/// </summary>
		internal static void LogMigrationActionInternal(string message, string documentPath)
		{
			var newLogEntry = new LogEntry();
			newLogEntry.AddNew();
			newLogEntry.UserId = Guid.Empty;
			newLogEntry.DomainUserName = "WorkflowService";
			newLogEntry.IPAddress = "WorkflowService";
			newLogEntry.Action = LogEntry.ActionType.N1Migration.ToString();
			newLogEntry.DocumentPath = documentPath ?? "";
			newLogEntry.Details = message;
			try
			{
				newLogEntry.Save();
			}
			catch { }
		}

		#endregion

		#region Post Migration Verification

		/// <summary>
		/// Marks every locally found document in this document's verification group as verified,
		/// counting a document only when its status actually changes. When the count reaches the
		/// stored total, the total is recounted from all documents. The first time the count still
		/// reaches the total, the completion date is set and completion is announced. For example,
		/// at 99 of 100, one newly verified document reaches 100; if three documents were added
		/// meanwhile, the total becomes 103 and completion waits.
		/// </summary>
		public void AttemptToVerifyDocumentMigrationForManyDocsInSameVerificationGroup(Document docInVerificationGroup, Settings settings)
		{
			if (IsDocumentMigrationVerified(docInVerificationGroup))
			{
				return;
			}

			var n1DocumentsInSameMigrationGroup = GetAllDocumentsWithVerificationGroup(docInVerificationGroup).Result;
			if (n1DocumentsInSameMigrationGroup is null)
			{
				return;
			}
			bool docMigrationIsPotentiallyComplete = false;
			foreach (var n1Doc in n1DocumentsInSameMigrationGroup)
			{
				// Reads the local ID from the preview metadata entry whose "1" value equals the
				// unsuffixed ID field name; First throws when no such entry exists.
				var n1DocContentCentralDocId = n1Doc.PreviewMetadata.First(x => x["1"] == N1ContentCentralDocIdFieldName)["2"];

				var ccDocId = GetDocIdFromString(n1DocContentCentralDocId);
				var ccDoc = new Document();
				// Documents whose ID is not found locally are skipped.
				if (ccDoc.LoadByPrimaryKey(ccDocId))
				{
					var docS = ccDoc.DocumentS;

					var dtfVerification = GetDocumentMigrationNeedsVerificationDocTypeField(ccDoc.DocTypeId.Value, throwErrorIfNonexistant: true, catalogNameForError: docS.CatalogName, docTypeNameForError: docS.DocTypeName);
					var docVerificationStatusPreviouslyUpdated = SetThatDocumentMigrationIsVerified(ccDoc, ccDoc.DocTypeId.Value, dtfVerification);
					// True only when the status changed now, so repeat checks of the same group
					// never count a document twice.
					if (docVerificationStatusPreviouslyUpdated)
					{
						settings.OperateOnTask_DocsAndFolders((task) =>
						{
							task.ItemsCompleted++;

							docMigrationIsPotentiallyComplete = task.ItemsCompleted >= task.TotalItems;

							return true;
						});
					}
				}
			}

			if (!docMigrationIsPotentiallyComplete)
			{
				return;
			}

			bool docMigrationComplete = false;
			bool isInitialCompletion = false;

			var totalDocCount = new DocumentCollection().GetCount();

			settings.OperateOnTask_DocsAndFolders((task) =>
			{
				task.TotalItems = totalDocCount;

				docMigrationComplete = task.ItemsCompleted >= task.TotalItems;

				if (docMigrationComplete)
				{
					// Only the first completion sets the date, so the completion notice is sent
					// once.
					isInitialCompletion = !task.DateCompleted.HasValue;

					if (isInitialCompletion)
					{
						task.DateCompleted = DateTime.Now;
					}
				}

				return true;
			});

			if (docMigrationComplete && isInitialCompletion)
			{
				MarkDocumentMigrationAsComplete();
			}
		}

		#endregion Post Migration Verification

		#region Migration Finalization involving Cleanup

		/// <summary>
		/// FinalizeMigrationInternal always ends by throwing the break exception, so this call
		/// always throws, wrapped in an AggregateException by Wait.
		/// </summary>
		public void FinalizeMigration(Settings settings)
		{
			Task.Run(() => FinalizeMigrationInternal(settings)).Wait();
		}

		/// <summary>
		/// For each catalog with a project, deletes the ID and verification group project fields
		/// and strips the " - id" suffix from fields whose ID belongs to that catalog. It then
		/// deletes the global verification fields, records the finalized step and task data, and
		/// removes the finalization workflow items.
		/// </summary>
		private async Task FinalizeMigrationInternal(Settings settings)
		{
			//We clear out these workflow tasks right away so that we don't throw an error while removing the migration relating document fields.
			DeleteExistingWorkflowItemsMatchingDescription(Task_DocsAndFolders_WorkflowDescription);
			DeleteExistingWorkflowItemsMatchingDescription(Task_MigrationVerification_WorkflowDescription);

			var catalogs = new CatalogCollection();
			_ = catalogs.LoadAll();

			foreach (Catalog catalog in catalogs)
			{
				var catalogName = catalog.Name;
				var n1Project = await N1ProjectManager.GetOldestByName(_n1AppOrg, catalogName);
				if (n1Project is null)
				{
					continue;
				}

				var docTypeFields = catalog.DocTypeCollectionByCatalogId.SelectMany(x => x.DocTypeFieldCollectionByDocTypeId);
				// Guid.ToString gives the hyphenated form that regex group 3 captures, and the set
				// ignores case, so uppercase suffixes still match.
				var effectiveDtfIds = new HashSet<string>(docTypeFields.Select(x => GetEffectiveDocTypeFieldIdForNames(x, out var _).ToString()), StringComparer.InvariantCultureIgnoreCase);

				var proj = new NucleusOneAppProject(_n1AppOrg, n1Project.Id);

				var projFields = await proj.GetAllFields();
				foreach (var projField in projFields.Items)
				{
					if (projField.Name == N1ContentCentralDocIdFieldName_EffectiveName || projField.Name == N1ContentCentralVerificationGroupFieldName_EffectiveName)
					{
						await proj.DeleteField(projField.Id);
					}
					else
					{
						var m = _targetN1FieldNameRegex.Match(projField.Name);
						if (m.Success)
						{
							var ietfDtfId = m.Groups[3].Value;
							if (effectiveDtfIds.Contains(ietfDtfId))
							{
								// Replaces the single match with group 1, turning "Invoice Number
								// - <id>" into "Invoice Number"; suffixes whose ID is from another
								// catalog are left alone.
								projField.Name = _targetN1FieldNameRegex.Replace(projField.Name, "$1", 1);
								await proj.UpdateField(projField);
							}
						}
					}
				}
			}

			var postMigration_DocTypeFields = GetGlobalMigrationVerificationDocTypeFields();

			foreach (DocTypeField postMigrationDocTypeField in postMigration_DocTypeFields)
			{
				postMigrationDocTypeField.MarkAsDeleted();
				postMigrationDocTypeField.Save();
			}

			settings.CurrentMigrationStep = "Task_Finalized";

			var dataFinalizeMigration = _settings.Task_FinalizeMigration;

			dataFinalizeMigration.ItemsCompleted = dataFinalizeMigration.TotalItems = 1;
			dataFinalizeMigration.DateCompleted = DateTime.Now;
			_settings.Task_FinalizeMigration = dataFinalizeMigration;

			// The finalization rule is removed only after everything else has succeeded, so a
			// failure earlier leaves the rule in place to run again.
			DeleteExistingWorkflowItemsMatchingDescription(Task_MigrationFinalization_WorkflowDescription);

			// Thrown even on success; callers must expect this exception as the normal end of
			// finalization.
			throw new WorkflowActionLongRunningOperationBreakException();
		}

		#endregion Migration Finalization involving Cleanup

		#region Notifications

		/// <summary>
		/// Sends the localized error text followed by the details under the migration workflow
		/// name.
		/// </summary>
		public static void NotifyAdminsOfBlockingError(string message)
		{
			var fullMessage = LocalizedResources.SR_NucleusOneMigrationErrorMessage + "\r\n\r\n" + message;
			WorkflowActionErrorMessenger.SendMessage(WorkflowNameForInternalMessages, null, fullMessage);
		}

		/// <summary>
		/// Sends the localized completion-needs-review message under the migration workflow name.
		/// </summary>
		public static void NotifyAdminsMigrationCompleteNeedsReview()
		{
			var fullMessage = LocalizedResources.SR_NucleusOneMigrationCompleteNeedsReview;
			WorkflowActionErrorMessenger.SendMessage(WorkflowNameForInternalMessages, null, fullMessage);
		}

		/// <summary>
		/// Sends the localized finalization-complete message under the migration workflow name.
		/// </summary>
		public static void NotifyAdminsMigrationFinalizationComplete()
		{
			var fullMessage = LocalizedResources.SR_NucleusOneMigrationFinalizationComplete;
			WorkflowActionErrorMessenger.SendMessage(WorkflowNameForInternalMessages, null, fullMessage);
		}

		#endregion Notifications
	}
}
