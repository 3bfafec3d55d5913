/*
 * Sends requests to an integration service by storing them as IntegrationServiceTask records and
 * polling those records for a reply. Each public operation serializes a request class with
 * GetObjectAsXml, saves it in TaskRequest along with a task type and the constructor's application
 * id, then reloads the task by id at a fixed interval. Polling stops when TaskComplete is set or
 * when a per-operation timeout, counted from the task's CreatedUtc, runs out. A completed
 * TaskResult is turned into the matching response class by GetObjectFromXml. On timeout, the test,
 * list and lookup calls return a failed or empty default, while bill export first tries to cancel
 * the task.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50 {
  public class Sage50Proxy {

    /// <summary>
    /// Copied into IntegrationApplicationId on every task this instance creates.
    /// </summary>
    private Guid _integrationApplicationId {
      get; set;
    }

    /// <summary>
    /// Polling windows are counted from the task's CreatedUtc, not from when polling begins: 60
    /// seconds for connection tests, 15 seconds for list and lookup requests, and 4 minutes for
    /// bill export.
    /// </summary>
    private TimeSpan _testTimeout = TimeSpan.FromSeconds(60);
    private TimeSpan _serviceTimeout = TimeSpan.FromSeconds(15);
    private TimeSpan _exportTimeout = TimeSpan.FromMinutes(4);

    public Sage50Proxy(Guid integrationApplicationId) {
      _integrationApplicationId = integrationApplicationId;
    }

    /// <summary>
    /// The serializer is built from the runtime type of obj, so a subclass is written with its own
    /// members. The text comes from a StringWriter, so its XML declaration names UTF-16. A null obj
    /// fails at GetType.
    /// </summary>
    public string GetObjectAsXml(object obj) {
      System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());

      string xmlString;
      using (StringWriter stringWriter = new StringWriter()) {
        mySerializer.Serialize(stringWriter, obj);
        xmlString = stringWriter.ToString();
      }
      return xmlString;
    }

    /// <summary>
    /// Inverse of GetObjectAsXml for a known target type. If the XML is malformed or its root does
    /// not match T, Deserialize throws InvalidOperationException.
    /// </summary>
    public T GetObjectFromXml<T>(string xml) {
      System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

      T obj;
      using (StringReader stringReader = new StringReader(xml)) {
        obj = (T)mySerializer.Deserialize(stringReader);
      }
      return obj;
    }

    /// <summary>
    /// Runs after an export's polling window closes. If the still-pending task is cancelled, the
    /// result is null. Otherwise the task is reloaded once, and only a completed task with a
    /// non-empty TaskResult is deserialized, so a missing, unfinished or result-less task also
    /// yields null.
    /// </summary>
    private TResponse CancelOrFetchCompletedExportResult<TResponse>(Guid taskId) where TResponse : class {

      if (IntegrationServiceTaskCollection.CancelPendingById(taskId)) {
        // * Cancelled
        return null;
      }

      IntegrationServiceTask task = new IntegrationServiceTask();
      if (task.LoadByPrimaryKey(taskId)) {
        if (task.TaskComplete.Value) {
          if (!String.IsNullOrEmpty(task.TaskResult)) {
            // *** Complete - return result received back from service, if any
            return GetObjectFromXml<TResponse>(task.TaskResult);
          }
        }
      }
      return null;
    }

    #region Connection Test (ConnectionTestRequest)

    public class ConnectionTestRequest {

      public DateTime RequestTimeUtc {
        get; set;
      }

      public string Token {
        get; set;
      }
    }

    public class ConnectionTestResponse {
      public ConnectionTestResponse() {
        TestSucceeded = false;
      }

      public string Token {
        get; set;
      }

      public bool TestSucceeded {
        get; set;
      }

      public string TestMessage {
        get; set;
      }
    }

    /// <summary>
    /// Returns a response with TestSucceeded false if the task row disappears, if the 60-second
    /// window passes, or if the service completes without a result. Otherwise it returns the
    /// service's own response as deserialized.
    /// </summary>
    public ConnectionTestResponse TestConnection(DateTime requestTimeUtc, string token) {

      IntegrationServiceTask task = new IntegrationServiceTask();
      task.IntegrationApplicationId = _integrationApplicationId;
      task.TaskEnum = IntegrationServiceTask.TaskType.TestConnection;
      task.TaskRequest = GetObjectAsXml(new ConnectionTestRequest {
        RequestTimeUtc = requestTimeUtc,
        Token = token
      });
      task.Save();

      Guid taskId = task.Id.Value;
      DateTime taskCreatedUtc = task.CreatedUtc.Value;

      ConnectionTestResponse serviceResponse = new ConnectionTestResponse();
      // Loops while less than the timeout has passed since creation. For a task created at t=0
      // with the 60-second timeout, a check at t=59s still polls, and one at t=61s exits with the
      // default response.
      while (taskCreatedUtc > DateTime.UtcNow.Subtract(_testTimeout)) {
        // A fresh object is loaded on each pass, so every check sees the row as currently stored.
        task = new IntegrationServiceTask();
        if (!task.LoadByPrimaryKey(taskId)) {
          break;
        }
        if (task.TaskComplete.Value) {

          // *** Complete - couldn't get task result?
          if (String.IsNullOrEmpty(task.TaskResult)) {
            serviceResponse = new ConnectionTestResponse {
              TestSucceeded = false
            };
            break;
          }

          // *** Complete - parse the result, return it to caller
          serviceResponse = GetObjectFromXml<ConnectionTestResponse>(task.TaskResult);
          break;
        }

        // *** Service hasn't processed/completed our fetch request - take a nap
        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
      }

      return serviceResponse;
    }

    #endregion

    #region List Data Retrieval (RetrieveListDataRequest)

    public class RetrieveListDataRequest {

      public string ResourceName {
        get;
        set;
      }

      public string ResourceField {
        get;
        set;
      }

      public int MaxToReturn {
        get;
        set;
      }

      public string Filter {
        get;
        set;
      }

      public bool? UseContainsStyleMatching {
        get;
        set;
      }
    }

    public class RetrieveListDataResponse {
      public RetrieveListDataResponse() {
        // Starts as an empty array, so a deserialized response without a ListData element still
        // gives callers an array rather than null.
        ListData = new string[0];
      }

      public string[] ListData {
        get;
        set;
      }
    }

    /// <summary>
    /// Uses the same store-and-poll flow as TestConnection, with the 15-second window and 250 ms
    /// naps. An empty array is returned if the task row is gone or the window closes before
    /// completion.
    /// </summary>
    public string[] GetListData(string resourceName, string propertyName, int maxToReturn, string filter = null, bool? useContainsStyleMatching = null) {

      string[] retList = new string[0];

      IntegrationServiceTask task = new IntegrationServiceTask();
      task.IntegrationApplicationId = _integrationApplicationId;
      task.TaskEnum = IntegrationServiceTask.TaskType.RetrieveListData;
      task.TaskRequest = GetObjectAsXml(new RetrieveListDataRequest() {
        ResourceName = resourceName,
        ResourceField = propertyName,
        MaxToReturn = maxToReturn,
        Filter = filter,
        UseContainsStyleMatching = useContainsStyleMatching
      });
      task.Save();

      Guid taskId = task.Id.Value;
      DateTime taskCreatedUtc = task.CreatedUtc.Value;

      while (taskCreatedUtc > DateTime.UtcNow.Subtract(_serviceTimeout)) {
        task = new IntegrationServiceTask();
        if (!task.LoadByPrimaryKey(taskId)) {
          break;
        }
        if (task.TaskComplete.Value) {
          retList = GetObjectFromXml<RetrieveListDataResponse>(task.TaskResult).ListData;
          break;
        }

        // *** Service hasn't processed/completed our fetch request - take a nap
        System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(250));
      }

      return retList;
    }

    #endregion

    #region Perform Lookup (PerformLookupRequest)

    public class LookupMatchEntry {
      public Guid? DocTypeFieldId {
        get; set;
      }
      public string PropertyName {
        get; set;
      }
      public string PropertyValue {
        get; set;
      }
      public DocTypeFieldExternalLookupItem.OperatorType ComparisonOperator {
        get; set;
      }
    }

    public class PerformLookupRequest {

      public string ResourceName {
        get;
        set;
      }

      public int MaxToReturn {
        get;
        set;
      }

      public List<LookupMatchEntry> MatchEntries {
        get;
        set;
      }

      /// <summary>
      /// A public field rather than a property. XmlSerializer writes public fields too, so it
      /// travels in the request like the other members.
      /// </summary>
      public List<string> ReturnPropertyNames;
    }

    /// <summary>
    /// A key/value type that XmlSerializer can handle, which it cannot do for Dictionary. The
    /// parameterless constructor is what the serializer uses, and the two static helpers convert
    /// between the list and dictionary forms.
    /// </summary>
    public class Entry_String_String {

      public Entry_String_String() {
      }

      public Entry_String_String(string key, string value) {
        Key = key;
        Value = value;
      }

      public string Key {
        get; set;
      }
      public string Value {
        get; set;
      }

      /// <summary>
      /// Entries come out in the dictionary's enumeration order.
      /// </summary>
      public static List<Entry_String_String> GetListFromDictionary(Dictionary<string, string> source) {
        List<Entry_String_String> retList = new List<Entry_String_String>();
        foreach (KeyValuePair<string, string> entry in source) {
          retList.Add(new Entry_String_String(entry.Key, entry.Value));
        }
        return retList;
      }

      /// <summary>
      /// Dictionary.Add throws ArgumentException on a repeated key and ArgumentNullException on a
      /// null key. Either one fails the whole conversion of that row.
      /// </summary>
      public static Dictionary<string, string> ConvertListToDictionary(List<Entry_String_String> source) {
        Dictionary<string, string> retDict = new Dictionary<string, string>();
        foreach (Entry_String_String entry in source) {
          retDict.Add(entry.Key, entry.Value);
        }
        return retDict;
      }
    }

    public class PerformLookupResponse {
      public PerformLookupResponse() {
        LookupResults = new List<List<Entry_String_String>>();
      }
      
      /// <summary>
      /// Each inner list is one result row, which PerformLookup turns into one dictionary.
      /// </summary>
      public List<List<Entry_String_String>> LookupResults {
        get;
        set;
      }
    }

    /// <summary>
    /// Rows are returned in the order the service listed them, one dictionary per row. The list
    /// stays empty if the task row is missing or the 15-second window closes first.
    /// </summary>
    public List<Dictionary<string, string>> PerformLookup(
      string resourceName,
      List<LookupMatchEntry> matchEntries,
      List<string> returnPropertyNames,
      int maxToReturn
    ) {

      List<Dictionary<string, string>> retList = new List<Dictionary<string, string>>();

      IntegrationServiceTask task = new IntegrationServiceTask();
      task.IntegrationApplicationId = _integrationApplicationId;
      task.TaskEnum = IntegrationServiceTask.TaskType.PerformLookup;
      task.TaskRequest = GetObjectAsXml(new PerformLookupRequest() {
        ResourceName = resourceName,
        MaxToReturn = maxToReturn,
        MatchEntries = matchEntries,
        ReturnPropertyNames = returnPropertyNames
      });
      task.Save();

      Guid taskId = task.Id.Value;
      DateTime taskCreatedUtc = task.CreatedUtc.Value;

      while (taskCreatedUtc > DateTime.UtcNow.Subtract(_serviceTimeout)) {
        task = new IntegrationServiceTask();
        if (!task.LoadByPrimaryKey(taskId)) {
          break;
        }
        if (task.TaskComplete.Value) {
          PerformLookupResponse response = GetObjectFromXml<PerformLookupResponse>(task.TaskResult);
          foreach (List<Entry_String_String> entries in response.LookupResults) {
            retList.Add(Entry_String_String.ConvertListToDictionary(entries));
          }
          break;
        }

        // *** Service hasn't processed/completed our fetch request - take a nap
        System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(250));
      }

      return retList;
    }

    #endregion

    #region Account-Based Bill Export (ExportAccountBasedBillRequest)

    /// <summary>
    /// Writes its own XML through IXmlSerializable, so an enum value of any enum type can travel in
    /// a request. WriteXml stores the enum's assembly-qualified type name, its member name and the
    /// string value as three attributes. ReadXml resolves the type and parses the name back, so the
    /// reading side must be able to load the enum's assembly.
    /// </summary>
    public class EnumFieldAndValue : IXmlSerializable {

      public EnumFieldAndValue() {
      }

      public EnumFieldAndValue(Enum field, string value) {
        Field = field;
        Value = value;
      }

      public Enum Field {
        get; set;
      }

      public string Value {
        get; set;
      }

      public XmlSchema GetSchema() {
        return null;
      }

      public void ReadXml(XmlReader reader) {
        reader.MoveToContent();

        string enumTypeName = reader.GetAttribute("FieldEnumTypeName");
        string enumName = reader.GetAttribute("FieldEnumName");

        // Type.GetType returns null for a name it cannot resolve, and Enum.Parse then throws
        // ArgumentNullException.
        Type type = Type.GetType(enumTypeName);
        Field = (Enum)Enum.Parse(type, enumName);

        Value = reader.GetAttribute("Value");

        // Consumes the element itself; all the data sits in attributes, so no child content is
        // read.
        reader.ReadStartElement();
      }

      public void WriteXml(XmlWriter writer) {
        writer.WriteAttributeString("FieldEnumTypeName", Field.GetType().AssemblyQualifiedName);
        writer.WriteAttributeString("FieldEnumName", Field.ToString());
        writer.WriteAttributeString("Value", Value);
      }
    }

    public class ExportMultiLineAccountBasedBillRequest {

      public EnumFieldAndValue[] FieldsAndValues {
        get;
        set;
      }

      /// <summary>
      /// One inner array of field/value pairs for each bill line item.
      /// </summary>
      public EnumFieldAndValue[][] LineItemFieldsAndValues {
        get;
        set;
      }
    }

    public class ExportMultiLineAccountBasedBillResponse {

      public bool Success {
        get;
        set;
      }

      public string StatusMessage {
        get;
        set;
      }
    }

    /// <summary>
    /// Uses the four-minute window. A completed task returns straight out of the loop. A timeout
    /// hands off to CancelOrFetchCompletedExportResult, so callers can receive null.
    /// </summary>
    public ExportMultiLineAccountBasedBillResponse ExportAccountBasedBill(EnumFieldAndValue[] fieldsAndValues, EnumFieldAndValue[][] lineItemFieldsAndValues) {

      IntegrationServiceTask task = new IntegrationServiceTask();
      task.IntegrationApplicationId = _integrationApplicationId;
      task.TaskEnum = IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill;
      task.TaskRequest = GetObjectAsXml(new ExportMultiLineAccountBasedBillRequest() {
        FieldsAndValues = fieldsAndValues,
        LineItemFieldsAndValues = lineItemFieldsAndValues
      });
      task.Save();

      Guid taskId = task.Id.Value;
      DateTime taskCreatedUtc = task.CreatedUtc.Value;

      while (taskCreatedUtc > DateTime.UtcNow.Subtract(_exportTimeout)) {
        task = new IntegrationServiceTask();
        if (!task.LoadByPrimaryKey(taskId)) {
          break;
        }
        if (task.TaskComplete.Value) {
          return GetObjectFromXml<ExportMultiLineAccountBasedBillResponse>(task.TaskResult);
        }

        // *** Service hasn't processed/completed our fetch request - take a nap
        System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(250));
      }

      // If the cancel fails because the task is no longer pending, a result that arrived after the
      // last poll is still returned.
      return CancelOrFetchCompletedExportResult<ExportMultiLineAccountBasedBillResponse>(taskId);
    }

    #endregion
  }
}
