// The three Workday operation families joined as the program joins them: a look-up through
// Util.GetWorkdaysServiceFromAttributes and IResource_Management, a supplier invoice through the
// v29_1 ServiceClientWrapper, and a custom report's WSDL read by ReportRest. The connection's settings
// live in the tests' database and Workday is a LocalServer on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.Resource_Management.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Xunit;
using WorkdaySettings = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class WorkdayTests
	{
		/// <summary>
		/// This is the Workday web services namespace in which request elements and their
		/// attributes are compared.
		/// </summary>
		private static readonly XNamespace Bsvc = "urn:com.workday/bsvc";

		/// <summary>Workday answering each request with the next reply.</summary>
		private static LocalServer Workday(params string[] replies)
		{
			// Replies are served in order, one per request whatever the path. Once they run out,
			// each further request gets an empty 200 rather than a 404.
			Queue<string> queue = new Queue<string>(replies);
			return new LocalServer("text/xml; charset=utf-8", path => queue.Count > 0 ? queue.Dequeue() : "");
		}

		/// <summary>
		/// Wraps a body element in a SOAP 1.1 envelope, the form the client reads back.
		/// </summary>
		private static string Soap(string body)
		{
			return "<env:Envelope xmlns:env=\"http://schemas.xmlsoap.org/soap/envelope/\"><env:Body>" + body + "</env:Body></env:Envelope>";
		}

		/// <summary>A Workday connection (stored as the settings screen stores it) whose base URL is the local server.</summary>
		private static Guid NewConnection(LocalServer workday)
		{
			// FakeDatabase.Install runs first so that the new integration application and its
			// settings go into the tests' store.
			FakeDatabase.Install();
			Guid appId = WorkdaySettings.AddNewIntegrationApplicationAndReturn().Id.Value;
			WorkdaySettings settings = new WorkdaySettings(appId);
			// The base URL carries the /ccx segment, and every service, report and WSDL URL
			// asserted below is built on it.
			settings.BaseURL = workday.BaseUrl + "/ccx";
			settings.TenantId = "acme";
			settings.UserName = "isu";
			settings.PasswordClearText = "secret";
			// The version is stored as the enum name (v29_1), while URLs and the request's version
			// attribute use the dotted form v29.1.
			settings.ApiVersion = Versions.v29_1.ToString();
			return appId;
		}

		/// <summary>
		/// Returns the single element inside the envelope's Body, matched by local name so any
		/// envelope prefix works.
		/// </summary>
		private static XElement Body(string envelope)
		{
			return XDocument.Parse(envelope).Root.Elements().Single(x => x.Name.LocalName == "Body").Elements().Single();
		}

		/// <summary>
		/// Builds one Get_Suppliers response page. Total_Results is fixed at 3 to match the two
		/// pages the lookup test serves, and each supplier's WID is "w" plus its ID.
		/// </summary>
		private static string SuppliersPage(int page, int totalPages, params string[] ids)
		{
			return Soap(
				"<wd:Get_Suppliers_Response xmlns:wd=\"urn:com.workday/bsvc\" wd:version=\"v29.1\">" +
				"<wd:Response_Filter><wd:Page>" + page + "</wd:Page><wd:Count>500</wd:Count></wd:Response_Filter>" +
				"<wd:Response_Results><wd:Total_Results>3</wd:Total_Results><wd:Total_Pages>" + totalPages + "</wd:Total_Pages>" +
				"<wd:Page_Results>" + ids.Length + "</wd:Page_Results><wd:Page>" + page + "</wd:Page></wd:Response_Results>" +
				"<wd:Response_Data>" + string.Concat(ids.Select(id =>
					"<wd:Supplier><wd:Supplier_Reference wd:Descriptor=\"x\"><wd:ID wd:type=\"WID\">w" + id + "</wd:ID></wd:Supplier_Reference>" +
					"<wd:Supplier_Data><wd:Supplier_ID>" + id + "</wd:Supplier_ID><wd:Supplier_Name>Name " + id + "</wd:Supplier_Name></wd:Supplier_Data></wd:Supplier>")) +
				"</wd:Response_Data></wd:Get_Suppliers_Response>");
		}

		[Fact]
		public void A_supplier_lookup_pages_through_Get_Suppliers_and_returns_the_mapped_property()
		{
			// The first page reports two pages in total, so the lookup must send a second request
			// for page 2 before it can return all three IDs.
			using (LocalServer workday = Workday(SuppliersPage(1, 2, "S-1", "S-2"), SuppliersPage(2, 2, "S-3")))
			{
				Guid appId = NewConnection(workday);
				Enum operation;
				ServiceClientBase client;
				// Resolving by service type, service name and operation name yields both the
				// operation enum and a client for the stored connection, which the test casts to
				// the resource-management interface.
				Integration.Workday.API.Util.GetWorkdaysServiceFromAttributes(appId, IntegrationApplication.Workday.ServiceType.Service, "Resource_Management", "Get_Suppliers", out operation, out client);

				string[] values = ((IResource_Management)client).GetSuppliers("Supplier_ID");

				// The values are sorted before comparing, since only the set gathered across pages
				// is asserted, not its order.
				Assert.Equal(new[] { "S-1", "S-2", "S-3" }, values.OrderBy(x => x));
				// The endpoint is the base URL, then /service/, the tenant, the service name and
				// the dotted version.
				Assert.Equal(workday.BaseUrl + "/ccx/service/acme/Resource_Management/v29.1", workday.Requests[0].Url);
				// The second request is the page-2 request. Its body carries the paging filter
				// (page 2, 500 per page) and switches off reference output.
				XElement request = Body(workday.Requests[1].Body);
				Assert.Equal(Bsvc + "Get_Suppliers_Request", request.Name);
				Assert.Equal("v29.1", (string)request.Attribute(Bsvc + "version"));
				Assert.Equal("2", (string)request.Element(Bsvc + "Response_Filter").Element(Bsvc + "Page"));
				Assert.Equal("500", (string)request.Element(Bsvc + "Response_Filter").Element(Bsvc + "Count"));
				Assert.Equal("false", (string)request.Element(Bsvc + "Response_Group").Element(Bsvc + "Include_Reference"));
				// The first request's security header carries the user name joined to the tenant
				// with '@', together with the clear-text password.
				XDocument first = XDocument.Parse(workday.Requests[0].Body);
				Assert.Equal("isu@acme", first.Descendants().Single(x => x.Name.LocalName == "Username").Value);
				Assert.Equal("secret", first.Descendants().Single(x => x.Name.LocalName == "Password").Value);
			}
		}

		[Fact]
		public void Submitting_a_supplier_invoice_sends_the_mapped_header_and_lines()
		{
			// The reply only has to carry an invoice reference so the call can finish; the
			// assertions are about what was sent.
			string reply = Soap(
				"<wd:Submit_Supplier_Invoice_Response xmlns:wd=\"urn:com.workday/bsvc\" wd:version=\"v29.1\">" +
				"<wd:Supplier_Invoice_Reference wd:Descriptor=\"INV-1\"><wd:ID wd:type=\"WID\">abc</wd:ID>" +
				"<wd:ID wd:type=\"Supplier_Invoice_Reference_ID\">SUPPLIER_INVOICE-1</wd:ID></wd:Supplier_Invoice_Reference>" +
				"</wd:Submit_Supplier_Invoice_Response>");
			using (LocalServer workday = Workday(reply))
			{
				Guid appId = NewConnection(workday);
				// Header fields are keyed by operation field name. A second argument to
				// FromRawValue names the ID type of a reference, as Supplier_ID does for the
				// supplier here.
				RequestParams header = new RequestParams
				{
					{ "Invoice_Number", ServiceOperationFieldValue.FromRawValue("INV-1") },
					{ "Company_Reference", ServiceOperationFieldValue.FromRawValue("C-100") },
					{ "Item", ServiceOperationFieldValue.FromRawValue("S-7", "Supplier_ID") },
					{ "Invoice_Date", ServiceOperationFieldValue.FromRawValue(new DateTime(2024, 3, 5)) },
					{ "Control_Amount_Total", ServiceOperationFieldValue.FromRawValue(125.50m) },
				};
				// Line keys are the line element's name, a double underscore, then the child
				// field. The worktag key appears twice, and both values are expected as separate
				// elements.
				RequestParams line = new RequestParams
				{
					{ "Invoice_Line_Replacement_Data__Spend_Category_Reference", ServiceOperationFieldValue.FromRawValue("SC-1") },
					{ "Invoice_Line_Replacement_Data__Quantity", ServiceOperationFieldValue.FromRawValue(2m) },
					{ "Invoice_Line_Replacement_Data__Worktags_Reference", ServiceOperationFieldValue.FromRawValue("CC-1", "Cost_Center_Reference_ID") },
					{ "Invoice_Line_Replacement_Data__Worktags_Reference", ServiceOperationFieldValue.FromRawValue("P-9", "Project_ID") },
				};

				new Integration.Workday.API.v29_1.Resource_Management.ServiceClientWrapper(appId).SubmitSupplierInvoice(header, new[] { line });

				XElement request = Body(workday.Requests.Single().Body);
				Assert.Equal(Bsvc + "Submit_Supplier_Invoice_Request", request.Name);
				// Add_Only is an attribute of the request element itself, not of the invoice data.
				Assert.Equal("true", (string)request.Attribute(Bsvc + "Add_Only"));
				XElement data = request.Element(Bsvc + "Supplier_Invoice_Data");
				// The element order is asserted in full. Invoice_Number arrives as
				// Supplier_Invoice_ID and Item as Supplier_Reference, and Submit,
				// Locked_in_Workday and Use_Default_Supplier_Connection appear although the caller
				// never set them.
				Assert.Equal(new[] { "Supplier_Invoice_ID", "Submit", "Locked_in_Workday", "Company_Reference", "Supplier_Reference", "Use_Default_Supplier_Connection", "Invoice_Date", "Control_Amount_Total", "Invoice_Line_Replacement_Data" },
					data.Elements().Select(x => x.Name.LocalName));
				Assert.Equal("INV-1", (string)data.Element(Bsvc + "Supplier_Invoice_ID"));
				// The DateTime value is written as a date only, with no time part.
				Assert.Equal("2024-03-05", (string)data.Element(Bsvc + "Invoice_Date"));
				Assert.Equal("Supplier_ID", (string)data.Element(Bsvc + "Supplier_Reference").Element(Bsvc + "ID").Attribute(Bsvc + "type"));
				XElement lineData = data.Element(Bsvc + "Invoice_Line_Replacement_Data");
				// The prefix before the double underscore is dropped, leaving the child names
				// under one Invoice_Line_Replacement_Data element, in the order they were given.
				Assert.Equal(new[] { "Spend_Category_Reference", "Quantity", "Worktags_Reference", "Worktags_Reference" }, lineData.Elements().Select(x => x.Name.LocalName));
				Assert.Equal(new[] { "Cost_Center_Reference_ID", "Project_ID" },
					lineData.Elements(Bsvc + "Worktags_Reference").Select(x => (string)x.Element(Bsvc + "ID").Attribute(Bsvc + "type")));
			}
		}

		[Fact]
		public void A_custom_reports_fields_are_read_from_its_WSDL()
		{
			// This is a minimal report WSDL: one input part, an output type whose entry has two
			// fields, an HTTP GET binding and an address on another host.
			const string wsdl =
				"<wsdl:definitions xmlns:wsdl=\"http://schemas.xmlsoap.org/wsdl/\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" " +
				"xmlns:httpbind=\"http://schemas.xmlsoap.org/wsdl/http/\" xmlns:wd=\"urn:com.workday.report/Suppliers\" targetNamespace=\"urn:com.workday.report/Suppliers\">" +
				"<wsdl:types><xsd:schema targetNamespace=\"urn:com.workday.report/Suppliers\">" +
				"<xsd:complexType name=\"Report_DataType\"><xsd:sequence><xsd:element name=\"Report_Entry\" type=\"wd:Report_EntryType\" minOccurs=\"0\" maxOccurs=\"unbounded\"/></xsd:sequence></xsd:complexType>" +
				"<xsd:complexType name=\"Report_EntryType\"><xsd:sequence><xsd:element name=\"Supplier_ID\" type=\"xsd:string\"/><xsd:element name=\"Supplier_Name\" type=\"xsd:string\"/></xsd:sequence></xsd:complexType>" +
				"</xsd:schema></wsdl:types>" +
				"<wsdl:message name=\"Execute_ReportInput\"><wsdl:part name=\"Supplier_Category\" type=\"xsd:string\"/></wsdl:message>" +
				"<wsdl:message name=\"Execute_ReportOutput\"><wsdl:part name=\"body\" type=\"wd:Report_DataType\"/></wsdl:message>" +
				"<wsdl:portType name=\"ReportRESTPort\"><wsdl:operation name=\"Execute_Report\"><wsdl:input message=\"wd:Execute_ReportInput\"/><wsdl:output message=\"wd:Execute_ReportOutput\"/></wsdl:operation></wsdl:portType>" +
				"<wsdl:binding name=\"ReportRESTBinding\" type=\"wd:ReportRESTPort\"><httpbind:binding verb=\"GET\"/></wsdl:binding>" +
				"<wsdl:service name=\"ReportService\"><wsdl:port name=\"ReportREST\" binding=\"wd:ReportRESTBinding\"><httpbind:address location=\"https://tenant.example/ccx/service/customreport2/acme/isu/Suppliers\"/></wsdl:port></wsdl:service>" +
				"</wsdl:definitions>";
			using (LocalServer workday = Workday(wsdl))
			{
				Guid appId = NewConnection(workday);

				// The report path holds {TenantId} and {UserName} placeholders, which are filled
				// from the connection's settings.
				ReportRest.ReportRestMetadata metadata = ReportRest.GetReportMetadataFromWsdl(appId, "/service/customreport2/{TenantId}/{UserName}/Suppliers");

				// The WSDL is fetched from the base URL plus the filled path and ?wsdl. It uses
				// Basic authentication with the plain user name and password, not the user@tenant
				// form of the SOAP calls.
				Assert.Equal(workday.BaseUrl + "/ccx/service/customreport2/acme/isu/Suppliers?wsdl", workday.Requests.Single().Url);
				Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("isu:secret")), workday.Requests.Single().Authorization);
				// The REST URL comes from the WSDL's address rather than from the connection's
				// base URL, and the verb comes from its HTTP binding.
				Assert.Equal("https://tenant.example/ccx/service/customreport2/acme/isu/Suppliers", metadata.RestUrl);
				Assert.Equal("GET", metadata.RestVerb);
				// Input fields are the parts of the input message. Output fields are the elements
				// of the report entry type, reached from the output part's type through
				// Report_Entry.
				Assert.Equal(new[] { "Supplier_Category" }, metadata.InputFields);
				Assert.Equal(new[] { "Supplier_ID", "Supplier_Name" }, metadata.OutputFields);
			}
		}
	}
}
