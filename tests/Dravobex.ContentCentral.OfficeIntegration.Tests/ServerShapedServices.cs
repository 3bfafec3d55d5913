/*
 * Hosts three single-instance WCF services with message and data contracts whose names and
 * namespaces set the XML the client proxies must produce and read. WebService reads a credentials
 * header on every operation except TestCredentials, which checks the credentials in its body. It
 * keeps the last header and requested permission in public fields the tests assert on, and it
 * turns an unknown document id into a typed fault. ContentDirectorService hands out each monitored
 * file's document id once and then forgets that entry. VersionService publishes a settable minimum
 * and latest version, but only for the OfficeIntegration product.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

// Test doubles of the two services KoiCore calls, declared the way the server (017) and Content
// Director declare theirs: contract names and XML namespaces, message contracts with only
// WrapperName/Name, data contract namespaces and the credentials header lookup are copied from
// there, so the client proxies are checked against the server's wire shape.
namespace Dravobex.ContentCentral.OfficeIntegration.Tests.Server
{
    /// <summary>
    /// WCF builds each operation's action and message element names from this Name and Namespace,
    /// so the client proxy must use the same values.
    /// </summary>
    [ServiceContract(Name = "ICCWebService",
        Namespace = "http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/")]
    public interface ICCWebService
    {
        /// <summary>
        /// Declaring the fault type lets CheckOutDocument throw
        /// FaultException&lt;CCWebServiceFaultException&gt; and send its detail as this declared
        /// contract.
        /// </summary>
        [FaultContract(typeof(CCWebServiceFaultException))]
        [OperationContract(Name = "TestCredentials")]
        TestCredentialsResponse TestCredentials(TestCredentialsRequest req);

        [FaultContract(typeof(CCWebServiceFaultException))]
        [OperationContract(Name = "GetAuthenticatedUserId")]
        GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest req);

        [FaultContract(typeof(CCWebServiceFaultException))]
        [OperationContract(Name = "CheckOutDocument")]
        CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest req);

        [FaultContract(typeof(CCWebServiceFaultException))]
        [OperationContract(Name = "GetCatalogsByPermission")]
        GetCatalogsByPermissionResponse GetCatalogsByPermission(GetCatalogsByPermissionRequest req);
    }

    /// <summary>
    /// WrapperName names the body's wrapping element. Each MessageBodyMember Name names a child
    /// element inside it.
    /// </summary>
    [MessageContract(WrapperName = "TestCredentialsRequest")]
    public class TestCredentialsRequest
    {
        [MessageBodyMember(Name = "Credentials")]
        public RequesterCredentials Credentials { get; set; }
    }

    [MessageContract(WrapperName = "TestCredentialsResponse")]
    public class TestCredentialsResponse
    {
        [MessageBodyMember(Name = "CredentialsValid")]
        public bool CredentialsValid { get; set; }
        [MessageBodyMember(Name = "UserId")]
        public Guid UserId { get; set; }
    }

    /// <summary>
    /// Has no body members, so the only user information this operation gets is the credentials
    /// header.
    /// </summary>
    [MessageContract(WrapperName = "GetAuthenticatedUserIdRequest")]
    public class GetAuthenticatedUserIdRequest
    {
    }

    [MessageContract(WrapperName = "GetAuthenticatedUserIdResponse")]
    public class GetAuthenticatedUserIdResponse
    {
        [MessageBodyMember(Name = "Id")]
        public Guid Id { get; set; }
    }

    [MessageContract(WrapperName = "CheckOutDocumentRequest")]
    public class CheckOutDocumentRequest
    {
        [MessageBodyMember(Name = "DocumentId")]
        public Guid DocumentId { get; set; }
        [MessageBodyMember(Name = "UserId")]
        public Guid UserId { get; set; }
    }

    [MessageContract(WrapperName = "CheckOutDocumentResponse")]
    public class CheckOutDocumentResponse
    {
        /// <summary>
        /// Travels as the enum member's EnumMember value, not as its number.
        /// </summary>
        [MessageBodyMember(Name = "Result")]
        public CheckOutDocumentResult Result { get; set; }
    }

    [MessageContract(WrapperName = "GetCatalogsByPermissionRequest")]
    public class GetCatalogsByPermissionRequest
    {
        [MessageBodyMember(Name = "DocTypePermission")]
        public DocTypePermission DocTypePermission { get; set; }
        [MessageBodyMember(Name = "UserId")]
        public Guid UserId { get; set; }
    }

    [MessageContract(WrapperName = "GetCatalogsByPermissionResponse")]
    public class GetCatalogsByPermissionResponse
    {
        /// <summary>
        /// Serialized as a list of Catalog elements in the order the array holds them.
        /// </summary>
        [MessageBodyMember(Name = "Catalogs")]
        public IEnumerable<Catalog> Catalogs { get; set; }
    }

    /// <summary>
    /// Members without an Order are serialized alphabetically, which here is Domain, Password,
    /// Username.
    /// </summary>
    [DataContract(Name = "RequesterCredentials", Namespace = "http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class RequesterCredentials
    {
        [DataMember(Name = "Domain")]
        public string Domain { get; set; }
        [DataMember(Name = "Password")]
        public string Password { get; set; }
        [DataMember(Name = "Username")]
        public string Username { get; set; }
    }

    [DataContract(Name = "Catalog", Namespace = "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class Catalog
    {
        [DataMember(Name = "Id")]
        public Guid Id { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
        [DataMember(Name = "Description")]
        public string Description { get; set; }
        /// <summary>
        /// Order = 1 places DefaultDocType after the members that have no Order, so the wire order
        /// is Description, Id, Name, DefaultDocType.
        /// </summary>
        [DataMember(Name = "DefaultDocType", Order = 1)]
        public DocType DefaultDocType { get; set; }
    }

    [DataContract(Name = "DocType", Namespace = "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class DocType
    {
        [DataMember(Name = "CatalogId")]
        public Guid CatalogId { get; set; }
        [DataMember(Name = "CatalogName")]
        public string CatalogName { get; set; }
        [DataMember(Name = "Description")]
        public string Description { get; set; }
        [DataMember(Name = "Id")]
        public Guid Id { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// The EnumMember values are what travel on the wire. Renaming a Value changes the XML, while
    /// the numbers stay local.
    /// </summary>
    [DataContract(Name = "CheckOutDocumentResult", Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum CheckOutDocumentResult
    {
        [EnumMember(Value = "Success")] Success = 0,
        [EnumMember(Value = "NoPermission")] NoPermission = 1,
        [EnumMember(Value = "OnApprovalProcess")] OnApprovalProcess = 2,
        [EnumMember(Value = "CheckedOutByDifferentUser")] CheckedOutByDifferentUser = 3,
        [EnumMember(Value = "LimitReached")] LimitReached = 4
    }

    [DataContract(Name = "DocTypePermission", Namespace = "http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum DocTypePermission
    {
        /// <summary>
        /// Only these two permissions are declared, with the numbers 1 and 4. Each is sent by its
        /// name.
        /// </summary>
        [EnumMember(Value = "AllowDocView")] AllowDocView = 1,
        [EnumMember(Value = "AllowDocAdd")] AllowDocAdd = 4
    }

    // The server declares these two without a namespace in CLR namespace
    // Dravobex.ContentCentral.CCWebServices.Services_20100101; this is that default.
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Services_20100101")]
    public class CCWebServiceFaultException
    {
        /// <summary>
        /// Public fields with DataMember and no Name are serialized under the field names
        /// themselves: errorcode, message and details.
        /// </summary>
        [DataMember()]
        public CCWebServiceFaults errorcode;
        [DataMember()]
        public string message;
        [DataMember()]
        public string details;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Dravobex.ContentCentral.CCWebServices.Services_20100101")]
    public enum CCWebServiceFaults
    {
        /// <summary>
        /// EnumMember without a Value sends the member name as written.
        /// </summary>
        [EnumMember] UNKNOWN_DESTINATION_TYPE = 0,
        [EnumMember] UNKNOWN_PROCESSING_TYPE = 1,
        [EnumMember] DOCUMENT_ID_DOES_NOT_EXIST = 2
    }

    /// <summary>
    /// One object serves every call, which lets tests read LastHeader and LastPermission after a
    /// call. IncludeExceptionDetailInFaults sends the details of untyped exceptions, such as a
    /// missing header, to the client.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class WebService : ICCWebService
    {
        /// <summary>
        /// Fixed ids that tests compare against: UserId is returned for valid credentials, and
        /// KnownDocumentId is the only id CheckOutDocument accepts.
        /// </summary>
        public static readonly Guid UserId = new Guid("7d1f1d1e-5a4b-4c3d-9e2f-0a1b2c3d4e5f");
        public static readonly Guid KnownDocumentId = new Guid("11111111-2222-3333-4444-555555555555");

        /// <summary>The credentials header of the last call, read the way the server reads it.</summary>
        public RequesterCredentials LastHeader;
        public DocTypePermission LastPermission;

        public TestCredentialsResponse TestCredentials(TestCredentialsRequest req)
        {
            // Reads the credentials from the request body, not the header. Any user name or
            // password other than jdoe and "s3cret" yields false with Guid.Empty.
            bool valid = req.Credentials.Username == "jdoe" && req.Credentials.Password == "s3cret";
            return new TestCredentialsResponse { CredentialsValid = valid, UserId = valid ? UserId : Guid.Empty };
        }

        /// <summary>
        /// Reading the header first makes the call fail when the client sends no credentials
        /// header.
        /// </summary>
        public GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest req)
        {
            ReadCredentialsHeader();
            return new GetAuthenticatedUserIdResponse { Id = UserId };
        }

        public CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest req)
        {
            ReadCredentialsHeader();
            // Any id other than KnownDocumentId gets a typed fault with
            // DOCUMENT_ID_DOES_NOT_EXIST. The last argument becomes the fault's reason text.
            if (req.DocumentId != KnownDocumentId)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException
                    {
                        details = "The specified document ID does not exist.",
                        message = "The specified document ID does not exist.",
                        errorcode = CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST,
                    },
                    "The specified document ID does not exist.");
            }

            // The known id always reports CheckedOutByDifferentUser, never Success.
            return new CheckOutDocumentResponse { Result = CheckOutDocumentResult.CheckedOutByDifferentUser };
        }

        public GetCatalogsByPermissionResponse GetCatalogsByPermission(GetCatalogsByPermissionRequest req)
        {
            ReadCredentialsHeader();
            // Recorded so a test can see which permission the client asked for.
            LastPermission = req.DocTypePermission;
            // Fresh ids on each call. The same catalogId goes into DefaultDocType.CatalogId so the
            // catalog and its default type agree.
            Guid catalogId = Guid.NewGuid();
            return new GetCatalogsByPermissionResponse
            {
                Catalogs = new[]
                {
                    new Catalog
                    {
                        Id = catalogId,
                        Name = "Invoices",
                        DefaultDocType = new DocType { CatalogId = catalogId, Id = Guid.NewGuid(), Name = "Vendor Invoice" }
                    }
                }
            };
        }

        private void ReadCredentialsHeader()
        {
            // FindHeader returns -1 when no header has this name and namespace.
            int headerIndex = OperationContext.Current.IncomingMessageHeaders.FindHeader("RequesterCredentials", "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/");
            if (headerIndex < 0)
                throw new MessageHeaderException("Credentials header not found.");

            // Deserializes the found header as RequesterCredentials and keeps it for the tests to
            // inspect.
            LastHeader = OperationContext.Current.IncomingMessageHeaders.GetHeader<RequesterCredentials>(headerIndex);
        }
    }

    [ServiceContract(Name = "ICCContentDirectorService",
        Namespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/")]
    public interface ICCContentDirectorService
    {
        [OperationContract(Name = "ReleaseDocumentMonitoring")]
        ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoring(ReleaseDocumentMonitoringRequest req);
    }

    [MessageContract(WrapperName = "ReleaseDocumentMonitoringRequest")]
    public class ReleaseDocumentMonitoringRequest
    {
        [MessageBodyMember(Name = "DocumentName")]
        public string DocumentName { get; set; }
    }

    [MessageContract(WrapperName = "ReleaseDocumentMonitoringResponse")]
    public class ReleaseDocumentMonitoringResponse
    {
        [MessageBodyMember(Name = "DocumentId")]
        public string DocumentId { get; set; }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ContentDirectorService : ICCContentDirectorService
    {
        /// <summary>Files the helper watches, by name, with the document id each came from.</summary>
        public readonly Dictionary<string, string> Monitored = new Dictionary<string, string>();

        /// <summary>
        /// A null DocumentName is looked up as "", because Dictionary throws on null keys. An
        /// unknown name leaves documentId null, which is returned as "". Removing the entry after
        /// reading it means each id is handed out once.
        /// </summary>
        public ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoring(ReleaseDocumentMonitoringRequest req)
        {
            string documentId;
            Monitored.TryGetValue(req.DocumentName ?? "", out documentId);
            Monitored.Remove(req.DocumentName ?? "");
            return new ReleaseDocumentMonitoringResponse { DocumentId = documentId ?? "" };
        }
    }

    [ServiceContract(Name = "ICCVersionService",
        Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/")]
    public interface ICCVersionService
    {
        [OperationContract(Name = "GetVersionInfo")]
        GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest req);
    }

    [MessageContract(WrapperName = "GetVersionInfoRequest")]
    public class GetVersionInfoRequest
    {
        [MessageBodyMember(Name = "Product")]
        public Product Product { get; set; }
    }

    [MessageContract(WrapperName = "GetVersionInfoResponse")]
    public class GetVersionInfoResponse
    {
        [MessageBodyMember(Name = "LatestVersion")]
        public Version LatestVersion { get; set; }

        [MessageBodyMember(Name = "MinimumVersion")]
        public Version MinimumVersion { get; set; }
    }

    [DataContract(Name = "Product",
        Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/DataContracts/")]
    public enum Product
    {
        [EnumMember(Value = "ContentDirector")] ContentDirector = 1,
        [EnumMember(Value = "RicohConnector")] RicohConnector = 2,
        [EnumMember(Value = "OfficeIntegration")] OfficeIntegration = 3
    }

    [DataContract(Name = "Version",
        Namespace = "http://www.dravobex.com/services/ContentCentral/CCVersionService/DataContracts/")]
    public class Version
    {
        [DataMember(Name = "Major")]
        public int Major { get; set; }
        [DataMember(Name = "Minor")]
        public int Minor { get; set; }
        [DataMember(Name = "Build")]
        public int Build { get; set; }
        [DataMember(Name = "Revision")]
        public int Revision { get; set; }
    }

    /// <summary>
    /// Publishes a minimum and latest version for the Office Integration only.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class VersionService : ICCVersionService
    {
        public Version Minimum = new Version();
        public Version Latest = new Version();

        public GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest req)
        {
            bool office = req.Product == Product.OfficeIntegration;
            return new GetVersionInfoResponse
            {
                MinimumVersion = office ? Minimum : new Version(),
                LatestVersion = office ? Latest : new Version()
            };
        }
    }
}
