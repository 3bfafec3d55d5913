namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    #region using statements

    using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
    using System;
    using System.Collections.Generic;
    using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
    using EntitySpaces.Interfaces;
    using System.Data;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web;
    using Dravobex.ContentCentral.WebUI.DocumentDetail;
    using Dravobex.ASPNET.Controls.MaterialDesign;
    using static Dravobex.ContentCentral.WebUI.DocumentDetail.DocumentProperties;
    using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
    #endregion //using statements

    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        #region methods
     
        private string PopulateCatalogAndDocTypeListsAndReturnScriptContent(
            bool catalogChanged, 
            CaptureType captureType, 
            QCardCodingTime codingTime, 
            out Guid? currentDocTypeId)
        {
            // initialize
            var htmlScript = string.Empty;
            currentDocTypeId = null;

            #region catalog list

            // get catalogs from db filtered by doc add permission
            var catalogCollection = new CatalogCollection();
            bool hasResults;
            // The capture mode narrows the catalog list. Zonal direct scan needs recognition
            // zones, form capture needs capture forms, and other modes need only the AllowDocAdd
            // permission.
            if (captureType == CaptureType.DirectScanZonal)
                hasResults = catalogCollection.LoadCatalogsWhereUserCanAddDocumentsAndRecognitionZonesExist(_currentUser.Id.Value);
            else if (captureType == CaptureType.Form)
                hasResults = catalogCollection.LoadCatalogsWhereUserCanAddDocumentsAndCaptureFormsExist(_currentUser.Id.Value);
            else
                hasResults = catalogCollection.LoadCatalogsByMembershipAndOptionalPermission(_currentUser, "AllowDocAdd", false);
            // Load can return true with no rows, so both the flag and the count are checked. An
            // empty list would leave no catalog to select, so the page stops with the "no
            // catalogs" message.
            if (!hasResults || catalogCollection.Count == 0)
                throw new Exception(Properties.Resources.capture_NoAvailableCatalogs);

            // create a name/value datatable
            var catalogValues = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            // transfer catalog data to name/value datatable
            foreach (var catalog in catalogCollection)
            {
                // Each row holds the name in column 0 and the id string in column 1, which is the
                // layout the combo box reload script reads.
                var catalogValuesRow = catalogValues.NewRow();
                catalogValues.Rows.Add(catalogValuesRow);
                catalogValuesRow[0] = catalog.Name;
                catalogValuesRow[1] = catalog.Id.Value.ToString();
            }

            // determine the current catalog id based on form data
            var currentCatalogId = DocumentPropertiesHelper.GetCurrentCatalogId(_formData, _localView.GetIdForCatalogList());

            // override it by the catalog name querystring value (used when we want to override the defaults based on a quicklink)
            if (!_isAjax && !string.IsNullOrEmpty(_formData["c"])) // if the page is being called from quick link capture
            {
                // The quick-link name is URL-decoded and compared case-insensitively, so
                // "Invoices" and "INVOICES" pick the same catalog. On an ajax request it is
                // ignored, so the user's own choice in the list is kept.
                var qlCatalogString = HttpUtility.UrlDecode(_formData["c"]).ToLowerInvariant();
                var matchedCatalog = catalogCollection.Where(c => c.Name.ToLowerInvariant() == qlCatalogString.ToLowerInvariant()).FirstOrDefault();
                if (matchedCatalog != null)
                    currentCatalogId = matchedCatalog.Id.Value;
            }

            // Fallback order is the posted or quick-link catalog, then the user's default capture
            // catalog (only if it is in the permitted list), then the first permitted catalog.
            // Because of the empty check above, catalogCollection[0] always exists here.
            if (!currentCatalogId.HasValue)
            {
                // based on user options
                if (_currentUser.UserOptions.DefaultCaptureCatalogId.HasValue &&
                    catalogCollection.Count(c => c.Id.Value == _currentUser.UserOptions.DefaultCaptureCatalogId.Value) > 0)
                    currentCatalogId = _currentUser.UserOptions.DefaultCaptureCatalogId.Value;

                else  // or as a final fallback, choose the first item in the list
                    currentCatalogId = catalogCollection[0].Id.Value;
            }

            // assign the current catalog script
            htmlScript +=
                DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(
                        _localView.GetIdForCatalogList(),
                        catalogValues,
                        currentCatalogId.Value.ToString(),
                        DocumentPropertiesHelper._maxListItems);

            #endregion //catalog list

            #region doc type list

            // create a name/value datatable
            var docTypeValues = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            // load the catalog
            var currentCatalog = new Catalog();
            currentCatalog.LoadByPrimaryKey(currentCatalogId.Value);

            // get the doctypes
            if (!catalogChanged)   // only set this to the current doctype if the catalog did not change
                currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList());
            // Default order is the user's per-catalog default doc type, then the catalog's
            // DefaultDocTypeId.
            if (!currentDocTypeId.HasValue)
            {
                // try to get a user default doc type first
                var defaultDocType = new UserDefaultDocType();

                // LoadByCatalog returns false when the user has no default for this catalog. In
                // that case the catalog's own default is used.
                if (defaultDocType.LoadByCatalog(_currentUser.Id.Value, currentCatalogId.Value))
                    currentDocTypeId = defaultDocType.DocTypeId;

                else  // fall back to the default doc type for the catalog
                    currentDocTypeId = currentCatalog.DefaultDocTypeId;
            }

            // load the document types
            var docTypeCollection = new DocTypeCollection();
            // Only doc types the user may add documents to are listed. This is the same
            // AllowDocAdd permission used for the catalog list.
            docTypeCollection.LoadByCatalogAndSpecifiedPermission(
                currentCatalogId.Value, _currentUser, "AllowDocAdd", false);

            // if a QCard can never be coded (required fields with no default values)
            // remove it from the list
            bool allowUseOfOverridingDateTime = false;  // determines whether capture UI should be used in some way to specify capture date/time
            foreach (var item in docTypeCollection)
            {
                // check if the user only codes using default values
                // and if so, test that the selected QCard can be coded via defaults only
                if (codingTime == QCardCodingTime.OcrOnly)
                {
                    var dtfCollectionCaptureFields = new DocTypeFieldCollection();
                    dtfCollectionCaptureFields.Query.Select(
                        dtfCollectionCaptureFields.Query.RequiredEntry,
                        dtfCollectionCaptureFields.Query.RequiredEntryDependsOnDocTypeFieldId,
                        dtfCollectionCaptureFields.Query.TemplateField);
                    dtfCollectionCaptureFields.LoadCaptureFieldsInOrder(item.Id.Value);
                    var anyRequiredFields = false;
                    foreach (var field in dtfCollectionCaptureFields)
                    {
                        // A field whose requirement depends on another field is not counted,
                        // because it may not be required at capture time.
                        if (field.RequiredEntry.Value && !field.RequiredEntryDependsOnDocTypeFieldId.HasValue && field.TemplateField.Value)
                        {
                            anyRequiredFields = true;
                            // Once a blocking field is found, allowUseOfOverridingDateTime stays
                            // true for the rest of the loop. It drives the required-fields message
                            // script appended below.
                            allowUseOfOverridingDateTime = true;   // if any required fields present, allow use of user selection for direct scan capture date/time
                            break;
                        }
                    }
                    if (anyRequiredFields) continue;
                }

                // remove doctypes without any non-dynamic capture forms for forms capture
                if (captureType == CaptureType.Form)
                {
                    // require at least one form
                    var noNonDynamicForms = DocTypeCaptureFormCollection.GetNonDynamicEnabledCount(item.Id.Value) == 0;
                    if (noNonDynamicForms) continue;
                }

                // remove doctypes without any recognition zones for direct scan capture
                if (captureType == CaptureType.DirectScanZonal)
                {
                    // require at least one recognition zone
                    var noRecognitionZones = DocTypeFieldRecognitionZoneCollection.GetEnabledCount(item.Id.Value) == 0;
                    if (noRecognitionZones) continue;
                }

                var docTypesRow = docTypeValues.NewRow();
                if (currentDocTypeId.HasValue)
                {
                    var currentDocType = new DocType();
                    // The matching doc type is loaded again by key and inserted at index 0, so the
                    // current selection is always the first row. Every other doc type keeps its
                    // load order.
                    if (item.Id.Value == currentDocTypeId.Value && currentDocType.LoadByPrimaryKey(currentDocTypeId.Value))
                    {
                        // add the current doctype first (this way, we never have to sort, which can cause unnecessary 
                        // data tranfer and improves speed)
                        docTypeValues.Rows.InsertAt(docTypesRow, 0);
                        docTypesRow[0] = currentDocType.Name;
                        docTypesRow[1] = currentDocType.Id.Value.ToString();
                    }
                    else
                    {
                        // transfer the doctype data to the name/value datatable
                        docTypeValues.Rows.Add(docTypesRow);
                        docTypesRow[0] = item.Name;
                        docTypesRow[1] = item.Id.Value.ToString();
                    }
                }
            }

            // re-set the value of currentDocTypesId since it can potentially change based on the docTypes availability
            var originalCurrentDocTypeId = currentDocTypeId.Value;

            // select the first item in the list if there is no specified selection
            if (docTypeValues.Rows.Count > 0)
            {
                if (docTypeValues.AsEnumerable().Count(r => r[0] as string == originalCurrentDocTypeId.ToString()) == 0 &&
                    Guid.TryParse(docTypeValues.Rows[0][1] as string, out var parsedVal))
                {
                    currentDocTypeId = parsedVal;
                }
            }

            // The "dt" quick-link value wins over both the posted selection and the first-row
            // fallback. It is matched by case-insensitive name against docTypeCollection, not
            // against the filtered rows in docTypeValues. A doc type removed by the coding-time,
            // form or zone checks can therefore still be selected.
            if (!_isAjax && !string.IsNullOrEmpty(_formData["dt"])) // if the page is being called from quick link capture
            {
                var qlDocTypeString = HttpUtility.UrlDecode(_formData["dt"]).ToLowerInvariant();
                var matchedDocType = docTypeCollection.Where(dt => dt.Name.ToLowerInvariant() == qlDocTypeString.ToLowerInvariant()).FirstOrDefault();
                if(matchedDocType != null)
                    currentDocTypeId = matchedDocType.Id.Value;
            }

            // create and declare the script and reload the ajax listbox
            htmlScript +=
                DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(
                        _localView.GetIdForDocTypeList(),
                        docTypeValues,
                        currentDocTypeId.Value.ToString(),
                        DocumentPropertiesHelper._maxListItems
                );

            // append script to set the display of the required fields message
            htmlScript += _localView.GetRequiredFieldsMessageVisibilityScriptContent(allowUseOfOverridingDateTime);

            #endregion //select doc type list

            // set this AFTER all the queries to the catalog have been run (initializing post back datasource/selected values)
            // can only be accessed by the presenter for postback reasons!
            // this prevents errors when the user uncheck catalog or doctype modification permissions of the current user
            _initialCatalogId = currentCatalogId;
            // _initialCatalogId and _initialDocTypeId are assigned only here, after every catalog
            // and doc type query has run, so they hold the final selection, including any
            // quick-link override applied above.
            _initialDocTypeId = currentDocTypeId;

            return htmlScript;
        }

        /// <summary>
        /// Packet capture gets its doc type from the chosen template rather than from a doc type
        /// list. currentDocTypeId always ends up as the template's PrimaryDocTypeId.
        /// </summary>
        private string PopulatePacketListAndReturnScriptContent(out Guid? currentDocTypeId, out Guid? currentPacketTemplateId)
        {
            var htmlScript = string.Empty;
            currentDocTypeId = null;

            // packet template list
            var packetTemplateCollection = new PacketTemplateCollection();
            // This throws the "no packet templates" message when none are enabled for the user's
            // add rights, so packetTemplateCollection[0] below is always present.
            if (!packetTemplateCollection.LoadEnabledByUserAndPermissionAndOptionalDocType(
                    _currentUser.Id.Value, "AllowDocAdd", null) || packetTemplateCollection.Count == 0)
                throw new Exception(Properties.Resources.capture_NoAvailablePacketTemplates);

            // create a name/value datatable
            var packetTemplateValues = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            // transfer packet template data to name/value datatable
            foreach (var packetTemplate in packetTemplateCollection)
            {
                var packetTemplatesRow = packetTemplateValues.NewRow();
                packetTemplateValues.Rows.Add(packetTemplatesRow);
                packetTemplatesRow[0] = packetTemplate.Name;
                packetTemplatesRow[1] = packetTemplate.Id.Value.ToString();
            }

            // initialize the current packet template
            currentPacketTemplateId = GetCurrentPacketTemplateId(packetTemplateCollection[0].Id.Value);

            if (!_isAjax &&
            !string.IsNullOrEmpty(_formData["pt"]))
            {
                var qlPacketTemplateString = HttpUtility.UrlDecode(_formData["pt"]);
                var matchedPacketTemplate = packetTemplateCollection
                    .Where(
                        pt => pt.Name.ToLowerInvariant() == qlPacketTemplateString.ToLowerInvariant())
                            .FirstOrDefault();
                if (matchedPacketTemplate != null)
                {
                    currentPacketTemplateId = matchedPacketTemplate.Id.Value;
                }
            }

            // create and declare the script and reload the ajax listbox
            htmlScript +=
                    DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(
                            _localView.GetIdForPacketTemplateList(),
                            packetTemplateValues,
                            currentPacketTemplateId.Value.ToString(),
                            DocumentPropertiesHelper._maxListItems
                    );

            // retrieve the packet template
            var currentPacketTemplate = new PacketTemplate();
            // The template is reloaded by key only to read its primary doc type for the field
            // controls.
            currentPacketTemplate.LoadByPrimaryKey(currentPacketTemplateId.Value);

            var primaryDocTypeId = currentPacketTemplate.PrimaryDocTypeId.Value;
            currentDocTypeId = primaryDocTypeId;

            return htmlScript;
        }

        /// <summary>
        /// This reads the packet template combo box value from the posted form data. It returns
        /// defaultId when nothing usable was posted.
        /// </summary>
        public Guid? GetCurrentPacketTemplateId(Guid? defaultId = null)
        {
            return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, _localView.GetIdForPacketTemplateList(), defaultId);
        }

        private string PopulateCaptureFormListAndReturnScriptContent(Guid docTypeId, out Guid? selectedCaptureFormId)
        {
            // initialize
            var htmlScript = string.Empty;

            // load capture forms
            var captureFormCollection = new DocTypeCaptureFormCollection();
            // Every enabled form counts toward this check, even dynamic ones. The first-item
            // fallback below can also pick a dynamic form, which the list itself does not display.
            if (!captureFormCollection.LoadEnabledByDocTypeId(docTypeId) || captureFormCollection.Count == 0)
                throw new Exception(Properties.Resources.capture_NoAvailableCaptureForms);

            // create a name/value datatable
            var captureFormValues = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                
            // transfer capture form data to name/value datatable
            foreach (var captureForm in captureFormCollection)
            {
                if (!captureForm.IsDynamicSubmitOnlyForm.Value)
                {
                    var itemsRow = captureFormValues.NewRow();
                    captureFormValues.Rows.Add(itemsRow);
                    itemsRow[0] = captureForm.Name;
                    itemsRow[1] = captureForm.Id.Value.ToString();
                }
            }

            // determine the current capture form id...
            var currentCaptureForm = GetCurrentCaptureFormId(captureFormCollection[0].Id.Value);

            selectedCaptureFormId = currentCaptureForm;
            // A posted form id that does not belong to this doc type, for example left over from a
            // previous doc type, is replaced by the first enabled form.
            if (currentCaptureForm.HasValue && captureFormCollection.Count(cf => cf.Id.Value == currentCaptureForm.Value) == 0)
                selectedCaptureFormId = captureFormCollection[0].Id.Value;

            // The "form" quick-link name is matched case-insensitively and overrides the posted
            // selection, but only on non-ajax requests.
            if (!_isAjax && !string.IsNullOrEmpty(_formData["form"])) // if the page is being called from quick link capture
            {
                var qlCaptureFormString = HttpUtility.UrlDecode(_formData["form"]);
                var matchedCaptureForm = captureFormCollection
                    .Where(
                        cf => cf.Name.ToLowerInvariant() == qlCaptureFormString.ToLowerInvariant())
                    .FirstOrDefault();
                if (matchedCaptureForm != null)
                {
                    selectedCaptureFormId = matchedCaptureForm.Id.Value;
                }
            }

            // assign the current capture form script
            htmlScript +=
                DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(
                        _localView.GetIdForCaptureFormList(),
                        captureFormValues,
                        selectedCaptureFormId.Value.ToString(),
                        DocumentPropertiesHelper._maxListItems);

            return htmlScript;
        }

        /// <summary>
        /// This builds the same list as the capture form list but returns no selected id, so
        /// callers cannot read the selection from it.
        /// </summary>
        private string PopulateHtmlFormListAndReturnScriptContent(Guid docTypeId)
        {
            // initialize
            var htmlScript = string.Empty;

            // load capture forms
            var captureFormCollection = new DocTypeCaptureFormCollection();
            if (!captureFormCollection.LoadEnabledByDocTypeId(docTypeId) || captureFormCollection.Count == 0)
                throw new Exception(Properties.Resources.capture_NoAvailableCaptureForms);

            // create a name/value datatable
            var captureFormValues = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

            // transfer capture form data to name/value datatable
            foreach (var captureForm in captureFormCollection)
            {
                // don't display any dynamic capture forms
                if (!captureForm.IsDynamicSubmitOnlyForm.Value)
                {

                    var itemsRow = captureFormValues.NewRow();
                    captureFormValues.Rows.Add(itemsRow);
                    itemsRow[0] = captureForm.Name;
                    itemsRow[1] = captureForm.Id.Value.ToString();
                }
            }

            // determine the current capture form id...
            var currentCaptureFormId = GetCurrentCaptureFormId(captureFormCollection[0].Id.Value);
            // This replaces a stale posted form id the same way as the capture form list does, so
            // the selection always belongs to the current doc type.
            if (currentCaptureFormId.HasValue && captureFormCollection.Count(cf => cf.Id.Value == currentCaptureFormId.Value) == 0)
                currentCaptureFormId = captureFormCollection[0].Id.Value;

            if (!_isAjax && !string.IsNullOrEmpty(_formData["form"])) // if the page is being called from quick link capture
            {
                var qlCaptureFormString = HttpUtility.UrlDecode(_formData["form"]);
                var matchedCaptureForm = captureFormCollection
                    .Where(
                        cf => cf.Name.ToLowerInvariant() == qlCaptureFormString.ToLowerInvariant())
                    .FirstOrDefault();
                if (matchedCaptureForm != null)
                {
                    currentCaptureFormId = matchedCaptureForm.Id.Value;
                }
            }

            // assign the current capture form script
            htmlScript +=
                DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(
                        _localView.GetIdForCaptureFormList(),
                        captureFormValues,
                        currentCaptureFormId.Value.ToString(),
                        DocumentPropertiesHelper._maxListItems);

            return htmlScript;
        }

        /// <summary>
        /// This reads the capture form combo box value from the posted form data. It returns
        /// defaultId when nothing usable was posted.
        /// </summary>
        public Guid? GetCurrentCaptureFormId(Guid? defaultId = null)
        {
            return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(
                _formData, _localView.GetIdForCaptureFormList(), defaultId);
        }

        /// <summary>
        /// This builds one control collection for the doc type's fields. The line-item kinds
        /// produce a LineItemsFieldControlCollection, and every other kind produces a
        /// RegularFieldControlCollection. docTypeFieldsByName and firstDocTypeField are passed out
        /// from the field lookup.
        /// </summary>
        private FieldValuesControlCollection CreateAndReturnDocTypeFieldControls(
            Guid currentDocTypeId, 
            Dictionary<string, string> quickLinkFields,
            DocPropsSettings docPropSettings,
            CaptureUISettings captureUiSettings,
            DocumentPropertiesHelper.TypeOfField typeOfFields,
            bool resetValues,
            out Dictionary<string, DocTypeField> docTypeFieldsByName, 
            out DocTypeField firstDocTypeField,
            CaptureType? captureType = null,
            Guid? selectedCaptureFormId = null)
        {
            var docTypeFields = DocumentPropertiesHelper.GetDocTypeFieldsAsDocTypeFieldControls(false, currentDocTypeId, 
                typeOfFields, out docTypeFieldsByName, out firstDocTypeField);
            var fieldValuesControlCollection = new FieldValuesControlCollection();

            // Function for creating a regular field collection or line items field collection
            Func<bool, int, IFieldValueControl> createFieldControls = (isForLineItem, lineItemIndex) =>
            {
                var controlCollection = this.CreateAndReturnUpdatableDocTypeFieldControls(
                    typeOfFields, lineItemIndex, currentDocTypeId, docTypeFields, quickLinkFields,
                    docPropSettings, captureUiSettings, resetValues, captureType, selectedCaptureFormId);
                if (isForLineItem)
                {
                    return (LineItemsFieldControlCollection)controlCollection;
                }
                else
                {
                    return (RegularFieldControlCollection)controlCollection;
                }
            };
            // If dealing with line items setup one required line, if it's not NewLineItem, which has its own config (DIP-507)
            if (typeOfFields == DocumentPropertiesHelper.TypeOfField.LineItems || typeOfFields == DocumentPropertiesHelper.TypeOfField.NewLineItem)
            {
                // The line-item index is 0, so exactly one line is built initially.
                var lineItemsCollection = (LineItemsFieldControlCollection)createFieldControls(true, 0);
                fieldValuesControlCollection.Add(lineItemsCollection);
            }
            else
            {
                // If regular fields, create a new regular fields collection
                fieldValuesControlCollection.Add(createFieldControls(false, 0));
            }

            return fieldValuesControlCollection;
        }
        #endregion //methods
    }
}
