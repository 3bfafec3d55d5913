/*
 * Handles the postbacks of a dialog that assigns or shares documents through work queues. Controls
 * exist once per document type, and their IDs end with that type's GUID in "N" format, so each
 * handler recovers the type by removing a known prefix. Assignee, recipient and available-user
 * lists live in ViewState and ticked-row state lives in Session, so handlers write changes back
 * before rebinding a grid. Assign creates queue entries per document, while Share filters the
 * documents by limiting fields and then sends short-link emails or work-queue shares. mvMain shows
 * the main view (0), the add-user view (1) or the add-group view (2).
 */
#region Using statements

using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Newtonsoft.Json;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;
using System.Web.Script.Serialization;
#endregion

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class WorkQueueAction : ActionsBasePage
	{
		private void gvAssignees_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;

			// The grid ID is a prefix followed by the document type GUID, so removing the prefix
			// leaves text that new Guid can parse; an ID not built this way throws here.
			Guid docTypeId = new Guid(gv.ID.Substring(idGridViewAssigneesPrefix.Length));

			gv.PageIndex = e.NewPageIndex;
			// AssigneeCollection is indexed by document type, so this throws if no assignee list
			// was ever stored for that type.
			BindAssigneesGrid(gv, AssigneeCollection[docTypeId]);
		}

		protected void gvRecipients_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			GetShortLinkOnlyState();
			GetNeverExpiresState();
			switch (e.CommandName)
			{
				case "Remove":
					// CommandArgument holds the row index within the rendered page, which is the
					// same index DataKeys uses.
					Int32 rowIndex = Convert.ToInt32(e.CommandArgument);
					GridViewWithPageInfo gv = sender as GridViewWithPageInfo;
					if (gv != null)
					{
						string id;
						try
						{
							id = gv.DataKeys[rowIndex].Value.ToString();
						}
						catch
						{
							// If the key cannot be read, an empty id still goes through the lookup
							// below instead of ending the handler.
							id = "";
						}

						// The grid's data key is matched against recipients by email address, so
						// the email is what identifies the row to remove.
						WorkQueueDocument.Recipient recipientToRemove = RecipientCollection.Find(WorkQueueDocument.FindByEmailAddressPredicate(id));
						if (recipientToRemove != null)
						{
							RecipientCollection.Remove(recipientToRemove);
						}
						// Writing the list back to ViewState keeps the removal on the next
						// postback as well.
						ViewState[VS_RecipientCollection] = RecipientCollection;
						BindRecipientsGrid(gv, RecipientCollection);
					}
					break;
			}
		}

		private void gvRecipients_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;
			gv.PageIndex = e.NewPageIndex;
			BindRecipientsGrid(gv, RecipientCollection);
		}

		protected void gvRecipients_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// Header, footer and pager rows carry no Recipient DataItem, so only data rows are
			// filled in.
			if (e.Row.RowType != DataControlRowType.DataRow)
				return;

			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;

			// The column is found by its localized header text, so the grid header and the
			// SR_ExistingUser resource must stay identical. The cell shows the linked user name or
			// the localized "No".
			e.Row.Cells[gv.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_ExistingUser").ToString())].Text =
				(e.Row.DataItem as WorkQueueDocument.Recipient).ExistingUserId.HasValue ?
				(e.Row.DataItem as WorkQueueDocument.Recipient).ExistingUserName :
				GetLocalResourceObject("SR_No").ToString();
		}

		private void gvUsersAvailable_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;
			Guid docTypeId = new Guid(gv.ID.Substring(idGridViewUsersAvailablePrefix.Length));

			switch (e.Row.RowType)
			{
				case DataControlRowType.DataRow:
					// The first data key of each row is the user id as a Guid.
					Guid id = (Guid)gv.DataKeys[e.Row.RowIndex][0];
					// This restores ticks saved earlier for this document type, so a user ticked
					// on page 1 still shows as ticked after returning from page 2; rows with no
					// saved state keep the checkbox default.
					if (UserStateCollection.ContainsKey(docTypeId) && UserStateCollection[docTypeId].ContainsKey(id))
					{
						CheckBox cb = e.Row.FindControl(idCheckboxAddAssignee) as CheckBox;
						if (cb != null)
						{
							cb.Checked = UserStateCollection[docTypeId][id];
						}
					}
					break;
			}
		}

		private void gvUsersAvailable_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;

			Guid docTypeId = new Guid(gv.ID.Substring(idGridViewUsersAvailablePrefix.Length));
			string guid = docTypeId.ToString("N");

			HtmlGenericControl div = divAddUserContent.FindControl(idDivAddUserPrefix + guid) as HtmlGenericControl;
			TextBox tbFilter = (TextBox)div.FindControl(idTextBoxUserFilterPrefix + guid);

			// State is captured before PageIndex changes, while the grid still holds the rows of
			// the page being left.
			UpdateUserState(gv, docTypeId);

			gv.PageIndex = e.NewPageIndex;
			// The current filter text is reapplied so paging stays inside the filtered result.
			BindUsersAvailableGrid(gv, docTypeId, tbFilter.Text);

			// Keeps the add-user view open after the postback.
			mvMain.ActiveViewIndex = 1;
		}

		private void gvGroupsAvailable_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;
			Guid docTypeId = new Guid(gv.ID.Substring(idGridViewGroupsAvailablePrefix.Length));

			if (e.Row.RowType != DataControlRowType.DataRow)
				return;

			Guid id = (Guid)gv.DataKeys[e.Row.RowIndex][0];
			if (GroupStateCollection.ContainsKey(docTypeId) && GroupStateCollection[docTypeId].ContainsKey(id))
			{
				CheckBox cb = e.Row.FindControl(idCheckboxAddAssignee) as CheckBox;
				if (cb != null)
				{
					// Group ticks are kept per document type and group id, the same way as user
					// ticks.
					cb.Checked = GroupStateCollection[docTypeId][id];
				}
			}
		}

		private void gvGroupsAvailable_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			GridViewWithPageInfo gv = sender as GridViewWithPageInfo;

			Guid docTypeId = new Guid(gv.ID.Substring(idGridViewGroupsAvailablePrefix.Length));
			string guid = docTypeId.ToString("N");

			HtmlGenericControl div = divAddGroupContent.FindControl(idDivAddGroupPrefix + guid) as HtmlGenericControl;
			TextBox tbFilter = (TextBox)div.FindControl(idTextBoxGroupFilterPrefix + guid);

			gv.PageIndex = e.NewPageIndex;
			BindGroupsAvailableGrid(gv, docTypeId, tbFilter.Text);

			// Keeps the add-group view open after the postback.
			mvMain.ActiveViewIndex = 2;
		}

		private void cbSendToMyQueue_CheckedChanged(object sender, EventArgs e)
		{
			GetNeverExpiresState();
			// We use this checkbox's ID to load the correct buttons div
			CheckBox cb = sender as CheckBox;
			// The checkbox ID ends with the document type GUID, which selects the matching buttons
			// div and assignee grid.
			Guid docTypeId = new Guid(cb.ID.Substring(idCheckboxSendToPersonalPrefix.Length));

			HtmlGenericControl divAssignmentButtons = divAssignmentMainContent.FindControl(idDivAssignmentButtonsPrefix + docTypeId.ToString("N")) as HtmlGenericControl;
			GridViewWithPageInfo gvAssignees = divAssignmentMainContent.FindControl(idGridViewAssigneesPrefix + docTypeId.ToString("N")) as GridViewWithPageInfo;

			if (divAssignmentButtons != null)
			{
				// Only show this div if the checkbox isn't checked
				divAssignmentButtons.Visible = !cb.Checked;
			}
			if (gvAssignees != null)
			{
				// Only show the assignees if the checkbox isn't checked
				gvAssignees.Visible = !cb.Checked;
			}
		}

		/// <summary>
		/// Runs for each selected document: it may first remove the document from the current
		/// user's queue, then reads that type's expiry settings. It queues the document either to
		/// the current user or to every assignee of its type, and finally refreshes the results
		/// grid and closes the window.
		/// </summary>
		private void btnAssign_Click(object sender, ButtonEventArgs e)
		{
			foreach (DocIdDocInfo docInfo in docInfoList)
			{
				// See if the document needs to be moved and do it if so
				if (isMove)
				{
					WorkQueueDocument.RemoveFromUser(docInfo.DocId, currentUser.Id.Value, currentUser.Id.Value, false);
				}

				string docTypeIdString = docInfo.DocTypeId.ToString("N");

				WorkQueueIntervalType? intervalType = null;
				int? intervalValue = null;

				// Expiry controls also exist once per document type, so the "N"-format id selects
				// the right set.
				GetExpiration(divAssignmentMainContent, ref intervalType, ref intervalValue, docTypeIdString);
				CheckBox cb = divAssignmentMainContent.FindControl(idCheckboxSendToPersonalPrefix + docTypeIdString) as CheckBox;

				// Store all of the data
				if (cb.Checked)
				{
					WorkQueueDocument wqDoc = new WorkQueueDocument();
					// LoadByDocumentAndUser returning true means the entry already exists, so no
					// duplicate is created.
					if (!wqDoc.LoadByDocumentAndUser(docInfo.DocId, currentUser.Id.Value))
					{
						WorkQueueDocument.CreateNew(docInfo.DocId, null, currentUser.Id.Value, WorkQueueDocument.MemberType.User,
							intervalType, intervalValue, currentUser, false, true, false);
					}
				}
				else if (AssigneeCollection.ContainsKey(docInfo.DocTypeId))
				{
					// Document types with no entry in AssigneeCollection get no queue entries
					// here.
					foreach (Assignee assignee in AssigneeCollection[docInfo.DocTypeId])
					{
						WorkQueueDocument wqDoc = new WorkQueueDocument();
						switch (assignee.Type)
						{
							case WorkQueueDocument.MemberType.User:
								if (!wqDoc.LoadByDocumentAndUser(docInfo.DocId, assignee.Id))
								{
									WorkQueueDocument.CreateNew(docInfo.DocId, null, assignee.Id, assignee.Type,
										intervalType, intervalValue, currentUser, false, true, false);
								}
								break;

							case WorkQueueDocument.MemberType.Group:
								if (wqDoc.LoadByDocumentAndGroup(docInfo.DocId, assignee.Id))
								{
									// Assign the document to the group again, so that completion rows are added
									// for all group members

									wqDoc.WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.MarkAllAsDeleted();
									// The deleted completion rows are saved before the arrival
									// event is raised for the group again.
									wqDoc.Save();

									wqDoc.CreateArrivalWorkflowEvent(currentUser.Id.Value);
								}
								else
								{
									WorkQueueDocument.CreateNew(docInfo.DocId, null, assignee.Id, assignee.Type,
										intervalType, intervalValue, currentUser, false, true, false);

								}
								break;
						}
					}
				}
			}

			// The results grid is refreshed only after every document has been processed.
			RefreshGridResults();
			CloseWindow();
		}

		private void btnShare_Click(object sender, ButtonEventArgs e)
		{
			// Nothing happens when there are neither recipients nor assignees.
			if (RecipientCollection.Count == 0 && AssigneeCollection.Count == 0)
				return;

			// This checkbox is found by a fixed ID string instead of a prefix and GUID.
			CheckBox cbShortLinkOnly = divAssignmentMainContent.FindControl("idCheckBoxShortLinkOnlyPrefix_idForShareExpirationControls") as CheckBox;
			if (cbShortLinkOnly != null && cbShortLinkOnly.Checked)
			{
				ShareDocumentsToShortLinkEmail();
			}
			else
			{
				ShareDocumentsToWorkQueue();
			}

			RefreshGridResults();
			CloseWindow();
		}

		/// <summary>
		/// Only relevant if the documents have limiting fields
		/// </summary>
		private void ApplyLimitingFieldBoundaryToDocumentsToShare()
		{
			if (DocumentsToShare == null || DocumentsToShare.Count == 0)
				return;

			// Documents are loaded in one batch by their distinct ids. Those without an Id or
			// DocTypeId are dropped, so they never reach the allowed set and are removed below.
			var documentInfoList = DocumentCollection
                .LoadByIdsBatch(DocumentsToShare.Select(document => document.DocId).Distinct().ToList())
                .Cast<Document>()
				.Where(document => document.Id.HasValue && document.DocTypeId.HasValue)
				.ToList();

			var allowedDocumentIds = DocumentLimitingFieldAccessPolicy
				.GetAllowedDocumentIds(
					currentUser,
					documentInfoList.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(document.Id.Value, document.DocTypeId.Value)));

			// Only entries whose id is allowed survive, and duplicates of an allowed id stay. For
			// example, sharing A, B and A with only A allowed leaves A, A.
			DocumentsToShare = DocumentsToShare
				.Where(document => allowedDocumentIds.Contains(document.DocId))
				.ToList();
		}

		private void ShareDocumentsToWorkQueue()
		{
			ApplyLimitingFieldBoundaryToDocumentsToShare();

			WorkQueueIntervalType? intervalType = null;
			int? intervalValue = null;

			// Sharing uses one set of expiry controls for the whole dialog, selected by
			// idForShareExpirationControls.
			GetExpiration(divAssignmentMainContent, ref intervalType, ref intervalValue, idForShareExpirationControls);

			// Check if any recipients will require one of our guest users, and if so, see
			// if we need a license activation key
			if (WorkQueueDocument.LicenseAllowsCreationOfAllNeededGuestUsers(RecipientCollection))
			{
				// A callback handed to ShareDocumentToRecipient that logs, refreshes the results
				// grid and closes the window when there are no documents to email about.
				System.Action noDocuments = () =>
				{
					LogHelper.Log("No Work Queue documents found to send an email about. Aborting", System.Diagnostics.TraceEventType.Verbose);
					RefreshGridResults();
					CloseWindow();
				};

				// Guid.Empty is the key for the dialog's share-level assignees, so
				// AssigneeCollection must hold an entry for it or this call throws.
				AddAssigneesToRecipientCollection(Guid.Empty);
				// For each recipient, create and send an email
				foreach (WorkQueueDocument.Recipient recipient in RecipientCollection)
				{
					// Each recipient is shared the filtered list with the same expiry settings and
					// the caller's host address.
					WorkQueueDocument.ShareDocumentToRecipient(DocumentsToShare, recipient, intervalType, intervalValue,
						currentUser, Request.UserHostAddress.ToString(), ccURL, noDocuments, true);
				}
			}
		}

		private void ShareDocumentsToShortLinkEmail()
		{
			ApplyLimitingFieldBoundaryToDocumentsToShare();

			AddAssigneesToRecipientCollection(Guid.Empty);
			// Resources are resolved in the sending user's language for the whole email build.
			using (new CultureScope(currentUser.UserOptions.LanguageEnum))
			{
				// For each recipient, create and send an email
				foreach (WorkQueueDocument.Recipient recipient in RecipientCollection)
				{
					// Recipients without an email address are skipped entirely, including the
					// address-book step.
					if (!string.IsNullOrEmpty(recipient.EmailAddress))
					{
						string docList = "";
						string htmlDocList = "";
						int shareableDocsFound = 0;
						// Only documents that allow short links are listed. If none do, the email
						// is still built with an empty list.
						foreach (WorkQueueDocument.DocumentToShare doc in DocumentsToShare)
						{
							if (doc.CanShareShortLink)
							{
								shareableDocsFound++;
								string shortLink = WorkQueueDocument.GetShortLinkAnchorAndBreak(doc, ccURL);
								docList += doc.DocName + "<br />" + shortLink + "<br />";
								// In the HTML copy the document name is encoded, while the
								// short-link markup is added as is.
								htmlDocList += HttpUtility.HtmlEncode(doc.DocName) + "<br />" + shortLink + "<br />";
							}
						}

						// Falls back to the user name when the current user has no email address.
						var emailAddress = !string.IsNullOrEmpty(currentUser.Email) ? currentUser.Email : currentUser.UserName;
						string subject = string.Format(LocalizedResources.SR_ShortLinkDocument_SendMessage_NewDoc, emailAddress);
						// Two or more shareable documents pick the plural body; one or zero pick
						// the singular one.
						string bodyTemplate = shareableDocsFound > 1 ?
							LocalizedResources.SR_ShortLinkDocument_SendMessage_Body_Multiple :
							LocalizedResources.SR_ShortLinkDocument_SendMessage_Body_Single;

						// The localized body is put inside the format string, so {0} (recipient
						// address) and {1} (document list) can be used inside it.
						string plaintextFormat = "{0}:\n\n" + bodyTemplate + "\n\n{1}\n\n" + LocalizedResources.SR_AutomatedMessage + "\n\n--Content Central";
						string plaintext = string.Format(plaintextFormat, recipient.EmailAddress, docList);

						string htmlFormat = "<p>{0}:</p><p>" + bodyTemplate + "</p><p><strong>{1}</strong></p><p>"
							+ LocalizedResources.SR_AutomatedMessage + "</p><p>--Content Central</p>";
						string htmlBody = string.Format(htmlFormat, HttpUtility.HtmlEncode(recipient.EmailAddress), htmlDocList);

						string html = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'><html xmlns='http://www.w3.org/1999/xhtml'><head>"
							+ "\t<title>subject</title>"
							+ "\t<style type='text/css'>"
							+ "\t<!--"
							+ "\t\tp {"
							+ "\t\t\tcolor: #303030;"
							+ "\t\t}"
							+ "\t-->"
							+ "\t</style></head><body>" + htmlBody + "</body></html>";

						// A failure to build or send one email is logged and the loop moves on to
						// the next recipient.
						try
						{
							var email = Messaging.CreateEmail(recipient.EmailAddress, Guid.Empty, null, subject, html, plaintext);
							Messaging.SendEmailAsync(email);
						}
						catch (Exception ex)
						{
							LogHelper.Log(ex);
						}
						// The recipient's address is added to the sender's address book whether or
						// not sending succeeded.
						UserAddressBookItem.AddEmailAddressToAddressBookIfNotExists(currentUser, recipient.EmailAddress);
					}
				}
			}
		}

		private void AddAssigneesToRecipientCollection(Guid docTypeId)
		{
			// Make sure any assignees are also added to the recipients. We don't directly add them to the collection
			// of recipients, since the user could check "Send to assignees only" and if so we don't want
			// the recipients list to include any additional recipients
			foreach (Assignee assignee in AssigneeCollection[docTypeId])
			{
				switch (assignee.Type)
				{
					case WorkQueueDocument.MemberType.User:
						// Duplicates are detected only through ExistingUserId, so a user already
						// listed is not added again.
						if (RecipientCollection.Count(rc => rc.ExistingUserId.HasValue && rc.ExistingUserId.Value == assignee.Id) == 0)
						{
							WorkQueueDocument.Recipient recipient =
								new WorkQueueDocument.Recipient(assignee.EmailAddress);
							recipient.ExistingUserId = assignee.Id;
							recipient.ExistingUserName = assignee.Name;

							RecipientCollection.Add(recipient);
						}
						break;

					case WorkQueueDocument.MemberType.Group:
						GroupMembershipCollection gmcUsers = new GroupMembershipCollection();
						// A group is expanded into its current members at share time; if
						// LoadByGroup returns false, nobody is added for it.
						if (gmcUsers.LoadByGroup(assignee.Id))
						{
							foreach (GroupMembership gm in gmcUsers)
							{
								// Members already present by user id are skipped, so overlapping
								// groups add each user once.
								if (RecipientCollection.Count(rc => rc.ExistingUserId.HasValue && rc.ExistingUserId.Value == gm.UserId.Value) == 0)
								{
									WorkQueueDocument.Recipient recipient =
										new WorkQueueDocument.Recipient(gm.UpToUserByUserId.Email);
									recipient.ExistingUserId = gm.UserId.Value;
									recipient.ExistingUserName = gm.UpToUserByUserId.UserName;

									RecipientCollection.Add(recipient);
								}
							}
						}
						break;
				}
			}
		}

		private void RefreshUsersAvailableGrid(GridViewWithPageInfo gvUsersAvailable, Guid docTypeId, string filterText)
		{
			// Resets to the first page because a new filter can leave fewer pages than the current
			// index.
			gvUsersAvailable.PageIndex = 0;
			BindUsersAvailableGrid(gvUsersAvailable, docTypeId, filterText);
		}

		/// <summary>
		/// Opens the add-user panel for one document type with the filter cleared and every
		/// checkbox unticked, then saves the scroll position for the return to the main view.
		/// </summary>
		private void btnAddUser_Click(object sender, ButtonEventArgs e)
		{
			GetNeverExpiresState();
			WebImageButton btn = sender as WebImageButton;

			Guid docTypeId = new Guid(btn.ID.Substring(idButtonAddUserPrefix.Length));
			string guid = docTypeId.ToString("N");

			HtmlGenericControl div = divAddUserContent.FindControl(idDivAddUserPrefix + guid) as HtmlGenericControl;
			GridViewWithPageInfo gvUsersAvailable = (GridViewWithPageInfo)div.FindControl(idGridViewUsersAvailablePrefix + guid);
			TextBox tbFilter = (TextBox)div.FindControl(idTextBoxUserFilterPrefix + guid);

			// A null filter rebinds the full list of available users.
			RefreshUsersAvailableGrid(gvUsersAvailable, docTypeId, null);
			if (tbFilter != null)
			{
				tbFilter.Text = "";
			}

			List<Control> cbList = new List<Control>();
			// Collects the row checkboxes by ID prefix, searching the grid's child controls as
			// well.
			GetControlsThatStartWith(idCheckboxAddAssignee, gvUsersAvailable, true, ref cbList);
			foreach (Control ctrl in cbList)
			{
				CheckBox chkbox = (ctrl as CheckBox);
				chkbox.Checked = false;
			}

			div.Visible = true;

			mvMain.ActiveViewIndex = 1;
			// Save this as we return to the main view
			Session.Add(Session_ScrollY, scrollY.Value);
		}

		private void btnFilterUser_Click(object sender, ButtonEventArgs e)
		{
			// Saves the current ticks and then reloads from page 0 with the typed filter.
			WebImageButton btn = sender as WebImageButton;

			Guid docTypeId = new Guid(btn.ID.Substring(idButtonUserFilterPrefix.Length));
			string guid = docTypeId.ToString("N");

			HtmlGenericControl div = divAddUserContent.FindControl(idDivAddUserPrefix + guid) as HtmlGenericControl;
			GridViewWithPageInfo gvUsersAvailable = (GridViewWithPageInfo)div.FindControl(idGridViewUsersAvailablePrefix + guid);
			TextBox tbFilter = (TextBox)div.FindControl(idTextBoxUserFilterPrefix + guid);

			UpdateUserState(gvUsersAvailable, docTypeId);

			RefreshUsersAvailableGrid(gvUsersAvailable, docTypeId, tbFilter.Text);
		}

		private void btnClearUser_Click(object sender, ButtonEventArgs e)
		{
			WebImageButton btn = sender as WebImageButton;

			Guid docTypeId = new Guid(btn.ID.Substring(idButtonUserClearPrefix.Length));
			string guid = docTypeId.ToString("N");

			HtmlGenericControl div = divAddUserContent.FindControl(idDivAddUserPrefix + guid) as HtmlGenericControl;
			GridViewWithPageInfo gvUsersAvailable = (GridViewWithPageInfo)div.FindControl(idGridViewUsersAvailablePrefix + guid);
			TextBox tbFilter = (TextBox)div.FindControl(idTextBoxUserFilterPrefix + guid);

			// Ticks are saved before the filter is cleared, so they survive the switch back to the
			// full list.
			UpdateUserState(gvUsersAvailable, docTypeId);

			if (tbFilter != null)
			{
				tbFilter.Text = "";
			}
			RefreshUsersAvailableGrid(gvUsersAvailable, docTypeId, null);
		}

		/// <summary>
		/// Moves every ticked user for this document type from the available list to the assignees,
		/// saves both lists, clears the saved ticks and returns to the main view.
		/// </summary>
		private void btnAddUserApply_Click(object sender, ButtonEventArgs e)
		{
			WebImageButton btn = sender as WebImageButton;

			Guid docTypeId = new Guid(btn.ID.Substring(idButtonAddUserApplyPrefix.Length));
			string guid = docTypeId.ToString("N");

			HtmlGenericControl div = divAddUserContent.FindControl(idDivAddUserPrefix + guid) as HtmlGenericControl;
			GridViewWithPageInfo gvUsersAvailable = (GridViewWithPageInfo)div.FindControl(idGridViewUsersAvailablePrefix + guid);
			GridViewWithPageInfo gvAssignees = (GridViewWithPageInfo)divAssignmentMainContent.FindControl(idGridViewAssigneesPrefix + guid);

			// This captures the ticks on the visible page before the Session state is read below.
			UpdateUserState(gvUsersAvailable, docTypeId);

			if (!AssigneeCollection.ContainsKey(docTypeId))
			{
				// The first apply for a document type creates its assignee list.
				AssigneeCollection.Add(docTypeId, new List<Assignee>());
			}
			foreach (KeyValuePair<Guid, bool> user in UserStateCollection[docTypeId])
			{
				// A ticked user is moved only if it is still in the available list, so a user
				// already moved is not processed again.
				Assignee usersAvailable = UsersAvailableCollection[docTypeId].Find(FindByIdPredicate(user.Key));
				if (user.Value && usersAvailable != null)
				{
					Assignee assignee = new Assignee(usersAvailable.Id, usersAvailable.Type, usersAvailable.Name, usersAvailable.Description);
					// Contains relies on Assignee's equality, which prevents the same user from
					// being listed twice.
					if (!AssigneeCollection[docTypeId].Contains(assignee))
					{
						AssigneeCollection[docTypeId].Add(assignee);
					}
					// The moved user is no longer offered in the available grid.
					UsersAvailableCollection[docTypeId].Remove(usersAvailable);
				}
			}
			ViewState[VS_AssigneeCollection] = AssigneeCollection;
			ViewState[VS_UsersAvailableCollection] = UsersAvailableCollection;
			// The tick state is reloaded from Session, and only this document type's entry is
			// dropped so the panel opens clean next time.
			UserStateCollection = Session[Session_UserStateCollection] as Dictionary<Guid, Dictionary<Guid, bool>>;
			UserStateCollection.Remove(docTypeId);
			Session[Session_UserStateCollection] = UserStateCollection;

			BindAssigneesGrid(gvAssignees, AssigneeCollection[docTypeId]);

			div.Visible = false;
			mvMain.ActiveViewIndex = 0;

			// Restores the scroll position that btnAddUser_Click stored in Session.
			if (Session[Session_ScrollY] != null)
			{
				scrollY.Value = Session[Session_ScrollY] as string;
			}
		}
	}
}
