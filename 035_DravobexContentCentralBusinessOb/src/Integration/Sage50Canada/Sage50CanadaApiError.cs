using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada
{
    /// <summary>
    /// Translates Sage 50 Canada Simply Accounting API return codes (and Win32 last-error
    /// codes captured via Marshal.GetLastWin32Error()) into friendly diagnostic messages
    /// for log output.
    /// </summary>
    public static class Sage50CanadaApiError
    {
        // Curated, approachable descriptions. Codes absent from this map still
        // resolve to their symbolic name and numeric value.
        private static readonly Dictionary<Sage50CanadaProxy.ApiReturnCode, string> _descriptions = new Dictionary<Sage50CanadaProxy.ApiReturnCode, string>
        {
            { Sage50CanadaProxy.ApiReturnCode.DBS_SUCCESS,            "Success" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DD_INCONSISTENT,    "Data dictionary is inconsistent" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_BAD_DATABASE,       "Database is invalid or corrupt" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DATABASE_VERSION,   "Database version mismatch" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_CONNECT_ERROR,      "Unable to connect to the database" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DATABASE_CONFIG,    "Database configuration error" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_BAD_DATABASE_SPEC,  "Database specification is invalid" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DATABASE_NOT_STARTED, "The Sage 50 database engine is not running" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_TOO_MANY_LINKS,     "Too many concurrent database links are open" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_INVALID_LINK_TYPE,  "The database link type is invalid" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_INVALID_LINK,       "Database link handle is invalid (link not opened, already closed, or transaction state mismatched)" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_MEMORY,             "The Sage SDK could not allocate memory" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DISK_FULL,          "Disk is full" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_NOT_ALLOWED,        "Operation not allowed in the current state" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_INVALID_HANDLE,     "Invalid handle" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_INVALID_FLAGS,      "Invalid flags" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_TOO_MANY_OPEN_TABLES, "Too many tables are currently open" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_ACCESS_DENIED,      "Access denied" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_NOT_IN_TRANSACTION, "No transaction is currently active" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_ACTIVE_TRANSACTION, "A transaction is already active on this link" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_LOCKED,             "Database is locked, possibly by another user or session" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_NOT_FOUND,          "Record not found" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DEADLOCK,           "Deadlock detected; another session is holding a conflicting lock" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_CONFLICT,           "Conflict with another concurrent operation" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_RECORD_NOT_LOCKED,  "Record is not locked" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_KEY_CHANGED,        "Key changed since record was read" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_DUPLICATE_KEY,      "Duplicate key value" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_ACCESSDENIED,       "Access denied" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_BAD_USERID,         "Invalid user id" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_BAD_PW,             "Invalid password" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_NOT_SUPPORTED,      "Operation not supported" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_TOO_MANY_LOCKS,     "Too many locks held; lock table is full" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_TABLE_NOT_FOUND,    "Table not found" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_TABLE_EXISTS,       "Table already exists" },
            { Sage50CanadaProxy.ApiReturnCode.DBS_CORRUPT_DATABASE,   "Database is corrupt" },
        };

        /// <summary>
        /// True if the code identifies a transient lock/contention error — the record or
        /// database is busy right now (held by a concurrent job) but likely to free up on
        /// its own. Callers can use this to distinguish a lock conflict from a genuine
        /// error when logging or deciding how loudly to report a failure.
        /// </summary>
        public static bool IsTransientLockError(int code)
        {
            // Any int is cast without checking that it is defined; undefined codes fall to the
            // default branch and return false.
            switch ((Sage50CanadaProxy.ApiReturnCode)code)
            {
            // Connection and link-capacity failures are grouped with lock errors because they can
            // clear once other sessions release their links or the engine starts.
            case Sage50CanadaProxy.ApiReturnCode.DBS_CONNECT_ERROR:
            case Sage50CanadaProxy.ApiReturnCode.DBS_DATABASE_NOT_STARTED:
            case Sage50CanadaProxy.ApiReturnCode.DBS_TOO_MANY_LINKS:
            case Sage50CanadaProxy.ApiReturnCode.DBS_INVALID_LINK:
            case Sage50CanadaProxy.ApiReturnCode.DBS_TOO_MANY_OPEN_TABLES:
            case Sage50CanadaProxy.ApiReturnCode.DBS_LOCKED:
            case Sage50CanadaProxy.ApiReturnCode.DBS_DEADLOCK:
            case Sage50CanadaProxy.ApiReturnCode.DBS_CONFLICT:
            case Sage50CanadaProxy.ApiReturnCode.DBS_TOO_MANY_LOCKS:
                return true;
            default:
                return false;
            }
        }

        /// <summary>
        /// Builds a friendly description from a Sage API return code, in the form
        /// "SYMBOL (code): description". Unknown codes are reported as "Unknown (code)".
        /// </summary>
        public static string Describe(int code)
        {
            // Passing null means no Win32 suffix is ever added by this overload.
            return Describe(code, win32LastError: null);
        }

        /// <summary>Overload accepting the short return code of the typed P/Invoke wrappers.</summary>
        public static string Describe(short code)
        {
            return Describe((int)code, win32LastError: null);
        }

        /// <summary>
        /// Builds a friendly description from a Sage API return code plus the optional
        /// Win32 last-error code captured via Marshal.GetLastWin32Error().
        /// </summary>
        public static string Describe(int code, int? win32LastError)
        {
            string symbol;
            string description = null;

            // The check guards against printing a bare number as the symbol, since an undefined
            // enum value's ToString returns its digits.
            if (Enum.IsDefined(typeof(Sage50CanadaProxy.ApiReturnCode), code))
            {
                var defined = (Sage50CanadaProxy.ApiReturnCode)code;
                symbol = defined.ToString();
                // A defined code missing from the map leaves description null, giving "SYMBOL
                // (code)" with no text; for example an unmapped code 42 prints as its symbol
                // followed by "(42)".
                _descriptions.TryGetValue(defined, out description);
            }
            else
            {
                symbol = "Unknown";
            }

            string message = string.IsNullOrEmpty(description)
                ? $"{symbol} ({code})"
                : $"{symbol} ({code}): {description}";

            // Zero is treated as no error, so a captured zero adds nothing.
            if (win32LastError.HasValue && win32LastError.Value != 0)
            {
                // For example, code 5 with last error 32 gives "SYMBOL (5): text [Win32: 32]".
                message += $" [Win32: {win32LastError.Value}]";
            }

            return message;
        }

        /// <summary>
        /// Convenience overload that captures the calling thread's Win32 last-error
        /// underneath the SDK call being interpreted.
        /// Call this immediately after the SDK call in question.
        /// </summary>
        public static string DescribeWithLastError(int code)
        {
            // This must be the first call after the SDK call, because other interop calls made in
            // between can overwrite the thread's last error.
            int lastError = Marshal.GetLastWin32Error();
            return Describe(code, lastError != 0 ? (int?)lastError : null);
        }

        /// <summary>Overload accepting the short return code of the typed P/Invoke wrappers.</summary>
        public static string DescribeWithLastError(short code)
        {
            // Casts before forwarding so the last error is still read inside the int overload with
            // nothing else in between.
            return DescribeWithLastError((int)code);
        }
    }
}
