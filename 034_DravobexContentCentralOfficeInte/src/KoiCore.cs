/*
 * Wraps three WCF clients for Content Central: a streamed transfer client for file bodies, a
 * buffered web client for documents, catalogs and fields, and an optional content-director client
 * whose URI is read from a file in the user profile. Every transfer and web call runs inside a
 * scope from GetScope, which attaches a RequesterCredentials header built from KoiSettings to that
 * one channel. A new document needs an ID from GetDocumentId before SaveDocument uploads the file
 * and finishes the capture. UpdateDocument checks the document out if needed, then checks in the
 * new file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.IO;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using Dravobex.ContentCentral.OfficeIntegration.CCTransferService;
using Dravobex.ContentCentral.OfficeIntegration.CDService;
using System.Diagnostics;
using System.Net;

namespace Dravobex.ContentCentral.OfficeIntegration
{
    public class KoiCore
    {
        /// <summary>
        /// XML namespace for the RequesterCredentials header sent to both the transfer and web
        /// services.
        /// </summary>
        private const string DATACONTRACTNAMESPACE = "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/";

        /// <summary>
        /// Selects which channel GetScope binds to and which generated credentials type it builds.
        /// </summary>
        private enum ServiceType
        {
            Transfer,
            Web
        }

        /// <summary>
        /// Uses a streamed binding and carries the file bodies in SaveDocument and UpdateDocument.
        /// </summary>
        private CCTransferServiceClient transferClient;
        private CCWebServiceClient webClient;
        /// <summary>
        /// Stays null if service_url.txt can't be read or any failure other than a communication or
        /// timeout error occurs; ReleaseDocumentMonitoring and CDServiceUri check for null.
        /// </summary>
        private CCContentDirectorServiceClient cdClient;

        /// <summary>
        /// Supplies the service URLs and the domain, user name and password sent with every scoped
        /// call.
        /// </summary>
        private KoiSettings settings;

        /// <summary>
        /// The timeout argument applies only to content-director calls, so an absent director fails
        /// quickly; the default of 3 gives an operation timeout of 00:00:03.
        /// </summary>
        public KoiCore(int contentDirectionOperationTimeoutSeconds = 3)
        {
            // Ensure TLS 1.1 and 1.2
            ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            // Must run before the two Create calls below, which read their URLs from settings.
            settings = new KoiSettings();

            transferClient = CreateCCTransferServiceClient();
            webClient = CreateCCWebServiceClient();

            try
            {
                string userDir = System.Environment.GetEnvironmentVariable("USERPROFILE");
                userDir = System.IO.Path.Combine(userDir, @"Dravobex\Content Central\Content Director");
                // Creating the folder doesn't create the file; if service_url.txt is absent, the
                // StreamReader throws and the general catch leaves cdClient null.
                if (!System.IO.Directory.Exists(userDir))
                {
                    System.IO.Directory.CreateDirectory(userDir);
                }

                string fileName = System.IO.Path.Combine(userDir, "service_url.txt");

                StreamReader sr = new StreamReader(fileName);
                // The whole file content becomes the endpoint URI, and its scheme decides the
                // security mode chosen in CreateBasicHttpBinding.
                string uri = sr.ReadToEnd();

                cdClient = new CCContentDirectorServiceClient(CreateBasicHttpBinding(uri, TransferMode.Buffered), new EndpointAddress(uri));
                cdClient.InnerChannel.OperationTimeout = new TimeSpan(0, 0, contentDirectionOperationTimeoutSeconds);
                //Just here to test connection
                cdClient.ReleaseDocumentMonitoring("");
            }
            catch (CommunicationException)
            {
                // A communication or timeout failure of the probe call is only logged, and
                // cdClient keeps the created client for later calls.
                LogHelper.Log("Caught System.ServiceModel.CommunicationException", System.Diagnostics.TraceEventType.Warning);
            }
            catch (System.TimeoutException)
            {
                LogHelper.Log("Caught System.TimeoutException", System.Diagnostics.TraceEventType.Warning);
            }
            catch (Exception ex)
            {
                LogHelper.Log("Exception, now cdClient == null. " + ex.GetType().ToString() + " " + ex.Message, System.Diagnostics.TraceEventType.Warning);
                // Any other failure, such as a missing file or a malformed URI, disables the
                // director client.
                cdClient = null;
            }
        }

        #region public Methods

        /// <summary>
        /// DocumentId and DocumentTypeId must be set, as .Value throws InvalidOperationException on
        /// null. The file is uploaded against the reserved ID before FinishCaptureDocument attaches
        /// the type, fields and name; each step uses its own scope because a scope and its header
        /// belong to one channel.
        /// </summary>
        public void SaveDocument(KoiFileInformation fileInfo, CaptureDestination captureDestination)
        {
            using (GetScope(ServiceType.Transfer))
            {
                // FileMode.Open throws if nothing exists at FileLocation.
                FileStream fileStream = new FileStream(fileInfo.FileLocation, FileMode.Open);

                // The upload is named with the full path in FileLocation, while
                // FinishCaptureDocument below receives FileName.
                transferClient.UploadCaptureDocumentFile(new UploadCaptureDocumentFileRequestInfo
                {
                    ReservedDocumentId = fileInfo.DocumentId.Value,
                    Name = fileInfo.FileLocation,
                    Length = fileStream.Length
                }, fileStream);

                fileStream.Close();
            }

            using (GetScope(ServiceType.Web))
            {
                // GetAuthenticatedUserId is a separate service call made inside the same scope, so
                // it carries the same credentials header.
                webClient.FinishCaptureDocument(captureDestination,
                                                fileInfo.DocumentTypeId.Value,
                                                fileInfo.DocumentFields,
                                                null,
                                                null,
                                                fileInfo.FileName,
                                                CaptureProcessingType.Electronic,
                                                fileInfo.DocumentId.Value,
                                                webClient.GetAuthenticatedUserId());
            }
        }

        public Catalog[] GetCatalogs()
        {
            using (GetScope(ServiceType.Web))
            {
                // Only catalogs in which the authenticated user may add documents are returned.
                return webClient.GetCatalogsByPermission(DocTypePermission.AllowDocAdd, webClient.GetAuthenticatedUserId());
            }
        }

        /// <summary>
        /// A missing ID becomes DocumentIdNotFoundException and the listed fault codes are
        /// rethrown, but a fault with any other code is swallowed and the check-in still runs.
        /// </summary>
        public void UpdateDocument(KoiFileInformation fileInfo)
        {
            using (GetScope(ServiceType.Web))
            {
                // The FaultException<T> catch must come before the CommunicationException one,
                // because it derives from CommunicationException and C# rejects a general catch
                // placed ahead of a derived one.
                try
                {
                    Document doc = webClient.GetDocument(fileInfo.DocumentId.Value, webClient.GetAuthenticatedUserId());
                    bool alreadyCheckedOut = doc.CheckedOut;

                    // A document that is already checked out isn't checked out a second time.
                    if (!alreadyCheckedOut)
                    {
                        webClient.CheckOutDocument(fileInfo.DocumentId.Value, webClient.GetAuthenticatedUserId());
                    }
                }
                catch (System.ServiceModel.FaultException<CCWebServiceFaultException> ex)
                {
                    switch (ex.Detail.errorcode)
                    {
                        case CCWebServiceFaults.UNKNOWN_DESTINATION_TYPE:
                        case CCWebServiceFaults.UNKNOWN_PROCESSING_TYPE:
                        case CCWebServiceFaults.DOCUMENT_TOKEN_IS_INVALID:
                        case CCWebServiceFaults.FILES_NOT_FOUND:
                        case CCWebServiceFaults.FILE_NAME_ERROR:
                        case CCWebServiceFaults.DOCUMENT_COUNT_INCORRECT:
                        case CCWebServiceFaults.UNKNOWN:
                            throw;
                        case CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST:
                            throw new DocumentIdNotFoundException(fileInfo.DocumentId.Value);
                    }
                }
                catch (System.ServiceModel.CommunicationException)
                {
                    throw;
                }
            }

            using (GetScope(ServiceType.Transfer))
            {
                // Opened only after the web scope has closed, so the check-in starts once checkout
                // has finished or been skipped.
                FileStream fileStream = new FileStream(fileInfo.FileLocation, FileMode.Open);

                // Unlike SaveDocument, the name sent here is FileName rather than the full path.
                transferClient.CheckInDocument(new CheckInDocumentRequestInfo
                {
                    DocumentId = fileInfo.DocumentId.Value,
                    Length = fileStream.Length,
                    Name = fileInfo.FileName
                }, fileStream);

                fileStream.Close();
            }

        }

        /// <summary>
        /// Listed fault codes are rethrown and a missing ID becomes DocumentIdNotFoundException; a
        /// fault with any other code falls through to the null return.
        /// </summary>
        public Document GetDocument(Guid documentId)
        {
            using (GetScope(ServiceType.Web))
            {
                try
                {
                    return webClient.GetDocument(documentId, webClient.GetAuthenticatedUserId());
                }
                catch (System.ServiceModel.FaultException<CCWebServiceFaultException> ex)
                {
                    switch (ex.Detail.errorcode)
                    {
                        case CCWebServiceFaults.UNKNOWN_DESTINATION_TYPE:
                        case CCWebServiceFaults.UNKNOWN_PROCESSING_TYPE:
                        case CCWebServiceFaults.DOCUMENT_TOKEN_IS_INVALID:
                        case CCWebServiceFaults.FILES_NOT_FOUND:
                        case CCWebServiceFaults.FILE_NAME_ERROR:
                        case CCWebServiceFaults.DOCUMENT_COUNT_INCORRECT:
                        case CCWebServiceFaults.UNKNOWN:
                            throw;
                        case CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST:
                            throw new DocumentIdNotFoundException(documentId);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Reserves a new document ID through BeginCaptureDocument; SaveDocument expects that ID in
        /// fileInfo.DocumentId.
        /// </summary>
        public Guid GetDocumentId()
        {
            using (GetScope(ServiceType.Web))
            {
                return webClient.BeginCaptureDocument();
            }
        }

        public UserOptions GetUserOptions()
        {
            using (GetScope(ServiceType.Web))
            {
                return webClient.GetUserOptions(webClient.GetAuthenticatedUserId());
            }
        }

        public UserDefaultDocType GetUserDefaultDocTypeForCatalog(Guid catalogId)
        {
            using (GetScope(ServiceType.Web))
            {
                return webClient.GetUserDefaultDocTypeForCatalog(catalogId, webClient.GetAuthenticatedUserId());
            }
        }

        public DocTypeField[] GetDocTypeFields(Guid docTypeId)
        {
            using (GetScope(ServiceType.Web))
            {
                return webClient.GetDocTypeFields(docTypeId);
            }
        }

        /// <summary>
        /// Maps each permitted document type's Guid, as its default hyphenated string, to its name.
        /// new Guid throws FormatException for a malformed catalogId, and ToDictionary throws if
        /// two types share an ID.
        /// </summary>
        public Dictionary<string, string> GetDocumentTypes(string catalogId)
        {
            using (GetScope(ServiceType.Web))
            {
                DocType[] docTypes = webClient.GetDocTypesByPermission(new Guid(catalogId), DocTypePermission.AllowDocAdd, webClient.GetAuthenticatedUserId());
                return docTypes.ToDictionary(key => key.Id.ToString(), value => value.Name);
            }
        }

        /// <summary>
        /// fields must not be null, since it is copied to an array for the call.
        /// </summary>
        public DocumentField[][] GetFieldLookupDocumentFields(Guid docTypeId, List<DocumentField> fields)
        {
            using (GetScope(ServiceType.Web))
            {
                return webClient.GetFieldLookupDocumentFields(docTypeId, fields.ToArray());
            }
        }

        public DocTypeFieldFieldChoices[] GetFieldChoicesForDependentFields(Guid parentDocTypeFieldId, string parentTriggerValue, string triggerValue)
        {
            using (GetScope(ServiceType.Web))
            {
                return webClient.GetDocTypeFieldFieldChoicesForDependentFields(parentDocTypeFieldId, parentTriggerValue, triggerValue);
            }
        }

        /// <summary>
        /// Returns an empty string when no director client exists or the call times out; other
        /// exceptions, such as communication failures, reach the caller.
        /// </summary>
        public string ReleaseDocumentMonitoring(string fileName)
        {
            // Catching exceptions because this is not a critical application process for the current interaction with the user.
            // If it fails it just means the user has to close some documents when exiting Content Central.
            try
            {
                if (cdClient != null)
                    return cdClient.ReleaseDocumentMonitoring(fileName);

                return "";
            }
            catch (System.TimeoutException)
            {
                return "";
            }
        }

        /// <summary>
        /// The scope is disposed before the catch blocks run. Unlike UpdateDocument, a fault with
        /// an unlisted code isn't swallowed: control leaves the catch and reaches the
        /// ApplicationException below.
        /// </summary>
        public CheckOutDocumentResult CheckOutDocument(Guid documentId)
        {
            try
            {
                using (GetScope(ServiceType.Web))
                {
                    return webClient.CheckOutDocument(documentId, webClient.GetAuthenticatedUserId());
                }
            }
            catch (System.ServiceModel.FaultException<CCWebServiceFaultException> ex)
            {
                switch (ex.Detail.errorcode)
                {
                    case CCWebServiceFaults.UNKNOWN_DESTINATION_TYPE:
                    case CCWebServiceFaults.UNKNOWN_PROCESSING_TYPE:
                    case CCWebServiceFaults.DOCUMENT_TOKEN_IS_INVALID:
                    case CCWebServiceFaults.FILES_NOT_FOUND:
                    case CCWebServiceFaults.FILE_NAME_ERROR:
                    case CCWebServiceFaults.DOCUMENT_COUNT_INCORRECT:
                    case CCWebServiceFaults.UNKNOWN:
                        throw;
                    case CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST:
                        throw new DocumentIdNotFoundException(documentId);
                }
            }
            catch (System.ServiceModel.CommunicationException)
            {
                throw;
            }

            // Reached only after a web-service fault with an unlisted code, since a successful
            // call returns inside the try.
            throw new ApplicationException("An unknown error has occurred while attempting to check out this document");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each URI property returns an empty string when its client is null, otherwise the
        /// absolute URI of the endpoint the client was built with.
        /// </summary>
        public string CCTransferServiceUri
        {
            get
            {
                if (transferClient == null)
                    return "";

                return transferClient.InnerChannel.RemoteAddress.Uri.AbsoluteUri;
            }
        }

        public string CCWebServiceUri
        {
            get
            {
                if (webClient == null)
                    return "";

                return webClient.InnerChannel.RemoteAddress.Uri.AbsoluteUri; ;
            }
        }

        public string CDServiceUri
        {
            get
            {
                if (cdClient == null)
                    return "";

                return cdClient.InnerChannel.RemoteAddress.Uri.AbsoluteUri; ;
            }
        }

        /// <summary>
        /// Called without GetScope, so no RequesterCredentials header is added. Any exception,
        /// including a null webClient, yields a one-item list holding placeholder text instead of
        /// domain names.
        /// </summary>
        public List<string> ActiveDomains
        {
            get
            {
                try
                {
                    return webClient.GetActiveDomains().ToList();
                }
                catch (Exception ex)
                {
                    return new List<string>() { "{Unable to get domains}" };
                }
            }
        }
        #endregion


        #region private methods
        /// <summary>
        /// OperationContextScope makes the channel's context current, so the header has to be added
        /// after the scope is created. Disposing the scope in the caller's using block restores the
        /// previous context. The branches are duplicated because each service has its own generated
        /// RequesterCredentials type. The default branch returns null, which a using statement
        /// accepts.
        /// </summary>
        private OperationContextScope GetScope(ServiceType serviceType)
        {
            OperationContextScope scope;

            switch (serviceType)
            {
                case ServiceType.Transfer:
                    CCTransferService.RequesterCredentials transferRc = new CCTransferService.RequesterCredentials();
                    transferRc.Domain = settings.Domain;
                    transferRc.Username = settings.UserName;
                    transferRc.Password = settings.Password;

                    scope = new OperationContextScope(transferClient.InnerChannel);

                    MessageHeader<CCTransferService.RequesterCredentials> transferMhRC = new MessageHeader<CCTransferService.RequesterCredentials>(transferRc);
                    // Both services get the header under the same name, RequesterCredentials, in
                    // DATACONTRACTNAMESPACE.
                    System.ServiceModel.Channels.MessageHeader transferTypedRC = transferMhRC.GetUntypedHeader("RequesterCredentials", DATACONTRACTNAMESPACE);
                    OperationContext.Current.OutgoingMessageHeaders.Add(transferTypedRC);

                    break;
                case ServiceType.Web:
                    CCWebService.RequesterCredentials webRc = new CCWebService.RequesterCredentials();
                    webRc.Domain = settings.Domain;
                    webRc.Username = settings.UserName;
                    webRc.Password = settings.Password;

                    scope = new OperationContextScope(webClient.InnerChannel);

                    MessageHeader<CCWebService.RequesterCredentials> webMhRC = new MessageHeader<CCWebService.RequesterCredentials>(webRc);
                    System.ServiceModel.Channels.MessageHeader webTypedRC = webMhRC.GetUntypedHeader("RequesterCredentials", DATACONTRACTNAMESPACE);
                    OperationContext.Current.OutgoingMessageHeaders.Add(webTypedRC);

                    break;
                default:
                    scope = null;
                    break;
            }

            return scope;
        }

        private CCTransferServiceClient CreateCCTransferServiceClient()
        {
            // Streamed mode sends large files without buffering the whole message body in memory.
            return new CCTransferServiceClient(CreateBasicHttpBinding(settings.TransferServiceUrl, TransferMode.Streamed), new EndpointAddress(settings.TransferServiceUrl));
        }

        private CCWebServiceClient CreateCCWebServiceClient()
        {
            return new CCWebServiceClient(CreateBasicHttpBinding(settings.WebServiceUrl, TransferMode.Buffered), new EndpointAddress(settings.WebServiceUrl));
        }

        public static BasicHttpBinding CreateBasicHttpBinding(string httpUri, TransferMode transferMode)
        {
            return new BasicHttpBinding
            {
                Security =
                {
                    Mode = new Uri(httpUri).Scheme == "https"
                        ? BasicHttpSecurityMode.Transport
                        : BasicHttpSecurityMode.None,

                    Transport =
                    {
                        ClientCredentialType = HttpClientCredentialType.None
                    }
                },

                MessageEncoding = transferMode == TransferMode.Streamed
                    ? WSMessageEncoding.Mtom
                    : WSMessageEncoding.Text,

                TransferMode = transferMode,

                ReaderQuotas =
                {
                    MaxArrayLength = int.MaxValue,
                    MaxDepth = int.MaxValue,
                    MaxStringContentLength = int.MaxValue
                },

                MaxBufferSize = int.MaxValue,

                MaxReceivedMessageSize = transferMode == TransferMode.Streamed
                    ? long.MaxValue
                    : int.MaxValue,

                ReceiveTimeout = TimeSpan.FromHours(24),
                SendTimeout = TimeSpan.FromHours(24)
            };
        }
        #endregion
    }
}
