/*
 * Collects formatted export values into rows and sends them in one import call. The constructor
 * walks the export elements in Sequence order and splits them into groups, each starting at an
 * element flagged as a table indicator. For every element it records its group and its column.
 * AddToExport then puts each value into a row of its group; for line-item groups, the row is
 * chosen by the row number passed in. Complete turns the rows into comma-delimited records
 * separated by pipes and ending in END, wraps them in JSON, sends them through the SageX3 client
 * and logs the exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    /// <summary>
    /// One output record. It holds its group's indicator and a fixed-size array with one slot per
    /// group column. Line-item rows also hold the row number they belong to.
    /// </summary>
    internal class ExportRow
    {
        public string Indicator { get; private set; }
        public string[] Data { get; private set; }
        public bool IsLineItemSection { get; private set; }
        public int LineItemRowIndex { get; set; }

        public ExportRow(SageIndicatorMetadata metadata)
        {
            Indicator = metadata.Indicator;
            Data = new string[metadata.ColumnCount];
            IsLineItemSection = metadata.IsLineItemSection;
        }
    }

    /// <summary>
    /// Per-group data shared by every element of the group. ColumnCount grows as elements are
    /// added, and it fixes the length of each row's Data array.
    /// </summary>
    internal class SageIndicatorMetadata
    {
        public string Indicator { get; private set; }
        public bool IsLineItemSection { get; set; }
        public int ColumnCount { get; set; }

        public SageIndicatorMetadata(string indicator, int columnCount)
        {
            Indicator = indicator;
            ColumnCount = columnCount;
        }
    }

    internal class SageExportElementMetadata
    {
        public int ColumnIndex { get; private set; }

        public SageExportElementMetadata(int columnIndex)
        {
            ColumnIndex = columnIndex;
        }
    }

    public class Exporter
    {
        private const string RecordSeparator = "|";
        private const string FieldSeparator = ",";

        /// <summary>
        /// Rows in the order they were first created. This order becomes the record order of the
        /// import text.
        /// </summary>
        private readonly List<ExportRow> _exportData = new List<ExportRow>();

        private readonly SageX3 _sageX3;
        private readonly ExportDataTemplate _exportDataTemplate;
        private readonly ExportDataElementCollection _exportDataElements;

        private readonly Dictionary<ExportDataElement, SageX3ExportDataElementSettings> _edeSettings;
        private readonly Dictionary<ExportDataElement, SageIndicatorMetadata> _edeToSageIndicatorMetadata;
        private readonly Dictionary<ExportDataElement, SageExportElementMetadata> _edeToSageExportElemMetadata;

        public Exporter(SageX3 sageX3, ExportDataTemplate exportDataTemplate, ExportDataElementCollection exportDataElements)
        {
            _sageX3 = sageX3;
            _exportDataTemplate = exportDataTemplate;
            _exportDataElements = exportDataElements;

            _edeSettings = _exportDataElements.ToDictionary(x => x, x => SageX3ExportDataElementSettings.FromXml(x.DataTargetSpecific));

            // Keyed by indicator text. If the same indicator text appears again later, the group
            // reuses its metadata: ColumnCount keeps growing while the column index restarts at 0.
            var tableIndicators = new SortedDictionary<string, SageIndicatorMetadata>();
            string curTableIndicator = null;
            int curTableIndicatorCol = 0;

            _edeToSageIndicatorMetadata = new Dictionary<ExportDataElement, SageIndicatorMetadata>();
            _edeToSageExportElemMetadata = new Dictionary<ExportDataElement, SageExportElementMetadata>();

            DocTypeField.DocTypeFieldCache docTypeFieldCache = new DocTypeField.DocTypeFieldCache();

            // Example: A (indicator "H"), B, C (indicator "L"), D in Sequence order give H two
            // columns (A at 0, B at 1) and L two columns (C at 0, D at 1). The indicator element
            // itself takes column 0.
            foreach (var ede in _exportDataElements.OrderBy(x => x.Sequence))
            {
                var edeSettings = _edeSettings[ede];
                if (edeSettings.IsTableIndicator)
                {
                    curTableIndicator = ede.Text;
                    curTableIndicatorCol = 0;
                }

                // The first element by Sequence must be a table indicator. Until one is seen,
                // curTableIndicator is null, and a null key makes the SortedDictionary lookup
                // throw.
                if (!tableIndicators.TryGetValue(curTableIndicator, out var curSageIndicatorMetadata))
                {
                    tableIndicators[curTableIndicator] = curSageIndicatorMetadata = new SageIndicatorMetadata(curTableIndicator, 0);
                }

                curSageIndicatorMetadata.ColumnCount++;

                // turn on line item
                if (!curSageIndicatorMetadata.IsLineItemSection)
                {
                    // A group becomes a line-item section once any of its elements maps to a
                    // document type field marked as a line item, or to the LineItemRowNumber
                    // system field. After that, the rest of the group's elements are not checked.
                    if (ede.DocTypeFieldId != null)
                    {
                        DocTypeField dtf = docTypeFieldCache.GetById(ede.DocTypeFieldId.Value);
                        curSageIndicatorMetadata.IsLineItemSection |= dtf.IsLineItem.Value;
                    }
                    else
                    {
                        ExportDataElement.SystemFieldType sysFldType;
                        if (Enum.TryParse(ede.SystemFieldKey, out sysFldType))
                        {
                            curSageIndicatorMetadata.IsLineItemSection |= sysFldType == ExportDataElement.SystemFieldType.LineItemRowNumber;
                        }
                    }
                }

                _edeToSageIndicatorMetadata[ede] = curSageIndicatorMetadata;
                // Post-increment: this element takes the current column, and the next element of
                // the group takes the one after it.
                _edeToSageExportElemMetadata[ede] = new SageExportElementMetadata(curTableIndicatorCol++);
            }
        }

        /// <summary>
        /// The element must come from the collection given to the constructor, or the dictionary
        /// lookups throw. Example: header values for H, then line values for rows 0 and 1, give
        /// rows H, L(0), L(1). A later H value goes back into the first H row.
        /// </summary>
        public void AddToExport(ExportDataElement ede, string formattedDataValue, int currentRow)
        {
            ExportRow curExportRow = null;
            var curIndicatorMetadata = _edeToSageIndicatorMetadata[ede];
            // A non-line-item value goes into the last row if that row has the same indicator.
            // Otherwise it goes into the first row ever created with that indicator. Line-item
            // values are matched by row number in both branches.
            if (_exportData.Count == 0 || _exportData.Last().Indicator != curIndicatorMetadata.Indicator)
            {
                if (curIndicatorMetadata.IsLineItemSection)
                {
                    curExportRow = FindExportRowForCurrentLineItemRow(curIndicatorMetadata, currentRow);
                }
                else
                {
                    curExportRow = _exportData.FirstOrDefault(x => x.Indicator == curIndicatorMetadata.Indicator);
                }
            }
            else
            {
                if (curIndicatorMetadata.IsLineItemSection)
                {
                    curExportRow = FindExportRowForCurrentLineItemRow(curIndicatorMetadata, currentRow);
                }
                else
                {
                    curExportRow = _exportData.Last();
                }
            }

            // No row matched, so a new row is appended. Only line-item rows store currentRow,
            // which later lookups match on.
            if (curExportRow == null)
            {
                curExportRow = new ExportRow(curIndicatorMetadata);
                if (curIndicatorMetadata.IsLineItemSection)
                {
                    curExportRow.LineItemRowIndex = currentRow;
                }

                _exportData.Add(curExportRow);
            }

            var edeMetadata = _edeToSageExportElemMetadata[ede];
            // A later value for the same element and row overwrites the earlier one.
            curExportRow.Data[edeMetadata.ColumnIndex] = formattedDataValue;
        }

        /// <summary>
        /// Returns the first row with this indicator and row number, or null if there is none.
        /// </summary>
        private ExportRow FindExportRowForCurrentLineItemRow(SageIndicatorMetadata curIndicatorMetadata, int currentRow)
        {
            return _exportData.FirstOrDefault(x => x.Indicator == curIndicatorMetadata.Indicator
                                                     && x.IsLineItemSection
                                                     && x.LineItemRowIndex == currentRow);
        }

        /// <summary>
        /// Sends everything collected so far in one call. The rows are not cleared, so a second
        /// call sends them again. A failure status is logged, not thrown.
        /// </summary>
        public void Complete()
        {
            CAdxWebServiceXmlCCServiceBasic service = _sageX3.GetNewAuthorizedWebServiceClient(out var context);

            string importInputJsonXml = BuildImportInputJsonXml();

            var result = service.run(context, SageX3.SubProgramPublicName_AOWSIMPORT, importInputJsonXml);
            // Logging is forced on when the call returns status 0, so failures are traced even
            // when logging is off in the settings.
            bool enableLogging = _sageX3.Settings.EnableLogging || result.status == 0;

            var requestLogger = new SageX3.RequestLogger(enableLogging);
            requestLogger.LogRequestAndResponse("Export", service, requestData: importInputJsonXml, result);
        }

        private string BuildImportInputJsonXml()
        {
            // The template's target-specific XML is required because it supplies the import
            // template name.
            string xml = _exportDataTemplate.DataTargetSpecific;
            if (xml == null)
            {
                throw new Exception(LocalizedResources.exception_integrations_SageX3_ExportSettingsNotConfigured);
            }

            SageX3ExportDataTemplateSettings dataTemplateSettings = SageX3ExportDataTemplateSettings.FromXml(xml);

            // The property names of RootObject and GRP1 become the JSON keys, so renaming them
            // changes the payload. I_RECORDSEP must match RecordSeparator used in BuildImportFile.
            var rootObject = new RootObject()
            {
                GRP1 = new GRP1()
                {
                    I_MODIMP = dataTemplateSettings.SageX3TemplateName,
                    I_AOWSTA = "NO",
                    I_EXEC = "BATCH",
                    I_RECORDSEP = "|",
                    I_FILE = BuildImportFile()
                }
            };

            string result = Newtonsoft.Json.JsonConvert.SerializeObject(rootObject, Newtonsoft.Json.Formatting.Indented);

            return result;
        }

        /// <summary>
        /// Example: rows "H,1,x" and "L,," give "H,1,x|END". The second row is dropped because
        /// nothing follows its indicator.
        /// </summary>
        private string BuildImportFile()
        {
            StringBuilder sb = new StringBuilder(1024);

            foreach (ExportRow row in _exportData)
            {
                StringBuilder entrySb = new StringBuilder(1024);
                foreach (string field in row.Data)
                {
                    // A field containing a comma or pipe is wrapped in double quotes, so it is not
                    // read as two fields or two records.
                    if (field.Contains(FieldSeparator) || field.Contains(RecordSeparator))
                    {
                        entrySb.Append("\"" + field + "\"");
                    }
                    else
                    {
                        entrySb.Append(field);
                    }

                    entrySb.Append(FieldSeparator);
                }

                if (entrySb.Length > 0)
                {
                    // Every field was followed by a comma, so dropping the final character removes
                    // the comma after the last field.
                    entrySb.Length = entrySb.Length - 1; // remove last separator
                }

                string entryData = entrySb.ToString();
                if (IsRowEmpty(entryData))
                {
                    continue;
                }

                sb.Append(entryData);
                sb.Append(RecordSeparator);
            }

            // https://help.sagex3.com/en-us/web-services-admin-guide/858/
            //   "the last record is either END or ENDOFGROUP."
            sb.Append("END");

            return sb.ToString();
        }

        /// <summary>
        /// Treats the text before the first comma as the indicator. The row counts as empty when
        /// there is no comma, or when only commas follow the indicator. Example: "L,," leaves ",,",
        /// which is empty once commas are removed, so the result is true.
        /// </summary>
        private static bool IsRowEmpty(string entryData)
        {
            int firstFieldSeparatorIndex = entryData.IndexOf(FieldSeparator);

            if (firstFieldSeparatorIndex < 0)
            {
                // no comma... that means it is just the indicator.
                return true;
            }

            string restOfLine = entryData.Substring(firstFieldSeparatorIndex);
            return restOfLine.Replace(FieldSeparator, "").Length == 0;
        }
    }

    /// <summary>
    /// Serialized as the inner JSON object. I_FILE carries the import text built by
    /// BuildImportFile.
    /// </summary>
    internal class GRP1
    {
        public string I_MODIMP { get; set; }
        public string I_AOWSTA { get; set; }
        public string I_EXEC { get; set; }
        public string I_RECORDSEP { get; set; }
        public string I_FILE { get; set; }
    }

    /// <summary>
    /// Outer JSON object, holding GRP1 under the key "GRP1".
    /// </summary>
    internal class RootObject
    {
        public GRP1 GRP1 { get; set; }
    }
}
