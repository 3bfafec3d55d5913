/*
 * Builds the client-side script and field controls that the document properties view needs for one
 * or more documents or coding-queue items. For a stored document, one method chooses whether
 * catalog and doc type appear as editable on-demand combo boxes or as plain names. It returns the
 * JavaScript for that as one concatenated string, and on a catalog change it also writes the
 * chosen doc type back into _formData. Another method builds field value controls for the current
 * doc type: one collection for regular fields, or one per line item. It hands each to the
 * updatable or read-only builder depending on canUpdate. Helpers load Document or PostScanDocument
 * entities from a DocInfo list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Properties;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Interfaces;
using Newtonsoft.Json;
using Ads = Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    public partial class DocumentProperties
    {
        #region Private

        /// <summary>
        /// Returns script text built by appending each step's script to returnValue in order.
        /// firstDocInfo must be a DocIdDocInfo, because its DocId is read through an as-cast;
        /// coding-queue items are not handled here.
        /// </summary>
        private string InitNonCodingQueueAndReturnScriptsAsString(DocInfo firstDocInfo, bool isCatalogChange, bool canUpdate, DocPropsSettings docPropSettings)
        {
            string returnValue = String.Empty;

            //Start with the document's existing values 
            Document document = new Document();
            document.LoadByPrimaryKey((firstDocInfo as DocIdDocInfo).DocId);

            DocType docType = document.UpToDocTypeByDocTypeId;
            // The displayed catalog is resolved from the posted form data for the catalog list,
            // with the doc type's catalog id passed in as well.
            Guid? displayCatalogId = DocumentPropertiesHelper.GetCurrentCatalogId(_formData, _localView.GetIdForCatalogList(), docType.CatalogId.Value);

            // Catalog controls are only rebuilt on non-Ajax requests; an Ajax request leaves the
            // catalog list and name as they are.
            if (!_isAjax)
            {
                if (docPropSettings.AllowCatalogChangeAfterCapture)
                {
                    CatalogCollection cc = new CatalogCollection();
                    //don't include invalid catalog
                    cc.LoadCatalogsByMembershipAndOptionalPermission(_currentUser, "AllowDocAdd", false);

                    // Rows are added before their cells are set, which DataTable allows; column 0
                    // holds the display name and column 1 the catalog id as a string.
                    System.Data.DataTable dtCatalog = Ads.OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                    foreach (Catalog c in cc)
                    {
                        DataRow row = dtCatalog.NewRow();
                        dtCatalog.Rows.Add(row);
                        row[0] = c.Name;
                        row[1] = c.Id.Value.ToString();
                    }

                    // The selected value is displayCatalogId as text, and the list is capped at
                    // DocumentPropertiesHelper._maxListItems entries.
                    returnValue += DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(_localView.GetIdForCatalogList(), dtCatalog, displayCatalogId.ToString(), DocumentPropertiesHelper._maxListItems);
                    returnValue += _localView.GetCatalogListVisibilityScriptAsString(true);
                    returnValue += _localView.GetCatalogNameVisibilityScriptAsString(false);
                }
                else if (!docPropSettings.AllowCatalogChangeAfterCapture)
                {
                    returnValue += _localView.GetCatalogListVisibilityScriptAsString(false);
                    returnValue += _localView.GetSetCatalogNameScriptAsString(docType.UpToCatalogByCatalogId.Name);
                    returnValue += _localView.GetCatalogNameVisibilityScriptAsString(true);
                }
            }
            #region DocType
            //If the user can update, they can change the DocType. If it does not exist in the Catalog, add it.
            if (!docPropSettings.AllowDocTypeChangeAfterCapture)
            {
                // With doc type changes disallowed, the document's doc type id goes to the hidden
                // original field, the list is hidden and the doc type name is shown instead.
                _localView.SetHiddenOriginalDocTypeId(document.DocTypeId.Value);
                returnValue += _localView.GetDocTypeListVisibilityScriptAsString(false);
                returnValue += _localView.GetSetDocTypeNameScriptAsString(docType.Name);
                returnValue += _localView.GetDocTypeNameVisibilityScriptAsString(true);
            }
            else
            {
                //Get a data table with all the DocTypes that the current user is allowed to see
                System.Data.DataTable dtDocType = Ads.OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                DocTypeCollection dtc = new DocTypeCollection();
                // The catalog is resolved again from form data, this time passing displayCatalogId
                // rather than the doc type's catalog.
                Guid? currentCatalogId = DocumentPropertiesHelper.GetCurrentCatalogId(_formData, _localView.GetIdForCatalogList(), displayCatalogId);

                // The single & does not short-circuit, so the permitted doc types are loaded even
                // when canUpdate is false; the editable list is shown only when the load returns
                // true and the user can update.
                if (dtc.LoadByCatalogAndSpecifiedPermission(currentCatalogId.Value, _currentUser, "AllowDocAdd", false) & canUpdate)
                {
                    returnValue += _localView.GetDocTypeListVisibilityScriptAsString(true);
                    returnValue += _localView.GetDocTypeNameVisibilityScriptAsString(false);

                    // The document's own doc type is attached when the user's permitted list lacks
                    // it, so it can still be offered and selected.
                    if (!dtc.Any(dt => dt.Id.Value == firstDocInfo.DocTypeId))
                    {
                        DocType dt = new DocType();
                        dt.LoadByPrimaryKey(firstDocInfo.DocTypeId);
                        dtc.AttachEntity(dt);
                    }

                    // The default selection is the alphabetically first name; for example, of
                    // Invoice, Contract and Receipt it is Contract.
                    DocType selectedDocType = dtc.OrderBy(x => x.Name).First();

                    // On a catalog change, the selection is the document's doc type if the new
                    // catalog is its own catalog. Otherwise it is the user's default doc type for
                    // that catalog, if that type is in the list; failing both, the alphabetical
                    // first stays selected.
                    if (isCatalogChange)
                    {
                        //If docType is in new catalog, sets selected docType to the docType already in the document's original catalog
                        if (currentCatalogId.Value == docType.CatalogId.Value)
                        {
                            selectedDocType = docType;
                        }
                        else
                        {
                            //Checks if user has a default docType for the selected catalog, if so sets that as the selected docType
                            UserDefaultDocType defaultDocType = new UserDefaultDocType();

                            if (defaultDocType.LoadByCatalog(_currentUser.Id.Value, currentCatalogId.Value) && dtc.Any(dt => dt.Id.Value == defaultDocType.DocTypeId.Value))
                            {
                                selectedDocType = dtc.First(dt => dt.Id.Value == defaultDocType.DocTypeId.Value);
                            }
                        }
                    }

                    // The selected doc type is written as row 0, and the loop below skips it, so
                    // row 0 is always the selection and the remaining rows stay alphabetical. With
                    // Invoice selected, the rows are Invoice, Contract, Receipt.
                    DataRow dr = dtDocType.NewRow();
                    dtDocType.Rows.Add(dr);
                    dr[0] = selectedDocType.Name;
                    dr[1] = selectedDocType.Id.Value.ToString();

                    foreach (DocType dt in dtc.OrderBy(x => x.Name))
                    {
                        // A row is created for every doc type but added to the table only when it
                        // is not the selected one.
                        dr = dtDocType.NewRow();

                        if (dt.Id.Value != selectedDocType.Id.Value)
                        {
                            dtDocType.Rows.Add(dr);
                            dr[0] = dt.Name;
                            dr[1] = dt.Id.Value.ToString();
                        }
                    }

                    // The selected value comes from the posted doc type list, with the document's
                    // doc type id passed as well.
                    returnValue += DocumentPropertiesHelper.GetOnDemandComboBoxReloadString(
                        _localView.GetIdForDocTypeList(),
                        dtDocType,
                        DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), docType.Id).ToString(),
                        DocumentPropertiesHelper._maxListItems);

                    if (isCatalogChange)
                    {
                        // A catalog change forces the combo box display and value to row 0, the
                        // doc type chosen above; the name is JavaScript-string encoded because it
                        // is placed inside single quotes.
                        returnValue += 
                            $"_ODCB_SetDisplayAndValue(\'{ _localView.GetIdForDocTypeList()}\',\'{ HttpUtility.JavaScriptStringEncode((string)dtDocType.Rows[0][0])}\',\'{ (string)dtDocType.Rows[0][1]}\',false,true);";

                        //Also change the postback value so it matches
                        _formData[_localView.GetIdForDocTypeList() + "$_ODCB_ValueInput"] = (string)dtDocType.Rows[0][1];
                    }
                }
                else
                {
                    // When no doc types can be loaded for the catalog, or the user cannot update,
                    // the doc type is shown read-only by name, as in the disallowed case above.
                    _localView.SetHiddenOriginalDocTypeId(docType.Id.Value);
                    returnValue += _localView.GetDocTypeListVisibilityScriptAsString(false);
                    returnValue += _localView.GetSetDocTypeNameScriptAsString(docType.Name);
                    returnValue += _localView.GetDocTypeNameVisibilityScriptAsString(true);
                }
            }

            #endregion

            return returnValue;

        }

        /// <summary>
        /// When the use-filing-rules check box is not visible for the doc type, filing rules always
        /// apply; otherwise the check box state decides.
        /// </summary>
        private bool GetUseFilingRules(Guid docTypeId)
        {

            if (!IsUseFilingRulesCheckBoxVisible(docTypeId))
            {
                return true;
            }
            return _localView.UseFilingRules;
        }

        /// <summary>
        /// Requires the first item of codingQueueItems (coding queue) or documentItems (otherwise)
        /// as the default doc type source. Both out values are filled by
        /// GetDocTypeFieldsAsDocTypeFieldControls for the resolved doc type.
        /// </summary>
        private FieldValuesControlCollection CreateAndReturnDocTypeFieldControls(List<DocInfo> docInfoList, bool isCodingQueue, bool isMulti, bool isDocTypeChangeEvent, bool canUpdate, DocPropsSettings docPropSettings, List<Document> documentItems, List<PostScanDocument> codingQueueItems, DocumentPropertiesHelper.TypeOfField typeOfFields, out Dictionary<string, DocTypeField> docTypeFieldsByName, out DocTypeField firstDocTypeField)
        {
            Guid currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), isCodingQueue ? codingQueueItems[0].DocTypeId.Value : documentItems[0].DocTypeId.Value).Value;

            List<DocTypeFieldControl> dtfcCollection = DocumentPropertiesHelper.GetDocTypeFieldsAsDocTypeFieldControls(isCodingQueue, currentDocTypeId, typeOfFields, out docTypeFieldsByName, out firstDocTypeField);

            // Each call of this delegate builds a new control collection. The line item index
            // reaches only the updatable builder, and isForLineItem only chooses which collection
            // type the result is cast to.
            Func<bool, int, IFieldValueControl> fIFieldValueControlFunction = delegate (bool isForLineItem, int lineItemIndex)
            {
                System.Web.UI.ControlCollection cc;
                //if user can update and DocType isn't hidden continue
                if (canUpdate)
                {
                    cc = CreateAndReturnUpdatableDocTypeFieldControls(typeOfFields, lineItemIndex, isCodingQueue, isMulti, isDocTypeChangeEvent,
                                                                      currentDocTypeId, docInfoList, dtfcCollection, documentItems, codingQueueItems, docPropSettings);
                }
                else
                {
                    cc = CreateAndReturnReadOnlyDocTypeFieldControls(isCodingQueue, isMulti, isDocTypeChangeEvent, dtfcCollection, documentItems, codingQueueItems);
                }

                if (isForLineItem)
                {
                    return (DocumentProperties.LineItemsFieldControlCollection)cc;
                }
                else
                {
                    return (DocumentProperties.RegularFieldControlCollection)cc;
                }
            };

            FieldValuesControlCollection fieldValueControlCollection;
            // Line items are not built when several items are edited at once, so for LineItems or
            // NewLineItem with isMulti the result is null rather than an empty collection.
            if (typeOfFields == DocumentPropertiesHelper.TypeOfField.LineItems || typeOfFields == DocumentPropertiesHelper.TypeOfField.NewLineItem)
            {
                if (isMulti)
                {
                    fieldValueControlCollection = null;
                }
                else
                {
                    int lineItemCount;
                    if (typeOfFields == DocumentPropertiesHelper.TypeOfField.NewLineItem)
                    {
                        // A new line item gets exactly one set of controls, at index 0.
                        lineItemCount = 1;
                    }
                    else
                    {
                        // Otherwise one set is built per existing line item of the first item; for
                        // example, a count of 3 builds sets for indexes 0, 1 and 2, and a count of
                        // 0 returns an empty collection.
                        lineItemCount = (isCodingQueue ? codingQueueItems[0] as IIndexFieldData : documentItems[0] as IIndexFieldData).GetLineItemCount(null);
                    }

                    fieldValueControlCollection = new FieldValuesControlCollection();

                    for (int i = 0; i < lineItemCount; i++)
                    {
                        LineItemsFieldControlCollection cc = (LineItemsFieldControlCollection)fIFieldValueControlFunction(true, i); //pass the index of the line item so that we only create the controls for that line item
                        fieldValueControlCollection.Add(cc);
                    }
                }
            }
            else
            {
                // Regular fields get a single collection built with line item index 0.
                fieldValueControlCollection = new FieldValuesControlCollection();
                fieldValueControlCollection.Add(fIFieldValueControlFunction(false, 0));
            }

            return fieldValueControlCollection;

        }

        /// <summary>
        /// Both out lists are always non-null; only the one matching isCodingQueue is filled, and
        /// the other stays empty.
        /// </summary>
        public void GetDocumentItemsAndCodingQueueItemsFromDocInfoList(List<DocInfo> docInfoList, bool isCodingQueue, out List<Document> documentItems, out List<PostScanDocument> codingQueueItems)
        {
            codingQueueItems = new List<PostScanDocument>();
            documentItems = new List<Document>();
            if (isCodingQueue)
            {
                codingQueueItems = GetCodingQueueItems(docInfoList);
            }
            else
            {
                documentItems = GetDocumentItems(docInfoList);
            }
        }

        /// <summary>
        /// The id is _controlClearIdPrefix followed by the Guid in its default hyphenated format.
        /// </summary>
        public static string GetClearFieldControlId(Guid controlId)
        {
            return $"{_controlClearIdPrefix}{controlId.ToString()}";
        }

        /// <summary>
        /// Loads a Document per entry by DocId; every entry must be a DocIdDocInfo. Any exception
        /// ends loading, and the documents loaded so far are returned. An empty input list fails on
        /// index 0 and so yields an empty list.
        /// </summary>
        private List<Document> GetDocumentItems(List<DocInfo> docInfoList)
        {
            List<Document> docList = new List<Document>();
            try
            {
                Document doc = null;

                if (docInfoList.Count > 1)
                {
                    foreach (DocInfo di in docInfoList)
                    {
                        doc = new Document();
                        doc.LoadByPrimaryKey((di as DocIdDocInfo).DocId);
                        docList.Add(doc);
                    }
                }
                else
                {
                    doc = new Document();
                    doc.LoadByPrimaryKey((docInfoList[0] as DocIdDocInfo).DocId);
                    docList.Add(doc);
                }
            }
            catch { }
            return docList;
        }
        /// <summary>
        /// Same as GetDocumentItems but loads PostScanDocument entities by PostScanId, so every
        /// entry must be a PostScanDocInfo. An exception likewise returns only the items loaded
        /// before it.
        /// </summary>
        private List<PostScanDocument> GetCodingQueueItems(List<DocInfo> docInfoList)
        {
            List<PostScanDocument> docList = new List<PostScanDocument>();
            try
            {
                PostScanDocument doc = null;

                if (docInfoList.Count > 1)
                {
                    foreach (DocInfo di in docInfoList)
                    {
                        doc = new PostScanDocument();
                        doc.LoadByPrimaryKey((di as PostScanDocInfo).PostScanId);
                        docList.Add(doc);
                    }
                }
                else
                {
                    doc = new PostScanDocument();
                    doc.LoadByPrimaryKey((docInfoList[0] as PostScanDocInfo).PostScanId);
                    docList.Add(doc);
                }
            }
            catch { }
            return docList;
        }

        #endregion

    }
}
