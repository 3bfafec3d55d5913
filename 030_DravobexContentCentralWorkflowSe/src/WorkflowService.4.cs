/*
 * Carries out several workflow-service tasks. It runs an external ACME certificate client against
 * IIS site 1, guarded by the service's stop coordination and bounded by time limits. It also edits
 * the bindings of the IIS "Default Web Site" through ServerManager. For search-result exports it
 * writes a file, stores a 24-hour download token and sends the user an inbox message, then cleans
 * up expired tokens and files and warns users whose export tasks expired unprocessed. It also
 * holds the long-running work-queue expiration polling loop and its crash handling.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Microsoft.Win32;
using Microsoft.Web.Administration;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.WorkflowService.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WorkflowService
{
    public partial class WorkflowService : ServiceBase
    {
        /// <summary>
        /// Runs the bundled certificate client for IIS site 1 and returns its captured output
        /// through the out parameters. A stop-coordination admission must succeed before anything
        /// runs, and every admitted run releases its slot in the finally block. Any abnormal
        /// outcome of the child run (not reaped, cancelled, not started, timed out) is turned into
        /// an exception. Output is only logged when the run ends normally.
        /// </summary>
        private void DoTask_ProvisionSSLInIIS(Dravobex.ContentCentral.BusinessObjects.WorkflowServiceTask.ProvisionSSLInIISRequest request, out string stdOutput, out string stdError)
        {
            // The directory is taken from the executing assembly's CodeBase URI;
            // UnescapeDataString turns escapes such as %20 back into spaces, so the resulting path
            // points at the real folder.
            var uri = new UriBuilder(Assembly.GetExecutingAssembly().GetName().CodeBase);
            string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));

            // The generation is read once before admission. TryEnterGenerationCallback gets this
            // snapshot, a delegate that rereads the current generation, and a delegate that
            // reports true once a stop has begun or the service is not started.
            int callbackGeneration = Volatile.Read(ref SchedulerGeneration);
            if (!global::Dravobex.ContentCentral.Installation.ServiceStopCoordinator.TryEnterGenerationCallback(
                ref ExternalChildOperationsInFlight,
                callbackGeneration,
                delegate { return Volatile.Read(ref SchedulerGeneration); },
                delegate { return Volatile.Read(ref _stopStarted) != 0 || !Volatile.Read(ref ServiceStarted); }))
            {
                // This throw sits before the try, so a refused admission never reaches
                // ExitGenerationCallback; only successful entries are paired with an exit.
                throw new OperationCanceledException("The external certificate operation was canceled before admission.");
            }

            // From here on the admission is held, and the finally block releases
            // ExternalChildOperationsInFlight exactly once, whether the run completes or throws.
            try
            {
                // keep the address a single quoted argument
                string emailAddress = (request.RenewalNotificationEmailAddress ?? string.Empty)
                    .Replace("\"", string.Empty)
                    .Replace("\\", string.Empty);

                // Output redirection requires UseShellExecute to be false. The site id is fixed at
                // 1, and the sanitized address is placed inside double quotes so it stays one
                // argument.
                var sInfo = new ProcessStartInfo()
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    FileName = path + @"\Resources\win-acme\letsencrypt.exe",
                    Arguments = String.Format(@"--plugin iissite --siteid 1 --emailaddress ""{0}"" --accepttos --usedefaulttaskuser", emailAddress),
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                // Staging is opt-in per request and adds a --baseuri argument that points the
                // client at the ACME staging endpoint.
                if (request.UseStagingEnvironmentIfAvailable)
                {
                    sInfo.Arguments += @" --baseuri https://acme-staging.api.letsencrypt.org/";
                }

                // A second stop check right before launch catches a stop that began after
                // admission, so no child process is started once shutdown is under way.
                if (Volatile.Read(ref _stopStarted) != 0)
                {
                    throw new OperationCanceledException("The external certificate operation was canceled before process start.");
                }

                // The child run is bounded by a 65-second and a 5-second limit and is handed
                // ExternalChildStopRequested; its outcome comes back as flags that are checked
                // below.
                var result = global::Dravobex.ContentCentral.Installation.BoundedProcessRunner.RunWithDeadline(
                    sInfo,
                    TimeSpan.FromSeconds(65),
                    TimeSpan.FromSeconds(5),
                    ExternalChildStopRequested);

                // The out parameters are set before any outcome check, so whatever text was
                // captured is already assigned when one of the checks below throws.
                stdOutput = result.StandardOutput;
                stdError = result.StandardError;
                // The checks run in a fixed order, so a run that both timed out and failed to be
                // reaped reports the reap failure rather than the timeout.
                if (!result.TreeReaped)
                {
                    throw new InvalidOperationException("The external certificate process tree or output readers did not stop within the execution limit.");
                }

                if (result.Cancelled)
                {
                    throw new OperationCanceledException("The external certificate operation was canceled during service stop.");
                }

                if (!result.Started)
                {
                    throw new InvalidOperationException("The external certificate process could not be started safely.");
                }

                if (result.TimedOut)
                {
                    throw new System.TimeoutException("The external certificate process exceeded its execution limit.");
                }
            }
            finally
            {
                global::Dravobex.ContentCentral.Installation.ServiceStopCoordinator.ExitGenerationCallback(
                    ref ExternalChildOperationsInFlight);
            }

            // Reached only when no exception was thrown, and after the finally block has already
            // released the in-flight slot.
            if (!string.IsNullOrEmpty(stdOutput))
            {
                LogHelper.Log("DoTask_ProvisionSSLInIIS: StdOutput: " + stdOutput, TraceEventType.Information);
            }
            if (!string.IsNullOrEmpty(stdError))
            {
                LogHelper.Log("DoTask_ProvisionSSLInIIS: StdError: " + stdError, TraceEventType.Warning);
            }
        }

        /// <summary>
        /// Sets the host name on the Default Web Site's HTTP/HTTPS bindings on ports 80 and 443.
        /// Failures do not throw; they are logged and returned in errorMessage, and a null
        /// errorMessage means success.
        /// </summary>
        private void DoTask_SetIISSiteBindingHostname(Dravobex.ContentCentral.BusinessObjects.WorkflowServiceTask.SetIISSiteBindingHostnameRequest request, out string errorMessage)
        {
            errorMessage = null;

            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    // The site is looked up by its exact name; if it is missing, the general catch
                    // below turns this into an errorMessage.
                    Site defaultWebSite = serverManager.Sites["Default Web Site"];

                    if (defaultWebSite == null)
                    {
                        throw new Exception("Cannot find Default Web Site");
                    }

                    // add hostname to http and https bindings
                    var httpBindings = defaultWebSite.Bindings.Where(b =>
                        (b.EndPoint != null &&
                        (b.EndPoint.Port == 80 ||
                        b.EndPoint.Port == 443) &&
                        (b.Protocol == "http" ||
                        b.Protocol == "https"))
                    );

                    // Each matching binding is rewritten to all addresses with the new host
                    // header. For example, a binding on port 443 with Hostname "host1" becomes
                    // "*:443:host1", which replaces any specific IP that was in the binding
                    // before.
                    foreach (Binding binding in httpBindings)
                    {
                        binding.BindingInformation = String.Format("*:{0}:{1}", binding.EndPoint.Port, request.Hostname);
                    }

                    // Nothing reaches the IIS configuration until CommitChanges, so an exception
                    // earlier in the block leaves the configuration unchanged.
                    serverManager.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogHelper.Log("DoTask_SetIISSiteBindingHostname: Exception: " + ex.Message, TraceEventType.Error);
            }
        }

        /// <summary>
        /// Removes every Default Web Site binding whose protocol and port match the request, and
        /// reports errors through errorMessage instead of throwing.
        /// </summary>
        private void DoTask_RemoveIISSiteBindingByProtocolAndPort(Dravobex.ContentCentral.BusinessObjects.WorkflowServiceTask.RemoveIISSiteBindingByProtocolAndPortRequest request, out string errorMessage)
        {
            errorMessage = null;

            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                    Site defaultWebSite = serverManager.Sites["Default Web Site"];

                    if (defaultWebSite == null)
                    {
                        throw new Exception("Cannot find Default Web Site");
                    }

                    var bindings = defaultWebSite.Bindings.Where(b =>
                        b.EndPoint != null &&
                        b.EndPoint.Port == request.Port &&
                        b.Protocol == request.Protocol
                    );

                    // removeAll sometimes loses bindings, so use Remove with unique bind information

                    var bindingInformationList = new List<String>();
                    // The distinct BindingInformation strings are collected first, which fully
                    // enumerates the lazy Where query before the removal loop below starts
                    // changing the Bindings collection.
                    foreach (Binding binding in bindings)
                    {
                        if (bindingInformationList.Contains(binding.BindingInformation) == false)
                        {
                            bindingInformationList.Add(binding.BindingInformation);
                        }
                    }

                    foreach (String bindingInfo in bindingInformationList)
                    {
                        Binding binding;
                        // The collection is queried again after each removal, and the loop
                        // continues until no binding with this information string remains. This
                        // removes duplicates that share identical binding information. The match
                        // here is on BindingInformation alone.
                        while ((binding = defaultWebSite.Bindings.Where(b => b.BindingInformation == bindingInfo).FirstOrDefault()) != null)
                        {
                            if (binding != null) defaultWebSite.Bindings.Remove(binding);
                        }
                    }

                    // All removals are written in a single commit at the end.
                    serverManager.CommitChanges();
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogHelper.Log("DoTask_RemoveIISSiteBindingByProtocolAndPort: Exception: " + ex.Message, TraceEventType.Error);
            }
        }

        /// <summary>
        /// Builds a search-result export for a user and records the outcome on the task. Up to two
        /// attempts are made, with a 2-second pause between them. The flags fileAndTokenPersisted
        /// and userMessageCreated let a retry skip work that already succeeded. The task is always
        /// marked complete, with Success showing whether the export worked, unless an exception
        /// escapes the method.
        /// </summary>
        private void DoTask_ExportSearchResults(WorkflowServiceTask task)
        {
            const string logSource = "WorkflowService.DoTask_ExportSearchResults";
            // Deserializes the request from the task's XML.
            var request = WorkflowServiceTask.GetObjectFromXml<ExportSearchResultsRequest>(task.TaskRequest);

            var user = new User();
            // This check runs before the retry loop, so a missing user propagates to the caller
            // with no failure message and no task result written.
            if (!user.LoadByPrimaryKey(request.UserId))
                throw new Exception("User not found");

            string folder = new XmlKeyedSection.SystemFolders().WorkflowExport;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            // Only csv, xlsx and xml are accepted, compared without regard to case; null or any
            // other value becomes csv. For example "XLSX" gives "xlsx" and "pdf" gives "csv".
            string ext = (request.Format ?? "csv").ToLowerInvariant();
            if (ext != "csv" && ext != "xlsx" && ext != "xml")
            {
                ext = "csv";
            }
            // The token and timestamp are fixed before the loop, so both attempts use the same
            // file name, token and download link.
            var token = Guid.NewGuid();
            var generatedUtc = DateTime.UtcNow;
            // Produces names shaped like "SearchResults_<yyyyMMdd_HHmmss>UTC_<32 hex digits>.csv".
            // The "N" format writes the GUID without hyphens, which makes each name unique.
            string safeFileName = $"{request.GridType}Results_{generatedUtc:yyyyMMdd_HHmmss}UTC_{token:N}.{ext}";
            string filePath = Path.Combine(folder, safeFileName);

            int attempt = 0;
            Exception lastEx = null;
            bool userMessageCreated = false;
            bool fileAndTokenPersisted = false;

            // At most two attempts; every successful path returns from inside the loop.
            while (attempt < 2)
            {
                try
                {
                    attempt++;

                    // Resolving the grid type inside the loop lets a retry reuse the same value;
                    // an unknown or null GridType falls back to Search, which
                    // GetExportLocationName names "Search".
                    GridColumn.TypeOfGrid gridType;
                    if (!Enum.TryParse(request.GridType, out gridType))
                    {
                        gridType = GridColumn.TypeOfGrid.Search;
                    }

                    // After the file and token exist, a retry skips generating the data and
                    // writing the file again.
                    if (!fileAndTokenPersisted)
                    {
                        // generate dataset (filter per user + master/detail on demand)
                        DataSet dataSet;
                        if (request.IsPostScanDocumentExport)
                        {
                            // Export PostScan record rows.
                            dataSet = ExportDataSetGenerator.GenerateFromPostScanDocumentIds(
                                request.DocumentIds,
                                gridType,
                                user
                            );
                        }
                        else
                        {
                            dataSet = ExportDataSetGenerator.GenerateFromDocumentIds(
                                request.DocumentIds,
                                gridType,
                                user,
                                request.IncludeLineItems,
                                request.ContentItemIds
                            );
                        }

                        // Only the first table of the generated data set is written to the file.
                        var dataTable = dataSet.Tables[0];

                        // create file
                        using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            // ext can only be csv, xlsx or xml at this point, so the final else
                            // handles xml. FileMode.Create truncates any partial file left by a
                            // failed first attempt.
                            if (ext == "csv")
                                SimpleCsvWriter.WriteDataTableToCsv(dataTable, fs);
                            else if (ext == "xlsx")
                                SimpleXlsxWriter.WriteDataTableToXlsx(dataTable, fs);
                            else
                                SimpleXmlWriter.WriteDataTableToXml(dataTable, fs);
                        }

                    }

                    // insert token + storedFileName (idempotent; retry-safe via primary key)
                    var existingToken = new ExportDownloadToken();
                    // The token is looked up by its primary key first, so a retry after a failure
                    // later in the attempt does not insert the same token twice.
                    if (!existingToken.LoadByPrimaryKey(token))
                    {
                        existingToken.Token = token;
                        existingToken.UserId = request.UserId;
                        existingToken.FileName = safeFileName;
                        existingToken.CreatedUtc = DateTime.UtcNow;
                        existingToken.ExpiresUtc = DateTime.UtcNow.AddHours(24);
                        existingToken.Save();
                    }

                    // Set only after both the file and the token row exist; this one flag guards
                    // both the file regeneration and the later cleanup.
                    fileAndTokenPersisted = true;

                    // create user message (with absolute download link)
                    if (!userMessageCreated)
                    {
                        // The link is the configured scheme and server plus the application path,
                        // followed by the download handler with the token in "N" form as its query
                        // value.
                        var serverInfo = new XmlKeyedSection.ServerInfo();
                        string absoluteUrl =
                            $"{serverInfo.WebServerSchemeAndServer}{serverInfo.WebServerApplicationPath}/Action/DownloadExportHandler.ashx?token={token:N}";

                        var message = new UserMessage();
                        message.UserId = request.UserId;
                        message.ReceivedUtc = DateTime.UtcNow;
                        message.FromName = "Content Central System";

                        string exportLocationName = GetExportLocationName(gridType);

                        message.Subject = $"{exportLocationName} Export Ready";
                        // N0 adds group separators to the count, for example 1234 becomes "1,234"
                        // under a culture that uses commas, and the timestamp is the shared UTC
                        // generation time.
                        message.BodyHtml = $"<p>Your export of {request.DocumentIds.Count:N0} results from {exportLocationName} is ready for download (generated {generatedUtc:M/d/yyyy h:mm:ss tt} UTC).</p>"
                                         + $"<p><a href=\"{absoluteUrl}\">Download {safeFileName}</a></p>"
                                         + "<p><em>This download link will expire in 24 hours.</em></p>";
                        message.IsRead = false;
                        message.Save();

                        // Marking the message as sent keeps a retry from sending a second message
                        // when only the task save below failed.
                        userMessageCreated = true;
                    }

                    // success
                    var resultObj = new ExportSearchResultsResponse
                    {
                        Success = true,
                        FileName = safeFileName,
                        DownloadToken = token.ToString("N")
                    };

                    // If this save throws, the catch below retries the attempt; the file, token
                    // and message steps are skipped, and only the response and save are redone.
                    task.TaskResult = WorkflowServiceTask.GetObjectAsXml(resultObj);
                    task.TaskComplete = true;
                    task.Save();

                    LogHelper.Log($"{logSource} - Completed export for user {user.UserName}: {safeFileName}", TraceEventType.Information);
                    return; // done
                }
                catch (OutOfMemoryException)
                {
                    // Out-of-memory escapes right away, with no retry, no failure message and no
                    // task result.
                    throw; // critical
                }
                catch (Exception exception)
                {
                    lastEx = exception;
                    LogHelper.Log($"{logSource} - Attempt {attempt} failed: {exception.Message}", TraceEventType.Error, "Workflow");
                    LogHelper.Log(exception);

                    // The 2-second pause happens only between the first and second attempts, never
                    // after the last one.
                    if (attempt < 2)
                    {
                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(2));
                    }
                }
            }

            // --- Finalization ---
            if (userMessageCreated)
            {
                // Reached when the message was sent but saving the task failed on every attempt.
                // The user already has a working link, so the task is recorded as a success. This
                // save is outside any try, so a third failure here propagates.
                var resultObj = new ExportSearchResultsResponse
                {
                    Success = true,
                    FileName = safeFileName,
                    DownloadToken = token.ToString("N")
                };

                task.TaskResult = WorkflowServiceTask.GetObjectAsXml(resultObj);
                task.TaskComplete = true;
                task.Save();

                LogHelper.Log($"{logSource} - Export was already delivered on a prior attempt; finalizing task as success for user {user.UserName}: {safeFileName}", TraceEventType.Information);
                return;
            }

            // failure: clean up partial file (only if we never persisted)
            if (!fileAndTokenPersisted)
            {
                // The file is deleted only if the token was never saved; once a token exists the
                // file stays so its link works, and expired files are removed by
                // CleanupExpiredExports. A delete error is logged and does not stop the rest of
                // the method.
                try { if (File.Exists(filePath)) File.Delete(filePath); } catch (Exception exception) { LogHelper.Log(exception); }
            }

            // failure notification (best-effort)
            try
            {
                var message = new UserMessage();
                message.UserId = request.UserId;
                message.ReceivedUtc = DateTime.UtcNow;
                message.FromName = "Content Central System";
                var gridType = GridColumn.TypeOfGrid.ApprovalQueue;
                // If parsing fails, TryParse sets gridType to the enum default, not to
                // ApprovalQueue, so the initial value does not survive a failed parse.
                Enum.TryParse<GridColumn.TypeOfGrid>(request.GridType, out gridType);
                string exportLocationName = GetExportLocationName(gridType);
                message.Subject = $"{exportLocationName} Export Failed";
                // SecurityElement.Escape replaces characters such as < and & with entities, so the
                // exception text shows as text in the HTML body. The ErrorMessage in the task
                // result below keeps the raw text.
                message.BodyHtml = $"<p>Your export of {request.DocumentIds.Count:N0} results from {exportLocationName} could not be completed.</p>"
                                 + $"<p>Error: {(lastEx != null ? System.Security.SecurityElement.Escape(lastEx.Message) : "Unknown error")}</p>"
                                 + "<p>Please try again later or contact your administrator.</p>";
                message.IsRead = false;
                // If sending the failure message fails, it is silently ignored, and the failed
                // result is still written to the task.
                message.Save();
            }
            catch { /* swallow */ }

            // final failure state
            var failed = new ExportSearchResultsResponse
            {
                Success = false,
                ErrorMessage = lastEx != null ? lastEx.Message : "Unknown error"
            };

            // A failed export is also marked complete; Success=false together with ErrorMessage is
            // what sets it apart from a successful one.
            task.TaskResult = WorkflowServiceTask.GetObjectAsXml(failed);
            task.TaskComplete = true;
            task.Save();
        }

        /// <summary>
        /// Checks for export-search tasks that have expired without being picked up and
        /// notifies the requesting user before the task is removed by the general
        /// expired-task reaping that follows. Without this, a queued export whose task
        /// ages out silently disappears from the user's Tasks Requested queue with no
        /// indication of what happened.
        /// </summary>
        private void NotifyExpiredExportTasksBeforeReap(System.TimeSpan expiration)
        {
            WorkflowServiceTaskCollection expiredTasks;
            // This notification is best-effort: a failure here must never crash the
            // workflow service thread it runs on.
            try
            {
                // A load failure is logged and the method returns without sending anything, so one
                // bad query does not affect the caller.
                expiredTasks = WorkflowServiceTaskCollection.LoadExpiredByTaskType(
                    false,
                    expiration,
                    WorkflowServiceTask.TaskType.ExportSearchResults.ToString());
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception exception)
            {
                LogHelper.Log(exception);
                return;
            }

            // With no expired export tasks there is nothing to send.
            if (expiredTasks == null || expiredTasks.Count == 0)
            {
                return;
            }

            foreach (WorkflowServiceTask task in expiredTasks)
            {
                try
                {
                    var request = WorkflowServiceTask.GetObjectFromXml<ExportSearchResultsRequest>(
                        task.TaskRequest);
                    // A task whose request XML gives back null gets no message and is skipped.
                    if (request == null)
                    {
                        continue;
                    }

                    GridColumn.TypeOfGrid gridType;
                    // The TryParse result is ignored. On failure gridType holds the enum's default
                    // value, and the name comes from whichever case matches it, or "Search" if
                    // none does.
                    Enum.TryParse(request.GridType, out gridType);
                    string exportLocationName = GetExportLocationName(gridType);

                    var message = new UserMessage();
                    message.UserId = request.UserId;
                    message.ReceivedUtc = DateTime.UtcNow;
                    message.FromName = "Content Central System";
                    message.Subject = $"{exportLocationName} Export Failed";
                    // A null DocumentIds list is counted as 0 results instead of throwing.
                    message.BodyHtml = $"<p>Your export of {(request.DocumentIds != null ? request.DocumentIds.Count : 0):N0} results from {exportLocationName} could not be completed.</p>"
                                     + "<p>Error: The export was not processed in time and has expired.</p>"
                                     + "<p>Please try again later or contact your administrator.</p>";
                    message.IsRead = false;
                    message.Save();
                }
                catch (OutOfMemoryException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    // A failure for one task is logged and the loop moves on, so the remaining
                    // users are still notified.
                    LogHelper.Log(exception);
                }
            }
        }

        /// <summary>
        /// Maps a grid type to the name used in export message subjects and bodies. Search and
        /// Searchv7 share "Search", and any value without its own case also gets "Search".
        /// </summary>
        private static string GetExportLocationName(GridColumn.TypeOfGrid gridType)
        {
            switch (gridType)
            {
                // Approval queues
                case GridColumn.TypeOfGrid.ApprovalQueue:
                    return "Approval Queue";
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                    return "Admin Approval Queue";
                case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                    return "Review Approval Queue";
                case GridColumn.TypeOfGrid.HistoryApprovalQueue:
                    return "Approval History";

                // Coding queues
                case GridColumn.TypeOfGrid.CodingQueue:
                    return "Coding Queue";
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    return "Admin Coding Queue";

                // Work queues
                case GridColumn.TypeOfGrid.WorkQueue:
                    return "Work Queue";
                case GridColumn.TypeOfGrid.AdminWorkQueue:
                    return "Admin Work Queue";

                // Signature queues
                case GridColumn.TypeOfGrid.SignatureQueue:
                    return "Signature Queue";
                case GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return "Signature Queue - Docs Awaiting Signatures";

                // Other grids
                case GridColumn.TypeOfGrid.CheckedOut:
                    return "Checked Out";
                case GridColumn.TypeOfGrid.Favorites:
                    return "Favorites";
                case GridColumn.TypeOfGrid.Search:
                case GridColumn.TypeOfGrid.Searchv7:
                    return "Search";

                default:
                    return "Search";
            }
        }

        private void CleanupExpiredExports()
        {
            try
            {
                var folder = new XmlKeyedSection.SystemFolders().WorkflowExport;

                // Get all expired tokens
                var expiredTokens = new ExportDownloadTokenCollection();
                // Selects tokens whose ExpiresUtc is already in the past; tokens get a 24-hour
                // expiry when they are created in DoTask_ExportSearchResults.
                expiredTokens.Query.Where(expiredTokens.Query.ExpiresUtc < DateTime.UtcNow);
                // When the query loads no rows, nothing is deleted and no save is made.
                if (expiredTokens.Query.Load())
                {
                    // With an empty export folder setting no files are deleted, but the expired
                    // tokens are still removed from the database.
                    string exportFolderFullPath = string.IsNullOrEmpty(folder)
                        ? null
                        : Path.GetFullPath(folder);

                    // Each token is marked deleted only after its file step succeeds. If
                    // File.Delete throws, that token stays in place for a later run, and the
                    // single Save after the loop writes all marked deletions together.
                    foreach (ExportDownloadToken token in expiredTokens)
                    {
                        try
                        {
                            // Delete the physical file, guarding against path traversal via the
                            // stored FileName.
                            if (exportFolderFullPath != null && !string.IsNullOrWhiteSpace(token.FileName))
                            {
                                // GetFileName keeps only the last path segment, so a stored name
                                // such as "..\..\x.csv" becomes "x.csv" and the delete stays
                                // inside the export folder.
                                var fileNameOnly = Path.GetFileName(token.FileName);
                                if (!string.IsNullOrEmpty(fileNameOnly))
                                {
                                    var filePath = Path.Combine(exportFolderFullPath, fileNameOnly);
                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }
                                }
                            }

                            // Mark the token for deletion
                            token.MarkAsDeleted();
                        }
                        catch
                        {
                            // Swallow exceptions to not let a single file delete failure kill the whole cleanup
                        }
                    }

                    // Save all the deleted tokens
                    expiredTokens.Save();
                }
            }
            catch (Exception exception)
            {
                // A failure in the query or the final Save is logged here; the method does not
                // throw.
                LogHelper.Log("WorkflowService.CleanupExpiredExports - Error", TraceEventType.Error, "Workflow");
                LogHelper.Log(exception);
            }
        }

        /// <summary>
        /// Builds one event-log entry: the localized header, then the exception's ToString, then
        /// the ToString of each inner exception down the chain, with each part followed by blank
        /// lines.
        /// </summary>
        private void WriteTaskMethodExceptionLogEntry(Exception ex)
        {
            string message = LocalizedResources.SR_WorkflowService_TaskMethod_Error;
            message += Environment.NewLine + Environment.NewLine;
            message += ex.ToString() + Environment.NewLine + Environment.NewLine;

            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
                message += ex.ToString() + Environment.NewLine + Environment.NewLine;
            }

            WriteLogEntry(message, EventLogEntryType.Error);
        }

        /// <summary>
        /// Background loop that runs work-queue expiration about every five seconds. Each cycle
        /// checks abort, pause, license gating and memory pressure before doing any work. A schema
        /// check failure or an edition that does not allow the work ends the thread. Out-of-memory
        /// writes crash diagnostics and restarts the service, and any other exception that escapes
        /// the inner handling is logged and ends the thread.
        /// </summary>
        private void WorkQueueExpirationEventMethod()
        {
            try
            {
                while (true)
                {
                    // Returning here is the only normal exit when the service is shutting down.
                    if (this.IsAborted)
                    {
                        return;
                    }

                    CheckForPauseEvent();

                    // While service work is gated, stay on this thread and wait instead of exiting.
                    if (!_licenseGate.ShouldProcessWork())
                    {
                        // While the license gate is closed the thread stays alive and checks again
                        // every 60 seconds, so work resumes once the gate opens.
                        Thread.Sleep(TimeSpan.FromSeconds(60));
                        continue;
                    }

                    // When memory pressure pauses work, the cycle starts over at the abort and
                    // pause checks without running expiration.
                    if (PausedForMemoryPressure())
                    {
                        continue;
                    }

                    // A failed schema check ends this thread for good instead of retrying.
                    if (TestSqlSchema() == false)
                    {
                        return;
                    }

                    // A SqlException skips the 5-second sleep, so the next cycle starts right
                    // away, after the same gate checks.
                    try
                    {
                        // The license edition is read again every cycle; an edition that does not
                        // allow packet and work-queue processing ends the thread.
                        var serviceLicense = new global::Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense();
                        if (!WorkflowEditionPolicy.MayProcessPacketAndWorkQueue(serviceLicense.Edition))
                        {
                            return;
                        }

                        // The sleep runs only after a successful expiration pass, which sets the
                        // polling interval.
                        DoWorkQueueExpiration();
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                    catch (SqlException)
                    {
                        // database unavailable - try again on the next cycle
                    }
                    catch (OutOfMemoryException)
                    {
                        throw; // rethrow so the accessable catch can handle it
                    }
                    catch (Exception exception)
                    {
                        // An unexpected error during poll/setup must not permanently kill this
                        // singleton worker. Pause and retry.
                        WriteThrottledLogEntry(
                            "WorkQueueExpirationPollWedge",
                            "Work-queue expiration poll/setup failed with a non-SQL error; work-queue auto-expiration is paused for this cycle and will retry. Exception: " + exception,
                            System.Diagnostics.EventLogEntryType.Error);
                        // After an unexpected error the loop pauses for the same 5 seconds and
                        // then tries again, and the log entry is throttled under a fixed key.
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                }
            }
            catch (OutOfMemoryException memEx)
            {
                // The metrics are copied while holding _documentMetricsLock, so the crash writer
                // works on a snapshot and does not hold the lock during slow diagnostic output.
                Dictionary<Guid, DocumentProcessingMetrics> metricsCopy;
                lock (_documentMetricsLock)
                {
                    metricsCopy = new Dictionary<Guid, DocumentProcessingMetrics>(_documentMetrics);
                }
                _crashDiagnostics.SetDocumentMetrics(metricsCopy, DocumentsBeingProcessed, PostScanDocumentsBeingProcessed);
                _crashDiagnostics.WriteCrashDiagnostics("OutOfMemoryException in WorkQueueExpirationEventMethod - " + memEx.Message);

                // The service is restarted by its display name, with WriteLogEntry passed as the
                // logging callback.
                ServiceRestartUtility.RestartService("Dravobex Content Central Workflow Service", "OutOfMemoryException in WorkQueueExpirationEventMethod - " + memEx.Message + " - restarting service", WriteLogEntry);
            }
            catch (Exception ex)
            {
                // Exceptions that escape the inner try, for example from CheckForPauseEvent or
                // TestSqlSchema, end up here; they are logged with their full inner-exception
                // chain and the thread ends without a restart.
                string message = LocalizedResources.SR_WorkflowService_WorkQueueExpirationEventMethod_Error;
                message += Environment.NewLine + Environment.NewLine;
                message += ex.ToString() + Environment.NewLine + Environment.NewLine;

                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    message += ex.ToString() + Environment.NewLine + Environment.NewLine;
                }

                WriteLogEntry(message, EventLogEntryType.Error);
            }
        }
    }
}
