/*
 * Validates and saves one signatory's regular signature submission. It loads the signatory with
 * its session and document, runs the caller's authorize callback, checks that the session is
 * pending and that the viewed version and revision still match, then repeats these checks under a
 * document signing lock and again inside a database transaction that row-locks the document.
 * Inside the transaction it compares the content revision through a read lease, runs the review
 * policy, builds proposed slots with SignatureSubmissionPolicy.TryPrepare, then deletes, updates
 * and inserts slot rows and marks the signatory submitted. Failures are thrown as
 * RegularSignatureSubmissionException with a code string and an HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Services;

namespace Dravobex.ContentCentral.WebUI.Signatures
{
    // The caller supplies document authorization after it has loaded a signatory.
    // Keep only the submission protocol here.
    public sealed class RegularSignatureSubmissionException : Exception
    {
        /// <summary>
        /// Machine-readable error code such as NOT_FOUND or SIGNING_DOCUMENT_CHANGED, set by each
        /// throw site below.
        /// </summary>
        public string Code { get; private set; }
        /// <summary>
        /// Defaults to 400; the throw sites pass 404 for missing rows and 409 for a changed
        /// document or a required review.
        /// </summary>
        public HttpStatusCode Status { get; private set; }
        public RegularSignatureSubmissionException(string code, string message,
            HttpStatusCode status = HttpStatusCode.BadRequest)
            : base(message)
        {
            Code = code;
            Status = status;
        }
    }

    public static class RegularSignatureSubmissionService
    {
        /// <summary>
        /// A null changes list with a non-null profileUser means the slots are filled from the
        /// user's profile. authorize returns void, so only an exception from it stops the
        /// submission.
        /// </summary>
        public static void Submit(Guid signatoryId,
            Guid? expectedDocumentVersionId, string expectedContentRevision,
            IList<SignatureSubmissionPolicy.Change> changes,
            User profileUser, Action<SignatureSessionSignatory, SignatureSession, Document> authorize)
        {
            if (authorize == null)
            {
                throw new ArgumentNullException("authorize");
            }
            // The 5000 cap is checked before any database work; a null list passes here and later
            // flows into FindForeignIds and TryPrepare as null.
            if (changes != null && changes.Count > 5000)
            {
                throw Invalid("Too many signatures were submitted.");
            }
            SignatureSessionSignatory signatory;
            SignatureSession session;
            Document document;
            // The first pass runs without a lock, so a request that will fail anyway is rejected
            // before it takes the signing lock.
            Load(signatoryId, out signatory, out session, out document);
            authorize(signatory, session, document);
            EnsurePending(signatory, session);
            // The expected revision is only validated here; it is compared with the stored content
            // later, through the read lease.
            if (!SignatureSubmissionPolicy.MatchesViewedVersion(expectedDocumentVersionId, document.CurrentVersionMajor.Id)
                || !SignatureSourceContent.IsValidRevision(expectedContentRevision))
            {
                throw Changed();
            }
            // Captured so the later reloads can detect that the signatory now resolves to a
            // different document.
            Guid documentId = document.Id.Value;

            using (SignatureSession.AcquireDocumentSigningLock(documentId))
            {
                // A viewer can load just before another request advances the
                // document. Reloading under the document lock prevents that
                // request from clearing slots signed in the newer version.
                Load(signatoryId, out signatory, out session, out document);
                authorize(signatory, session, document);
                EnsurePending(signatory, session);
                if (document.Id != documentId || !SignatureSubmissionPolicy.MatchesViewedVersion(expectedDocumentVersionId, document.CurrentVersionMajor.Id))
                {
                    throw Changed();
                }

                DocumentVersion docVer = document.CurrentVersionMajor;
                IList<SignatureDefinitionLayout.PageSize> sizes;
                // Page sizes come from a snapshot opened for the expected revision, read before
                // the transaction starts, and are passed to TryPrepare.
                using (SignatureLayoutPdf pdf = SignatureLayoutPdf.OpenVerifiedSnapshot(docVer, expectedContentRevision))
                {
                    sizes = pdf.ReadPageSizes();
                }

                using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
                {
                    // The third load uses lockDocument, so the document row lock is taken inside
                    // the transaction before session and signature history are read.
                    Load(signatoryId, out signatory, out session, out document, true);
                    authorize(signatory, session, document);
                    EnsurePending(signatory, session);

                    if (document.Id != documentId || !SignatureSubmissionPolicy.MatchesViewedVersion(expectedDocumentVersionId, document.CurrentVersionMajor.Id))
                    {
                        throw Changed();
                    }

                    using (var contentLease = SignatureSourceContent.OpenReadLease(document.CurrentVersionMajor.GetDocPath()))
                    {
                        // A revision mismatch aborts with 409 before any row changes.
                        if (!SignatureSourceContent.MatchesRevision(expectedContentRevision, contentLease.Revision))
                        {
                            throw Changed();
                        }

                        try
                        {
                            // Checking the submit-time policy before mutating
                            // signing slots prevents a pin submitted by web or
                            // mobile from changing rows that the assigned
                            // documentcontrol must first approve.
                            SignatureSession.ValidateRegularSigningSource(session.Id.Value,
                                expectedDocumentVersionId.Value, expectedContentRevision);
                        }
                        catch (SignaturePublicationReviewRequiredException ex)
                        {
                            throw new RegularSignatureSubmissionException(
                                "SIGNATURE_REVIEW_REQUIRED",
                                ex.Message,
                                HttpStatusCode.Conflict);
                        }

                        var submissionSlots = new SignatureSessionSignatorySignatureCollection();
                        // These rows feed existingSlots and are also the collection that is saved
                        // below, so updates and deletions go through it.
                        submissionSlots.LoadForSignatoryOrderedWithoutRespectForWorkflow(signatoryId);

                        // Confirm the signatory is still the current one under
                        // the document lock before any slot changes are saved.
                        IList<SignatureSubmissionPolicy.Slot> existingSlots =
                            submissionSlots.Select(ToSlot).ToList();
                        // ToSlot builds new Slot objects, so filling from the profile edits those
                        // objects, not the rows; the values reach the rows through the proposed
                        // list.
                        if (changes == null && profileUser != null)
                        {
                            // A profile-target submit has no submitted
                            // signatures; fill the slots from the profile.
                            PopulateProfileValues(existingSlots, profileUser);
                        }
                        bool hasSignatureWorkflow;
                        var invited = new SignatureSessionSignatorySignatureCollection();
                        // An empty workflow-aware load while a signature workflow exists means
                        // this signatory is not the current one, so the submission is refused;
                        // without a workflow the load result is ignored.
                        if (!invited.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(
                                signatoryId, out hasSignatureWorkflow) && hasSignatureWorkflow)
                        {
                            throw new RegularSignatureSubmissionException("NOT_CURRENT_SIGNATORY",
                                "You are not the current signatory for this document", HttpStatusCode.BadRequest);
                        }
                        IList<SignatureSubmissionPolicy.Slot> proposed;
                        string validationMessage;
                        // TryPrepare gets the existing slots, the submitted changes, the page
                        // sizes, ids owned by other signatories and the session minimum, and
                        // returns either the proposed list or a message that is thrown back as
                        // INVALID_SIGNATURE.
                        if (!SignatureSubmissionPolicy.TryPrepare(existingSlots,
                                changes, sizes, FindForeignIds(signatoryId, changes),
                                session.MinimumRequiredSignaturesPerSignatory, DateTime.Now,
                                out proposed, out validationMessage))
                        {
                            throw Invalid(validationMessage);
                        }

                        // Any proposed slot whose id is not a key here becomes a new row.
                        var existingById = submissionSlots.ToDictionary(slot => slot.Id.Value);
                        var proposedIds = new HashSet<Guid>(proposed.Select(slot => slot.Id));
                        var removedSlots = submissionSlots.Where(slot => !proposedIds.Contains(slot.Id.Value)).ToList();
                        // All dependencies among this signatory's slots are cleared and saved
                        // first, so no row still points at a row that is deleted when the deletion
                        // is saved.
                        if (removedSlots.Count != 0)
                        {
                            foreach (SignatureSessionSignatorySignature slot in submissionSlots)
                            {
                                slot.DependsOnSignatureId = null;
                            }
                            submissionSlots.Save();
                            foreach (SignatureSessionSignatorySignature slot in removedSlots)
                            {
                                // The deletion takes effect at the next Save, together with the
                                // updates and inserts below.
                                slot.MarkAsDeleted();
                            }
                        }

                        // New rows can depend on server-side ids, so insert
                        // without the dependency first and save it afterward.
                        var pendingDependencies = new Dictionary<SignatureSessionSignatorySignature, Guid>();
                        foreach (SignatureSubmissionPolicy.Slot slot in proposed)
                        {
                            SignatureSessionSignatorySignature row;
                            // Example: with proposed ids A (existing) and B (new), A's row is
                            // updated in place, and B gets a new row for this signatory with
                            // LocationIsLocked false.
                            if (!existingById.TryGetValue(slot.Id, out row))
                            {
                                row = submissionSlots.AddNew();
                                row.Id = slot.Id;
                                row.SignatureSessionSignatoryId = signatoryId;
                                row.LocationIsLocked = false;
                            }
                            row.Page = slot.PageIndex;
                            row.Left = slot.X;
                            row.Top = slot.Y;
                            row.SignatureType = slot.SignatureType;
                            row.FontSize = slot.FontSize;
                            row.FontName = slot.FontName;
                            row.Name = slot.Name;
                            row.Value = slot.Value;
                            row.DateFormat = slot.DateFormat;
                            // A dependency on an id that is not an existing row, such as another
                            // slot new in this batch, is held back because its target may not be
                            // inserted yet; it is written after the first save.
                            if (slot.DependsOnId.HasValue && !existingById.ContainsKey(slot.DependsOnId.Value))
                            {
                                row.DependsOnSignatureId = null;
                                pendingDependencies[row] = slot.DependsOnId.Value;
                            }
                            else row.DependsOnSignatureId = slot.DependsOnId;
                        }
                        submissionSlots.Save();
                        // The second save writes the deferred dependencies once all new rows
                        // exist.
                        if (pendingDependencies.Count != 0)
                        {
                            foreach (var dependency in pendingDependencies)
                            {
                                dependency.Key.DependsOnSignatureId = dependency.Value;
                            }
                            submissionSlots.Save();
                        }

                        // With Submitted set, EnsurePending rejects any later submission for this
                        // signatory.
                        signatory.Submitted = true;
                        signatory.SubmitUtc = DateTime.UtcNow;
                        signatory.Save();

                        SignatureHelper.AddRequiredDocumentMinorVersionForSignatureSubmission(session, signatory,
                            docVer.VersionMajor, expectedDocumentVersionId, expectedContentRevision);
                        session.CreateWorkflowServiceEventToProcessSignatureSessionCompletion(
                            expectedDocumentVersionId, expectedContentRevision);

                        // The scope is completed only after every step above has succeeded.
                        scope.Complete();
                    }
                }
            }
        }

        /// <summary>
        /// Because the tests use != false, a Complete or Submitted value of true or null is
        /// rejected; a SessionPurpose other than 0 is rejected too.
        /// </summary>
        public static void EnsurePending(SignatureSessionSignatory signatory, SignatureSession session)
        {
            if (session == null || session.SessionPurpose != 0
                || session.Complete != false)
            {
                throw new RegularSignatureSubmissionException("SIGNATURE_SESSION_UNAVAILABLE",
                    "This signature session is no longer available.", HttpStatusCode.BadRequest);
            }
            if (signatory == null || signatory.Submitted != false)
            {
                throw new RegularSignatureSubmissionException("ALREADY_SIGNED", "This document has already been signed",
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// The signatory is loaded first, then its session, then the document through the session.
        /// lockDocument chooses a row-locking load instead of LoadCurrentDocumentForSigning.
        /// </summary>
        private static void Load(Guid id, out SignatureSessionSignatory signatory, out SignatureSession session,
            out Document document, bool lockDocument = false)
        {
            signatory = new SignatureSessionSignatory();
            if (!signatory.LoadByPrimaryKey(id))
            {
                throw new RegularSignatureSubmissionException("NOT_FOUND", "Signature item not found", HttpStatusCode.NotFound);
            }

            session = signatory.UpToSignatureSessionBySignatureSessionId;

            // The document linkage comes from the shared session, not directly
            // from the individual signatory.
            document = null;
            if (session != null && session.DocumentId.HasValue)
            {
                if (lockDocument)
                {
                    document = new Document();
                    // The document and its current major version are set to the session's
                    // connection name before the locking load.
                    document.es.Connection.Name = session.es.Connection.Name;
                    document.CurrentVersionMajor.es.Connection.Name = session.es.Connection.Name;
                    // Take the document row lock before reading session and signature history.
                    if (!document.LoadForPropertyUpdate(session.DocumentId.Value))
                        document = null;
                    else session.UpToDocumentByDocumentId = document;
                }
                else document = session.LoadCurrentDocumentForSigning();
            }
            // A missing document, missing ids, or a current major version that belongs to another
            // document all end as 404 NOT_FOUND.
            if (document == null || !document.Id.HasValue || !document.DocTypeId.HasValue
                || !document.CurrentVersionMajor.Id.HasValue || document.CurrentVersionMajor.DocumentId != document.Id)
            {
                throw new RegularSignatureSubmissionException("NOT_FOUND",
                    "The signing document is no longer available.", HttpStatusCode.NotFound);
            }
        }
        /// <summary>
        /// Collects the parseable, non-empty ids from the changes and returns only those that
        /// already exist as slot rows of another signatory; unparsable or unknown ids are absent
        /// from the result.
        /// </summary>
        private static HashSet<Guid> FindForeignIds(Guid signatoryId, IList<SignatureSubmissionPolicy.Change> changes)
        {
            var referenced = new HashSet<Guid>();
            foreach (var change in changes ?? new SignatureSubmissionPolicy.Change[0])
            {
                Guid id;
                if (change != null && Guid.TryParse(change.Id, out id) && id != Guid.Empty)
                {
                    referenced.Add(id);
                }
            }
            var foreign = new HashSet<Guid>();
            Guid[] ids = referenced.ToArray();
            // Ids are queried in batches of 1000; 2500 ids give queries at offsets 0, 1000 and
            // 2000, and the 5000 cap limits a call to five batches.
            for (int offset = 0; offset < ids.Length; offset += 1000)
            {
                SignatureSessionSignatorySignatureCollection rows = new SignatureSessionSignatorySignatureCollection();
                rows.Query.Select(rows.Query.Id, rows.Query.SignatureSessionSignatoryId);
                rows.Query.Where(rows.Query.Id.In(ids.Skip(offset).Take(1000).Select(id => id.ToString()).ToArray()));
                rows.Query.Load();
                foreach (SignatureSessionSignatorySignature row in rows)
                {
                    if (row.SignatureSessionSignatoryId != signatoryId)
                    {
                        foreign.Add(row.Id.Value);
                    }
                }
            }
            return foreign;
        }

        /// <summary>
        /// A missing page, left, top or type becomes -1 and a missing font size becomes 0;
        /// LocationIsLocked is true unless the row holds exactly false, so null counts as locked.
        /// </summary>
        private static SignatureSubmissionPolicy.Slot ToSlot(SignatureSessionSignatorySignature row)
        {
            return new SignatureSubmissionPolicy.Slot
            {
                Id = row.Id.Value,
                PageIndex = row.Page.GetValueOrDefault(-1),
                X = row.Left.GetValueOrDefault(-1),
                Y = row.Top.GetValueOrDefault(-1),
                SignatureType = row.SignatureType.GetValueOrDefault(-1),
                FontSize = row.FontSize.GetValueOrDefault(),
                FontName = row.FontName,
                Value = row.Value,
                Name = row.Name,
                DateFormat = row.DateFormat,
                LocationIsLocked = row.LocationIsLocked != false,
                DependsOnId = row.DependsOnSignatureId
            };
        }

        /// <summary>
        /// Type 0 gets the signature text, 1 the initials and 2 the printed name, each with the
        /// user's matching font when one is set; other types keep their value and font.
        /// </summary>
        private static void PopulateProfileValues(IEnumerable<SignatureSubmissionPolicy.Slot> slots, User user)
        {
            foreach (var slot in slots)
            {
                string font = null;
                switch (slot.SignatureType)
                {
                    case 0:
                        slot.Value = user.GetSignatureTextForUser();
                        font = user.UserOptions.SignatureSignatureTextFontName;
                        break;
                    case 1:
                        slot.Value = user.GetSignatureInitialsForUser();
                        font = user.UserOptions.SignatureInitialsFontName;
                        break;
                    case 2:
                        slot.Value = user.GetSignaturePrintedNameForUser();
                        font = user.UserOptions.SignaturePrintedNameFontName;
                        break;
                }
                if (!string.IsNullOrEmpty(font))
                {
                    slot.FontName = font;
                }
            }
        }

        private static RegularSignatureSubmissionException Invalid(string message)
        {
            return new RegularSignatureSubmissionException("INVALID_SIGNATURE", message, HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// The 409 status tells the client to reload the document before signing again.
        /// </summary>
        private static RegularSignatureSubmissionException Changed()
        {
            return new RegularSignatureSubmissionException("SIGNING_DOCUMENT_CHANGED",
                "The document changed. Reload it before signing.", HttpStatusCode.Conflict);
        }
    }
}
