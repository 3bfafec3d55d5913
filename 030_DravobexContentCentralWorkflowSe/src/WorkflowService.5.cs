/*
 * Runs background work for a Windows service. It reads fax confirmation emails from a POP3 mailbox
 * and stores them as user messages, deletes packet-completion and signature-session commands after
 * they run, expires overdue work-queue rows page by page, and picks and runs live-event workflow
 * commands. CheckForLiveEvent claims a document or post-scan document in the shared
 * DocumentsBeingProcessed or PostScanDocumentsBeingProcessed sets, under their locks, and
 * DoLiveEvent releases that claim, so the two calls must be paired. Long loops call
 * CheckForPauseEvent and test IsAborted between items, so a pause or stop takes effect before the
 * whole batch is done.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;
using System.Timers;
using Chilkat;
using EntitySpaces.Core;
using EntitySpaces.LoaderMT;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Microsoft.Web.Administration;
using DiagnosticsEventLog = System.Diagnostics.EventLog;
using DiagnosticsEventLogEntryType = System.Diagnostics.EventLogEntryType;
using FaxSettings = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.FaxSettings;
using MailSettings = Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.MailSettings;

namespace Dravobex.ContentCentral.WorkflowService
{
    public partial class WorkflowService : ServiceBase
    {
        #region Private Delegate Methods

        /// <summary>
        /// Walks the confirmation mailbox newest-first. A body holding the "CCRFRefId:" marker is
        /// followed by 32 characters, which are parsed as the user's Guid; the message is then
        /// stored as a UserMessage and, when enabled, forwarded to the user's address. Each message
        /// that downloads fully is then deleted, whether or not it had the marker or its processing
        /// succeeded. A failed download, a failed delete or an abort ends the run.
        /// </summary>
        private void DoRelayFaxResponseCapture(FaxSettings faxSettings)
        {
            var pop3 = new MailMan();
            pop3.UnlockComponent("CHILKAT_UNLOCK_CODE");
            pop3.MailHost = faxSettings.ConfirmationPop3Host;
            pop3.MailPort = faxSettings.ConfirmationPort;
            // Implicit SSL is turned on only for SslTls; any other encryption setting leaves
            // PopSsl false.
            pop3.PopSsl = (faxSettings.ConfirmationEncryption == EmailEncryptionType.SslTls);
            pop3.Pop3SPA = faxSettings.ConfirmationUseSPA;
            pop3.PopUsername = faxSettings.ConfirmationUsername;
            pop3.PopPassword = faxSettings.ConfirmationPasswordClearText;

            // Events must be enabled for OnPercentDone to fire. That handler is how a pause or
            // abort request reaches a long header or message download.
            pop3.EnableEvents = true;
            pop3.OnPercentDone += OnRelayFaxResponsePercentDone;

            EmailBundle eb = null;
            try
            {
                // Retrieve the email bundle.
                eb = pop3.GetAllHeaders(0);

                // A null or empty bundle skips the loop, and the finally block still ends the POP3
                // session.
                if ((eb != null) && (eb.MessageCount>0))
                {
                    // Sort the message bundle from the most recent to
                    // the oldest within the bundle.
                    eb.SortByDate(true);

                    var continueLoop = true;

                    for (var e = 0; e < eb.MessageCount; e++)
                    {
                        if (!continueLoop)
                            return;

                        // Save the email.
                        var email = eb.GetEmail(e);

                        // GetFullEmail replaces the header-only object with the complete message.
                        // Null ends the run and leaves this and any later messages on the server
                        // for a later run.
                        email = pop3.GetFullEmail(email);
                        if (email == null)
                        {
                            continueLoop = false;
                            return;
                        }

                        if (!continueLoop)
                            return;

                        // Process the email.
                        if (email.Body.Contains("CCRFRefId:"))
                        {
                            try
                            {
                                // "CCRFRefId:" is 10 characters, so if the marker starts at index
                                // 40, characters 50 to 81 are read. They must be a Guid written as
                                // 32 digits with no dashes. A bad value or fewer than 32 remaining
                                // characters throws, and the catch below handles it.
                                int startIndex = email.Body.IndexOf("CCRFRefId:");
                                var strUserId = email.Body.Substring(startIndex + "CCRFRefId:".Length, 32);
                                var userId = new Guid(strUserId);
                                var user = new User();
                                // An unknown user aborts only this message's processing; the
                                // message is still deleted below.
                                if (!user.LoadByPrimaryKey(userId))
                                    throw new Exception("User does not exist.");

                                var userMessage = new UserMessage();
                                userMessage.UserId = userId;
                                // FromName and Subject are cut to the column's maximum length
                                // before Save. If the column allowed 255 characters, a
                                // 300-character subject keeps its first 255.
                                var colMaxLength = Common.GetColumnMaxLength(userMessage, "FromName");
                                if (email.FromName.Length > colMaxLength)
                                    userMessage.FromName = email.FromName.Substring(0, (int)colMaxLength);
                                else
                                    userMessage.FromName = email.FromName;
                                colMaxLength = Common.GetColumnMaxLength(userMessage, "Subject");
                                if (email.Subject.Length > colMaxLength)
                                    userMessage.Subject = email.Subject.Substring(0, (int)colMaxLength);
                                else
                                    userMessage.Subject = email.Subject;
                                // Strips the marker and the 32-character id, 42 characters in all,
                                // from the plain body so the reference never reaches the stored
                                // message or the forward.
                                var nonHtmlBody = email.Body.Remove(startIndex, 32 + "CCRFRefId:".Length);
                                var htmlBody = "";
                                if (email.HasHtmlBody())
                                {
                                    var theHtmlBody = email.GetHtmlBody();
                                    // htmlBody stays empty when the HTML part lacks the marker.
                                    // That HTML part is then dropped, and the encoded plain text
                                    // is used instead.
                                    if (theHtmlBody.Contains("CCRFRefId:"))
                                    {
                                        var tmpStartIndex = theHtmlBody.IndexOf("CCRFRefId:");
                                        htmlBody = theHtmlBody.Remove(tmpStartIndex, 32 + "CCRFRefId:".Length);
                                    }
                                }
                                // Fallback body: the plain text is HTML-encoded and line breaks
                                // become <br /> tags. "\r\n" is replaced before "\n", so a Windows
                                // line break gives one tag, not two.
                                userMessage.BodyHtml = !String.IsNullOrEmpty(htmlBody)
                                    ? htmlBody
                                    : System.Net.WebUtility.HtmlEncode(nonHtmlBody).Replace("\r\n", "<br />").Replace("\n", "<br />");
                                userMessage.Save();

                                // Forwarding needs three things: the fax option on, an SMTP host
                                // configured in the mail settings, and an email address on the
                                // user.
                                var mailSettings = new MailSettings();
                                if (faxSettings.SendConfirmationToEmail &&
                                    !String.IsNullOrEmpty(mailSettings.SmtpHost) &&
                                    !String.IsNullOrEmpty(user.Email))
                                {
                                    var msgEmail = new Email();
                                    // The display name starts as UserName. FirstName replaces it
                                    // when set, and LastName is appended when set. FirstName "F"
                                    // with LastName "L" gives "F L"; LastName alone gives
                                    // "UserName L".
                                    var userFullName = user.UserName;
                                    if (!String.IsNullOrEmpty(user.FirstName))
                                        userFullName = user.FirstName;
                                    if (!String.IsNullOrEmpty(user.LastName))
                                        userFullName = userFullName + " " + user.LastName;
                                    msgEmail.AddTo(userFullName, user.Email);
                                    // The forward keeps the original sender, subject and date, so
                                    // the user sees it as coming from the fax sender.
                                    msgEmail.FromName = email.FromName;
                                    msgEmail.FromAddress = email.FromAddress;
                                    msgEmail.Subject = email.Subject;
                                    msgEmail.AddPlainTextAlternativeBody(nonHtmlBody);
                                    if (!String.IsNullOrEmpty(htmlBody))
                                        msgEmail.AddHtmlAlternativeBody(htmlBody);
                                    msgEmail.EmailDate = email.EmailDate;
                                    if (email.NumAttachments > 0)
                                    {
                                        for (var a = 0; a < email.NumAttachments; a++)
                                        {
                                            // Attachments whose data comes back null are left out
                                            // of the forward.
                                            var attData = email.GetAttachmentData(a);
                                            if (attData != null)
                                                msgEmail.AddDataAttachment(email.GetAttachmentFilename(a), attData);
                                        }
                                    }
                                    Messaging.SendEmailAsync(msgEmail);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while parsing the id, loading the user, saving or
                                // forwarding is logged as a warning. Processing then goes on to
                                // delete this message, so a bad message is not retried.
                                WriteLogEntry("There was a problem processing a RelayFax response." + Environment.NewLine +
                                              Environment.NewLine + ex.Message,
                                    DiagnosticsEventLogEntryType.Warning);
                            }
                        }

                        // Now delete the email.
                        if (!pop3.DeleteEmail(email))
                        {
                            // A failed delete stops the run. The message stays in the mailbox and
                            // is fetched again on a later run, which would store it again.
                            continueLoop = false;
                            return;
                        }

                        // Pause and abort are checked only after a message has been deleted, so
                        // stopping here leaves no message half-handled.
                        CheckForPauseEvent();
                        if (IsAborted)
                        {
                            continueLoop = false;
                            return;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every return path and on exceptions. Under POP3, messages marked for
                // deletion are removed only when the session is closed, so this call also makes
                // the loop's deletes take effect.
                pop3.Pop3EndSession();
            }
        }

        /// <summary>
        /// Raised by the mail component during a transfer. It blocks while the service is paused,
        /// and on abort it sets args.Abort so a stop request need not wait for a large download to
        /// finish.
        /// </summary>
        private void OnRelayFaxResponsePercentDone(object sender, PercentDoneEventArgs args)
        {
            CheckForPauseEvent();
            if (IsAborted)
                args.Abort = true;
        }

        /// <summary>
        /// Recalculates packet completion for the command's packet template, then tries to delete
        /// the command. An exception from the update still reaches the caller after the delete
        /// attempt.
        /// </summary>
        private void DoPacketCompletionUpdateEvent(ServiceCommand sc)
        {
            // When the schema check fails, the method returns before the try, so the command is
            // not deleted and stays pending.
            if (!TestSqlSchema())
                return;

            // Delete the command in a finally block so that it is dropped whether or not
            // the update succeeded, instead of being left pending for another attempt.
            try
            {
                PacketCompletionCollection.UpdateByPacketTemplateId(sc.PacketCompletionCommand.PacketTemplateId);
            }
            finally
            {
                // A delete failure is caught here because an exception thrown from a finally block
                // would replace one already in flight from the update.
                try
                {
                    sc.MarkAsDeleted();
                    sc.Save();
                }
                catch (Exception deleteException)
                {
                    // Surface the failure (don't silently re-pend the command).
                    try
                    {
                        // The logging call has its own try so that a logging failure cannot escape
                        // the finally block either.
                        WriteThrottledLogEntry(
                            "PacketCompletionCommandDelete",
                            string.Format(
                                "Failed to delete ServiceCommand {0} after a packet-completion update; the command will be re-processed until the delete succeeds. Exception: {1}",
                                sc.Id,
                                deleteException),
                            DiagnosticsEventLogEntryType.Error);
                    }
                    catch
                    {
                        // Suppress; nothing reasonable to do here.
                    }
                }
            }
        }

        /// <summary>
        /// Completes a signature session and flattens it into a PDF. The command is deleted
        /// only when the completion succeeds; any exception is passed on to the caller.
        /// </summary>
        private void DoSignatureSessionCompletionEvent(ServiceCommand sc)
        {
            // When the schema check fails, the method returns before anything runs, so the command
            // stays pending for a later cycle.
            if (!TestSqlSchema())
                return;

            // Declared outside the try so the delete-failure log can name the session. It stays
            // Guid.Empty if reading the command throws before it is set.
            var signatureSessionId = Guid.Empty;
            // Starts true and is cleared only by the catch, so the command is deleted only after
            // the completion call returns. A failed completion leaves the row to be retried.
            var shouldDelete = true;
            try
            {
                signatureSessionId = sc.SignatureSessionCompletionCommand.SignatureSessionId;
                SignatureSession.CompleteSignatureSessionAndFlattenToPdf(
                    signatureSessionId,
                    sc.SignatureSessionCompletionCommand.ExpectedDocumentVersionId,
                    sc.SignatureSessionCompletionCommand.ExpectedContentRevision);
            }
            catch (Exception)
            {
                shouldDelete = false;
                // A bare throw passes the original exception and stack trace to the caller after
                // the finally block has run.
                throw;
            }
            finally
            {
                if (shouldDelete)
                {
                    try
                    {
                        sc.MarkAsDeleted();
                        sc.Save();
                    }
                    catch (Exception deleteException)
                    {
                        try
                        {
                            WriteThrottledLogEntry(
                                "SignatureSessionCommandDelete",
                                string.Format(
                                    "Failed to delete ServiceCommand {0} after signature-session completion (session {1}); the command will be re-processed until the delete succeeds. Exception: {2}",
                                    sc.Id,
                                    signatureSessionId,
                                    deleteException),
                                DiagnosticsEventLogEntryType.Error);
                        }
                        catch
                        {
                            // Suppress; nothing reasonable to do here.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expires overdue work-queue rows in pages. Each row runs in its own transaction under the
        /// quarantine, on behalf of one administrator user. The loop ends on abort, when a load
        /// reports nothing, or when a page neither processes a row nor adds a new exclusion.
        /// </summary>
        private void DoWorkQueueExpiration()
        {
            // 1/12/2010 - Added logic to run as the first user in the first
            //				group membership of the Administrators group
            //				so that the audit-trail operation identifications
            //				are always documented by a specific user
            User adminUser = null;

            // 1/7/2010 - Converted the while loop into a load by page so that a
            //				large Work Queue is not loaded into memory all at once.
            // Quarantined IDs are kept across pages so that LoadExpiredByPage can skip
            // them; otherwise a quarantined row would take its page slot every cycle.
            var workQueueCollection = new WorkQueueDocumentCollection();
            // Holds ids of suspended rows that the next page loads should skip. It grows across
            // pages but is capped at 1000 entries below.
            var excludedIds = new List<Guid>();
            // No offset is passed. Processed rows are deleted by ExpireWorkQueueItem, and
            // suspended rows go into excludedIds, so each reload returns rows not yet handled.
            while (workQueueCollection.LoadExpiredByPage(MaxRecordsToProcessAtOnce, excludedIds))
            {
                if (IsAborted)
                    return;

                // Checked once per page, so a pause or abort takes effect only between pages, not
                // between rows.
                CheckForPauseEvent();

                // Snapshot the page into an in-memory list up front so that the outer
                // reader is done before any per-row work opens its own transaction scope.
                var pageItems = new List<WorkQueueDocument>();
                // The page is copied into a list first so that the collection's reader is finished
                // before each row opens its own transaction.
                foreach (WorkQueueDocument item in workQueueCollection)
                {
                    pageItems.Add(item);
                }

                var anyProcessedThisPage = false;
                var anyQuarantinedThisPage = false;
                foreach (var wqd in pageItems)
                {
                    // Rows without an Id are skipped and do not count as progress.
                    if (!wqd.Id.HasValue)
                        continue;

                    var queueId = wqd.Id.Value;

                    // Skip rows that recently failed, so that a deterministically-broken row
                    // does not wedge every expiration cycle by re-selecting itself.
                    if (_workQueueExpirationQuarantine.IsSuspended(queueId))
                    {
                        // Once 1000 ids are excluded, further suspended rows are skipped without
                        // being added and do not set anyQuarantinedThisPage. A page holding only
                        // such rows then ends the loop.
                        if (excludedIds.Count < 1000)
                        {
                            excludedIds.Add(queueId);
                            anyQuarantinedThisPage = true;
                        }
                        continue;
                    }

                    // 1/12/2010 - Moved loading of the 'Administrators' group outside
                    //				of the per-queue-item loop and added logic to load
                    //				the adminUser only if it has not been initialized
                    if (adminUser == null)
                    {
                        // Loaded at most once per call, and only when a row actually needs
                        // expiring. The acting user is the first membership of the
                        // "Administrators" group; with no memberships the [0] indexer throws, and
                        // that exception leaves this method.
                        var adminGroup = new Group();
                        adminGroup.LoadCustom("Administrators");
                        var adminGroupMembershipColl = new GroupMembershipCollection();
                        adminGroupMembershipColl.LoadByGroup(adminGroup.Id.Value);
                        adminUser = adminGroupMembershipColl[0].UpToUserByUserId;
                    }

                    // Capture the row in a local for the closure.
                    var itemForClosure = wqd;
                    // ExpireWorkQueueItem runs inside RunContained with the row id and a
                    // description naming the document and row. Only a true result is treated as
                    // success.
                    var processed = _workQueueExpirationQuarantine.RunContained(
                        queueId,
                        string.Format("work-queue expiration for document {0} (queue row {1})", wqd.DocumentId, queueId),
                        () => ExpireWorkQueueItem(itemForClosure, adminUser));

                    if (processed)
                    {
                        // Success is reported back to the quarantine and counts as progress for
                        // this page, so the loop fetches another page.
                        _workQueueExpirationQuarantine.RecordSuccess(queueId);
                        anyProcessedThisPage = true;
                    }
                }

                // Termination: if nothing actionable happened and nothing was just added to
                // the exclusion window, the next call would fetch the same page and loop
                // forever. Bail until the next service cycle.
                if (!anyProcessedThisPage && !anyQuarantinedThisPage)
                    break;
            }
        }

        /// <summary>
        /// Writes the departure workflow event and a minor document version, records the expiration
        /// details, and deletes the queue row, all inside one DatabaseTransactionScope.
        /// scope.Complete is reached only if every step succeeds, so an exception leaves the scope
        /// without completing it.
        /// </summary>
        private void ExpireWorkQueueItem(WorkQueueDocument wqd, User adminUser)
        {
            // Open the scope before any change so that the departure event, the new version
            // and the queue-row delete are committed or rolled back together.
            using (var scope = new DatabaseTransactionScope())
            {
                // Create the departure workflow event.
                WorkQueueDocument.CreateDepartureWorkflowEvent((Guid)wqd.DocumentId, wqd.UserId, wqd.GroupId,
                    (Guid)adminUser.Id);

                // The new version is attributed to the administrator's domain user name, with the
                // WorkQueueExpiration action.
                var oldDocVersion = wqd.UpToDocumentByDocumentId.AddVersionMinor(adminUser.DomainUserName,
                    DocumentVersion.ActionEnum.WorkQueueExpiration, true);
                // Fills the localized expiration text with the word for group or user, plus the
                // group name or the user's domain user name, depending on TypeEnum.
                oldDocVersion.XmlKeyValuePairs = WorkQueueDocument.DetailsToXml(string.Format(
                    LocalizedResources.SR_WorkQueueDocument_Expiration,
                    wqd.TypeEnum == WorkQueueDocument.MemberType.Group
                        ? LocalizedResources.SR_WorkQueueDocument_GroupLower
                        : LocalizedResources.SR_WorkQueueDocument_UserLower,
                    wqd.TypeEnum == WorkQueueDocument.MemberType.Group
                        ? wqd.UpToGroupByGroupId.Name
                        : wqd.UpToUserByUserId.DomainUserName));
                oldDocVersion.Save();

                var workQueueDocument = new WorkQueueDocument();
                // The row is reloaded by key inside the scope before deletion. If it is already
                // gone the delete is skipped, and the event and version are still committed.
                if (workQueueDocument.LoadByPrimaryKey((Guid)wqd.Id))
                {
                    workQueueDocument.MarkAsDeleted();
                    workQueueDocument.Save();
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Pages through pending service commands and returns the first one that can run now, after
        /// claiming its document or post-scan document in the shared sets. It returns null when no
        /// command is runnable. Once a document is blocked, every later command for it in the same
        /// scan is skipped, so commands for one document keep their order.
        /// </summary>
        private ServiceCommand CheckForLiveEvent()
        {
            var excludedDocumentIds = new HashSet<Guid>();
            var excludedPostScanDocumentIds = new HashSet<Guid>();
            var excludedCommandIds = new HashSet<Guid>();

            // The deferral set is cleared all at once when business hours begin, so deferred
            // commands are tried again. The business-hours calculation is skipped while the set is
            // empty.
            if (HasLiveEventBusinessHoursDeferrals() && new BusinessHoursCalculation(EventSourceName).IsWithinBusinessHours(DateTime.UtcNow))
                ClearAllLiveEventBusinessHoursDeferrals();

            // The CreatedUtc and Id of the last command seen are passed to the next page load;
            // both are null for the first page.
            DateTime? pageCreatedUtc = null;
            Guid? pageCommandId = null;

            ServiceCommandCollection serviceCommandCollection;
            do
            {
                serviceCommandCollection = new ServiceCommandCollection();
                if (!serviceCommandCollection.LoadWorkflowServicePage(
                        LiveEventPageSize,
                        pageCreatedUtc,
                        pageCommandId))
                {
                    // A load that reports nothing means there is no pending command, so nothing is
                    // claimed.
                    return null;
                }

                // Load the integration dependencies of the whole page in one call.
                var downstreamCommandDependencies = IntegrationDocumentExportService
                    .LoadDownstreamCommandDependencies(serviceCommandCollection
                        .Where(item => item.Id.HasValue)
                        .Select(item => item.Id.Value));

                // Dependencies for the whole page come back as a dictionary keyed by command id,
                // so each command needs only a lookup.
                foreach (ServiceCommand sc in serviceCommandCollection)
                {
                    pageCreatedUtc = sc.CreatedUtc;
                    pageCommandId = sc.Id;

                    // A command with an integration dependency is tied to the processing
                    // slot of the integration document.
                    var documentId = sc.DocumentId;
                    var postScanDocumentId = sc.PostScanDocumentId;
                    var hasDependency = downstreamCommandDependencies.TryGetValue(sc.Id.Value, out var downstreamCommandDependency);
                    var isWaitingForIndex = hasDependency && downstreamCommandDependency.WaitingForIndex;
                    if (hasDependency)
                    {
                        // With a dependency, the integration document's id replaces the command's
                        // own document id for exclusion and claiming. So two commands tied to the
                        // same integration document run one at a time, even if their own documents
                        // differ.
                        documentId = downstreamCommandDependency.DocumentId;
                    }

                    // Only one live-event command per document / post-scan document may be
                    // processing at any given time. Commands with no specific document bypass
                    // the check.
                    if (excludedCommandIds.Contains(sc.Id.Value))
                    {
                        // Only commands with neither document id are excluded by command id, which
                        // keeps them from being picked again within this scan.
                        continue;
                    }

                    // A document excluded earlier in this scan blocks all its later commands, so a
                    // newer command never overtakes an older one that is waiting.
                    if (documentId.HasValue && excludedDocumentIds.Contains(documentId.Value))
                    {
                        continue;
                    }

                    if (postScanDocumentId.HasValue && excludedPostScanDocumentIds.Contains(postScanDocumentId.Value))
                    {
                        continue;
                    }

                    // Skip rows that recently failed, so that the rest of the queue can
                    // progress while the bad row waits.
                    if (_liveEventQuarantine.IsSuspended(sc.Id.Value))
                    {
                        // Excludes by the same key that would have been claimed: the document
                        // first, then the post-scan document, then the command itself.
                        AddLiveEventExclusion(documentId, postScanDocumentId, sc.Id.Value, excludedDocumentIds, excludedPostScanDocumentIds, excludedCommandIds);
                        continue;
                    }

                    if (IsLiveEventDeferredForBusinessHours(sc.Id.Value))
                    {
                        // Deferred commands wait until business hours clear the set. Their
                        // document is excluded as well, so later commands on it also wait.
                        AddLiveEventExclusion(documentId, postScanDocumentId, sc.Id.Value, excludedDocumentIds, excludedPostScanDocumentIds, excludedCommandIds);
                        continue;
                    }

                    // Integration-derived commands wait until their index is ready.
                    if (isWaitingForIndex)
                    {
                        AddLiveEventExclusion(documentId, postScanDocumentId, sc.Id.Value, excludedDocumentIds, excludedPostScanDocumentIds, excludedCommandIds);
                        continue;
                    }

                    // Reload the command so the current row is dispatched.
                    var loadedService = new ServiceCommand();
                    // Reloaded by key to get the current row. A row deleted since the page was
                    // read is excluded and the scan goes on.
                    if (!loadedService.LoadByPrimaryKey(sc.Id.Value))
                    {
                        // We were unable to load it take it out of our list...
                        AddLiveEventExclusion(documentId, postScanDocumentId, sc.Id.Value, excludedDocumentIds, excludedPostScanDocumentIds, excludedCommandIds);
                        continue;
                    }

                    // When the command has no document of its own, the dependency's document id is
                    // copied onto it, so DoLiveEvent releases the same id that is claimed below.
                    if (!loadedService.DocumentId.HasValue && documentId.HasValue)
                        loadedService.DocumentId = documentId;

                    // If it's unassociated, run with it..
                    if (!documentId.HasValue && !postScanDocumentId.HasValue)
                        return loadedService;

                    // A document id takes precedence; when a command has both ids, only the
                    // document is claimed.
                    if (documentId.HasValue)
                    {
                        // Limit 1 command per ContentCentral.Document ID...
                        lock (DocumentThreadLock)
                        {
                            // Already being processed... now bail...
                            if (DocumentsBeingProcessed.Contains(documentId.Value))
                            {
                                // Another thread is running this document. Excluding it keeps
                                // every later command for the same document waiting in this scan.
                                excludedDocumentIds.Add(documentId.Value);
                                continue;
                            }

                            // The check and the add happen in one critical section under the lock,
                            // so two threads cannot claim the same document.
                            DocumentsBeingProcessed.Add(documentId.Value);
                        }
                    }
                    else
                    {
                        // Limit 1 command per ContentCentral.PostScanDocument ID...
                        lock (PostScanDocumentThreadLock)
                        {
                            // Already being processed... now bail...
                            if (PostScanDocumentsBeingProcessed.Contains(postScanDocumentId.Value))
                            {
                                excludedPostScanDocumentIds.Add(postScanDocumentId.Value);
                                continue;
                            }

                            PostScanDocumentsBeingProcessed.Add(postScanDocumentId.Value);
                        }
                    }

                    // The caller must pass this command to DoLiveEvent, which releases the claim
                    // made above.
                    return loadedService;
                }
            } while (serviceCommandCollection.Count >= LiveEventPageSize);

            // The do-while fetches another page only after a full page (Count >=
            // LiveEventPageSize). A shorter page is treated as the end of the queue, and getting
            // here means nothing was runnable.
            return null;
        }

        /// <summary>
        /// Adds one exclusion, keyed by the document if present, otherwise by the post-scan
        /// document, otherwise by the command id. This matches the order CheckForLiveEvent uses
        /// when claiming.
        /// </summary>
        private static void AddLiveEventExclusion(Guid? documentId, Guid? postScanDocumentId, Guid commandId,
            HashSet<Guid> excludedDocumentIds, HashSet<Guid> excludedPostScanDocumentIds, HashSet<Guid> excludedCommandIds)
        {
            if (documentId.HasValue)
            {
                excludedDocumentIds.Add(documentId.Value);
            }
            else if (postScanDocumentId.HasValue)
            {
                excludedPostScanDocumentIds.Add(postScanDocumentId.Value);
            }
            else
            {
                excludedCommandIds.Add(commandId);
            }
        }

        /// <summary>
        /// Runs the command's triggers, then releases its document and post-scan claims in the
        /// finally block whatever the outcome. On success it clears any deferral and consumes the
        /// command; on a false result it defers the command until business hours. If the trigger
        /// call throws, the claims are still released, and the command is neither consumed nor
        /// deferred.
        /// </summary>
        private void DoLiveEvent(ServiceCommand sc)
        {
            if (!TestSqlSchema())
                return;

            var triggerWasSuccessful = false;

            try
            {
                // Passing true as the last argument makes this a top-level call, so the
                // business-hours gate applies.
                triggerWasSuccessful = ProcessWorkflowRuleTriggersFromLiveEvent(
                    sc.WorkflowCommand.TriggerType,
                    sc.WorkflowCommand.TriggerSubType,
                    sc.WorkflowCommand.ObjectToProcess,
                    sc.WorkflowCommand.Parameters,
                    true
                );
            }
            finally
            {
                if (sc.DocumentId.HasValue)
                {
                    lock (DocumentThreadLock)
                    {
                        DocumentsBeingProcessed.Remove(sc.DocumentId.Value);
                    }
                }

                if (sc.PostScanDocumentId.HasValue)
                {
                    lock (PostScanDocumentThreadLock)
                    {
                        PostScanDocumentsBeingProcessed.Remove(sc.PostScanDocumentId.Value);
                    }
                }

                // Set only when the trigger call returned true, so an exception never consumes the
                // command.
                if (triggerWasSuccessful)
                {
                    if (sc.Id.HasValue)
                        ClearLiveEventBusinessHoursDeferral(sc.Id.Value);

                    // Consuming the command with the current UTC time takes it out of the pending
                    // queue, so it is not picked up again.
                    IntegrationDocumentExportService.ConsumeServiceCommands(
                        new Guid[]
                        {
                            sc.Id.Value
                        },
                        DateTime.UtcNow);
                }
            }

            // A false result comes only from the business-hours gate. Deferring the command makes
            // CheckForLiveEvent skip it, and its document, until the set is cleared.
            if (!triggerWasSuccessful)
            {
                if (sc.Id.HasValue)
                    MarkLiveEventDeferredForBusinessHours(sc.Id.Value);
            }
        }

        /// <summary>
        /// Every method that reads or changes the deferral set takes
        /// _liveEventBusinessHoursDeferralLock, because selection and execution both touch it.
        /// </summary>
        private void MarkLiveEventDeferredForBusinessHours(Guid commandId)
        {
            lock (_liveEventBusinessHoursDeferralLock)
                _liveEventBusinessHoursDeferrals.Add(commandId);
        }

        private void ClearLiveEventBusinessHoursDeferral(Guid commandId)
        {
            lock (_liveEventBusinessHoursDeferralLock)
                _liveEventBusinessHoursDeferrals.Remove(commandId);
        }

        private bool IsLiveEventDeferredForBusinessHours(Guid commandId)
        {
            lock (_liveEventBusinessHoursDeferralLock)
                return _liveEventBusinessHoursDeferrals.Contains(commandId);
        }

        /// <summary>
        /// Lets CheckForLiveEvent skip the business-hours calculation while nothing is deferred.
        /// </summary>
        private bool HasLiveEventBusinessHoursDeferrals()
        {
            lock (_liveEventBusinessHoursDeferralLock)
                return _liveEventBusinessHoursDeferrals.Count > 0;
        }

        private void ClearAllLiveEventBusinessHoursDeferrals()
        {
            lock (_liveEventBusinessHoursDeferralLock)
                _liveEventBusinessHoursDeferrals.Clear();
        }

        /// <summary>
        /// Returns false only when the call is top-level, it is outside business hours, and a
        /// message-related rule sits somewhere in the trigger tree. Otherwise it returns true, even
        /// when a rule threw and was logged. Additional trigger types are handled by recursing with
        /// isTopLevelInvocation false, so the gate is checked once, at the top.
        /// </summary>
        private bool ProcessWorkflowRuleTriggersFromLiveEvent(String TriggerType,
            String TriggerSubType,
            String ObjectToProcess,
            Dictionary<String, String> Parameters,
            bool isTopLevelInvocation = true)
        {
            // Holds the title of the rule being processed, for the abort log entry. It stays empty
            // if the failure happens before the first rule.
            var eventTitle = "";

            try
            {
                // One timestamp is used for the gate and for every rule check, so all decisions in
                // this call agree on the time.
                var processingUtcNow = DateTime.UtcNow;

                if (isTopLevelInvocation
                    && !new BusinessHoursCalculation(EventSourceName).IsWithinBusinessHours(processingUtcNow)
                    && LiveEventHasMessageRelatedRuleInTriggerTree(
                        TriggerType,
                        TriggerSubType,
                        ObjectToProcess,
                        Parameters,
                        processingUtcNow,
                        new HashSet<string>()))
                    return false;

                var workflowRuleTriggerColl = new WorkflowRuleTriggerCollection();
                // Load the rule triggers for this trigger type and sub-type.
                if (workflowRuleTriggerColl.LoadForLiveEventProcessing(TriggerType, TriggerSubType))
                {
                    foreach (var item in workflowRuleTriggerColl)
                    {
                        // For a rule named "R" on ContentCapture/Global the title is "R
                        // (ContentCapture:Global)".
                        eventTitle = item.UpToWorkflowRuleByWorkflowRuleId.Name + " (" + TriggerType + ":" +
                                     TriggerSubType + ")";

                        // An exception in one rule skips the remaining rules, the additional
                        // triggers and the packet update, because the catch sits outside the loop.
                        if (LiveEventRuleTriggerPasses(item, ObjectToProcess, Parameters, processingUtcNow))
                        {
                            // Log that we began processing a workflow trigger...
                            WriteLogEntryForBeginProcess(eventTitle);

                            ProcessWorkflowRuleActions(item, ObjectToProcess, Parameters);

                            // Log that we ended processing a workflow trigger...
                            WriteLogEntryForEndProcess(eventTitle);
                        }
                    }
                }

                // trigger live events for additional triggers as well
                var workflowTrigger = new WorkflowTrigger();
                workflowTrigger.Type = TriggerType;
                workflowTrigger.SubType = TriggerSubType;
                foreach (var trigger in workflowTrigger.ActiveTriggerType.GetAdditionalTriggerTypesForLiveEvent())
                {
                    // Each additional trigger is named from its nested type: a
                    // WorkflowTrigger.ContentCapture.Global instance gives "ContentCapture" and
                    // "Global", the same string forms as the comparisons below.
                    ProcessWorkflowRuleTriggersFromLiveEvent(
                            trigger.GetType().DeclaringType.Name,
                            trigger.GetType().Name,
                            ObjectToProcess,
                            Parameters,
                            false);
                }

                // Packet completion is recalculated only for these five type and sub-type pairs.
                // Recursive calls for additional triggers also reach this check.
                if ((TriggerType == typeof (WorkflowTrigger.ContentCapture).Name
                     && TriggerSubType == typeof (WorkflowTrigger.ContentCapture.Global).Name) ||
                    (TriggerType == typeof (WorkflowTrigger.CodingQueueCommit).Name
                     && TriggerSubType == typeof (WorkflowTrigger.CodingQueueCommit.Global).Name) ||
                    (TriggerType == typeof (WorkflowTrigger.ContentDocTypeChange).Name
                     && TriggerSubType == typeof (WorkflowTrigger.ContentDocTypeChange.Global).Name) ||
                    (TriggerType == typeof (WorkflowTrigger.ContentDelete).Name
                     && TriggerSubType == typeof (WorkflowTrigger.ContentDelete.Global).Name) ||
                    TriggerType == typeof (WorkflowTrigger.ContentField).Name
                    && TriggerSubType == typeof (WorkflowTrigger.ContentField.Update).Name)
                {
                    UpdatePacketCompletionTable(ObjectToProcess, Parameters);
                }
            }
            catch (OutOfMemoryException ex)
            {
                // Out-of-memory is logged and rethrown; every other exception is logged and
                // swallowed, so the method still returns true.
                WriteLogEntryForAbortProcess(eventTitle, ex);
                throw;
            }
            catch (Exception ex)
            {
                WriteLogEntryForAbortProcess(eventTitle, ex);
            }

            return true;
        }

        #endregion
    }
}
