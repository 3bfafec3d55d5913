/*
 * Part of the DocumentResults page: it fills the results DataTable with one row per
 * version-history entry of a document, and holds helpers for dtSearch file names, readable
 * durations, work-queue deadlines, session search selections and grid paging.
 * GetDataSet_AllVersions first counts the versions the current user may see, updates the page
 * count through SetGridTotalPages and the results label, then loads one page of versions. For each
 * version it maps the stored action type to a localized label and detail text, and fills every
 * column listed in ColumnInfoItems. The paging members share state between wgResults1's paging
 * behavior and the _GridTotalPages field, so recordTotal must be set before SetGridTotalPages
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.IO;
using System.Collections.Specialized;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Base;
using dtSearch.Engine;
using Newtonsoft.Json;//Newtonsoft.Json.dll
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Infragistics.Web.UI.GridControls;


namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentResults : SecurityBasePage
    {
        #region Versions of a Doc

        /// <summary>
        /// Adds one page of version rows for documentId to dtResults. sqlPageNumber and pageSize go
        /// straight to the paged load, sorting comes from dataOrder, and columnFilters applies to
        /// both the count and the load. When addHiddenData is true, each row also carries the id
        /// fields that the grid keeps alongside the visible columns.
        /// </summary>
        public void GetDataSet_AllVersions(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters, bool addHiddenData, Guid documentId)
        {
            // The count, page total and label are refreshed only when the grid control exists;
            // without it, rows are still loaded but recordTotal and labelResults are left
            // untouched.
            if (wgResults1 != null)
            {
                //get total number of records available
                recordTotal = DocumentVersionCollection.GetCountByUser(documentId, currentUserId, columnFilters, ColumnInfoItems);
                // recordTotal must already hold the new count here, because SetGridTotalPages
                // divides it by the grid page size.
                SetGridTotalPages();
                labelResults.Text = String.Format(GetLocalResourceObject("SR_VersionCount").ToString(), recordTotal.ToString("N0"));
            }
            // The grid type is optional: it stays null when the session has no entry, and null is
            // passed to the load unchanged.
            TypeOfGrid? tog = null;
            if (Session[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType] != null) {
                tog = (TypeOfGrid)Session[WebSessionKeys.WebSession_TypeOfGrid_PrimaryGridType];
            }
            DocumentVersionCollection collection = new DocumentVersionCollection();
            collection.LoadAllVersionsByUserPaged(
                documentId,
                currentUserId,
                tog,
                sqlPageNumber,
                pageSize,
                dataOrder.DataTable,
                dataOrder.DataColumn,
                dataOrder.Custom,
                dataOrder.Descending,
                columnFilters,
                ColumnInfoItems
            );

            foreach (DocumentVersion docVersion in collection)
            {
                Document doc = docVersion.UpToDocumentByDocumentId;
                DocumentVersionFile docVersionFile = null;
                // Only a version whose minor number is 0 supplies its own file record here; for
                // other versions docVersionFile stays null, so the Thumbnail column stays empty
                // and the File column looks up the major version instead.
                if (docVersion.VersionMinor.Value == 0)
                {
                    docVersionFile = docVersion.DocumentVersionFile;
                }
                string action = "";
                string data = "";
                // ActionType is stored as text and parsed ignoring case. A name that is not an
                // ActionEnum member makes Enum.Parse throw, which stops the whole page. A member
                // with no case below leaves action and data as empty strings.
                switch ((DocumentVersion.ActionEnum)Enum.Parse(typeof(DocumentVersion.ActionEnum), docVersion.ActionType, true))
                {
                    // Creation, Copy, Append, Replace and Properties entries describe the changed
                    // fields as a name/value list built by ConvertXmlFieldsToString.
                    case DocumentVersion.ActionEnum.Creation:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionAdded;
                        data = ConvertXmlFieldsToString(docVersion);
                        break;
                    case DocumentVersion.ActionEnum.Copy:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionAddedAsCopy;
                        data = ConvertXmlFieldsToString(docVersion);
                        break;
                    // A move is described by Document.XmlToDetails rather than by the plain field
                    // list.
                    case DocumentVersion.ActionEnum.Move:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionMoved;
                        data = Document.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    // Check-out, undo and check-in entries get only a label, and their detail text
                    // stays empty.
                    case DocumentVersion.ActionEnum.CheckOut:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionCheckedOut;
                        break;
                    case DocumentVersion.ActionEnum.CheckOutUndo:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionCheckOutUndo;
                        break;
                    case DocumentVersion.ActionEnum.CheckIn:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionCheckedIn;
                        break;
                    case DocumentVersion.ActionEnum.Append:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionAppended;
                        data = ConvertXmlFieldsToString(docVersion);
                        break;
                    case DocumentVersion.ActionEnum.Replace:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionReplaced;
                        data = ConvertXmlFieldsToString(docVersion);
                        break;
                    case DocumentVersion.ActionEnum.Properties:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionPropertiesUpdated;
                        data = ConvertXmlFieldsToString(docVersion);
                        break;
                    case DocumentVersion.ActionEnum.UploadNew:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionUploadedRevision;
                        break;
                    // All approval-process actions share ApprovalProcessStep.XmlToDetails for
                    // their detail text; only the label differs.
                    case DocumentVersion.ActionEnum.ApprovalProcessBegin:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionBeginAP;
                        data = ApprovalProcessStep.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.ApprovalProcessEnd:
                        action = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionEndAP;
                        data = ApprovalProcessStep.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.ApprovalProcessPriorityAssign:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionSetPriority;
                        data = ApprovalProcessStep.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.RetentionPolicyAddUpdate:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionAddUpdateRetention;
                        data = DocumentRetentionPolicy.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.RetentionPolicyRemove:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionRemovedRetention;
                        break;
                    case DocumentVersion.ActionEnum.ApprovalProcessApprove:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionApproved;
                        data = ApprovalProcessStep.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.ApprovalProcessVote:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionProcessVote;
                        data = ApprovalProcessStep.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.ApprovalProcessReject:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionRejected;
                        data = ApprovalProcessStep.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    // Work-queue actions format their detail text through
                    // WorkQueueDocument.XmlToDetails.
                    case DocumentVersion.ActionEnum.WorkQueueAssign:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionWorkQAssignment;
                        data = WorkQueueDocument.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.WorkQueueRemove:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionWorkQDeparture;
                        data = WorkQueueDocument.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.WorkQueueExpirationAssign:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionWorkQExpirationChange;
                        data = WorkQueueDocument.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    case DocumentVersion.ActionEnum.WorkQueueExpiration:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionWorkQExpiration;
                        data = WorkQueueDocument.XmlToDetails(docVersion.XmlKeyValuePairs);
                        break;
                    // Annotation, searchable and signature entries carry a label only.
                    case DocumentVersion.ActionEnum.Annotations:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionAnnotationsUpdated;
                        break;
                    case DocumentVersion.ActionEnum.MakeSearchable:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionMakeSearchable;
                        break;
                    case DocumentVersion.ActionEnum.SignatureDistribution:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionSignatureDistribution;
                        break;
                    case DocumentVersion.ActionEnum.SignatureSubmission:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionSignatureSubmission;
                        break;
                    case DocumentVersion.ActionEnum.SignatureCompletion:
                        action = BusinessObjects.ResourceFiles.LocalizedResources.SR_AVActionSignatureCompletion;
                        break;
                }

                // NewRow gives a row with dtResults' schema, so each column key set below must
                // already exist as a column in that table.
                DataRow dr = dtResults.NewRow();
                // The "N" format writes each Guid as 32 hex digits without hyphens. The custom id,
                // encoded search result and queue type are blank because a version row does not
                // come from a search or a queue.
                if (addHiddenData)
                {
                    dr[fldDocTypeId] = doc.DocTypeId.Value.ToString("N");
                    dr[fldDocId] = doc.Id.Value.ToString("N");
                    dr[fldDocVersionId] = docVersion.Id.Value.ToString("N");
                    dr[fldCustomId] = "";
                    dr[fldSearchResultEncoded] = "";
                    dr[fldQueueType] = "";
                }
                // Columns are filled in the order of ColumnInfoItems; a column whose value stays
                // null keeps the row's default value.
                foreach (ColumnInfo columnInfo in ColumnInfoItems.Items)
                {
                    object value = null;
                    switch (columnInfo.Key)
                    {
                        // A thumbnail needs both a file record and a thumbnail record; if the
                        // document's type has thumbnails turned off, disabledThumbnail replaces
                        // the stored path.
                        case "Thumbnail":
                            if (docVersionFile != null &&
                                docVersionFile.DocumentVersionThumbnail != null)
                            {
                                string thumbnail = docVersionFile.DocumentVersionThumbnail.ThumbnailPath;
                                if (!doc.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                                {
                                    thumbnail = disabledThumbnail;
                                }
                                value = thumbnail;
                            }
                            break;
                        case "DateCreated":
                            // The creation time is stored as UTC and shown in the server's local
                            // time zone.
                            value = docVersion.CreatedUtc.Value.ToLocalTime();
                            break;
                        case "V":
                            // Major 2 and minor 1 give the text "2.1".
                            value = docVersion.VersionMajor.Value + "." + docVersion.VersionMinor.Value;
                            break;
                        case "File":                            
                            if (docVersionFile != null)
                            {
                                value = docVersionFile.DocName;
                            }
                            else
                            {
                                // For a minor version, the file name comes from the version row
                                // found through GetVersionMajorId, which costs one extra load per
                                // such row.
                                DocumentVersion docVersionMajor = new DocumentVersion();
                                docVersionMajor.LoadByPrimaryKey(docVersion.GetVersionMajorId().Value);
                                value = docVersionMajor.DocumentVersionFile.DocName;
                            }
                            break;
                        case "User":
                            value = docVersion.DomainUserName;
                            break;
                        case "Action":
                            value = action;
                            break;
                        case "Details":
                            // Versions created by a workflow get the localized workflow marker and
                            // a space in front of the detail text.
                            value = docVersion.CreatedByWorkflow.Value
                                ? Resources.LocalizedResources.SR_VersionHistoryWorkflowIdentifier + " " + data
                                : data;
                            break;
                        default:
                            // Any other column key is resolved by ColumnInfo from the document and
                            // this version; ThisIsForSaveAllResults is passed for two of the
                            // flags.
                            value = columnInfo.GetValueByDocumentAndDocumentVersion(doc, docVersion, false, ThisIsForSaveAllResults, ThisIsForSaveAllResults, false, false);
                            break;
                    }
                    if (value != null)
                    {
                        dr[columnInfo.Key] = value;
                    }
                }
                dtResults.Rows.Add(dr);
            }
        }
        #endregion

        #region Utilities
        /// <summary>
        /// When dtSearch reports an item inside a zip, mdb or dbf container (its Filename contains
        /// the extension followed by "&gt;"), the container path is cut from Location up to the
        /// last occurrence of that extension plus its 4 characters. For Location
        /// "D:\x\pack.zip\sub", LastIndexOf(".zip") is 9, so the result is the first 13 characters,
        /// "D:\x\pack.zip". Other items return Filename unchanged.
        /// </summary>
        private string GetFileNameFromDtSearchResult(SearchResultsItem currentItem)
        {
            if (currentItem.Filename.Contains(".zip>"))
            {
                return currentItem.Location.Substring(0, 4 + currentItem.Location.LastIndexOf(".zip"));
            }
            else if (currentItem.Filename.Contains(".mdb>"))
            {
                return currentItem.Location.Substring(0, 4 + currentItem.Location.LastIndexOf(".mdb"));
            }
            else if (currentItem.Filename.Contains(".dbf>"))
            {
                return currentItem.Location.Substring(0, 4 + currentItem.Location.LastIndexOf(".dbf"));
            }
            else
            {
                return currentItem.Filename;
            }
        }
        /// <summary>
        /// The date is converted to the server's local time and written month/day/year with a
        /// 12-hour clock; the AM/PM designator comes from the current culture.
        /// </summary>
        private string GetDeadlineTextDate(DateTimeOffset deadlineDate)
        {
            //ISO 8601 is toString("o")
            return deadlineDate.ToLocalTime().ToString("MM/dd/yyyy hh:mm:ss tt");
        }
        /// <summary>
        /// Picks the largest unit that fits and shows it with at most one smaller unit, dropping
        /// everything below that. Each branch checks a Total* threshold, so 90 seconds
        /// (TotalMinutes 1.5) falls into the minutes branch and reads "1" plus the singular minute
        /// label.
        /// </summary>
        private string GetTextDuration(TimeSpan timeSpan)
        {
            string output = "";
            if (timeSpan.TotalMinutes < 1)
            {
                output = timeSpan.Seconds.ToString("N0");
                output += (timeSpan.Seconds == 1) ? " " + LocalizedResources.SR_Second : " " + LocalizedResources.SR_Seconds;

            }
            else if (timeSpan.TotalHours < 1)
            {
                output = timeSpan.Minutes.ToString("N0");
                output += (timeSpan.Minutes == 1) ? " " + LocalizedResources.SR_Minute : " " + LocalizedResources.SR_Minutes;
            }
            else if (timeSpan.TotalDays < 1)
            {
                // Between one hour and one day, hours and minutes are shown, for example 2 h 5 min
                // reads "2", the plural hour label, "5" and the plural short minute label.
                output = timeSpan.Hours.ToString("N0");
                output += (timeSpan.Hours == 1) ? " " + LocalizedResources.SR_Hour + " " : " " + LocalizedResources.SR_Hours + " ";
                output += timeSpan.Minutes.ToString("N0");
                output += (timeSpan.Minutes == 1) ? " " + LocalizedResources.SR_Min : " " + LocalizedResources.SR_Mins;
            }
            else if (timeSpan.TotalDays < 7)
            {
                // From one up to seven days, days and hours are shown; minutes are dropped.
                output = timeSpan.Days.ToString("N0");
                output += (timeSpan.Days == 1) ? " " + LocalizedResources.SR_Day + " " : " " + LocalizedResources.SR_Days + " ";
                output += timeSpan.Hours.ToString("N0");
                output += (timeSpan.Hours == 1) ? " " + LocalizedResources.SR_Hour : " " + LocalizedResources.SR_Hours;
            }
            else if (timeSpan.TotalDays < 31) // time is measured in weeks
            {
                // Weeks are whole days divided by 7 and floored. For 17 days, weeks is 2 and the
                // remainder is 3 days, giving "2 weeks 3 days"; a zero-day remainder adds nothing
                // after the week part.
                double weeks = Math.Floor(timeSpan.Days / 7.0);
                TimeSpan remainder = timeSpan.Subtract(TimeSpan.FromDays(weeks * 7.0));
                output = weeks.ToString("N0");
                output += (weeks == 1) ? " " + LocalizedResources.SR_Week + " " : " " + LocalizedResources.SR_Weeks + " ";
                if (remainder.Days > 0)
                {
                    output += remainder.Days.ToString("N0");
                    output += (remainder.Days == 1) ? " " + LocalizedResources.SR_Day : " " + LocalizedResources.SR_Days;
                }

            }
            else if (timeSpan.TotalDays < 366) // time is measured in months
            {
                // A month is taken as 30.4375 days (365.25 / 12). For 100 days: 100 / 30.4375 ≈
                // 3.29 gives 3 months; the remainder is 8.6875 days, whose Days is 8, so one week
                // is added.
                double months = Math.Floor(timeSpan.Days / (30 + (7.0 / 16.0)));
                TimeSpan remainder = timeSpan.Subtract(TimeSpan.FromDays(months * (30 + (7.0 / 16.0))));
                output = months.ToString("N0");
                output += (months == 1) ? " " + LocalizedResources.SR_Month + " " : " " + LocalizedResources.SR_Months + " ";
                double weeks = Math.Floor(remainder.Days / 7.0);
                if (weeks > 0)
                {
                    output += weeks.ToString("N0");
                    output += (weeks == 1) ? " " + LocalizedResources.SR_Week : " " + LocalizedResources.SR_Weeks;
                }

            }
            else // time is measured in years (rest of the days will be discounted)
            {
                // A year is taken as 365.25 days. For 800 days: 2 years, remainder 69.5 days (Days
                // 69), and 69 / 30.4375 ≈ 2.27 gives 2 months. Weeks and days left over are not
                // shown.
                double years = Math.Floor(timeSpan.Days / (365 + (1.0/4.0)));
                TimeSpan remainder = timeSpan.Subtract(TimeSpan.FromDays(years * (365 + (1.0 / 4.0))));
                output = years.ToString("N0");
                output += (years == 1) ? " " + LocalizedResources.SR_Year + " " : " " + LocalizedResources.SR_Years + " ";
                double months = Math.Floor(remainder.Days / (30 + (7.0 / 16.0)));
                if (months > 0)
                {
                    output += months.ToString("N0");
                    output += (months == 1) ? " " + LocalizedResources.SR_Month : " " + LocalizedResources.SR_Months;
                }

            }
            return output;
        }
        /// <summary>
        /// Returns an empty string when the work-queue entry has no expiration multiplier or
        /// interval type. Otherwise the deadline is the entry's creation time moved forward by
        /// multiplier × interval through the business-hours calculator, and the text is either the
        /// expired label or the formatted deadline.
        /// </summary>
        private string GetWorkQueueExpiration(BusinessHoursCalculation bhc, WorkQueueDocument wqd)
        {
            string output = "";
            WorkQueueIntervalType? intervalType = wqd.ExpirationIntervalAsEnum;
            int? multiplier = wqd.ExpirationMultiplier;
            if (multiplier == null || intervalType == null)
            {
                return output;
            }
            else
            {
                DateTimeOffset returnedDate;

                // CreatedUtc is marked as UTC before conversion so that the DateTimeOffset gets a
                // zero offset; a DateTime of unspecified kind would otherwise take the server's
                // local offset.
                DateTimeOffset inDate = (DateTimeOffset)DateTime.SpecifyKind(wqd.CreatedUtc.Value, DateTimeKind.Utc);

                returnedDate = bhc.GetResultingDateFromIntervalInFuture(inDate, multiplier.Value, intervalType.Value);

                // DateTimeOffset comparison uses the UTC instant, so a deadline exactly equal to
                // now already counts as expired.
                if ((DateTimeOffset)DateTime.UtcNow >= returnedDate)
                {
                    output = Resources.LocalizedResources.SR_Expired;
                }
                else 
                {
                    output = GetDeadlineTextDate(returnedDate);
                }
                return output;
            }
        }
        /// <summary>
        /// Joins the fields decoded from XmlKeyValuePairs as [Name] = "Value" pairs separated by ",
        /// ", in the dictionary's enumeration order. Fields Amount=5 and Title=A give [Amount] =
        /// "5", [Title] = "A"; no fields give an empty string.
        /// </summary>
        private string ConvertXmlFieldsToString(DocumentVersion docVersion)
        {
            string returnString = "";
            Dictionary<string, string> fieldsNameValue = Document.XmlToFieldsByName(docVersion.XmlKeyValuePairs);
            using (Dictionary<string, string>.Enumerator en = fieldsNameValue.GetEnumerator())
            {
                int index = 0;
                while (en.MoveNext())
                {
                    // The separator is written before every pair except the first, so the result
                    // has no leading or trailing comma.
                    if (index > 0)
                    {
                        returnString += ", ";
                    }
                    returnString = returnString + "[" + en.Current.Key + "] = \"" + en.Current.Value + "\"";
                    index++;
                }
            }
            return returnString;
        }
        /// <summary>
        /// Returns the values (index paths) of the catalog dictionary stored in the session, or an
        /// empty collection when the session has no entry. The session entry must be a
        /// Dictionary&lt;string, string&gt; for the loop to run.
        /// </summary>
        private StringCollection GetIndexPathsToSearch()
        {
            Object indexPathsToSearch;
            Dictionary<string, string> listOfIndexPathsToSearch = new Dictionary<string, string>();
            indexPathsToSearch = Session["parmSearchResults_CatalogNamesIndexPathsToSearch_kvp"];
            if (indexPathsToSearch != null)
            {
                listOfIndexPathsToSearch = (indexPathsToSearch as Dictionary<string, string>);
            }
            StringCollection listOfIndexPathsToSearch2 = new StringCollection();
            foreach (KeyValuePair<string, string> kvp in listOfIndexPathsToSearch)
            {
                listOfIndexPathsToSearch2.Add(kvp.Value);
            }
            return listOfIndexPathsToSearch2;
        }
        /// <summary>
        /// Returns the doc-type collection stored in the session, or a new empty collection when
        /// none is stored.
        /// </summary>
        private StringCollection GetDocTypesToSearch()
        {
            StringCollection docTypesToSearch = new StringCollection();
            Object objDocTypes = Session["parmSearchResults_DocTypesToSearch_specialStringCol"];
            if (objDocTypes != null)
            {
                docTypesToSearch = (objDocTypes as StringCollection);
            }
            return docTypesToSearch;
        }
        /// <summary>
        /// Returns the keys (catalog names) of the same session dictionary that
        /// GetIndexPathsToSearch reads. Both enumerate that one dictionary, so while the entry is
        /// unchanged the n-th catalog name and the n-th index path come from the same entry.
        /// </summary>
        private StringCollection GetCatalogNamesToSearch()
        {
            Object indexPathsToSearch;
            Dictionary<string, string> listOfIndexPathsToSearch = new Dictionary<string, string>();
            indexPathsToSearch = Session["parmSearchResults_CatalogNamesIndexPathsToSearch_kvp"];
            if (indexPathsToSearch != null)
            {
                listOfIndexPathsToSearch = (indexPathsToSearch as Dictionary<string, string>);
            }
            StringCollection listOfIndexPathsToSearch2 = new StringCollection();
            foreach (KeyValuePair<string, string> kvp in listOfIndexPathsToSearch)
            {
                listOfIndexPathsToSearch2.Add(kvp.Key);
            }
            return listOfIndexPathsToSearch2;
        }
        #endregion

        #region Paging
        /// <summary>
        /// Zero-based page index of the results grid; reads 0 when the grid is absent, while
        /// setting it requires wgResults1 to exist.
        /// </summary>
        private int GridPageNumber
        {
            get
            {
                if (wgResults1 != null)
                {
                    return wgResults1.Behaviors.Paging.PageIndex;
                }
                return 0;
            }
            set
            {
                wgResults1.Behaviors.Paging.PageIndex = value;
            }
        }
        /// <summary>
        /// Holds the page count last computed by SetGridTotalPages.
        /// </summary>
        private int GridTotalPages
        {
            get
            {
                return _GridTotalPages;
            }
            set
            {
                _GridTotalPages = value;
            }
        }
        private void SetGridTotalPages()
        {
            // The decimal cast keeps the fraction so Ceiling rounds up: 45 records at 20 per page
            // gives 2.25, so 3 pages; 0 records gives 0 pages.
            GridTotalPages = (int)Math.Ceiling(((decimal)recordTotal) / gridSettings.GridPageSize);
            // A stored page index greater than the new page count, such as index 5 when only 3
            // pages remain, is reset to the first page.
            if (GridPageNumber > GridTotalPages)
            {
                GridPageNumber = 0;
            }
            if (wgResults1 != null)
            {
                wgResults1.Behaviors.Paging.PageSize = gridSettings.GridPageSize;
                // The grid's page size is kept in step with the settings, and paging controls are
                // turned on only when there is more than one page.
                wgResults1.Behaviors.Paging.Enabled = GridTotalPages > 1;
            }
        }
        #endregion
    }
}//namespace
