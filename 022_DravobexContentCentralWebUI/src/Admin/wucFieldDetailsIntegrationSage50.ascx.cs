/*
 * Lets an admin pick a Sage 50 resource type and one of its property names, then copies that
 * choice to and from a DocTypeFieldListSage50. The property names are filtered by the field's data
 * type and by whether the field is used for list data or for lookups. Initialize stores the
 * integration application id in view state and fills the resource type list once per id; on
 * postback, Page_Load reads the id back. Changing the resource type refills the field list through
 * GetDocTypeFieldDataTypeHandler, so that handler must be set before any type change is raised.
 * Mode shows or hides two groups of controls through the CSS display style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class wucFieldDetailsIntegrationSage50 : System.Web.UI.UserControl	
	{
		#region Fields

		#region Protected Fields

		protected System.Web.UI.HtmlControls.HtmlGenericControl divAllOtherControls;

		protected System.Web.UI.WebControls.Label labelSage50ResourceType;
		protected System.Web.UI.WebControls.DropDownList uxSage50ResourceType;

		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldContainer;

		protected System.Web.UI.WebControls.Label labelSage50ResourceField;
		protected System.Web.UI.WebControls.DropDownList uxSage50ResourceField;

		#endregion Protected Fields

		#region Private Fields

		private const string ViewStateIdIntegrationApplicationId = "_integrationApplicationId";

		/// <summary>
		/// Each lock guards a flag that turns one-time work into a no-op on repeat calls;
		/// _onLoadProcessed lets Page_Load's body run at most once per control instance.
		/// </summary>
		private object _initializeLockObject = new object();
		private object _onLoadProcessedLockObject = new object();

		private bool _onLoadProcessed = false;
		/// <summary>
		/// Set back to false in Initialize whenever a different application id arrives, so the
		/// resource types are loaded for the new id.
		/// </summary>
		private bool _initialized = false;
		private Guid _integrationApplicationId = Guid.Empty;

		private ControlMode _mode = ControlMode.AllControls;
		private OperationUsage _operationUsage;

		#endregion Private Fields

		#endregion Fields

		#region Properties

		public enum ControlMode
		{
			AllControls = 0,
			HideSage50ResourceField = 1,
			OnlyShowSage50ResourceField = 2
		}

		public enum UsageContext
		{
			ListData,
			Lookups
		}

		/// <summary>
		/// The setter writes styles on divAllOtherControls and divFieldContainer, so it must run
		/// after those controls exist. Removing the display style shows a group, and "none" hides
		/// it. _mode is a plain field, so it is not kept across postbacks.
		/// </summary>
		public ControlMode Mode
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
					case ControlMode.HideSage50ResourceField:
						divAllOtherControls.Style.Remove(HtmlTextWriterStyle.Display);
						divFieldContainer.Style.Add(HtmlTextWriterStyle.Display, "none");
						break;
					case ControlMode.OnlyShowSage50ResourceField:
						divAllOtherControls.Style.Add(HtmlTextWriterStyle.Display, "none");
						divFieldContainer.Style.Remove(HtmlTextWriterStyle.Display);
						break;
				}
			}
		}

		public UsageContext Usage { get; set; }
		public string ResourceType
		{
			get { return uxSage50ResourceType.SelectedValue; }
			set { uxSage50ResourceType.SelectedValue = value; }
		}

		public string Field
		{
			get { return uxSage50ResourceField.SelectedValue; }
			set { uxSage50ResourceField.SelectedValue = value; }
		}

		/// <summary>
		/// Write-only. Null restores the label text from the local resource key made of the label's
		/// ID plus "Resource1.Text".
		/// </summary>
		public string FieldLabelOverride
		{
			set
			{
				if (value == null)
				{
					object resourceValue = GetLocalResourceObject(this.labelSage50ResourceField.ID + "Resource1.Text");
					labelSage50ResourceField.Text = resourceValue == null ? null : resourceValue.ToString();
				}
				else
				{
					this.labelSage50ResourceField.Text = value;
				}
			}
		}
		
		/// <summary>
		/// Called on every resource type change that has a selection; it must be assigned before
		/// such a change is raised.
		/// </summary>
		public Func<DocTypeFieldDataType> GetDocTypeFieldDataTypeHandler { get; set; }

		public OperationUsage OperationUsage
		{
			get { return _operationUsage; }
			set { _operationUsage = value; }
		}

		#endregion Properties

		#region Methods

		#region Event Handlers

		/// <summary>
		/// On postback with a saved id, a new field list carrying only that id goes to Initialize
		/// with false, so the resource type list is not appended to again.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			lock (_onLoadProcessedLockObject)
			{
				if (_onLoadProcessed) { return; }
				_onLoadProcessed = true;
			}

			if (this.IsPostBack)
			{
				Guid? integrationApplicationIdObj = this.ViewState[ViewStateIdIntegrationApplicationId] as Guid?;
				if (integrationApplicationIdObj != null)
				{
					DocTypeFieldListSage50 unsavedFieldList = new DocTypeFieldListSage50();
					unsavedFieldList.IntegrationApplicationId = integrationApplicationIdObj.Value;
					this.Initialize(unsavedFieldList, false);
				}
			}
		}

		/// <summary>
		/// Does nothing while the field group is hidden. The field list is cleared, and it is
		/// refilled only when a type is selected and the handler returns a defined
		/// DocTypeFieldDataType. The names come from the list-data or lookup metadata depending on
		/// OperationUsage, and each name is used as both text and value.
		/// </summary>
		protected void uxSage50ResourceType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (Mode == ControlMode.AllControls || Mode == ControlMode.OnlyShowSage50ResourceField)
			{
				uxSage50ResourceField.Items.Clear();
				if (uxSage50ResourceType.SelectedIndex != -1)
				{
					DocTypeFieldDataType docTypeFieldDataType = GetDocTypeFieldDataTypeHandler();
					if (Enum.IsDefined(typeof(DocTypeFieldDataType), docTypeFieldDataType))
					{
						string[] resourceFieldNames = null;
						switch (OperationUsage)
						{
							case OperationUsage.FieldList:
								resourceFieldNames = Sage50ResourceMetadata.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(uxSage50ResourceType.SelectedValue, docTypeFieldDataType);
								break;
							case OperationUsage.FieldLookup:
								resourceFieldNames = Sage50ResourceMetadata.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(
									uxSage50ResourceType.SelectedValue, docTypeFieldDataType);
								break;
						}

						ListItem[] resourceFieldItems = (from x in resourceFieldNames
														 select new ListItem(x, x)).ToArray();

						uxSage50ResourceField.Items.AddRange(resourceFieldItems);
					}
				}
			}
		}

		#endregion Event Handlers

		#region UserControl Method Overrides

		/// <summary>
		/// Makes the protected OnLoad callable, so the owning page can raise this control's Load
		/// event itself.
		/// </summary>
		public void RaiseOnLoad()
		{
			base.OnLoad(EventArgs.Empty);
		}

		#endregion UserControl Method Overrides

		#region Public Methods

		/// <summary>
		/// The "Sage 50 resource type" drop down must be populated first.
		/// This method returns the selected "Sage 50 resource" property names for that resource's
		/// drop down.
		/// </summary>
		public string[] GetPropertyNamesBySelectedResource()
		{
			// Always filters by DocTypeFieldDataType.Text instead of asking
			// GetDocTypeFieldDataTypeHandler, and returns null for a usage that is neither
			// FieldList nor FieldLookup.
			string[] resourceFieldNames = null;
			switch (OperationUsage)
			{
				case OperationUsage.FieldList:
					resourceFieldNames = Sage50ResourceMetadata.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
						uxSage50ResourceType.SelectedValue, DocTypeFieldDataType.Text);
					break;

				case OperationUsage.FieldLookup:
					resourceFieldNames = Sage50ResourceMetadata.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(
						uxSage50ResourceType.SelectedValue, DocTypeFieldDataType.Text);
					break;
			}

			return resourceFieldNames;
		}

		/// <summary>
		/// field.IntegrationDataSource is the primary key of the stored list; the row is deleted
		/// only if it loads.
		/// </summary>
		public void RemoveFromDatabase(DocTypeField field)
		{
			DocTypeFieldListSage50 currentData = new DocTypeFieldListSage50();
			if (currentData.LoadByPrimaryKey(field.IntegrationDataSource.Value))
			{
				currentData.MarkAsDeleted();
				currentData.Save();
			}
		}

		public void ParentSelectedDocTypeFieldDataTypeChanged(object sender, System.EventArgs e)
		{
			this.RaiseResourceTypeSelectedIndexChanged();
		}

		/// <summary>
		/// Passing true fills the resource types on the first call for this application id. For a
		/// new list, the first type is selected and its fields are loaded. For an existing list,
		/// the field list is empty until the type change fills it, so its SelectedValue could not
		/// match before that.
		/// </summary>
		public void SetControlsFromField(DocTypeFieldListSage50 fieldList, bool initializingNewList)
		{
			this.Initialize(fieldList, true);

			if (initializingNewList)
			{
				uxSage50ResourceType.SelectedIndex = 0;
				this.RaiseResourceTypeSelectedIndexChanged();
			}
			else
			{
				// The ordering of the first two statements is critical --
				// the RaiseResourceTypeSelectedIndexChanged call must come before
				// the assignment to uxSage50ResourceField.SelectedValue.

				uxSage50ResourceType.SelectedValue = fieldList.ResourceType;
				this.RaiseResourceTypeSelectedIndexChanged();
				uxSage50ResourceField.SelectedValue = fieldList.ResourceField;
			}
		}

		/// <summary>
		/// Checks only the lists shown in the current Mode; any other Mode value throws.
		/// </summary>
		public bool AllFieldsHaveSelections()
		{
			bool resourceTypeHasSelection = (uxSage50ResourceType.SelectedIndex != -1);
			bool resourceFieldHasSelection = (uxSage50ResourceField.SelectedIndex != -1);

			switch (this.Mode)
			{
				case ControlMode.AllControls:
					return (resourceTypeHasSelection && resourceFieldHasSelection);

				case ControlMode.HideSage50ResourceField:
					return (resourceTypeHasSelection);

				case ControlMode.OnlyShowSage50ResourceField:
					return (resourceFieldHasSelection);

				default:
					throw new Exception();
			}
		}

		/// <summary>
		/// Passing false only records the application id without filling lists. The field list then
		/// receives that id and both current selections.
		/// </summary>
		public void SetFieldFromControls(DocTypeFieldListSage50 fieldList)
		{
			this.Initialize(fieldList, false);

			fieldList.IntegrationApplicationId = _integrationApplicationId;
			fieldList.ResourceType = uxSage50ResourceType.SelectedValue;
			fieldList.ResourceField = uxSage50ResourceField.SelectedValue;
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Switching from id A to id B resets _initialized, so B's resource types are loaded.
		/// fieldList.IntegrationApplicationId must have a value. The lock covers only the flag
		/// check; the resource names are added afterwards, sorted alphabetically. Both usages take
		/// their names from the same metadata call.
		/// </summary>
		private void Initialize(DocTypeFieldListSage50 fieldList, bool initResourceTypes)
		{
			lock (_initializeLockObject)
			{
				if (fieldList != null)
				{
					if (_integrationApplicationId != fieldList.IntegrationApplicationId.Value)
					{	_initialized = false;	}
					
					_integrationApplicationId = fieldList.IntegrationApplicationId.Value;
					this.ViewState[ViewStateIdIntegrationApplicationId] = _integrationApplicationId;

				}

				if (_initialized) { return; }
				_initialized = true;
			}

			if (initResourceTypes && _integrationApplicationId != Guid.Empty)
			{
				string[] resourceNames = null;
				switch (OperationUsage)
				{
					case OperationUsage.FieldList:
						resourceNames = Sage50ResourceMetadata.GetKnownResourceNamesForListAndLookupData();
						break;

					case OperationUsage.FieldLookup:
						resourceNames = Sage50ResourceMetadata.GetKnownResourceNamesForListAndLookupData();
						break;
				}

				uxSage50ResourceType.Items.AddRange(
					(from x in resourceNames
					 orderby x
					 select new ListItem(x, x)).ToArray());
			}
		}

		/// <summary>
		/// Calls the handler directly, so the field list matches a type that was set in code
		/// without waiting for a postback.
		/// </summary>
		private void RaiseResourceTypeSelectedIndexChanged()
		{
			this.uxSage50ResourceType_SelectedIndexChanged(this.uxSage50ResourceType, EventArgs.Empty);
		}

		#endregion Private Methods

		#endregion Methods
	}
}
