/*
 * Adds defaults, a copy routine, an ASP.NET Web Forms editor and a token expander to the
 * message-template entity, which covers email, fax and internal messages. RenderUIDetails builds
 * the editor controls into a container. Each value comes from the posted form when one is present
 * and from the entity otherwise, and the chosen value is written back into the entity.
 * SaveUIDetails then trims, validates and saves those properties, reading the controls that
 * rendering left behind. LoadByPrimaryKey records type, scope, doc type and visibility, so a save
 * can refuse changes once workflow actions use the template. GetStringWithCodesExpanded fills
 * "{!Code;}" tokens from a document, post-scan document or packet.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The public fields below are plain instance state that the editor methods share during one
	/// request. The Original* values are filled only by LoadByPrimaryKey. The private collection
	/// fields stay null until their properties are first read.
	/// </summary>
	[Serializable]
	public class MessageTemplate : esMessageTemplate
	{
		/// <summary>
		/// True only after AddNew; nothing in this class sets it back to false. While it is true,
		/// the scope and catalog/doc-type dropdowns preselect the session catalog and doc type, and
		/// SaveUIDetails skips the check that freezes type, scope, doc type and visibility.
		/// </summary>
		public bool IsNew;
		/// <summary>
		/// For internal messages, RenderUIDetails sets this to the doc type id in 32-digit "N"
		/// form. It stays "" when there is no doc type. The selectors compare it with
		/// SessionUserGroupSourceString to tell whether the user and group lists came from a
		/// different doc type.
		/// </summary>
		public string UserGroupSourceId = "";
		/// <summary>
		/// The source the lists were last built for. When it differs from UserGroupSourceId, the
		/// four list boxes drop view state so stale entries are not restored. Each selector ends by
		/// copying UserGroupSourceId here, so keeping this value between requests lets the next
		/// render make the comparison.
		/// </summary>
		public string SessionUserGroupSourceString;

		/// <summary>
		/// Preselection hints, read only while IsNew is true. A session doc type forces the DocType
		/// scope and, where the ids appear in the lists, selects that catalog and doc type. Ids not
		/// present in the dropdowns are ignored.
		/// </summary>
		public Guid? SessionCatalogId;
		public Guid? SessionDocTypeId;

		/// <summary>
		/// Values recorded by LoadByPrimaryKey. SaveUIDetails skips the type, scope and visibility
		/// comparisons while these strings are still empty. It always compares DocTypeId, whose
		/// recorded value starts as Guid.Empty rather than null.
		/// </summary>
		public string OriginalType = "";
		public string OriginalScope = "";
		public Guid? OriginalDocTypeId = Guid.Empty;
		public string OriginalVisibility = "";

		/// <summary>
		/// Lazily created child collections, one for each foreign key that points at this template.
		/// Each stays null until its property getter runs, and ApplyPostSaveKeys touches only the
		/// ones that were created.
		/// </summary>
		private ApprovalProcessCollection _ApprovalProcessCollectionByDeadlineMessageTemplateId;
		private ApprovalProcessCollection _ApprovalProcessCollectionByCustomDeadlineMessageTemplateId;
		private ApprovalProcessCollection _ApprovalProcessCollectionByCustomArrivalMessageTemplateId;
		private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByArrivalMessageTemplateId;
		private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByDeadlineMessageTemplateId;
		private MessageTemplateGroupCollection _MessageTemplateGroupCollectionByMessageTemplateId;
		private MessageTemplateUserCollection _MessageTemplateUserCollectionByMessageTemplateId;
		private SignatureSessionCollection _SignatureSessionCollectionByRequestEmailMessageTemplateId;
		private WorkflowActionCollection _WorkflowActionCollectionByMessageTemplateId;
		/// <summary>
		/// Cached query shared by Query and GetDynamicQuery. Load replaces it, and QueryReset
		/// clears it so the next access builds a fresh one.
		/// </summary>
		private MessageTemplateQuery query;

		//
		// constants
		//

		public const string BodyPrefixForAPDeadlines = "The following document has reached its deadline in Content Central:\r\n\r\n";
		public const string BodyPrefixForAPArrivals = "The following document has arrived in your Approval Queue in Content Central:\r\n\r\n";
		public const string SessionTemplatePageNo = "SessionTemplatePageNo";

		//
		// IDs for UI controls
		//

		private const string IdCatalogDropDown = "IdCatalogDropDown";
		/// <summary>
		/// These IDs serve as the control IDs, the FindControl keys and the postBackData keys, so
		/// every render and save path must use the same constant. Posted values are found only when
		/// the submitted field names equal these bare IDs.
		/// </summary>
		private const string IdDocTypeDropDown = "IdDocTypeDropDown";
		private const string IdScopeTypeDropDown = "IdScopeTypeDropDown";
		private const string IdVisibilityTypeDropDown = "IdVisibilityTypeDropDown";
		private const string IdUsersAvailable = "IdUsersAvailable";
		private const string IdUsersSelected = "IdUsersSelected";
		private const string IdGroupsAvailable = "IdGroupsAvailable";
		private const string IdGroupsSelected = "IdGroupsSelected";

		/// <summary>
		/// Each text box below is rendered with view state off. Its text comes from the entity on
		/// first render and from postBackData under the same ID after that.
		/// </summary>
		private const string IdSenderTextBox = "IdSenderTextBox";
		private const string IdRecipientsTextBox = "IdRecipientsTextBox";
		private const string IdCopyRecipientsTextBox = "IdCopyRecipientsTextBox";
		private const string IdFaxToTextBox = "IdFaxToTextBox";
		private const string IdFaxCompanyTextBox = "IdFaxCompanyTextBox";
		private const string IdSubjectTextBox = "IdSubjectTextBox";
		private const string IdBodyTextArea = "IdBodyTextArea";
		private const string IdAllowCustomizationCheckBox = "IdAllowCustomizationCheckBox";

		public const string IdGlobal = "IdGlobal";

		private const string IdSignatureVisiblityFooter = "IdSignatureVisiblityFooter";

		//
		// constants for session variables
		//

		public const string SessionMessageType = "SessionMessageType";

		//
		// Types
		//

		public enum MessageType
		{
			/// <summary>
			/// Type stores the member name rather than the number, and RenderUIDetails turns it
			/// back into a member with Enum.Parse, so renaming a member breaks stored rows. The
			/// attribute gives the resource key used for display.
			/// </summary>
			[EnumLocalization("SR_MessageTemplate_MessageType_Email")]
			Email = 0,
			[EnumLocalization("SR_MessageTemplate_MessageType_Fax")]
			Fax = 1,
			[EnumLocalization("SR_MessageTemplate_MessageType_Internal")]
			Internal = 2
		}
		/// <summary>
		/// Stored by name in Scope. DocType requires a DocTypeId at save time. A Global template
		/// saved from the editor without a fixed doc type has its DocTypeId cleared.
		/// </summary>
		public enum ScopeType
		{
			Global,
			DocType
		}
		/// <summary>
		/// Stored by name in Visibility. It decides which recipient fields and whether the
		/// customization checkbox appear. Signature is not offered in the dropdown for internal
		/// messages.
		/// </summary>
		public enum VisibilityType
		{
			User,
			Workflow,
			UserAndWorkflow,
			ApprovalProcess,
			Signature
		}
		/// <summary>
		/// Each name becomes a token "{!Name;}", matched without regard to case; Field carries a
		/// field name as "{!Field:Name;}". GetStringWithCodesExpanded runs one replacement pass per
		/// member, in declaration order.
		/// </summary>
		public enum CodeType
		{
			Catalog,
			DocType,
			DocId,
			DocPath,
			DocName,
			DocFolder,
			DocFileName,
			DocCreatedDate,
			DocModifiedDate,
			CreatorUserName,
			CreatorEmailAddress,
			CreatorFirstName,
			CreatorLastName,
			DocVersion,
			Field,
			ActingUserUserName,
			ActingUserFirstName,
			ActingUserLastName,
			ActingUserEmailAddress,
			APAssignerUserName,
			APAssignerFirstName,
			APAssignerLastName,
			APAssignerEmailAddress,
			APStepId,
			APName,
			APAction,
			APDate,
			APTime,
			APNote,
			APPriority,
			PacketName,
			PacketFieldName,
			PacketFieldValue,
			PacketStatus,
		}

		public MessageTemplate()
		{
		}

		public MessageTemplate(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Starts a new row with defaults: an enabled email template with global scope,
		/// user-and-workflow visibility, customization allowed and empty text fields. The empty
		/// strings matter because SaveUIDetails calls Trim on them.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			this.Enabled = true;
			this.Type = MessageType.Email.ToString();
			this.Scope = ScopeType.Global.ToString();
			this.Visibility = VisibilityType.UserAndWorkflow.ToString();
			this.Name = "";
			this.Description = "";
			this.Sender = "";
			this.RecipientList = "";
			this.CopyRecipientList = "";
			this.Subject = "";
			this.Body = "";
			this.FaxTo = "";
			this.FaxCompany = "";
			this.AllowCustomization = true;

			// Marks the instance as unsaved for the editor's preselection rules and the save-time
			// freeze check.
			this.IsNew = true;
		}

		/// <summary>
		/// Loads by id and, only when the load succeeds, records the four values that SaveUIDetails
		/// later protects. A failed load leaves the earlier recorded values in place.
		/// </summary>
		public override bool LoadByPrimaryKey(Guid id)
		{
			bool success = base.LoadByPrimaryKey(id);
			if (success)
			{
				this.OriginalType = this.Type;
				this.OriginalScope = this.Scope;
				this.OriginalDocTypeId = this.DocTypeId;
				this.OriginalVisibility = this.Visibility;
			}
			return success;
		}
		
		/// <summary>
		/// Truncates on assignment to the column length reported by Common.GetColumnMaxLength; with
		/// a limit of 50, a 60-character name keeps its first 50 characters. The value must not be
		/// null, because its Length is read.
		/// </summary>
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				int maxLength = Common.GetColumnMaxLength(this, "Name");
				if (value.Length > maxLength)
					value = value.Substring(0, maxLength);
				base.Name = value;
			}
		}
		/// <summary>
		/// Applies the same truncation as Name, against the Description column length.
		/// </summary>
		public override string Description
		{
			get
			{
				return base.Description;
			}
			set
			{
				int maxLength = Common.GetColumnMaxLength(this, "Description");
				if (value.Length > maxLength)
					value = value.Substring(0, maxLength);
				base.Description = value;
			}
		}

		/// <summary>
		/// Creates and saves a copy of fromMt bound to newDocTypeId and records the old id to new
		/// id pair in objectMap. It then copies the user and group links and saves again. A UI copy
		/// gets a localized name prefix and leaves DisableUIEdit and the SendTo flags unassigned;
		/// other copies carry those over.
		/// </summary>
		public static MessageTemplate CreateNewFromExisting(MessageTemplate fromMt, Guid? newDocTypeId, ref Dictionary<Guid, Guid> objectMap, bool isUICopy)
		{
			// calculate new name
			string newName = fromMt.Name;
			// The localized prefix is added before truncation, so a long name loses characters
			// from its end rather than losing the prefix.
			if (isUICopy)
				newName = LocalizedResources.SR_CopyOfSpace + newName;

			//
			// enforce DB field maxlength
			//

			int maximumLength = Common.GetColumnMaxLength(fromMt, "Name");
			if (newName.Length > maximumLength)
				newName = newName.Substring(0, maximumLength);

			//
			// create MessageTemplate
			//

			MessageTemplate toMt = new MessageTemplate();
			toMt.AddNew();
			toMt.Name = newName;
			// The .Value reads require these nullable flags on the source to be set; an unset one
			// throws InvalidOperationException.
			toMt.AllowCustomization = fromMt.AllowCustomization.Value;
			toMt.Body = fromMt.Body;
			toMt.CopyRecipientList = fromMt.CopyRecipientList;
			toMt.Description = fromMt.Description;
			if (!isUICopy)
				toMt.DisableUIEdit = fromMt.DisableUIEdit.Value;
			// The copy takes the caller's doc type rather than the source's; it may be null for a
			// global template.
			toMt.DocTypeId = newDocTypeId;
			toMt.Enabled = fromMt.Enabled.Value;
			toMt.FaxCompany = fromMt.FaxCompany;
			toMt.FaxTo = fromMt.FaxTo;
			toMt.RecipientList = fromMt.RecipientList;
			toMt.Sender = fromMt.Sender;
			toMt.Scope = fromMt.Scope;
			if (!isUICopy)
			{
				toMt.SendToAllAdmins = fromMt.SendToAllAdmins.Value;
				toMt.SendToApprovalProcessAdmins = fromMt.SendToApprovalProcessAdmins.Value;
				toMt.SendToDocTypeAdmins = fromMt.SendToDocTypeAdmins.Value;
				toMt.SendToSystemAdmins = fromMt.SendToSystemAdmins.Value;
				toMt.SendToDocumentCreatedByUser = fromMt.SendToDocumentCreatedByUser.Value;
			}
			toMt.Subject = fromMt.Subject;
			toMt.Type = fromMt.Type;
			toMt.Visibility = fromMt.Visibility;
			// The first save gives the copy its Id, which objectMap and the child rows below need.
			toMt.Save();
			// Dictionary.Add throws if fromMt is already mapped, so each template can be copied
			// only once per map.
			objectMap.Add(fromMt.Id.Value, toMt.Id.Value);

			// Reading these collections on the saved copy creates them with its Id as the foreign
			// key. The rows added here get their MessageTemplateId through ApplyPostSaveKeys
			// during the second Save.
			foreach (MessageTemplateUser fromItem in fromMt.MessageTemplateUserCollectionByMessageTemplateId)
			{
				MessageTemplateUser toItem = toMt.MessageTemplateUserCollectionByMessageTemplateId.AddNew();
				toItem.UserId = fromItem.UserId.Value;
			}
			foreach (MessageTemplateGroup fromItem in fromMt.MessageTemplateGroupCollectionByMessageTemplateId)
			{
				MessageTemplateGroup toItem = toMt.MessageTemplateGroupCollectionByMessageTemplateId.AddNew();
				toItem.GroupId = fromItem.GroupId.Value;
			}
			toMt.Save();

			return toMt;
		}

		/// <summary>
		/// Fills the fields that approval-process templates share. UI editing is disabled,
		/// customization is turned off, and the four admin recipient flags come from the arguments.
		/// Name and Description pass through their truncating setters.
		/// </summary>
		public void SetCommonValuesForApprovalProcess(string name, string description,
			bool sendToAPAdmins, bool sendToDocTypeAdmins, bool sendToSystemAdmins, bool sendToAllAdmins)
		{
			this.Name = name;
			this.Description = description;
			this.DisableUIEdit = true;
			this.AllowCustomization = false;
			this.SendToApprovalProcessAdmins = sendToAPAdmins;
			this.SendToDocTypeAdmins = sendToDocTypeAdmins;
			this.SendToSystemAdmins = sendToSystemAdmins;
			this.SendToAllAdmins = sendToAllAdmins;
		}
		/// <summary>
		/// Sets up a doc-type-scoped, workflow-visible template and builds its body from localized
		/// lines that hold code tokens. GetStringWithCodesExpanded later fills in the real
		/// document, catalog and type names. With includePriorityAndNote false and no
		/// approve/reject links, the body is four labelled lines, a line break, a blank line, the
		/// queue link and a final line break.
		/// </summary>
		public void SetSystemValuesForApprovalProcess(MessageType messageType, Guid docTypeId, string approvalProcessName,
			string subject, string approvalQueueUrlForDocId, bool includePriorityAndNote, bool includeApproveRejectUrls = false,
			string approveUrl = null, string rejectUrl = null)
		{
			// Approval-process templates are always tied to the given doc type with DocType scope
			// and Workflow visibility, whatever the template held before.
			this.DocTypeId = docTypeId;
			this.Type = messageType.ToString();
			this.Scope = ScopeType.DocType.ToString();
			this.Visibility = VisibilityType.Workflow.ToString();
			this.Subject = subject;

			string terminator = "\r\n";
			StringBuilder sb = new StringBuilder();

			// Each localized line is a format string that receives, as its first argument, either
			// a token such as "{!DocName;}" or, on the process line, the literal process name.
			sb.AppendFormat(LocalizedResources.SR_MessageTemplate_SetValuesForApprovalProcess_Document, GetCodeString(CodeType.DocName));
			sb.Append(terminator);
			sb.AppendFormat(LocalizedResources.SR_MessageTemplate_SetValuesForApprovalProcess_Catalog, GetCodeString(CodeType.Catalog));
			sb.Append(terminator);
			sb.AppendFormat(LocalizedResources.SR_MessageTemplate_SetValuesForApprovalProcess_Type, GetCodeString(CodeType.DocType));
			sb.Append(terminator);
			sb.AppendFormat(LocalizedResources.SR_MessageTemplate_SetValuesForApprovalProcess_Process, approvalProcessName);
			if (includePriorityAndNote)
			{
				sb.Append(terminator);
				sb.Append(LocalizedResources.SR_PriorityColon);
				// Builds the same "{!APPriority;}" form as GetCodeString by concatenating the enum
				// name. These tokens expand only for document objects.
				sb.Append(" {!" + CodeType.APPriority + ";}");
				sb.Append(terminator);
				sb.Append(LocalizedResources.SR_NoteColon);
				sb.Append(" {!" + CodeType.APNote + ";}");
			}
			sb.Append(terminator);

			// Approve and reject links are added only when requested and both URLs are non-empty;
			// if just one URL is supplied, both are left out.
			if (includeApproveRejectUrls && !string.IsNullOrEmpty(approveUrl) && !string.IsNullOrEmpty(rejectUrl))
			{
				sb.Append(terminator + "<a target=\"ContentCentral\" href=\"" + approveUrl + "\">" + LocalizedResources.SR_Approve + "</a>");
				sb.Append(terminator + "<a target=\"ContentCentral\" href=\"" + rejectUrl + "\">" + LocalizedResources.SR_Reject + "</a>");
				sb.Append(terminator);
			}

			// The queue URL is written unescaped as both the href and the link text, so it must
			// already fit inside a double-quoted attribute.
			sb.Append(terminator + "<a target=\"ContentCentral\" href=\"" + approvalQueueUrlForDocId + "\">" + approvalQueueUrlForDocId + "</a>");
			sb.Append(terminator);

			this.Body = sb.ToString();
		}

		/// <summary>
		/// Wraps a code name in token delimiters; CodeType.Catalog gives "{!Catalog;}".
		/// </summary>
		private string GetCodeString(CodeType code)
		{
			return "{!" + code.ToString() + ";}";
		}

		/// <summary>
		/// Builds the editor into UI in a fixed order, because each step reads values chosen by the
		/// one before. The scope decides whether the catalog and doc type dropdowns appear, the doc
		/// type scopes the user and group lists, and type and visibility decide which recipient
		/// fields exist. If no catalogs exist for a doc-type template chosen here, rendering stops
		/// after the message label.
		/// </summary>
		public void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
		{
			bool success = true;

			// An editor opened from a doc type forces DocType scope and shows no scope or catalog
			// dropdowns. DocTypeId must then already be set by the caller, or SaveUIDetails
			// rejects the save.
			if (isDocType)
				this.Scope = ScopeType.DocType.ToString();
			else
			{
				RenderScopeTypeDropDown(postBackData, UI);
				GenerateRule(UI);
				if (Scope == ScopeType.DocType.ToString())
				{
					success = RenderCatalogDocTypeDropDowns(postBackData, UI);
					if (success)
						GenerateRule(UI);
				}
			}
			if (success)
			{
				RenderVisibilityTypeDropDown(postBackData, UI);
				GenerateRule(UI);
				// This empty table is kept for internal messages. Email and fax replace it with
				// the recipient table, so the subject and body rows continue below the recipient
				// rows.
				Table table = GenerateTable();
				// Enum.Parse throws if Type holds a name that is not a MessageType member.
				switch ((MessageType)Enum.Parse(typeof(MessageType), this.Type))
				{
					case MessageType.Internal:
						// Internal templates scope their user and group lists by doc type; a
						// global template leaves UserGroupSourceId as it was.
						if (DocTypeId != null)
							UserGroupSourceId = DocTypeId.Value.ToString("N");
						// Internal templates with approval-process visibility get no user or group
						// selectors. This matches SaveUIDetails, which skips the link rows for
						// them.
						if (this.Visibility != VisibilityType.ApprovalProcess.ToString())
						{
							RenderUserSelector(postBackData, UI);
							// A fixed-width floated spacer separates the user and group selectors,
							// which are themselves floated divs.
							HtmlGenericControl spacerDiv = new HtmlGenericControl("span");
							spacerDiv.Attributes.Add("style", "width:30px;float:left");
							spacerDiv.InnerHtml = "&nbsp;";
							UI.Controls.Add(spacerDiv);
							RenderGroupSelector(postBackData, UI);
							GenerateRule(UI);
						}
						break;
					case MessageType.Email:
					case MessageType.Fax:
						table = RenderRecipientTextBoxes(postBackData);
						break;
				}
				RenderCommonInput(postBackData, UI, table);
			}
		}
		/// <summary>
		/// Validates and saves the values that RenderUIDetails placed in the properties and
		/// controls, so it must run after rendering, with the same UI container. It trims fields
		/// and clears those that do not apply to the type. Once workflow actions reference the
		/// template, it refuses changes to type, scope, doc type and visibility. It then checks
		/// required fields, reads the doc type and customization controls, replaces internal
		/// recipient links and saves. Each rejection raised here is a plain Exception carrying a
		/// localized message.
		/// </summary>
		public void SaveUIDetails(Control UI, bool isDocType)
		{
			//
			// scope
			//

			if (this.Scope == ScopeType.DocType.ToString())
			{
				// A doc-type scope with no doc type arises when no catalogs were available to
				// choose from, hence the no-catalogs message.
				if (this.DocTypeId == null)
					throw new Exception(LocalizedResources.SR_NoAvailableCatalogsInSystem);
			}

			//
			// get entered values
			//

			RecipientList = RecipientList.Trim();
			if (Type == MessageType.Email.ToString())
				CopyRecipientList = CopyRecipientList.Trim();
			else
				CopyRecipientList = "";
			if (Type == MessageType.Fax.ToString())
			{
				FaxTo = FaxTo.Trim();
				FaxCompany = FaxCompany.Trim();
			}
			else
			{
				FaxTo = "";
				FaxCompany = "";
			}
			Subject = Subject.Trim();
			Body = Body.Trim();

			//
			// can't change important fields after the approval processes have been created with this message
			//

			if (!IsNew && this.WorkflowActionCollectionByMessageTemplateId.Count > 0)
			{
				if (!string.IsNullOrEmpty(OriginalType) && Type != OriginalType)
					throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_CannotChangeType);
				if (!string.IsNullOrEmpty(OriginalScope) && Scope != OriginalScope)
					throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_CannotChangeScope);
				if (DocTypeId != OriginalDocTypeId)
					throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_CannotChangeDocType);
				if (!string.IsNullOrEmpty(OriginalVisibility) && Visibility != OriginalVisibility)
					throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_CannotChangeVisibility);
			}

			//
			// validate values
			//

			// [RECIPIENT LIST]
			if (string.IsNullOrEmpty(RecipientList)
					&& ((Type == MessageType.Email.ToString()
							&& (Visibility != VisibilityType.ApprovalProcess.ToString() && Visibility != VisibilityType.Signature.ToString()))
						|| Type == MessageType.Fax.ToString()))
				throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_EnterRecipient);

			// [SUBJECT]
			if (string.IsNullOrEmpty(Subject))
				throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_EnterSubject);

			// [FAX RECIPIENT]
			if (this.Type == MessageType.Fax.ToString() && string.IsNullOrEmpty(FaxTo))
				throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_EnterFaxRecipient);
			
			//
			// gather remaining values
			//

			// [DOCTYPE]
			if (!isDocType)
			{
				this.DocTypeId = null;
				if (this.Scope == ScopeType.DocType.ToString())
				{
					DropDownList ddl = UI.FindControl(IdDocTypeDropDown) as DropDownList;
					if (ddl != null)
						this.DocTypeId = new Guid(ddl.SelectedValue);
				}
			}

			// [ALLOW CUSTOMIZATION]
			CheckBox cb = UI.FindControl(IdAllowCustomizationCheckBox) as CheckBox;
			if (cb != null)
				AllowCustomization = cb.Checked;

			// Internal templates store their recipients as user and group link rows rather than in
			// RecipientList.
			if (this.Type == MessageType.Internal.ToString())
			{
				//
				// selected users
				//

				if (this.Visibility != VisibilityType.ApprovalProcess.ToString())
				{
					MessageTemplateUserCollection users = new MessageTemplateUserCollection();
					// Takes every item currently in the selected list box, whether or not it is
					// highlighted, after the arrow buttons' handlers have moved entries.
					ListItem[] usersSelected = GetUsersSelectedFromControl(UI);
					//
					// selected groups
					//
					MessageTemplateGroupCollection groups = new MessageTemplateGroupCollection();
					ListItem[] groupsSelected = GetGroupsSelectedFromControl(UI);

					// At least one user or group must be chosen.
					if (usersSelected.Length == 0 && groupsSelected.Length == 0)
					{
						if (Visibility != VisibilityType.ApprovalProcess.ToString())
						{
							throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_SelectRecipient);
						}
					}

					//
					// save data
					//

					Save();

					// Existing links are deleted and saved before the current selection is
					// inserted, so the stored set ends up equal to the list box contents. Any
					// failure while inserting surfaces as a localized message in place of the
					// original exception.
					users = new MessageTemplateUserCollection();
					if (users.LoadByMessageTemplate(Id.Value))
					{
						users.MarkAllAsDeleted();
						users.Save();
					}
					try
					{
						for (int index = 0; index < usersSelected.Length; index++)
						{
							MessageTemplateUser newUser = users.AddNew();
							newUser.MessageTemplateId = Id.Value;
							// List item values are user ids in "N" form, parsed back with the Guid
							// constructor.
							newUser.UserId = new Guid(usersSelected[index].Value);
						}
						users.Save();
					}
					catch
					{
						throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_UserRecipientsCouldNotBeSaved);
					}

					// Groups are replaced the same way as users: delete all stored links, then
					// insert the list box contents.
					groups = new MessageTemplateGroupCollection();
					if (groups.LoadByMessageTemplate(Id.Value))
					{
						groups.MarkAllAsDeleted();
						groups.Save();
					}
					try
					{
						for (int index = 0; index < groupsSelected.Length; index++)
						{
							MessageTemplateGroup newGroup = groups.AddNew();
							newGroup.MessageTemplateId = Id.Value;
							newGroup.GroupId = new Guid(groupsSelected[index].Value);
						}
						groups.Save();
					}
					catch
					{
						throw new Exception(LocalizedResources.SR_MessageTemplate_SaveUIDetails_GroupRecipientsCouldNotBeSaved);
					}
				}
			}

			//
			// verify the protections are in place
			//

			if (!Security.StringIsXssSafe(Name) ||
				!Security.StringIsXssSafe(Description) ||
				!Security.StringIsXssSafe(Sender) ||
				!Security.StringIsXssSafe(RecipientList) ||
				!Security.StringIsXssSafe(CopyRecipientList) ||
				!Security.StringIsXssSafe(Subject))
			{
				throw new Exception(LocalizedResources.SR_PotentiallyUnsafeValueUsed);
			}

			//
			// save
			//

			Save();
		}

		//
		// Event Handlers
		//

		private void ibAddUser_Click(object sender, ImageClickEventArgs e)
		{
			// Moves the highlighted available users to the selected list. Walking backwards keeps
			// RemoveAt from shifting items not yet visited. Each moved item is inserted at the old
			// end position, so later moves land before earlier ones until the sort reorders them
			// by text. With A, B, C available and A and C highlighted, C goes in first, A goes in
			// before it, and the sort gives A, C.
			ImageButton me = sender as ImageButton;
			// The button's parent div is not a naming container, so FindControl resolves these
			// list boxes, which sit in sibling divs, through the enclosing naming container.
			ListBox lbUsersAvailable = me.Parent.FindControl(IdUsersAvailable) as ListBox;
			ListBox lbUsersSelected = me.Parent.FindControl(IdUsersSelected) as ListBox;
			if (lbUsersAvailable == null || lbUsersAvailable == null)
				return;
			// cut
			int newItemNo = lbUsersSelected.Items.Count;
			for (int index = lbUsersAvailable.Items.Count - 1; index > -1; index--)
			{
				ListItem li = lbUsersAvailable.Items[index];
				if (li.Selected)
				{
					lbUsersSelected.Items.Insert(newItemNo, li);
					lbUsersAvailable.Items.RemoveAt(index);
				}
			}
			// make copies to sort
			SortListItems(lbUsersSelected.Items);
		}
		/// <summary>
		/// Mirror of ibAddUser_Click: moves the highlighted selected users back to the available
		/// list and sorts that list again.
		/// </summary>
		private void ibRemoveUser_Click(object sender, ImageClickEventArgs e)
		{
			ImageButton me = sender as ImageButton;
			ListBox lbUsersAvailable = me.Parent.FindControl(IdUsersAvailable) as ListBox;
			ListBox lbUsersSelected = me.Parent.FindControl(IdUsersSelected) as ListBox;
			if (lbUsersAvailable == null || lbUsersAvailable == null)
				return;
			// cut
			int newItemNo = lbUsersAvailable.Items.Count;
			for (int index = lbUsersSelected.Items.Count - 1; index > -1; index--)
			{
				ListItem li = lbUsersSelected.Items[index];
				if (li.Selected)
				{
					lbUsersAvailable.Items.Insert(newItemNo, li);
					lbUsersSelected.Items.RemoveAt(index);
				}
			}
			// make copies to sort
			SortListItems(lbUsersAvailable.Items);
		}
		/// <summary>
		/// Moves the highlighted available groups to the selected list in the same backward walk,
		/// then sorts the selected list.
		/// </summary>
		private void ibAddGroup_Click(object sender, ImageClickEventArgs e)
		{
			ImageButton me = sender as ImageButton;
			ListBox lbGroupsAvailable = me.Parent.FindControl(IdGroupsAvailable) as ListBox;
			ListBox lbGroupsSelected = me.Parent.FindControl(IdGroupsSelected) as ListBox;
			if (lbGroupsAvailable == null || lbGroupsAvailable == null)
				return;
			// cut
			int newItemNo = lbGroupsSelected.Items.Count;
			for (int index = lbGroupsAvailable.Items.Count - 1; index > -1; index--)
			{
				ListItem li = lbGroupsAvailable.Items[index];
				if (li.Selected)
				{
					lbGroupsSelected.Items.Insert(newItemNo, li);
					lbGroupsAvailable.Items.RemoveAt(index);
				}
			}
			// make copies to sort
			SortListItems(lbGroupsSelected.Items);
		}
		/// <summary>
		/// Returns the highlighted selected groups to the available list and sorts it again.
		/// </summary>
		private void ibRemoveGroup_Click(object sender, ImageClickEventArgs e)
		{
			ImageButton me = sender as ImageButton;
			ListBox lbGroupsAvailable = me.Parent.FindControl(IdGroupsAvailable) as ListBox;
			ListBox lbGroupsSelected = me.Parent.FindControl(IdGroupsSelected) as ListBox;
			if (lbGroupsAvailable == null || lbGroupsAvailable == null)
				return;
			// cut
			int newItemNo = lbGroupsAvailable.Items.Count;
			for (int index = lbGroupsSelected.Items.Count - 1; index > -1; index--)
			{
				ListItem li = lbGroupsSelected.Items[index];
				if (li.Selected)
				{
					lbGroupsAvailable.Items.Insert(newItemNo, li);
					lbGroupsSelected.Items.RemoveAt(index);
				}
			}
			// make copies to sort
			SortListItems(lbGroupsAvailable.Items);
		}


		//
		// UI Rendering
		//

		private Table GenerateTable()
		{
			// A borderless table with no padding or spacing, used as the grid for the label and
			// input rows.
			Table table = new Table();
			table.CellPadding = 0;
			table.CellSpacing = 0;
			table.BorderWidth = 0;
			return table;
		}
		private void GenerateRule(Control UI)
		{
			// The separator clears the preceding floats, so later rows start below the floated
			// selector divs.
			LiteralControl break1 = new LiteralControl("<hr class=\"separator\" style=\"clear:both\" />");
			UI.Controls.Add(break1);
		}
		private void GenerateBreak(Control UI)
		{
			LiteralControl break1 = new LiteralControl("<br />");
			UI.Controls.Add(break1);
		}
		/// <summary>
		/// Renders the scope label and dropdown, then writes the chosen scope back into Scope. The
		/// last applicable rule wins: DocType for a new template with a session doc type, else the
		/// stored Scope if non-empty, then any posted value. View state is off, so the posted value
		/// is applied again by hand on every request, and AutoPostBack renders again when the scope
		/// changes.
		/// </summary>
		private void RenderScopeTypeDropDown(NameValueCollection postBackData, Control UI)
		{
			//
			// get scope
			//

			Label scope = new Label();
			scope.ID = "labelIdScopeTypeDropDown";
			scope.CssClass = "labelSmall";
			scope.Font.Bold = true;
			scope.Text = LocalizedResources.SR_MessageTemplate_RenderScopeTypeDropDown_Scope + "&nbsp;";
			UI.Controls.Add(scope);

			DropDownList ddl = new DropDownList();
			ddl.ID = IdScopeTypeDropDown;
			ddl.CssClass = "dropDownNoMargin";
			ddl.EnableViewState = false;
			ddl.AutoPostBack = true;
			// Items follow the ScopeType declaration order, each with a localized label and the
			// member name as its value.
			foreach (string name in Enum.GetNames(typeof(ScopeType)))
			{
				if (name == ScopeType.Global.ToString())
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderScopeTypeDropDown_Global, ScopeType.Global.ToString()));
				else if (name == ScopeType.DocType.ToString())
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderScopeTypeDropDown_Type, ScopeType.DocType.ToString()));
			}
			if (IsNew && SessionDocTypeId != null)
				ddl.SelectedValue = ScopeType.DocType.ToString();
			else
			{
				if (!string.IsNullOrEmpty(this.Scope))
					ddl.SelectedValue = this.Scope;
			}
			if (postBackData[IdScopeTypeDropDown] != null)
				ddl.SelectedValue = postBackData[IdScopeTypeDropDown];
			UI.Controls.Add(ddl);
			this.Scope = ddl.SelectedValue;
		}
		/// <summary>
		/// Renders the visibility dropdown, with the stored value first and any posted value over
		/// it, then writes the selection back into Visibility. The Signature option is left out for
		/// internal messages.
		/// </summary>
		private void RenderVisibilityTypeDropDown(NameValueCollection postBackData, Control UI)
		{
			//
			// get visibility
			//

			bool isInternal = Type == MessageType.Internal.ToString();

			Label visibility = new Label();
			visibility.ID = "labelIdVisibilityTypeDropDown";
			visibility.CssClass = "labelSmall";
			visibility.Font.Bold = true;
			visibility.Text = LocalizedResources.SR_MessageTemplate_RenderVisibilityTypeDropDown_Visibility + "&nbsp;";
			UI.Controls.Add(visibility);

			DropDownList ddl = new DropDownList();
			ddl.ID = IdVisibilityTypeDropDown;
			ddl.CssClass = "dropDownNoMargin";
			ddl.AutoPostBack = true;
			ddl.EnableViewState = false;
			foreach (VisibilityType visibilityType in Enum.GetValues(typeof(VisibilityType)))
			{
				if (visibilityType == VisibilityType.User)
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderVisibilityTypeDropDown_UserAccess, VisibilityType.User.ToString()));
				else if (visibilityType == VisibilityType.Workflow)
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderVisibilityTypeDropDown_WorkflowAccess, VisibilityType.Workflow.ToString()));
				else if (visibilityType == VisibilityType.UserAndWorkflow)
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderVisibilityTypeDropDown_UserWorkflowAccess, VisibilityType.UserAndWorkflow.ToString()));
				else if (visibilityType == VisibilityType.ApprovalProcess)
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderVisibilityTypeDropDown_ApprovalProcessAccess, VisibilityType.ApprovalProcess.ToString()));
				else if (visibilityType == VisibilityType.Signature && !isInternal)
					ddl.Items.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderVisibilityTypeDropDown_SignatureAccess, VisibilityType.Signature.ToString()));
			}
			ddl.SelectedValue = Visibility;
			if (postBackData[IdVisibilityTypeDropDown] != null)
				ddl.SelectedValue = postBackData[IdVisibilityTypeDropDown];
			UI.Controls.Add(ddl);
			Visibility = ddl.SelectedValue;
		}
		/// <summary>
		/// Renders the catalog and doc type rows and returns whether any catalog loaded. With none,
		/// the catalog row shows the no-catalogs message without dropdowns, and DocTypeId is left
		/// untouched. Otherwise the catalog is chosen from the session catalog for new templates,
		/// then the catalog of the current doc type, then the posted value. The doc type list is
		/// filled from that catalog, chosen the same way, and its value becomes DocTypeId.
		/// </summary>
		private bool RenderCatalogDocTypeDropDowns(NameValueCollection postBackData, Control UI)
		{
			CatalogCollection catalogs = new CatalogCollection();
			bool enabled = false;
			if (catalogs.LoadAll())
				enabled = true;

			Table table = GenerateTable();
			GenerateBreak(UI);
			TableRow tr;
			TableCell td;
			//
			// RENDER CATALOG ROW
			//

			Label catalog = new Label();
			catalog.ID = "labelIdCatalogDropDown";
			catalog.CssClass = "labelSmall";
			catalog.Font.Bold = true;
			if (enabled)
				catalog.Text = LocalizedResources.SR_MessageTemplate_RenderCatalogDocTypeDropDowns_Catalog;
			else
				catalog.Text = LocalizedResources.SR_NoAvailableCatalogsInSystem;
			td = new TableCell();
			td.HorizontalAlign = HorizontalAlign.Right;
			td.Attributes.Add("style", "padding-right:5px;padding-bottom:5px");
			td.Controls.Add(catalog);
			tr = new TableRow();
			tr.Cells.Add(td);

			Guid catalogId = Guid.Empty;
			if (enabled)
			{
				DropDownList ddl = new DropDownList();
				ddl.ID = IdCatalogDropDown;
				ddl.CssClass = "dropDownNoMargin";
				ddl.EnableViewState = false;
				ddl.AutoPostBack = true;
				foreach (Catalog c in catalogs)
				{
					ddl.Items.Add(new ListItem(c.Name, c.Id.Value.ToString("N")));
				}
				if (IsNew && SessionCatalogId != null)
				{
					ListItem item = ddl.Items.FindByValue(SessionCatalogId.Value.ToString("N"));
					if (item != null)
						ddl.SelectedValue = item.Value;
				}
				if (DocTypeId != null)
				{
					// ListItemCollection.Contains compares both text and value, so the stored
					// catalog is selected only if both its name and its "N" id match an item.
					if (ddl.Items.Contains(new ListItem(this.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
							this.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"))))
					{
						ddl.SelectedValue = this.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N");
					}
				}
				if (postBackData[IdCatalogDropDown] != null)
					ddl.SelectedValue = postBackData[IdCatalogDropDown];
				td = new TableCell();
				td.Attributes.Add("style", "padding-bottom:5px");
				td.Controls.Add(ddl);
				tr.Cells.Add(td);
				// The chosen catalog filters the doc type list, so posting a catalog change
				// refreshes the doc types.
				catalogId = new Guid(ddl.SelectedValue);
			}
			// The catalog row is added even when there are no catalogs, so that the message label
			// is shown.
			table.Rows.Add(tr);

			//
			// RENDER DOCTYPE ROW
			//

			if (enabled)
			{
				catalog = new Label();
				catalog.ID = "labelIdDocTypeDropDown";
				catalog.CssClass = "labelSmall";
				catalog.Font.Bold = true;
				catalog.Text = LocalizedResources.SR_MessageTemplate_RenderCatalogDocTypeDropDowns_Type;
				td = new TableCell();
				td.HorizontalAlign = HorizontalAlign.Right;
				td.Attributes.Add("style", "padding-right:5px");
				td.Controls.Add(catalog);
				tr = new TableRow();
				tr.Cells.Add(td);

				DropDownList ddl = new DropDownList();
				ddl.ID = IdDocTypeDropDown;
				ddl.CssClass = "dropDownNoMargin";
				ddl.EnableViewState = false;
				ddl.AutoPostBack = true;
				ddl.Items.AddRange(GetDocTypeListItems(catalogId));
				if (IsNew && SessionDocTypeId != null)
				{
					ListItem item = ddl.Items.FindByValue(SessionDocTypeId.Value.ToString("N"));
					if (item != null)
						ddl.SelectedValue = item.Value;
				}
				if (DocTypeId != null)
				{
					// Selects the stored doc type only when both its name and its id match an item
					// in the chosen catalog's list.
					if (ddl.Items.Contains(new ListItem(this.UpToDocTypeByDocTypeId.Name, DocTypeId.Value.ToString("N"))))
					{
						ddl.SelectedValue = DocTypeId.Value.ToString("N");
					}
				}

				if (postBackData[IdDocTypeDropDown] != null)
					ddl.SelectedValue = postBackData[IdDocTypeDropDown];

				td = new TableCell();
				td.Controls.Add(ddl);
				tr.Cells.Add(td);

				// The dropdown selection becomes DocTypeId, which the user and group selectors
				// then use to scope their lists.
				DocTypeId = new Guid(ddl.SelectedValue);
			}
			table.Rows.Add(tr);

			UI.Controls.Add(table);
			return enabled;
		}

		/// <summary>
		/// Renders three floated divs: available users, the add and remove arrow buttons, and
		/// selected users. Selected users come from the stored links only when the saved row's doc
		/// type equals the current DocTypeId. Available users are those of the doc type, or all
		/// users when there is none, minus the selected ones. Both lists are sorted by name, and
		/// the source is recorded at the end.
		/// </summary>
		private void RenderUserSelector(NameValueCollection postBackData, Control UI)
		{
			Label labelUsers;

			//
			// RENDER ITEM SELECTION METHOD
			//

			HtmlGenericControl divUsersAvailable = new HtmlGenericControl("div");
			divUsersAvailable.ID = "divIdUsersAvailable";
			divUsersAvailable.Attributes.Add("style", "float:left");

			labelUsers = new Label();
			labelUsers.ID = "labelIdUsersAvailable";
			labelUsers.CssClass = "labelSmall";
			labelUsers.Font.Bold = true;
			labelUsers.Text = LocalizedResources.SR_MessageTemplate_RenderUserSelector_AvailableUsers;
			divUsersAvailable.Controls.Add(labelUsers);
			GenerateBreak(divUsersAvailable);

			ListBox lbUsersAvailable = new ListBox();
			lbUsersAvailable.ID = IdUsersAvailable;
			// if switching between catalog/doctype, don't try to remember previous entries
			// because they will not be correct
			if (SessionUserGroupSourceString != UserGroupSourceId)
				lbUsersAvailable.EnableViewState = false;
			lbUsersAvailable.SelectionMode = ListSelectionMode.Multiple;
			lbUsersAvailable.Rows = 10;
			lbUsersAvailable.CssClass = "listBoxNoMargin";
			lbUsersAvailable.Width = 120;
			lbUsersAvailable.Height = 168;
			
			ListItem[] liUsersSelected = new ListItem[0];
			// An unsaved template has no stored links, so nothing starts selected.
			if (Id != null)
			{
				// Reloads the stored row to compare its doc type with the one now chosen. After a
				// doc type switch the stored links would not apply, so they are not shown and the
				// available list drops its view state.
				MessageTemplate mtTemp = new MessageTemplate();
				if (mtTemp.LoadByPrimaryKey(this.Id.Value))
				{
					if (mtTemp.DocTypeId == this.DocTypeId)
						liUsersSelected = GetUsersSelectedFromSQL();
					else
						lbUsersAvailable.EnableViewState = false;
				}
			}
			// Array.IndexOf uses ListItem equality on text and value, so a user counts as selected
			// only when both the user name and the "N" id match a stored link.
			lbUsersAvailable.Items.AddRange(GetUsersAvailable(liUsersSelected));
			SortListItems(lbUsersAvailable.Items);
			divUsersAvailable.Controls.Add(lbUsersAvailable);
			UI.Controls.Add(divUsersAvailable);

			HtmlGenericControl divImagesSelected = new HtmlGenericControl("div");
			divImagesSelected.ID = "divImagesIdUsersSelected";
			divImagesSelected.Attributes.Add("style", "margin-left:10px;padding-top:60px;float:left");

			ImageButton ibUsersSelected = new ImageButton();
			ibUsersSelected.ID = "ibAddIdUsersSelected";
			ibUsersSelected.BorderWidth = 0;
			ibUsersSelected.ImageUrl = "~/Classic/images/arrowR32.png";
			// Handlers are attached each time the selectors are built. Controls created in code
			// must be recreated with the same IDs on each request for their click events to be
			// raised.
			ibUsersSelected.Click += new ImageClickEventHandler(this.ibAddUser_Click);
			divImagesSelected.Controls.Add(ibUsersSelected);
			GenerateBreak(divImagesSelected);

			ibUsersSelected = new ImageButton();
			ibUsersSelected.ID = "ibRemoveIdUsersSelected";
			ibUsersSelected.BorderWidth = 0;
			ibUsersSelected.ImageUrl = "~/Classic/images/arrowL32.png";
			ibUsersSelected.Click += new ImageClickEventHandler(this.ibRemoveUser_Click);
			divImagesSelected.Controls.Add(ibUsersSelected);
			UI.Controls.Add(divImagesSelected);

			HtmlGenericControl divUsersSelected = new HtmlGenericControl("div");
			divUsersSelected.ID = "divIdUsersSelected";
			divUsersSelected.Attributes.Add("style", "margin-left:10px;float:left;margin-bottom:10px");

			labelUsers = new Label();
			labelUsers.ID = "labelIdUsersSelected";
			labelUsers.CssClass = "labelSmall";
			labelUsers.Font.Bold = true;
			labelUsers.Text = LocalizedResources.SR_MessageTemplate_RenderUserSelector_SelectedUsers;
			divUsersSelected.Controls.Add(labelUsers);
			GenerateBreak(divUsersSelected);

			ListBox lbUsersSelected = new ListBox();
			lbUsersSelected.ID = IdUsersSelected;
			// if switching between catalog/doctype, don't try to remember previous entries
			// because they will not be correct
			if (SessionUserGroupSourceString != UserGroupSourceId)
				lbUsersSelected.EnableViewState = false;
			lbUsersSelected.SelectionMode = ListSelectionMode.Multiple;
			lbUsersSelected.Rows = 10;
			lbUsersSelected.CssClass = "listBoxNoMargin";
			lbUsersSelected.Width = 120;
			lbUsersSelected.Height = 168;
			lbUsersSelected.Items.AddRange(liUsersSelected);
			SortListItems(lbUsersSelected.Items);
			divUsersSelected.Controls.Add(lbUsersSelected);
			UI.Controls.Add(divUsersSelected);

			// Records the source these lists were built for, so the next render can compare
			// against it.
			SessionUserGroupSourceString = UserGroupSourceId;
		}
		/// <summary>
		/// Group counterpart of RenderUserSelector, with the same layout, doc type check and view
		/// state rules, and groups listed by name.
		/// </summary>
		private void RenderGroupSelector(NameValueCollection postBackData, Control UI)
		{
			Label labelGroups;

			//
			// RENDER ITEM SELECTION METHOD
			//

			HtmlGenericControl divGroupsAvailable = new HtmlGenericControl("div");
			divGroupsAvailable.ID = "divIdGroupsAvailable";
			divGroupsAvailable.Attributes.Add("style", "float:left");

			labelGroups = new Label();
			labelGroups.ID = "labelIdGroupsAvailable";
			labelGroups.CssClass = "labelSmall";
			labelGroups.Font.Bold = true;
			labelGroups.Text = LocalizedResources.SR_MessageTemplate_RenderGroupSelector_AvailableGroups;
			divGroupsAvailable.Controls.Add(labelGroups);
			GenerateBreak(divGroupsAvailable);

			ListBox lbGroupsAvailable = new ListBox();
			lbGroupsAvailable.ID = IdGroupsAvailable;
			// if switching between catalog/doctype, don't try to remember previous entries
			// because they will not be correct
			if (SessionUserGroupSourceString != UserGroupSourceId)
				lbGroupsAvailable.EnableViewState = false;
			lbGroupsAvailable.SelectionMode = ListSelectionMode.Multiple;
			lbGroupsAvailable.Rows = 10;
			lbGroupsAvailable.CssClass = "listBoxNoMargin";
			lbGroupsAvailable.Width = 120;
			lbGroupsAvailable.Height = 168;

			ListItem[] liGroupsSelected = new ListItem[0];
			if (Id != null)
			{
				MessageTemplate mtTemp = new MessageTemplate();
				if (mtTemp.LoadByPrimaryKey(this.Id.Value))
				{
					if (mtTemp.DocTypeId == this.DocTypeId)
						liGroupsSelected = GetGroupsSelectedFromSQL();
					else
						lbGroupsAvailable.EnableViewState = false;
				}
			}
			lbGroupsAvailable.Items.AddRange(GetGroupsAvailable(liGroupsSelected));
			SortListItems(lbGroupsAvailable.Items);
			divGroupsAvailable.Controls.Add(lbGroupsAvailable);
			UI.Controls.Add(divGroupsAvailable);

			HtmlGenericControl divImagesSelected = new HtmlGenericControl("div");
			divImagesSelected.ID = "divImagesIdGroupsSelected";
			divImagesSelected.Attributes.Add("style", "margin-left:10px;padding-top:60px;float:left");

			ImageButton ibGroupsSelected = new ImageButton();
			ibGroupsSelected.ID = "ibAddIdGroupsSelected";
			ibGroupsSelected.BorderWidth = 0;
			ibGroupsSelected.ImageUrl = "~/Classic/images/arrowR32.png";
			ibGroupsSelected.Click += new ImageClickEventHandler(this.ibAddGroup_Click);
			divImagesSelected.Controls.Add(ibGroupsSelected);
			GenerateBreak(divImagesSelected);

			ibGroupsSelected = new ImageButton();
			ibGroupsSelected.ID = "ibRemoveIdGroupsSelected";
			ibGroupsSelected.BorderWidth = 0;
			ibGroupsSelected.ImageUrl = "~/Classic/images/arrowL32.png";
			ibGroupsSelected.Click += new ImageClickEventHandler(this.ibRemoveGroup_Click);
			divImagesSelected.Controls.Add(ibGroupsSelected);
			UI.Controls.Add(divImagesSelected);

			HtmlGenericControl divGroupsSelected = new HtmlGenericControl("div");
			divGroupsSelected.ID = "divIdGroupsSelected";
			divGroupsSelected.Attributes.Add("style", "margin-left:10px;float:left;margin-bottom:10px");

			labelGroups = new Label();
			labelGroups.ID = "labelIdGroupsSelected";
			labelGroups.CssClass = "labelSmall";
			labelGroups.Font.Bold = true;
			labelGroups.Text = LocalizedResources.SR_MessageTemplate_RenderGroupSelector_SelectedGroups;
			divGroupsSelected.Controls.Add(labelGroups);
			GenerateBreak(divGroupsSelected);

			ListBox lbGroupsSelected = new ListBox();
			lbGroupsSelected.ID = IdGroupsSelected;
			// if switching between catalog/doctype, don't try to remember previous entries
			// because they will not be correct
			if (SessionUserGroupSourceString != UserGroupSourceId)
				lbGroupsSelected.EnableViewState = false;
			lbGroupsSelected.SelectionMode = ListSelectionMode.Multiple;
			lbGroupsSelected.Rows = 10;
			lbGroupsSelected.CssClass = "listBoxNoMargin";
			lbGroupsSelected.Width = 120;
			lbGroupsSelected.Height = 168;
			lbGroupsSelected.Items.AddRange(liGroupsSelected);
			SortListItems(lbGroupsSelected.Items);
			divGroupsSelected.Controls.Add(lbGroupsSelected);
			UI.Controls.Add(divGroupsSelected);

			SessionUserGroupSourceString = UserGroupSourceId;
		}
		/// <summary>
		/// Builds the recipient rows for email and fax and returns the table, so RenderCommonInput
		/// can append the subject and body. Sender and CC appear for email unless visibility is
		/// Signature. The To list appears unless visibility is Signature, or ApprovalProcess on
		/// anything but fax; fax number and company appear for fax. Each box starts from the
		/// property, takes a posted value if there is one, and writes the result back.
		/// </summary>
		private Table RenderRecipientTextBoxes(NameValueCollection postBackData)
		{
			Table table = GenerateTable();
			TableRow tr = new TableRow();
			TableCell td = new TableCell();
			Label labels;
			TextBox textBoxes;
			// Here Signature visibility hides the recipient fields for any type, fax included.
			bool isSignature = this.Visibility == VisibilityType.Signature.ToString();
			//
			// RENDER SENDER FIELD
			//
			if (Type == MessageType.Email.ToString() && !isSignature)
			{
				labels = new Label();
				labels.ID = "labelIdSenderTextBoxNote";
				labels.CssClass = "labelSmall";
				labels.Text = LocalizedResources.SR_MessageTemplate_RenderSenderNote;
				td = new TableCell();
				td.Controls.Add(new LiteralControl("&nbsp;"));
				tr = new TableRow();
				tr.Cells.Add(td);
				td = new TableCell();
				td.Controls.Add(labels);
				tr.Cells.Add(td);
				table.Rows.Add(tr);

				labels = new Label();
				labels.ID = "labelIdSenderTextBox";
				labels.CssClass = "labelSmall";
				labels.Font.Bold = true;
				labels.Text = LocalizedResources.SR_MessageTemplate_RenderSenderTextBox;
				td = new TableCell();
				td.Attributes.Add("style", "padding-right:5px");
				td.HorizontalAlign = HorizontalAlign.Right;
				td.Controls.Add(labels);
				tr = new TableRow();
				tr.Cells.Add(td);
				textBoxes = new TextBox();
				textBoxes.ID = IdSenderTextBox;
				textBoxes.CssClass = "textBoxNoMargin";
				textBoxes.Width = 500;
				textBoxes.EnableViewState = false;
				// An empty stored sender leaves the box empty; a posted value still overrides it.
				if (!string.IsNullOrEmpty(this.Sender))
					textBoxes.Text = this.Sender;
				if (postBackData[IdSenderTextBox] != null)
					textBoxes.Text = postBackData[IdSenderTextBox];
				td = new TableCell();
				td.Controls.Add(textBoxes);
				tr.Cells.Add(td);
				table.Rows.Add(tr);
				Sender = textBoxes.Text;
			}

			// Approval-process templates other than fax get the codes help link in whichever cell
			// td last referred to, which for email is the sender text-box cell.
			if (Visibility == VisibilityType.ApprovalProcess.ToString())
			{
				if (Type != MessageType.Fax.ToString())
				{
					RenderHelpLink(td);
				}
			}
			// Recipient entry is skipped exactly when visibility is ApprovalProcess and the type
			// is not fax.
			if (!(Visibility == VisibilityType.ApprovalProcess.ToString() && Type != MessageType.Fax.ToString()))
			{
				//
				// RENDER RECIPIENTS FIELD
				//
				if (!isSignature)
				{
					labels = new Label();
					labels.ID = "labelIdRecipientsTextBoxNote";
					labels.CssClass = "labelSmall";
					// The note above the box differs by type, and the codes help link sits beside
					// it.
					if (Type == MessageType.Email.ToString())
						labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_EnterEmailAddresses;
					else if (Type == MessageType.Fax.ToString())
						labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_EnterFaxNumbers;
					td = new TableCell();
					td.Controls.Add(new LiteralControl("&nbsp;"));
					tr = new TableRow();
					tr.Cells.Add(td);
					td = new TableCell();
					td.Controls.Add(labels);
					RenderHelpLink(td);
					tr.Cells.Add(td);
					table.Rows.Add(tr);

					labels = new Label();
					labels.ID = "labelIdRecipientsTextBox";
					labels.CssClass = "labelSmall";
					labels.Font.Bold = true;
					labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_To;
					// Fax reuses the recipient box for fax numbers, under its own label.
					if (Type == MessageType.Fax.ToString())
						labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_FaxNumbers;
					td = new TableCell();
					td.Attributes.Add("style", "padding-right:5px");
					td.HorizontalAlign = HorizontalAlign.Right;
					td.Controls.Add(labels);
					tr = new TableRow();
					tr.Cells.Add(td);
					textBoxes = new TextBox();
					textBoxes.ID = IdRecipientsTextBox;
					textBoxes.CssClass = "textBoxNoMargin";
					textBoxes.Width = 500;
					textBoxes.EnableViewState = false;
					// Unlike Sender, the To box always starts from the stored list, even when that
					// list is empty.
					textBoxes.Text = RecipientList;
					if (postBackData[IdRecipientsTextBox] != null)
						textBoxes.Text = postBackData[IdRecipientsTextBox];
					td = new TableCell();
					td.Controls.Add(textBoxes);
					tr.Cells.Add(td);
					table.Rows.Add(tr);
					RecipientList = textBoxes.Text;
				}
			}

			//
			// RENDER COPY RECIPIENTS FIELD
			//
			if (Type == MessageType.Email.ToString() && !isSignature)
			{
				labels = new Label();
				labels.ID = "labelIdCopyRecipientsTextBox";
				labels.CssClass = "labelSmall";
				labels.Font.Bold = true;
				labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_CC;
				td = new TableCell();
				td.Attributes.Add("style", "padding-right:5px");
				td.HorizontalAlign = HorizontalAlign.Right;
				td.Controls.Add(labels);
				tr = new TableRow();
				tr.Cells.Add(td);
				textBoxes = new TextBox();
				textBoxes.ID = IdCopyRecipientsTextBox;
				textBoxes.CssClass = "textBoxNoMargin";
				textBoxes.Width = 500;
				textBoxes.EnableViewState = false;
				textBoxes.Text = CopyRecipientList;
				if (postBackData[IdCopyRecipientsTextBox] != null)
					textBoxes.Text = postBackData[IdCopyRecipientsTextBox];
				td = new TableCell();
				td.Controls.Add(textBoxes);
				tr.Cells.Add(td);
				table.Rows.Add(tr);
				CopyRecipientList = textBoxes.Text;
			}

			//
			// RENDER FAX RECIPIENT INFO
			//
			if (Type == MessageType.Fax.ToString())
			{
				labels = new Label();
				labels.ID = "labelIdFaxToTextBox";
				labels.CssClass = "labelSmall";
				labels.Font.Bold = true;
				labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_To;
				td = new TableCell();
				td.Attributes.Add("style", "padding-right:5px");
				td.HorizontalAlign = HorizontalAlign.Right;
				td.Controls.Add(labels);
				tr = new TableRow();
				tr.Cells.Add(td);
				textBoxes = new TextBox();
				textBoxes.ID = IdFaxToTextBox;
				textBoxes.CssClass = "textBoxNoMargin";
				textBoxes.Width = 500;
				textBoxes.EnableViewState = false;
				textBoxes.Text = FaxTo;
				if (postBackData[IdFaxToTextBox] != null)
					textBoxes.Text = postBackData[IdFaxToTextBox];
				td = new TableCell();
				td.Controls.Add(textBoxes);
				tr.Cells.Add(td);
				table.Rows.Add(tr);
				FaxTo = textBoxes.Text;

				labels = new Label();
				labels.ID = "labelIdFaxCompanyTextBox";
				labels.CssClass = "labelSmall";
				labels.Font.Bold = true;
				labels.Text = LocalizedResources.SR_MessageTemplate_RenderRecipientTextBoxes_Company;
				td = new TableCell();
				td.Attributes.Add("style", "padding-right:5px");
				td.HorizontalAlign = HorizontalAlign.Right;
				td.Controls.Add(labels);
				tr = new TableRow();
				tr.Cells.Add(td);
				textBoxes = new TextBox();
				textBoxes.ID = IdFaxCompanyTextBox;
				textBoxes.CssClass = "textBoxNoMargin";
				textBoxes.Width = 500;
				textBoxes.EnableViewState = false;
				textBoxes.Text = FaxCompany;
				if (postBackData[IdFaxCompanyTextBox] != null)
					textBoxes.Text = postBackData[IdFaxCompanyTextBox];
				td = new TableCell();
				td.Controls.Add(textBoxes);
				tr.Cells.Add(td);
				table.Rows.Add(tr);
				FaxCompany = textBoxes.Text;
			}
			return table;
		}
		/// <summary>
		/// Appends the subject, body and optional rows to table, then adds table to UI. Internal
		/// messages get a help-link row first. Email with Signature visibility gets a help link
		/// beside the subject and a footer note under the body. The customization checkbox appears
		/// only for email or fax with User or UserAndWorkflow visibility.
		/// </summary>
		private void RenderCommonInput(NameValueCollection postBackData, Control UI, Table table)
		{
			TableRow tr = new TableRow();
			TableCell td = new TableCell();
			Label labels;
			TextBox textBoxes;
			// Here a template counts as a signature template only for email, unlike
			// RenderRecipientTextBoxes, which ignores the type.
			bool isSignature = Type == MessageType.Email.ToString() && this.Visibility == VisibilityType.Signature.ToString();

			//
			// RENDER 'HELP AVAILABLE' LINK
			//
			if (Type == MessageType.Internal.ToString())
			{
				td = new TableCell();
				td.Attributes.Add("style", "padding-right:5px");
				td.HorizontalAlign = HorizontalAlign.Right;
				RenderHelpLink(td);
				tr = new TableRow();
				tr.Cells.Add(td);
				td = new TableCell();
				td.Text = "&nbsp;";
				tr.Cells.Add(td);
				table.Rows.Add(tr);
			}

			//
			// RENDER SUBJECT LINE FIELD
			//
			labels = new Label();
			labels.ID = "labelIdSubjectTextBox";
			labels.CssClass = "labelSmall";
			labels.Font.Bold = true;
			labels.Text = LocalizedResources.SR_MessageTemplate_RenderCommonInput_Subject;
			td = new TableCell();
			td.Attributes.Add("style", "padding-right:5px");
			td.HorizontalAlign = HorizontalAlign.Right;
			td.Controls.Add(labels);
			tr = new TableRow();
			tr.Cells.Add(td);
			textBoxes = new TextBox();
			textBoxes.ID = IdSubjectTextBox;
			textBoxes.CssClass = "textBoxNoMargin";
			textBoxes.Width = 500;
			textBoxes.EnableViewState = false;
			textBoxes.Text = Subject;
			if (postBackData[IdSubjectTextBox] != null)
				textBoxes.Text = postBackData[IdSubjectTextBox];
			td = new TableCell();
			td.Controls.Add(textBoxes);
			tr.Cells.Add(td);
			table.Rows.Add(tr);
			Subject = textBoxes.Text;

			//
			// RENDER Signature Help LINK
			//
			if (isSignature)
			{
				// td still holds the subject text-box cell, so the help link sits beside the
				// subject.
				RenderHelpLink(td);
			}

			//
			// RENDER MESSAGE BODY FIELD
			//
			labels = new Label();
			labels.ID = "labelIdBodyTextArea";
			labels.CssClass = "labelSmall";
			labels.Font.Bold = true;
			labels.Text = LocalizedResources.SR_MessageTemplate_RenderCommonInput_Body;
			td = new TableCell();
			td.Attributes.Add("style", "padding-right:5px");
			td.HorizontalAlign = HorizontalAlign.Right;
			td.VerticalAlign = VerticalAlign.Top;
			td.Controls.Add(labels);
			tr = new TableRow();
			tr.Cells.Add(td);

			textBoxes = new TextBox();
			textBoxes.ID = IdBodyTextArea;
			textBoxes.CssClass = "multiLine";
			textBoxes.TextMode = TextBoxMode.MultiLine;
			textBoxes.Width = 500;
			textBoxes.Height = 200;
			textBoxes.Wrap = true;
			textBoxes.EnableViewState = false;
			textBoxes.Text = Body;
			if (postBackData[IdBodyTextArea] != null)
				textBoxes.Text = postBackData[IdBodyTextArea];
			td = new TableCell();
			td.Controls.Add(textBoxes);
			tr.Cells.Add(td);
			table.Rows.Add(tr);
			// The body is written back untrimmed; SaveUIDetails trims it later.
			Body = textBoxes.Text;

			//
			// RENDER VISIBILITY NOTE
			//
			if (isSignature)
			{
				labels = new Label();
				labels.ID = "labelIdSignatureVisiblityFooter";
				labels.CssClass = "labelSmall";
				labels.Font.Bold = true;
				labels.Text = LocalizedResources.SR_MessageTemplate_RenderCommonInput_SignatureVisiblityFooter;
				td = new TableCell();
				td.Controls.Add(labels);
				tr = new TableRow();
				// An empty first cell keeps the footer aligned under the body box.
				tr.Cells.Add(new TableCell());
				tr.Cells.Add(td);
				table.Rows.Add(tr);
			}

			//
			// RENDER ALLOWCUSTOMIZATION FIELD
			//
			if (Type != MessageType.Internal.ToString()
				&& this.Visibility != VisibilityType.Workflow.ToString()
				&& this.Visibility != VisibilityType.ApprovalProcess.ToString()
				&& this.Visibility != VisibilityType.Signature.ToString())
			{
				CheckBox cb = new CheckBox();
				cb.ID = IdAllowCustomizationCheckBox;
				cb.CssClass = "LabelSmall";
				cb.EnableViewState = false;
				cb.Text = LocalizedResources.SR_MessageTemplate_RenderCommonInput_AllowCustomzeManualSend;
				// Only a posted "on" changes the box; when the key is not posted, the stored flag
				// stays as rendered.
				if (AllowCustomization != null)
					cb.Checked = AllowCustomization.Value;
				if (postBackData[IdAllowCustomizationCheckBox] != null)
					if (postBackData[IdAllowCustomizationCheckBox] == "on")
						cb.Checked = true;
				td = new TableCell();
				td.Controls.Add(new LiteralControl("&nbsp;"));
				tr = new TableRow();
				tr.Cells.Add(td);
				td = new TableCell();
				td.Controls.Add(cb);
				tr.Cells.Add(td);
				table.Rows.Add(tr);
				AllowCustomization = cb.Checked;
			}
			UI.Controls.Add(table);
		}

		/// <summary>
		/// Adds the codes help link, which calls the page's client function showHelpCodes. Across
		/// the render paths, at most one is added per render, so its fixed ID does not repeat.
		/// </summary>
		private void RenderHelpLink(Control UI)
		{
			HyperLink hl = new HyperLink();
			hl.ID = "helpCodes";
			hl.Text = LocalizedResources.SR_MessageTemplate_RenderHelpLink_Codes;
			hl.Attributes.Add("style", "padding-left:10px");
			hl.CssClass = "linkButton";
			hl.NavigateUrl = "javascript:showHelpCodes();";
			UI.Controls.Add(hl);
		}
		/// <summary>
		/// Builds dropdown items for the catalog's doc types, with the name as text and the "N" id
		/// as value, growing the array by one per item. An empty catalog yields an empty array.
		/// </summary>
		private ListItem[] GetDocTypeListItems(Guid catalogId)
		{
			ListItem[] liDocTypes = new ListItem[0];
			DocTypeCollection docTypes = new DocTypeCollection();
			docTypes.LoadByCatalogId(catalogId);
			for (int index = 0; index < docTypes.Count; index++)
			{
				Array.Resize(ref liDocTypes, liDocTypes.Length + 1);
				liDocTypes[index] = new ListItem(docTypes[index].Name, docTypes[index].Id.Value.ToString("N"));
			}
			return liDocTypes;
		}
		/// <summary>
		/// Lists the users of the current doc type, or all users when there is none. It leaves out
		/// any user whose name and "N" id match an item in liUsersSelected.
		/// </summary>
		private ListItem[] GetUsersAvailable(ListItem[] liUsersSelected)
		{
			ListItem[] liUsersAvailable = new ListItem[0];
			UserCollection users = new UserCollection();
			if (this.DocTypeId != null)
				users.LoadByDocType(this.DocTypeId.Value);
			else
				users.LoadAll();
			foreach (User u in users)
			{
				if (Array.IndexOf(liUsersSelected, new ListItem(u.UserName, u.Id.Value.ToString("N"))) == -1)
				{
					Array.Resize(ref liUsersAvailable, liUsersAvailable.Length + 1);
					liUsersAvailable[liUsersAvailable.Length - 1] = new ListItem(u.UserName, u.Id.Value.ToString("N"));
				}
			}
			return liUsersAvailable;
		}
		/// <summary>
		/// Returns the stored user links as items named after each linked user. An unsaved
		/// template, or one with no links, yields an empty array.
		/// </summary>
		private ListItem[] GetUsersSelectedFromSQL()
		{
			ListItem[] liUsersSelected = new ListItem[0];
			MessageTemplateUserCollection messageTemplateUsers = new MessageTemplateUserCollection();
			if ((this.Id == null) || (!messageTemplateUsers.LoadByMessageTemplate(this.Id.Value)))
				return liUsersSelected;
			for (int index = 0; index < messageTemplateUsers.Count; index++)
			{
				Array.Resize(ref liUsersSelected, liUsersSelected.Length + 1);
				liUsersSelected[liUsersSelected.Length - 1] = new ListItem(messageTemplateUsers[index].UpToUserByUserId.UserName, messageTemplateUsers[index].UserId.Value.ToString("N"));
			}
			return liUsersSelected;
		}
		/// <summary>
		/// Returns the selected list box's items themselves rather than copies, or null when the
		/// list box is not found.
		/// </summary>
		private ListItem[] GetUsersSelectedFromControl(Control UI)
		{
			ListItem[] liUsersSelected = new ListItem[0];
			ListBox lbUsersSelected = UI.FindControl(IdUsersSelected) as ListBox;
			if (lbUsersSelected == null)
				return null;
			foreach (ListItem li in lbUsersSelected.Items)
			{
				Array.Resize(ref liUsersSelected, liUsersSelected.Length + 1);
				liUsersSelected[liUsersSelected.Length - 1] = li;
			}
			return liUsersSelected;
		}
		/// <summary>
		/// Group version of GetUsersAvailable, matching on group name and id.
		/// </summary>
		private ListItem[] GetGroupsAvailable(ListItem[] liGroupsSelected)
		{
			ListItem[] liGroupsAvailable = new ListItem[0];
			GroupCollection groups = new GroupCollection();
			if (this.DocTypeId != null)
				groups.LoadByDocType(this.DocTypeId.Value);
			else
				groups.LoadAll();
			foreach (Group g in groups)
			{
				if (Array.IndexOf(liGroupsSelected, new ListItem(g.Name, g.Id.Value.ToString("N"))) == -1)
				{
					Array.Resize(ref liGroupsAvailable, liGroupsAvailable.Length + 1);
					liGroupsAvailable[liGroupsAvailable.Length - 1] = new ListItem(g.Name, g.Id.Value.ToString("N"));
				}
			}
			return liGroupsAvailable;
		}
		/// <summary>
		/// Group version of GetUsersSelectedFromSQL, with items named after each linked group.
		/// </summary>
		private ListItem[] GetGroupsSelectedFromSQL()
		{
			ListItem[] liGroupsSelected = new ListItem[0];
			MessageTemplateGroupCollection messageTemplateGroups = new MessageTemplateGroupCollection();
			if ((this.Id == null) || (!messageTemplateGroups.LoadByMessageTemplate(this.Id.Value)))
				return liGroupsSelected;
			for (int index = 0; index < messageTemplateGroups.Count; index++)
			{
				Array.Resize(ref liGroupsSelected, liGroupsSelected.Length + 1);
				liGroupsSelected[liGroupsSelected.Length - 1] = new ListItem(messageTemplateGroups[index].UpToGroupByGroupId.Name, messageTemplateGroups[index].GroupId.Value.ToString("N"));
			}
			return liGroupsSelected;
		}
		/// <summary>
		/// Group version of GetUsersSelectedFromControl; returns null when the list box is not
		/// found.
		/// </summary>
		private ListItem[] GetGroupsSelectedFromControl(Control UI)
		{
			ListItem[] liGroupsSelected = new ListItem[0];
			ListBox lbGroupsSelected = UI.FindControl(IdGroupsSelected) as ListBox;
			if (lbGroupsSelected == null)
				return null;
			foreach (ListItem li in lbGroupsSelected.Items)
			{
				Array.Resize(ref liGroupsSelected, liGroupsSelected.Length + 1);
				liGroupsSelected[liGroupsSelected.Length - 1] = li;
			}
			return liGroupsSelected;
		}

		//
		// replace message codes with document values
		//

		public static string GetStringWithCodesExpanded(string stringToModify, WorkflowRule.ObjectType objectType, object objectToProcess,
			Dictionary<string, string> parameters)
		{
			// Replaces the tokens for each CodeType in turn and returns the result. Depending on
			// objectType, objectToProcess may be a Document, a document id as a Guid or string, or
			// a Packet. parameters supplies the acting-user and approval-process values. A
			// non-string enumerable means several items, and then every recognised token becomes
			// one localized placeholder; a string is excluded from that test because it is itself
			// enumerable.
			bool isForMultipleItems =
				objectToProcess is string == false &&
				objectToProcess is System.Collections.IEnumerable;
			// Each pass handles one code, so for "{!DocName;} in {!Catalog;}" the Catalog pass
			// runs first, then the DocName pass.
			foreach (string name in Enum.GetNames(typeof(CodeType)))
			{
				CodeType codeType = (CodeType)Enum.Parse(typeof(CodeType), name);
				stringToModify = ReplaceStringWithValueFromCode(stringToModify, codeType, objectType, objectToProcess, isForMultipleItems, parameters);
			}
			return stringToModify;
		}

		/// <summary>
		/// Finds each token that starts with "{!" plus the code name, case-insensitively, resolves
		/// the object, replaces the token, and searches on from just after the token's start.
		/// String.Replace changes every identical copy at once, so repeats of a token are handled
		/// in one step. Tokens that no branch fills are removed rather than left in place.
		/// </summary>
		private static string ReplaceStringWithValueFromCode(string stringToModify, CodeType codeType, WorkflowRule.ObjectType objectType,
			object objectToProcess, bool isForMultipleItems, Dictionary<string, string> parameters)
		{
			string typeName = codeType.ToString();
			int startIndex = -1;

			// The length check keeps the IndexOf start inside the string after replacements
			// shorten it. Searching from startIndex + 1 resumes right after the previous match.
			while (stringToModify.Length > startIndex + 1 && (startIndex = stringToModify.IndexOf("{!" + typeName, startIndex + 1, StringComparison.CurrentCultureIgnoreCase)) > -1)
			{
				int endIndex = -1;
				// A token with no closing ";}" is left as it is, and the search moves on.
				if ((endIndex = stringToModify.IndexOf(";}", startIndex)) != -1)
				{
					// endIndex now points at the closing brace. For "{!DocName;}" at position 0,
					// ";}" is found at 9, endIndex becomes 10, and the code string spans 11
					// characters.
					endIndex += ";}".Length - 1;
					// Another "{!" before the closing marker means this match does not close its
					// own token, so it is skipped.
					if (stringToModify.Substring(startIndex + 1, (endIndex) - (startIndex + 1)).Contains("{!"))
						continue;

					string codeString = stringToModify.Substring(startIndex, 1 + (endIndex) - (startIndex));
					// For several items no object is loaded; the token is swapped for the
					// placeholder instead.
					if (isForMultipleItems)
					{
						stringToModify = stringToModify.Replace(codeString, LocalizedResources.SR_MessageTemplate_ReplacementForMultipleItems);
						continue;
					}

					// New empty objects are created for each token found, so a document is loaded
					// again for every token it fills.
					Document doc = new Document();
					PostScanDocument psDoc = new PostScanDocument();
					Packet packet = null;
					bool isPrimary = false;

					// determine the object type
					switch (objectType)
					{
						// A document arrives as an instance, a Guid, or a Guid string. An
						// unparseable string, or an id that does not load, removes the token.
						case WorkflowRule.ObjectType.Document:
							{
								//
								// if not convertable to a Doc object, it is not a valid doc
								//

								Guid docId = Guid.Empty;
								if (objectToProcess is Document)
									doc = objectToProcess as Document;
								else
								{
									if (objectToProcess is Guid)
										docId = (Guid)objectToProcess;
									else if (objectToProcess is string)
									{
										try
										{
											docId = new Guid((string)objectToProcess);
										}
										catch
										{
											// Replacing with null removes every copy of the token.
											stringToModify = stringToModify.Replace(codeString, null);
											continue;
										}
									}

									if (!doc.LoadByPrimaryKey(docId))
									{
										stringToModify = stringToModify.Replace(codeString, null);
										continue;
									}
								}
							}
							break;
						// Post-scan documents are resolved the same way but loaded into psDoc.
						case WorkflowRule.ObjectType.PostScanDocument:
							{
								//
								// if not convertable to a Document object, it is not a valid doc
								//

								Guid docId = Guid.Empty;
								if (objectToProcess is Document)
									doc = objectToProcess as Document;
								else
								{
									if (objectToProcess is Guid)
										docId = (Guid)objectToProcess;
									else if (objectToProcess is string)
									{
										try
										{
											docId = new Guid((string)objectToProcess);
										}
										catch
										{
											stringToModify = stringToModify.Replace(codeString, null);
											continue;
										}
									}

									if (!psDoc.LoadByPrimaryKey(docId))
									{
										stringToModify = stringToModify.Replace(codeString, null);
										continue;
									}
								}
							}
							break;
						// Any object that is not a Packet ends the whole pass and leaves this
						// code's remaining tokens as they are. When the packet has a primary
						// document, that document and its current major version are loaded so
						// document codes can use them.
						case WorkflowRule.ObjectType.Packet:
							{
								//
								// if not convertable to a Packet object, it is not a valid Packet
								//

								if (objectToProcess is Packet)
									packet = objectToProcess as Packet;
								if (packet == null)
									return stringToModify;

								//
								// see if we can load up the primary doc
								//

								isPrimary = doc.LoadPrimaryByPacket(packet);
								if (isPrimary)
									doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
							}
							break;
					}

					// packets share share some over things with Documents/Post Scan DocumentImages
					WorkflowRule.ObjectType finalObjectType = objectType;
					// A packet with a primary document answers document codes from that document.
					// Packet codes below still test the original objectType, and the acting-user
					// and approval codes apply to documents only.
					if (objectType == WorkflowRule.ObjectType.Packet && isPrimary)
						finalObjectType = WorkflowRule.ObjectType.Document;

					//
					// decode the code
					//

					bool success = false;
					// Only the Field branch sets success. The removal after the switch then
					// deletes tokens no branch replaced, and does nothing where a replacement has
					// already removed them.
					switch (codeType)
					{
						case CodeType.Catalog:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString, doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, psDoc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
									break;
							}
							break;
						case CodeType.DocType:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString, doc.UpToDocTypeByDocTypeId.Name);
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, psDoc.UpToDocTypeByDocTypeId.Name);
									break;
							}
							break;
						case CodeType.DocName:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									// A document's name comes from the current major version's
									// file base name; a post-scan document's name is the file name
									// of its path.
									stringToModify = stringToModify.Replace(codeString, doc.CurrentVersionMajor.DocumentVersionFile.BaseName);
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, System.IO.Path.GetFileName(psDoc.DocumentPath));
									break;
							}
							break;
						// Ids are written in 32-digit "N" form, without hyphens.
						case CodeType.DocId:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString, doc.Id.Value.ToString("N"));
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, psDoc.Id.Value.ToString("N"));
									break;
							}
							break;
						// The folder is the directory of the path plus a trailing separator, so
						// C:\docs\a.pdf gives C:\docs\.
						case CodeType.DocFolder:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString,
										System.IO.Path.GetDirectoryName(doc.CurrentVersionMajor.GetDocPath()) +
										System.IO.Path.DirectorySeparatorChar);
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString,
										System.IO.Path.GetDirectoryName(psDoc.DocumentPath) +
										System.IO.Path.DirectorySeparatorChar);
									break;
							}
							break;
						case CodeType.DocFileName:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString, doc.CurrentVersionMajor.DocumentVersionFile.DocName);
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, System.IO.Path.GetFileName(psDoc.DocumentPath));
									break;
							}
							break;
						case CodeType.DocPath:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString, doc.CurrentVersionMajor.GetDocPath());
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, psDoc.DocumentPath);
									break;
							}
							break;
						// Dates are converted from UTC to server local time and written as
						// year/month/day, followed by the culture's long time format.
						case CodeType.DocCreatedDate:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString,
										doc.CreatedUtc.Value.ToLocalTime().ToString("yyyy/MM/dd") + " " +
										doc.CreatedUtc.Value.ToLocalTime().ToLongTimeString());
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString,
										psDoc.CreatedUtc.Value.ToLocalTime().ToString("yyyy/MM/dd") + " " +
										psDoc.CreatedUtc.Value.ToLocalTime().ToLongTimeString());
									break;
							}
							break;
						case CodeType.DocModifiedDate:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									stringToModify = stringToModify.Replace(codeString,
										doc.ModifiedUtc.Value.ToLocalTime().ToString("yyyy/MM/dd") + " " +
										doc.ModifiedUtc.Value.ToLocalTime().ToLongTimeString());
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString,
										psDoc.CreatedUtc.Value.ToLocalTime().ToString("yyyy/MM/dd") + " " +
										psDoc.CreatedUtc.Value.ToLocalTime().ToLongTimeString());
									break;
							}
							break;
						// The version comes from the current version row, with major and minor
						// formatted as "N0", so major 1234 and minor 5 give "1,234.5" under a
						// comma-grouping culture. Post-scan documents get "n/a".
						case CodeType.DocVersion:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									DocumentVersion docVer = new DocumentVersion();
									docVer.LoadCurrent(doc.Id.Value);
									stringToModify = stringToModify.Replace(codeString, docVer.VersionMajor.Value.ToString("N0") + "." + docVer.VersionMinor.Value.ToString("N0"));
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									stringToModify = stringToModify.Replace(codeString, "n/a");
									break;
							}
							break;
						// Creator codes use the document's creating user. When there is none, the
						// token is left for the removal after the switch.
						case CodeType.CreatorUserName:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									if (doc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, doc.UpToUserByCreatedByUserId.UserName);
									else
										stringToModify.Replace(codeString, "");
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									if (psDoc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, psDoc.UpToUserByCreatedByUserId.UserName);
									else
										stringToModify.Replace(codeString, "");
									break;
							}
							break;
						case CodeType.CreatorEmailAddress:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									if (doc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, doc.UpToUserByCreatedByUserId.Email);
									else
										stringToModify.Replace(codeString, "");
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									if (psDoc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, psDoc.UpToUserByCreatedByUserId.Email);
									else
										stringToModify.Replace(codeString, "");
									break;
							}
							break;
						case CodeType.CreatorFirstName:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									if (doc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, doc.UpToUserByCreatedByUserId.FirstName);
									else
										stringToModify.Replace(codeString, "");
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									if (psDoc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, psDoc.UpToUserByCreatedByUserId.FirstName);
									else
										stringToModify.Replace(codeString, "");
									break;
							}
							break;
						case CodeType.CreatorLastName:
							switch (finalObjectType)
							{
								case WorkflowRule.ObjectType.Document:
									if (doc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, doc.UpToUserByCreatedByUserId.LastName);
									else
										stringToModify.Replace(codeString, "");
									break;
								case WorkflowRule.ObjectType.PostScanDocument:
									if (psDoc.UpToUserByCreatedByUserId != null)
										stringToModify = stringToModify.Replace(codeString, psDoc.UpToUserByCreatedByUserId.LastName);
									else
										stringToModify.Replace(codeString, "");
									break;
							}
							break;
						// Field tokens look like "{!Field:Amount;}". fieldIndex is 8 past the
						// token start, and the character before it must be a colon or the token is
						// skipped. With the token at 0 and endIndex 15, the name length is 1 + 13
						// - 8 = 6, which gives "Amount".
						case CodeType.Field:
							{
								int fieldIndex = startIndex + "{!".Length + typeName.Length + ":".Length;
								if (string.Compare(":", stringToModify.Substring(fieldIndex - ":".Length, ":".Length), StringComparison.CurrentCultureIgnoreCase) != 0)
									continue;
								string fieldName = stringToModify.Substring(fieldIndex, 1 + (endIndex - ";}".Length) - (fieldIndex));
								switch (finalObjectType)
								{
									case WorkflowRule.ObjectType.Document:
										DocumentField docField = new DocumentField();
										// The field is looked up by name within the document's doc
										// type. Multi-line fields supply memo text and others
										// supply index text. An unknown field name leaves success
										// false, so the token is removed.
										if (docField.LoadByDocumentAndFieldName(doc.Id.Value, doc.DocTypeId.Value, fieldName))
										{
											if (docField.UpToDocTypeFieldByDocTypeFieldId.MultiLineText.HasValue
												&& docField.UpToDocTypeFieldByDocTypeFieldId.MultiLineText.Value)
												stringToModify = stringToModify.Replace(codeString, docField.MemoFieldText);
											else
												stringToModify = stringToModify.Replace(codeString, docField.IndexFieldText);
											success = true;
										}
										break;
									case WorkflowRule.ObjectType.PostScanDocument:
										PostScanDocumentField psDocField = new PostScanDocumentField();
										if (psDocField.LoadByDocumentAndFieldName(psDoc.Id.Value, psDoc.DocTypeId.Value, fieldName))
										{
											stringToModify = stringToModify.Replace(codeString, psDocField.FieldText);
											success = true;
										}
										break;
								}
							}
							break;
						// Acting-user and approval-process values come from the parameters
						// dictionary through WorkflowRule helpers, and are filled in only for
						// document objects.
						case CodeType.ActingUserUserName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetActingUserFromParameters(parameters).DomainUserName);
							break;
						case CodeType.ActingUserFirstName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetActingUserFromParameters(parameters).FirstName);
							break;
						case CodeType.ActingUserLastName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetActingUserFromParameters(parameters).LastName);
							break;
						case CodeType.ActingUserEmailAddress:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetActingUserFromParameters(parameters).Email);
							break;
						case CodeType.APStepId:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessStepIdFromParameters(parameters).ToString("N"));
							break;
						case CodeType.APName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessNameFromParameters(parameters));
							break;
						case CodeType.APAction:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessActionFromParameters(parameters));
							break;
						case CodeType.APDate:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessDateFromParameters(parameters));
							break;
						case CodeType.APTime:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessTimeFromParameters(parameters));
							break;
						case CodeType.APNote:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessNoteFromParameters(parameters));
							break;
						case CodeType.APPriority:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessPriorityFromParameters(parameters));
							break;
						// Assigner codes also pass the document id to the helper, so they need the
						// document loaded above.
						case CodeType.APAssignerUserName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessAssignerFromParametersAndDocument(parameters, doc.Id.Value).DomainUserName);
							break;
						case CodeType.APAssignerFirstName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessAssignerFromParametersAndDocument(parameters, doc.Id.Value).FirstName);
							break;
						case CodeType.APAssignerLastName:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessAssignerFromParametersAndDocument(parameters, doc.Id.Value).LastName);
							break;
						case CodeType.APAssignerEmailAddress:
							if (objectType == WorkflowRule.ObjectType.Document)
								stringToModify = stringToModify.Replace(codeString, WorkflowRule.GetApprovalProcessAssignerFromParametersAndDocument(parameters, doc.Id.Value).Email);
							break;

						// Packet codes read the packet's template name, its key field name and
						// value, and its completion status. They apply only when objectType is
						// Packet.
						case CodeType.PacketName:
							if (objectType == WorkflowRule.ObjectType.Packet)
								stringToModify = stringToModify.Replace(codeString, packet.PacketTemplateName);
							break;
						case CodeType.PacketFieldName:
							if (objectType == WorkflowRule.ObjectType.Packet)
								stringToModify = stringToModify.Replace(codeString, packet.PacketTemplateKeyFieldName);
							break;
						case CodeType.PacketFieldValue:
							if (objectType == WorkflowRule.ObjectType.Packet)
								stringToModify = stringToModify.Replace(codeString, packet.PacketTemplateKeyFieldValue);
							break;
						case CodeType.PacketStatus:
							if (objectType == WorkflowRule.ObjectType.Packet)
								stringToModify = stringToModify.Replace(codeString, packet.CompletionStatus);
							break;
					}
					if (!success)
						stringToModify = stringToModify.Replace(codeString, null);
				}
			}
			return stringToModify;
		}

		//
		// Sorters
		//

		private class ListItemComparer : IComparer
		{
			#region IComparer Members

			/// <summary>
			/// Orders list items by display text with String.CompareTo, which is culture-sensitive;
			/// both arguments must be ListItems.
			/// </summary>
			int IComparer.Compare(Object x, Object y)
			{
				ListItem liX = x as ListItem;
				ListItem liY = y as ListItem;
				return liX.Text.CompareTo(liY.Text);
			}

			#endregion
		}
		/// <summary>
		/// Sorts in place by copying the items out, sorting the copy and adding the same objects
		/// back, so selection state travels with each item.
		/// </summary>
		private void SortListItems(ListItemCollection listItems)
		{
			ListItem[] collectionCopy = new ListItem[listItems.Count];
			listItems.CopyTo(collectionCopy, 0);
			Array.Sort(collectionCopy, new ListItemComparer());
			listItems.Clear();
			listItems.AddRange(collectionCopy);
		}

		//
		// Hierarchical properties
		//

		[XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByDeadlineMessageTemplateId
		{
			// Builds the collection lazily on first read. It takes this entity's connection name
			// and is registered with SetPostSave, so it is saved after this template. When Id is
			// set, it loads the rows whose DeadlineMessageTemplateId equals Id and records that
			// foreign key. Before the template has an Id, the collection starts empty.
			get
			{
				if (this._ApprovalProcessCollectionByDeadlineMessageTemplateId == null)
				{
					this._ApprovalProcessCollectionByDeadlineMessageTemplateId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByDeadlineMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessCollectionByDeadlineMessageTemplateId", this._ApprovalProcessCollectionByDeadlineMessageTemplateId);

					if (this.Id != null)
					{
						this._ApprovalProcessCollectionByDeadlineMessageTemplateId.Query.Where(this._ApprovalProcessCollectionByDeadlineMessageTemplateId.Query.DeadlineMessageTemplateId == this.Id);
						this._ApprovalProcessCollectionByDeadlineMessageTemplateId.Query.Load();
						this._ApprovalProcessCollectionByDeadlineMessageTemplateId.fks.Add("DeadlineMessageTemplateId", this.Id);
					}
				}
				return this._ApprovalProcessCollectionByDeadlineMessageTemplateId;
			}
			// Only null may be assigned. Assigning it drops the cached collection and its
			// post-save registration, so the next read loads from the database again.
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._ApprovalProcessCollectionByDeadlineMessageTemplateId != null)
				{
					this.RemovePostSave("ApprovalProcessCollectionByDeadlineMessageTemplateId");
					this._ApprovalProcessCollectionByDeadlineMessageTemplateId = null;
					this.OnPropertyChanged("ApprovalProcessCollectionByDeadlineMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Same lazy pattern, keyed on CustomDeadlineMessageTemplateId.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByCustomDeadlineMessageTemplateId
		{
			get
			{
				if (this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId == null)
				{
					this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessCollectionByCustomDeadlineMessageTemplateId", this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId);

					if (this.Id != null)
					{
						this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Query.Where(this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Query.CustomDeadlineMessageTemplateId == this.Id);
						this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Query.Load();
						this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.fks.Add("CustomDeadlineMessageTemplateId", this.Id);
					}
				}
				return this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId != null)
				{
					this.RemovePostSave("ApprovalProcessCollectionByCustomDeadlineMessageTemplateId");
					this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId = null;
					this.OnPropertyChanged("ApprovalProcessCollectionByCustomDeadlineMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Same pattern, for approval processes linked through CustomArrivalMessageTemplateId.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessCollection ApprovalProcessCollectionByCustomArrivalMessageTemplateId
		{
			get
			{
				if (this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId == null)
				{
					this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId = new ApprovalProcessCollection();
					this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessCollectionByCustomArrivalMessageTemplateId", this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId);

					if (this.Id != null)
					{
						this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Query.Where(this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Query.CustomArrivalMessageTemplateId == this.Id);
						this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Query.Load();
						this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId.fks.Add("CustomArrivalMessageTemplateId", this.Id);
					}
				}
				return this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId != null)
				{
					this.RemovePostSave("ApprovalProcessCollectionByCustomArrivalMessageTemplateId");
					this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId = null;
					this.OnPropertyChanged("ApprovalProcessCollectionByCustomArrivalMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Approval process members linked through ArrivalMessageTemplateId, built with the same
		/// lazy pattern.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByArrivalMessageTemplateId
		{
			get
			{
				if (this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId == null)
				{
					this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessMemberCollectionByArrivalMessageTemplateId", this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId);

					if (this.Id != null)
					{
						this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId.Query.Where(this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId.Query.ArrivalMessageTemplateId == this.Id);
						this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId.Query.Load();
						this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId.fks.Add("ArrivalMessageTemplateId", this.Id);
					}
				}
				return this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId != null)
				{
					this.RemovePostSave("ApprovalProcessMemberCollectionByArrivalMessageTemplateId");
					this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId = null;
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByArrivalMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Approval process members linked through DeadlineMessageTemplateId.
		/// </summary>
		[XmlIgnore]
		public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByDeadlineMessageTemplateId
		{
			get
			{
				if (this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId == null)
				{
					this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId = new ApprovalProcessMemberCollection();
					this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessMemberCollectionByDeadlineMessageTemplateId", this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId);

					if (this.Id != null)
					{
						this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId.Query.Where(this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId.Query.DeadlineMessageTemplateId == this.Id);
						this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId.Query.Load();
						this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId.fks.Add("DeadlineMessageTemplateId", this.Id);
					}
				}
				return this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId != null)
				{
					this.RemovePostSave("ApprovalProcessMemberCollectionByDeadlineMessageTemplateId");
					this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId = null;
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByDeadlineMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Group links for internal recipients. CreateNewFromExisting adds rows here, while
		/// SaveUIDetails works through a separate collection.
		/// </summary>
		[XmlIgnore]
		public MessageTemplateGroupCollection MessageTemplateGroupCollectionByMessageTemplateId
		{
			get
			{
				if (this._MessageTemplateGroupCollectionByMessageTemplateId == null)
				{
					this._MessageTemplateGroupCollectionByMessageTemplateId = new MessageTemplateGroupCollection();
					this._MessageTemplateGroupCollectionByMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("MessageTemplateGroupCollectionByMessageTemplateId", this._MessageTemplateGroupCollectionByMessageTemplateId);

					if (this.Id != null)
					{
						this._MessageTemplateGroupCollectionByMessageTemplateId.Query.Where(this._MessageTemplateGroupCollectionByMessageTemplateId.Query.MessageTemplateId == this.Id);
						this._MessageTemplateGroupCollectionByMessageTemplateId.Query.Load();
						this._MessageTemplateGroupCollectionByMessageTemplateId.fks.Add("MessageTemplateId", this.Id);
					}
				}
				return this._MessageTemplateGroupCollectionByMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._MessageTemplateGroupCollectionByMessageTemplateId != null)
				{
					this.RemovePostSave("MessageTemplateGroupCollectionByMessageTemplateId");
					this._MessageTemplateGroupCollectionByMessageTemplateId = null;
					this.OnPropertyChanged("MessageTemplateGroupCollectionByMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// User links for internal recipients, which CreateNewFromExisting reads and extends.
		/// </summary>
		[XmlIgnore]
		public MessageTemplateUserCollection MessageTemplateUserCollectionByMessageTemplateId
		{
			get
			{
				if (this._MessageTemplateUserCollectionByMessageTemplateId == null)
				{
					this._MessageTemplateUserCollectionByMessageTemplateId = new MessageTemplateUserCollection();
					this._MessageTemplateUserCollectionByMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("MessageTemplateUserCollectionByMessageTemplateId", this._MessageTemplateUserCollectionByMessageTemplateId);

					if (this.Id != null)
					{
						this._MessageTemplateUserCollectionByMessageTemplateId.Query.Where(this._MessageTemplateUserCollectionByMessageTemplateId.Query.MessageTemplateId == this.Id);
						this._MessageTemplateUserCollectionByMessageTemplateId.Query.Load();
						this._MessageTemplateUserCollectionByMessageTemplateId.fks.Add("MessageTemplateId", this.Id);
					}
				}
				return this._MessageTemplateUserCollectionByMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._MessageTemplateUserCollectionByMessageTemplateId != null)
				{
					this.RemovePostSave("MessageTemplateUserCollectionByMessageTemplateId");
					this._MessageTemplateUserCollectionByMessageTemplateId = null;
					this.OnPropertyChanged("MessageTemplateUserCollectionByMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Signature sessions whose request email uses this template.
		/// </summary>
		[XmlIgnore]
		public SignatureSessionCollection SignatureSessionCollectionByRequestEmailMessageTemplateId
		{
			get
			{
				if (this._SignatureSessionCollectionByRequestEmailMessageTemplateId == null)
				{
					this._SignatureSessionCollectionByRequestEmailMessageTemplateId = new SignatureSessionCollection();
					this._SignatureSessionCollectionByRequestEmailMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SignatureSessionCollectionByRequestEmailMessageTemplateId", this._SignatureSessionCollectionByRequestEmailMessageTemplateId);

					if (this.Id != null)
					{
						this._SignatureSessionCollectionByRequestEmailMessageTemplateId.Query.Where(this._SignatureSessionCollectionByRequestEmailMessageTemplateId.Query.RequestEmailMessageTemplateId == this.Id);
						this._SignatureSessionCollectionByRequestEmailMessageTemplateId.Query.Load();
						this._SignatureSessionCollectionByRequestEmailMessageTemplateId.fks.Add("RequestEmailMessageTemplateId", this.Id);
					}
				}
				return this._SignatureSessionCollectionByRequestEmailMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._SignatureSessionCollectionByRequestEmailMessageTemplateId != null)
				{
					this.RemovePostSave("SignatureSessionCollectionByRequestEmailMessageTemplateId");
					this._SignatureSessionCollectionByRequestEmailMessageTemplateId = null;
					this.OnPropertyChanged("SignatureSessionCollectionByRequestEmailMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Workflow actions that use this template. SaveUIDetails reads its Count to decide whether
		/// the key fields are frozen.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByMessageTemplateId
		{
			get
			{
				if (this._WorkflowActionCollectionByMessageTemplateId == null)
				{
					this._WorkflowActionCollectionByMessageTemplateId = new WorkflowActionCollection();
					this._WorkflowActionCollectionByMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByMessageTemplateId", this._WorkflowActionCollectionByMessageTemplateId);

					if (this.Id != null)
					{
						this._WorkflowActionCollectionByMessageTemplateId.Query.Where(this._WorkflowActionCollectionByMessageTemplateId.Query.MessageTemplateId == this.Id);
						this._WorkflowActionCollectionByMessageTemplateId.Query.Load();
						this._WorkflowActionCollectionByMessageTemplateId.fks.Add("MessageTemplateId", this.Id);
					}
				}
				return this._WorkflowActionCollectionByMessageTemplateId;
			}
			set
			{
				if (value != null)
					throw new Exception("'value' Must be null");

				if (this._WorkflowActionCollectionByMessageTemplateId != null)
				{
					this.RemovePostSave("WorkflowActionCollectionByMessageTemplateId");
					this._WorkflowActionCollectionByMessageTemplateId = null;
					this.OnPropertyChanged("WorkflowActionCollectionByMessageTemplateId");
				}
			}
		}

		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			// Loads the referenced doc type on first read when DocTypeId is set, registers it with
			// SetPreSave and keeps it cached afterwards. Assigning it sets DocTypeId to the doc
			// type's Id, or to null. A change notification is raised only when a different object
			// is assigned.
			get
			{
				if (this._UpToDocTypeByDocTypeId == null)
				{
					if (this.DocTypeId != null)
					{
						this._UpToDocTypeByDocTypeId = new DocType();
						this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
						this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
						this._UpToDocTypeByDocTypeId.Query.Load();
					}
				}
				return this._UpToDocTypeByDocTypeId;
			}
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");

				bool changed = !object.ReferenceEquals(this._UpToDocTypeByDocTypeId, value);

				if (value == null)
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

				if (changed)
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
			}
		}

		/// <summary>
		/// Describes the nine child collections for data binding, each with a sample element of its
		/// row type; the parent doc type is not included.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCollectionByDeadlineMessageTemplateId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCollectionByCustomDeadlineMessageTemplateId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCollectionByCustomArrivalMessageTemplateId", typeof(ApprovalProcessCollection), new ApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByArrivalMessageTemplateId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByDeadlineMessageTemplateId", typeof(ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "MessageTemplateGroupCollectionByMessageTemplateId", typeof(MessageTemplateGroupCollection), new MessageTemplateGroup()));
			props.Add(new esPropertyDescriptor(this, "MessageTemplateUserCollectionByMessageTemplateId", typeof(MessageTemplateUserCollection), new MessageTemplateUser()));
			props.Add(new esPropertyDescriptor(this, "SignatureSessionCollectionByRequestEmailMessageTemplateId", typeof(SignatureSessionCollection), new SignatureSession()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByMessageTemplateId", typeof(WorkflowActionCollection), new WorkflowAction()));
			return props;
		}

		/// <summary>
		/// Before a row that is not deleted is saved, a cached parent doc type supplies DocTypeId,
		/// overriding any value assigned directly.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
		}

		/// <summary>
		/// After this template saves, newly added rows in each collection that has been read
		/// receive its Id in the matching foreign key column. Existing rows, and collections never
		/// read, are left alone.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if (this._ApprovalProcessCollectionByDeadlineMessageTemplateId != null)
			{
				foreach (ApprovalProcess obj in this._ApprovalProcessCollectionByDeadlineMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.DeadlineMessageTemplateId = this.Id;
				}
			}
			if (this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId != null)
			{
				foreach (ApprovalProcess obj in this._ApprovalProcessCollectionByCustomDeadlineMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.CustomDeadlineMessageTemplateId = this.Id;
				}
			}
			if (this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId != null)
			{
				foreach (ApprovalProcess obj in this._ApprovalProcessCollectionByCustomArrivalMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.CustomArrivalMessageTemplateId = this.Id;
				}
			}
			if (this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId != null)
			{
				foreach (ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByArrivalMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.ArrivalMessageTemplateId = this.Id;
				}
			}
			if (this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId != null)
			{
				foreach (ApprovalProcessMember obj in this._ApprovalProcessMemberCollectionByDeadlineMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.DeadlineMessageTemplateId = this.Id;
				}
			}
			if (this._MessageTemplateGroupCollectionByMessageTemplateId != null)
			{
				foreach (MessageTemplateGroup obj in this._MessageTemplateGroupCollectionByMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.MessageTemplateId = this.Id;
				}
			}
			if (this._MessageTemplateUserCollectionByMessageTemplateId != null)
			{
				foreach (MessageTemplateUser obj in this._MessageTemplateUserCollectionByMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.MessageTemplateId = this.Id;
				}
			}
			if (this._SignatureSessionCollectionByRequestEmailMessageTemplateId != null)
			{
				foreach (SignatureSession obj in this._SignatureSessionCollectionByRequestEmailMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.RequestEmailMessageTemplateId = this.Id;
				}
			}
			if (this._WorkflowActionCollectionByMessageTemplateId != null)
			{
				foreach (WorkflowAction obj in this._WorkflowActionCollectionByMessageTemplateId)
				{
					if (obj.es.IsAdded)
						obj.MessageTemplateId = this.Id;
				}
			}
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		//
		// Query support
		//

		protected override IMetadata Meta
		{
			get
			{
				// Column metadata for the base entity comes from MessageTemplateMetadata.
				return MessageTemplateMetadata.Meta();
			}
		}

		/// <summary>
		/// Creates and initializes the cached query on first use; Query returns the same object.
		/// </summary>
		protected override esMessageTemplateQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new MessageTemplateQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public MessageTemplateQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new MessageTemplateQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query; the next Query access creates and initializes a new one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Adopts the caller's query as the cached one, binds it to this entity with InitQuery, and
		/// returns the result of loading it.
		/// </summary>
		public bool Load(MessageTemplateQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
