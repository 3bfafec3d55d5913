/*
 * Evaluates the conditions set on a workflow trigger and loads the items a scheduled trigger acts
 * on. The *Passes methods read the event's parameter dictionary, and for field checks the object
 * being processed. Each returns false at the first condition that fails and true otherwise. The
 * Get*Object methods return a document collection, a post-scan collection or an item count for
 * scheduled runs, and give null or 0 when required schedule settings are missing. Full-text cases
 * run dtSearch jobs over catalog index paths, while age, delay and queue cases hand the settings
 * to static query methods on DocumentCollection and PostScanDocumentCollection.
 */
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
		#region class TriggerType
		public abstract partial class TriggerType
		{
			#region protected members
			/// <summary>
			/// Passes outright when no field evaluation is configured. Otherwise it works out which
			/// field id to test and gathers field values from the "DocTypeFieldValues" XML
			/// parameter or from the document. It then applies the Selected, HasValue or LacksValue
			/// test to that field.
			/// </summary>
			protected bool DocTypeFieldPasses(object objectToProcess, Dictionary<string, string> parameters)
			{
				if (DocTypeFieldEvaluation != DocTypeFieldEvaluationType.None)
				{
					// A field evaluation with no field configured fails the trigger instead of
					// being treated as unrestricted.
					if (!Trigger.DocTypeFieldId.HasValue)
						return false;

					// A document was passed in - get its fields
					Dictionary<Guid, string> fieldsById = new Dictionary<Guid, string>();
					// A null result means the object yielded no document; field values can still
					// come from the parameters below.
					Document doc = GetDocumentFromObjectToProcess(objectToProcess);
					bool objectToProcessIsDocument = doc != null;

					Guid docTypeFieldId = Trigger.DocTypeFieldId.Value;
					// A trigger field linked to neither a doc type nor a global field is treated
					// as a global field id. It is replaced by the document type's own field mapped
					// to it. Without a document this mapping is skipped and the trigger's id is
					// used unchanged.
					if (!Trigger.UpToDocTypeFieldByDocTypeFieldId.DocTypeId.HasValue &&
							!Trigger.UpToDocTypeFieldByDocTypeFieldId.GlobalDocTypeFieldId.HasValue &&
								objectToProcessIsDocument)
					{
						// Must have been passed a global doctypefield id - make sure the document has this field
						DocTypeField docTypeField = new DocTypeField();
						// If the document's type has no field linked to that global field, the
						// condition cannot be tested and fails.
						if (!docTypeField.LoadByGlobalField(doc.DocTypeId.Value, Trigger.DocTypeFieldId.Value))
							return false;
						docTypeFieldId = docTypeField.Id.Value;
					}

					FieldEvalSource fieldEvalSource = FieldEvalSource.None;
					// Parameter values take priority over the document's stored values. When
					// neither source exists, fieldsById stays empty, so Selected and HasValue fail
					// while LacksValue passes.
					if (parameters.ContainsKey("DocTypeFieldValues"))
					{
						fieldEvalSource = FieldEvalSource.Parameters;
						fieldsById = Document.XmlToFieldsById(parameters["DocTypeFieldValues"]);
					}
					else if (objectToProcessIsDocument)
					{
						fieldsById = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);
						fieldEvalSource = FieldEvalSource.Document;
					}

					switch (DocTypeFieldEvaluation)
					{
					case DocTypeFieldEvaluationType.Selected:
						// Selected needs the field to be present in the collected values; a
						// missing field never counts as a match.
						if (!fieldsById.ContainsKey(docTypeFieldId))
							return false;
						
						var docTypeFieldValue = fieldsById[docTypeFieldId];
						// Check for a predefined entry list here - assumes multicaptured items delimited by commas
						if (Trigger.UpToDocTypeFieldByDocTypeFieldId.UseEntryList.Value)
						{
							// An entry-list trigger with no chosen values can never match, so it
							// fails early.
							if (DocTypeFieldChoicesSelected.Count == 0)
								return false;

							XmlKeyedSection.DocPropsSettings docPropsSection = new XmlKeyedSection.DocPropsSettings();
							// Splitting applies only when both the global doc-props setting and
							// this field allow multiple selection. For example, "Red,,Blue" splits
							// into "Red" and "Blue", and the check passes if either one is a
							// chosen value. Tokens are not trimmed, so "Red, Blue" yields " Blue"
							// with its leading space.
							if (docPropsSection.AllowMultipleSelectionDropDownLists && Trigger.UpToDocTypeFieldByDocTypeFieldId.AllowMultiSelect.Value)
							{
								// Chop it up by comma
								string[] valuesArray = docTypeFieldValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
								if (valuesArray.Length == 0)
									return false;

								// Check each
								int count = 0;
								// The break stops at the first hit, so count ends as 0 or 1 and
								// the loop acts as an any-match test.
								for (int i = 0; i < valuesArray.Length; i++)
								{
									if (DocTypeFieldChoicesSelected.Contains(valuesArray[i], StringComparer.OrdinalIgnoreCase))
									{
										count++;
										break;
									}
								}
								if (count == 0)
									return false;
							}
							else
							{
								// Single-select compares the whole stored value against the
								// choices, ignoring case.
								if (!DocTypeFieldChoicesSelected.Contains(docTypeFieldValue, StringComparer.OrdinalIgnoreCase))
									return false;
							}
						}
						else
						{
							// Without a value type there is no comparison to run, so the trigger
							// fails.
							if (!DocTypeFieldValueType.HasValue)
								return false;

							switch (DocTypeFieldValueType.Value)
							{
							// An empty configured text never matches, even when the field value is
							// empty too.
							case WorkflowRule.DocTypeFieldValueType.TextEquals:
								if (string.IsNullOrEmpty(DocTypeFieldValue))
									return false;

								// The third argument makes the comparison case-insensitive under
								// the current culture.
								if (string.Compare(docTypeFieldValue, DocTypeFieldValue, true) != 0)
									return false;
								break;
							// Both ends of the range are inclusive. With a range of 10 to 20, the
							// values 10 and 20 pass, 20.01 fails, and text that does not parse as
							// a decimal fails.
							case WorkflowRule.DocTypeFieldValueType.NumericRange:
								if (!DocTypeFieldNumericRangeFromAndIncluding.HasValue || !DocTypeFieldNumericRangeToAndIncluding.HasValue)
									return false;
								decimal numericValue;
								if (!decimal.TryParse(docTypeFieldValue, out numericValue))
									return false;
								if (numericValue < DocTypeFieldNumericRangeFromAndIncluding.GetValueOrDefault() ||
									numericValue > DocTypeFieldNumericRangeToAndIncluding.GetValueOrDefault())
									return false;
								break;
							// Only the date parts are compared, using the local clock. A value
							// later today still passes, and tomorrow fails.
							case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrent:
								DateTime dtValue;
								if (!DateTime.TryParse(docTypeFieldValue, out dtValue))
									return false;

								if (dtValue.Date > DateTime.Now.Date)
									return false;
								break;
							case WorkflowRule.DocTypeFieldValueType.DateLessThanOrEqualToCurrentPlusOffset:
								// Both offset cases fail when no offset is set, instead of falling
								// back to an offset of zero.
								if (!DocTypeFieldDateValueOffset.HasValue)
									return false;
								// The offset is in days. With an offset of 7, a field date up to
								// seven days ahead passes and eight days ahead fails.
								DateTime dbCompareDatePlusOffset = DateTime.Now.Add(TimeSpan.FromDays(DocTypeFieldDateValueOffset.Value));
								DateTime dtValuePlusOffset;
								if (!DateTime.TryParse(docTypeFieldValue, out dtValuePlusOffset))
									return false;
								if (dtValuePlusOffset.Date > dbCompareDatePlusOffset.Date)
									return false;
								break;
							// Passes for today or any later date; the time of day is ignored.
							case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrent:
								DateTime dtValueGreaterThanEquals;
								if (!DateTime.TryParse(docTypeFieldValue, out dtValueGreaterThanEquals))
									return false;

								if (dtValueGreaterThanEquals.Date < DateTime.Now.Date)
									return false;
								break;
							case WorkflowRule.DocTypeFieldValueType.DateGreaterThanOrEqualToCurrentPlusOffset:
								if (!DocTypeFieldDateValueOffset.HasValue)
									return false;
								// With an offset of 7, the field date must be at least seven days
								// after today.
								DateTime dbCompareDatePlusOffsetGreaterThan = DateTime.Now.Add(TimeSpan.FromDays(DocTypeFieldDateValueOffset.Value));
								DateTime dtValuePlusOffsetGreaterThan;
								if (!DateTime.TryParse(docTypeFieldValue, out dtValuePlusOffsetGreaterThan))
									return false;
								if (dtValuePlusOffsetGreaterThan.Date < dbCompareDatePlusOffsetGreaterThan.Date)
									return false;
								break;
							// Passes only when the field's date is today's local date.
							case WorkflowRule.DocTypeFieldValueType.DateEqualToCurrent:
								DateTime dtValueEquals;
								if (!DateTime.TryParse(docTypeFieldValue, out dtValueEquals))
									return false;

								if (dtValueEquals.Date != DateTime.Now.Date)
									return false;
								break;
							}
						}
						break;
					// HasValue needs the field to be present and non-empty.
					case DocTypeFieldEvaluationType.HasValue:
						if (!fieldsById.ContainsKey(docTypeFieldId))
							return false;

						if (string.IsNullOrEmpty(fieldsById[docTypeFieldId]))
							return false;
						break;
					// LacksValue passes when the field is absent or empty, and fails only when it
					// holds text.
					case DocTypeFieldEvaluationType.LacksValue:
						if (fieldsById.ContainsKey(docTypeFieldId) && !string.IsNullOrEmpty(fieldsById[docTypeFieldId]))
							return false;
						break;
					}
				}
				// Also reached when the evaluation type is None, or when a Selected check fell
				// through every failure test.
				return true;
			}

			/// <summary>
			/// Passes when the trigger's approval process group id, formatted as 32 hex digits
			/// without hyphens ("N"), appears anywhere in the "paramApprovalProcessesUpdated" text.
			/// The text is searched as a plain substring and is not parsed.
			/// </summary>
			protected bool ApprovalProcessAssignmentUpdatePasses(Dictionary<string, string> parameters)
			{
				if (!Trigger.ApprovalProcessGroupId.HasValue)
					return false;

				if (!parameters.ContainsKey("paramApprovalProcessesUpdated"))
					return false;

				if (!parameters["paramApprovalProcessesUpdated"].Contains(Trigger.ApprovalProcessGroupId.Value.ToString("N")))
					return false;

				return true;
			}

			/// <summary>
			/// Only the Selected mode restricts anything; all other modes pass. The
			/// "ApprovalProcesses" XML becomes a map keyed by group id. The value stored for the
			/// trigger's group must equal the Id of the ApprovalProcessGroupMember record that
			/// links the trigger's process to that group.
			/// </summary>
			protected bool ApprovalProcessAssignmentPasses(Dictionary<string, string> parameters)
			{
				if (ApprovalProcessEvaluation == ApprovalProcessEvaluationType.Selected)
				{
					if (!Trigger.ApprovalProcessGroupId.HasValue || !Trigger.ApprovalProcessId.HasValue)
						return false;

					if (!parameters.ContainsKey("ApprovalProcesses"))
						return false;

					Dictionary<Guid, Guid> approvalProcessInfo;
					Dictionary<Guid, Guid> processIdByGroupId = Document.XmlToApprovalProcesses(parameters["ApprovalProcesses"], out approvalProcessInfo);
					if (!processIdByGroupId.ContainsKey(Trigger.ApprovalProcessGroupId.Value))
						return false;

					ApprovalProcessGroupMember approvalProcessGroupMember = new ApprovalProcessGroupMember();
					// Fails when the trigger's process is not a member of the trigger's group,
					// because there is then no record id to compare.
					if (!approvalProcessGroupMember.LoadByApprovalProcessAndApprovalProcessGroup(Trigger.ApprovalProcessId.Value, Trigger.ApprovalProcessGroupId.Value))
						return false;
					if (processIdByGroupId[Trigger.ApprovalProcessGroupId.Value] != approvalProcessGroupMember.Id.Value)
						return false;
				}
				return true;
			}

			/// <summary>
			/// The "CaptureSource" parameter must be present even when the setting is All. The
			/// comparison uses the enum name and is case-sensitive.
			/// </summary>
			protected bool CaptureSourcePasses(Dictionary<string, string> parameters)
			{
				if (!parameters.ContainsKey("CaptureSource"))
					return false;

				if (CaptureSource != CaptureSourceType.All)
				{
					if (parameters["CaptureSource"] != CaptureSource.ToString())
						return false;
				}

				return true;
			}

			/// <summary>
			/// Checks the user from the "UserId" parameter against the users and groups attached to
			/// this trigger. A missing or malformed id fails; All ignores users entirely.
			/// </summary>
			protected bool UserGroupEvaluationPasses(Dictionary<string, string> parameters)
			{
				// SelectedUsers checks direct user links, SelectedGroups checks group membership,
				// and any other mode except All passes when either check does.
				if (UserGroupEvaluation != UserGroupEvaluationType.All)
				{
					if (!parameters.ContainsKey("UserId"))
						return false;

					Guid userId;
					try
					{
						// The Guid constructor throws on missing or malformed text, and the catch
						// turns any such exception into a failure.
						userId = new Guid(parameters["UserId"]);
					}
					catch
					{
						return false;
					}

					// Check if passes for user
					WorkflowTriggerUser wfTriggerUser = new WorkflowTriggerUser();
					bool passesByUser = false;
					// Trigger.Id.Value must be set, so this check needs a saved trigger.
					if (wfTriggerUser.LoadByWorkflowTriggerAndUser(Trigger.Id.Value, userId))
					{
						// This trigger has this user for the specified role
						passesByUser = true;
					}

					// Returning here skips the group queries below when only users matter.
					if (UserGroupEvaluation == UserGroupEvaluationType.SelectedUsers)
						return passesByUser;

					// Check if passes for group
					bool passesByGroup = false;
					// Runs one membership query per linked group and stops at the first group that
					// contains the user.
					foreach (var wfTriggerGroup in Trigger.WorkflowTriggerGroupCollectionByWorkflowTriggerId)
					{
						GroupMembership groupMembership = new GroupMembership();
						if (groupMembership.LoadCustom(wfTriggerGroup.GroupId.Value, userId))
						{
							// This group has this user - it's a match
							passesByGroup = true;
							break;
						}
					}

					if (UserGroupEvaluation == UserGroupEvaluationType.SelectedGroups)
						return passesByGroup;

					// Return pass/fail for either
					return (passesByUser || passesByGroup);
				}
				return true; // Ignore user/group IDs
			}

			/// <summary>
			/// Unlike UserGroupEvaluationPasses, this checks a work-queue user id or group id
			/// directly against the trigger's links, with no group membership lookup. When a user
			/// id is present and users are in scope, the user alone decides the result, and the
			/// group parameter is not consulted even if the user does not match.
			/// </summary>
			protected bool WorkQueueUserGroupEvaluationPasses(Dictionary<string, string> parameters)
			{
				if (UserGroupEvaluation == UserGroupEvaluationType.All)
					return true; // Ignore user/group IDs

				if (parameters.ContainsKey("WorkQueueDocumentUserId")
					&& (UserGroupEvaluation == UserGroupEvaluationType.SelectedUsers
						|| UserGroupEvaluation == UserGroupEvaluationType.SelectedUsersAndGroups))
				{
					Guid userId;
					try
					{
						userId = new Guid(parameters["WorkQueueDocumentUserId"]);
					}
					catch
					{
						return false;
					}

					WorkflowTriggerUser wfTriggerUser = new WorkflowTriggerUser();
					if (wfTriggerUser.LoadByWorkflowTriggerAndUser(Trigger.Id.Value, userId))
						return true;
					return false;
				}

				// The group id must itself be linked to the trigger; membership of the user in
				// that group is not examined.
				if (parameters.ContainsKey("WorkQueueDocumentGroupId")
					&& (UserGroupEvaluation == UserGroupEvaluationType.SelectedGroups
						|| UserGroupEvaluation == UserGroupEvaluationType.SelectedUsersAndGroups))
				{
					Guid groupId;
					try
					{
						groupId = new Guid(parameters["WorkQueueDocumentGroupId"]);
					}
					catch
					{
						return false;
					}

					WorkflowTriggerGroup wfTriggerGroup = new WorkflowTriggerGroup();
					if (wfTriggerGroup.LoadByWorkflowTriggerAndGroup(Trigger.Id.Value, groupId))
						return true;
				}

				// Reached when no applicable parameter is present, or when the group is not linked
				// to the trigger.
				return false;
			}

			/// <summary>
			/// Returns an empty collection unless CheckForClearedWorkflowRuleCompletion reports a
			/// positive count for this rule and process time. The ScheduleReset values are read
			/// with .Value, so GetContentQueryObject checks both for null before calling this. The
			/// count only gates the search and is not used as a limit.
			/// </summary>
			protected DocumentCollection PerformSearch(Guid workflowRuleId, DateTime processDateTime)
			{
				DocumentCollection documents = new DocumentCollection();
				int invocationCountOrMaxOps = WorkflowRuleCompletionCollection.CheckForClearedWorkflowRuleCompletion(workflowRuleId, processDateTime,
					GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
				if (invocationCountOrMaxOps > 0)
				{
					// Get the documents
					dtSearch.Engine.SearchJob searchJob = new dtSearch.Engine.SearchJob();
					System.Collections.Specialized.StringCollection catalogItems = new System.Collections.Specialized.StringCollection();
					// Search by catalog
					if (ScopeType == WorkflowRule.ScopeType.Global)
					{
						CatalogCollection catalogsCollection = new CatalogCollection();
						catalogsCollection.LoadAll();
						foreach (Catalog catalog in catalogsCollection)
							catalogItems.Add(catalog.IndexPath);
					}
					else if (ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.DocType)
					{
						catalogItems.Add(Trigger.UpToCatalogByCatalogId.IndexPath);
					}
					searchJob.IndexesToSearch = catalogItems;

					// Include doc type in query if it's a doc type trigger
					string contentQueryFullTextString = "";
					// For DocType scope, the doc-type restriction and the content query go into
					// BooleanConditions and Request stays empty. The condition has the form
					// "((<encoded field> contains (<32 hex id>)) and <query>)". Other scopes send
					// the content query as Request with no boolean conditions.
					if (ScopeType == WorkflowRule.ScopeType.DocType)
					{
						string query = string.Format("(({0} contains ({1})) and {2})",
							DocumentField.NameToLowerToHex("AdmCCDocTypeId"), Trigger.DocTypeId.Value.ToString("N"), ContentQueryFullTextString);
						searchJob.BooleanConditions = query;
					}
					else
					{
						contentQueryFullTextString = ContentQueryFullTextString;
					}
					searchJob.Request = contentQueryFullTextString;
					// The cap applies before capture-format filtering, so fewer documents than
					// MaxRecordsToProcess can come back.
					searchJob.MaxFilesToRetrieve = MaxRecordsToProcess;
					
					// The flags select the most recent copy of each document, request hit arrays
					// and hit details, and enable stemming.
					searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchSelectMostRecent;
					searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitsArray;
					searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitsByWord;
					searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitDetails;
					searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchStemming;

					// Execute
					searchJob.Execute();
					for (int index = 0; index < searchJob.Results.Count; index++)
					{
						Document doc = new Document();
						// GetNthDoc positions CurrentItem, so it must run before Filename is read
						// below.
						searchJob.Results.GetNthDoc(index);

						// Filter documents when capture format is Selected
						if (CaptureFormat == CaptureFormatType.Selected && CaptureFormats.Count > 0)
						{
							bool fileNameMatch = false;
							foreach (string fileName in CaptureFormats)
							{
								// This is a suffix match ignoring case. For example, the entry
								// "pdf" accepts "report.PDF".
								if (searchJob.Results.CurrentItem.Filename.EndsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
								{
									fileNameMatch = true;
									break;
								}
							}
							if (!fileNameMatch)
							{
								continue; // Go to next result
							}
						}

						// A result whose path does not load a document record is silently dropped.
						if (doc.LoadByDocPath(searchJob.Results.CurrentItem.Filename))
							documents.AttachEntity(doc);
					}
				}
				return documents;
			}

			/// <summary>
			/// Uses the same catalog selection as PerformSearch but reads the scope from
			/// Trigger.ActiveTriggerType. It narrows the search to one document id and returns true
			/// when at least one hit comes back.
			/// </summary>
			protected bool SearchPasses(Guid documentId)
			{
				// Create job
				dtSearch.Engine.SearchJob searchJob = new dtSearch.Engine.SearchJob();

				// Search by catalog
				System.Collections.Specialized.StringCollection catalogItems = new System.Collections.Specialized.StringCollection();
				if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global)
				{
					CatalogCollection catalogsCollection = new CatalogCollection();
					catalogsCollection.LoadAll();
					foreach (Catalog catalog in catalogsCollection)
						catalogItems.Add(catalog.IndexPath);
				}
				else if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog
					|| Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.DocType)
				{
					catalogItems.Add(Trigger.UpToCatalogByCatalogId.IndexPath);
				}
				searchJob.IndexesToSearch = catalogItems;

				// Add query to restrict results to those that also match the doc ID
				string query = "(";
				if (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.DocType)
				{
					// Include doc type in query if it's a doc type trigger
					query += string.Format("({0} contains ({1})) and ",
						DocumentField.NameToLowerToHex("AdmCCDocTypeId"), Trigger.DocTypeId.Value.ToString("N"));
				}

				// Closes the condition that was opened above. For DocType scope the result reads
				// "((<doc type> contains (t)) and (<doc id> contains (d)) and <query>)", and
				// otherwise "((<doc id> contains (d)) and <query>)". Request is never set, so
				// everything is matched through BooleanConditions.
				query += string.Format("({0} contains ({1})) and {2})",
					DocumentField.NameToLowerToHex("AdmCCDocId"), documentId.ToString("N"), ContentQueryFullTextString);
				searchJob.BooleanConditions = query;

				// Only need at most 1 result
				searchJob.MaxFilesToRetrieve = 1;

				searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchSelectMostRecent;
				searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitsArray;
				searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitsByWord;
				searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchWantHitDetails;
				searchJob.SearchFlags |= dtSearch.Engine.SearchFlags.dtsSearchStemming;
				
				// Execute and see if the document is returned as a match
				searchJob.Execute();
				if (searchJob.Results.Count == 0)
					return false;

				// Else it was a match
				return true;
			}

			/// <summary>
			/// Returns null unless this is a ContentAge trigger on documents with a configured
			/// field, a LacksValue evaluation, and all four age and reset settings. It builds the
			/// age query object instead of loading rows, and wraps it with the rule trigger and the
			/// trigger for later execution.
			/// </summary>
			public DocumentCollection.WorkflowAgeInvocation CreateFiniteDocumentAgeInvocation(WorkflowRuleTrigger ruleTrigger, DateTime processDateTime)
			{
				if (Trigger.Type != typeof(ContentAge).Name
					|| ObjectType != WorkflowRule.ObjectType.Document
					|| !Trigger.DocTypeFieldId.HasValue
					|| DocTypeFieldEvaluation != DocTypeFieldEvaluationType.LacksValue
					|| !AgeMultiplier.HasValue
					|| !AgeInterval.HasValue
					|| !ScheduleResetInterval.HasValue
					|| !ScheduleResetMultiplier.HasValue)
					return null;

				DocumentCollection documents = new DocumentCollection();
				DocumentCollection.WorkflowAgeSqlQuery awq = documents.BuildAgeWorkflowQuery(ScopeType, Trigger.DocTypeId, Trigger.CatalogId, ContentAgeTypeEnum,
					DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
					ruleTrigger.WorkflowRuleId.Value, processDateTime,
					GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value,
					GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);

				return new DocumentCollection.WorkflowAgeInvocation(awq, ruleTrigger, Trigger);
			}

			/// <summary>
			/// Loads one page of rows, rowStart to rowEnd, aged per the age settings and not yet
			/// completed within the reset window. It returns null when any of the four settings is
			/// missing or when the object type is neither Document nor PostScanDocument. The
			/// post-scan load takes no content age type.
			/// </summary>
			protected object GetContentAgeObject(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				if (!AgeMultiplier.HasValue || !AgeInterval.HasValue || !ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
				{
					return null;
				}

				if (ObjectType == WorkflowRule.ObjectType.Document)
				{
					// NEVER RETURN ALL - case 45902
					DocumentCollection documents = new DocumentCollection();
					documents.LoadByAgeForWorkflow(ScopeType, Trigger.DocTypeId, Trigger.CatalogId, ContentAgeTypeEnum,
						DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
						workflowRuleId, processDateTime, rowStart, rowEnd,
						GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value,
						GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
					return documents;
				}
				else if (ObjectType == WorkflowRule.ObjectType.PostScanDocument)
				{
					// NEVER RETURN ALL - case 45902
					PostScanDocumentCollection postScanDocuments = new PostScanDocumentCollection();
					postScanDocuments.LoadByAgeForWorkflow(ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
						DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
						workflowRuleId, processDateTime, rowStart, rowEnd,
						GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value,
						GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
					return postScanDocuments;
				}

				return null;
			}

			/// <summary>
			/// Has the same setting checks as GetContentAgeObject, but rowStart and rowEnd are not
			/// passed on. Whatever WorkflowEntityLacksNewContent returns is handed back as is.
			/// </summary>
			protected object GetContentDelayObject(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				if (!AgeMultiplier.HasValue || !AgeInterval.HasValue || !ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
				{
					return null;
				}

				return DocumentCollection.WorkflowEntityLacksNewContent(ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
					DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
					workflowRuleId, processDateTime,
					GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value,
					GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
			}

			/// <summary>
			/// Builds a secondary SQL condition only for ContentQuery triggers on documents that
			/// have a field and use a non-full-text query type with a HasValue or LacksValue
			/// evaluation; null otherwise. The document-filter flag is true for Catalog and Global
			/// scope, and query parameters are added to the supplied collection using the given
			/// prefix.
			/// </summary>
			internal string BuildRequiredFieldCandidateQuery(EntitySpaces.Interfaces.esParameters parameters, string prefix)
			{
				if (Trigger.Type == typeof(ContentQuery).Name && ObjectType == WorkflowRule.ObjectType.Document &&
					Trigger.DocTypeFieldId.HasValue &&
					(ContentQuery == ContentQueryType.All
						|| ContentQuery == ContentQueryType.AllLimited
						|| ContentQuery == ContentQueryType.FieldValue
						|| ContentQuery == ContentQueryType.FieldValueLimited
					) &&
					(DocTypeFieldEvaluation == DocTypeFieldEvaluationType.HasValue
						|| DocTypeFieldEvaluation == DocTypeFieldEvaluationType.LacksValue)
					)
				{
					Guid? workflowTriggerVersionId = null;
					return DocumentCollection.BuildContentQuerySecondaryWorkflowSql(workflowTriggerVersionId, DocTypeFieldEvaluation, Trigger.DocTypeFieldId,
						ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global, // document filter needed
						DocTypeFieldValueType, DocTypeFieldValuesAsList, CaptureFormats, parameters, prefix);
				}
				return null;
			}

			/// <summary>
			/// Needs only the reset settings, not the age ones. Document triggers load a page for
			/// the four non-full-text types or run PerformSearch for FullText. Any other query type
			/// returns an empty collection. Post-scan triggers have no full-text path and get an
			/// empty collection for FullText.
			/// </summary>
			protected object GetContentQueryObject(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
			{
				if (!ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
				{
					return null;
				}
				if (ObjectType == WorkflowRule.ObjectType.Document)
				{
					// NEVER RETURN ALL - case 45902
					DocumentCollection documents = new DocumentCollection();
					// The last argument is true only for All and FieldValue, which separates the
					// unlimited query types from the Limited ones.
					if (ContentQuery == ContentQueryType.All
						|| ContentQuery == ContentQueryType.AllLimited
						|| ContentQuery == ContentQueryType.FieldValue
						|| ContentQuery == ContentQueryType.FieldValueLimited)
					{
						documents.LoadForContentQueryWorkflow(ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
							DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
							workflowRuleId, processDateTime, rowStart, rowEnd,
							GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value,
							ContentQueryReturn,
							CaptureFormat == CaptureFormatType.Selected ? CaptureFormats : new List<string>(), // can be empty
							ContentQuery == ContentQueryType.All || ContentQuery == ContentQueryType.FieldValue
							);
					}
					else if (ContentQuery == ContentQueryType.FullText)
					{
						// The search path ignores rowStart and rowEnd, so the result is bounded
						// only by MaxRecordsToProcess.
						documents = PerformSearch(workflowRuleId, processDateTime);
					}
					return documents;
				}
				else if (ObjectType == WorkflowRule.ObjectType.PostScanDocument)
				{
					// NEVER RETURN ALL - case 45902
					PostScanDocumentCollection postScanDocuments = new PostScanDocumentCollection();
					if (ContentQuery == ContentQueryType.All
						|| ContentQuery == ContentQueryType.AllLimited
						|| ContentQuery == ContentQueryType.FieldValue
						|| ContentQuery == ContentQueryType.FieldValueLimited)
					{
						postScanDocuments.LoadForContentQueryWorkflow(ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
							DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
							workflowRuleId, processDateTime, rowStart, rowEnd,
							GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value,
							ContentQueryReturn);
					}
					return postScanDocuments;
				}
				
				return null;
			}

			/// <summary>
			/// Returns a boxed int: 0 when the reset settings or the configured total are missing,
			/// or when the queue count is below that total; otherwise the count itself. For
			/// example, with a total of 5, a count of 4 gives 0 and a count of 7 gives 7.
			/// </summary>
			protected object GetApprovalQueueItemsObject(Guid workflowRuleId, DateTime processDateTime)
			{
				if (!ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
				{
					return 0;
				}
				// So it doesn't depend on an external call, we can verify the total items check will pass also
				int? totalItemsToCheckFor = GetTotalItemsFromXml(IdApprovalQueueTotalItems);
				if (!totalItemsToCheckFor.HasValue)
				{
					return 0;
				}
				int rowsAffected = DocumentCollection.GetApprovalQueueTotalItemsForWorkflow
					(ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
					DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
					UserIdsAsList, GroupIdsAsList,
					workflowRuleId, processDateTime,
					GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
				// totalItemsToCheckFor was checked for a value above, so this is a plain integer
				// comparison.
				if (rowsAffected < totalItemsToCheckFor)
				{
					return 0;
				}
				return rowsAffected;
			}

			/// <summary>
			/// Secondary form of the approval queue check. It takes no rule id or reset window,
			/// reads the scope from ActiveTriggerType, and returns only whether the count reaches
			/// the configured total.
			/// </summary>
			protected bool CheckApprovalQueueItemsForSecondaryTrigger(DateTime processDateTime)
			{
				int? totalItemsToCheckFor = GetTotalItemsFromXml(IdApprovalQueueTotalItems);
				if (!totalItemsToCheckFor.HasValue)
				{
					return false;
				}
				int rowsAffected = DocumentCollection.CheckApprovalQueueTotalItemsForSecondaryWorkflowTrigger(
					Trigger.ActiveTriggerType.ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
					DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
					UserIdsAsList, GroupIdsAsList);
				if (rowsAffected < totalItemsToCheckFor)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Mirrors GetApprovalQueueItemsObject for the coding queue, counting through
			/// PostScanDocumentCollection with the IdCodingQueueTotalItems threshold.
			/// </summary>
			protected object GetCodingQueueItemsObject(Guid workflowRuleId, DateTime processDateTime)
			{
				if (!ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
				{
					return 0;
				}
				// So it doesn't depend on an external call, we can verify the total items check will pass also
				int? totalItemsToCheckFor = GetTotalItemsFromXml(IdCodingQueueTotalItems);
				if (!totalItemsToCheckFor.HasValue)
				{
					return 0;
				}
				int rowsAffected = PostScanDocumentCollection.GetCodingQueueTotalItemsForWorkflow
					(ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
					DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
					UserIdsAsList, GroupIdsAsList,
					workflowRuleId, processDateTime,
					GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
				if (rowsAffected < totalItemsToCheckFor)
				{
					return 0;
				}
				return rowsAffected;
			}

			/// <summary>
			/// Secondary form of the coding queue check. The count has no reset window and must
			/// reach the configured total for the trigger to pass.
			/// </summary>
			protected bool CheckCodingQueueItemsForSecondaryTrigger(DateTime processDateTime)
			{
				int? totalItemsToCheckFor = GetTotalItemsFromXml(IdCodingQueueTotalItems);
				if (!totalItemsToCheckFor.HasValue)
				{
					return false;
				}
				int rowsAffected = PostScanDocumentCollection.CheckCodingQueueTotalItemsForSecondaryWorkflowTrigger(
					Trigger.ActiveTriggerType.ScopeType, Trigger.DocTypeId, Trigger.CatalogId,
					DocTypeFieldEvaluation, Trigger.DocTypeFieldId, DocTypeFieldValueType, DocTypeFieldValuesAsList,
					UserIdsAsList, GroupIdsAsList);
				if (rowsAffected < totalItemsToCheckFor)
				{
					return false;
				}
				return true;
			}

			#endregion
		}
		#endregion // class TriggerType
	}
}
