/*
 * Drives OfficeConnector through delegates that record its calls into test fields. SetButtonUpload
 * appends each offered upload type to a list, and the document-id delegates share one nullable
 * field that stands for the document's link. The first test activates the same document twice,
 * changing its file name in between. The second test hosts a Content Director double on a loopback
 * port and names it in service_url.txt. OpenDocument can then ask that double which document id
 * belongs to the opened file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace Dravobex.ContentCentral.OfficeIntegration.Display.Tests
{
    /// <summary>
    /// The host-facing rules of OfficeConnector that need no window: which upload button a
    /// document gets, and linking a document Content Director handed out. The connector is wired
    /// to a pretend Office document through its delegates. (The connector checks its settings on
    /// a background worker that may still read the profile folder when a test ends, so the folder
    /// is left in the temp directory.)
    /// </summary>
    public class OfficeConnectorTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets a fresh, uniquely named
        /// profile folder.
        /// </summary>
        private readonly string userProfile = Path.Combine(Path.GetTempPath(), "koi-display-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<OfficeConnector.UploadTypes> uploadButtons = new List<OfficeConnector.UploadTypes>();
        private Guid? documentId;
        private string fileName;

        public OfficeConnectorTests()
        {
            Directory.CreateDirectory(userProfile);
            // USERPROFILE is process-wide. The connector's settings and the service_url.txt
            // written below are found beneath this folder for the rest of the test run.
            Environment.SetEnvironmentVariable("USERPROFILE", userProfile);
        }

        /// <summary>
        /// The document-id delegates all read or write the single documentId field, so a link set
        /// or removed by the connector shows up in the asserts. GetActiveDocumentCount always
        /// reports one open document.
        /// </summary>
        private OfficeConnector CreateConnector()
        {
            return new OfficeConnector
            {
                SetButtonEnabled = enabled => { },
                SetButtonUpload = type => uploadButtons.Add(type),
                SetDocumentId = id => documentId = id,
                RemoveDocumentId = () => documentId = null,
                GetDocumentControlId = () => documentId,
                GetActiveDocumentCount = () => 1,
                GetFileName = () => fileName
            };
        }

        [Fact]
        public void ActivateDocumentOffersUpdateOnlyForALinkedSavedDocument()
        {
            OfficeConnector connector = CreateConnector();

            // A saved file with an extension and an existing link gets the ExistingDocument upload
            // button on activation.
            fileName = "/docs/Budget.xlsx";
            documentId = Guid.NewGuid();
            connector.ActivateDocument();

            // A linked document with no extension was made from a template: its link is dropped.
            fileName = "Budget1";
            // Activating again with a file name that has no extension makes the connector offer
            // NewDocument and call RemoveDocumentId.
            connector.ActivateDocument();

            // The list records every SetButtonUpload call in order, one per activation.
            Assert.Equal(new[] { OfficeConnector.UploadTypes.ExistingDocument, OfficeConnector.UploadTypes.NewDocument }, uploadButtons.ToArray());
            Assert.Null(documentId);
        }

        /// <summary>
        /// Mirrors the Content Director contract's name and namespace, because WCF builds the
        /// operation's action and message element names from them. A mismatch would make the
        /// connector's call fail.
        /// </summary>
        [ServiceContract(Name = "ICCContentDirectorService", Namespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/")]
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

        /// <summary>
        /// Content Director watching one file, opened from the document with DocumentId.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        public class ContentDirector : ICCContentDirectorService
        {
            /// <summary>
            /// Static, so the test can compare the connector's stored link against the same value
            /// the service hands out.
            /// </summary>
            public static readonly Guid DocumentId = Guid.NewGuid();

            public ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoring(ReleaseDocumentMonitoringRequest req)
            {
                // Only this exact path gets the id. Any other document name gets an empty string.
                return new ReleaseDocumentMonitoringResponse { DocumentId = req.DocumentName == "/docs/Contract.docx" ? DocumentId.ToString() : "" };
            }
        }

        [Fact]
        public void OpenDocumentLinksTheDocumentContentDirectorOpened()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped again only
            // to free that port for the service host.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ContentCentral/ContentDirector";
            listener.Stop();
            var host = new ServiceHost(new ContentDirector());
            host.AddServiceEndpoint(typeof(ICCContentDirectorService), new BasicHttpBinding(), url);
            host.Open();
            // The connector finds the Content Director endpoint through service_url.txt at this
            // path under the profile folder.
            string helperDir = Path.Combine(userProfile, @"Dravobex\Content Central\Content Director");
            Directory.CreateDirectory(helperDir);
            File.WriteAllText(Path.Combine(helperDir, "service_url.txt"), url);
            // Persists settings with a RootURL into the test profile before the connector opens
            // the document.
            new KoiSettings { RootURL = "http://127.0.0.1:1/" }.Persist();
            try
            {
                fileName = "/docs/Contract.docx";
                // OpenDocument sends "/docs/Contract.docx" to the hosted double, stores the id it
                // gets back through SetDocumentId, and offers ExistingDocument.
                CreateConnector().OpenDocument();

                Assert.Equal(ContentDirector.DocumentId, documentId);
                Assert.Equal(new[] { OfficeConnector.UploadTypes.ExistingDocument }, uploadButtons.ToArray());
            }
            finally
            {
                // Abort shuts the host down at once without waiting for open sessions, so the test
                // ends even if a call is still pending.
                host.Abort();
            }
        }
    }
}
