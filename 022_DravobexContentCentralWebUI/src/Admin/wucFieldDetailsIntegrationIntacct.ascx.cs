using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50Canada;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetailsIntegrationSage50Canada : UserControl
	{
		#region Constants
		private const String ViewStateIdIntegrationApplicationId = "_integrationApplicationId";
		#endregion

		#region Instance Fields
		private object _onLoadProcessedLockObject = new object();
		private bool _onLoadProcessed;

		private object _initializeLockObject = new object();

		private bool _initialized;

		private Guid _integrationApplicationId;

		private ControlMode _mode;

		private OperationUsage _operationUsage;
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
			if (IsPostBack)
			{
				// Same null check as the stored id: nothing to rebuild until Initialize has run
				// once.
				Guid? viIntegrationApplicationId = (Guid?)ViewState[ViewStateIdIntegrationApplicationId];
				if (viIntegrationApplicationId != null)
				{
					DocTypeFieldListSage50Canada fieldList = new DocTypeFieldListSage50Canada();
					fieldList.IntegrationApplicationId = viIntegrationApplicationId.Value;
					// False keeps the resource type list from being added again; its items come
					// back from view state on postback.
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
		private void Initialize(DocTypeFieldListSage50Canada fieldList, Boolean initResourceTypes)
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
						// A different integration application forces the setup below to run again.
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
				if (_integrationApplicationId != Guid.Empty)
				{
					String[] list = null;

					// Both usages share one list; any other usage leaves it null and AddRange
					// throws.
					switch (_operationUsage)
					{
						case OperationUsage.FieldList:
						case OperationUsage.FieldLookup:
							list = Sage50Canada.GetKnownResourceNamesForListAndLookupData();
							break;
					}
					// Names are sorted and each serves as both text and value.
					uxSage50CanadaResourceType.Items.AddRange(list.OrderBy(x => x)
							.Select(x => new ListItem(x, x)).ToArray());
				}
			}
		}
		#endregion

		#region External Events
		public void RaiseOnLoad()
		{
			base.OnLoad(EventArgs.Empty);
		}

		private void RaiseResourceTypeSelectedIndexChanged()
		{
			// raise the event to push dynamic sections out to the proper panel
			uxSage50CanadaResourceType_SelectedIndexChanged(uxSage50CanadaResourceType, EventArgs.Empty);
		}
		#endregion

		#region Public Methods
		public void SetControlsFromField(DocTypeFieldListSage50Canada fieldList, Boolean initializingNewList)
		{
			Initialize(fieldList, true);

			if (initializingNewList)
			{
				// Setting index 0 needs the resource type list already filled by Initialize above.
				uxSage50CanadaResourceType.SelectedIndex = 0;
				RaiseResourceTypeSelectedIndexChanged();
				return;
			}

			// The resource type must be set and its change handler run before the field, because
			// the handler refills the field list.
			uxSage50CanadaResourceType.SelectedValue = fieldList.ResourceType;
			RaiseResourceTypeSelectedIndexChanged();

			uxSage50CanadaResourceField.SelectedValue = fieldList.ResourceField;
		}

		public Boolean AllFieldsHaveSelections()
		{
			// SelectedIndex is -1 when nothing is selected, including when the list is empty.
			Boolean resourceTypeHasSelectedValue = (uxSage50CanadaResourceType.SelectedIndex != -1);
			Boolean resourceFieldHasSelectedValue = (uxSage50CanadaResourceField.SelectedIndex != -1);

			switch (_mode)
			{
				case ControlMode.AllControls:
					return resourceTypeHasSelectedValue && resourceFieldHasSelectedValue;

				case ControlMode.HideSage50CanadaResourceField:
					return resourceTypeHasSelectedValue;

				case ControlMode.OnlyShowSage50CanadaResourceField:
					return resourceFieldHasSelectedValue;

				default:
					// Unreachable for the three defined modes; a cast out-of-range value throws.
					throw new Exception();
			}
		}

		public void SetFieldFromControls(DocTypeFieldListSage50Canada fieldList)
		{
			Initialize(fieldList, false);
			fieldList.IntegrationApplicationId = _integrationApplicationId;
			fieldList.ResourceType = uxSage50CanadaResourceType.SelectedValue;
			fieldList.ResourceField = uxSage50CanadaResourceField.SelectedValue;
		}
		#endregion

		#region Control Handlers
		protected void uxSage50CanadaResourceType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// HideSage50CanadaResourceField skips the rebuild, so the field list keeps whatever it
			// held.
			if (Mode == ControlMode.AllControls || Mode == ControlMode.OnlyShowSage50CanadaResourceField)
			{
				// first, clear out the controls we need to change
				uxSage50CanadaResourceField.Items.Clear();

				if (uxSage50CanadaResourceType.SelectedIndex == -1)
				{
					return;
				}

				var selectedDataTypeGetter = GetDocTypeFieldDataTypeHandler;
				// GetDocTypeFieldDataTypeHandler must be set before this path runs; a null
				// delegate throws here.
				DocTypeFieldDataType selectedDataType = selectedDataTypeGetter();
				// An undefined data type leaves the field list empty, since it was cleared above.
				if (Enum.IsDefined(typeof(DocTypeFieldDataType), selectedDataType))
				{
					String[] dropDownListValues = null;

					switch (_operationUsage)
					{
						case OperationUsage.FieldList:
						case OperationUsage.FieldLookup:
							dropDownListValues = Sage50Canada.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
									uxSage50CanadaResourceType.SelectedValue,
									selectedDataType);
							break;
					}
					
					// The values stay null for a usage outside ListData and Lookups, and Select
					// throws.
					ListItem[] dropDownListItems = dropDownListValues.Select(x => new ListItem(x, x)).ToArray();
					uxSage50CanadaResourceField.Items.AddRange(dropDownListItems);
				}
			}
		}
		#endregion

		#region Public Methods
		public String[] GetPropertyNamesBySelectedResource()
		{
			String[] propertyNames = null;

			switch (_operationUsage)
			{
				case OperationUsage.FieldList:
				case OperationUsage.FieldLookup:
					propertyNames = Sage50Canada.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxSage50CanadaResourceType.SelectedValue, DocTypeFieldDataType.Text);
					break;
			}

			return propertyNames;
		}
		#endregion

		#region Integration Management
		public void RemoveFromDatabase(DocTypeField field)
		{
			DocTypeFieldListSage50Canada fieldList = new DocTypeFieldListSage50Canada();
			// IntegrationDataSource must have a value or .Value throws; a missing row is skipped
			// without error.
			if (fieldList.LoadByPrimaryKey(field.IntegrationDataSource.Value))
			{
				fieldList.MarkAsDeleted();
				fieldList.Save();
			}
		}
		#endregion

		#region Functionality
		public ControlMode Mode
		{
			get
			{
				return _mode;
			}
			set
			{
				_mode = value;

				// make sure relevant stuff is shown based on how you're gonna roll
				switch (value)
				{
					case ControlMode.AllControls:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;

					case ControlMode.HideSage50CanadaResourceField:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Add(HtmlTextWriterStyle.Display, "none");
						break;

					case ControlMode.OnlyShowSage50CanadaResourceField:
						divAllOtherControls.Style.Add(HtmlTextWriterStyle.Display, "none");
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;
				}
			}
		}

		public void ParentSelectedDocTypeFieldDataTypeChanged(object sender, EventArgs e)
		{
			RaiseResourceTypeSelectedIndexChanged();
		}

		public UsageContext Usage
		{
			get;
			set;
		}

		public String ResourceType
		{
			get
			{
				return uxSage50CanadaResourceType.SelectedValue;
			}
			set
			{
				// Unlike the other control, this setter does not rebuild the field choices.
				uxSage50CanadaResourceType.SelectedValue = value;
			}
		}

		public String Field
		{
			get
			{
				return uxSage50CanadaResourceField.SelectedValue;
			}
			set
			{
				uxSage50CanadaResourceField.SelectedValue = value;
			}
		}

		public String FieldLabelOverride
		{
			set
			{
				if (value == null)
				{
					// we'll leave the default label set during markup, but we do need to kill the localized value
					Object o = GetLocalResourceObject(labelSage50CanadaResourceField.ID + "Resource1.Text");
					labelSage50CanadaResourceField.Text = (o == null) ? null : o.ToString();
				}
				else
				{
					labelSage50CanadaResourceField.Text = value;
				}
			}
		}

		public OperationUsage OperationUsage
		{
			get
			{
				return _operationUsage;
			}

			set
			{
				_operationUsage = value;
			}
		}

		public enum ControlMode
		{
			AllControls,
			HideSage50CanadaResourceField,
			OnlyShowSage50CanadaResourceField,
		}

		public enum UsageContext
		{
			ListData,
			Lookups
		}
		#endregion
	}
}
