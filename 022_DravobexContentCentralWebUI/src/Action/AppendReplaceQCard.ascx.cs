/*
 * Shows a Q-card PDF with an append-position combo box inside an action box, and returns posted
 * values to its presenter. OnLoad builds the presenter from the query string, and the presenter's
 * constructor then calls the setters and ShowActionBox. Ajax_GetPresenter builds a presenter over
 * a new control with isAjax set, so only the posted form data is available to it. The getters read
 * that data by control id.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.NetExt;
using System;
using System.Web;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class AppendReplaceQCard
        : WebUI.Base.UserControlViewBase, AppendReplaceQCardView_I
    {
        #region Overrides
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // The presenter is created after base.OnLoad and without isAjax, so its constructor
            // takes the initial-load path and fills this control.
            _presenter = new AppendReplaceQCardPresenter(this, Request.QueryString);
        }
        #endregion

        #region Methods
        public void AddObjectToBody(string qcardBardCodeId,
            string location,
            string mimeType,
                string optionalStyleCss = null)
        {
            // The barcode goes into a hidden input so that a later Ajax postback can read it back
            // through QCardBarcodeId and reload the same QCard.
            hidden_qcardBarcodeId.Value = qcardBardCodeId;
            div_qcardPdfContainer.Controls.Add(
                Utility.GetNewObjectControlForDocumentDisplay(location,
                mimeType,
                optionalStyleCss));
        }

        public void SetAppendPositionDataSource(OnDemandComboBoxEnumDataSource<PdfAppendPosition>
            dataSource,
                PdfAppendPosition? defaultAction)
        {
            odcb_pdfAppendPosition.DataSource = dataSource;
            odcb_pdfAppendPosition.DataBind();

            if (defaultAction != null)
            {
                // The selected value is the enum name, for example PdfAppendPosition.End becomes
                // "End", which the presenter later turns back into the enum with Enum.Parse.
                odcb_pdfAppendPosition.SetSelectedValue(new OnDemandComboBoxValue(
                    defaultAction.ToString(), valueIsAlsoDisplayText: false));
            }
        }

        public void ShowActionBox(string title)
        {
            // This reads the combo box's Visible flag, so AppendPositionControlIsVisible must be
            // set before this call. The presenter does it in that order.
            initialScriptsContainer.Controls.Add(HtmlHelper.GetScriptAsControl(
                    odcb_pdfAppendPosition.Visible
                        ? "action_qcard_setMinSize();"
                        : "action_qcard_setMaxSize();"));

            initialScriptsContainer.Controls.Add(
                HtmlHelper.GetScriptAsControl($@"actionbox_show('{title}');"));
        }
        #endregion

        #region Implementations
        public override MaterialDesignPresenter Ajax_GetPresenter(
            System.Collections.Specialized.NameValueCollection formData)
        {
            // The presenter sits over a new instance rather than this control, and with isAjax
            // true its constructor skips all rendering.
            return new AppendReplaceQCardPresenter(new AppendReplaceQCard(),
                formData, true);
        }

        public string QCardBarcodeId
        {
            get
            {
                // This returns the barcode written by AddObjectToBody, taken from the posted
                // hidden input.
                return ComponentHelper.GetInputHiddenValue(_formData,
                    hidden_qcardBarcodeId,
                    nameof(hidden_qcardBarcodeId));
            }
        }

        public bool AppendPositionControlIsVisible
        {
            set { odcb_pdfAppendPosition.Visible = value; }
        }

        public OnDemandComboBoxValue SelectedAppendPosition
        {
            get
            {
                return OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData,
                    nameof(odcb_pdfAppendPosition));
            }
        }
        #endregion
    }
}
