/*
 * Fills the page's shared results table, dtResults, with one page of rows for three listings: the
 * current user's work queue, the admin view of all work queues, and documents under retention
 * policies. Each method follows the same order. When the grid wgResults1 exists, it first fetches
 * the total count, sets the page total and fills the results label. It then loads only the
 * requested page, sorted by dataOrder and narrowed by columnFilters, and builds one DataRow per
 * record with columns chosen by ColumnInfoItems. Rows are appended; none of these methods clears
 * dtResults.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using Dravobex.ContentCentral.WebUI;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        // DocumentResults Methods
        public void GetDataSet_WorkQueue(int sqlPageNumber, int pageSize,
            ColumnFilters2 columnFilters, bool addHiddenData,
            Guid? catalogId, Guid? docTypeId)
        {
            // only display the count if the grid is present
            if (wgResults1 != null)
            {
                // The count takes the same catalog, doc type, quick link, permission-limiting
                // arguments and filters as the paged load below, so the total describes the rows
                // the pager walks through. The limiting field id is null when
                // EnableFieldForLimitingPermissions is off, while the user's limiting field values
                // are still passed as an array.
                this.recordTotal = WorkQueueDocumentCollection.GetCountByUser(
                    this.currentUserId, catalogId, docTypeId, 
                    this.quickLinkId,
                    this.docPropsSettings.EnableFieldForLimitingPermissions ? 
                    this.docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, 
                    this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                        fv => fv.FieldValue).ToArray(),
                    columnFilters, ColumnInfoItems);

                // This runs after recordTotal is assigned, so the page total is set once this
                // query's count is known.
                this.SetGridTotalPages();

                // "N0" gives group separators and no decimals; for example, 12345 becomes "12,345"
                // under an English culture and fills placeholder {0} of the localized string.
                this.labelResults.Text =
                    String.Format(
                    this.GetLocalResourceObject("SR_DocumentsCount").ToString(),
                    this.recordTotal.ToString("N0"));
            }

            // This loads a single page, number sqlPageNumber of size pageSize; dataOrder supplies
            // the sort's data type, table, column, custom flag and direction.
            WorkQueueDocumentCollection wqDocs = new WorkQueueDocumentCollection();
            wqDocs.LoadByUserPaged(this.currentUserId,
                catalogId, docTypeId, this.quickLinkId,
                sqlPageNumber, pageSize, 
                this.dataOrder.FieldDataType,
                this.dataOrder.DataTable, this.dataOrder.DataColumn, 
                this.dataOrder.Custom, 
                this.dataOrder.Descending,
                this.docPropsSettings.EnableFieldForLimitingPermissions ? 
                    this.docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                    fv => fv.FieldValue).ToArray(),
                    columnFilters, this.ColumnInfoItems);

            // One business-hours calculator, built with the "AdmCCWebsite" argument, is shared by
            // every row's Expiration column instead of being built per row.
            var holiday_hourCalc = new BusinessHoursCalculation("AdmCCWebsite");

            foreach (WorkQueueDocument wqd in wqDocs)
            {
                Document d = wqd.UpToDocumentByDocumentId;
                DocumentVersion dv = new DocumentVersion();
                // Column values are read from the document's current major version, loaded by
                // document id, together with that version's file.
                dv.LoadCurrentMajor(d.Id.Value);
                DocumentVersionFile dvf = dv.DocumentVersionFile;

                // NewRow gives a row with dtResults' schema, but the row joins the table only at
                // Rows.Add after all columns are set.
                DataRow r = this.dtResults.NewRow();
                if (addHiddenData == true)
                {
                    // Guids formatted with "N" are 32 hex digits with no hyphens or braces.
                    r[this.fldDocId] = d.Id.Value.ToString("N");
                    r[this.fldDocVersionId] = dv.Id.Value.ToString("N");
                    r[this.fldDocTypeId] = d.DocTypeId.Value.ToString("N");
                    // The custom id carries the work queue entry's own id rather than the
                    // document's.
                    r[this.fldCustomId] = wqd.Id.Value.ToString("N");
                    // Search result and queue type are set to empty strings for work queue rows.
                    r[this.fldSearchResultEncoded] = String.Empty;
                    r[this.fldQueueType] = String.Empty;
                }

                // Columns are visited in ColumnInfoItems order, and each item's Key both picks the
                // switch case and names the DataTable column written.
                foreach (var ci in this.ColumnInfoItems.Items)
                {
                    object key = null;
                    switch (ci.Key)
                    {
                        case "Thumbnail":
							// With no thumbnail record, key stays null and the cell keeps its
							// default value.
							if (dvf.DocumentVersionThumbnail != null)
							{
								var ThumbnailPath = dvf.DocumentVersionThumbnail.ThumbnailPath;
								// A doc type with thumbnails turned off shows disabledThumbnail in
								// place of the real path, but only when a thumbnail record exists.
								if (!d.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
								{
									ThumbnailPath = disabledThumbnail;
								}
								key = ThumbnailPath;
							}
                            break;
                        case "DateReceived":
                            // Creation time is stored in UTC and shown in the server's local time
                            // zone.
                            key = wqd.CreatedUtc.Value.ToLocalTime();
                            break;
                        case "Catalog":
							key = d.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                            break;
                        case "DocumentType":
							key = d.UpToDocTypeByDocTypeId.Name;
                            break;
                        case "Document":
                            // With the grid, an HTML line break splits a packet's description from
                            // the file name, and otherwise " - " does. For packet "Loan", key
                            // field "Account", value "123" and file "scan", the grid shows "Loan -
                            // Account 123<br />scan".
                            string separator = (this.wgResults1 != null ? "<br />" : " - ");
                            if (wqd.IsPacket)
                            {
                                PacketTemplate pt = wqd.UpToPacketTemplateByPacketTemplateId;
                                key = string.Format("{0} - {1} {2}{3}{4}", pt.Name,
                                    pt.UpToDocTypeFieldByKeyDocTypeFieldId.Name,
                                    wqd.PacketTemplateKeyFieldValue, separator, dvf.BaseName);
                            }
                            else
                            {
								key = dvf.BaseName;
                            }
                            break;
                        case "Expiration":
                            // The expiration value comes from GetWorkQueueExpiration, using the
                            // calculator shared across rows.
                            key = GetWorkQueueExpiration(holiday_hourCalc, wqd);
                            break;
                        default:
							// Get Value by Document and DocumentVersion
							key = ci.GetValueByDocumentAndDocumentVersion(d, dv, false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults, false, false);
                            break;
                    }
                    // A null value is never written, so that cell keeps its default value.
                    if (key != null) r[ci.Key] = key;
                }

                this.dtResults.Rows.Add(r);
            }
        }

        /// <summary>
        /// This mirrors GetDataSet_WorkQueue, but counts and loads through the admin queries, which
        /// get no quick link or permission-limiting arguments, and it adds the Type and UserGroup
        /// columns.
        /// </summary>
        public void GetDataSet_AdminWorkQueue(int sqlPageNumber, int pageSize,
            ColumnFilters2 columnFilters, bool addHiddenData,
            Guid? catalogId, Guid? docTypeId)
        {
            // only display the count if the grid is present
            if (this.wgResults1 != null)
            {
                // The admin count gets the current user, catalog, doc type, filters and columns,
                // and no limiting field or field values.
                this.recordTotal = WorkQueueDocumentCollection.GetCountByAdmin(this.currentUserId,
                    catalogId, docTypeId,
                    columnFilters, ColumnInfoItems);

                this.SetGridTotalPages();
                this.labelResults.Text =
                    String.Format(
                    this.GetLocalResourceObject("SR_DocumentsCount").ToString(),
                    this.recordTotal.ToString("N0"));
            }

            WorkQueueDocumentCollection wqDocs = new WorkQueueDocumentCollection();
            wqDocs.LoadByAdminPaged(this.currentUserId,
                catalogId, docTypeId, sqlPageNumber, pageSize, 
                this.dataOrder.FieldDataType,
                this.dataOrder.DataTable, this.dataOrder.DataColumn, 
                this.dataOrder.Custom, 
                this.dataOrder.Descending,
                columnFilters, this.ColumnInfoItems);

            var holiday_hourCalc = new BusinessHoursCalculation("AdmCCWebsite");

            foreach (WorkQueueDocument wqd in wqDocs)
            {
                Document d = wqd.UpToDocumentByDocumentId;
                DocumentVersion dv = new DocumentVersion();
                dv.LoadCurrentMajor(d.Id.Value);
                DocumentVersionFile dvf = dv.DocumentVersionFile;

                DataRow r = this.dtResults.NewRow();
                if (addHiddenData == true)
                {
                    r[this.fldDocId] = d.Id.Value.ToString("N");
                    r[this.fldDocVersionId] = dv.Id.Value.ToString("N");
                    r[this.fldDocTypeId] = d.DocTypeId.Value.ToString("N");
                    r[this.fldCustomId] = wqd.Id.Value.ToString("N");
                    r[this.fldSearchResultEncoded] = String.Empty;                    
                    r[this.fldQueueType] = String.Empty;
                }

                foreach (var ci in this.ColumnInfoItems.Items)
                {
                    object key = null;
                    switch (ci.Key)
                    {
                        case "Thumbnail":
                            if (dvf.DocumentVersionThumbnail != null)
                            {
                                var ThumbnailPath = dvf.DocumentVersionThumbnail.ThumbnailPath;
                                if (!d.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                                {
                                    ThumbnailPath = disabledThumbnail;
                                }
                                key = ThumbnailPath;
                            }
                            break;

                        case "DateReceived":
                            key = wqd.CreatedUtc.Value.ToLocalTime();
                            break;

                        case "Catalog":
                            key = d.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                            break;

                        case "DocumentType":
                            key = d.UpToDocTypeByDocTypeId.Name;
                            break;

                        case "Document":
                            // The separator works as in the user queue, with "<br />" in the grid
                            // and " - " otherwise.
                            var separator = (this.wgResults1 != null ? "<br />" : " - ");
                            if (wqd.IsPacket)
                            {
                                PacketTemplate pt = wqd.UpToPacketTemplateByPacketTemplateId;
                                string s = string.Format("{0} - {1} {2}{3}{4}", pt.Name,
                                    pt.UpToDocTypeFieldByKeyDocTypeFieldId.Name,
                                    wqd.PacketTemplateKeyFieldValue, separator, dvf.BaseName);
                                key = s;
                            }
                            else
                            {
								key = dvf.BaseName;
                            }
                            break;

                        case "Type":
							// Type is written as the entry's raw Type value, while UserGroup below
							// branches on TypeEnum.
							key = wqd.Type;
                            break;

                        case "UserGroup":
                            // A user entry shows the user's domain user name, and a group entry
                            // shows the group name. Any other member type leaves key null, so
                            // nothing is written.
                            if (wqd.TypeEnum == WorkQueueDocument.MemberType.User)
                            {
                                key = wqd.UpToUserByUserId.DomainUserName;
                            }
                            else if (wqd.TypeEnum == WorkQueueDocument.MemberType.Group)
                            {
                                key = wqd.UpToGroupByGroupId.Name;
                            }
                            break;

                        case "Expiration":
                            key = GetWorkQueueExpiration(holiday_hourCalc, wqd);
                            break;

                        default:
		                    // As in the user queue, any other key is resolved from the document
		                    // and its current major version.
		                    key = ci.GetValueByDocumentAndDocumentVersion(d, dv, false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults, false, false);
                            break;
                    }
                    if (key != null) r[ci.Key] = key;
                }

                this.dtResults.Rows.Add(r);
            }
        }

        /// <summary>
        /// Retention rows have no catalog, doc type or quick link arguments, so only the
        /// permission-limiting values, filters and columns narrow the count and the page.
        /// </summary>
        public void GetDataSet_Retention(int sqlPageNumber, int pageSize,
            ColumnFilters2 columnFilters, bool addHiddenData)
        {
            // only display the count if the grid is present
            if (wgResults1 != null)
            {
                this.recordTotal = DocumentRetentionPolicyCollection.GetCountByUser(
                    this.currentUserId,
                    this.docPropsSettings.EnableFieldForLimitingPermissions ? 
                    this.docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null, 
                    this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                        fv => fv.FieldValue).ToArray(),
                    columnFilters, ColumnInfoItems);

                this.SetGridTotalPages();

                this.labelResults.Text = string.Format(
                    this.GetLocalResourceObject("SR_DocumentsCount").ToString(),
                    this.recordTotal.ToString("N0"));
            }

            DocumentRetentionPolicyCollection drps = new DocumentRetentionPolicyCollection();
            drps.LoadByUserPaged(
                this.currentUserId, sqlPageNumber, pageSize, 
                this.dataOrder.FieldDataType, this.dataOrder.DataTable, this.dataOrder.DataColumn,
                this.dataOrder.Custom,
                this.dataOrder.Descending,
                this.docPropsSettings.EnableFieldForLimitingPermissions ? 
                    this.docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                this.currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(
                    fv => fv.FieldValue).ToArray(),
                    columnFilters, ColumnInfoItems);
              
            foreach (DocumentRetentionPolicy drp in drps)
            {
				// The current major version id is read with .Value, which throws if the lookup
				// returns null. That id then loads the version file, and the Thumbnail, Document
				// and default columns read from that file.
				Guid docVersionId = Document.GetDocCurrentVersionMajorId(drp.DocumentId.Value).Value;
                var dvf = new DocumentVersionFile();
                dvf.LoadByPrimaryKey(docVersionId);

                DataRow r = this.dtResults.NewRow();
                if (addHiddenData == true)
                {
					r[this.fldDocTypeId]				= drp.UpToDocument.DocTypeId.Value.ToString("N");
					r[this.fldDocId]					= drp.DocumentId.Value.ToString("N");
                    r[this.fldDocVersionId] = docVersionId.ToString("N");
                    // Retention rows have no custom id, search result or queue type, so these
                    // cells are empty strings.
                    r[this.fldCustomId] = string.Empty;
                    r[this.fldSearchResultEncoded] = string.Empty;
                    r[this.fldQueueType] = string.Empty;
                }

                foreach (var ci in this.ColumnInfoItems.Items)
                {
                    object key = null;
                    switch (ci.Key)
                    {
                        case "Thumbnail":
							if (dvf.DocumentVersionThumbnail != null)
							{
								var ThumbnailPath = dvf.DocumentVersionThumbnail.ThumbnailPath;
								if (!drp.UpToDocument.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
								{
									// The doctype was configured to never display the thumbnail for this doctype
									ThumbnailPath = disabledThumbnail;
								}
								key = ThumbnailPath;
							}
                            break;

                        case "Document":
							key = dvf.BaseName;
                            break;

                        case "Catalog":
                            key = drp.UpToDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                            break;

                        case "DocumentType":
							key = drp.UpToDocument.UpToDocTypeByDocTypeId.Name;
                            break;

                        case "OverridingUser":
                            key = drp.DomainUserName;
                            break;

                        case "RetentionPolicy":
                            // PeriodBase, cast to int, times PeriodMultiplier gives the factor.
                            // For example, base 30 and multiplier 2 give 60, written as "00060" in
                            // the span id.
                            var factor = (int)drp.PeriodBase.Value * drp.PeriodMultiplier.Value;

                            // Only the grid gets the empty span with id "drpCP" + padded factor +
                            // document id ahead of the description; otherwise the description
                            // stands alone. A factor of 1000 formats as "1,000", already five
                            // characters, so it gets no padding.
                            key = (this.wgResults1 != null ?
                                "<span id=\"drpCP" + factor.ToString("N0").PadLeft(5, '0') +
                                drp.DocumentId.Value.ToString("N") + "\" />" : string.Empty) +
                                drp.PeriodDescription;
                            break;

                        case "TimeRemaining":
                            // The end date is the document's local creation time plus base times
                            // multiplier days, and t is what remains from now until then.
                            DateTime dt = drp.UpToDocument.CreatedUtc.Value.ToLocalTime();
                            DateTime endDate = dt.AddDays(
                                (double)(drp.PeriodBase.Value * drp.PeriodMultiplier.Value));
                            TimeSpan t = endDate - DateTime.Now;

                            // A disabled policy always shows "never expires" with the fixed marker
                            // 99999, whatever the dates are.
                            if (drp.Disabled.Value)
                            {
                                key = (this.wgResults1 != null ? "<span id=\"drpTR99999" +
                                drp.DocumentId.Value.ToString("N") + "\" />" : string.Empty) +
                                    Dravobex.ContentCentral.BusinessObjects.
                                    ResourceFiles.LocalizedResources.SR_DocumentResults_NeverExpires;
                            }
                            else if (t.Days < 1)
                            {
                                // t.Days < 1 covers both less than a full day left and an end date
                                // already passed, since Days is then zero or negative. Either case
                                // shows pending removal with marker 00000.
                                key = (this.wgResults1 != null ? "<span id=\"drpTR00000" +
                                drp.DocumentId.Value.ToString("N") + "\" />" : string.Empty) +
                                    Dravobex.ContentCentral.BusinessObjects.
                                    ResourceFiles.LocalizedResources.SR_DocumentResults_PendingRemoval;
                            }
                            else
                            {
                                // For 45 days and 6 hours left, t.Days is 45, so the marker is
                                // "drpTR00045" and the text is "45 Days". Exactly one day uses the
                                // singular resource.
                                key = (this.wgResults1 != null ? "<span id=\"drpTR" +
                                    t.Days.ToString("N0").PadLeft(5, '0') +
                                    drp.DocumentId.Value.ToString("N") + "\" />" : string.Empty) +
                                    t.Days.ToString("N0") + " " + 
                                  (t.Days == 1 ? Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_Day : Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_Days);
                            }
                            break;

                        case "DocumentDateCreated":
                            // Document creation time is stored in UTC and shown in the server's
                            // local time.
                            key = drp.UpToDocument.CreatedUtc.Value.ToLocalTime();
                            break;

                        default:
							// Get Value by Document
							key = ci.GetValueByDocument(dvf.UpToDocumentVersion.UpToDocumentByDocumentId, false, this.ThisIsForSaveAllResults, this.ThisIsForSaveAllResults, false, false);
                            break;
                    }
					if (key != null) r[ci.Key] = key;
				}

                this.dtResults.Rows.Add(r);
            }
        }
    }
}
