namespace Dravobex.ContentCentral.BusinessObjects.Diagnostics
{
    /// <summary>
    /// The phases of a bulk document property save that BulkPropertySaveTiming measures.
    /// </summary>
    public enum BulkPropertySaveStage
    {
        ChoicesAndMetadata,
        WorkflowActionPreparation,
        MoveDocument,
        MoveCatalogRemove,
        MoveCatalogAdd,
        EmptyFolderCleanup,
        CommitAtomicOperation,
        CommitAuditLogging,
        CommitTotal,
        DeferredWorkflowClosureExecution,
        ResponseConstruction
    }
}
