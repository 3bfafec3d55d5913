/*
 * Lets message actions store, edit and carry out their choice of message template. The template id
 * sits on the action itself, while the template scope and attachment type go into the action's
 * settings XML through SetMessagingOptions and are read back by MessageAttachment.
 * RenderMessagingDetails builds the scope, template and attachment lists. SaveMessagingDetails
 * reads them back and writes them, and GetMessagingAbstractDetails summarises the result for
 * display. At run time SendMessage loads the template and expands its codes. It then gathers
 * recipients with GetMessageTemplateRecipients and either saves one internal message per user, or
 * builds a single email (for a fax, addressed to the fax server), adds the file through
 * AddDocumentAttachment and sends it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		/// <summary>
		/// What MessageSend, EmailSend and FaxSend share: the message template (MessageTemplateId),
		/// which list of templates to pick from (IdMessageTemplateScopeType) and what to do with the
		/// document (IdAttachmentType).
		/// </summary>
		public abstract partial class ActionType
		{
			#region Messaging Settings
			/// <summary>
			/// Writes the messaging settings, replacing any earlier ones.
			/// </summary>
			public void SetMessagingOptions(MessageTemplate.ScopeType templateScope, AttachmentType attachmentType)
			{
				// A new container is built instead of loading Action.Xml, so no element stored
				// there earlier is carried over, not even one unrelated to messaging.
				XmlDocument xmlDoc = this.GenerateXml();
				this.UpdateXml(xmlDoc, IdMessageTemplateScopeType, templateScope.ToString());
				this.UpdateXml(xmlDoc, IdAttachmentType, attachmentType.ToString());
				// Both values are stored by enum name, for example "ZipAndAttach", which
				// MessageAttachment parses back.
				this.Action.Xml = xmlDoc.OuterXml;
			}

			protected AttachmentType MessageAttachment
			{
				get
				{
					AttachmentType attachmentType;
					// An action never saved with these options gets "" from LoadPropertyFromXml,
					// which does not parse, so it reads as NoAttach.
					if (!Enum.TryParse(LoadPropertyFromXml(IdAttachmentType), out attachmentType))
					{
						attachmentType = AttachmentType.NoAttach;
					}
					return attachmentType;
				}
			}

			private static string GetAttachmentTypeText(AttachmentType attachmentType)
			{
				switch (attachmentType)
				{
					case AttachmentType.Attach:
						return LocalizedResources.SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_Attach;
					case AttachmentType.ZipAndAttach:
						return LocalizedResources.SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_ZipAndAttach;
					case AttachmentType.DescriptionOnly:
						return LocalizedResources.SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_DescriptionOnly;
					// Covers NoAttach and any value outside the four named members.
					default:
						return LocalizedResources.SR_WorkflowAction_ActionType_RenderAttachmentTypeDropDown_NoAttach;
				}
			}
			#endregion

			#region Messaging UI
			/// <summary>
			/// Scope lists, then the template scope (global templates, or those of the action's doc
			/// type plus the global ones), the enabled workflow templates of messageType in that
			/// scope, and, for email and fax, the attachment choice.
			/// </summary>
			protected void RenderMessagingDetails(Control UI, NameValueCollection postBackData, MessageTemplate.MessageType messageType, bool allowAttachment)
			{
				// Passing false offers the Global and "None" choices. The call also writes the
				// chosen catalog and doc type onto the action, which the checks below rely on.
				RenderScopeDropDowns(UI, postBackData, false);

				List<ListItem> scopeItems = new List<ListItem>();
				scopeItems.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderScopeTypeDropDown_Global, MessageTemplate.ScopeType.Global.ToString()));
				// The doc type scope is offered only when a doc type was just chosen in the scope
				// lists.
				if (Action.DocTypeId.HasValue)
				{
					scopeItems.Add(new ListItem(LocalizedResources.SR_MessageTemplate_RenderScopeTypeDropDown_Type, MessageTemplate.ScopeType.DocType.ToString()));
				}
				string storedScope = LoadPropertyFromXml(IdMessageTemplateScopeType);
				// With no stored scope, an action that has a doc type defaults to that doc type's
				// templates. Otherwise "" matches no item and the first item, Global, stays
				// selected.
				if (storedScope.Length == 0 && Action.DocTypeId.HasValue)
				{
					storedScope = MessageTemplate.ScopeType.DocType.ToString();
				}
				// Auto-postback makes a change of scope re-render the template list for the new
				// scope.
				DropDownList cbxScope = RenderDropDown(UI, postBackData, IdMessageTemplateScopeType,
					LocalizedResources.SR_MessageTemplate_RenderScopeTypeDropDown_Scope, scopeItems, storedScope, true);
				// The selection decides, not the stored value: a stored DocType scope on an action
				// that no longer has a doc type finds no matching item, so Global is selected and
				// global templates are listed.
				bool docTypeTemplates = cbxScope.SelectedValue == MessageTemplate.ScopeType.DocType.ToString();

				List<ListItem> templateItems = new List<ListItem>();
				MessageTemplateCollection templates = new MessageTemplateCollection();
				if (templates.LoadCustom(null, docTypeTemplates ? Action.DocTypeId : null, true, false, true, false, false, false,
					!docTypeTemplates, docTypeTemplates, messageType, "", false))
				{
					foreach (MessageTemplate template in templates)
					{
						templateItems.Add(new ListItem(template.Name, template.Id.Value.ToString("N")));
					}
				}
				// Returning here also skips the attachment list. SaveMessagingDetails then finds
				// no template list and throws the same message.
				if (templateItems.Count == 0)
				{
					RenderNoDetailsMessage(UI, LocalizedResources.SR_WorkflowAction_NoAvailableMessageTemplates);
					return;
				}
				// A stored template that is no longer in the list is ignored, so the first
				// template is preselected and saving unchanged stores that one.
				RenderDropDown(UI, postBackData, IdMessageTemplateDropDown, LocalizedResources.SR_WorkflowAction_Template,
					templateItems, GuidToValue(Action.MessageTemplateId), false);

				if (allowAttachment)
				{
					List<ListItem> attachmentItems = new List<ListItem>();
					// One item per enum member, in declaration order: NoAttach, Attach,
					// ZipAndAttach, DescriptionOnly.
					foreach (AttachmentType attachmentType in Enum.GetValues(typeof(AttachmentType)))
					{
						attachmentItems.Add(new ListItem(GetAttachmentTypeText(attachmentType), attachmentType.ToString()));
					}
					RenderDropDown(UI, postBackData, IdAttachmentType, LocalizedResources.SR_WorkflowAction_AttachmentType,
						attachmentItems, MessageAttachment.ToString(), false);
				}
			}

			protected void SaveMessagingDetails(Control UI, bool allowAttachment)
			{
				// The scope is saved first, and it can throw on its own when this type requires a
				// doc type.
				SaveScopeFromUI(UI);

				DropDownList cbxTemplate = UI.FindControl(IdMessageTemplateDropDown) as DropDownList;
				// A missing list and an unparsable value both end in the exception below, before
				// any setting is written.
				Guid? templateId = cbxTemplate == null ? null : ParseGuid(cbxTemplate.SelectedValue);
				if (!templateId.HasValue)
				{
					throw new Exception(LocalizedResources.SR_WorkflowAction_NoAvailableMessageTemplates);
				}
				Action.MessageTemplateId = templateId;

				// Global is kept when the scope list is not on the page.
				MessageTemplate.ScopeType templateScope = MessageTemplate.ScopeType.Global;
				DropDownList cbxScope = UI.FindControl(IdMessageTemplateScopeType) as DropDownList;
				if (cbxScope != null)
				{
					Enum.TryParse(cbxScope.SelectedValue, out templateScope);
				}

				// When allowAttachment is false, NoAttach is stored whatever the page holds.
				AttachmentType attachmentType = AttachmentType.NoAttach;
				DropDownList cbxAttachment = UI.FindControl(IdAttachmentType) as DropDownList;
				if (allowAttachment && cbxAttachment != null)
				{
					Enum.TryParse(cbxAttachment.SelectedValue, out attachmentType);
				}

				SetMessagingOptions(templateScope, attachmentType);
			}

			protected Dictionary<string, string> GetMessagingAbstractDetails(bool allowAttachment)
			{
				Dictionary<string, string> details = new Dictionary<string, string>();
				// The template name appears only when the related template loads. For a deleted
				// template only the attachment entry, if any, is shown.
				if (Action.MessageTemplateId.HasValue && Action.UpToMessageTemplateByMessageTemplateId != null)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_Template, Action.UpToMessageTemplateByMessageTemplateId.Name);
				}
				if (allowAttachment)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_AttachmentType, GetAttachmentTypeText(MessageAttachment));
				}
				return details;
			}
			#endregion

			#region Sending
			/// <summary>
			/// Sends the action's message template for the object: the subject and body (and sender,
			/// recipient lists and fax fields) have their codes expanded for the object, then the
			/// message goes to the template's users, groups, document creator and administrators as
			/// an internal message, an email (plus the template's address lists) or a fax through the
			/// fax server's email gateway. A disabled or deleted template sends nothing.
			/// </summary>
			protected void SendMessage(MessageTemplate.MessageType messageType, object objectToProcess, WorkflowRule.ObjectType objectType,
				Dictionary<string, string> parameters)
			{
				// A null parameter set becomes an empty dictionary, so code expansion and the
				// acting-user lookup always get one.
				parameters = parameters ?? new Dictionary<string, string>();

				MessageTemplate template = new MessageTemplate();
				// A missing or unloadable template is logged and skipped without throwing, so the
				// rest of the workflow goes on.
				if (!Action.MessageTemplateId.HasValue || !template.LoadByPrimaryKey(Action.MessageTemplateId.Value))
				{
					LogHelper.Log(string.Format("Workflow - {0}: action {1} has no message template; nothing was sent",
						ActionDescription, Action.Id), TraceEventType.Warning, "Workflow");
					return;
				}
				// A null Enabled counts as enabled. A disabled template returns with nothing
				// logged.
				if (template.Enabled == false)
				{
					return;
				}

				string subject = MessageTemplate.GetStringWithCodesExpanded(template.Subject ?? "", objectType, objectToProcess, parameters);
				string body = MessageTemplate.GetStringWithCodesExpanded(template.Body ?? "", objectType, objectToProcess, parameters);

				Document doc = WorkflowRule.GetDocumentFromObjectToProcess(objectToProcess, objectType);
				// A document without an Id counts as none: its creator is not added, admin lookups
				// use only the template's doc type, and no document path is looked up.
				if (doc != null && !doc.Id.HasValue)
				{
					doc = null;
				}
				List<User> recipients = GetMessageTemplateRecipients(template, doc);

				if (messageType == MessageTemplate.MessageType.Internal)
				{
					// CRLF is replaced before lone LF; the other order would leave "\r<br />"
					// pairs.
					string bodyHtml = body.Replace("\r\n", "<br />").Replace("\n", "<br />");
					foreach (User user in recipients)
					{
						UserMessage message = new UserMessage();
						message.AddNew();
						message.UserId = user.Id.Value;
						message.FromName = "Content Central";
						message.Subject = subject;
						message.BodyHtml = bodyHtml;
						message.Save();
					}
					// Internal messages return here, so the attachment type and the sender and
					// address lists play no part for them.
					return;
				}

				string sender = MessageTemplate.GetStringWithCodesExpanded(template.Sender ?? "", objectType, objectToProcess, parameters).Trim();
				// An empty expanded sender passes null as the sender.
				EmailRecipient from = sender.Length > 0 ? new EmailRecipient(sender, sender) : null;
				// The same recipient list holds email addresses for email and fax numbers for a
				// fax.
				List<string> addresses = SplitAddresses(MessageTemplate.GetStringWithCodesExpanded(template.RecipientList ?? "", objectType, objectToProcess, parameters));

				Chilkat.Email mail;
				if (messageType == MessageTemplate.MessageType.Fax)
				{
					XmlKeyedSection.FaxSettings faxSettings = new XmlKeyedSection.FaxSettings();
					User actingUser = WorkflowRule.GetActingUserFromParameters(parameters);
					// The tracking reference is appended only when confirmations are on and the
					// acting user has an id.
					if (faxSettings.EnableConfirmation && actingUser.Id.HasValue)
					{
						// The reference id lets a fax confirmation be matched back to the acting user.
						body = body + Environment.NewLine + Environment.NewLine + Messaging.RelayFaxResponseTrackingPrefix + actingUser.Id.Value.ToString("N");
					}

					// No user ids are passed, so a fax goes only to the fax numbers below; the
					// template's users and groups are not addressed.
					mail = Messaging.CreateEmail(null, null, from, subject, body.Replace("\r\n", "<br />").Replace("\n", "<br />"), body);
					// With a send account configured, the mail goes out from that account and
					// replies go back to the template's sender.
					if (faxSettings.UseSendAccount)
					{
						mail.ReplyTo = mail.FromAddress;
						mail.FromAddress = faxSettings.SendEmailAddress;
					}

					// Each fax number goes to the fax server as "number+suffix, name, company"; commas
					// are removed from the name and company because commas separate these parts.
					string faxTo = MessageTemplate.GetStringWithCodesExpanded(template.FaxTo ?? "", objectType, objectToProcess, parameters).Replace(",", "");
					string faxCompany = MessageTemplate.GetStringWithCodesExpanded(template.FaxCompany ?? "", objectType, objectToProcess, parameters).Replace(",", "");
					string faxNumberSuffix = faxSettings.FaxNumberSuffix ?? "";
					foreach (string faxNumber in addresses)
					{
						// For example, number 5551234 with an empty suffix, recipient "Accounts"
						// and company "Head Office" gives "5551234, Accounts, Head Office",
						// addressed to the fax server.
						mail.AddTo(faxNumber + faxNumberSuffix + ", " + faxTo + ", " + faxCompany, faxSettings.ServerAddress);
					}
					if (faxSettings.EnableFaxNumberInSubject && addresses.Count > 0)
					{
						// Only the first fax number is put in the subject, even when several are
						// sent.
						mail.Subject = addresses[0] + faxNumberSuffix + ", " + faxTo + ", " + faxCompany + ", " + subject;
					}
				}
				else
				{
					List<Guid> toUsers = new List<Guid>();
					foreach (User user in recipients)
					{
						toUsers.Add(user.Id.Value);
					}
					// Recipients gathered from the template go in as user ids; the expanded
					// address lists are added as plain addresses below.
					mail = Messaging.CreateEmail(toUsers, null, from, subject, body.Replace("\r\n", "<br />").Replace("\n", "<br />"), body);
					foreach (string address in addresses)
					{
						mail.AddTo(address, address);
					}
					// The copy list is split and trimmed the same way as the To list.
					foreach (string address in SplitAddresses(MessageTemplate.GetStringWithCodesExpanded(template.CopyRecipientList ?? "", objectType, objectToProcess, parameters)))
					{
						mail.AddCC(address, address);
					}
				}

				// The attachment applies to faxes as well as emails, so the file travels to the
				// fax server too.
				AddDocumentAttachment(mail, objectToProcess, objectType, doc);

				Messaging.SendEmailResult result = Messaging.TrySendEmail(mail, "Workflow", "Workflow - " + ActionDescription);
				// Unlike a missing template, a failed send throws, carrying the user message and
				// the detail.
				if (!result.Succeeded)
				{
					throw new Exception(result.UserMessage + " " + result.Detail);
				}
			}

			private static List<string> SplitAddresses(string addressList)
			{
				List<string> addresses = new List<string>();
				// Semicolons, commas and line breaks all separate entries: "one; two,\r\n three"
				// gives "one", "two" and "three". Entries made only of spaces are dropped by the
				// Trim check.
				foreach (string address in addressList.Split(new char[] { ';', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					if (address.Trim().Length > 0)
					{
						addresses.Add(address.Trim());
					}
				}
				return addresses;
			}

			/// <summary>
			/// Attaches the document (or coding queue item) file as the action's attachment type
			/// says; DescriptionOnly and NoAttach send the message body alone.
			/// </summary>
			private void AddDocumentAttachment(Chilkat.Email mail, object objectToProcess, WorkflowRule.ObjectType objectType, Document doc)
			{
				AttachmentType attachmentType = MessageAttachment;
				if (attachmentType != AttachmentType.Attach && attachmentType != AttachmentType.ZipAndAttach)
				{
					return;
				}

				string filePath = null;
				if (objectType == WorkflowRule.ObjectType.PostScanDocument)
				{
					PostScanDocument psd = new PostScanDocument();
					// For a coding queue item, objectToProcess is its id as a string; a non-string
					// or unparsable value leaves no path.
					Guid? psdId = ParseGuid(objectToProcess as string);
					if (psdId.HasValue && psd.LoadByPrimaryKey(psdId.Value))
					{
						filePath = psd.DocumentPath;
					}
				}
				else if (doc != null)
				{
					filePath = Document.GetDocPathByDocId(doc.Id.Value);
				}

				// A missing file is only logged, and the message still goes out without the
				// attachment.
				if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
				{
					LogHelper.Log(string.Format("Workflow - {0}: no file to attach for {1}", ActionDescription, objectToProcess), TraceEventType.Warning, "Workflow");
					return;
				}

				if (attachmentType == AttachmentType.Attach)
				{
					mail.AddFileAttachment(filePath);
				}
				else
				{
					// The zip is built in memory and named after the file, so "report.pdf" is sent
					// as "report.zip". Its bytes are taken before the zip is closed.
					string zipFileName = Path.GetFileNameWithoutExtension(filePath) + ".zip";
					Chilkat.Zip zip = new Chilkat.Zip();
					zip.NewZip(zipFileName);
					zip.AppendOneFileOrDir(filePath, false);
					mail.AddDataAttachment(zipFileName, zip.WriteToMemory());
					zip.CloseZip();
				}
			}

			/// <summary>
			/// Everyone the template addresses, each user once: its users, the members of its groups,
			/// the document's creator, and the doc type, approval process and system administrators
			/// it asks for (SendToAllAdmins means all three).
			/// </summary>
			protected List<User> GetMessageTemplateRecipients(MessageTemplate template, Document doc)
			{
				// Keying by user id adds a user reached by several routes, such as a listed user
				// who is also a group member, only once. Users without an id are skipped.
				Dictionary<Guid, User> recipients = new Dictionary<Guid, User>();
				System.Action<User> add = delegate(User user)
				{
					if (user != null && user.Id.HasValue && !recipients.ContainsKey(user.Id.Value))
					{
						recipients.Add(user.Id.Value, user);
					}
				};

				foreach (MessageTemplateUser templateUser in template.MessageTemplateUserCollectionByMessageTemplateId)
				{
					add(templateUser.UpToUserByUserId);
				}
				foreach (MessageTemplateGroup templateGroup in template.MessageTemplateGroupCollectionByMessageTemplateId)
				{
					foreach (GroupMembership membership in templateGroup.UpToGroupByGroupId.GroupMembershipCollectionByGroupId)
					{
						add(membership.UpToUserByUserId);
					}
				}
				if (template.SendToDocumentCreatedByUser == true && doc != null && doc.CreatedByUserId.HasValue)
				{
					add(doc.UpToUserByCreatedByUserId);
				}

				bool allAdmins = template.SendToAllAdmins == true;
				// The template's doc type wins over the document's. A template without a doc type
				// uses the document's, and with neither the doc type and approval process admins
				// are skipped.
				Guid? docTypeId = template.DocTypeId ?? (doc != null ? doc.DocTypeId : null);
				if (docTypeId.HasValue && (allAdmins || template.SendToDocTypeAdmins == true))
				{
					UserCollection docTypeAdmins = new UserCollection();
					if (docTypeAdmins.LoadDocTypeAdmins(docTypeId.Value))
					{
						foreach (User user in docTypeAdmins)
						{
							add(user);
						}
					}
				}
				if (docTypeId.HasValue && (allAdmins || template.SendToApprovalProcessAdmins == true))
				{
					UserCollection approvalProcessAdmins = new UserCollection();
					if (approvalProcessAdmins.LoadApprovalProcessAdmins(docTypeId.Value))
					{
						foreach (User user in approvalProcessAdmins)
						{
							add(user);
						}
					}
				}
				if (allAdmins || template.SendToSystemAdmins == true)
				{
					// System administrators are the members of the group named "Administrators";
					// if that group does not load, none are added.
					Group administrators = new Group();
					UserCollection systemAdmins = new UserCollection();
					if (administrators.LoadCustom("Administrators") && systemAdmins.LoadCustom(administrators.Id.Value))
					{
						foreach (User user in systemAdmins)
						{
							add(user);
						}
					}
				}

				return new List<User>(recipients.Values);
			}
			#endregion
		}
	}
}
