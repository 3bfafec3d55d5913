/*
 * Records, inside a document's XML metadata string, which reviewed source a signature submission
 * or a signed publication came from, and checks later requests against those records.
 * AddSubmission stamps the root element with submission-namespace attributes. TryReadSubmission
 * reads them back into an AcceptedSource, which DecideSource compares with the current reviewed
 * major id and content revision. Add stamps publication-namespace attributes, including the
 * represented signatory ids, and TryReadPublication, Matches and IsCurrentInclusion read and
 * compare them. Revisions are lowercase SHA-256 hex strings produced by ReadLease, which keeps the
 * file open with read-only sharing while it hashes and copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects {
    /// <summary>
    /// Carries a fixed user-facing message; the optional inner exception is kept as the cause.
    /// </summary>
    public sealed class SignaturePublicationReviewRequiredException : ApplicationException {
        public SignaturePublicationReviewRequiredException(Exception inner = null)
            : base("This signature request needs review before signing can continue. Previously submitted signatures are preserved. Ask the sender or an administrator to review this request and the current document before continuing.", inner) {
        }
    }

    public static class SignaturePublicationReceipt {
        /// <summary>
        /// Publication and submission stamps reuse attribute names such as documentId, so separate
        /// namespaces let both sit on one root element without replacing each other.
        /// </summary>
        public const string Namespace = "urn:dravobex:content-central:signature-publication:v1";
        public const string SubmissionNamespace = "urn:dravobex:content-central:signature-submission:v1";

        /// <summary>
        /// Always false when an expected version id is supplied or metadata is null; otherwise true
        /// as soon as any metadata string carries a stamp for this document and session.
        /// </summary>
        public static bool IsUnversionedCompletionSuperseded(Guid? expectedDocumentVersionId,
                IEnumerable<string> metadata, Guid documentId, Guid sessionId) {
            return !expectedDocumentVersionId.HasValue
                && metadata != null
                && metadata.Any(item => RequiresReviewedCompletion(item, documentId, sessionId));
        }

        /// <summary>
        /// Tries the submission namespace first, then the publication namespace; either stamp whose
        /// documentId and sessionId parse in "N" form (32 hex digits, no hyphens) and equal the
        /// arguments gives true. Empty input, empty ids, a missing root or malformed XML give
        /// false, and no other stamp attribute is examined.
        /// </summary>
        public static bool RequiresReviewedCompletion(string metadata, Guid documentId,
                Guid sessionId) {
            if (string.IsNullOrEmpty(metadata) || documentId == Guid.Empty || sessionId == Guid.Empty)
                return false;
            try {
                XmlElement root = Read(metadata).DocumentElement;
                foreach (string currentNamespace in new string[] { SubmissionNamespace, Namespace }) {
                    Guid exactDocumentId, exactSessionId;
                    if (root != null
                        && Guid.TryParseExact(root.GetAttribute("documentId", currentNamespace), "N",
                            out exactDocumentId) && exactDocumentId == documentId
                        && Guid.TryParseExact(root.GetAttribute("sessionId", currentNamespace), "N",
                            out exactSessionId) && exactSessionId == sessionId)
                        return true;
                }
                return false;
            }
            catch (XmlException) {
                return false;
            }
        }

        /// <summary>
        /// All five conditions must hold: the caller's exactPriorInclusion flag, a publication, an
        /// equal published major id, a valid current revision ordinally equal to the published one,
        /// and the signatory in the represented set. For example, a listed signatory whose
        /// publication revision differs from the current file still yields false.
        /// </summary>
        public static bool IsCurrentInclusion(Guid signatoryId, Guid currentMajorId,
                string currentContentRevision, PublishedSource currentPublication,
                bool exactPriorInclusion) {
            return exactPriorInclusion
                && currentPublication != null
                && currentPublication.PublishedMajorId == currentMajorId
                && SignatureSourceContent.MatchesRevision(currentContentRevision,
                    currentPublication.PublishedContentRevision)
                && currentPublication.RepresentedSignatoryIds.Contains(signatoryId);
        }

        /// <summary>
        /// Filled only by TryReadPublication, which guarantees non-empty major ids, valid revisions
        /// and a non-empty set of distinct, non-empty signatory ids.
        /// </summary>
        public sealed class PublishedSource {
            public HashSet<Guid> RepresentedSignatoryIds { get; internal set; }
            public Guid ReviewedMajorId { get; internal set; }
            public string ContentRevision { get; internal set; }
            public Guid PublishedMajorId { get; internal set; }
            public string PublishedContentRevision { get; internal set; }
        }

        public enum SourceDisposition {
            Include,
            AlreadyPublished,
            ReviewRequired
        }

        /// <summary>
        /// Filled only by TryReadSubmission from a submission stamp.
        /// </summary>
        public sealed class AcceptedSource {
            public Guid SignatoryId { get; internal set; }
            public Guid ReviewedMajorId { get; internal set; }
            public string ContentRevision { get; internal set; }
        }

        /// <summary>
        /// The order of checks decides the result: a missing submission is ReviewRequired even if
        /// already published, and alreadyPublished wins over a mismatched major id or revision.
        /// Include needs both an equal reviewed major id and a valid contentRevision equal to the
        /// submitted one.
        /// </summary>
        public static SourceDisposition DecideSource(AcceptedSource accepted, Guid reviewedMajorId,
                string contentRevision, bool alreadyPublished) {
            if (accepted == null)
                return SourceDisposition.ReviewRequired;
            if (alreadyPublished)
                return SourceDisposition.AlreadyPublished;
            if (accepted.ReviewedMajorId != reviewedMajorId
                || !SignatureSourceContent.MatchesRevision(contentRevision,
                    accepted.ContentRevision))
                return SourceDisposition.ReviewRequired;
            return SourceDisposition.Include;
        }

        /// <summary>
        /// Any empty id or invalid revision throws ArgumentException before the metadata is parsed.
        /// </summary>
        public static string Add(string metadata, Guid documentId, Guid sessionId,
                Guid reviewedMajorId, string contentRevision, Guid publishedMajorId,
                string publishedContentRevision, IEnumerable<Guid> representedSignatoryIds) {
            if (documentId == Guid.Empty || sessionId == Guid.Empty || reviewedMajorId == Guid.Empty
                || publishedMajorId == Guid.Empty
                || !SignatureSourceContent.IsValidRevision(contentRevision)
                || !SignatureSourceContent.IsValidRevision(publishedContentRevision))
                throw new ArgumentException("A signature publication receipt requires complete identities.");

            // A null sequence becomes an empty set and is rejected below; duplicate ids collapse
            // into one.
            HashSet<Guid> representedIds = representedSignatoryIds == null
                ? new HashSet<Guid>() : new HashSet<Guid>(representedSignatoryIds);
            if (representedIds.Count == 0 || representedIds.Contains(Guid.Empty))
                throw new ArgumentException("Represented signatories are required.");

            // Empty metadata starts from the XML that Document.DetailsToXml builds; anything else
            // must be well-formed or LoadXml throws XmlException.
            XmlDocument details = Read(string.IsNullOrEmpty(metadata)
                ? Document.DetailsToXml(string.Empty) : metadata);
            XmlElement root = details.DocumentElement;
            // If "ccsig" is already bound on the root to another namespace, "p" is appended until
            // a free prefix or one bound to Namespace is found: ccsig, ccsigp, ccsigpp.
            string prefix = "ccsig";
            while (!string.IsNullOrEmpty(root.GetNamespaceOfPrefix(prefix))
                && root.GetNamespaceOfPrefix(prefix) != Namespace)
                prefix += "p";
            foreach (Tuple<string, Guid> item in new Tuple<string, Guid>[] {
                    Tuple.Create("documentId", documentId),
                    Tuple.Create("sessionId", sessionId),
                    Tuple.Create("reviewedMajorId", reviewedMajorId)}) {
                // SetNamedItem replaces an attribute with the same local name and namespace, so
                // stamping again overwrites the earlier receipt instead of adding a second one.
                XmlAttribute attribute = details.CreateAttribute(prefix, item.Item1, Namespace);
                attribute.Value = item.Item2.ToString("N");
                root.Attributes.SetNamedItem(attribute);
            }
            XmlAttribute contentAttribute = details.CreateAttribute(prefix, "contentRevision", Namespace);
            contentAttribute.Value = contentRevision;
            root.Attributes.SetNamedItem(contentAttribute);
            XmlAttribute publishedAttribute = details.CreateAttribute(prefix, "publishedMajorId", Namespace);
            publishedAttribute.Value = publishedMajorId.ToString("N");
            root.Attributes.SetNamedItem(publishedAttribute);
            XmlAttribute publishedContentAttribute = details.CreateAttribute(prefix,
                "publishedContentRevision", Namespace);
            publishedContentAttribute.Value = publishedContentRevision;
            root.Attributes.SetNamedItem(publishedContentAttribute);
            XmlAttribute representedAttribute = details.CreateAttribute(prefix,
                "representedSignatoryIds", Namespace);
            // Sorting makes the same set always serialize to the same comma-separated text, which
            // TryReadPublication splits on commas.
            representedAttribute.Value = string.Join(",", representedIds
                .OrderBy(id => id).Select(id => id.ToString("N")));
            root.Attributes.SetNamedItem(representedAttribute);
            // Returns the whole modified document; the caller must store it back for the receipt
            // to persist.
            return details.OuterXml;
        }

        /// <summary>
        /// Compares only the reviewed major id and reviewed revision, not the published ones;
        /// invalid arguments or unreadable metadata give false rather than throwing.
        /// </summary>
        public static bool Matches(string metadata, Guid documentId, Guid sessionId,
                Guid reviewedMajorId, string contentRevision) {
            if (string.IsNullOrEmpty(metadata) || documentId == Guid.Empty || sessionId == Guid.Empty
                || reviewedMajorId == Guid.Empty || !SignatureSourceContent.IsValidRevision(contentRevision))
                return false;
            try {
                PublishedSource receipt;
                return TryReadPublication(metadata, documentId, sessionId, out receipt)
                    && receipt.ReviewedMajorId == reviewedMajorId
                    && SignatureSourceContent.MatchesRevision(contentRevision, receipt.ContentRevision);
            }
            catch (XmlException) {
                return false;
            }
        }

        /// <summary>
        /// All-or-nothing: any missing, malformed or empty value returns false with published left
        /// null.
        /// </summary>
        public static bool TryReadPublication(string metadata, Guid documentId, Guid sessionId,
                out PublishedSource published) {
            published = null;
            if (string.IsNullOrEmpty(metadata))
                return false;
            try {
                XmlElement root = Read(metadata).DocumentElement;
                Guid reviewedMajorId, publishedMajorId;
                // Document and session ids are read from the publication namespace only, via
                // MatchesId.
                if (!MatchesId(root, "documentId", documentId) || !MatchesId(root, "sessionId", sessionId)
                    || !Guid.TryParseExact(root.GetAttribute("reviewedMajorId", Namespace), "N",
                        out reviewedMajorId) || reviewedMajorId == Guid.Empty
                    || !Guid.TryParseExact(root.GetAttribute("publishedMajorId", Namespace), "N",
                        out publishedMajorId) || publishedMajorId == Guid.Empty)
                    return false;
                string contentRevision = root.GetAttribute("contentRevision", Namespace);
                string publishedContentRevision = root.GetAttribute("publishedContentRevision",
                    Namespace);
                if (!SignatureSourceContent.IsValidRevision(contentRevision)
                    || !SignatureSourceContent.IsValidRevision(publishedContentRevision))
                    return false;

                HashSet<Guid> representedSignatoryIds = new HashSet<Guid>();
                // A missing attribute splits into one entry that fails to parse, so the read
                // fails; a repeated id fails because HashSet.Add returns false.
                foreach (string rawSignatoryId in root.GetAttribute("representedSignatoryIds",
                        Namespace).Split(',')) {
                    Guid signatoryId;
                    if (!Guid.TryParseExact(rawSignatoryId, "N", out signatoryId)
                        || signatoryId == Guid.Empty
                        || !representedSignatoryIds.Add(signatoryId))
                        return false;
                }
                published = new PublishedSource {
                    RepresentedSignatoryIds = representedSignatoryIds,
                    ReviewedMajorId = reviewedMajorId,
                    ContentRevision = contentRevision,
                    PublishedMajorId = publishedMajorId,
                    PublishedContentRevision = publishedContentRevision
                };
                return true;
            }
            catch (XmlException) {
                return false;
            }
        }

        /// <summary>
        /// Unlike Add, the prefix is fixed and metadata is required: empty or malformed input makes
        /// LoadXml throw XmlException. Existing submission attributes are overwritten through
        /// SetNamedItem.
        /// </summary>
        public static string AddSubmission(string metadata, Guid documentId, Guid sessionId,
                Guid signatoryId, Guid reviewedMajorId, string contentRevision) {
            if (documentId == Guid.Empty || sessionId == Guid.Empty || signatoryId == Guid.Empty
                || reviewedMajorId == Guid.Empty || !SignatureSourceContent.IsValidRevision(contentRevision))
                throw new ArgumentException("Complete reviewed source identities are required.");
            XmlDocument details = Read(metadata);
            XmlElement root = details.DocumentElement;
            foreach (Tuple<string, string> item in new Tuple<string, string>[] {
                    Tuple.Create("documentId", documentId.ToString("N")),
                    Tuple.Create("sessionId", sessionId.ToString("N")),
                    Tuple.Create("signatoryId", signatoryId.ToString("N")),
                    Tuple.Create("reviewedMajorId", reviewedMajorId.ToString("N")),
                    Tuple.Create("contentRevision", contentRevision)}) {
                XmlAttribute attribute = details.CreateAttribute("ccsubmission", item.Item1,
                    SubmissionNamespace);
                attribute.Value = item.Item2;
                root.Attributes.SetNamedItem(attribute);
            }
            return details.OuterXml;
        }

        /// <summary>
        /// The signatory id comes from the stamp, not from the caller; document and session must
        /// equal the arguments exactly.
        /// </summary>
        public static bool TryReadSubmission(string metadata, Guid documentId, Guid sessionId,
                out AcceptedSource source) {
            source = null;
            if (string.IsNullOrEmpty(metadata))
                return false;
            try {
                XmlElement root = Read(metadata).DocumentElement;
                Guid exactDocumentId, exactSessionId, signatoryId, reviewedMajorId;
                if (root == null
                    || !Guid.TryParseExact(root.GetAttribute("documentId", SubmissionNamespace), "N",
                        out exactDocumentId) || exactDocumentId != documentId
                    || !Guid.TryParseExact(root.GetAttribute("sessionId", SubmissionNamespace), "N",
                        out exactSessionId) || exactSessionId != sessionId
                    || !Guid.TryParseExact(root.GetAttribute("signatoryId", SubmissionNamespace), "N",
                        out signatoryId) || signatoryId == Guid.Empty
                    || !Guid.TryParseExact(root.GetAttribute("reviewedMajorId", SubmissionNamespace), "N",
                        out reviewedMajorId) || reviewedMajorId == Guid.Empty)
                    return false;
                string contentRevision = root.GetAttribute("contentRevision", SubmissionNamespace);
                if (!SignatureSourceContent.IsValidRevision(contentRevision))
                    return false;
                source = new AcceptedSource {
                    SignatoryId = signatoryId,
                    ReviewedMajorId = reviewedMajorId,
                    ContentRevision = contentRevision
                };
                return true;
            }
            catch (XmlException) {
                return false;
            }
        }

        /// <summary>
        /// Looks only in the publication namespace; a null root or unparsable value gives false.
        /// </summary>
        private static bool MatchesId(XmlElement root, string name, Guid expected) {
            Guid actual;
            return root != null
                && Guid.TryParseExact(root.GetAttribute(name, Namespace), "N", out actual)
                && actual == expected;
        }

        private static XmlDocument Read(string metadata) {
            // A null XmlResolver keeps external resources from being fetched during load;
            // PreserveWhitespace keeps existing formatting so OuterXml returns the original text
            // plus added attributes.
            XmlDocument document = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            document.LoadXml(metadata);
            return document;
        }
    }

    public static class SignatureSourceContent {
        /// <summary>
        /// Accepts exactly 64 characters of 0-9 and a-f; uppercase hex is rejected, matching
        /// ReadLease's lowercase output.
        /// </summary>
        public static bool IsValidRevision(string revision) {
            if (revision == null || revision.Length != 64)
                return false;
            foreach (char c in revision)
                if ((c < '0' || c > '9') && (c < 'a' || c > 'f'))
                    return false;
            return true;
        }

        /// <summary>
        /// Only expected is validated; actual must equal it ordinally, so a null or invalid actual
        /// never matches.
        /// </summary>
        public static bool MatchesRevision(string expected, string actual) {
            return IsValidRevision(expected)
                && string.Equals(expected, actual, StringComparison.Ordinal);
        }

        /// <summary>
        /// Hashes the file and releases the handle at once.
        /// </summary>
        public static string GetRevision(string path) {
            using (ReadLease lease = OpenReadLease(path))
                return lease.Revision;
        }

        /// <summary>
        /// Hashing and copying happen under one open handle whose sharing blocks writers, so the
        /// returned revision describes the copied bytes. CreateNew makes the copy fail if
        /// destination already exists.
        /// </summary>
        public static string CopySnapshot(string source, string destination) {
            using (ReadLease lease = OpenReadLease(source)) {
                lease.CopyTo(destination);
                return lease.Revision;
            }
        }

        public static ReadLease OpenReadLease(string path) {
            return new ReadLease(path);
        }

        /// <summary>
        /// While undisposed, the lease holds the file open with FileShare.Read, so other processes
        /// can read but not write it; callers must dispose it.
        /// </summary>
        public sealed class ReadLease : IDisposable {
            private readonly FileStream source;
            public string Revision { get; private set; }

            internal ReadLease(string path) {
                // The 32-byte SHA-256 digest becomes 64 hex characters once BitConverter's hyphens
                // are removed and letters lowercased, which passes IsValidRevision; the stream is
                // then rewound for CopyTo.
                source = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                try {
                    using (SHA256 digest = SHA256.Create())
                        Revision = BitConverter.ToString(digest.ComputeHash(source))
                            .Replace("-", "").ToLowerInvariant();
                    source.Position = 0;
                }
                catch {
                    // The constructor failed, so no caller receives a lease to dispose; the stream
                    // is closed here before rethrowing.
                    source.Dispose();
                    throw;
                }
            }

            public void CopyTo(string destination) {
                // Rewinding before and after lets CopyTo be called repeatedly, each time copying
                // the full file.
                source.Position = 0;
                using (FileStream snapshot = new FileStream(destination, FileMode.CreateNew,
                        FileAccess.Write, FileShare.None))
                    source.CopyTo(snapshot);
                source.Position = 0;
            }

            public void Dispose() {
                source.Dispose();
            }
        }
    }
}
