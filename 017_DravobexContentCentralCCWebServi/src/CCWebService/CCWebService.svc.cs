using System;
using System.Linq;
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.IO;
using System.Web;

using EntitySpaces.Core;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService;
using Dravobex.NetExt.IO;

using Dravobex.ContentCentral.BusinessObjects;


namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService
{
    /// <summary>
    /// PerCall gives each request a fresh instance, so fields inherited from CCServiceBase such as
    /// AuthenticatedUser and OperationUser belong to one call only and are never shared between
    /// requests. MaxItemsInObjectGraph is set to int.MaxValue so that large response graphs, such
    /// as field lists with many choices, are not cut off by the serializer's item limit. Methods
    /// without their own CCServiceBehavior attribute use the class-level behavior, which
    /// authenticates the caller before the method body runs.
    /// </summary>
    [ServiceBehavior(
        Name = "CCWebService",
        Namespace = "http://www.vendor.example/services/ContentCentral/2010/01/01/CCWebService/",
        InstanceContextMode = InstanceContextMode.PerCall,
        MaxItemsInObjectGraph = 2147483647)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [CCServiceBehavior]
    public class CCWebService : CCServiceBase, ICCWebService
    {

        #region Constructor

        /// <summary>
        /// Holds no setup of its own; all per-request state comes from the base class and the
        /// service behavior.
        /// </summary>
        public CCWebService()
        {
            return;
        }

        #endregion Constructor


        #region Public Methods

        /// <summary>
        /// Authentication and the SQL test are both turned off here, because a preflight request
        /// carries no credentials.
        /// </summary>
        [CCServiceBehavior(Authenticate = false, TestSql = false)]
        public void HandleCorsPreflightOptions()
        {
            // This method is intentionally left empty - it allows all Web methods to set all required "Access-Control-Allow-..." headers
            return;
        }

        /// <summary>
        /// With Authenticate = false the caller's own session is not checked; the request body
        /// alone supplies the credentials that are tested.
        /// </summary>
        [CCServiceBehavior(Authenticate = false)]
        public TestCredentialsResponse TestCredentials(TestCredentialsRequest req)
        {
            // A result other than Success leaves the response at its defaults: CredentialsValid
            // stays false and UserId stays unset.
            AuthenticationResult authResult = BusinessObjects.User.Authenticate(
                req.Credentials.Domain, req.Credentials.Username, req.Credentials.Password);

            TestCredentialsResponse response = new TestCredentialsResponse();
            if (authResult == AuthenticationResult.Success)
            {
                response.CredentialsValid = true;
                // GetId returns a nullable ID; it is read with .Value only after authentication
                // succeeded, so the user is expected to exist at this point.
                response.UserId = BusinessObjects.User.GetId(
                    req.Credentials.Domain, req.Credentials.Username).Value;
            }


            return response;
        }


        /// <summary>
        /// Tests credentials for the other authentication path handled by CCOperationInvoker,
        /// rather than by domain user name and password.
        /// </summary>
        [CCServiceBehavior(Authenticate = false)]
        public TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest req)
        {
            User user;
            // Every exception from the authentication call, whatever its cause, is treated the
            // same as a failed login, so the caller only ever sees true or false.
            try
            {
                user = CCOperationInvoker.AuthenticateContentDirectorCredentials(req.Credentials);
            }
            catch
            {
                user = null;
            }

            return new TestContentDirectorCredentialsResponse()
            {
                CredentialsValid = (user != null)
            };
        }

        /// <summary>
        /// Open to unauthenticated callers, since the client needs the nonce before it can build
        /// credentials for the authentication path tested above.
        /// </summary>
        [CCServiceBehavior(Authenticate = false)]
        public GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(
                GetContentDirectorAuthenticationNonceRequest req)
        {
            // A fresh GUID string is used as the nonce value, and it is saved before it is
            // returned, so the record exists in storage by the time the client can present it.
            ContentDirectorAuthenticationNonce nonce = new ContentDirectorAuthenticationNonce();
            nonce.Nonce = Guid.NewGuid().ToString();
            nonce.Save();

            return new GetContentDirectorAuthenticationNonceResponse()
            {
                Nonce = nonce.Nonce
            };
        }

        /// <summary>
        /// Reports the ID of the user whom the service behavior authenticated for this call; no
        /// request fields are read.
        /// </summary>
        public GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest req)
        {
            return new GetAuthenticatedUserIdResponse()
            {
                Id = this.AuthenticatedUser.Id.Value
            };
        }

        /// <summary>
        /// Only administrators may map an Active Directory ID to a user ID; other callers get a
        /// USER_PASSTHROUGH_ERROR fault before any lookup runs.
        /// </summary>
        public GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(
            GetUserIdForPassthroughActiveDirectoryUserRequest req)
        {
            if (this.AuthenticatedUser.IsAdministrator() == false)
            {
                throw new FaultException<CCWebServiceFaultException> (
                    new CCWebServiceFaultException ()
                    {
                        details = "Authenticated user must be an administrator for Active-Directory passthrough.",
                        message = "Authenticated user must be an administrator for Active-Directory passthrough.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Authenticated user must be an administrator for Active-Directory passthrough.");
            }
            
            User user = new User ();
            // An unknown Active Directory ID produces a fault rather than an empty ID, so a
            // successful response always holds a loaded user's ID.
            if (user.LoadByActiveDirectoryId(req.ActiveDirectoryId) == false)
            {
                throw new FaultException<CCWebServiceFaultException> (
                    new CCWebServiceFaultException ()
                    {
                        details = "Cannot load Active Directory passthrough user.",
                        message = "Cannot load Active Directory passthrough user.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Cannot load Active Directory passthrough user.");
            }
            
            return new GetUserIdForPassthroughActiveDirectoryUserResponse ()
            {
                Id = user.Id.Value
            };
        }

        /// <summary>
        /// The administrator check comes first and reuses the USER_PASSTHROUGH_ERROR code; billing
        /// errors themselves are reported later under ENABLEBILLING_ERROR.
        /// </summary>
        public EnableBillingResponse EnableBilling(EnableBillingRequest req)
        {
            if (this.AuthenticatedUser.IsAdministrator() == false)
            {
                throw new FaultException<CCWebServiceFaultException> (
                    new CCWebServiceFaultException ()
                    {
                        details = "Authenticated user must be an administrator for enabling billing.",
                        message = "Authenticated user must be an administrator for enabling billing.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Authenticated user must be an administrator for enabling billing.");
            }

            BusinessObjects.BillingManager bilMgr = new BusinessObjects.BillingManager ();
            // This instance is overwritten by the out parameter of EnableBilling below.
            BusinessObjects.SubscriptionAccount subAcct = new BusinessObjects.SubscriptionAccount ();
            // Errors are passed back through the callback, which rethrows them as a fault carrying
            // the inner exception's message in details. Because the fault leaves the method from
            // inside the callback, reaching the return below means no error was reported, and
            // IsEnabled is then set to true whatever req.Enable asked for.
            bilMgr.EnableBilling(req.Enable, req.Email, req.SyncAdmin,
                out subAcct,
                ex =>
                {
                    throw new FaultException<CCWebServiceFaultException>(
                        new CCWebServiceFaultException()
                        {
                            message = "Cannot enable billing.",
                            details = ex.Message,
                            errorcode = CCWebServiceFaults.ENABLEBILLING_ERROR
                        },
                        "Cannot enable billing."
                    );
                }
            );

            return new EnableBillingResponse ()
            {
                IsEnabled = true
            };
        }

        /// <summary>
        /// Rebinds the stored QBO integration to the token data in the caller's app-connect package
        /// and refreshes cached field data; only administrators may call it.
        /// </summary>
        public SetupExistingQBOIntegrationResponse SetupExistingQBOIntegration(SetupExistingQBOIntegrationRequest req)
        {
            // IsComplete starts false and is set true only after the try block ends without an
            // exception.
            SetupExistingQBOIntegrationResponse response = new SetupExistingQBOIntegrationResponse() { IsComplete = false };

            if (this.AuthenticatedUser.IsAdministrator() == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "Authenticated user must be an administrator for configuring existing QuickBooks Online integration.",
                        message = "Authenticated user must be an administrator for configuring existing QuickBooks Online integration.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Authenticated user must be an administrator for configuring existing QuickBooks Online integration.");
            }

            try
            {
                IntegrationApplicationCollection iacApps = new IntegrationApplicationCollection();
                // When no application of this type is configured, the block is skipped and the
                // method still reports IsComplete = true. When several are loaded, only the first,
                // iacApps[0], is updated.
                if (iacApps.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksOnline))
                {
                    // The token data must be replaced before the cache refresh below, because the
                    // refresh uses the integration's credentials.
                    BusinessObjects.Integration.QuickBooksOnline.OverrideTokenDataWithAppConnectData (iacApps[0], req.AppConnectPackage_Secured);
                    
                    DocTypeFieldCollection dtfcQboFields = new DocTypeFieldCollection ();
                    dtfcQboFields.LoadQuickBooksOnlineFieldsByIntegrationApplication (iacApps[0].Id.Value);
                    
                    foreach (DocTypeField dtf in dtfcQboFields)
                    {
                        // Fields that come from a global field are skipped; only fields defined
                        // directly on a doc type have their own cache refreshed here.
                        if (dtf.FromGlobalField == false)
                        {
                            DocTypeField.RefreshQuickBooksOnlineCacheForFieldList (dtf.IntegrationDataSource.Value, dtf.Id.Value,
                                dtf.IntegrationDataSource.Value);
                        }
                    }

                    // Setting the user's external identifier is optional: any failure here is
                    // ignored and does not stop the integration update from being reported
                    // complete.
                    try
                    {
                        BusinessObjects.Integration.QuickBooksOnline.SetUserExternalIdentifierFromAppConnectData(
                            this.AuthenticatedUser.Id.Value, req.AppConnectPackage_Secured);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                string strError = "Could not update existing QuickBooks Online integration. Reason: ";
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = strError + ex.Message,
                        message = strError + ex.Message,
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    strError + ex.Message);
            }

            response.IsComplete = true;
            return response;
        }

        /// <summary>
        /// Changes the IIS site binding hostname indirectly, by queuing a workflow task and waiting
        /// for it to finish; only administrators may call it.
        /// </summary>
        public SetIISBindingForHostnameResponse SetIISBindingForHostname(SetIISBindingForHostnameRequest req)
        {
            if (this.AuthenticatedUser.IsAdministrator() == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "Authenticated user must be an administrator for updating IIS site binding.",
                        message = "Authenticated user must be an administrator for updating IIS site binding.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Authenticated user must be an administrator for updating IIS site binding.");
            }

            // Stays null unless the completed task returns an error message; IsComplete in the
            // response is true exactly when this ends up null or empty.
            string outputErrorMessage = null;
            WorkflowServiceTask st = new WorkflowServiceTask();
            try
            {
                st.TaskEnum = WorkflowServiceTask.TaskType.SetIISSiteBindingHostname;

                var request = new WorkflowServiceTask.SetIISSiteBindingHostnameRequest()
                {
                    Hostname = req.Hostname
                };
                // The request object is serialized to XML and stored on the task row; the process
                // that runs the task reads it from there.
                st.TaskRequest = WorkflowServiceTask.GetObjectAsXml(request);
                // Save assigns the task's ID, which the polling loop below needs in order to
                // reload the row.
                st.Save();

                var stId = st.Id.Value;
                var startTime = DateTime.Now; bool downloadComplete = false;
                // Polls about once per second for up to 30 seconds. Each pass uses a new entity
                // and reloads the row by primary key so that it sees the latest TaskComplete value
                // written by the other process. A missing row ends the wait at once with "Task not
                // found".
                do
                {
                    st = new WorkflowServiceTask();
                    if (st.LoadByPrimaryKey(stId) == false)
                    {
                        throw new Exception("Task not found");
                    }

                    if (st.TaskComplete.HasValue && st.TaskComplete.Value == true)
                    {
                        // If the result XML cannot be read, the task still counts as complete and
                        // outputErrorMessage stays null, so the response reports success.
                        try
                        {
                            WorkflowServiceTask.SetIISSiteBindingHostnameResponse ctResponse = WorkflowServiceTask.GetObjectFromXml<WorkflowServiceTask.SetIISSiteBindingHostnameResponse>(
                                st.TaskResult);
                            outputErrorMessage = ctResponse.ErrorMessage;
                        }
                        catch { }
                        downloadComplete = true;
                        break;
                    }

                    System.Threading.Thread.Sleep(1000);
                } while (startTime.AddSeconds(30) > DateTime.Now);

                // Reaching here without downloadComplete means 30 seconds passed without
                // completion; this becomes a fault through the catch below.
                if (downloadComplete == false)
                {
                    throw new Exception("Workflow task did not complete");
                }
            }
            catch (Exception ex)
            {
                string strError = string.Format(
                    "Could not set IIS site binding hostname. Exception: {0}",
                    ex.Message);
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = strError,
                        message = strError,
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    strError);
            }

            return new SetIISBindingForHostnameResponse()
            {
                IsComplete = string.IsNullOrEmpty(outputErrorMessage),
                OutputErrorMessage = outputErrorMessage
            };
        }

        /// <summary>
        /// Uses the same queue-and-poll pattern as SetIISBindingForHostname, with the protocol and
        /// port passed in the task request instead of a hostname.
        /// </summary>
        public RemoveIISBindingByProtocolAndPortResponse RemoveIISBindingByProtocolAndPort(RemoveIISBindingByProtocolAndPortRequest req)
        {
            if (this.AuthenticatedUser.IsAdministrator() == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "Authenticated user must be an administrator for updating IIS site binding.",
                        message = "Authenticated user must be an administrator for updating IIS site binding.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Authenticated user must be an administrator for updating IIS site binding.");
            }

            string outputErrorMessage = null;
            WorkflowServiceTask st = new WorkflowServiceTask();
            try
            {
                st.TaskEnum = WorkflowServiceTask.TaskType.RemoveIISSiteBindingByProtocolAndPort;

                var request = new WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortRequest()
                {
                    Protocol = req.Protocol,
                    Port = req.Port
                };
                st.TaskRequest = WorkflowServiceTask.GetObjectAsXml(request);
                st.Save();

                var stId = st.Id.Value;
                var startTime = DateTime.Now; bool downloadComplete = false;
                // Same one-second polling with a 30-second limit; only a row marked complete ends
                // the loop early.
                do
                {
                    st = new WorkflowServiceTask();
                    if (st.LoadByPrimaryKey(stId) == false)
                    {
                        throw new Exception("Task not found");
                    }

                    if (st.TaskComplete.HasValue && st.TaskComplete.Value == true)
                    {
                        // An unreadable result is ignored, leaving outputErrorMessage null and the
                        // response reporting IsComplete = true.
                        try
                        {
                            WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortResponse ctResponse = 
                                WorkflowServiceTask.GetObjectFromXml<WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortResponse>(
                                st.TaskResult);
                            outputErrorMessage = ctResponse.ErrorMessage;
                        }
                        catch { }
                        downloadComplete = true;
                        break;
                    }

                    System.Threading.Thread.Sleep(1000);
                } while (startTime.AddSeconds(30) > DateTime.Now);

                if (downloadComplete == false)
                {
                    throw new Exception("Workflow task did not complete");
                }
            }
            catch (Exception ex)
            {
                string strError = string.Format(
                    "Could not remove IIS site binding. Exception: {0}",
                    ex.Message);
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = strError,
                        message = strError,
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    strError);
            }

            return new RemoveIISBindingByProtocolAndPortResponse()
            {
                IsComplete = string.IsNullOrEmpty(outputErrorMessage),
                OutputErrorMessage = outputErrorMessage
            };
        }

        /// <summary>
        /// Queues an IIS SSL provisioning task and waits up to 60 seconds for it, twice as long as
        /// the binding tasks; only administrators may call it.
        /// </summary>
        public ProvisionSSLCertResponse ProvisionSSLCert(ProvisionSSLCertRequest req)
        {
            if (this.AuthenticatedUser.IsAdministrator() == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "Authenticated user must be an administrator for provisioning SSL certificate.",
                        message = "Authenticated user must be an administrator for provisioning SSL certificate.",
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    "Authenticated user must be an administrator for provisioning SSL certificate.");
            }

            // These are filled from the task result and are also added to the fault text when a
            // later step throws.
            string stdOutput = null;
            string stdError = null;
            WorkflowServiceTask st = new WorkflowServiceTask();
            try
            {
                st.TaskEnum = WorkflowServiceTask.TaskType.ProvisionSSLInIIS;

                // The notification address and the staging-environment flag are passed straight
                // through from the request to the task.
                var request = new WorkflowServiceTask.ProvisionSSLInIISRequest()
                {
                    RenewalNotificationEmailAddress = req.EmailAddressForNotifications,
                    UseStagingEnvironmentIfAvailable = req.UseStagingEnvironmentIfAvailable
                };
                st.TaskRequest = WorkflowServiceTask.GetObjectAsXml(request);
                st.Save();

                var stId = st.Id.Value;
                var startTime = DateTime.Now; bool downloadComplete = false;
                // Polls once per second until the task row is marked complete or 60 seconds have
                // passed since the task was saved.
                do
                {
                    st = new WorkflowServiceTask();
                    if (st.LoadByPrimaryKey(stId) == false)
                    {
                        throw new Exception("Task not found");
                    }

                    if (st.TaskComplete.HasValue && st.TaskComplete.Value == true)
                    {
                        try
                        {
                            WorkflowServiceTask.ProvisionSSLInIISResponse ctResponse = 
                                WorkflowServiceTask.GetObjectFromXml<WorkflowServiceTask.ProvisionSSLInIISResponse>(
                                st.TaskResult);
                            stdOutput = ctResponse.StdOutput;
                            stdError = ctResponse.StdError;
                        }
                        catch { }
                        downloadComplete = true;
                        break;
                    }

                    System.Threading.Thread.Sleep(1000);
                } while (startTime.AddSeconds(60) > DateTime.Now);

                if (downloadComplete == false)
                {
                    throw new Exception("Workflow task did not complete");
                }
            }
            catch (Exception ex)
            {
                // When the failure happens before the task completes, stdOutput and stdError are
                // still null and appear empty in the formatted message.
                string strError = string.Format(
                    "Could not provision SSL certificate. Exception: {0}; StdOutput: {1}; StdError: {2}",
                    ex.Message, stdOutput, stdError);
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = strError,
                        message = strError,
                        errorcode = CCWebServiceFaults.USER_PASSTHROUGH_ERROR,
                    },
                    strError);
            }

            // Success is judged only by the text of standard output: IsComplete is true when that
            // output does not contain the marker string checked here, and the full output is
            // returned either way.
            return new ProvisionSSLCertResponse()
            {
                IsComplete = (stdOutput.Contains("EROR") == false),
                Output = stdOutput
            };
        }

        /// <summary>
        /// Returns metadata for one document after confirming that the operation user may view it.
        /// </summary>
        public GetDocumentResponse GetDocument(GetDocumentRequest req)
        {
            GetDocumentResponse response = new GetDocumentResponse();

            Document d = new Document();
            // Existence is checked first, because the permission checks below need the document's
            // DocTypeId.
            if (d.LoadByPrimaryKey(req.DocumentId) == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "The specified document ID does not exist.",
                        message = "The specified document ID does not exist.",
                        errorcode = CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST,
                    },
                    "The specified document ID does not exist.");
            }

            // LoadOperationUser sets OperationUser for this call; the checks and queries below
            // read OperationUser, so this call must come before them.
            LoadOperationUser(req.UserId);
            VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId, d.DocTypeId.Value);
            // Permissions are unified for this exact document, so document-level settings can
            // change the result for the doc type; the two trailing null arguments are passed as
            // given.
            DocTypePermission unified = DocTypePermission.GetUnifiedPermissions(
                d.DocTypeId.Value, OperationUser.Id.Value, req.DocumentId,
                null, null);
            if (unified.AllowDocView.Value != true)
            {
                throw new Exception("The operation user does not have permission to view the specified document.");
            }

            // The length is read from the current major version's file on disk; when that file
            // does not exist, Length is reported as 0 rather than raising an error.
            string documentPath = d.CurrentVersionMajor.GetDocPath();

            DocumentVersion nextMinorVersion = new DocumentVersion ();
            // When no current minor version can be loaded, MinorVersionId is reported as
            // Guid.Empty and MinorVersionNumber as 0.
            if (nextMinorVersion.LoadCurrent(d.Id.Value) == false)
            {
                nextMinorVersion = null;
            }
            response.Document = new DataContracts.Document()
            {
                CatalogId = d.UpToDocTypeByDocTypeId.CatalogId.Value,
                CatalogName = d.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                CheckedOut = (d.DocumentCheckedOutCollectionByDocumentId.Count > 0),
                CheckedOutUserId = (d.DocumentCheckedOutCollectionByDocumentId.Count == 0) ? Guid.Empty :
                    d.DocumentCheckedOutCollectionByDocumentId[0].UserId.Value,
                DocTypeId = d.DocTypeId.Value,
                DocTypeName = d.UpToDocTypeByDocTypeId.Name,
                Id = d.Id.Value,
                Length = File.Exists(documentPath) ? new System.IO.FileInfo(documentPath).Length : 0,
                MajorVersionId = d.CurrentVersionMajor.Id.Value,
                MajorVersionNumber = d.CurrentVersionMajor.VersionMajor.Value,
                MinorVersionId = (nextMinorVersion == null) ? Guid.Empty : nextMinorVersion.Id.Value,
                MinorVersionNumber = (nextMinorVersion == null) ? 0 : nextMinorVersion.VersionMinor.Value,
                Name = d.CurrentVersionMajor.DocumentVersionFile.BaseName,
            };

            return response;
        }

        /// <summary>
        /// Maps the check-out availability to a result code and creates a check-out record only
        /// when availability is Yes.
        /// </summary>
        public CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest req)
        {
            CheckOutDocumentResponse response = new CheckOutDocumentResponse();

            Document d = new Document();
            if (d.LoadByPrimaryKey(req.DocumentId) == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "The specified document ID does not exist.",
                        message = "The specified document ID does not exist.",
                        errorcode = CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST,
                    },
                    "The specified document ID does not exist.");
            }

            LoadOperationUser(req.UserId);
            VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId, d.DocTypeId.Value);
            CheckOutAvailability checkOutAvailability =
                DocumentCheckedOut.GetCheckOutAvailability(
                    d.DocTypeId.Value, req.DocumentId, OperationUser.Id.Value);
            // A document already checked out by the same user is reported as Success without
            // adding a second record or a new version.
            switch (checkOutAvailability)
            {
                case CheckOutAvailability.CheckedOutByDifferentUser:
                    response.Result = DataContracts.CheckOutDocumentResult.CheckedOutByDifferentUser;
                    break;
                case CheckOutAvailability.CheckedOutBySameUser:
                    response.Result = DataContracts.CheckOutDocumentResult.Success;
                    break;
                case CheckOutAvailability.NoPermission:
                    response.Result = DataContracts.CheckOutDocumentResult.NoPermission;
                    break;
                case CheckOutAvailability.OnApprovalProcess:
                    response.Result = DataContracts.CheckOutDocumentResult.OnApprovalProcess;
                    break;
                case CheckOutAvailability.LimitReached:
                    response.Result = DataContracts.CheckOutDocumentResult.LimitReached;
                    break;
                case CheckOutAvailability.Yes:
                    {
                        // The check-out record, the CheckOut minor version and any workflow
                        // command are written in one transaction, so none of them is kept when a
                        // later step throws before Complete.
                        using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
                        {
                            DocumentCheckedOut doCheckedOut = new DocumentCheckedOut();
                            doCheckedOut.AddNew();
                            doCheckedOut.UserId = OperationUser.Id.Value;
                            doCheckedOut.DocumentId = req.DocumentId;
                            doCheckedOut.Save();

                            doCheckedOut.UpToDocumentByDocumentId.AddVersionMinor(
                                OperationUser.DomainUserName, DocumentVersion.ActionEnum.CheckOut, false);

                            // The workflow trigger is created only for the two enterprise
                            // editions; other editions skip workflow entirely.
                            if (Edition == BusinessObjects.Licensing.ContentCentralEdition.Enterprise ||
                                Edition == BusinessObjects.Licensing.ContentCentralEdition.NonProfitEnterprise)
                            {
                                BusinessObjects.DocType dt = new DocType ();
                                dt.LoadByPrimaryKey (d.DocTypeId.Value);

                                BusinessObjects.WorkflowTrigger.ContentCheckOut.DocType ccCheckOutTrigger =
                                    new BusinessObjects.WorkflowTrigger.ContentCheckOut.DocType(null, false);
                                var tdata = new Dictionary<string, string>();
                                // IDs are written with the "N" format, which gives 32 hex digits
                                // without hyphens.
                                tdata.Add("CatalogId", dt.CatalogId.Value.ToString("N"));
                                tdata.Add("DocTypeId", dt.Id.Value.ToString("N"));
                                tdata.Add("UserId", OperationUser.Id.Value.ToString("N"));

                                ccCheckOutTrigger.CreateServiceCommand (req.DocumentId, true, false, tdata);
                            }

                            ts.Complete();
                        }

                        // The audit log is written after the transaction and any failure in it,
                        // including a missing HTTP context, is ignored, so logging never undoes or
                        // fails a finished check-out.
                        try
                        {
                            LogEntry le = new LogEntry();
                            le.AddNew();

                            le.UserId = this.OperationUser.Id.Value;
                            le.DomainUserName = this.OperationUser.DomainUserName;
                            le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                            le.Action = BusinessObjects.LogEntry.ActionType.CheckOut.ToString();
                            le.DocumentPath = Document.GetDocPathByDocId(req.DocumentId);

                            le.Save();
                        }
                        catch { }

                        response.Result = DataContracts.CheckOutDocumentResult.Success;
                    }
                    break;
                // Guards against availability values not listed above, so a new value is not
                // reported as a silent success.
                default:
                    throw new Exception("An unknown error occurred.");
            }

            return response;
        }

        /// <summary>
        /// Undoes the operation user's own check-out; the request succeeds without change when the
        /// document is not checked out at all.
        /// </summary>
        public UndoCheckOutDocumentResponse UndoCheckOutDocument(UndoCheckOutDocumentRequest req)
        {
            UndoCheckOutDocumentResponse response = new UndoCheckOutDocumentResponse ();
            Document d = new Document();
            if (d.LoadByPrimaryKey(req.DocumentId) == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "The specified document ID does not exist.",
                        message = "The specified document ID does not exist.",
                        errorcode = CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST,
                    },
                    "The specified document ID does not exist.");
            }

            LoadOperationUser(req.UserId);
            VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId, d.DocTypeId.Value);
            DocumentCheckedOut dco = new DocumentCheckedOut();
            if (dco.LoadCustom(req.DocumentId) == false)
            {
                // No check-out record means there is nothing to undo, so the result is Success and
                // the call can be repeated safely.
                response.Result = DataContracts.UndoCheckOutDocumentResult.Success;
            }
            else if (dco.UserId.Value != OperationUser.Id.Value)
            {
                // Another user's check-out is left in place; a forced undo is needed to remove it.
                response.Result = DataContracts.UndoCheckOutDocumentResult.CheckedOutByDifferentUser;
            }
            else
            {
                // Calls the private helper with isForcedCheckIn false, so no forced check-in
                // notification is sent and the log records CheckInUndo.
                UndoCheckOutDocument(d, false);
                response.Result = DataContracts.UndoCheckOutDocumentResult.Success;
            }

            return response;
        }

        /// <summary>
        /// Removes any user's check-out of a document, provided the operation user has edit rights
        /// plus either administrator status or doc type admin rights.
        /// </summary>
        public ForceUndoCheckOutDocumentResponse ForceUndoCheckOutDocument(ForceUndoCheckOutDocumentRequest req)
        {
            Document d = new Document();
            if (d.LoadByPrimaryKey(req.DocumentId) == false)
            {
                throw new FaultException<CCWebServiceFaultException>(
                    new CCWebServiceFaultException()
                    {
                        details = "The specified document ID does not exist.",
                        message = "The specified document ID does not exist.",
                        errorcode = CCWebServiceFaults.DOCUMENT_ID_DOES_NOT_EXIST,
                    },
                    "The specified document ID does not exist.");
            }

            // Unlike the non-forced undo, this passes Guid.Empty instead of a user ID from the
            // request, then verifies against whatever OperationUser that produced.
            LoadOperationUser(System.Guid.Empty);
            VerifyAuthenticatedUserCanActOnBehalfOf(this.OperationUser.Id.Value, d.DocTypeId.Value);
            DocTypePermission unified = DocTypePermission.GetUnifiedPermissions(
                d.DocTypeId.Value, OperationUser.Id.Value,
                req.DocumentId, null, null);
            // Both conditions must hold: AllowDocEdit is required, and in addition the user must
            // be an administrator or have AllowDocTypeAdmin. An editor who is neither is refused.
            if (unified.AllowDocEdit.Value != true || (this.OperationUser.IsAdministrator () == false &&
                unified.AllowDocTypeAdmin.Value != true))
            {
                throw new Exception("The operation user does not have permission to undo the check-out of the specified document.");
            }

            DocumentCheckedOut dco = new DocumentCheckedOut();
            // Both branches return an empty response; the difference is only whether the helper
            // runs, and the helper loads the record again itself.
            if (dco.LoadCustom(req.DocumentId) == false)
            {
                return new ForceUndoCheckOutDocumentResponse ();
            }
            else
            {
                UndoCheckOutDocument(d, true);
                return new ForceUndoCheckOutDocumentResponse ();
            }
        }

        #endregion Public Methods

        #region User Operations

        /// <summary>
        /// Lists catalogs the operation user belongs to, filtered by the requested doc type
        /// permission, each with its default doc type.
        /// </summary>
        public GetCatalogsByPermissionResponse GetCatalogsByPermission(GetCatalogsByPermissionRequest req)
        {
            GetCatalogsByPermissionResponse response = new GetCatalogsByPermissionResponse();

            LoadOperationUser(req.UserId);
            VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId);

            CatalogCollection catCol = new CatalogCollection();
            // The permission enum is passed by name as a string; the final false argument is
            // passed through as given.
            catCol.LoadCatalogsByMembershipAndOptionalPermission(this.OperationUser,
                req.DocTypePermission.ToString(),
                false);
            // Each catalog's default doc type is loaded before the projection below, because the
            // projection reads its fields.
            foreach (Catalog cat in catCol)
            {
                cat.DefaultDocType.LoadByPrimaryKey(cat.DefaultDocTypeId.Value);
            }

            // Each default doc type is reported with the catalog's own name as CatalogName.
            response.Catalogs = (from Catalog x in catCol
                                select new DataContracts.Catalog ()
                                {
                                    Description = x.Description,
                                    Id = x.Id.Value,
                                    Name = x.Name,
                                    DefaultDocType = new DataContracts.DocType ()
                                    {
                                        CatalogId = x.DefaultDocType.CatalogId.Value,
                                        CatalogName = x.Name,
                                        Description = x.DefaultDocType.Description,
                                        Id = x.DefaultDocType.Id.Value,
                                        Name = x.DefaultDocType.Name
                                    }
                                });

            return response;
        }

        /// <summary>
        /// Lists doc types in one catalog on which the given user has the requested permission.
        /// </summary>
        public GetDocTypesByPermissionResponse GetDocTypesByPermission(GetDocTypesByPermissionRequest req)
        {
            GetDocTypesByPermissionResponse response = new GetDocTypesByPermissionResponse ();

            LoadOperationUser(req.UserId);
            VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId);

            DocTypeCollection dtCol = new DocTypeCollection();
            // The user is loaded again from req.UserId instead of reusing OperationUser, so the
            // permission query is run for the ID in the request.
            User us = new User();
            us.LoadByPrimaryKey(req.UserId);
            dtCol.LoadByCatalogAndSpecifiedPermission(req.CatalogId, us,
                req.DocTypePermission.ToString(),
                false);

            // The catalog is loaded once, and its name is copied into every returned doc type.
            BusinessObjects.Catalog cat = new BusinessObjects.Catalog();
            cat.LoadByPrimaryKey(req.CatalogId);

            response.DocTypes = (from DocType x in dtCol
                                 select new DataContracts.DocType()
                                 {
                                     CatalogId = x.CatalogId.Value,
                                     CatalogName = cat.Name,
                                     Description = x.Description,
                                     Id = x.Id.Value,
                                     Name = x.Name
                                 });

            return response;
        }

        /// <summary>
        /// Returns the capture fields of a doc type with their display, formatting and dependency
        /// settings, mapped to data contracts.
        /// </summary>
        public GetDocTypeFieldsResponse GetDocTypeFields (GetDocTypeFieldsRequest req)
        {
            GetDocTypeFieldsResponse response = new GetDocTypeFieldsResponse ();

            // The request carries no user ID here; Guid.Empty is passed and the checks run against
            // the resulting OperationUser.
            LoadOperationUser(Guid.Empty);
            VerifyAuthenticatedUserCanActOnBehalfOf(this.OperationUser.Id.Value);

            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(
                req.DocTypeId, this.OperationUser.Id.Value);
            // Any one of view, add or metadata-edit permission is enough; an unset permission
            // counts as false.
            if (dtp.AllowDocView.GetValueOrDefault(false) == false &&
                dtp.AllowDocAdd.GetValueOrDefault(false) == false &&
                dtp.AllowDocMetaEdit.GetValueOrDefault(false) == false)
            {
                throw new Exception("The operation user does not have permission to retrieve fields for the specified document type.");
            }

            DocTypeFieldCollection dtfCol = new DocTypeFieldCollection();
            dtfCol.LoadCaptureFieldsInOrder(req.DocTypeId);
            
            DocType dt = new DocType();
            dt.LoadByPrimaryKey(req.DocTypeId);

            Catalog cat = new Catalog();
            cat.LoadByPrimaryKey(dt.CatalogId.Value);

            // System-wide settings are read once and gate two per-field flags: a field reports
            // multi-select or field mapping only when both the system setting and the field's own
            // flag are true.
            var docPropSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();

            response.DocTypeFields = (from DocTypeField x in dtfCol
                                      select new DataContracts.DocTypeField()
                                      {
                                          // The projection runs two lookup-count queries per field
                                          // (IsFieldLookupKeyField and
                                          // IsFieldLookupPopulateField), so the number of queries
                                          // grows with the number of fields.
                                          AllowNewEntry = x.AllowNewEntry.Value,
                                          AddNewEntry = x.AddNewEntry.Value,
                                          AllowMultipleSelection = (docPropSettings.AllowMultipleSelectionDropDownLists && x.AllowMultiSelect.Value),
                                          MapToOutlookField = (docPropSettings.AllowFieldMappingToOutlook && x.MapToOutlookField.Value),
                                          OutlookField = ParseOutlookFieldType(x.OutlookFieldName),

                                          CatalogId = cat.Id.Value,
                                          CatalogName = cat.Name,
                                          DataType = ConvertFieldDataType(x.DataTypeEnum),
                                          DefaultValue = x.DefaultEntryValue,
                                          DocTypeId = dt.Id.Value,
                                          DocTypeName = dt.Name,
                                          Format = x.Format,
                                          Id = x.Id.Value,
                                          MultiLineText = x.MultiLineText.Value,
                                          Name = x.Name,
                                          DisplayName = x.DisplayName,
                                          RequiredEntry = (x.GlobalDocTypeFieldId.HasValue == false && x.RequiredEntry.Value == false) ? false :
                                            (x.GlobalDocTypeFieldId.HasValue && x.RequiredEntry.Value == false && 
                                             x.RequiredEntryDependsOnDocTypeFieldId.HasValue == false) ? false : true,
                                          RequiredEntryDependsOnDocTypeFieldId = x.RequiredEntryDependsOnDocTypeFieldId,
                                          RequiredEntryDependsOnValue = x.RequiredEntryDependsOnValue,
                                          DecimalLength = x.DecimalLength.Value,
                                          LeftPad = x.LeftPad.Value,
                                          LeftPadChar = x.LeftPadChar,
                                          RightPad = x.RightPad.Value,
                                          RightPadChar = x.RightPadChar,
                                          UseNumberGroupSeparator = x.UseNumberGroupSeparator.Value,
                                          ZeroFillDecimal = x.ZeroFillDecimal.Value,
                                          FieldChoices = x.GetFieldChoicesAsList(x.LocalOrSharedFieldChoices),
                                          AutoCaptureDate = x.AutoCaptureDate,
                                          MultiLineTextHeight = x.MultiLineTextHeight,
                                          MultiLineTextWrap = x.MultiLineTextWrap,
                                          UseFieldChoiceList = x.UseEntryList,
                                          KeepFieldChoicesSorted = x.KeepFieldChoicesSorted,
                                          DefaultCurrentDate = x.DefaultCurrentDate,
                                          AutoIncrement = x.AutoIncrement,
                                          IsFieldLookupKeyField = (DocTypeFieldCollection.GetEnabledNonWorkflowFieldLookupItemCountByDocTypeFieldId(x.Id.Value) > 0),
                                          IsFieldLookupPopulateField = (DocTypeFieldCollection.GetEnabledNonWorkflowFieldSelectItemCountByDocTypeFieldId(x.Id.Value) > 0),
                                          FieldChoicesDependOnDocTypeFieldId = ResolveFieldChoicesDependOnDocTypeFieldId(x, dt),
                                          IsLineItem = x.IsLineItem.Value
                                      });

            return response;
        }

        /// <summary>
        /// Turns the stored field name into the data-contract enum; an empty name gives null.
        /// </summary>
        private static DataContracts.DocTypeFieldOutlookFieldType? ParseOutlookFieldType(string outlookFieldName)
        {
            // Enum.Parse is case-sensitive by default and throws for names that are not defined;
            // that exception is caught so unknown names also give null instead of failing the
            // whole field list.
            try
            {
                if (string.IsNullOrEmpty(outlookFieldName) == false)
                {
                    return (DataContracts.DocTypeFieldOutlookFieldType)Enum.Parse(
                        typeof(DataContracts.DocTypeFieldOutlookFieldType), outlookFieldName);
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// For a field built from a global field, the stored dependency points at another global
        /// field; this maps it to the matching local field of the same doc type so that clients get
        /// an ID they can find in this doc type's field list.
        /// </summary>
        private static Guid? ResolveFieldChoicesDependOnDocTypeFieldId(DocTypeField dtf, DocType dt)
        {
            Guid? dependOnId = dtf.FieldChoicesDependOnDocTypeFieldId;
            if (dependOnId.HasValue && dtf.FromGlobalField)
            {
                DocTypeField localDtf = new DocTypeField();
                localDtf.LoadByGlobalField(dt.Id.Value, dependOnId.Value);
                // The local field's Id replaces the global ID as loaded, so what clients receive
                // depends on whether LoadByGlobalField found a match.
                dependOnId = localDtf.Id;
            }

            return dependOnId;
        }

        /// <summary>
        /// Returns the selective field choices of one field, each list computed from the request's
        /// source field values.
        /// </summary>
        public GetDocTypeFieldSelectiveFieldChoicesResponse GetDocTypeFieldSelectiveFieldChoices(
                GetDocTypeFieldSelectiveFieldChoicesRequest req)
        {
            GetDocTypeFieldSelectiveFieldChoicesResponse response = new GetDocTypeFieldSelectiveFieldChoicesResponse ();

            LoadOperationUser (Guid.Empty);
            VerifyAuthenticatedUserCanActOnBehalfOf (this.OperationUser.Id.Value);

            DocTypeField dtf = new DocTypeField ();
            if (dtf.LoadByPrimaryKey (req.DocTypeFieldId) == false)
            {
                throw new Exception("The specified document type field could not be found.");
            }

            // A field with no doc type cannot be checked against doc type permissions, so it is
            // refused with the same permission message.
            if (dtf.DocTypeId.HasValue == false)
            {
                throw new Exception(
                    "The operation user does not have permission to retrieve field choices for the specified document type field.");
            }

            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(
                dtf.DocTypeId.Value, this.OperationUser.Id.Value);
            if (dtp.AllowDocView.GetValueOrDefault(false) == false &&
                dtp.AllowDocAdd.GetValueOrDefault(false) == false &&
                dtp.AllowDocMetaEdit.GetValueOrDefault(false) == false)
            {
                throw new Exception("The operation user does not have permission to retrieve field choices for the specified document type field.");
            }

            // For a global-based field, the selective choice rows are read from the global field
            // definition rather than from the local copy.
            if (dtf.FromGlobalField)
            {
                dtf = dtf.UpToDocTypeFieldByGlobalDocTypeFieldId;
            }
            DocTypeFieldSelectiveFieldChoicesCollection dtfsfccCol = dtf.DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId;

            // Source values are built once and shared by every choice set below; null means no
            // source values were sent.
            var srcVals = BuildSourceFieldValuesFromRequest (req.SourceFieldValues);
            response.FieldChoices = (from DocTypeFieldSelectiveFieldChoices x in dtfsfccCol
                                      select new DataContracts.DocTypeFieldSelectiveFieldChoices()
                                      {
                                          DocTypeFieldId = x.DocTypeFieldId.Value,
                                          ParentTriggerValue = x.ParentTriggerValue,
                                          TriggerValue = x.TriggerValue,
                                          FieldChoices = x.GetFieldChoicesAsList(
                                                dtf.GetLocalOrSharedFieldChoices(x.ParentTriggerValue,
                                                x.TriggerValue, null, false, srcVals))
                                      });

            return response;
        }

        /// <summary>
        /// Builds a map from field ID to value, filling in each local field's global field ID as
        /// well, so that lookups keyed by either ID find the value.
        /// </summary>
        private static Dictionary<Guid, string> BuildSourceFieldValuesFromRequest (DataContracts.DocumentField[] sourceFieldValues)
        {
            // Null or empty input gives null rather than an empty map; callers pass that null
            // straight on.
            if (sourceFieldValues == null || sourceFieldValues.Length == 0)
            {
                return null;
            }

            var rtnVal = new Dictionary<Guid, string>();

            var addedKeys = new List<Guid>();
            foreach (DataContracts.DocumentField df in sourceFieldValues)
            {
                // Null entries and empty values are skipped, and for a repeated field ID only the
                // first non-empty value is kept. For example, entries (A,""), (A,"x"), (A,"y")
                // store A = "x".
                if (df == null || string.IsNullOrEmpty(df.Value) || rtnVal.ContainsKey(df.DocTypeFieldId))
                {
                    continue;
                }

                rtnVal[df.DocTypeFieldId] = df.Value;
                addedKeys.Add(df.DocTypeFieldId);
            }

            // A second pass over only the IDs added above copies each value to its field's global
            // ID. A global ID already present, whether sent directly or copied from an earlier
            // field, keeps its existing value.
            foreach (Guid key in addedKeys)
            {
                DocTypeField dtf = new DocTypeField ();
                if (dtf.LoadByPrimaryKey(key) && dtf.GlobalDocTypeFieldId.HasValue)
                {
                    Guid globalKey = dtf.GlobalDocTypeFieldId.Value;
                    if (rtnVal.ContainsKey(globalKey) == false)
                    {
                        rtnVal[globalKey] = rtnVal[key];
                    }
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// Runs the doc type's external field lookups with the values the client supplies and
        /// returns one array of field values for each result row.
        /// </summary>
        public GetFieldLookupDocumentFieldsResponse GetFieldLookupDocumentFields(GetFieldLookupDocumentFieldsRequest req)
        {
            GetFieldLookupDocumentFieldsResponse response = new GetFieldLookupDocumentFieldsResponse ();

            LoadOperationUser(Guid.Empty);
            VerifyAuthenticatedUserCanActOnBehalfOf(this.OperationUser.Id.Value);

            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(req.DocTypeId,
                this.OperationUser.Id.Value);
            if (dtp.AllowDocView.GetValueOrDefault(false) == false &&
                dtp.AllowDocAdd.GetValueOrDefault(false) == false &&
                dtp.AllowDocMetaEdit.GetValueOrDefault(false) == false)
            {
                throw new Exception("The operation user does not have permission to perform field lookups for the specified document type.");
            }

            DocTypeFieldExternalLookupCollection dtfelCol = new DocTypeFieldExternalLookupCollection();
            // Only non-workflow lookups are loaded; the meaning of the true argument belongs to
            // LoadNonWorkflowByDocTypeId.
            dtfelCol.LoadNonWorkflowByDocTypeId(req.DocTypeId, true);

            Dictionary<Guid, string> docFields = new Dictionary<Guid,string> ();
            // Dictionary.Add throws ArgumentException when the same DocTypeFieldId appears twice
            // in the request, so duplicate fields fail the call.
            foreach (DataContracts.DocumentField df in req.DocumentFields)
            {
                docFields.Add(df.DocTypeFieldId, df.Value);
            }

            Dictionary<Guid, string>[] rtnVal = dtfelCol.PerformLookupsNoLineItems(docFields, true, true, true);
            // The result starts as an empty jagged array and grows by one each time; for rows
            // holding 3 and 1 values, it ends with two inner arrays of lengths 3 and 1.
            DataContracts.DocumentField[][] df2Return = new DataContracts.DocumentField[0][];
            int arrayIndex = 0;
            foreach (Dictionary<Guid, string> values in rtnVal)
            {
                // The counters are incremented before use, so the current row sits at arrayIndex -
                // 1 and the current field at docFieldIndex - 1.
                arrayIndex++;
                Array.Resize<DataContracts.DocumentField[]>(ref df2Return, arrayIndex);
                int docFieldIndex = 0;

                foreach (KeyValuePair<Guid, string> kvp in values)
                {
                    docFieldIndex++;
                    // Array.Resize treats a null array as empty, which is why each new inner slot
                    // can be grown from null on its first value.
                    Array.Resize<DataContracts.DocumentField>(ref df2Return[arrayIndex - 1], docFieldIndex);
                    df2Return[arrayIndex - 1][docFieldIndex - 1] = new DataContracts.DocumentField()
                    {
                        DocTypeFieldId = kvp.Key,
                        Value = kvp.Value
                    };
                }
            }
            response.FieldsArray = df2Return;

            return response;
        }

        /// <summary>
        /// Gathers, for one trigger field, the choice lists of every field whose choices depend on
        /// it, including dependents reached through its global field and through choice-list
        /// filters.
        /// </summary>
        public GetDocTypeFieldFieldChoicesForDependentFieldsResponse GetDocTypeFieldFieldChoicesForDependentFields(
            GetDocTypeFieldFieldChoicesForDependentFieldsRequest req)
        {
            GetDocTypeFieldFieldChoicesForDependentFieldsResponse response = new GetDocTypeFieldFieldChoicesForDependentFieldsResponse ();

            LoadOperationUser(Guid.Empty);
            VerifyAuthenticatedUserCanActOnBehalfOf(this.OperationUser.Id.Value);

            DocTypeField dtf = new DocTypeField ();
            // The DocTypeId check below is the next guard after this load.
            dtf.LoadByPrimaryKey(req.DocTypeFieldId);

            Dictionary<Guid, string> srcVals = BuildSourceFieldValuesFromRequest(req.SourceFieldValues);

            // The trigger's own ID and its global ID are both kept because dtf may be replaced by
            // the global definition further down.
            Guid triggerFieldId = dtf.Id.Value;
            Guid? globalFieldId = dtf.GlobalDocTypeFieldId;
            Guid? docTypeId = dtf.DocTypeId;
            if (docTypeId.HasValue == false)
            {
                throw new Exception("The operation user does not have permission to load dependent field choices for the specified field.");
            }

            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(docTypeId.Value, this.OperationUser.Id.Value);
            if (dtp.AllowDocView.GetValueOrDefault(false) == false &&
                dtp.AllowDocAdd.GetValueOrDefault(false) == false &&
                dtp.AllowDocMetaEdit.GetValueOrDefault(false) == false)
            {
                throw new Exception("The operation user does not have permission to load dependent field choices for the specified field.");
            }

            List<DataContracts.DocTypeFieldFieldChoices> collection = new List<DataContracts.DocTypeFieldFieldChoices>();
            // ToArray runs each Select at this point, so every dependent field's choices are
            // computed here with the request's trigger and parent trigger values.
            collection.AddRange(
                dtf.DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.Select(x => new
                    DataContracts.DocTypeFieldFieldChoices()
                    {
                        DocTypeFieldId = x.Id.Value,
                        FieldChoices = x.GetFieldChoicesAsList(
                            x.GetLocalOrSharedFieldChoices(req.ParentTriggerValue, req.TriggerValue, null, false, srcVals))
                    }).ToArray ()
            );

            // A global-based field also collects dependents of the global definition. Those may be
            // global fields themselves, so their IDs are not the local ones.
            if (dtf.FromGlobalField)
            {
                dtf = dtf.UpToDocTypeFieldByGlobalDocTypeFieldId;
                collection.AddRange(
                    dtf.DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.Select(x => new
                        DataContracts.DocTypeFieldFieldChoices()
                        {
                            DocTypeFieldId = x.Id.Value,
                            FieldChoices = x.GetFieldChoicesAsList(
                                x.GetLocalOrSharedFieldChoices(req.ParentTriggerValue, req.TriggerValue, null, false, srcVals))
                    }).ToArray ()
                );
            }

            // Holds every field ID already in the result, so the filter-based pass below adds each
            // owner at most once.
            HashSet<Guid> centralIdSet = new HashSet<Guid>(
                collection.Select(c => c.DocTypeFieldId));

            HashSet<Guid> sourceIds = new HashSet<Guid>();
            sourceIds.Add(triggerFieldId);
            if (globalFieldId.HasValue) sourceIds.Add(globalFieldId.Value);

            // Owners of choice-list filters are looked up for both the trigger's own ID and its
            // global ID, and their union is taken, so an owner found through both IDs is processed
            // once.
            HashSet<Guid> candidateIds = new HashSet<Guid>();
            foreach (Guid fieldId in sourceIds)
            {
                var ownerIds = DocTypeFieldChoiceListFilterCollection
                    .LoadOwnerIdsBySourceDocTypeField(fieldId);
                candidateIds.UnionWith(ownerIds);
            }

            foreach (Guid candidateId in candidateIds)
            {
                DocTypeField ownerDtf = new DocTypeField();
                if (!ownerDtf.LoadByPrimaryKey(candidateId))
                    continue;

                Guid resolvedOwnerId;
                DocTypeField resolvedOwnerDtf;

                // A candidate that belongs to another doc type is dropped. A global candidate (no
                // DocTypeId) is replaced by this doc type's local copy of it and is dropped when
                // no copy exists. For example, a global owner G with a local copy L in this doc
                // type is reported as L.
                if (docTypeId.HasValue)
                {
                    if (ownerDtf.DocTypeId.HasValue)
                    {
                        if (ownerDtf.DocTypeId.Value != docTypeId.Value)
                            continue;
                        resolvedOwnerId = candidateId;
                        resolvedOwnerDtf = ownerDtf;
                    }
                    else
                    {
                        DocTypeField mapDtf = new DocTypeField();
                        if (!mapDtf.LoadByGlobalField(docTypeId.Value, candidateId))
                            continue;
                        resolvedOwnerId = mapDtf.Id.Value;
                        resolvedOwnerDtf = mapDtf;
                    }
                }
                else
                {
                    resolvedOwnerId = candidateId;
                    resolvedOwnerDtf = ownerDtf;
                }

                // An owner that is already present, whether from the dependency lists above or
                // from an earlier candidate, is not added again.
                if (centralIdSet.Contains(resolvedOwnerId))
                    continue;

                centralIdSet.Add(resolvedOwnerId);
                collection.Add(
                    new DataContracts.DocTypeFieldFieldChoices()
                    {
                        DocTypeFieldId = resolvedOwnerId,
                        FieldChoices = resolvedOwnerDtf.GetFieldChoicesAsList(
                            resolvedOwnerDtf.GetLocalOrSharedFieldChoices(
                                req.ParentTriggerValue, req.TriggerValue, null, false, srcVals))
                    }
                );
            }

            response.FieldChoices = collection;

            return response;
        }

        /// <summary>
        /// Returns the saved options of the given user after confirming the caller may act on that
        /// user's behalf.
        /// </summary>
        public GetUserOptionsResponse GetUserOptions(GetUserOptionsRequest req)
        {
            GetUserOptionsResponse response = new GetUserOptionsResponse();

            LoadOperationUser(req.UserId);
            VerifyAuthenticatedUserCanActOnBehalfOf(req.UserId);

            UserOptions uo = new UserOptions();
            uo.LoadByPrimaryKey(req.UserId);

            // The nullable enums are cast only when they have a value, so an unset option is sent
            // as null instead of throwing on .Value.
            AutoPrintQCardOnOpen? apq = uo.AutoPrintQCardEnum;
            BusinessObjects.Language? lang = uo.LanguageEnum;

            response.UserOptions = new DataContracts.UserOptions ()
            {
                UserId = uo.UserId.Value,
                SendCopyToEmail = uo.SendCopyToEmail.Value,
                NotifyApprovalQueue= uo.NotifyApprovalQueue.Value,
                NotifyWorkQueue = uo.NotifyWorkQueue.Value,
                NotifyZonalRecognition = uo.NotifyZonalRecognition.Value,
                NotifyUnprocessed = uo.NotifyUnprocessed.Value,
                AutoOpenFirstDoc = uo.AutoOpenFirstDoc.Value,
                AutoPrintQCard = (apq.HasValue == false) ? (DataContracts.AutoPrintQCardOnOpen?)null :
                    (DataContracts.AutoPrintQCardOnOpen?)uo.AutoPrintQCardEnum,
                DoubleClickOpen = uo.DoubleClickOpen.Value,
                Language = (lang.HasValue == false) ? (DataContracts.Language?)null :
                    (DataContracts.Language?)uo.LanguageEnum.Value,
                DefaultCaptureCatalogId = uo.DefaultCaptureCatalogId,
                XmlKeyValuePairs = uo.XmlKeyValuePairs,
                RefreshGridOnDocPropChange = uo.RefreshGridOnDocPropChange.Value,
                DisablePDFStreaming = uo.DisablePDFStreaming.Value,
                EnableSubstitute = uo.EnableSubstitute.Value,
                ContentMode = uo.ContentMode,
                UseClassicMode = uo.UseClassicMode.Value,
                Signature_SignatureText = uo.SignatureSignatureText,
                Signature_SignatureTextFontName = uo.SignatureSignatureTextFontName,
                Signature_PrintedName = uo.SignaturePrintedName,
                Signature_PrintedNameFontName = uo.SignaturePrintedNameFontName,
                Signature_Initials = uo.SignatureInitials,
                Signature_InitialsFontName = uo.SignatureInitialsFontName
            };

            return response;
        }

        /// <summary>
        /// Returns which doc type the user chose as default for one catalog; the IDs in the
        /// response are echoed from the request.
        /// </summary>
        public GetUserDefaultDocTypeForCatalogResponse GetUserDefaultDocTypeForCatalog(GetUserDefaultDocTypeForCatalogRequest req)
        {
            GetUserDefaultDocTypeForCatalogResponse response = new GetUserDefaultDocTypeForCatalogResponse();

            Guid userId = req.UserId;
            Guid catalogId = req.CatalogId;

            LoadOperationUser(userId);
            VerifyAuthenticatedUserCanActOnBehalfOf(userId);

            UserDefaultDocType udtt = new UserDefaultDocType();
            // DocTypeId is copied from the loaded record as is.
            udtt.LoadByCatalog(userId, catalogId);
            response.UserDefaultDocType = new DataContracts.UserDefaultDocType()
            {
                UserId = userId,
                CatalogId = catalogId,
                DocTypeId = udtt.DocTypeId
            };

            return response;
        }

        #endregion User Operations

        #region Capture Operations

        /// <summary>
        /// Only generates a new ID; nothing is stored. The client names its uploaded temp files
        /// with this ID's hex digits so that FinishCaptureDocument and CancelCaptureDocument can
        /// find them.
        /// </summary>
        public BeginCaptureDocumentResponse BeginCaptureDocument(BeginCaptureDocumentRequest req)
        {
            return new BeginCaptureDocumentResponse()
            {
                ReservedDocumentId = Guid.NewGuid()
            };
        }

        public CancelCaptureDocumentResponse CancelCaptureDocument(CancelCaptureDocumentRequest req)
        {
            // Files are matched by the reserved ID with hyphens removed, giving 32 hex digits; a
            // name with that prefix is deleted whatever its extension. Directory.GetFiles throws
            // DirectoryNotFoundException when the temp folder does not exist.
            string tempDir = Path.Combine(Path.Combine(
                HttpContext.Current.Server.MapPath("~/"), "App_Data"), "CCTransferService_Temp");
            foreach (string file in Directory.GetFiles(tempDir).Where(
                file => Path.GetFileName(file).StartsWith(req.ReservedDocumentId.ToString().Replace("-", ""))))
            {
                System.IO.File.Delete(file);
            }

            return new CancelCaptureDocumentResponse();
        }

        /// <summary>
        /// Turns the uploaded temp files into a captured document, either through an image capture
        /// job or directly as an electronic document or coding queue entry.
        /// </summary>
        public FinishCaptureDocumentResponse FinishCaptureDocument(FinishCaptureDocumentRequest req)
        {
            FinishCaptureDocumentResponse response = new FinishCaptureDocumentResponse ();

            LoadOperationUser(req.UserId);

            VerifyAuthenticatedUserCanActOnBehalfOf(this.OperationUser.Id.Value, req.DocTypeId);

            DocTypePermission dtp = DocTypePermission.GetUnifiedPermissions(
                req.DocTypeId, this.OperationUser.Id.Value);
            // Adding documents is the only permission checked; view or edit rights alone are not
            // enough.
            if (dtp.AllowDocAdd.GetValueOrDefault(false) == false)
            {
                throw new Exception("The operation user does not have permission to add documents to the specified document type.");
            }

            string tempDir = Path.Combine(HttpContext.Current.Server.MapPath("~/"), "App_Data");
            tempDir = Path.Combine(tempDir, "CCTransferService_Temp");
            // An empty reserved ID would match no files anyway, and a missing temp folder means
            // nothing was uploaded; both are reported as an invalid token.
            if (req.ReservedDocumentId == Guid.Empty ||
                System.IO.Directory.Exists(tempDir) == false)
            {
                throw new Exception("The specified capture document token is invalid.");
            }

            string[] filesToProcess = Directory.GetFiles(tempDir).Where(file => Path.GetFileName(file).StartsWith(req.ReservedDocumentId.ToString().Replace("-", ""))).ToArray();
            // Files are sorted by name without extension, which puts upload chunks in ordinal
            // order when their suffixes have equal length; the image path adds them to the capture
            // job in this order.
            filesToProcess = filesToProcess.OrderBy(tmp => Path.GetFileNameWithoutExtension(tmp)).ToArray();

            if (filesToProcess.LongCount() == 0)
            {
                throw new Exception("Could not find files for processing.");
            }

            // The extension is needed later: the image path builds item names from the name
            // without it, and the electronic path passes the full name to capture.
            if (string.IsNullOrEmpty(req.Name) || Path.HasExtension(req.Name) == false)
            {
                throw new Exception("Name must have a value and an extension.");
            }

            DocTypeFieldCollection dtfcWorking = new DocTypeFieldCollection();
            dtfcWorking.LoadCaptureFieldsInOrder(req.DocTypeId);
            
            Dictionary<Guid, string> fieldValues = new Dictionary<Guid, string>();
            Dictionary<Guid, DateTime> dateFieldValues = new Dictionary<Guid, DateTime>();
            if (req.Fields != null)
            {
                // For coding queue destinations this flag is negated and passed to
                // SetIndexFieldData for line items.
                bool treatAsCodingQueueCapture = (req.Destination == DataContracts.CaptureDestination.CodingQueuePersonal ||
                    req.Destination == DataContracts.CaptureDestination.CodingQueueShared);

                foreach (DataContracts.DocumentField df in req.Fields)
                {
                    // Every value, both the single Value and each entry of Values, must pass the
                    // XSS check; one failure rejects the whole capture before anything is written.
                    if (!BusinessObjects.Security.StringIsXssSafe(df.Value))
                        throw new Exception("One of more fields have potentially unsafe values. Please review.");
                    if (df.Values != null)
                    {
                        foreach (string value in df.Values)
                        {
                            if (!BusinessObjects.Security.StringIsXssSafe(value))
                                throw new Exception("One of more fields have potentially unsafe values. Please review.");
                        }
                    }

                    // The field is matched against the doc type's capture fields by ID.
                    DocTypeField dtf = dtfcWorking.Where(x => x.Id == df.DocTypeFieldId).FirstOrDefault();

                    string fieldValue;
                    // Line-item fields with several values are stored as one XML block holding one
                    // line item per value; every other field keeps a single formatted value.
                    if (dtf.IsLineItem.Value && df.HasMultipleValues)
                    {
                        var DocumentfieldLineItems = new BusinessObjects.DocumentField.DocumentFieldLineItems();
                        foreach (string value in df.Values)
                        {
                            var DocumentfieldLineItem = new BusinessObjects.DocumentField.DocumentFieldLineItem();

                            // Each line-item value goes through date handling too, but only the
                            // first parsed date for a field is kept in dateFieldValues.
                            string formattedValue = this.FormatDocumentFieldValue(
                                dtf, value, "MM/dd/yyyy hh:mm:ss tt", dateFieldValues);

                            Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon.SetIndexFieldData(
                                (BusinessObjects.DocumentPropertiesCommon.IIndexFieldDataItem)DocumentfieldLineItem, dtf, formattedValue,
                                false, !treatAsCodingQueueCapture, true);

                            DocumentfieldLineItems.Add(DocumentfieldLineItem);
                        }

                        fieldValue = DocumentfieldLineItems.ToXml();
                    }
                    else
                    {
                        fieldValue = this.FormatDocumentFieldValue(
                            dtf, df.Value, "MM/dd/yyyy hh:mm:ss tt", dateFieldValues);
                    }

                    // Dictionary.Add throws when the same field is sent twice, so each field may
                    // appear only once in req.Fields.
                    fieldValues.Add(df.DocTypeFieldId, fieldValue);

                    // The existing choices are split on newline characters, and a value not among
                    // them is added to the field's choices, so new entries from capture become
                    // selectable afterwards.
                    if (!((BusinessObjects.DocTypeFieldFieldChoices)dtf.DocTypeFieldFieldChoices).FieldChoices.Split(Environment.NewLine.ToCharArray()).Contains(df.Value))
                        dtfcWorking.UpdateFieldChoices (df.Value, df.DocTypeFieldId, true, null, null);
                }
            }


            // Server-side values override client values: auto-increment numeric fields take
            // IncrementedValue and auto-capture date fields take the current time in the field's
            // format, whether or not the client sent a value. Line-item fields are skipped.
            foreach (DocTypeField dtf in dtfcWorking)
            {
                if (!dtf.IsLineItem.Value)
                {
                    switch (dtf.DataTypeEnum)
                    {
                        case DocTypeFieldDataType.Numeric:
                            {
                                if (dtf.AutoIncrement.GetValueOrDefault(false) == true)
                                {
                                    if (fieldValues.ContainsKey(dtf.Id.Value))
                                    {
                                        fieldValues[dtf.Id.Value] = dtf.IncrementedValue.ToString();
                                    }
                                    else
                                    {
                                        fieldValues.Add(dtf.Id.Value, dtf.IncrementedValue.ToString());
                                    }
                                }
                            }
                            break;
                        case DocTypeFieldDataType.Date:
                            {
                                if (dtf.AutoCaptureDate.GetValueOrDefault(false) == true)
                                {
                                    fieldValues[dtf.Id.Value] = DateTime.Now.ToString(
                                        dtf.Format, System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }
                            break;
                    }
                }
            }

            // The catalog is needed by the electronic path to resolve a relative folder override.
            DocType dtWorking = new DocType();
            dtWorking.LoadByPrimaryKey(req.DocTypeId);
            Catalog catWorking = dtWorking.UpToCatalogByCatalogId;

            // The image path queues a group of capture job items (a QCard cover page, the files,
            // then a stop card) for the capture job to process later, instead of creating the
            // document now.
            if (req.ProcessingType == DataContracts.CaptureProcessingType.Image)
            {
                // Image - PreCaptured Catalog or Coding Queue

                QCard qc = new QCard();
                qc.AddNew();

                // A Catalog destination makes a pre-capture QCard and coding queues make a
                // versatile one; the shared queue is tied to the catalog and the personal queue to
                // the user.
                if (req.Destination == DataContracts.CaptureDestination.Catalog)
                {
                    qc.SetCreatePreCaptureAtomic(req.ReservedDocumentId, this.OperationUser.Id.Value,
                        req.DocTypeId, fieldValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), 0, false, false,
                        BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.WebService, req.FolderOverride, req.FileNameOverride, false);
                    qc.Save();
                }
                else if (req.Destination == DataContracts.CaptureDestination.CodingQueuePersonal ||
                    req.Destination == DataContracts.CaptureDestination.CodingQueueShared)
                {
                    qc.SetCreateVersatileAtomic(req.ReservedDocumentId, this.OperationUser.Id.Value, req.DocTypeId,
                        (req.Destination == DataContracts.CaptureDestination.CodingQueueShared) ? QCardQueueType.Catalog : QCardQueueType.User,
                        fieldValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), 0, false, false,
                        BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.WebService, false);
                    qc.Save();
                }

                // All items share one ItemGroup, and itemCounter numbers their names in order. For
                // req.Name "scan.pdf" and two files a.tif and b.tif, the items are scan_0.pdf
                // (QCard), scan_1.tif, scan_2.tif and scan_3.pdf (stop card).
                Guid itemGroup = Guid.NewGuid();
                int itemCounter = 0;
                // All items of the group are saved in one transaction, so the capture job does not
                // see a partial group when a later item fails.
                using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                {
                    CaptureJob cj = new BusinessObjects.CaptureJob();
                    // The capture job is found through the QCard's doc type, so the QCard must be
                    // set up before this point.
                    cj.LoadDatabaseQCardCaptureJob(qc.DocTypeId.Value);
                    var item = new CaptureJobInputItem();
                    item.AddNew();
                    item.CaptureJobId = cj.Id;
                    item.ItemGroup = itemGroup;
                    item.LastItemInGroup = false;
                    item.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                    item.Name = Path.GetFileNameWithoutExtension(req.Name) + "_" + itemCounter.ToString("D") + ".pdf";
                    item.QCardId = qc.Id;
                    item.Priority = cj.Priority.Value;
                    itemCounter++;

                    using (MemoryStream ms = new MemoryStream())
                    {
                        BusinessObjects.QCardPdf qcPdf = new BusinessObjects.QCardPdf();
                        qcPdf.CreateQCardPdf(qc, ms, null, AutoPrintQCardOnOpen.NoPrint);
                        ms.Position = 0;
                        using (BinaryReader reader = new BinaryReader(ms))
                        {
                            // The generated QCard PDF is rendered into memory and stored as the
                            // item's bytes; the cast to int limits it to int.MaxValue bytes.
                            item.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)ms.Length);
                        }
                    }

                    item.Save();

                    foreach (string file in filesToProcess)
                    {
                        // Actual doc (does not have a QCard)
                        string documentName = System.IO.Path.GetFileNameWithoutExtension(req.Name);
                        // File items keep the extension of the uploaded temp file, not of
                        // req.Name, and carry no QCardId.
                        string documentExt = System.IO.Path.GetExtension(file);
                        documentName = documentName + "_" + itemCounter.ToString("D") + documentExt;
                        itemCounter++;
                        item = new CaptureJobInputItem();
                        item.AddNew();
                        item.CaptureJobId = cj.Id;
                        item.ItemGroup = itemGroup;
                        item.LastItemInGroup = false;
                        item.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                        item.Name = documentName;
                        item.Priority = cj.Priority.Value;
                        item.CaptureJobInputItemData.ItemData = BusinessObjects.Utility.FileBytes.ReadAll(file);
                        item.Save();
                    }

                    {
                        // The "end" stub that indicates we're done with this group
                        qc = new QCard();
                        // The system stop QCard closes the group; its item is the only one with
                        // LastItemInGroup set to true.
                        qc.LoadCustom(QCardReserved.SystemStop);
                        item = new CaptureJobInputItem();
                        item.AddNew();
                        item.CaptureJobId = cj.Id;
                        item.ItemGroup = itemGroup;
                        item.LastItemInGroup = true;
                        item.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
                        item.Name = Path.GetFileNameWithoutExtension(req.Name) + "_" + itemCounter.ToString("D") + ".pdf";
                        item.QCardId = qc.Id;
                        item.Priority = cj.Priority.Value;
                        itemCounter++;
                        using (MemoryStream ms = new MemoryStream())
                        {
                            BusinessObjects.QCardPdf qcPdf = new BusinessObjects.QCardPdf();
                            qcPdf.CreateQCardPdf(qc, ms, null, AutoPrintQCardOnOpen.NoPrint);
                            ms.Position = 0;
                            using (BinaryReader reader = new BinaryReader(ms))
                            {
                                item.CaptureJobInputItemData.ItemData = reader.ReadBytes((int)ms.Length);
                            }
                        }
                        item.Save();

                        // Completing inside the stop-card block commits the whole group at once.
                        scope.Complete();
                    }
                }
            }
            else if (req.ProcessingType == DataContracts.CaptureProcessingType.Electronic)
            {
                // Electronic - Catalog or Coding Queue

                if (filesToProcess.LongCount() > 1)
                {
                    throw new Exception("Upload only one file for electronic capture processing.");
                }

                if (req.Destination == DataContracts.CaptureDestination.Catalog)
                {
                    // The page count defaults to 1 and is read from the PDF only when the
                    // extension is exactly ".pdf" (the comparison is case-sensitive). An
                    // unreadable PDF keeps the count at 1 instead of failing the capture.
                    int pgCount = 1;
                    if (Path.GetExtension(filesToProcess[0]) == ".pdf")
                    {
                        try
                        {
                            var pdfDoc = new O2S.Components.PDF4NET.PDFDocument(filesToProcess[0]);
                            pgCount = pdfDoc.Pages.Count;
                            pdfDoc.Dispose();
                        }
                        catch { }
                    }

                    // The file is opened read-only with FileShare.Read and stays open for the
                    // capture call, which reads from the stream and is given fs.Length as the
                    // size.
                    using (FileStream fs = new FileStream(
                        filesToProcess[0], FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        string docCatPath = null;
                        // Only a relative override is used: surrounding whitespace and slashes are
                        // trimmed, so " /Invoices/Q1\\ " becomes "Invoices/Q1", which is then
                        // combined with the catalog's capture base path. A rooted override leaves
                        // docCatPath null.
                        if (string.IsNullOrEmpty(req.FolderOverride) == false && !System.IO.Path.IsPathRooted(req.FolderOverride))
                        {
                            docCatPath = req.FolderOverride.Trim().Trim("/\\".ToCharArray()).Trim();
                            docCatPath = System.IO.Path.Combine(catWorking.CaptureBaseDestinationPath, docCatPath);
                        }

                        // Parsed date fields are rewritten into the fixed "MM/dd/yyyy hh:mm:ss tt"
                        // pattern before capture, replacing the doc-type formatted text that
                        // FormatDocumentFieldValue produced.
                        foreach (KeyValuePair<Guid, DateTime> kvp in dateFieldValues)
                        {
                            fieldValues[kvp.Key] = kvp.Value.ToString("MM/dd/yyyy hh:mm:ss tt");
                        }

                        BusinessObjects.Document aDoc = BusinessObjects.Document.CaptureElectronicDocument (
                            req.ReservedDocumentId, req.DocTypeId, req.Name,
                            fs, fieldValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(),
                            this.OperationUser, HttpContext.Current.Request.UserHostAddress.ToString(),
                            docCatPath, req.FileNameOverride,
                            fs.Length, BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.WebService, false,
                            BusinessObjects.LogEntry.CaptureActionType.CaptureWebService, BusinessObjects.QCardCodingTime.PreCapture,
                            this.Edition, true, pgCount);

                        // After capture, date fields with MapToOutlookField set also get the
                        // parsed DateTime stored in IndexFieldDate; a failure to save it is
                        // ignored, leaving the captured text value.
                        foreach (KeyValuePair<Guid, DateTime> kvp in dateFieldValues)
                        {
                            BusinessObjects.DocTypeField dtf = new BusinessObjects.DocTypeField ();
                            BusinessObjects.DocumentField df = new BusinessObjects.DocumentField ();

                            if (dtf.LoadByPrimaryKey(kvp.Key) == true)
                            {
                                if (dtf.MapToOutlookField.Value == true)
                                {
                                    if (df.LoadByDocumentAndFieldName(aDoc.Id.Value, aDoc.DocTypeId.Value,
                                        dtf.Name) == true)
                                    {
                                        try
                                        {
                                            df.IndexFieldDate = kvp.Value;
                                            df.Save();
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (req.Destination == DataContracts.CaptureDestination.CodingQueuePersonal ||
                    req.Destination == DataContracts.CaptureDestination.CodingQueueShared)
                {
                    // Our "users" catalog-share path is always relative to the system's post-scan queue...
                    BusinessObjects.XmlKeyedSection.SystemFolders sysFolders = new BusinessObjects.XmlKeyedSection.SystemFolders();
                    // Each user gets a folder under the post-scan queue named from the domain user
                    // name, with invalid path characters replaced by "_", followed by "_" and the
                    // user ID. The folder is created on first use.
                    string srcPath = sysFolders.PostScanQueue;
                    srcPath = System.IO.Path.Combine(srcPath, Dravobex.NetExt.IO.PathUtility.SubstituteInvalidPathChars(
                        this.OperationUser.DomainUserName, "_") + "_" + this.OperationUser.Id.Value.ToString ());
                    if (System.IO.Directory.Exists(srcPath) == false)
                    {
                        System.IO.Directory.CreateDirectory(srcPath);
                    }

                    string destFileName = System.IO.Path.GetFileName(req.Name);
                    // The final file name comes from the doc type's naming rules applied to the
                    // field values, and ConstructFilePath is given the full target path in the
                    // user's folder.
                    destFileName = DocTypeFileBuildItemCollection.BuildFileName(req.DocTypeId, fieldValues, destFileName, null);
                    string destPath = FilePath.ConstructFilePath(System.IO.Path.Combine(srcPath, destFileName));
                    BusinessObjects.QCardQueueType queueType = (req.Destination == DataContracts.CaptureDestination.CodingQueueShared) ?
                        BusinessObjects.QCardQueueType.Catalog : BusinessObjects.QCardQueueType.User;

                    LogEntry le;
                    using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
                    {
                        // The extension is taken from the built destination path, but the pages
                        // are counted in the uploaded temp file.
                        int pgCount = 1;
                        if (System.IO.Path.GetExtension(destPath) == ".pdf")
                        {
                            try
                            {
                                var pdfDoc = new O2S.Components.PDF4NET.PDFDocument(filesToProcess[0]);
                                pgCount = pdfDoc.Pages.Count;
                                pdfDoc.Dispose();
                            }
                            catch { }
                        }

                        // The queue entry and the coding queue arrival command are written before
                        // the file copy, inside the same transaction, so a failed copy leaves
                        // neither behind.
                        PostScanDocument psd = PostScanDocument.AddDocToPostScanQueue(req.ReservedDocumentId, req.DocTypeId, queueType,
                            this.OperationUser.Id.Value, this.OperationUser.Id.Value,
                            this.OperationUser.DomainUserName, destPath, fieldValues, pgCount,
                            BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.WebService);
                        psd.Save();

                        BusinessObjects.WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(psd.Id.Value, psd.UpToDocTypeByDocTypeId.CatalogId.Value,
                            psd.DocTypeId.Value, BusinessObjects.WorkflowTrigger.TriggerType.CaptureSourceType.WebService,
                            psd.DocumentPath, fieldValues, new Dictionary<Guid, Guid>(), new Dictionary<Guid, Guid>(), psd.UserId.Value, false, this.Edition);

                        try
                        {
                            // On a copy failure any partial destination file is removed and the
                            // exception is rethrown, which ends the transaction without Complete.
                            File.Copy(filesToProcess[0], destPath);
                        }
                        catch
                        {
                            try
                            {
                                File.Delete(destPath);
                            }
                            catch { }
                            throw;
                        }

                        psd.CreateThumbnail(destPath);

                        ts.Complete ();
                    }

                    // The log entry is written after the transaction with the fixed IP text
                    // "CaptureService"; a failure to save it is ignored.
                    le = new LogEntry ();
                    le.AddNew();
                    le.Action = LogEntry.CaptureActionType.CaptureWebService.ToString();
                    le.CodingTimeEnum = BusinessObjects.QCardCodingTime.PostCapture;
                    le.UserId = this.OperationUser.Id.Value;
                    le.DomainUserName = this.OperationUser.DomainUserName;
                    le.IPAddress = "CaptureService";
                    le.DocumentPath = destPath;
                    try
                    {
                        le.Save();
                    }
                    catch { }
                }
                else
                {
                    throw new Exception("Unknown destination type.");
                }
            }
            else
            {
                throw new Exception("Unknown processing type.");
            }

            // The temp files are deleted only after a capture branch finished without throwing; a
            // failed capture leaves them for a retry or a cancel. Delete errors are ignored.
            try
            {
                foreach (string file in filesToProcess)
                {
                    File.Delete(file);
                }
            }
            catch { }

            return response;
        }

        /// <summary>
        /// Reformats a date value into the field's own format and records the parsed DateTime;
        /// values of other data types, and dates that parse in neither pattern, are returned
        /// unchanged and not recorded.
        /// </summary>
        private string FormatDocumentFieldValue(DocTypeField dtf, string value, string ccoiInboundDateTimeFormat,
            Dictionary<Guid, DateTime> ccoiDateFieldsAndValues)
        {
            if (dtf.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                // Do a bit of a shuffle - first try to parse it how ADMIN would have it,
                // then the inbound format passed in by the caller.
                bool useValue = false;
                DateTime date;
                // A field with MapToOutlookField set is first tried in the "yyyy/MM/dd hh:mm:ss
                // tt" pattern; every field then falls back to the inbound pattern, which the
                // capture code passes as "MM/dd/yyyy hh:mm:ss tt". Both parses use the invariant
                // culture and need an exact match.
                if (dtf.MapToOutlookField.Value == true && DateTime.TryParseExact(value,
                    "yyyy/MM/dd hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                    out date))
                {
                    useValue = true;
                    value = date.ToString(dtf.Format);
                }
                else if (DateTime.TryParseExact(value,
                    ccoiInboundDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None,
                    out date))
                {
                    useValue = true;
                    value = date.ToString(dtf.Format);
                }
                if (useValue == true)
                {
                    // The first date recorded for a field wins, so later values of the same field,
                    // such as further line-item values, do not replace it.
                    if (!ccoiDateFieldsAndValues.ContainsKey(dtf.Id.Value))
                    {
                        ccoiDateFieldsAndValues.Add(dtf.Id.Value, date);
                    }
                }
            }

            return value;
        }

        #endregion Capture Operations

        /// <summary>
        /// Open to unauthenticated callers so a client can offer the domain list before logging in;
        /// only the FQDNs of enabled domains that have active users are returned.
        /// </summary>
        [CCServiceBehavior(Authenticate = false)]
        public GetActiveDomainsResponse GetActiveDomains(GetActiveDomainsRequest req)
        {
            ActiveDirectoryDomainCollection adds = new ActiveDirectoryDomainCollection ();
            adds.LoadEnabledWithActiveUsers();
            return new GetActiveDomainsResponse ()
            {
                ActiveDomains = adds.Select(dmn => dmn.Fqdn).ToArray()
            };
        }

        #region Support Code

        /// <summary>
        /// Maps a data-contract type to the business type; any value other than Date or Numeric
        /// becomes Text.
        /// </summary>
        private DocTypeFieldDataType ConvertFieldDataType(DataContracts.DocTypeFieldDataType type)
        {
            DocTypeFieldDataType retVal = DocTypeFieldDataType.Text;
            switch (type)
            {
                case DataContracts.DocTypeFieldDataType.Date:
                    retVal = DocTypeFieldDataType.Date;
                    break;
                case DataContracts.DocTypeFieldDataType.Numeric:
                    retVal = DocTypeFieldDataType.Numeric;
                    break;
                default:
                case DataContracts.DocTypeFieldDataType.Text:
                    retVal = DocTypeFieldDataType.Text;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Maps a business type to the data-contract type; any value other than Date or Numeric
        /// becomes Text, matching the overload above.
        /// </summary>
        private DataContracts.DocTypeFieldDataType ConvertFieldDataType(DocTypeFieldDataType type)
        {
            DataContracts.DocTypeFieldDataType retVal = DataContracts.DocTypeFieldDataType.Text;
            switch (type)
            {
                case DocTypeFieldDataType.Date:
                    retVal = DataContracts.DocTypeFieldDataType.Date;
                    break;
                case DocTypeFieldDataType.Numeric:
                    retVal = DataContracts.DocTypeFieldDataType.Numeric;
                    break;
                default:
                case DocTypeFieldDataType.Text:
                    retVal = DataContracts.DocTypeFieldDataType.Text;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Does the shared work of normal and forced undo: removes the check-out record, adds a
        /// CheckOutUndo minor version, and logs the action. It returns quietly when the document is
        /// not checked out.
        /// </summary>
        private void UndoCheckOutDocument (Document doc, bool isForcedCheckIn)
        {
            DocumentCheckedOut dco = new DocumentCheckedOut();
            // The record is loaded again here, even though callers have already checked it, so the
            // helper depends only on its own load.
            if (dco.LoadCustom(doc.Id.Value) == false)
            {
                return;
            }

            // Deleting the record and adding the minor version happen in one transaction, so a
            // document never ends up without a check-out record but also without its undo version.
            using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
            {
                dco.MarkAsDeleted();
                dco.Save();

                try
                {
                    // The forced check-in notice is signed with the authenticated caller's name,
                    // not the operation user's; any error while sending it is ignored and does not
                    // stop the undo.
                    if (isForcedCheckIn)
                    {
                        dco.SendForcedCheckInNotification (this.AuthenticatedUser.DomainUserName);
                    }
                }
                catch { }

                // The document is reloaded before versioning, and the version is skipped if the
                // reload fails.
                if (doc.LoadByPrimaryKey (doc.Id.Value))
                {
                    doc.AddVersionMinor(OperationUser.DomainUserName,
                        DocumentVersion.ActionEnum.CheckOutUndo, false);
                }

                ts.Complete ();
            }

            // Logging comes after the commit and its failures are ignored; the action recorded is
            // CheckInForce or CheckInUndo depending on the flag.
            try
            {
                LogEntry le = new LogEntry();
                le.AddNew();

                le.UserId = OperationUser.Id.Value;
                le.DomainUserName = OperationUser.DomainUserName;
                le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
                le.Action = ((isForcedCheckIn == true) ? LogEntry.CheckInActionType.CheckInForce :
                    LogEntry.CheckInActionType.CheckInUndo).ToString();
                le.DocumentPath = BusinessObjects.Document.GetDocPathByDocId(doc.Id.Value);

                le.Save();
            }
            catch { }
        }

        /// <summary>
        /// Gives the base class a fixed event source name for this service.
        /// </summary>
        protected override string EventSourceName
        {
            get { return "AdmCCWebSvc"; }
        }

        #endregion Support Code
    }
}
