/*
 * Builds CSV report files from a ReportTemplate, and supplies the query helpers that choose which
 * rows go into them. Generate reads the template's report type and passes the template to a
 * matching collection class. ReportWriter manages the output file. Its constructor works out the
 * path, opens the file and writes a title block. Its other write methods append rows, and
 * CloseAndFinish must come last, because it stores the final path on the template, saves the
 * template and closes the stream. SegmentValues keeps the latest value for each segment so a
 * caller can tell when a value changes. The static helpers build the column header texts and add
 * text, numeric, date, time and doc type field conditions to an EntitySpaces dynamic query.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.DirectoryServices;

using System.Xml.XPath;
using System.Xml.Serialization;

using System.Collections.Generic;
using System.Collections.Specialized;

using System.Globalization;


using EntitySpaces.Interfaces;

using Dravobex;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Holds the template and the shared column names, and nests the writer and segment cache used
    /// to produce one report.
    /// </summary>
    internal class ReportGenerator
    {
        /// <summary>
        /// Set once by the constructor and read by Generate to choose the report type.
        /// </summary>
        public ReportTemplate _reportTemplate;

        #region Constants

        /// <summary>
        /// A mutable static, so any change to it affects every generator in the process.
        /// </summary>
        public static int SQLPageSize = 250;
        /// <summary>
        /// Custom format for a sortable 24-hour timestamp, with year first and seconds last; also a
        /// mutable static.
        /// </summary>
        public static string FullDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Name of a result column, shared by the segment constant below so that both refer to the
        /// same column.
        /// </summary>
        public static readonly string colDocTypeFieldText = "dtfText";

        /// <summary>
        /// Result column names for the values that group rows into segments.
        /// </summary>
        public static readonly string colSegment_CatalogName = "segCatalogName";
        public static readonly string colSegment_DocTypeName = "segDocTypeName";
        /// <summary>
        /// Static initializers run in textual order, so this reads the value of colDocTypeFieldText
        /// only because that field is declared above; if the two were swapped, this would be null.
        /// </summary>
        public static readonly string colSegment_DocTypeFieldText = colDocTypeFieldText;
        public static readonly string colSegment_ApprovalProcessName = "segApprovalProcess";
        public static readonly string colSegment_PacketTemplateName = "segPacketTemplateName";

        /// <summary>
        /// Result column names for the built-in system fields that a report can output.
        /// </summary>
        public static readonly string colSystemField_CatalogName = "sysCatalogName";
        public static readonly string colSystemField_CatalogId = "sysCatalogId";
        public static readonly string colSystemField_DocTypeName = "sysDocTypeName";
        public static readonly string colSystemField_DocTypeId = "sysDocTypeId";
        public static readonly string colSystemField_DocumentCreationDate = "sysDocumentCreationDate";
        public static readonly string colSystemField_DocumentCreator = "sysDocumentCreator";
        public static readonly string colSystemField_DocumentFilename = "sysDocumentFilename";
        public static readonly string colSystemField_DocumentFolder = "sysDocumentFolder";
        public static readonly string colSystemField_DocumentId = "sysDocumentId";
        public static readonly string colSystemField_DocumentModifiedDate = "sysDocumentModifiedDate";
        public static readonly string colSystemField_DocumentPath = "sysDocumentPath";
        public static readonly string colSystemField_DocumentVersion = "sysDocumentVersion";
        public static readonly string colSystemField_PagesCaptured = "sysPagesCaptured";

        #endregion Constants

        #region Constructor

        /// <summary>
        /// No null check is made, so a null template fails later, when Generate reads its TypeEnum.
        /// </summary>
        public ReportGenerator(ReportTemplate template)
        {
            _reportTemplate = template;
        }

        #endregion Constructor

        #region Generate Entry Function

        /// <summary>
        /// Calls the appropriate generate function off of the
        /// various large collection types.
        /// </summary>
        public void Generate()
        {
            // Each case creates a new, empty collection and hands it the whole template. Any
            // report type without a case here produces no output and raises no error.
            switch (_reportTemplate.TypeEnum)
            {
                // Approval process reports are built from step history records, not from documents
                // directly.
                case ReportTemplate.ReportType.ApprovalProcessDocuments:
                    ApprovalProcessStepHistoryCollection approvalProcessStepHistoryCollection = new ApprovalProcessStepHistoryCollection();
                    approvalProcessStepHistoryCollection.GenerateReport(_reportTemplate);
                    break;
                // Captured documents and captured pages both use DocumentCollection, but call
                // different report methods on it.
                case ReportTemplate.ReportType.CapturedDocuments:
                    DocumentCollection documentCollection = new DocumentCollection();
                    documentCollection.GenerateDocumentsCapturedReport(_reportTemplate);
                    break;
                // Same collection type as the case above, with the pages-captured method instead.
                case ReportTemplate.ReportType.CapturedPages:
                    DocumentCollection documentCollection4 = new DocumentCollection();
                    documentCollection4.GeneratePagesCapturedReport(_reportTemplate);
                    break;
                case ReportTemplate.ReportType.Documents:
                    DocumentVersionFileCBCollection documentVersionFileCBCollection = new DocumentVersionFileCBCollection();
                    documentVersionFileCBCollection.GenerateReport(_reportTemplate);
                    break;
                case ReportTemplate.ReportType.WorkQueueDocuments:
                    WorkQueueDocumentCollection workQueueDocumentCollection = new WorkQueueDocumentCollection();
                    workQueueDocumentCollection.GenerateReport(_reportTemplate);
                    break;
                case ReportTemplate.ReportType.IncompletePackets:
                    PacketTemplateCollection packetTemplateCollection = new PacketTemplateCollection();
                    packetTemplateCollection.GenerateReport(_reportTemplate);
                    break;
            }
        }

        #endregion Generate Entry Function

        #region Report Helper Class

        /// <summary>
        /// Writes one CSV report file. Construction opens the file and writes the title rows. The
        /// WriteCSVHeader, WriteSegmentHeader, WriteCSVRecord and WriteSummaryRows methods can then
        /// be called in any order, and CloseAndFinish must be the final call.
        /// </summary>
        public class ReportWriter
        {
            /// <summary>
            /// The template also receives the final file path when CloseAndFinish runs.
            /// </summary>
            protected ReportTemplate Template;
            /// <summary>
            /// In KeepAll mode this is replaced by a timestamped name before the file is opened.
            /// </summary>
            protected FileInfo ReportFileInfo;
            /// <summary>
            /// Opened by the constructor and closed by CloseAndFinish; every write method relies on
            /// it still being open.
            /// </summary>
            protected StreamWriter Writer;

            #region Constructor

            /// <summary>
            /// Can throw while parsing the output mode, while creating the folder or while opening
            /// the file. In each of those cases no writer is returned and the title rows are never
            /// written.
            /// </summary>
            public ReportWriter(ReportTemplate reportTemplate)
            {
                Template = reportTemplate;

                // Set the directory and path to the report file
                XmlKeyedSection.SystemFolders systemFolders = new XmlKeyedSection.SystemFolders();

                // Each template gets its own subfolder of the configured reports folder, named
                // after the template.
                string ReportDir = Path.Combine(systemFolders.Reports, Template.Name);
                string ReportOutputPath = Path.Combine(ReportDir, Template.OutputFilename);

                // Substitue any invalid chars
                string ReportOutputPathCleansed = PathUtility.SubstituteInvalidPathChars(ReportOutputPath, "_");

                // Create the file info instance
                ReportFileInfo = new FileInfo(ReportOutputPathCleansed);

                // Set the append mode - we'll remain correct in appending to existing
                // files (across reports or within the same report).
                bool FileAppendMode = false;

                // Enum.Parse matches the stored mode text against the enum names and throws
                // ArgumentException when nothing matches. Any parsed mode other than the two cases
                // below leaves append off, so an existing file at the path is truncated and
                // overwritten.
                switch ((ReportTemplate.ReportFileOutputMode)Enum.Parse(typeof(ReportTemplate.ReportFileOutputMode), Template.FileOutputMode))
                {
                    case ReportTemplate.ReportFileOutputMode.Append:
                        FileAppendMode = true;
                        break;
                    // The append flag stays false here as well, because the timestamped name
                    // points at a new file.
                    case ReportTemplate.ReportFileOutputMode.KeepAll:
                        // We want to retain all versions of the report. We'll make the
                        // file unique by appended the current timestamp to it.
                        string DirectoryName = ReportFileInfo.DirectoryName;
                        // Takes the bare name without its extension, so the timestamp goes before
                        // the extension; a name ending in .csv keeps .csv at the end.
                        string GUIDTimestampedFilename = Path.GetFileNameWithoutExtension(ReportFileInfo.FullName);
                        string Extension = ReportFileInfo.Extension;
                        // ToFileTime returns a count of 100-nanosecond intervals, so two runs at
                        // different instants get different suffixes. The resulting name has the
                        // form name_ticks.ext.
                        string NewFilename = GUIDTimestampedFilename + "_" + DateTime.Now.ToFileTime().ToString() + Extension;

                        // Cleanse just the filename and not the path.
                        NewFilename = PathUtility.SubstituteInvalidFileNameChars(NewFilename, "_");

                        // The directory part was already cleansed above, so only the new file name
                        // needs the second substitution.
                        ReportFileInfo = new FileInfo(Path.Combine(DirectoryName, NewFilename));
                        break;
                }

                // Create output report folder
                try
                {
                    // DirectoryInfo.Create also creates any missing parent folders, so a missing
                    // reports root is created too.
                    if (!ReportFileInfo.Directory.Exists)
                    {
                        ReportFileInfo.Directory.Create();
                    }
                }
                catch (Exception ex)
                {
                    // The new message starts with localized text that names the folder and ends
                    // with the original error message.
                    throw new Exception(String.Format(ResourceFiles.LocalizedResources.SR_ReportGenerator_ErrorFolderCreate, ReportFileInfo.DirectoryName) + " " + ex.Message);
                }

                // Open the file for writing
                Writer = new StreamWriter(ReportFileInfo.FullName, FileAppendMode, Encoding.UTF8, 65536);
                // Every write is pushed to the file at once, so a report that fails part-way still
                // leaves the rows written so far on disk.
                Writer.AutoFlush = true;

                // Write the report header
                WriteHeader();
            }

            #endregion Constructor

            #region Write Header

            /// <summary>
            /// Writes the title row, then the template name and type row, then the description if
            /// there is one. The first two rows are quoted so that commas in the localized date or
            /// the template name stay in the first cell.
            /// </summary>
            protected void WriteHeader()
            {
                DateTime now = DateTime.Now.ToLocalTime();

                // Uses the long date and time forms of the current culture, so the text of this
                // row depends on the server's locale.
                string TitleRow = String.Format(@"""{0} - {1} {2}""", ResourceFiles.LocalizedResources.SR_ReportGenerator_Header_Title, now.ToLongDateString(), now.ToLongTimeString());
                // Produces a row of the form "Name (type label localized type)".
                string TypeRow = String.Format(@"""{0} ({1} {2})""", Template.Name, ResourceFiles.LocalizedResources.SR_ReportGenerator_Header_Type, Template.TypeEnum.ToLocalizedString());
                string DescriptionRow = "";

                // An empty or null description adds no row, so the title block is either two or
                // three lines long.
                if (!String.IsNullOrEmpty(Template.Description))
                {
                    DescriptionRow = Template.Description;
                }

                // These rows are not escaped the way WriteCSVRecord escapes its values; the
                // description row is written exactly as stored.
                Writer.WriteLine(TitleRow);
                Writer.WriteLine(TypeRow);
                if (!String.IsNullOrEmpty(DescriptionRow))
                {
                    Writer.WriteLine(DescriptionRow);
                }

                Writer.Flush();
            }

            /// <summary>
            /// Used for the column title row, so header cells get the same quoting and escaping as
            /// data cells.
            /// </summary>
            public void WriteCSVHeader(StringCollection headerColumns, bool prependWithEmptyRow)
            {
                // A line holding a single space separates the column titles from whatever precedes
                // them in the file.
                if (prependWithEmptyRow)
                {
                    Writer.WriteLine(" ");
                }

                WriteCSVRecord(headerColumns);
            }

            #endregion Write Header

            #region Write Segment Header

            /// <summary>
            /// Writes one quoted row of the form "label: value; label: value", listing only the
            /// segments whose cached value is not empty. The segments appear in collection order,
            /// and the values come from what IsValueUpdated last stored.
            /// </summary>
            public void WriteSegmentHeader(ReportSegmentCollection segments, SegmentValues segmentValues)
            {
                string rowContent = "";
                // Starts at -1 so that the first value written brings it to 0 and gets no
                // separator. Each later value brings it above 0 and is preceded by "; ".
                int count = -1;

                foreach (ReportSegment reportSegment in segments)
                {
                    // GetValue returns an empty string for a segment that has never been cached,
                    // so such a segment is left out of the row.
                    string segmentValue = segmentValues.GetValue(reportSegment.TypeEnum, reportSegment.DocTypeFieldId);

                    if (!String.IsNullOrEmpty(segmentValue))
                    {
                        count += 1;

                        if (count > 0)
                        {
                            rowContent += "; ";
                        }

                        // A doc type field segment is labelled with the field's own name; every
                        // other segment type uses its localized type name.
                        if (reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocTypeField)
                        {
                            rowContent += String.Format(@"{0}: {1}", reportSegment.UpToDocTypeFieldByDocTypeFieldId.Name, segmentValue);
                        }
                        else
                        {
                            rowContent += String.Format(@"{0}: {1}", reportSegment.TypeEnum.ToLocalizedString(), segmentValue);
                        }
                    }

                }

                // If every segment value is empty, nothing is written, not even the spacer line.
                if (!String.IsNullOrEmpty(rowContent))
                {
                    // A blank spacer line, then the whole segment text in one quoted cell. Quotes
                    // inside the values are not doubled.
                    Writer.WriteLine(" ");
                    Writer.WriteLine(@"""" + rowContent + @"""");
                }
            }

            #endregion Write Segment Header

            #region Write Summary Rows

            /// <summary>
            /// Writes the rows exactly as given, so the caller must already have formatted them as
            /// CSV.
            /// </summary>
            public void WriteSummaryRows(StringCollection summaryRows)
            {
                // Spacer line between the data and the summary.
                Writer.WriteLine(" ");

                foreach (string rowContent in summaryRows)
                {
                    Writer.WriteLine(rowContent);
                }
            }

            #endregion Write Summary Rows

            #region Write CSV Record

            /// <summary>
            /// Writes one CSV line. For example, the values a"b and c give the line "a""b","c". An
            /// empty collection writes an empty line, and a null entry throws
            /// NullReferenceException at the Replace call.
            /// </summary>
            public void WriteCSVRecord(StringCollection columns)
            {
                // Same counter pattern as in WriteSegmentHeader: only values after the first get a
                // leading comma.
                int count = -1;
                string value = "";

                foreach (string column in columns)
                {
                    count += 1;

                    if (count > 0)
                    {
                        value += ",";
                    }

                    // Doubles embedded quotes as CSV requires. It then turns each
                    // Environment.NewLine sequence into a space, and after that any remaining
                    // carriage return, so a value containing a line break still occupies a single
                    // line.
                    value += @"""" + column.Replace(@"""", @"""""").Replace(Environment.NewLine, " ").Replace('\r', ' ') + @"""";
                }

                // The explicit Flush repeats what AutoFlush already does after each write.
                Writer.WriteLine(value);
                Writer.Flush();
            }

            #endregion Write CSV Record

            #region Helpers

            /// <summary>
            /// Must be the last call on the writer: once the stream is closed, any further write
            /// throws ObjectDisposedException.
            /// </summary>
            public void CloseAndFinish()
            {
                Writer.Flush();
                // Two spacer lines end the report. In Append mode they also separate this run from
                // the next one added to the same file.
                Writer.WriteLine(" ");
                Writer.WriteLine(" ");
                Writer.Flush();

                // Save the last file name in the template - so user can navigate from
                // the web UI to open the file in their browser.
                Template.LastFileName = ReportFileInfo.FullName;
                // Persists the template, including the new LastFileName. In KeepAll mode that is
                // the timestamped path, so the saved name points at this run's file.
                Template.Save();

                // Close and Dispose release the same stream; both run only if Save above did not
                // throw.
                Writer.Close();
                Writer.Dispose();
            }

            #endregion Helpers
        }

        #endregion Report Helper Class

        #region Segment Helper Class

        /// <summary>
        /// Remembers the most recent value of each segment under a key built from the segment type
        /// and the optional doc type field id. A linear list search looks up the entries, which
        /// suits the small number of segments a template defines.
        /// </summary>
        public class SegmentValues
        {
            /// <summary>
            /// One cached entry. A probe made with only a type and an id serves as the lookup key,
            /// and a full entry holds a stored value.
            /// </summary>
            private class SegmentValue
            {
                private ReportTemplate.ReportSegmentType Type;
                private Guid? DocTypeFieldId;

                public SegmentValue(ReportTemplate.ReportSegmentType type, Guid? docTypeFieldId)
                {
                    this.Type = type;
                    this.DocTypeFieldId = docTypeFieldId;
                }

                public SegmentValue(ReportTemplate.ReportSegmentType type, Guid? docTypeFieldId, string value)
                {
                    this.Type = type;
                    this.DocTypeFieldId = docTypeFieldId;
                    this.Value = value;
                }

                /// <summary>
                /// The key is the enum name followed by the field id in "N" format, which is 32 hex
                /// digits without hyphens. Two doc type field segments for different fields
                /// therefore never share a key, while a segment without an id is keyed by its type
                /// name alone.
                /// </summary>
                public string Key
                {
                    get
                    {
                        // Type.ToString gives the enum member name, so renaming a member changes
                        // the keys, though only within a single run, since the cache is kept in
                        // memory.
                        string key = Type.ToString();

                        // A null id adds nothing to the key, so a segment type with and without an
                        // id would map to different entries.
                        if (DocTypeFieldId.HasValue)
                        {
                            key += DocTypeFieldId.Value.ToString("N");
                        }

                        return key;
                    }
                }

                /// <summary>
                /// May be null if the caller stored null through IsValueUpdated.
                /// </summary>
                public string Value
                {
                    get;
                    set;
                }
                public string ExtendedValue
                {
                    get;
                    set;
                }
            }

            /// <summary>
            /// Holds at most one entry per key, because IsValueUpdated updates an existing entry
            /// instead of adding a second one.
            /// </summary>
            private List<SegmentValue> _collection;

            public SegmentValues()
            {
                _collection = new List<SegmentValue>();
            }

            /// <summary>
            /// Returns the cached value for the given segment, or an empty string when that segment
            /// has not been stored yet.
            /// </summary>
            public string GetValue(ReportTemplate.ReportSegmentType SegmentType, Guid? DocTypeFieldId)
            {
                string value = "";

                #region Find the existing value

                // A throwaway instance, built only to reuse the Key rule, so the lookup key always
                // matches the way entries were stored.
                SegmentValue segment = new SegmentValue(SegmentType, DocTypeFieldId);

                // List.Find returns the first match or null. Since keys are unique in the list,
                // the first match is the only match.
                SegmentValue existingSegmentValue = _collection.Find(FindSegmentValueByKey(segment.Key));

                if (existingSegmentValue != null)
                {
                    value = existingSegmentValue.Value;
                }

                #endregion Find the existing value

                // Can still return null if null was stored, so callers that test with
                // String.IsNullOrEmpty handle both cases.
                return value;
            }

            /// <summary>
            /// Stores the value and reports whether it differs from what was cached. For a segment
            /// given "A", then "A", then "B", it returns true, false, true. The first value for any
            /// key always counts as a change.
            /// </summary>
            public bool IsValueUpdated(ReportTemplate.ReportSegmentType SegmentType, Guid? DocTypeFieldId, string Value)
            {
                SegmentValue segment = new SegmentValue(SegmentType, DocTypeFieldId, Value);

                #region Add or update the value into the cache

                // Looks up the key in the same way as GetValue.
                SegmentValue existingSegmentValue = _collection.Find(FindSegmentValueByKey(segment.Key));

                // Expect this value to be updated any time this returns TRUE
                bool segmentValueUpdated = false;

                // The string != operator compares values ordinally, so a change in letter case
                // counts as an update.
                if (existingSegmentValue != null)
                {
                    // Check to see if the replacement value is different
                    // than the original value - we'll let the caller
                    // know it's updated.
                    if (existingSegmentValue.Value != segment.Value)
                    {
                        // The stored value is overwritten below whatever the result, so the next
                        // call compares against this new value.
                        segmentValueUpdated = true;
                    }

                    existingSegmentValue.Value = Value;
                }
                else
                {
                    // A new key is added along with its value, which makes the first call for each
                    // segment return true.
                    _collection.Add(segment);

                    segmentValueUpdated = true;
                }
                #endregion Add or update the value into the cache

                return segmentValueUpdated;
            }

            #region FindSegmentValueByKey

            /// <summary>
            /// Returns a closure over the key for List.Find. The Key property is recomputed for
            /// every element tested.
            /// </summary>
            private Predicate<SegmentValue> FindSegmentValueByKey(string key)
            {
                return delegate (SegmentValue segmentValue)
                {
                    return (segmentValue.Key == key);
                };
            }

            #endregion FindSegmentValueByKey
        }

        #endregion Segment Helper Class

        #region Helper Functions

        /// <summary>
        /// Returns one header text per report column, in the template's column order, so the list
        /// lines up with the data columns. Segment columns are left out when outputSegmentHeader is
        /// false. The header row is also written to the file here, unless segment headers are
        /// turned on.
        /// </summary>
        public static StringCollection GenerateHeaderRecordInfo(ReportTemplate reportTemplate, ReportWriter writer, bool outputSegmentHeader = true)
        {
            StringCollection headerRecordColumns = new StringCollection();

            // Iterates the template's own column collection, so the header order follows the order
            // of that collection.
            foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
            {
                // Dropping segment columns here means the data rows must drop the same columns, or
                // the cells shift left under the wrong titles.
                if (reportColumn.TypeEnum == ReportTemplate.ReportColumnType.Segment && !outputSegmentHeader)
                {
                    continue;
                }

                // A custom header text overrides every derived name below.
                if (!String.IsNullOrEmpty(reportColumn.HeaderText))
                {
                    headerRecordColumns.Add(reportColumn.HeaderText);
                    continue;
                }

                string headerText;
                // Each branch adds exactly one entry, so every column that is not skipped gets
                // exactly one header cell.
                switch (reportColumn.TypeEnum)
                {
                    case ReportTemplate.ReportColumnType.Segment:

                        // SegmentTypeKeyEnum is nullable, and reading Value throws
                        // InvalidOperationException when a segment column has no segment type set.
                        switch (reportColumn.SegmentTypeKeyEnum.Value)
                        {
                            case ReportTemplate.ReportSegmentType.DocTypeField:
                                headerRecordColumns.Add(reportColumn.UpToDocTypeFieldByDocTypeFieldId.Name);
                                break;
                            default:
                                headerText = reportColumn.SegmentTypeKeyEnum.Value.ToLocalizedString();
                                headerRecordColumns.Add(headerText);
                                break;
                        }

                        break;
                    case ReportTemplate.ReportColumnType.ReportType:

                        switch (reportTemplate.TypeEnum)
                        {
                            case ReportTemplate.ReportType.ApprovalProcessDocuments:
                                // The stored ReportTypeKey must be a member name of the
                                // approval-process column enum, or Enum.Parse throws
                                // ArgumentException.
                                ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType approvalProcessDocumentsType = (ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType), reportColumn.ReportTypeKey);
                                headerText = approvalProcessDocumentsType.ToLocalizedString();

                                switch (approvalProcessDocumentsType)
                                {
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_User:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstApprovalToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.FirstRejectionToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStage_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestApprovalToStageMultiple_Notes:
                                    case ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsType.LatestRejectionToStageMultiple_Notes:

                                        // Only the stage-specific column kinds listed above get a
                                        // stage suffix, and only when the column has a stage set.
                                        if (reportColumn.ApprovalProcessStage != null)
                                        {
                                            // "N0" formats the stage as a whole number with the
                                            // culture's group separator; in an English culture,
                                            // stage 3 gives " - Stage 3" after the localized word.
                                            headerText += String.Format(" - {0} {1}", ResourceFiles.LocalizedResources.SR_Stage, reportColumn.ApprovalProcessStage.Value.ToString("N0"));
                                        }

                                        break;
                                }

                                // Added after the switch, so kinds that are not stage-specific
                                // still get their plain localized name.
                                headerRecordColumns.Add(headerText);
                                break;
                            case ReportTemplate.ReportType.CapturedDocuments:
                                // Every other report type maps its key through its own column enum
                                // in the same way, and a key that does not parse throws.
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeDocumentsCapturedType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedType), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.CapturedPages:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypePagesCapturedType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedType), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.Documents:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeDocumentsType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsType), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.WorkQueueDocuments:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.IncompletePackets:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeIncompletePacketsType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsType), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            // An empty cell keeps the header aligned with the data columns for any
                            // report type not listed above.
                            default:
                                headerRecordColumns.Add("");
                                break;
                        }

                        break;
                    // Required columns use a separate set of enums, one for each report type, but
                    // follow the same pattern as the optional ones above.
                    case ReportTemplate.ReportColumnType.ReportTypeRequired:
                        switch (reportTemplate.TypeEnum)
                        {
                            case ReportTemplate.ReportType.ApprovalProcessDocuments:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeApprovalProcessDocumentsTypeRequired), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.CapturedDocuments:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsCapturedTypeRequired), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.CapturedPages:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypePagesCapturedTypeRequired), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.Documents:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.WorkQueueDocuments:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            case ReportTemplate.ReportType.IncompletePackets:
                                headerRecordColumns.Add(((ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired), reportColumn.ReportTypeKey)).ToLocalizedString());
                                break;
                            default:
                                headerRecordColumns.Add("");
                                break;
                        }

                        break;
                    case ReportTemplate.ReportColumnType.DocTypeField:

                        // A stored field name takes priority; otherwise the name is loaded through
                        // the field id relation.
                        if (!String.IsNullOrEmpty(reportColumn.DocTypeFieldName))
                        {
                            headerRecordColumns.Add(reportColumn.DocTypeFieldName);
                        }
                        else
                        {
                            headerRecordColumns.Add(reportColumn.UpToDocTypeFieldByDocTypeFieldId.Name);
                        }
                        break;
                    case ReportTemplate.ReportColumnType.SystemField:
                        // Converts the stored system field key to the system field enum and uses
                        // its localized name.
                        headerRecordColumns.Add(((ReportTemplate.ReportColumnSystemField)reportColumn.SystemFieldTypeKeyEnum).ToLocalizedString());
                        break;
                    // Unknown column types still take up a cell, so the positions of later columns
                    // are unaffected.
                    default:
                        headerRecordColumns.Add("");
                        break;
                }
            }

            // We check in the when the process type inserted the column
            // in the query since it may not be used / exposed in the
            // final report.
            if (!reportTemplate.CreateSegmentHeaders.Value)
            {
                // CreateSegmentHeaders is nullable, and reading Value throws when it is null. When
                // it is false, the single header row is written once at this point, preceded by a
                // spacer line. When it is true, the returned list is left for the caller to write
                // wherever it needs it.
                writer.WriteCSVHeader(headerRecordColumns, true);
            }

            return headerRecordColumns;
        }

        public static bool CheckSegmentValueForSegmentHeaderUpdate(Dictionary<Guid, string> segmentValues, Guid segmentId, string segmentValue)
        {
            bool updated = false;

            return updated;
        }

        /// <summary>
        /// Maps a month number to the first month of its calendar quarter; for example 8 gives 7
        /// and 12 gives 10.
        /// </summary>
        public static int GetQuarterMonthStart(int month)
        {
            switch (month)
            {
                case 1:
                case 2:
                case 3:
                    return 1;

                case 4:
                case 5:
                case 6:
                    return 4;

                case 7:
                case 8:
                case 9:
                    return 7;

                case 10:
                case 11:
                case 12:
                    return 10;
            }

            // A value outside 1 to 12 falls through to 1, which puts it in the first quarter.
            return 1;
        }

        /// <summary>
        /// Adds two conditions of the same kind, one on each of the two columns, both using
        /// matchValue. Consecutive Where calls are combined using the query's current default
        /// conjunction, so with Or a row matches when either column matches.
        /// </summary>
        public static esDynamicQuery AddTextMatchToQuery(string matchType, string matchValue, string matchValue2, esDynamicQuery queryToEdit, esQueryItem queryItemToReference, esQueryItem queryItem2ToReference)
        {
            esConjunction currentConjunction = queryToEdit.es.DefaultConjunction;

            // A match type that is not an enum member name throws ArgumentException. A valid
            // member without a case here leaves the query unchanged.
            switch ((ReportTemplate.ReportFilterTextMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTextMatchType), matchType))
            {
                // An exact comparison on both columns.
                case ReportTemplate.ReportFilterTextMatchType.Equals:
                    queryToEdit.Where(queryItemToReference.Equal(matchValue));
                    queryToEdit.Where(queryItem2ToReference.Equal(matchValue));

                    break;
                case ReportTemplate.ReportFilterTextMatchType.Contains:
                    queryToEdit.Where(queryItemToReference.Contains(matchValue));
                    queryToEdit.Where(queryItem2ToReference.Contains(matchValue));
                    break;
                case ReportTemplate.ReportFilterTextMatchType.StartsWith:
                    // SQL LIKE is used for prefix and suffix matching, so any % or _ inside the
                    // value also acts as a wildcard.
                    queryToEdit.Where(queryItemToReference.Like(matchValue + "%"));
                    queryToEdit.Where(queryItem2ToReference.Like(matchValue + "%"));
                    break;
                case ReportTemplate.ReportFilterTextMatchType.EndsWith:
                    queryToEdit.Where(queryItemToReference.Like("%" + matchValue));
                    queryToEdit.Where(queryItem2ToReference.Like("%" + matchValue));
                    break;

            }

            return queryToEdit;
        }

        /// <summary>
        /// Adds a single integer condition on one column. Int32.Parse uses the current culture and
        /// throws FormatException on text that is not a whole number.
        /// </summary>
        public static esDynamicQuery AddNumericMatchToQuery(string matchType, string matchValue, string matchValue2, esDynamicQuery queryToEdit, esQueryItem queryItemToReference)
        {
            esConjunction currentConjunction = queryToEdit.es.DefaultConjunction;

            switch ((ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterNumericMatchType), matchType))
            {
                case ReportTemplate.ReportFilterNumericMatchType.Equals:
                    // Equality against the parsed value.
                    queryToEdit.Where(queryItemToReference.Equal(Int32.Parse(matchValue)));
                    break;
                case ReportTemplate.ReportFilterNumericMatchType.GTE:
                    queryToEdit.Where(queryItemToReference.GreaterThanOrEqual(Int32.Parse(matchValue)));
                    break;
                case ReportTemplate.ReportFilterNumericMatchType.LTE:
                    queryToEdit.Where(queryItemToReference.LessThanOrEqual(Int32.Parse(matchValue)));
                    break;
                case ReportTemplate.ReportFilterNumericMatchType.Range:
                    // SQL BETWEEN includes both ends, so a range of 5 to 10 matches both 5 and 10.
                    queryToEdit.Where(queryItemToReference.Between(Int32.Parse(matchValue), Int32.Parse(matchValue2)));
                    break;
            }

            return queryToEdit;
        }

        /// <summary>
        /// Adds a whole-day window on one column. Each bound is a text timestamp, running from
        /// 00:00:00 on the first day to 23:59:59 on the last day. The relative cases count from the
        /// local DateTime.Now.
        /// </summary>
        public static esDynamicQuery AddDateMatchToQuery(string matchType, string matchValue, string matchValue2, esDynamicQuery queryToEdit, esQueryItem queryItemToReference)
        {
            // Saved so the cases that force And between two conditions can put the caller's
            // conjunction back afterwards.
            esConjunction currentConjunction = queryToEdit.es.DefaultConjunction;

            // Same parsing rule as the other helpers: an unknown match type name throws, and a
            // known type without a case adds nothing.
            switch ((ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), matchType))
            {
                // matchValue is expected to be a date in year-month-day form, since the clock time
                // is appended to it as text.
                case ReportTemplate.ReportFilterDateMatchType.Equals:
                    queryToEdit.Where(queryItemToReference.GreaterThanOrEqual(matchValue + " 00:00:00"));
                    // Forces And between the lower and upper bounds, so both must hold even when
                    // the query otherwise joins its conditions with Or.
                    queryToEdit.es.DefaultConjunction = esConjunction.And;
                    queryToEdit.Where(queryItemToReference.LessThanOrEqual(matchValue + " 23:59:59"));
                    // Restores the caller's conjunction so that later Where calls behave as
                    // before.
                    queryToEdit.es.DefaultConjunction = currentConjunction;
                    break;
                case ReportTemplate.ReportFilterDateMatchType.Range:
                    // Covers from the start of the first day to the end of the second day,
                    // including both days.
                    queryToEdit.Where(queryItemToReference.Between(matchValue + " 00:00:00", matchValue2 + " 23:59:59"));
                    break;
                // The format string sets the time part to fixed text, so the current clock time
                // never appears in the bounds.
                case ReportTemplate.ReportFilterDateMatchType.Today:
                    DateTime today = DateTime.Now;
                    queryToEdit.Where(queryItemToReference.GreaterThanOrEqual(today.ToString("yyyy-MM-dd 00:00:00")));
                    queryToEdit.es.DefaultConjunction = esConjunction.And;
                    queryToEdit.Where(queryItemToReference.LessThanOrEqual(today.ToString("yyyy-MM-dd 23:59:59")));
                    queryToEdit.es.DefaultConjunction = currentConjunction;
                    break;
                case ReportTemplate.ReportFilterDateMatchType.Yesterday:
                    DateTime yesterday = DateTime.Now.AddDays(-1d);

                    queryToEdit.Where(queryItemToReference.GreaterThanOrEqual(yesterday.ToString("yyyy-MM-dd 00:00:00")));
                    queryToEdit.es.DefaultConjunction = esConjunction.And;
                    queryToEdit.Where(queryItemToReference.LessThanOrEqual(yesterday.ToString("yyyy-MM-dd 23:59:59")));
                    queryToEdit.es.DefaultConjunction = currentConjunction;
                    break;
                case ReportTemplate.ReportFilterDateMatchType.ThisWeek:
                    DateTime now = DateTime.Now;

                    // DayOfWeek values run from Sunday as 0 to Saturday as 6. The loop steps back
                    // one day at a time until it reaches Sunday; on a Wednesday (3) it steps back
                    // three days, and on a Sunday it does not move.
                    for (; now.DayOfWeek > DayOfWeek.Sunday; now = now.Subtract(TimeSpan.FromDays(1))) { }

                    // The week therefore runs Sunday to Saturday: six days after the Sunday found
                    // above.
                    DateTime lastDayOfWeek = now.Add(TimeSpan.FromDays(6));

                    queryToEdit.Where(queryItemToReference.Between(now.ToString("yyyy-MM-dd 00:00:00"), lastDayOfWeek.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.LastWeek:
                    // Starting seven days back and then walking to Sunday gives the
                    // Sunday-to-Saturday week before the current one.
                    DateTime lastWeekDatePrep = DateTime.Now.Subtract(TimeSpan.FromDays(7));

                    // Same step-back loop as for ThisWeek, starting from the date a week ago.
                    for (; lastWeekDatePrep.DayOfWeek > DayOfWeek.Sunday; lastWeekDatePrep = lastWeekDatePrep.Subtract(TimeSpan.FromDays(1))) { }

                    DateTime lastDayOfLastWeek = lastWeekDatePrep.Add(TimeSpan.FromDays(6));

                    queryToEdit.Where(queryItemToReference.Between(lastWeekDatePrep.ToString("yyyy-MM-dd 00:00:00"), lastDayOfLastWeek.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.ThisMonth:
                    DateTime thisMonth = DateTime.Now;

                    // Subtracts one less than the day number; on the 17th that is 16 days, which
                    // lands on the 1st.
                    DateTime firstDayOfThisMonth = thisMonth.AddDays(-(thisMonth.Day - 1));
                    // The 1st of next month minus one day gives this month's last day, whatever
                    // its length.
                    DateTime lastDayOfThisMonth = firstDayOfThisMonth.AddMonths(1).AddDays(-1);

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfThisMonth.ToString("yyyy-MM-dd 00:00:00"), lastDayOfThisMonth.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.LastMonth:
                    DateTime lastMonth = DateTime.Now;
                    // AddMonths clamps the day to the length of the target month, so the day stays
                    // valid even when today is the 31st.
                    DateTime lastMonthDate = lastMonth.AddMonths(-1);

                    // Moves back from the clamped day to day 1 of last month; for example, from
                    // the 30th it subtracts 29.
                    DateTime firstDayOfLastMonth = lastMonthDate.AddDays(-(lastMonthDate.Day - 1));
                    // Subtracting today's day number lands on the last day of the previous month;
                    // on the 17th it subtracts 17.
                    DateTime lastDayOfLastMonth = lastMonth.AddDays(-lastMonth.Day);

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfLastMonth.ToString("yyyy-MM-dd 00:00:00"), lastDayOfLastMonth.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.ThisQuarter:
                    DateTime thisQuarter = DateTime.Now;
                    int thisQuarterMonthStart = GetQuarterMonthStart(thisQuarter.Month);

                    // Builds the 1st of the quarter's first month from the current year and the
                    // zero-padded month; for month 8 this is month 07, day 01. Parsing with the
                    // invariant culture keeps this independent of the server's locale.
                    DateTime firstDayOfThisQuarter = DateTime.ParseExact(String.Format(@"{0}-{1}-01", thisQuarter.Year.ToString(), thisQuarterMonthStart.ToString().PadLeft(2, '0')), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // The first day of the quarter plus two months is still day 1, so this
                    // subtracts one day from the start of the next quarter. For example, month 7
                    // day 1 plus three months is month 10 day 1, and one day less is month 9 day
                    // 30.
                    DateTime lastDayOfThisQuarter = firstDayOfThisQuarter.AddMonths(3).AddDays(-(firstDayOfThisQuarter.AddMonths(2).Day));

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfThisQuarter.ToString("yyyy-MM-dd 00:00:00"), lastDayOfThisQuarter.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.LastQuarter:
                    DateTime lastQuarter = DateTime.Now;
                    // Uses the month three months back, so in January this picks month 10.
                    int lastQuarterMonthStart = GetQuarterMonthStart(lastQuarter.AddMonths(-3).Month);

                    // The year also comes from three months back, so in the first quarter the
                    // start date falls in the previous year.
                    DateTime firstDayOfLastQuarter = DateTime.ParseExact(String.Format(@"{0}-{1}-01", lastQuarter.AddMonths(-3).Year.ToString(), lastQuarterMonthStart.ToString().PadLeft(2, '0')), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    DateTime lastDayOfLastQuarter = firstDayOfLastQuarter.AddMonths(3).AddDays(-(firstDayOfLastQuarter.AddMonths(2).Day));

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfLastQuarter.ToString("yyyy-MM-dd 00:00:00"), lastDayOfLastQuarter.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.ThisYear:
                    DateTime thisYear = DateTime.Now;

                    // The 1st of January of the current year.
                    DateTime firstDayOfThisYear = DateTime.ParseExact(String.Format(@"{0}-01-01", thisYear.Year.ToString()), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Moves one year ahead and subtracts that date's day-of-year, which lands on
                    // the 31st of December of the current year. For a date that is day 100 of the
                    // year, it subtracts 100.
                    DateTime lastDayOfThisYear = thisYear.AddYears(1).AddDays(-(thisYear.AddYears(1).DayOfYear));

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfThisYear.ToString("yyyy-MM-dd 00:00:00"), lastDayOfThisYear.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.LastYear:
                    DateTime lastYear = DateTime.Now;

                    // The 1st of January of the previous year.
                    DateTime firstDayOfLastYear = DateTime.ParseExact(String.Format(@"{0}-01-01", lastYear.AddYears(-1).Year.ToString()), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Subtracting today's day-of-year lands on the 31st of December of the
                    // previous year.
                    DateTime lastDayOfLastYear = lastYear.AddDays(-lastYear.DayOfYear);

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfLastYear.ToString("yyyy-MM-dd 00:00:00"), lastDayOfLastYear.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.PrevDays:
                    DateTime prevDays = DateTime.Now;

                    // Goes back N days from today, and the window ends at the end of today. Both
                    // ends are included, so a value of 7 covers 8 calendar days.
                    DateTime firstDayOfPrevDays = prevDays.AddDays(-Int32.Parse(matchValue));

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfPrevDays.ToString("yyyy-MM-dd 00:00:00"), prevDays.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
                    DateTime prevWeeks = DateTime.Now;

                    // Goes back N times 7 days; a value of 2 starts 14 days ago.
                    DateTime firstDayOfPrevWeeks = prevWeeks.AddDays(-7 * Int32.Parse(matchValue));

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfPrevWeeks.ToString("yyyy-MM-dd 00:00:00"), prevWeeks.ToString("yyyy-MM-dd 23:59:59")));
                    break;
                case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                    DateTime prevMonths = DateTime.Now;

                    // Goes back N calendar months, using the same day-clamping as AddMonths above.
                    DateTime firstDayOfPrevMonths = prevMonths.AddMonths(-Int32.Parse(matchValue));

                    queryToEdit.Where(queryItemToReference.Between(firstDayOfPrevMonths.ToString("yyyy-MM-dd 00:00:00"), prevMonths.ToString("yyyy-MM-dd 23:59:59")));
                    break;
            }

            return queryToEdit;
        }

        /// <summary>
        /// Adds an hour-of-day filter that refers to the most recent occurrence of the given hour.
        /// Bounds are built in local time and then converted with ToUniversalTime, so this assumes
        /// the column holds UTC values. Hours outside 0 to 23 make the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static esDynamicQuery AddTimeMatchToQuery(string matchType, string matchValue, string matchValue2, esDynamicQuery queryToEdit, esQueryItem queryItemToReference)
        {
            esConjunction currentConjunction = queryToEdit.es.DefaultConjunction;
            // Read once, so every bound in a single call uses the same moment.
            DateTime now = DateTime.Now;

            switch ((ReportTemplate.ReportFilterTimeMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTimeMatchType), matchType))
            {
                case ReportTemplate.ReportFilterTimeMatchType.Equals:
                    // Starts at the given hour today, with minutes and seconds at zero.
                    DateTime startDateEquals = new DateTime(now.Year, now.Month, now.Day, Int32.Parse(matchValue), 0, 0);

                    // If that hour has not started yet today, yesterday's occurrence is used
                    // instead. At 09:30 with hour 14, the window is 14:00:00 to 14:59:59
                    // yesterday. During the hour itself, today is used.
                    if (now.Hour < Int32.Parse(matchValue))
                    {
                        startDateEquals = startDateEquals.Subtract(TimeSpan.FromDays(1));
                    }

                    // The end bound is built from the start's date, so it follows the roll back to
                    // yesterday.
                    DateTime endDateEquals = new DateTime(startDateEquals.Year, startDateEquals.Month, startDateEquals.Day, Int32.Parse(matchValue), 59, 59);

                    queryToEdit.Where(queryItemToReference.Between(startDateEquals.ToUniversalTime(), endDateEquals.ToUniversalTime()));
                    break;
                case ReportTemplate.ReportFilterTimeMatchType.Range:
                    // The start follows the same rule as Equals: the given hour today, or
                    // yesterday if that hour has not come yet.
                    DateTime startDateRange = new DateTime(now.Year, now.Month, now.Day, Int32.Parse(matchValue), 0, 0);

                    if (now.Hour < Int32.Parse(matchValue))
                    {
                        startDateRange = startDateRange.Subtract(TimeSpan.FromDays(1));
                    }

                    // The end hour is placed on the same day as the start and at minute zero. A
                    // range from 8 to 17 therefore covers 08:00:00 to 17:00:00 on one day, and an
                    // end hour lower than the start hour gives an empty range.
                    DateTime endDateRange = new DateTime(startDateRange.Year, startDateRange.Month, startDateRange.Day, Int32.Parse(matchValue2), 0, 0);
                    queryToEdit.Where(queryItemToReference.Between(startDateRange.ToUniversalTime(), endDateRange.ToUniversalTime()));
                    break;
                case ReportTemplate.ReportFilterTimeMatchType.GTE:
                    // From the most recent occurrence of the given hour onward; this also rolls
                    // back to yesterday when the hour is still ahead.
                    DateTime dateGTE = new DateTime(now.Year, now.Month, now.Day, Int32.Parse(matchValue), 0, 0);

                    if (now.Hour < Int32.Parse(matchValue))
                    {
                        dateGTE = dateGTE.Subtract(TimeSpan.FromDays(1));
                    }

                    queryToEdit.Where(queryItemToReference.GreaterThanOrEqual(dateGTE.ToUniversalTime()));
                    break;
                case ReportTemplate.ReportFilterTimeMatchType.LTE:
                    // This bound always uses today's date, even when the hour is still ahead.
                    DateTime dateLTE = new DateTime(now.Year, now.Month, now.Day, Int32.Parse(matchValue), 0, 0);

                    queryToEdit.Where(queryItemToReference.LessThanOrEqual(dateLTE.ToUniversalTime()));
                    break;
            }

            return queryToEdit;
        }

        /// <summary>
        /// Joins the doc type field table and the document field table for one field, so that
        /// field's value can be selected or filtered. The caller gets the document field alias
        /// through the ref parameter. The index makes the aliases unique, so a query that joins
        /// several fields needs a different index for each.
        /// </summary>
        public static esDynamicQuery AddDocTypeFieldToQuery(int index, Guid docTypeFieldId, Guid? docTypeId, esDynamicQuery queryToEdit, esQueryItem documentQueryId, esQueryItem docTypeQueryId, ref DocumentFieldQuery queryDocumentField, bool useAsFilter)
        {
            // Uses the alias "dtf" plus the index, for example dtf0. A repeated index would give
            // two joins the same alias.
            DocTypeFieldQuery queryTempDTF = new DocTypeFieldQuery("dtf" + index.ToString());

            // Without a doc type, the field is matched through its global field id together with
            // each row's own doc type, so one global field can resolve to a different doc type
            // field on each row.
            if (!docTypeId.HasValue)
            {
                if (useAsFilter)
                {
                    // Inner joins act as a filter: documents whose doc type lacks the field are
                    // dropped. The left join in the other branch keeps them, with nulls in the
                    // field columns.
                    queryToEdit.InnerJoin(queryTempDTF).On(queryTempDTF.GlobalDocTypeFieldId == docTypeFieldId & queryTempDTF.DocTypeId == docTypeQueryId);
                }
                else
                {
                    queryToEdit.LeftJoin(queryTempDTF).On(queryTempDTF.GlobalDocTypeFieldId == docTypeFieldId & queryTempDTF.DocTypeId == docTypeQueryId);
                }
            }
            else
            {
                if (useAsFilter)
                {
                    // With a doc type given, the field is matched by its own id.
                    queryToEdit.InnerJoin(queryTempDTF).On(queryTempDTF.Id == docTypeFieldId & queryTempDTF.DocTypeId == docTypeQueryId);
                }
                else
                {
                    queryToEdit.LeftJoin(queryTempDTF).On(queryTempDTF.Id == docTypeFieldId & queryTempDTF.DocTypeId == docTypeQueryId);
                }
            }

            // Uses the alias "df" plus the index. It is handed back to the caller through the ref
            // parameter, so the caller can select or filter this field's value.
            queryDocumentField = new DocumentFieldQuery("df" + index.ToString());

            // Note: We want to make sure that the document ID ties to the document object used currently
            //       in the query - we'll pass in the document ID and the preceding join handled that.
            if (useAsFilter)
            {
                // Must come after the doc type field join, because its condition refers to that
                // join's alias. An inner join keeps only documents that have a stored value for
                // the field.
                queryToEdit.InnerJoin(queryDocumentField).On(queryTempDTF.Id == queryDocumentField.DocTypeFieldId & queryDocumentField.DocumentId == documentQueryId);
            }
            else
            {
                // A left join keeps documents that have no stored value, so those rows carry null
                // in this field's column.
                queryToEdit.LeftJoin(queryDocumentField).On(queryTempDTF.Id == queryDocumentField.DocTypeFieldId & queryDocumentField.DocumentId == documentQueryId);
            }

            return queryToEdit;
        }


        #endregion Helpers
    }
}
