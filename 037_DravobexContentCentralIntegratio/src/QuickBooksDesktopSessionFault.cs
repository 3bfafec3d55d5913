/*
 * Reads QuickBooks Desktop exception chains to classify faults and to build bounded, plain-text
 * error reports, answering the questions that QuickBooksDesktopFaultPolicy.Decide asks. Each test
 * walks InnerException from the outer exception inwards, looking for socket, remoting, IO, COM and
 * Remote Data Sharing exceptions. The Remote Data Sharing type is matched by its full name, not by
 * a referenced type. Two markers are written into and read from Exception.Data, and a third, the
 * opening-failure flag, is only read here. Describe and DescribeLoss turn a fault into text
 * through FirstLine and Plain, and they truncate without splitting a surrogate pair.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Text;

namespace Dravobex.ContentCentral.IntegrationService
{
    /// <summary>
    /// Judges what a QuickBooks Desktop connection failure means for the connection that saw it.
    /// </summary>
    internal static class QuickBooksDesktopSessionFault
    {
        /// <summary>
        /// The cap on what Describe returns, counted in UTF-16 chars, so a surrogate pair counts as
        /// two.
        /// </summary>
        internal const int MaxDescriptionLength = 300;
        private const string RemoteDataSharingExceptionTypeName = "RDSServer.RDSException";
        private const string InvalidSessionMessage = "Invalid Session GUID";
        /// <summary>
        /// Both marker keys are stored with the value true, but the readers test only whether the
        /// key is present.
        /// </summary>
        private const string AlreadyReportedKey = "Dravobex.ContentCentral.QuickBooksDesktopFaultReported";
        private const string HandledSessionFaultKey = "Dravobex.ContentCentral.QuickBooksDesktopSessionFaultHandled";

        /// <summary>
        /// What to put in an error report: the type and first line of the innermost transport or
        /// COM fault, made plain and cut to the column width.
        /// </summary>
        internal static string Describe(Exception exception)
        {
            // FindDescribedFault returns the first socket, remoting, COM or Remote Data Sharing
            // fault met while walking inwards, not the deepest one. With no such fault the outer
            // exception is described, and a null exception gives an empty string.
            Exception source = FindDescribedFault(exception) ?? exception;
            if (source == null) return string.Empty;

            // Only the type name and the first message line are kept, so multi-line server text
            // never reaches the report; Plain runs before Trim, so control characters that became
            // spaces are trimmed too.
            string description = Plain(source.GetType().FullName + ": " +
                FirstLine(source.Message)).Trim();

            // For example, a 320-char description whose char at index 299 is a high surrogate is
            // cut to 299 chars, which leaves no lone high surrogate at the end.
            if (description.Length <= MaxDescriptionLength) return description;

            // Truncating at the column width must not split a surrogate pair.
            bool wouldSplitAPair = char.IsHighSurrogate(description[MaxDescriptionLength - 1]);
            return description.Substring(0, wouldSplitAPair ? MaxDescriptionLength - 1 : MaxDescriptionLength);
        }

        /// <summary>
        /// The loss is always reported as a connection loss, followed by the bounded technical detail.
        /// </summary>
        internal static string DescribeLoss(Exception fault)
        {
            // The wording depends on whether any exception in the chain is a Remote Data Sharing
            // fault whose first line is exactly the invalid-session message.
            string cause = IsUnknownSessionAnywhere(fault) ?
                "The QuickBooks Remote Data Sharing server no longer knows this connection, usually because it was restarted" :
                "The connection to QuickBooks Desktop failed";

            string details;
            try
            {
                // A null fault gives empty details, and Describe(null) is also empty, so the
                // message then shows empty parentheses.
                details = fault == null ? string.Empty : fault.ToString();
            }
            catch
            {
                // A remote ToString() can throw, and this runs on the error path.
                details = string.Empty;
            }

            // Details longer than MaxLossDetailsLength (20000) are cut with the same surrogate
            // check as Describe, and " ..." is appended to show the cut.
            if (details.Length > MaxLossDetailsLength)
            {
                bool wouldSplitAPair = char.IsHighSurrogate(details[MaxLossDetailsLength - 1]);
                details = details.Substring(0, wouldSplitAPair ? MaxLossDetailsLength - 1 : MaxLossDetailsLength) + " ...";
            }

            return cause + " (" + Describe(fault) + "). Content Central will keep trying to connect." +
                Environment.NewLine + Environment.NewLine + details;
        }

        internal static string DescribeOngoingOutage(TimeSpan downtime, int failures, Exception lastFault)
        {
            // The format {0:N0} rounds the minutes to a whole number with culture group
            // separators, so 90.6 minutes shows as 91.
            return string.Format(
                "The connection to QuickBooks Desktop is still failing after {0:N0} minutes and {1} failed attempts. Last error: {2}",
                downtime.TotalMinutes, failures, Describe(lastFault));
        }

        /// <summary>
        /// Marks an exception the service has already written one error report for, so the layer
        /// above can rethrow it without writing that same report a second time.
        /// </summary>
        internal static void MarkAlreadyReported(Exception exception)
        {
            try
            {
                if (exception != null) exception.Data[AlreadyReportedKey] = true;
            }
            catch
            {
                // An exception that cannot be marked is simply reported again.
            }
        }

        internal static bool IsAlreadyReported(Exception exception)
        {
            try
            {
                // Only the key's presence counts, so marking twice is harmless and no marker can
                // be removed through these methods.
                return exception != null && exception.Data.Contains(AlreadyReportedKey);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Marks an exception that has already been judged as a session fault, so a wrapper above
        /// it does not judge it again.
        /// </summary>
        internal static void MarkHandledSessionFault(Exception exception)
        {
            try
            {
                if (exception != null) exception.Data[HandledSessionFaultKey] = true;
            }
            catch
            {
                // An exception that cannot be marked is judged again.
            }
        }

        internal static bool IsHandledSessionFault(Exception exception)
        {
            try
            {
                // Like IsAlreadyReported, a failing Data lookup answers false, so the exception is
                // judged again rather than skipped.
                return exception != null && exception.Data.Contains(HandledSessionFaultKey);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Whether a faulted session was being opened when it failed.
        /// </summary>
        internal static bool FailedWhileOpeningSession(Exception exception)
        {
            try
            {
                // The flag counts only when it is a boxed bool true; a missing key, a false value
                // or any other type yields false.
                object value = exception == null ? null : exception.Data["Dravobex.ContentCentral.QuickBooksDesktop.ConnectionOpeningFailure"];

                return value is bool && (bool)value;
            }
            catch
            {
                return false;
            }
        }

        internal static QuickBooksDesktopFaultKind Classify(Exception exception, bool reconnecting)
        {
            QuickBooksDesktopFaultKind kind = QuickBooksDesktopFaultKind.None;

            // A transport fault at any depth returns at once, while DeadComObject is only
            // remembered. So a RemotingException wrapping an InvalidComObjectException is
            // Transport, and so is an InvalidComObjectException wrapping a SocketException,
            // because the loop keeps looking deeper.
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is SocketException || current is RemotingException || IsRemoteDataSharingException(current))
                    return QuickBooksDesktopFaultKind.Transport;

                if (current is InvalidComObjectException)
                    kind = QuickBooksDesktopFaultKind.DeadComObject;
            }

            if (kind != QuickBooksDesktopFaultKind.None)
                return kind;

            // A COMException counts only while reconnecting and with the opening flag set;
            // otherwise the result is None, and Decide then returns its default, which allows a
            // retry.
            if (reconnecting && HasComException(exception) && FailedWhileOpeningSession(exception))
                return QuickBooksDesktopFaultKind.ComWhileReconnecting;

            return QuickBooksDesktopFaultKind.None;
        }

        /// <summary>
        /// Whether the fault proves that the request never reached a working QuickBooks.
        /// </summary>
        internal static bool ProvesNothingWasSent(Exception exception)
        {
            if (exception == null)
                return false;

            // Any one of the three is taken as proof, and then Decide leaves retry allowed even
            // when the export may have gone out.
            return FailedWhileOpeningSession(exception) || IsConnectFailure(exception) || IsUnknownSessionAnywhere(exception);
        }

        internal static bool IsConnectFailure(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                // An answer from the server itself is not a failure to connect.
                if (IsRemoteDataSharingException(current))
                    return false;

                if (current is SocketException socketException)
                {
                    // Connection refused is accepted directly; any other socket error counts only
                    // if its stack trace shows it was thrown while connecting.
                    if (socketException.SocketErrorCode == SocketError.ConnectionRefused ||
                        FailedWhileConnectingSocket(socketException))
                        return true;
                }
            }

            return false;
        }

        internal static bool IsUnknownSessionAnywhere(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (IsUnknownSession(current)) return true;
            }

            return false;
        }

        internal static bool ServerAnswered(Exception exception)
        {
            bool remoteDataSharingExceptionFound = false;

            for (Exception current = exception; current != null; current = current.InnerException)
            {
                // An unknown session or a transport failure means no real answer was received.
                if (IsUnknownSession(current))
                    return false;

                if (IsRemoteDataSharingException(current))
                {
                    remoteDataSharingExceptionFound = true;
                    // The continue means a Remote Data Sharing exception is never itself tested
                    // against the transport types below.
                    continue;
                }

                if (current is SocketException || current is RemotingException || current is IOException)
                    return false;
            }

            return remoteDataSharingExceptionFound;
        }

        private static bool IsUnknownSession(Exception exception)
        {
            // The first line must equal the invalid-session text exactly, by ordinal,
            // case-sensitive comparison.
            return IsRemoteDataSharingException(exception) &&
                string.Equals(FirstLine(exception.Message), InvalidSessionMessage, StringComparison.Ordinal);
        }

        private static bool IsRemoteDataSharingException(Exception exception)
        {
            // Walking up the base types lets a subclass of the named type count as well.
            for (Type type = exception.GetType(); type != null; type = type.BaseType!)
            {
                if (string.Equals(type.FullName, RemoteDataSharingExceptionTypeName, StringComparison.Ordinal))
                    return true;
            }

            return false;
        }

        private static bool FailedWhileConnectingSocket(SocketException exception)
        {
            try
            {
                // A StackTrace can be null, for example on an exception that was never thrown, so
                // that case is false. The test depends on these framework method names appearing
                // in the trace text.
                return exception.StackTrace != null &&
                    (exception.StackTrace.IndexOf("Socket.DoConnect(", StringComparison.Ordinal) >= 0 ||
                     exception.StackTrace.IndexOf(".CreateNewSocket(", StringComparison.Ordinal) >= 0);
            }
            catch
            {
                return false;
            }
        }

        private static bool HasComException(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is COMException)
                    return true;
            }

            return false;
        }

        private static Exception FindDescribedFault(Exception exception)
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is SocketException || current is RemotingException ||
                    current is InvalidComObjectException || current is COMException ||
                    IsRemoteDataSharingException(current))
                    return current;
            }

            return null;
        }

        private static string FirstLine(string message)
        {
            if (string.IsNullOrEmpty(message)) return string.Empty;

            // Either CR or LF ends the line, so a CRLF message is cut at its CR.
            int lineEnd = message.IndexOfAny(new[] { '\r', '\n' });
            return lineEnd >= 0 ? message.Substring(0, lineEnd) : message;
        }

        /// <summary>
        /// Replaces markup characters, line separators, control characters and unpaired
        /// surrogates with spaces.
        /// </summary>
        private static string Plain(string text)
        {
            // Every input char yields exactly one output char, so the result has the same length
            // as the input.
            StringBuilder result = new StringBuilder(text.Length);

            for (int index = 0; index < text.Length; index++)
            {
                char current = text[index];

                // A valid pair is copied whole and both of its chars are consumed, so only
                // unpaired surrogates reach the range test below.
                if (char.IsHighSurrogate(current) && index + 1 < text.Length && char.IsLowSurrogate(text[index + 1]))
                {
                    result.Append(current).Append(text[index + 1]);
                    index++;
                    continue;
                }

                switch (current)
                {
                    case '<':
                    case '>':
                    case '&':
                    case '\u0085':
                    case '\u2028':
                    case '\u2029':
                        result.Append(' ');
                        break;
                    default:
                        // Tab and chars from space up to U+D7FF or from U+E000 to U+FFFD are kept;
                        // other control chars, lone surrogates and U+FFFE or U+FFFF become spaces.
                        result.Append(current == '\t' ||
                            (current >= ' ' && current <= '\uD7FF') ||
                            (current >= '\uE000' && current <= '\uFFFD') ?
                                current : ' ');
                        break;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Only DescribeLoss uses this far larger cap, for the full ToString() detail, while
        /// Describe keeps its one-line summary to MaxDescriptionLength.
        /// </summary>
        internal const int MaxLossDetailsLength = 20000;
    }
}
