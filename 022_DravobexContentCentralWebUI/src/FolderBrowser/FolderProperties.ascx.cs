/*
 * View for the folder properties action box. Setters push presenter values into the controls:
 * catalog and folder text, the checkboxes, and the doc type association combo with its data
 * source. Getters read the user's choices back from _formData under each control's id, through
 * ComponentHelper or OnDemandComboBox. OnLoad builds the presenter and then wires the submit
 * button's client script.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;
    using System.Web.UI.HtmlControls;
    using System.Collections.Specialized;

    using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
    using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
    using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
    using Dravobex.ContentCentral.WebUI.Base;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
    using Dravobex.ContentCentral.WebUI.Properties;

    using Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX;
    using Dravobex.ASPNET.Controls.MaterialDesign.Base;

    public class FolderProperties : UserControlViewBase, FolderPropertiesView_I
    {
        /// <summary>
        /// This value is placed inside single quotes in the submit button's onclick script. If it
        /// is never set it stays null and the script gets an empty argument:
        /// submitContentForSave('').
        /// </summary>
        private string _additionalFormDataOnConfirmButtonClick;

        protected HtmlInputHidden actionbox_title;
        protected TextBox textbox_Catalog;
        protected TextBox textbox_Folder;
        protected CheckBox check_inheritSettings;
        protected ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_docTypeAssociation;
        protected CheckBox check_hideFolderIfNoViewPermission;
        protected CheckBox check_applyToAllSubFolders;

        protected HtmlGenericControl __actionbox_footertext;
        protected ButtonGroup __actionbox_buttons;
        protected Button button_submit;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The presenter is created before the onclick script is composed, so any value it
            // assigns through AdditionalFormDataOnConfirmButtonClick is already in place below.
            _presenter = new FolderPropertiesPresenter(this, formData: Request.QueryString);

            var button_confirmChange = __actionbox_buttons.GetButtonById("button_submit");
            // The submit button is looked up in the footer button group by id; when it is absent,
            // no client handler is attached.
            if (button_confirmChange != null)
            {
                button_confirmChange.ClientEvents_OnClick = "folderbrowser_action_folderproperties_submitContentForSave('" + _additionalFormDataOnConfirmButtonClick + "');";
            }
        }

        /// <summary>
        /// Ajax requests get a presenter over a new FolderProperties instance, flagged as Ajax and
        /// given the posted form data instead of the query string.
        /// </summary>
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            MaterialDesignPresenter presenter = new FolderPropertiesPresenter(new FolderProperties(), formData, true);
            return presenter;
        }

        /// <summary>
        /// Catalog and Folder are write-only: the text boxes only display values the presenter
        /// supplies.
        /// </summary>
        public string Catalog
        {
            set { textbox_Catalog.ValueAsString = value; }
        }

        public string Folder
        {
            set { textbox_Folder.ValueAsString = value; }
        }

        public bool InheritSettings
        {
            get
            {
                // The getter reads through ComponentHelper with _formData and the field id, while
                // the setter writes Checked directly on the control.
                return ComponentHelper.GetCheckBoxValue(_formData, check_inheritSettings, "check_inheritSettings");
            }

            set
            {
                check_inheritSettings.Checked = value;
            }
        }

        public bool HideFolderIfNoViewPermission
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, check_hideFolderIfNoViewPermission, "check_hideFolderIfNoViewPermission");
            }

            set
            {
                check_hideFolderIfNoViewPermission.Checked = value;
            }
        }

        public OnDemandComboBox2dDataTableDataSource DocTypeAssociationDataSource
        {
            set
            {
                // Contains filtering is used when DocPropsSettings enables it, otherwise
                // StartsWith; the style is assigned before the data source is set and bound.
                var docPropsSettings = new DocPropsSettings();

                odcb_docTypeAssociation.FilterStyle =
                    docPropsSettings.UseContainsFilterStyleInOnDemandComboBox
                        ? OnDemandComboBox._ODCB_FilterStyle.Contains
                        : OnDemandComboBox._ODCB_FilterStyle.StartsWith;

                odcb_docTypeAssociation.DataSource = value;
                odcb_docTypeAssociation.DataBind();

            }
        }

        public OnDemandComboBoxValue SelectedDocTypeAssociation
        {
            get
            {
                // The selection is read from _formData under the combo's id rather than from the
                // control.
                return OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_docTypeAssociation");
            }

            set
            {
                odcb_docTypeAssociation.SetSelectedValue(value);
            }
        }

        /// <summary>
        /// Get-only: whether to apply to all subfolders is read from the form but never preset by
        /// the presenter.
        /// </summary>
        public bool ApplyToAllSubFolders
        {
            get
            {
                return ComponentHelper.GetCheckBoxValue(_formData, check_applyToAllSubFolders, "check_applyToAllSubFolders");
            }
        }

        public string AdditionalFormDataOnConfirmButtonClick
        {
            set
            {
                _additionalFormDataOnConfirmButtonClick = value;
            }
        }
    }
}
