/*
 * Builds one row of the page's results table for each step in a page of an administrator's
 * approval queue. When the grid wgResults1 exists, it first sets the record total, the page count
 * and the results label. It then loads the steps for the requested page, ordered by dataOrder and
 * filtered by columnFilters. For each step it loads the document's current major version and works
 * out one cell per configured grid column. These cells cover deadlines, vote tallies, requirement
 * labels and member names; any other column uses the column's own document lookup. Each finished
 * row is added to dtResults, and a cell whose computed value is null is never written.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.SearchEngine;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.UltraWebGrid;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using static Dravobex.ContentCentral.BusinessObjects.DocType;
using Document = Dravobex.ContentCentral.BusinessObjects.Document;
using GridColumnInfo = Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        #region GetDataSets

		/// <summary>
		/// sqlPageNumber and pageSize are passed straight to LoadByAdminPaged. When addHiddenData
		/// is true, each row also gets identifier cells: the doc type, document, version and step
		/// ids as 32 hex digits with no hyphens (the "N" format), plus the step's Direction as the
		/// queue type.
		/// </summary>
		public void GetDataSet_AdminApprovalQueue(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData)
		{
			ApprovalProcessStepCollection coll;

			// The count is only fetched when the grid exists. It uses the same user, null
			// argument, filters and column set as the paged load below, so the label's total is
			// drawn from the same filtered set.
			if (wgResults1 != null)
			{
				this.recordTotal = ApprovalProcessStepCollection.GetCountByAdmin(this.currentUserId, null, columnFilters, this.ColumnInfoItems);
				this.SetGridTotalPages();
				// "N0" adds group separators and no decimals; for example, 12345 becomes "12,345"
				// in an en-US culture.
				this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(), recordTotal.ToString("N0"));
			}

			coll = new ApprovalProcessStepCollection();
			coll.LoadByAdminPaged(this.currentUserId, null, sqlPageNumber, pageSize, this.dataOrder.FieldDataType, this.dataOrder.DataTable, this.dataOrder.DataColumn, this.dataOrder.Custom, this.dataOrder.Descending, columnFilters, this.ColumnInfoItems);

			// Calculator for business hours where applicable in deadline calculations
			var businessHoursCalculator = new BusinessHoursCalculation("AdmCCWebsite");

			// Beyond the loads done for every row, several columns run more loads per step (first
			// step, first completion, completion and membership counts, neighbouring members), so
			// the work grows with the page size.
			foreach (ApprovalProcessStep step in coll)
			{
				Document doc = step.UpToDocumentByDocumentId;
				DocumentVersion docVersion = new DocumentVersion();
				// Nullable .Value throws if the document has no Id; the version used for every
				// cell below is the current major one.
				docVersion.LoadCurrentMajor(doc.Id.Value);

				DocumentVersionFile docVersionFile = docVersion.DocumentVersionFile;

				ApprovalProcess approvalProc = step.UpToApprovalProcessByApprovalProcessId;
				ApprovalProcessMember approvalProcMember = step.UpToApprovalProcessMemberByApprovalProcessMemberId;

				DataRow row = dtResults.NewRow();

				if (addHiddenData)
				{
					row[this.fldDocTypeId] = approvalProc.DocTypeId.Value.ToString("N");
					row[this.fldDocId] = doc.Id.Value.ToString("N");
					row[this.fldDocVersionId] = docVersion.Id.Value.ToString("N");
					row[this.fldCustomId] = step.Id.Value.ToString("N");
					// The search-result cell is written as an empty string for queue rows.
					row[this.fldSearchResultEncoded] = "";
					row[this.fldQueueType] = step.Direction;
				}

				foreach (GridColumnInfo colInfo in ColumnInfoItems.Items)
				{
					// A value left null means the cell is skipped at the end of the loop and keeps
					// the table's default.
					object value = null;

					switch (colInfo.Key)
					{
						#region ColumnIDs

						case "Thumbnail":
							// A cell is set only when a thumbnail record exists; if the document
							// type has thumbnails turned off, the disabledThumbnail path is shown
							// in place of the real one.
							if (docVersionFile.DocumentVersionThumbnail != null)
							{
								string thumbnailPath = docVersionFile.DocumentVersionThumbnail.ThumbnailPath;
								if (!doc.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
								{
									thumbnailPath = disabledThumbnail;
								}

								value = thumbnailPath;
							}
							break;
						case "Name":
                            // The separator is a line break when the grid is present and " - "
                            // otherwise. For example, a packet named Onboarding, a key field
                            // Employee, key value 4711 and a file named offer give "Onboarding -
                            // Employee 4711<br />offer".
                            var qs = wgResults1 != null ? "<br />" : " - ";
							if (step.IsPacket)
							{
								var packetTemplate = step.UpToPacketTemplateByPacketTemplateId;
								value = $"{packetTemplate.Name} - {packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.Name} {step.PacketTemplateKeyFieldValue}{qs}{docVersionFile.BaseName}";
							}
							else
							{
								value = docVersionFile.BaseName;
							}
							break;
						case "ProcessDeadline":
							// The cell defaults to empty, so it stays blank unless a deadline is
							// enabled, its multiplier and interval are set, and the first step can
							// be loaded.
							value = "";
							// Make sure the approval process has a deadline enabled, a
							// deadline interval and deadline multiplier specified
							if (approvalProc.ProcessDeadlineEnabled)
							{
								var dlInterval = approvalProc.DeadlineIntervalAsEnum;
								var dlMultiplier = approvalProc.DeadlineMultiplier;

								if (dlMultiplier.HasValue && dlInterval.HasValue)
								{
									// The process deadline is anchored starting from the
									// creation of the first approval process step.
									var firstStep = new ApprovalProcessStep();
									if (firstStep.LoadFirstStepInProcess(approvalProc.Id.Value, doc.Id.Value))
									{
										// Get the time the process was started
										var startDateUtc = (DateTimeOffset)DateTime.SpecifyKind(firstStep.CreatedUtc.Value, DateTimeKind.Utc);

										// Calculate the expiration date
										var expirationDate = businessHoursCalculator.GetResultingDateFromIntervalInFuture(startDateUtc, dlMultiplier.Value, dlInterval.Value);

										// The deadline counts as expired at or after the computed
										// instant; before that, the expiry date is formatted by
										// GetDeadlineTextDate.
										if (DateTime.UtcNow >= expirationDate)
										{
											value = LocalizedResources.SR_DocumentResults_Expired;
										}
										else
										{
											value = GetDeadlineTextDate(expirationDate);
										}
									}
								}
							}
							break;
						case "ApprovalProcess":
							value = approvalProc.Name;
							break;
						case "MemberDeadline":
							value = "";
							// Make sure the approval process has member deadlines
							// enabled, a dealine interval and deadline multiplier
							// specified
							if (approvalProc.MemberDeadlinesEnabled)
							{
								// Member deadlines are switched on at the process level but use
								// the member's own interval and multiplier. They are anchored at
								// this step's creation, not at the first step of the process.
								var dlInterval = approvalProcMember.DeadlineIntervalAsEnum;
								var dlMultiplier = approvalProcMember.DeadlineMultiplier;

								if (dlMultiplier.HasValue && dlInterval.HasValue)
								{
									// The process member deadline is anchored starting
									// from the creation of the approval process step.
									var startDateUtc = (DateTimeOffset)DateTime.SpecifyKind(step.CreatedUtc.Value, DateTimeKind.Utc);

									// Calculate the expiration date
									var expirationDate = businessHoursCalculator.GetResultingDateFromIntervalInFuture(startDateUtc, dlMultiplier.Value, dlInterval.Value);

									if (DateTime.UtcNow >= expirationDate)
									{
										value = LocalizedResources.SR_DocumentResults_Expired;
									}
									else
									{
										value = GetDeadlineTextDate(expirationDate);
									}
								}
							}
							break;
						case "NoteFromSender":
							value = step.Note;
							break;
						case "RejectionVotes":
							// Rejection tallies are shown only for group members in processes
							// whose rejection requirement is not Single. Because approvalSetting
							// starts as Approval, a step with no completions leaves the value
							// null.
							if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
							{
								if (approvalProc.RejectionRequirement != ApprovalProcess.RejectionRequirementType.Single.ToString())
								{
									var approvalSetting = ApprovalProcessStepCompletion.DirectionType.Approval;
									var firstCompletionForStep = new ApprovalProcessStepCompletion();
									if (firstCompletionForStep.LoadFirstCompletionByApprovalProcessStep(step.Id.Value))
									{
										approvalSetting = firstCompletionForStep.DirectionEnum;
									}

									//  Only want to display this value when  the first completion is a rejection
									if (approvalSetting == ApprovalProcessStepCompletion.DirectionType.Rejection)
									{
										// The numerator is the number of completions recorded for
										// the step; the denominator depends on the routing type
										// and the requirement type below.
										decimal currentRejections = ApprovalProcessStepCompletionCollection.GetCount(step.Id.Value);

										if (approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
										{
											// Review routing always uses a fixed denominator of 2,
											// for example "1/2".
											value = currentRejections.ToString() + "/2";
										}
										else if (approvalProc.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Number.ToString()
											&& approvalProcMember.RejectionRequirementNumber != null
											&& approvalProcMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
										{
											decimal numberInReqs = (decimal)approvalProcMember.RejectionRequirementNumber;
											value = currentRejections.ToString() + "/" + numberInReqs.ToString();
										}
										else if (approvalProc.RejectionRequirement != ApprovalProcess.RejectionRequirementType.Single.ToString()
											&& approvalProcMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
										{
											// With a group-wide denominator, Percent adds the
											// ratio rounded by decimal Math.Round, which rounds to
											// even. For example, 3 rejections in a group of 8
											// gives 37.5, which is shown as "3/8 (38%)".
											decimal groupCount = (decimal)GroupMembershipCollection.GetCount((Guid)approvalProcMember.GroupId);
											value = currentRejections.ToString() + "/" + groupCount.ToString();
											if (approvalProc.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Percent.ToString())
											{
												value += " (" + Convert.ToString(Math.Round((currentRejections / groupCount) * 100)) + "%)";
											}
										}
										else
										{
											value = "";
										}
									}
								}
								else
								{
									value = "";
								}
							}
							else
							{
								value = "";
							}
							break;
						case "ReceivedFrom":
							if (!string.IsNullOrEmpty(step.ActingUserName))
							{
								value = step.ActingUserName;
							}
							break;
						case "DocumentType":
							value = approvalProc.UpToDocTypeByDocTypeId.Name;
							break;
						case "DateReceived":
							// ToLocalTime converts the creation time to the server's time zone,
							// not the viewer's.
							value = step.CreatedUtc.Value.ToLocalTime();
							break;
						case "PrevMember":
							var prevMember = new ApprovalProcessMember();
							// The previous member is found by this member's Position within the
							// same process; AllowMemberNameOverride.Value below throws if that
							// flag is null.
							bool prevMemberExists = prevMember.LoadPreviousMember(step.ApprovalProcessId.Value, approvalProcMember.Position.Value, null);
							if (prevMemberExists)
							{
								// The same precedence applies to the previous, current and next
								// members. First comes an override name, with a localized group
								// suffix for groups. Next, a Creator member resolves to the
								// document creator's domain user name. Otherwise the member's own
								// MemberName is used.
								if (approvalProc.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(prevMember.MemberNameOverride))
								{
									value = prevMember.MemberNameOverride;
									if (prevMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
									{
										value = value + " (" + LocalizedResources.SR_Group + ")";
									}
								}
								else if (prevMember.TypeEnum == ApprovalProcessMember.MemberType.Creator)
								{
									// If the document has a creator id but that user cannot be
									// loaded, the value stays null and the cell is not set.
									if (doc.CreatedByUserId != null)
									{
										var approvalUser = doc.UpToUserByCreatedByUserId;
										if (approvalUser != null)
										{
											value = doc.UpToUserByCreatedByUserId.DomainUserName;
										}
									}
									else
									{
										value = prevMember.MemberName;
									}
								}
								else
								{
									value = prevMember.MemberName;
								}
							}
							else
							{
								value = "";
							}
							break;
						case "CurrentMember":
							if (approvalProc.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(approvalProcMember.MemberNameOverride))
							{
								value = approvalProcMember.MemberNameOverride;
								if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
								{
									value = value + " (" + LocalizedResources.SR_Group + ")";
								}
							}
							else if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Creator && doc.CreatedByUserId != null)
							{
								var approvalUser = doc.UpToUserByCreatedByUserId;
								if (approvalUser != null)
								{
									value = step.UpToDocumentByDocumentId.UpToUserByCreatedByUserId.DomainUserName;
								}
							}
							else if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Group && approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single && step.UserId != null)
							{
								var firstApprovalUser = new User();
								firstApprovalUser.LoadByPrimaryKey((Guid)step.UserId);
								value = firstApprovalUser.UserName;
							}
							else
							{
								value = approvalProcMember.MemberName;
							}
							break;
						case "NextMember":
							var nextMember = new ApprovalProcessMember();
							var nextMemberExists = nextMember.LoadNextMember(step.ApprovalProcessId.Value, approvalProcMember.Position.Value);
							if (nextMemberExists)
							{
								if (approvalProc.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(nextMember.MemberNameOverride))
								{
									value = nextMember.MemberNameOverride;
									if (nextMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
									{
										value = value + " (" + LocalizedResources.SR_Group + ")";
									}
								}
								else if (nextMember.TypeEnum == ApprovalProcessMember.MemberType.Creator)
								{
									if (doc.CreatedByUserId != null)
									{
										var user = doc.UpToUserByCreatedByUserId;
										if (user != null)
										{
											value = doc.UpToUserByCreatedByUserId.DomainUserName;
										}
									}
									else
									{
										value = nextMember.MemberName;
									}
								}
								else
								{
									value = nextMember.MemberName;
								}
							}
							else
							{
								value = "";
							}
							break;
						case "Votes":
							if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
							{
								// Approval tallies mirror the rejection tallies, but they start
								// from Rejection. They are shown only when the step's first
								// completion is an approval, and they are skipped when the process
								// requires All.
								if (approvalProc.ApprovalRequirement != ApprovalProcess.ApprovalRequirementType.All.ToString())
								{
									ApprovalProcessStepCompletion.DirectionType approvalSetting = ApprovalProcessStepCompletion.DirectionType.Rejection;
									var firstCompletionForStep = new ApprovalProcessStepCompletion();
									if (firstCompletionForStep.LoadFirstCompletionByApprovalProcessStep(step.Id.Value))
									{
										approvalSetting = firstCompletionForStep.DirectionEnum;
									}

									if (approvalSetting == ApprovalProcessStepCompletion.DirectionType.Approval)
									{
										decimal currentApprovals = ApprovalProcessStepCompletionCollection.GetCount(step.Id.Value);

										if (approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
										{
											value = currentApprovals.ToString() + "/2";
										}
										else if (approvalProc.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString()
											&& approvalProcMember.ApprovalRequirementNumber != null
											&& approvalProcMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
										{
											decimal numberInReqs = (decimal)approvalProcMember.ApprovalRequirementNumber;
											value = currentApprovals.ToString() + "/" + numberInReqs.ToString();
										}
										else if (approvalProc.ApprovalRequirement != ApprovalProcess.ApprovalRequirementType.All.ToString()
											&& approvalProcMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
										{
											// For example, with Percent, 1 approval in a group of
											// 4 shows "1/4 (25%)".
											decimal groupCount = (decimal)GroupMembershipCollection.GetCount((Guid)approvalProcMember.GroupId);
											value = currentApprovals.ToString() + "/" + groupCount.ToString();
											if (approvalProc.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Percent.ToString())
											{
												value += " (" + Convert.ToString(Math.Round((currentApprovals / groupCount) * 100)) + "%)";
											}
										}
										else
										{
											value = "";
										}
									}
								}
								else
								{
									value = "";
								}
							}
							else
							{
								value = "";
							}
							break;
						case "Required":
							// Shows the approval requirement as text. Non-group members and Review
							// routing show "All". A Number requirement with a member count set
							// shows that count. All, or Single routing, shows "All". Anything else
							// shows the process's own requirement string.
							if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
							{
								if (approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
								{
									value = ApprovalProcess.ApprovalRequirementType.All.ToString();
								}
								else if (approvalProc.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.Number.ToString()
									&& approvalProcMember.ApprovalRequirementNumber != null && approvalProcMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
								{
									int numberInReqs = (int)approvalProcMember.ApprovalRequirementNumber;
									value = numberInReqs.ToString();
								}
								else if (approvalProc.ApprovalRequirement == ApprovalProcess.ApprovalRequirementType.All.ToString() || approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
								{
									value = ApprovalProcess.ApprovalRequirementType.All.ToString();
								}
								else
								{
									value = approvalProc.ApprovalRequirement;
								}
							}
							else
							{
								value = ApprovalProcess.ApprovalRequirementType.All.ToString();
							}
							break;
						case "RejectionsRequired":
							// Works like the Required column, but non-group members and Single
							// cases show "Single", and Review routing shows "All".
							if (approvalProcMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
							{
								if (approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Review)
								{
									value = ApprovalProcess.RejectionRequirementType.All.ToString();
								}
								else if (approvalProc.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Number.ToString()
									&& approvalProcMember.RejectionRequirementNumber != null && approvalProcMember.GroupMemberRoutingTypeEnum != ApprovalProcessMember.GroupRoutingType.Single)
								{
									int numberInReqs = (int)approvalProcMember.RejectionRequirementNumber;
									value = numberInReqs.ToString();
								}
								else if (approvalProc.RejectionRequirement == ApprovalProcess.RejectionRequirementType.Single.ToString() || approvalProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
								{
									value = ApprovalProcess.RejectionRequirementType.Single.ToString();
								}
								else
								{
									value = approvalProc.RejectionRequirement;
								}
							}
							else
							{
								value = ApprovalProcess.RejectionRequirementType.Single.ToString();
							}
							break;
						case "Assigner":
							if (!string.IsNullOrEmpty(step.AssigningUserName))
							{
								value = step.AssigningUserName;
							}
							break;
						case "Catalog":
							// The catalog is reached through the approval process's document type,
							// not through the document.
							value = approvalProc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
							break;
                        case "Priority":
                            // Priority.Value throws if the step has no priority.
                            value = step.Priority.Value.ToString();
                            break;
                        #endregion

						default:
							// Columns not handled above get their value from the column
							// definition, using the document and its current major version.
							// ThisIsForSaveAllResults is passed for both trailing flags.
							value = colInfo.GetValueByDocumentAndDocumentVersion(doc, docVersion,
								false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults);
							break;
					}
					// Null values are skipped so the cell keeps its default instead of being
					// overwritten.
					if (value != null)
					{
						row[colInfo.Key] = value;
					}
				}
				// The row is added only after every column has been processed, so an exception in
				// any column leaves that step out of the table.
				dtResults.Rows.Add(row);
			}
		}
		#endregion GetDataSets
	}
}
