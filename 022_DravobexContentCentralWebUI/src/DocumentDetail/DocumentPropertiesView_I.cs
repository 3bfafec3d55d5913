/*
 * Lays out document properties: content goes to two doc type field containers and one system
 * fields container, and script goes to the initial scripts. The view also gives client ids and
 * script strings for the catalog, doc type and filing-rules controls.
 */
using System;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    public interface DocumentPropertiesView_I : IViewBase
    {
        void AddContentToDocTypeFields1Container(string content);
        void AddContentToDocTypeFields2Container(string content);
        void AddContentToSystemFieldsContainer(string content);

        void AddDocPropScriptContentToInitialScriptsContainer(string scriptContent);

        string GetIdForCatalogList();
        string GetIdForDocTypeList();
		string GetIdForUseFilingRulesCheckbox();

        /// <summary>
        /// These methods return script text that shows or hides a control or sets a name. Nothing
        /// on the page changes until the caller emits that text.
        /// </summary>
        string GetCatalogListVisibilityScriptAsString(bool visible);
        string GetCatalogNameVisibilityScriptAsString(bool visible);
        string GetSetCatalogNameScriptAsString(string value);
        string GetDocTypeListVisibilityScriptAsString(bool visible);
        string GetDocTypeNameVisibilityScriptAsString(bool visible);
        string GetSetDocTypeNameScriptAsString(string value);
        string GetPerformLookupButtonVisibilityScriptAsString(bool visible);
        string GetUpdateButtonVisibilityScriptAsString(bool visible);
        string GetResetButtonVisibilityScriptAsString(bool visible);
        string GetCommitButtonVisibilityScriptAsString(bool visible);
        string GetSystemFieldsVisibilityScriptAsString(bool visible);
        string GetLineItemsButtonVisibilityScriptAsString(bool visible);
		string GetUseFilingRulesCheckBoxVisibilityScriptAsString(bool visible);

        /// <summary>
        /// The original doc type id is stored as a hidden value and read back as nullable, so
        /// callers of GetOriginalDocTypeId must handle null.
        /// </summary>
        void SetHiddenOriginalDocTypeId(Guid docTypeId);
        Nullable<Guid> GetOriginalDocTypeId();

        /// <summary>
        /// UseFilingRules can be read and set, while DocTypeListIsVisible only reports the list's
        /// visibility state.
        /// </summary>
        bool UseFilingRules { get; set; }
        bool DocTypeListIsVisible { get; }
    }
}
