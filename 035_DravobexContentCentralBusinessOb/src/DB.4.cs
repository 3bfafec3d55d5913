/*
 * Holds database helpers and the V3.0.3 to V3.0.4 upgrade step of the DB class. The upgrade
 * re-encrypts stored secrets from RijndaelEnhanced to RijndaelEnhancedFips. It covers several
 * tables, two XmlKeyedSection sections and ConnectionInfo.xml, then sets the schema version to
 * 304. Each migration helper reads every candidate value first. A value is re-encrypted if the old
 * scheme decrypts it, skipped if the new scheme does, and otherwise counted as an error. Updates
 * are buffered and written after the reader closes. Two counters passed by ref collect results
 * across all phases. Separately, a repair-step runner wraps a step's SQL body in a transaction
 * preamble, forwards progress messages and classifies SQL failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Dravobex.NetExt.Security.Cryptography;

using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Web.UI.WebControls;
using System.Xml;
using Nini.Config;
using OpenMcdf;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class DB
    {
        /// <summary>
        /// Returns false for a null or blank name without connecting. Otherwise it asks
        /// sys.databases whether a database with exactly that name exists.
        /// </summary>
        private static bool DatabaseExists(string adminConnectionString, string dbName)
        {
            if (string.IsNullOrWhiteSpace(dbName)) { return false; }
            var b = new SqlConnectionStringBuilder(adminConnectionString);
            // The catalog is forced to master because the database being checked may not exist,
            // and a connection naming a missing catalog would fail to open.
            b.InitialCatalog = "master";
            using (var c = new SqlConnection(b.ToString()))
            using (var cmd = new SqlCommand("SELECT 1 FROM sys.databases WHERE name = @n", c))
            {
                // The length of 128 matches the sysname type of sys.databases.name, so the
                // comparison is done on an NVarChar of the same size.
                cmd.Parameters.Add(new SqlParameter("@n", System.Data.SqlDbType.NVarChar, 128) { Value = dbName });
                c.Open();
                // ExecuteScalar returns null when the query yields no row, so a missing database
                // gives false.
                return cmd.ExecuteScalar() != null;
            }
        }
        
        #region V3.0.3 --> V3.0.4
        
        /// <summary>
        /// The data migration runs before the version bump. If MigrateFipsEncryptedData throws, the
        /// UPDATE is never reached and the stored version stays at its earlier value. The update
        /// uses its own connection, opened after all migration connections are disposed.
        /// </summary>
        private void PerformV303ToV304Migration(string connString, Action<string> reportPhase)
        {
            // FIPS Encryption Migration
            MigrateFipsEncryptedData(connString, reportPhase);
            
            // Update schema version
            using (var connection = new SqlConnection(connString))
            {
                connection.Open();
                // Only the row with ID 1 carries the version. If that row is absent, nothing is
                // updated and no error is raised.
                using (var command = new SqlCommand("UPDATE [dbo].[admLOAValidation] SET [Version] = 304 WHERE [ID] = 1", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        internal static string BuildLongRunningRepairStepSql(DB.LongRunningRepairStep step, int lockTimeoutMilliseconds)
        {
            // XACT_ABORT makes any runtime error abort the whole transaction. LOCK_TIMEOUT makes a
            // lock wait fail with error 1222 after the given milliseconds. The number is formatted
            // with the invariant culture, so 30000 stays "30000" with no group separator. The row
            // count sums sys.partitions for index_id 0 or 1, which is the heap or clustered index,
            // so each row is counted once.
            return @"SET XACT_ABORT ON;
SET LOCK_TIMEOUT " + lockTimeoutMilliseconds.ToString(CultureInfo.InvariantCulture) + @";

DECLARE @Repaired bit = 0;
DECLARE @DocumentFieldRows bigint;

BEGIN TRY
    BEGIN TRANSACTION;

    IF OBJECT_ID(N'dbo.DocumentField', N'U') IS NULL
        THROW 51069, 'Required Content Central table dbo.DocumentField is absent.', 1;

    -- Metadata only. Reported to the operator before any size-of-data work starts.
    SELECT @DocumentFieldRows = SUM(p.rows)
      FROM sys.partitions p
     WHERE p.object_id = OBJECT_ID(N'dbo.DocumentField') AND p.index_id IN (0, 1);
" + step.Body + LongRunningRepairStepEpilogue;
        }

        /// <summary>
        /// Runs one repair step as a single command and returns true only when the batch's scalar
        /// result is 1. SQL failures are turned into RepairStepFailedException. Progress messages
        /// raised by the server are passed to reportLongRunningWork while the command runs.
        /// </summary>
        internal static bool RunLongRunningRepairStep(string connectionString, DB.LongRunningRepairStep step,
            int commandTimeoutSeconds, int lockTimeoutMilliseconds, Action<string> reportLongRunningWork)
        {
            var b = new SqlConnectionStringBuilder(connectionString);

            // Pooling is turned off, so this run uses its own physical connection, and disposing
            // it closes that connection instead of returning it to the pool.
            b.Pooling = false;

            using (var c = new SqlConnection(b.ConnectionString))
            using (var cmd = new SqlCommand(
                BuildLongRunningRepairStepSql(step, lockTimeoutMilliseconds), c))
            {
                // CommandTimeout is in seconds. When the client gives up, it raises a SqlException
                // with number -2, which ClassifyRepairStepFailure maps to TimedOut.
                cmd.CommandTimeout = commandTimeoutSeconds;

                // The parameter is added for every step. A null StructuredSeekColumn is sent as
                // DBNull.Value so the server receives SQL NULL.
                var p = cmd.Parameters.Add("@StructuredSeekStepColumn", System.Data.SqlDbType.NVarChar, 128);
                p.Value = (object)step.StructuredSeekColumn ?? System.DBNull.Value;

                // Progress messages arrive as informational messages on the connection.
                if (reportLongRunningWork != null)
                {
                    // The handler is attached before Open so that no message from the batch is
                    // missed. Each SqlError in the event is tried as a progress message. Only
                    // those that TryParseSqlMigrationProgressMessage accepts are forwarded, and
                    // only their stage text is passed on; the current and total counts are
                    // dropped.
                    c.InfoMessage += delegate(object sender, SqlInfoMessageEventArgs e)
                    {
                        foreach (SqlError err in e.Errors)
                        {
                            string stage; long? current; long? total;
                            if (DB.TryParseSqlMigrationProgressMessage(err.Message, out stage, out current, out total))
                                reportLongRunningWork(stage);
                        }
                    };
                }

                c.Open();
                // The stopwatch starts after Open, so the elapsed time in a failure covers command
                // execution only, not connecting.
                var sw = Stopwatch.StartNew();
                try
                {
                    object result = cmd.ExecuteScalar();
                    // A null (no row), DBNull, or any value other than 1 gives false. For example,
                    // a scalar of 0 returns false, while 1 returns true.
                    return result != null && result != System.DBNull.Value && Convert.ToInt32(result) == 1;
                }
                catch (SqlException x)
                {
                    // Only SqlException is wrapped. The wrapper records the step name, the
                    // classified kind, the raw error number and the elapsed time, and keeps the
                    // original as the inner exception. Other exceptions pass through unchanged.
                    throw new RepairStepFailedException(new DB.RepairStepFailure(step.Name,
                        ClassifyRepairStepFailure(x.Number), x.Number, sw.Elapsed), x);
                }
            }
        }

        /// <summary>
        /// Maps SqlClient error -2 (client command timeout) to TimedOut and 1222 (lock request
        /// timeout set by SET LOCK_TIMEOUT) to Blocked. Every other number maps to Failed.
        /// </summary>
        internal static DB.RepairStepFailureKind ClassifyRepairStepFailure(int sqlErrorNumber)
        {
            switch (sqlErrorNumber)
            {
                case -2: return DB.RepairStepFailureKind.TimedOut;
                case 1222: return DB.RepairStepFailureKind.Blocked;
                default: return DB.RepairStepFailureKind.Failed;
            }
        }

        /// <summary>
        /// Runs the seven re-encryption phases in a fixed order, each with its own pass phrase and
        /// IV, sharing the two counters. Per-value failures only increase totalErrors. A helper
        /// that rethrows stops the remaining phases. Any exception, including the one raised here
        /// for a nonzero error count, is caught below and rewrapped. The caller therefore sees the
        /// "Restore from backup" ApplicationException with the first cause as its inner exception.
        /// </summary>
        private void MigrateFipsEncryptedData(string connString, Action<string> reportPhase)
        {
            Trace.WriteLine("=== FIPS ENCRYPTION MIGRATION START ===");
            // These counters are passed by ref to every helper and only checked once, after the
            // last phase.
            int totalMigrated = 0;
            int totalErrors = 0;
            
            try
            {
                // 1. CaptureJob.EmailServerPassword
                ReportMigrationPhase(reportPhase, "Migrating capture email credentials");
                string passPhrase1 = "{CAPTURE-EMAIL-PASSPHRASE}";
                string initVector1 = "{CAPTURE-EMAIL-IV}";
                // Each MigrateTableColumn call names the table, the secret column and its key
                // column. It also passes the pass phrase and IV, which are used both to decrypt
                // the old value and to encrypt the new one.
                MigrateTableColumn(connString, "CaptureJob", "EmailServerPassword", "Id", 
                    passPhrase1, initVector1, ref totalMigrated, ref totalErrors);
                
                // 2. CaptureJob OAuth2 secrets
                ReportMigrationPhase(reportPhase, "Migrating capture OAuth settings");
                // This phase takes no key pair here; only the counters are shared with it.
                MigrateCaptureJobOAuth2Settings(connString, ref totalMigrated, ref totalErrors);
                
                // 3. ActiveDirectoryDomain.FqdnPassword
                ReportMigrationPhase(reportPhase, "Migrating Active Directory credentials");
                string passPhrase3 = "{ACTIVE-DIRECTORY-PASSPHRASE}";
                string initVector3 = "{ACTIVE-DIRECTORY-IV}";
                MigrateTableColumn(connString, "ActiveDirectoryDomain", "FqdnPassword", "Id", 
                    passPhrase3, initVector3, ref totalMigrated, ref totalErrors);
                
                // 4. ExternalDataSource.OdbcPassword
                ReportMigrationPhase(reportPhase, "Migrating external data-source credentials");
                string passPhrase4 = "{EXTERNAL-DATA-SOURCE-PASSPHRASE}";
                string initVector4 = "{EXTERNAL-DATA-SOURCE-IV}";
                MigrateTableColumn(connString, "ExternalDataSource", "OdbcPassword", "Id",
                    passPhrase4, initVector4, ref totalMigrated, ref totalErrors);
                
                // 5. IntegrationApplicationKeyValuePair.ValueString
                ReportMigrationPhase(reportPhase, "Migrating integration application settings");
                string passPhrase5 = "{INTEGRATION-APPLICATION-PASSPHRASE}";
                string initVector5 = "{INTEGRATION-APPLICATION-IV}";
                // This table has a composite key, so it uses its own helper instead of
                // MigrateTableColumn.
                MigrateIntegrationApplicationKeyValuePair(connString, passPhrase5, initVector5, 
                    ref totalMigrated, ref totalErrors);
                
                // 6. XmlKeyedSection MailSettings and FaxSettings
                ReportMigrationPhase(reportPhase, "Migrating mail and fax settings");
                MigrateXmlKeyedSectionData(connString, ref totalMigrated, ref totalErrors);
                
                // 7. ConnectionInfo.xml
                ReportMigrationPhase(reportPhase, "Migrating database connection credentials");
                MigrateConnectionInfoXml(connString, ref totalMigrated, ref totalErrors);

                // The only validation that follows is the check of the accumulated error count.
                ReportMigrationPhase(reportPhase, "Validating the FIPS encryption migration");
                Trace.WriteLine("=== FIPS ENCRYPTION MIGRATION COMPLETE ===");
                Trace.WriteLine(string.Format("Total fields migrated: {0}", totalMigrated));
                Trace.WriteLine(string.Format("Total errors: {0}", totalErrors));
                
                // For example, two values that neither scheme could decrypt leave totalErrors at
                // 2. That produces "completed with 2 errors", which the catch below wraps again.
                if (totalErrors > 0)
                {
                    throw new ApplicationException(
                        string.Format("FIPS migration completed with {0} errors. Check logs for details.", totalErrors));
                }
            }
            catch (Exception ex)
            {
                // Only a support code from the sanitizer is traced, not the exception text itself.
                Trace.WriteLine("FATAL ERROR during FIPS migration: " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                throw new ApplicationException(
                    "FIPS encryption migration failed. Database may be in inconsistent state. Restore from backup.", ex);
            }
        }

        /// <summary>
        /// Lets callers pass a null callback; phase names are then simply not reported.
        /// </summary>
        private static void ReportMigrationPhase(Action<string> reportPhase, string phase)
        {
            if (reportPhase != null)
            {
                reportPhase(phase);
            }
        }
        
        /// <summary>
        /// Re-encrypts one single-key secret column. It first checks that the column exists. It
        /// then reads every non-empty value, decides per row, buffers the new values and writes
        /// them after the reader closes. A missing column returns with no count change. A failed
        /// schema check counts one error and returns, so later phases still run. A failure while
        /// reading or updating counts one error and rethrows, which ends the whole migration.
        /// </summary>
        private void MigrateTableColumn(string connString, string tableName, string columnName, 
            string idColumnName, string passPhrase, string initVector, 
            ref int totalMigrated, ref int totalErrors)
        {
            Trace.WriteLine("Migrating " + tableName + "." + columnName + "...");
            
            // SCHEMA CHECK: Verify table and column exist
            try
            {
                using (SqlConnection checkCon = new SqlConnection(connString))
                {
                    checkCon.Open();
                    
                    // The match is on table and column name only, in any schema, so a same-named
                    // table in another schema also satisfies the check.
                    string schemaCheck = @"SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS
                                       WHERE TABLE_NAME = @table AND COLUMN_NAME = @column";
                    using (SqlCommand cmd = new SqlCommand(schemaCheck, checkCon))
                    {
                        cmd.Parameters.AddWithValue("@table", tableName);
                        cmd.Parameters.AddWithValue("@column", columnName);
                        // COUNT(*) returns int, so the direct cast holds.
                        int exists = (int)cmd.ExecuteScalar();
                        
                        if (exists == 0)
                        {
                            Trace.WriteLine("  SKIPPED: " + tableName + "." + columnName + " does not exist in schema");
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("  ERROR checking schema: " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                totalErrors++;
                return;
            }
            
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    con.Open();
                    
                    // Select encrypted values
                    string selectSql = string.Format(
                        "SELECT {0}, {1} FROM {2} WHERE {1} IS NOT NULL AND {1} != ''",
                        idColumnName, columnName, tableName);
                    
                    using (SqlCommand selectCmd = new SqlCommand(selectSql, con))
                    using (SqlDataReader reader = selectCmd.ExecuteReader())
                    {
                        // Updates are buffered because the open reader occupies the connection.
                        // Without MARS, a second command on the same connection cannot run until
                        // the reader is closed. Each tuple holds the id, the old value and the new
                        // value.
                        List<Tuple<object, string, string>> recordsToUpdate = new List<Tuple<object, string, string>>();
                        
                        while (reader.Read())
                        {
                            // The id is read as object so key columns of any type can be passed
                            // back as the @id parameter.
                            object id = reader.GetValue(0);
                            string encryptedValue = reader.GetString(1);
                            
                            try
                            {
                                // Skip empty strings
                                if (string.IsNullOrWhiteSpace(encryptedValue))
                                {
                                    Trace.WriteLine(string.Format("  {0}.{1} {2}: Skipping - empty value",
                                        tableName,
                                        columnName,
                                        DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(
                                            Convert.ToString(id, CultureInfo.InvariantCulture))));
                                    continue;
                                }
                                
                                string plainText = null;
                                string newEncryptedValue = null;
                                
                                // Try OLD encryption
                                plainText = RijndaelEnhanced.QuickDecrypt(encryptedValue, passPhrase, initVector);
                                
                                // If OLD decryption failed, try NEW (already migrated)
                                if (string.IsNullOrEmpty(plainText))
                                {
                                    RijndaelEnhancedFips rijndaelFips = new RijndaelEnhancedFips(passPhrase, initVector);
                                    plainText = rijndaelFips.Decrypt(encryptedValue);
                                    
                                    if (!string.IsNullOrEmpty(plainText))
                                    {
                                        // Already migrated
                                        Trace.WriteLine(string.Format("  {0}.{1} {2}: Already migrated - skipping", 
                                            tableName, columnName, DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(Convert.ToString(id, CultureInfo.InvariantCulture))));
                                        continue;
                                    }
                                    else
                                    {
                                        // FAIL - both decryption methods failed
                                        throw new Exception("Could not decrypt with either OLD or NEW encryption");
                                    }
                                }
                                
                                // Re-encrypt with NEW
                                newEncryptedValue = RijndaelEnhancedFips.QuickEncrypt(plainText, passPhrase, initVector);
                                
                                if (string.IsNullOrEmpty(newEncryptedValue))
                                {
                                    throw new Exception("Re-encryption with AES returned empty string");
                                }
                                
                                // VERIFICATION: Ensure we got a valid encrypted value
                                if (string.IsNullOrEmpty(newEncryptedValue))
                                {
                                    throw new Exception("Migration resulted in empty encrypted value");
                                }
                                
                                // Store for update
                                recordsToUpdate.Add(new Tuple<object, string, string>(id, encryptedValue, newEncryptedValue));
                            }
                            catch (Exception decryptEx)
                            {
                                // Skip records that are clearly not encrypted
                                bool isPlainText = decryptEx.Message.Contains("not a complete block") ||
                                                   decryptEx.Message.Contains("Invalid length for a Base-64") ||
                                                   decryptEx.Message.Contains("not a valid Base-64 string");
                                
                                if (isPlainText)
                                {
                                    Trace.WriteLine(string.Format("  {0}.{1} {2}: Skipping - appears to be plain text",
                                        tableName,
                                        columnName,
                                        DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(
                                            Convert.ToString(id, CultureInfo.InvariantCulture))));
                                    continue;
                                }
                                
                                // This is an actual error
                                string err = DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(decryptEx);
                                Trace.WriteLine(string.Format("  ERROR migrating {0}.{1} {2}: {3}",
                                    tableName,
                                    columnName,
                                    DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(Convert.ToString(id, CultureInfo.InvariantCulture)),
                                    err));
                                totalErrors++;
                                LogMigrationError(connString, tableName, columnName, id.ToString());
                            }
                        }
                        
                        // The reader must be closed before the update commands can run on the same
                        // connection.
                        reader.Close();
                        
                        // Update records
                        foreach (var record in recordsToUpdate)
                        {
                            object id = record.Item1;
                            string newEncryptedValue = record.Item3;
                            
                            string updateSql = string.Format(
                                "UPDATE {0} SET {1} = @newValue WHERE {2} = @id",
                                tableName, columnName, idColumnName);
                            
                            using (SqlCommand updateCmd = new SqlCommand(updateSql, con))
                            {
                                updateCmd.Parameters.AddWithValue("@newValue", newEncryptedValue);
                                updateCmd.Parameters.AddWithValue("@id", id);
                                updateCmd.ExecuteNonQuery();
                            }
                            
                            // totalMigrated rises only after the UPDATE succeeds, one per row
                            // written.
                            totalMigrated++;
                            LogMigrationSuccess(connString, tableName, columnName, id.ToString());
                        }
                        
                        Trace.WriteLine(string.Format("  Migrated {0} records in {1}.{2}", 
                            recordsToUpdate.Count, tableName, columnName));
                    }
                }
            }
            catch (Exception ex)
            {
                // This error is counted before rethrowing, so the final count includes it even
                // though the migration aborts.
                Trace.WriteLine("  FATAL ERROR migrating " + tableName + "." + columnName + ": " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                totalErrors++;
                throw;
            }
        }
        
        /// <summary>
        /// Uses the same decide-buffer-update pattern as MigrateTableColumn, keyed by
        /// IntegrationApplicationId plus [Key]. It has no schema check, so a missing table raises
        /// in the outer catch, counts one error and rethrows. Blank values are skipped silently
        /// here, without a trace line.
        /// </summary>
        private void MigrateIntegrationApplicationKeyValuePair(string connString, string passPhrase, 
            string initVector, ref int totalMigrated, ref int totalErrors)
        {
            Trace.WriteLine("Migrating IntegrationApplicationKeyValuePair.ValueString...");
            
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    con.Open();
                    
                    string selectSql = @"SELECT IntegrationApplicationId, [Key], ValueString
                                       FROM IntegrationApplicationKeyValuePair 
                                       WHERE ValueString IS NOT NULL AND ValueString != ''";
                    
                    using (SqlCommand selectCmd = new SqlCommand(selectSql, con))
                    using (SqlDataReader reader = selectCmd.ExecuteReader())
                    {
                        List<Tuple<Guid, string, string, string>> recordsToUpdate = new List<Tuple<Guid, string, string, string>>();
                        
                        while (reader.Read())
                        {
                            Guid appId = reader.GetGuid(0);
                            string key = reader.GetString(1);
                            string encryptedValue = reader.GetString(2);
                            // The record id joins both key parts for logs. For example,
                            // application G with key "Token" becomes "G:Token".
                            string recordId = string.Format("{0}:{1}", appId, key);
                            
                            try
                            {
                                // This branch only catches whitespace-only values, since the SQL
                                // filter already drops NULL and empty strings.
                                if (string.IsNullOrWhiteSpace(encryptedValue)) { continue; }
                                
                                // Try OLD encryption first
                                string plainText = RijndaelEnhanced.QuickDecrypt(encryptedValue, passPhrase, initVector);
                                string newEncryptedValue = null;
                                
                                // As in MigrateTableColumn, an empty old-scheme result leads to a
                                // FIPS attempt. Success means the row is already migrated; failure
                                // becomes an error in the catch below.
                                if (string.IsNullOrEmpty(plainText))
                                {
                                    // Try NEW encryption (already migrated)
                                    RijndaelEnhancedFips rijndaelFips = new RijndaelEnhancedFips(passPhrase, initVector);
                                    plainText = rijndaelFips.Decrypt(encryptedValue);
                                    
                                    if (!string.IsNullOrEmpty(plainText))
                                    {
                                        Trace.WriteLine(string.Format("  IntegrationApplicationKeyValuePair {0}: Already migrated", DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(recordId)));
                                        continue;
                                    }
                                    else
                                    {
                                        throw new Exception("Could not decrypt with either OLD or NEW encryption");
                                    }
                                }
                                
                                // Re-encrypt with NEW
                                newEncryptedValue = RijndaelEnhancedFips.QuickEncrypt(plainText, passPhrase, initVector);
                                
                                if (string.IsNullOrEmpty(newEncryptedValue))
                                {
                                    throw new Exception("Re-encryption with FIPS returned empty string");
                                }
                                
                                recordsToUpdate.Add(new Tuple<Guid, string, string, string>(appId, key, encryptedValue, newEncryptedValue));
                            }
                            catch (Exception decryptEx)
                            {
                                // Skip records that are clearly not encrypted
                                bool isPlainText = decryptEx.Message.Contains("not a complete block") ||
                                                   decryptEx.Message.Contains("Invalid length for a Base-64") ||
                                                   decryptEx.Message.Contains("not a valid Base-64 string");
                                
                                // The same message-text test as in MigrateTableColumn decides
                                // whether a failure is treated as unencrypted data.
                                if (isPlainText)
                                {
                                    Trace.WriteLine(string.Format("  IntegrationApplicationKeyValuePair {0}: Skipping - plain text",
                                        DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(recordId)));
                                    continue;
                                }
                                
                                string err = DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(decryptEx);
                                Trace.WriteLine(string.Format("  ERROR IntegrationApplicationKeyValuePair {0}: {1}",
                                    DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(recordId),
                                    err));
                                // The row keeps its old value, and the failure is logged with the
                                // composite record id.
                                totalErrors++;
                                LogMigrationError(connString, "IntegrationApplicationKeyValuePair", "ValueString", recordId);
                            }
                        }
                        
                        reader.Close();
                        
                        // Update records
                        foreach (var record in recordsToUpdate)
                        {
                            Guid appId = record.Item1;
                            string key = record.Item2;
                            string newEncryptedValue = record.Item4;
                            string recordId = string.Format("{0}:{1}", appId, key);
                            
                            // Both key parts are matched, so only the single pair that was read is
                            // changed.
                            string updateSql = @"UPDATE IntegrationApplicationKeyValuePair 
                                               SET ValueString = @newValue 
                                               WHERE IntegrationApplicationId = @appId AND [Key] = @key";
                            
                            using (SqlCommand updateCmd = new SqlCommand(updateSql, con))
                            {
                                updateCmd.Parameters.AddWithValue("@newValue", newEncryptedValue);
                                updateCmd.Parameters.AddWithValue("@appId", appId);
                                updateCmd.Parameters.AddWithValue("@key", key);
                                updateCmd.ExecuteNonQuery();
                            }
                            
                            // Counted only after its UPDATE has run.
                            totalMigrated++;
                            LogMigrationSuccess(connString, "IntegrationApplicationKeyValuePair", "ValueString", recordId);
                        }
                        
                        Trace.WriteLine(string.Format("  Migrated {0} records in IntegrationApplicationKeyValuePair.ValueString", recordsToUpdate.Count));
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("  FATAL ERROR migrating IntegrationApplicationKeyValuePair: " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                totalErrors++;
                throw;
            }
        }
        
        /// <summary>
        /// Re-encrypts the MailSettings Password/OAuth2* nodes and the FaxSettings
        /// ConfirmationPassword node of XmlKeyedSection; other sections and nodes are
        /// left untouched. A section that fails is logged and counted as an error.
        /// </summary>
        private void MigrateXmlKeyedSectionData(string connString, ref int totalMigrated, ref int totalErrors)
        {
            // Each section is keyed by its Id. The Id selects both the key pair and the set of
            // element names to re-encrypt.
            Trace.WriteLine("Migrating XmlKeyedSection encrypted data...");

            // Key pair for MailSettings
            string mailPassPhrase = "{MAIL-SETTINGS-PASSPHRASE}";
            string mailInitVector = "{MAIL-SETTINGS-IV}";

            // Key pair for FaxSettings
            string faxPassPhrase = "{FAX-SETTINGS-PASSPHRASE}";
            string faxInitVector = "{FAX-SETTINGS-IV}";

            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    con.Open();

                    // Select XmlKeyedSection records
                    string selectSql = @"SELECT Id, XmlKeyValuePairs FROM XmlKeyedSection 
                                       WHERE XmlKeyValuePairs IS NOT NULL";

                    using (SqlCommand selectCmd = new SqlCommand(selectSql, con))
                    using (SqlDataReader reader = selectCmd.ExecuteReader())
                    {
                        List<Tuple<string, string, string>> recordsToUpdate = new List<Tuple<string, string, string>>();

                        while (reader.Read())
                        {
                            // The section Id is read as a string and compared exactly with the two
                            // supported names.
                            string id = reader.GetString(0);
                            string xml = reader.GetString(1);

                            try
                            {
                                XmlDocument xmlDoc = new XmlDocument();
                                // Malformed XML throws here. It lands in the catch, counts one
                                // error, and leaves the section unchanged.
                                xmlDoc.LoadXml(xml);

                                bool modified = false;
                                string passPhrase;
                                string initVector;

                                // Determine which key to use based on the section name
                                if (id == "MailSettings")
                                {
                                    passPhrase = mailPassPhrase;
                                    initVector = mailInitVector;

                                    // Migrate nodes (SMTP password + OAuth2 values)
                                    modified |= MigrateXmlNode(xmlDoc.DocumentElement, "Password", passPhrase, initVector);
                                    modified |= MigrateXmlNode(xmlDoc.DocumentElement, "OAuth2ClientSecret", passPhrase, initVector);
                                    modified |= MigrateXmlNode(xmlDoc.DocumentElement, "OAuth2AccessToken", passPhrase, initVector);
                                    modified |= MigrateXmlNode(xmlDoc.DocumentElement, "OAuth2RefreshToken", passPhrase, initVector);
                                }
                                else if (id == "FaxSettings")
                                {
                                    passPhrase = faxPassPhrase;
                                    initVector = faxInitVector;

                                    // Migrate nodes
                                    modified |= MigrateXmlNode(xmlDoc.DocumentElement, "ConfirmationPassword", passPhrase, initVector);
                                }

                                if (modified)
                                {
                                    // OuterXml serializes the whole parsed document, so the stored
                                    // text is replaced by the DOM's serialization of it.
                                    string newXml = xmlDoc.OuterXml;
                                    recordsToUpdate.Add(new Tuple<string, string, string>(id, xml, newXml));
                                }
                            }
                            catch (Exception ex)
                            {
                                string err = DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex);
                                Trace.WriteLine(string.Format("  ERROR migrating XmlKeyedSection {0}: {1}",
                                    DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(id), err));
                                totalErrors++;
                                // The error log names the column "XmlKeyValuePairs_" plus the
                                // section Id. The success log below uses the plain column name.
                                LogMigrationError(connString, "XmlKeyedSection", "XmlKeyValuePairs_" + id, id);
                            }
                        }

                        // The reader is closed before the buffered updates use the connection.
                        reader.Close();

                        // Update records
                        foreach (var record in recordsToUpdate)
                        {
                            string id = record.Item1;
                            string xmlOld = record.Item2;
                            string xmlNew = record.Item3;

                            string updateSql = @"UPDATE XmlKeyedSection 
                                               SET XmlKeyValuePairs = @newXml 
                                               WHERE Id = @id";

                            using (SqlCommand updateCmd = new SqlCommand(updateSql, con))
                            {
                                updateCmd.Parameters.AddWithValue("@newXml", xmlNew);
                                updateCmd.Parameters.AddWithValue("@id", id);
                                updateCmd.ExecuteNonQuery();
                            }

                            // Counts one per section written, however many nodes inside it
                            // changed.
                            totalMigrated++;
                            LogMigrationSuccess(connString, "XmlKeyedSection", "XmlKeyValuePairs", id);
                        }

                        Trace.WriteLine(string.Format("  Migrated {0} XML records", recordsToUpdate.Count));
                    }
                }
            }
            catch (Exception ex)
            {
                // Counted, then rethrown, which stops the remaining phases through the caller's
                // catch.
                Trace.WriteLine("  FATAL ERROR migrating XmlKeyedSection: " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                totalErrors++;
                throw;
            }
        }
        
        /// <summary>
        /// Re-encrypts the text of the first direct child element named nodeName and returns true
        /// only when that text was replaced. A missing or empty node returns false. Every failure
        /// also returns false after a trace line, including a value neither scheme decrypts and any
        /// exception. None of these reach totalErrors.
        /// </summary>
        private bool MigrateXmlNode(XmlElement parent, string nodeName, string passPhrase, string initVector)
        {
            // The XmlElement indexer returns the first child element with that name, or null.
            // Deeper descendants are not searched.
            XmlElement node = parent[nodeName];
            
            if (node == null || string.IsNullOrEmpty(node.InnerText))
            {
                return false;
            }
            
            try
            {
                string encryptedValue = node.InnerText;
                
                // Try OLD encryption first
                string plainText = RijndaelEnhanced.QuickDecrypt(encryptedValue, passPhrase, initVector);
                
                if (string.IsNullOrEmpty(plainText))
                {
                    // Try NEW encryption (already migrated)
                    RijndaelEnhancedFips rijndaelFips = new RijndaelEnhancedFips(passPhrase, initVector);
                    plainText = rijndaelFips.Decrypt(encryptedValue);
                    
                    if (!string.IsNullOrEmpty(plainText))
                    {
                        Trace.WriteLine("  XML node " + nodeName + ": Already migrated - skipping");
                        // An already-migrated node is left as it is and reports no change.
                        return false; // Already migrated
                    }
                    else
                    {
                        Trace.WriteLine("  XML node " + nodeName + ": Could not decrypt - skipping");
                        return false;
                    }
                }
                
                // Re-encrypt with NEW
                string newEncryptedValue = RijndaelEnhancedFips.QuickEncrypt(plainText, passPhrase, initVector);
                
                if (string.IsNullOrEmpty(newEncryptedValue))
                {
                    Trace.WriteLine("  XML node " + nodeName + ": Re-encryption returned empty - skipping");
                    return false;
                }
                
                // Update the node in the XML document
                node.InnerText = newEncryptedValue;
                
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("  ERROR migrating XML node " + nodeName + ": " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                return false;
            }
        }
        
        /// <summary>
        /// Re-encrypts the AdminPass and UserPass values in the SQL section of ConnectionInfo.xml
        /// through a Nini XmlConfigSource. A missing file or missing section is skipped without
        /// counting. Each password is handled on its own, and the file is saved only if at least
        /// one changed. A value neither scheme decrypts is left unchanged and uncounted. The outer
        /// catch counts an error but does not rethrow, so a failure here shows up only through the
        /// final error count.
        /// </summary>
        private void MigrateConnectionInfoXml(string connString, ref int totalMigrated, ref int totalErrors)
        {
            Trace.WriteLine("Migrating ConnectionInfo.xml SQL credentials...");
            
            string passPhrase = "{CONNECTION-INFO-PASSPHRASE}";
            string initVector = "{CONNECTION-INFO-IV}";
            
            try
            {
                // The path comes from TheSystem.ConnectionInfoFilePath, not from the connection
                // string.
                string configPath = TheSystem.ConnectionInfoFilePath;

                if (!File.Exists(configPath))
                {
                    Trace.WriteLine("  SKIPPED: ConnectionInfo.xml was not found at its configured location");
                    return;
                }
                
                XmlConfigSource source = new XmlConfigSource(configPath);
                // Configs returns null when the file has no SQL section, which leads to the skip
                // below.
                IConfig sqlConfig = source.Configs["SQL"];
                
                if (sqlConfig == null)
                {
                    Trace.WriteLine("  SKIPPED: No SQL section found in ConnectionInfo.xml");
                    return;
                }
                
                bool modified = false;
                
                // Migrate AdminPass
                string adminPass = sqlConfig.Get("AdminPass", "");
                // An absent key yields the default "", so a missing AdminPass is skipped.
                if (!string.IsNullOrEmpty(adminPass))
                {
                    try
                    {
                        // If the old scheme decrypts the value, it is replaced in memory and
                        // counted at once, before Save. A later Save failure therefore still
                        // leaves the counter raised.
                        string plainText = RijndaelEnhanced.QuickDecrypt(adminPass, passPhrase, initVector);
                        if (!string.IsNullOrEmpty(plainText))
                        {
                            string newEncrypted = RijndaelEnhancedFips.QuickEncrypt(plainText, passPhrase, initVector);
                            sqlConfig.Set("AdminPass", newEncrypted);
                            modified = true;
                            totalMigrated++;
                            Trace.WriteLine("  Migrated ConnectionInfo.xml AdminPass");
                            LogMigrationSuccess(connString, "ConnectionInfo.xml", "AdminPass", configPath);
                        }
                        else
                        {
                            // Try NEW encryption
                            RijndaelEnhancedFips rijndaelFips = new RijndaelEnhancedFips(passPhrase, initVector);
                            // A FIPS-decryptable value is already migrated and is only traced. If
                            // this also yields nothing, the value is left as it is with no count.
                            plainText = rijndaelFips.Decrypt(adminPass);
                            
                            if (!string.IsNullOrEmpty(plainText))
                            {
                                Trace.WriteLine("  AdminPass already migrated - skipping");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A throwing decrypt counts one error and is logged against the file path.
                        string err = DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex);
                        Trace.WriteLine("  ERROR migrating AdminPass: " + err);
                        totalErrors++;
                        LogMigrationError(connString, "ConnectionInfo.xml", "AdminPass", configPath);
                    }
                }
                
                // Migrate UserPass
                string userPass = sqlConfig.Get("UserPass", "");
                // UserPass follows the same steps as AdminPass, independently. A failure on one
                // does not stop the other.
                if (!string.IsNullOrEmpty(userPass))
                {
                    try
                    {
                        // Old scheme first; success replaces the value in memory and counts it
                        // before Save.
                        string plainText = RijndaelEnhanced.QuickDecrypt(userPass, passPhrase, initVector);
                        if (!string.IsNullOrEmpty(plainText))
                        {
                            string newEncrypted = RijndaelEnhancedFips.QuickEncrypt(plainText, passPhrase, initVector);
                            sqlConfig.Set("UserPass", newEncrypted);
                            modified = true;
                            totalMigrated++;
                            Trace.WriteLine("  Migrated ConnectionInfo.xml UserPass");
                            LogMigrationSuccess(connString, "ConnectionInfo.xml", "UserPass", configPath);
                        }
                        else
                        {
                            // Try NEW encryption
                            RijndaelEnhancedFips rijndaelFips = new RijndaelEnhancedFips(passPhrase, initVector);
                            // FIPS decryption here only distinguishes "already migrated" for the
                            // trace. Nothing changes either way.
                            plainText = rijndaelFips.Decrypt(userPass);
                            
                            if (!string.IsNullOrEmpty(plainText))
                            {
                                Trace.WriteLine("  UserPass already migrated - skipping");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string err = DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex);
                        Trace.WriteLine("  ERROR migrating UserPass: " + err);
                        totalErrors++;
                        LogMigrationError(connString, "ConnectionInfo.xml", "UserPass", configPath);
                    }
                }
                
                if (modified)
                {
                    // Save writes the whole source back to configPath, including both updated
                    // values.
                    source.Save();
                    Trace.WriteLine("  ConnectionInfo.xml saved successfully");
                }
                else
                {
                    Trace.WriteLine("  No changes needed for ConnectionInfo.xml");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("  FATAL ERROR migrating ConnectionInfo.xml: " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                // Unlike the table helpers, this catch does not rethrow. The error only surfaces
                // when MigrateFipsEncryptedData checks the total.
                totalErrors++;
            }
        }

        #endregion
    }
}
