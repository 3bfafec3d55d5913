/*
 * Decides which columns the document results grid shows and how it is sorted, based on the page's
 * grid type and the current user's saved grid settings. CreateColumnInfo first reads the user's
 * saved Catalog and DocumentType filters, then picks a master column set and a system-field column
 * set. For the grid type it sets the default sort on dataOrder and loads the document types the
 * user may see in that grid. From these it fills ColumnInfoItems, using either the user's saved
 * fields with access checks or the whole master set. It relies on page fields such as gridType,
 * currentUserId, currentUser, the settings objects and userGridResultsFields being populated
 * before it runs, and it writes to dataOrder, ColumnInfoItems and the two field-only-search id
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ASPNET.Controls;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Builds the column info for the current grid type
        /// </summary>
        public void CreateColumnInfo()
        {


            // These entities are never loaded or saved here; each one is created only so its
            // es.Source can supply the source name that dataOrder sorts on in the grid-type switch
            // below.
            DocumentVersion documentVersion = new DocumentVersion();
            DocumentVersionFile documentVersionFile = new DocumentVersionFile();
            DocumentVersionFileCB documentVersionFileCB = new DocumentVersionFileCB();
            DocumentS documentS = new DocumentS();
            PostScanDocument postScanDocument = new PostScanDocument();
            DocumentRetentionPolicy documentRetentionPolicies = new DocumentRetentionPolicy();
            ApprovalProcessStep approvalProcessSteps = new ApprovalProcessStep();
            ApprovalProcessCompletion approvalProcessCompletions = new ApprovalProcessCompletion();
            PacketTemplateDocType packetTemplatesDocTypes = new PacketTemplateDocType();

            // Holds the document types allowed in the current grid. The grid-type switch fills it,
            // and the column loop uses it to decide whether approval-process and packet system
            // fields apply.
            DocTypeCollection docTypes = new DocTypeCollection();

            // Collects the user's saved Catalog and DocumentType filters. The queue-style doc type
            // loaders below receive it as an argument.
            ColumnFilters2 columnFilters = new ColumnFilters2();

            GridResultsFieldCollection gridResultsFields = new GridResultsFieldCollection();
            GridColumn.ColumnInfoCollection masterColumnInfo;
            GridColumn.ColumnInfoCollection selectedColumnInfo;
            GridResultsField gridResultsField;

            // get columnfilters
            if (gridResultsFields.LoadByGridType(this.currentUserId, this.gridType, false))
            {
                // Only the Catalog and DocumentType columns are read as filters here, both as text
                // data. A saved field counts only when IsFiltered is true and FilterCondition is
                // non-empty. IsFiltered.Value throws if IsFiltered is null.
                gridResultsField = gridResultsFields.FirstOrDefault(gr => gr.GridColumnKey == "Catalog");
                if (gridResultsField != null)
                {
                    if (gridResultsField.IsFiltered.Value && !string.IsNullOrEmpty(gridResultsField.FilterCondition))
                    {
                        columnFilters.Add(this.GetColumnFilterFromGridResultField(gridResultsField, GridColumn.TypeOfData.Text, null));
                    }
                }

                gridResultsField = gridResultsFields.FirstOrDefault(gr => gr.GridColumnKey == "DocumentType");
                if (gridResultsField != null)
                {
                    if (gridResultsField.IsFiltered.Value && !string.IsNullOrEmpty(gridResultsField.FilterCondition))
                    {
                        columnFilters.Add(this.GetColumnFilterFromGridResultField(gridResultsField, GridColumn.TypeOfData.Text, null));
                    }
                }
            }

            // get master columninfo
            masterColumnInfo = GridColumn.GetMasterGridColumnInfoByGridType(this.gridType);
            // System-field columns come from one of three sets chosen by grid type, while grid,
            // DocType and default columns always come from masterColumnInfo.
            if (this.gridType == GridColumn.TypeOfGrid.BrowseCatalog)
            {
                selectedColumnInfo = SystemField.MasterColumnInfoForCatalogBrowser;
            }
            else if (this.gridType == GridColumn.TypeOfGrid.FieldOnlySearch)
            {
                selectedColumnInfo = SystemField.MasterColumnInfoForFieldOnlySearch;
            }
            else
            {
                selectedColumnInfo = SystemField.MasterColumnInfo;
            }

            // get grid specific docTypes
            switch (this.gridType)
            {
                // Packet search sorts on the template doc type item order. It loads doc types only
                // when a packet with a non-empty template id is set, passing the AllowDocSearch
                // permission name.
                case GridColumn.TypeOfGrid.PacketSearch:

                    this.dataOrder.DataTable = packetTemplatesDocTypes.es.Source;
                    this.dataOrder.DataColumn = "ItemOrder";

                    // With no packet, or an empty template id, docTypes stays empty, so
                    // packet-bound or approval-bound system columns cannot match later.
                    if (docTypes.Count == 0 && this.packet != null && this.packet.PacketTemplateId != Guid.Empty)
                    {
                        docTypes.LoadByPacketAndPermission(this.packet, this.currentUserId,
                            "AllowDocSearch");
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);
                    break;

                case GridColumn.TypeOfGrid.FieldOnlySearch:

                    this.dataOrder.DataTable = documentS.es.Source;
                    this.dataOrder.DataColumn = "CurrentBaseName";

                    if (docTypes.Count == 0)
                    {
                        // Doc type ids come from the session list saved for the search. Ids that
                        // fail LoadByPrimaryKey are skipped, and only ids that do load are
                        // recorded in docTypesForFieldOnlySearch.
                        if (Session["parmSearchResults_DocTypeIdsToSearch_list"] != null)
                        {
                            List<Guid> docTypeIdList = (List<Guid>)Session["parmSearchResults_DocTypeIdsToSearch_list"];
                            foreach (Guid docTypeId in docTypeIdList)
                            {
                                DocType docType = new DocType();
                                if (docType.LoadByPrimaryKey(docTypeId))
                                {
                                    docTypes.AttachEntity(docType);
                                    this.docTypesForFieldOnlySearch.Add(docTypeId);
                                }
                            }
                        }

                        // The catalog list is used only when the doc type list produced nothing.
                        // Each catalog that loads is recorded, and all of its doc types are
                        // attached. This branch never adds to docTypesForFieldOnlySearch.
                        if (docTypes.Count == 0 && Session["parmSearchResults_CatalogIdsToSearch_list"] != null)
                        {
                            List<Guid> catalogIdList = (List<Guid>)Session["parmSearchResults_CatalogIdsToSearch_list"];
                            foreach (Guid catalogId in catalogIdList)
                            {
                                Catalog catalog = new Catalog();
                                if (catalog.LoadByPrimaryKey(catalogId))
                                {
                                    this.catalogsForFieldOnlySearch.Add(catalogId);
                                    DocTypeCollection tempDocTypes = new DocTypeCollection();
                                    if (tempDocTypes.LoadByCatalogId(catalogId))
                                    {
                                        foreach (DocType dt in tempDocTypes)
                                        {
                                            docTypes.AttachEntity(dt);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // A count other than one means zero or several doc types were searched. For
                    // example, searching two doc types, or only catalogs, takes this branch, while
                    // exactly one doc type skips it.
                    if (this.docTypesForFieldOnlySearch.Count != 1)
                    {
                        this.AddMultipleDocTypeSearchColumnsToColumnInfo(masterColumnInfo);
                    }

                    // Called after the doc types are gathered, so the user's result fields can be
                    // matched against this grid's doc types.
                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.BrowseCatalog:

                    this.dataOrder.DataTable = documentVersionFileCB.es.Source;
                    this.dataOrder.DataColumn = "BaseName";

                    if (docTypes.Count == 0)
                    {
                        // Folder browsing loads doc types for the chosen catalog and path. The
                        // limiting field id is passed only when EnableFieldForLimitingPermissions
                        // is on and is null otherwise, together with every limiting field value
                        // stored for the current user.
                        docTypes.LoadByFolder(this.currentUserId, this.browseCatalogId, this.browsePath,
                            this.folderSettings.CheckCreatedByWhenLoadingCatalogList, this.docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                            this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.CodingQueue:

                    this.dataOrder.DataTable = postScanDocument.es.Source;
                    this.dataOrder.DataColumn = "CreatedUtc";

                    if (docTypes.Count == 0)
                    {
                        // Coding queue doc types come from the user's post-scan documents,
                        // narrowed by the saved column filters.
                        docTypes.LoadByPSDs(this.currentUserId, columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.AdminCodingQueue:

                    this.dataOrder.DataTable = postScanDocument.es.Source;
                    this.dataOrder.DataColumn = "CreatedUtc";

                    if (docTypes.Count == 0)
                    {
                        // The admin coding queue uses the admin loader, which receives no
                        // permission-limiting field arguments.
                        docTypes.LoadByAdminPSDs(this.currentUserId, columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.CheckedOut:

                    this.dataOrder.DataTable = documentVersionFile.es.Source;
                    this.dataOrder.DataColumn = "BaseName";

                    if (docTypes.Count == 0)
                    {
                        // Checked-out documents use the same permission-limiting arguments as
                        // folder browsing, with no column filters.
                        docTypes.LoadByCODs(this.currentUserId, this.docPropsSettings.EnableFieldForLimitingPermissions ? this.docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                            this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.AllVersions:

                    // The all-versions grid sorts by major version, descending. It loads no doc
                    // types and makes no AddUserResultFieldsToColumnInfo call, so docTypes stays
                    // empty here.
                    this.dataOrder.DataTable = documentVersion.es.Source;
                    this.dataOrder.DataColumn = "VersionMajor";
                    this.dataOrder.Descending = true;
                    break;

                case GridColumn.TypeOfGrid.Retention:

                    this.dataOrder.DataTable = documentRetentionPolicies.es.Source;
                    // Retention sorts on the OrderByExpiration column of the retention policy
                    // source.
                    this.dataOrder.DataColumn = "OrderByExpiration";

                    if (docTypes.Count == 0)
                    {
                        docTypes.LoadByDRPs(this.currentUserId, this.docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                            this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.ApprovalQueue:

                    this.dataOrder.DataTable = approvalProcessSteps.es.Source;
                    this.dataOrder.DataColumn = "OrderByMemberDeadline";

                    if (docTypes.Count == 0)
                    {
                        // The approval queue combines the permission-limiting arguments with the
                        // saved column filters.
                        docTypes.LoadByApprovalProcessSteps(this.currentUserId, this.docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                            this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.AdminApprovalQueue:

                    this.dataOrder.DataTable = "OrderByProcessDeadline";
                    this.dataOrder.DataColumn = "CreatedUtc";

                    if (docTypes.Count == 0)
                    {
                        docTypes.LoadByAdminApprovalProcessSteps(this.currentUserId, columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.HistoryApprovalQueue:

                    // The approval history sorts by completion end date, descending.
                    this.dataOrder.DataTable = approvalProcessCompletions.es.Source;
                    this.dataOrder.DataColumn = "EndDateUtc";
                    this.dataOrder.Descending = true;

                    if (docTypes.Count == 0)
                    {
                        docTypes.LoadByCompletedApprovalProcesses(this.currentUserId, columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.WorkQueue:

                    this.dataOrder.DataTable = documentVersionFile.es.Source;
                    this.dataOrder.DataColumn = "BaseName";

                    if (docTypes.Count == 0)
                    {
                        // The work queue passes both the permission-limiting arguments and the
                        // column filters, while the admin work queue below passes only the user
                        // and the filters.
                        docTypes.LoadByWQDs(this.currentUserId, this.docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                            this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;

                case GridColumn.TypeOfGrid.AdminWorkQueue:

                    this.dataOrder.DataTable = documentVersionFile.es.Source;
                    this.dataOrder.DataColumn = "BaseName";

                    if (docTypes.Count == 0)
                    {
                        docTypes.LoadByAdminWQDs(this.currentUserId, columnFilters);
                    }

                    this.AddUserResultFieldsToColumnInfo(docTypes, masterColumnInfo);

                    break;
            }

            // build columninfo from gridResultsFields
            this.ColumnInfoItems = new GridColumn.ColumnInfoCollection();

            // When the user has saved result fields, their choices and order decide the columns.
            // Otherwise the else branch shows every master column.
            if (userGridResultsFields.Count > 0)
            {
                foreach (GridResultsField gr in userGridResultsFields)
                {
                    // Fields the user has hidden are skipped entirely and produce no column.
                    if (gr.DisplayInGrid.Value)
                    {
                        // get allowed docTypeIds for this grid
                        List<Guid> docTypeIds = new List<Guid>();
                        // The id list is rebuilt for each displayed field from the same docTypes.
                        // It is used only by the approval-process and packet checks. A doc type
                        // with a null Id would throw here.
                        foreach (DocType docType in docTypes)
                        {
                            docTypeIds.Add(docType.Id.Value);
                        }

                        GridColumn.ColumnInfo col = null;
                        switch (gr.FieldTypeEnum)
                        {

                            case GridColumn.TypeOfField.Grid:
                                // continue moves on to the next saved field, so a thumbnail column
                                // is dropped when thumbnails are disabled in grid settings.
                                if (gr.GridColumnKey == "Thumbnail" && !gridSettings.EnableThumbnails)
                                {
                                    continue;
                                }

                                col = masterColumnInfo.FromKey(gr.GridColumnKey);
                                break;

                            case GridColumn.TypeOfField.System:
                                // The key is looked up in the system set chosen earlier by grid
                                // type. A key that is not in that set, or that has no
                                // SystemFieldType, falls through to the plain lookup below.
                                GridColumn.ColumnInfo systemField = selectedColumnInfo.FromKey(gr.GridColumnKey);
                                if (systemField != null && systemField.SystemFieldType.HasValue)
                                {
                                    // A system field tied to a CustomGuid is shown only if the
                                    // inner switch sets col. The break after the inner switch then
                                    // leaves the outer case, so the plain lookup below is skipped
                                    // and col can stay null.
                                    if (systemField.CustomGuid.HasValue)
                                    {
                                        // if the systemField is tied to an approvalProcess
                                        // or a packet we need to make sure we want to display it

                                        switch (systemField.SystemFieldType.Value)
                                        {

                                            // The column is kept only if the approval process
                                            // loads and belongs to one of this grid's doc types.
                                            // If the process is missing, or belongs to another doc
                                            // type, col stays null.
                                            case SystemField.TypeOfField.ApprovalProcessStatus:
                                                ApprovalProcess ap = new ApprovalProcess();
                                                if (ap.LoadByPrimaryKey(systemField.CustomGuid.Value))
                                                {
                                                    // if the approvalProcess is for a docType
                                                    // that is allowed to show on the grid
                                                    // we can add it
                                                    if (docTypeIds.Contains(ap.DocTypeId.Value))
                                                    {
                                                        col = systemField;
                                                    }
                                                }
                                                break;

                                            // A packet completion column is kept if any doc type
                                            // of that packet template is in this grid. The inner
                                            // break stops the foreach at the first match.
                                            case SystemField.TypeOfField.PacketCompletionStatus:
                                                PacketTemplateDocTypeCollection templateDocTypes = new PacketTemplateDocTypeCollection();
                                                if (templateDocTypes.LoadByPacketTemplate(systemField.CustomGuid.Value))
                                                {
                                                    foreach (PacketTemplateDocType ptdt in templateDocTypes)
                                                    {
                                                        if (docTypeIds.Contains(ptdt.DocTypeId.Value))
                                                        {
                                                            col = systemField;
                                                            break;
                                                        }
                                                    }
                                                }
                                                break;
                                        }

                                        break;
                                    }
                                }

                                // Reached for system fields with no CustomGuid, and for keys with
                                // no system field type. It returns the same lookup as above, or
                                // null when the key is absent.
                                col = selectedColumnInfo.FromKey(gr.GridColumnKey);
                                break;


                            case GridColumn.TypeOfField.DocType:
                                // DocType columns are looked up in the master set that was passed
                                // to AddUserResultFieldsToColumnInfo in the switch above.
                                col = masterColumnInfo.FromKey(gr.GridColumnKey);
                                break;
                        }

                        // add this column to the total columnInfo list
                        if (col != null)
                        {
                            // A column needs AllowUserAccess, and then one of three conditions.
                            // For example, an admin-only column for a non-administrator is added
                            // only when AllowAdminOnlySystemFieldsForUsers is on.
                            if (col.AllowUserAccess)
                            {
                                //If sys admin enables, this permission may be not allowed.
                                if (docPropsSettings.AllowAdminOnlySystemFieldsForUsers || !col.IsAdminOnly || currentUser.IsAdministrator())
                                    this.ColumnInfoItems.Add(col);
                            }
                        }
                    }
                }

                // it's easy to forget new userGridResultsFields, so double check here and add any missing
                foreach (GridColumn.ColumnInfo col in masterColumnInfo.Items)
                {
                    // Appends every master DocType column whose key was not already added, after
                    // the user's own columns. These additions do not go through the
                    // AllowUserAccess and admin-only checks above.
                    if (col.FieldTypeEnum == GridColumn.TypeOfField.DocType && !this.ColumnInfoItems.AllKeys.Contains(col.Key))
                    {
                        this.ColumnInfoItems.Add(col);
                    }
                }

                // if there are no items in this.ColumnInfoItems add the grid default
                if (this.ColumnInfoItems.Items.Count == 0)
                {
                    // If nothing survived the filtering, the grid falls back to its single default
                    // column from the master set, so it is never left without columns in this
                    // branch.
                    this.ColumnInfoItems.Add(masterColumnInfo.FromKey(GridColumn.GetDefaultColumnInfoKeyByGridType(this.gridType)));
                }
            }

            // if there are no selected userGridResults, just add all of them
            else
            {
                // Without saved fields the master order is used as is. Only the thumbnail is
                // filtered out, when grid settings disable thumbnails.
                foreach (GridColumn.ColumnInfo col in masterColumnInfo.Items)
                {
                    // skip the thumbnail if gridSettings say not to show it
                    if (!(col.Key == "Thumbnail" && !gridSettings.EnableThumbnails))
                    {
                        this.ColumnInfoItems.Add(col);
                    }
                }
            }

            // last minute hacks
            if (this.gridType == GridColumn.TypeOfGrid.FieldOnlySearch)
            {
                // document search results

                // remove unwanted items, userGridResults can't handle these things
                List<string> remove = new List<string>();
                // These keys are removed from field-only search results only if they are present,
                // and a missing key is ignored.
                remove.Add("dtf_*DocSize");
                remove.Add("dtf_*FriendlyName");
                remove.Add("dtf_*Hits");
                remove.Add("dtf_*Relevance");

                foreach (string key in remove)
                {
                    if (this.ColumnInfoItems.AllKeys.Contains(key))
                    {
                        this.ColumnInfoItems.Remove(key);
                    }
                }

                // Runs on ColumnInfoItems after the removals, using the same count rule as before,
                // so searches that are not over exactly one doc type get the multi-doc-type
                // columns in the final list.
                if (this.docTypesForFieldOnlySearch.Count != 1)
                {
                    this.AddMultipleDocTypeSearchColumnsToColumnInfo(this.ColumnInfoItems);
                }
            }
        }


    }
}
