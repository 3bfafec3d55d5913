/*
 * Moves a document, or a packet keyed by template id and key field value, through an approval
 * process, storing each stage move as a row whose latest CreatedUtc per document and process marks
 * the current stage. Assign writes the first row. Approve and Reject record group votes, then
 * route to another member through ApproveToMemberCore or RejectToMember, or end the process
 * through DoFinalStepCore or DoPrematureFinalStep, which write completion, history and status rows
 * and delete all rows for the pair. Moves also add a minor document version with XML details and
 * may queue a workflow command. Approve, ApproveToMember and DoFinalStep run inside
 * ApprovalSignatureOperation.Execute, whose owner object makes failures throw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using System.Text;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.BusinessObjects {
	/// <summary>
	/// Entity for one stage row of an approval process, extending the generated
	/// esApprovalProcessStep base. Besides the routing logic it holds lazily loaded navigation
	/// properties to its process, member, document, packet template, assigned user and vote
	/// completions. It also holds the EntitySpaces hooks that copy their keys before and after
	/// saving.
	/// </summary>
	[Serializable]
	public class ApprovalProcessStep : esApprovalProcessStep {
		#region XML Details Constants
		/// <summary>
		/// Root element name written by DetailsToXml and checked by XmlToDetails; the two must stay
		/// equal or stored version details read back as an empty string.
		/// </summary>
		private const string XmlNodeApprovalProcessDetails = "ApprovalProcessDetails";
		/// <summary>
		/// Attribute holding the details text; XmlToDetails reads it with GetNamedItem, so renaming
		/// it here alone stops existing rows from being read.
		/// </summary>
		private const string XmlAttributeDetails = "Details";
		#endregion

		/// <summary>
		/// Cache for ApprovalProcessStepCompletionCollectionByApprovalProcessStepId; null until
		/// first read, and set back to null only through that property's setter.
		/// </summary>
		private ApprovalProcessStepCompletionCollection _ApprovalProcessStepCompletionCollectionByApprovalProcessStepId;
		/// <summary>
		/// Query object shared by GetDynamicQuery and Query, created on first use, replaced by
		/// Load(ApprovalProcessStepQuery) and cleared by QueryReset.
		/// </summary>
		private ApprovalProcessStepQuery query;

		/// <summary>
		/// The base AddNew assigns a new Id and the current UTC time. Setting Direction to New
		/// afterwards means a fresh row never reaches DirectionEnum, which parses this string, with
		/// a null value.
		/// </summary>
		public override void AddNew() {
			base.AddNew();
			Direction = DirectionType.New.ToString();
		}
		#region Assignment Type Enum
		public enum AssignmentType {
			Document,
			Packet,
		}
		#endregion
		#region Direction Type Enum
		/// <summary>
		/// Stored in the Direction column as the name string via ToString and read back by
		/// DirectionEnum with Enum.Parse, so renaming a value makes existing rows fail to parse.
		/// Assign writes New, ApproveToMemberCore writes Approved and RejectToMember writes
		/// Rejected.
		/// </summary>
		public enum DirectionType {
			New,
			Approved,
			Rejected,
		}
		#endregion
		#region Removal Type Enum
		/// <summary>
		/// Selects, in DoPrematureFinalStep, the version text, the completion type, the history
		/// action and the status written when a process ends early. Reject uses FirstRejection, and
		/// Assign uses RemoveOnOtherAssignment for other processes flagged to drop the document.
		/// </summary>
		public enum RemovalType {
			Administrator,
			FirstRejection,
			RemoveOnOtherAssignment,
		}
		#endregion

		/// <summary>
		/// Returns true when any step row exists for the document on the process. The correlated
		/// subquery keeps only rows whose CreatedUtc equals the latest for their own document and
		/// process. Every pair that has rows has such a latest row, so the count is above zero
		/// exactly when the pair has steps. Only the table and column names are formatted into the
		/// text; the two ids go in as parameters.
		/// </summary>
		public static bool DocumentExistsOnApprovalProcess(Guid documentId, Guid approvalProcessId) {
			ApprovalProcessStep aps = new ApprovalProcessStep();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(@"SELECT COUNT(*) FROM [{0}] AS [t1]", aps.es.Source);
			sb.AppendFormat(@" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
			sb.AppendFormat(@"   FROM [{0}] AS [t2]", aps.es.Source);
			sb.AppendFormat(@"   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			sb.AppendFormat(@"  AND [t1].[{0}] = @documentId", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"  AND [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("documentId", documentId);
			parms.Add("approvalProcessId", approvalProcessId);


			bool exists = false;
			// The cast unboxes the scalar, so it relies on COUNT(*) coming back as a 32-bit
			// integer.
			if ((int)aps.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms) > 0) {
				exists = true;
			}

			return exists;
		}

		/// <summary>
		/// Same latest-row test as DocumentExistsOnApprovalProcess, but matched on the packet's
		/// template id and key field value instead of a document id, so a hit on any document
		/// sharing that packet key counts. The subquery still correlates on DocumentId, so the
		/// latest row is taken per document. The packet must not be null, since its properties are
		/// read for the parameters.
		/// </summary>
		public static bool PacketExistsOnApprovalProcess(Packet packet, Guid approvalProcessId) {
			ApprovalProcessStep aps = new ApprovalProcessStep();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(@"SELECT COUNT(*) FROM [{0}] AS [t1]", aps.es.Source);
			sb.AppendFormat(@" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
			sb.AppendFormat(@"   FROM [{0}] AS [t2]", aps.es.Source);
			sb.AppendFormat(@"   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			sb.AppendFormat(@"  AND [t1].[{0}] = @packetTemplateId", ApprovalProcessStepMetadata.ColumnNames.PacketTemplateId);
			sb.AppendFormat(@"  AND [t1].[{0}] = @packetTemplateKeyFieldValue", ApprovalProcessStepMetadata.ColumnNames.PacketTemplateKeyFieldValue);
			sb.AppendFormat(@"  AND [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("packetTemplateId", packet.PacketTemplateId);
			parms.Add("packetTemplateKeyFieldValue", packet.PacketTemplateKeyFieldValue);
			parms.Add("approvalProcessId", approvalProcessId);

			bool exists = false;
			if ((int)aps.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms) > 0) {
				exists = true;
			}

			return exists;
		}

		/// <summary>
		/// True when the given step is the earliest row, by CreatedUtc ascending, among the rows
		/// with its own document and process. The TOP 1 subquery picks that row's Id. If two rows
		/// share the earliest timestamp, the database decides which one is returned, so either
		/// could count as first.
		/// </summary>
		public static bool StepIsFirstStepOnProcess(Guid approvalProcessStepId) {
			ApprovalProcessStep aps = new ApprovalProcessStep();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(@"SELECT COUNT(*) FROM [{0}] AS [t1]", aps.es.Source);
			sb.AppendFormat(@" WHERE [t1].[{0}] = @approvalProcessStepId", ApprovalProcessStepMetadata.ColumnNames.Id);
			sb.AppendFormat(@"  AND [t1].[{0}] = (SELECT TOP 1 [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.Id);
			sb.AppendFormat(@"   FROM [{0}] AS [t2]", aps.es.Source);
			sb.AppendFormat(@"   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"    AND [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			sb.AppendFormat(@"   ORDER BY [t2].[{0}] ASC)", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("approvalProcessStepId", approvalProcessStepId);

			bool exists = false;
			if ((int)aps.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms) > 0) {
				exists = true;
			}

			return exists;
		}

		/// <summary>
		/// Loads into this entity the row of the pair whose CreatedUtc equals the minimum, which is
		/// the step written by Assign, and returns whether anything loaded. AddToCompletionTable
		/// takes the start date from it and GetAssigningUserId takes the assigning user, so both
		/// must run while the step rows still exist.
		/// </summary>
		public bool LoadFirstStepInProcess(Guid approvalProcessId, Guid documentId) {
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(@"SELECT [t1].* FROM [{0}] AS [t1]", this.es.Source);
			sb.AppendFormat(@" WHERE [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			sb.AppendFormat(@"  AND [t1].[{0}] = @documentId", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"  AND [t1].[{0}] =", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc); // MIN
			sb.AppendFormat(@"   (SELECT MIN([t2].[{0}]) FROM [{1}] AS [t2]", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc, this.es.Source);
			sb.AppendFormat(@"    WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"     AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("approvalProcessId", approvalProcessId);
			parms.Add("documentId", documentId);
			return base.Load(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms);
		}

		/// <summary>
		/// Mirror of LoadFirstStepInProcess using MAX, which loads the current stage of the pair.
		/// Assign uses it to find the live step of another process before ending that process
		/// early.
		/// </summary>
		public bool LoadCurrentStepInProcess(Guid approvalProcessId, Guid documentId) {
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(@"SELECT [t1].* FROM [{0}] AS [t1]", this.es.Source);
			sb.AppendFormat(@" WHERE [t1].[{0}] = @approvalProcessId", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			sb.AppendFormat(@"  AND [t1].[{0}] = @documentId", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"  AND [t1].[{0}] =", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc); //MAX
			sb.AppendFormat(@"   (SELECT MAX([t2].[{0}]) FROM [{1}] AS [t2]", ApprovalProcessStepMetadata.ColumnNames.CreatedUtc, this.es.Source);
			sb.AppendFormat(@"    WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStepMetadata.ColumnNames.DocumentId);
			sb.AppendFormat(@"     AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("approvalProcessId", approvalProcessId);
			parms.Add("documentId", documentId);
			return base.Load(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), parms);
		}

		#region Assign Function
		/// <summary>
		/// Starts a process for a document or packet and returns the new first step. It returns
		/// null with nothing written when the process is disabled, the document already has steps
		/// on it, or the document has no valid creator while any member of the process is of
		/// Creator type. On success it saves the step, adds a version, sets the status to
		/// InProgress, may queue a workflow command, notifies the first member, ends other
		/// processes flagged RemoveOnOtherAssignment and writes the New history row. The note must
		/// not be null, because it is trimmed.
		/// </summary>
		public static ApprovalProcessStep Assign(string note, Guid? userIdForSingleUserGroupMember, User actingUser, Document doc, ApprovalProcess process, int priority, Packet packet, ContentCentralEdition ccEdition, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings) {
			bool isPacket = (packet != null);
			var isHosting = ccEdition == ContentCentralEdition.Hosting;

			// Make sure the process is enabled and that doc is not already on that process
			if (!process.Enabled.Value || DocumentExistsOnApprovalProcess(doc.Id.Value, process.Id.Value)) {
				return null;
			}

			// If document not created by a valid user, don't go to "creator" if exists in approval process. 
			if (doc.CreatedByUserId == null || doc.UpToUserByCreatedByUserId == null) {
				foreach (ApprovalProcessMember member in process.ApprovalProcessMemberCollectionByApprovalProcessId) {
					if (member.TypeEnum == ApprovalProcessMember.MemberType.Creator) {
						return null;
					}
				}
			}

			// One timestamp is reused for the step's CreatedUtc, the status row, the history row
			// and the workflow date and time, so all records of this assignment carry the same
			// instant.
			DateTime now = DateTime.UtcNow;
			ApprovalProcessStep aps = new ApprovalProcessStep();
			aps.AddNew();
			aps.CreatedUtc = now;
			aps.DocumentId = doc.Id.Value;
			aps.ApprovalProcessId = process.Id.Value;
			aps.Direction = DirectionType.New.ToString();
			if (isPacket) {
				aps.PacketTemplateId = packet.PacketTemplateId;
				aps.PacketTemplateKeyFieldValue = packet.PacketTemplateKeyFieldValue;
			}

			// The starting member decides who receives the step. Its Id becomes the step's member
			// and is reused for the status row and the workflow parameters.
			ApprovalProcessMember apm = new ApprovalProcessMember();
			apm.LoadStartingMemberByApprovalProcess(process.Id.Value);
			aps.ApprovalProcessMemberId = apm.Id.Value;

			aps.Priority = priority;

			//set userId if first step is to creator - should only be reached in direct call to Asssign method
			if (apm.TypeEnum == ApprovalProcessMember.MemberType.Creator) {
				if (doc.CreatedByUserId != null && doc.UpToUserByCreatedByUserId != null) {
					aps.UserId = doc.CreatedByUserId.Value;
				} else {
					throw new Exception(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DocumentCreatorDoesNotExist);
				}
			}

			//set user for single user for next member - used in direct call to Assign method
			if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single) {
				if (userIdForSingleUserGroupMember != null)
					aps.UserId = userIdForSingleUserGroupMember.Value;
				else {
					userIdForSingleUserGroupMember = aps.UpToApprovalProcessMemberByApprovalProcessMemberId.UpToGroupByGroupId
						.GroupMembershipCollectionByGroupId[0].UserId.Value;
					aps.UserId = userIdForSingleUserGroupMember;
				}
			}

			aps.AssigningUserId = actingUser.Id.Value;
			aps.AssigningUserName = actingUser.DomainUserName;
			aps.ActingUserName = actingUser.DomainUserName;
			aps.Note = note.Trim();
			// Saved before the version, status and workflow steps, so the row exists under the Id
			// that the workflow parameters and the pruning loop below refer to.
			aps.Save();

			//add new document version, if this is first approval step
			DocumentVersion docVer = new DocumentVersion();
			// Details are attached to this version and it is saved further down, once the text is
			// built.
			docVer = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessBegin, isWorkflowAction);

			//build document version details
			string details;
			if (isPacket) {
				details = string.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Assign_APInitiatedForPacket,
					process.Name, aps.UpToPacketTemplateByPacketTemplateId.Name);
			} else {
				details = string.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Assign_APInitiated,
					process.Name);
			}

			//include userName of user group
			if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single && userIdForSingleUserGroupMember != null)
				details += 
					" " + 
					ResourceFiles.LocalizedResources.SR_UserSelectedColon + 
					" (" + aps.UpToUserByUserId.DomainUserName + ").";

			//include note
			if (!String.IsNullOrEmpty(note)) {
				details += " " + string.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note,
					note);
			}

			//Set details, save versions
			docVer.XmlKeyValuePairs = DetailsToXml(details);
			docVer.Save();

			//insert/update into the approval process step status
			aps.UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.InProgress, apm.Id.Value, now);

			// Workflow commands are queued only for the Enterprise and Hosting editions. Ids are
			// formatted with "N", 32 hex digits without hyphens. Priority uses "N0", a whole
			// number with group separators, so 1500 becomes "1,500" under an English culture. Date
			// and time are converted to the server's local zone.
			if (ccEdition == ContentCentralEdition.Enterprise || isHosting) {
				#region Workflow Parameters

				// create service command to begin workflow
				WorkflowTrigger.ApprovalProcessQuery.StageChange trigEventStageChange = new WorkflowTrigger.ApprovalProcessQuery.StageChange(null, false);
				Dictionary<string, string> workflowParams = new Dictionary<string, string>();
				workflowParams.Add("ApprovalProcessId", process.Id.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessStepId", aps.Id.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessMemberId", apm.Id.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessStageChangeType", WorkflowTrigger.TriggerType.StageChangeEvaluationType.NewArrivals.ToString());
				workflowParams.Add("paramApprovalProcessNote", note.Trim());
				workflowParams.Add("paramApprovalProcessDate", now.ToLocalTime().ToLongDateString());
				workflowParams.Add("paramApprovalProcessTime", now.ToLocalTime().ToLongTimeString());
				workflowParams.Add("paramApprovalProcessPriority", priority.ToString("N0"));
				workflowParams.Add("UserId", actingUser.Id.Value.ToString("N"));
				if (isPacket) {
					workflowParams.Add("paramPacketTemplateId", packet.PacketTemplateId.ToString("N"));
					workflowParams.Add("paramPacketTemplateKeyFieldValue", packet.PacketTemplateKeyFieldValue);
				}
				if (userIdForSingleUserGroupMember != null) {
					workflowParams.Add("paramApprovalProcessStepUserId", userIdForSingleUserGroupMember.Value.ToString("N"));
				}
				trigEventStageChange.CreateServiceCommand(doc.Id.Value, true, false, workflowParams);
				#endregion
			}

			// notify assigned user via email and approval queue, as applicable
			aps.SendMessage(apm);

			// check for pending steps on other approval processes and complete them prematurely, if applicable
			ApprovalProcessStepCollection apsc = new ApprovalProcessStepCollection();
			apsc.LoadCurrentByDocument(doc.Id.Value);

			// Walks the document's step rows. For each one belonging to another process flagged
			// RemoveOnOtherAssignment, it ends that process with its current step loaded fresh. A
			// process with several rows is visited once per row; if its rows are already gone,
			// LoadCurrentStepInProcess returns false and the visit does nothing.
			foreach (ApprovalProcessStep curAps in doc.ApprovalProcessStepCollectionByDocumentId) {
				// The new step is skipped by Id, so the process just started never ends itself,
				// even if it carries the flag.
				if (curAps.Id.Value == aps.Id.Value) {
					continue; // skip over approval process step just submitted
				}

				// The flag is read from each step's own process, not from the process being
				// assigned.
				if (curAps.UpToApprovalProcessByApprovalProcessId.RemoveOnOtherAssignment.Value) {
					ApprovalProcessStep aps2 = new ApprovalProcessStep();
					if (aps2.LoadCurrentStepInProcess(curAps.ApprovalProcessId.Value, doc.Id.Value)) {
						aps2.DoPrematureFinalStep(RemovalType.RemoveOnOtherAssignment, actingUser, false, ccEdition, "", isWorkflowAction, apSettings);
					}
				}
			}

			// insert a row into the ApprovalProcessStepHistory with action 'new'
			aps.AddToHistoryTable(ApprovalProcessStepHistory.ActionType.New, apm.Position.Value, actingUser, now, note);

			return aps;
		}
		#endregion

		#region AssignPriority
		/// <summary>
		/// Changes only the step's priority and records the change in a new document version with
		/// the old and new values; it writes no history, status or workflow rows. The step must
		/// already have a priority, since the old value is read with .Value.
		/// </summary>
		public static void AssignPriority(User actingUser, ApprovalProcessStep aps, int priority, bool isWorkflowAction) {
			int oldPriority = aps.Priority.Value;
			aps.Priority = priority;
			aps.Save();

			//add new document version
			DocumentVersion docVer = aps.UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessPriorityAssign, isWorkflowAction);

			//build document version details
			string details = String.Format(
				ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_AssignPriority_PriorityChanged,
				aps.UpToApprovalProcessByApprovalProcessId.Name,
				oldPriority.ToString(),
				priority.ToString());

			// The workflow suffix goes before the closing period, so both variants end with a
			// single period.
			if (isWorkflowAction) {
				details += " " + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_AssignPriority_ByWorkflowRule;
			}
			details += ".";

			//Set details, version 
			docVer.XmlKeyValuePairs = DetailsToXml(details);
			docVer.Save();
		}
		#endregion

		#region Convenience Methods
		/// <summary>
		/// Checks the completion rows for this step, so it reflects group votes recorded by
		/// ApproveCore and Reject. It must be called on a loaded step, since Id is read with
		/// .Value.
		/// </summary>
		public bool HasUserAlreadyVoted(Guid userId) {
			return ApprovalProcessStepCompletionCollection.HasUserVoted(Id.Value, userId);
		}
		
		/// <summary>Can user act on this ApprovalProcessStep item - used when performing mass actions</summary>
		public static bool UserCanActOnStep(User user, ApprovalProcessStep aps) {
			// Any null user, user id, step or step document id returns false before any database
			// access.
			if (user != null) {
				if (user.Id.HasValue) {
					if (aps != null) {
						if (aps.DocumentId.HasValue) {
							//continue on
						} else {
							return false;
						}
					} else {
						return false;
					}
				} else {
					return false;
				}
			} else {
				return false;
			}


			//IF ADMIN RETURN TRUE
			if (user.IsAdministrator()) {
				return true;
			}

			//IF NOT ALLOW DOCPROPS RETURN FALSE
			Document doc = new Document();
			if (doc.LoadByPrimaryKey(aps.DocumentId.Value)) {
				if (doc.DocTypeId.HasValue) {
					if (DocumentLimitingFieldAccessPolicy.AllowsDocument(user, doc.Id.Value, doc.DocTypeId.Value)) {
						// Continue on
					} else {
						return false;
					}
				} else {
					return false;
				}
			} else {
				return false;
			}

			// get the permissions for the current user in relation to the current document
			var unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
				docTypeId: doc.DocTypeId.Value,
				userId: user.Id.Value,
				docId: doc.Id.Value
			);

			//IF IS DOCTYPE OR AP ADMIN RETURN TRUE
			if (unifiedPermissions.AllowDocTypeAdmin == true || unifiedPermissions.AllowApprovalProcessAdmin == true) {
				return true;
			}

			// Now make sure user has permissions to act on field limits IF this is enabled.
			var docPropsSettings = new XmlKeyedSection.DocPropsSettings();
			string[] limitingFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray();

			ApprovalProcessStepCollection approvals = new ApprovalProcessStepCollection();
			// Only the first page of 500 rows is searched, so a step beyond that position in the
			// deadline ordering is reported as not actionable.
			approvals.LoadByUserPaged(
				userId: user.Id.Value,
				documentId: aps.DocumentId.Value,
				pageNumber: 1, pageSize: 500,
				orderDataType: DocTypeFieldDataType.Text,
				orderTable: new ApprovalProcessStep().es.Source,
				orderColumn: ApprovalProcessStepCollection.OrderByMemberDeadline,
				orderCustom: null,
				orderDescending: false,
				globalFieldIdToLimitAccess: docPropsSettings.EnableFieldForLimitingPermissions
					? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
				accessLimitingFieldValues: limitingFieldValues,
				columnFilters: null, columnInfoItems: null
			);

			// Matches by step Id; rows without an Id are ignored.
			foreach (var step in approvals) {
				if ((step.Id.HasValue) && (step.Id.Value == aps.Id.Value)) {
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Approve Functions
		/// <summary>
		/// Runs ApproveCore inside ApprovalSignatureOperation.Execute, which passes its own
		/// operation object as owner. The core methods treat a non-null operation as signed mode,
		/// where the target member is reloaded and checked, signing uses the operation's document,
		/// and publication or signature failures throw instead of being skipped.
		/// </summary>
		public bool Approve(string note, Guid? userIdForSingleUserGroupMember, User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings) {
			return ApprovalSignatureOperation.Execute(this, actingUser, isWorkflowAction, owner =>
				ApproveCore(note, userIdForSingleUserGroupMember, actingUser, performedByAdmin, ccEdition, isWorkflowAction, apSettings, owner));
		}

		/// <summary>
		/// Returns false when the acting user's vote was stored but the group stage is not yet
		/// complete, and true once the process was moved on or ended. Tallying applies only to
		/// non-admin actions on Group stages using Review routing, or Multi routing whose approval
		/// requirement is neither Single nor Number below 2. For example, a Number requirement of 1
		/// moves on at once, while 3 goes through the tally. All other stages, and all admin
		/// actions, move straight to the next member.
		/// </summary>
		private bool ApproveCore(string note, Guid? userIdForSingleUserGroupMember, User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings, ApprovalSignatureOperation signatureOperation) {
			bool alreadyVoted = false;

			ApprovalProcess ap = UpToApprovalProcessByApprovalProcessId;
			ApprovalProcessMember apm = UpToApprovalProcessMemberByApprovalProcessMemberId;

			//non admins - group step type only - need to check if actingUser has already completed the step
			if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group && !performedByAdmin) {
				if ((apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) ||
					(apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi && 
						!(ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Single.ToString() || 
						(ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString() &&
						apm.ApprovalRequirementNumber != null && apm.ApprovalRequirementNumber < 2)))) {
					//Already Voted existing
					var curUserComps = new ApprovalProcessStepCompletionCollection();
					// Collects the users who already have a completion on this step. A user
					// already in the list records nothing new, and only the completion check below
					// runs again.
					curUserComps.LoadByStep(Id.Value);

					List<Guid> userIds = new List<Guid>();
					foreach (var curUserComp in curUserComps) {
						userIds.Add(curUserComp.UserId.Value);
					}
					if (!userIds.Contains(actingUser.Id.Value)) {
						//Hasn't voted
						var oppositeUserComps = new ApprovalProcessStepCompletionCollection();
						// If the step's first existing completion is a rejection, every completion
						// is deleted and the tally restarts from this approval alone; the version
						// text then says the direction changed. Reject does the same in reverse,
						// so completions on a step stay in one direction and the first row stands
						// for all.
						oppositeUserComps.LoadAllCompletionsByApprovalProcessStep(Id.Value);
						if ((oppositeUserComps.Count > 0) && (oppositeUserComps[0].DirectionEnum == ApprovalProcessStepCompletion.DirectionType.Rejection)) {
							//Change List to Not Voted if Opposite used to be completed
							alreadyVoted = true;
							userIds.Clear();
							oppositeUserComps.MarkAllAsDeleted();
							oppositeUserComps.Save();
						}

						// The new approval is saved and added to userIds, so the completion check
						// counts it without reloading.
						ApprovalProcessStepCompletion comp = new ApprovalProcessStepCompletion();
						comp.AddNew();
						comp.ApprovalProcessStepId = this.Id.Value;
						comp.DirectionEnum = ApprovalProcessStepCompletion.DirectionType.Approval;
						comp.UserId = actingUser.Id.Value;
						comp.Save();
						userIds.Add(actingUser.Id.Value);

						//add to documentversion
						DocumentVersion dv = this.UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessVote, isWorkflowAction);
						var userVCdetailsLower = string.Format(
							ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Approve_UserVoted,
							ap.Name, apm.MemberName);

						if (alreadyVoted) {
							userVCdetailsLower += " " + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ChangedDirection;
						}

						if (!string.IsNullOrEmpty(note)) {
							userVCdetailsLower += " " + string.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note, note);
						}


						dv.XmlKeyValuePairs = ApprovalProcessStep.DetailsToXml(userVCdetailsLower);
						dv.Save();
					}


					//now check if it is completed
					if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi) { //Approval, not Review
						if (ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.All.ToString()) {
							//fail if any have not voted
							foreach (GroupMembership gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
								if (!userIds.Contains(gm.UserId.Value))
									return false;
							}
						} else {
							//keep track of num users voted
							int voters = 0;
							foreach (GroupMembership gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
								if (userIds.Contains(gm.UserId.Value))
									voters++;
							}
							if (ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Majority.ToString()) {
								// Both operands are cast to decimal, so 3 of 4 gives 0.75 rather
								// than integer division's 0.
								decimal percentComplete = (decimal)voters / (decimal)apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId.Count;
								//only award to member after a majority
								if (percentComplete <= .5m) {
									return false;
								} else {
									//else continue
								}
							} else if (ap.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString()) {
								if (voters < apm.ApprovalRequirementNumber.Value) {
									return false;
								} else {
									//else continue
								}
							}
						}
					} else if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) {
						if (userIds.Count<2) {
							Guid peerUserId = Guid.Empty;
							foreach (var gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
								if (!gm.UserId.Value.Equals(actingUser.Id.Value)) {
									peerUserId = gm.UserId.Value;
									break;
								}
							}
							//Send to next peer
							ApproveToMemberCore(apm, note, ap.CombinePreviousAndCurrentNote.Value, null, peerUserId, actingUser, performedByAdmin, ccEdition, isWorkflowAction, apSettings, signatureOperation);

							//SignDoc is handled in recursive call to ApproveToMember
							
							//return to short circuit
							return true;
						}
					}
					//else continue
				}
			}

			//continue by sending document to next member in list
			string prevNote = "";
			//prepend prev note if ap is set to combine notes and if the note exists
			if (ap.CombinePreviousAndCurrentNote.Value && !String.IsNullOrEmpty(this.CurrentNote))
				prevNote = this.CurrentNote;

			// LoadNextMember looks for the member after the current position; when none loads,
			// this stage was the last and the process completes.
			ApprovalProcessMember nextMember = new ApprovalProcessMember();
			if (!nextMember.LoadNextMember(this.ApprovalProcessId.Value, UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value)) {
				// This is the final step, process ends here and APSC record is removed
				return DoFinalStepCore(actingUser, performedByAdmin, ccEdition, note, isWorkflowAction, apSettings, signatureOperation);
			}

			// Approve the PROCESS to its next member
			ApproveToMemberCore(nextMember, note, ap.CombinePreviousAndCurrentNote.Value, prevNote, userIdForSingleUserGroupMember,
				actingUser, performedByAdmin, ccEdition, isWorkflowAction, apSettings, signatureOperation);
			return true;
		}

		/// <summary>
		/// Deletes every checkout row of the document only when the settings both allow checkout
		/// and hide checked-out documents; otherwise the document stays checked out. Each routing
		/// and ending method calls it last.
		/// </summary>
		private void AttemptCheckIn(XmlKeyedSection.ApprovalProcessSettings apSettings) {
			if (apSettings.AllowCheckOut) {
				if (apSettings.HideWhenCheckedOut) {
					if (this.UpToDocumentByDocumentId.DocumentCheckedOutCollectionByDocumentId.Count > 0) {
						this.UpToDocumentByDocumentId.DocumentCheckedOutCollectionByDocumentId.MarkAllAsDeleted();
						this.UpToDocumentByDocumentId.DocumentCheckedOutCollectionByDocumentId.Save();
					}
				} //else leave checked out
			}
		}

		/// <summary>
		/// Public entry for routing to a chosen member. It runs the core inside
		/// ApprovalSignatureOperation.Execute and always reports success to it, so failures surface
		/// only as exceptions.
		/// </summary>
		public void ApproveToMember(ApprovalProcessMember member, string note, bool combinePreviousAndCurrentNote, string prevNote,
				Guid? userIdForSingleUserOrReviewGroupMember, User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, bool isWorkflowAction,
				XmlKeyedSection.ApprovalProcessSettings apSettings) {
			ApprovalSignatureOperation.Execute(this, actingUser, isWorkflowAction, owner => {
				ApproveToMemberCore(member, note, combinePreviousAndCurrentNote, prevNote, userIdForSingleUserOrReviewGroupMember, actingUser, performedByAdmin, ccEdition, isWorkflowAction, apSettings, owner);
				return true;
			});
		}

		/// <summary>
		/// Moves the process forward to member. It writes the target step, a version, an optional
		/// signature, the status, an optional workflow command, the notification, a history row and
		/// the check-in. With signatureOperation set, the member is reloaded and must belong to
		/// this step's process, and this step is pinned as the signing receiver before anything is
		/// written.
		/// </summary>
		private void ApproveToMemberCore(ApprovalProcessMember member, string note, bool combinePreviousAndCurrentNote, string prevNote,
				Guid? userIdForSingleUserOrReviewGroupMember, User actingUser, bool performedByAdmin,
				ContentCentralEdition ccEdition, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings,
				ApprovalSignatureOperation signatureOperation) {
			if (signatureOperation != null) {
				var refreshedMember = new ApprovalProcessMember();
				// Fails when the member is missing, cannot be loaded by its key, or now belongs to
				// another process. The reloaded copy replaces the caller's object, so later reads
				// use current settings.
				if (member == null || member.Id == null || !refreshedMember.LoadByPrimaryKey(member.Id.Value) ||
						refreshedMember.ApprovalProcessId != ApprovalProcessId) {
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_CONFIGURATION",
						"The next approval stage no longer belongs to this process. Ask an administrator to review its routing.");
				}
				member = refreshedMember;
				signatureOperation.PinReceiverForSigning(this);
			}

			DateTime now = DateTime.UtcNow;

			//Handle From next step
			ApprovalProcessStep newStep = new ApprovalProcessStep();
			// Targeting the current member, as in a Review peer handoff, reuses this row, so no
			// new step is inserted and history is skipped below. Any other member gets a new row
			// copying process, document, signature target, packet key, priority and assigning user
			// from this one.
			if (member.Id.Value == ApprovalProcessMemberId.Value) { //Existing Reviewer
				newStep = this;
			} else {
				newStep.AddNew();
				newStep.CreatedUtc = now;
				newStep.ApprovalProcessId = ApprovalProcessId.Value;
				newStep.DocumentId = DocumentId.Value;
				newStep.ApprovalSignatureTargetDocumentId = ApprovalSignatureTargetDocumentId;
				if (IsPacket) {
					newStep.PacketTemplateId = PacketTemplateId.Value;
					newStep.PacketTemplateKeyFieldValue = PacketTemplateKeyFieldValue;
				}
				newStep.ApprovalProcessMemberId = member.Id.Value;
				newStep.Priority = Priority.Value;
				if (AssigningUserId != null) {
					newStep.AssigningUserId = AssigningUserId;
				}
				if (!string.IsNullOrEmpty(AssigningUserName)) {
					newStep.AssigningUserName = AssigningUserName;
				}
			}

			// Decides who receives the step. A Creator member gets the document's creator or
			// throws. Single and Review group routing use the given user, and Single falls back to
			// the group's first membership. Review without a given user, and all other member
			// types, leave UserId as it was.
			if (member.TypeEnum == ApprovalProcessMember.MemberType.Creator) {
				if (UpToDocumentByDocumentId.CreatedByUserId != null && UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null) { //nullable w/cascade
					newStep.UserId = UpToDocumentByDocumentId.CreatedByUserId.Value;
				} else {
					throw new Exception(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DocumentCreatorDoesNotExist);
				}
			} else if (member.TypeEnum == ApprovalProcessMember.MemberType.Group) {
				if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single ||
					member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) {
					if (userIdForSingleUserOrReviewGroupMember != null)
						newStep.UserId = userIdForSingleUserOrReviewGroupMember.Value;
					else if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single) {
						userIdForSingleUserOrReviewGroupMember = member.UpToGroupByGroupId.GroupMembershipCollectionByGroupId[0].UserId.Value;
						newStep.UserId = userIdForSingleUserOrReviewGroupMember;
					}
				}
			}

			newStep.Direction = DirectionType.Approved.ToString();
			newStep.ActingUserName = actingUser.DomainUserName;
			//use prev note if applicable
			if (combinePreviousAndCurrentNote && !String.IsNullOrEmpty(prevNote))
				newStep.Note = (prevNote.Trim() + " " + note.Trim()).Trim();
			else
				newStep.Note = note.Trim();
			// CurrentNote keeps this move's trimmed note alone, while Note may hold the joined
			// text. For example, prevNote "checked totals" and note " ok " give Note "checked
			// totals ok" and CurrentNote "ok". The note must not be null.
			newStep.CurrentNote = note.Trim();

			newStep.Save();

			//build document version details
			var dv = UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessApprove, isWorkflowAction);
			// sendToUserDesc describes the stage being left, read from this row's member, and
			// sendToMemberDesc describes the target. A Creator member gets ": " and the creator's
			// user name, and an override name is appended in parentheses only when the process
			// allows overrides.
			var sendToUserDesc = UpToApprovalProcessMemberByApprovalProcessMemberId.MemberName;
			if (UpToApprovalProcessMemberByApprovalProcessMemberId.TypeEnum == ApprovalProcessMember.MemberType.Creator &&
					UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null) {
				sendToUserDesc += ": " + UpToDocumentByDocumentId.UpToUserByCreatedByUserId.DomainUserName;
			}
			if (UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value &&
					!String.IsNullOrEmpty(UpToApprovalProcessMemberByApprovalProcessMemberId.MemberNameOverride)) {
				sendToUserDesc += " (" + UpToApprovalProcessMemberByApprovalProcessMemberId.MemberNameOverride + ")";
			}
			var sendToMemberDesc = member.MemberName;
			if (member.TypeEnum == ApprovalProcessMember.MemberType.Creator && UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null) {
				sendToMemberDesc += ": " + UpToDocumentByDocumentId.UpToUserByCreatedByUserId.DomainUserName;
			}
			if (UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value && !String.IsNullOrEmpty(member.MemberNameOverride)) {
				sendToMemberDesc += " (" + member.MemberNameOverride + ")";
			}
			string details = "";
			// Peer wording is used when the target uses Review routing and a peer was given; the
			// packet branch tests only the routing, while the document branch also requires a
			// Group member.
			if (IsPacket) {
				if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review &&
						userIdForSingleUserOrReviewGroupMember != null) {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ApproveToMember_PacketMovedForwardPeer, UpToApprovalProcessByApprovalProcessId.Name);
				} else {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ApproveToMember_PacketMovedForward,
						UpToApprovalProcessByApprovalProcessId.Name, sendToUserDesc, sendToMemberDesc);
				}
			} else {
				if (member.TypeEnum == ApprovalProcessMember.MemberType.Group &&
						member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review &&
						userIdForSingleUserOrReviewGroupMember != null) {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ApproveToMember_DocMovedForwardPeer, UpToApprovalProcessByApprovalProcessId.Name);
				} else {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ApproveToMember_DocumentMoved,
						UpToApprovalProcessByApprovalProcessId.Name, sendToUserDesc, sendToMemberDesc);
				}
			}


			//include admin approval
			if (performedByAdmin) {
				details += " " + String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ApprovalByAdministrator, UpToApprovalProcessByApprovalProcessId.ApprovalRequirement);
			}

			//userIdFOrReviewGroupMember
			if (member.TypeEnum == ApprovalProcessMember.MemberType.Group && userIdForSingleUserOrReviewGroupMember != null) {
				if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review && userIdForSingleUserOrReviewGroupMember != null) {
					details += " " + ResourceFiles.LocalizedResources.SR_PeerColon + " (" + newStep.UpToUserByUserId.DomainUserName + ").";
				} else if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single) {
					details += " " + ResourceFiles.LocalizedResources.SR_UserSelectedColon + " (" + newStep.UpToUserByUserId.DomainUserName + ").";
				}
			}
			
			//include note
			if (!String.IsNullOrEmpty(newStep.Note)) {
				details += " " + String.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note,
					newStep.Note);
			}

			dv.XmlKeyValuePairs = DetailsToXml(details);
			dv.Save();
			// Signs after the version is saved, passing the target member, so an unsigned repeat
			// approval to a stage already approved once is not signed again.
			OnApprovalSignDocumentWithApprovingUserIfRequired(actingUser, member, signatureOperation);

			//update status in ApprovalProcessStatus
			UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.InProgress, member.Id.Value, now);


			if (ccEdition == ContentCentralEdition.Enterprise || ccEdition == ContentCentralEdition.Hosting) {
				#region Workflow Parameters

				// create service command to begin workflow
				WorkflowTrigger.ApprovalProcessQuery.StageChange trigEventStageChange = new WorkflowTrigger.ApprovalProcessQuery.StageChange(null, false);
				Dictionary<string, string> workflowParams = new Dictionary<string, string>();
				workflowParams.Add("ApprovalProcessId", ApprovalProcessId.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessStepId", newStep.Id.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessStageChangeType", WorkflowTrigger.TriggerType.StageChangeEvaluationType.Approve.ToString());
				workflowParams.Add("ApprovalProcessMemberId", member.Id.Value.ToString("N"));
				workflowParams.Add("paramApprovalProcessNote", newStep.Note);
				workflowParams.Add("paramApprovalProcessDate", now.ToLocalTime().ToLongDateString());
				workflowParams.Add("paramApprovalProcessTime", now.ToLocalTime().ToLongTimeString());
				workflowParams.Add("paramApprovalProcessPriority", newStep.Priority.Value.ToString("N0"));
				workflowParams.Add("UserId", actingUser.Id.Value.ToString("N"));
				if (IsPacket) {
					workflowParams.Add("paramPacketTemplateId", newStep.PacketTemplateId.Value.ToString("N"));
					workflowParams.Add("paramPacketTemplateKeyFieldValue", newStep.PacketTemplateKeyFieldValue);
				}
				if (userIdForSingleUserOrReviewGroupMember != null) {
					workflowParams.Add("paramApprovalProcessStepUserId", userIdForSingleUserOrReviewGroupMember.Value.ToString("N"));
				}
				// In signed mode, a workflow command that cannot be stored aborts the approval
				// with an exception; otherwise the plain call is used.
				if (signatureOperation == null) {
					trigEventStageChange.CreateServiceCommand(DocumentId.Value, true, false, workflowParams);
				} else if (!trigEventStageChange.TryCreateServiceCommand(DocumentId.Value, true, false, workflowParams)) {
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_PUBLICATION_FAILED",
						"The approval workflow event could not be saved. The approval was not completed.");
				}
				#endregion
			}

			// In signed mode, the notification is registered through AfterCommit instead of being
			// sent at once, tying it to the operation's outcome.
			if (signatureOperation == null) {
				newStep.SendMessage(member);
			} else {
				signatureOperation.AfterCommit(() => newStep.SendMessage(member));
			}

			//save history, if not first member (which is already recorded when the ap is assigned)
			if (member.Id.Value != UpToApprovalProcessMemberByApprovalProcessMemberId.Id.Value) {
				AddToHistoryTable(ApprovalProcessStepHistory.ActionType.Approved, member.Position.Value, actingUser, now, newStep.Note);
			}

			// Attempt to automatically check-in document, if enabled
			AttemptCheckIn(apSettings);
		}
		#endregion Approve Functions

		#region Reject Functions
		/// <summary>
		/// Rejection counterpart of ApproveCore, using RejectionRequirement and
		/// RejectionRequirementNumber, storing Rejection completions and returning the same
		/// meaning. It is not wrapped in a signature operation and never signs. After the tally it
		/// picks a stage to return to, or ends the process through DoPrematureFinalStep with
		/// FirstRejection.
		/// </summary>
		public bool Reject(string note, Guid? userIdForSingleUserGroupMember, User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings, int? userSelectedRejectToPosition = null) {
			bool alreadyVoted = false;

			ApprovalProcess ap = UpToApprovalProcessByApprovalProcessId;
			ApprovalProcessMember apm = UpToApprovalProcessMemberByApprovalProcessMemberId;

			//non admins - group step type only - need to check if actingUser has already completed the step
			if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group && !performedByAdmin) {
				if ((apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) ||
					(apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi &&
						!(ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Single.ToString() ||
						(ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Number.ToString() &&
						apm.RejectionRequirementNumber != null && apm.RejectionRequirementNumber < 2)))) {

					//Already Voted existing
					var curUserComps = new ApprovalProcessStepCompletionCollection();
					curUserComps.LoadByStep(Id.Value);

					List<Guid> userIds = new List<Guid>();
					foreach (var curUserComp in curUserComps) {
						userIds.Add(curUserComp.UserId.Value);
					}
					if (!userIds.Contains(actingUser.Id.Value)) {
						//Hasn't voted
						var oppositeUserComps = new ApprovalProcessStepCompletionCollection();
						// Earlier approvals on this step are wiped when this rejection is the
						// first opposite vote, mirroring ApproveCore.
						oppositeUserComps.LoadAllCompletionsByApprovalProcessStep(Id.Value);
						if ((oppositeUserComps.Count > 0) && (oppositeUserComps[0].DirectionEnum == ApprovalProcessStepCompletion.DirectionType.Approval)) {
							//Change List to Not Voted if Opposite used to be completed
							alreadyVoted = true;
							userIds.Clear();
							oppositeUserComps.MarkAllAsDeleted();
							oppositeUserComps.Save();
						}

						ApprovalProcessStepCompletion comp = new ApprovalProcessStepCompletion();
						comp.AddNew();
						comp.ApprovalProcessStepId = this.Id.Value;
						comp.UserId = actingUser.Id.Value;
						comp.DirectionEnum = ApprovalProcessStepCompletion.DirectionType.Rejection;
						comp.Save();
						userIds.Add(actingUser.Id.Value);

						//add to documentversion
						DocumentVersion dv = this.UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessVote, isWorkflowAction);
						var userVCdetailsLower = string.Format(
							ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Reject_UserVoted,
							ap.Name, apm.MemberName);

						if (alreadyVoted) {
							userVCdetailsLower += " " + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ChangedDirection;
						}

						if (!string.IsNullOrEmpty(note)) {
							userVCdetailsLower += " " + string.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note, note);
						}

						dv.XmlKeyValuePairs = ApprovalProcessStep.DetailsToXml(userVCdetailsLower);
						dv.Save();

					}

					//now check if it is completed
					if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi) { //Approval, not Review
						if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.All.ToString()) {
							//fail if any have not voted
							foreach (GroupMembership gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
								if (!userIds.Contains(gm.UserId.Value))
									return false;
							}
						} else {
							//keep track of num users voted
							int voters = 0;
							foreach (GroupMembership gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
								if (userIds.Contains(gm.UserId.Value))
									voters++;
							}
							if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Majority.ToString()) {
								decimal percentComplete = (decimal)voters / (decimal)apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId.Count;
								//only award to member after a majority
								if (percentComplete <= .5m) {
									return false;
								} else {
									//else continue
								}
							} else if (ap.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Number.ToString()) {
								if (voters < apm.RejectionRequirementNumber.Value) {
									return false;
								} else {
									//else continue
								}
							}
						}
					} else if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) {
						// The Review peer handoff for rejections goes through RejectToMember with
						// the current member, which reuses this row.
						if (userIds.Count < 2) {
							Guid peerUserId = Guid.Empty;
							foreach (var gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
								if (!gm.UserId.Value.Equals(actingUser.Id.Value)) {
									peerUserId = gm.UserId.Value;
									break;
								}
							}
							//Send to next peer
							RejectToMember(apm, note, peerUserId, actingUser, performedByAdmin, ccEdition, isWorkflowAction, apSettings);

							//return to short circuit
							return true;
						}
					}
					//else continue
				}
			}

			//continue on
			#region looking for REJECTION CONDITION BEING HIT
			//get underlying rejToPosition
			ApprovalProcessMember rejToMember = new ApprovalProcessMember();

			// Picks the reject-to position. Without AllowCustomRejectToPositions it stays null and
			// LoadPreviousMember decides alone. A configured -1 means the user's choice, or one
			// stage back when none was given, so from position 3 it becomes 2. A result of 0, for
			// example -1 on position 1 with no choice, ends the process as a first rejection, as
			// does a failed member load.
			int? computedRejectToPosition = null;
			if (ap.AllowCustomRejectToPositions.Value) {
				computedRejectToPosition = apm.RejectToPosition;
			}
			if (computedRejectToPosition.HasValue && computedRejectToPosition.Value == -1) {
				if (userSelectedRejectToPosition.HasValue) {
					computedRejectToPosition = userSelectedRejectToPosition;
				} else {
					computedRejectToPosition = (apm.Position.HasValue ? apm.Position.Value-1 : (int?)null);
				}
			}
			// The test reduces to the position not being 0: null and any non-zero value try to
			// load a previous member.
			if (!computedRejectToPosition.HasValue || (computedRejectToPosition.HasValue && computedRejectToPosition != 0)) {
				if (rejToMember.LoadPreviousMember(this.ApprovalProcessId.Value, UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, computedRejectToPosition)) {
					// continue on
				} else {
					// This is the final step because there is no rej to user
					return DoPrematureFinalStep(RemovalType.FirstRejection, actingUser, performedByAdmin, ccEdition, note, isWorkflowAction, apSettings);
				}
			} else {
				// This is the final step because there is no rej to user
				return DoPrematureFinalStep(RemovalType.FirstRejection, actingUser, performedByAdmin, ccEdition, note, isWorkflowAction, apSettings);
			}
			#endregion

			// Reject the PROCESS to the rejToMember that was selected according to rules
			RejectToMember(rejToMember, note, userIdForSingleUserGroupMember, actingUser, performedByAdmin, ccEdition, isWorkflowAction, apSettings);
			return true;
		}


		/// <summary>
		/// Moves the process back to member, following ApproveToMemberCore's order without signing
		/// or signed mode. The row is reused for the current member and copied otherwise. Direction
		/// is Rejected, Note is just the trimmed note, and CurrentNote is not set here. The
		/// workflow parameters also carry the member being left.
		/// </summary>
		public void RejectToMember(ApprovalProcessMember member, string note, Guid? userIdForSingleUserOrReviewGroupMember,
			User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings) {
			DateTime now = DateTime.UtcNow;

			//Handle From Multi-member Group
			ApprovalProcessStep newStep = new ApprovalProcessStep();
			if (member.Id.Value == ApprovalProcessMemberId.Value) { //Existing Reviewer
				newStep = this;
			} else {
				newStep.AddNew();
				newStep.CreatedUtc = now;
				newStep.ApprovalProcessId = ApprovalProcessId.Value;
				newStep.DocumentId = DocumentId.Value;
				newStep.ApprovalSignatureTargetDocumentId = ApprovalSignatureTargetDocumentId;
				if (IsPacket) {
					newStep.PacketTemplateId = PacketTemplateId.Value;
					newStep.PacketTemplateKeyFieldValue = PacketTemplateKeyFieldValue;
				}
				newStep.ApprovalProcessMemberId = member.Id.Value;
				newStep.Priority = Priority.Value;
				if (AssigningUserId != null) {
					newStep.AssigningUserId = AssigningUserId;
				}
				if (!string.IsNullOrEmpty(AssigningUserName)) {
					newStep.AssigningUserName = AssigningUserName;
				}
			}

			if (member.TypeEnum == ApprovalProcessMember.MemberType.Creator) {
				if (UpToDocumentByDocumentId.CreatedByUserId != null && UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null) { //nullable w/cascade
					newStep.UserId = UpToDocumentByDocumentId.CreatedByUserId.Value;
				} else {
					throw new Exception(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DocumentCreatorDoesNotExist);
				}
			} else if (member.TypeEnum == ApprovalProcessMember.MemberType.Group) {
				if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single ||
					member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) {
					if (userIdForSingleUserOrReviewGroupMember != null)
						newStep.UserId = userIdForSingleUserOrReviewGroupMember.Value;
					else if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single) {
						userIdForSingleUserOrReviewGroupMember = member.UpToGroupByGroupId.GroupMembershipCollectionByGroupId[0].UserId.Value;
						newStep.UserId = userIdForSingleUserOrReviewGroupMember;
					}
				}
			}
			newStep.Direction = DirectionType.Rejected.ToString();
			newStep.ActingUserName = actingUser.DomainUserName;
			newStep.Note = note.Trim();

			newStep.Save();

			//build document version details
			//add new document version
			var dv = UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessReject, isWorkflowAction);
			var sendToUserDesc = UpToApprovalProcessMemberByApprovalProcessMemberId.MemberName;
			if (UpToApprovalProcessMemberByApprovalProcessMemberId.TypeEnum == ApprovalProcessMember.MemberType.Creator &&
					UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null) {
				sendToUserDesc += ": " + UpToDocumentByDocumentId.UpToUserByCreatedByUserId.DomainUserName;
			}
			if (UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value &&
					!String.IsNullOrEmpty(UpToApprovalProcessMemberByApprovalProcessMemberId.MemberNameOverride)) {
				sendToUserDesc += " (" + UpToApprovalProcessMemberByApprovalProcessMemberId.MemberNameOverride + ")";
			}
			var sendToMemberDesc = member.MemberName;
			if (member.TypeEnum == ApprovalProcessMember.MemberType.Creator && UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null) {
				sendToMemberDesc += ": " + UpToDocumentByDocumentId.UpToUserByCreatedByUserId.DomainUserName;
			}
			if (UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value && !String.IsNullOrEmpty(member.MemberNameOverride)) {
				sendToMemberDesc += " (" + member.MemberNameOverride + ")";
			}
			string details = "";
			if (IsPacket) {
				if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review &&
						userIdForSingleUserOrReviewGroupMember != null) {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_RejectToMember_PacketMovedBackPeer, UpToApprovalProcessByApprovalProcessId.Name);
				} else {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_RejectToMember_PacketMovedBack,
						UpToApprovalProcessByApprovalProcessId.Name, sendToUserDesc, sendToMemberDesc);
				}
			} else {
				if (member.TypeEnum == ApprovalProcessMember.MemberType.Group &&
						member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review &&
						userIdForSingleUserOrReviewGroupMember != null) {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_RejectToMember_DocMovedBackPeer, UpToApprovalProcessByApprovalProcessId.Name);
				} else {
					details = String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_RejectToMember_DocumentMoved,
						UpToApprovalProcessByApprovalProcessId.Name, sendToUserDesc, sendToMemberDesc);
				}
			}

			//include admin rejection
			if (performedByAdmin) {
				details += " " + String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_RejectionByAdministrator, UpToApprovalProcessByApprovalProcessId.ApprovalRequirement);
			}

			//userIdForReview
			if (member.TypeEnum == ApprovalProcessMember.MemberType.Group && userIdForSingleUserOrReviewGroupMember != null) {
				if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review && userIdForSingleUserOrReviewGroupMember != null) {
					details += " " + ResourceFiles.LocalizedResources.SR_PeerColon + " (" + newStep.UpToUserByUserId.DomainUserName + ").";
				} else if (member.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single) {
					details += " " + ResourceFiles.LocalizedResources.SR_UserSelectedColon + " (" + newStep.UpToUserByUserId.DomainUserName + ").";
				}
			}

			//include note
			if (!String.IsNullOrEmpty(note)) {
				details += " " + String.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note,
					note);
			}
			dv.XmlKeyValuePairs = DetailsToXml(details);
			dv.Save();

			//update status in ApprovalProcessStatus
			UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.InProgress, member.Id.Value, now);


			if (ccEdition == ContentCentralEdition.Enterprise || ccEdition == ContentCentralEdition.Hosting) {
				#region Workflow Parameters

				// create service command to begin workflow
				WorkflowTrigger.ApprovalProcessQuery.StageChange trigEventStageChange = new WorkflowTrigger.ApprovalProcessQuery.StageChange(null, false);
				Dictionary<string, string> workflowParams = new Dictionary<string, string>();
				workflowParams.Add("ApprovalProcessId", ApprovalProcessId.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessStepId", newStep.Id.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessStageChangeType", WorkflowTrigger.TriggerType.StageChangeEvaluationType.Reject.ToString());
				// The stage being left is sent as ApprovalProcessSourceMemberId alongside the
				// target member.
				workflowParams.Add("ApprovalProcessSourceMemberId", ApprovalProcessMemberId.Value.ToString("N"));
				workflowParams.Add("ApprovalProcessMemberId", member.Id.Value.ToString("N"));
				workflowParams.Add("paramApprovalProcessNote", note.Trim());
				workflowParams.Add("paramApprovalProcessDate", now.ToLocalTime().ToLongDateString());
				workflowParams.Add("paramApprovalProcessTime", now.ToLocalTime().ToLongTimeString());
				workflowParams.Add("paramApprovalProcessPriority", newStep.Priority.Value.ToString("N0"));
				workflowParams.Add("UserId", actingUser.Id.Value.ToString("N"));
				if (IsPacket) {
					workflowParams.Add("paramPacketTemplateId", newStep.PacketTemplateId.Value.ToString("N"));
					workflowParams.Add("paramPacketTemplateKeyFieldValue", newStep.PacketTemplateKeyFieldValue);
				}
				if (userIdForSingleUserOrReviewGroupMember != null) {
					workflowParams.Add("paramApprovalProcessStepUserId", userIdForSingleUserOrReviewGroupMember.Value.ToString("N"));
				}
				trigEventStageChange.CreateServiceCommand(DocumentId.Value, true, false, workflowParams);
				#endregion
			}

			// Unlike the signed approval path, the notification is always sent immediately.
			newStep.SendMessage(member);

			//save history, if not first member (which is already recorded when the ap is assigned)
			if (member.Id.Value != UpToApprovalProcessMemberByApprovalProcessMemberId.Id.Value) {
				AddToHistoryTable(ApprovalProcessStepHistory.ActionType.Rejected, member.Position.Value, actingUser, now, note);
			}

			// Attempt to automatically check-in document, if enabled
			AttemptCheckIn(apSettings);
		}
		#endregion

		#region Document Signing Within Approval Process
		/// <summary>
		/// Signs the receiving document for the approving stage when that stage has a signature
		/// definition. Unsigned mode uses this row's member and document, reloading the document's
		/// current major version first. Signed mode uses the operation's member and receiving
		/// document. An unsupported file type throws in signed mode and silently skips otherwise.
		/// </summary>
		private void OnApprovalSignDocumentWithApprovingUserIfRequired(User actingUser, ApprovalProcessMember nextAPMember, ApprovalSignatureOperation signatureOperation) {
			// get the AP member as set up in ADMIN, to determine if approving user should automatically sign
			ApprovalProcessMember apm = signatureOperation == null ?
				UpToApprovalProcessMemberByApprovalProcessMemberId :
				signatureOperation.Member;

			// continue on if the approval process member has been configured to perform a signature
			if (!apm.HasApprovalSignatureDefinitionSignature()) {
				return;
			}

			Document receivingDocument = signatureOperation == null ?
				UpToDocumentByDocumentId :
				signatureOperation.ReceivingDocument;
			if (signatureOperation == null) {
				receivingDocument.CurrentVersionMajor.LoadCurrentMajor(receivingDocument.Id.Value);
			}
			string docFileName = receivingDocument.CurrentVersionMajor.DocumentVersionFile.BaseName;
			if (!SignatureSession.IsDocumentSupportedForSignatures(docFileName)) {
				if (signatureOperation != null) {
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_CONFIGURATION",
						"The receiving document's file type does not support the required signature.");
				}
				return;
			}

			// Unsigned approvals to a next stage sign only the first time. If history already
			// holds an Approved action at that stage's position, a repeat approval after a
			// rejection loop skips signing. The check runs before ApproveToMemberCore writes its
			// own history row, so the first pass finds none. Final-step calls pass null and always
			// sign.
			if (signatureOperation == null && nextAPMember != null) {
				ApprovalProcessStepHistoryCollection aheColl = new ApprovalProcessStepHistoryCollection();
				if (aheColl.LoadByApprovalProcessAndDocument(ApprovalProcessId.Value, DocumentId.Value, false)) {
					// Position is cast from its nullable type, so a next member without a position
					// throws here.
					int currentStage = (int)nextAPMember.Position;
					bool foundResult = aheColl.Any(x => x.CurrentStage != null && x.CurrentStage.Value == currentStage && x.ActionEnum == ApprovalProcessStepHistory.ActionType.Approved);
					if (foundResult) {
						return; //exit if are repeat go-backs and approvals - only want to sign document the 1st time user peforms an action
					}
				}
			}

			// Loads the definition signature and its definition. A failure is rethrown with the
			// file name and whichever of the two was still unloaded.
			SignatureDefinitionSignature sds = null;
			SignatureDefinition sd = null;
			try {
				sds = apm.UpToSignatureDefinitionSignatureByApprovalSignatureDefinitionSignatureId;
				sd = sds.UpToSignatureDefinitionBySignatureDefinitionId;
			} catch (Exception ex) {
				string paramDesc = (sds == null) ? "SignatureDefinitionSignature" : "SignatureDefinition";
				string msg = String.Format("Unable to load " + paramDesc + " for document \"{0}\" being signed after approval.", docFileName);
				throw new Exception(msg, ex);
			}

			// Session, signatory and signature writes share one transaction scope, which is
			// completed only after the session is flattened to PDF; if an exception leaves the
			// block first, Complete is never called.
			using (DatabaseTransactionScope transScope = new DatabaseTransactionScope()) {
				// The signature locations come from the definition copied in below, not from a
				// predefined source.
				SignatureSession curSignatureSession = SignatureSession.LoadOrCreateSignatureSession(
					sessionPurpose: SignatureSession.SessionPurposeType.SignatureOnProcessApproval,
					documentId: receivingDocument.Id.Value,
					currentUserId: actingUser.Id.Value,
					minimumSignaturesRequiredPerSignatory: null,
					sendDocToRecipientsWhenSigningComplete: false,
					predefinedSignatureLocationsSource: PredefinedSignatureLocationsSourceType.None,
					predefinedSignatureLocationsSourceId: null,
					customRequestEmailSubject_AlwaysSet: null,
					customRequestEmailBody_AlwaysSet: null,
					requestEmailMessageTemplateId_AlwaysSet: null,
					serverUrl: null,
					createdNewSession: out bool newSessionCreated);

				SignatureSessionSignatoryCollection ssscoll = curSignatureSession.SignatureSessionSignatoryCollectionBySignatureSessionId;
				// A single signatory is added already submitted, because the approving user signs
				// at once and no request goes to anyone.
				SignatureSessionSignatory sss = curSignatureSession.SignatureSessionSignatoryCollectionBySignatureSessionId.AddNew();
				sss.SignatureSessionId = curSignatureSession.Id;

				sss.Submitted = true;
				sss.SubmitUtc = DateTime.UtcNow;
				ssscoll.Save();

				bool includeRequiredField = false;
				// Collects the configured signature and the signatures depending on it, then
				// copies only those from the definition into the signatory.
				Guid[] neededSignatureIdsAndDependents = SignatureSession.GetSignaturesAndDependentSignatureIds(includeRequiredField, sds.SignatureDefinitionId.Value, new Guid[] { sds.Id.Value });

				bool allowA4IfLetterRequested = false;  // This is because we never know when sig is coming, so should most generally use the Anomaly setting that would have been used as the source of the Doc Version.
				SignatureSession.CopySignatureDefinitionToSignatureSession(allowA4IfLetterRequested, sds.SignatureDefinitionId.Value, sss.Id.Value, true, neededSignatureIdsAndDependents); // isTemplate=true is more/less arbitrary, because no template controls

				SignatureSessionSignatorySignatureCollection sssc = sss.SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId;
				Guid dependeeSignatureId = Guid.Empty;
				// The first copied signature without a DependsOnSignatureId is treated as the
				// primary and signed with the acting user. When more ids were collected,
				// signatures depending directly on that primary are signed too; deeper dependents
				// are not visited by this loop.
				foreach (SignatureSessionSignatorySignature curSSS in sssc) {
					if (curSSS.DependsOnSignatureId == null) {
						dependeeSignatureId = curSSS.Id.Value;
						curSSS.SetSignatureValue(actingUser);
						break;
					}
				}

				// Signed mode requires a primary location; unsigned mode goes on and saves with
				// nothing signed.
				if (signatureOperation != null && dependeeSignatureId == Guid.Empty) {
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_CONFIGURATION",
						"The configured approval signature has no primary signing location.");
				}
				
				if (neededSignatureIdsAndDependents.Length > 1) {
					foreach (SignatureSessionSignatorySignature curSSS in sssc) {
						if (curSSS.DependsOnSignatureId != null && curSSS.DependsOnSignatureId == dependeeSignatureId) {
							curSSS.SetSignatureValue(actingUser);
						}
					}
				}

				sssc.Save();

				// In unsigned mode, a failure is tolerated only when a
				// FileTypeNotSupportedException appears somewhere in its inner-exception chain. A
				// warning is then logged and the approval continues without completing the scope.
				// Any other failure, and every failure in signed mode, is rethrown.
				try {
					if (signatureOperation == null) {
						curSignatureSession.CompleteSignatureSessionAndFlattenToPdf();
					} else {
						curSignatureSession.CompleteSignatureSessionAndFlattenToPdf(signatureOperation);
					}
					transScope.Complete();
				} catch (Exception outerEx) {
					if (signatureOperation != null) {
						throw;
					}

					// check to see if this is just a FTNS error because bad file type, because ok if this is case
					// ... don't want to block entire approval process just because the doc is something other than a pdf
					var curEx = outerEx;
					while (curEx != null) {
						if (curEx is Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion.FileConverter.FileTypeNotSupportedException) {
							string msg = string.Format("Unable to apply signature to document {0} ({1}) for approval process {2}, because its file type is not supported, however the approval completed as normal.",
								docFileName, receivingDocument.Id, UpToApprovalProcessByApprovalProcessId.Name);
							Exception bnEx = new Exception(msg, outerEx);
							LogHelper.Log(bnEx, System.Diagnostics.TraceEventType.Warning, "Workflow");
							break;
						} else {
							curEx = curEx.InnerException;
						}
					}
					if (curEx == null) {
						throw;
					}
				}
			}
		}
		#endregion

		#region Document to Final Step
		/// <summary>
		/// Completes the process through DoFinalStepCore inside ApprovalSignatureOperation.Execute;
		/// the return value comes from the core.
		/// </summary>
		public bool DoFinalStep(User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, string note, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings) {
			return ApprovalSignatureOperation.Execute(this, actingUser, isWorkflowAction, owner =>
				DoFinalStepCore(actingUser, performedByAdmin, ccEdition, note, isWorkflowAction, apSettings, owner));
		}

		/// <summary>
		/// Ends the process as approved. The completion row and GetAssigningUserId both read the
		/// first step, so they run before DeleteByApprovalProcessAndDocument removes the rows.
		/// Signing happens after the version is saved and receives no next member, so the final
		/// stage always signs.
		/// </summary>
		private bool DoFinalStepCore(User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, string note, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings, ApprovalSignatureOperation signatureOperation) {
			if (signatureOperation != null) {
				signatureOperation.PinReceiverForSigning(this);
			}

			//add new document version
			var dv = UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessEnd, isWorkflowAction);

			//build details
			string details = string.Format(
				ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoFinalStep_APCompleted, UpToApprovalProcessByApprovalProcessId.Name);

			//include admin approval
			if (performedByAdmin) {
				details += " " + String.Format(ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_ApprovalByAdministrator, UpToApprovalProcessByApprovalProcessId.ApprovalRequirement);
			}

			//include note
			if (!String.IsNullOrEmpty(note)) {
				details += " " + String.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note,
					note);
			}

			//Set details, save versions
			dv.XmlKeyValuePairs = DetailsToXml(details);
			dv.Save();

			DateTime now = DateTime.UtcNow;
			OnApprovalSignDocumentWithApprovingUserIfRequired(actingUser, null, signatureOperation);

			//insert/update into the approval process completion
			AddToCompletionTable(ApprovalProcessCompletion.TypeOfCompletion.Approved, actingUser, now);

			//insert into the approval process step history
			AddToHistoryTable(ApprovalProcessStepHistory.ActionType.Completed, null, actingUser, now, note);

			// update the approval process step status
			UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.Approved, ApprovalProcessMemberId.Value, now);

			#region Load Column values before deleting
			// Values for the workflow parameters are copied to locals before the rows are deleted.
			// The assigning user comes from the first step, or is Guid.Empty when none loads.
			Guid approvalProcessId = ApprovalProcessId.Value;
			Guid documentId = DocumentId.Value;
			int priority = Priority.Value;
			Guid assigningUserId = GetAssigningUserId(ApprovalProcessId.Value, DocumentId.Value);
			bool isPacket = false;
			Guid packetTemplateId = Guid.Empty;
			string packetTemplateKeyFieldValue = "";
			if (IsPacket) {
				isPacket = true;
				packetTemplateId = PacketTemplateId.Value;
				packetTemplateKeyFieldValue = PacketTemplateKeyFieldValue;
			}
			#endregion Load Column values before deleting

			#region Mark AP Step Records as deleted
			// Removes all step rows of this document and process, plus any outstanding conditional
			// workflow rule completions, which ends the run.
			ApprovalProcessStepCollection.DeleteByApprovalProcessAndDocument(ApprovalProcessId.Value, DocumentId.Value);

			//Delete any outstanding conditional Workflow Rules Completions
			WorkflowRuleCompletionCollection.DeleteByApprovalProcessAndDocument(ApprovalProcessId.Value, DocumentId.Value);
			#endregion Mark AP Step Records as deleted

			#region Workflow Parameters
			if (ccEdition == ContentCentralEdition.Enterprise || ccEdition == ContentCentralEdition.Hosting) {
				// create service command to begin workflow
				WorkflowTrigger.ApprovalProcessQuery.StageChange trigEventStageChange = new WorkflowTrigger.ApprovalProcessQuery.StageChange(null, false);
				Dictionary<string, string> workflowParams = new Dictionary<string, string>();
				workflowParams.Add("ApprovalProcessId", approvalProcessId.ToString("N"));
				workflowParams.Add("ApprovalProcessStageChangeType", WorkflowTrigger.TriggerType.StageChangeEvaluationType.Completions.ToString());
				workflowParams.Add("paramApprovalProcessNote", note.Trim());
				workflowParams.Add("paramApprovalProcessDate", now.ToLocalTime().ToLongDateString());
				workflowParams.Add("paramApprovalProcessTime", now.ToLocalTime().ToLongTimeString());
				workflowParams.Add("paramApprovalProcessPriority", priority.ToString("N0"));
				workflowParams.Add("paramApprovalProcessAssignerId", assigningUserId.ToString("N"));
				workflowParams.Add("UserId", actingUser.Id.Value.ToString("N"));
				if (isPacket) {
					workflowParams.Add("paramPacketTemplateId", packetTemplateId.ToString("N"));
					workflowParams.Add("paramPacketTemplateKeyFieldValue", packetTemplateKeyFieldValue);
				}
				// Signed mode makes an unstored workflow command abort the completion, as in
				// ApproveToMemberCore.
				if (signatureOperation == null) {
					trigEventStageChange.CreateServiceCommand(documentId, true, false, workflowParams);
				} else if (!trigEventStageChange.TryCreateServiceCommand(documentId, true, false, workflowParams)) {
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_PUBLICATION_FAILED",
						"The approval workflow event could not be saved. The approval was not completed.");
				}
			}
			#endregion Workflow Parameters

			// Attempt to automatically check-in document, if enabled
			AttemptCheckIn(apSettings);

			return true;
		}

		/// <summary>
		/// Ends the process early, without signing and without a signature operation. The version
		/// text starts with the process name in brackets followed by the reason for removalType,
		/// and the completion, history and status rows follow the same choice. Administrator
		/// removal is chosen by the caller. It always returns true.
		/// </summary>
		public bool DoPrematureFinalStep(RemovalType removalType, User actingUser, bool performedByAdmin, ContentCentralEdition ccEdition, string note, bool isWorkflowAction, XmlKeyedSection.ApprovalProcessSettings apSettings) {
			//add new document version
			var dv = UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.ApprovalProcessEnd, isWorkflowAction);

			//build details
			string details = "[" + UpToApprovalProcessByApprovalProcessId.Name + "] ";
			switch (removalType) {
				case RemovalType.Administrator:
					if (IsPacket) {
						details += ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_AdminRemoved;
					} else {
						details += ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_AdminRemovedDocFromAP;
					}
					break;
				case RemovalType.FirstRejection:
					if (IsPacket) {
						details += ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_PacketRejected;
					} else {
						details += ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_DocRejected;
					}
					//include admin rejection
					if (performedByAdmin) {
						details += " " + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_RejectedByAdmin;
					}
					break;
				case RemovalType.RemoveOnOtherAssignment:
					if (IsPacket) {
						details += ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_PacketAssigned;
					} else {
						details += ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_DoPrematureFinalStep_DocAssignedToOtherAP;
					}
					break;
			}

			//include note
			if (!String.IsNullOrEmpty(note)) {
				details += " " + String.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_Note,
					note);
			}
			//Set details, save versions
			dv.XmlKeyValuePairs = DetailsToXml(details);
			dv.Save();

			DateTime now = DateTime.UtcNow;

			//insert/update into the approval process completion
			switch (removalType) {
				case RemovalType.Administrator:
					AddToCompletionTable(ApprovalProcessCompletion.TypeOfCompletion.Removed, actingUser, now);
					AddToHistoryTable(ApprovalProcessStepHistory.ActionType.RemovedByAdmin, null, actingUser, now, note);
					UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.Removed, ApprovalProcessMemberId.Value, now);
					break;
				case RemovalType.RemoveOnOtherAssignment:
					AddToCompletionTable(ApprovalProcessCompletion.TypeOfCompletion.Removed, actingUser, now);
					AddToHistoryTable(ApprovalProcessStepHistory.ActionType.RemovedByOtherAssignment, null, actingUser, now, note);
					UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.Removed, ApprovalProcessMemberId.Value, now);
					break;
				case RemovalType.FirstRejection:
					AddToCompletionTable(ApprovalProcessCompletion.TypeOfCompletion.Rejected, actingUser, now);
					AddToHistoryTable(ApprovalProcessStepHistory.ActionType.RemovedByFirstRejection, null, actingUser, now, note);
					UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus.Rejected, ApprovalProcessMemberId.Value, now);
					break;
			}

			#region Load Column values before deleting
			Guid approvalProcessId = ApprovalProcessId.Value;
			Guid documentId = DocumentId.Value;
			int priority = Priority.Value;
			Guid assigningUserId = GetAssigningUserId(ApprovalProcessId.Value, DocumentId.Value);
			bool isPacket = false;
			Guid packetTemplateId = Guid.Empty;
			string packetTemplateKeyFieldValue = "";
			if (IsPacket) {
				isPacket = true;
				packetTemplateId = PacketTemplateId.Value;
				packetTemplateKeyFieldValue = PacketTemplateKeyFieldValue;
			}
			#endregion Load Column values before deleting

			#region Mark AP Step Records as deleted
			ApprovalProcessStepCollection.DeleteByApprovalProcessAndDocument(ApprovalProcessId.Value, DocumentId.Value);

			//Delete any outstanding conditional Workflow Rules Completions
			WorkflowRuleCompletionCollection.DeleteByApprovalProcessAndDocument(ApprovalProcessId.Value, DocumentId.Value);
			#endregion Mark AP Step Records as deleted

			#region Workflow Parameters
			if (ccEdition == ContentCentralEdition.Enterprise || ccEdition == ContentCentralEdition.Hosting) {
				// create service command to begin workflow
				WorkflowTrigger.ApprovalProcessQuery.StageChange trigEventStageChange = new WorkflowTrigger.ApprovalProcessQuery.StageChange(null, false);
				Dictionary<string, string> workflowParams = new Dictionary<string, string>();
				workflowParams.Add("ApprovalProcessId", approvalProcessId.ToString("N"));
				// FirstRejection reports RejectionCompletions with the trimmed note, and
				// Administrator reports AdminRemoval without a note.
				if (removalType == RemovalType.FirstRejection) {
					workflowParams.Add("ApprovalProcessStageChangeType", WorkflowTrigger.TriggerType.StageChangeEvaluationType.RejectionCompletions.ToString());
					workflowParams.Add("paramApprovalProcessNote", note.Trim());
				} else if (removalType == RemovalType.Administrator) {
					workflowParams.Add("ApprovalProcessStageChangeType", WorkflowTrigger.TriggerType.StageChangeEvaluationType.AdminRemoval.ToString());
				}
				workflowParams.Add("paramApprovalProcessDate", now.ToLocalTime().ToLongDateString());
				workflowParams.Add("paramApprovalProcessTime", now.ToLocalTime().ToLongTimeString());
				workflowParams.Add("paramApprovalProcessPriority", priority.ToString("N0"));
				workflowParams.Add("paramApprovalProcessAssignerId", assigningUserId.ToString("N"));
				workflowParams.Add("UserId", actingUser.Id.Value.ToString("N"));
				if (isPacket) {
					workflowParams.Add("paramPacketTemplateId", packetTemplateId.ToString("N"));
					workflowParams.Add("paramPacketTemplateKeyFieldValue", packetTemplateKeyFieldValue);
				}
				trigEventStageChange.CreateServiceCommand(documentId, true, false, workflowParams);
			}
			#endregion Workflow Parameters

			// Attempt to automatically check-in document, if enabled
			AttemptCheckIn(apSettings);
			return true;
		}
		#endregion

		#region Additional Functions
		/// <summary>
		/// Writes one completion row with the document type, process name, outcome and acting user.
		/// Its start date is the CreatedUtc of the pair's first step, so it must run while the step
		/// rows exist, and it throws when none loads because CreatedUtc is read with .Value.
		/// </summary>
		public void AddToCompletionTable(ApprovalProcessCompletion.TypeOfCompletion completionType, User actingUser, DateTime dateTimeUtc) {
			ApprovalProcessCompletion apc = new ApprovalProcessCompletion();
			apc.AddNew();
			apc.DocumentId = this.DocumentId.Value;
			apc.DocTypeId = this.UpToDocumentByDocumentId.DocTypeId.Value;
			apc.ApprovalProcessName = this.UpToApprovalProcessByApprovalProcessId.Name;
			apc.CompletionType = completionType.ToString();
			apc.CompletionDomainUserName = actingUser.DomainUserName;

			ApprovalProcessStep aps = new ApprovalProcessStep();
			aps.LoadFirstStepInProcess(ApprovalProcessId.Value, DocumentId.Value);
			apc.StartDateUtc = aps.CreatedUtc.Value;

			apc.EndDateUtc = dateTimeUtc;
			apc.Save();
		}

		/// <summary>
		/// Appends one history row. actionStage is the member position for New, Approved and
		/// Rejected, and null for endings; an empty note is not stored. UserDesc is the trimmed
		/// first and last name followed by the domain user name in parentheses, or the domain name
		/// alone when both names are empty. For example, a null first name and last name "Y" give
		/// "Y (domain name)".
		/// </summary>
		public void AddToHistoryTable(ApprovalProcessStepHistory.ActionType actionType, int? actionStage,
				User actingUser, DateTime dateTimeUtc, string Notes) {
			ApprovalProcessStepHistory apsh = new ApprovalProcessStepHistory();
			apsh.AddNew();
			apsh.DocumentId = DocumentId.Value;
			apsh.ApprovalProcessId = ApprovalProcessId.Value;
			apsh.Action = actionType.ToString();
			if (actionStage != null) {
				apsh.CurrentStage = actionStage;
			}
			apsh.CreatedUtc = dateTimeUtc;
			apsh.UserId = actingUser.Id.Value;
			var tempUserDesc = (actingUser.FirstName + " " + actingUser.LastName).Trim();
			var userDesc = !String.IsNullOrEmpty(tempUserDesc) ?
				tempUserDesc + " (" + actingUser.DomainUserName + ")" :
				actingUser.DomainUserName;
			apsh.UserDesc = userDesc;
			if (!String.IsNullOrEmpty(Notes)) {
				apsh.Note = Notes;
			}
			apsh.Save();
		}

		/// <summary>
		/// Keeps one status row per document and process: it loads the row or creates it, then
		/// overwrites status, member and time, so the row reflects only the latest move.
		/// </summary>
		public void UpdateStatusTable(ApprovalProcessStatus.TypeOfStatus statusType, Guid approvalProcessMemberId, DateTime dateTimeUtc) {
			ApprovalProcessStatus aps = new ApprovalProcessStatus();
			if (!aps.LoadByApprovalProcessAndDocument(ApprovalProcessId.Value, DocumentId.Value)) {
				aps.AddNew();
				aps.DocumentId = DocumentId.Value;
				aps.ApprovalProcessId = ApprovalProcessId.Value;
			}
			aps.StatusTypeEnum = statusType;
			aps.ApprovalProcessMemberId = approvalProcessMemberId;
			aps.CreatedUtc = dateTimeUtc;
			aps.Save();
		}

		/// <summary>
		/// Reads the assigning user from the pair's first step, and returns Guid.Empty when no step
		/// loads or the first step has no assigning user.
		/// </summary>
		public Guid GetAssigningUserId(Guid approvalProcessId, Guid documentId) {
			ApprovalProcessStep aps = new ApprovalProcessStep();
			if (aps.LoadFirstStepInProcess(approvalProcessId, documentId)) {
				if (aps.AssigningUserId != null) {
					return aps.AssigningUserId.Value;
				}
			}
			return Guid.Empty;
		}


		/// <summary>
		/// Builds a one-element document with the text in the Details attribute. XmlDocument
		/// escapes characters such as &amp; and quotes in the attribute value, so ordinary text
		/// round-trips through XmlToDetails.
		/// </summary>
		public static string DetailsToXml(string details) {
			XmlDocument xmlDoc = new XmlDocument();
			XmlNode nodeRoot = xmlDoc.CreateElement(XmlNodeApprovalProcessDetails);
			nodeRoot = xmlDoc.AppendChild(nodeRoot);

			XmlAttribute xmlAttributeApprovalProcessDetails = xmlDoc.CreateAttribute(XmlAttributeDetails);
			xmlAttributeApprovalProcessDetails.Value = details;
			nodeRoot.Attributes.Append(xmlAttributeApprovalProcessDetails);

			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// Returns an empty string for null or empty input, or when the root element name differs
		/// in any way, including case; malformed XML throws from LoadXml.
		/// </summary>
		public static string XmlToDetails(string xml) {
			string details = "";
			if (xml == null || xml.Length < 1) {
				return details;
			}

			System.Xml.XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xml);
			XmlElement xmlDocElement = xmlDoc.DocumentElement;

			if (xmlDocElement == null || string.Compare(xmlDocElement.Name, XmlNodeApprovalProcessDetails, false) != 0) {
				return details;
			}
			return xmlDocElement.Attributes.GetNamedItem(XmlAttributeDetails).Value;
		}

		/// <summary>
		/// Notifies the users who should act on this step. A User member gives its user. Single and
		/// Review group routing give this step's assigned user when it has one, other group routing
		/// gives every membership's user, and a Creator member gives this step's assigned user.
		/// Each is expanded to substitutes; the main user's options decide for all of them, and
		/// email and inbox failures are swallowed.
		/// </summary>
		public void SendMessage(ApprovalProcessMember apm) {
			string subj;
			if (IsPacket) {
				subj = "Content Central - " + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_NewPacket;
			} else {
				subj = "Content Central - " + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_NewDoc;
			}
			// Priority is appended with the "d" format, a plain integer.
			if (Priority != null) {
				subj += string.Format(
					ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_Priority,
					Priority.Value.ToString("d"));
			}

			DocumentVersion dv = new DocumentVersion();
			string docFileName = "";
			// The file name comes from the current major version and stays empty when none loads.
			if (dv.LoadCurrentMajor(this.DocumentId.Value)) {
				docFileName = dv.DocumentVersionFile.BaseName;
			}

			List<User> users = new List<User>();
			switch (apm.TypeEnum) {
				case ApprovalProcessMember.MemberType.User:
					users.Add(apm.UpToUserByUserId);
					break;
				case ApprovalProcessMember.MemberType.Group:
					if (apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single ||
							apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review) {
						User user = this.UpToUserByUserId;
						if (user != null) {
							users.Add(user);
						}
					} else {
						// Multi routing notifies every group member, since each may vote.
						foreach (GroupMembership gm in apm.UpToGroupByGroupId.GroupMembershipCollectionByGroupId) {
							var user = gm.UpToUserByUserId;
							users.Add(user);
						}
					}
					break;
				case ApprovalProcessMember.MemberType.Creator:
					users.Add(this.UpToUserByUserId);
					break;
			}

			// Notifications go out per map entry: the options checked are the main user's, while
			// delivery targets each user in the entry's value.
			Dictionary<User, User[]> mainUserToSubstitutesMap = UserSubstitute.GetSubstituteUsersList(users);
			
			// for each user, send notification if directive is set as such
			foreach (var mainAndSubsEntry in mainUserToSubstitutesMap) {
				User user = mainAndSubsEntry.Key; // will be the 'main' user directed to receive notification

				// skip if this recipient has NOT enabled notifications
				if (!user.UserOptions.NotifyApprovalQueue.HasValue || !user.UserOptions.NotifyApprovalQueue.Value) {
					continue;
				}

				// notify all substitutes which, if there were none, will strictly be the main user
				foreach (var sub in mainAndSubsEntry.Value){
					

					// Send copy to email
					string docType = IsPacket ? ResourceFiles.LocalizedResources.SR_PacketLower : ResourceFiles.LocalizedResources.SR_DocumentLower;
					string bodyTextTemplate = "{0}:\n\n" +
						ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_DocArrivedInQueue + "\n\n" +
						"{2}\n" +
						ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_PriorityFormatted + "\n\n" +
						ResourceFiles.LocalizedResources.SR_AutomatedMessage + "\n\n" +
						"--Content Central";

					string bodyHTMLTemplate =
						"<p>{0}:</p>" +
						"<p>" + ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_DocArrivedInQueue + "</p>" +
						"<p><strong>{2}</strong><br />" +
						ResourceFiles.LocalizedResources.SR_ApprovalProcessStep_SendMessage_PriorityFormatted + "</p>" +
						"<p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p>" +
						"<p>--Content Central</p>";

					// Arguments are the main user name, item type word, file name and priority, so
					// the greeting names the main user even in copies going to substitutes. The
					// HTML body encodes the name and file name; the text body does not.
					string bodyText = String.Format(bodyTextTemplate, user.DomainUserName, docType, docFileName, Priority.Value);
					string bodyHtml = String.Format(bodyHTMLTemplate, System.Net.WebUtility.HtmlEncode(user.DomainUserName), docType, System.Net.WebUtility.HtmlEncode(docFileName), Priority.Value);

					string htmlEmail =
						"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
						"<html xmlns='http://www.w3.org/1999/xhtml'>" +
						"<head>" +
						"\t<title>" + subj + "</title>" +
						"\t<style type='text/css'>" +
						"\t<!--" +
						"\t\tp {" +
						"\t\t\tcolor: #303030;" +
						"\t\t}" +
						"\t-->" +
						"\t</style>" +
						"</head>" +
						"<body>" + bodyHtml + "</body>" +
						"</html>";

					// Email copies depend on the main user's SendCopyToEmail option and are
					// addressed to the substitute's Id.
					if (user.UserOptions.SendCopyToEmail != null && user.UserOptions.SendCopyToEmail.Value) {
						try {
							Chilkat.Email chEmail = ContentCentral.BusinessObjects.Messaging.CreateEmail(
								sub.Id.Value, Guid.Empty, null, subj, htmlEmail, bodyText);
							ContentCentral.BusinessObjects.Messaging.SendEmailAsync(chEmail);
						} catch {
							// fail silently
						}
					}

					// Add to user message
					try {
						// An inbox message is stored for every recipient regardless of the email
						// option.
						UserMessage message = new UserMessage();
						message.AddNew();
						message.UserId = sub.Id.Value;
						message.FromName = "Content Central";
						message.Subject = subj;
						message.BodyHtml = bodyHtml;
						message.Save();
					} catch {
						// fail silently
					}
				}
			}
		}
		#endregion
		#region Convenience Members - Packet
		/// <summary>
		/// A step belongs to a packet exactly when PacketTemplateId is set; the routing methods
		/// copy the template id and key only in that case.
		/// </summary>
		public bool IsPacket {
			get {
				return (this.PacketTemplateId != null);
			}
		}
		#endregion Convenience Members - Packet

		#region Convenience Members - Type Enums
		/// <summary>
		/// Parses the stored Direction string; a null or unknown value throws.
		/// </summary>
		public DirectionType DirectionEnum {
			get { return (DirectionType)Enum.Parse(typeof(DirectionType), Direction); }
		}
		#endregion

		#region Hierarchical Properties
		/// <summary>
		/// Lazily loads the step's completion rows on the step's own connection and registers them
		/// for post-save, so added completions receive this step's Id. A step without an Id gets an
		/// empty collection that is not loaded. The setter accepts only null and drops the cache,
		/// so the next read reloads.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessStepCompletionCollection ApprovalProcessStepCompletionCollectionByApprovalProcessStepId {
			get {
				if (this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId == null) {
					this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId = new ApprovalProcessStepCompletionCollection();
					this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStepCompletionCollectionByApprovalProcessStepId", this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId);

					if (this.Id != null) {
						this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId.Query.Where(this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId.Query.ApprovalProcessStepId == this.Id);
						this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId.Query.Load();
						this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId.fks.Add("ApprovalProcessStepId", this.Id);
					}
				}
				return this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId;
			}
			set {
				if (value != null) throw new Exception("'value' Must be null");

				if (this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId != null) {
					this.RemovePostSave("ApprovalProcessStepCompletionCollectionByApprovalProcessStepId");
					this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId = null;
					this.OnPropertyChanged("ApprovalProcessStepCompletionCollectionByApprovalProcessStepId");
				}
			}
		}

		/// <summary>
		/// Loads the parent process once by ApprovalProcessId and caches it. Setting it also sets
		/// ApprovalProcessId from the value's Id and registers it for pre-save, so ApplyPreSaveKeys
		/// copies a key assigned to the parent before this row is saved. Changing ApprovalProcessId
		/// directly leaves an already cached object in place.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId {
			get {
				if (this._UpToApprovalProcessByApprovalProcessId == null && this.ApprovalProcessId != null) {
					this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Load();
				}
				return this._UpToApprovalProcessByApprovalProcessId;
			}
			set {
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");

				bool changed = !ReferenceEquals(this._UpToApprovalProcessByApprovalProcessId, value);

				if (value == null) {
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				} else {
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
				}

				if (changed) {
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
				}
			}
		}

		/// <summary>
		/// Same caching pattern for the stage this row is at. The routing methods read it as the
		/// stage being left, both for version text and for deciding whether to write history.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessMember UpToApprovalProcessMemberByApprovalProcessMemberId {
			get {
				if (this._UpToApprovalProcessMemberByApprovalProcessMemberId == null && this.ApprovalProcessMemberId != null) {
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = new ApprovalProcessMember();
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Where(this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Id == this.ApprovalProcessMemberId);
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Load();
				}
				return this._UpToApprovalProcessMemberByApprovalProcessMemberId;
			}
			set {
				this.RemovePreSave("UpToApprovalProcessMemberByApprovalProcessMemberId");

				bool changed = !ReferenceEquals(this._UpToApprovalProcessMemberByApprovalProcessMemberId, value);

				if (value == null) {
					this.ApprovalProcessMemberId = null;
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
				} else {
					this.ApprovalProcessMemberId = value.Id;
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = value;
					this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);
				}

				if (changed) {
					this.OnPropertyChanged("UpToApprovalProcessMemberByApprovalProcessMemberId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the document; the routing methods read its creator through this for
		/// Creator stages and add versions to it.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId {
			get {
				if (this._UpToDocumentByDocumentId == null && this.DocumentId != null) {
					this._UpToDocumentByDocumentId = new Document();
					this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
					this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
					this._UpToDocumentByDocumentId.Query.Load();
				}
				return this._UpToDocumentByDocumentId;
			}
			set {
				this.RemovePreSave("UpToDocumentByDocumentId");

				bool changed = !ReferenceEquals(this._UpToDocumentByDocumentId, value);

				if (value == null) {
					this.DocumentId = null;
					this._UpToDocumentByDocumentId = null;
				} else {
					this.DocumentId = value.Id;
					this._UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
				}

				if (changed) {
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the packet template, whose name Assign puts into the version text.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId {
			get {
				if (this._UpToPacketTemplateByPacketTemplateId == null && this.PacketTemplateId != null) {
					this._UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
					this._UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
					this._UpToPacketTemplateByPacketTemplateId.Query.Where(this._UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
					this._UpToPacketTemplateByPacketTemplateId.Query.Load();
				}
				return this._UpToPacketTemplateByPacketTemplateId;
			}
			set {
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");

				bool changed = !ReferenceEquals(this._UpToPacketTemplateByPacketTemplateId, value);

				if (value == null) {
					this.PacketTemplateId = null;
					this._UpToPacketTemplateByPacketTemplateId = null;
				} else {
					this.PacketTemplateId = value.Id;
					this._UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
				}

				if (changed) {
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
				}
			}
		}

		/// <summary>
		/// Same pattern for the assigned user; SendMessage and the version texts read it, and it
		/// stays null for steps without a UserId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId {
			get {
				if (this._UpToUserByUserId == null && this.UserId != null) {
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}
				return this._UpToUserByUserId;
			}
			set {
				this.RemovePreSave("UpToUserByUserId");

				bool changed = !ReferenceEquals(this._UpToUserByUserId, value);

				if (value == null) {
					this.UserId = null;
					this._UpToUserByUserId = null;
				} else {
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}

				if (changed) {
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}

		/// <summary>
		/// Exposes only the completion collection as a hierarchical property.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties() {
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepCompletionCollectionByApprovalProcessStepId", typeof(ApprovalProcessStepCompletionCollection), new ApprovalProcessStepCompletion()));
			return props;
		}

		/// <summary>
		/// Before saving a row not marked deleted, copies the Id of each cached parent into its key
		/// column, so a parent set through a navigation property overrides a key set earlier.
		/// </summary>
		protected override void ApplyPreSaveKeys() {
			if (!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null) {
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
			if (!this.es.IsDeleted && this._UpToApprovalProcessMemberByApprovalProcessMemberId != null) {
				this.ApprovalProcessMemberId = this._UpToApprovalProcessMemberByApprovalProcessMemberId.Id;
			}
			if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null) {
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
			if (!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null) {
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
			if (!this.es.IsDeleted && this._UpToUserByUserId != null) {
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		/// <summary>
		/// After saving, gives newly added completions this step's Id and leaves existing ones
		/// unchanged.
		/// </summary>
		protected override void ApplyPostSaveKeys() {
			if (this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId != null) {
				foreach (ApprovalProcessStepCompletion obj in this._ApprovalProcessStepCompletionCollectionByApprovalProcessStepId) {
					if (obj.es.IsAdded) {
						obj.ApprovalProcessStepId = this.Id;
					}
				}
			}
		}

		protected override void ApplyPostOneSaveKeys() {
		}
		#endregion

		#region Constructors and Query
		public ApprovalProcessStep() {
		}

		public ApprovalProcessStep(DataRow row)
			: base(row) {
		}

		override protected IMetadata Meta {
			get { return ApprovalProcessStepMetadata.Meta(); }
		}

		/// <summary>
		/// Returns the same cached query as Query, initialising it on first use.
		/// </summary>
		override protected esApprovalProcessStepQuery GetDynamicQuery() {
			if (this.query == null) {
				this.query = new ApprovalProcessStepQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public ApprovalProcessStepQuery Query {
			get {
				if (this.query == null) {
					this.query = new ApprovalProcessStepQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query so the next access builds a fresh one.
		/// </summary>
		public void QueryReset() {
			query = null;
		}

		/// <summary>
		/// Adopts the caller's query as the cached one, initialises it for this entity and loads
		/// through it.
		/// </summary>
		public bool Load(ApprovalProcessStepQuery query) {
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}



}
