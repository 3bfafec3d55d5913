/*
 * Backs an admin page that edits one external lookup for a document type. The page sets which
 * source is queried (an ODBC table or an integration application), which document fields are
 * filled from the result (select rows) and which conditions filter the query (lookup rows, which
 * can nest in groups). The rows live in SelectItems and LookupItems, which are kept in ViewState
 * between postbacks, and every request rebuilds their controls dynamically inside panelSelectItems
 * and panelLookupItems. Each postback handler first copies posted values back into the lists, then
 * changes the lists, stores them and redraws. uxApply_Click validates, saves the lookup, replaces
 * all its stored rows and returns to the lookup list page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI;
using Dravobex.ContentCentral.WebUI.Classic;
using Dravobex.NetExt.Data.Odbc;
using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;
using Dravobex.NetExt.Security;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
  public partial class AdminDocTypeFieldExternalLookupDetails : DocTypeAdminForAnyCatalogBasePage
  {
    #region Private member variables

    /// <summary>
    /// The lookup being edited. OnInit either loads it by the id query value or calls AddNew on it,
    /// and uxApply_Click writes it and all its child rows through two Save calls.
    /// </summary>
    private DocTypeFieldExternalLookup _editLookup = new DocTypeFieldExternalLookup();
    /// <summary>
    /// Set in OnInit when no id was given or the id matched no row. It decides the defaults on
    /// first load, whether stored child rows are marked deleted on save, and whether an ItemOrder
    /// is assigned.
    /// </summary>
    private bool _isNew;
    /// <summary>
    /// Filter rows of the lookup, restored from ViewState on postback. Each row is addressed by
    /// Group and ItemOrder, and Group-type rows point to a nested group through NewGroup.
    /// </summary>
    private List<LookupItem> LookupItems = new List<LookupItem>();
    /// <summary>
    /// Rows that map a source value (an external column or static text) into a destination document
    /// field. Each row is addressed by ItemOrder alone.
    /// </summary>
    private List<SelectItem> SelectItems = new List<SelectItem>();
    /// <summary>
    /// Line-item fields of the document type, offered as destinations in select rows. The editor is
    /// shown only if this collection or _docTypeFieldsForLookup has at least one field.
    /// </summary>
    private DocTypeFieldCollection _docTypeFieldsForFieldPopulation;
    /// <summary>
    /// Fields offered as the value source of Field-type lookup rows. OnLoad loads either line-item
    /// or non-line-item fields, depending on the stored data source type.
    /// </summary>
    private DocTypeFieldCollection _docTypeFieldsForLookup;
    /// <summary>
    /// True while the Epicor details control is visible. It changes which select rows can be
    /// removed or edited and which destination fields are listed.
    /// </summary>
    private bool _isEpicor;

    #endregion

    #region Constants

    /// <summary>
    /// ViewState keys for the two row lists and the Epicor flag, so these values survive each
    /// postback.
    /// </summary>
    private const string VS_LookupItems = "VS_LookupItems";
    private const string VS_SelectItems = "VS_SelectItems";
    private const string VS_SelectItems_HasEpicorReqd = "VS_SelectItems_HasEpicorReqd";

    /// <summary>
    /// Pixel indent used for rows that have no delete button and for each group-line image.
    /// DepthMarginRight is the gap after each group-line image.
    /// </summary>
    private const int DepthMarginLeft = 21;
    private const int DepthMarginRight = 13;

    /// <summary>
    /// Values of the items in uxLookupDataSourceTypeList. Code compares SelectedValue with idOdbc
    /// to choose the ODBC path and treats any other value as the integration path.
    /// </summary>
    private const string idOdbc = "ODBC";
    private const string idIntegration = "Integration";

    /// <summary>
    /// Prefixes passed to RenderFieldMappingTypeSelector. Both panels draw type, field and static
    /// controls from the same ID stems, so the prefix is what keeps select-row IDs apart from
    /// lookup-row IDs.
    /// </summary>
    private const string idSelectItemsPrefix = "idSelectItemsPrefix_";
    private const string idLookupItemsPrefix = "idLookupItemsPrefix_";

    /// <summary>
    /// ID stems for dynamic controls. Each stem is followed by a row Id, or by a group number for
    /// idAddItem and idAddGroup, and the click handlers strip the stem with Substring to get that
    /// suffix back.
    /// </summary>
    private const string idSelectListDestDtf = "idSelectListDestDtf";
    private const string idSelectRemoveItem = "idSelectRemoveItem";
    private const string idSelectAddItem = "idSelectAddItem";

    private const string idListBoolean = "idListBoolean";
    private const string idListExtColumn = "idListExtColumn";
    private const string idListOperator = "idListOperator";
    private const string idListType = "idListType";
    private const string idTextStatic = "idTextStatic";
    private const string idListField = "idListField";
    private const string idAddItem = "idAddItem";
    private const string idRemoveItem = "idRemoveItem";
    private const string idAddGroup = "idAddGroup";
    private const string idRemoveGroup = "idRemoveGroup";

    #endregion

    #region LookupItem

    /// <summary>
    /// One filter condition or group marker of the lookup. It is marked Serializable because the
    /// whole list is stored in ViewState.
    /// </summary>
    [Serializable]
    protected class LookupItem
    {
      private string _ExternalColumn = null;
      /// <summary>
      /// Type holds a LookupType name as text. A row created without setting a type gets the Static
      /// default here, though the constructor always assigns one.
      /// </summary>
      private string _Type = DocTypeFieldExternalLookupItem.LookupType.Static.ToString();
      private Guid? _DocTypeFieldId = null;
      private string _StaticValue = null;
      /// <summary>
      /// Set only on Group rows. It holds the number of the nested group whose rows this marker
      /// stands for.
      /// </summary>
      private int? _NewGroup = null;
      /// <summary>
      /// Empty Boolean or Operator text means no value, and BooleanEnum and OperatorEnum then
      /// return null.
      /// </summary>
      private string _Boolean = "";
      private string _Operator = "";
      private int _Group;
      private int _ItemOrder;

      /// <summary>
      /// All three values are required. Group and ItemOrder together form the Id that every control
      /// of the row is named by.
      /// </summary>
      public LookupItem(string type, int group, int itemOrder)
      {
        Type = type;
        Group = group;
        ItemOrder = itemOrder;
      }

      public string ExternalColumn
      {
        get { return _ExternalColumn; }
        set { _ExternalColumn = value; }
      }

      public string Type
      {
        get { return _Type; }
        set { _Type = value; }
      }
      /// <summary>
      /// Parses Type by name with Enum.Parse. Type must therefore hold one of the LookupType names,
      /// or the getter throws.
      /// </summary>
      public DocTypeFieldExternalLookupItem.LookupType TypeEnum
      {
        get { return (DocTypeFieldExternalLookupItem.LookupType)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.LookupType), _Type); }
      }

      public Guid? DocTypeFieldId
      {
        get { return _DocTypeFieldId; }
        set { _DocTypeFieldId = value; }
      }

      public string StaticValue
      {
        get { return _StaticValue; }
        set { _StaticValue = value; }
      }

      public int? NewGroup
      {
        get { return _NewGroup; }
        set { _NewGroup = value; }
      }

      public string Boolean
      {
        get { return _Boolean; }
        set { _Boolean = value; }
      }
      /// <summary>
      /// Returns null for empty text. Otherwise the text is parsed by name, so "AND" gives
      /// BooleanType.AND, and any other unknown text throws.
      /// </summary>
      public DocTypeFieldExternalLookupItem.BooleanType? BooleanEnum
      {
        get
        {
          return (string.IsNullOrEmpty(_Boolean)
            ? (DocTypeFieldExternalLookupItem.BooleanType?)null
            : (DocTypeFieldExternalLookupItem.BooleanType?)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.BooleanType), _Boolean));
        }
      }

      public string Operator
      {
        get { return _Operator; }
        set { _Operator = value; }
      }
      /// <summary>
      /// Follows the same rule as BooleanEnum: empty text gives null, and any other text must be an
      /// OperatorType name such as "EQ".
      /// </summary>
      public DocTypeFieldExternalLookupItem.OperatorType? OperatorEnum
      {
        get
        {
          return (string.IsNullOrEmpty(_Operator)
            ? (DocTypeFieldExternalLookupItem.OperatorType?)null
            : (DocTypeFieldExternalLookupItem.OperatorType?)Enum.Parse(typeof(DocTypeFieldExternalLookupItem.OperatorType), _Operator));
        }
      }

      public int Group
      {
        get { return _Group; }
        set { _Group = value; }
      }

      public int ItemOrder
      {
        get { return _ItemOrder; }
        set { _ItemOrder = value; }
      }

      /// <summary>
      /// Key of the row in the form group_order. For example, Group 2 with ItemOrder 3 gives "2_3".
      /// It is the suffix of every control ID of the row and the value matched by
      /// FindByIdPredicate.
      /// </summary>
      public string Id
      {
        get
        {
          return _Group.ToString() + "_" +
                 _ItemOrder.ToString();
        }
      }
    }

    /// <summary>
    /// Builds a match on the exact Id text. List.Find uses it to locate the row named by a clicked
    /// button's ID suffix.
    /// </summary>
    protected static Predicate<LookupItem> FindByIdPredicate(string id)
    {
      return delegate(LookupItem lookupItem)
      {
        return lookupItem.Id == id;
      };
    }

    /// <summary>
    /// Orders rows by comparing their Id strings as text, not the numeric Group and ItemOrder
    /// values. Rows are sorted with it after loading and after edits, so rows are saved and drawn
    /// in this order.
    /// </summary>
    private class LookupItemByIdComparer : IComparer<LookupItem>
    {
      public int Compare(LookupItem x, LookupItem y)
      {
        return x.Id.CompareTo(y.Id);
      }
    }

    #endregion

    #region SelectItem

    /// <summary>
    /// One destination mapping. Equality, the hash code and Compare all go through Id, which is
    /// ItemOrder as text, so two items with the same order count as equal.
    /// </summary>
    [Serializable]
    protected class SelectItem : IEquatable<SelectItem>, IComparer<SelectItem>
    {
      public SelectItem(int itemOrder)
      {
        ItemOrder = itemOrder;
      }

      public int ItemOrder { get; set; }

      /// <summary>
      /// ItemOrder as text. It is the suffix of the row's control IDs and is parsed back with
      /// int.Parse when a new row is added.
      /// </summary>
      public string Id { get { return ItemOrder.ToString(); } }
      public Guid? DestinationDocTypeFieldId { get; set; }
      public string ExternalColumn { get; set; }
      public string Type { get; set; }
      public string StaticValue { get; set; }

      public bool Equals(SelectItem other)
      {
        if (other == null) return false;

        return (Id == other.Id);
      }

      public override bool Equals(object obj)
      {
        SelectItem selectItem = obj as SelectItem;
        if (selectItem == null) return false;

        return Equals(selectItem);
      }

      /// <summary>
      /// Matches Equals: equal Ids give equal hash codes.
      /// </summary>
      public override int GetHashCode()
      {
        return Id.GetHashCode();
      }

      /// <summary>
      /// Compares two other items by Id text. It does not look at the instance it is called on.
      /// </summary>
      public int Compare(SelectItem x, SelectItem y)
      {
        return x.Id.CompareTo(y.Id);
      }
    }

    #endregion

    #region Base overrides

    /// <summary>
    /// Runs before OnLoad. It turns away the Workgroup edition and requests without a document type
    /// id, then chooses between editing a stored lookup and creating a new one.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
      base.OnInit(e);

      // Response.Redirect(string) ends the current response, so nothing after a redirect runs for
      // this request.
      if (_edition == ContentCentralEdition.Workgroup)
      {
        RemoveSessionParms();
        Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
      }

      if (_editDocTypeId == Guid.Empty)
      {
        RemoveSessionParms();
        Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
      }

      // A missing id, or an id that loads no row, puts the page into create mode, and AddNew
      // prepares a fresh row in _editLookup.
      if (Request.QueryString["id"] == null ||
          !_editLookup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
      {
        _editLookup.AddNew();
        _isNew = true;
      }

      // Subscribed on every request so that a resource type change in the Epicor control can
      // rebuild the required select rows on that postback.
      integrationEpicorFieldDetails.OnResourceTypeChanged += integrationEpicorFieldDetails_OnResourceTypeChanged;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Reads the Epicor flag from the control's visibility, which the application selection
      // handler sets, before any rendering uses it.
      _isEpicor = integrationEpicorFieldDetails.Visible;

      divErrorMessage.Visible = false;
      // Destination fields are always the line-item fields of the document type.
      _docTypeFieldsForFieldPopulation = new DocTypeFieldCollection();
      _docTypeFieldsForFieldPopulation.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

      // A stored lookup whose source is Workday or ODBC takes lookup values from line-item fields.
      // Every other case takes them from non-line-item fields.
      DocTypeFieldLineItemType lineItemType = ((_editLookup.ExternalDataSourceId != Guid.Empty) &&
        (_editLookup.UpToExternalDataSourceByExternalDataSourceId.DataSourceTypeEnum == ExternalDataSourceType.WorkdayIntegration ||
         _editLookup.UpToExternalDataSourceByExternalDataSourceId.DataSourceTypeEnum == ExternalDataSourceType.Odbc)) ?
        DocTypeFieldLineItemType.LineItem : DocTypeFieldLineItemType.NonLineItem;
      _docTypeFieldsForLookup = new DocTypeFieldCollection();
      _docTypeFieldsForLookup.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All, lineItemType);

      // On postback the row lists come back from ViewState, and for a stored integration lookup
      // the child controls get their load step raised.
      if (IsPostBack)
      {
        if (ViewState[VS_SelectItems] != null) SelectItems = ViewState[VS_SelectItems] as List<SelectItem>;
        if (ViewState[VS_LookupItems] != null) LookupItems = ViewState[VS_LookupItems] as List<LookupItem>;

        LoadChildUserControls();
      }
      else
      {
        // First request: drop any earlier row state before the lists are built fresh.
        ViewState.Remove(VS_SelectItems);
        ViewState.Remove(VS_LookupItems);

        DocType docType = new DocType();
        docType.LoadByPrimaryKey(_editDocTypeId);
        // Fills the header with the catalog and document type names. Each description row is
        // hidden when its text is empty.
        uxCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
        uxDocType.Text = docType.Name;
        if (!string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
        {
          uxCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
        }
        else
        {
          trCatalogDescription.Visible = false;
        }
        if (!string.IsNullOrEmpty(docType.Description))
        {
          uxDocTypeDescription.Text = docType.Description;
        }
        else
        {
          trDocTypeDescription.Visible = false;
        }

        ExternalDataSourceCollection externalDataSources = new ExternalDataSourceCollection();
        // Only ODBC data sources are listed, and the ODBC option is added to the type list only
        // when at least one exists.
        externalDataSources.LoadAllOdbc();
        foreach (ExternalDataSource externalDataSource in externalDataSources)
        {
          uxExternalDataSourceList.Items.Add(new ListItem(
            externalDataSource.Name, externalDataSource.Id.Value.ToString("N")));
        }
        if (externalDataSources.Count > 0)
        {
          // $Need to load the resource key from here because the auto code gen will overwrite it.
          uxLookupDataSourceTypeList.Items.Add(new ListItem(
            GetLocalResourceObject("liLookupDataSourceTypeListOdbcResource1.Text").ToString(), idOdbc));
        }

        // RaiseOnLoad fills the applications list so that its Count can be tested. The integration
        // option is added only when applications exist.
        integrationApplicationsList.RaiseOnLoad();
        if (integrationApplicationsList.Count > 0)
        {
          // $Need to load the resource key from here because the auto code gen will overwrite it.
          uxLookupDataSourceTypeList.Items.Add(new ListItem(
            GetLocalResourceObject("liLookupDataSourceTypeListIntegrationResource1.Text").ToString(), idIntegration));
        }

        // The editor needs at least one field and at least one source of either kind. Otherwise a
        // message panel with only a Back button replaces it, and the method returns before any
        // rows are drawn. SR_NoFields is shown when both are missing.
        bool fieldsExist = _docTypeFieldsForFieldPopulation.Count > 0 || _docTypeFieldsForLookup.Count > 0;
        if (!fieldsExist || (externalDataSources.Count == 0 && integrationApplicationsList.Count == 0))
        {
          // The docType being edited does not have any fields to use for field population as needed by this lookup.
          panelContent.Visible = false;
          panelNoObject.Visible = true;
          panelMainButtons.Visible = false;
          panelBackButton.Visible = true;
          if (!fieldsExist)
          {
            // Need to load the resource key from here because the auto code gen will overwrite it.
            labelNoObject.Text = GetLocalResourceObject("SR_NoFields").ToString();
          }
          else if (externalDataSources.Count == 0 && integrationApplicationsList.Count == 0)
          {
            // Need to load the resource key from here because the auto code gen will overwrite it.
            labelNoObject.Text = GetLocalResourceObject("SR_NoSources").ToString();
          }
          return;
        }

        // True on the ODBC path, meaning the table list of the selected source must be loaded
        // below.
        bool externalTableListSelected = false;

        // A new lookup is enabled by default. It starts on ODBC when any ODBC source exists;
        // otherwise it starts on the integration path, and raising the applications list change
        // sets up its details control.
        if (_isNew)
        {
          if (externalDataSources.Count > 0)
          {
            uxEnabled.Checked = true;
            uxLookupDataSourceTypeList.SelectedValue = idOdbc;
            externalTableListSelected = true;
          }
          else if (integrationApplicationsList.Count > 0)
          {
            uxEnabled.Checked = true;
            uxLookupDataSourceTypeList.SelectedValue = idIntegration;
            integrationApplicationsList.RaiseSelectedIndexChanged();
            UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);
          }
        }
        else
        {
          // A stored lookup restores its enabled flag and its source. Each integration case
          // selects the integration option, hides the ODBC section, selects the stored application
          // and copies the type-specific settings into the matching details control.
          uxEnabled.Checked = _editLookup.Enabled.Value;

          switch (_editLookup.UpToExternalDataSourceByExternalDataSourceId.DataSourceTypeEnum)
          {
            case ExternalDataSourceType.Odbc:
              externalTableListSelected = true;
              uxLookupDataSourceTypeList.SelectedValue = idOdbc;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(true);
              // Stored ODBC lookups also select their stored source, whose table list is loaded
              // next.
              uxExternalDataSourceList.SelectedValue = _editLookup.ExternalDataSourceId.Value.ToString("N");
              break;
            case ExternalDataSourceType.WorkdayIntegration:
              uxLookupDataSourceTypeList.SelectedValue = idIntegration;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);

              DocTypeFieldExternalLookup.DataSourceSpecificWorkdayIntegration workdayIntegration = _editLookup.DataSourceSpecificAsWorkdayIntegration;
              integrationApplicationsList.SelectedIntegrationApplicationId = workdayIntegration.IntegrationApplicationId;
              // The stored ServiceType is an int and is cast back to the Workday enum the details
              // control expects.
              integrationWorkdayFieldDetails.ServiceType = (Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday.ServiceType)workdayIntegration.ServiceType;
              integrationWorkdayFieldDetails.Service = workdayIntegration.Service;
              integrationWorkdayFieldDetails.ServiceOperation = workdayIntegration.ServiceOperation;
              break;
            case ExternalDataSourceType.QuickBooksDesktopIntegration:
              uxLookupDataSourceTypeList.SelectedValue = idIntegration;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);

              DocTypeFieldExternalLookup.DataSourceSpecificQuickBooksDesktopIntegration quickBooksDesktopIntegration = _editLookup.DataSourceSpecificAsQuickBooksDesktopIntegration;
              integrationApplicationsList.SelectedIntegrationApplicationId = quickBooksDesktopIntegration.IntegrationApplicationId;
              integrationQuickBooksDesktopFieldDetails.ResourceType = quickBooksDesktopIntegration.ResourceTypeName;
              break;
            case ExternalDataSourceType.Sage50CanadaIntegration:
              uxLookupDataSourceTypeList.SelectedValue = idIntegration;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);

              DocTypeFieldExternalLookup.DataSourceSpecificSage50CanadaIntegration sage50CanadaIntegration = _editLookup.DataSourceSpecificAsSage50CanadaIntegration;
              integrationApplicationsList.SelectedIntegrationApplicationId = sage50CanadaIntegration.IntegrationApplicationId;
              integrationSage50CanadaFieldDetails.ResourceType = sage50CanadaIntegration.ResourceTypeName;
              break;
            case ExternalDataSourceType.Sage50Integration:
              uxLookupDataSourceTypeList.SelectedValue = idIntegration;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);

              DocTypeFieldExternalLookup.DataSourceSpecificSage50Integration sage50Integration = _editLookup.DataSourceSpecificAsSage50Integration;
              integrationApplicationsList.SelectedIntegrationApplicationId = sage50Integration.IntegrationApplicationId;
              integrationSage50FieldDetails.ResourceType = sage50Integration.ResourceTypeName;
              break;
            case ExternalDataSourceType.QuickBooksOnlineIntegration:
              uxLookupDataSourceTypeList.SelectedValue = idIntegration;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);

              DocTypeFieldExternalLookup.DataSourceSpecificQuickBooksOnlineIntegration quickBooksOnlineIntegration = _editLookup.DataSourceSpecificAsQuickBooksOnlineIntegration;
              integrationApplicationsList.SelectedIntegrationApplicationId = quickBooksOnlineIntegration.IntegrationApplicationId;
              integrationQuickBooksOnlineFieldDetails.ResourceType = quickBooksOnlineIntegration.ResourceTypeName;
              break;
            case ExternalDataSourceType.Epicor:
              uxLookupDataSourceTypeList.SelectedValue = idIntegration;
              UpdateSectionVisibilityBasedOnSelectedDataSourceType(false);

              DocTypeFieldExternalLookup.DataSourceSpecificEpicorIntegration epicorIntegration = _editLookup.DataSourceSpecificAsEpicorIntegration;
              integrationApplicationsList.SelectedIntegrationApplicationId = epicorIntegration.IntegrationApplicationId;
              integrationEpicorFieldDetails.ResourceType = epicorIntegration.ResourceTypeName;
              break;
          }
        }

        // A failure while listing tables is logged. The whole content is then replaced with a
        // general error and a Back button, and the method returns before rows are drawn.
        if (externalTableListSelected)
        {
          // Initially load the table list
          try
          {
            CreateTableList(new Guid(uxExternalDataSourceList.SelectedValue));
          }
          catch (Exception x)
          {
            LogHelper.Log(x);
            contentContainer.Visible = false;
            lblDataSourceError.Text = Resources.LocalizedResources.SR_DataSourceGeneralError;
            lblDataSourceError.Visible = true;
            panelMainButtons.Visible = false;
            panelBackButton.Visible = true;
            return;
          }
        }
        else
          panelSelectItems.Visible = true;

        if (_isNew)
        {
          // A new lookup starts with one Field select row and one Field lookup row. Both methods
          // store their lists in ViewState.
          CreateAndRenderNewSelectItems();
          CreateAndRenderNewLookupItems();
        }
        else
        {
          // A stored lookup restores its three option flags, then loads both row lists from the
          // database and stores them in ViewState for later postbacks.
          uxOverwriteFieldDataInsideUI.Checked = _editLookup.OverwriteFieldDataInsideUI.Value;
          uxOverwriteFieldDataOutsideUI.Checked = _editLookup.OverwriteFieldDataOutsideUI.Value;
          uxWorkflowOnly.Checked = _editLookup.WorkflowOnly.Value;

          LoadSelectItemsFromDB();
          ViewState.Add(VS_SelectItems, SelectItems);

          LoadLookupItemsFromDB();
          ViewState.Add(VS_LookupItems, LookupItems);
        }
      }

      // Runs on the first load and on every postback. The dynamic row controls must exist again on
      // each request before their posted values and click events can be handled.
      ReloadSelectAndLookupItems();
    }

    /// <summary>
    /// For a stored integration lookup, raises the load step of the applications list and of the
    /// details control for the stored source type. ODBC lookups and new lookups skip this.
    /// </summary>
    private void LoadChildUserControls()
    {
      if (!_isNew)
      {
        switch (_editLookup.UpToExternalDataSourceByExternalDataSourceId.DataSourceTypeEnum)
        {
          case ExternalDataSourceType.WorkdayIntegration:
            integrationApplicationsList.RaiseOnLoad();
            integrationWorkdayFieldDetails.RaiseOnLoad();
            break;
          case ExternalDataSourceType.QuickBooksDesktopIntegration:
            integrationApplicationsList.RaiseOnLoad();
            integrationQuickBooksDesktopFieldDetails.RaiseOnLoad();
            break;
          case ExternalDataSourceType.Sage50Integration:
            integrationApplicationsList.RaiseOnLoad();
            integrationSage50FieldDetails.RaiseOnLoad();
            break;
          case ExternalDataSourceType.Sage50CanadaIntegration:
            integrationApplicationsList.RaiseOnLoad();
            integrationSage50CanadaFieldDetails.RaiseOnLoad();
            break;
          case ExternalDataSourceType.QuickBooksOnlineIntegration:
            integrationApplicationsList.RaiseOnLoad();
            integrationQuickBooksOnlineFieldDetails.RaiseOnLoad();
            break;
          case ExternalDataSourceType.Epicor:
            integrationApplicationsList.RaiseOnLoad();
            integrationEpicorFieldDetails.RaiseOnLoad();
            break;
        }
      }
    }

    #endregion

    #region Changed event handlers

    /// <summary>
    /// Switching the ODBC source reloads its tables and resets both row lists to a single default
    /// row. A failure only shows the error message.
    /// </summary>
    protected void uxExternalDataSourceList_SelectedIndexChanged(object sender, EventArgs e)
    {
      Guid selectedId = new Guid(uxExternalDataSourceList.SelectedValue);
      // Cleared first so that CreateTableList fills an empty list.
      uxExternalTableList.Items.Clear();

      try
      {
        CreateTableList(selectedId);
        CreateAndRenderNewSelectItems();
        CreateAndRenderNewLookupItems();
      }
      catch (Exception)
      {
        spanErrorMessage.InnerText = GetLocalResourceObject("SR_UnableToOpenExternalDataSource").ToString();
        divErrorMessage.Visible = true;
      }
    }

    /// <summary>
    /// A different table has different columns, so both row lists go back to their single default
    /// rows.
    /// </summary>
    protected void uxExternalTableList_SelectedIndexChanged(object sender, EventArgs e)
    {
      CreateAndRenderNewSelectItems();
      CreateAndRenderNewLookupItems();
    }

    /// <summary>
    /// Opens the ODBC source with its stored DSN and credentials and lists its tables as formatted
    /// identifiers. Connection or query errors are passed to the caller, which shows or logs them.
    /// </summary>
    protected void CreateTableList(Guid dataSourceId)
    {
      ExternalDataSource dataSource = new ExternalDataSource();
      dataSource.LoadByPrimaryKey(dataSourceId);

      OdbcDataSource odbcDataSource = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword,
                  dataSource.UseBracketedConnectionString.Value);

      OdbcDataSourceCommand command = odbcDataSource.CreateOdbcDataSourceCommand();

      // Each table is added as its formatted identifier, which serves as both text and value.
      // uxApply_Click later parses that same text back into table and schema.
      List<TableInfo> tables = command.GetTables();
      foreach (TableInfo table in tables)
      {
        uxExternalTableList.Items.Add(command.FormatTableIdentifier(table));
      }

      // If external tables displayed, show them.
      if (uxExternalTableList.Items.Count > 0)
      {
        // The table row and the select panel appear only when the source returned at least one
        // table.
        trTable.Visible = true;
        panelSelectItems.Visible = true;
      }
      else
      {
        trTable.Visible = false;
        panelSelectItems.Visible = false;
      }

      // Load the previous selected values if this is not a post back.
      if (!IsPostBack)
      {
        // On the first load, selects the stored table by formatting its name and schema the same
        // way as the list items, so the values match.
        TableInfo t = new TableInfo();
        t.Table = _editLookup.ExternalTableName;
        t.Schema = _editLookup.ExternalTableSchema;
        uxExternalTableList.SelectedValue = command.FormatTableIdentifier(t);
      }
    }

    /// <summary>
    /// Builds the choices for external columns: for ODBC, the columns of the selected table; for
    /// integrations, the properties of the selected resource or service. It is called once for each
    /// select or lookup row drawn.
    /// </summary>
    protected List<ListItem> GetExternalValueColumnsListItems()
    {
      List<ListItem> items = new List<ListItem>();

      if (uxLookupDataSourceTypeList.SelectedValue == idOdbc) // ODBC.
      {
        Guid selectedId = new Guid(uxExternalDataSourceList.SelectedValue);
        string selectedTableId = uxExternalTableList.SelectedValue;
        // No selected table gives an empty list. A connection or query failure shows the error
        // message and also returns an empty list.
        if (!string.IsNullOrEmpty(selectedTableId))
        {
          // Populate column items initially
          try
          {
            // Loads the source again by id and opens a new connection for this call.
            ExternalDataSource dataSource = new ExternalDataSource();
            dataSource.LoadByPrimaryKey(selectedId);

            OdbcDataSource odbcDataSource = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword,
                        dataSource.UseBracketedConnectionString.Value);

            OdbcDataSourceCommand command = odbcDataSource.CreateOdbcDataSourceCommand();

            // Each column name becomes an item whose text and value are both that name.
            List<ColumnInfo> columns = command.GetColumns(selectedTableId);
            items.AddRange(columns.Select(columnInfo => new ListItem(columnInfo.Column)));
          }
          catch (Exception)
          {
            spanErrorMessage.InnerText = GetLocalResourceObject("SR_UnableToOpenExternalDataSource").ToString();
            divErrorMessage.Visible = true;
          }
        }
      }
      else if (integrationApplicationsList.SelectedIntegrationApplicationId.HasValue)
      {
        // If the selected application id loads no row, the method throws. When no application is
        // selected at all, an empty list is returned.
        IntegrationApplication integrationApplication = new IntegrationApplication();
        if (!integrationApplication.LoadByPrimaryKey(integrationApplicationsList.SelectedIntegrationApplicationId.Value))
        {
          throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_Integration_CannotLoadIntegrationApplication);
        }

        switch (integrationApplicationsList.SelectedApplicationType)
        {
          // Workday items show the display name but post the property name. The other integrations
          // use the property name for both.
          case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Workday:
            var serviceObjectProperties = integrationWorkdayFieldDetails.GetServiceObjectProperties();
            items.AddRange(serviceObjectProperties.Select(serviceObjectProperty => new ListItem(serviceObjectProperty.DisplayName,
                              serviceObjectProperty.Name)));
            break;
          case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.QuickBooksDesktop:
            var quickBooksDesktopProperties = integrationQuickBooksDesktopFieldDetails.GetPropertyNamesBySelectedResource();
            items.AddRange(quickBooksDesktopProperties.Select(i => new ListItem(i, i)));
            break;
          case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Sage50:
            var sage50Properties = integrationSage50FieldDetails.GetPropertyNamesBySelectedResource();
            items.AddRange(sage50Properties.Select(i => new ListItem(i, i)));
            break;
          case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Sage50Canada:
            var sage50CanadaProperties = integrationSage50CanadaFieldDetails.GetPropertyNamesBySelectedResource();
            items.AddRange(sage50CanadaProperties.Select(i => new ListItem(i, i)));
            break;
          case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.QuickBooksOnline:
            var quickBooksOnlineProperties = integrationQuickBooksOnlineFieldDetails.GetPropertyNamesBySelectedResource();
            items.AddRange(quickBooksOnlineProperties.Select(i => new ListItem(i, i)));
            break;
          case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Epicor:
            var epicorProperties = integrationEpicorFieldDetails.GetPropertyNamesBySelectedResource();
            items.AddRange(epicorProperties.Select(i => new ListItem(i, i)));
            break;
        }
      }

      return items;
    }

    /// <summary>
    /// Copies the stored lookup rows into LookupItems and sorts them by Id text, the same order
    /// used after each edit.
    /// </summary>
    protected void LoadLookupItemsFromDB()
    {
      DocTypeFieldExternalLookupItemCollection items = new DocTypeFieldExternalLookupItemCollection();
      items.LoadByDocTypeFieldExternalLookup(_editLookup.Id.Value);
      foreach (DocTypeFieldExternalLookupItem dbItem in items)
      {
        LookupItem lookupItem = new LookupItem(dbItem.Type, dbItem.Group.Value, dbItem.ItemOrder.Value);
        lookupItem.ExternalColumn = dbItem.ExternalColumn;
        lookupItem.DocTypeFieldId = dbItem.DocTypeFieldId;
        lookupItem.StaticValue = dbItem.StaticValue;
        lookupItem.NewGroup = dbItem.NewGroup;
        lookupItem.Boolean = dbItem.Boolean;
        lookupItem.Operator = dbItem.Operator;
        LookupItems.Add(lookupItem);
      }

      // Sorting here gives the same order that UpdateLookupItems and the add handlers produce.
      LookupItems.Sort(new LookupItemByIdComparer());
    }

    /// <summary>
    /// Clears SelectItems, then copies each stored select row. The rows keep the order in which the
    /// collection returns them.
    /// </summary>
    private void LoadSelectItemsFromDB()
    {
      DocTypeFieldExternalLookupSelectItemCollection items = new DocTypeFieldExternalLookupSelectItemCollection();
      items.LoadByDocTypeFieldExternalLookupId(_editLookup.Id.Value);
      SelectItems.Clear();
      foreach (DocTypeFieldExternalLookupSelectItem dbItem in items)
      {
        SelectItem item = new SelectItem(dbItem.ItemOrder.Value);
        // Stored select rows are expected to have a destination. Value throws on a null one.
        item.DestinationDocTypeFieldId = dbItem.DestinationDocTypeFieldId.Value;
        item.ExternalColumn = dbItem.ExternalValueColumn;
        item.Type = dbItem.Type;
        item.StaticValue = dbItem.StaticValue;
        SelectItems.Add(item);
      }
    }

    #endregion

    #region Render items

    /// <summary>
    /// Replaces the select rows with one Field row of order 0, stores that list and redraws the
    /// panel from scratch.
    /// </summary>
    private void CreateAndRenderNewSelectItems()
    {
      SelectItems = new List<SelectItem>();
      SelectItems.Add(new SelectItem(0) { Type = DocTypeFieldExternalLookupSelectItem.SelectType.Field.ToString() });
      ViewState.Add(VS_SelectItems, SelectItems);

      panelSelectItems.Controls.Clear();
      RenderSelectItems();
    }

    /// <summary>
    /// Draws each row in list order and then the single add button.
    /// </summary>
    private void RenderSelectItems()
    {
      foreach (SelectItem selectItem in SelectItems)
      {
        RenderSelectItem(selectItem);
      }

      RenderSelectButtons();
    }

    /// <summary>
    /// Draws one select row: an optional delete button, a label, the destination dropdown and the
    /// shared type, column and static selector. The local flags set below decide which parts are
    /// locked or removable.
    /// </summary>
    private void RenderSelectItem(SelectItem selectItem)
    {
      int itemOrder = selectItem.ItemOrder;
      bool sourceValueIsRequired = false;
      // Outside Epicor the type list is always disabled, so non-Epicor select rows keep the type
      // they were created with.
      bool sourceTypeIsDisabled = !_isEpicor;
      bool sourceValueIsDisabled = false;
      bool isLineItem = false;

      // Epicor line-item resources keep rows 0 to 2 and lock both the type and the value of row 0.
      // For example, with orders 0, 1, 2 and 3, row 0 is locked, rows 1 and 2 have no delete
      // button and row 3 has one. Other Epicor resources allow deletion above order 0.
      if (_isEpicor)
      {
        if (integrationEpicorFieldDetails.IsLineItemType)
        {
          isLineItem = true;
          sourceTypeIsDisabled = itemOrder == 0;
          sourceValueIsDisabled = itemOrder == 0;
          sourceValueIsRequired = (itemOrder > 2);
        }
        else
        {
          sourceValueIsRequired = (itemOrder > 0);
        }
      }
      else
      {
        // Outside Epicor, every row except order 0 can be removed.
        if (itemOrder > 0)
        {
          sourceValueIsRequired = true;
        }
      }

      // Despite its name, sourceValueIsRequired controls only whether a delete button is drawn and
      // how the label is indented.
      if (sourceValueIsRequired)
      {
        RenderSelectRemoveButtonControl(selectItem);
      }

      Label label = new Label();
      label.CssClass = "labelSmall";
      label.Text = GetLocalResourceObject("SR_Populate").ToString();
      // Rows without a delete button take the 21px indent in the button's place. Other rows sit
      // 5px after the button.
      if (!sourceValueIsRequired)
      {
        label.Style.Add(HtmlTextWriterStyle.MarginLeft, DepthMarginLeft + "px");
      }
      else
      {
        label.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      }
      label.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
      panelSelectItems.Controls.Add(label);

      DropDownList listDocTypeFields = new DropDownList();
      // The ID ends with the row Id so that UpdateSelectItems can find this dropdown again.
      listDocTypeFields.ID = idSelectListDestDtf + selectItem.Id;
      listDocTypeFields.CssClass = "dropDown";
      listDocTypeFields.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      IEnumerable<DocTypeField> filteredDocTypeFields = _docTypeFieldsForFieldPopulation;
      // For Epicor line-item resources, only fields whose IsLineItem is true are listed. A null
      // flag counts as false.
      if (isLineItem)
      {
        filteredDocTypeFields = filteredDocTypeFields.Where(x => x.IsLineItem.GetValueOrDefault());
      }
      foreach (DocTypeField docTypeField in filteredDocTypeFields)
      {
        listDocTypeFields.Items.Add(new ListItem(docTypeField.Name,
          docTypeField.Id.Value.ToString("N")));
      }
      // Selects the stored destination when there is one. Otherwise the first field stays
      // selected, and UpdateSelectItems reads it back as the destination.
      if (selectItem.DestinationDocTypeFieldId != null)
      {
        listDocTypeFields.SelectedValue =
          selectItem.DestinationDocTypeFieldId.Value.ToString("N");
      }

      panelSelectItems.Controls.Add(listDocTypeFields);

      label = new Label();
      label.CssClass = "labelSmall";
      label.Text = GetLocalResourceObject("SR_With").ToString();
      label.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      label.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
      panelSelectItems.Controls.Add(label);

      // These handlers let RenderFieldMappingTypeSelector build the shared controls while this
      // method applies the select-row rules. They capture the flags computed above.
      Action<DropDownList> typeListConfigurationHandler =
        listType =>
        {
          listType.Enabled = !sourceTypeIsDisabled;
        };

      Action<DropDownList> fieldListConfigurationHandler =
        listExtColumn =>
        {
          listExtColumn.Enabled = !sourceValueIsDisabled;

          // Fills the column list from GetExternalValueColumnsListItems, which queries the source
          // again for this row.
          var columnItems = GetExternalValueColumnsListItems();
          foreach (var columnItem in columnItems)
          {
            listExtColumn.Items.Add(columnItem);
          }
        };
      // ListItem equality compares both text and value. The stored column is therefore selected
      // only if an item's text and value both equal it.
      Action<DropDownList> setListExternalValueColumnSelectedValueHandler =
        listExtColumn =>
        {
          if (!string.IsNullOrEmpty(selectItem.ExternalColumn) &&
              listExtColumn.Items.Contains(new ListItem(selectItem.ExternalColumn)))
          {
            listExtColumn.SelectedValue = selectItem.ExternalColumn;
          }
        };

      // A Static row shows its stored text. The box follows the same lock as the column list.
      Action<TextBox> staticValueConfigurationHandler =
        txtStatic =>
        {
          txtStatic.Enabled = !sourceValueIsDisabled;
          txtStatic.Text = selectItem.StaticValue;
        };

      RenderFieldMappingTypeSelector<DocTypeFieldExternalLookupSelectItem.SelectType>(
        panelSelectItems,
        idSelectItemsPrefix, selectItem.Id, selectItem.Type,
        typeListConfigurationHandler,
        new EventHandler(selectListType_SelectedIndexChanged),
        fieldListConfigurationHandler,
        setListExternalValueColumnSelectedValueHandler,
        staticValueConfigurationHandler);

      // The line break ends the row.
      panelSelectItems.Controls.Add(new LiteralControl("<br />"));
    }

    /// <summary>
    /// The button ID carries the row Id so that ibSelectRemove_Click can find the row.
    /// </summary>
    private void RenderSelectRemoveButtonControl(SelectItem selectItem)
    {
      ImageButton btn = new ImageButton();
      btn.ID = idSelectRemoveItem + selectItem.Id;
      btn.Click += ibSelectRemove_Click;
      btn.ImageUrl = "~/Classic/images/delete.png";
      btn.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
      panelSelectItems.Controls.Add(btn);
    }

    /// <summary>
    /// Adds the add button for select rows after a 21px spacer. Its fixed ID idSelectAddItem works
    /// because only one such button is drawn per request.
    /// </summary>
    private void RenderSelectButtons()
    {
      HtmlGenericControl spanControl = new HtmlGenericControl("span");
      spanControl.Style.Add(HtmlTextWriterStyle.Width, "21px");
      panelSelectItems.Controls.Add(spanControl);

      WebImageButton webImageButton = new WebImageButton();
      panelSelectItems.Controls.Add(webImageButton);
      webImageButton.ToolTip = GetLocalResourceObject("SR_AddItem").ToString();
      webImageButton.ID = idSelectAddItem;
      webImageButton.Click += btnSelectAddItem_Click;
      webImageButton.UseBrowserDefaults = false;
      webImageButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.CSS3;
      webImageButton.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDefault").ToString();
      webImageButton.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDisabled").ToString();
      webImageButton.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemFocus").ToString();
      webImageButton.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemHover").ToString();
      webImageButton.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemPressed").ToString();
      webImageButton.Appearance.Style.Height = Unit.Pixel(27);
      webImageButton.Appearance.Style.Width = Unit.Pixel(92);

      panelSelectItems.Controls.Add(new LiteralControl("<br />"));
    }

    /// <summary>
    /// Replaces the lookup rows with one Field row at group 0, order 0, stores that list and
    /// redraws from the root group.
    /// </summary>
    protected void CreateAndRenderNewLookupItems()
    {
      LookupItems = new List<LookupItem>();
      LookupItems.Add(new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Field.ToString(), 0, 0));
      ViewState.Add(VS_LookupItems, LookupItems);

      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    /// <summary>
    /// Draws the rows of one group in list order. A Group row draws its lines, delete button and
    /// boolean, then recurses into its NewGroup one level deeper. Each group ends with its add
    /// buttons. Example: rows 0_0, 0_1 (Group, NewGroup 1) and 1_0 draw 0_0, the marker, 1_0 at
    /// depth 1, group 1's buttons, then group 0's buttons.
    /// </summary>
    protected void RenderLookupItemsByGroup(int group, int depth)
    {
      foreach (LookupItem lookupItem in LookupItems)
      {
        if (lookupItem.Group == group)
        {
          if (lookupItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Group)
          {
            RenderGroupLine(depth);
            RenderRemoveButtonControl(lookupItem, depth);
            RenderBooleanControl(lookupItem, depth);

            panelLookupItems.Controls.Add(new LiteralControl("<br />"));

            // Group rows need NewGroup set, as btnAddGroup_Click sets it. Value throws on a marker
            // that lacks one.
            RenderLookupItemsByGroup(lookupItem.NewGroup.Value, depth + 1);
          }
          else
          {
            // Rows of other groups are skipped here and drawn when their own group is reached.
            RenderLookupItem(lookupItem, depth);
          }
        }
      }

      RenderGroupButtons(group, depth);
    }

    /// <summary>
    /// Draws one condition: group lines for nested rows, then a delete button and boolean choice
    /// for rows after the first, then the column, the operator and the field-or-static selector.
    /// </summary>
    protected void RenderLookupItem(LookupItem lookupItem, int depth)
    {
      int group = lookupItem.Group;
      int itemOrder = lookupItem.ItemOrder;

      // Rows in groups above 0 are nested, so they get group-line images, one per depth level.
      if (group > 0)
      {
        RenderGroupLine(depth);
      }

      // The first row of a group has no delete button and no boolean, because there is no earlier
      // row to join it to.
      if (itemOrder > 0)
      {
        RenderRemoveButtonControl(lookupItem, depth);
        RenderBooleanControl(lookupItem, depth);
      }

      DropDownList listSource = new DropDownList();
      listSource.ID = idListExtColumn + lookupItem.Id;
      listSource.CssClass = "dropDown";
      if (itemOrder == 0)
      {
        listSource.Style.Add(HtmlTextWriterStyle.MarginLeft, DepthMarginLeft + "px");
      }
      else
      {
        listSource.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      }

      // The same column choices as the select rows, queried again for this row.
      var columns = GetExternalValueColumnsListItems();
      foreach (var column in columns)
      {
        listSource.Items.Add(column);
      }

      if (!string.IsNullOrEmpty(lookupItem.ExternalColumn) && listSource.Items.Contains(
        new ListItem(lookupItem.ExternalColumn)))
      {
        listSource.SelectedValue = lookupItem.ExternalColumn;
      }

      panelLookupItems.Controls.Add(listSource);

      DropDownList operatorSource = new DropDownList();
      operatorSource.ID = idListOperator + lookupItem.Id;
      operatorSource.CssClass = "dropDown";
      operatorSource.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      // Operators depend on the integration. Workday and Epicor offer EQ only; QuickBooks Desktop,
      // QuickBooks Online and Sage 50 Canada offer EQ and LIKE; Sage 50 and ODBC offer every
      // OperatorType value; any other application type offers none.
      bool usesIntegration = uxLookupDataSourceTypeList.SelectedValue == idIntegration;
      Array operatorTypeValues;
      if (usesIntegration)
      {
        switch (integrationApplicationsList.SelectedApplicationType)
        {
          case IntegrationApplication.ApplicationType.QuickBooksDesktop:
            operatorTypeValues = new[]
            {
              DocTypeFieldExternalLookupItem.OperatorType.EQ,
              DocTypeFieldExternalLookupItem.OperatorType.LIKE
            };
            break;
          case IntegrationApplication.ApplicationType.Workday:
            operatorTypeValues = new[]
            {
              DocTypeFieldExternalLookupItem.OperatorType.EQ
            };
            break;
          case IntegrationApplication.ApplicationType.QuickBooksOnline:
            operatorTypeValues = new[]
            {
              DocTypeFieldExternalLookupItem.OperatorType.EQ,
              DocTypeFieldExternalLookupItem.OperatorType.LIKE
            };
            break;
          case IntegrationApplication.ApplicationType.Sage50:
            operatorTypeValues = Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType));
            break;
          case IntegrationApplication.ApplicationType.Sage50Canada:
            operatorTypeValues = new[]
            {
              DocTypeFieldExternalLookupItem.OperatorType.EQ,
              DocTypeFieldExternalLookupItem.OperatorType.LIKE
            };
            break;
          case IntegrationApplication.ApplicationType.Epicor:
            operatorTypeValues = new[]
            {
              DocTypeFieldExternalLookupItem.OperatorType.EQ
            };
            break;

          default:
            operatorTypeValues = new DocTypeFieldExternalLookupItem.OperatorType[0];
            break;
        }
      }
      else
      {
        operatorTypeValues = Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType));
      }

      // Each item shows the UI text of the operator and posts its enum name, which is what
      // Operator stores.
      foreach (DocTypeFieldExternalLookupItem.OperatorType enumValue in operatorTypeValues)
      {
        operatorSource.Items.Add(new ListItem(DocTypeFieldExternalLookupItem.GetOperatorForUI(enumValue), enumValue.ToString()));
      }
      if (lookupItem.OperatorEnum != null)
      {
        operatorSource.SelectedValue = lookupItem.Operator;
      }

      panelLookupItems.Controls.Add(operatorSource);

      // Lookup rows take field values from _docTypeFieldsForLookup. No type-list handler is
      // passed, so the type list stays enabled on every lookup row.
      Action<DropDownList> fieldListConfigurationHandler =
        ddlField =>
        {
          foreach (DocTypeField docTypeField in _docTypeFieldsForLookup)
          {
            ddlField.Items.Add(new ListItem(docTypeField.Name,
              docTypeField.Id.Value.ToString("N")));
          }
        };
      // Selects the stored source field. When none is stored, the first field stays selected.
      Action<DropDownList> setListFieldSelectedValueHandler =
        ddlField =>
        {
          if (lookupItem.DocTypeFieldId != null)
          {
            ddlField.SelectedValue = lookupItem.DocTypeFieldId.Value.ToString("N");
          }
        };

      Action<TextBox> staticValueConfigurationHandler =
        txtStatic =>
        {
          txtStatic.Text = lookupItem.StaticValue;
        };

      RenderFieldMappingTypeSelector<DocTypeFieldExternalLookupItem.LookupType>(
        panelLookupItems,
        idLookupItemsPrefix, lookupItem.Id, lookupItem.Type,
        null,
        new EventHandler(lookupListType_SelectedIndexChanged),
        fieldListConfigurationHandler,
        setListFieldSelectedValueHandler,
        staticValueConfigurationHandler);

      panelLookupItems.Controls.Add(new LiteralControl("<br />"));
    }

    /// <summary>
    /// Draws the shared three-part selector: an auto-postback type list with Field and Static, a
    /// field dropdown shown only for Field, and a text box shown only for Static. Callers fill and
    /// select the controls through the handlers. Each ID is idPrefix, then a stem, then itemId,
    /// matching what UpdateSelectItems and UpdateLookupItems look up.
    /// </summary>
    private void RenderFieldMappingTypeSelector<T>(
      Control container,
      string idPrefix, string itemId, string itemType,
      Action<DropDownList> typeListConfigurationHandler,
      EventHandler typeListSelectedIndexChangedHandler,
      Action<DropDownList> fieldListConfigurationHandler,
      Action<DropDownList> setFieldListSelectedValueHandler,
      Action<TextBox> staticValueConfigurationHandler)
      where T : Enum
    {
      // Only these two enums are accepted. Any other enum type throws before any control is
      // created.
      if (typeof(T) != typeof(DocTypeFieldExternalLookupItem.LookupType) &&
          typeof(T) != typeof(DocTypeFieldExternalLookupSelectItem.SelectType))
      {
        throw new Exception("Type enum not supported.");
      }

      DropDownList listType = new DropDownList();
      listType.ID = idPrefix + idListType + itemId;
      listType.CssClass = "dropDown";
      listType.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      // AutoPostBack posts a type change at once, and the handler redraws every row so the
      // matching field or static control appears.
      listType.AutoPostBack = true;
      listType.SelectedIndexChanged += typeListSelectedIndexChangedHandler;
      // Only the names Field and Static create list items, so a LookupType name such as Group is
      // never offered.
      string[] enumStrings = Enum.GetNames(typeof(T));
      foreach (string enumString in enumStrings)
      {
        switch (enumString)
        {
          case "Field":
            listType.Items.Add(new ListItem(GetLocalResourceObject("SR_ValueFromField").ToString(), enumString));
            break;
          case "Static":
            listType.Items.Add(new ListItem(GetLocalResourceObject("SR_StaticValue").ToString(), enumString));
            break;
        }
      }
      // itemType must be Field or Static. DropDownList throws when SelectedValue is set to a value
      // that is not among its items.
      listType.SelectedValue = itemType;
      if (typeListConfigurationHandler != null)
      {
        typeListConfigurationHandler(listType);
      }
      container.Controls.Add(listType);

      DropDownList listField = new DropDownList();
      listField.ID = idPrefix + idListField + itemId;
      listField.CssClass = "dropDown";
      listField.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      // The field dropdown is filled even when it is hidden. The update methods also find and read
      // hidden controls by ID.
      fieldListConfigurationHandler(listField);
      if (listType.SelectedValue == "Field")
      {
        setFieldListSelectedValueHandler(listField);
      }
      else
        listField.Visible = false;
      container.Controls.Add(listField);

      TextBox txtStatic = new TextBox();
      txtStatic.ID = idPrefix + idTextStatic + itemId;
      txtStatic.CssClass = "textBox";
      txtStatic.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      // The static value is limited to 256 characters in the browser.
      txtStatic.MaxLength = 256;
      if (listType.SelectedValue == "Static")
      {
        staticValueConfigurationHandler(txtStatic);
      }
      else
        txtStatic.Visible = false;
      container.Controls.Add(txtStatic);
    }

    /// <summary>
    /// Adds one group-line image per depth level. Depth 0 adds none.
    /// </summary>
    protected void RenderGroupLine(int depth)
    {
      for (int i = 0; i < depth; i++)
      {
        Image imgGroupLine = new Image();
        imgGroupLine.Style.Add(HtmlTextWriterStyle.MarginLeft, DepthMarginLeft + "px");
        imgGroupLine.Style.Add(HtmlTextWriterStyle.MarginRight, DepthMarginRight + "px");
        imgGroupLine.ImageUrl = "~/Classic/images/lookup-groupline.gif";
        imgGroupLine.Visible = true;
        panelLookupItems.Controls.Add(imgGroupLine);
      }
    }

    /// <summary>
    /// Group rows get the group-remove stem and handler, and other rows get the item-remove stem
    /// and handler. In both cases the row Id follows the stem.
    /// </summary>
    protected void RenderRemoveButtonControl(LookupItem lookupItem, int depth)
    {
      ImageButton btn = new ImageButton();
      if (lookupItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Group)
      {
        btn.ID = idRemoveGroup + lookupItem.Id;
        btn.Click += ibRemoveGroup_Click;
      }
      else
      {
        btn.ID = idRemoveItem + lookupItem.Id;
        btn.Click += ibRemoveItem_Click;
      }
      btn.ImageUrl = "~/Classic/images/delete.png";
      btn.Style.Add(HtmlTextWriterStyle.MarginBottom, "3px");
      panelLookupItems.Controls.Add(btn);
    }

    /// <summary>
    /// Workday offers only AND. Any other state, ODBC included, lists every BooleanType name with
    /// the name as both its text and its value.
    /// </summary>
    protected void RenderBooleanControl(LookupItem lookupItem, int depth)
    {
      // SelectedApplicationType is read even on the ODBC path. Only a Workday value changes the
      // list.
      bool usesWorkday = (integrationApplicationsList.SelectedApplicationType == IntegrationApplication.ApplicationType.Workday);

      DropDownList listBoolean = new DropDownList();
      listBoolean.ID = idListBoolean + lookupItem.Id;
      listBoolean.CssClass = "dropDown";
      listBoolean.Style.Add(HtmlTextWriterStyle.MarginLeft, "5px");
      string[] enumStrings;
      if (usesWorkday)
      {
        listBoolean.Items.Add(new ListItem(DocTypeFieldExternalLookupItem.BooleanType.AND.ToString()));
      }
      else
      {
        enumStrings = Enum.GetNames(typeof(DocTypeFieldExternalLookupItem.BooleanType));
        foreach (string enumString in enumStrings)
        {
          listBoolean.Items.Add(new ListItem(enumString));
        }
      }
      // Restores the stored choice when one is stored. Otherwise the first item stays selected.
      if (lookupItem.BooleanEnum != null)
      {
        listBoolean.SelectedValue = lookupItem.Boolean;
      }

      panelLookupItems.Controls.Add(listBoolean);
    }

    /// <summary>
    /// Ends a group with its add-item button and, on ODBC only, an add-group button. Both IDs end
    /// with the group number, which the click handlers parse back. The root spacer is 21px wide and
    /// nested spacers are 17px.
    /// </summary>
    protected void RenderGroupButtons(int group, int depth)
    {
      string groupId = group.ToString();

      RenderGroupLine(depth);

      HtmlGenericControl spanControl = new HtmlGenericControl("span");
      if (group == 0)
      {
        spanControl.Style.Add(HtmlTextWriterStyle.Width, "21px");
      }
      else
      {
        spanControl.Style.Add(HtmlTextWriterStyle.Width, "17px");
      }
      panelLookupItems.Controls.Add(spanControl);

      WebImageButton webImageButton = new WebImageButton();
      panelLookupItems.Controls.Add(webImageButton);
      webImageButton.ToolTip = GetLocalResourceObject("SR_AddItem").ToString();
      // The ID becomes, for example, idAddItem2 for group 2, and btnAddItem_Click parses the 2
      // back.
      webImageButton.ID = idAddItem + groupId;
      webImageButton.Click += btnAddItem_Click;
      webImageButton.UseBrowserDefaults = false;
      webImageButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.CSS3;
      webImageButton.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDefault").ToString();
      webImageButton.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemDisabled").ToString();
      webImageButton.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemFocus").ToString();
      webImageButton.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemHover").ToString();
      webImageButton.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupItemPressed").ToString();
      webImageButton.Appearance.Style.Height = Unit.Pixel(27);
      webImageButton.Appearance.Style.Width = Unit.Pixel(92);

      if (uxLookupDataSourceTypeList.SelectedValue == idOdbc) // ODBC.
      {
        // Spacer span between the two buttons, styled by the buttonSeparator class.
        HtmlGenericControl bitch = new HtmlGenericControl("span");
        bitch.Attributes.Add("class", "buttonSeparator");
        panelLookupItems.Controls.Add(bitch);
        webImageButton = new WebImageButton();
        panelLookupItems.Controls.Add(webImageButton);
        webImageButton.ToolTip = GetLocalResourceObject("SR_AddGroup").ToString();
        webImageButton.ID = idAddGroup + groupId;
        webImageButton.Click += btnAddGroup_Click;
        webImageButton.UseBrowserDefaults = false;
        webImageButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.CSS3;
        webImageButton.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupDefault").ToString();
        webImageButton.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupDisabled").ToString();
        webImageButton.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupFocus").ToString();
        webImageButton.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupHover").ToString();
        webImageButton.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddLookupGroupPressed").ToString();
        webImageButton.Appearance.Style.Height = Unit.Pixel(27);
        webImageButton.Appearance.Style.Width = Unit.Pixel(92);
      }

      panelLookupItems.Controls.Add(new LiteralControl("<br />"));
    }

    #endregion

    #region Update items

    /// <summary>
    /// Copies the posted values of every select row back into SelectItems by finding its controls
    /// by ID. When a control is not found, the matching property keeps its previous value.
    /// </summary>
    private void UpdateSelectItems()
    {
      foreach (SelectItem selectItem in SelectItems)
      {
        // Destination field
        DropDownList destinationField = panelSelectItems.FindControl(idSelectListDestDtf + selectItem.Id) as DropDownList;
        if (destinationField != null)
        {
          // The value is the destination id in the N format it was listed with.
          selectItem.DestinationDocTypeFieldId = new Guid(destinationField.SelectedValue);
        }

        // Source Type
        DropDownList sourceType = panelSelectItems.FindControl(idSelectItemsPrefix + idListType + selectItem.Id) as DropDownList;
        if (sourceType != null)
        {
          selectItem.Type = sourceType.SelectedValue;
        }

        // Type is read first because it decides what is kept: a Static row keeps its text and gets
        // an empty column, and a Field row keeps its column and gets a null static value.
        bool isStatic = selectItem.Type == DocTypeFieldExternalLookupSelectItem.SelectType.Static.ToString();

        // Source Column Name
        DropDownList sourceFieldList = panelSelectItems.FindControl(idSelectItemsPrefix + idListField + selectItem.Id) as DropDownList;
        if (sourceFieldList != null)
        {
          selectItem.ExternalColumn = isStatic ? "" :
            sourceFieldList.SelectedValue;
        }

        // Static Value
        TextBox staticValue = panelSelectItems.FindControl(idSelectItemsPrefix + idTextStatic + selectItem.Id) as TextBox;
        if (staticValue != null)
        {
          selectItem.StaticValue = isStatic ? staticValue.Text : null;
        }
      }

      // Save the updated list to our ViewState.
      ViewState.Add(VS_SelectItems, SelectItems);
    }

    /// <summary>
    /// Copies the posted values of every lookup row back by control ID, then sorts by Id and stores
    /// the list. Unlike the select rows, both the field id and the static text are kept whatever
    /// the row's type.
    /// </summary>
    protected void UpdateLookupItems()
    {
      foreach (LookupItem lookupItem in LookupItems)
      {
        // Boolean
        DropDownList sourceListBoolean = panelLookupItems.FindControl(idListBoolean + lookupItem.Id) as DropDownList;
        // Rows without a boolean control, such as the first row of a group, keep their stored
        // Boolean.
        if (sourceListBoolean != null)
        {
          lookupItem.Boolean = sourceListBoolean.SelectedValue;
        }

        // Column
        DropDownList sourceListCol = panelLookupItems.FindControl(idListExtColumn + lookupItem.Id) as DropDownList;
        if (sourceListCol != null)
        {
          lookupItem.ExternalColumn = sourceListCol.SelectedValue;
        }

        // Operator
        DropDownList sourceListOper = panelLookupItems.FindControl(idListOperator + lookupItem.Id) as DropDownList;
        if (sourceListOper != null)
        {
          lookupItem.Operator = sourceListOper.SelectedValue;
        }

        // Source Type
        DropDownList sourceType = panelLookupItems.FindControl(idLookupItemsPrefix + idListType + lookupItem.Id) as DropDownList;
        if (sourceType != null)
        {
          lookupItem.Type = sourceType.SelectedValue;
        }

        // Source Column Name
        DropDownList fieldList = panelLookupItems.FindControl(idLookupItemsPrefix + idListField + lookupItem.Id) as DropDownList;
        if (fieldList != null)
        {
          lookupItem.DocTypeFieldId = new Guid(fieldList.SelectedValue);
        }

        // Static Value
        TextBox staticValue = panelLookupItems.FindControl(idLookupItemsPrefix + idTextStatic + lookupItem.Id) as TextBox;
        if (staticValue != null)
        {
          lookupItem.StaticValue = staticValue.Text;
        }
      }

      // The sort keeps the list in Id-text order before it is stored.
      LookupItems.Sort(new LookupItemByIdComparer());
      // Save the updated list to our ViewState.
      ViewState.Add(VS_LookupItems, LookupItems);
    }

    /// <summary>
    /// Returns the next free group number: one more than the highest group that has a first row
    /// (ItemOrder 0). For example, first rows in groups 0 and 1 give 2, and an empty list gives 0.
    /// </summary>
    protected int GetNewGroup()
    {
      int newGroup = 0;
      foreach (LookupItem lookupItem in LookupItems)
      {
        if (lookupItem.ItemOrder == 0 &&
            lookupItem.Group + 1 > newGroup)
        {
          newGroup = lookupItem.Group + 1;
        }
      }
      return newGroup;
    }

    /// <summary>
    /// Returns the next item order in a group: one more than its highest order, or 0 for an empty
    /// group. For example, group 0 with orders 0 and 2 left after a delete gives 3, so gaps are not
    /// reused.
    /// </summary>
    protected int GetNewItemOrder(int currentGroup)
    {
      int itemOrder = 0;
      foreach (LookupItem lookupItem in LookupItems)
      {
        if (lookupItem.Group == currentGroup &&
            lookupItem.ItemOrder + 1 > itemOrder)
        {
          itemOrder = lookupItem.ItemOrder + 1;
        }
      }
      return itemOrder;
    }
    #endregion

    #region Re-render items

    /// <summary>
    /// A type change redraws all lookup rows from the updated list, so the dropdown or text box
    /// matching the new type appears.
    /// </summary>
    protected void lookupListType_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateLookupItems();
      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    /// <summary>
    /// A type change redraws all select rows from the updated list, so the column list or text box
    /// matching the new type appears.
    /// </summary>
    protected void selectListType_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateSelectItems();
      panelSelectItems.Controls.Clear();
      RenderSelectItems();
    }

    #endregion

    #region Data source selection changed

    /// <summary>
    /// Choosing the integration option raises the applications list change, so the matching details
    /// control and rows are set up. In either case only the section for the chosen source type
    /// stays visible.
    /// </summary>
    protected void uxLookupDataSourceTypeList_SelectedIndexChanged(object sender, EventArgs e)
    {
      bool odbcSelected = uxLookupDataSourceTypeList.SelectedValue == idOdbc;
      bool integrationSelected = !odbcSelected;

      if (!odbcSelected)
      {
        integrationApplicationsList.RaiseSelectedIndexChanged();
      }

      UpdateSectionVisibilityBasedOnSelectedDataSourceType(odbcSelected);
    }
    #endregion

    /// <summary>
    /// Shows exactly one of the two source sections.
    /// </summary>
    private void UpdateSectionVisibilityBasedOnSelectedDataSourceType(bool odbcSelected)
    {
      bool integrationSelected = !odbcSelected;

      divOdbcExternalDataSourceWrapper.Visible = odbcSelected;
      divIntegrationDataSourceWrapper.Visible = integrationSelected;
    }

    /// <summary>
    /// Discards and rebuilds both panels from the current lists. OnLoad and the integration
    /// handlers call it after the lists or the rules change.
    /// </summary>
    private void ReloadSelectAndLookupItems()
    {
      panelSelectItems.Controls.Clear();
      RenderSelectItems();
      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    #region Integration specific CCv7 Event Handlers

    /// <summary>
    /// Handles a change of integration application. On ODBC it does nothing. Otherwise it primes
    /// the details control of that application type with an empty field object bound to the
    /// application, shows only that control, updates _isEpicor and redraws the rows with the new
    /// column and operator choices.
    /// </summary>
    protected void integrationApplicationsList_SelectedIndexChanged(object sender, wucIntegrationApplicationsList.SelectedIndexChangedEventArgs e)
    {
      Guid applicationId = e.IntegrationApplicationId;

      bool odbcSelected = uxLookupDataSourceTypeList.SelectedValue == idOdbc;
      bool integrationSelected = !odbcSelected;

      if (!integrationSelected) // Disregard.  Integrations only.
        return;

      bool applicationIsWorkday = (e.ApplicationType == IntegrationApplication.ApplicationType.Workday);
      bool applicationIsQuickBooksDesktop = (e.ApplicationType == IntegrationApplication.ApplicationType.QuickBooksDesktop);
      bool applicationIsSage50 = (e.ApplicationType == IntegrationApplication.ApplicationType.Sage50);
      bool applicationIsSage50Canada = (e.ApplicationType == IntegrationApplication.ApplicationType.Sage50Canada);
      bool applicationIsQuickBooksOnline = (e.ApplicationType == IntegrationApplication.ApplicationType.QuickBooksOnline);
      bool applicationIsEpicor = (e.ApplicationType == IntegrationApplication.ApplicationType.Epicor);

      if (applicationIsWorkday)
      {
        DocTypeFieldListWorkday workday = new DocTypeFieldListWorkday();
        workday.IntegrationApplicationId = applicationId;
        integrationWorkdayFieldDetails.SetControlsFromField(workday, true);
      }
      else if (applicationIsQuickBooksDesktop)
      {
        DocTypeFieldListQuickBooksDesktop quickBooksDesktop = new DocTypeFieldListQuickBooksDesktop();
        quickBooksDesktop.IntegrationApplicationId = applicationId;
        integrationQuickBooksDesktopFieldDetails.SetControlsFromField(quickBooksDesktop, true);
      }
      else if (applicationIsSage50)
      {
        DocTypeFieldListSage50 sage50 = new DocTypeFieldListSage50();
        sage50.IntegrationApplicationId = applicationId;
        integrationSage50FieldDetails.SetControlsFromField(sage50, true);
      }
      else if (applicationIsSage50Canada)
      {
        DocTypeFieldListSage50Canada sage50Canada = new DocTypeFieldListSage50Canada();
        sage50Canada.IntegrationApplicationId = applicationId;
        integrationSage50CanadaFieldDetails.SetControlsFromField(sage50Canada, true);
      }
      else if (applicationIsQuickBooksOnline)
      {
        DocTypeFieldListQuickBooksOnline quickBooksOnline = new DocTypeFieldListQuickBooksOnline();
        quickBooksOnline.IntegrationApplicationId = applicationId;
        integrationQuickBooksOnlineFieldDetails.SetControlsFromField(quickBooksOnline, true);
      }
      else if (applicationIsEpicor)
      {
        DocTypeFieldListEpicor epicor = new DocTypeFieldListEpicor();
        epicor.IntegrationApplicationId = applicationId;
        integrationEpicorFieldDetails.SetControlsFromField(epicor, true);
      }

      integrationWorkdayFieldDetails.Visible = applicationIsWorkday;
      integrationQuickBooksDesktopFieldDetails.Visible = applicationIsQuickBooksDesktop;
      integrationSage50FieldDetails.Visible = applicationIsSage50;
      integrationSage50CanadaFieldDetails.Visible = applicationIsSage50Canada;
      integrationQuickBooksOnlineFieldDetails.Visible = applicationIsQuickBooksOnline;
      integrationEpicorFieldDetails.Visible = applicationIsEpicor;

      // Set here as well because OnLoad read _isEpicor from visibility before this handler changed
      // which control is visible.
      _isEpicor = applicationIsEpicor;

      ReloadSelectAndLookupItems();
    }

    #endregion

    #region SelectItems Event Handlers

    /// <summary>
    /// Stores the posted values first, then appends a row whose order is one more than the highest
    /// current order, stores the list and redraws.
    /// </summary>
    protected void btnSelectAddItem_Click(object sender, ButtonEventArgs e)
    {
      UpdateSelectItems();

      // Ids are parsed back to integers to find the highest order. For example, orders 0, 1 and 3
      // give a new order of 4.
      int newSelectItemId = SelectItems.Max(x => int.Parse(x.Id)) + 1;
      SelectItem item = new SelectItem(newSelectItemId);
      SelectItems.Add(item);

      ViewState.Add(VS_SelectItems, SelectItems);

      panelSelectItems.Controls.Clear();
      RenderSelectItems();
    }

    /// <summary>
    /// Stores the posted values, then removes the row named by the button ID.
    /// </summary>
    protected void ibSelectRemove_Click(object sender, ImageClickEventArgs e)
    {
      UpdateSelectItems();

      ImageButton ib = sender as ImageButton;
      // The row Id is the part of the button ID after idSelectRemoveItem. An empty suffix or an
      // unknown Id ends the handler without changes.
      string selectItemId = ib.ID.Substring(idSelectRemoveItem.Length);
      if (string.IsNullOrEmpty(selectItemId))
      {
        return;
      }

      SelectItem selectItem = SelectItems.FirstOrDefault(x => x.Id == selectItemId);
      if (selectItem == null)
        return;

      SelectItems.Remove(selectItem);

      ViewState.Add(VS_SelectItems, SelectItems);

      panelSelectItems.Controls.Clear();
      RenderSelectItems();
    }
    #endregion

    #region LookupItems Event Handlers

    /// <summary>
    /// Stores the posted values, then adds a Field row to the group whose number follows idAddItem
    /// in the button ID. For example, clicking in group 1 with rows 1_0 and 1_1 adds 1_2.
    /// </summary>
    protected void btnAddItem_Click(object sender, ButtonEventArgs e)
    {
      UpdateLookupItems();

      WebImageButton wib = sender as WebImageButton;
      int group;
      // A suffix that is not a number ends the handler without changes.
      if (!int.TryParse(wib.ID.Substring(idAddItem.Length), out group))
      {
        return;
      }

      int itemOrder = GetNewItemOrder(group);
      LookupItem item = new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Field.ToString(), group, itemOrder);
      LookupItems.Add(item);
      LookupItems.Sort(new LookupItemByIdComparer());

      ViewState.Add(VS_LookupItems, LookupItems);

      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    /// <summary>
    /// Adds a Group marker at the next order of the clicked group. The marker points to a fresh
    /// group number and is joined with AND. A first Field row is also added to that new group. For
    /// example, with only 0_0, the marker becomes 0_1 with NewGroup 1, and the new row is 1_0.
    /// </summary>
    protected void btnAddGroup_Click(object sender, ButtonEventArgs e)
    {
      UpdateLookupItems();

      WebImageButton wib = sender as WebImageButton;
      int group;
      if (!int.TryParse(wib.ID.Substring(idAddGroup.Length), out group))
      {
        return;
      }

      int newGroup = GetNewGroup();
      int itemOrder = GetNewItemOrder(group);
      LookupItem lookupItem = new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Group.ToString(), group, itemOrder);
      lookupItem.NewGroup = newGroup;
      lookupItem.Boolean = DocTypeFieldExternalLookupItem.BooleanType.AND.ToString();
      LookupItems.Add(lookupItem);

      lookupItem = new LookupItem(DocTypeFieldExternalLookupItem.LookupType.Field.ToString(), newGroup, 0);
      LookupItems.Add(lookupItem);

      // The sort places the new rows in Id-text order before storing and drawing.
      LookupItems.Sort(new LookupItemByIdComparer());

      ViewState.Add(VS_LookupItems, LookupItems);

      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    /// <summary>
    /// The suffix after idRemoveGroup is the Id of the Group marker row. Its NewGroup names the
    /// group whose rows are dropped.
    /// </summary>
    protected void ibRemoveGroup_Click(object sender, ImageClickEventArgs e)
    {
      UpdateLookupItems();

      ImageButton ib = sender as ImageButton;
      string groupId = ib.ID.Substring(idRemoveGroup.Length);
      if (string.IsNullOrEmpty(groupId))
      {
        return;
      }

      LookupItem lookupItem = LookupItems.Find(FindByIdPredicate(groupId));
      if (lookupItem == null)
        return;

      // removedGroups starts with that group and collects every group nested under it through
      // AddToRemovedGroupsRecursive.
      int groupRemoved = lookupItem.NewGroup.Value;
      List<LookupItem> lookupItems = new List<LookupItem>();
      List<int> removedGroups = new List<int>();
      removedGroups.Add(groupRemoved);
      // Builds a new list instead of removing from LookupItems while iterating over it.
      foreach (LookupItem item in LookupItems)
      {
        // Remove all items in the group that's removed.
        if (item.Group == groupRemoved)
        {
          // Rows of the removed group are not copied. Group markers among them add their nested
          // group numbers to removedGroups.
          AddToRemovedGroupsRecursive(item, ref removedGroups);
          continue;
        }

        // Preserve items - but not the removed group item itself - from groups with a lower group number
        // than the group removed.
        if (item.Group < groupRemoved && item.NewGroup != groupRemoved)
        {
          lookupItems.Add(item);
          continue;
        }

        // Subtract the group by 1 for items located after the group removed.
        if (item.Group > groupRemoved && !removedGroups.Contains(groupRemoved))
        {
          LookupItem newLookupItem = item;
          newLookupItem.Group = item.Group - 1;
          lookupItems.Add(newLookupItem);
        }
      }

      // The rebuilt list replaces LookupItems before it is stored and redrawn.
      LookupItems = lookupItems;

      ViewState.Add(VS_LookupItems, LookupItems);

      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    /// <summary>
    /// Removes one condition row by the Id after idRemoveItem. The other rows keep their orders, so
    /// a gap stays: removing 0_1 from 0_0, 0_1 and 0_2 leaves 0_0 and 0_2.
    /// </summary>
    protected void ibRemoveItem_Click(object sender, ImageClickEventArgs e)
    {
      UpdateLookupItems();

      ImageButton ib = sender as ImageButton;
      string lookupItemId = ib.ID.Substring(idRemoveItem.Length);
      if (string.IsNullOrEmpty(lookupItemId))
      {
        return;
      }

      LookupItem lookupItem = LookupItems.Find(FindByIdPredicate(lookupItemId));
      if (lookupItem == null)
        return;

      LookupItems.Remove(lookupItem);

      ViewState.Add(VS_LookupItems, LookupItems);

      panelLookupItems.Controls.Clear();
      RenderLookupItemsByGroup(0, 0);
    }

    /// <summary>
    /// Adds the group number that a Group row points to, then walks every row in that group so
    /// deeper nested groups are added too. Rows without NewGroup add nothing, and numbers already
    /// collected are not added twice.
    /// </summary>
    protected void AddToRemovedGroupsRecursive(LookupItem lookupItem, ref List<int> removedGroups)
    {
      if (lookupItem.NewGroup != null)
      {
        if (!removedGroups.Contains(lookupItem.NewGroup.Value))
          removedGroups.Add(lookupItem.NewGroup.Value);

        foreach (LookupItem item in LookupItems)
        {
          if (item.Group == lookupItem.NewGroup.Value)
          {
            AddToRemovedGroupsRecursive(item, ref removedGroups);
          }
        }
      }
    }
    #endregion

    #region Save
    /// <summary>
    /// Saves the lookup. It reads all posted rows, validates them, fills in the source settings,
    /// saves the lookup, replaces its stored select and lookup rows, saves again and returns to the
    /// list page. Any validation failure shows a message and returns without saving.
    /// </summary>
    protected void uxApply_Click(object sender, ButtonEventArgs e)
    {
      UpdateSelectItems();
      UpdateLookupItems();

      bool odbcSelected = uxLookupDataSourceTypeList.SelectedValue == idOdbc;
      bool integrationSelected = !odbcSelected;

      // The ODBC path needs a selected data source.
      if (odbcSelected && string.IsNullOrEmpty(uxExternalDataSourceList.SelectedValue))
      {
        spanErrorMessage.InnerText = GetLocalResourceObject("SR_EnterValueAllItems").ToString();
        divErrorMessage.Visible = true;
        return;
      }

      // Each destination field may be filled by one row only. For every row, the number of rows
      // with the same destination must be exactly 1, with rows that have no destination counting
      // as matching each other. For example, two rows both targeting the same field give a count
      // of 2, and the error is shown.
      if (!SelectItems.TrueForAll(x => SelectItems.Count(y =>
      {
        Guid? left = y.DestinationDocTypeFieldId;
        Guid? right = x.DestinationDocTypeFieldId;

        if (left.HasValue != right.HasValue)
          return false;
        if (!left.HasValue)
          return true;

        return (left.GetValueOrDefault() == right.GetValueOrDefault());
      }) == 1))
      {
        spanErrorMessage.InnerText = GetLocalResourceObject("SR_CannotPopulateMoreOnce").ToString();
        divErrorMessage.Visible = true;
        return;
      }

      _editLookup.DocTypeId = _editDocTypeId;
      _editLookup.Enabled = uxEnabled.Checked;

      // The ODBC path needs a table. Its identifier text is parsed back into table and schema by
      // the same command type that formatted the list items.
      if (odbcSelected)
      {
        if (string.IsNullOrEmpty(uxExternalTableList.SelectedValue))
        {
          spanErrorMessage.InnerText = GetLocalResourceObject("SR_EnterValueAllItems").ToString();
          divErrorMessage.Visible = true;
          return;
        }

        ExternalDataSource externalDataSource = new ExternalDataSource();
        externalDataSource.LoadByPrimaryKey(new Guid(uxExternalDataSourceList.SelectedValue));
        _editLookup.ExternalDataSourceId = externalDataSource.Id.Value;

        OdbcDataSource ds = new OdbcDataSource(externalDataSource.OdbcDsn, externalDataSource.OdbcUsername, externalDataSource.OdbcPassword,
                                             externalDataSource.UseBracketedConnectionString.Value);
        OdbcDataSourceCommand command = ds.CreateOdbcDataSourceCommand();
        TableInfo ti = command.FormattedTableIdentifier(
          uxExternalTableList.SelectedValue);
        _editLookup.ExternalTableName = ti.Table;
        _editLookup.ExternalTableSchema = ti.Schema;
      }
      else
      {
        // An integration lookup points to the shared ExternalDataSource row for its type, which is
        // created when missing. The type-specific values are written into the lookup through
        // SaveToColumn. When no application type is selected, the source fields are left
        // unchanged.
        if (integrationApplicationsList.SelectedApplicationType != null)
        {
          switch (integrationApplicationsList.SelectedApplicationType.GetValueOrDefault())
          {
            case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Workday:
              ExternalDataSource workdayIntegrationDataSource = EnsureWorkdayExternalDataSourceExistsAndReturn();
              _editLookup.ExternalDataSourceId = workdayIntegrationDataSource.Id.Value;
              DocTypeFieldExternalLookup.DataSourceSpecificWorkdayIntegration workdayIntegration = _editLookup.DataSourceSpecificAsWorkdayIntegration;
              workdayIntegration.IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value;
              // ServiceType is stored as an int and is cast back to the enum when a stored lookup
              // is loaded.
              workdayIntegration.ServiceType = (int)integrationWorkdayFieldDetails.ServiceType;
              workdayIntegration.Service = integrationWorkdayFieldDetails.Service;
              workdayIntegration.ServiceOperation = integrationWorkdayFieldDetails.ServiceOperation;
              workdayIntegration.SaveToColumn();
              break;
            case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.QuickBooksDesktop:
              ExternalDataSource quickBooksDesktopIntegrationDataSource = EnsureQuickBooksDesktopExternalDataSourceExistsAndReturn();
              _editLookup.ExternalDataSourceId = quickBooksDesktopIntegrationDataSource.Id.Value;
              DocTypeFieldExternalLookup.DataSourceSpecificQuickBooksDesktopIntegration quickBooksDesktopIntegration = _editLookup.DataSourceSpecificAsQuickBooksDesktopIntegration;
              quickBooksDesktopIntegration.IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value;
              quickBooksDesktopIntegration.ResourceTypeName = integrationQuickBooksDesktopFieldDetails.ResourceType;
              quickBooksDesktopIntegration.SaveToColumn();
              break;
            case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Sage50:
              ExternalDataSource sage50IntegrationDataSource = EnsureSage50ExternalDataSourceExistsAndReturn();
              _editLookup.ExternalDataSourceId = sage50IntegrationDataSource.Id.Value;
              DocTypeFieldExternalLookup.DataSourceSpecificSage50Integration sage50Integration = _editLookup.DataSourceSpecificAsSage50Integration;
              sage50Integration.IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value;
              sage50Integration.ResourceTypeName = integrationSage50FieldDetails.ResourceType;
              sage50Integration.SaveToColumn();
              break;
            case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Sage50Canada:
              ExternalDataSource sage50CanadaIntegrationDataSource = EnsureSage50CanadaExternalDataSourceExistsAndReturn();
              _editLookup.ExternalDataSourceId = sage50CanadaIntegrationDataSource.Id.Value;
              DocTypeFieldExternalLookup.DataSourceSpecificSage50CanadaIntegration sage50CanadaIntegration = _editLookup.DataSourceSpecificAsSage50CanadaIntegration;
              sage50CanadaIntegration.IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value;
              sage50CanadaIntegration.ResourceTypeName = integrationSage50CanadaFieldDetails.ResourceType;
              sage50CanadaIntegration.SaveToColumn();
              break;
            case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.QuickBooksOnline:
              ExternalDataSource quickBooksOnlineIntegrationDataSource = EnsureQuickBooksOnlineExternalDataSourceExistsAndReturn();
              _editLookup.ExternalDataSourceId = quickBooksOnlineIntegrationDataSource.Id.Value;
              DocTypeFieldExternalLookup.DataSourceSpecificQuickBooksOnlineIntegration quickBooksOnlineIntegration = _editLookup.DataSourceSpecificAsQuickBooksOnlineIntegration;
              quickBooksOnlineIntegration.IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value;
              quickBooksOnlineIntegration.ResourceTypeName = integrationQuickBooksOnlineFieldDetails.ResourceType;
              quickBooksOnlineIntegration.SaveToColumn();
              break;
            case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.ApplicationType.Epicor:
              ExternalDataSource epicorIntegrationDataSource = EnsureEpicorExternalDataSourceExistsAndReturn();
              _editLookup.ExternalDataSourceId = epicorIntegrationDataSource.Id.Value;
              DocTypeFieldExternalLookup.DataSourceSpecificEpicorIntegration epicorIntegration = _editLookup.DataSourceSpecificAsEpicorIntegration;
              epicorIntegration.IntegrationApplicationId = integrationApplicationsList.SelectedIntegrationApplicationId.Value;
              epicorIntegration.ResourceTypeName = integrationEpicorFieldDetails.ResourceType;
              epicorIntegration.SaveToColumn();
              break;
          }
        }
      }

      _editLookup.OverwriteFieldDataInsideUI = uxOverwriteFieldDataInsideUI.Checked;
      _editLookup.OverwriteFieldDataOutsideUI = uxOverwriteFieldDataOutsideUI.Checked;
      _editLookup.WorkflowOnly = uxWorkflowOnly.Checked;

      // A new lookup is placed after the existing lookups of the document type. For example, three
      // existing lookups give an ItemOrder of 4.
      if (_isNew)
      {
        _editLookup.ItemOrder = DocTypeFieldExternalLookupCollection.GetCount(_editDocTypeId, null) + 1;
      }

      _editLookup.Save();

      // Delete all existing select items first only when updating existing.
      if (!_isNew)
      {
        // For a stored lookup, every existing child row is marked deleted and the current lists
        // are added as new rows, so the second Save replaces them.
        _editLookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.MarkAllAsDeleted();
        _editLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.MarkAllAsDeleted();
      }

      foreach (SelectItem selectItem in SelectItems)
      {
        // Every select row is written as a new child row with its destination, column, order, type
        // and static value.
        DocTypeFieldExternalLookupSelectItem newSelectItem = _editLookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.AddNew();
        newSelectItem.DestinationDocTypeFieldId = selectItem.DestinationDocTypeFieldId;
        newSelectItem.ExternalValueColumn = selectItem.ExternalColumn;
        newSelectItem.ItemOrder = selectItem.ItemOrder;
        newSelectItem.Type = selectItem.Type;
        newSelectItem.StaticValue = selectItem.StaticValue;
      }

      foreach (LookupItem lookupItem in LookupItems)
      {
        DocTypeFieldExternalLookupItem newLookupItem = _editLookup.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.AddNew();

        // IgnoreEmptyFields is set for the very first row (0_0) and for Group markers.
        if (lookupItem.Group == 0 && lookupItem.ItemOrder == 0)
        {
          newLookupItem.IgnoreEmptyFields = true;
        }
        else if (lookupItem.NewGroup != null)
        {
          newLookupItem.IgnoreEmptyFields = true;
        }
        // Boolean is stored only for rows after a group's first row. The first row has no boolean
        // control.
        if (lookupItem.ItemOrder > 0)
        {
          newLookupItem.Boolean = lookupItem.Boolean;
        }
        newLookupItem.Type = lookupItem.Type;
        newLookupItem.Group = lookupItem.Group;
        newLookupItem.ItemOrder = lookupItem.ItemOrder;
        // Field rows store the column, operator and source field. Static rows store the column,
        // operator and text. Group markers store only the nested group number.
        switch (lookupItem.TypeEnum)
        {
          case DocTypeFieldExternalLookupItem.LookupType.Field:
            newLookupItem.ExternalColumn = lookupItem.ExternalColumn;
            newLookupItem.Operator = lookupItem.Operator;
            newLookupItem.DocTypeFieldId = lookupItem.DocTypeFieldId.Value;
            break;
          case DocTypeFieldExternalLookupItem.LookupType.Static:
            newLookupItem.ExternalColumn = lookupItem.ExternalColumn;
            newLookupItem.Operator = lookupItem.Operator;
            newLookupItem.StaticValue = lookupItem.StaticValue;
            break;
          case DocTypeFieldExternalLookupItem.LookupType.Group:
            newLookupItem.NewGroup = lookupItem.NewGroup.Value;
            break;
        }
      }

      // Persists the new child rows and the deletions marked above.
      _editLookup.Save();

      Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
    }

    /// <summary>
    /// Returns the single ExternalDataSource row for Workday. When LoadByDataSourceType finds none,
    /// it creates and saves a row named after the enum value and returns that.
    /// </summary>
    private ExternalDataSource EnsureWorkdayExternalDataSourceExistsAndReturn()
    {
      ExternalDataSource externalDataSource = new ExternalDataSource();
      if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.WorkdayIntegration))
      {
        externalDataSource.Name = ExternalDataSourceType.WorkdayIntegration.ToString();
        externalDataSource.DataSourceType = ExternalDataSourceType.WorkdayIntegration.ToString();
        externalDataSource.Save();
      }
      return externalDataSource;
    }

    /// <summary>
    /// Same find-or-create step for QuickBooks Desktop.
    /// </summary>
    private ExternalDataSource EnsureQuickBooksDesktopExternalDataSourceExistsAndReturn()
    {
      ExternalDataSource externalDataSource = new ExternalDataSource();
      if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.QuickBooksDesktopIntegration))
      {
        externalDataSource.Name = ExternalDataSourceType.QuickBooksDesktopIntegration.ToString();
        externalDataSource.DataSourceType = ExternalDataSourceType.QuickBooksDesktopIntegration.ToString();
        externalDataSource.Save();
      }
      return externalDataSource;
    }

    /// <summary>
    /// Same find-or-create step for Sage 50.
    /// </summary>
    private ExternalDataSource EnsureSage50ExternalDataSourceExistsAndReturn()
    {
      ExternalDataSource externalDataSource = new ExternalDataSource();
      if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.Sage50Integration))
      {
        externalDataSource.Name = ExternalDataSourceType.Sage50Integration.ToString();
        externalDataSource.DataSourceType = ExternalDataSourceType.Sage50Integration.ToString();
        externalDataSource.Save();
      }
      return externalDataSource;
    }

    /// <summary>
    /// Same find-or-create step for Sage 50 Canada.
    /// </summary>
    private ExternalDataSource EnsureSage50CanadaExternalDataSourceExistsAndReturn()
    {
      ExternalDataSource externalDataSource = new ExternalDataSource();
      if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.Sage50CanadaIntegration))
      {
        externalDataSource.Name = ExternalDataSourceType.Sage50CanadaIntegration.ToString();
        externalDataSource.DataSourceType = ExternalDataSourceType.Sage50CanadaIntegration.ToString();
        externalDataSource.Save();
      }
      return externalDataSource;
    }

    /// <summary>
    /// Same find-or-create step for QuickBooks Online.
    /// </summary>
    private ExternalDataSource EnsureQuickBooksOnlineExternalDataSourceExistsAndReturn()
    {
      ExternalDataSource externalDataSource = new ExternalDataSource();
      if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.QuickBooksOnlineIntegration))
      {
        externalDataSource.Name = ExternalDataSourceType.QuickBooksOnlineIntegration.ToString();
        externalDataSource.DataSourceType = ExternalDataSourceType.QuickBooksOnlineIntegration.ToString();
        externalDataSource.Save();
      }
      return externalDataSource;
    }

    /// <summary>
    /// Same find-or-create step for Epicor.
    /// </summary>
    private ExternalDataSource EnsureEpicorExternalDataSourceExistsAndReturn()
    {
      ExternalDataSource externalDataSource = new ExternalDataSource();
      if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.Epicor))
      {
        externalDataSource.Name = ExternalDataSourceType.Epicor.ToString();
        externalDataSource.DataSourceType = ExternalDataSourceType.Epicor.ToString();
        externalDataSource.Save();
      }
      return externalDataSource;
    }

    /// <summary>
    /// Leaves without saving any change.
    /// </summary>
    protected void uxCancel_Click(object sender, ButtonEventArgs e)
    {
      Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
    }

    /// <summary>
    /// Back button shown when a message replaces the editor. It returns to the lookup list.
    /// </summary>
    protected void ibBack_Click(object sender, ButtonEventArgs e)
    {
      Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx");
    }
    #endregion

    /// <summary>
    /// Flag kept in ViewState that reads false when never set. It tells the Epicor handler that
    /// rows 0 and 1 are already the required pair it inserted, so they are rewritten instead of
    /// inserted again.
    /// </summary>
    private bool EpicorRequiredSelectItemsExist
    {
      get { return (ViewState[VS_SelectItems_HasEpicorReqd] as bool?) ?? false; }
      set { ViewState[VS_SelectItems_HasEpicorReqd] = value; }
    }

    /// <summary>
    /// Keeps the Epicor line-item layout: at least three rows, with row 0 a Static row holding the
    /// resource type and row 1 a Field row reading POLine. When that does not hold, it either
    /// rewrites the first two rows or shifts every row's order up by two and inserts the pair. For
    /// example, rows with orders 0 and 1 become 2 and 3, and new rows 0 and 1 are inserted.
    /// </summary>
    void integrationEpicorFieldDetails_OnResourceTypeChanged(object sender)
    {
      bool epicorRequiredSelectItemsExist = false;
      if (_isEpicor && integrationEpicorFieldDetails.IsLineItemType)
      {
        if (SelectItems.Count < 3 ||
           SelectItems[0].Type != DocTypeFieldExternalLookupSelectItem.SelectType.Static.ToString() ||
           SelectItems[0].StaticValue != integrationEpicorFieldDetails.ResourceType ||
           SelectItems[1].Type != DocTypeFieldExternalLookupSelectItem.SelectType.Field.ToString() ||
           SelectItems[1].ExternalColumn != "POLine"
        )
        {
          SelectItem selectItem1, selectItem2;
          if (EpicorRequiredSelectItemsExist)
          {
            selectItem1 = SelectItems[0];
            selectItem2 = SelectItems[1];
          }
          else
          {
            // Shifting by two keeps the Ids of the existing rows apart from the two rows inserted
            // at orders 0 and 1.
            for (int i = 0; i < SelectItems.Count; i++) { SelectItems[i].ItemOrder = i + 2; }

            selectItem1 = new SelectItem(0);
            selectItem2 = new SelectItem(1);
            SelectItems.Insert(0, selectItem1);
            SelectItems.Insert(1, selectItem2);
          }
          selectItem1.Type = DocTypeFieldExternalLookupSelectItem.SelectType.Static.ToString();
          selectItem1.StaticValue = integrationEpicorFieldDetails.ResourceType;

          selectItem2.Type = DocTypeFieldExternalLookupSelectItem.SelectType.Field.ToString();
          selectItem2.ExternalColumn = "POLine";

          epicorRequiredSelectItemsExist = true;
        }
      }

      // The flag ends true only when this call wrote the pair. Every other case, including a
      // layout that already matched, sets it to false.
      EpicorRequiredSelectItemsExist = epicorRequiredSelectItemsExist;

      // Redraws so that the lock and delete rules apply to the new layout.
      ReloadSelectAndLookupItems();
    }

    #region Remove session parms

    /// <summary>
    /// Does nothing on this page. OnInit calls it before each of its redirects.
    /// </summary>
    public override void RemoveSessionParms()
    {
    }

    #endregion
  }
}
