/*
 * View contract for appending to or replacing a document with a QCard. It exposes the barcode id
 * and embeds an object in the page body by location and MIME type. It also offers an
 * append-position combo box that can be hidden, and an action box shown under a title.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface AppendReplaceQCardView_I : WebUI.Base.IUserControlViewBase
    {
        string QCardBarcodeId { get; }
        void AddObjectToBody(string qcardBardCodeId, string location, string mimeType, string optionalStyleCss = null);

        // Methods

        void SetAppendPositionDataSource(OnDemandComboBoxEnumDataSource<BusinessObjects.PdfAppendPosition> dataSource, BusinessObjects.PdfAppendPosition? defaultAction);
        bool AppendPositionControlIsVisible { set; }
        OnDemandComboBoxValue SelectedAppendPosition { get; }
        void ShowActionBox(string title);
    }

}
