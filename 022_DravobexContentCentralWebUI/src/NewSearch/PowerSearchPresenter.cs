/*
 * Builds and restores the power search form: a checkbox for each catalog the user may search, doc
 * type checkboxes grouped by catalog, editors for the index fields shared by every selected doc
 * type, and combo boxes for system fields. On a full page load, Init restores earlier selections,
 * taking each kind of selection first from query string values ("ft", "c", "dt", "f1"/"v1"…) and
 * otherwise from session entries written when a search was submitted. Ajax requests go to
 * Ajax_GetContent, which uses the posted event type to do one of these: rebuild the doc type or
 * field HTML, answer a dependent field change, save the form's selections to session and return a
 * redirect to the results page, or clear those session entries. Each rendered control id is a
 * fixed prefix plus a Guid or key, and the parsing methods strip that prefix from the posted form
 * keys to recover what the user chose.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CCCheckBoxWrapper = Dravobex.ASPNET.Controls.MaterialDesign.Components.CheckBox;
using CCWebBase = Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using CCPageBase = Dravobex.ContentCentral.WebUI.Base;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using DocTypeFieldControl = Dravobex.ContentCentral.BusinessObjects.DocTypeField.DocTypeFieldControlOperations;
using DocumentPropertiesHelper = Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentPropertiesHelper;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ContentCentral.WebUI.NewSearch
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
	/// Presenter for PowerSearchPage
	/// </summary>
    public class PowerSearchPresenter
        : CCWebBase.LocalMaterialDesignPresenter
    {
        #region Variables and Services

        // Form Data Keys
        private const string keyFullTextValue = "textbox_fulltext";

        /// <summary>
        /// Catalog checkbox ids are this prefix plus the catalog Guid, and GetSelectedCatalogIds
        /// strips it to get the Guid back, so rendering and parsing must use the same prefix.
        /// </summary>
        private const string keyCatalogPrefix = "_catalog_";
        /// <summary>
        /// Id prefix for the hidden input that posts the catalog name under the same Guid as its
        /// checkbox, so GetSelectedCatalogIds can pair each checked catalog with its name.
        /// </summary>
        private const string keyCatalogNamePrefix = "_catalogName_";

        /// <summary>
        /// Doc type checkbox ids are this prefix plus the doc type Guid; GetSelectedDocTypeIds
        /// strips it to get the Guid back.
        /// </summary>
        private const string keyDocTypePrefix = "_docType_";
        /// <summary>
        /// Id prefix for the hidden input that posts a doc type's name next to its checkbox, read
        /// back by GetSelectedDocTypeIds.
        /// </summary>
        private const string keyDocTypeNamePrefix = "_docTypeName_";

        /// <summary>
        /// System field combo box ids are this prefix plus the system field key;
        /// GetSystemFieldNamesAndValues takes the key back out of the posted names, reading up to
        /// the first "$".
        /// </summary>
        private const string keySystemFieldPrefix = "_systemField_";



        /// <summary>
        /// Typed view with the power search members (FullText, the Add… content methods); the base
        /// presenter is given the same object.
        /// </summary>
        private PowerSearchView_I _localView { get; set; }


        private FolderSettings _folderSettings = new FolderSettings();
        
        #endregion

        #region Constructors
        /// <summary>
		/// Initializes a new instance of the <see cref="PowerSearchPresenter"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="formData">The form data.</param>
		/// <param name="isAjax">if set to <c>true</c> [is ajax].</param>
		public PowerSearchPresenter(PowerSearchView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base (view, formData, isAjax)
        {
            // Set before Init runs, because both Init and the catch block below use the view.
            _localView = view;

            try
            {
                // Only full page loads restore selections and render initial content; Ajax
                // requests get their content later through Ajax_GetContent.
                if (!isAjax)
                {
                    Init();
                }
            }
            catch (Exception ex)
            {
                // A failure while restoring is logged and shown through the view rather than
                // thrown out of the constructor, so the page still loads.
                _localView.LogAndShowException(ex);
            }
        }

        /// <summary>
        /// The order of steps matters: catalog ids are resolved first because "dt" names are looked
        /// up only within the selected catalogs, and the resolved doc type ids then decide which
        /// field editors are built.
        /// </summary>
        private void Init()
        {
            HttpSessionState session = _localView.GetSessionState();



            #region Restore Query Data

            #region FullTextValue

            // A query string value replaces the saved session value; the session is read only when
            // "ft" is absent.
            if (this._formData["ft"] != null)
            {
                _localView.FullText = this._formData["ft"];
            }
            else if (session[WebSessionKeys.WebSession_SearchResults_FullTextValue] != null)
            {
                _localView.FullText = session[WebSessionKeys.WebSession_SearchResults_FullTextValue] as String;
            }

            #endregion


            #region SelectedCatalogIds

            List<Guid> selectedCatalogIds = new List<Guid>();

            // "c" can appear more than once; each value goes to Catalog.LoadCustom, values that
            // fail to load are skipped, and a catalog reached twice is added once. The session
            // list is used only when no "c" was given.
            if (this._formData["c"] != null)
            {
                // Restore from querystring
                string[] catalogNames = this._formData.GetValues("c");

                foreach (string catalogName in catalogNames)
                {
                    Catalog catalog = new Catalog();
                    if (catalog.LoadCustom(catalogName))
                    {
                        if (!selectedCatalogIds.Contains(catalog.Id.Value))
                        {
                            selectedCatalogIds.Add(catalog.Id.Value);
                        }
                    }
                }
            }
            else if (session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] != null)
            {
                // Restore from session
                selectedCatalogIds = session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] as List<Guid>;
            }
            
            // Renders a checkbox for every catalog the user may search, checked where its id is in
            // the restored list.
            this.AddCatalogs(selectedCatalogIds);

            #endregion


            #region SelectedDocTypeIds

            List<Guid> selectedDocTypeIds = new List<Guid>();

            // Each "dt" value is a doc type name, matched without regard to case against the doc
            // types that have AllowDocSearch in the selected catalogs. For example,
            // "?c=A&dt=Invoice" selects Invoice only if catalog A was resolved above; a "dt" with
            // no resolved catalog selects nothing.
            if (this._formData["dt"] != null)
            {
                // Restore from querystring
                string[] docTypeNames = this._formData.GetValues("dt");

                // Passed to each permission load below, as it is in GetDocTypeContent, so the doc
                // types matched here are the same ones that get rendered.
                bool checkCreatedBy = new FolderSettings().CheckCreatedByWhenLoadingCatalogList;

                foreach (Guid catalogId in selectedCatalogIds)
                {
                    DocTypeCollection docTypes = new DocTypeCollection();
                    if (docTypes.LoadByCatalogAndSpecifiedPermission(catalogId, _currentUser, "AllowDocSearch", checkCreatedBy))
                    {
                        foreach (DocType docType in docTypes)
                        {
                            if (docTypeNames.Contains(docType.Name, StringComparer.InvariantCultureIgnoreCase))
                            {
                                if (!selectedDocTypeIds.Contains(docType.Id.Value))
                                {
                                    selectedDocTypeIds.Add(docType.Id.Value);
                                }
                            }
                        }
                    }
                }
            }
            else if (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] != null)
            {
                // Restore from session
                selectedDocTypeIds = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] as List<Guid>;
            }
            // Renders the doc type groups with the restored ids checked. This happens before the
            // default fallback further down, so doc types added by that fallback are not shown as
            // checked.
            this._localView.AddInitialDocTypeContent(this.GetDocTypeContent(selectedCatalogIds, selectedDocTypeIds));

            #endregion


            #region SelectedDocTypeFieldNamesAndValues

            Dictionary<string, object> selectedDocTypeFieldNamesAndValues = new Dictionary<string, object>();

            // Query string field values come in numbered pairs: f1/v1, f2/v2, and so on. The loop
            // stops at the first missing fN, so a gap ends the list. For example,
            // "f1=Amount&v1=5&f2=Vendor" gives {"amount": "5", "vendor": ""}.
            int fieldCounter = 1;
            // The "D" format writes the number as plain digits, so the first key is "f1".
            string fieldName = "f" + fieldCounter.ToString("D");
            if (this._formData[fieldName] != null)
            {
                // Restore from querystring
                while (this._formData[fieldName] != null)
                {
                    string fieldValueKey = "v" + fieldCounter.ToString("D");
                    // A name with no matching vN still gets an entry, with an empty string as its
                    // value.
                    string fieldValue = this._formData[fieldValueKey] != null ? this._formData[fieldValueKey] : "";
                    // Names are lowercased to match the lowercase keys GetFieldContent uses; two
                    // fN values with the same name make Dictionary.Add throw.
                    selectedDocTypeFieldNamesAndValues.Add(this._formData[fieldName].ToLowerInvariant(), fieldValue);
                    
                    fieldCounter++;
                    fieldName = "f" + fieldCounter.ToString("D");
                }
            }
            else if (session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] != null)
            {
                // Restore from session
                selectedDocTypeFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as Dictionary<string, object>;
            }


            // Secondary values (the second editor of a date range) can only be restored from
            // session; there is no query string form for them.
            Dictionary<string, object> selectedSecondaryDocTypeFieldNamesAndValues = new Dictionary<string, object>();

            if (session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] != null)
            {
                selectedSecondaryDocTypeFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as Dictionary<string, object>;
            }

            #endregion


            #region SelectedSystemFieldValue

            // System field selections can also be restored only from session.
            Dictionary<string, string> selectedSystemFieldNamesAndValues = new Dictionary<string, string>();

            if (session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] != null)
            {
                // Restore from session
                selectedSystemFieldNamesAndValues = session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as Dictionary<string, string>;
            }

            #endregion


            // If we didn't find any selected doc types (perhaps because none were specified), we need to select the default doc type for each catalog
            if (selectedDocTypeIds.Count == 0)
            {
                // The doc type names returned here are not used.
                List<String> dummyParamNames;
                // With no doc type given, all doc types the user may search in the selected
                // catalogs are used, so the fields shown are the ones those doc types have in
                // common.
                selectedDocTypeIds = this.GetSelectedDocTypeIdsFromSelectedCatalogIds(selectedCatalogIds, out dummyParamNames);
            }

            this._localView.AddInitialIndexFieldContent(this.GetFieldContent(selectedCatalogIds, selectedDocTypeIds, selectedDocTypeFieldNamesAndValues, selectedSecondaryDocTypeFieldNamesAndValues, selectedSystemFieldNamesAndValues));

            #endregion

            // "execute" in the request adds a client script that starts the search as soon as the
            // page loads.
            if (this._formData["execute"] != null)
            {
                _localView.AddInitialScriptContent(HtmlHelper.GetScriptElementAsString("powersearch_PerformSearch();"));
            }
        }

        #endregion

        #region Contains
        /// <summary>
        /// Resolves a custom control for the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>IOnDemmandComboBoxDataSource</returns>
        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            // Only ids that start with the doc type field prefix get a data source; every other id
            // returns null.
            if (id.StartsWith(DocumentPropertiesHelper._dtfIdPrefix))
            {
                Guid docTypeFieldId;
                if (!DocumentPropertiesHelper.TryGetGuidFromDocTypeFieldControlId(id, out docTypeFieldId))
                {
                    return null;
                }

                
                DocTypeField templateDocTypeField = new DocTypeField();
                if (templateDocTypeField.LoadByPrimaryKey(docTypeFieldId))
                {
                    // A field that comes from a global field reloads the same object with the
                    // global definition, so the choices are taken from that definition.
                    if (templateDocTypeField.FromGlobalField)
                    {
                        templateDocTypeField.LoadByPrimaryKey(templateDocTypeField.GlobalDocTypeFieldId.Value);
                    }

                    string fieldChoices = String.Empty;

                    // When the field's choices depend on another field, the other field's current
                    // value is read from the posted form. If no such value is posted, fieldChoices
                    // stays empty and the combo box gets a single empty entry.
                    if (templateDocTypeField.FieldChoicesDependOnDocTypeFieldId.HasValue)
                    {
                        string fieldName = null;
                        string triggerValue = null;

                        // The out values are the name of the field this one depends on and that
                        // field's current value, and both are passed to
                        // GetLocalOrSharedFieldChoices below.
                        DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(templateDocTypeField, this._formData, out fieldName, out triggerValue);

                        if (triggerValue != null)
                        {
                            // The values of other fields, read from the posted form, are passed
                            // along with the request for choices.
                            Dictionary<Guid, String> sourceFieldValues = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(this._formData);
                            fieldChoices = templateDocTypeField.GetLocalOrSharedFieldChoices(fieldName, triggerValue, null, false, sourceFieldValues);
                        }
                    }
                    else
                    {
                        Dictionary<Guid, String> sourceFieldValues = DocumentPropertiesHelper.BuildSourceFieldValuesFromFormData(this._formData);
                        fieldChoices = templateDocTypeField.GetLocalOrSharedFieldChoices(null, null, null, false, sourceFieldValues);
                    }

                    // Splits on each character of Environment.NewLine and keeps empty entries, so
                    // with "\r\n" line ends the text "a\r\nb" gives "a", "", "b".
                    return new OnDemandComboBoxStringArrayDataSource(fieldChoices.Split(Environment.NewLine.ToCharArray()));
                }
            }

            return null;
        }
        #endregion
        #region Ajax Methods

        /// <summary>
        /// Event names parsed from the posted form. Enum.TryParse is used here without ignoring
        /// case, so the names the client sends must match these exactly.
        /// </summary>
        public enum EventType
        {
            gatherDocTypes,
            gatherFields,
            performSearch,
            fieldvaluechange,
            resetSelections,
        }


        /// <summary>
        /// Handles an Ajax request by its event type; a missing or unknown event type returns null.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional = null)
        {
            EventType ajaxTargetType;
            if (Enum.TryParse(KeyValueUtility.GetEventTypeFromCollection(_formData), out ajaxTargetType))
            {
                switch (ajaxTargetType)
                {
                    case EventType.gatherDocTypes:
                        Dictionary<Guid, string> selectedCatalogNames;
                        // The doc type list is rebuilt for the catalogs now checked, with no doc
                        // type checked.
                        return GetDocTypeContent(GetSelectedCatalogIds(out selectedCatalogNames), new List<Guid>());

                    case EventType.gatherFields:
                        Dictionary<Guid, string> temp;
                        List<Guid> selectedCatalogIds = GetSelectedCatalogIds(out temp);

                        List<String> dummyParams;

                        // Builds field editors for the doc types checked in the form; if none are
                        // checked, all searchable doc types of the checked catalogs are used.
                        // Empty value maps are passed, so the editors start empty.
                        return this.GetFieldContent(selectedCatalogIds, this.GetSelectedDocTypeIds(true, selectedCatalogIds, out dummyParams), new Dictionary<string, object>(), new Dictionary<string, object>(), new Dictionary<string, string>());

                    case EventType.performSearch:
                        // Saves the selections to session and returns a script that redirects the
                        // browser.
                        return ProcessSelectionsAndGetRedirectForSearchResults();

                    case EventType.fieldvaluechange:
                        return DocumentPropertiesHelper.Ajax_GetDependentFieldContent(this._formData);

                    case EventType.resetSelections:
                        // Clears the saved selections, so when the page reloads Init finds nothing
                        // in session and restores only what the query string carries.
                        ResetSelections();
                        return Ajax_GetReloadCurrentPageScript();
                }
            }
            return null;
        }
        #endregion
        #region Private Methods

        private void AddCatalogs(List<Guid> selectedCatalogIds)
        {
            // Only catalogs returned for field-only search for this user get a checkbox.
            CatalogCollection userCatalogs = ContentCardCollectionFieldOnlySearchDataSource.GetAllCatalogsForFieldOnlySearch(this._currentUser);

            foreach (Catalog c in userCatalogs)
            {
                // The checkbox is checked when its catalog was restored; a restored id the user
                // cannot see here gets no checkbox.
                this._localView.AddCatalogCheckBox(keyCatalogPrefix + c.Id.Value.ToString(), c.Name, selectedCatalogIds.Contains(c.Id.Value));
                this._localView.AddCatalogNameHidden(keyCatalogNamePrefix + c.Id.Value.ToString(), c.Name);
            }
        }

        /// <summary>
        /// Builds one HTML group per selected catalog, each with a header and a checkbox plus a
        /// hidden name input for every doc type the user may search there. A catalog whose load
        /// returns false adds no group.
        /// </summary>
        private string GetDocTypeContent(List<Guid> selectedCatalogIds, List<Guid> selectedDocTypeIds)
        {
            string content = String.Empty;
            bool checkCreatedBy = new FolderSettings().CheckCreatedByWhenLoadingCatalogList;

            foreach (Guid catalogId in selectedCatalogIds)
            {
                DocTypeCollection docTypes = new DocTypeCollection();
                if (docTypes.LoadByCatalogAndSpecifiedPermission(catalogId, _currentUser, "AllowDocSearch", checkCreatedBy))
                {
                    // The header takes the catalog name from the first doc type, so this relies on
                    // a successful load returning at least one doc type.
                    content += String.Format("<div class=\"__group\" style=\"padding-top:16px\"><span class=\"__groupHeader\">{0}</span><div class=\"__items\">", Resources.powersearch_CatalogColon + " " + docTypes[0].UpToCatalogByCatalogId.Name);

                    foreach (DocType docType in docTypes)
                    {
                        content += this.GetDocTypeCheckBoxContent(keyDocTypePrefix + docType.Id.Value.ToString(), docType.Name, selectedDocTypeIds.Contains(docType.Id.Value));
                        content += this.GetDocTypeNameHiddenContent(keyDocTypeNamePrefix + docType.Id.Value.ToString(), docType.Name);
                    }

                    content += "</div></div>";
                }
            }

            return content;
        }

        /// <summary>
        /// Scans the posted keys for checked catalog checkboxes and also returns the names their
        /// hidden inputs posted. Insert(0) puts the ids in the reverse of the posted key order.
        /// </summary>
        private List<Guid> GetSelectedCatalogIds(out Dictionary<Guid, string> selectedCatalogNames)
        {
            List<Guid> selectedCatalogIds = new List<Guid>();
            selectedCatalogNames = new Dictionary<Guid, string>();

            IEnumerator keysEnumerator = this._formData.Keys.GetEnumerator();
            while (keysEnumerator.MoveNext())
            {
                string key = (string)keysEnumerator.Current;
                if (key.StartsWith(keyCatalogPrefix))
                {
                    // A checked checkbox with no value attribute posts "on"; an unchecked one
                    // posts nothing, so only checked catalogs are counted.
                    if (this._formData[key] == "on")
                    {
                        string s = key.Substring(keyCatalogPrefix.Length);
                        Guid guId;
                        // Keys whose suffix is not a valid Guid are ignored.
                        if (Guid.TryParse(s, out guId))
                        {
                            if (!selectedCatalogIds.Contains(guId))
                            {
                                selectedCatalogIds.Insert(0, guId);

                                // A name is recorded only when its hidden input was posted, so the
                                // name map can have fewer entries than the id list.
                                if (this._formData[keyCatalogNamePrefix + s] != null)
                                {
                                    selectedCatalogNames.Add(guId, this._formData[keyCatalogNamePrefix + s]);
                                }
                            }
                        }
                    }
                }
            }
            return selectedCatalogIds;
        }
        
        /// <summary>
        /// Builds the checkbox wrapper user control through the page, sets its id, state, label and
        /// client change handler, and renders it to an HTML string.
        /// </summary>
        private string GetDocTypeCheckBoxContent(string id, string labelText, bool isSelected)
        {
            CCCheckBoxWrapper cb = Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<CCCheckBoxWrapper>(this._localView.GetPage(), "~/MaterialDesign/UserControlWrappers/CheckBoxWrapper.ascx");
            cb.ID = id;
            cb.Checked = isSelected;
            // Client script that runs when the user checks or clears a doc type.
            cb.ClientEvents_OnChange = "powersearch_DocTypeCheckBoxChanged(this);";
            cb.LabelText = labelText;

            using (TextWriter tw = new StringWriter())
            {
                using (HtmlTextWriter htw = new HtmlTextWriter(tw))
                {
                    cb.RenderControl(htw);
                    return tw.ToString();
                }
            }
        }

        /// <summary>
        /// Renders a hidden input that carries the doc type name, so the name is posted next to its
        /// checkbox.
        /// </summary>
        private string GetDocTypeNameHiddenContent(string id, string docTypeName)
        {
            HtmlInputHidden hi = new HtmlInputHidden();
            hi.ID = id;
            hi.Value = docTypeName;

            using (TextWriter tw = new StringWriter())
            {
                using (HtmlTextWriter htw = new HtmlTextWriter(tw))
                {
                    hi.RenderControl(htw);
                    return tw.ToString();
                }
            }
        }


        /// <summary>
        /// Inline style shared by every field and system field editor: a fixed 275px width, floated
        /// left, so the editors line up in rows.
        /// </summary>
        private const string _fieldControlCss = "clear:none;float:left;width:275px;margin-right:24px;";

        /// <summary>
        /// Builds the editor content for the index fields shared by all selected doc types and for the applicable system fields.
        /// </summary>
        /// <returns>The rendered field editors.</returns>
        private string GetFieldContent(List<Guid> selectedCatalogIds, List<Guid> selectedDocTypeIds, Dictionary<string, object> selectedDocTypeFieldNamesAndValues, Dictionary<string, object> selectedSecondaryDocTypeFieldNamesAndValues, Dictionary<string, string> selectedSystemFieldNamesAndValues)
        {
            string content = String.Empty;

            #region Build Doc Type Specific Fields

            // Each doc type's search fields, keyed by doc type id; EvaluateFieldSortOrder uses
            // this to order fields by one doc type's template order.
            Dictionary<Guid, List<DocTypeField>> docTypeFieldsFromAllDocTypes = new Dictionary<Guid, List<DocTypeField>>();
            // Candidate fields keyed by lowercase name; only the first doc type's fields are ever
            // added here.
            Dictionary<string, DocTypeField> docTypeFieldsToRender = new Dictionary<string, DocTypeField>();
            // For each candidate name, how many selected doc types have a field with that name and
            // an identical definition.
            Dictionary<string, int> incrementCountOfDtfByName = new Dictionary<string, int>();

            bool isFirst = true;

            foreach (Guid selectedDocTypeId in selectedDocTypeIds)
            {
                DocTypeFieldCollection dtfList = new DocTypeFieldCollection();
                // Only search fields that are not line items are considered.
                if (dtfList.LoadByDocTypeIdAndFieldType(selectedDocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem))
                {
                    foreach (DocTypeField dtf in dtfList)
                    {
                        string dtfName = dtf.Name.ToLowerInvariant();

                        // The first doc type seeds the candidates; later doc types only raise the
                        // count when the name matches and TwoFieldsAreIdentical holds. A field
                        // that the first doc type does not have is never added. If the first load
                        // returns false, no field is seeded at all.
                        if (isFirst)
                        {
                            docTypeFieldsToRender.Add(dtfName, dtf);
                            incrementCountOfDtfByName.Add(dtfName, 1);
                        }
                        else if (docTypeFieldsToRender.ContainsKey(dtfName) && TwoFieldsAreIdentical(docTypeFieldsToRender[dtfName], dtf))
                        {
                            incrementCountOfDtfByName[dtfName]++;
                        }

                        Guid docTypeId = dtf.DocTypeId.Value;
                        if (!docTypeFieldsFromAllDocTypes.ContainsKey(docTypeId))
                        {
                            docTypeFieldsFromAllDocTypes.Add(docTypeId, new List<DocTypeField>());
                        }

                        docTypeFieldsFromAllDocTypes[docTypeId].Add(dtf);
                    }
                }

                // Set after each doc type, whether or not its fields loaded.
                isFirst = false;
            }

            #region filter docTypeFieldsToRender to only show docTypeFields that were common to all selected doctypes
            // If the current count of a field in docTypeFieldsToRender is less than the count of selected doc types
            //    then this field should be removed, as it was not in all docTypeFieldsFromAllDocTypes
            foreach (KeyValuePair<string, int> kvp in incrementCountOfDtfByName)
            {
                // A field must have been counted once for every selected doc type. For example, if
                // A has {date, amount} and B has {date, vendor}, then date=2 and amount=1; amount
                // is removed and vendor was never added, so only date remains.
                if (kvp.Value < selectedDocTypeIds.Count)
                {
                    docTypeFieldsToRender.Remove(kvp.Key);
                }
            }
            #endregion
            
            #region determine if editors should be powered by dtSearch
            // When AlwaysUseDtSearch is set, date fields get no second editor, whatever each
            // field's own setting is.
            SearchSettings searchSettings = new SearchSettings();

            // Collects the prior primary value of each field that will be rendered, keyed by
            // lowercase name.
            Dictionary<string, object> selectedDateFieldNamesAndValues = new Dictionary<string, object>();
            Dictionary<string, object> secondarySelectedDateFieldNamesAndValues = new Dictionary<string, object>();
            foreach (KeyValuePair<string, DocTypeField> kvp in docTypeFieldsToRender)
            {
                // Match up field values for primary editors
                if (selectedDocTypeFieldNamesAndValues.ContainsKey(kvp.Key))
                {
                    // The keys in docTypeFieldsToRender are already lowercase, so they match the
                    // lowercase keys of the restored values.
                    selectedDateFieldNamesAndValues.Add(kvp.Key.ToLowerInvariant(), selectedDocTypeFieldNamesAndValues[kvp.Key]);
                }

                // Match up field values for secondary editors
                // We only support secondary editors for date fields
                if (kvp.Value.DataTypeEnum == DocTypeFieldDataType.Date)
                {
                    // A secondary value is kept only under the same conditions that render the
                    // second date editor below, so a value is never kept for an editor that is not
                    // shown.
                    if (!kvp.Value.UseFreeTextSearchInput.Value && !searchSettings.AlwaysUseDtSearch && selectedSecondaryDocTypeFieldNamesAndValues.ContainsKey(kvp.Key))
                    {
                        secondarySelectedDateFieldNamesAndValues.Add(kvp.Key.ToLowerInvariant(), selectedSecondaryDocTypeFieldNamesAndValues[kvp.Key]);
                    }
                }
            }
            #endregion
            #endregion

            // Besides choosing the order, this adds a script that sets the sort tooltip to
            // content, which is why content is passed by ref; the script comes before the editors.
            IEnumerable<KeyValuePair<string, DocTypeField>> sortedFields = EvaluateFieldSortOrder(selectedCatalogIds, selectedDocTypeIds, docTypeFieldsFromAllDocTypes, docTypeFieldsToRender, ref content);

            foreach (KeyValuePair<string, DocTypeField> kvp in sortedFields)
            {
                // Hidden fields still count when finding the common fields, but they get no
                // editor.
                if (kvp.Value.HideFieldInUI.Value)
                {
                    continue;
                }

                content += this.GetDocTypeFieldControlContent(kvp.Value, selectedDateFieldNamesAndValues);

                if (kvp.Value.DataTypeEnum == DocTypeFieldDataType.Date)
                {
                    if (!kvp.Value.UseFreeTextSearchInput.Value && !searchSettings.AlwaysUseDtSearch)
                    {
                        // The second editor of a date range has the secondary id prefix and a
                        // label with a date-range suffix.
                        content += this.GetDocTypeFieldControlContent(kvp.Value, secondarySelectedDateFieldNamesAndValues, true);
                    }
                }
            }


            #region Build System Fields



            // System fields are rendered only when at least one doc type is selected.
            if (selectedDocTypeIds.Count > 0)
            {
                ColumnInfoCollection systemFields = Dravobex.ContentCentral.BusinessObjects.SystemField.MasterColumnInfo;

                foreach (ColumnInfo sf in systemFields.Items)
                {
                    // Only system fields the user may access and that have a type are considered.
                    if (sf.AllowUserAccess && sf.SystemFieldType.HasValue)
                    {
                        switch (sf.SystemFieldType.Value)
                        {
                            // An approval status field belongs to one approval process. It is
                            // shown only when exactly one doc type is selected and that doc type
                            // is the process's doc type. If it has no CustomGuid or the process
                            // fails to load, it is shown.
                            case SystemField.TypeOfField.ApprovalProcessStatus:
                                ApprovalProcess approvalProcess = new ApprovalProcess();
                                if (sf.CustomGuid.HasValue)
                                {
                                    if (approvalProcess.LoadByPrimaryKey(sf.CustomGuid.Value))
                                    {
                                        if (selectedDocTypeIds.Count == 0 || selectedDocTypeIds.Count > 1)
                                        {
                                            // Inside a switch within a foreach, continue moves on
                                            // to the next system field, while break leaves the
                                            // switch and renders the field.
                                            continue;
                                        }
                                        else if (selectedDocTypeIds.Count == 1)
                                        {
                                            if (selectedDocTypeIds[0] != approvalProcess.DocTypeId.Value)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                break;


                            // A packet completion field is shown only when every selected doc type
                            // belongs to its packet template; as above, a missing CustomGuid or a
                            // failed load leaves it shown.
                            case SystemField.TypeOfField.PacketCompletionStatus:
                                PacketTemplate packetTemplate = new PacketTemplate();
                                if (sf.CustomGuid.HasValue)
                                {
                                    if (packetTemplate.LoadByPrimaryKey(sf.CustomGuid.Value))
                                    {
                                        if (selectedDocTypeIds.Count == 0)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            bool isMatch = true;

                                            foreach (Guid selectedDocTypeId in selectedDocTypeIds)
                                            {
                                                if (!PacketTemplate.HasDocType(packetTemplate.Id.Value, selectedDocTypeId))
                                                {
                                                    isMatch = false;
                                                    break;
                                                }
                                            }

                                            if (!isMatch)
                                            {
                                                continue;
                                            }
                                        }
                                    }
                                }
                                break;
                        }


                        // The restored value comes from session, keyed by the system field key.
                        string value = null;
                        if (selectedSystemFieldNamesAndValues.ContainsKey(sf.Key))
                        {
                            value = selectedSystemFieldNamesAndValues[sf.Key];
                        }

                        // A null result, when a field has no options, adds nothing when
                        // concatenated.
                        content += this.GetSystemFieldControlContent(sf, value);
                    }
                }
            }

            #endregion

            return content;
        }

        /// <summary>
        /// Orders fields by the TemplateFieldOrder of one doc type when a single catalog is
        /// selected, and that doc type is either the only one selected or the catalog's default doc
        /// type whose fields were loaded. In every other case it returns docTypeFieldsToRender
        /// unchanged with the alphabetical tooltip. Any exception falls back to that same result.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, DocTypeField>> EvaluateFieldSortOrder(List<Guid> selectedCatalogIds, List<Guid> selectedDocTypeIds, Dictionary<Guid, List<DocTypeField>> docTypeFieldsFromAllDocTypes, Dictionary<string, DocTypeField> docTypeFieldsToRender, ref string content)
        {
            try
            {
                IEnumerable<KeyValuePair<string, DocTypeField>> retVal = docTypeFieldsToRender;
                bool isAlpha = true;
                bool sortByDefaultDocType = false;
                string defaultDocTypeName = null;

                if (selectedCatalogIds.Count == 1)
                {
                    // With an empty doc type list this index throws, and the catch below falls
                    // back.
                    Guid docTypeIdToMatch = selectedDocTypeIds[0];

                    // With exactly one doc type selected, that doc type's own field order is used.
                    if (selectedDocTypeIds.Count == 1)
                    {
                        // selectedDocTypeIds narrows it down for us
                        isAlpha = false;
                    }
                    else
                    {
                        Catalog catalog = new Catalog();
                        if (catalog.LoadByPrimaryKey(selectedCatalogIds.First()))
                        {
                            // With several doc types selected, the catalog's default doc type is
                            // used, but only if it is among those whose fields were loaded.
                            docTypeIdToMatch = catalog.DefaultDocTypeId.Value;

                            if (docTypeFieldsFromAllDocTypes.ContainsKey(docTypeIdToMatch))
                            {
                                isAlpha = false;
                                sortByDefaultDocType = true;
                                defaultDocTypeName = catalog.DefaultDocType.Name;
                            }
                        }
                    }

                    if (!isAlpha)
                    {
                        // Keeps those of the chosen doc type's fields that survived the
                        // common-field filter and are identical to the candidate, ordered by
                        // TemplateFieldOrder. The query is deferred, so it runs when
                        // GetFieldContent goes through the result, outside this try block.
                        retVal = docTypeFieldsFromAllDocTypes[docTypeIdToMatch]
                            .Where(dtf =>
                            {
                                string dtfName = dtf.Name.ToLowerInvariant();
                                return docTypeFieldsToRender.ContainsKey(dtfName) && TwoFieldsAreIdentical(docTypeFieldsToRender[dtfName], dtf);
                            })
                            .OrderBy(x => x.TemplateFieldOrder.Value)
                            .Select(x => new KeyValuePair<string, DocTypeField>(x.Name.ToLowerInvariant(), x));
                    }
                }
                
                // Chooses the tooltip text: alphabetical, the default doc type's order (naming
                // that doc type), or the selected doc type's order.
                string sortInfoTitle = (isAlpha ? Resources.powersearch_FieldSortOrderLabelToolip_Alpha : (sortByDefaultDocType ? String.Format(Resources.powersearch_FieldSortOrderLabelToolip_DefaultDocTypeFormat, defaultDocTypeName) : Resources.powersearch_FieldSortOrderLabelToolip_SelectedDocType));
                content += GetFieldSortLabelTitleTextSettingScriptContent(String.Format(Resources.powersearch_FieldSortOrderLabelToolipFormat, sortInfoTitle));

                return retVal;
            }
            catch (Exception ex)
            {
                // Logs a warning so that a failure in ordering never stops the field editors from
                // being built.
                LogHelper.Log("PowerSearchPresenter.EvaluateFieldSortOrder() error; falling back to alpabetical order.  Error: " + ex.ToString(), TraceEventType.Warning, "Search");

                // Setting the tooltip can fail too; that failure is swallowed so the fallback
                // result is still returned.
                try
                {
                    content += GetFieldSortLabelTitleTextSettingScriptContent(String.Format(Resources.powersearch_FieldSortOrderLabelToolipFormat, Resources.powersearch_FieldSortOrderLabelToolip_Alpha));
                }
                catch
                {
                }
                return docTypeFieldsToRender;
            }
        }

        /// <summary>
        /// Renders one field editor. Primary editors use the doc type field prefix and secondary
        /// date editors use the secondary prefix, each followed by the field id.
        /// GetDocTypeFieldNamesAndValues and GetOnDemandComboBoxDataSource parse these ids back.
        /// </summary>
        private string GetDocTypeFieldControlContent(DocTypeField dtf, Dictionary<string, object> priorValues, bool isSecondary = false)
        {
            string controlId = isSecondary ? DocumentPropertiesHelper._dtfSecondaryIdPrefix + dtf.Id.Value.ToString() : DocumentPropertiesHelper._dtfIdPrefix + dtf.Id.Value.ToString();
            string labelText = dtf.DisplayName;
            if (isSecondary)
            {
                labelText = labelText + " " + Resources.powersearch_DateRangeInParentheses;
            }
            
            DocTypeFieldControl dtfControlOps = new DocTypeFieldControl(dtf, controlId, labelText, false, true, this._formData);

            // The field object keeps a reference to these control ops; for a date field rendered
            // twice, the secondary call replaces the one from the primary call.
            dtf.Control = dtfControlOps;

            string staticOnChangeHandler = null;

            // A field that other fields' choices depend on gets a change handler that calls
            // powersearch_GetFieldUpdate with this editor's id.
            if (dtf.GetCountOfFieldsDependentOnFieldChoices() > 0)
            {
                staticOnChangeHandler = "powersearch_GetFieldUpdate('" + controlId + "');";
            }
            
            string triggerValue = null;
            string triggerFieldName = null;

            // For an entry list whose choices depend on another field, the trigger value is taken
            // from the restored values, so a restored child field offers the choices that match
            // its restored parent.
            if (dtf.UseEntryList.Value)
            {
                if (dtf.FieldChoicesDependOnDocTypeFieldId.HasValue)
                {
                    DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromPriorValues(dtf, priorValues, out triggerFieldName, out triggerValue);
                }
            }

            // Every editor gets the same client key-up handler, the one the system field combo
            // boxes use.
            Control wrapper = dtfControlOps.GetControl(this._localView.GetPage(), true, triggerFieldName, triggerValue, staticOnChangeHandler, "powersearch_keyUp(event);");

            
            object priorValue = null;

            if (priorValues.ContainsKey(dtf.Name.ToLowerInvariant()))
            {
                priorValue = priorValues[dtf.Name.ToLowerInvariant()];
            }

            // A restored value can be a string, a string[] (from a multi-select entry list, joined
            // with commas, so {"A","B"} becomes "A,B") or a DateTime; values of any other type
            // leave the editor empty.
            if (priorValue is string)
            {
                dtfControlOps.Value = priorValue as string;
            }
            else if (priorValue is string[])
            {
                dtfControlOps.Value = String.Join(",", (string[])priorValue);
            }
            else if (priorValue is DateTime)
            {
                dtfControlOps.ValueAsDate = priorValue as DateTime?;
            }

            dtfControlOps.SetStyle(_fieldControlCss);

            using (TextWriter tw = new StringWriter())
            {
                using (HtmlTextWriter htw = new HtmlTextWriter(tw))
                {
                    wrapper.RenderControl(htw);
                    return tw.ToString();
                }
            }
        }

        /// <summary>
        /// JavaScriptStringEncode escapes quotes, so the text can sit safely inside the
        /// single-quoted script literal that sets the sort info icon's title.
        /// </summary>
        private static string GetFieldSortLabelTitleTextSettingScriptContent(string text)
        {
            string encodedText = HttpUtility.JavaScriptStringEncode(text);
            return HtmlHelper.GetScriptElementAsString("document.getElementById('img_indexFieldsSortInfo')['title'] = '" + encodedText + "';");
        }

        /// <summary>
        /// Renders a combo box of choices for a system field. It returns null when the field's type
        /// gives no rows, which includes any type not handled below.
        /// </summary>
        private string GetSystemFieldControlContent(ColumnInfo sf, string selectedValue = null)
        {
            OnDemandComboBox onDemandComboBox = new OnDemandComboBox(sf.LocalizedHeader);

            onDemandComboBox.ID = GetControlIdForSystemField(sf.Key);

            DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();


            switch (sf.SystemFieldType.Value)
            {
                // Lists every user's DomainUserName, used as both the shown text and the value.
                case SystemField.TypeOfField.LastModifiedByUser:
                    UserCollection users = new UserCollection();
                    users.LoadAll();

                    foreach (User user in users)
                    {
                        DataRow dr = dt.NewRow();
                        dr[0] = user.DomainUserName;
                        dr[1] = user.DomainUserName;
                        dt.Rows.Add(dr);
                    }

                    break;

                // The shown text is a localized resource looked up by key prefix plus status name;
                // the value is the status name itself.
                case SystemField.TypeOfField.ApprovalProcessStatus:
                    foreach (string name in Enum.GetNames(typeof(ApprovalProcessStatus.TypeOfStatus)))
                    {
                        DataRow dr = dt.NewRow();
                        dr[0] = LocalizedResources.ResourceManager.GetString("SR_ApprovalStatusType_" + name);
                        dr[1] = name;
                        dt.Rows.Add(dr);
                    }
                    break;

                // Same pattern as the approval status, using the completion names and their own
                // resource prefix.
                case SystemField.TypeOfField.PacketCompletionStatus:
                    foreach (string name in Enum.GetNames(typeof(PacketCompletion.TypeOfCompletion)))
                    {
                        DataRow dr = dt.NewRow();
                        dr[0] = LocalizedResources.ResourceManager.GetString("SR_PacketCompletion_" + name);
                        dr[1] = name;
                        dt.Rows.Add(dr);
                    }
                    break;
            }

            // A combo box with no rows is not rendered.
            if (dt.Rows.Count == 0)
            {
                return null;
            }

            onDemandComboBox.DataSource = new OnDemandComboBox2dDataTableDataSource(dt);
            onDemandComboBox.DataBind();


            // A restored value is selected only when it is not empty.
            if (!String.IsNullOrEmpty(selectedValue))
            {
                onDemandComboBox.SetSelectedValue(new OnDemandComboBoxValue(selectedValue));
            }

            onDemandComboBox.Style = _fieldControlCss;

            onDemandComboBox.ClientEvents_OnKeyUp = "powersearch_keyUp(event);";


            using (TextWriter tw = new StringWriter())
            {
                using (HtmlTextWriter htw = new HtmlTextWriter(tw))
                {
                    onDemandComboBox.RenderControl(htw);
                    return tw.ToString();
                }
            }
        }

        /// <summary>
        /// Builds the id used both when rendering a system field combo box and when reading its
        /// posted value, so the two always match.
        /// </summary>
        private string GetControlIdForSystemField(string systemFieldKey)
        {
            return keySystemFieldPrefix + systemFieldKey;
        }

        

        /// <summary>
        /// Uses the same scan as GetSelectedCatalogIds, applied to doc type checkboxes. Names are
        /// added only when their hidden input was posted, so the names list can be shorter than the
        /// ids and out of line with them.
        /// </summary>
        private List<Guid> GetSelectedDocTypeIds(bool useSelectedCatalogIdsIfNoSelectedDocTypeIds, List<Guid> selectedCatalogIds, out List<String> selectedDocTypeNames)
        {
            List<Guid> selectedDocTypeIds = new List<Guid>();
            selectedDocTypeNames = new List<string>();

            IEnumerator keysEnumerator = this._formData.Keys.GetEnumerator();
            while (keysEnumerator.MoveNext())
            {
                string key = (string)keysEnumerator.Current;
                if (key.StartsWith(keyDocTypePrefix))
                {
                    if (this._formData[key] == "on")
                    {
                        string s = key.Substring(keyDocTypePrefix.Length);
                        Guid guId;
                        if (Guid.TryParse(s, out guId))
                        {
                            if (!selectedDocTypeIds.Contains(guId))
                            {
                                selectedDocTypeIds.Insert(0, guId);

                                if (this._formData[keyDocTypeNamePrefix + s] != null)
                                {
                                    selectedDocTypeNames.Insert(0, this._formData[keyDocTypeNamePrefix + s]);
                                }
                            }
                        }
                    }
                }
            }

            // The single & gives the same result as && here. The fallback to all searchable doc
            // types of the catalogs runs only when the flag is true;
            // ProcessSelectionsAndGetRedirectForSearchResults passes false, so an empty result
            // stays empty there.
            if (selectedDocTypeIds.Count == 0 & useSelectedCatalogIdsIfNoSelectedDocTypeIds)
            {
                selectedDocTypeIds = this.GetSelectedDocTypeIdsFromSelectedCatalogIds(selectedCatalogIds, out selectedDocTypeNames);
            }

            return selectedDocTypeIds;
        }

        /// <summary>
        /// Loads the searchable doc types of all the given catalogs in one call and returns their
        /// ids, with their names through the out list.
        /// </summary>
        private List<Guid> GetSelectedDocTypeIdsFromSelectedCatalogIds(List<Guid> selectedCatalogIds, out List<String> selectedDocTypeNames)
        {
            List<Guid> selectedDocTypeIds = new List<Guid>();
            selectedDocTypeNames = new List<String>();

            FolderSettings folderSettings = new FolderSettings();

            DocTypeCollection docTypes = new DocTypeCollection();
            if (docTypes.LoadByCatalogAndSpecifiedPermission(selectedCatalogIds.ToArray(), _currentUser, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList))
            {
                selectedDocTypeIds.AddRange(docTypes.Select(dt => dt.Id.Value));
                selectedDocTypeNames.AddRange(docTypes.Select(dt => dt.Name));
            }

            return selectedDocTypeIds;
        }

        /// <summary>
        /// Two fields with the same global field id count as identical at once. Otherwise they must
        /// have the same data type, the same trimmed choices for text entry lists, and the same
        /// formatting and input settings.
        /// </summary>
        private static bool TwoFieldsAreIdentical(DocTypeField dtf1, DocTypeField dtf2)
        {
            if ((dtf1.GlobalDocTypeFieldId.HasValue) && (dtf2.GlobalDocTypeFieldId.HasValue))
            {
                if (dtf1.GlobalDocTypeFieldId.Value == dtf2.GlobalDocTypeFieldId.Value)
                {
                    return true;
                }
            }

            if (dtf1.DataType != dtf2.DataType)
            {
                return false;
            }

            // The choices are compared only when the first field uses an entry list; if only the
            // second one does, the UseEntryList check below returns false.
            if (dtf1.DataTypeEnum == DocTypeFieldDataType.Text)
            {
                if (dtf1.UseEntryList.Value)
                {
                    if (dtf1.LocalOrSharedFieldChoices.Trim() != dtf2.LocalOrSharedFieldChoices.Trim())
                    {
                        return false;
                    }
                }
            }
            
            // Any single difference among these settings makes the fields different, so fields
            // that merely share a name are not merged into one editor.
            if (dtf1.MultiLineText.Value != dtf2.MultiLineText.Value ||
                dtf1.UseCustomMask.Value != dtf2.UseCustomMask.Value ||
                dtf1.Format != dtf2.Format ||
                dtf1.LeftPad.Value != dtf2.LeftPad.Value ||
                dtf1.RightPad.Value != dtf2.RightPad.Value ||
                dtf1.LeftPadChar != dtf2.LeftPadChar ||
                dtf1.RightPadChar != dtf2.RightPadChar ||
                dtf1.Length.Value != dtf2.Length.Value ||
                dtf1.DecimalLength.Value != dtf2.DecimalLength.Value ||
                dtf1.UseNumberGroupSeparator.Value != dtf2.UseNumberGroupSeparator.Value ||
                dtf1.ZeroFillDecimal.Value != dtf2.ZeroFillDecimal.Value ||
                dtf1.UseEntryList.Value != dtf2.UseEntryList.Value ||
                dtf1.AllowNewEntry.Value != dtf2.AllowNewEntry.Value ||
                dtf1.AddNewEntry.Value != dtf2.AddNewEntry.Value ||
                dtf1.UseFreeTextSearchInput.Value != dtf2.UseFreeTextSearchInput.Value ||
                dtf1.AutoIncrement.Value != dtf2.AutoIncrement.Value ||
                dtf1.CurrentValue != dtf2.CurrentValue)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Saves all new values to their correct places in session.
        /// </summary>
        /// <returns>A redirect script that tells the browser to go to the search results page.</returns>
        private string ProcessSelectionsAndGetRedirectForSearchResults()
        {
            // Each session.Add replaces an existing value under the same key, so every submission
            // overwrites the previous search.
            HttpSessionState session = this._localView.GetSessionState();

            session.Add(WebSessionKeys.WebSession_SearchResults_FullTextValue, this._localView.FullText);
            // The catalog names come from the same form scan and are stored next to the ids.
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds, GetSelectedCatalogIds(out Dictionary<Guid, string> selectedCatalogNames));
            // The name map's keys are converted to Guid? before storing.
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById, selectedCatalogNames.ToDictionary(x => (Guid?)x.Key, x => x.Value));
            // Only doc types checked in the form are stored; nothing is added when none are
            // checked, and the null catalog list is never read.
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds, this.GetSelectedDocTypeIds(false, null, out List<String> selectedDocTypeNames));
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeNames, selectedDocTypeNames);
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues, this.GetDocTypeFieldNamesAndValues(out Dictionary<string, object> selectedSecondaryFieldNamesAndValues));
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues, selectedSecondaryFieldNamesAndValues);
            session.Add(WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues, this.GetSystemFieldNamesAndValues());

            // The redirect is returned as script text for the Ajax caller to run.
            return Ajax_GetRedirectScript(@"~/Search/PowerSearchResults.aspx", true);
        }

        /// <summary>
        /// Reads the posted values of primary field editors and, for date fields, their secondary
        /// editors. addedIds keeps a field from being read twice when several posted keys lead to
        /// the same field id.
        /// </summary>
        private Dictionary<string, object> GetDocTypeFieldNamesAndValues(out Dictionary<string, object> secondaryNamesAndValues)
        {
            Dictionary<string, object> namesAndValues = new Dictionary<string, object>();
            secondaryNamesAndValues = new Dictionary<string, object>();


            IEnumerator keysEnumerator = this._formData.Keys.GetEnumerator();
            List<Guid> addedIds = new List<Guid>();

            while (keysEnumerator.MoveNext())
            {
                string key = (string)keysEnumerator.Current;
                if (key.StartsWith(DocumentPropertiesHelper._dtfIdPrefix))
                {
                    Guid id;
                    if (DocumentPropertiesHelper.TryGetGuidFromDocTypeFieldControlId(key, out id))
                    {
                        if (!addedIds.Contains(id))
                        {
                            DocTypeField dtf = new DocTypeField();
                            if (dtf.LoadByPrimaryKey(id))
                            {
                                string controlId = DocumentPropertiesHelper._dtfIdPrefix + id.ToString();
                                DocTypeFieldControl dtfControlOps = new DocTypeFieldControl(dtf, controlId, null, false, true, this._formData);
                                // The built control is thrown away; the call is made before the
                                // value properties below are read.
                                dtfControlOps.GetControl(new Page(), false, null, null, null, null, null, null);

                                string fieldName = dtf.Name.ToLowerInvariant();
                                // Multi-select entry lists store all their selected values as a
                                // string array, and only when at least one value is selected. The
                                // id is marked done either way.
                                if (dtf.UseEntryList.Value && dtf.AllowMultiSelect.Value)
                                {
                                    if ((dtfControlOps.AllEntryListValues != null) && dtfControlOps.AllEntryListValues.Length > 0)
                                    {
                                        namesAndValues.Add(fieldName, dtfControlOps.AllEntryListValues);
                                    }
                                    addedIds.Add(id);
                                    continue;
                                }

                                // A value is stored only when it is not empty and differs from
                                // InitialInputValue. A field that is skipped here is not marked
                                // done, so a later key for the same field reads it again.
                                if (!String.IsNullOrEmpty(dtfControlOps.ValueAsString) && dtfControlOps.ValueAsString != dtfControlOps.InitialInputValue)
                                {
                                    bool dtIsDate = (dtf.DataTypeEnum == DocTypeFieldDataType.Date) ;
                                    // Dates are stored as DateTime? and other values as the string
                                    // Value, the types GetDocTypeFieldControlContent expects when
                                    // it restores them.
                                    object dtfControlValue = dtIsDate ? dtfControlOps.ValueAsDate as Object : dtfControlOps.Value;
                                    namesAndValues.Add(fieldName, dtfControlValue);

                                    // The secondary editor is read only when the primary one had a
                                    // value, so a range end given alone is dropped.
                                    if (dtIsDate)
                                    {
                                        string secondaryControlId = DocumentPropertiesHelper._dtfSecondaryIdPrefix + id.ToString();
                                        DocTypeFieldControl secondaryDtfControlOps = new DocTypeFieldControl(dtf, secondaryControlId, null, false, true, this._formData);
                                        Control secondaryWrapper = secondaryDtfControlOps.GetControl(new Page(), false, null, null, null, null, null, null);
                                        // The secondary value is stored as a date, and only when
                                        // its control has a non-empty Value.
                                        if (!String.IsNullOrEmpty(secondaryDtfControlOps.Value))
                                        {
                                            secondaryNamesAndValues.Add(fieldName, secondaryDtfControlOps.ValueAsDate);
                                        }
                                    }

                                    addedIds.Add(id);
                                }
                            }
                        }
                    }
                }
            }

            return namesAndValues;
        }

        private Dictionary<string, string> GetSystemFieldNamesAndValues()
        {
            Dictionary<string, string> namesAndValues = new Dictionary<string, string>();

            
            IEnumerator keysEnumerator = this._formData.Keys.GetEnumerator();
            List<string> addedKeys = new List<string>();
            ColumnInfoCollection masterColumnInfo = SystemField.MasterColumnInfo;

            while (keysEnumerator.MoveNext())
            {
                string key = (string)keysEnumerator.Current;
                if (key.StartsWith(keySystemFieldPrefix))
                {
                    // The system field key runs from the end of the prefix to the first "$":
                    // "_systemField_X$Y" gives "X". A posted name with no "$" makes IndexOf return
                    // -1, and Substring then throws.
                    string systemFieldKey = key.Substring(keySystemFieldPrefix.Length, key.IndexOf("$") - keySystemFieldPrefix.Length);

                    if (!addedKeys.Contains(systemFieldKey))
                    {
                        // Only keys known to the master column list are stored; addedKeys keeps
                        // each key to a single entry.
                        if (masterColumnInfo.AllKeys.Contains(systemFieldKey))
                        {
                            string value = null;

                            OnDemandComboBoxValue comboBoxValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(this._formData, GetControlIdForSystemField(systemFieldKey));
                            if (comboBoxValue != null)
                            {
                                // A value is kept only when both the shown text and the value are
                                // non-empty; otherwise the key is stored with null, so a cleared
                                // selection is saved as null.
                                if (!String.IsNullOrEmpty(comboBoxValue.DisplayText) && !String.IsNullOrEmpty(comboBoxValue.Value))
                                {
                                    value = comboBoxValue.Value;
                                }
                            }

                            namesAndValues.Add(systemFieldKey, value);
                            addedKeys.Add(systemFieldKey);
                        }
                    }
                }
            }

            return namesAndValues;
        }

        /// <summary>
        /// Removes each of the session entries that ProcessSelectionsAndGetRedirectForSearchResults
        /// writes, so nothing is restored from session on the next page load.
        /// </summary>
        private void ResetSelections()
        {
            HttpSessionState session = this._localView.GetSessionState();

            session.Remove(WebSessionKeys.WebSession_SearchResults_FullTextValue);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeNames);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues);
            session.Remove(WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues);
        }
        #endregion
    }
}
