/*
 * Wraps an EntitySpaces esTransactionScope and, on Dispose, closes the database connections held
 * by the outermost scope, whether its transaction committed or rolled back. Before it disposes the
 * wrapped scope, it uses reflection on private members, cached in static fields, to read the root
 * scope, that scope's transactions dictionary and each transaction's connection. After the wrapped
 * scope is disposed, it closes whichever of those connections are still open. Nested scopes skip
 * the capture, because their connections belong to the root. If the private members cannot be
 * found, one warning is traced per process and the scope is simply disposed. Complete forwards to
 * the wrapped scope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// An <see cref="esTransactionScope"/> that closes its database connection when the scope ends,
    /// including when the transaction was rolled back.
    /// </summary>
    public sealed class DatabaseTransactionScope : IDisposable
    {
        /// <summary>
        /// Non-public instance members, the binding used for the reflected field lookups below.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// This field and the two after it are null when the running EntitySpaces build lacks the
        /// member. ReturnsRolledBackConnections checks all three before any of them is used.
        /// </summary>
        private static readonly FieldInfo RootField = typeof(esTransactionScope).GetField("root", Private);

        private static readonly FieldInfo TransactionsField = typeof(esTransactionScope).GetField("transactions", Private);

        private static readonly FieldInfo ConnectionField = FindConnectionField();

        /// <summary>
        /// Stays 0 until the first warning. Interlocked.Exchange sets it to 1, so only one warning
        /// is traced even when several threads reach WarnOnce at once.
        /// </summary>
        private static int warned;

        private readonly esTransactionScope scope;

        /// <summary>
        /// Makes Dispose idempotent: a second call returns at once and closes nothing twice.
        /// </summary>
        private bool disposed;

        public DatabaseTransactionScope()
        {
            this.scope = new esTransactionScope();
        }

        public DatabaseTransactionScope(esTransactionScopeOption option)
        {
            this.scope = new esTransactionScope(option);
        }

        public DatabaseTransactionScope(esTransactionScopeOption option, IsolationLevel level)
        {
            this.scope = new esTransactionScope(option, level);
        }

        /// <summary>Gets whether this EntitySpaces build exposes the connections whose closure this scope guarantees.</summary>
        public static bool ReturnsRolledBackConnections
        {
            get
            {
                // All three lookups must succeed; a single null disables connection capture.
                return RootField != null && TransactionsField != null && ConnectionField != null;
            }
        }

        public void Complete()
        {
            this.scope.Complete();
        }

        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }

            // Set before any work, so a second call does not retry even if this one throws later.
            this.disposed = true;

            List<IDbConnection> connections = null;

            try
            {
                // Read first, while the wrapped scope still holds its transactions.
                connections = OpenConnectionsOfOutermostScope(this.scope);
            }
            catch (Exception ex)
            {
                // A failed read only means nothing extra is closed; the wrapped scope is still
                // disposed below.
                WarnOnce("could not read the scope's connections: " + ex.Message);
            }

            try
            {
                ((IDisposable)this.scope).Dispose();
            }
            finally
            {
                // Runs in finally, so the captured connections are closed even when disposing the
                // wrapped scope throws; that exception still propagates afterwards.
                Close(connections);
            }
        }

        /// <summary>
        /// The connections a scope will dispose are those of the outermost scope that is disposed, regardless
        /// of how it ended. Captured before the scope is disposed.
        /// </summary>
        private static List<IDbConnection> OpenConnectionsOfOutermostScope(esTransactionScope scope)
        {
            if (!ReturnsRolledBackConnections)
            {
                WarnOnce("this EntitySpaces build does not expose esTransactionScope.root, esTransactionScope.transactions or Transaction.sqlCn");
                return null;
            }

            // Only the root scope's own connections are captured. For a nested scope, root refers
            // to another object, so nothing is returned.
            if (!ReferenceEquals(RootField.GetValue(scope), scope))
            {
                // Not the outermost scope; its connections are disposed together with the root's.
                return null;
            }

            IDictionary transactions = TransactionsField.GetValue(scope) as IDictionary;
            // A null or empty dictionary returns null, and Close then does nothing.
            if (transactions == null || transactions.Count == 0)
            {
                return null;
            }

            var connections = new List<IDbConnection>(transactions.Count);

            foreach (object transaction in transactions.Values)
            {
                // Entries whose field is null or does not hold a connection are skipped.
                IDbConnection connection = ConnectionField.GetValue(transaction) as IDbConnection;
                if (connection != null)
                {
                    connections.Add(connection);
                }
            }

            return connections;
        }

        private static void Close(List<IDbConnection> connections)
        {
            if (connections == null)
            {
                return;
            }

            foreach (IDbConnection connection in connections)
            {
                try
                {
                    // Already closed connections are left alone. The catch means a failure on one
                    // connection does not stop the rest from being closed.
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private static void WarnOnce(string problem)
        {
            if (Interlocked.Exchange(ref warned, 1) != 0)
            {
                return;
            }

            try
            {
                // Any exception from tracing is swallowed, so a warning cannot interrupt Dispose.
                Trace.TraceWarning("DatabaseTransactionScope " + problem + ". Rolled-back transactions will keep their SQL connections until garbage collection.");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Locates the field which holds a transaction's connection.
        /// </summary>
        private static FieldInfo FindConnectionField()
        {
            // The connection is stored on a non-public nested type named Transaction, looked up by
            // name.
            Type type = typeof(esTransactionScope).GetNestedType("Transaction", BindingFlags.NonPublic);
            if (type == null)
            {
                return null;
            }

            FieldInfo field = type.GetField("sqlCn", BindingFlags.Instance | BindingFlags.Public);
            // The field must be assignable to IDbConnection so that values read from it can be
            // cast and closed.
            if (field != null && typeof(IDbConnection).IsAssignableFrom(field.FieldType))
            {
                return field;
            }

            return null;
        }
    }
}
