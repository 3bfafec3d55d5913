/*
 * Add-documents dialog: the doc type data source is write-only, and SelectedDocType holds a
 * nullable choice. The script-emission and drag-and-drop settings arrive as strings.
 */
using System;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public interface AddDocumentsView_I : IUserControlViewBase
    {
        string EmitScriptInsteadOfRendering { set; }
        OnDemandComboBox2dDataTableDataSource DocTypeDataSource { set; }
        Nullable<Guid> SelectedDocType { get; set; }
        string DragAndDropSettingsJavaScript { set; }
    }
}
