using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor;
using System;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetailsIntegrationEpicor : UserControl
	{
		#region Constants
		private const String ViewStateIdIntegrationApplicationId = "_integrationApplicationId";
		private const string ViewStateIdIsLineItemType = "_isLineItemType";
		#endregion

		#region Instance Fields
		private object _onLoadProcessedLockObject = new object();
		private bool _onLoadProcessed;

		private object _initializeLockObject = new object();

		private bool _initialized;

		private Guid _integrationApplicationId;

		private OperationUsage _operationUsage;
		#endregion

		#region Event Handling
		public delegate void OnResourceTypeChangedHandler(object sender);
		public OnResourceTypeChangedHandler OnResourceTypeChanged;
		#endregion

		#region Event Handlers
		protected void Page_Load(object sender, EventArgs e)
		{
			// we only want to run this ONCE!
			lock (_onLoadProcessedLockObject)
			{
				if (_onLoadProcessed)
				{
					return;
				}
				_onLoadProcessed = true;
			}

			// we need to reload some data or the DropDownList controls will wipe out their selection on postback
			if (IsPostBack && Visible)
			{
				// The id is boxed as a Guid, so the cast to Guid? yields null when Initialize
				// never stored one and the control has nothing to rebuild.
				Guid? viIntegrationApplicationId = (Guid?)ViewState[ViewStateIdIntegrationApplicationId];
				if (viIntegrationApplicationId != null)
				{
					DocTypeFieldListEpicor fieldList = new DocTypeFieldListEpicor();
					fieldList.IntegrationApplicationId = viIntegrationApplicationId.Value;
					// Passing false keeps the resource type list from being added again; its items
					// come back from view state on postback.
					Initialize(fieldList, false);
				}
			}
		}
		#endregion

		#region Public Properties
		public Func<DocTypeFieldDataType> GetDocTypeFieldDataTypeHandler
		{
			get;
			set;
		}
		#endregion

		#region Setup
		private void Initialize(DocTypeFieldListEpicor fieldList, Boolean initResourceTypes)
		{
			// this method is run MULTIPLE times implicitly by ASP.NET.  The first time sets the control's
			// values from the fieldList reference.  All other times, that reference may be null, in which
			// case we don't mess with the control's values.  The resulting mess can be hard to diagnose.
			lock (_initializeLockObject)
			{
				if (fieldList != null)
				{
					// if this typeList isn't the same one that's been initialized, go ahead and reset the
					// initialized flag to force a re-read
					if (_integrationApplicationId != fieldList.IntegrationApplicationId.Value)
					{
						// A different integration application forces the setup below to run again,
						// even after an earlier call set the flag.
						_initialized = false;
					}
					_integrationApplicationId = fieldList.IntegrationApplicationId.Value;

					// server control type list can be in a control and not have its viewstate populated tied
					// to this custom control, so we need to store it here as well
					ViewState[ViewStateIdIntegrationApplicationId] = _integrationApplicationId;
				}

				// we should only initialize once!
				if (_initialized)
				{
					return;
				}
				_initialized = true;
			}

			// populate the control with the appropriate data
			if (initResourceTypes)
			{
				// Cleared before the list is built so view state always holds a value for the
				// IsLineItemType getter to unbox.
				IsLineItemType = false;
				if (_integrationApplicationId != Guid.Empty)
				{
					Settings settings = new Settings(_integrationApplicationId);

					String[][] list = null;
					// Only ListData and Lookups assign the list; any other usage leaves it null
					// and AddRange throws.
					switch (_operationUsage)
					{
						case OperationUsage.FieldList:
							list = Epicor.GetKnownResourceNamesForListAndLookupData(false);
							break;

						case OperationUsage.FieldLookup:
							list = Epicor.GetKnownResourceNamesForListAndLookupData(true);
							break;
					}
					// Each entry is a pair: index 1 is the shown text and index 0 the stored
					// value.
					uxEpicorResourceType.Items.AddRange(list.Select(x => new ListItem(x[1], x[0])).ToArray());
				}
			}
		}
		#endregion

		#region External Events
		public void RaiseOnLoad()
		{
			// Calls the base OnLoad directly so a host can fire the load event on demand; the
			// Page_Load guard keeps its body to one run.
			base.OnLoad(EventArgs.Empty);
		}

		private void RaiseResourceTypeSelectedIndexChanged()
		{
			// raise the event to push dynamic sections out to the proper panel
			uxEpicorResourceType_SelectedIndexChanged(uxEpicorResourceType, EventArgs.Empty);
		}
		#endregion

		#region Public Methods
		public void SetControlsFromField(DocTypeFieldListEpicor fieldList, Boolean initializingNewList)
		{
			Initialize(fieldList, true);

			if (initializingNewList)
			{
				// A new list starts on the first resource type, so the dropdown must already be
				// filled or setting index 0 throws.
				uxEpicorResourceType.SelectedIndex = 0;
				RaiseResourceTypeSelectedIndexChanged();
				return;
			}

			// The resource type must be set and its change handler run before the field, because
			// the handler clears and refills the field list.
			uxEpicorResourceType.SelectedValue = fieldList.ResourceType;
			RaiseResourceTypeSelectedIndexChanged();

			uxEpicorResourceField.SelectedValue = fieldList.ResourceField;
		}

		public void SetFieldFromControls(DocTypeFieldListEpicor fieldList)
		{
			Initialize(fieldList, false);
			fieldList.IntegrationApplicationId = _integrationApplicationId;
			fieldList.ResourceType = uxEpicorResourceType.SelectedValue;
			fieldList.ResourceField = uxEpicorResourceField.SelectedValue;
		}
		#endregion

		#region Control Handlers
		protected void uxEpicorResourceType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// first, clear out the controls we need to change
			uxEpicorResourceField.Items.Clear();

			// With no resource type chosen, the line item container stays hidden and
			// OnResourceTypeChanged is not raised.
			if (uxEpicorResourceType.SelectedIndex == -1)
			{
				divEpicorLineItemSysRowIDFieldContainer.Style.Add(HtmlTextWriterStyle.Display, "none");
				return;
			}

			// Reset before the switch so a ListData pass never keeps a line item flag left by an
			// earlier Lookups choice.
			IsLineItemType = false;

			switch (_operationUsage)
			{
				case OperationUsage.FieldList:
					var selectedDataTypeGetter = GetDocTypeFieldDataTypeHandler;
					// GetDocTypeFieldDataTypeHandler must be set before this path runs; a null
					// delegate throws here.
					DocTypeFieldDataType selectedDataType = selectedDataTypeGetter();
					// An undefined data type returns early, leaving the field list empty since it
					// was cleared above, and skips OnResourceTypeChanged.
					if (!Enum.IsDefined(typeof(DocTypeFieldDataType), selectedDataType))
					{
						// don't do anything more, leave the dropdown(s) in their original state
						return;
					}

					String[] dropDownListValues = Epicor.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
							uxEpicorResourceType.SelectedValue,
							selectedDataType);
					ListItem[] dropDownListItems = dropDownListValues.Select(x => new ListItem(x, x)).ToArray();
					uxEpicorResourceField.Items.AddRange(dropDownListItems);

					break;

				case OperationUsage.FieldLookup:
					// need to check if we have a line item type or not
					Type resourceType = Epicor.GetKnownResourceTypeByName(uxEpicorResourceType.SelectedValue);
					ServiceOperationMetadataAttribute metadata = (ServiceOperationMetadataAttribute)Epicor.GetEpicorClassMetadata<ServiceOperationMetadataAttribute>(resourceType);
					// A resource type with no metadata attribute counts as not a line item.
					IsLineItemType = (metadata != null && metadata.IsLineItem);
					if (IsLineItemType)
					{
						divEpicorLineItemSysRowIDFieldContainer.Style.Remove("display");
					}
					else
					{
						divEpicorLineItemSysRowIDFieldContainer.Style.Add("display", "none");
					}

					break;
			}

			// raise the event to push dynamic sections out to the proper panel
			OnResourceTypeChanged?.Invoke(this);
		}
		#endregion

		#region Public Methods
		public String[] GetPropertyNamesBySelectedResource()
		{
			String[] propertyNames = null;

			switch (_operationUsage)
			{
				case OperationUsage.FieldList:
					// Text is always passed here, whatever data type the parent field has
					// selected.
					propertyNames = Epicor.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxEpicorResourceType.SelectedValue, DocTypeFieldDataType.Text);
					break;

				case OperationUsage.FieldLookup:
					propertyNames = Epicor.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(uxEpicorResourceType.SelectedValue, DocTypeFieldDataType.Text);
					break;
			}

			return propertyNames;
		}
		#endregion

		#region Functionality
		public void ParentSelectedDocTypeFieldDataTypeChanged(object sender, EventArgs e)
		{
			RaiseResourceTypeSelectedIndexChanged();
		}

		public String ResourceType
		{
			get
			{
				return uxEpicorResourceType.SelectedValue;
			}
			set
			{
				uxEpicorResourceType.SelectedValue = value;
				// Setting the type rebuilds the field choices, so any earlier Field value is lost.
				RaiseResourceTypeSelectedIndexChanged();
			}
		}

		public String Field
		{
			get
			{
				return uxEpicorResourceField.SelectedValue;
			}
			set
			{
				uxEpicorResourceField.SelectedValue = value;
			}
		}

		public String FieldLabelOverride
		{
			set
			{
				if (value == null)
				{
					// we'll leave the default label set during markup, but we do need to kill the localized value
					Object o = GetLocalResourceObject(labelEpicorResourceField.ID + "Resource1.Text");
					labelEpicorResourceField.Text = (o == null) ? null : o.ToString();
				}
				else
				{
					labelEpicorResourceField.Text = value;
				}
			}
		}
		#endregion

		#region Properties
		public Boolean IsLineItemType
		{
			get
			{
				// Unboxing throws while nothing has been stored, so a setter must run before the
				// first read.
				return (Boolean)ViewState[ViewStateIdIsLineItemType];
			}
			private set
			{
				ViewState[ViewStateIdIsLineItemType] = value;
			}
		}


		#endregion

		public OperationUsage OperationUsage
		{
			get
			{
				return _operationUsage;
			}

			set
			{
				// The usage must be set before Initialize or the selection handler runs, because
				// both branch on it.
				_operationUsage = value;

				// make sure relevant stuff is shown based on how you're gonna roll
				switch (value)
				{
					case OperationUsage.FieldList:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divEpicorLineItemSysRowIDFieldContainer.Style.Add("display", "none");
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;

					case OperationUsage.FieldLookup:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						// Lookups hides the field picker, and the line item container is left for
						// the selection handler to show or hide.
						divFieldContainer.Style.Add(HtmlTextWriterStyle.Display, "none");
						break;

					default:
						// Only ListData and Lookups are handled; any other value throws after the
						// field has already been stored.
						throw new NotImplementedException();
				}
			}
		}
	}
}
