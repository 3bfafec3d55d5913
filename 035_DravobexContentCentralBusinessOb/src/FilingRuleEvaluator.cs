/*
 * Builds relative folder paths and file names from ordered filing-rule parts and a map of field
 * values, and keeps resolved paths inside a configured root. BuildRelativeFolder and BuildFileName
 * both pass each Part through Render, which yields the document type name, literal text, or a
 * field value optionally cut down to year, month or day. ResolveContainedPath canonicalizes a
 * path, rejects anything outside its root, and rejects a path that runs through a reparse point.
 * FilingConfigurationLock takes SQL Server application locks through SqlSessionApplicationLock: a
 * shared global-fields lock plus an exclusive per-type lock for one document type, or an exclusive
 * global-fields lock for changes to the global fields.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using Dravobex.NetExt.IO;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Derives from ArgumentException, so handlers that catch ArgumentException, such as the
    /// catalog override loop in BuildFolderPath, also catch filing path failures.
    /// </summary>
    public sealed class FilingPathException : ArgumentException
    {
        public FilingPathException(string message) : base(message)
        {
        }
    }

    public static class FilingConfigurationLock
    {
        /// <summary>
        /// Taken shared by Acquire and exclusive by AcquireGlobalFieldsMutation, so locks on
        /// different document types can be held together but none while the global fields are being
        /// changed.
        /// </summary>
        const string GlobalFieldsResource = "ContentCentral:Filing:GlobalFields";

        public static IDisposable Acquire(Guid documentTypeId)
        {
            return Acquire(documentTypeId, DB.EsDefaultConnectionString);
        }

        /// <summary>
        /// Takes the shared global lock first and then the exclusive lock for this type, keyed by
        /// the id's 32 hex digits without hyphens. Disposing the returned object releases both; if
        /// either acquire fails, the session is disposed, which releases whatever was taken, before
        /// the error is rethrown.
        /// </summary>
        public static IDisposable Acquire(Guid documentTypeId, string connectionString)
        {
            SqlSessionApplicationLock session = new SqlSessionApplicationLock(connectionString);
            try
            {
                session.Acquire(
                    GlobalFieldsResource,
                    "Shared",
                    "The global field filing configuration is busy. Retry this operation.");
                session.Acquire(
                    "ContentCentral:Filing:" + documentTypeId.ToString("N"),
                    "Exclusive",
                    "The document type filing configuration is busy. Retry this operation.");
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        public static IDisposable AcquireGlobalFieldsMutation()
        {
            return AcquireGlobalFieldsMutation(DB.EsDefaultConnectionString);
        }

        /// <summary>
        /// Same pattern as Acquire, but takes only the global-fields resource in exclusive mode, so
        /// it waits for or times out against every holder of a document-type lock.
        /// </summary>
        public static IDisposable AcquireGlobalFieldsMutation(string connectionString)
        {
            SqlSessionApplicationLock session = new SqlSessionApplicationLock(connectionString);
            try
            {
                session.Acquire(
                    GlobalFieldsResource,
                    "Exclusive",
                    "The document type filing configuration is busy. Retry this operation.");
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }
    }

    public static class FilingRuleEvaluator
    {
        /// <summary>
        /// Kind is one of "document-type", "literal", "field" or "new-folder"; Render returns an
        /// empty string for any other kind. For a field part, Text also serves as the date selector
        /// "(1)", "(2)" or "(3)".
        /// </summary>
        public sealed class Part
        {
            public string Kind { get; set; }
            public Guid? FieldId { get; set; }
            public string Text { get; set; }
            public string DateFormat { get; set; }
            public int? MaximumCharacters { get; set; }
        }

        /// <summary>
        /// Joins the rendered parts in order into one relative path. Given the name "Invoices" and
        /// the parts document-type, new-folder, and a field whose value is "North", it returns
        /// "Invoices\North", and documentTypeFolders receives "Invoices".
        /// </summary>
        public static string BuildRelativeFolder(
            string documentTypeName,
            bool enabled,
            string emptyFieldText,
            string invalidCharacterReplacement,
            IEnumerable<Part> parts,
            IDictionary<Guid, string> values,
            IList<string> documentTypeFolders = null)
        {
            if (!enabled)
            {
                return string.Empty;
            }

            values = values ?? new Dictionary<Guid, string>();
            // Materialized to a list so that Count can tell whether the current part is the last
            // one.
            IList<Part> sequence = (parts ?? Enumerable.Empty<Part>()).ToList();
            StringBuilder path = new StringBuilder();

            for (int index = 0; index < sequence.Count; index++)
            {
                Part part = sequence[index];
                string rendered = Render(part, documentTypeName, invalidCharacterReplacement, values);
                if (part.Kind == "field")
                {
                    if (string.IsNullOrEmpty(rendered))
                    {
                        // An empty field in the middle becomes emptyFieldText so its folder
                        // segment is kept; an empty field at the end adds nothing.
                        rendered = index < sequence.Count - 1 ? emptyFieldText : string.Empty;
                    }
                    else if (part.MaximumCharacters.HasValue)
                    {
                        // Truncation happens before trimming, so a value of "  North" with a limit
                        // of 4 becomes "  No" and then "No".
                        rendered = rendered.Substring(
                            0,
                            Math.Min(part.MaximumCharacters.Value, rendered.Length));
                    }

                    path.Append((rendered ?? string.Empty).Trim());
                }
                else if (part.Kind == "new-folder")
                {
                    // Adds a separator only after existing text that does not already end in one,
                    // so a leading new-folder part or two in a row never produce an empty segment.
                    if (path.Length > 0 && path[path.Length - 1] != '\\')
                    {
                        path.Append('\\');
                    }
                }
                else
                {
                    path.Append(rendered);
                }

                // Records the path as it stands right after the document type name has been
                // appended.
                if (part.Kind == "document-type" && documentTypeFolders != null)
                {
                    documentTypeFolders.Add(path.ToString());
                }
            }

            string result = PathUtility.SubstituteInvalidPathChars(
                    path.ToString(),
                    invalidCharacterReplacement)
                .Trim();
            // Throws when the substituted, trimmed result is rooted or has a segment made only of
            // dots and whitespace; an empty result passes.
            EnsureSafeRelativeFolder(result);
            return result;
        }

        /// <summary>
        /// Returns the full path of path, taking a relative path as relative to root and a null
        /// path as root itself. A null, blank or relative root throws. Trailing separators are
        /// ignored and case does not matter, and the candidate must equal root or start with root
        /// followed by a separator, so with root C:\Files the path C:\FilesOld\x is rejected.
        /// </summary>
        public static string ResolveContainedPath(string root, string path)
        {
            if (string.IsNullOrWhiteSpace(root) || !Path.IsPathRooted(root))
            {
                throw new FilingPathException("A rooted catalog filing location is required.");
            }

            string canonicalRoot = Path.GetFullPath(root);
            string candidate = Path.GetFullPath(
                Path.IsPathRooted(path ?? string.Empty)
                    ? path
                    : Path.Combine(canonicalRoot, path ?? string.Empty));
            string comparableRoot = canonicalRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string comparableCandidate = candidate.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!comparableCandidate.Equals(comparableRoot, StringComparison.OrdinalIgnoreCase) &&
                !comparableCandidate.StartsWith(
                    comparableRoot + Path.DirectorySeparatorChar,
                    StringComparison.OrdinalIgnoreCase))
            {
                throw new FilingPathException("The filing path escaped its configured root.");
            }

            EnsureNoReparseTraversal(canonicalRoot, comparableRoot, comparableCandidate);
            return candidate;
        }

        public static string RelativeContainedPath(string root, string path)
        {
            // Resolving root against itself canonicalizes and validates it before it is used as
            // the base for path.
            string canonicalRoot = ResolveContainedPath(root, root);
            // For root C:\Files and path C:\Files\A\B this returns "A\B"; the root itself gives an
            // empty string.
            string canonicalPath = ResolveContainedPath(canonicalRoot, path);
            string comparableRoot = canonicalRoot.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string comparablePath = canonicalPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (comparablePath.Equals(comparableRoot, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            return comparablePath.Substring(comparableRoot.Length + 1);
        }

        /// <summary>
        /// Returns null when the two paths have different roots. Otherwise it drops the shared
        /// leading segments, adds ".." for each remaining source segment, then appends the
        /// remaining target segments: from C:\A\B\C to C:\A\D gives "..\..\D", and equal folders
        /// give ".".
        /// </summary>
        public static string RelativeFolderPath(string fromFolder, string toFolder)
        {
            string fromRoot = Path.GetPathRoot(fromFolder);
            if (!string.Equals(fromRoot, Path.GetPathRoot(toFolder), StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            char[] separators = new[] { '\\', '/' };
            string[] source = fromFolder.Substring(fromRoot.Length).Split(separators, StringSplitOptions.RemoveEmptyEntries);
            string[] target = toFolder.Substring(fromRoot.Length).Split(separators, StringSplitOptions.RemoveEmptyEntries);
            int common = 0;
            while (common < source.Length &&
                   common < target.Length &&
                   string.Equals(source[common], target[common], StringComparison.OrdinalIgnoreCase))
            {
                common++;
            }

            List<string> parts = new List<string>();
            for (int index = common; index < source.Length; index++)
            {
                parts.Add("..");
            }

            for (int index = common; index < target.Length; index++)
            {
                parts.Add(target[index]);
            }

            return parts.Count == 0 ? "." : string.Join("\\", parts);
        }

        /// <summary>
        /// Concatenates the rendered parts with no separators and appends the default file name's
        /// extension. It falls back to the sanitized default when building is disabled, when every
        /// field or type part rendered empty, when there are no field or type parts and no
        /// non-empty literal, or when the joined name is empty. For example, an empty field plus
        /// the literal "_scan" with the default "x.pdf" returns "x.pdf".
        /// </summary>
        public static string BuildFileName(
            string documentTypeName,
            bool enabled,
            string invalidCharacterReplacement,
            IEnumerable<Part> parts,
            IDictionary<Guid, string> values,
            string defaultFileName)
        {
            values = values ?? new Dictionary<Guid, string>();
            if (!enabled)
            {
                return PathUtility.SubstituteInvalidFileNameChars(defaultFileName, invalidCharacterReplacement).Trim();
            }

            bool hasFieldOrType = false;
            bool hasPopulatedFieldOrType = false;
            bool hasLiteral = false;
            StringBuilder name = new StringBuilder();
            foreach (Part part in parts ?? Enumerable.Empty<Part>())
            {
                string rendered = Render(part, documentTypeName, invalidCharacterReplacement, values);
                if (part.Kind == "field" || part.Kind == "document-type")
                {
                    hasFieldOrType = true;
                    hasPopulatedFieldOrType |= !string.IsNullOrEmpty(rendered);
                }
                else if (part.Kind == "literal" && !string.IsNullOrEmpty(rendered))
                {
                    hasLiteral = true;
                }

                name.Append(part.Kind == "field" ? (rendered ?? string.Empty).Trim() : rendered);
            }

            string result = name.ToString();
            if ((hasFieldOrType && hasPopulatedFieldOrType && result.Length > 0) ||
                (!hasFieldOrType && hasLiteral && result.Length > 0))
            {
                result += Path.GetExtension(defaultFileName);
            }
            else
            {
                result = PathUtility.SubstituteInvalidFileNameChars(
                    defaultFileName,
                    invalidCharacterReplacement);
            }
            return result.Trim();
        }

        /// <summary>
        /// Each rendered piece goes through the file-name character substitution on its own, which
        /// is why BuildFileName does not substitute the joined name again.
        /// </summary>
        private static string Render(Part part, string documentTypeName, string invalidCharacterReplacement, IDictionary<Guid, string> values)
        {
            string value = string.Empty;
            if (part.Kind == "document-type")
            {
                value = documentTypeName ?? string.Empty;
            }
            else if (part.Kind == "literal")
            {
                value = part.Text ?? string.Empty;
            }
            else if (part.Kind == "field" && part.FieldId.HasValue)
            {
                // A missing key leaves value null, which becomes an empty string at the return.
                values.TryGetValue(part.FieldId.Value, out value);
                DateTime timestamp;
                if (!string.IsNullOrEmpty(value) &&
                    !string.IsNullOrEmpty(part.DateFormat) &&
                    DateTime.TryParseExact(
                        value,
                        part.DateFormat,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out timestamp))
                {
                    // A part is reduced to a date only when the value parses exactly with the
                    // part's format under the invariant culture; "(1)" gives a four-digit year,
                    // "(2)" a two-digit month such as "03", "(3)" a two-digit day, and any other
                    // Text keeps the raw value.
                    if (part.Text == "(1)")
                    {
                        value = timestamp.Year.ToString("0000");
                    }
                    else if (part.Text == "(2)")
                    {
                        value = timestamp.Month.ToString("00");
                    }
                    else if (part.Text == "(3)")
                    {
                        value = timestamp.Day.ToString("00");
                    }
                }
            }

            return PathUtility.SubstituteInvalidFileNameChars(value ?? string.Empty, invalidCharacterReplacement);
        }

        private static void EnsureSafeRelativeFolder(string relative)
        {
            if (string.IsNullOrEmpty(relative))
            {
                return;
            }

            if (Path.IsPathRooted(relative))
            {
                throw new FilingPathException("A filing folder must be relative to its configured root.");
            }

            foreach (string part in relative.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string value = part.Trim();
                // Rejects segments such as ".", ".." or " . " that consist only of dots and
                // whitespace.
                if (value.Length > 0 && value.All(character => character == '.' || char.IsWhiteSpace(character)))
                {
                    throw new FilingPathException("A filing folder cannot contain dot path segments.");
                }
            }
        }

        /// <summary>
        /// Walks from the root down through each segment of the path and throws if an existing
        /// segment carries the ReparsePoint attribute. It stops at the first segment that does not
        /// exist yet, since nothing below it exists either. The root itself is not checked.
        /// </summary>
        private static void EnsureNoReparseTraversal(string canonicalRoot, string comparableRoot, string comparablePath)
        {
            if (comparablePath.Equals(comparableRoot, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            string relativeTail = comparablePath.Substring(comparableRoot.Length + 1);
            string current = canonicalRoot;
            foreach (string segment in relativeTail.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = Path.Combine(current, segment);
                if (!Directory.Exists(current) && !File.Exists(current))
                {
                    break;
                }

                if ((File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0)
                {
                    throw new FilingPathException("A filing path cannot traverse a symbolic link or junction.");
                }
            }
        }
    }
}
