/*
 * Shows two drop-down lists for choosing a QuickBooks Online resource type and one of its property
 * names, and moves that choice between the lists and a DocTypeFieldListQuickBooksOnline record.
 * Before calling SetControlsFromField, the host assigns Mode, OperationUsage and
 * GetDocTypeFieldDataTypeHandler; SetFieldFromControls later writes the selections back. Both name
 * sets come from static QuickBooksOnline methods chosen by OperationUsage. The property list
 * follows the selected type and the host's data type. The integration application id survives
 * postbacks through ViewState and is restored in Page_Load.
 */
using System;
using System.Linq;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class wucFieldDetailsIntegrationQuickBooksOnline : UserControl
	{
		/// <summary>
		/// Decides which lists are visible, through the Mode setter, and which selections
		/// AllFieldsHaveSelections requires.
		/// </summary>
		public enum ControlMode
		{
			AllControls,
			HideQboResourceField,
			OnlyShowQboResourceField,
		}

		#region Private Variables

		/// <summary>
		/// Key under which Initialize stores the integration application id so a later postback can
		/// read it back.
		/// </summary>
		private const String ViewStateIdIntegrationApplicationId = "_integrationApplicationId";

		private Object _onLoadProcessedLockObject = new Object();

		/// <summary>
		/// Guards Page_Load so its work happens once per instance, even if OnLoad is raised both by
		/// the page and by RaiseOnLoad.
		/// </summary>
		private Boolean _onLoadProcessed;

		private Object _initializeLockObject = new Object();

		/// <summary>
		/// Marks that Initialize has already run for the current application id; a new id resets
		/// it.
		/// </summary>
		private Boolean _initialized;

		private System.Guid _integrationApplicationId;

		private wucFieldDetailsIntegrationQuickBooksOnline.ControlMode _mode;

		private Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage _operationUsage;

		#endregion

		#region Controls

		protected System.Web.UI.HtmlControls.HtmlGenericControl divAllOtherControls;

		protected System.Web.UI.WebControls.Label labelQboResourceType;

		protected System.Web.UI.WebControls.DropDownList uxQboResourceType;

		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldContainer;

		protected System.Web.UI.WebControls.Label labelQboResourceField;

		protected System.Web.UI.WebControls.DropDownList uxQboResourceField;

		#endregion

		#region Page and Control Events

		protected void Page_Load(Object sender,
								 EventArgs e)
		{
			lock (_onLoadProcessedLockObject)
			{
				if (_onLoadProcessed)
				{
					return;
				}
				_onLoadProcessed = true;
			}
			if (IsPostBack)
			{
				// Only the stored id is recovered here; passing false to Initialize keeps it from
				// adding resource-type items. Without a stored id nothing happens.
				Guid? integrationAppId = (Guid?)ViewState[ViewStateIdIntegrationApplicationId];
				if (integrationAppId != null)
				{
					Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline fieldList =
						new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline()
						{ IntegrationApplicationId = integrationAppId.Value };
					Initialize(fieldList,
							   false);
				}
			}
		}

		private void Initialize(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline fieldList,
								Boolean initResourceTypes)
		{
			lock (_initializeLockObject)
			{
				if (fieldList != null)
				{
					// An incoming id that differs from the stored one clears _initialized, so a
					// switch of application is not stopped by the guard below.
					if (_integrationApplicationId != fieldList.IntegrationApplicationId.
															   Value)
					{
						_initialized = false;
					}
					_integrationApplicationId =
						fieldList.IntegrationApplicationId.Value;
					ViewState[ViewStateIdIntegrationApplicationId] =
						_integrationApplicationId;
				}
				if (_initialized)
				{
					return;
				}
				_initialized = true;
			}
			// Runs only when asked and once a non-empty id is known; the names for the current
			// OperationUsage each become an item whose text and value are the same string.
			if (initResourceTypes && _integrationApplicationId != Guid.Empty)
			{
				Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline qbo =
					new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline(_integrationApplicationId);
				String[] resourceNames = null;
				switch (_operationUsage)
				{
					case Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage.FieldList:
						resourceNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.GetKnownResourceNamesForListData();
						break;
					case Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage.FieldLookup:
						resourceNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.GetKnownResourceNamesForLookups();
						break;
				}
				uxQboResourceType.
					Items.
					AddRange(resourceNames.
										  Select(x => new System.Web.UI.WebControls.ListItem(x,
																							  x)).
										  ToArray());
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// This method is used as a means to make sure the page's
		/// OnLoad event handler is explicitly executed for this
		/// UserControl.
		/// </summary>
		public void RaiseOnLoad()
		{
			OnLoad(EventArgs.Empty);
		}

		private void RaiseResourceTypeSelectedIndexChanged()
		{
			uxQboResourceType_SelectedIndexChanged(uxQboResourceType,
												   EventArgs.Empty);
		}

		/// <summary>
		/// Fills the type list before selecting in it. A new list takes the first type; an existing
		/// one selects its stored type, rebuilds the property list and then selects the stored
		/// field, since the rebuild clears that list first.
		/// </summary>
		public void SetControlsFromField(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline fieldList,
										 Boolean initializingNewList)
		{
			Initialize(fieldList,
					   true);
			if (initializingNewList)
			{
				uxQboResourceType.SelectedIndex = 0;
				RaiseResourceTypeSelectedIndexChanged();
			} else
			{
				uxQboResourceType.SelectedValue = fieldList.ResourceType;
				RaiseResourceTypeSelectedIndexChanged();
				uxQboResourceField.SelectedValue = fieldList.ResourceField;
			}
		}

		/// <summary>
		/// A hidden list is not checked: with HideQboResourceField, a selected type alone (index 0,
		/// field -1) returns true; with OnlyShowQboResourceField only the field list matters.
		/// </summary>
		public Boolean AllFieldsHaveSelections()
		{
			Boolean isResourceTypeSelected =
				uxQboResourceType.SelectedIndex != -1;
			Boolean isResourceFieldSelected =
				uxQboResourceField.SelectedIndex != -1;
			switch (_mode)
			{
				case ControlMode.AllControls:
					return isResourceTypeSelected &&
						   isResourceFieldSelected;
				case ControlMode.HideQboResourceField:
					return isResourceTypeSelected;
				case ControlMode.OnlyShowQboResourceField:
					return isResourceFieldSelected;
				default:
					throw new Exception();
			}
		}

		/// <summary>
		/// The id comes from the passed record through Initialize, which also keeps it in
		/// ViewState; the selected type and field values are then copied onto the record.
		/// </summary>
		public void SetFieldFromControls(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline fieldList)
		{
			Initialize(fieldList,
					   false);
			fieldList.IntegrationApplicationId =
				_integrationApplicationId;
			fieldList.ResourceType = uxQboResourceType.SelectedValue;
			fieldList.ResourceField = uxQboResourceField.SelectedValue;
		}

		protected void uxQboResourceType_SelectedIndexChanged(Object sender,
															  EventArgs e)
		{
			// Skipped when the field list is hidden; otherwise the list is cleared and stays empty
			// if no type is selected.
			if (_mode == ControlMode.AllControls ||
				_mode == ControlMode.OnlyShowQboResourceField)
			{
				uxQboResourceField.
					Items.
					Clear();
				if (uxQboResourceType.SelectedIndex == -1)
				{
					return;
				}
				// The host's delegate supplies the data type and must be set beforehand. Values
				// outside the DocTypeFieldDataType members leave the list empty.
				Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType fieldDataType =
					GetDocTypeFieldDataTypeHandler();
				if (Enum.IsDefined(typeof(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType),
								   fieldDataType))
				{
					String[] docFieldNames = null;
					switch (_operationUsage)
					{
						case Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage.FieldList:
							docFieldNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxQboResourceType.
																																													 SelectedValue,
																																												 fieldDataType);
							break;
						case Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage.FieldLookup:
							docFieldNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(uxQboResourceType.
																																														   SelectedValue,
																																												   fieldDataType);
							break;
					}
					System.Web.UI.WebControls.ListItem[] items =
						docFieldNames.
							Select(x => new System.Web.UI.WebControls.ListItem(x,
																				x)).
							ToArray();
					uxQboResourceField.
						Items.
						AddRange(items);
				}
			}
		}

		/// <summary>
		/// Loads the field-list record keyed by field.IntegrationDataSource and deletes it through
		/// MarkAsDeleted and Save only when it exists.
		/// </summary>
		public void RemoveFromDatabase(Dravobex.ContentCentral.BusinessObjects.DocTypeField field)
		{
			Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline fieldList =
				new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksOnline();
			if (fieldList.LoadByPrimaryKey(field.IntegrationDataSource.Value))
			{
				fieldList.MarkAsDeleted();
				fieldList.Save();
			}
		}

		/// <summary>
		/// Always queries the Text data type for the selected resource type, independent of the
		/// host's data type.
		/// </summary>
		public String[] GetPropertyNamesBySelectedResource()
		{
			String[] propNames = null;
			switch (_operationUsage)
			{
				case Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage.FieldList:
					propNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxQboResourceType.
																																												 SelectedValue,
																																											 Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.
																																												 Text);
					break;
				case Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage.FieldLookup:
					propNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(uxQboResourceType.
																																													  SelectedValue,
																																											  Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.
																																												  Text);
					break;
			}
			return propNames;
		}

		#endregion

		#region Public Properties

		public wucFieldDetailsIntegrationQuickBooksOnline.ControlMode Mode
		{
			get { return _mode; }
			// Hiding uses an inline display:none style on the two containers, so hidden lists
			// remain in the markup.
			set
			{
				_mode = value;
				switch (value)
				{
					case ControlMode.AllControls:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;
					case ControlMode.HideQboResourceField:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Add(HtmlTextWriterStyle.Display,
													"none");
						break;
					case ControlMode.OnlyShowQboResourceField:
						divAllOtherControls.Style.Add(HtmlTextWriterStyle.Display,
													  "none");
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;
				}
			}
		}

		/// <summary>
		/// Lets the host wire its data-type change event here so the property list is rebuilt for
		/// the new type.
		/// </summary>
		public void ParentSelectedDocTypeFieldDataTypeChanged(Object sender,
															  EventArgs e)
		{
			RaiseResourceTypeSelectedIndexChanged();
		}

		public String ResourceType
		{
			get { return uxQboResourceType.SelectedValue; }
			set { uxQboResourceType.SelectedValue = value; }
		}

		public String Field
		{
			get { return uxQboResourceField.SelectedValue; }
			set { uxQboResourceField.SelectedValue = value; }
		}

		public String FieldLabelOverride
		{
			set
			{
				// Null puts back the localized text stored under
				// labelQboResourceFieldResource1.Text, the label's ID plus "Resource1.Text".
				if (value == null)
				{
					labelQboResourceField.Text = (String)GetLocalResourceObject(labelQboResourceField.ID +
																				"Resource1.Text");
				} else
				{
					labelQboResourceField.Text = value;
				}
			}
		}

		public Func<Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType> GetDocTypeFieldDataTypeHandler
		{ get; set; }

		public Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline.OperationUsage OperationUsage
		{
			get { return _operationUsage; }
			set { _operationUsage = value; }
		}

		#endregion
	}
}
