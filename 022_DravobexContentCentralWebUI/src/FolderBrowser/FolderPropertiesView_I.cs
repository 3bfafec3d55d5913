/*
 * Folder properties dialog. Catalog and folder names are display-only, and the inherit and
 * hide-if-no-view-permission flags are read-write. The doc type association has a write-only data
 * source and a read-write selection. ApplyToAllSubFolders is read-only, and extra form data goes
 * with confirm.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public interface FolderPropertiesView_I : IUserControlViewBase
    {
        string Catalog { set; }
        string Folder { set; }
        bool InheritSettings { get; set; }
        bool HideFolderIfNoViewPermission { get; set; }
        OnDemandComboBox2dDataTableDataSource DocTypeAssociationDataSource { set; }
        OnDemandComboBoxValue SelectedDocTypeAssociation { get; set; }
        bool ApplyToAllSubFolders { get; }
        string AdditionalFormDataOnConfirmButtonClick { set; }
    }
}
