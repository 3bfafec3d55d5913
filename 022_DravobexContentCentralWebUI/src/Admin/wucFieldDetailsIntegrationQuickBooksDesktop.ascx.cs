/*
 * Shows two drop-down lists that let an administrator pick a QuickBooks Desktop resource type and
 * then one of that resource's property names, and copies that pair to and from a
 * DocTypeFieldListQuickBooksDesktop record. The host sets Mode, OperationUsage and
 * GetDocTypeFieldDataTypeHandler, then calls SetControlsFromField to fill the lists and
 * SetFieldFromControls to read them back. Resource names come from
 * QuickBooksDesktopResourceMetadata according to OperationUsage. The property list is rebuilt
 * whenever the resource type or the host's data type changes. The integration application id is
 * kept in ViewState so Page_Load can restore it on a postback.
 */
using System;
using System.Linq;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class wucFieldDetailsIntegrationQuickBooksDesktop : UserControl
	{
		/// <summary>
		/// Chooses which of the two lists is shown and checked by AllFieldsHaveSelections; the Mode
		/// setter applies it by toggling display on divAllOtherControls and divFieldContainer.
		/// </summary>
		public enum ControlMode
		{
			AllControls,
			HideQbdResourceField,
			OnlyShowQbdResourceField,
		}

		public enum UsageContext
		{
			ListData,
			Lookups,
		}

		#region Private Variables

		/// <summary>
		/// ViewState key that carries the integration application id across postbacks; Initialize
		/// writes it and Page_Load reads it back.
		/// </summary>
		private const String ViewStateIdIntegrationApplicationId = "_integrationApplicationId";

		private Object _onLoadProcessedLockObject = new Object();

		/// <summary>
		/// Set on the first Page_Load run, so the body runs at most once per control instance even
		/// when RaiseOnLoad raises OnLoad a second time.
		/// </summary>
		private Boolean _onLoadProcessed;

		private Object _initializeLockObject = new Object();

		/// <summary>
		/// True once Initialize has passed its guard for the current integration application id;
		/// cleared when a different id arrives so the resource-type list can be filled again.
		/// </summary>
		private Boolean _initialized;

		private System.Guid _integrationApplicationId;

		private wucFieldDetailsIntegrationQuickBooksDesktop.ControlMode _mode;

		private Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage _operationUsage;

		#endregion

		#region Controls

		protected System.Web.UI.HtmlControls.HtmlGenericControl divAllOtherControls;

		protected System.Web.UI.WebControls.Label labelQbdResourceType;

		protected System.Web.UI.WebControls.DropDownList uxQbdResourceType;

		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldContainer;

		protected System.Web.UI.WebControls.Label labelQbdResourceField;

		protected System.Web.UI.WebControls.DropDownList uxQbdResourceField;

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
				// On a postback only the id is restored; Initialize runs with initResourceTypes
				// false, so no resource-type items are added here. A null entry means no earlier
				// request stored an id, and nothing is done.
				Guid? integrationAppId = (Guid?)ViewState[ViewStateIdIntegrationApplicationId];
				if (integrationAppId != null)
				{
					Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop fieldList =
						new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop()
						{ IntegrationApplicationId = integrationAppId.Value };
					Initialize(fieldList,
							   false);
				}
			}
		}

		private void Initialize(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop fieldList,
								Boolean initResourceTypes)
		{
			lock (_initializeLockObject)
			{
				if (fieldList != null)
				{
					// Comparing before assigning is what detects a switch of application: a stored
					// id A and an incoming id B clear _initialized, so the code below runs again,
					// while the same id keeps the guard and the method returns early.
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
			// Items are added only when the caller asks for them and an id has been set;
			// Guid.Empty, the field's default, adds nothing. Each resource name becomes both the
			// text and the value of its item.
			if (initResourceTypes && _integrationApplicationId != Guid.Empty)
			{
				String[] resourceNames = null;
				switch (_operationUsage)
				{
					case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage.FieldList:
						resourceNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopResourceMetadata.GetKnownResourceNamesForListData();
						break;
					case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage.FieldLookup:
						resourceNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopResourceMetadata.GetKnownResourceNamesForLookups();
						break;
				}
				uxQbdResourceType.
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
			uxQbdResourceType_SelectedIndexChanged(uxQbdResourceType,
												   EventArgs.Empty);
		}

		/// <summary>
		/// Initialize runs first so the resource-type list has items before one is selected. For a
		/// new list the first type is picked; otherwise the stored type is selected, the property
		/// list is rebuilt for it, and only then is the stored field selected, because the rebuild
		/// clears the property list.
		/// </summary>
		public void SetControlsFromField(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop fieldList,
										 Boolean initializingNewList)
		{
			Initialize(fieldList,
					   true);
			if (initializingNewList)
			{
				uxQbdResourceType.SelectedIndex = 0;
				RaiseResourceTypeSelectedIndexChanged();
			} else
			{
				uxQbdResourceType.SelectedValue = fieldList.ResourceType;
				RaiseResourceTypeSelectedIndexChanged();
				uxQbdResourceField.SelectedValue = fieldList.ResourceField;
			}
		}

		/// <summary>
		/// Only the visible lists count: in HideQbdResourceField mode a type at index 2 with no
		/// field selected (index -1) returns true, while AllControls returns false for the same
		/// state.
		/// </summary>
		public Boolean AllFieldsHaveSelections()
		{
			Boolean isResourceTypeSelected =
				uxQbdResourceType.SelectedIndex != -1;
			Boolean isResourceFieldSelected =
				uxQbdResourceField.SelectedIndex != -1;
			switch (_mode)
			{
				case ControlMode.AllControls:
					return isResourceTypeSelected &&
						   isResourceFieldSelected;
				case ControlMode.HideQbdResourceField:
					return isResourceTypeSelected;
				case ControlMode.OnlyShowQbdResourceField:
					return isResourceFieldSelected;
				default:
					throw new Exception();
			}
		}

		public void SetFieldFromControls(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop fieldList)
		{
			// Initialize with false records the record's id in ViewState without adding
			// resource-type items; the record then receives that id and the two selected values.
			Initialize(fieldList,
					   false);
			fieldList.IntegrationApplicationId =
				_integrationApplicationId;
			fieldList.ResourceType = uxQbdResourceType.SelectedValue;
			fieldList.ResourceField = uxQbdResourceField.SelectedValue;
		}

		protected void uxQbdResourceType_SelectedIndexChanged(Object sender,
															  EventArgs e)
		{
			if (_mode == ControlMode.AllControls ||
				_mode == ControlMode.OnlyShowQbdResourceField)
			{
				uxQbdResourceField.
					Items.
					Clear();
				if (uxQbdResourceType.SelectedIndex == -1)
				{
					return;
				}
				// GetDocTypeFieldDataTypeHandler must be assigned by the host before this runs. A
				// returned value that is not a defined DocTypeFieldDataType member leaves the
				// property list empty.
				Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType fieldDataType =
					GetDocTypeFieldDataTypeHandler();
				if (Enum.IsDefined(typeof(Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType),
								   fieldDataType))
				{
					String[] docFieldNames = null;
					switch (_operationUsage)
					{
						case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage.FieldList:
							docFieldNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopResourceMetadata.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxQbdResourceType.
																																																						  SelectedValue,
																																																					  fieldDataType);
							break;
						case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage.FieldLookup:
							docFieldNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopResourceMetadata.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(uxQbdResourceType.
																																																						SelectedValue,
																																																				fieldDataType);
							break;
					}
					System.Web.UI.WebControls.ListItem[] items =
						docFieldNames.
							Select(x => new System.Web.UI.WebControls.ListItem(x,
																				x)).
							ToArray();
					uxQbdResourceField.
						Items.
						AddRange(items);
				}
			}
		}

		/// <summary>
		/// Unlike the SelectedIndexChanged handler, this always asks for the Text data type's
		/// properties of the selected resource type, whatever the host's data type is.
		/// </summary>
		public String[] GetPropertyNamesBySelectedResource()
		{
			String[] propNames = null;
			switch (_operationUsage)
			{
				case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage.FieldList:
					propNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopResourceMetadata.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxQbdResourceType.
																																																  SelectedValue,
																																															  Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.
																																																  Text);
					break;
				case Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage.FieldLookup:
					propNames = Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop.QuickBooksDesktopResourceMetadata.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(uxQbdResourceType.
																																																SelectedValue,
																																														Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.
																																															Text);
					break;
			}
			return propNames;
		}

		/// <summary>
		/// field.IntegrationDataSource holds the key of the linked QuickBooks Desktop field-list
		/// record; it is marked deleted and saved only if the load finds it.
		/// </summary>
		public void RemoveFromDatabase(Dravobex.ContentCentral.BusinessObjects.DocTypeField field)
		{
			Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop fieldList =
				new Dravobex.ContentCentral.BusinessObjects.DocTypeFieldListQuickBooksDesktop();
			if (fieldList.LoadByPrimaryKey(field.IntegrationDataSource.Value))
			{
				fieldList.MarkAsDeleted();
				fieldList.Save();
			}
		}

		#endregion

		#region Public Properties

		public wucFieldDetailsIntegrationQuickBooksDesktop.ControlMode Mode
		{
			get { return _mode; }
			set
			{
				_mode = value;
				switch (value)
				{
					case ControlMode.AllControls:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;
					case ControlMode.HideQbdResourceField:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Add(HtmlTextWriterStyle.Display,
													"none");
						break;
					case ControlMode.OnlyShowQbdResourceField:
						divAllOtherControls.Style.Add(HtmlTextWriterStyle.Display,
													  "none");
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;
				}
			}
		}

		public wucFieldDetailsIntegrationQuickBooksDesktop.UsageContext Usage { get; set; }

		/// <summary>
		/// Has the EventHandler signature so the host can subscribe it to its own data-type change
		/// and have the property list rebuilt for the new type.
		/// </summary>
		public void ParentSelectedDocTypeFieldDataTypeChanged(Object sender,
															  EventArgs e)
		{
			RaiseResourceTypeSelectedIndexChanged();
		}

		public String ResourceType
		{
			get { return uxQbdResourceType.SelectedValue; }
			set { uxQbdResourceType.SelectedValue = value; }
		}

		public String Field
		{
			get { return uxQbdResourceField.SelectedValue; }
			set { uxQbdResourceField.SelectedValue = value; }
		}

		public String FieldLabelOverride
		{
			set
			{
				// Null restores the localized text stored under the label's ID plus
				// "Resource1.Text", here labelQbdResourceFieldResource1.Text.
				if (value == null)
				{
					labelQbdResourceField.Text = (String)GetLocalResourceObject(labelQbdResourceField.ID +
																				"Resource1.Text");
				} else
				{
					labelQbdResourceField.Text = value;
				}
			}
		}

		public Func<Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType> GetDocTypeFieldDataTypeHandler
		{ get; set; }

		public Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.OperationUsage OperationUsage
		{
			get { return _operationUsage; }
			set { _operationUsage = value; }
		}

		#endregion
	}
}
