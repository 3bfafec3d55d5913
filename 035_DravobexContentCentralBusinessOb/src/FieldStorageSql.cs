/*
 * Looks up and caches SQL Server column collations for the configured default connection, in
 * particular those of DocumentField's IndexFieldText and MemoFieldText. ColumnCollation queries
 * sys.columns once per connection string, table and column. GetCollations caches the index and
 * memo pair per connection string, so after the first call IndexCollation and MemoCollation cost
 * only dictionary reads.
 */
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    internal static partial class FieldStorageSql
    {
        internal const string IndexChecksumColumn = "IndexFieldTextEqualityChecksum";
        internal const string MemoChecksumColumn = "MemoFieldTextEqualityChecksum";

        internal static string IndexCollation
        {
            // Element 0 of the array Initialize builds, the IndexFieldText collation;
            // MemoCollation reads element 1.
            get { return GetCollations()[0]; }
        }

        internal static string MemoCollation
        {
            get { return GetCollations()[1]; }
        }

        internal static string ColumnCollation(string tableName, string columnName)
        {
            string connectionString = esConfigSettings.DefaultConnection.ConnectionString;

            // The cache key joins connection string, table and column with newlines. The factory
            // ignores its argument and uses the captured values. If the factory throws, nothing is
            // cached, so the next call queries again.
            return OtherCollations.GetOrAdd(connectionString + "\n" + tableName + "\n" + columnName, delegate(string ignored)
            {
                using (SqlCommand command = new SqlCommand("SELECT collation_name FROM sys.columns WHERE object_id=OBJECT_ID(@Table) AND name=@Column;"))
                {
                    // The table name is prefixed with dbo, so only that schema is searched.
                    command.Parameters.AddWithValue("@Table", "dbo." + tableName);
                    command.Parameters.AddWithValue("@Column", columnName);
                    esTransactionScope.Enlist(command, connectionString, delegate { return new SqlConnection(); });
                    try
                    {
                        object scalarValue = command.ExecuteScalar();
                        string collation = scalarValue as string;
                        // A null value covers a missing table or column and a column with no
                        // collation. Only letters, digits and underscores pass:
                        // Latin1_General_CI_AS is accepted, while a value containing a space or a
                        // bracket throws.
                        if (collation == null || !Regex.IsMatch(collation, "^[A-Za-z0-9_]+$"))
                            throw new InvalidOperationException(
                                "The metadata column collation is unavailable.");
                        return collation;
                    }
                    finally
                    {
                        // Runs in finally so the command is de-enlisted even when the query or the
                        // check throws.
                        esTransactionScope.DeEnlist(command);
                    }
                }
            });
        }

        /// <summary>
        /// Keyed by connection string; each value is the two-element array from Initialize.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string[]> Collations =
            new ConcurrentDictionary<string, string[]>();

        private static readonly ConcurrentDictionary<string, string> OtherCollations =
            new ConcurrentDictionary<string, string>();

        /// <summary>
        /// The collations of DocumentField's IndexFieldText and MemoFieldText, the columns the
        /// index and memo checksums are computed from.
        /// </summary>
        private static string[] Initialize()
        {
            return new[]
            {
                ColumnCollation("DocumentField", "IndexFieldText"),
                ColumnCollation("DocumentField", "MemoFieldText")
            };
        }

        private static string[] GetCollations()
        {
            // Under concurrent first calls GetOrAdd may run Initialize more than once, but only
            // one array is kept per connection string.
            return Collations.GetOrAdd(
                esConfigSettings.DefaultConnection.ConnectionString,
                delegate { return Initialize(); });
        }
    }
}
