/*
 * Drives the assign-and-share action box for work queue items. On a normal page render the
 * constructor fills the view: the items-remaining text, whether Assign All is offered, and the
 * current item's title, name, permission check, recipient lists and short link. AJAX submissions
 * skip that setup and go through Ajax_GetContent. That method either runs AssignItem on every
 * selected card or only on the current item, then returns script or content for the action box.
 * AssignItem reads the assignment type from the posted form data. A Share either creates work
 * queue shares or sends short-link emails to the recipients built by GetRecipientCollection; every
 * other type creates WorkQueueDocument records for the selected users and groups. All methods work
 * from the base presenter's form data and current user, and from the typed view kept here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Principal;
using System.Web;
using System.Web.UI;
using System.Collections.Specialized;

using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Action.Base;

using Resource = Dravobex.ContentCentral.WebUI.Properties.Resources;
using Common = Dravobex.ContentCentral.WebUI.Action.Base.Common;

namespace Dravobex.ContentCentral.WebUI.WorkQueue
{
  public class AssignPresenter : LocalUserControlMaterialDesignPresenter
  {
    #region Constants

    /// <summary>
    /// Form key read by GetAssignmentType. A missing or unparsable value makes that method return
    /// null, and its callers then fall back to SendToWorkQueue.
    /// </summary>
    private const string _assignmentTypeKey           = "assignmentType";

    #endregion

    #region Enums

    /// <summary>
    /// The member names are written to the view through ToString and parsed back from the posted
    /// form, so renaming a member changes which posted value is accepted.
    /// </summary>
    public enum AssignmentType
    {
        SendToWorkQueue,
        MoveToQueue,
        CopyToQueue,
        Share,
    }

    #endregion

    #region Fields

    /// <summary>
    /// Form key that selects the Assign All branch of Ajax_GetContent; the branch runs only when
    /// the posted value is exactly "1".
    /// </summary>
    private readonly string key_AssignAllRemaining = "__wq_assignAllRemaining";
        
    #endregion

    #region Properties

    /// <summary>
    /// The same view passed to the base constructor, kept with its specific interface so the
    /// assign-specific members can be reached.
    /// </summary>
    private AssignView_I _localView { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Only the first render (isAjax false) prepares the view. AJAX posts skip this setup and
    /// rebuild what they need inside AssignItem, including the permission checks.
    /// </summary>
    public AssignPresenter(AssignView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
    {
      this._localView = view;

      if (isAjax == false)
      {
        _localView.ItemsRemainText = this.GetItemsRemainText();

        _localView.AllowAssignAll = this.GetAssignAllCapability();

        // Runs last because it may end early by marking the current item skipped.
        this.InitCurrentItem();
      }
    }

    #endregion

    #region Init/Set etc

    #region Fast Assign helpers

    /// <summary>
    /// Returns true only when the document's type equals the given base type; Assign All uses this
    /// to keep every processed document on one doc type.
    /// </summary>
    private bool CanFastAssign(Document doc, Guid docTypeIdBase)
    {
        bool result = false;

        result = doc.DocTypeId.Value == docTypeIdBase;

        return result;
    }

    /// <summary>
    /// Assign All is offered only when at least two cards are selected, each one resolves to a
    /// loaded document, and all share the first document's type. For example, with three cards of
    /// types A, A and B, the third fails CanFastAssign and the result is false.
    /// </summary>
    private bool GetAssignAllCapability()
    {
        IEnumerable<string> selectedIds = this.GetSelectedCardIds();

        // obviously if there are no selected cards or only one then Assign All won't be usefull at all
        if (selectedIds == null || selectedIds.Count() < 2)
        {
            return false;
        }

        //Assign All can only work when selected docs are all in same doc type
        ApprovalProcessSettings appSettings = new ApprovalProcessSettings();

        // Guid.Empty means no base type has been taken yet, so the first document's type becomes
        // the base.
        Guid docTypeBase = Guid.Empty;
        foreach (string id in selectedIds)
        {
            Guid idGuid = this.GetActionItemGuidFromCardId(id);
            Document doc = this.GetDocumentFromIdByContentLocation(idGuid);
            // A card whose document cannot be loaded disables Assign All altogether; it is not
            // skipped.
            if (doc == null || doc.es.HasData == false)
            {
                return false;
            }

            if (docTypeBase == Guid.Empty)
            {
                docTypeBase = doc.DocTypeId.Value;
            }
            else if (!this.CanFastAssign(doc, docTypeBase))
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    /// <summary>
    /// Returns null when the form data is absent or empty, when the key is missing, or when the
    /// value does not parse. Enum.TryParse without ignoreCase is case-sensitive, so "Share" yields
    /// Share but "share" yields null.
    /// </summary>
    private AssignmentType? GetAssignmentType()
    {
      AssignmentType assignmentType;
      if (_formData == null || _formData.Count == 0)
      {
        return null;
      }
      else if (_formData[_assignmentTypeKey] == null)
      {
        return null;
      }
      else if (!Enum.TryParse(_formData[_assignmentTypeKey], out assignmentType))
      {
        return null;
      }

      return assignmentType;
    }

    /// <summary>
    /// The type and title are set before the permission check, so a skipped item still shows the
    /// right title.
    /// </summary>
    private void InitCurrentItem()
    {
      AssignmentType? assignmentType = this.GetAssignmentType();

      // On a first render with no type posted, the action defaults to sending to a work queue.
      if (assignmentType == null)
      {
        assignmentType = AssignmentType.SendToWorkQueue;
      }

      _localView.AssignmentType = assignmentType.ToString();

      this.SetTitle(assignmentType.Value);

      var currentItemId = this.GetCurrentActionItemId();

      Document doc = this.GetDocumentFromIdByContentLocation(currentItemId);

      // Loads the current major version so that its file's BaseName can be shown as the item name.
      doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);

      DocType docType = doc.UpToDocTypeByDocTypeId;

      DocumentVersionFile currentVersion = doc.CurrentVersionMajor.DocumentVersionFile;

      _localView.ItemName = currentVersion.BaseName;

      // Unified permissions for this user on the document and its type. Share checks
      // AllowDocShare; every other type checks AllowWorkQueueAssign.
      DocTypePermission docTypeUnifiedPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id);

      bool currentUserCanAssign = assignmentType.Value == AssignmentType.Share ?
        docTypeUnifiedPerms.AllowDocShare.Value : docTypeUnifiedPerms.AllowWorkQueueAssign.Value;

      if (!currentUserCanAssign)
      {
        // Without permission the item is skipped with an error message and no recipient lists are
        // filled.
        Common.SkipCurrentItem(_localView, currentItemId.Value, Resource.wq_NoPermissionError);
        return;
      }

      if (assignmentType.Value == AssignmentType.Share)
      {
        _localView.SubmitButtonLabelText    = Resource.button_SHARE;
        _localView.SubmitAllButtonLabelText = Resource.button_SHAREALL;

        // Sharing lists all users and groups with no doc type filter, plus the address book. Typed
        // email addresses are shown only when an email server is defined.
        MailSettings mailSettings = new MailSettings();

        bool hasCreds = mailSettings.EmailServerIsDefined;
        this.SetUserListDataSource();
        this.SetGroupListDataSource();
        this.SetAddressBookListDataSource();

        if (hasCreds)
        {
          _localView.EmailAddressesAreVisible = true;
        }

        // Sending to one's own queue is not offered when sharing.
        _localView.SendToMyQueueIsVisible = false;

        // can we short link at all
        bool showShortLinks = false;

        // Short links are offered only when a short-link permission row loads for the doc type and
        // allows sharing. The link is GetShortLinkServerUrl, which ends in "c/", followed by the
        // document's short link id.
        DocTypeShortLinkSharePermission shortLinkPerms = new DocTypeShortLinkSharePermission();
        if (shortLinkPerms.LoadByDocTypeId(doc.DocTypeId.Value))
        {
          if (shortLinkPerms.AllowShortLinkSharing.Value)
          {
            showShortLinks = true;
            _localView.ShortLinkOnlyIsVisible = true;
            _localView.ShortLink = GetShortLinkServerUrl() + DocumentShortLink.GetShortLinkId(doc.Id.Value);
          }
        }

        // With neither short links nor an email server there is no way to deliver a share, so the
        // item is skipped.
        if (!showShortLinks && !hasCreds)
        {
            Common.SkipCurrentItem(_localView, currentItemId.Value, Resource.wq_assign_NoEmailServer);
            return;
        }
      }
      else
      {
        // Queue assignment offers only the users and groups loaded for the document's type.
        this.SetUserListDataSource(docTypeId: docType.Id.Value);
        this.SetGroupListDataSource(docTypeId: docType.Id.Value);
      }

      // Adds the expiration inputs that AssignItem later reads back through
      // ExpirationHelper.GetExpiration.
      ExpirationHelper.AddExpirationBlock(_localView as IExpirationView);
    }

    #endregion

    #region Data source helpers

    /// <summary>
    /// Uses the notification ServerURL only when the override is on and the URL is non-empty, and
    /// Utility.ServerUrl otherwise. A trailing slash is always ensured, so "x" becomes "x/".
    /// </summary>
    private string GetServerUrl()
    {
        NotificationSettings notificationSettings = new NotificationSettings();
        string url = notificationSettings.OverrideServerURL && !string.IsNullOrEmpty(notificationSettings.ServerURL) ? notificationSettings.ServerURL : Utility.ServerUrl;
        if (!url.EndsWith("/")) { url += "/"; }

        return url;
    }

    /// <summary>
    /// Base for short links: the server URL with "c/" appended.
    /// </summary>
    private string GetShortLinkServerUrl()
    {
        return this.GetServerUrl() + "c/";
    }

    #endregion

    #region Action handling helpers

    /// <summary>
    /// There is no default case, so a value outside the four listed members leaves Title unchanged.
    /// </summary>
    private void SetTitle(AssignmentType assignmentType)
    {
      switch (assignmentType)
      {
        case AssignmentType.SendToWorkQueue:
          _localView.Title = Resource.actionbox_title_SendToWorkQueue;
          break;

        case AssignmentType.MoveToQueue:
          _localView.Title = Resource.actionbox_title_MoveToQueue;
          break;

        case AssignmentType.CopyToQueue:
          _localView.Title = Resource.actionbox_title_CopyToQueue;
          break;

        case AssignmentType.Share:
          _localView.Title = Resource.actionbox_title_Share;
          break;
      }
    }

    /// <summary>
    /// Builds a two-column name/value table: column 0 holds the display name and column 1 the user
    /// id as a string. A null docTypeId loads all users. If the load fails, the view's user list
    /// source is not set.
    /// </summary>
    private void SetUserListDataSource(Guid? docTypeId = null)
    {
      UserCollection userCollection = new UserCollection();

      bool loadSuccess = false;

      if (docTypeId != null)
      {
        loadSuccess = userCollection.LoadByDocType(docTypeId.Value);
      }
      else
      {
        loadSuccess = userCollection.LoadAll();
      }
      
      if (loadSuccess)
      {
        DataTable dataTable = Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

        foreach (User user in userCollection)
        {
          // Display examples: first "First", last "Last", user name "user1" gives "First Last
          // (user1)"; with no names but an email it gives "email (user1)"; otherwise it is just
          // "(user1)".
          string userDisplayName = "(" + user.UserName + ")";
          bool firstNamePresent = !string.IsNullOrEmpty(user.FirstName);
          bool lastNamePresent = !string.IsNullOrEmpty(user.LastName);
          if (firstNamePresent || lastNamePresent)
          {
            string nameString = user.FirstName.Trim();
            // The separating space is added only after a non-empty trimmed first name, so a
            // last-name-only user shows as "Last (user1)".
            if (!string.IsNullOrEmpty(nameString)) { nameString += " "; };
            nameString += user.LastName.Trim();
            if (!string.IsNullOrEmpty(nameString)) { userDisplayName = nameString + " " + userDisplayName; }
          }
          else if (!String.IsNullOrEmpty(user.Email))
          {
            userDisplayName = user.Email.Trim() + " " + userDisplayName;
          }
          DataRow dataRow = dataTable.NewRow();
          dataRow[0] = userDisplayName;
          dataRow[1] = user.Id.Value.ToString();
          dataTable.Rows.Add(dataRow);
        }

        _localView.SetUserListDataSource(new Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBox2dDataTableDataSource(dataTable));
      }
    }

    /// <summary>
    /// Same table shape as the user list, holding the group name and group id; a null docTypeId
    /// loads every group.
    /// </summary>
    private void SetGroupListDataSource(Guid? docTypeId = null)
    {
      GroupCollection groupCollection = new GroupCollection();

      bool loadSuccess = false;

      if (docTypeId != null)
      {
        loadSuccess = groupCollection.LoadByDocType(docTypeId.Value);
      }
      else
      {
        loadSuccess = groupCollection.LoadAll();
      }
      
      if (loadSuccess)
      {
        DataTable dataTable = Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

        foreach (Group group in groupCollection)
        {
          DataRow dataRow = dataTable.NewRow();
          dataRow[0] = group.Name;
          dataRow[1] = group.Id.Value.ToString();
          dataTable.Rows.Add(dataRow);
        }

        _localView.SetGroupListDataSource(new Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBox2dDataTableDataSource(dataTable));
      }
    }

    /// <summary>
    /// The address book source is resolved by GetOnDemandComboBoxDataSource below, using the id the
    /// view supplies.
    /// </summary>
    private void SetAddressBookListDataSource()
    {
      _localView.SetAddressBookListDataSource(this.GetOnDemandComboBoxDataSource(_localView.GetIdForAddressBookList()));
    }

    /// <summary>
    /// Performs the chosen action on one document. It throws an Exception carrying a resource
    /// message when no recipients are chosen or permission is missing; Assign All counts that as an
    /// error, while the single-item path lets it propagate. Permissions are checked again here
    /// because AJAX requests do not run InitCurrentItem.
    /// </summary>
    private void AssignItem(Document doc)
    {
      AssignmentType? assignmentType = this.GetAssignmentType();

      if (assignmentType == null)
      {
        assignmentType = AssignmentType.SendToWorkQueue;
      }

      int? expirationMultiplier = null;
      WorkQueueIntervalType? expirationInterval = null;
      // Fills the interval and multiplier by ref from the view's expiration block; both start as
      // null.
      ExpirationHelper.GetExpiration(_localView as IExpirationView, ref expirationInterval, ref expirationMultiplier);

      if (assignmentType.Value == AssignmentType.Share)
      {
        List<WorkQueueDocument.Recipient> recipientCollection = this.GetRecipientCollection();

        if (recipientCollection.Count == 0)
        {
            throw new Exception(Resource.wq_assign_NoRecipientsSelected);
        }

        var docTypeUnifiedPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id);

        bool sharingIsAllowed = docTypeUnifiedPerms.AllowDocShare.Value;

        if (!sharingIsAllowed)
        {
          throw new Exception(Resource.wq_NoPermissionError);
        }

        DocTypeShortLinkSharePermission shortLinkPerms = new DocTypeShortLinkSharePermission();

        // Short links are allowed only when the permission row loads and its AllowShortLinkSharing
        // flag is true.
        bool shortLinkIsAllowed = shortLinkPerms.LoadByDocTypeId(doc.DocTypeId.Value) && shortLinkPerms.AllowShortLinkSharing.Value;

        doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);

        // A one-element list, because the sharing helpers take lists; DocName comes from the
        // current major version's file.
        List<WorkQueueDocument.DocumentToShare> documentsToShare = new List<WorkQueueDocument.DocumentToShare> {
          new WorkQueueDocument.DocumentToShare(
            sharingIsAllowed,
            shortLinkIsAllowed,
            DocumentShortLink.GetShortLinkId(doc.Id.Value),
            doc.Id.Value,
            doc.DocTypeId.Value,
            doc.CurrentVersionMajor.DocumentVersionFile.BaseName
            ) };

        // ShortLinkOnly sends link emails and creates no work queue entries; otherwise the
        // document is shared to work queues with the chosen expiration.
        if (_localView.ShortLinkOnly)
        {
          this.ShareDocumentsToShortLinkEmail(documentsToShare, recipientCollection);
        }
        else
        {
          this.ShareDocumentsToWorkQueue(documentsToShare, recipientCollection, expirationInterval, expirationMultiplier);
        }

        return;
      }

      DocTypePermission queueAssignPerms = DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, doc.Id);

      if (!queueAssignPerms.AllowWorkQueueAssign.Value)
      {
        throw new Exception(Resource.wq_NoPermissionError);
      }

      // Move first removes the document from the current user's own queue and then adds it to the
      // targets; Copy and Send leave the user's own entry in place.
      if (assignmentType.Value == AssignmentType.MoveToQueue)
      {
        WorkQueueDocument.RemoveFromUser(doc.Id.Value, _currentUser.Id.Value, _currentUser.Id.Value, false);
      }

      // Sending to one's own queue returns right away, so any selected users and groups are
      // ignored.
      if (_localView.SendToMyQueue)
      {
        WorkQueueDocument wqDoc = new WorkQueueDocument();
        // An existing entry for the same user is left as it is, so no duplicate is created.
        if (!wqDoc.LoadByDocumentAndUser(doc.Id.Value, _currentUser.Id.Value))
        {
          WorkQueueDocument.CreateNew(doc.Id.Value, null, _currentUser.Id.Value, WorkQueueDocument.MemberType.User, expirationInterval, expirationMultiplier, _currentUser, false, true, false);
        }

        return;
      }

      List<Guid> userIds = this.GetSelectedUserIds();
      List<Guid> groupIds = this.GetSelectedGroupIds();

      if (userIds.Count == 0 && groupIds.Count == 0)
      {
          throw new Exception(Resource.wq_assign_NoRecipientsSelected);
      }

      foreach (Guid userId in userIds)
      {
        WorkQueueDocument wqDoc = new WorkQueueDocument();
        // As above, users who already hold the document get no new entry and no change.
        if (!wqDoc.LoadByDocumentAndUser(doc.Id.Value, userId))
        {
          WorkQueueDocument.CreateNew(doc.Id.Value, null, userId, WorkQueueDocument.MemberType.User, expirationInterval, expirationMultiplier, _currentUser, false, true, false);
        }
      }

      foreach (Guid groupId in groupIds)
      {
        WorkQueueDocument wqDoc = new WorkQueueDocument();
        // An existing group entry is reused: its completion records are deleted and saved, then an
        // arrival event is raised, so the group sees the document as newly arrived. Otherwise a
        // new group entry is created.
        if(wqDoc.LoadByDocumentAndGroup(doc.Id.Value, groupId))
        {
          wqDoc.WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.MarkAllAsDeleted();

          wqDoc.Save();

          wqDoc.CreateArrivalWorkflowEvent(_currentUser.Id.Value);
        }
        else
        {
          WorkQueueDocument.CreateNew(doc.Id.Value, null, groupId, WorkQueueDocument.MemberType.Group, expirationInterval, expirationMultiplier, _currentUser, false, true, false);
        }
      }
    }

    /// <summary>
    /// Reads the user list's multi-select values from the form. Unparsable and repeated ids are
    /// dropped, so [g1, "x", g1] gives [g1].
    /// </summary>
    private List<Guid> GetSelectedUserIds()
    {
      string[] odCombo_selections = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox
        .GetMultiSelectValuesByFormDataAndId(_formData, this._localView.GetIdForUserList());

      List<Guid> userList = new List<Guid>();

      for (int i = 0; i < odCombo_selections.Length; i++)
      {
        Guid userId;
        if (Guid.TryParse(odCombo_selections[i], out userId) && !userList.Contains(userId))
        {
          userList.Add(userId);
        }
      }

      return userList;
    }

    /// <summary>
    /// Same parsing and de-duplication as GetSelectedUserIds, applied to the group list.
    /// </summary>
    private List<Guid> GetSelectedGroupIds()
    {
      string[] odCombo_selections = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox
        .GetMultiSelectValuesByFormDataAndId(_formData, this._localView.GetIdForGroupList());

      List<Guid> groupList = new List<Guid>();

      for (int i = 0; i < odCombo_selections.Length; i++)
      {
        Guid groupId;
        if (Guid.TryParse(odCombo_selections[i], out groupId) && !groupList.Contains(groupId))
        {
          groupList.Add(groupId);
        }
      }

      return groupList;
    }

    /// <summary>
    /// When the license cannot cover the guest users needed, the method returns without sharing and
    /// without an exception, so the caller still counts the item as handled.
    /// </summary>
    private void ShareDocumentsToWorkQueue(List<WorkQueueDocument.DocumentToShare> documentsToShare, List<WorkQueueDocument.Recipient> recipientCollection, WorkQueueIntervalType? expirationInterval, int? expirationMultiplier)
    {
      if (!WorkQueueDocument.LicenseAllowsCreationOfAllNeededGuestUsers(recipientCollection))
      {
        return;
      }

      // Callback the share helper runs when it finds no work queue documents to email about; it
      // only logs.
      System.Action NoWQDocsAction = () => { LogHelper.Log("No Work Queue documents found to send an email about. Aborting", System.Diagnostics.TraceEventType.Verbose); };

      foreach (WorkQueueDocument.Recipient recipient in recipientCollection)
      {
        // Each recipient is shared separately, with the sharer's IP address, the server URL and
        // the access reason passed along for the share.
        WorkQueueDocument.ShareDocumentToRecipient(documentsToShare, recipient, expirationInterval, expirationMultiplier, _currentUser, _localView.AuthenticatedUser_IpAddress, GetServerUrl(), NoWQDocsAction, true, _localView.ReasonForAccess);
      }
    }

    /// <summary>
    /// Emails each recipient who has an address a list of short links. The culture is set to the
    /// current user's language so resource strings are localized. Recipients with no email address
    /// are skipped.
    /// </summary>
    private void ShareDocumentsToShortLinkEmail(List<WorkQueueDocument.DocumentToShare> documentsToShare, List<WorkQueueDocument.Recipient> recipientCollection)
    {
      using (CultureScope cultureScope = new CultureScope(_currentUser.UserOptions.LanguageEnum))
      {
        foreach (WorkQueueDocument.Recipient recipient in recipientCollection)
        {
          if (!string.IsNullOrEmpty(recipient.EmailAddress))
          {
            string linksList = "";
            int shortLinksToShare = 0;
            foreach (WorkQueueDocument.DocumentToShare documentToShare in documentsToShare)
            {
              // Documents without short-link permission are left out of the link list, but the
              // logging loop below still records every document.
              if (documentToShare.CanShareShortLink == true)
              {
                shortLinksToShare++;

                //docName
                linksList = linksList + documentToShare.DocName + "<br />";

                linksList = linksList + WorkQueueDocument.GetShortLinkAnchorAndBreak(documentToShare, this.GetShortLinkServerUrl()) + "<br />";
              }
            }

            string shareName = !string.IsNullOrEmpty(_currentUser.Email) ? _currentUser.Email : _currentUser.UserName;
            string subject = string.Format(Resource.wq_assign_ShareEmailSubject, shareName);

            // The plural body text is used only when more than one link is listed.
            string plainTextBody = shortLinksToShare > 1 ? Resource.wq_assign_ShareEmailBodyMultiple : Resource.wq_assign_ShareEmailBodySingle;

            // build PlainText format body
            string plainTextEmailBody = "{0}:" + "\n\n" + plainTextBody + "\n\n" + "{1}" + "\n\n" + Resource.wq_assign_ShareEmailBodyFooter + "\n\n--Content Central";
            // Placeholder {0} is the recipient address and {1} the accumulated link list.
            plainTextEmailBody = string.Format(plainTextEmailBody, recipient.EmailAddress, linksList);

            // build HTML format body
            string htmlEmailBody = "<p>{0}:</p><p>" + plainTextBody + "</p><p><strong>{1}</strong></p><p>" + Resource.wq_assign_ShareEmailBodyFooter + "</p><p>--Content Central</p>";
            htmlEmailBody = string.Format(htmlEmailBody, recipient.EmailAddress, linksList);
            string htmlEmailBodyFormatted = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'><html xmlns='http://www.w3.org/1999/xhtml'><head>\t<title>subject</title>\t<style type='text/css'>\t<!--\t\tp {\t\t\tcolor: #303030;\t\t}\t-->\t</style></head><body>" + htmlEmailBody + "</body></html>";

            // Any failure while creating, sending or logging is logged and swallowed, so one
            // failing recipient does not stop the rest and the item still counts as handled.
            try
            {
              Chilkat.Email email = Messaging.CreateEmail(
                recipient.EmailAddress,
                Guid.Empty,
                null,
                subject,
                htmlEmailBodyFormatted,
                plainTextEmailBody
              );

              Messaging.SendEmailAsync(email);


              // Log share
              foreach (WorkQueueDocument.DocumentToShare documentToShare in documentsToShare)
              {
                // share email log
                WorkQueueDocument.LogShareEmailDistribution(_currentUser, documentToShare.Document, _localView.AuthenticatedUser_IpAddress, recipient.EmailAddress, subject, plainTextEmailBody, _localView.ReasonForAccess);
              }

            }
            catch (Exception ex)
            {
              LogHelper.Log(ex);
            }

            // Runs even when sending failed, adding the address to the sharer's address book if it
            // is new.
            UserAddressBookItem.AddEmailAddressToAddressBookIfNotExists(_currentUser, recipient.EmailAddress);
          }
        }
      }
    }

    /// <summary>
    /// Gathers recipients from the selected users, the members of the selected groups, and the
    /// semicolon-separated typed addresses, with empty entries dropped. Users and group members are
    /// de-duplicated by user id, so a user picked directly and also through a group appears once.
    /// </summary>
    private List<WorkQueueDocument.Recipient> GetRecipientCollection()
    {
      List<Guid> userIds = this.GetSelectedUserIds();
      List<Guid> groupIds = this.GetSelectedGroupIds();
      string[] emailAddresses = _localView.EmailAddresses.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

        List<WorkQueueDocument.Recipient> recipientCollection = new List<WorkQueueDocument.Recipient>();

      foreach (Guid userId in userIds)
      {
        User user = new User();
        if (user.LoadByPrimaryKey(userId) && recipientCollection.Count(rc => rc.ExistingUserId.HasValue && rc.ExistingUserId.Value == user.Id.Value) == 0)
        {
            WorkQueueDocument.Recipient recipient = new WorkQueueDocument.Recipient(user.Email)
            {
                ExistingUserId = user.Id.Value,
                ExistingUserName = user.UserName,
            };

            recipientCollection.Add(recipient);
        }
      }

      foreach (Guid groupId in groupIds)
      {
        GroupMembershipCollection groupMembershipCollection = new GroupMembershipCollection();
        if (groupMembershipCollection.LoadByGroup(groupId))
        {
          foreach (GroupMembership gm in groupMembershipCollection)
          {
            if (recipientCollection.Count(rc => rc.ExistingUserId.HasValue && rc.ExistingUserId.Value == gm.UserId.Value) == 0)
            {
                WorkQueueDocument.Recipient recipient = new WorkQueueDocument.Recipient(gm.UpToUserByUserId.Email)
                {
                    ExistingUserId = gm.UserId.Value,
                    ExistingUserName = gm.UpToUserByUserId.UserName,
                };

                recipientCollection.Add(recipient);
            }
          }
        }
      }

      // Each typed address is lowercased and trimmed, then must match User.regxEmail. The first
      // invalid address throws with that address, which aborts the whole share.
      System.Text.RegularExpressions.Regex validator = new System.Text.RegularExpressions.Regex(User.regxEmail);
      foreach (string emailAddress in emailAddresses)
      {
        string cleanEmail = emailAddress.ToLowerInvariant().Trim();
        if (!validator.IsMatch(cleanEmail))
        {
            throw new Exception(string.Format(Resource.wq_assign_OneOrMoreEmailAddressesInvalid, cleanEmail));
        }

        UserCollection userCollection = new UserCollection();
        // A typed address matching existing users adds one recipient per matched user, using the
        // typed address. It is added unless that user id is already present and a recipient with
        // the user's email already exists; for example, a user picked from the list and also typed
        // in is not added twice.
        if (userCollection.LoadByEmailAddressSearch(cleanEmail))
        {
          foreach (User user in userCollection)
          {
            if (recipientCollection.Count(rc => rc.ExistingUserId.HasValue && rc.ExistingUserId.Value == user.Id.Value) == 0
              || recipientCollection.Count(rc => !string.IsNullOrEmpty(user.Email) && rc.EmailAddress.ToLowerInvariant() == user.Email.ToLowerInvariant()) == 0
            )
            {
              WorkQueueDocument.Recipient recipient = new WorkQueueDocument.Recipient(cleanEmail)
              {
                ExistingUserId = user.Id.Value,
                ExistingUserName = user.UserName,
              };

              recipientCollection.Add(recipient);
            }
          }
        }
        else if (recipientCollection.Count(rc => rc.EmailAddress.ToLowerInvariant() == cleanEmail) == 0)
        {
          recipientCollection.Add(new WorkQueueDocument.Recipient(cleanEmail));
        }
      }

      return recipientCollection;
    }

    #endregion

    #region Data Source Events

    /// <summary>
    /// Only the address book combo gets a source, built for the current user; any other id yields
    /// null.
    /// </summary>
    public override Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.IOnDemandComboBoxDataSource
      GetOnDemandComboBoxDataSource(string id)
    {
      if (id == "odcb_addressbook")
      {
        return new Dravobex.ASPNET.Controls.MaterialDesign.DataAccess.OnDemandComboBoxAddressBookDataSource(_currentUser, true);
      }

      return null;
    }

    #endregion

    #region AJAX

    /// <summary>
    /// Handles the submitted form. A skipped item returns end-of-cycle content without assigning
    /// anything. Assign All processes every selected card and returns a script that hides the
    /// action box, shows a summary and reloads the page. Otherwise only the current item is
    /// assigned.
    /// </summary>
    public override string Ajax_GetContent(string targetTypeOptional)
    {
      AssignmentType? assignmentType = this.GetAssignmentType();

      string actionContentReloadLink = this.GetActionBoxReloadScript("~/WorkQueue/Assign.ascx");

      // Process action if the current item hasn't been skipped
      if (_localView.SkippedActionItemId != null)
      {
        return this.GetContentForContentItemEndCycle(actionContentReloadLink);
      }

      if ((_formData[key_AssignAllRemaining] != null) && (_formData[key_AssignAllRemaining] == "1"))
      {
          // ok we're assigning ALL, we have to fetch document correctly here
          // get number of selected cards
          IEnumerable<string> selectedIds = this.GetSelectedCardIds();
          int errors = 0;
          int handled = 0;

          // The first card's doc type becomes the master; later cards of another type are counted
          // as errors rather than assigned.
          Guid docTypeIdMaster = Guid.Empty;

          // get selected cards and assign them
          foreach (string id in selectedIds)
          {
              Document doc = this.GetDocumentFromIdByContentLocation(this.GetActionItemGuidFromCardId(id));

              if (docTypeIdMaster == Guid.Empty)
              {
                  docTypeIdMaster = doc.DocTypeId.Value;
              }

              if (this.CanFastAssign(doc, docTypeIdMaster))
              {
                  try
                  {
                      this.AssignItem(doc);
                      handled++;
                  }
                  catch
                  {
                      // Any exception from AssignItem is counted and processing continues with the
                      // next card; the message itself is not kept.
                      errors++;
                  }
              }
              else
              {
                  errors++;
              }
          }

          string title = Resource.assign_AssignmentResults;
          string msgHandledSingle = Resource.action_assign_ItemsHandledMessageFormat;
          string msgNotHandledSingle = Resource.action_assign_ItemsNotHandledMessageFormat;
          // Sharing uses sharing-specific wording for the title and the messages.
          if (assignmentType.Value == AssignmentType.Share)
          {
              title = Resource.assign_SharingResults;
              msgHandledSingle = Resource.action_share_ItemsHandledMessageFormat;
              msgNotHandledSingle = Resource.action_share_ItemsNotHandledMessageFormat;
          }
          // For example, handled 3 and errors 1 shows both messages, while errors 0 shows only the
          // handled message followed by a space.
          string msgHandled = string.Format(msgHandledSingle, handled);
          string msgErrors = errors > 0 ? string.Format(msgNotHandledSingle, errors) : string.Empty;
          string infoMessage = msgHandled + " " + msgErrors;

          // Reloads the current page once the message box is closed.
          string postCompletionAction_CallbackDelegate = "function() { " + Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageFunctionString() + " }";
          string successfullHandlingScriptTag = Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString(
              "actionbox_hide();"
              + Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxWithCloseFunctionScriptContent(title, infoMessage, "", Resource.button_CLOSE, postCompletionAction_CallbackDelegate)
              );

          return successfullHandlingScriptTag;
      }
      else
      {
        Document doc = this.GetDocumentFromIdByContentLocation(this.GetCurrentActionItemId());

        // On this path, exceptions from AssignItem propagate to the caller.
        this.AssignItem(doc);

        // Only Move hides the content item, because only Move takes the document out of the user's
        // queue.
        bool hideContentItems = assignmentType != null && assignmentType.Value == AssignmentType.MoveToQueue;

        string successfullHandling = this.GetContentForContentItemEndCycle(actionContentReloadLink, true, hideContentItems, hideContentItems);

        if (_localView.ContentItemId.HasValue && hideContentItems)
        {
          ContentItemHelper.RemoveContentItemFromCollectionAndReturnSuccess(_localView.ContentItemId.Value, _formData);
        }

        return successfullHandling;
      }
    }

    #endregion
  }
}
