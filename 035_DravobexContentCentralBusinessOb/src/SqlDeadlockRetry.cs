using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Thin retry wrapper for database operations that can be chosen as the
    /// SQL Server lock victim when two concurrent actions contend for the
    /// same row. Giving up on the error the first time it appears turns a
    /// resolvable conflict into a user-visible failure, so a small number of
    /// retries is worthwhile for any code path where concurrent writes to
    /// the same row are expected.
    ///
    /// Deliberately narrow: only SQL's deadlock victim error (1205) is
    /// treated as transient. Timeouts, connection failures, and every other
    /// SQL error are rethrown immediately so genuine bugs are not masked by
    /// silent re-execution.
    /// </summary>
    public static class SqlDeadlockRetry
    {
        // SQL Server error number for "Transaction (Process ID) was
        // deadlocked on lock resources with another process and has been
        // chosen as the deadlock victim."
        private const int SqlErrorDeadlock = 1205;

        /// <summary>
        /// Three attempts in total, i.e. at most two retries.
        /// </summary>
        private const int MaxAttempts = 3;

        // Small cumulative backoff with jitter, so two writers that just
        // collided do not collide again on the very next attempt.
        private static readonly Random _jitter = new Random();

        private static int GetBackoffMs(int attempt)
        {
            // Sleeps are 50-99 ms after the first attempt and 100-149 ms after the second. Random
            // is not thread-safe, hence the lock.
            int baseMs = 50 * attempt;                          // 50, 100, 150
            lock (_jitter)
                return baseMs + _jitter.Next(0, 50);
        }

        /// <summary>
        /// Runs <paramref name="operation"/> and retries a small fixed number
        /// of times if SQL reports it as a deadlock victim. The operation
        /// body is executed from scratch on each attempt, so it must be
        /// idempotent (or re-readable): callers should re-load any entity
        /// they plan to modify inside the operation rather than reusing one
        /// fetched before the first attempt.
        /// </summary>
        public static T Execute<T>(Func<T> operation, string operationName,
            string loggingCategory)
        {
            if (operation == null)
                throw new ArgumentNullException("operation");

            int attempt = 1;
            while (true)
            {
                try
                {
                    return operation();
                }
                catch (Exception ex)
                {
                    // The last attempt, or any error that is not a deadlock, rethrows with the
                    // original stack trace.
                    if (attempt >= MaxAttempts || !IsDeadlockVictim(ex))
                        throw;

                    WriteRetryLogEntry(operationName, attempt, ex,
                        loggingCategory);
                    Thread.Sleep(GetBackoffMs(attempt));
                    attempt++;
                }
            }
        }

        /// <summary>
        /// Convenience overload for a write operation that returns nothing.
        /// </summary>
        public static void ExecuteWrite(Action operation, string operationName,
            string loggingCategory)
        {
            if (operation == null)
                throw new ArgumentNullException("operation");

            Execute<bool>(() =>
            {
                operation();
                return true;
            }, operationName, loggingCategory);
        }

        // Walks the exception chain looking for a SqlException whose
        // number/collection indicates the deadlock-victim condition.
        private static bool IsDeadlockVictim(Exception ex)
        {
            for (Exception current = ex; current != null;
                current = current.InnerException)
            {
                SqlException sqlEx = current as SqlException;
                if (sqlEx != null)
                {
                    if (sqlEx.Number == SqlErrorDeadlock)
                        return true;

                    foreach (SqlError error in sqlEx.Errors)
                    {
                        if (error.Number == SqlErrorDeadlock)
                            return true;
                    }
                }
            }
            return false;
        }

        private static void WriteRetryLogEntry(string operationName,
            int attempt, Exception ex, string loggingCategory)
        {
            try
            {
                LogHelper.Log("A database operation was chosen as a SQL "
                    + "Server deadlock victim and is being retried. "
                    + "Operation: " + (operationName ?? "(unnamed)")
                    + ". Attempt " + attempt + " of " + MaxAttempts + ". "
                    + ex.Message,
                    TraceEventType.Warning,
                    string.IsNullOrEmpty(loggingCategory)
                        ? "Search"
                        : loggingCategory);
            }
            catch
            {
                // Logging must never itself turn a handled exception into
                // an unhandled one, or break the retry loop.
            }
        }
    }
}
