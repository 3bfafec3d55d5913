/*
 * Edits the ordered list of items used to build folder paths, and the one used to build file
 * names, for a single document type, along with the switches and replacement text that go with
 * them. OnInit loads the document type from the id supplied by the base page. On the first request
 * OnLoad reads both item lists from the database; on postbacks it restores them from view state.
 * The add buttons and grid row commands change only these in-memory lists, and each change ends in
 * DataBindGrids, which rebinds the grids, rebuilds the example previews and writes the lists back
 * to view state. Apply checks the text settings, then takes a per-document-type lock, deletes
 * removed rows, renumbers and saves the remaining items, saves the document type and redirects to
 * the document type list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    /// Admin page whose editing state between requests is the two item lists kept in view state;
    /// nothing reaches the database until ibApply_Click runs, so Cancel or leaving the page
    /// discards every list edit.
    /// </summary>
    public class AdminDocTypeFolderFileBuilding : DocTypeAdminForAnyCatalogBasePage
    {
        // PROPERTIES **********************************************************************

        // controls
        // ---------------------------------------------
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelFFB;
        protected Label Label1;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label2;
        protected Label labelCatalogDescription;
        protected Label Label4;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label6;
        protected Label labelDocTypeDescription;
        protected CheckBox checkFolderEnabled;
        protected CheckBox checkFileEnabled;
        protected CheckBox checkAllowUsersToBypassInDocProps;
        protected CheckBox checkAllowUsersToBypassForClipboardCut;
        protected Label Label5;
        protected TextBox textInvalidCharacter;
        protected HtmlGenericControl labelInvalidCharacterError;
        protected Label Label7;
        protected TextBox textFolderEmptyField;
        protected HtmlGenericControl labelFolderEmptyFieldError;
        protected Label Label8;
        /// <summary>
        /// Folder grid; its columns are added in code by AddGridColumns, and each row's remove and
        /// move buttons are wired up in gvFolderItems_RowDataBound.
        /// </summary>
        protected GridViewWithPageInfo gvFolderItems;
        protected Label labelFolderItemType;
        protected DropDownList dlFolderItemType;
        protected HtmlGenericControl spanFolderField;
        protected DropDownList dlFolderFields;
        protected DropDownList dlFolderDateFieldPortion;
        protected CheckBox checkFolderUseSubString;
        protected HtmlGenericControl spanFolderUseSubString;
        /// <summary>
        /// Count stored as NumFieldSubfolderChars on a new field folder item, read only while
        /// checkFolderUseSubString is checked and then required to be at least 1.
        /// </summary>
        protected Infragistics.Web.UI.EditorControls.WebNumericEditor wneFolderNumFieldSubfolderChars;
        protected HtmlGenericControl spanFolderText;
        protected TextBox textFolderText;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddFolderItem;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddNewFolderItem;
        protected HtmlGenericControl labelFolderItemError;
        protected HtmlGenericControl labelFolderExample;
        protected Label Label3;
        protected GridViewWithPageInfo gvFileItems;
        protected Label labelFileItemType;
        protected DropDownList dlFileItemType;
        protected HtmlGenericControl spanFileField;
        protected DropDownList dlFileFields;
        protected DropDownList dlFileDateFieldPortion;
        protected HtmlGenericControl spanFileText;
        protected TextBox textFileText;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddFileItem;
        protected HtmlGenericControl labelFileItemError;
        protected HtmlGenericControl labelFileExample;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        // fields
        // ---------------------------------------------
        private DocType _editDocType = new DocType();
        /// <summary>
        /// Folder items in grid order; on save each item's position becomes its ItemOrder. On
        /// postbacks the whole list is replaced by the copy in view state, so an edit survives only
        /// if DataBindGrids runs afterwards and stores the list again.
        /// </summary>
        private List<DocTypeFolderBuildItem> _folderDataSource =
            new List<DocTypeFolderBuildItem>();
        /// <summary>
        /// File name items in grid order; kept and saved the same way as _folderDataSource.
        /// </summary>
        private List<DocTypeFileBuildItem> _fileDataSource =
            new List<DocTypeFileBuildItem>();
        /// <summary>
        /// Filled only on the first request, to populate both field drop-downs; on postbacks it
        /// stays empty.
        /// </summary>
        private DocTypeFieldCollection _fieldDataSource =
            new DocTypeFieldCollection();
        /// <summary>
        /// Set from the field count in OnInit; when false, the Field item type is left out of both
        /// type lists.
        /// </summary>
        private bool _hasAtLeastOneField;

        // METHODS *************************************************************************

        // events
        // ---------------------------------------------
        protected override void OnInit(EventArgs e)
        {
            // base tasks
            base.OnInit(e);

            // initialize parms
            //------------------------
            if (_editDocTypeId == Guid.Empty)
            {
                // no guid was passed
                RemoveSessionParms();
                // With no id to edit, the user is sent back to the list. Response.Redirect(string)
                // ends the response by default, so the load below is not reached in that case.
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
            // Loaded in OnInit rather than OnLoad so the document type is available to OnLoad and
            // to every postback event handler.
            _editDocType.LoadByPrimaryKey(_editDocTypeId);

            DocTypeFieldCollection fieldCollection = new DocTypeFieldCollection();
            // Counts every field of the document type; only a positive count matters here.
            _hasAtLeastOneField = DocTypeFieldCollection.GetCountByDocType(_editDocType.Id.Value) > 0;
        }

        protected override void OnLoad(EventArgs e)
        {
            // base tasks
            base.OnLoad(e);

            // hide error labels when the page is loaded (not postback)
            labelInvalidCharacterError.Visible = false;
            // The error labels are hidden on every request, postbacks included. Click handlers run
            // after Load and show again only the label for the current failure, so an error
            // appears only on the request that caused it.
            labelFolderEmptyFieldError.Visible = false;
            labelFolderItemError.Visible = false;
            labelFileItemError.Visible = false;

            // binding tasks
            if (!IsPostBack)
            {
                // block carriage return
                textInvalidCharacter.Attributes.Add("onkeydown", "if(event.which || " +
                    "event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {" +
                    "return false;}}else {return true;}");
                // Client script that returns false when Enter (key code 13) is pressed, which
                // stops the key from submitting the form from these two settings boxes.
                textFolderEmptyField.Attributes.Add("onkeydown", "if(event.which || " +
                    "event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {" +
                    "return false;}}else {return true;}");
                // In the two item text boxes, Enter clicks the matching add button through its
                // ClientID instead, so Enter adds the typed text as an item.
                textFolderText.Attributes.Add("onkeydown", "if(event.which || " +
                    "event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {" +
                    "document.getElementById('" + ibAddFolderItem.ClientID + "').click();" +
                    "return false;}}else {return true;}");
                textFileText.Attributes.Add("onkeydown", "if(event.which || " +
                    "event.keyCode) {if ((event.which == 13) || (event.keyCode == 13)) {" +
                    "document.getElementById('" + ibAddFileItem.ClientID + "').click();" +
                    "return false;}}else {return true;}");

                // populate heading information
                // ---------------------------------------------
                labelCatalogName.Text = _editDocType.UpToCatalogByCatalogId.Name;
                // Each description row is hidden when its text is empty, so the page shows no
                // blank label.
                if (!string.IsNullOrEmpty(_editDocType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = _editDocType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }
                labelDocType.Text = _editDocType.Name;
                if (!string.IsNullOrEmpty(_editDocType.Description))
                {
                    labelDocTypeDescription.Text = _editDocType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                // initialize controls
                // ---------------------------------------------

                // doc type folder/file building boxes
                checkFolderEnabled.Checked = _editDocType.FolderBuildingEnabled.Value;
                // These flags and strings are copied into the controls only on the first request;
                // on postbacks the controls keep what the user entered, and Apply reads them back
                // from there.
                checkFileEnabled.Checked = _editDocType.FileBuildingEnabled.Value;
                checkAllowUsersToBypassInDocProps.Checked = _editDocType.AllowUserToBypassFolderFileBuilding.Value;
                checkAllowUsersToBypassForClipboardCut.Checked = _editDocType.AllowUserToBypassFolderFileBuildingForClipboardCut.Value;
                textInvalidCharacter.Text = _editDocType.FolderFileBuilderInvalidChar;
                textFolderEmptyField.Text = _editDocType.FolderEmptyFieldText;

                // default data sources from database
                DocTypeFolderBuildItemCollection currentFolderBuildItemCollection =
                    new DocTypeFolderBuildItemCollection();
                currentFolderBuildItemCollection.LoadCustom(_editDocType.Id.Value);
                // DetachEntity takes each row out of the collection, so repeatedly taking index 0
                // empties it and ends the loop. The detached entities become standalone items that
                // can go into view state and are attached to a new collection in Apply.
                while (currentFolderBuildItemCollection.Count > 0)
                {
                    DocTypeFolderBuildItem currentFolderBuildItem =
                        currentFolderBuildItemCollection.DetachEntity(currentFolderBuildItemCollection[0]);
                    _folderDataSource.Add(currentFolderBuildItem);
                }
                DocTypeFileBuildItemCollection currentFileBuildItemCollection =
                    new DocTypeFileBuildItemCollection();
                currentFileBuildItemCollection.LoadCustom(_editDocType.Id.Value);
                while (currentFileBuildItemCollection.Count > 0)
                {
                    DocTypeFileBuildItem currentFileBuildItem =
                        currentFileBuildItemCollection.DetachEntity(currentFileBuildItemCollection[0]);
                    _fileDataSource.Add(currentFileBuildItem);
                }

                // item types
                foreach (DocTypeFolderBuildItemType type in
                    Enum.GetValues(typeof(DocTypeFolderBuildItemType)))
                {
                    // NewFolder is never offered in the type list because it has its own button,
                    // and Field is offered only when the document type has fields. For example,
                    // with no fields the list holds every folder item type except NewFolder and
                    // Field.
                    if (type != DocTypeFolderBuildItemType.NewFolder)
                    {
                        if (type != DocTypeFolderBuildItemType.Field || _hasAtLeastOneField)
                        {
                            dlFolderItemType.Items.Add(new ListItem(type.ToLocalizedString(),
                                type.ToString()));
                        }
                    }
                }
                // DocumentType passes both filters above, so FindByValue always finds it. Because
                // it is preselected, the text and field inputs start hidden to match.
                dlFolderItemType.Items.FindByValue(DocTypeFolderBuildItemType.DocumentType.ToString()).Selected = true;
                spanFolderText.Visible = false;
                spanFolderField.Visible = false;
                foreach (DocTypeFileBuildItemType type in
                    Enum.GetValues(typeof(DocTypeFileBuildItemType)))
                {
                    // The file item list filters only Field; it has no NewFolder case.
                    if (type != DocTypeFileBuildItemType.Field || _hasAtLeastOneField)
                    {
                        dlFileItemType.Items.Add(new ListItem(type.ToLocalizedString(),
                            type.ToString()));
                    }
                }
                dlFileItemType.Items.FindByValue(DocTypeFileBuildItemType.DocumentType.ToString()).Selected = true;
                spanFileText.Visible = false;
                spanFileField.Visible = false;

                // fields available for folder/file names
                _fieldDataSource.LoadByDocTypeIdAndFieldType(_editDocType.Id.Value,
                    DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                // Both field drop-downs show each field's Name and carry its Id, which the add and
                // selection handlers turn back into a Guid.
                dlFolderFields.DataSource = _fieldDataSource;
                dlFolderFields.DataTextField = "Name";
                dlFolderFields.DataValueField = "Id";
                dlFolderFields.DataBind();
                dlFolderDateFieldPortion.Items.Clear();
                // The order of these entries matters: the add handlers read SelectedIndex, where
                // index 0 leaves ItemText empty and indexes 1, 2 and 3 store "(1)", "(2)" and
                // "(3)".
                dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_WholeDate").ToString());
                dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Year").ToString());
                dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Month").ToString());
                dlFolderDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Day").ToString());
                dlFileFields.DataSource = _fieldDataSource;
                dlFileFields.DataTextField = "Name";
                dlFileFields.DataValueField = "Id";
                dlFileFields.DataBind();
                dlFileDateFieldPortion.Items.Clear();
                dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_WholeDate").ToString());
                dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Year").ToString());
                dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Month").ToString());
                dlFileDateFieldPortion.Items.Add(GetLocalResourceObject("SR_Day").ToString());

                // set default value for wneFolderNumFieldSubfolderChars
                wneFolderNumFieldSubfolderChars.ValueInt = 2;

                // setup grids
                AddGridColumns();
                // The columns are added once on the first request. Binding must follow the loads
                // above, because DataBindGrids also saves the freshly loaded lists to view state
                // for later postbacks.
                DataBindGrids();
            }
            else
            {
                // get data sources from view state
                _folderDataSource = ViewState["_folderDataSource"] as List<DocTypeFolderBuildItem>;
                _fileDataSource = ViewState["_fileDataSource"] as List<DocTypeFileBuildItem>;
            }
            // The bypass option is usable only while folder or file building is checked in this
            // request's posted state. When it is disabled it is forced off, so Apply saves false
            // instead of a stale true.
            checkAllowUsersToBypassInDocProps.Enabled = checkFolderEnabled.Checked || checkFileEnabled.Checked;
            if (!checkAllowUsersToBypassInDocProps.Enabled)
            {
                checkAllowUsersToBypassInDocProps.Checked = false;
            }

            // Same rule for the clipboard cut bypass option.
            checkAllowUsersToBypassForClipboardCut.Enabled = checkFolderEnabled.Checked || checkFileEnabled.Checked;
            if (!checkAllowUsersToBypassForClipboardCut.Enabled)
            {
                checkAllowUsersToBypassForClipboardCut.Checked = false;
            }

            // set visibility
            spanFolderUseSubString.Visible = checkFolderUseSubString.Checked;
        }

        /// <summary>
        /// Builds one folder item of the selected type and appends it to the end of
        /// _folderDataSource. A validation failure shows labelFolderItemError and returns before
        /// DataBindGrids, leaving the list and grid as they were. The type is parsed
        /// case-insensitively from the enum name stored as the list value.
        /// </summary>
        protected void ibAddFolderItem_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // get the type
            DocTypeFolderBuildItemType type = (DocTypeFolderBuildItemType)
                Enum.Parse(typeof(DocTypeFolderBuildItemType), dlFolderItemType.SelectedValue,
                true);

            // handle based on the type
            if (type == DocTypeFolderBuildItemType.DocumentType)
            {
                // add the item
                DocTypeFolderBuildItem item = new DocTypeFolderBuildItem();
                item.AddNew();
                item.ItemTypeEnum = DocTypeFolderBuildItemType.DocumentType;
                item.DocTypeId = _editDocType.Id.Value;
                item.DocTypeFieldId = null;
                // The document type's current name is copied into the item when it is added.
                item.ItemText = _editDocType.Name;
                _folderDataSource.Add(item);
                
            }
            else if (type == DocTypeFolderBuildItemType.Field)
            {
                // field must be selected
                if (string.IsNullOrEmpty(dlFolderFields.SelectedValue))
                {
                    // An empty selected value means the field drop-down has no entries.
                    labelFolderItemError.InnerHtml = Server.HtmlEncode(
                        GetLocalResourceObject("SR_FieldListEmpty").ToString());
                    labelFolderItemError.Visible = true;

                    return;
                }

                // if using subfolder characters, they must be greater than zero
                if (checkFolderUseSubString.Checked && wneFolderNumFieldSubfolderChars.ValueInt < 1)
                {
                    labelFolderItemError.InnerHtml = Server.HtmlEncode(
                        GetLocalResourceObject("SR_SubFolderCharsGreaterZero").ToString());
                    labelFolderItemError.Visible = true;
                    wneFolderNumFieldSubfolderChars.Focus();

                    return;
                }

                // add the item
                DocTypeFolderBuildItem item = new DocTypeFolderBuildItem();
                item.AddNew();
                item.ItemTypeEnum = DocTypeFolderBuildItemType.Field;
                item.DocTypeId = _editDocType.Id.Value;
                item.DocTypeFieldId = new Guid(dlFolderFields.SelectedValue);
                item.ItemText = "";
                // The date portion list is visible only when the selected field is a Date field,
                // as set by dlFolderFields_SelectedIndexChanged. For any other field, or for index
                // 0, ItemText stays "". For example, picking the third entry (index 2) stores
                // "(2)".
                if (dlFolderDateFieldPortion.Visible)
                {
                    switch (dlFolderDateFieldPortion.SelectedIndex)
                    {
                        case 1:
                            item.ItemText = "(1)";
                            break;
                        case 2:
                            item.ItemText = "(2)";
                            break;
                        case 3:
                            item.ItemText = "(3)";
                            break;
                    }
                }
                // When the option is off, NumFieldSubfolderChars is left unset, and DataBindGrids
                // then shows no ", n" suffix for this item.
                if (checkFolderUseSubString.Checked)
                {
                    // add the characters too
                    item.NumFieldSubfolderChars = wneFolderNumFieldSubfolderChars.ValueInt;
                }
                _folderDataSource.Add(item);
            }
            else if (type == DocTypeFolderBuildItemType.Text)
            {
                // make sure no invalid characters are used
                char[] invalidChars = Path.GetInvalidFileNameChars();
                // The first character that cannot appear in a file name is reported. On Windows
                // this set includes both slash characters, so "A/B" is rejected with '/' and text
                // cannot add path levels. Empty text contains no such character and is accepted.
                int index = textFolderText.Text.IndexOfAny(invalidChars);
                if (index > -1)
                {
                    // found an invalid character
                    labelFolderItemError.InnerHtml = Server.HtmlEncode(
                        string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(),
                        textFolderText.Text[index]));
                    labelFolderItemError.Visible = true;

                    return;
                }

                // add the item
                DocTypeFolderBuildItem item = new DocTypeFolderBuildItem();
                item.AddNew();
                item.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                item.DocTypeId = _editDocType.Id.Value;
                item.ItemText = textFolderText.Text;
                item.DocTypeFieldId = null;
                _folderDataSource.Add(item);
            }
            // Runs after every successful branch; a type that matches no branch adds nothing but
            // still rebinds.
            DataBindGrids();
        }

        /// <summary>
        /// Appends a NewFolder item with no text and no field. These can sit anywhere in the list,
        /// but Apply drops any run of them left at the end before saving.
        /// </summary>
        protected void ibAddNewFolderItem_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // add the item
            DocTypeFolderBuildItem item = new DocTypeFolderBuildItem();
            item.AddNew();
            item.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
            item.DocTypeId = _editDocType.Id.Value;
            item.DocTypeFieldId = null;
            item.ItemText = "";
            _folderDataSource.Add(item);

            DataBindGrids();
        }

        /// <summary>
        /// Mirrors ibAddFolderItem_Click for file items, without the substring option; a failure
        /// shows labelFileItemError and returns before any change.
        /// </summary>
        protected void ibAddFileItem_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // get the type
            DocTypeFileBuildItemType type = (DocTypeFileBuildItemType)
                Enum.Parse(typeof(DocTypeFileBuildItemType), dlFileItemType.SelectedValue,
                true);

            // handle based on the type
            if (type == DocTypeFileBuildItemType.DocumentType)
            {
                // add the item
                DocTypeFileBuildItem item = new DocTypeFileBuildItem();
                item.AddNew();
                item.ItemTypeEnum = DocTypeFileBuildItemType.DocumentType;
                item.DocTypeId = _editDocType.Id.Value;
                item.DocTypeFieldId = null;
                item.ItemText = _editDocType.Name;
                _fileDataSource.Add(item);
                
            }
            else if (type == DocTypeFileBuildItemType.Field)
            {
                // field must be selected
                if (string.IsNullOrEmpty(dlFileFields.SelectedValue))
                {
                    labelFileItemError.InnerHtml = Server.HtmlEncode(
                        GetLocalResourceObject("SR_FieldListEmpty").ToString());
                    labelFileItemError.Visible = true;

                    return;
                }

                // add the item
                DocTypeFileBuildItem item = new DocTypeFileBuildItem();
                item.AddNew();
                item.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                item.DocTypeId = _editDocType.Id.Value;
                item.DocTypeFieldId = new Guid(dlFileFields.SelectedValue);
                item.ItemText = "";
                // Same date-portion mapping as for folder items: index 0 or a non-date field
                // leaves ItemText "", and indexes 1 to 3 store "(1)" to "(3)".
                if (dlFileDateFieldPortion.Visible)
                {
                    switch (dlFileDateFieldPortion.SelectedIndex)
                    {
                        case 1:
                            item.ItemText = "(1)";
                            break;
                        case 2:
                            item.ItemText = "(2)";
                            break;
                        case 3:
                            item.ItemText = "(3)";
                            break;
                    }
                }
                _fileDataSource.Add(item);
            }
            else if (type == DocTypeFileBuildItemType.Text)
            {
                // make sure no invalid characters are used
                char[] invalidChars = Path.GetInvalidFileNameChars();
                // The same file-name character check as for folder text, reporting the first
                // character that is not allowed.
                int index = textFileText.Text.IndexOfAny(invalidChars);
                if (index > -1)
                {
                    // found an invalid character
                    labelFileItemError.InnerHtml = Server.HtmlEncode(
                        string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(),
                        textFileText.Text[index]));
                    labelFileItemError.Visible = true;

                    return;
                }

                // add the item
                DocTypeFileBuildItem item = new DocTypeFileBuildItem();
                item.AddNew();
                item.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                item.DocTypeId = _editDocType.Id.Value;
                item.ItemText = textFileText.Text;
                item.DocTypeFieldId = null;
                _fileDataSource.Add(item);
            }
            DataBindGrids();
        }

        /// <summary>
        /// Both text settings are checked before any database work, so a failure changes nothing.
        /// Deletions are saved before the remaining items are renumbered and saved, and the
        /// document type settings are saved last, all while holding the lock.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // get a temporary handle for some controls
            string invalidChar = textInvalidCharacter.Text.Length > 0 ? textInvalidCharacter.Text[0].ToString() : "";
            string folderEmptyField = textFolderEmptyField.Text;

            // make sure no invalid characters are used
            char[] invalidChars = Path.GetInvalidFileNameChars();
            // IndexOfAny on "" returns -1, so an empty replacement character passes the check.
            int index = invalidChar.IndexOfAny(invalidChars);
            if (index > -1)
            {
                // found an invalid character
                labelInvalidCharacterError.InnerHtml = Server.HtmlEncode(
                    string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(),
                    invalidChar));
                labelInvalidCharacterError.Visible = true;

                return;
            }
            // The empty-field text is checked as a whole, and the first character that is not
            // allowed is reported.
            index = folderEmptyField.IndexOfAny(invalidChars);
            if (index > -1)
            {
                // found an invalid character
                labelFolderEmptyFieldError.InnerHtml = Server.HtmlEncode(
                    string.Format(GetLocalResourceObject("SR_NotValidCharacter").ToString(),
                    folderEmptyField[index]));
                labelFolderEmptyFieldError.Visible = true;

                return;
            }

            // if the user juggles with duplicate filing configurations in multiple browser tabs, we'll get an exception.
            // we need to lock folder building to prevent that.
            using (FilingConfigurationLock.Acquire(_editDocType.Id.Value))
            {
                // remove any new folder items left at the end of the folder list
                while (_folderDataSource.Count > 0 && _folderDataSource[_folderDataSource.Count - 1].ItemTypeEnum == DocTypeFolderBuildItemType.NewFolder)
                {
                    // Only trailing NewFolder items are removed. For example, [Field, NewFolder,
                    // NewFolder] becomes [Field], while a NewFolder between two other items is
                    // kept.
                    _folderDataSource.RemoveAt(_folderDataSource.Count - 1);
                }

                // update folder building items - remove any that are not in the current data source
                DocTypeFolderBuildItemCollection folderCollection =
                    new DocTypeFolderBuildItemCollection();
                // The database rows are reloaded so they can be compared with the list. A row is
                // kept only if some list item has an Id equal to the row's Id, and items without
                // an Id never match a row.
                folderCollection.LoadCustom(_editDocType.Id.Value);
                DocTypeFolderBuildItemCollection removeDocTypeFolderBuildItemCollection =
                        new DocTypeFolderBuildItemCollection();
                for (index = 0; index < folderCollection.Count; index ++)
                {
                    DocTypeFolderBuildItem current = folderCollection[index];

                    // search for the current one in the data source
                    if (_folderDataSource.FindIndex(delegate(DocTypeFolderBuildItem fbiToMatch)
                        { return fbiToMatch.Id.HasValue && fbiToMatch.Id.Value == current.Id.Value; }) == -1)
                    {
                        // not found - remove it
                        removeDocTypeFolderBuildItemCollection.AttachEntity(
                            folderCollection.DetachEntity(current));
                        // DetachEntity removes the row from folderCollection, so the index is
                        // stepped back to avoid skipping the next row. For example, with rows [A,
                        // B, C] and B gone from the list, B is detached at index 1, leaving [A,
                        // C], and the loop then reads C at index 1.
                        index --;
                    }
                }
                if (removeDocTypeFolderBuildItemCollection.Count > 0)
                {
                    // Every row moved here is marked deleted and removed in a single save.
                    removeDocTypeFolderBuildItemCollection.MarkAllAsDeleted();
                    removeDocTypeFolderBuildItemCollection.Save();
                }

                // add new ones and update the old ones to ensure order is correct
                index = 0;
                // A fresh collection receives every list item, both the detached rows loaded
                // earlier and the new ones, with ItemOrder numbered 1..n by list position. For
                // example, [DocumentType, Field, Text] gets 1, 2, 3, so the stored order matches
                // the grid.
                folderCollection = new DocTypeFolderBuildItemCollection();
                foreach (DocTypeFolderBuildItem current in _folderDataSource)
                {
                    index++;
                    current.ItemOrder = index;
                    folderCollection.AttachEntity(current);
                }
                if (folderCollection.Count > 0)
                {
                    folderCollection.Save();
                }

                // update file building items - remove any that are not in the current data source
                DocTypeFileBuildItemCollection fileCollection =
                    new DocTypeFileBuildItemCollection();
                // The file items are reconciled the same way as the folder items, but without
                // trimming trailing items.
                fileCollection.LoadCustom(_editDocType.Id.Value);
                DocTypeFileBuildItemCollection removeDocTypeFileBuildItemCollection =
                        new DocTypeFileBuildItemCollection();
                for (index = 0; index < fileCollection.Count; index++)
                {
                    DocTypeFileBuildItem current = fileCollection[index];

                    // search for the current one in the data source
                    if (_fileDataSource.FindIndex(delegate(DocTypeFileBuildItem fbiToMatch)
                        { return fbiToMatch.Id.HasValue && fbiToMatch.Id.Value == current.Id.Value; }) == -1)
                    {
                        // not found - remove it
                        removeDocTypeFileBuildItemCollection.AttachEntity(
                            fileCollection.DetachEntity(current));
                        // Steps back after detaching, for the same reason as in the folder loop.
                        index--;
                    }
                }
                if (removeDocTypeFileBuildItemCollection.Count > 0)
                {
                    removeDocTypeFileBuildItemCollection.MarkAllAsDeleted();
                    removeDocTypeFileBuildItemCollection.Save();
                }

                // add new ones and update the old ones to ensure order is correct
                index = 0;
                // File items are renumbered 1..n in grid order before they are saved.
                fileCollection = new DocTypeFileBuildItemCollection();
                foreach (DocTypeFileBuildItem current in _fileDataSource)
                {
                    index++;
                    current.ItemOrder = index;
                    fileCollection.AttachEntity(current);
                }
                if (fileCollection.Count > 0)
                {
                    fileCollection.Save();
                }

                // save other settings
                _editDocType.FolderBuildingEnabled = checkFolderEnabled.Checked;
                // The document type settings come from the controls as posted; the bypass boxes
                // were already forced off in OnLoad when both building options are unchecked.
                _editDocType.FileBuildingEnabled = checkFileEnabled.Checked;
                _editDocType.AllowUserToBypassFolderFileBuilding = checkAllowUsersToBypassInDocProps.Checked;
                _editDocType.AllowUserToBypassFolderFileBuildingForClipboardCut = checkAllowUsersToBypassForClipboardCut.Checked;
                _editDocType.FolderFileBuilderInvalidChar = invalidChar;
                _editDocType.FolderEmptyFieldText = folderEmptyField;
                _editDocType.Save();
            }

            // redirect back to document type list
            RemoveSessionParms();
            // Reached only if every save above completed; the using block releases the lock even
            // if a save throws.
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Leaves without saving, so every change held in the view state lists is discarded.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // redirect back to document type list
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Shows the input that matches the chosen type: the field list for Field, the text box for
        /// Text, and neither for DocumentType. Field also re-runs the field handler so the date
        /// portion list matches the selected field.
        /// </summary>
        protected void dlFolderItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            spanFolderField.Visible = false;
            spanFolderText.Visible = false;

            // get the type
            DocTypeFolderBuildItemType type = (DocTypeFolderBuildItemType)
                Enum.Parse(typeof(DocTypeFolderBuildItemType), dlFolderItemType.SelectedValue,
                true);
            if (type == DocTypeFolderBuildItemType.Field)
            {
                // show the field list
                spanFolderField.Visible = true;
                
                // refresh date controls too
                dlFolderFields_SelectedIndexChanged(sender, e);
            }
            else if (type == DocTypeFolderBuildItemType.Text)
            {
                // show the text box
                spanFolderText.Visible = true;
            }
        }

        /// <summary>
        /// Loads the selected field on each change and shows the date portion list only for Date
        /// fields; the add handler reads that list only while it is visible.
        /// </summary>
        protected void dlFolderFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            dlFolderDateFieldPortion.Visible = false;

            // get the doc type field, if a datetype, show the date portion list
            Guid id = new Guid(dlFolderFields.SelectedValue);
            DocTypeField field = new DocTypeField();
            field.LoadByPrimaryKey(id);
            if (field.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                dlFolderDateFieldPortion.Visible = true;
            }
        }

        /// <summary>
        /// File counterpart of dlFolderFields_SelectedIndexChanged.
        /// </summary>
        protected void dlFileFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            dlFileDateFieldPortion.Visible = false;

            // get the doc type field, if a datetype, show the date portion list
            Guid id = new Guid(dlFileFields.SelectedValue);
            DocTypeField field = new DocTypeField();
            field.LoadByPrimaryKey(id);
            if (field.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                dlFileDateFieldPortion.Visible = true;
            }
        }

        /// <summary>
        /// File counterpart of dlFolderItemType_SelectedIndexChanged.
        /// </summary>
        protected void dlFileItemType_SelectedIndexChanged(object sender, EventArgs e)
        {
            spanFileField.Visible = false;
            spanFileText.Visible = false;

            // get the type
            DocTypeFileBuildItemType type = (DocTypeFileBuildItemType)
                Enum.Parse(typeof(DocTypeFileBuildItemType), dlFileItemType.SelectedValue,
                true);
            if (type == DocTypeFileBuildItemType.Field)
            {
                // show the field list
                spanFileField.Visible = true;

                // refresh date controls too
                dlFileFields_SelectedIndexChanged(sender, e);
            }
            else if (type == DocTypeFileBuildItemType.Text)
            {
                // show the text box
                spanFileText.Visible = true;
            }
        }

        /// <summary>
        /// CommandArgument holds the row index set in gvFolderItems_RowDataBound, which is used
        /// directly as a position in _folderDataSource. Commands whose argument is not a number
        /// return without rebinding.
        /// </summary>
        protected void gvFolderItems_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // get the index
            int index = 0;
            if (!int.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            // handle grid commands
            DocTypeFolderBuildItem item = null;
            // Command names are compared in lower case, so "Up" and "up" behave the same; an
            // unknown name changes nothing but still rebinds.
            switch (e.CommandName.ToLower())
            {
                case "remove":
                    // delete the item
                    _folderDataSource.RemoveAt(index);
                    break;
                case "up":
                    // move the row up
                    if (index > 0)
                    {
                        item = _folderDataSource[index];
                        _folderDataSource.RemoveAt(index);
                        // Moving up removes the item and reinserts it one place earlier; for
                        // example, index 2 in [A, B, C] gives [A, C, B]. Index 0 is left alone.
                        _folderDataSource.Insert(index - 1, item);
                    }
                    break;
                case "down":
                    // move the row down
                    if (index < _folderDataSource.Count - 1)
                    {
                        item = _folderDataSource[index];
                        _folderDataSource.RemoveAt(index);
                        // Moving down is skipped for the last item, so the insert position never
                        // goes past the end of the list.
                        _folderDataSource.Insert(index + 1, item);
                    }
                    break;
            }
            DataBindGrids();
        }
        /// <summary>
        /// File counterpart of gvFolderItems_RowCommand, working on _fileDataSource.
        /// </summary>
        protected void gvFileItems_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // get the index
            int index = 0;
            if (!int.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            // handle grid commands
            DocTypeFileBuildItem item = null;
            switch (e.CommandName.ToLower())
            {
                case "remove":
                    // delete the item
                    _fileDataSource.RemoveAt(index);
                    break;
                case "up":
                    // move the row up
                    if (index > 0)
                    {
                        item = _fileDataSource[index];
                        _fileDataSource.RemoveAt(index);
                        _fileDataSource.Insert(index - 1, item);
                    }
                    break;
                case "down":
                    // move the row down
                    if (index < _fileDataSource.Count - 1)
                    {
                        item = _fileDataSource[index];
                        _fileDataSource.RemoveAt(index);
                        _fileDataSource.Insert(index + 1, item);
                    }
                    break;
            }
            DataBindGrids();
        }

        /// <summary>
        /// Copies the row index into the three row buttons so RowCommand can find the item, hides
        /// Up on the first row and Down on the last, and replaces the ItemType cell with the
        /// localized type name.
        /// </summary>
        protected void gvFolderItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // ignore non data rows
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // initialize row command parms
            ImageButton ib = e.Row.FindControl("ibRemoveItem") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            ib = e.Row.FindControl("ibMoveItemUp") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            ib.Visible = true;
            if (e.Row.RowIndex == 0)
            {
                ib.Visible = false;
            }
            ib = e.Row.FindControl("ibMoveItemDown") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            ib.Visible = true;
            // The last row is found by comparing against the list count, so Down is hidden only on
            // the final item.
            if (e.Row.RowIndex == _folderDataSource.Count - 1)
            {
                ib.Visible = false;
            }

            // get a handle to the data item
            DocTypeFolderBuildItem item =
                e.Row.DataItem as DocTypeFolderBuildItem;

            // initialize bound columns
            e.Row.Cells[gvFolderItems.GetColumnIndexByHeaderText(
                GetLocalResourceObject("SR_ItemType").ToString())].Text =
                item.ItemTypeEnum.ToLocalizedString();
        }
        /// <summary>
        /// File counterpart of gvFolderItems_RowDataBound.
        /// </summary>
        protected void gvFileItems_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // ignore non data rows
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // initialize row command parms
            ImageButton ib = e.Row.FindControl("ibRemoveItem") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            ib = e.Row.FindControl("ibMoveItemUp") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            ib.Visible = true;
            if (e.Row.RowIndex == 0)
            {
                ib.Visible = false;
            }
            ib = e.Row.FindControl("ibMoveItemDown") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            ib.Visible = true;
            if (e.Row.RowIndex == _fileDataSource.Count - 1)
            {
                ib.Visible = false;
            }

            // get a handle to the data item
            DocTypeFileBuildItem item =
                e.Row.DataItem as DocTypeFileBuildItem;

            // initialize bound columns
            e.Row.Cells[gvFileItems.GetColumnIndexByHeaderText(
                GetLocalResourceObject("SR_ItemType").ToString())].Text =
                item.ItemTypeEnum.ToLocalizedString();
        }

        // methods
        // ---------------------------------------------
        private void AddGridColumns()
        {
            // add sort by item types
            BoundField column = new BoundField();
            // The folder grid gets three columns and the file grid two. The ItemType header text
            // comes from the same SR_ItemType resource that RowDataBound uses to find the column
            // whose text it overwrites with the localized name.
            column.DataField = "ItemType";
            column.HeaderText = GetLocalResourceObject("SR_ItemType").ToString();
            column.SortExpression = column.DataField;
            column.ItemStyle.Font.Bold = true;
            gvFolderItems.Columns.Add(column);

            // add sort by field names or strings
            column = new BoundField();
            column.DataField = "FieldNameOrText";
            column.HeaderText = GetLocalResourceObject("SR_FieldNameText").ToString();
            column.SortExpression = column.DataField;
            column.ItemStyle.Font.Bold = true;
            gvFolderItems.Columns.Add(column);

            // add sort by number of subfolder characters
            column = new BoundField();
            // The subfolder character count column exists only on the folder grid.
            column.DataField = "NumFieldSubfolderChars";
            column.HeaderText = GetLocalResourceObject("SR_FieldSubfolderCharacters").ToString();
            column.SortExpression = column.DataField;
            gvFolderItems.Columns.Add(column);

            // add sort by item types
            column = new BoundField();
            column.DataField = "ItemType";
            column.HeaderText = GetLocalResourceObject("SR_ItemType").ToString();
            column.SortExpression = column.DataField;
            column.ItemStyle.Font.Bold = true;
            gvFileItems.Columns.Add(column);

            // add sort by field names or strings
            column = new BoundField();
            column.DataField = "FieldNameOrText";
            column.HeaderText = GetLocalResourceObject("SR_FieldNameText").ToString();
            column.SortExpression = column.DataField;
            column.ItemStyle.Font.Bold = true;
            gvFileItems.Columns.Add(column);
        }

        /// <summary>
        /// Rebinds both grids, builds the two preview strings and stores both lists in view state.
        /// Storing them last is what carries list edits into the next postback.
        /// </summary>
        private void DataBindGrids()
        {
            // data bind the grids
            gvFolderItems.DataSource = _folderDataSource;
            gvFolderItems.DataBind(_folderDataSource.Count);
            gvFileItems.DataSource = _fileDataSource;
            gvFileItems.DataBind(_fileDataSource.Count);

            // folder/file path examples
            string base_Path = GetLocalResourceObject("SR_ExampleColon").ToString() + " " +
                _editDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath.Trim();
            // The preview starts from the resource prefix and the catalog's base path trimmed,
            // with a trailing backslash added when missing; for example, a base path of "C:\Docs"
            // becomes "C:\Docs\".
            if (!base_Path.EndsWith("\\"))
            {
                base_Path += "\\";
            }
            string combinedExample;
            foreach (DocTypeFolderBuildItem item in _folderDataSource)
            {
                if (item.ItemTypeEnum == DocTypeFolderBuildItemType.Field)
                {
                    string fieldName = item.FieldNameOrText;

                    // A field item with a character count shows it after a comma; for example,
                    // field Customer with 2 shows as "<Customer, 2>".
                    if (item.NumFieldSubfolderChars != null)
                    {
                        fieldName += ", " + item.NumFieldSubfolderChars.Value.ToString();
                    }

                    base_Path += "<" + fieldName + ">";
                }
                else
                {
                    // Items are joined with no separator between them.
                    base_Path += item.FieldNameOrText;
                }
            }
            // An empty list blanks the preview; otherwise a closing backslash is added. For
            // example, [Text "Archive", Field Customer] on "C:\Docs" gives
            // "...C:\Docs\Archive<Customer>\".
            if (_folderDataSource.Count == 0)
            {
                base_Path = "";
            }
            else
            {
                base_Path += "\\";
            }
            // HtmlEncode is required because the angle brackets around field names would otherwise
            // be read as markup.
            labelFolderExample.InnerHtml = Server.HtmlEncode(base_Path);
            // The file preview has no base path and adds ".pdf" only when there are items; for
            // example, [Field Invoice, Text "-x"] gives "<Invoice>-x.pdf", and an empty list gives
            // "".
            combinedExample = GetLocalResourceObject("SR_ExampleColon").ToString() + " ";
            foreach (DocTypeFileBuildItem item in _fileDataSource)
            {
                if (item.ItemTypeEnum == DocTypeFileBuildItemType.Field)
                {
                    combinedExample += "<" + item.FieldNameOrText + ">";
                }
                else
                {
                    combinedExample += item.FieldNameOrText;
                }
            }
            if (_fileDataSource.Count > 0)
            {
                combinedExample += ".pdf";
            }
            else
            {
                combinedExample = "";
            }
            labelFileExample.InnerHtml = Server.HtmlEncode(combinedExample);

            // update the view state data sources
            ViewState["_folderDataSource"] = _folderDataSource;
            // Both lists are written back on every bind; OnLoad reads these keys on the next
            // postback.
            ViewState["_fileDataSource"] = _fileDataSource;
        }

        // from CCSessionWebPage interface
        public override void RemoveSessionParms()
        {
            // remove any of our info from session
        }
    }
}
