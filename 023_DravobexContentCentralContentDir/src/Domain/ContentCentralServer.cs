/*
 * Wraps the content server's version, web and transfer services behind one object, built from
 * either domain credentials or a user id with an optional authentication token. These are handed
 * to a proxy factory that creates every client. Each public method creates a fresh client, makes
 * its calls and closes the client on success; on any exception it logs through
 * Program.WriteLogEntry, aborts the client and rethrows. Get, check-out, undo and download first
 * ask the server for the authenticated user id and put it into the request. Downloads stream into
 * a temp file with progress and cancel callbacks, and check-ins stream a local file up.
 */
using Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients;
using Dravobex.ContentCentral.OfficeIntegration.CCTransferService;
using Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients.CCVersionService;
using Dravobex.ContentCentral.OfficeIntegration.CCVersionService;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Dravobex.ContentCentral.ContentDirector.Domain
{
    public class ContentCentralServer
    {
        /* --------------------------------------------------------------------------------------- */

        #region Attributes

        private WebServiceProxyFactory _proxyFactory;

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Constructor Functions

        public ContentCentralServer(
            CCServerInfo serverInfo,
            string domain,
            string username,
            string password)
        {
            CCServerInfo = serverInfo;

            // This credential set leaves AuthenticationToken null, since only the user-id
            // constructor assigns it.
            _proxyFactory = new WebServiceProxyFactory(
                CCServerInfo,
                domain,
                username,
                password);
        }

        /// <summary>
        /// Chains to the token constructor with a null token.
        /// </summary>
        public ContentCentralServer(CCServerInfo serverInfo, Guid userId)
            : this(serverInfo, userId, null) { }

        public ContentCentralServer(CCServerInfo serverInfo, Guid userId, string authenticationToken)
        {
            CCServerInfo = serverInfo;
            AuthenticationToken = authenticationToken;

            _proxyFactory = new WebServiceProxyFactory(
                CCServerInfo,
                userId,
                authenticationToken);
        }

        /// <summary>
        /// Only BaseUrl is set on the new CCServerInfo; the user id and token come straight from
        /// what the local document stored.
        /// </summary>
        public static ContentCentralServer Create(LocalDocument localDoc)
        {
            return new ContentCentralServer(
                new CCServerInfo { BaseUrl = localDoc.ServerBaseUrl },
                localDoc.UserId,
                localDoc.AuthenticationToken);
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Public ReadOnly Properties

        public CCServerInfo CCServerInfo { get; private set; }
        public string AuthenticationToken { get; private set; }

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Public Functions

        public GetVersionInfoResponse CheckForUpdate()
        {
            // Declared outside the try so the catch can tell whether the factory created a client;
            // null means there is nothing to abort.
            CCVersionServiceClient client = null;

            try
            {
                client = _proxyFactory.CreateCCVersionServiceClient();

                GetVersionInfoRequest request = new GetVersionInfoRequest
                {
                    Product = Product.ContentDirector
                };

                GetVersionInfoResponse getVersionInfoResponse =
                    client.GetVersionInfo(request);

                client.Close();

                return getVersionInfoResponse;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                // Abort rather than Close: Close on a faulted WCF channel throws, while Abort
                // tears it down at once. The bare throw keeps the original stack trace after
                // logging.
                if (client != null) { client.Abort(); } throw;
            }
        }

        public Document GetDocument(Guid docId)
        {
            CCWebServiceClient client = null;

            try
            {
                client = _proxyFactory.CreateCCWebServiceClient();

                var getUserIdRequest = new OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest();
                // The caller's id comes from the server's answer on the same client rather than
                // from any locally held id, at the cost of one extra round trip.
                var getUserIdResponse = ((ICCWebService)client).GetAuthenticatedUserId(getUserIdRequest);

                GetDocumentRequest request = new GetDocumentRequest(docId, getUserIdResponse.Id);

                Document document = ((ICCWebService)client).GetDocument(request).Document;

                client.Close();

                return document;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                if (client != null) { client.Abort(); } throw;
            }
        }

        public CheckOutDocumentResult CheckOutDocument(Guid docId)
        {
            CCWebServiceClient client = null;

            try
            {
                client = _proxyFactory.CreateCCWebServiceClient();

                var getUserIdRequest = new OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest();
                var getUserIdResponse = ((ICCWebService)client).GetAuthenticatedUserId(getUserIdRequest);

                CheckOutDocumentRequest request = new CheckOutDocumentRequest(docId, getUserIdResponse.Id);

                var response = ((ICCWebService)client).CheckOutDocument(request);

                client.Close();

                // Only the result code is returned, and a non-success code is not turned into an
                // exception here, so callers must check it.
                return response.Result;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                if (client != null) { client.Abort(); } throw;
            }
        }

        public UndoCheckOutDocumentResult UndoCheckOutDocument(Guid docId)
        {
            CCWebServiceClient client = null;

            try
            {
                client = _proxyFactory.CreateCCWebServiceClient();

                var getUserIdRequest = new OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest();
                var getUserIdResponse = ((ICCWebService)client).GetAuthenticatedUserId(getUserIdRequest);

                UndoCheckOutDocumentRequest request = new UndoCheckOutDocumentRequest(docId, getUserIdResponse.Id);

                var response = ((ICCWebService)client).UndoCheckOutDocument(request);

                client.Close();

                return response.Result;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                if (client != null) { client.Abort(); } throw;
            }
        }

        public DownloadDocumentResult DownloadDocument(
            Guid docId,
            out string tempFilePath,
            Action<int> reportProgress,
            Func<bool> checkForCancel)
        {
            // Null callbacks become no-ops so the copy loop can invoke them without checks.
            if (reportProgress == null)
                reportProgress = (i) => { };
            if (checkForCancel == null)
                checkForCancel = () => { return false; };

            CCTransferServiceClient client = null;

            try
            {
                client = _proxyFactory.CreateCCTransferServiceClient();

                var getUserIdRequest = new OfficeIntegration.CCTransferService.GetAuthenticatedUserIdRequest();
                var getUserIdResponse = ((ICCTransferService)client).GetAuthenticatedUserId(getUserIdRequest);

                // Create the temp file that will contain the data. We'll then save the bytes from the server
                // to the temp file.
                tempFilePath = Path.GetTempFileName();

                var request = new DownloadDocumentRequest(docId, getUserIdResponse.Id);
                var responseWithStream = ((ICCTransferService)client).DownloadDocument(request);

                DownloadDocumentResult result;

                try
                {
                    result = responseWithStream.DownloadDocumentResponseInfo.Result;
                    int lastReportedPercent = 0;
                    long totalReadLength = 0;
                    bool cancelRequested = false;

                    // On any other result, the temp file created by GetTempFileName stays empty
                    // and its path is still handed back through tempFilePath.
                    if (result == DownloadDocumentResult.Success)
                    {
                        // Get the data
                        using (FileStream fsWrite = new FileStream(tempFilePath, FileMode.Create,
                            FileAccess.ReadWrite, FileShare.Read))
                        {
                            int bytesRead;
                            int bytesToRead = 4096;

                            byte[] buffer = new byte[bytesToRead];

                            // Read returns up to 4096 bytes and returns 0 only at the end of the
                            // stream; shorter reads are normal, and only bytesRead bytes are
                            // written.
                            while ((bytesRead = responseWithStream.Data.Read(buffer,
                                /* Byte array offset (index at which to write first read byte) */ 0,
                                bytesToRead)) > 0)
                            {
                                fsWrite.Write(buffer, 0, bytesRead);
                                totalReadLength += bytesRead;

                                // This is the rounded share of the server-reported length. For a
                                // length of 10000, 4096 bytes give 40.96 + 0.5, which truncates to
                                // 41; 8192 bytes give 82; and 10000 give 100.
                                int percent = (int)(((float)totalReadLength * 100f /
                                    responseWithStream.DownloadDocumentResponseInfo.Length) + 0.5f);
                                // Reporting only on an increase limits callbacks to about one per
                                // percent instead of one per buffer; the final 100 report after
                                // the loop can repeat a 100 already sent.
                                if (percent > lastReportedPercent)
                                {
                                    lastReportedPercent = percent;
                                    reportProgress.Invoke(lastReportedPercent);
                                }

                                // Check for cancel
                                if (checkForCancel.Invoke()) { cancelRequested = true; break; }
                            }

                            // If a cancel wasn't requested, send one last report at 100%
                            if (!cancelRequested) { reportProgress.Invoke(100); }
                        }
                    }
                }
                finally
                {
                    // The finally closes the response stream even if a write or a callback throws,
                    // before the client is closed or aborted.
                    responseWithStream.Data.Close();
                }

                client.Close();

                // After a cancel the result is still Success and the temp file holds only the
                // bytes read so far, so the caller must track its own cancel request.
                return result;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                if (client != null) { client.Abort(); } throw;
            }
        }

        public void CheckInDocument(
            Guid docId,
            string filePath,
            Action<int> reportProgress,
            Func<bool> checkForCancel)
        {
            if (reportProgress == null)
            {
                reportProgress = (i) => { };
            }
            if (checkForCancel == null)
            {
                checkForCancel = () => { return false; };
            }

            CCTransferServiceClient client = null;
            try
            {
                client = _proxyFactory.CreateCCTransferServiceClient();

                var getUserIdRequest = new OfficeIntegration.CCTransferService.GetAuthenticatedUserIdRequest();
                ((ICCTransferService)client).GetAuthenticatedUserId(getUserIdRequest);

                var request = new CheckInDocumentRequest();
                request.CheckInDocumentRequestInfo = new CheckInDocumentRequestInfo();
                request.CheckInDocumentRequestInfo.DocumentId = docId;
                // Length is taken from the file on disk before the stream is opened, and Name is
                // the bare file name without folders.
                request.CheckInDocumentRequestInfo.Length = new FileInfo(filePath).Length;
                request.CheckInDocumentRequestInfo.Name = Path.GetFileName(filePath);

                // FileShare.ReadWrite lets this open succeed while another process still holds the
                // file open for writing.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite))
                {
                    // The using keeps the file open until CheckInDocument returns and disposes it
                    // even if the call throws.
                    request.Data = fileStream;
                    ((ICCTransferService)client).CheckInDocument(request);
                }

                client.Close();
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                if (client != null) { client.Abort(); } throw;
            }
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */
    }
}
