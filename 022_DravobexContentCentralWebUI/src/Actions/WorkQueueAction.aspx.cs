/*
 * Code-behind for a page that runs work queue actions (assign, share, expansion assign, remove,
 * move) on a set of documents. Query-string flags pick the mode in OnInit, which also restores
 * share checkbox state from Session, loads the current user and the document list, sorts the
 * documents, attaches the multiview and calls MakePage. OnLoad then applies the UI theme. In
 * assign, move and share mode, OnLoad also restores the assignee, user, group and share
 * collections: on a postback it reads them from Session and ViewState, and on the first request it
 * seeds ViewState with them.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class WorkQueueAction : ActionsBasePage
    {
        #region Page Level Variables

        /// <summary>
        /// Mode flags start false and are set only in OnInit from the query string; more than one
        /// can be true for the same request.
        /// </summary>
        private bool isAssign = false;
        private bool isShare = false;
        private bool isExpnAssign = false;
        private bool isRemove = false;
        private bool isMove = false;
        private bool isAdminQueue = false;
        /// <summary>
        /// The private controls declared next are held as fields so page-building code can reach
        /// them after creation.
        /// </summary>
        private bool hasEmailServer = false;
        private bool hasAtLeastOneShortLinkSharePermission = false;
        private User currentUser;
        /// <summary>
        /// Filled in OnInit from the query-string ids; when it is null or empty, OnInit stops
        /// before any view or control is built.
        /// </summary>
        private List<DocInfo> docInfoList;

        private View vAddUser;
        private View vAddGroup;
        private View vAddRecipient;
        private HtmlGenericControl divAssignment;
        private HtmlGenericControl divShare;
        private HtmlGenericControl divExpnAssign;
        private HtmlGenericControl divRemove;
        private HtmlGenericControl divNoPermission;
        private HtmlGenericControl divNoEmailServer;

        private HtmlGenericControl divAssignmentMainContent;
        private HtmlGenericControl divAssignmentButtons;

        private HtmlGenericControl divAddUserContent;
        private HtmlGenericControl divAddGroupContent;
        private HtmlGenericControl divAddRecipientContent;

        private HtmlGenericControl divShareButtons;

        private HtmlGenericControl divExpnAssignContent;
        
        private HtmlGenericControl divRemoveContent;
        private HtmlGenericControl divNoPermissionContent;
        private HtmlGenericControl divNoEmailServerContent;
        

        /// <summary>
        /// The remove and move prefixes are spelled "chxbox" while the expansion-assign prefix is
        /// "chkbox", so any id lookup must use these strings exactly as written.
        /// </summary>
        private const string chkboxRemovePrefix = "chxboxRemove_";
        private const string chkboxExpnAssignPrefix = "chkboxExpnAssign_";
        private const string chkboxMovePrefix = "chxboxMove_";
        private const string idCheckBoxNeverExpiresPrefix = "idCheckBoxNeverExpires_";
        private const string idCheckBoxShortLinkOnlyPrefix = "idCheckBoxShortLinkOnlyPrefix_";

        private const string idCheckboxAddAssignee = "idCheckboxAddAssignee";
        private const string idCheckboxSendToPersonalPrefix = "idChkboxSendToMyPrefix_";

        private const string idGridViewAssigneesPrefix = "idgvAssignee_";
        private const string idGridViewUsersAvailablePrefix = "idgvUsers_";
        private const string idGridViewGroupsAvailablePrefix = "idgvGroups_";
        private const string idGridViewRecipients = "idgvRecipients";

        private const string idDivAssignmentButtonsPrefix = "idDivAssgnmntBtns_";
        private const string idDivShareButtons = "idDivShareBtns";

        private const string idDivAddUserPrefix = "idDivAddUser_";
        private const string idDivUserFilterPrefix = "idDivUserFilter_";
        private const string idDivAddGroupPrefix = "idDivAddGroup_";
        private const string idDivGroupFilterPrefix = "idDivGroupFilter_";
        private const string idDivAddRecipientInput = "idDivAddRecipientInput";
        private const string idDivAddRecipientInputError = "idDivAddRecipientInputError";
        private const string idDivAddRecipientError = "idDivAddRecipientError";

        private const string idButtonAddUserPrefix = "idBtnAddUser_";
        private const string idButtonAddGroupPrefix = "idBtnAddGroup_";
        private const string idButtonAddUserApplyPrefix = "idBtnAddUserApply_";
        private const string idButtonAddUserCancelPrefix = "idBtnAddUserCancel_";
        private const string idButtonAddGroupApplyPrefix = "idBtnAddGroupApply_";
        private const string idButtonAddGroupCancelPrefix = "idBtnAddGroupCancel_";
        private const string idButtonAddRecipient = "idButtonAddRecipient";
        private const string idButtonAddRecipientApply = "idButtonAddRecipientApply";
        private const string idButtonAddRecipientCancel = "idButtonAddRecipientCancel";
        private const string idButtonAddRecipientErrorCancel = "idButtonAddRecipientErrorCancel";
        private const string idButtonUserFilterPrefix = "idBtnUserFilter_";
        private const string idButtonUserClearPrefix = "idBtnUserClear_";
        private const string idButtonGroupFilterPrefix = "idBtnGroupFilter_";
        private const string idButtonGroupClearPrefix = "idBtnGroupClear_";

        private const string idTextBoxEmailAddress = "idTextBoxEmailAddress";
        private const string idTextBoxUserFilterPrefix = "idTextBoxUserFilter_";
        private const string idTextBoxGroupFilterPrefix = "idTextBoxGroupFilter_";

        private const string idSpanExpirationPrefix = "idSpanExpiration_";
        private const string idSpanExpIntAndMultPrefix = "idSpanExpIntAndMult_";
        private const string idExpIntervalPrefix = "idExpInterval_";
        private const string idExpMultiplierPrefix = "idExpMultiplier_";

        private const string idLabelLicenseError = "idLabelLicenseError";
        private const string idLabelEmailAddressError = "idLabelEmailAddressError";

        private const string idForShareExpirationControls = "idForShareExpirationControls";

        /// <summary>
        /// Session keys keep values across requests for the whole session. The short-link and
        /// never-expires collections are read back in OnInit, and the user and group state
        /// collections only on postbacks in OnLoad.
        /// </summary>
        private const string session_UsersAvailablePrefix = "sessionUsers_";
        private const string session_GroupsAvailablePrefix = "sessionGroups_";
        private const string session_UserStatePrefix = "sessionUserState_";
        private const string session_GroupStatePrefix = "sessionGroupState_";
        private const string Session_ScrollY = "Session_ScrollY";
        private const string Session_UserStateCollection = "Session_UserStateCollection";
        private const string Session_GroupStateCollection = "Session_GroupStateCollection";
        private const string Session_ShortLinkOnlyStateCollection = "Session_ShortLinkOnlyStateCollection";
        private const string Session_NeverExpiresStateCollection = "Session_NeverExpiresStateCollection";
        
        /// <summary>
        /// ViewState keys: OnLoad writes these on the first request and reads them back on
        /// postbacks; the recipient and documents-to-share entries are used only in share mode.
        /// </summary>
        private const string VS_AssigneeCollection = "VS_AssigneeCollection";
        private const string VS_UsersAvailableCollection = "VS_UsersAvailableCollection";
        private const string VS_GroupsAvailableCollection = "VS_GroupsAvailableCollection";
        private const string VS_RecipientCollection = "VS_RecipientCollection";
        private const string VS_DocumentsToShare = "VS_DocumentsToShare";

        /// <summary>
        /// Fields for controls declared in the page markup; form1 receives the multiview in OnInit
        /// and body is handed to UITheme in OnLoad.
        /// </summary>
        protected HtmlHead Head1;
        protected HtmlGenericControl body;
        protected HtmlForm form1;
        protected WebScriptManager WebScriptManager1;
        protected HtmlInputHidden scrollY;

        #endregion
        #region Event Methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The override URL wins only when OverrideServerURL is set and ServerURL is non-empty;
            // otherwise the base URL from myUtil is used.
            ccURL = (notificationSettings.OverrideServerURL && !string.IsNullOrEmpty(notificationSettings.ServerURL)) ? notificationSettings.ServerURL : myUtil.CCBaseUrl;
            // Forces a trailing slash, so "host/cc" becomes "host/cc/" while "host/cc/" is left
            // unchanged.
            if (!ccURL.EndsWith("/"))
            {
                ccURL = ccURL + "/";
            }

            // A flag is set only when its value is exactly "1"; a missing parameter, "0" or "true"
            // leaves it false.
            if (Request.QueryString["assign"] != null && Request.QueryString["assign"] == "1")
                isAssign = true;
            if (Request.QueryString["share"] != null && Request.QueryString["share"] == "1")
                isShare = true;
            if (Request.QueryString["expnassign"] != null && Request.QueryString["expnassign"] == "1")
                isExpnAssign = true;
            if (Request.QueryString["remove"] != null && Request.QueryString["remove"] == "1")
                isRemove = true;
            if (Request.QueryString["move"] != null && Request.QueryString["move"] == "1")
                isMove = true;
            if (Request.QueryString["isadminqueue"] != null && Request.QueryString["isadminqueue"] == "1")
                isAdminQueue = true;       

            // Restored during Init, before MakePage runs, so these values are already present
            // while the controls are built; the explicit cast throws if the session holds a
            // different type under this key.
            if (Session[Session_ShortLinkOnlyStateCollection] != null)
            {
                ShortLinkOnlyStateCollection = (Dictionary<string, bool>)Session[Session_ShortLinkOnlyStateCollection];
            }

            if (Session[Session_NeverExpiresStateCollection] != null)
            {
                NeverExpiresStateCollection = (Dictionary<string, bool>)Session[Session_NeverExpiresStateCollection];
            }

            currentUser = myUtil.GetCurrentUser(this);

            docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

            // An early return leaves the mode flags and ccURL set but adds no multiview to the
            // form and never calls MakePage.
            if (docInfoList == null || docInfoList.Count < 1)
                return;

            // Sorted in place before MakePage so the controls are built in the order given by
            // DocInfoByDocTypeComparer.
            docInfoList.Sort(new DocInfoByDocTypeComparer());

            // Adding the multiview during Init on every request lets ASP.NET reapply view state
            // and posted values to it, since those are loaded only after Init. Index 0 selects the
            // first view in mvMain.
            mvMain.Views.Add(vMain);
            mvMain.ActiveViewIndex = 0;
            form1.Controls.Add(mvMain);

            MakePage();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //Apply UITheme
            Guid themeId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, currentUser.Id.Value);
            // The theme id returned for the current user picks which CSS link is added to the page
            // header.
            Header.Controls.Add(UITheme.CreateCssLink(themeId));

            // Only assign, move and share mode keep these collections; expansion assign and remove
            // skip this block entirely.
            if (isAssign || isMove || isShare)
            {
                if (IsPostBack)
                {
                    if (Session[Session_UserStateCollection] != null)
                    {
                        // Both state collections map a Guid to a per-Guid dictionary of bool flags
                        // and come from Session, so they persist beyond this page's own ViewState.
                        UserStateCollection = (Dictionary<Guid, Dictionary<Guid, bool>>)Session[Session_UserStateCollection];
                    }

                    if (Session[Session_GroupStateCollection] != null)
                    {
                        GroupStateCollection = (Dictionary<Guid, Dictionary<Guid, bool>>)Session[Session_GroupStateCollection];
                    }

                    if (ViewState[VS_AssigneeCollection] != null)
                    {
                        // Unlike the Session casts above, "as" yields null instead of throwing
                        // when the stored object has a different type.
                        AssigneeCollection = ViewState[VS_AssigneeCollection] as Dictionary<Guid, List<Assignee>>;
                    }

                    if (ViewState[VS_UsersAvailableCollection] != null)
                    {
                        UsersAvailableCollection = ViewState[VS_UsersAvailableCollection] as Dictionary<Guid, List<Assignee>>;
                    }

                    if (ViewState[VS_GroupsAvailableCollection] != null)
                    {
                        GroupsAvailableCollection = ViewState[VS_GroupsAvailableCollection] as Dictionary<Guid, List<Assignee>>;
                    }

                    // Recipients and documents to share are stored only in share mode, so they are
                    // read back only then.
                    if (isShare)
                    {
                        if (ViewState[VS_RecipientCollection] != null)
                        {
                            RecipientCollection = ViewState[VS_RecipientCollection] as List<WorkQueueDocument.Recipient>;
                        }

                        if (ViewState[VS_DocumentsToShare] != null)
                        {
                            DocumentsToShare = ViewState[VS_DocumentsToShare] as List<WorkQueueDocument.DocumentToShare>;
                        }
                    }
                }
                else
                {
                    // Setup view states
                    ViewState.Add(VS_AssigneeCollection, AssigneeCollection);
                    // On the first request the current collections are placed in ViewState, so the
                    // postback branch above can restore them; anything stored here has to be
                    // serializable for ViewState to persist it.
                    ViewState.Add(VS_UsersAvailableCollection, UsersAvailableCollection);
                    ViewState.Add(VS_GroupsAvailableCollection, GroupsAvailableCollection);
                    if (isShare)
                    {
                        ViewState.Add(VS_RecipientCollection, RecipientCollection);
                        ViewState.Add(VS_DocumentsToShare, DocumentsToShare);
                    }
                }
            }
        }
        #endregion
    }
}
