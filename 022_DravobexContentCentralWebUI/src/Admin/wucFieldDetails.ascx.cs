/*
 * Edits the settings of one document-type field, with a focus on fields whose choice lists come
 * from an integrated application. Assigning EditField looks up the integration field-list record
 * the field points to, chosen by IntegrationDataSourceType, keeps it in the matching Supporting
 * property, and records whether the lookup succeeded. At save time,
 * SaveIntegrationFieldListRecords uses IntegrationDataSourceIsSelected to decide whether an
 * integration source applies. If it does, the method either writes per-choice records for
 * selective field choices or saves the supporting list record and stores its Id on EditField;
 * otherwise it removes integration records. EditField must be assigned before any save, since the
 * save path writes through it without checking for null.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.Web.UI.EditorControls;
using ICSharpCode.SharpZipLib.Zip;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.Documents.Excel;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50;
using System.Web.Services.Protocols;
using Intuit.Ipp.Exception;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucFieldDetails : System.Web.UI.UserControl
	{
		/// <summary>
		/// Backing store for EditField. Assign it through the property so the integration lookup
		/// and reset logic in the setter run.
		/// </summary>
		private DocTypeField _editField;
		private const string VS_ChoiceListFilterRows = "ChoiceListFilterRowsVS";
		private string _choiceListFilterEdsError;
		/// <summary>
		/// Layout sizes in pixels.
		/// </summary>
		private const int DepthIndentPx = 18;

		private const int FilterDepthMarginLeftPx = 21;

		private const int FilterDepthMarginRightPx = 13;

		/// <summary>
		/// Key strings for values this control keeps in session state. Each key is shared by every
		/// instance of the control in the same session.
		/// </summary>
		private const string session_triggerValueListSelectedValue = "session_triggerValueListSelectedValue";
		private const string session_selectiveFieldChoices = "session_selectiveFieldChoices";
		private const string session_modifiedSelectiveFieldChoiceKeys = "session_modifiedSelectiveFieldChoiceKeys";
		/// <summary>
		/// A multi-character token for joining and splitting trigger values. A long, unusual
		/// sequence makes a clash with text inside a single value less likely than a comma or
		/// similar character would.
		/// </summary>
		private const string _triggerValuesSeparator = "_~~~!~~~_";

		/// <summary>
		/// A public delegate field rather than an event, so any code holding the control can
		/// assign, replace or invoke it. It stays null until something is assigned to it.
		/// </summary>
		public System.EventHandler SelectedDocTypeFieldDataTypeChanged;

		/// <summary>
		/// Protected fields whose names match control IDs in the markup. ASP.NET binds them to
		/// those controls when the page is built, so renaming one without renaming the markup ID
		/// leaves the field null.
		/// </summary>
		protected System.Web.UI.WebControls.Panel panelFromGlobalField;
		protected System.Web.UI.WebControls.CheckBox checkUseGlobalField;
		protected System.Web.UI.WebControls.DropDownList listGlobalFields;
		protected System.Web.UI.WebControls.Label labelGlobalNameError;
		protected System.Web.UI.WebControls.Panel panelAutoIncrementFromGlobal;
		protected System.Web.UI.WebControls.CheckBox checkAutoIncrementFromGlobal;
		protected System.Web.UI.WebControls.Panel panelFromGlobalCheckRequiredEntryDependsOn;
		protected System.Web.UI.WebControls.CheckBox checkFromGlobalRequiredEntryDependsOn;
		protected System.Web.UI.WebControls.Panel panelFromGlobalListRequiredEntryDependsOnFields;
		protected System.Web.UI.WebControls.DropDownList listFromGlobalRequiredEntryDependsOnFields;
		protected System.Web.UI.WebControls.Panel panelFromGlobalCheckRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.CheckBox checkFromGlobalRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.Panel panelFromGlobalTextRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.TextBox textFromGlobalRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.Panel panelFromGlobalFieldSeparator;
		protected System.Web.UI.WebControls.Panel panelAllFieldDetails;
		protected System.Web.UI.WebControls.Label Label14;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.TextBox textFieldName;
		protected System.Web.UI.WebControls.Label labelNameError;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.TextBox textDisplayName;
		protected System.Web.UI.WebControls.Label label15;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.DropDownList listFieldType;
		protected System.Web.UI.WebControls.MultiView MultiView1;
		protected System.Web.UI.WebControls.View viewText;
		protected System.Web.UI.WebControls.Label Label3;
		protected Infragistics.Web.UI.ListControls.WebDropDown wddTextFormat;
		protected System.Web.UI.WebControls.HyperLink helpCustomMask;
		protected System.Web.UI.WebControls.Label lblCustomMask;
		protected Infragistics.Web.UI.EditorControls.WebTextEditor igtxtCustomMask;
		protected System.Web.UI.WebControls.RegularExpressionValidator regexpValidatorCustomMask;
		protected System.Web.UI.WebControls.RequiredFieldValidator requiredFieldValidatorCustomMask;
		protected System.Web.UI.WebControls.RegularExpressionValidator regexpValidatorLeftPad;
		protected System.Web.UI.WebControls.RequiredFieldValidator requiredFieldValidatorLeftPad;
		protected System.Web.UI.WebControls.RegularExpressionValidator regexpValidatorRightPad;
		protected System.Web.UI.WebControls.RequiredFieldValidator requiredFieldValidatorRightPad;
		protected System.Web.UI.WebControls.Panel panelPaddingOptions;
		protected System.Web.UI.WebControls.CheckBox checkLeftPad;
		protected Infragistics.Web.UI.EditorControls.WebTextEditor igtxtLeftPad;
		protected System.Web.UI.WebControls.CheckBox checkRightPad;
		protected Infragistics.Web.UI.EditorControls.WebTextEditor igtxtRightPad;
		protected System.Web.UI.WebControls.Panel panelMultiLineOptions;
		protected System.Web.UI.WebControls.CheckBox checkMultiLineText;
		protected System.Web.UI.WebControls.CheckBox checkMultiLineTextWrap;
		protected Infragistics.Web.UI.EditorControls.WebNumericEditor ignumMultiLineTextHeight;
		protected System.Web.UI.WebControls.Label label1;
		protected System.Web.UI.WebControls.View viewNumeric;
		protected System.Web.UI.WebControls.CheckBox checkAutoIncrement;
		protected System.Web.UI.WebControls.Panel panelNewIncrementValue;
		protected System.Web.UI.WebControls.Label label5;
		protected Infragistics.Web.UI.EditorControls.WebNumericEditor wneIncrementStartValue;
		protected System.Web.UI.WebControls.Panel panelCurrentIncrementValue;
		protected System.Web.UI.WebControls.Label labelCurrentValuePrefix;
		protected System.Web.UI.WebControls.Label labelCurrentValue;
		protected System.Web.UI.WebControls.Panel panelNonIncrementOptions;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.DropDownList listDecimalLength;
		protected System.Web.UI.WebControls.CheckBox checkZeroFillDecimal;
		protected System.Web.UI.WebControls.CheckBox checkUseNumberGroupSeparator;
		protected System.Web.UI.WebControls.View viewDate;
		protected System.Web.UI.WebControls.Label Label4;
		protected Infragistics.Web.UI.ListControls.WebDropDown wddDateFormat;
		protected System.Web.UI.WebControls.CheckBox checkAutoCaptureDate;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.Panel panelFieldOptions1;
		protected System.Web.UI.WebControls.CheckBox checkIsLineItem;
		protected System.Web.UI.WebControls.CheckBox checkUseExternalDataSource;
		protected System.Web.UI.WebControls.Panel panelExternalDataSource;
		protected System.Web.UI.WebControls.Panel panelDependencySubOptions;
		protected System.Web.UI.WebControls.CheckBox checkUseChoiceListFilter;
		protected System.Web.UI.WebControls.Panel panelChoiceListFilter;
		protected System.Web.UI.WebControls.Panel panelChoiceListFilterRows;
		protected System.Web.UI.WebControls.Label labelChoiceListFilterError;
		protected wucFieldDetailsDependsOnField wucExternalDataSourceFieldDetailsDependsOnField;
		protected wucFieldDetailsExternalDataSource wucExternalDataSourceFieldDetailsExternalDataSource;
		protected System.Web.UI.WebControls.CheckBox checkUseIntegrationDataSource;
		protected System.Web.UI.WebControls.Panel panelUseIntegrationExternalDataSource;
		protected System.Web.UI.WebControls.Label labelIntegration;
		protected wucIntegrationApplicationsList integrationApplicationsList;
		protected Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI.FieldDetailsIntegrationWorkday integrationWorkdayFieldDetails;
		protected wucFieldDetailsIntegrationQuickBooksOnline integrationQuickBooksOnlineFieldDetails;
		protected wucFieldDetailsIntegrationQuickBooksDesktop integrationQuickBooksDesktopFieldDetails;
		protected wucFieldDetailsIntegrationEpicor integrationEpicorFieldDetails;
		protected wucFieldDetailsIntegrationSage50 integrationSage50FieldDetails;
		protected wucFieldDetailsIntegrationSage50Canada integrationSage50CanadaFieldDetails;
		protected System.Web.UI.WebControls.CheckBox checkUseEntryList;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divUseEntryListFieldChoicesDependOnField;
		protected wucFieldDetailsDependsOnField wucUseEntryListFieldDetailsDependsOnField;
		protected System.Web.UI.WebControls.CheckBox checkAllowNewEntry;
		protected System.Web.UI.WebControls.CheckBox checkAddNewEntry;
		protected System.Web.UI.WebControls.CheckBox checkAllowMultiSelect;
		protected System.Web.UI.WebControls.Panel panelFieldOptions2;
		protected System.Web.UI.WebControls.CheckBox checkTemplateField;
		protected System.Web.UI.WebControls.Panel panelIncrementOverride;
		protected System.Web.UI.WebControls.CheckBox checkAllowIncrementOverride;
		protected System.Web.UI.HtmlControls.HtmlGenericControl spanRequiredEntry;
		protected System.Web.UI.WebControls.CheckBox checkRequiredEntry;
		protected System.Web.UI.WebControls.Panel panelCheckRequiredEntryDependsOn;
		protected System.Web.UI.WebControls.CheckBox checkRequiredEntryDependsOn;
		protected System.Web.UI.WebControls.Panel panelListRequiredEntryDependsOnFields;
		protected System.Web.UI.WebControls.DropDownList listRequiredEntryDependsOnFields;
		protected System.Web.UI.WebControls.Panel panelCheckRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.CheckBox checkRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.Panel panelTextRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.TextBox textRequiredEntryDependsOnValue;
		protected System.Web.UI.WebControls.Panel panelRequireUniqueValue;
		protected System.Web.UI.WebControls.CheckBox checkRequireUniqueValue;
		protected System.Web.UI.WebControls.CheckBox checkHideFieldInUI;
		protected System.Web.UI.WebControls.CheckBox checkPrintEntry;
		protected System.Web.UI.WebControls.CheckBox checkFiePredictable;
		protected System.Web.UI.WebControls.CheckBox checkFieContextField;
		protected System.Web.UI.WebControls.CheckBox checkFieLineItemContext;
		protected System.Web.UI.WebControls.Panel panelBalanceCheck;
		protected System.Web.UI.WebControls.Label labelBalanceCheck;
		protected System.Web.UI.WebControls.DropDownList listBalanceCheckField;
		protected System.Web.UI.WebControls.Panel panelCheckForQBDuplicateValue;
		protected System.Web.UI.WebControls.CheckBox checkCheckForQBDuplicateValue;
		protected System.Web.UI.WebControls.Panel panelQBDuplicateMappings;
		protected System.Web.UI.WebControls.Label labelQBMappingInstructions;
		protected System.Web.UI.WebControls.DropDownList listQBMapping_Vendor;
		protected System.Web.UI.WebControls.DropDownList listQBMapping_RefNumber;
		protected System.Web.UI.WebControls.DropDownList listQBMapping_TxnDate;
		protected System.Web.UI.WebControls.DropDownList listQBMapping_Amount;
		protected System.Web.UI.WebControls.Label labelQBMappingCount;
		protected System.Web.UI.WebControls.Panel panelCheckForDuplicateValue;
		protected System.Web.UI.WebControls.CheckBox checkCheckForDuplicateValue;
		protected System.Web.UI.WebControls.Panel panelLimitDuplicateValue;
		protected System.Web.UI.WebControls.CheckBox checkLimitDuplicateValueByOtherField;
		protected System.Web.UI.WebControls.Panel panelDuplicateValueDependsOnField;
		protected System.Web.UI.WebControls.DropDownList listDuplicateValueDependsOnField;
		protected System.Web.UI.WebControls.Panel panelOutlookFields;
		protected System.Web.UI.WebControls.CheckBox checkMapToOutlookField;
		protected System.Web.UI.WebControls.Panel panelOutlookField;
		protected System.Web.UI.WebControls.DropDownList listOutlookField;
		protected System.Web.UI.WebControls.CheckBox checkTextSearchInput;
		protected System.Web.UI.WebControls.Panel panelFieldOptions3;
		protected System.Web.UI.WebControls.Label Label13;
		protected System.Web.UI.WebControls.Panel panelDefaultCurrentDate;
		protected System.Web.UI.WebControls.CheckBox checkDefaultCurrentDate;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divDefaultEntry;
		protected System.Web.UI.WebControls.Panel panelFieldChoices;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label labelFieldChoicesOnePerLine;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divfieldChoiceListTriggerValue;
		protected System.Web.UI.WebControls.DropDownList listFieldChoiceListTriggerValue;
		protected System.Web.UI.WebControls.TextBox textFieldChoices;
		protected wucFieldDetailsExternalDataSource wucFieldChoicesFieldDetailsExternalDataSource;
		protected System.Web.UI.WebControls.Panel panelFieldChoicesIntegrationControls;
		protected System.Web.UI.WebControls.Label labelFieldChoicesIntegration;
		protected wucIntegrationApplicationsList fieldChoicesIntegrationApplicationsList;
		protected Dravobex.ContentCentral.BusinessObjects.Integration.Workday.UI.FieldDetailsIntegrationWorkday fieldChoicesIntegrationWorkdayFieldDetails;
		protected wucFieldDetailsIntegrationQuickBooksOnline fieldChoicesIntegrationQuickBooksOnlineFieldDetails;
		protected wucFieldDetailsIntegrationQuickBooksDesktop fieldChoicesIntegrationQuickBooksDesktopFieldDetails;
		protected wucFieldDetailsIntegrationEpicor fieldChoicesIntegrationEpicorFieldDetails;
		protected wucFieldDetailsIntegrationSage50 fieldChoicesIntegrationSage50FieldDetails;
		protected wucFieldDetailsIntegrationSage50Canada fieldChoicesIntegrationSage50CanadaFieldDetails;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divFieldChoicesSortControls;
		protected System.Web.UI.WebControls.CheckBox checkSort;
		protected System.Web.UI.WebControls.LinkButton lbSort;
		protected System.Web.UI.WebControls.Panel panelDependentFields;
		protected System.Web.UI.WebControls.Label label2;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo uxFieldGrid;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divIntegrationFieldChoicesDependOnField;
		protected System.Web.UI.WebControls.Panel panelIntegrationControls;
		protected wucFieldDetailsDependsOnField wucIntegrationFieldDetailsDependsOnField;
		protected System.Web.UI.WebControls.Label labelIntegrationDependsOnError;
		protected System.Web.UI.WebControls.Panel panelIntegrationParentFieldMapping;
		protected System.Web.UI.WebControls.Label labelIntegrationParentFieldMapping;
		protected System.Web.UI.WebControls.DropDownList listIntegrationParentFieldMapping;

		/// <summary>
		/// The field being edited. Setting it also refreshes the cached integration field-list
		/// state, so the assignment costs a database lookup whenever the field has an integration
		/// source.
		/// </summary>
		public DocTypeField EditField
		{
			get { return _editField; }
			// Only one Supporting property is filled per assignment. The value returned by a
			// successful load ends the setter at once, and every other outcome falls through to
			// the reset block below.
			set
			{
				_editField = value;
				// A lookup needs both the source Guid and its application type. If either is null,
				// the setter goes straight to the reset.
				if (_editField.IntegrationDataSource != null)
				{
					if (_editField.IntegrationDataSourceType != null)
					{
						// The stored type is cast to the application enum. A value outside the six
						// cases below matches nothing and ends in the reset.
						switch ((IntegrationApplication.ApplicationType)_editField.IntegrationDataSourceType)
						{
							case IntegrationApplication.ApplicationType.Epicor:
								var supportingEpicorField = new DocTypeFieldListEpicor();
								// Loads the Epicor list row keyed by the field's
								// IntegrationDataSource Guid. LoadByPrimaryKey returns false when
								// no row has that key, which leads to break and then the reset.
								if (supportingEpicorField.LoadByPrimaryKey((Guid)_editField.IntegrationDataSource))
								{
									// On success, only this property is set. The other five
									// Supporting properties keep whatever they held before this
									// assignment.
									SupportingEpicorFieldListForGlobalOrNonGlobalLocalField = supportingEpicorField;
									EditFieldHasIntegrationDataSourceAndItIsLoaded = true;
									// Returning here skips the reset block. Without it, the record
									// just loaded would be cleared again at once.
									return;
								}
								break;
							case IntegrationApplication.ApplicationType.Sage50Canada:
								var supportingSage50CanadaField = new DocTypeFieldListSage50Canada();
								// Same pattern as the Epicor case, keyed by the same Guid but read
								// from the Sage 50 Canada list.
								if (supportingSage50CanadaField.LoadByPrimaryKey((Guid)_editField.IntegrationDataSource))
								{
									SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField = supportingSage50CanadaField;
									EditFieldHasIntegrationDataSourceAndItIsLoaded = true;
									return;
								}
								break;
							case IntegrationApplication.ApplicationType.Sage50:
								var supportingSage50Field = new DocTypeFieldListSage50();
								// Same pattern for Sage 50: on load, cache the record and mark it
								// loaded; on a miss, break to the reset.
								if (supportingSage50Field.LoadByPrimaryKey((Guid)_editField.IntegrationDataSource))
								{
									SupportingSage50FieldListForGlobalOrNonGlobalLocalField = supportingSage50Field;
									EditFieldHasIntegrationDataSourceAndItIsLoaded = true;
									return;
								}
								break;
							case IntegrationApplication.ApplicationType.QuickBooksDesktop:
								var supportingQuickBooksDesktopField = new DocTypeFieldListQuickBooksDesktop();
								// Same pattern for QuickBooks Desktop.
								if (supportingQuickBooksDesktopField.LoadByPrimaryKey((Guid)_editField.IntegrationDataSource))
								{
									SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField = supportingQuickBooksDesktopField;
									EditFieldHasIntegrationDataSourceAndItIsLoaded = true;
									return;
								}
								break;
							case IntegrationApplication.ApplicationType.QuickBooksOnline:
								var supportingQuickBooksOnlineField = new DocTypeFieldListQuickBooksOnline();
								// Same pattern for QuickBooks Online.
								if (supportingQuickBooksOnlineField.LoadByPrimaryKey((Guid)_editField.IntegrationDataSource))
								{
									SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField = supportingQuickBooksOnlineField;
									EditFieldHasIntegrationDataSourceAndItIsLoaded = true;
									return;
								}
								break;
							case IntegrationApplication.ApplicationType.Workday:
								var supportingWorkdayField = new DocTypeFieldListWorkday();
								// Same pattern for Workday. This is the last type the switch
								// handles.
								if (supportingWorkdayField.LoadByPrimaryKey((Guid)_editField.IntegrationDataSource))
								{
									SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField = supportingWorkdayField;
									EditFieldHasIntegrationDataSourceAndItIsLoaded = true;
									return;
								}
								break;
						}
					}
				}
				// Reached when the field has no source, has no type, has a type not covered above,
				// or its record failed to load. Clearing all six properties keeps a list loaded
				// for an earlier field from being reused when the control is given a different
				// field.
				EditFieldHasIntegrationDataSourceAndItIsLoaded = false;
				SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField = null;
				SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField = null;
				SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField = null;
				SupportingSage50FieldListForGlobalOrNonGlobalLocalField = null;
				SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField = null;
				SupportingEpicorFieldListForGlobalOrNonGlobalLocalField = null;
			}
		}

		/// <summary>
		/// True only after the EditField setter loaded a supporting record successfully. Every
		/// other outcome of that setter sets it to false.
		/// </summary>
		private bool EditFieldHasIntegrationDataSourceAndItIsLoaded { get; set; }

		/// <summary>
		/// Call this after EditField is assigned and before EditField itself is saved. It writes
		/// IntegrationDataSource and ChoiceListFromIntegration onto EditField but does not save
		/// EditField.
		/// </summary>
		public void SaveIntegrationFieldListRecords()
		{
			// Reads the data type currently picked in the UI, not the stored one, so an unsaved
			// type change is honoured.
			var selectedDocTypeFieldDataType = GetSelectedDocTypeFieldDataType();
			if (IntegrationDataSourceIsSelected(selectedDocTypeFieldDataType))
			{
				//set these now
				EditField.ChoiceListFromIntegration = true;

				// Selective choices apply only when the integration checkbox and the depends-on
				// control are both checked and at least one choice set exists. An empty or null
				// choice collection uses the single-source path below instead.
				if (checkUseIntegrationDataSource.Checked && wucIntegrationFieldDetailsDependsOnField.Checked && _selectiveFieldChoices != null && _selectiveFieldChoices.Count > 0)
				{
					//we are saving selective field choices, save them here
					EditField.IntegrationDataSource = null;
					EditField.IntegrationDataSourceType = null;
					SaveIntegrationRecordsForSelectiveFieldChoices();
					return;
				}

				// May be null when no application is picked in the list.
				var applicationType = integrationApplicationsList.SelectedApplicationType;
				// A null type or the one named Usps needs no list record. This return leaves
				// ChoiceListFromIntegration true and IntegrationDataSource unchanged.
				if (applicationType == null || applicationType.ToString() == "Usps")
				{
					return;
				}
				else
				{
					// Each case saves the cached supporting record first, then copies its Id onto
					// the field. The Id is read after Save so that a new record carries its
					// assigned key. The matching Supporting property must be non-null here,
					// because it is used without a check.
					switch ((IntegrationApplication.ApplicationType)applicationType)
					{
						case IntegrationApplication.ApplicationType.Workday:
							SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField.Save();
							EditField.IntegrationDataSource = SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField.Id.Value;
							break;
						case IntegrationApplication.ApplicationType.QuickBooksOnline:
							SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField.Save();
							EditField.IntegrationDataSource = SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField.Id.Value;
							break;
						case IntegrationApplication.ApplicationType.QuickBooksDesktop:
							SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField.Save();
							EditField.IntegrationDataSource = SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField.Id.Value;
							break;
						case IntegrationApplication.ApplicationType.Sage50:
							SupportingSage50FieldListForGlobalOrNonGlobalLocalField.Save();
							EditField.IntegrationDataSource = SupportingSage50FieldListForGlobalOrNonGlobalLocalField.Id.Value;
							break;
						case IntegrationApplication.ApplicationType.Sage50Canada:
							SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField.Save();
							EditField.IntegrationDataSource = SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField.Id.Value;
							break;
						case IntegrationApplication.ApplicationType.Epicor:
							SupportingEpicorFieldListForGlobalOrNonGlobalLocalField.Save();
							EditField.IntegrationDataSource = SupportingEpicorFieldListForGlobalOrNonGlobalLocalField.Id.Value;
							break;
						// Application types without a case write nothing, and
						// IntegrationDataSource keeps its previous value.
						default:
							break;
					}
				}
			}
			else
			{
				// When no integration source applies, leftover integration records for this field
				// are removed instead.
				DeleteUnneededIntegrationRecords();
			}
		}

		/// <summary>
		/// Walks every stored choice set and creates a field-list record for each choice that names
		/// an integration application and has filter parameters.
		/// </summary>
		private void SaveIntegrationRecordsForSelectiveFieldChoices()
		{
			// Incremented once per record saved.
			int count = 0;
			// Each outer entry's Value is itself a collection of key/choice pairs, so the inner
			// loop reaches every individual choice.
			foreach (var selectiveChoices in _selectiveFieldChoices)
			{
				foreach (var choiceKeyChoice in selectiveChoices.Value)
				{
					var choice = choiceKeyChoice.Value;
					// Choices without an application id or with empty parameters are skipped
					// without being written.
					if (choice.IntegrationApplicationId != null
					    && !string.IsNullOrEmpty(choice.IntegrationFilterParameters))
					{
						// Any exception from parsing, loading or saving is caught and dropped.
						// That choice is skipped and the loop continues with the next one, so a
						// bad entry never aborts the whole save.
						try
						{
							// The parameters are JSON text describing the resource type and field.
							// Newtonsoft returns null for the literal JSON null, and that case is
							// checked next.
							var parametersEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<DocTypeField.IntegrationFilterParametersData>(choice.IntegrationFilterParameters);
							if (parametersEntity != null)
							{
								var integrationApplication = new IntegrationApplication();
								// A missing application row writes nothing for this choice.
								if (integrationApplication.LoadByPrimaryKey(choice.IntegrationApplicationId.Value))
								{
									// Only QuickBooks Desktop has a case, so choices tied to any
									// other application type produce no record.
									switch (integrationApplication.ApplicationEnum)
									{
										case IntegrationApplication.ApplicationType.QuickBooksDesktop:
											var fieldListEntity = new DocTypeFieldListQuickBooksDesktop();
											// AddNew starts a new row, so every qualifying choice
											// gets a fresh record even when two choices carry
											// identical parameters.
											fieldListEntity.AddNew();

											fieldListEntity.IntegrationApplicationId = choice.IntegrationApplicationId.Value;
											fieldListEntity.ResourceType = parametersEntity.ResourceType;
											fieldListEntity.ResourceField = parametersEntity.ResourceField;
											// Stamps the cache time in UTC at the moment of
											// saving.
											fieldListEntity.LastCacheRefreshUtc = DateTime.UtcNow;
											
											fieldListEntity.Save();

											count++;
											break;
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Decides whether the integration checkbox takes effect for the given data type. A global
		/// field returns true whenever the box is checked; for a local field the result also
		/// depends on the data type and the chosen application.
		/// </summary>
		public bool IntegrationDataSourceIsSelected(DocTypeFieldDataType fieldDataType)
		{
			// An unchecked box means no integration source, whatever else is selected.
			if (!checkUseIntegrationDataSource.Checked)
			{
				return false;
			}
			// The type and application restrictions below apply only to local fields; a global
			// field passes straight to true.
			if (!checkUseGlobalField.Checked)
			{
				var applicationType = integrationApplicationsList.SelectedApplicationType;
				// The type is matched by its name text, so renaming those enum members would
				// silently change the result.
				var fieldIsOfSupportedType =
					fieldDataType.ToString() == "Document"
					|| fieldDataType.ToString() == "FlexAC";
				// For example, a local Document field with QuickBooks Online selected returns
				// false, while the same field with Epicor returns true. A local Text field returns
				// true with any application. With no application selected the type is null, which
				// is not Epicor, so a Document or FlexAC field returns false.
				if (fieldIsOfSupportedType && applicationType != IntegrationApplication.ApplicationType.Epicor)
				{
					return false;
				}
			}

			return true;
		}
	}
}
