/*
 * Defines an immutable, validated request for resumable removal of empty folders under one folder
 * and document type, and round-trips it through a strict XML command. The constructor checks
 * identities, rooted normalized paths, a paired resume cursor and an ordered chain of ancestor
 * folders. The With methods copy a request with one part changed by calling that same constructor,
 * so every copy is checked again. ToCommandXml writes a fixed element order that ParseCore demands
 * back exactly, and Parse turns the listed parse and validation failures into one
 * InvalidDataException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Plain settable data with no validation, unlike the cleanup types below.
    /// </summary>
    public sealed class SemanticSourceFailureRecord
    {
        public Guid CommandId { get; set; }
        public Guid DocumentId { get; set; }
        public int AttemptCount { get; set; }
        public string ErrorCode { get; set; }
        public DateTime UpdatedAtUtc { get; set; }
    }

    public sealed class DeferredFolderCleanupParent
    {
        public Guid FolderId { get; private set; }
        public string FolderPath { get; private set; }
        /// <summary>
        /// Rejects an empty id and applies the request's path rule: rooted, at most 260 characters,
        /// and already in normalized full form. Whether the path is an ancestor of anything is
        /// checked only by the request constructor.
        /// </summary>
        public DeferredFolderCleanupParent(Guid folderId, string folderPath)
        {
            if (folderId == Guid.Empty) throw new ArgumentException("Invalid cleanup parent identity.");
            DeferredFolderCleanupRequest.ValidatePath(folderPath);
            FolderId = folderId; FolderPath = folderPath;
        }
    }

    public sealed class DeferredFolderCleanupRequest
    {
        public const int CurrentVersion = 1;
        /// <summary>
        /// Not stored: every instance reports the constant, and a parsed request must have carried
        /// the same value.
        /// </summary>
        public int Version { get { return CurrentVersion; } }
        public Guid FolderId { get; private set; }
        public string FolderPath { get; private set; }
        public Guid DocTypeId { get; private set; }
        public bool ProcessSubfolders { get; private set; }
        public int Attempt { get; private set; }
        /// <summary>
        /// Resume cursor; this path and AfterFolderId must be both set or both null.
        /// </summary>
        public string AfterFolderPath { get; private set; }
        public Guid? AfterFolderId { get; private set; }
        public bool PassDeleted { get; private set; }
        /// <summary>
        /// Ordered from nearest to farthest: each entry must be a strict ancestor of the previous
        /// one, and the first must be a strict ancestor of FolderPath.
        /// </summary>
        public IReadOnlyList<DeferredFolderCleanupParent> ParentFolders { get; private set; }
        public int ParentIndex { get; private set; }

        public DeferredFolderCleanupRequest(Guid folderId, string folderPath, Guid docTypeId,
            bool processSubfolders, int attempt = 0, string afterFolderPath = null,
            Guid? afterFolderId = null, bool passDeleted = false,
            IEnumerable<DeferredFolderCleanupParent> parentFolders = null, int parentIndex = -1)
        {
            if (folderId == Guid.Empty || docTypeId == Guid.Empty || attempt < 0 || attempt > 1000000) throw new ArgumentException("Invalid deferred cleanup identity or attempt.");
            if (!IsValidPath(folderPath)) throw new ArgumentException("Invalid deferred cleanup path.");
            // Parses as (afterFolderPath == null) != (!afterFolderId.HasValue), so it throws when
            // only one half of the cursor is given. For example, a path with a null id gives false
            // != true. An id equal to Guid.Empty is rejected too.
            if (afterFolderPath == null != !afterFolderId.HasValue || (afterFolderId.HasValue && afterFolderId.Value == Guid.Empty)) throw new ArgumentException("Invalid deferred cleanup cursor.");
            if (afterFolderPath != null && !IsValidPath(afterFolderPath)) throw new ArgumentException("Invalid deferred cleanup cursor path.");
            var parents = new List<DeferredFolderCleanupParent>();
            // Seeded with the folder's own id, so no parent may repeat the folder or another
            // parent.
            var seen = new HashSet<Guid> { folderId };
            var childPath = folderPath;
            if (parentFolders != null)
            {
                foreach (var parent in parentFolders)
                {
                    // The check walks up one level each time. For FolderPath C:\A\B\C, the parents
                    // C:\A\B and then C:\A pass. In the order C:\A, C:\A\B the second fails,
                    // because C:\A\B is not under C:\A. A 129th parent is also rejected.
                    if (parent == null || parents.Count >= 128 || !seen.Add(parent.FolderId) || !IsStrictAncestor(parent.FolderPath, childPath))
                        throw new ArgumentException("Invalid ordered cleanup parent identities.");
                    parents.Add(parent);
                    childPath = parent.FolderPath;
                }
            }
            // Allowed range is -1 through parents.Count, one past the last parent.
            if (parentIndex < -1 || parentIndex > parents.Count) throw new ArgumentException("Invalid cleanup parent index.");
            // Built from the enumerated sequence into a new list, so later changes to the caller's
            // collection do not reach this request.
            ParentFolders = parents.AsReadOnly();
            ParentIndex = parentIndex;
            AfterFolderPath = afterFolderPath;
            AfterFolderId = afterFolderId;
            PassDeleted = passDeleted;
            FolderId = folderId;
            FolderPath = folderPath;
            DocTypeId = docTypeId;
            ProcessSubfolders = processSubfolders;
            Attempt = attempt;
        }

        /// <summary>
        /// Every With method sends all fields back through the constructor, so a new value is
        /// validated against the rest of the request.
        /// </summary>
        public DeferredFolderCleanupRequest WithAttempt(int attempt)
        {
            return new DeferredFolderCleanupRequest(FolderId, FolderPath, DocTypeId, ProcessSubfolders,
                attempt, AfterFolderPath, AfterFolderId, PassDeleted, ParentFolders, ParentIndex);
        }

        public DeferredFolderCleanupRequest WithProgress(string afterFolderPath, Guid? afterFolderId, bool passDeleted)
        {
            return new DeferredFolderCleanupRequest(FolderId, FolderPath, DocTypeId, ProcessSubfolders,
                Attempt, afterFolderPath, afterFolderId, passDeleted, ParentFolders, ParentIndex);
        }

        public DeferredFolderCleanupRequest WithParentIndex(int parentIndex)
        {
            return new DeferredFolderCleanupRequest(FolderId, FolderPath, DocTypeId, ProcessSubfolders,
                Attempt, AfterFolderPath, AfterFolderId, PassDeleted, ParentFolders, parentIndex);
        }

        private static bool IsValidPath(string path)
        {
            // The GetFullPath comparison rejects paths that normalization would change. For
            // example, C:\A\..\B becomes C:\B and fails. GetFullPath can throw for malformed
            // paths, and Parse maps those exceptions.
            return !(string.IsNullOrWhiteSpace(path) || path.Length > 260
                || !Path.IsPathRooted(path)
                || !string.Equals(Path.GetFullPath(path), path, StringComparison.OrdinalIgnoreCase));
        }

        internal static void ValidatePath(string path)
        {
            if (!IsValidPath(path)) throw new ArgumentException("Invalid cleanup path.");
        }

        internal static bool IsStrictAncestor(string parent, string child)
        {
            // Trailing separators are trimmed so C:\A\ and C:\A compare alike. Appending one
            // separator stops the parent C:\A from matching the sibling C:\AB. Equal paths fail,
            // which makes the check strict. A root such as C:\ trims to C: and becomes C:\ again.
            string parentPrefix = parent.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string childPath = child.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return childPath.StartsWith(parentPrefix + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Child order here must match the name lists in ParseCore exactly. A missing cursor is
        /// written as empty text, which parses back as an element with no children and therefore as
        /// null.
        /// </summary>
        public string ToCommandXml()
        {
            var document = new XmlDocument();
            var command = document.CreateElement("FolderServiceCommand");
            document.AppendChild(command);
            Add(document, command, "Action", FolderServiceCommandAction.RemoveEmptyFoldersAfterMove.ToString());
            var request = document.CreateElement("CleanupRequest");
            command.AppendChild(request);
            Add(document, request, "Version", CurrentVersion.ToString(CultureInfo.InvariantCulture));
            Add(document, request, "FolderId", FolderId.ToString("N"));
            Add(document, request, "FolderPath", FolderPath);
            Add(document, request, "DocTypeId", DocTypeId.ToString("N"));
            Add(document, request, "ProcessSubfolders", ProcessSubfolders ? "true" : "false");
            Add(document, request, "Attempt", Attempt.ToString(CultureInfo.InvariantCulture));
            Add(document, request, "AfterFolderPath", AfterFolderPath ?? string.Empty);
            Add(document, request, "AfterFolderId", AfterFolderId.HasValue ? AfterFolderId.Value.ToString("N") : string.Empty);
            Add(document, request, "PassDeleted", PassDeleted ? "true" : "false");
            var parents = document.CreateElement("ParentFolders");
            request.AppendChild(parents);
            // Parents are written in list order, and parsing rebuilds them in that order for the
            // ancestor check.
            foreach (DeferredFolderCleanupParent parent in ParentFolders) { XmlElement entry = document.CreateElement("ParentFolder"); parents.AppendChild(entry); Add(document, entry, "FolderId", parent.FolderId.ToString("N")); Add(document, entry, "FolderPath", parent.FolderPath); }
            Add(document, request, "ParentIndex", ParentIndex.ToString(CultureInfo.InvariantCulture));
            return document.OuterXml;
        }

        /// <summary>
        /// Only these exception types are turned into InvalidDataException; any others propagate
        /// unchanged.
        /// </summary>
        public static DeferredFolderCleanupRequest Parse(string xml)
        {
            try { return ParseCore(xml); }
            catch (XmlException) { throw Invalid(); }
            catch (ArgumentException) { throw Invalid(); }
            catch (NotSupportedException) { throw Invalid(); }
            catch (PathTooLongException) { throw Invalid(); }
        }

        private static DeferredFolderCleanupRequest ParseCore(string xml)
        {
            // The same character limit is enforced before reading and by the reader. DTDs are
            // prohibited and no resolver is set, so no external entities are fetched.
            if (string.IsNullOrEmpty(xml) || xml.Length > 131072) throw Invalid();
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, MaxCharactersInDocument = 131072 };
            var document = new XmlDocument { XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings)) document.Load(reader);
            XmlElement command = document.DocumentElement;
            // Element names, their order and their count must match exactly, with no namespaces or
            // attributes. Extra nodes such as comments make the count differ and are rejected.
            RequireChildren(command, "FolderServiceCommand", new[] { "Action", "CleanupRequest" });
            if (Scalar(command["Action"]) != FolderServiceCommandAction.RemoveEmptyFoldersAfterMove.ToString()) throw Invalid();
            XmlElement request = command["CleanupRequest"];
            RequireChildren(request, "CleanupRequest", new[] { "Version", "FolderId", "FolderPath", "DocTypeId", "ProcessSubfolders", "Attempt", "AfterFolderPath", "AfterFolderId", "PassDeleted", "ParentFolders", "ParentIndex" });
            if (Scalar(request["Version"]) != CurrentVersion.ToString(CultureInfo.InvariantCulture)) throw Invalid();
            Guid folderId, docTypeId; int attempt;
            // NumberStyles.None rejects signs and whitespace, so -1 or " 3" fails here. A value
            // too large for int makes TryParse return false.
            if (!Guid.TryParseExact(Scalar(request["FolderId"]), "N", out folderId) || !Guid.TryParseExact(Scalar(request["DocTypeId"]), "N", out docTypeId) || !int.TryParse(Scalar(request["Attempt"]), NumberStyles.None, CultureInfo.InvariantCulture, out attempt)) throw Invalid();
            string subfolders = Scalar(request["ProcessSubfolders"]); if (subfolders != "true" && subfolders != "false") throw Invalid();
            // Scalar requires exactly one Text child, so empty required fields and CDATA content
            // are rejected. The cursor fields use OptionalScalar, where an empty element means
            // null.
            string afterPath = OptionalScalar(request["AfterFolderPath"]), afterIdText = OptionalScalar(request["AfterFolderId"]), passDeleted = Scalar(request["PassDeleted"]);
            Guid? afterFolderId = null;
            if (afterIdText != null) { Guid parsed; if (!Guid.TryParseExact(afterIdText, "N", out parsed)) throw Invalid(); afterFolderId = parsed; }
            // Only the exact lowercase words are accepted, matching what ToCommandXml writes.
            if (passDeleted != "true" && passDeleted != "false") throw Invalid();
            var parents = new List<DeferredFolderCleanupParent>();
            XmlElement parentNode = request["ParentFolders"];
            // Capped before the loop at the same limit of 128 that the constructor enforces.
            if (parentNode.Attributes.Count != 0 || parentNode.ChildNodes.Count > 128) throw Invalid();
            foreach (XmlNode raw in parentNode.ChildNodes)
            {
                // Non-element children become null through the as cast, and RequireChildren
                // rejects null.
                XmlElement node = raw as XmlElement; RequireChildren(node, "ParentFolder", new[] { "FolderId", "FolderPath" });
                Guid parentId; if (!Guid.TryParseExact(Scalar(node["FolderId"]), "N", out parentId)) throw Invalid();
                // This constructor checks only the id and the path form. Ancestry and duplicates
                // are checked when the request is built below.
                parents.Add(new DeferredFolderCleanupParent(parentId, Scalar(node["FolderPath"])));
            }
            // Unlike Attempt, a leading sign is allowed here so that the value -1 round-trips.
            int parentIndex; if (!int.TryParse(Scalar(request["ParentIndex"]), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out parentIndex)) throw Invalid();
            // The constructor performs all semantic checks, and its ArgumentException reaches
            // Parse as InvalidDataException.
            return new DeferredFolderCleanupRequest(folderId, Scalar(request["FolderPath"]), docTypeId,
                subfolders == "true", attempt, afterPath, afterFolderId, passDeleted == "true", parents, parentIndex);
        }

        private static void Add(XmlDocument document, XmlElement parent, string name, string value)
        { XmlElement element = document.CreateElement(name); element.InnerText = value; parent.AppendChild(element); }

        /// <summary>
        /// A missing element throws, an element with no children yields null, and anything else
        /// must pass Scalar.
        /// </summary>
        private static string OptionalScalar(XmlElement element)
        {
            if (element == null || element.Attributes.Count != 0) throw Invalid();
            return element.ChildNodes.Count == 0 ? null : Scalar(element);
        }

        private static string Scalar(XmlElement element)
        {
            // Requires exactly one Text child, so nested elements, comments, CDATA and empty
            // elements are all rejected.
            if (element == null || element.Attributes.Count != 0 || element.ChildNodes.Count != 1 || element.FirstChild.NodeType != XmlNodeType.Text) throw Invalid();
            return element.InnerText;
        }

        private static void RequireChildren(XmlElement element, string name, string[] names)
        {
            if (element == null || element.Name != name || element.NamespaceURI.Length != 0 || element.Attributes.Count != 0 || element.ChildNodes.Count != names.Length) throw Invalid();
            // Names are checked by position, so reordered children fail even when all the expected
            // names are present.
            for (int index = 0; index < names.Length; index++) if (!(element.ChildNodes[index] is XmlElement) || element.ChildNodes[index].Name != names[index] || element.ChildNodes[index].NamespaceURI.Length != 0) throw Invalid();
        }

        /// <summary>
        /// Every failure shares one message, so callers cannot tell which check rejected the input.
        /// </summary>
        private static InvalidDataException Invalid() { return new InvalidDataException("Invalid deferred cleanup protocol."); }
    }
}
