/*
 * Code-behind for the admin page where a user picks a catalog and one of its document types, sees
 * the create, rename, delete and set-default buttons they are entitled to, and reaches the
 * per-doc-type admin pages through a grid of links. OnInit works out the user's admin rights once
 * per request. OnLoad fills both drop-downs from those rights and restores the earlier selection
 * from two session keys, then sets each button's visibility from the selection and builds the
 * links. The two selection-changed handlers keep those session keys and the tools panel in step
 * with the drop-downs, and NavItemBuilder lays the links out two to a row.
 */
using Infragistics.Web.UI.GridControls;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.ListControls;
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminDocTypes : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// True when the current user is a full administrator; FillCatalogCombo then loads every
        /// catalog without any permission filtering.
        /// </summary>
        private bool isAdmin;
        /// <summary>
        /// True when the user holds the Catalogs admin permission, which lets FillCatalogCombo load
        /// catalogs beyond those granted through doc-type admin membership.
        /// </summary>
        private bool hasCatalogAdminPermission;
        private bool isAdminOrHasCatalogAdminPermission;
        /// <summary>
        /// Read from AdminPermissionSettings; when set, a catalog admin sees only catalogs they are
        /// a catalog-admin member of, instead of all catalogs.
        /// </summary>
        private bool limitCatalogAdminCatalogAccessByCatalogMembership;
        /// <summary>
        /// Rights for the catalog chosen in wddCatalogs1. It is not kept across requests, so it
        /// starts false and is worked out again on every postback, on restore and on each catalog
        /// change. It gates the rename, delete, set-default and create buttons, and it picks the
        /// doc-type loader in FillDocTypeCombo.
        /// </summary>
        private bool isAdminOrCatalogAdminForSelectedCatalog;
        private User currentUser;

        #region Page events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // These flags must be set here, before OnLoad, because FillCatalogCombo and the button
            // rules in OnLoad read them.
            currentUser = myUtil.GetCurrentUser(this);
            isAdmin = currentUser.IsAdministrator();

            AdminPermissionSettings adminPermissionSettings = new AdminPermissionSettings();
            limitCatalogAdminCatalogAccessByCatalogMembership = adminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership;
            hasCatalogAdminPermission = currentUser.HasSpecifiedAdminPermissions(
                PermissionType.Catalogs);

            isAdminOrHasCatalogAdminPermission =
                isAdmin ||
                hasCatalogAdminPermission;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Every AddNavItem call below appends into panelTools, so the order of the calls is
            // the order the links appear, paired two per row.
            NavItemBuilder itemBuilder = new NavItemBuilder(panelTools);

            // With no catalogs at all there is nothing to pick, so the tools, the doc-type row and
            // the catalog drop-down are hidden.
            if (CatalogCollection.TotalCatalogs == 0)
            {
                panelTools.Visible = false;
                trDocTypes.Visible = false;
                wddCatalogs1.Visible = false;
            }
            // Every selection-dependent button starts hidden; the code further down reveals each
            // one only when the current selection and the user's rights allow it.
            ibCreateCatalog.Visible = isAdminOrHasCatalogAdminPermission;
            ibRenameCatalog.Visible = false;
            ibDeleteCatalog.Visible = false;
            ibRenameDocType.Visible = false;
            ibDeleteDocType.Visible = false;
            ibSetDefaultDocType.Visible = false;
            ibBack.Visible = isAdminOrHasCatalogAdminPermission;

            if (IsPostBack)
            {
                if (wddCatalogs1.Items.Count > 0)
                {
                    // Item values are catalog Ids in Guid "N" form (32 hex digits), so the
                    // selected value parses straight back into the Id.
                    Guid guidCatalogId = new Guid(wddCatalogs1.SelectedValue);
                    isAdminOrCatalogAdminForSelectedCatalog = currentUser.IsAdminOrCatalogAdminForCatalog(guidCatalogId);
                }
                else
                {
                    // An empty catalog list means any stored selection is stale, so both session
                    // keys are dropped.
                    Session.Remove("parmAdminCatalogs_CatalogId_string");
                    Session.Remove("parmAdminCatalogs_DocTypeId_string");
                }
            }

            if (!IsPostBack)
            {
                Guid guidCatalogId, guidDocTypeId;
                Catalog checkCatalog;
                DocType checkDocType;

                // The panel stays hidden unless a selection below is restored or made; the
                // selection handlers and the check further down switch it back on.
                panelTools.Visible = false;
                FillCatalogCombo();

                if (Session["parmAdminCatalogs_CatalogId_string"] != null)
                {
                    // A stored catalog Id from an earlier visit is restored here. The rights for
                    // it must be set before FillDocTypeCombo runs, because they decide which doc
                    // types get listed.
                    guidCatalogId = new Guid((string)Session["parmAdminCatalogs_CatalogId_string"]);
                    isAdminOrCatalogAdminForSelectedCatalog = currentUser.IsAdminOrCatalogAdminForCatalog(guidCatalogId);

                    checkCatalog = new Catalog();
                    if (checkCatalog.LoadByPrimaryKey(guidCatalogId))
                    {
                        foreach (DropDownItem wddChecker in wddCatalogs1.Items)
                        {
                            // Compared in "N" form because FillCatalogCombo stores item values in
                            // that form.
                            if (checkCatalog.Id.Value.ToString("N") == wddChecker.Value)
                            {
                                wddCatalogs1.SelectedValue = wddChecker.Value; break;
                            }
                        }
                        FillDocTypeCombo();
                    }
                    else if (wddCatalogs1.Items.Count > 0)
                    {
                        wddCatalogs1.SelectedItemIndex = 0;
                        wddCatalogs1_SelectionChanged(null, null);
                    }
                    else
                    {
                        labelDocType.Visible = false;
                        wddDocTypes1.Visible = false;
                        ibCreateDocType.Visible = false;
                        Session.Remove("parmAdminCatalogs_CatalogId_string");
                        Session.Remove("parmAdminCatalogs_DocTypeId_string");
                    }
                }
                else if (wddCatalogs1.Items.Count > 0)
                {
                    wddCatalogs1.SelectedItemIndex = 0;
                    wddCatalogs1_SelectionChanged(null, null);
                }
                else
                {
                    labelDocType.Visible = false;
                    wddDocTypes1.Visible = false;
                    ibCreateDocType.Visible = false;
                    Session.Remove("parmAdminCatalogs_CatalogId_string");
                    Session.Remove("parmAdminCatalogs_DocTypeId_string");
                }

                // The stored doc type is restored only after the doc-type list has been filled for
                // the chosen catalog above.
                if (Session["parmAdminCatalogs_DocTypeId_string"] != null)
                {
                    guidDocTypeId = new Guid((string)Session["parmAdminCatalogs_DocTypeId_string"]);
                    checkDocType = new DocType();
                    if (checkDocType.LoadByPrimaryKey(guidDocTypeId))
                    {
                        foreach (DropDownItem wddChecker in wddDocTypes1.Items)
                        {
                            if (checkDocType.Id.Value.ToString("N") == wddChecker.Value)
                            {
                                wddDocTypes1.SelectedValue = wddChecker.Value; break;
                            }
                        }
                        // The doc type still exists but belongs to another catalog or is not
                        // visible to this user, so the first listed doc type is chosen instead.
                        if (wddDocTypes1.SelectedItemIndex < 0) { wddDocTypes1.SelectedItemIndex = 0; wddDocTypes1_SelectionChanged(null, null); }
                    }
                    else if (wddDocTypes1.Items.Count > 0)
                    {
                        wddDocTypes1.SelectedItemIndex = 0; wddDocTypes1_SelectionChanged(null, null);
                    }

                    // The tools panel is shown only when both drop-downs hold a selection; -1
                    // means nothing is selected.
                    if (this.SelectedCatalogIndex != -1 &&
                         this.SelectedDocTypeIndex != -1)
                    {
                        panelTools.Visible = true;
                    }
                }
                else if (wddDocTypes1.Items.Count > 0)
                {
                    wddDocTypes1.SelectedItemIndex = 0; wddDocTypes1_SelectionChanged(null, null);
                }
            }

            // Runs on every request after the selection is settled. It reveals the buttons the
            // user may use for the current catalog and doc type.
            if (wddCatalogs1.Items.Count > 0)
            {
                Guid guidCatalogID = new Guid(wddCatalogs1.SelectedValue);

                ibRenameCatalog.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                ibDeleteCatalog.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                Catalog tempCatalog = new Catalog();
                tempCatalog.LoadByPrimaryKey(guidCatalogID);
                // A catalog whose doc types still hold documents or post-scan documents cannot be
                // offered for deletion; the first such doc type is enough to hide the button.
                foreach (DocType dt in tempCatalog.DocTypeCollectionByCatalogId)
                {
                    if (dt.GetDocumentCountForDocType() > 0 ||
                        dt.PostScanDocumentCollectionByDocTypeId.Count > 0)
                    {
                        ibDeleteCatalog.Visible = false;
                        break;
                    }
                }

                if (wddDocTypes1.Items.Count > 0)
                {
                    Guid guidDocTypeID = new Guid(wddDocTypes1.SelectedValue);

                    DocType tempDocType = new DocType();
                    tempDocType.LoadByPrimaryKey(guidDocTypeID);
                    // A doc type can be offered for deletion only when it has no documents or
                    // post-scan documents and is not the catalog's default doc type.
                    if (tempDocType.GetDocumentCountForDocType() == 0 &&
                        tempDocType.PostScanDocumentCollectionByDocTypeId.Count == 0)
                    {
                        if (tempDocType.Id.Value != tempDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
                        {
                            ibDeleteDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                        }
                    }

                    ibRenameDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                    // Making the current default doc type the default again has no effect, so the
                    // button appears only for the other doc types.
                    if (tempDocType.Id.Value != tempDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
                    {
                        ibSetDefaultDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                    }
                }

                ibCreateDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
            }

            // The membership link needs admin rights on the selected catalog, unless the doc-type
            // admin settings let others manage membership.
            if (
                isAdminOrCatalogAdminForSelectedCatalog ||
                new DocTypeAdminSettings().AllowManageDocTypeMembership)
            {
                itemBuilder.AddNavItem(
                    GetLocalResourceObject("SR_Membership").ToString(),
                    GetLocalResourceObject("SR_MembershipDesc").ToString(),
                    "~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx",
                    "../../images/catalogs_membership.png");
            }

            itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_Permissions").ToString(),
                GetLocalResourceObject("SR_PermissionsDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypePermissions.aspx",
                "../../images/catalogs_permissions.png");

            itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_Fields").ToString(),
                GetLocalResourceObject("SR_FieldsDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeFields.aspx",
                "../../images/catalogs_fields.png");

            // Add the Zonal Recognition nav item
            if (_edition != ContentCentralEdition.Workgroup)
            {
                itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_ZonalRecognition").ToString(),
                GetLocalResourceObject("SR_ZonalRecognitionDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx",
                "../../images/catalogs_zonalrecognition.png");
            }

            // Add the Field Lookup Integration nav item
            if (_edition != ContentCentralEdition.Workgroup)
            {
                itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_FieldLookupIntegration").ToString(),
                GetLocalResourceObject("SR_FieldLookupIntegrationDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx",
                "../../images/catalogs_fieldlookups.png");
            }

            // Add the Approval Process nav item
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
            itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_ApprovalProcesses").ToString(),
                GetLocalResourceObject("SR_ApprovalProcessesDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx",
                "../../images/catalogs_approvalprocess.png");
            }

            // Add the Workflow nav item
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                itemBuilder.AddNavItem(
                    GetLocalResourceObject("SR_Workflow").ToString(),
                    GetLocalResourceObject("SR_WorkflowDesc").ToString(),
                    "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx",
                    "../../images/catalogs_workflow.png");
            }

            // Add the Message Templates nav item
            if (_edition == ContentCentralEdition.Enterprise || _edition == ContentCentralEdition.Hosting)
            {
                itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_MessageTemplates").ToString(),
                GetLocalResourceObject("SR_MessageTemplatesDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx",
                "../../images/catalogs_messagetemplates.png");
            }

            // Add the Folder File nav item
            itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_FolderFileBuilding").ToString(),
                GetLocalResourceObject("SR_FolderFileBuildingDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeFolderFileBuilding.aspx",
                "../../images/catalogs_folderfilebuilding.png");

            // Add the Capture Form Nav item
            if (_edition != ContentCentralEdition.Workgroup)
            {
                itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_CaptureForms").ToString(),
                GetLocalResourceObject("SR_CaptureFormsDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeCaptureForms.aspx",
                "../../images/catalogs_captureforms.png");

                itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_RetentionPolicy").ToString(),
                GetLocalResourceObject("SR_RetentionPolicyDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminDocTypeRetention.aspx",
                "../../images/catalogs_retention.png");
            }
            // The default search and results field links are added for every edition and every
            // user.
            itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_DefaultSearchFields").ToString(),
                GetLocalResourceObject("SR_DefaultSearchFieldsDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminSearchFields.aspx",
                "../../images/searchfields.png");

            itemBuilder.AddNavItem(
                GetLocalResourceObject("SR_DefaultResultsFields").ToString(),
                GetLocalResourceObject("SR_DefaultResultsFieldsDesc").ToString(),
                "~/Classic/Admin/Catalogs/AdminResultsFields.aspx",
                "../../images/resultsfields.png");
        }
	    #endregion

        #region SupporterProcedures

        /// <summary>
        /// Current selected row in the catalogs combo
        /// </summary>
        int SelectedCatalogIndex
        {
            get { return wddCatalogs1.SelectedItemIndex; }
            // Indexes past the last item are ignored and the selection is left as it was. For
            // example, setting 0 on an empty list leaves the index at -1.
            set
            {
                int pos = (int)value;
                if (pos > wddCatalogs1.Items.Count - 1)
                {
                    return;
                }
                else
                {
                    wddCatalogs1.SelectedItemIndex = pos;
                }
            }
        }
        
        /// <summary>
        /// Current selected row in the doctypes combo
        /// </summary>
        int SelectedDocTypeIndex
        {
            get { return wddDocTypes1.SelectedItemIndex; }
            // Same guard as SelectedCatalogIndex. wddCatalogs1_SelectionChanged relies on it:
            // setting 0 on an empty doc-type list keeps -1, so the doc-type handler then hides the
            // tools.
            set
            {
                int pos = (int)value;
                if (pos > wddDocTypes1.Items.Count - 1)
                {
                    return;
                }
                else
                {
                    wddDocTypes1.SelectedItemIndex = pos;
                }
            }
        }

        /// <summary>
        /// Builds the catalog list from the user's rights. Admins get all catalogs. Catalog admins
        /// get either all catalogs or only their catalog-admin memberships. Then any catalog where
        /// the user holds AllowDocTypeAdmin through membership is merged in. Example: a
        /// membership-limited catalog admin has {A, C} and AllowDocTypeAdmin on {B, C}; C is
        /// already there, B is attached, and the list is sorted to A, B, C.
        /// </summary>
        private void FillCatalogCombo()
        {
            CatalogCollection usableCatalogs = new CatalogCollection();
            // Only Id, Name and Description are selected, which is all the drop-down needs.
            usableCatalogs.Query.Select(
                usableCatalogs.Query.Id,
                usableCatalogs.Query.Name,
                usableCatalogs.Query.Description);
            
            if (isAdmin) 
            {
                usableCatalogs.LoadAll();
            }
            else
            {
                bool hasAllCatalogAccess = false;

                if (hasCatalogAdminPermission)
                {
                    if (limitCatalogAdminCatalogAccessByCatalogMembership)
                    {
                        usableCatalogs.LoadCatalogsByCatalogAdminMembership(
                            currentUser.Id.Value,
                            usableCatalogs.Query.Id,
                            usableCatalogs.Query.Name,
                            usableCatalogs.Query.Description);
                    }
                    else
                    {
                        usableCatalogs.LoadAll();
                        // All catalogs are already present, so the merge below is skipped.
                        hasAllCatalogAccess = true;
                    }
                }

                CatalogCollection allowedCatalogs = new CatalogCollection();
                allowedCatalogs.LoadCatalogsByMembershipAndOptionalPermission(
                    currentUser,
                    "AllowDocTypeAdmin",
                    false,
                    allowedCatalogs.Query.Id,
                    allowedCatalogs.Query.Name,
                    allowedCatalogs.Query.Description);

                // If the masterCatalogs do not contain any cats from above, use the "allowedCats" from above
                if (usableCatalogs.Count == 0)
                {
                    // A user with no catalog-admin results, including any user without the
                    // Catalogs permission, gets just the catalogs granted through
                    // AllowDocTypeAdmin.
                    usableCatalogs = allowedCatalogs;
                }
                // Else, get any cats from the "allowedCats" that are not in the "masterCat"
                // and add them to the "masterCat"
                else if (!hasAllCatalogAccess && allowedCatalogs.Count > 0)
                {
                    foreach (Catalog cat in allowedCatalogs)
                    {
                        // FindByPrimaryKey stops duplicates when a catalog comes from both
                        // sources.
                        if (usableCatalogs.FindByPrimaryKey(cat.Id.Value) == null)
                        {
                            usableCatalogs.AttachEntity(cat);
                        }
                    }
                    // Attached catalogs would otherwise follow the loaded ones, so the merged list
                    // is re-sorted by name.
                    usableCatalogs.Sort = "Name";
                }
            }

            // Each item shows the catalog name and carries its Id in "N" form, the form OnLoad and
            // FillDocTypeCombo parse back into a Guid.
            wddCatalogs1.Items.Clear();
            foreach (Catalog c in usableCatalogs)
                wddCatalogs1.Items.Add(new DropDownItem(c.Name, c.Id.Value.ToString("N")));
		}

        /// <summary>
        /// Needs a catalog selected in wddCatalogs1 and isAdminOrCatalogAdminForSelectedCatalog
        /// already set for it. Admins and catalog admins see every doc type in the catalog; other
        /// users see only those where they hold AllowDocTypeAdmin.
        /// </summary>
        private void FillDocTypeCombo()
        {
            Guid catalogGuid = new Guid(wddCatalogs1.SelectedValue);
            DocTypeCollection masterDocs = new DocTypeCollection();

            if (isAdminOrCatalogAdminForSelectedCatalog)
            {
                masterDocs.Query.Select(
                    masterDocs.Query.Id,
                    masterDocs.Query.CatalogId,
                    masterDocs.Query.Name,
                    masterDocs.Query.Description);

                masterDocs.LoadByCatalogId(catalogGuid);
            }
            else
            {
                masterDocs.LoadByCatalogAndSpecifiedPermission(
                    catalogGuid,
                    currentUser,
                    "AllowDocTypeAdmin",
                    false);
            }

            // Ensure destination collection is empty
            wddDocTypes1.Items.Clear();

            // Populate list control
            if (wddCatalogs1.Items.Count > 0)
            {
                // docTypeCount is the insertion point for the next doc type that is not the
                // default, so the default always ends up first and the rest keep their loaded
                // order. Example: loaded [X, D (default), Y]: X goes to 0 giving [X]; D goes to 0
                // giving [D, X]; Y goes to 2 giving [D, X, Y].
                int docTypeCount = 0;
                foreach (DocType doc in masterDocs)
                {
                    if (doc.Id.Value == doc.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
                    {
                        string defaultedDocTypeName = doc.Name;
                        // The default doc type's name is decorated with the SR_NameDefault format,
                        // unless the name already equals the localized SR_Default text.
                        if (doc.Name != GetLocalResourceObject("SR_Default").ToString() ) defaultedDocTypeName = string.Format(GetLocalResourceObject("SR_NameDefault").ToString(), doc.Name);
                        // Inserting at 0 also bumps docTypeCount, so the doc types that follow
                        // still land after everything already listed.
                        wddDocTypes1.Items.Insert(0, new DropDownItem(defaultedDocTypeName, doc.Id.Value.ToString("N")));
                        docTypeCount++;
                    }
                    else
                    {
                        wddDocTypes1.Items.Insert(docTypeCount++, new DropDownItem(doc.Name, doc.Id.Value.ToString("N")));
                    }
                }
            }
        }

    #endregion

    #region OverridesToBaseClass

        /// <summary>
        /// Clears both remembered selections so a later first load starts from the first catalog
        /// and doc type.
        /// </summary>
        public override void RemoveSessionParms()
        {
            Session.Remove("parmAdminCatalogs_DocTypeId_string");
            Session.Remove("parmAdminCatalogs_CatalogId_string");
        }
        
        /// <summary>
        /// Reports every selected doc type as administrable by the current user; on this page the
        /// button visibility set in OnLoad and the handlers decides what the user can act on.
        /// </summary>
        public override bool IsCurrentUserDocTypeAdminForSelectedDocType()
        {
            return true;
        }
    #endregion
    
    #region EventHandlers

    #region EH Combos
        
        /// <summary>
        /// Also called directly from OnLoad with null arguments, which is harmless because neither
        /// argument is read. The rights must be recomputed before FillDocTypeCombo, since they
        /// choose its loader. It stores the catalog key, refills the doc types, selects the first
        /// one and runs the doc-type handler so that key and the buttons follow.
        /// </summary>
        protected void wddCatalogs1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
        {
            if (-1 != SelectedCatalogIndex)
            {
                Guid guidCatalogId = new Guid(wddCatalogs1.SelectedValue);
                isAdminOrCatalogAdminForSelectedCatalog = currentUser.IsAdminOrCatalogAdminForCatalog(guidCatalogId);
                panelTools.Visible = true;
                Session.Add("parmAdminCatalogs_CatalogId_string", wddCatalogs1.SelectedValue);
                wddDocTypes1.Items.Clear();
                FillDocTypeCombo();
                SelectedDocTypeIndex = 0;
                wddDocTypes1_SelectionChanged(null, null);
            }
            else
            {
                // Nothing selected, so the tools are hidden and both keys removed; a stored doc
                // type is meaningless without its catalog.
                panelTools.Visible = false;
                Session.Remove("parmAdminCatalogs_DocTypeId_string");
                Session.Remove("parmAdminCatalogs_CatalogId_string");
            }
        }
        
        /// <summary>
        /// Also called directly with null arguments. It keeps the doc-type session key and the
        /// tools panel in step with the selection, then reveals the doc-type buttons the user may
        /// use.
        /// </summary>
        protected void wddDocTypes1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
        {
            if (-1 != SelectedDocTypeIndex)
            {
                panelTools.Visible = true;
                Session.Add("parmAdminCatalogs_DocTypeId_string", wddDocTypes1.SelectedValue);
            }
            else 
            {
                panelTools.Visible = false;
                Session.Remove("parmAdminCatalogs_DocTypeId_string");
            }

            // Items.Count > 0 guards the Guid parse, since an empty list has no selected value to
            // read.
            if (wddDocTypes1.Items.Count > 0)
            {
                DocType tempDocType = new DocType();
                tempDocType.LoadByPrimaryKey(new Guid(wddDocTypes1.SelectedValue));
                // The delete button is offered only for a doc type with no documents that is not
                // the catalog default, and only to admins of the selected catalog.
                if (tempDocType.GetDocumentCountForDocType() == 0)
                {
                    if (tempDocType.Id.Value != tempDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
                    {
                        ibDeleteDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                    }
                }
                ibRenameDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                if (tempDocType.Id.Value != tempDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
                {
                    ibSetDefaultDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
                }
            }
        }
    #endregion

    #region EH Buttons
        
        /// <summary>
        /// Each button redirects with no query string; the chosen catalog and doc type stay only in
        /// the session keys set by the selection handlers.
        /// </summary>
        protected void ibCreateCatalog_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminCatalogCreate.aspx");
        }

        protected void ibCreateDocType_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeCreate.aspx");
        }

        protected void ibRenameCatalog_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminCatalogRename.aspx");
        }

        protected void ibDeleteCatalog_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDeleteCatalog.aspx");
        }

        protected void ibRenameDocType_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeRename.aspx");
        }

        protected void ibDeleteDocType_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDeleteDocType.aspx");
        }

        protected void ibSetDefaultDocType_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminSetDefaultDocType.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }

    #endregion

    #endregion

        /// <summary>
        /// The helper class for reducing the code needed to set up the tool buttons for doctype administration
        /// </summary>
        private class NavItemBuilder
        {
            /// <summary>
            /// Count of links added so far; its parity decides when a row div is opened (even
            /// before adding) and closed (even after adding).
            /// </summary>
            int itemsAdded = 0;

            /// <summary>
            /// The bottom of the stack is the outer container passed to the constructor; at most
            /// one row div sits above it at a time.
            /// </summary>
            Stack<Control> _controlStack = new Stack<Control>();

            public NavItemBuilder(Control container)
            {
                _controlStack.Push(container);
            }

            public void AddNavItem(string navText, string navDescription, string navUrl, string imageSource)
            {
                // An even count means the previous row is full or none exists yet, so a new row
                // div is added to the outer container and becomes the target.
                if ((itemsAdded % 2) == 0)
                {
                    HtmlGenericControl navContainer = new HtmlGenericControl("div");
                    navContainer.Attributes["class"] = "navContainer";
                    _controlStack.Peek().Controls.Add(navContainer);
                    _controlStack.Push(navContainer);
                }

                // Only the first link gets a horizontal rule, placed inside the first row before
                // the link itself.
                if (itemsAdded == 0)
                {
                    HtmlGenericControl separator = new HtmlGenericControl("hr");
                    separator.Attributes["class"] = "separator";
                    separator.Attributes["style"] = "margin-bottom: 0px";
                    _controlStack.Peek().Controls.Add(separator);
                }

                // Each link renders as a 64x64 icon wrapped in a hyperlink, a text hyperlink and a
                // description, all inside one "navItem" div.
                HtmlGenericControl navitem = new HtmlGenericControl("div");
                navitem.Attributes["class"] = "navItem";
                _controlStack.Peek().Controls.Add(navitem);
                HtmlGenericControl navicon = new HtmlGenericControl("div");
                navicon.Attributes["class"] = "navIcon";
                navitem.Controls.Add(navicon);

                HyperLink navhlink = new HyperLink();
                navhlink.BorderWidth = Unit.Point(0);
                navhlink.NavigateUrl = navUrl;
                navhlink.ToolTip = navText;
                navicon.Controls.Add(navhlink);

                System.Web.UI.HtmlControls.HtmlImage navhimg = new System.Web.UI.HtmlControls.HtmlImage();
                navhimg.Border = 0;
                navhimg.Height = 64;
                navhimg.Width = 64;
                navhimg.Src = imageSource;
                navhlink.Controls.Add(navhimg);
                HtmlGenericControl navlink = new HtmlGenericControl("div");
                navlink.Attributes["class"] = "navLink";
                navitem.Controls.Add(navlink);

                HyperLink navLinkLink = new HyperLink();
                navLinkLink.NavigateUrl = navUrl;
                // The link text and the description are HTML-encoded, so markup in the localized
                // resource strings shows as literal text.
                navLinkLink.Text = HttpUtility.HtmlEncode(navText);
                navlink.Controls.Add(navLinkLink);

                HtmlGenericControl navdesc = new HtmlGenericControl("div");
                navdesc.Attributes["class"] = "navDesc";
                navdesc.InnerHtml = HttpUtility.HtmlEncode(navDescription);
                navitem.Controls.Add(navdesc);
                itemsAdded++;

                // A second link fills the row: a line break is added and the row is popped.
                // Example: link 1 opens row 1 and stays in it; link 2 joins row 1 and pops it;
                // link 3 opens row 2. With an odd total the last row keeps a single link and stays
                // on the stack.
                if ((itemsAdded % 2) == 0)
                {
                    LiteralControl containerBreak = new LiteralControl("<br />");
                    _controlStack.Peek().Controls.Add(containerBreak);
                    _controlStack.Pop();
                }

                // The newline goes into whatever is now on top: the open row after an odd link, or
                // the outer container after a row closes.
                LiteralControl whitespace = new LiteralControl("\r\n");
                _controlStack.Peek().Controls.Add(whitespace);
            }
        }
    }
}
