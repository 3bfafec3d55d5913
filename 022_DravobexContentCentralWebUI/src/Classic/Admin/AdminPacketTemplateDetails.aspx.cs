/*
 * Edits a packet template: its name, description, enabled flag, global key field, ordered list of
 * doc types, primary doc type and an optional completion-status system field. On first load,
 * OnLoad fills the key-field list and the form from the stored template or from defaults, then
 * builds two lists and binds them: the doc types already in the template, and the doc types still
 * available for the chosen key field. On postback it restores both lists from ViewState and the
 * add-view checkbox state from Session, so handlers work on the user's unsaved edits. The main
 * view reorders, removes and flags doc types, while a second MultiView view pages through the
 * available doc types with checkboxes. Apply validates the form, saves the template, rewrites its
 * doc type rows in list order, and creates, updates or deletes the system field before redirecting
 * to the templates list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using Infragistics.WebUI.WebDataInput;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminPacketTemplateDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        #region Fields
        /// <summary>
        /// Either the template named by the "id" query value or a new record; OnLoad decides which
        /// on every request.
        /// </summary>
        PacketTemplate _editTemplate = new PacketTemplate();
        /// <summary>
        /// The template's doc types in display order; this order becomes ItemOrder when saved, and
        /// the grid, the primary doc type list and the move and remove commands all work on it.
        /// </summary>
        List<TemplateDocType> TemplateDocTypes = new List<TemplateDocType>();
        /// <summary>
        /// Doc types that match the key field but are not in TemplateDocTypes; the add view offers
        /// these.
        /// </summary>
        List<TemplateDocType> TemplateDocTypesAvailable = new List<TemplateDocType>();
        /// <summary>
        /// Add-view checkbox ticks keyed by DocTypeId, kept in Session so ticks survive paging of
        /// the available grid.
        /// </summary>
        Dictionary<Guid, bool> DocTypeState = new Dictionary<Guid, bool>();
        /// <summary>
        /// True when no existing template was loaded; this decides the defaults, the primary doc
        /// type preselection and whether a system field must be created.
        /// </summary>
        bool _isNew = false;

        /// <summary>
        /// Session and ViewState keys for the state that must survive postbacks.
        /// </summary>
        private const string Session_DocTypeState = "Session_DocTypeState";
        private const string VS_TemplateDocTypes = "VS_TemplateDocTypes";
        private const string VS_TemplateDocTypesAvailable = "VS_TemplateDocTypesAvailable";
        #endregion Fields

        #region Public methods
        /// <summary>
        /// Sets the permission type before calling the base, so the value is in place when base
        /// initialization runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = PermissionType.PacketTemplates;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A missing id, or an id that loads no record, falls back to a new template.
            if (Request.QueryString["id"] == null || !_editTemplate.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                _editTemplate.AddNew();
                _isNew = true;
            }
            if (!IsPostBack)
            {
                // A fresh visit drops add-view ticks and a doc type list left from earlier visits
                // in this session.
                Session.Remove(Session_DocTypeState);
                ViewState.Remove(VS_TemplateDocTypes);
                DocTypeFieldCollection globalFields = new DocTypeFieldCollection();
                // Without any non-line-item global fields a template has no key field, so only the
                // "no object" panel and a back button are shown.
                if (!globalFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem))
                {
                    panelContent.Visible = false;
                    panelNoObject.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
                    return;
                }
                foreach (DocTypeField globalField in globalFields)
                {
                    // Values use the "N" Guid format (32 hex digits, no hyphens), which new
                    // Guid(string) parses back in CreateDocTypesAvailable and ibApply_Click.
                    listDocTypeField.Items.Add(new ListItem(
                        globalField.Name, globalField.Id.Value.ToString("N")));
                }
                // New templates start enabled with no system field; for them the drop-down keeps
                // its first entry as the key field.
                if (_isNew)
                {
                    cbEnableProcess.Checked = true;
                    cbEnableSystemField.Checked = false;
                }
                else
                {
                    cbEnableProcess.Checked = _editTemplate.Enabled.Value;
                    SystemField systemField = new SystemField();
                    // The system-field checkbox reflects whether a system field record exists for
                    // this template, not a flag on the template.
                    if (systemField.LoadByPacketTemplate(_editTemplate.Id.Value))
                    {
                        cbEnableSystemField.Checked = true;
                        panelSystemFieldName.Visible = true;
                        textSystemFieldName.Text = systemField.Name;
                    }
                    textName.Text = _editTemplate.Name;
                    textDescription.Text = _editTemplate.Description;
                    listDocTypeField.SelectedValue = _editTemplate.KeyDocTypeFieldId.Value.ToString("N");
                    // LoadDocTypes must run before CreateDocTypesAvailable, which excludes doc
                    // types already in the template.
                    LoadDocTypes();
                }
                CreateDocTypesAvailable();
                BindGrid(gvDocTypes, TemplateDocTypes);
            }
            else
            {
                // On postback the lists come from ViewState rather than the database, so reorders,
                // removals and additions made before Apply are kept.
                if (Session[Session_DocTypeState] != null)
                {
                    DocTypeState =
                        (Dictionary<Guid, bool>)Session[Session_DocTypeState];
                }
                if (ViewState[VS_TemplateDocTypes] != null)
                {
                    TemplateDocTypes = ViewState[VS_TemplateDocTypes] as
                        List<TemplateDocType>;
                }
                if (ViewState[VS_TemplateDocTypesAvailable] != null)
                {
                    TemplateDocTypesAvailable = ViewState[VS_TemplateDocTypesAvailable] as
                        List<TemplateDocType>;
                }
            }
            // Hidden on every request; ibApply_Click runs after Load and shows it again only when
            // validation fails.
            panelError.Visible = false;
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Rebuilds the available list from the selected key field. Example: if the field is
        /// present in doc types A, B and C and the template holds B, the available list becomes A
        /// and C.
        /// </summary>
        private void CreateDocTypesAvailable()
        {
            TemplateDocTypesAvailable.Clear();
            DocTypeCollection myDocTypes = new DocTypeCollection();
            // Parses the selected drop-down value, so the key-field list must already be filled.
            if (myDocTypes.LoadByGlobalFieldPresence(new Guid(listDocTypeField.SelectedValue)))
            {
                foreach (DocType docType in myDocTypes)
                {
                    TemplateDocType match = TemplateDocTypes.Find(
                        FindByDocTypeIdPredicate(docType.Id.Value));
                    if (match == null)
                    {
                        // Newly offered doc types default to not required for completion and
                        // lookup enabled.
                        TemplateDocTypesAvailable.Add(new TemplateDocType(
                            docType.Id.Value, docType.Name,
                            docType.UpToCatalogByCatalogId.Name,
                            false, true));
                    }
                }
            }
            // Stored so later postbacks and the add view see this list.
            ViewState.Add(VS_TemplateDocTypesAvailable, TemplateDocTypesAvailable);
        }

        /// <summary>
        /// Reads the saved rows into TemplateDocTypes in the order the collection returns them,
        /// carrying each row's flags and its record Id.
        /// </summary>
        private void LoadDocTypes()
        {
            TemplateDocTypes = new List<TemplateDocType>();
            PacketTemplateDocTypeCollection myDocTypes = new PacketTemplateDocTypeCollection();
            myDocTypes.LoadByPacketTemplate(_editTemplate.Id.Value);
            foreach (PacketTemplateDocType myDocType in myDocTypes)
            {
                TemplateDocType templateDocType = new TemplateDocType(
                    myDocType.DocTypeId.Value,
                    myDocType.UpToDocTypeByDocTypeId.Name,
                    myDocType.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                    myDocType.RequiredForCompletion.Value,
                    myDocType.LookupFieldValues.Value);
                templateDocType.Id = myDocType.Id.Value;
                TemplateDocTypes.Add(templateDocType);
            }
        }

        /// <summary>
        /// Matches on DocTypeId only, which is the same identity TemplateDocType.Equals uses.
        /// </summary>
        private static System.Predicate<TemplateDocType> FindByDocTypeIdPredicate(Guid docTypeId)
        {
            return delegate(TemplateDocType templateDocType) { return templateDocType.DocTypeId ==
                                                               docTypeId; };
        }
                      
        /// <summary>
        /// Binds either grid with DocTypeId as the data key; the row command and RowDataBound
        /// handlers read ids back through DataKeys.
        /// </summary>
        private void BindGrid(GridViewWithPageInfo gv, List<TemplateDocType> docTypes)
        {
            gv.DataKeyNames = new string[] { "DocTypeId" };
            gv.DataSource = docTypes;
            gv.DataBind(docTypes.Count);
            // Only binding the template grid persists TemplateDocTypes and refreshes the primary
            // list; the available list is persisted where it changes.
            if (gv == gvDocTypes)
            {
                ViewState[VS_TemplateDocTypes] = TemplateDocTypes;
                PopulatePrimaryDocTypeList();
            }
        }

        /// <summary>
        /// Populates the to-primary doctype list to reflect the packet's template doctype dictionary.
        /// </summary>
        protected void PopulatePrimaryDocTypeList()
        {
            // Remembers the current choice before clearing, so a rebuild after a reorder or add
            // keeps the primary doc type if it is still in the list.
            string primaryDocTypeValueIfPostBack = null;
            if (listPrimaryDocType.Items.Count > 0)
            {
                primaryDocTypeValueIfPostBack = listPrimaryDocType.SelectedValue;
                listPrimaryDocType.Items.Clear();
            }
            foreach (TemplateDocType docType in TemplateDocTypes)
            {
                // Shown as "Catalog::DocType", with the "N"-format DocTypeId as value.
                listPrimaryDocType.Items.Add(new ListItem(docType.CatalogName + "::" + docType.Name, docType.DocTypeId.ToString("N")));
                // refresh selection list on edits
                if (!IsPostBack && !_isNew)
                {
                    // On the first view of an existing template, preselects its stored primary doc
                    // type.
                    if (docType.DocTypeId == _editTemplate.PrimaryDocTypeId.Value)
                    {
                        listPrimaryDocType.SelectedValue = docType.DocTypeId.ToString("N");
                        continue;
                    }
                }
                // repopulate grid on postback
                if (IsPostBack && !string.IsNullOrEmpty(primaryDocTypeValueIfPostBack))
                {
                    ListItem myListItem = listPrimaryDocType.Items.FindByValue(primaryDocTypeValueIfPostBack);
                    if (myListItem != null)
                    {
                        listPrimaryDocType.SelectedValue = primaryDocTypeValueIfPostBack;
                    }
                }
            }
            // Hidden when the template has no doc types, since there is nothing to pick.
            panelPrimaryDocType.Visible = listPrimaryDocType.Items.Count > 0;
        }

        /// <summary>
        /// Update the page's DocTypeState based on existing checkbox values.
        /// </summary>
        protected void UpdateDocTypeState()
        {
            // Reads only the rows on the current page of the available grid; ticks from other
            // pages stay as they are in DocTypeState.
            foreach (GridViewRow row in gvDocTypesAvailable.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // The data key is a Guid; it is parsed back from its string form.
                    Guid id = new Guid(gvDocTypesAvailable.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox cb = row.FindControl("checkAddDocType") as CheckBox;
                    if (cb != null)
                    {
                        if (!DocTypeState.ContainsKey(id))
                            DocTypeState.Add(id, cb.Checked);
                        else
                            DocTypeState[id] = cb.Checked;
                    }
                }
            }
            // Writes the whole dictionary back to Session under the same key.
            Session.Add(Session_DocTypeState, DocTypeState);
        }
        #endregion Private methods

        #region Event handlers
        protected void gvDocTypes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Position in the full list, used to hide Up on the first item and Down on the
                // last item across pages; DataItemIndex plays the same role for the checkboxes.
                int dataRowIndex = e.Row.RowIndex + gvDocTypes.PageIndex * gvDocTypes.PageSize;
                CheckBox cb = e.Row.FindControl("cbRequired") as CheckBox;
                if (cb != null)
                {
                    cb.Checked = TemplateDocTypes[e.Row.DataItemIndex].RequiredForCompletion;
                }

                CheckBox lookupCheck = e.Row.FindControl("cbLookup") as CheckBox;
                if (lookupCheck != null)
                {
                    lookupCheck.Checked = TemplateDocTypes[e.Row.DataItemIndex].LookupFieldValues;
                }

                ImageButton imgUp = e.Row.FindControl("ibMoveItemUp") as ImageButton;
                // The page-relative row index is the command argument, because gvDocTypes.DataKeys
                // holds keys only for the rows on the current page.
                imgUp.CommandArgument = e.Row.RowIndex.ToString();
                if (dataRowIndex == 0)
                    imgUp.Visible = false;
                ImageButton imgDown = e.Row.FindControl("ibMoveItemDown") as ImageButton;
                imgDown.CommandArgument = e.Row.RowIndex.ToString();
                if (dataRowIndex == TemplateDocTypes.Count - 1)
                    imgDown.Visible = false;
                ImageButton imgRemove = e.Row.FindControl("ibRemove") as ImageButton;
                imgRemove.CommandArgument = e.Row.RowIndex.ToString();
            }
        }

        protected void gvDocTypes_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int myIndex = 0;
            // A non-numeric argument ends the handler without changes.
            if (!int.TryParse(e.CommandArgument.ToString(), out myIndex))
                return;
            // Turns the row index into the DocTypeId, so the commands below locate the item by id
            // rather than by position.
            Guid id = (Guid)gvDocTypes.DataKeys[myIndex].Value;
            switch (e.CommandName)
            {
                // Swaps the item with its predecessor while copying the list. Example: [A,B,C]
                // moving C up: A is held; at B, A is written and B is held; at C, C then B are
                // written, giving [A,C,B].
                case "Up":
                    List<TemplateDocType> newListUp = new List<TemplateDocType>();
                    TemplateDocType lastAddedDocType = null;
                    foreach (TemplateDocType templateDocType in TemplateDocTypes)
                    {
                        if (templateDocType.DocTypeId == id)
                        {
                            newListUp.Add(templateDocType);
                            if (lastAddedDocType != null)
                                newListUp.Add(lastAddedDocType);
                            lastAddedDocType = null;
                            continue;
                        }
                        if (lastAddedDocType != null)
                            newListUp.Add(lastAddedDocType);
                        lastAddedDocType = templateDocType;
                    }
                    if (lastAddedDocType != null)
                        newListUp.Add(lastAddedDocType);
                    TemplateDocTypes = newListUp;
                    BindGrid(gvDocTypes, TemplateDocTypes);
                    break;
                // Holds the matched item and writes it right after the next one. Example: [A,B,C]
                // moving A down: A is held, B is written then A, then C, giving [B,A,C].
                case "Down":
                    List<TemplateDocType> newListDown = new List<TemplateDocType>();
                    TemplateDocType tddd = null;
                    foreach (TemplateDocType templateDocType in TemplateDocTypes)
                    {
                        if (templateDocType.DocTypeId == id)
                        {
                            tddd = templateDocType;
                            continue;
                        }
                        newListDown.Add(templateDocType);
                        if (tddd != null)
                        {
                            newListDown.Add(tddd);
                            tddd = null;
                        }
                    }
                    TemplateDocTypes = newListDown;
                    BindGrid(gvDocTypes, TemplateDocTypes);
                    break;
                // The removed doc type goes back to the available list with its current flags, so
                // it can be added again.
                case "Remove":
                    List<TemplateDocType> newListRemove = new List<TemplateDocType>();
                    foreach (TemplateDocType templateDocType in TemplateDocTypes)
                    {
                        if (templateDocType.DocTypeId == id)
                        {
                            TemplateDocTypesAvailable.Add(templateDocType);
                            continue;
                        }
                        newListRemove.Add(templateDocType);
                    }
                    TemplateDocTypes = newListRemove;
                    BindGrid(gvDocTypes, TemplateDocTypes);
                    break;
            }

            // Persists the available list, since Remove may have changed it.
            ViewState.Add(VS_TemplateDocTypesAvailable, TemplateDocTypesAvailable);
            BindGrid(gvDocTypes, TemplateDocTypes);
        }

        /// <summary>
        /// event handler for gvDocTypes.PageIndexChanging event.
        /// saves any changes made by user adjusting IsRequired checkboxes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvDocTypes_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Copies checkbox values from the rows about to be replaced into TemplateDocTypes;
            // otherwise changes on the current page would be lost when the new page binds.
            SaveRequiredForCompletionValues();
            SaveLookupValues();
            gvDocTypes.PageIndex = e.NewPageIndex;
            BindGrid(gvDocTypes, TemplateDocTypes);
        }

        protected void gvDocTypesAvailable_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            //if not a data row, do not handle any data
            if (e.Row.RowType != DataControlRowType.DataRow)
                return;

            // Re-applies any tick remembered for this doc type, so paging back shows earlier
            // selections.
            Guid docTypeID = (Guid)gvDocTypesAvailable.DataKeys[e.Row.RowIndex][0];
            if (DocTypeState.ContainsKey(docTypeID))
            {
                CheckBox cb = e.Row.FindControl("checkAddDocType") as CheckBox;
                if (cb != null)
                {
                    cb.Checked = DocTypeState[docTypeID];
                }
            }
        }

        protected void gvDocTypesAvailable_PageIndexChanging(object sender,
           GridViewPageEventArgs e)
        {
            // Captures ticks on the page being left before the grid rebinds to the new page.
            UpdateDocTypeState();
            gvDocTypesAvailable.PageIndex = e.NewPageIndex;
            BindGrid(gvDocTypesAvailable, TemplateDocTypesAvailable);
        }

        /// <summary>
        /// A new key field empties the template's doc types, so every doc type matching the new
        /// field becomes available.
        /// </summary>
        protected void listDocTypeField_SelectedIndexChanged(object sender, EventArgs e)
        {
            TemplateDocTypes.Clear();
            CreateDocTypesAvailable();
            BindGrid(gvDocTypes, TemplateDocTypes);
        }

        /// <summary>
        /// loads TemplateDocTypes.RequiredForCompletion values using current formvalues
        /// invoked on paging of the template doctype grid and before saving
        /// </summary>
        private void SaveRequiredForCompletionValues()
        {
            // DataItemIndex maps each visible row to its position in the full TemplateDocTypes
            // list, so only the current page's entries change.
            foreach (GridViewRow gvr in gvDocTypes.Rows)
            {
                CheckBox cb = gvr.FindControl("cbRequired") as CheckBox;
                if (cb != null)
                    TemplateDocTypes[gvr.DataItemIndex].RequiredForCompletion = cb.Checked;
            }
        }

        private void SaveLookupValues()
        {
            foreach (GridViewRow gvr in gvDocTypes.Rows)
            {
                CheckBox cb = gvr.FindControl("cbLookup") as CheckBox;
                if (cb != null)
                    TemplateDocTypes[gvr.DataItemIndex].LookupFieldValues = cb.Checked;
            }
        }

        /// <summary>
        /// When the system field is switched on with a blank name, proposes the template name plus
        /// a resource suffix within MaxLength. Example: MaxLength 50, 10-character suffix and a
        /// 45-character name give 55 &gt; 50, so the first 40 characters of the name plus the
        /// suffix are used.
        /// </summary>
        protected void cbEnableSystemField_CheckedChanged(object sender, EventArgs e)
        {
            panelSystemFieldName.Visible = cbEnableSystemField.Checked;
            if (cbEnableSystemField.Checked && textSystemFieldName.Text.Trim().Length == 0)
            {
                string suffix = (string)GetLocalResourceObject("SR_DefaultSystemFieldNameSuffix");
                if (textName.Text.Trim().Length + suffix.Length > textSystemFieldName.MaxLength)
                {
                    textSystemFieldName.Text = textName.Text.Trim().Substring(0,
                        textSystemFieldName.MaxLength - suffix.Length) + suffix;
                }
                else
                {
                    textSystemFieldName.Text = textName.Text + suffix;
                }
            }
        }
        /// <summary>
        /// Opens the add view from a clean state: ticks are dropped from Session, paging resets and
        /// every checkbox on the first page is cleared.
        /// </summary>
        protected void ibAddDocType_Click(object sender, ButtonEventArgs e)
        {
            //clear session variable
            Session.Remove(Session_DocTypeState);
            gvDocTypesAvailable.PageIndex = 0;
            BindGrid(gvDocTypesAvailable, TemplateDocTypesAvailable);
            foreach (GridViewRow gvr in gvDocTypesAvailable.Rows)
            {
                CheckBox cb = gvr.FindControl("checkAddDocType") as CheckBox;
                cb.Checked = false;
            }

            // Index 1 is the add-doc-type view; index 0 is the template form.
            mainView.ActiveViewIndex = 1;
        }
        protected void ibAddDocTypeApply_Click(object sender, ButtonEventArgs e)
        {
            //when user chooses "apply", we have to loop through all available doctypes
            // to determine which ones are marked "selected", then move them to the
            // template's doctype list.
            UpdateDocTypeState();
            // Ticks come from DocTypeState after the current page is merged in, so selections made
            // on any page are added.
            List<TemplateDocType> addTheseDocTypes = new List<TemplateDocType>();
            foreach (TemplateDocType
                templateDocType in TemplateDocTypesAvailable)
            {
                if (DocTypeState.ContainsKey(templateDocType.DocTypeId) &&
                    DocTypeState[templateDocType.DocTypeId])
                {
                    // Copies are made so the available list is not changed while it is enumerated.
                    addTheseDocTypes.Add(new TemplateDocType(templateDocType.DocTypeId,
                                    templateDocType.Name, templateDocType.CatalogName,
                                    templateDocType.RequiredForCompletion,
                                    templateDocType.LookupFieldValues));
                }
            }
            foreach (TemplateDocType templateDocType in addTheseDocTypes)
            {
                TemplateDocTypes.Add(templateDocType);
                // List.Remove finds the original through Equals, which compares DocTypeId only, so
                // removing the copy removes the matching available entry.
                TemplateDocTypesAvailable.Remove(templateDocType);
            }
            ViewState.Add(VS_TemplateDocTypesAvailable, TemplateDocTypesAvailable);
            BindGrid(gvDocTypes, TemplateDocTypes);
            mainView.ActiveViewIndex = 0;
        }
        protected void ibAddDocTypeCancel_Click(object sender, ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }
        /// <summary>
        /// Checks run in order: name present, at least one doc type, valid system field name,
        /// unique name, and primary doc type unchanged when approval steps exist; the first failure
        /// shows a message and stops without saving.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            if (string.IsNullOrEmpty(textName.Text.Trim()))
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideTemplateName").ToString();
                panelError.Visible = true;
                return;
            }
            if (TemplateDocTypes.Count == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_SelectDocType").ToString();
                panelError.Visible = true;
                return;
            }
            // Accepts one or more word characters, underscores, hyphens, dots or spaces.
            Regex systemFieldNameRegex = new Regex(@"^[\w_\-\.\ ]+$");
            if (cbEnableSystemField.Checked &&
                !systemFieldNameRegex.Match(textSystemFieldName.Text).Success)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideValidSystemFieldName").ToString() +
                    "<br />" + GetLocalResourceObject("SR_NameConsistsOf").ToString();
                panelError.Visible = true;
                return;
            }
            //do the insert/updated of the Packet Template and related records.
            Guid templateId = Guid.Empty;
            PacketTemplateCollection myCollection = new PacketTemplateCollection();
            // A new template passes Guid.Empty as the id to exclude from the name check.
            if (_editTemplate.Id.HasValue)
                templateId = _editTemplate.Id.Value;
            if (myCollection.LoadByNameWithExclusion(
                textName.Text.Trim(), templateId))
            {
                labelError.Text = GetLocalResourceObject("SR_PacketNameExists").ToString();
                panelError.Visible = true;
                return;
            }
            // Safe to parse here because TemplateDocTypes is non-empty, so the primary list has
            // items.
            Guid primaryDocTypeID = new Guid(listPrimaryDocType.SelectedValue);
            // Once approval process steps refer to the template, its primary doc type is fixed.
            if (!_isNew && _editTemplate.ApprovalProcessStepCollectionByPacketTemplateId.Count > 0)
            {
                if (_editTemplate.PrimaryDocTypeId.Value != primaryDocTypeID)
                {
                    labelError.Text = GetLocalResourceObject("SR_CannotChangePrimayDocTypePacketOnAP").ToString();
                    panelError.Visible = true;
                    return;
                }
            }
            _editTemplate.KeyDocTypeFieldId = new Guid(listDocTypeField.SelectedValue);
            _editTemplate.PrimaryDocTypeId = primaryDocTypeID;
            _editTemplate.Enabled = cbEnableProcess.Checked;
            _editTemplate.Name = textName.Text.Trim();
            _editTemplate.Description = textDescription.Text.Trim();
            // Existing doc type rows are marked deleted and all rows are recreated from
            // TemplateDocTypes, so removals and the new order are saved.
            if (!_isNew)
                _editTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.MarkAllAsDeleted();
            // The template is saved first, then the rebuilt child rows in a second save.
            _editTemplate.Save();
            // Collects the current page's checkbox values, which are not yet in TemplateDocTypes.
            SaveRequiredForCompletionValues();
            SaveLookupValues();
            // ItemOrder follows list position from zero: three doc types get 0, 1 and 2.
            int itemOrder = -1;
            foreach (TemplateDocType docType in TemplateDocTypes)
            {
                itemOrder++;
                PacketTemplateDocType myDocType =
                    _editTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.AddNew();
                myDocType.ItemOrder = itemOrder;
                myDocType.DocTypeId = docType.DocTypeId;
                myDocType.RequiredForCompletion = docType.RequiredForCompletion;
                myDocType.LookupFieldValues = docType.LookupFieldValues;
            }
            _editTemplate.Save();
            _editTemplate.CreateWorkflowServiceEventToUpdatePacketCompletionTable();
            SystemField systemField = new SystemField();
            if (cbEnableSystemField.Checked)
            {
                // A new template, or an existing one without a system field, gets a new record;
                // otherwise the loaded record is updated.
                if (_isNew || !systemField.LoadByPacketTemplate(
                    _editTemplate.Id.Value))
                {
                    systemField.AddNew();
                }
                systemField.PacketTemplateId = _editTemplate.Id.Value;
                systemField.Name = textSystemFieldName.Text.Trim();
                systemField.FieldTypeEnum = SystemField.TypeOfField.PacketCompletionStatus;
                systemField.Save();
            }
            else if (systemField.LoadByPacketTemplate(
                _editTemplate.Id.Value))
            {
                systemField.MarkAsDeleted();
                systemField.Save();
            }
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
        }
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
        }

        /// <summary>
        /// Overrides the base hook with no session parameters to clear.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion Event handlers

        #region TemplateDocType class declaration
        /// <summary>
        /// Serializable so lists of this type can be stored in ViewState between postbacks.
        /// </summary>
        [Serializable]
        private class TemplateDocType : IEquatable<TemplateDocType>
        {
            public TemplateDocType() { }

            public TemplateDocType(Guid docTypeId,
                string name, string catalogName,
                bool requiredForCompletion, bool lookupFieldValues)
            {
                DocTypeId = docTypeId;
                Name = name;
                CatalogName = catalogName;
                RequiredForCompletion = requiredForCompletion;
                LookupFieldValues = lookupFieldValues;
            }

            /// <summary>
            /// Record Id of a saved template doc type row; stays Guid.Empty for doc types added on
            /// this page.
            /// </summary>
            private Guid _Id = Guid.Empty;
            public Guid Id
            {
                set { _Id = value; }
                get { return _Id; }
            }
            private Guid _DocTypeId = Guid.Empty;
            public Guid DocTypeId
            {
                set { _DocTypeId = value; }
                get { return _DocTypeId; }
            }
            private string _Name = "";
            public string Name
            {
                set { _Name = value; }
                get { return _Name; }
            }
            private string _Description = "";
            public string Description
            {
                set { _Description = value; }
                get { return _Description; }
            }
            private string _CatalogName = "";
            public string CatalogName
            {
                set { _CatalogName = value; }
                get { return _CatalogName; }
            }
            private bool _RequiredForCompletion = false;
            public bool RequiredForCompletion
            {
                set { _RequiredForCompletion = value; }
                get { return _RequiredForCompletion; }
            }
            /// <summary>
            /// Defaults to true, matching the defaults CreateDocTypesAvailable uses.
            /// </summary>
            private bool _LookupFieldValues = true;
            public bool LookupFieldValues
            {
                set { _LookupFieldValues = value; }
                get { return _LookupFieldValues; }
            }

            #region IEquatable<TemplateDocType> Members

            /// <summary>
            /// Two entries are equal when their DocTypeId matches, whatever their names, flags or
            /// Id.
            /// </summary>
            public bool Equals(TemplateDocType other)
            {
                if (this.DocTypeId == other.DocTypeId)
                    return true;
                return false;
            }
            #endregion

        }
        #endregion TemplateDocType class declaration
    }
}
