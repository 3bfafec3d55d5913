/*
 * View contract for appending to or replacing a document by electronic upload. The presenter fills
 * two combo boxes from enum data sources: a MakeSearchableAction list and an append position,
 * whose control it can hide. It then reads back both choices and shows the action box under a
 * title.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface AppendReplaceElectronicUploadView_I : WebUI.Base.IUserControlViewBase
    {
        // Data-in

        string ItemName { set; }
        string AdditionalFormDataOnConfirmButtonClick { set; }

        // Methods

        void SetActionListDataSource(OnDemandComboBoxEnumDataSource<MakeSearchableAction> dataSource, MakeSearchableAction? defaultAction);
        OnDemandComboBoxValue SelectedAction { get; }
        void SetAppendPositionDataSource(OnDemandComboBoxEnumDataSource<PdfAppendPosition> dataSource, PdfAppendPosition? defaultAction);
        bool AppendPositionControlIsVisible { set; }
        OnDemandComboBoxValue SelectedAppendPosition { get; }
        string GetIdForActionList();
        void ShowActionBox(string title);
    }
}
