/*
 * Stages of retro folder file building, with None standing for no stage.
 */
namespace Dravobex.ContentCentral.BusinessObjects.RetroFolderFileBuilding {
    public enum RetroFolderFileBuildingStep {
        None,
        ClearRetroTable,
        FillRetroTable,
        TempRename,
        FinalRename,
        UpdateCatalog
    }
}
