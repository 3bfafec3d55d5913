/*
 * Wraps the Workday Resource_Management SOAP client for two jobs: reading distinct property values
 * from purchase orders, supplier contracts and suppliers, and building and submitting one supplier
 * invoice. The three list methods give RunServiceInternal a call delegate and a selector, and it
 * pages through results 500 at a time, collecting unique strings. SubmitSupplierInvoice maps
 * header parameters onto Supplier_Invoice_DataType and fills a missing company, supplier, currency
 * or payment terms from a purchase order looked up by number. ProcessLineItemParameters then adds
 * the invoice lines before the request is sent. All calls share the client created in the
 * constructor and pass a null common header, and submission failures surface as
 * WorkdaySubmissionException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.Resource_Management.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management
{
	public class ServiceClientWrapper : ServiceClientBase<Resource_ManagementPortClient>, IResource_Management
	{
		/// <summary>
		/// Page size sent as Response_Filter.Count by the paged readers and the invoice test
		/// reader.
		/// </summary>
		protected const int MaxResults = 500;
		/// <summary>
		/// Line-item parameter keys carry this prefix; the switch cases in
		/// ProcessLineItemParameters are built by concatenating it, and the default branch strips
		/// its length to get a property name.
		/// </summary>
		protected const string LineItemPropertyPrefix = "Invoice_Line_Replacement_Data__";
		protected const string WorktagsReferencePrefix = "Worktags_Reference__";
		protected const string CustomPropertyPrefix = "CustomProperty__";
		/// <summary>
		/// Created once per wrapper in the constructor and used by every request method, so all
		/// calls go through the same client instance.
		/// </summary>
		protected Resource_ManagementPortClient _client;

		#region Constructors

		/// <summary>
		/// The application ID and the service name are passed to the base class's CreateClient,
		/// which builds the client that every later call depends on.
		/// </summary>
		public ServiceClientWrapper(Guid integrationApplicationId)
		{
			_client = CreateClient(integrationApplicationId, "Resource_Management");
		}

		#endregion

		/// <summary>
		/// Builds one request, then repeats it page by page, turning each response item into a
		/// string through the selector and collecting the distinct values. The request, response
		/// group and response are handled through dynamic because the generated request types share
		/// no common interface for Response_Group and Response_Filter. As a result, a type lacking
		/// those members fails only at run time. The returned array holds each value once, in the
		/// unspecified order of a HashSet.
		/// </summary>
		private string[] RunServiceInternal<TRequestType, TResponseGroupType, TResponseType, TResponse_DataType>(
			Func<Workday_Common_HeaderType, TRequestType, TResponseType> runRequestReturnResponseHandler,
			Func<TResponse_DataType, object> getObjectWithPropertiesFromResponseDataObjectHandler,
			string propertyName)
			where TRequestType : new()
			where TResponseGroupType : new()
		{
			TRequestType request = CreateRequestCommon<TRequestType>();

			#region Response Groups

			dynamic responseGroup = new TResponseGroupType();
			((dynamic)responseGroup).Include_Reference = false;
			((dynamic)responseGroup).Include_ReferenceSpecified = true;

			((dynamic)request).Response_Group = responseGroup;

			#endregion

			var responseFilter = new Response_FilterType {
				Count = MaxResults,
				CountSpecified = true,
				PageSpecified = true
			};
			((dynamic)request).Response_Filter = responseFilter;

			object response;
			Response_ResultsType responseMetaData;
			var page = 1;
			var uniqueValues = new HashSet<string>();
			Func<TResponse_DataType, string> propertyValueSelectorFunction = responseDataObject => {
				// The handler picks the nested object, such as Purchase_Order_Data, whose property
				// named by propertyName is read and turned into a string.
				object objectWithProperty = getObjectWithPropertiesFromResponseDataObjectHandler(responseDataObject);
				return Util.GetObjectPropertyValueAsString(objectWithProperty, propertyName);
			};
			var securityIdentifier = (Workday_Common_HeaderType)null;

			do {
				// The page number is set before the call and then incremented, so the first
				// request asks for page 1.
				responseFilter.Page = page++;

				response = runRequestReturnResponseHandler(securityIdentifier, request);
				// Response_Results carries the paging metadata that decides whether the loop
				// continues.
				responseMetaData = ((dynamic)response).Response_Results;

				// An empty page ends the loop before Response_Data is read.
				if (responseMetaData.Page_Results == 0)
				{
					break;
				}

				// A plain extension-method call cannot be made on a dynamic receiver, so
				// Enumerable.Select is called statically with the dynamic Response_Data.
				IEnumerable<string> values = Enumerable.Select(((dynamic)response).Response_Data, propertyValueSelectorFunction);
				foreach (var value in values)
				{
					// The HashSet drops duplicates, so a value found on several pages or several
					// items appears once. Paging stops once Page reaches Total_Pages; for example,
					// with 3 total pages, pages 1, 2 and 3 are fetched, and after page 3 the check
					// 3 < 3 fails.
					uniqueValues.Add(value);
				}
			} while (responseMetaData.Page < responseMetaData.Total_Pages);

			return uniqueValues.ToArray();
		}

		#region IResource_Management Members

		/// <summary>
		/// Returns the distinct values of propertyName read from each purchase order's
		/// Purchase_Order_Data.
		/// </summary>
		public virtual string[] GetPurchaseOrders(string propertyName)
		{
			return RunServiceInternal<Get_Purchase_Orders_RequestType, Purchase_Order_Response_GroupType, Get_Purchase_Orders_ResponseType, Purchase_Order_OutboundType>(
				(header, request) => {
				var response = _client.Get_Purchase_Orders(new Get_Purchase_OrdersInput(header, request));
				Get_Purchase_Orders_ResponseType responseDataObject = response.Get_Purchase_Orders_Response;
				return responseDataObject;
			},
				responseObject => responseObject.Purchase_Order_Data,
				propertyName);
		}

		/// <summary>
		/// Returns the distinct values of propertyName read from each supplier contract's
		/// Supplier_Contract_Data.
		/// </summary>
		public virtual string[] GetSupplierContracts(string propertyName)
		{
			return RunServiceInternal<Get_Supplier_Contracts_RequestType, Supplier_Contract_Response_GroupType, Get_Supplier_Contracts_ResponseType, Supplier_ContractType>(
				(header, request) => {
				var response = _client.Get_Supplier_Contracts(new Get_Supplier_ContractsInput(header, request));
				Get_Supplier_Contracts_ResponseType responseDataObject = response.Get_Supplier_Contracts_Response;
				return responseDataObject;
			},
				responseObject => responseObject.Supplier_Contract_Data,
				propertyName);
		}

		/// <summary>
		/// Returns the distinct values of propertyName read from each supplier's Supplier_Data.
		/// </summary>
		public virtual string[] GetSuppliers(string propertyName)
		{
			return RunServiceInternal<Get_Suppliers_RequestType, Supplier_Response_GroupType, Get_Suppliers_ResponseType, SupplierType>(
				(header, request) => {
				var response = _client.Get_Suppliers(new Get_SuppliersInput(header, request));
				Get_Suppliers_ResponseType responseDataObject = response.Get_Suppliers_Response;
				return responseDataObject;
			},
				responseObject => responseObject.Supplier_Data,
				propertyName);
		}

		/// <summary>
		/// Searches purchase orders dated from ten years ago up to now for the given number and
		/// returns the raw output. SubmitSupplierInvoice uses this output to resolve a purchase
		/// order parameter.
		/// </summary>
		public virtual Get_Purchase_OrdersOutput Get_Purchase_OrderByPONumber(string poNumber)
		{
			var request = CreateRequestCommon<Get_Purchase_Orders_RequestType>();
			request.Item = new Purchase_Order_Request_CriteriaType() {
				Purchase_Order_Date_On_or_After = DateTime.Now.AddYears(-10),
				Purchase_Order_Date_On_or_AfterSpecified = true,
				Purchase_Order_Date_On_or_Before = DateTime.Now,
				Purchase_Order_Date_On_or_BeforeSpecified = true,
				Purchase_Order_Number = poNumber
			};

			var securityIdentifier = (Workday_Common_HeaderType)null;
			var response = _client.Get_Purchase_Orders(new Get_Purchase_OrdersInput(securityIdentifier, request));
			return response;
		}

		/// <summary>
		/// Fetches one page of up to 999 purchase orders matching a fixed number, with dates from
		/// ten years ago to one month ahead.
		/// </summary>
		public virtual Get_Purchase_OrdersOutput Get_Purchase_Orders_FOR_TESTING_ONLY(int pageNumber)
		{
			var request = CreateRequestCommon<Get_Purchase_Orders_RequestType>();
			request.Response_Filter = new Response_FilterType() {
				Count = 999,
				CountSpecified = true,
				Page = pageNumber,
				PageSpecified = true
			};

			request.Item = new Purchase_Order_Request_CriteriaType() {
				Purchase_Order_Date_On_or_After = DateTime.Now.AddYears(-10),
				Purchase_Order_Date_On_or_AfterSpecified = true,
				Purchase_Order_Date_On_or_Before = DateTime.Now.AddMonths(1),
				Purchase_Order_Date_On_or_BeforeSpecified = true,
				Purchase_Order_Number = "PO-0026324"
			};

      var securityIdentifier = (Workday_Common_HeaderType)null;
			var response = _client.Get_Purchase_Orders(new Get_Purchase_OrdersInput(securityIdentifier, request));
			return response;
		}

		/// <summary>
		/// Sends a bare common request with no criteria and returns the raw hierarchy output.
		/// </summary>
		public virtual Get_Spend_Category_HierarchiesOutput Get_Spend_Category_Hierarchies_FOR_TESTING_ONLY()
		{
			var request = CreateRequestCommon<Get_Spend_Category_Hierarchies_RequestType>();

			var securityIdentifier = (Workday_Common_HeaderType)null;
			var response = _client.Get_Spend_Category_Hierarchies(new Get_Spend_Category_HierarchiesInput(securityIdentifier, request));
			return response;
		}

		/// <summary>
		/// Fetches one page of invoices dated within the last 120 days, counted from today's date
		/// at midnight, that have the Approved document status. References are included and
		/// attachment data is excluded.
		/// </summary>
		public virtual Get_Supplier_InvoicesOutput GetSupplierInvoices_FOR_TESTING_ONLY(int pageNumber)
		{
			var request = CreateRequestCommon<Get_Supplier_Invoices_RequestType>();
			request.Response_Group = new Supplier_Invoice_Response_GroupType() {
				Include_Attachment_Data = false,
				Include_Attachment_DataSpecified = true,
				Include_Reference = true,
				Include_ReferenceSpecified = true
			};

			request.Response_Filter = new Response_FilterType() {
				Count = MaxResults,
				CountSpecified = true,
				Page = pageNumber,
				PageSpecified = true
			};

			request.Item = new Supplier_Invoice_Request_CriteriaType() {
				Invoice_Date_On_or_After = DateTime.Now.Date.AddDays(-120),
				Invoice_Date_On_or_AfterSpecified = true,
				Invoice_Date_On_or_Before = DateTime.Now.Date,
				Invoice_Date_On_or_BeforeSpecified = true,
				Invoice_Status_Reference = new[] { new Document_StatusObjectType { ID = new[] { new Document_StatusObjectIDType { type = "Document_Status_ID", Value = "Approved" } } } }
			};

			var securityIdentifier = (Workday_Common_HeaderType)null;
			var response = _client.Get_Supplier_Invoices(new Get_Supplier_InvoicesInput(securityIdentifier, request));
			return response;
		}

		/// <summary>
		/// Looks up a single invoice by its Supplier_Invoice_Reference_ID, excluding attachment
		/// data.
		/// </summary>
		public virtual Get_Supplier_InvoicesOutput GetSupplierInvoiceById_FOR_TESTING_ONLY(string invoiceReferenceId)
		{
			var request = CreateRequestCommon<Get_Supplier_Invoices_RequestType>();
			request.Response_Group = new Supplier_Invoice_Response_GroupType() {
				Include_Attachment_Data = false,
				Include_Attachment_DataSpecified = true
			};

			request.Item = new Supplier_Invoice_Request_ReferencesType() {
				Supplier_Invoice_Reference = new[]
				{
					new Supplier_InvoiceObjectType {
						ID = new[]
						{
							new Supplier_InvoiceObjectIDType { type = "Supplier_Invoice_Reference_ID", Value = invoiceReferenceId }
						}
					}
				}
			};

			var securityIdentifier = (Workday_Common_HeaderType)null;
			var response = _client.Get_Supplier_Invoices(new Get_Supplier_InvoicesInput(securityIdentifier, request));
			return response;
		}

		/// <summary>
		/// Builds the whole Submit_Supplier_Invoice request from header parameters and per-line
		/// parameters, sends it, and throws WorkdaySubmissionException for transport or validation
		/// faults, for non-warning exception data, or when no invoice reference ID comes back. On
		/// success it returns nothing. The order of the steps matters: explicit parameters are
		/// applied first, then purchase order values fill only the gaps, then lines are added, and
		/// only then is the request sent.
		/// </summary>
		public virtual void SubmitSupplierInvoice(RequestParams parameters, RequestParams[] lineItemsParameters)
		{
			var request = CreateRequestCommon<Submit_Supplier_Invoice_RequestType>();
			// Add_Only makes Workday reject a document that already exists; the catch block below
			// maps that rejection to InvoiceAlreadySubmitted.
			request.Add_Only = true;
			request.Add_OnlySpecified = true;

			// Basic-typed fields are filled generically from the parameters; the switch below
			// handles the reference-typed fields that need ID wrappers.
			var supplierInvoiceData = ServiceClientBase.BuildRequestParametersForBasicDataTypes<Supplier_Invoice_DataType>(parameters);

			// Immedately submit the payment, so it doesn't wait
			supplierInvoiceData.Submit = true;
			supplierInvoiceData.SubmitSpecified = true;

			supplierInvoiceData.Locked_in_Workday = false;
			supplierInvoiceData.Locked_in_WorkdaySpecified = true;
			// Item1 starts as true and is replaced with a supplier connection reference if an
			// "Item1" parameter yields a non-empty ID.
			supplierInvoiceData.Item1 = true;

			#region Hardcoded Parameters

			#region Attachment Data

			var attachmentDataList = new List<Financials_Attachment_DataType>();
			// A parameter whose string value is missing or empty hits continue, which skips to the
			// next parameter and leaves that field unset.
			foreach (var pair in parameters)
			{
				switch (pair.Key)
				{
					case "Attachment_Data":
						// RawValue is cast directly, so an attachment parameter holding any other
						// type throws InvalidCastException.
						attachmentDataList.Add((Financials_Attachment_DataType)pair.Value.RawValue);
						break;

					case "Invoice_Number":
						string invoiceNumber;
						if (!GetStringPropertyValueForWebService(pair, out invoiceNumber))
						{
							continue;
						}
						supplierInvoiceData.Supplier_Invoice_ID = invoiceNumber;
						break;

					case "Company_Reference":
						string companyId;
						if (!GetStringPropertyValueForWebService(pair, out companyId))
						{
							continue;
						}
						supplierInvoiceData.Company_Reference = new CompanyObjectType {
							ID = new[] {
								new CompanyObjectIDType {
									type = "Company_Reference_ID",
									Value = companyId
								}
							}
						};
						break;

					case "Currency_Reference":
						string currencyId;
						if (!GetStringPropertyValueForWebService(pair, out currencyId))
						{
							continue;
						}
						supplierInvoiceData.Currency_Reference = new CurrencyObjectType()
						{
							ID = new[] {
								new CurrencyObjectIDType {
									type = "Currency_ID",
									Value = currencyId
								}
							}
						};
						break;

					case "Item":
						string supplierNumber;
						if (!GetStringPropertyValueForWebService(pair, out supplierNumber))
						{
							continue;
						}
						supplierInvoiceData.Item = new SupplierObjectType {
							ID = new[] {
								new SupplierObjectIDType {
									// The parameter's ValueType chooses the supplier ID kind, and
									// Supplier_Reference_ID is used when it is null.
									type = pair.Value.ValueType ?? "Supplier_Reference_ID",
									Value = supplierNumber
								}
							}
						};
						break;

					case "Item1":
						string supplierConnectionId;
						if (!GetStringPropertyValueForWebService(pair, out supplierConnectionId))
						{
							continue;
						}
						supplierInvoiceData.Item1 = new Supplier_ConnectionObjectType {
							ID = new[] {
								new Supplier_ConnectionObjectIDType {
									type = "Supplier_Connection_ID",
									Value = supplierConnectionId
								}
							}
						};
						break;

					case "Payment_Terms_Reference":
						string paymentTermsId;
						if (!GetStringPropertyValueForWebService(pair, out paymentTermsId))
						{
							continue;
						}
						supplierInvoiceData.Payment_Terms_Reference = new Payment_TermsObjectType {
							ID = new[] {
								new Payment_TermsObjectIDType {
									type = "Payment_Terms_ID",
									Value = paymentTermsId
								}
							}
						};
						break;

					case "Supplier_Contract_Reference":
						string supplierContractId;
						if (!GetStringPropertyValueForWebService(pair, out supplierContractId))
						{
							continue;
						}
						supplierInvoiceData.Supplier_Contract_Reference = new Supplier_Contract_BaseObjectType
						{
							ID = new[]
							{
								new Supplier_Contract_BaseObjectIDType {
									// Unlike most references here, the ID type comes only from the
									// parameter's ValueType, with no default.
									type = pair.Value.ValueType,
									Value = supplierContractId
								}
							}
						};
						break;

					case "Tax_Option_Reference":
						string taxOptionId;
						if (!GetStringPropertyValueForWebService(pair, out taxOptionId))
						{
							continue;
						}
						supplierInvoiceData.Tax_Option_Reference = new Tax_OptionObjectType
						{
							ID = new[]
							{
								new Tax_OptionObjectIDType {
									// The ID type again comes from the parameter's ValueType.
									type = pair.Value.ValueType,
									Value = taxOptionId
								}
							}
						};
						break;
						
					case "Prepayment_Release_Type_Reference":
						string prepaymentReleaseTypeId;
						if (!GetStringPropertyValueForWebService(pair, out prepaymentReleaseTypeId))
						{
							continue;
						}
						supplierInvoiceData.Prepayment_Release_Type_Reference = new Prepaid_Amortization_TypeObjectType
						{
							ID = new[]
							{
								new Prepaid_Amortization_TypeObjectIDType {
									type = "Prepayment_Release_Type_ID",
									Value = prepaymentReleaseTypeId
								}
							}
						};
						break;
						
					// Matched here only so the loop leaves it alone; the purchase order number is
					// resolved after the loop.
					case "CustomProperty__Purchase_Order_Number":
						break;
				}
			}

			// The attachment array is only assigned when at least one attachment was given, so
			// otherwise it keeps whatever the generic builder set.
			if (attachmentDataList.Count > 0)
				supplierInvoiceData.Attachment_Data = attachmentDataList.ToArray();

			// A purchase order number parameter, when present, makes the method fetch that order
			// and copy its values into fields that are still empty.
			var purchaseOrderParameter = parameters["CustomProperty__Purchase_Order_Number"];
			if (purchaseOrderParameter != null)
			{
				var purchaseOrderResponse = Get_Purchase_OrderByPONumber(purchaseOrderParameter[0].FormattedValue_IfPropertyIsString);
				// A number that matches no purchase order produces null Response_Data and aborts
				// with InvalidPurchaseOrderNumber before anything is sent.
				if (purchaseOrderResponse.Get_Purchase_Orders_Response.Response_Data == null)
					throw new WorkdaySubmissionException(Dravobex.ContentCentral.BusinessObjects.Properties.Resources.exception_ExportDataWorkday_InvalidPurchaseOrderNumber, WorkdaySubmissionExceptionReason.InvalidPurchaseOrderNumber);

				// Only the first matching purchase order is used.
				var purchaseOrderData = purchaseOrderResponse.Get_Purchase_Orders_Response.Response_Data[0];
				var purchaseOrderId = purchaseOrderData.Purchase_Order_Reference.ID[0];
				// Each field is copied only while it is still null, so an explicitly passed
				// parameter wins. If several Purchase_Order_Data entries exist, the first one with
				// a value fills the field.
				foreach (var poData in purchaseOrderData.Purchase_Order_Data)
				{
					if (supplierInvoiceData.Company_Reference == null)
					{
						supplierInvoiceData.Company_Reference = poData.Company_Reference;
					}
					if (supplierInvoiceData.Item == null && poData.Supplier_Reference.ID != null)
					{
						// The supplier reference is copied into SupplierObjectType because the
						// invoice field uses a different generated type. This happens only when
						// the purchase order's supplier reference has IDs.
						supplierInvoiceData.Item = Util.CopySimpleObjectToDifferentType<SupplierObjectType>(poData.Supplier_Reference);
					}
					if (supplierInvoiceData.Currency_Reference == null)
					{
						supplierInvoiceData.Currency_Reference = poData.Currency_Reference;
					}
					if (supplierInvoiceData.Payment_Terms_Reference == null)
					{
						supplierInvoiceData.Payment_Terms_Reference = poData.Payment_Terms_Reference;
					}
				}
			}

			#endregion

			// Process line item parameters
			ProcessLineItemParameters(parameters, lineItemsParameters, supplierInvoiceData);

			// The same null header is used both for the logged copy of the request and for the
			// real submission.
			var securityIdentifier = (Workday_Common_HeaderType)null;
			request.Supplier_Invoice_Data = supplierInvoiceData;
			#endregion

			try
			{
				// The request is serialized only for verbose logging. Any serialization failure is
				// written to the event log as a warning, and submission continues.
				var requestSerializer = new XmlSerializer(typeof(Submit_Supplier_InvoiceInput));
				using (var writer = new StringWriter())
				{
					requestSerializer.Serialize(writer, new Submit_Supplier_InvoiceInput(securityIdentifier, request));
					var requestString = writer.ToString();
					LogHelper.Log("Request:\r\n\r\n" + requestString, TraceEventType.Verbose, "WorkdayIntegration");
				}
			}
			catch (Exception ex)
			{
				var eventLog = new EventLog();
				eventLog.Log = "ContentCentral";
				eventLog.Source = "AdmCCWorkflowSvc";
				eventLog.WriteEntry("Warning only.  This does NOT affect the Workday" +
				                    " operation at all.\r\nUnable to output XML being sent to Workday " +
				                    "for Submit_Supplier_Invoice request.\r\n\r\n" +
				                    ex.ToString(), EventLogEntryType.Warning);
			}
			
			Submit_Supplier_InvoiceOutput response;
			try
			{
				// Any client fault is rethrown as WorkdaySubmissionException with the original
				// exception kept as the inner exception.
				response = _client.Submit_Supplier_Invoice(new Submit_Supplier_InvoiceInput(securityIdentifier, request));
			}
			catch (Exception ex)
			{
				// Among messages containing "validation" in any case, the specific Add Only text
				// marks a resubmitted invoice. Every other failure is wrapped with only its
				// message.
				if (ex.Message.ToLower().Contains("validation")) {
					if (ex.Message.Contains("The Web Service is set to Add Only; documents cannot be resubmitted.")) {
						throw new WorkdaySubmissionException(ex.Message, ex, WorkdaySubmissionExceptionReason.InvoiceAlreadySubmitted);
					}

					throw new WorkdaySubmissionException(ex.Message, ex);
				}

				throw new WorkdaySubmissionException(ex.Message, ex);
			}

			try
			{
				// Serializes the response for the verbose log. As with the request, failure here
				// only produces an event log warning.
				var responseSerializer = new XmlSerializer(typeof(Submit_Supplier_InvoiceOutput));
				using (var writer = new StringWriter())
				{
					responseSerializer.Serialize(writer, response);
					var responseString = writer.ToString();
					LogHelper.Log("Response:\r\n\r\n" + responseString, TraceEventType.Verbose, "WorkdayIntegration");
				}
			}
			catch (Exception ex)
			{
				var eventLog = new EventLog();
				eventLog.Log = "ContentCentral";
				eventLog.Source = "AdmCCWorkflowSvc";
				eventLog.WriteEntry("Warning only.  This does NOT affect the Workday" +
				                    " operation at all.\r\nUnable to output response from Workday " +
				                    "Submit_Supplier_Invoice request.\r\n\r\n" +
				                    ex.ToString(), EventLogEntryType.Warning);
			}

			var submitSupplierInvoiceResponse = response.Submit_Supplier_Invoice_Response;
			var exceptionsResponseData = submitSupplierInvoiceResponse.Exceptions_Response_Data;
			// Exceptions_Response_Data is a jagged array, and every entry across all inner arrays
			// is collected. For example, one Warning and one Error give two lines and a throw. If
			// all entries are Warnings, they are collected but nothing is thrown.
			if (exceptionsResponseData != null && exceptionsResponseData.Length > 0) {
				StringBuilder warnings = new StringBuilder();
				var isOnlyWarnings = true;
				foreach (var exceptionResponseDataArray in exceptionsResponseData) {
					foreach (var exceptionResponseData in exceptionResponseDataArray) {
						isOnlyWarnings &= exceptionResponseData.Classification == "Warning";
						warnings.AppendLine($"{exceptionResponseData.Classification}: {exceptionResponseData.Message}");
					}
				}

				if (!isOnlyWarnings) {
					throw new WorkdaySubmissionException(warnings.ToString());
				}
			}

			// Success requires a Supplier_Invoice_Reference_ID in the returned reference. If it is
			// missing, the WID, or an empty string when there is no WID, is put into the exception
			// message instead.
			var supplierInvoiceObjectIDType = submitSupplierInvoiceResponse.Supplier_Invoice_Reference.ID.FirstOrDefault(x => x.type == "Supplier_Invoice_Reference_ID");
			if (supplierInvoiceObjectIDType == null) {
				supplierInvoiceObjectIDType = submitSupplierInvoiceResponse.Supplier_Invoice_Reference.ID.FirstOrDefault(x => x.type == "WID");
				var wid = supplierInvoiceObjectIDType == null ? "" : supplierInvoiceObjectIDType.Value;
				throw new WorkdaySubmissionException(string.Format(Dravobex.ContentCentral.BusinessObjects.Properties.Resources.exception_ExportDataWorkday_SupplierInvoiceNumberNotReturnedFormat, wid));
			}
		}
		
		/// <summary>
		/// Appends one Supplier_Invoice_Line_Replacement_DataType per entry in lineItemsParameters
		/// to supplierInvoiceData, in the same order. Reference keys become wrapped IDs, and every
		/// other key is handed to Util.SetPropertyIfExistent by property name.
		/// </summary>
		private void ProcessLineItemParameters(RequestParams parameters, RequestParams[] lineItemsParameters,
		                                       Supplier_Invoice_DataType supplierInvoiceData)
		{
			var atLeastOneLineValueSet = false; 

			var supplierInvoiceLineReplacementData = new List<Supplier_Invoice_Line_Replacement_DataType>();
			foreach (var lineParameters in lineItemsParameters)
			{
				var invoiceLineData = new Supplier_Invoice_Line_Replacement_DataType();
				// The line is added before it is filled, so a parameter set whose values are all
				// skipped still produces a line.
				supplierInvoiceLineReplacementData.Add(invoiceLineData);

				// Worktags may repeat within one line, so they are gathered into a list rather
				// than assigned one by one.
				var worktagsReferencesList = new List<Accounting_WorktagObjectType>();
				foreach (var pair in lineParameters)
				{
					switch (pair.Key)
					{
						case LineItemPropertyPrefix + "Spend_Category_Reference":
							string spendCategoryId;
							if (!GetStringPropertyValueForWebService(pair, out spendCategoryId))
							{
								// Here continue moves to the next parameter of the same line and
								// also skips the worktag assignment at the bottom of the loop for
								// this iteration.
								continue;
							}
							atLeastOneLineValueSet = true;							
							invoiceLineData.Spend_Category_Reference = new Spend_CategoryObjectType {
								ID = new[] {
									new Spend_CategoryObjectIDType {
										type = "Spend_Category_ID",
										Value = spendCategoryId
									}
								}
							};
							break;

						case LineItemPropertyPrefix + "Worktags_Reference":
							string worktagId;
							if (!GetStringPropertyValueForWebService(pair, out worktagId))
							{
								continue;
							}
							atLeastOneLineValueSet = true;							
							worktagsReferencesList.Add(new Accounting_WorktagObjectType {
								ID = new[] {
									new Accounting_WorktagObjectIDType {
										// Each worktag keeps its own ID type from the parameter's
										// ValueType, so one line can mix worktag kinds.
										type = pair.Value.ValueType,
										Value = worktagId
									}
								}
							});
							break;

						case LineItemPropertyPrefix + "Tax_Applicability_Reference":
							string taxApplicabilityId;
							if (!GetStringPropertyValueForWebService(pair, out taxApplicabilityId))
							{
								continue;
							}
							atLeastOneLineValueSet = true;							
							invoiceLineData.Tax_Applicability_Reference = new Tax_ApplicabilityObjectType {
								ID = new[] {
									new Tax_ApplicabilityObjectIDType {
										type = "Tax_Applicability_ID",
										Value = taxApplicabilityId
									}
								}
							};
							break;

						case LineItemPropertyPrefix + "Tax_Code_Reference":
							string taxCodeId;
							if (!GetStringPropertyValueForWebService(pair, out taxCodeId))
							{
								continue;
							}
							atLeastOneLineValueSet = true;							
							invoiceLineData.Tax_Code_Reference = new Tax_CodeObjectType {
								ID = new[] {
									new Tax_CodeObjectIDType {
										type = pair.Value.ValueType,
										Value = taxCodeId
									}
								}
							};
							break;

						case LineItemPropertyPrefix + "Supplier_Contract_Reference":
							string supplierContractId;
							if (!GetStringPropertyValueForWebService(pair, out supplierContractId))
							{
								continue;
							}
							atLeastOneLineValueSet = true;							
							invoiceLineData.Supplier_Contract_Reference = new Supplier_ContractObjectType {
								ID = new[] {
									new Supplier_ContractObjectIDType {
										type = "Supplier_Contract_ID",
										Value = supplierContractId
									}
								}
							};
							break;

						case LineItemPropertyPrefix + "Purchase_Order_Line_Reference":
							string purchaseOrderLineId;
							if (!GetStringPropertyValueForWebService(pair, out purchaseOrderLineId))
							{
								continue;
							}

							// A purchase order line ID needs its parent order number from a
							// companion key in the same line's parameters. If that key is missing
							// or empty, the line ID is dropped.
							var purchaseOrderNumberParameters = lineParameters["Invoice_Line_Replacement_Data__Purchase_Order_Line_Reference__Purchase_Order_Number"];
							if (purchaseOrderNumberParameters == null || purchaseOrderNumberParameters.Length < 1)
							{
								continue;
							}

							var purchaseOrderNumberParameter = purchaseOrderNumberParameters[0];
							string purchaseOrderNumberId;
							if (!GetStringPropertyValueForWebService(purchaseOrderNumberParameter, out purchaseOrderNumberId))
							{
								continue;
							}

							atLeastOneLineValueSet = true;

							// The line ID is qualified by the parent order number, with
							// parent_type taken from the companion parameter's ValueType.
							var purchaseOrderLineObjectIDType = new Purchase_Order_LineObjectIDType {
								type = pair.Value.ValueType,
								Value = purchaseOrderLineId,
								parent_id = purchaseOrderNumberId,
								parent_type = purchaseOrderNumberParameter.ValueType
							};

							if (invoiceLineData.Purchase_Order_Line_Reference == null)
							{
								invoiceLineData.Purchase_Order_Line_Reference = new Purchase_Order_LineObjectType {
									ID = new[] {
										purchaseOrderLineObjectIDType
									}
								};
							}
							else
							{
								// A second purchase order line key on the same line grows the
								// existing ID array by one instead of replacing it.
								var ids = invoiceLineData.Purchase_Order_Line_Reference.ID;
								Array.Resize(ref ids, ids.Length + 1);
								ids[ids.Length - 1] = purchaseOrderLineObjectIDType;
								invoiceLineData.Purchase_Order_Line_Reference.ID = ids;
							}
							break;

						case LineItemPropertyPrefix + "Supplier_Contract_Line_Reference":
							string supplierContractLineId;
							if (!GetStringPropertyValueForWebService(pair, out supplierContractLineId))
							{
								continue;
							}

							// The same parent pairing applies to supplier contract lines, using
							// the contract number companion key.
							var supplierContractNumberParameters = lineParameters["Invoice_Line_Replacement_Data__Supplier_Contract_Line_Reference__Supplier_Contract_Number"];
							if (supplierContractNumberParameters == null || supplierContractNumberParameters.Length < 1)
							{
								continue;
							}

							var supplierContractNumberParameter = supplierContractNumberParameters[0];
							string supplierContractNumberId;
							if (!GetStringPropertyValueForWebService(supplierContractNumberParameter, out supplierContractNumberId))
							{
								continue;
							}

							atLeastOneLineValueSet = true;
							
							var supplierContractLineObjectIDType = new Supplier_Contract_LineObjectIDType
							{
								type = pair.Value.ValueType,
								Value = supplierContractLineId,
								parent_id = supplierContractNumberId,
								parent_type = supplierContractNumberParameter.ValueType
							};

							if (invoiceLineData.Supplier_Contract_Line_Reference == null)
							{
								invoiceLineData.Supplier_Contract_Line_Reference = new Supplier_Contract_LineObjectType
								{
									ID = new[]
									{
										supplierContractLineObjectIDType
									}
								};
							}
							else
							{
								// An additional contract line ID is appended to the existing ID
								// array.
								var ids = invoiceLineData.Supplier_Contract_Line_Reference.ID;
								Array.Resize(ref ids, ids.Length + 1);
								ids[ids.Length - 1] = supplierContractLineObjectIDType;
								invoiceLineData.Supplier_Contract_Line_Reference.ID = ids;
							}
							break;

						default:
							// The prefix is stripped to get the property name; for example,
							// "Invoice_Line_Replacement_Data__Memo" becomes "Memo". The companion
							// number keys also reach this branch, with their remaining suffix as
							// the name.
							atLeastOneLineValueSet |= Util.SetPropertyIfExistent(invoiceLineData, pair.Key.Substring(LineItemPropertyPrefix.Length),
							                              pair.Value, true);
							break;
					}

					// Reassigned after each parameter once any worktag exists, so the final array
					// holds every worktag collected for the line.
					if (worktagsReferencesList.Count > 0)
						invoiceLineData.Worktags_Reference = worktagsReferencesList.ToArray();
				}
			}


			// The line array is assigned only when lineItemsParameters is non-empty.
			if (supplierInvoiceLineReplacementData.Count > 0)
				supplierInvoiceData.Invoice_Line_Replacement_Data = supplierInvoiceLineReplacementData.ToArray();
		}

		/// <summary>
		/// Pages through every supplier connection, 500 per page, and flattens the
		/// Supplier_Connection_ID of each connection line. Unlike RunServiceInternal, duplicate IDs
		/// are kept.
		/// </summary>
		public virtual string[] GetSupplierConnectionIds()
		{
			var request = CreateRequestCommon<Get_Supplier_Connections_RequestType>();
			request.Response_Filter = new Response_FilterType() {
				Count = MaxResults,
				CountSpecified = true,
				PageSpecified = true
			};

			Get_Supplier_ConnectionsOutput response;
			Get_Supplier_Connections_ResponseType responseDataObject;
			int page = 1;
			var responseDataList = new List<Supplier_ConnectionType>();
			do
			{
				request.Response_Filter.Page = page++;

				Workday_Common_HeaderType securityIdentifier = null;
				response = _client.Get_Supplier_Connections(new Get_Supplier_ConnectionsInput(securityIdentifier, request));
				responseDataObject = response.Get_Supplier_Connections_Response;
				// An empty page stops paging before Response_Data is added; otherwise paging
				// continues until Page reaches Total_Pages.
				if (responseDataObject.Response_Results.Page_Results == 0)
				{
					break;
				}

				responseDataList.AddRange(responseDataObject.Response_Data);
			} while (responseDataObject.Response_Results.Page < responseDataObject.Response_Results.Total_Pages);

			return responseDataList
				.SelectMany(x => x.Supplier_Connection_Data.Supplier_Connection_Line.Select(y => y.Supplier_Connection_ID))
				.ToArray();
		}

		#endregion

		/// <summary>
		/// Unwraps the key/value pair so both overloads apply the same conversion rule.
		/// </summary>
		private static bool GetStringPropertyValueForWebService(KeyValuePair<string, ServiceOperationFieldValue> parameter, out string propertyValue)
		{
			return GetStringPropertyValueForWebService(parameter.Value, out propertyValue);
		}

		/// <summary>
		/// Returns true only when Util converts the value to a string and that string is non-empty.
		/// Otherwise the out value is null, and callers skip the parameter.
		/// </summary>
		private static bool GetStringPropertyValueForWebService(ServiceOperationFieldValue parameterValue, out string propertyValue)
		{
			object valueObj;
			if (Util.GetPropertyValueForWebService(typeof(string), parameterValue, out valueObj) && (!string.IsNullOrEmpty((string)valueObj)))
			{
				propertyValue = (string)valueObj;
				return true;
			}

			propertyValue = null;
			return false;
		}
	}
}
