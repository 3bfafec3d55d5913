/*
 * Shows and edits the index fields of one or more documents on a Web Forms page. The documents are
 * either stored documents or post-scan documents. OnInit restores per-user state from Session and
 * reads the document list from the query string. It stops with an error for mixed doc types, a
 * checkout by someone else or no view permission; otherwise it fills the catalog and doc type
 * lists and builds the field and AP group controls. OnLoad sets which buttons and options are
 * visible and runs commit or update based on the posted __EVENTTARGET. OnPreRender applies a
 * chosen ODBC lookup result to its field, and OnUnload writes state back to Session for the next
 * request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Infragistics.WebUI.WebDataInput;
using System.Web;
using System.Web.UI;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Actions
{
  public partial class DocumentProperties : SecurityBasePage
  {

    #region Controls
    protected Literal literalPagePostBack;
    protected HtmlGenericControl body;
    protected HtmlForm form1;
    protected ScriptManager scriptManager1;
    protected System.Web.UI.WebControls.Image iHideFrame;
    protected Label lblTitle;
    protected Panel uxMultiDocsLabelPanel;
    protected Label uxMultiDocsLabel;
    protected Panel uxErrorPanel;
    protected Label uxErrorLabel;
    protected Panel uxUpdateControlsPanel;
    protected CheckBox checkShowAllFields;
    protected Label lblUpdated;
    protected Panel panelListCatalog;
    protected Label lblCatalogPrefix;
    protected DropDownList listCatalog;
    protected Panel panelLblCatalog;
    protected Label lblCatalogPrefix2;
    protected Label lblCatalog;
    protected Label Label1;
    protected DropDownList listDocType;
    protected Table tblFields;
    protected HtmlGenericControl divKeyFieldLookup;
    protected System.Web.UI.WebControls.Image keyImage;
    protected LinkButton lbKeyFieldLookup;
    protected Panel panelAPGroups;
    protected Table tblAPGroups;
    protected CheckBox checkUseFilingRules;
    protected WebImageButton ibCommit;
    protected HtmlGenericControl bSeparator;
    protected WebImageButton ibUpdate;
    protected Label lblPleaseWait;
    protected Panel panelSystemFields;
    protected Table tblSystemFields;
    #endregion

    #region Variables
    /// <summary>
    /// Loaded in OnInit before anything else that needs it; its Id drives the theme, the permission
    /// lookups and the user's default doc type.
    /// </summary>
    User _currentUser;
    DocInfo _docInfo;
    /// <summary>
    /// Comes from the query string; _docInfo is set only when this list holds exactly one entry.
    /// </summary>
    List<DocInfo> _docInfoList;

    bool _isMulti = false;
    /// <summary>
    /// Post-scan documents always get true; stored documents take AllowDocMetaEdit from the unified
    /// permissions. It gates the extra doc types offered, the key lookup and the commit button.
    /// </summary>
    bool _canUpdate = false;

    /// <summary>
    /// These flags come from the runtime type of the first DocInfo. The checks are separate ifs, so
    /// more than one flag can be true.
    /// </summary>
    bool _isPostScan = false;
    bool _isCheckedOut = false;
    bool _isApprovalProcess = false;
    bool _isWorkQueue = false;
    bool _isBrowser = false;

    // Track whether or not this is a DocType change.  That changes when we process AutoCapture fields and if
    // labels are shown above fields (For ex: FirstName: [FirstName textboxvalue ])
    bool _isDocTypeChangeEvent = false;
    /// <summary>
    /// Holds the doc type id selected on the previous request, so OnInit can tell that the user
    /// switched doc types.
    /// </summary>
    private const string session_LastDocumentPropertiesDocTypeId = "session_LastDocumentPropertiesDocTypeId";

    /// <summary>
    /// Read in OnLoad together with _canUpdate; the key field lookup is shown only when all three
    /// are true.
    /// </summary>
    bool _keyFieldShowing = false;
    bool _hasVisibleFields = false;
    // Normally the current POST-back wouldn't be any original load.  However, it's possible to use the
    // back button on the browser which can make the current page call to load.  We want to be sensitive
    // to that and only RE-Open a folder window when the previous and current calls where both from the
    // initial loading of the page.
    //
    bool PreviousPageLoadWasInitialPageLoad = true; // First time we create page, it's also the inital page load.

    /// <summary>
    /// Its value is handed to SetViewStateKeyReservedForLoad on postbacks.
    /// </summary>
    private const string session_DocumentPropertiesViewStateKey = "session_DocumentPropertiesViewStateKey";

    Document _editDoc;
    List<Document> _editDocList;
    PostScanDocument _editPostScanDoc;
    List<PostScanDocument> _editPostScanDocList;
    PacketTemplate _packetTemplateForLookup;

    /// <summary>
    /// Stays null when Session has no primary grid type; passed to CanViewDocument.
    /// </summary>
    GridColumn.TypeOfGrid? gridType = null;

    /// <summary>
    /// Session key for the field-name to value dictionary loaded into LastCommitValuesByFieldName
    /// on every request.
    /// </summary>
    private const string session_DocumentPropertiesLastCommitValues = "session_DocumentPropertiesLastCommitValues";

    #endregion
    /// <summary>
    /// Restores Session state, validates the requested documents, then fills the lists and builds
    /// the dynamic fields. The fields are built here so they exist before postback data and events
    /// are processed.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      // The reserved view-state key is handed over before base.OnInit runs, and only on postbacks;
      // a first load starts without it.
      if (IsPostBack && Session[session_DocumentPropertiesViewStateKey] != null)
      {
        SetViewStateKeyReservedForLoad(Session[session_DocumentPropertiesViewStateKey] as string);
      }

      base.OnInit(e);

      Anthem.Manager.Register(this);

      // On a first load the stored dates are dropped, so values from an earlier visit are not
      // reused.
      if (IsPostBack && Session[sessionReadOnlyAutoCaptureDateFieldsValuesByName] != null)
      {
        readOnlyAutoCaptureDateFieldValuesByName = (Dictionary<string, string>)Session[sessionReadOnlyAutoCaptureDateFieldsValuesByName];
      }
      else
      {
        Session.Remove(sessionReadOnlyAutoCaptureDateFieldsValuesByName);
      }

      // Keeps the default of true when Session holds no value, for example on the first request of
      // the session.
      if (Session[sessionPreviousPageLoadWasInitialPageLoad] != null)
      {
        PreviousPageLoadWasInitialPageLoad = (bool)Session[sessionPreviousPageLoadWasInitialPageLoad];
      }

      if (Session[session_DocumentPropertiesLastCommitValues] != null)
      {
        this.LastCommitValuesByFieldName = (Dictionary<string, string>)Session[session_DocumentPropertiesLastCommitValues];
      }

      // Collects the controls the user cleared, from posted form keys that start with one of three
      // prefixes. For example, a key made of _loaFldClearedPrefix followed by "ctlA" adds "ctlA".
      // A key is matched against the first prefix it starts with only. Keys are not collected when
      // the key lookup link raised the postback.
      List<string> LoaFldClearedNames = new List<string>();
      List<string> LoaFldViaOdbcClearedNames = new List<string>();
      List<string> LoaApgClearedNames = new List<string>();
      if (IsPostBack && Request.Form["__EVENTTARGET"] != "lbKeyFieldLookup")
      {
        foreach (string key in Request.Form.AllKeys)
        {
          // AllKeys can contain null for posted entries that have no name.
          if (key == null)
          {
            continue;
          }

          //store cleared key field lookup control name
          if (key.StartsWith(_loaFldClearedPrefix))
          {
            LoaFldClearedNames.Add(key.Substring(_loaFldClearedPrefix.Length));
          }
          //store cleared key field lookup control name
          else if (key.StartsWith(_loaFldClearedViaODBCPrefix))
          {
            LoaFldViaOdbcClearedNames.Add(key.Substring(_loaFldClearedViaODBCPrefix.Length));
          }
          //store cleared key apg control name
          else if (key.StartsWith(_loaApgClearedPrefix))
          {
            LoaApgClearedNames.Add(key.Substring(_loaApgClearedPrefix.Length));
          }

        }
      }
      _currentUser = myUtil.GetCurrentUser(this);

      Guid skinId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, _currentUser.Id.Value);
      this.Header.Controls.Add(UITheme.CreateCssLink(skinId));
      // Appended with a leading semicolon so any style set by the theme call is kept.
      body.Attributes["style"] += ";margin:10px 15px 10px 15px";
      body.Attributes.Add("onload", "loadDocumentProperties();");
      literalPagePostBack.Text = ClientScript.GetPostBackEventReference(this, "");

      // The ODBC choice is read once and removed, so it affects only this request; OnPreRender
      // applies it.
      if (Session["parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString"] != null)
      {
        _multipleOdbcSelection = (Dictionary<Guid, string>)Session["parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString"];
        Session.Remove("parmMultipleOdbcResults_FieldChoiceSelection_DictionaryGuidString");
      }

      if (Session[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType] != null)
      {
        gridType = (GridColumn.TypeOfGrid?)Session[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType];
      }

      iHideFrame.Attributes.Add("onclick", "window.ccTop.fs5_hideRightFrame(); window.ccTop.fs5_showLeftFrame()");

      lblUpdated.Visible = false;
      uxErrorPanel.Visible = false;
      uxUpdateControlsPanel.Visible = true;

      // Auto-increment values are kept across every request. Override values survive only across
      // postbacks and are removed on a first load.
      if (Session["parmCapture_AutoIncrementValues_dict"] != null)
      {
        this.autoIncrementFieldValues = (Dictionary<Guid, long>)Session["parmCapture_AutoIncrementValues_dict"];
      }

      if (IsPostBack)
      {
        if (Session["parmCapture_AutoIncrementOverrideValues_dict"] != null)
        {
          this.autoIncrementOverrideFieldValues = (Dictionary<Guid, long>)Session["parmCapture_AutoIncrementOverrideValues_dict"];
        }
      }
      else
      {
        Session.Remove("parmCapture_AutoIncrementOverrideValues_dict");
      }

      lblUpdated.Text = GetLocalResourceObject("lblUpdatedResource1.Text").ToString();
      uxMultiDocsLabelPanel.Visible = false;

      // With no documents OnInit returns here, so no fields are built and all flags stay false.
      _docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

      if (_docInfoList == null || _docInfoList.Count < 1)
      {
        return;
      }

      // For example, three DocInfos make _isMulti true and leave _docInfo null; the first entry
      // then serves as the template for doc type and permissions.
      _isMulti = (_docInfoList.Count > 1);

      if (_isMulti)
      {
        lblUpdated.Text = GetLocalResourceObject("SR_DocsUpdated").ToString();
        uxMultiDocsLabelPanel.Visible = true;
      }
      else
      {
        _docInfo = _docInfoList[0];
      }

      DocInfo firstDocInfo = null;
      firstDocInfo = (_isMulti) ? _docInfoList[0] : _docInfo;

      //make sure they all have the same DocType
      if (_isMulti)
      {
        // Stops at the first mismatch. The error then replaces the update controls, because one
        // set of fields cannot edit two doc types.
        bool allSameDocType = true;
        foreach (DocInfo docInfo in _docInfoList)
        {
          if (docInfo.DocTypeId != firstDocInfo.DocTypeId)
          {
            allSameDocType = false;
            break;
          }
        }

        if (!allSameDocType)
        {
          uxErrorLabel.Text = GetLocalResourceObject("SR_MultipleDocDifferentDocTypes").ToString();
          uxErrorPanel.Visible = true;
          uxUpdateControlsPanel.Visible = false;
          return;
        }
      }

      //make sure it's not checked out by somebody else (unless this is a post scan document since that can't be checked out)
      if (!(firstDocInfo is PostScanDocInfo) && !DocPropSettings.AllowUpdateDuringCheckOut)
      {
        // Post-scan documents skip this check, as does a setting that allows updates during
        // checkout. A true result from LoadCustom for any document counts as checked out.
        bool noSomebodyElseHasItCheckedOut = true;

        if (_isMulti)
        {
          foreach (DocIdDocInfo docIdDocInfo in _docInfoList)
          {
            DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
            if (docCheckedOut.LoadCustom(docIdDocInfo.DocId))
            {
              noSomebodyElseHasItCheckedOut = false;
              break;
            }
          }
        }
        else
        {
          DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
          if (docCheckedOut.LoadCustom((firstDocInfo as DocIdDocInfo).DocId))
          {
            noSomebodyElseHasItCheckedOut = false;
          }
        }

        if (!noSomebodyElseHasItCheckedOut)
        {
          // Guest users get no message and the page carries on.
          if (_currentUser.IsGuest)
          {
            //this happens typically with guest users (autolink) getting a notice back from Nucleus
          }
          else
          {
            uxErrorPanel.Visible = true;

            // With several documents the message is shown and the page keeps building. With one
            // document the page stops and the update controls are hidden.
            if (_isMulti)
              uxErrorLabel.Text = GetLocalResourceObject("SR_DocsCheckedOut").ToString();
            else
            {
              uxErrorLabel.Text = GetLocalResourceObject("SR_DocCheckedOut").ToString();
              uxErrorPanel.Visible = true;
              uxUpdateControlsPanel.Visible = false;
              return;
            }
          }
        }
      }

      // The Update button and its separator are shown only for post-scan documents.
      ibUpdate.Visible = false;
      bSeparator.Visible = false;

      if (firstDocInfo is PostScanDocInfo)
      {
        _isPostScan = true;
        _igControlUsage = IGControlUsage.CaptureEntry;

        bSeparator.Visible = true;
        ibUpdate.Visible = true;

        // Checked by default only on the first load, so the user's choice survives postbacks.
        if (IsPostBack == false)
        {
          checkUseFilingRules.Checked = true;
        }
      }
      else
      {
        _igControlUsage = IGControlUsage.EditEntry;
      }

      if (firstDocInfo is CheckedOutDocInfo)
      {
        _isCheckedOut = true;
      }

      if (firstDocInfo is ApprovalProcessDocInfo)
      {
        _isApprovalProcess = true;
      }

      if (firstDocInfo is WorkQueueDocInfo)
      {
        _isWorkQueue = true;
      }

      if (firstDocInfo is BrowseDocInfo)
      {
        _isBrowser = true;
      }

      // A default permission object remains when the first DocInfo is neither DocIdDocInfo nor
      // PostScanDocInfo.
      DocTypePermission permission = new DocTypePermission();
      if (firstDocInfo is DocIdDocInfo)
      {
        permission = DocTypePermission.GetUnifiedPermissions((firstDocInfo as DocIdDocInfo).DocTypeId, (Guid)_currentUser.Id, (firstDocInfo as DocIdDocInfo).DocId, null, null, null);
      }
      else if (firstDocInfo is PostScanDocInfo)
      {
        permission = DocTypePermission.GetUnifiedPermissions(firstDocInfo.DocTypeId, (Guid)_currentUser.Id, null, (firstDocInfo as PostScanDocInfo).PostScanId, null, null);
      }


      // Post-scan documents are editable whatever AllowDocMetaEdit says.
      if (_isPostScan)
      {
        _canUpdate = true;
      }
      else
      {
        _canUpdate = (bool)permission.AllowDocMetaEdit;
      }


      // Post-scan documents need AllowDocView. Stored documents go through CanViewDocument with
      // the permissions and the grid type.
      if ((firstDocInfo is PostScanDocInfo && !(bool)permission.AllowDocView)
        || (firstDocInfo is DocIdDocInfo && !_currentUser.CanViewDocument((firstDocInfo as DocIdDocInfo).DocId, permission, gridType)))
      {
        {//no permission to view this document or post scan document
          uxErrorLabel.Text = GetLocalResourceObject("SR_NoPermissionView").ToString();
          uxErrorPanel.Visible = true;
          uxUpdateControlsPanel.Visible = false;
          return;
        }
      }
      // The lists must be filled first, because the doc type change check below reads
      // listDocType.SelectedValue.
      if (_isPostScan)
      {
        OnLoadPostScan();
      }
      else
      {
        OnLoadDocId(_canUpdate);
      }


      // Detect a DocType change since the previous request
      if (IsPostBack && Session[session_LastDocumentPropertiesDocTypeId] != null)
      {
        // Both values use the same "N" Guid text, so a plain string compare detects a switch.
        string lastDocumentPropertiesDocTypeId = Session[session_LastDocumentPropertiesDocTypeId] as string;

        if (listDocType.SelectedValue != lastDocumentPropertiesDocTypeId)
        {
          _isDocTypeChangeEvent = true;
        }
      }
      // Stored on every request, first load included, so the next postback has something to
      // compare against.
      Session.Add(session_LastDocumentPropertiesDocTypeId, listDocType.SelectedValue);

      // The cleared names are passed in so those controls are treated as cleared while the fields
      // are built.
      CreateDocFields(LoaFldClearedNames, LoaFldViaOdbcClearedNames);
      CreateAPGroupFields(LoaApgClearedNames);
    }

    /// <summary>
    /// Runs the page's own button logic after the fields exist. Commit and update are dispatched by
    /// hand from the posted event target.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // An error shown in OnInit means no fields were built, so nothing else applies.
      if (uxErrorPanel.Visible == true)
      {
        return;
      }

      if (!string.IsNullOrEmpty(listDocType.SelectedValue))
      {
        DocType docType = new DocType();
        docType.LoadByPrimaryKey(new Guid(listDocType.SelectedValue));

        // The filing rules checkbox appears only when folder or file building is on and users may
        // bypass it; an empty doc type selection hides it.
        if ((bool)docType.FolderBuildingEnabled || (bool)docType.FileBuildingEnabled)
        {
          if ((bool)docType.AllowUserToBypassFolderFileBuilding)
          {
            checkUseFilingRules.Visible = true;
          }
          else
          {
            checkUseFilingRules.Visible = false;
          }
        }
        else
        {
          checkUseFilingRules.Visible = false;
        }
      }
      else
      {
        checkUseFilingRules.Visible = false;
      }

      divKeyFieldLookup.Visible = (_canUpdate && _keyFieldShowing && _hasVisibleFields);

      // Hide the commit button if they can't add/editc
      if (!_canUpdate && !listDocType.Enabled)
      {
        // Hidden only when the user can neither edit fields nor switch doc types.
        ibCommit.Visible = false;
      }

      //increment autoincrement fields (only for first postscan property viewer, before not a postback)
      if (_isPostScan && !IsPostBack && autoIncrementFieldValues.Count == 0)
      {
        // Runs only on the first post-scan load with no stored values, so postbacks and reloads do
        // not increment again.
        IncrementAutoIncrementFields();
      }

      if (Request.Form["__EVENTTARGET"] != null)
      {
        if (Request.Form["__EVENTTARGET"] == "ibCommit")
        {
          ibCommit_Click();
        }

        if (Request.Form["__EVENTTARGET"] == "ibUpdate")
        {
          ibUpdate_Click();
        }
      }
    }

    /// <summary>
    /// Fills the lists for stored documents. The catalog is fixed and shown as a label, and the
    /// current doc type comes first.
    /// </summary>
    void OnLoadDocId(bool canUpdate)
    {
      DocType editDocType = new DocType();
      DocInfo firstDocInfo = null;

      if (_isMulti)
        firstDocInfo = _docInfoList[0];
      else
        firstDocInfo = _docInfo;
      editDocType.LoadByPrimaryKey(firstDocInfo.DocTypeId);
      lblCatalog.Text = editDocType.UpToCatalogByCatalogId.Name;

      panelLblCatalog.Visible = true;
      panelListCatalog.Visible = false;

      DocType docType = new DocType();
      docType.LoadByPrimaryKey(firstDocInfo.DocTypeId);

      // Guids use the "N" format, 32 hex digits without hyphens, which is the same text stored in
      // Session and read back from the form.
      listDocType.Items.Add(new System.Web.UI.WebControls.ListItem(docType.Name, docType.Id.Value.ToString("N")));
      listDocType.Enabled = false;

      DocTypeCollection docTypes = new DocTypeCollection();
      // Other doc types in the same catalog that the user may add to are offered only when
      // canUpdate is true; the current type is not added twice.
      bool goodData = docTypes.LoadByCatalogAndSpecifiedPermission(docType.CatalogId.Value, _currentUser, "AllowDocAdd", false);

      if (goodData && canUpdate == true)
      {
        foreach (DocType targetDocType in docTypes)
        {
          if (targetDocType.Id.Value != docType.Id.Value)
            listDocType.Items.Add(new System.Web.UI.WebControls.ListItem(targetDocType.Name, targetDocType.Id.Value.ToString("N")));
        }
      }

      // The list is enabled only when it has an alternative, and the setting can still lock it.
      if (listDocType.Items.Count > 1)
      {
        listDocType.Enabled = true;
      }

      if (!DocPropSettings.AllowDocTypeChangeAfterCapture)
      {
        listDocType.Enabled = false;
      }

      // The list is rebuilt on every request, so the posted value is put back by hand.
      if (IsPostBack && Request.Form["listDocType"] != null)
      {
        listDocType.SelectedValue = Request.Form["listDocType"];
      }
    }

    /// <summary>
    /// Fills the catalog and doc type lists for post-scan documents, which can be filed into any
    /// catalog where the user has AllowDocAdd.
    /// </summary>
    void OnLoadPostScan()
    {
      CatalogCollection catalogs = new CatalogCollection();
      catalogs.LoadCatalogsByMembershipAndOptionalPermission(_currentUser, "AllowDocAdd", false, null);

      DocInfo firstDocInfo = null;
      if (_isMulti)
        firstDocInfo = _docInfoList[0];
      else
        firstDocInfo = _docInfo;

      panelLblCatalog.Visible = false;
      panelListCatalog.Visible = true;

      foreach (Catalog catalog in catalogs)
      {
        listCatalog.Items.Add(new System.Web.UI.WebControls.ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
      }

      // A posted catalog wins; otherwise the catalog of the first document's doc type is
      // preselected, when that type loads.
      if (IsPostBack && Request.Form["listCatalog"] != null)
      {
        listCatalog.SelectedValue = Request.Form["listCatalog"];
      }
      else
      {
        if (firstDocInfo.DocTypeId != Guid.Empty)
        {
          DocType docType = new DocType();
          if (docType.LoadByPrimaryKey(firstDocInfo.DocTypeId))
          {
            listCatalog.SelectedValue = docType.CatalogId.Value.ToString("N");
          }
        }
      }

      // The selected catalog decides which doc types are listed below.
      Guid catalogId = new Guid(listCatalog.SelectedValue);
      DocTypeCollection docTypes = new DocTypeCollection();
      if (docTypes.LoadByCatalogAndSpecifiedPermission(catalogId, _currentUser, "AllowDocAdd", false))
      {
        UserDefaultDocType udkdt = new UserDefaultDocType();
        // udkdt holds the user's default doc type for this catalog, when one is found.
        bool foundDefaultDocType = udkdt.LoadByCatalog((Guid)_currentUser.Id, catalogId);

        foreach (DocType docType in docTypes)
        {
          if (foundDefaultDocType)
          {
            if (docType.Id.Value == udkdt.DocTypeId.Value)
            {//is default, push it to the top and don't add it in this loop
              // Moves the default to the top. Example: with [A, B] already listed and default D, a
              // blank item gives [A, B, _], shifting gives [A, A, B], and writing index 0 gives
              // [D, A, B].
              if (listDocType.Items.Count > 0)
              {//not the only one in the list
                listDocType.Items.Add(new System.Web.UI.WebControls.ListItem(null, null));
                for (int j = listDocType.Items.Count - 1; j > 0; j--)
                {
                  listDocType.Items[j].Text = listDocType.Items[j - 1].Text;
                  listDocType.Items[j].Value = listDocType.Items[j - 1].Value;
                }
                listDocType.Items[0].Text = docType.Name;
                listDocType.Items[0].Value = docType.Id.Value.ToString("N");
              }
              else
              {//is the only one in the list
                listDocType.Items.Add(new System.Web.UI.WebControls.ListItem(docType.Name, docType.Id.Value.ToString("N")));
              }

              // Skips the normal add at the end of the loop, which would list the default twice.
              continue; //don't add it twice
            }
          }

          listDocType.Items.Add(new System.Web.UI.WebControls.ListItem(docType.Name, docType.Id.Value.ToString("N")));
        }
      }

      // Same order as the catalog: a posted value first, otherwise the first document's doc type.
      if (IsPostBack && Request.Form["listDocType"] != null)
      {
        listDocType.SelectedValue = Request.Form["listDocType"];
      }
      else
      {
        if (firstDocInfo.DocTypeId != Guid.Empty)
        {
          DocType docType = new DocType();
          if (docType.LoadByPrimaryKey(firstDocInfo.DocTypeId))
          {
            listDocType.SelectedValue = docType.Id.Value.ToString("N");
          }
        }
      }
    }


    /// <summary>
    /// Runs after the event handlers. For each edit field that has an ODBC choice, an empty choice
    /// clears the field only when both settings allow empty values, and any other choice replaces
    /// the control text.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
      base.OnPreRender(e);

      //RECOVER ODBC SELECTED RESULT
      foreach (var transferTarget in _editFields)
      {
        if (_multipleOdbcSelection.ContainsKey(transferTarget.DocTypeField.Id.Value))
        {
          bool markedForClear = false;
          if (string.IsNullOrEmpty(_multipleOdbcSelection[transferTarget.DocTypeField.Id.Value]))
          {
            if (FieldLookupSettings.AllowEmptyValues && DocPropSettings.AllowEmptyValues)
            {
              ClearField(transferTarget.WebControlId, FieldLookupSettings.AllowValueUpdateAfterCleared);
              markedForClear = true;
            }
          }
          else
          {
            transferTarget.DocTypeField.WebControl.Text = _multipleOdbcSelection[transferTarget.DocTypeField.Id.Value];
            markedForClear = true;
          }
        }
      }

      // Post-scan pages read back the auto-increment values before rendering.
      if (_isPostScan)
      {
        GetAutoIncrementFieldValues();
      }
    }

    /// <summary>
    /// Saves state for the next request. The date dictionary is stored only when it has entries.
    /// </summary>
    protected override void OnUnload(EventArgs e)
    {

      base.OnUnload(e);

      if (readOnlyAutoCaptureDateFieldValuesByName.Count > 0)
      {
        Session.Add(sessionReadOnlyAutoCaptureDateFieldsValuesByName,
          this.readOnlyAutoCaptureDateFieldValuesByName);
      }

      // Stores whether this request was a first load, which the next request reads into
      // PreviousPageLoadWasInitialPageLoad.
      Session.Add(sessionPreviousPageLoadWasInitialPageLoad, !IsPostBack);
    }

    /// <summary>
    /// Sets the frameset URL used as this page's default.
    /// </summary>
    protected override void SetDefaultFramesetUrl()
    {
      _defaultFrameSetUrl = "Classic/Folders/Folders.aspx";
    }
  }

}
