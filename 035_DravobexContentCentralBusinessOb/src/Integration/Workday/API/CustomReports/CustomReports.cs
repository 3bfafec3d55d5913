/*
 * Stores report definitions as XML, reads a report's REST endpoint details from its WSDL, and runs
 * reports in CSV form over HTTP with Basic authentication, turning each CSV row into a dynamic
 * object keyed by the header names. Report.FromXml and ToXml share one layout with the field
 * classes: a report element with id, name and relativeUrl attributes and optional inputFields and
 * outputFields children holding field elements. ExecuteReport and ExecuteReportSingleReturnField
 * map the caller's output field names to input field names through the report's output fields.
 * ExecuteCsvReportInternal then builds the query, downloads through ExecuteWebClient and parses
 * the CSV. Responses from runs with no parameters besides the format are cached for one hour per
 * application id and report name.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Dynamic;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.VisualBasic.FileIO;
using static System.FormattableString;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports
{
    /// <summary>
    /// Reports keyed by Guid; it adds nothing to Dictionary beyond a public parameterless
    /// constructor.
    /// </summary>
    public class ReportCollection : Dictionary<Guid, Report>
    {
        public ReportCollection()
        {
        }
    }

    /// <summary>
    /// RelativeUrl is appended to the application's base URL and may carry {UserName} and
    /// {TenantId} tokens, which ExecuteWebClient fills in before any request.
    /// </summary>
    public class Report
    {
        /// <summary>
        /// Member names are used as the XML element and attribute names through ToString and
        /// nameof, so renaming a member changes the format and stops saved XML from being read
        /// back.
        /// </summary>
        private enum ReportXmlAttributes
        {
            report,
            id,
            name,
            relativeUrl,
            field,
            inputFields,
            outputFields,
        }

        private  Guid _id;
        private  string _name;
        private  string _relativeUrl;
        /// <summary>
        /// Null when the XML had no inputFields element, while a self-closing inputFields element
        /// gives an empty array; WriteXml keeps this difference, and _outputFields follows the same
        /// rule.
        /// </summary>
        private  InputReportField[] _inputFields;
        private  OutputReportField[] _outputFields;

        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string RelativeUrl {
            get { return _relativeUrl; }
            set { _relativeUrl = value; }
        }

        public InputReportField[] InputFields {
            get { return _inputFields; }
            set { _inputFields = value; }
        }

        public OutputReportField[] OutputFields {
            get { return _outputFields; }
            set { _outputFields = value; }
        }

        /// <summary>
        /// Null or empty text gives a blank Report with Guid.Empty and null fields instead of an
        /// exception.
        /// </summary>
        public static Report FromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return new Report();
            using (var sr = new StringReader(xml))
            using (var reader = XmlReader.Create(sr))
            {
                return FromXml(reader);
            }
        }

        /// <summary>
        /// Attributes are read before ReadStartElement because that call moves the reader past
        /// them. Guid.Parse throws when the id attribute is missing or malformed.
        /// </summary>
        public static Report FromXml(XmlReader reader)
        {
            var ret = new Report();
            reader.MoveToContent();
            ret._id = Guid.Parse(reader.GetAttribute(ReportXmlAttributes.id.ToString()));
            ret._name = reader.GetAttribute(ReportXmlAttributes.name.ToString());
            ret._relativeUrl = reader.GetAttribute(ReportXmlAttributes.relativeUrl.ToString());
            // Captured before ReadStartElement moves on, because a self-closing report element has
            // no end tag for ReadEndElement to consume.
            var isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmptyElement)
            {
                var keepGoing = true;
                do
                {
                    // For a report element holding an empty inputFields and then an outputFields
                    // element, the first pass reads inputFields, the second reads outputFields,
                    // and the third meets the report end tag, whose name matches neither case, so
                    // the loop stops.
                    switch (reader.Name)
                    {
                        case nameof(ReportXmlAttributes.inputFields):
                            DeserializeFields(true, ret, reader);
                            break;
                        case nameof(ReportXmlAttributes.outputFields):
                            DeserializeFields(false, ret, reader);
                            break;
                        default:
                            keepGoing = false;
                            break;
                    }
                } while (keepGoing);
                reader.ReadEndElement();
            }

            return ret;
        }

        /// <summary>
        /// Enters with the reader on an inputFields or outputFields start tag and leaves it past
        /// the matching end tag, so the caller's switch sees the next sibling. Any earlier array of
        /// the same kind is replaced.
        /// </summary>
        private static void DeserializeFields(bool isInputFields, Report ret, XmlReader reader)
        {
            var isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                if (isInputFields)
                    ret._inputFields = new InputReportField[0];
                else
                    ret._outputFields = new OutputReportField[0];
                return;
            }
            
            // A non-generic IList lets one loop fill either typed list; Cast turns it back into
            // the typed array afterwards.
            IList items;
            if (!isInputFields)
                items = (new List<OutputReportField>());
            else
                items = (new List<InputReportField>());
            
            // Each FromXml call consumes only the start tag of one field element, which covers the
            // whole element when it is self-closing, as WriteXml writes it.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                ReportFieldBase reportField;

                if (isInputFields)
                    reportField = InputReportField.FromXml(reader);
                else
                    reportField = OutputReportField.FromXml(reader);
                
                items.Add(reportField);
            }

            if (isInputFields)
                ret._inputFields = items.Cast<InputReportField>().ToArray();
            else
                ret._outputFields = items.Cast<OutputReportField>().ToArray();

            reader.ReadEndElement();
        }

        /// <summary>
        /// Gives an element fragment with no XML declaration in the layout FromXml reads; the
        /// writer is flushed before the StringWriter is read, so no buffered output is lost.
        /// </summary>
        public string ToXml()
        {
            var xmlWriterSettings = new XmlWriterSettings
                                    {
                                        OmitXmlDeclaration = true,
                                    };
            using (var s = new StringWriter())
            using (var writer = XmlWriter.Create(s, xmlWriterSettings))
            {
                writer.WriteStartElement(ReportXmlAttributes.report.ToString());
                WriteXml(writer);
                writer.WriteEndElement();
                writer.Flush();
                return s.ToString();
            }
        }

        /// <summary>
        /// Attributes must be written before any child element. Field arrays that are null are left
        /// out and come back null, while empty arrays are written as empty elements and come back
        /// as empty arrays.
        /// </summary>
        private void WriteXml(XmlWriter writer)
        {
            // The default Guid format written here is one that Guid.Parse in FromXml accepts.
            writer.WriteAttributeString(ReportXmlAttributes.id.ToString(), _id.ToString());
            writer.WriteAttributeString(ReportXmlAttributes.name.ToString(), _name);
            writer.WriteAttributeString(ReportXmlAttributes.relativeUrl.ToString(), _relativeUrl);

            if (_inputFields != null)
            {
                // Write input fields.
                writer.WriteStartElement(ReportXmlAttributes.inputFields.ToString());
                foreach (var inputField in _inputFields)
                {
                    writer.WriteStartElement(ReportXmlAttributes.field.ToString());
                    inputField.WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            if (_outputFields != null)
            {
                // Write output fields.
                writer.WriteStartElement(ReportXmlAttributes.outputFields.ToString());
                foreach (var outputField in _outputFields)
                {
                    writer.WriteStartElement(ReportXmlAttributes.field.ToString());
                    outputField.WriteXml(writer);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Handles the name attribute shared by both field kinds. Subclasses read it while the reader
    /// is still on the field's start tag, and the override of WriteXml calls the base first so name
    /// comes first.
    /// </summary>
    public abstract class ReportFieldBase
    {
        private enum ReportFieldXmlAttributes
        {
            name
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        protected void FromXml_ReadBaseAttributes(XmlReader reader)
        {
            _name = reader.GetAttribute(ReportFieldXmlAttributes.name.ToString());
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(ReportFieldXmlAttributes.name.ToString(), _name);
        }
    }

    /// <summary>
    /// Carries only a name; output fields point to it through InputFieldName.
    /// </summary>
    public sealed class InputReportField : ReportFieldBase
    {
        public static InputReportField FromXml(XmlReader reader)
        {
            reader.MoveToContent();
            var field = new InputReportField();
            field.FromXml_ReadBaseAttributes(reader);
            reader.ReadStartElement(); // Toss out the Element
            return field;
        }
    }

    /// <summary>
    /// Adds the name of the input field it feeds and a flag that keeps it out of
    /// GetMappedInputFieldsFromOutputFields.
    /// </summary>
    public sealed class OutputReportField : ReportFieldBase
    {
        /// <summary>
        /// Private to this class, so it does not clash with the base's enum of the same name; the
        /// member names are the attribute names.
        /// </summary>
        private enum ReportFieldXmlAttributes
        {
            inputField,
            isCsvSpecificField
        }

        private string _inputFieldName;
        private bool _isCsvSpecificField;

        public string InputFieldName
        {
            get { return _inputFieldName; }
            set { _inputFieldName = value; }
        }

        public bool IsCsvSpecificField
        {
            get { return _isCsvSpecificField; }
            set { _isCsvSpecificField = value; }
        }

        public static OutputReportField FromXml(XmlReader reader)
        {
            reader.MoveToContent();
            var field = new OutputReportField();
            field.FromXml_ReadBaseAttributes(reader);
            field._inputFieldName = reader.GetAttribute(ReportFieldXmlAttributes.inputField.ToString());

            bool temp;
            // A missing or unparseable attribute leaves temp false, so an absent
            // isCsvSpecificField reads as false. bool.TryParse ignores case, so "True" and "true"
            // both read as true.
            bool.TryParse(reader.GetAttribute(ReportFieldXmlAttributes.isCsvSpecificField.ToString()), out temp);
            field._isCsvSpecificField = temp;

            reader.ReadStartElement(); // Toss out the Element
            return field;
        }

        /// <summary>
        /// isCsvSpecificField is written only when true, and FromXml reads its absence as false, so
        /// the flag survives a round trip either way.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteAttributeString(ReportFieldXmlAttributes.inputField.ToString(), _inputFieldName);

            // Only write the CSV-specific field attribute if it's set.
            if (_isCsvSpecificField)
                writer.WriteAttributeString(ReportFieldXmlAttributes.isCsvSpecificField.ToString(), _isCsvSpecificField.ToString().ToLowerInvariant());
        }
    }

    public static class ReportRest
    {
        /// <summary>
        /// Both arrays start empty, so an empty CSV response gives empty arrays rather than nulls.
        /// </summary>
        public class CsvReportOutput
        {
            public string[] FieldNames {get; set;}
            public ExpandoObject[] Data { get; set; }

            public CsvReportOutput()
            {
                FieldNames = new string[0];
                Data = new ExpandoObject[0];
            }
        }

        #region Report Metadata From WSDL

        public class ReportRestMetadata
        {
            public string RestUrl { get; set; }
            public string RestVerb { get; set; }
            public string[] InputFields { get; set; }
            public string[] OutputFields { get; set; }
        }

        private const string ExecuteReportOperationName = "Execute_Report";
        private const string ReportRestPortName = "ReportREST";
        private const string ReportEntryTypeName = "Report_Entry";

        /// <summary>
        /// Appends "?wsdl" to the resolved report URL, downloads it as UTF-8 and parses it. Any
        /// failure is turned into an exception by ExecuteWebClient, so a normal return carries
        /// parsed metadata.
        /// </summary>
        public static ReportRestMetadata GetReportMetadataFromWsdl(Guid integrationApplicationId, string reportRelativeUrlWithPlaceholders)
        {
            var workdayIntegrationSettings = new Workday(integrationApplicationId);
            ReportRestMetadata ret = null;
            ExecuteWebClient(
                workdayIntegrationSettings,
                reportRelativeUrlWithPlaceholders,
                (webClient, reportBaseUrl) =>
                {
                    var wsdlUrl = reportBaseUrl + "?wsdl";
                    var data = webClient.DownloadData(wsdlUrl);
                    var xml = Encoding.UTF8.GetString(data);
                    ret = GetMetadataFromWsdlString(xml);
                });
            return ret;
        }

        /// <summary>
        /// Follows a chain of lookups: the ReportService service's ReportREST port gives the
        /// binding name and the HTTP address; the binding gives the port type and verb; the port
        /// type's Execute_Report operation gives the message names that list the fields. If any
        /// node is missing, SelectSingleNode returns null and the next call throws. The wsdl,
        /// httpbind and xsd prefixes resolve only if the root element declares them under exactly
        /// those prefixes, because CreateNamespaceManager copies the document's own prefixes.
        /// </summary>
        private static ReportRestMetadata GetMetadataFromWsdlString(string wsdlString)
        {
            var xmlWsdl = new XmlDocument();
            xmlWsdl.LoadXml(wsdlString);
            var nsMgr = CreateNamespaceManager(xmlWsdl);
            var documentXpathNav = xmlWsdl.CreateNavigator();
            var portElementXpathNav = documentXpathNav.SelectSingleNode(Invariant($"//wsdl:definitions/wsdl:service[@name=\"ReportService\"]/wsdl:port[@name=\"{ReportRestPortName}\"]"), nsMgr);

            // Build metadata from port, binding, and operation elements.
            var bindingName = portElementXpathNav.GetAttribute("binding", "");
            var portHttpUrl = portElementXpathNav.CreateNavigator().SelectSingleNode("httpbind:address", nsMgr).GetAttribute("location", "");
            var reportMetadata = new ReportRestMetadata
                                 {
                                     RestUrl = portHttpUrl,
                                 };

            // Remove any namespace prefix.
            var portBindingName = RemoveNamespacePrefix(bindingName);

            // Get the binding POST/GET/PUT etc.
            var bindingXpathNav = documentXpathNav.SelectSingleNode(Invariant($"//wsdl:definitions/wsdl:binding[@name=\"{portBindingName}\"]"), nsMgr);
            var portTypeName = RemoveNamespacePrefix(bindingXpathNav.GetAttribute("type", ""));
            var bindingElementXpathNav = bindingXpathNav.CreateNavigator();
            reportMetadata.RestVerb = bindingElementXpathNav.SelectSingleNode("httpbind:binding", nsMgr).GetAttribute("verb", "");

            var operationXpathNav = documentXpathNav.SelectSingleNode(Invariant($"//wsdl:definitions/wsdl:portType[@name=\"{portTypeName}\"]/wsdl:operation[@name=\"{ExecuteReportOperationName}\"]"), nsMgr);
            var inputMessageTypeName = RemoveNamespacePrefix(operationXpathNav.SelectSingleNode("wsdl:input", nsMgr).GetAttribute("message", ""));
            var outputMessageTypeName = RemoveNamespacePrefix(operationXpathNav.SelectSingleNode("wsdl:output", nsMgr).GetAttribute("message", ""));

            reportMetadata.InputFields = GetInputFields(xmlWsdl, nsMgr, inputMessageTypeName);
            reportMetadata.OutputFields = GetOutputFields(documentXpathNav, nsMgr, outputMessageTypeName);
            return reportMetadata;
        }

        /// <summary>
        /// Returns the name of every part of the input message, in document order.
        /// </summary>
        private static string[] GetInputFields(XmlDocument xmlWsdl, XmlNamespaceManager nsMgr, string inputMessageTypeName)
        {
            var ret = xmlWsdl.SelectSingleNode("/wsdl:definitions/wsdl:message[@name=\"" + inputMessageTypeName + "\"]", nsMgr)
                             .SelectNodes("wsdl:part", nsMgr)
                             .Cast<XmlNode>()
                             .Select(x => x.Attributes["name"].Value)
                             .ToArray();
            return ret;
        }

        /// <summary>
        /// Follows the body part's type to its complexType, then that type's Report_Entry element
        /// to its own complexType, and returns the names of that type's sequence elements. For
        /// example, a body type "a:X", whose sequence has Report_Entry of type "a:Y", gives the
        /// element names in Y's sequence.
        /// </summary>
        private static string[] GetOutputFields(XPathNavigator documentXpathNav, XmlNamespaceManager nsMgr, string outputMessageTypeName)
        {
            var outputMessageElement = documentXpathNav.SelectSingleNode(Invariant($"/wsdl:definitions/wsdl:message[@name=\"{outputMessageTypeName}\"]"), nsMgr);
            var outputEntryComplexTypeName = RemoveNamespacePrefix(outputMessageElement.SelectSingleNode("wsdl:part[@name=\"body\"]", nsMgr).GetAttribute("type", ""));
            var outputEntryTypeComplexType = documentXpathNav.SelectSingleNode(Invariant($"/wsdl:definitions/wsdl:types/xsd:schema/xsd:complexType[@name=\"{outputEntryComplexTypeName}\"]"), nsMgr);
            
            var reportEntryTypeName = RemoveNamespacePrefix(outputEntryTypeComplexType.SelectSingleNode(Invariant($"xsd:sequence/xsd:element[@name=\"{ReportEntryTypeName}\"]"), nsMgr).GetAttribute("type", ""));
            
            var reportEntryComplexType = documentXpathNav.SelectSingleNode(Invariant($"/wsdl:definitions/wsdl:types/xsd:schema/xsd:complexType[@name=\"{reportEntryTypeName}\"]"), nsMgr);
            
            // These decendent elements are the "data" element children.
            var dataDecendents = reportEntryComplexType.Select("xsd:sequence/xsd:element", nsMgr);
            
            // Create a string array from the data children elements.
            var dataDecendentsNames = dataDecendents.Cast<XPathNavigator>().Select(x => x.GetAttribute("name", "")).ToArray();
            return dataDecendentsNames;
        }

        /// <summary>
        /// Keeps the text after the first colon: "a:b" gives "b", "b" stays as is, and "a:b:c"
        /// gives "b:c".
        /// </summary>
        private static string RemoveNamespacePrefix(string name)
        {
            var idx = name.IndexOf(":");
            if (idx != -1)
                name = name.Substring(idx + 1);
            return name;
        }

        /// <summary>
        /// Registers the prefixes visible on the root element, with the default namespace under the
        /// name "default". For example, a root declaring xmlns:wsdl and xmlns gives the prefixes
        /// "wsdl" and "default". It returns null if the navigator finds no namespace node.
        /// </summary>
        private static XmlNamespaceManager CreateNamespaceManager(XmlDocument xmlDoc)
        {
            // get the namespaces off the element (recursive incase they are defined in a parent)
            var nav = xmlDoc.SelectSingleNode("/*").CreateNavigator();
            XmlNamespaceManager nsMgr = null;

            if (nav.MoveToFirstNamespace())
            {
                nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
                do
                {
                    nsMgr.AddNamespace(string.IsNullOrEmpty(nav.Name) ? "default" : nav.Name, nav.Value);
                } while (nav.MoveToNextNamespace());
            }

            return nsMgr;
        }

        #endregion

        #region CSV Reports

        /// <summary>
        /// For each requested name, takes the first output field with that name that is not flagged
        /// as CSV-specific. If its InputFieldName is not empty, it adds the pair (output name,
        /// input name); other names are dropped without error. For example, an output field Worker
        /// mapped to Employee_ID, with Worker and Other requested, gives only (Worker,
        /// Employee_ID). Null OutputFields makes FirstOrDefault throw, but only when at least one
        /// name is requested.
        /// </summary>
        private static KeyValuePair<string, string>[] GetMappedInputFieldsFromOutputFields(Report report, IEnumerable<string> outputFieldNames)
        {
            var ret = new List<KeyValuePair<string, string>>();
            foreach (var outputFieldName in outputFieldNames)
            {
                var outputField = report.OutputFields.FirstOrDefault(x => !x.IsCsvSpecificField && x.Name == outputFieldName);
                if (outputField != null)
                {
                    var inputFieldName = outputField.InputFieldName;
                    if (!string.IsNullOrEmpty(inputFieldName))
                        ret.Add(new KeyValuePair<string, string>(outputFieldName, inputFieldName));
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Keys are output field names. Each key is replaced by its mapped input name and keeps its
        /// value, and unmapped keys are dropped. An empty dictionary therefore runs the report with
        /// only format=csv, which takes the cached path. The Select is lazy and runs inside the web
        /// client action.
        /// </summary>
        public static CsvReportOutput ExecuteReport(
            Guid integrationApplicationId,
            Report report,
            Dictionary<string, ServiceOperationFieldValue> outputFieldNamesAndValues_InputFieldNameWillBeAutoDetermined)
        {
            var fieldNamesAndInputNames = GetMappedInputFieldsFromOutputFields(report, outputFieldNamesAndValues_InputFieldNameWillBeAutoDetermined.Keys);
            var inputNamesAndValues = fieldNamesAndInputNames
                .Select(x =>
                        {
                            var fieldValue = outputFieldNamesAndValues_InputFieldNameWillBeAutoDetermined[x.Key];
                            return new KeyValuePair<string, ServiceOperationFieldValue>(x.Value, fieldValue);
                        });
            var ret = ExecuteCsvReportInternal(integrationApplicationId, report, inputNamesAndValues);
            return ret;
        }

        /// <summary>
        /// An unmapped name returns null unless allowAllowed execution is set. In that case a null
        /// input name is passed on, ExecuteCsvReportInternal skips it, and the report runs without
        /// parameters, possibly from the cache. The result collects the column named by the
        /// requested output field from each row and skips null and empty values. Indexing by that
        /// name throws KeyNotFoundException if the CSV header has no such column.
        /// </summary>
        public static string[] ExecuteReportSingleReturnField(
            Guid integrationApplicationId,
            Report report,
            string outputFieldName_InputFieldNameWillBeAutoDetermined,
            ServiceOperationFieldValue fieldValue,
            bool allowExecutionIfInputFieldNotMapped,
            out bool inputFieldNotMapped)
        {
            var tmp = GetMappedInputFieldsFromOutputFields(report, new[] { outputFieldName_InputFieldNameWillBeAutoDetermined });
            inputFieldNotMapped = tmp.Length == 0;
            if (inputFieldNotMapped && !allowExecutionIfInputFieldNotMapped)
                return null;

            var inputFieldName = inputFieldNotMapped ? null : tmp[0].Value;
            var rawOutput = ExecuteCsvReportInternal(
                integrationApplicationId,
                report,
                new[] {new KeyValuePair<string, ServiceOperationFieldValue>(inputFieldName, fieldValue)});
            // For a one-dimensional array this equals Data.Length; it only sets the list's
            // starting capacity.
            var len = rawOutput.Data.GetUpperBound(0) + 1;
            var ret = new List<string>(len);
            var resultName = outputFieldName_InputFieldNameWillBeAutoDetermined;
            foreach (var rawEntry in rawOutput.Data)
            {
                // ExpandoObject implements IDictionary<string, object>, which allows lookup by a
                // name known only at run time.
                IDictionary<string, object> entryAsDictionary = rawEntry;
                var rawEntryValue = entryAsDictionary[resultName];
                if (rawEntryValue != null)
                {
                    var value = Convert.ToString(rawEntryValue);
                    if (!string.IsNullOrEmpty(value))
                        ret.Add(value);
                }
            }
            return ret.ToArray();
        }

        /// <summary>
        /// The query always holds format=csv. Entries are left out when they have an empty name,
        /// when the conversion returns false or when the value converts to an empty string.
        /// Dictionary.Add throws if two entries share an input name or one is named "format".
        /// UriBuilder.Query replaces any query already in the report URL. For example, Employee_ID
        /// with value 21001 gives a query holding format=csv and Employee_ID=21001, each part
        /// escaped with Uri.EscapeDataString.
        /// </summary>
        private static CsvReportOutput ExecuteCsvReportInternal(Guid integrationApplicationId, Report report, IEnumerable<KeyValuePair<string, ServiceOperationFieldValue>> inputFieldNamesAndValues)
        {
            var workdayIntegrationSettings = new Workday(integrationApplicationId);
            var ret = new CsvReportOutput();
            ExecuteWebClient(
                workdayIntegrationSettings,
                report.RelativeUrl,
                (webClient, reportBaseUrl) =>
                {
                    var fieldNameValues = new Dictionary<string, string>
                                          {
                                              { "format", "csv" }
                                          };
                    foreach (var inputFieldNameAndValue in inputFieldNamesAndValues)
                    {
                        var fieldName = inputFieldNameAndValue.Key;
                        if (!string.IsNullOrEmpty(fieldName) &&
                            Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Util.GetPropertyValueForWebService(typeof(string), inputFieldNameAndValue.Value, out var propValThoughNotNecessarilyString))
                        {
                            var propertyValueAsString = Convert.ToString(propValThoughNotNecessarilyString);
                            if (!string.IsNullOrEmpty(propertyValueAsString))
                                fieldNameValues.Add(fieldName, propertyValueAsString);
                        }
                    }
                    var fullReportUrlBuilder = new UriBuilder(reportBaseUrl)
                                               {
                                                   Query = string.Join("&", fieldNameValues.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value)))
                                               };

                    // Wrapped in a delegate so the cache can decide whether the download runs at
                    // all.
                    Func<string> downloadReport = () =>
                                                  {
                                                      var data = webClient.DownloadData(fullReportUrlBuilder.Uri);
                                                      return Encoding.UTF8.GetString(data);
                                                  };                        

                    string responseFromWorkday;
                    // A count above one means at least one real parameter besides format; only
                    // then is the cache bypassed, because the response depends on the values.
                    var isForReportWithParameters = (fieldNameValues.Count > 1);
                    if (isForReportWithParameters)
                    {
                        responseFromWorkday = downloadReport();
                    }
                    else
                    {
                        // The key joins the application id and report.Name, for example
                        // "<guid>_Workers"; the URL is not part of it.
                        var reportCacheKeyWithoutParameters = $"{integrationApplicationId}_{report.Name}";
                        responseFromWorkday = ReportsWithNoParametersResultCache
                            .GetResultFromCacheOtherwiseRunReport(
                                reportCacheKeyWithoutParameters,
                                downloadReport);
                    }

                    // The first CSV record becomes FieldNames, and each later record becomes an
                    // ExpandoObject whose properties take the header names by position, holding
                    // string values. TextFieldParser handles quoted fields. For example, "Name,Id"
                    // followed by "Ann,7" gives FieldNames [Name, Id] and one row with Name "Ann"
                    // and Id "7". A row shorter than the header throws IndexOutOfRangeException,
                    // extra fields are ignored, and a repeated header name makes Add throw. An
                    // empty response leaves both arrays empty.
                    var data2 = new List<ExpandoObject>(512);
                    using (var sr = new StringReader(responseFromWorkday))
                    using (var reader = new TextFieldParser(sr))
                    {
                        reader.TextFieldType = FieldType.Delimited;
                        reader.SetDelimiters(",");
                        if (!reader.EndOfData) {
                            var fieldNames = ret.FieldNames = reader.ReadFields();
                            var fieldCount = ret.FieldNames.Length;
                            while (!reader.EndOfData) {
                                var fields = reader.ReadFields();
                                var dataObj = new ExpandoObject();
                                IDictionary<string, object> dataObjHelper = dataObj;
                                for (var fieldIndex = 0; fieldIndex < fieldCount; fieldIndex++)
                                    dataObjHelper.Add(fieldNames[fieldIndex], fields[fieldIndex]);
                                data2.Add(dataObj);
                            }
                        }
                    }
                    ret.Data = data2.ToArray();
                });
            return ret;
        }

        /// <summary>
        /// Will run the CSV report just to get the Field Names from the first row. This is so when
        /// people run their own unstructured reports without parameters, they can see what the field
        /// names are.
        /// </summary>
        public static string[] GetFieldNamesFromCsvReportFormat(Guid integrationApplicationId, string reportName, string relativeURL)
        {
            // The temporary Report has null field arrays, which are never read because the empty
            // dictionary gives no names to map. The run goes through the cache keyed by
            // reportName.
            var report = new Report
                         {
                             Name = reportName,
                             RelativeUrl = relativeURL,
                         };
            var ret = ExecuteReport(integrationApplicationId, report, new Dictionary<string, ServiceOperationFieldValue>());
            return ret.FieldNames;
        }

        /// <summary>
        /// Token matching is exact and case-sensitive. For example, "/{TenantId}/{UserName}/R" with
        /// tenant "t1" and user "u1" gives "/t1/u1/R". A null value removes its token, as
        /// string.Replace does.
        /// </summary>
        private static string ReplaceUrlPlaceholderValues(string rawUrl, string userName, string tenantId)
        {
            return rawUrl.Replace("{UserName}", userName).Replace("{TenantId}", tenantId);
        }

        /// <summary>
        /// A new WebClient is created for each call and carries a Basic header made from
        /// "user:password" in UTF-8 and Base64, so "u" and "p" give "Basic dTpw". The tokens are
        /// replaced across the whole URL, including BaseURL. A WebException becomes an
        /// HttpException; the outer catch logs every exception, including that one, and rethrows it
        /// with its stack intact.
        /// </summary>
        private static void ExecuteWebClient(Workday workdayIntegrationSettings, string reportRelativeUrlWithPlaceholders, Action<WebClient, string> action)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    try
                    {
                        var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(workdayIntegrationSettings.UserName + ":" + workdayIntegrationSettings.PasswordClearText));
                        webClient.Headers.Add("Authorization", "Basic " + credentials);
                        var reportBaseUrl = ReplaceUrlPlaceholderValues(
                            workdayIntegrationSettings.BaseURL + reportRelativeUrlWithPlaceholders,
                            workdayIntegrationSettings.UserName,
                            workdayIntegrationSettings.TenantId);
                        action(webClient, reportBaseUrl);
                    }
                    catch (WebException ex)
                    {
                        // Errors that get no response, such as timeouts or failed name lookups,
                        // leave ex.Response null, so a fixed placeholder stands in for the URL.
                        var url = ex.Response == null || ex.Response.ResponseUri == null
                                      ? "<Unable to get URL>"
                                      : ex.Response.ResponseUri.ToString();
                        // HTTP error responses keep their status code and description. Any other
                        // failure is reported as 500 with the message of the innermost exception,
                        // which is usually the most specific.
                        if (ex.Status == WebExceptionStatus.ProtocolError)
                        {
                            var response = (HttpWebResponse) ex.Response;
                            throw new HttpException((int) response.StatusCode, url + "\r\n\r\n" + response.StatusDescription, ex);
                        }

                        Exception innermost = ex;
                        while (innermost.InnerException != null)
                            innermost = innermost.InnerException;
                        throw new HttpException(500, url + "\r\n\r\n" + innermost.Message, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                throw;
            }
        }

        /// <summary>
        /// Holds the response text per key for one hour from when it was stored. Per-key lock
        /// objects make concurrent callers with the same key run the report once while the others
        /// wait, and different keys do not block each other.
        /// </summary>
        private static class ReportsWithNoParametersResultCache
        {
            private const int ReportCacheDurationInHours = 1;
            private static readonly ConcurrentDictionary<string, object> _lockObjectByCacheKey = new ConcurrentDictionary<string, object>();
            private static readonly MemoryCache _reportsWithNoParametersResultCache = new MemoryCache(nameof(ReportsWithNoParametersResultCache));

            public static string GetResultFromCacheOtherwiseRunReport(
                string reportCacheKey,
                Func<string> reportRunningHandler)
            {
                // Fast path without locking; a cast of a missing entry gives null.
                var resultFromWorkday = (string) _reportsWithNoParametersResultCache.Get(reportCacheKey);
                if (resultFromWorkday != null)
                    return resultFromWorkday;

                // GetOrAdd builds a new object on every call, but only the first one stored for a
                // key is kept, so all callers lock the same instance.
                lock (_lockObjectByCacheKey.GetOrAdd(reportCacheKey, new object()))
                {
                    // When this wasn't locked, there were several threads that were running the same report.
                    // The first one would commit to the cache, and then the others would see what the first
                    // thread wrote, and then use that answer. So at least, the reports were still getting
                    // run so many times. To alleviate that, we'll lock based on the cache key, and try again,
                    // that way all other query attempts will wait until the result is in the cache.
                    resultFromWorkday = _reportsWithNoParametersResultCache.Get(reportCacheKey) as string;
                    // If the handler below throws, nothing is cached and the lock is released, so
                    // the next waiter runs the report itself.
                    if (resultFromWorkday != null)
                        return resultFromWorkday;

                    // Run the report.
                    resultFromWorkday = reportRunningHandler();

                    // Now add it to the cache.
                    var policy = new CacheItemPolicy
                                 {
                                     AbsoluteExpiration = new DateTimeOffset(DateTime.Now.AddHours(ReportCacheDurationInHours)),
                                     RemovedCallback = arguments =>
                                                       {
                                                           // Fires when an entry expires or is removed. It
                                                           // takes the key's lock before dropping the lock
                                                           // object, so it waits for any thread inside that
                                                           // lock; a later call then creates a new lock object.
                                                           var key = arguments.CacheItem.Key;
                                                           lock (_lockObjectByCacheKey.GetOrAdd(key, (object) null))
                                                           {
                                                               _lockObjectByCacheKey.TryRemove(key, out _);
                                                           }
                                                       }
                                 };
                    // Set replaces any existing entry for the key together with its expiry.
                    _reportsWithNoParametersResultCache.Set(reportCacheKey, resultFromWorkday, policy);
                    return resultFromWorkday;
                }
            }
        }
        #endregion
    }

    public static class Util
    {
        /// <summary>
        /// The single empty namespace entry stops XmlSerializer from adding its default xsi and xsd
        /// declarations, and the settings drop the XML declaration.
        /// </summary>
        public static string ReportCollectionToXml(ReportCollection reports)
        {
            var xmlWriterSettings = new XmlWriterSettings
                                    {
                                        OmitXmlDeclaration = true,
                                    };
            using (var s = new StringWriter())
            using (var writer = XmlWriter.Create(s, xmlWriterSettings))
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
                var xs = new XmlSerializer(typeof(ReportCollection));
                xs.Serialize(writer, reports, ns);
                return s.ToString();
            }
        }

        /// <summary>
        /// Null or empty text gives an empty collection without calling the serializer.
        /// </summary>
        public static ReportCollection ReportCollectionFromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return new ReportCollection();
            using (var sr = new StringReader(xml))
            {
                var xs = new XmlSerializer(typeof (ReportCollection));
                var ret = (ReportCollection) xs.Deserialize(sr);
                return ret;
            }
        }

        /// <summary>
        /// Works on a copy, so the input array is never changed. Each condition removes rows in
        /// turn, so a row survives only if it passes all of them. A null property value always
        /// removes the row. If converting the condition value to the property's run-time type
        /// fails, the row is kept. Contains uses an ordinal, case-sensitive string check, so for
        /// Status values "Active" and "Inactive", contains "act" keeps only "Inactive".
        /// isForLineItemRowIndex is passed through to GetObjectPropertyValue unchanged.
        /// </summary>
        public static T[] FilterOutputDataForEqualsAndContainsOperators<T>(
            T[] reportOutputData,
            List<KeyValuePair<string, ServiceOperationFieldValue>> paramsWithEquals,
            List<KeyValuePair<string, ServiceOperationFieldValue>> paramsWithContains,
            int? isForLineItemRowIndex)
        {
            var filtered = new List<T>(reportOutputData);
            foreach (var determinator in paramsWithEquals)
            {
                // Walking from the end keeps the remaining indices valid after RemoveAt.
                for (var dataRowIdx = filtered.Count - 1;
                     dataRowIdx >= 0;
                     dataRowIdx--)
                {
                    var dataItem = filtered[dataRowIdx];
                    var rawPropVal = Dravobex.ContentCentral.BusinessObjects.Integration.Util.GetObjectPropertyValue(dataItem, determinator.Key, isForLineItemRowIndex);
                    if (rawPropVal == null)
                        filtered.RemoveAt(dataRowIdx);
                    else
                    {
                        // The value is converted to the property's own run-time type, so Equals
                        // compares like with like, for example an int 5 with an int 5.
                        if (Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Util.GetPropertyValueForWebService(rawPropVal.GetType(), determinator.Value, out var durationConvertedToWsType) &&
                            !Equals(rawPropVal, durationConvertedToWsType))
                            filtered.RemoveAt(dataRowIdx);
                    }
                }
            }
            foreach (var determinator in paramsWithContains)
            {
                for (var dataRowIdx = filtered.Count - 1;
                     dataRowIdx >= 0;
                     dataRowIdx--)
                {
                    var dataItem = filtered[dataRowIdx];
                    var rawPropVal = Dravobex.ContentCentral.BusinessObjects.Integration.Util.GetObjectPropertyValue(dataItem, determinator.Key, isForLineItemRowIndex);
                    if (rawPropVal == null)
                        filtered.RemoveAt(dataRowIdx);
                    else
                    {
                        if (Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Util.GetPropertyValueForWebService(rawPropVal.GetType(), determinator.Value, out var propConvertedToStringForCheckIfContains) &&
                            !Convert.ToString(rawPropVal).Contains(Convert.ToString(propConvertedToStringForCheckIfContains)))
                            filtered.RemoveAt(dataRowIdx);
                    }
                }
            }
            return filtered.ToArray();
        }
    }
}
