/*
 * Sends requests to an integration service by saving them as IntegrationServiceTask rows and
 * polling those rows for results. Each public operation serializes a nested request class with
 * GetObjectAsXml and saves it with a task type and this proxy's integration application id. It
 * then reloads the row by id until it is complete or a window measured from its CreatedUtc runs
 * out, and deserializes TaskResult with GetObjectFromXml. Lookups use a per-application timeout
 * read once in the constructor. Exports use a fixed four-minute window and then
 * CancelOrFetchCompletedExportResult. All waiting blocks the calling thread with Thread.Sleep.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop
{
	public class QuickBooksDesktopProxy
	{
		public const string ConnectionOpeningFailureDataKey = "Dravobex.ContentCentral.QuickBooksDesktop.ConnectionOpeningFailure";

        /// <summary>
        /// Identifies the integration application whose settings drive the timeout and which every
        /// saved task is tagged with; set once in the constructor.
        /// </summary>
        private Guid _integrationApplicationId { get; set; }
        /// <summary>
        /// Fallback operation timeout, used when the application cannot be loaded or its setting is
        /// missing, null or not positive.
        /// </summary>
        private const int DefaultTimeoutSeconds = 30;
        /// <summary>
        /// Polling window for TestConnection, GetListData and PerformLookup; fixed for the life of
        /// the proxy because it is read only in the constructor.
        /// </summary>
        private TimeSpan _serviceTimeout { get; set; }
        /// <summary>
        /// Polling window for the eight export methods; unlike the service timeout it does not come
        /// from the application settings.
        /// </summary>
        private TimeSpan _exportTimeout = TimeSpan.FromMinutes(4);
		/// <summary>
		/// Order matters: the id must be assigned before GetServiceTimeout runs, because that
		/// method loads the application by it. A changed timeout setting only takes effect for
		/// proxies constructed afterwards.
		/// </summary>
		public QuickBooksDesktopProxy(Guid integrationApplicationId)
		{
            _integrationApplicationId = integrationApplicationId;
            _serviceTimeout = GetServiceTimeout();
		}

        /// <summary>
        /// Resolves the operation timeout from the OperationTimeoutInSeconds setting of the
        /// integration application. For example, a stored value of 90 gives 90 seconds. A value of
        /// 0 or -5, a null value, a missing setting or an application that fails to load all give
        /// the 30-second default.
        /// </summary>
        private TimeSpan GetServiceTimeout()
        {
            IntegrationApplication integrationApplication = new IntegrationApplication();
            if (integrationApplication.LoadByPrimaryKey(_integrationApplicationId))
            {
                var timeoutSetting = integrationApplication.GetSetting(IntegrationApplication.QuickBooksDesktop_Key.OperationTimeoutInSeconds);
                // Only a positive whole number is accepted, so a zero or negative setting cannot
                // produce a window that has already closed before the first poll.
                if (timeoutSetting != null && timeoutSetting.ValueInt.HasValue && timeoutSetting.ValueInt.Value > 0)
                    return TimeSpan.FromSeconds(timeoutSetting.ValueInt.Value);
            }

            return TimeSpan.FromSeconds(DefaultTimeoutSeconds);
        }

        /// <summary>
        /// Serializes with the runtime type of obj rather than a declared type, so the XML root and
        /// members come from the actual request class. A null obj throws NullReferenceException at
        /// GetType. The returned text is what gets stored in TaskRequest.
        /// </summary>
        public string GetObjectAsXml(object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StringWriter sw = new StringWriter())
            {
                serializer.Serialize(sw, obj);
                return sw.ToString();
            }
        }

        /// <summary>
        /// Reverses GetObjectAsXml for a stored TaskResult. The XML root must match T;
        /// XmlSerializer throws InvalidOperationException when it does not or when the text is not
        /// valid XML, and a null string makes StringReader throw ArgumentNullException.
        /// </summary>
        public T GetObjectFromXml<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringReader reader = new StringReader(xml))
                return (T)serializer.Deserialize(reader);
        }

        /// <summary>
        /// Final step of every export once its polling window has lapsed. It first asks
        /// IntegrationServiceTaskCollection to cancel the task while still pending; a true result
        /// returns null. If cancelling does not succeed, the task may have finished between the
        /// last poll and now, so the row is reloaded and its result returned when complete.
        /// Otherwise null comes back, so callers see null both for a cancelled export and for one
        /// that could not be cancelled and has no stored result.
        /// </summary>
        private TResponse CancelOrFetchCompletedExportResult<TResponse>(Guid taskId) where TResponse : class
        {
            if (IntegrationServiceTaskCollection.CancelPendingById(taskId))
                return null;

            var task = new IntegrationServiceTask();
            if (task.LoadByPrimaryKey(taskId))
            {
                // An empty TaskResult on a completed task is treated like no result instead of
                // being handed to the deserializer.
                if (task.TaskComplete.Value && !string.IsNullOrEmpty(task.TaskResult))
                    return GetObjectFromXml<TResponse>(task.TaskResult);
            }

            return null;
        }


        /// <summary>
        /// Round-trip check that sends the request time and token, waits up to the service timeout
        /// polling once a second, and returns the deserialized response. A vanished row gives
        /// TestSucceeded false with "Operation timed out", and completion without a result gives
        /// TestSucceeded false with no message. Running out of time leaves response null, so
        /// callers must handle a null return.
        /// </summary>
        public ConnectionTestResponse TestConnection(DateTime requestTimeUtc, string token)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.TestConnection;
            task.TaskRequest = GetObjectAsXml(new ConnectionTestRequest { RequestTimeUtc = requestTimeUtc, Token = token });
            task.Save();
            // Id and CreatedUtc are read after Save, so saving is expected to fill both; reading
            // them with .Value throws if either is still empty.
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            ConnectionTestResponse response = null;
            // Keeps polling while the creation time is later than now minus the timeout, that is,
            // while less than the timeout has elapsed since creation. With a 30-second timeout and
            // a row created at time T, polls continue until about T + 30 seconds. The window is
            // measured from the stored creation time, not from when this method started.
            while (createdUtc > DateTime.UtcNow.Subtract(_serviceTimeout))
            {
                // A fresh instance per poll means each check reads the stored row instead of
                // values kept from the previous load. This class never marks a task complete
                // itself, so the loop ends early only when something else updates the row.
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    // A row that can no longer be loaded is reported as a timeout and ends the
                    // wait.
                    response = new ConnectionTestResponse { TestSucceeded = false, TestMessage = "Operation timed out" };
                    break;
                }

                // TaskComplete is read with .Value, so every stored row must carry a value there
                // or this throws InvalidOperationException.
                if (task.TaskComplete.Value)
                {
                    if (string.IsNullOrEmpty(task.TaskResult))
                        return new ConnectionTestResponse { TestSucceeded = false };

                    response = GetObjectFromXml<ConnectionTestResponse>(task.TaskResult);
                    break;
                }

                // One-second pause between polls here, against 250 milliseconds in the other
                // operations; the thread stays blocked for the whole wait.
                Thread.Sleep(TimeSpan.FromSeconds(1));
            }

            // Still null if the window ran out before the task completed.
            return response;
        }

        /// <summary>
        /// Convenience overload that discards the success flag, so its callers cannot tell an empty
        /// result from a timeout.
        /// </summary>
        public string[] GetListData(string resourceName, string propertyName, int maxToReturn, string filter = null, bool? useContainsStyleMatching = null)
        {
            bool taskSucceeded;
            return GetListData(resourceName, propertyName, maxToReturn, out taskSucceeded, filter, useContainsStyleMatching);
        }

        /// <summary>
        /// Asks for up to maxToReturn values of one field of a resource, optionally filtered, and
        /// returns them as a string array. taskSucceeded becomes true only when the task completes
        /// within the service timeout. In every other case, including a row that disappears, the
        /// result is an empty array, and ParentFieldValue is sent as null from here.
        /// </summary>
        public string[] GetListData(string resourceName, string propertyName, int maxToReturn, out bool taskSucceeded, string filter = null, bool? useContainsStyleMatching = null)
        {
            string[] listData = new string[] { };
            // Defaults are set before any work, so every exit from the loop without completion
            // returns an empty array with taskSucceeded false.
            taskSucceeded = false;
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.RetrieveListData;
            task.TaskRequest = GetObjectAsXml(new RetrieveListDataRequest { ResourceName = resourceName, ResourceField = propertyName, MaxToReturn = maxToReturn, Filter = filter, UseContainsStyleMatching = useContainsStyleMatching, ParentFieldValue = null });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_serviceTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                    break;

                // The flag is set as soon as completion is seen; listData then takes whatever
                // array the response carries, which the response class defaults to empty.
                if (task.TaskComplete.Value)
                {
                    taskSucceeded = true;
                    var response = GetObjectFromXml<RetrieveListDataResponse>(task.TaskResult);
                    listData = response.ListData;
                    break;
                }

                // Polls four times a second; with the 30-second default that is at most about 120
                // reads of the row.
                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return listData;
        }

        /// <summary>
        /// Runs a lookup that matches rows on the given property values, with optional per-property
        /// comparison operators, and returns each hit as a dictionary of the requested return
        /// properties. The dictionaries are flattened into entry lists for the request and each
        /// result entry list is turned back into a dictionary. A timeout or vanished row returns an
        /// empty list, which looks the same as no matches.
        /// </summary>
        public List<Dictionary<string, string>> PerformLookup(string resourceName, Dictionary<string, string> matchPropertyNamesAndValues, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName, List<string> returnPropertyNames, int maxToReturn)
        {
            var lookupResults = new List<Dictionary<string, string>> { };
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.PerformLookup;
            // Both dictionaries are enumerated by GetListFromDictionary, so a null for either
            // throws before the task is saved.
            task.TaskRequest = GetObjectAsXml(new PerformLookupRequest { ResourceName = resourceName, MaxToReturn = maxToReturn, MatchPropertyNamesAndValues = Entry_String_String.GetListFromDictionary(matchPropertyNamesAndValues), ReturnPropertyNames = returnPropertyNames, ComparisonOperatorsByMatchPropertyName = Entry_String_OperatorType.GetListFromDictionary(comparisonOperatorsByMatchPropertyName) });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_serviceTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                    break;

                if (task.TaskComplete.Value)
                {
                    // Each result set becomes its own dictionary in the order returned; a repeated
                    // key within one set makes ConvertListToDictionary throw.
                    foreach (var resultSet in GetObjectFromXml<PerformLookupResponse>(task.TaskResult).LookupResults)
                        lookupResults.Add(Entry_String_String.ConvertListToDictionary(resultSet));
                    break;
                }

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return lookupResults;
        }

        /// <summary>
        /// Exports a one-line expense bill and waits up to the fixed export timeout for its status.
        /// A vanished row gives StatusCode -1 with "Operation timed out", and completion returns
        /// the deserialized response. An elapsed window ends in CancelOrFetchCompletedExportResult,
        /// which may return null. The other export methods follow this same sequence with their own
        /// request and response types.
        /// </summary>
        public ExportSingleExpenseAccountBasedBillResponse ExportSingleExpenseAccountBasedBill(string vendorName, string account, decimal totalAmt, string billNumber = null, DateTime? billDate = null, DateTime? dueDate = null, string terms = null, string description = null, string classReference = null, string customerReference = null, string salesTaxCodeReference = null, string memo = null, string exportTab = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedBill;
            task.TaskRequest = GetObjectAsXml(new ExportSingleExpenseAccountBasedBillRequest { VendorName = vendorName, Account = account, TotalAmount = Convert.ToDouble(totalAmt), BillNumber = billNumber, BillDate = billDate, DueDate = dueDate, Terms = terms, Description = description, ClassReference = classReference, CustomerReference = customerReference, SalesTaxCodeReference = salesTaxCodeReference, Memo = memo, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            // Same elapsed-time test as the lookups but with the four-minute export window: a row
            // created at time T is polled until about T + 4 minutes.
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    // Reported as a timeout even though it happens while still inside the window,
                    // and no cancel is attempted.
                    return new ExportSingleExpenseAccountBasedBillResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportSingleExpenseAccountBasedBillResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            // Reached only after the window lapses without completion, when the task may still be
            // pending; it is either cancelled or its late result picked up.
            return CancelOrFetchCompletedExportResult<ExportSingleExpenseAccountBasedBillResponse>(taskId);
        }

        /// <summary>
        /// Exports a one-line expense check drawn on bankAccountName, with amount already a double
        /// and passed through unchanged; the return cases match
        /// ExportSingleExpenseAccountBasedBill.
        /// </summary>
        public ExportSingleExpenseAccountBasedCheckResponse ExportSingleExpenseAccountBasedCheck(string bankAccountName, string accountName, string payeeEntityName, double amount, string checkNumber = null, DateTime? checkDate = null, string description = null, string classReference = null,
                    string customerReference = null, string salesTaxCodeReference = null, string memo = null, string expenseMemo = null, string exportTab = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedCheck;
            // ExpenseMemo and Memo are separate request fields, both forwarded as given.
            task.TaskRequest = GetObjectAsXml(new ExportSingleExpenseAccountBasedCheckRequest { BankAccountName = bankAccountName, Amount = amount, AccountName = accountName, PayeeEntityName = payeeEntityName, CheckNumber = checkNumber, CheckDate = checkDate, Description = description, ClassReference = classReference,
                CustomerReference = customerReference, SalesTaxCodeReference = salesTaxCodeReference, ExpenseMemo = expenseMemo, Memo = memo, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportSingleExpenseAccountBasedCheckResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportSingleExpenseAccountBasedCheckResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportSingleExpenseAccountBasedCheckResponse>(taskId);
        }

        /// <summary>
        /// Exports a bill with several expense lines. The per-line lists are forwarded as given,
        /// with no length or order check in this method, and the poll, timeout and cancel sequence
        /// is the same as for the one-line bill.
        /// </summary>
        public ExportMultiLineAccountBasedBillResponse ExportMultiLineAccountBasedBill(string vendorName, List<string> accounts, List<double> amounts, string billNumber = null, DateTime? billDate = null, DateTime? dueDate = null, string terms = null, string salesTaxCodeReference = null,
                    List<string> descriptions = null, List<string> classReferences = null, List<string> customerReferences = null, List<string> salesTaxCodeReferences = null, string memo = null, string exportTab = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill;
            // A single SalesTaxCodeReference and the per-line SalesTaxCodeReferences list are both
            // sent; this method does not combine them.
            task.TaskRequest = GetObjectAsXml(new ExportMultiLineAccountBasedBillRequest { VendorName = vendorName, Accounts = accounts, Amounts = amounts, BillNumber = billNumber, BillDate = billDate, DueDate = dueDate, Terms = terms, SalesTaxCodeReference = salesTaxCodeReference, 
                Descriptions = descriptions, ClassReferences = classReferences, CustomerReferences = customerReferences, SalesTaxCodeReferences = salesTaxCodeReferences, Memo = memo, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportMultiLineAccountBasedBillResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportMultiLineAccountBasedBillResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportMultiLineAccountBasedBillResponse>(taskId);
        }

        /// <summary>
        /// Multi-line expense check; list arguments are forwarded without checks and the same poll,
        /// timeout and cancel sequence applies.
        /// </summary>
        public ExportMultiLineAccountBasedCheckResponse ExportMultiLineAccountBasedCheck(string bankAccountName, List<string> accountNames, List<double> amounts, string payeeEntityName, string checkNumber = null, DateTime? checkDate = null, string salesTaxCodeReference = null,
                    List<string> descriptions = null, List<string> classReferences = null, List<string> customerReferences = null, List<string> salesTaxCodeReferences = null, List<string> expenseMemos = null, string memo = null, string exportTab = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedCheck;
            // The request class has a single Amount list, which this method and
            // ExportMultiItemLineAccountBasedCheck both fill.
            task.TaskRequest = GetObjectAsXml(new ExportMultiLineAccountBasedCheckRequest { BankAccountName = bankAccountName, AccountNames = accountNames, PayeeEntityName = payeeEntityName, CheckNumber = checkNumber, CheckDate = checkDate, SalesTaxCodeReference = salesTaxCodeReference, 
                Descriptions = descriptions, ClassReferences = classReferences, CustomerReferences = customerReferences, SalesTaxCodeReferences = salesTaxCodeReferences, Memo = memo, Amount = amounts, ExpenseMemos = expenseMemos, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportMultiLineAccountBasedCheckResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportMultiLineAccountBasedCheckResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportMultiLineAccountBasedCheckResponse>(taskId);
        }

        /// <summary>
        /// Item-line variant of the one-line bill that saves the same
        /// ExportSingleExpenseAccountBasedBill task type and request class. It adds item, inventory
        /// site, unit, quantity, cost and amount fields alongside VendorName, Account and
        /// TotalAmount. Unset numeric arguments default to 0, which is serialized as 0 rather than
        /// left out.
        /// </summary>
        public ExportSingleExpenseAccountBasedBillResponse ExportSingleItemLineAccountBasedBill(string vendorName, string account, decimal totalAmt, string billNumber = null, DateTime? billDate = null, DateTime? dueDate = null, string terms = null, string salesTaxCodeReference = null, string memo = null,
            string itemLineItemReference = null, string itemLineInventorySiteReference = null, string itemLineInventorySiteLocationReference = null, string itemLineCustomerReference = null, string itemLineClassReference = null, string itemLineOverrideItemAccountReference = null,
            string itemLineUnitOfMeasure = null, string itemLineDescription = null, int quantity = 0, double cost = 0, double amount = 0, string exportTab = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedBill;
            // The item-line customer, class and description arguments fill the same
            // ClassReference, CustomerReference and Description fields the expense bill uses, so
            // the receiver sees one set of fields whichever method built the request.
            task.TaskRequest = GetObjectAsXml(new ExportSingleExpenseAccountBasedBillRequest { VendorName = vendorName, Account = account, TotalAmount = Convert.ToDouble(totalAmt), BillNumber = billNumber, BillDate = billDate, DueDate = dueDate, Terms = terms, SalesTaxCodeReference = salesTaxCodeReference, ItemRef = itemLineItemReference, 
                InventorySiteRef = itemLineInventorySiteReference, InventorySiteLocationRef = itemLineInventorySiteLocationReference, ClassReference = itemLineClassReference, CustomerReference = itemLineCustomerReference, OverrideItemAccountRef = itemLineOverrideItemAccountReference,
                UnitOfMeasure = itemLineUnitOfMeasure, Description = itemLineDescription, Quantity = quantity, Cost = cost, Amount = amount, Memo = memo, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportSingleExpenseAccountBasedBillResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportSingleExpenseAccountBasedBillResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportSingleExpenseAccountBasedBillResponse>(taskId);
        }

        /// <summary>
        /// Item-line variant of the one-line check, saved under the
        /// ExportSingleExpenseAccountBasedCheck task type with the same request class. accountName
        /// is optional here and ExpenseMemo is not set, so it stays null.
        /// </summary>
        public ExportSingleExpenseAccountBasedCheckResponse ExportSingleItemLineAccountBasedCheck(string bankAccountName, string payeeEntityName, string accountName = null, string checkNumber = null, DateTime? checkDate = null, string description = null,
            string classReference = null, string customerReference = null, string salesTaxCodeReference = null, string memo = null, string exportTab = null, string itemLineItemReference = null, string itemLineInventorySiteReference = null, string itemLineInventorySiteLocationReference = null,
            string itemOverrideItemAccountReference = null, string unitOfMeasure = null, int quantity = 0, double cost = 0, double amount = 0)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportSingleExpenseAccountBasedCheck;
            task.TaskRequest = GetObjectAsXml(new ExportSingleExpenseAccountBasedCheckRequest { BankAccountName = bankAccountName, AccountName = accountName, PayeeEntityName = payeeEntityName, CheckNumber = checkNumber, CheckDate = checkDate, Description = description,
                ClassReference = classReference, CustomerReference = customerReference, SalesTaxCodeReference = salesTaxCodeReference, Memo = memo, ItemRef = itemLineItemReference, InventorySiteRef = itemLineInventorySiteReference, InventorySiteLocationRef = itemLineInventorySiteLocationReference,
                OverrideItemAccountRef = itemOverrideItemAccountReference, UnitOfMeasure = unitOfMeasure, Quantity = quantity, Cost = cost, Amount = amount, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportSingleExpenseAccountBasedCheckResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportSingleExpenseAccountBasedCheckResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportSingleExpenseAccountBasedCheckResponse>(taskId);
        }

        /// <summary>
        /// Item-line variant of the multi-line bill, saved under the
        /// ExportMultiLineAccountBasedBill task type. It fills Amounts from amounts and the
        /// item-line Amount list from amount, so the request can carry two separate amount lists,
        /// while SalesTaxCodeReferences is not set.
        /// </summary>
        public ExportMultiLineAccountBasedBillResponse ExportMultiItemLineAccountBasedBill(string vendorName, List<string> accounts, List<double> amounts, string billNumber = null, DateTime? billDate = null, DateTime? dueDate = null, string terms = null, string salesTaxCodeReference = null,
            string memo = null, List<string> itemLineItemReference = null, List<string> itemLineInventorySiteReference = null, List<string> itemLineInventorySiteLocationReference = null, List<string> itemLineCustomerReference = null, List<string> itemLineClassReference = null, List<string> itemLineOverrideItemAccountReference = null,
            List<string> itemLineUnitOfMeasure = null, List<string> itemLineDescription = null, List<int> quantity = null, List<double> cost = null, List<double> amount = null, string exportTab = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedBill;
            // Item-line class, customer and description lists reuse the ClassReferences,
            // CustomerReferences and Descriptions fields of the expense-line form.
            task.TaskRequest = GetObjectAsXml(new ExportMultiLineAccountBasedBillRequest { VendorName = vendorName, Accounts = accounts, Amounts = amounts, BillNumber = billNumber, BillDate = billDate, DueDate = dueDate, Terms = terms, SalesTaxCodeReference = salesTaxCodeReference, ItemRef = itemLineItemReference,
                InventorySiteRef = itemLineInventorySiteReference, InventorySiteLocationRef = itemLineInventorySiteLocationReference, ClassReferences = itemLineClassReference, CustomerReferences = itemLineCustomerReference, OverrideItemAccountRef = itemLineOverrideItemAccountReference,
                UnitOfMeasure = itemLineUnitOfMeasure, Descriptions = itemLineDescription, Quantity = quantity, Cost = cost, Amount = amount, Memo = memo, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportMultiLineAccountBasedBillResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportMultiLineAccountBasedBillResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportMultiLineAccountBasedBillResponse>(taskId);
        }

        /// <summary>
        /// Item-line variant of the multi-line check under the ExportMultiLineAccountBasedCheck
        /// task type. AccountNames, ExpenseMemos and SalesTaxCodeReferences are left null, the
        /// per-line values come through the item lists, and amounts go into the shared Amount list.
        /// </summary>
        public ExportMultiLineAccountBasedCheckResponse ExportMultiItemLineAccountBasedCheck(string bankAccountName, string payeeEntityName, string checkNumber = null, DateTime? checkDate = null, string salesTaxCodeReference = null,
            List<string> descriptions = null, List<string> classReferences = null, List<string> customerReferences = null, string memo = null, string exportTab = null, List<string> itemLineItemReferences = null, List<string> itemLineInventorySiteReferences = null,
            List<string> itemLineInventorySiteLocationReferences = null, List<string> itemLineOverrideItemAccountReference = null, List<string> unitsOfMeasure = null, List<int> quantities = null, List<double> costs = null, List<double> amounts = null)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = IntegrationServiceTask.TaskType.ExportMultiLineAccountBasedCheck;
            task.TaskRequest = GetObjectAsXml(new ExportMultiLineAccountBasedCheckRequest { BankAccountName = bankAccountName, PayeeEntityName = payeeEntityName, CheckNumber = checkNumber, CheckDate = checkDate, SalesTaxCodeReference = salesTaxCodeReference, Descriptions = descriptions,
                ClassReferences = classReferences, CustomerReferences = customerReferences, Memo = memo, ItemRef = itemLineItemReferences, InventorySiteRef = itemLineInventorySiteReferences, InventorySiteLocationRef = itemLineInventorySiteLocationReferences,
                OverrideItemAccountRef = itemLineOverrideItemAccountReference, UnitOfMeasure = unitsOfMeasure, Quantity = quantities, Cost = costs, Amount = amounts, ExportTab = exportTab });
            task.Save();
            Guid taskId = task.Id.Value;
            DateTime createdUtc = task.CreatedUtc.Value;
            while (createdUtc > DateTime.UtcNow.Subtract(_exportTimeout))
            {
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    return new ExportMultiLineAccountBasedCheckResponse { StatusCode = -1, StatusMessage = "Operation timed out" };
                }

                if (task.TaskComplete.Value)
                    return GetObjectFromXml<ExportMultiLineAccountBasedCheckResponse>(task.TaskResult);

                Thread.Sleep(TimeSpan.FromMilliseconds(250));
            }

            return CancelOrFetchCompletedExportResult<ExportMultiLineAccountBasedCheckResponse>(taskId);
        }




        /// <summary>
        /// Request body for TestConnection. Like every nested class here it has a public
        /// parameterless constructor and public settable members, which XmlSerializer needs to
        /// rebuild it.
        /// </summary>
        public class ConnectionTestRequest
        {
            public DateTime RequestTimeUtc { get; set; }
            public string Token { get; set; }

            public ConnectionTestRequest() { }
        }

        /// <summary>
        /// TestSucceeded defaults to false, so a result that omits that element still reads as a
        /// failed test.
        /// </summary>
        public class ConnectionTestResponse
        {
            public string Token { get; set; }
            public bool TestSucceeded { get; set; }
            public string TestMessage { get; set; }

            public ConnectionTestResponse()
            {
                TestSucceeded = false;
            }
        }

        /// <summary>
        /// Request body for GetListData; ParentFieldValue is part of the XML even though
        /// GetListData leaves it null.
        /// </summary>
        public class RetrieveListDataRequest
        {
            public string ResourceName { get; set; }
            public string ResourceField { get; set; }
            public int MaxToReturn { get; set; }
            public string Filter { get; set; }
            public bool? UseContainsStyleMatching { get; set; }
            public string ParentFieldValue { get; set; }

            public RetrieveListDataRequest() { }
        }

        /// <summary>
        /// ListData starts as an empty array, so a result without that element deserializes to an
        /// empty list rather than null.
        /// </summary>
        public class RetrieveListDataResponse
        {
            public string[] ListData { get; set; }

            public RetrieveListDataResponse()
            {
                ListData = new string[] { };
            }
        }

        /// <summary>
        /// Request body for PerformLookup; the dictionaries are carried as lists of key-value
        /// entries because XmlSerializer cannot serialize Dictionary types.
        /// </summary>
        public class PerformLookupRequest
        {
            public string ResourceName { get; set; }
            public int MaxToReturn { get; set; }
            public List<Entry_String_String> MatchPropertyNamesAndValues { get; set; }
            public List<Entry_String_OperatorType> ComparisonOperatorsByMatchPropertyName { get; set; }
            /// <summary>
            /// A public field rather than a property; XmlSerializer writes public fields too, so it
            /// still travels in the XML.
            /// </summary>
            public List<string> ReturnPropertyNames;

            public PerformLookupRequest() { }
        }

        /// <summary>
        /// LookupResults starts empty, so a result without that element gives PerformLookup nothing
        /// to add.
        /// </summary>
        public class PerformLookupResponse
        {
            public List<List<Entry_String_String>> LookupResults { get; set; }

            public PerformLookupResponse()
            {
                LookupResults = new List<List<Entry_String_String>> { };
            }
        }

        /// <summary>
        /// Request body shared by ExportSingleExpenseAccountBasedBill and
        /// ExportSingleItemLineAccountBasedBill; the item fields from ItemRef down keep their
        /// defaults in the expense form.
        /// </summary>
        public class ExportSingleExpenseAccountBasedBillRequest
        {            
            public string VendorName { get; set; }
            public string Account { get; set; }
            public double TotalAmount { get; set; }
            public string Terms { get; set; }
            public string BillNumber { get; set; }
            public DateTime? BillDate { get; set; }
            public DateTime? DueDate { get; set; }
            public string Memo { get; set; }
            public string Description { get; set; }
            public string ClassReference { get; set; }
            public string CustomerReference { get; set; }
            public string SalesTaxCodeReference { get; set; }
            public string ExportTab { get; set; }
            public string ItemRef { get; set; }
            public string InventorySiteRef { get; set; }
            public string InventorySiteLocationRef { get; set; }
            public string OverrideItemAccountRef { get; set; }
            public string UnitOfMeasure { get; set; }
            public int Quantity { get; set; }
            public double Cost { get; set; }
            public double Amount { get; set; }

            public ExportSingleExpenseAccountBasedBillRequest() { }
        }

        /// <summary>
        /// Status of a one-line bill export. The proxy itself only builds one with StatusCode -1
        /// and a timeout message; other values come from the deserialized TaskResult.
        /// </summary>
        public class ExportSingleExpenseAccountBasedBillResponse
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }

            public ExportSingleExpenseAccountBasedBillResponse() { }
        }

        /// <summary>
        /// Request body shared by the one-line expense check and item-line check; ExpenseMemo is
        /// filled only by the expense form.
        /// </summary>
        public class ExportSingleExpenseAccountBasedCheckRequest
        {
            public string BankAccountName { get; set; }
            public string AccountName { get; set; }
            public string PayeeEntityName { get; set; }
            public string CheckNumber { get; set; }
            public DateTime? CheckDate { get; set; }            
            public string Memo { get; set; }
            public string Description { get; set; }
            public string ClassReference { get; set; }
            public string CustomerReference { get; set; }
            public string SalesTaxCodeReference { get; set; }            
            public string ItemRef { get; set; }
            public string InventorySiteRef { get; set; }
            public string InventorySiteLocationRef { get; set; }
            public string OverrideItemAccountRef { get; set; }
            public string UnitOfMeasure { get; set; }
            public int Quantity { get; set; }
            public double Cost { get; set; }
            public double Amount { get; set; }
            public string ExpenseMemo { get; set; }
            public string ExportTab { get; set; }

            public ExportSingleExpenseAccountBasedCheckRequest() { }
        }

        /// <summary>
        /// Status of a one-line check export, produced the same way as the bill status.
        /// </summary>
        public class ExportSingleExpenseAccountBasedCheckResponse
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }

            public ExportSingleExpenseAccountBasedCheckResponse() { }
        }

        /// <summary>
        /// Request body for both multi-line bill exports. It holds Amounts for expense lines and
        /// Amount for item lines, plus a single SalesTaxCodeReference beside the per-line list.
        /// </summary>
        public class ExportMultiLineAccountBasedBillRequest
        {
            public string VendorName { get; set; }
            public List<string> Accounts { get; set; }
            public List<double> Amounts { get; set; }
            public string Terms { get; set; }            
            public string BillNumber { get; set; }
            public DateTime? BillDate { get; set; }
            public DateTime? DueDate { get; set; }
            public string Memo { get; set; }
            public string SalesTaxCodeReference { get; set; }
            public List<string> Descriptions { get; set; }
            public List<string> ClassReferences { get; set; }
            public List<string> CustomerReferences { get; set; }
            public List<string> SalesTaxCodeReferences { get; set; }
            public List<string> ItemRef { get; set; }
            public List<string> InventorySiteRef { get; set; }
            public List<string> InventorySiteLocationRef { get; set; }
            public List<string> OverrideItemAccountRef { get; set; }
            public List<string> UnitOfMeasure { get; set; }
            public List<int> Quantity { get; set; }
            public List<double> Cost { get; set; }
            public List<double> Amount { get; set; }
            public string ExportTab { get; set; }

            public ExportMultiLineAccountBasedBillRequest() { }
        }

        public class ExportMultiLineAccountBasedBillResponse
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }

            public ExportMultiLineAccountBasedBillResponse() { }
        }

        /// <summary>
        /// Request body for both multi-line check exports; unlike the bill request it has only the
        /// one Amount list, used by both.
        /// </summary>
        public class ExportMultiLineAccountBasedCheckRequest
        {
            public string BankAccountName { get; set; }
            public List<string> AccountNames { get; set; }
            public string PayeeEntityName { get; set; }
            public string CheckNumber { get; set; }
            public DateTime? CheckDate { get; set; }
            public List<string> ExpenseMemos { get; set; }
            public string Memo { get; set; }            
            public string SalesTaxCodeReference { get; set; }
            public List<string> Descriptions { get; set; }
            public List<string> ClassReferences { get; set; }
            public List<string> CustomerReferences { get; set; }
            public List<string> SalesTaxCodeReferences { get; set; }
            public List<string> ItemRef { get; set; }
            public List<string> InventorySiteRef { get; set; }
            public List<string> InventorySiteLocationRef { get; set; }
            public List<string> OverrideItemAccountRef { get; set; }
            public List<string> UnitOfMeasure { get; set; }
            public List<int> Quantity { get; set; }
            public List<double> Cost { get; set; }
            public List<double> Amount { get; set; }
            public string ExportTab { get; set; }

            public ExportMultiLineAccountBasedCheckRequest() { }
        }

        public class ExportMultiLineAccountBasedCheckResponse
        {
            public int StatusCode { get; set; }
            public string StatusMessage { get; set; }

            public ExportMultiLineAccountBasedCheckResponse() { }
        }

        /// <summary>
        /// String key-value pair that XmlSerializer can write, standing in for Dictionary entries.
        /// The parameterless constructor serves the serializer, and the two-argument one serves the
        /// conversion helpers.
        /// </summary>
        public class Entry_String_String
        {
            public string Key { get; set; }
            public string Value { get; set; }

            public Entry_String_String() { }

            public Entry_String_String(string key, string value)
            {
                Key = key;
                Value = value;
            }

            /// <summary>
            /// Copies each pair in the dictionary's enumeration order; an empty dictionary gives an
            /// empty list and a null one throws.
            /// </summary>
            public static List<Entry_String_String> GetListFromDictionary(Dictionary<string, string> source)
            {
                List<Entry_String_String> items = new List<Entry_String_String>();
                foreach (KeyValuePair<string, string> kvp in source)
                    items.Add(new Entry_String_String(kvp.Key, kvp.Value));

                return items;
            }

            /// <summary>
            /// Rebuilds a dictionary from entries. Dictionary.Add throws ArgumentException on a
            /// repeated key and ArgumentNullException on a null key, so entries Name=A and Name=B
            /// fail instead of keeping one value.
            /// </summary>
            public static Dictionary<string, string> ConvertListToDictionary(List<Entry_String_String> source)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (Entry_String_String kvp in source)
                    dictionary.Add(kvp.Key, kvp.Value);

                return dictionary;
            }
        }

        /// <summary>
        /// Same pairing for comparison operators keyed by property name; the operator value may be
        /// null.
        /// </summary>
        public class Entry_String_OperatorType
        {
            public string Key { get; set; }
            public DocTypeFieldExternalLookupItem.OperatorType? Value { get; set; }

            public Entry_String_OperatorType() { }

            public Entry_String_OperatorType(string key, DocTypeFieldExternalLookupItem.OperatorType? value)
            {
                Key = key;
                Value = value;
            }

            /// <summary>
            /// Used by PerformLookup to flatten its operator map; enumeration order is kept and
            /// null operators are copied as null.
            /// </summary>
            public static List<Entry_String_OperatorType> GetListFromDictionary(Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> source)
            {
                List<Entry_String_OperatorType> items = new List<Entry_String_OperatorType>();
                foreach (KeyValuePair<string, DocTypeFieldExternalLookupItem.OperatorType?> kvp in source)
                    items.Add(new Entry_String_OperatorType(kvp.Key, kvp.Value));

                return items;
            }

            /// <summary>
            /// Inverse of GetListFromDictionary, with the same failures on repeated or null keys as
            /// Entry_String_String.ConvertListToDictionary.
            /// </summary>
            public static Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> ConvertListToDictionary(List<Entry_String_OperatorType> source)
            {
                Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> dictionary = new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> { };
                foreach (Entry_String_OperatorType kvp in source)
                    dictionary.Add(kvp.Key, kvp.Value);

                return dictionary;
            }
        }

    }
}
