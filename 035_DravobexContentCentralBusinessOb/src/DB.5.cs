/*
 * Moves the clientSecret attribute of each CaptureJob OAuth2Settings XML from RijndaelEnhanced to
 * RijndaelEnhancedFips encryption, and records each row's outcome in an optional FipsMigrationLog
 * table. It also holds database setup helpers. These test a connection, compare schema versions,
 * create and seed a new database, count user tables, and check whether the configured database has
 * the expected marker row, columns and primary keys. The migration reads all rows before it writes
 * any, and reports progress through the two counters the caller passes by reference. The setup
 * helpers share EsDefaultConnectionString. CreateTables must run against an empty database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.Security.Cryptography;
using EntitySpaces.Interfaces;
using Trace = System.Diagnostics.Trace;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class DB
    {
        #region MigrateCaptureJobOAuth2Settings
        /// <summary>
        /// Migrates CaptureJob.OAuth2Settings.clientSecret from Rijndael-encrypted to
        /// RijndaelEnhancedFips-encrypted.
        ///
        /// Algorithm:
        ///   1. Decrypt clientSecret using RijndaelEnhanced
        ///   2. Re-encrypt with RijndaelEnhancedFips
        ///   3. Store new blob back into the XML attribute
        /// </summary>
        private void MigrateCaptureJobOAuth2Settings(string connString, ref int totalMigrated, ref int totalErrors)
        {
            // Both counters are added to, never reset, so one pair of totals can build up over
            // several migration calls. Rows whose clientSecret is empty or already migrated add to
            // neither counter.
            Trace.WriteLine("Migrating CaptureJob.OAuth2Settings...");

            string Passphrase = "{passphrase-placeholder}";
            string Salt       = "{salt-placeholder}";

            try
            {
                // The single connection serves both the read pass and the later updates.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();

                    // Select all records where OAuth2Settings is not null
                    string sql = @"SELECT Id, OAuth2Settings FROM CaptureJob WHERE OAuth2Settings IS NOT NULL";

                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            // Pending updates are held here because the open data reader occupies
                            // the connection, and updates can only run on it once the reader is
                            // closed.
                            var toUpdate = new System.Collections.Generic.List<Tuple<Guid, string, string>>();

                            while (reader.Read())
                            {
                                Guid id      = reader.GetGuid(0);
                                // The WHERE clause removes NULLs, so GetString is not reached for
                                // a missing value.
                                string xml   = reader.GetString(1);

                                try
                                {
                                    // Parse XML and find clientSecret attribute
                                    XmlDocument    doc  = new XmlDocument();
                                    doc.LoadXml(xml);
                                    XmlElement rootEl   = doc.DocumentElement;

                                    string oldSecret = rootEl.GetAttribute("clientSecret");
                                    // An absent attribute and an empty one both give an empty
                                    // string from GetAttribute, and both skip the row without
                                    // counting it.
                                    if (string.IsNullOrEmpty(oldSecret))
                                        continue; // nothing to migrate

                                    // Decrypt using OLD algorithm (Rijndael)
                                    string plainText = RijndaelEnhanced.QuickDecrypt(oldSecret, Passphrase, Salt);

                                    // Guard: if decrypt returned "" check whether the value is already
                                    // FIPS-encrypted before trying to re-encrypt an empty string.
                                    if (string.IsNullOrEmpty(plainText))
                                    {
                                        // Try FIPS decrypt to see if it's already been migrated
                                        RijndaelEnhancedFips fipsProbe = new RijndaelEnhancedFips(Passphrase, Salt);
                                        // The probe is tried only after the old algorithm yields
                                        // an empty result. The same passphrase and salt are used,
                                        // so a FIPS blob written by an earlier run decrypts here.
                                        string fipsPlain = fipsProbe.Decrypt(oldSecret);
                                        if (!string.IsNullOrEmpty(fipsPlain))
                                        {
                                            // Already migrated — skip so a re-run is safe
                                            Trace.WriteLine("  CaptureJob.OAuth2Settings " + DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(id.ToString()) + ": Already migrated");
                                            continue;
                                        }
                                        // This is caught by the per-row handler just below, so the
                                        // row counts as an error and the loop moves on to the next
                                        // row.
                                        throw new Exception("Could not decrypt with either algorithm");
                                    }

                                    // Re-encrypt with NEW algorithm (FIPS)
                                    string newSecret = RijndaelEnhancedFips.QuickEncrypt(plainText, Passphrase, Salt);

                                    // Update the XML attribute
                                    rootEl.SetAttribute("clientSecret", newSecret);
                                    // OuterXml re-serializes the whole document, so the stored
                                    // text can differ in formatting from what was read even though
                                    // only the attribute changed.
                                    string newXml = doc.OuterXml;

                                    // Queue for update
                                    toUpdate.Add(new Tuple<Guid, string, string>(id, xml, newXml));
                                }
                                catch (Exception ex)
                                {
                                    // Only a support code and a record reference go to the trace,
                                    // not the exception text or the raw id. Errors in one row do
                                    // not stop the remaining rows.
                                    string errorCode = DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex);
                                    Trace.WriteLine("  ERROR CaptureJob.OAuth2Settings " + DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(id.ToString()) + ": " + errorCode);
                                    totalErrors++;
                                    LogMigrationError(connString, "CaptureJob", "OAuth2Settings", id.ToString());
                                }
                            }

                            // Closing the reader here frees the connection for the UPDATE commands
                            // below.
                            reader.Close();

                            // Update all records in a separate command batch
                            foreach (var record in toUpdate)
                            {
                                // Each row is updated by its own command, and no transaction is
                                // opened in this method. If an update throws partway through, the
                                // rows updated before it keep their new values and the outer
                                // handler rethrows.
                                string updateSql = @"UPDATE CaptureJob SET OAuth2Settings = @newXml WHERE Id = @id";
                                using (SqlCommand updateCmd = new SqlCommand(updateSql, conn))
                                {
                                    updateCmd.Parameters.AddWithValue("@newXml", record.Item3);
                                    updateCmd.Parameters.AddWithValue("@id", record.Item1);
                                    updateCmd.ExecuteNonQuery();
                                }
                                // This counts only after ExecuteNonQuery returns, so it reflects
                                // the updates that were issued rather than the rows that were
                                // queued.
                                totalMigrated++;
                                LogMigrationSuccess(connString, "CaptureJob", "OAuth2Settings", record.Item1.ToString());
                            }

                            Trace.WriteLine(string.Format(
                                "  Migrated {0} CaptureJob.OAuth2Settings records",
                                toUpdate.Count));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the per-row handler, such as opening the connection, running
                // the query or running an update, are counted once and then rethrown to the
                // caller.
                Trace.WriteLine("  FATAL ERROR migrating CaptureJob.OAuth2Settings: " + DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
                totalErrors++;
                throw;
            }
        }

        /// <summary>Write a successful migration entry to FipsMigrationLog (if table exists).</summary>
        private void LogMigrationSuccess(string connString, string tableName, string columnName, string recordId)
        {
            // Each log call opens its own connection, so it does not interfere with the
            // migration's reader or its update loop. Any failure is swallowed, so logging can
            // never stop the migration.
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    string sql = "INSERT INTO FipsMigrationLog (TableName, ColumnName, RecordID, MigratedAt, Success, ErrorMessage) VALUES (@table, @column, @id, GETDATE(), 1, NULL)";
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@table",  tableName);
                        cmd.Parameters.AddWithValue("@column", columnName);
                        // The raw record id is never stored; CreateRecordReference supplies the
                        // stored value.
                        cmd.Parameters.AddWithValue("@id",     DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(recordId));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch { /* FipsMigrationLog table may not exist - ignore */ }
        }

        /// <summary>Write an error migration entry to FipsMigrationLog (if table exists).</summary>
        private void LogMigrationError(string connString, string tableName, string columnName, string recordId)
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // A fixed error code is written instead of exception details. The record id
                    // goes through the same reference conversion as the success log.
                    string sql = "INSERT INTO FipsMigrationLog (TableName, ColumnName, RecordID, MigratedAt, Success, ErrorMessage) VALUES (@table, @column, @id, GETDATE(), 0, 'CCDB-MIGRATION-ERROR')";
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@table",  tableName);
                        cmd.Parameters.AddWithValue("@column", columnName);
                        cmd.Parameters.AddWithValue("@id",     DatabaseMigrationDiagnosticSanitizer.CreateRecordReference(recordId));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch { /* FipsMigrationLog table may not exist - ignore */ }
        }
        #endregion MigrateCaptureJobOAuth2Settings
/// <summary>
/// This is the connection string from the EntitySpaces default connection. CreateTables,
/// GetUserTableCountInDB and IsOurDatabase all work against it.
/// </summary>
public static string EsDefaultConnectionString
		{
			get
			{
				return esConfigSettings.DefaultConnection.ConnectionString;
			}
        }

        public void TestSQLConnection(string ConnectionString, bool IncludeDatabaseInTest)
		{
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(ConnectionString);
			// An unset InitialCatalog comes back from the builder as an empty string, so a missing
			// database name is rejected here rather than failing at Open.
			if (IncludeDatabaseInTest && builder.InitialCatalog.Trim().Length < 1)
			{
				throw new ApplicationException(LocalizedResources.SR_DB_TestSQLConnection_NameNotSet);
			}

			if (!IncludeDatabaseInTest)
			{
				// When the database is excluded, connecting to master tests only the server and
				// the credentials.
				builder.InitialCatalog = "master";
			}
			// The rebuilt string goes to the private static overload, which opens and closes a
			// connection; any failure to open reaches the caller as the exception.
			TestSQLConnection(builder.ToString());
		}
		private static void TestSQLConnection(string ConnectionString)
		{
            SqlConnection conn = null;

			try
			{
				// The connection is closed in finally so a successful test does not leave it open;
				// an Open failure still propagates.
				conn = new SqlConnection(ConnectionString);
				conn.Open();
			}
			finally
			{
				if (conn != null)
				{
					conn.Close();
				}
			}
		}
		/// <summary>
		/// The connection test runs first, so an unreachable server fails with a connection error
		/// instead of a version read error.
		/// </summary>
		public void TestSQLSchemaVersion(string ConnectionString)
		{
			TestSQLConnection(ConnectionString);

			int dbSchemaVersion		 = DBDAL.ReadDBSchemaVersion(ConnectionString);
			string versionCheckError = "";

			// Example: with application version 12 and database version 10, this branch builds the
			// "application newer" message listing both numbers and throws. Equal versions pass
			// both checks and return normally.
			if (this.SchemaVersion > dbSchemaVersion)
			{
				versionCheckError  = LocalizedResources.SR_DB_TestSQLSchemaVersion_ApplicationNewer + Environment.NewLine ;
				versionCheckError +=
					  string.Format(LocalizedResources.SR_DB_TestSQLSchemaVersion_ApplicationVersion, this.SchemaVersion.ToString()) + Environment.NewLine +
					  string.Format(LocalizedResources.SR_DB_TestSQLSchemaVersion_DatabaseVersion, dbSchemaVersion.ToString());
				throw new DB.SqlSchemaVersionException(this.SchemaVersion, dbSchemaVersion, versionCheckError);
			}

			// This is the reverse case, a database newer than the application. It throws the same
			// exception type with the "SQL newer" text.
			if (this.SchemaVersion < dbSchemaVersion)
			{
				versionCheckError  = LocalizedResources.SR_DB_TestSQLSchemaVersion_SqlNewer + Environment.NewLine ;
				versionCheckError +=
					string.Format(LocalizedResources.SR_DB_TestSQLSchemaVersion_ApplicationVersion, this.SchemaVersion.ToString()) + Environment.NewLine +
					  string.Format(LocalizedResources.SR_DB_TestSQLSchemaVersion_DatabaseVersion, dbSchemaVersion.ToString());
				throw new DB.SqlSchemaVersionException(this.SchemaVersion, dbSchemaVersion, versionCheckError);
			}
		}
		public void CreateDB(string DBName)
		{
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(EsDefaultConnectionString);
			// Clearing the catalog connects at server level, so the database to be created is not
			// needed for the connection.
			builder.InitialCatalog = "";

			DBDAL.CreateDB(builder.ToString(), DBName);
			builder.InitialCatalog = DBName.Trim();
		
			// CreateTables works against EsDefaultConnectionString, not the builder changed above.
			CreateTables();
		}
		public void CreateTables()
		{
			// GetUserTableCountInDB returns -1 when no dataset is read, and -1 passes this check,
			// so the build goes on in that case.
			if (GetUserTableCountInDB() > 0)
			{
				throw new ApplicationException(LocalizedResources.SR_DB_CreateTables_DatabaseNotEmpty);
			}
			
			try
			{
				DBDAL.CreateTables(EsDefaultConnectionString);

				// Create version
				AdmLOAValidation ver = new AdmLOAValidation();
				ver.AddNew();
				// The version row is written before UpdateSqlSchemaAndRepair, which follows, so
				// that step starts from CreateTablesSchemaVersion.
				ver.Version = CreateTablesSchemaVersion;
				ver.Save();

				// Schema update and repair run before any seed data is saved.
				UpdateSqlSchemaAndRepair(null);

                // Create the Administrator User
                User user = new User();
				user.AddNew();
				user.UserName				= "Admin";
				user.PassWordClearText		= "AdminPassword";
				user.AllowChangePassword	= true;
				user.AllowUpdateProfile		= true;
				user.Save();

                // Create the Administrators Group
                Dravobex.ContentCentral.BusinessObjects.Group group = new Dravobex.ContentCentral.BusinessObjects.Group();
				group.AddNew();
				group.Name	    = "Administrators";
				group.Description = LocalizedResources.SR_DB_AdminGroupDesc;
				// The group is saved before the admin user is added to it, using user.Id.Value,
				// which is read only after user.Save above.
				group.Save();

				// Put the new "Admin" User in the new "Administrators" Group
				group.AddUser(user.Id.Value);

				// Create default mimetypes
				List<MimeTypeItem> items = MimeTypeItem.DefaultMimeTypes;
				MimeTypeCollection mimeTypes = new MimeTypeCollection();

				foreach (MimeTypeItem item in items)
				{
					MimeType mt = mimeTypes.AddNew();
					mt.Extension = item.Extension;
					mt.Type      = item.Type;
					mt.SubType   = item.SubType;
					mt.Description = item.Description;
					mt.UseOctetStreamInstead = false;
				}
				// All default MIME types are added to one collection and saved in a single Save
				// call, each with UseOctetStreamInstead off.
				mimeTypes.Save();

				// Create the two QCards
				QCard card = new QCard();
				card.AddNew();
				card.SetStopAtomic(false);
				// The two QCards differ in which stop flag is set and in the number passed to
				// Save, 101 and 102.
				card.Save(101);

				card = new QCard();
				card.AddNew();
				card.SetSystemStopAtomic(false);
				card.Save(102);

				// Create default event log settings
				EventLog log = new EventLog();
				log.PurgeDays = "2557"; //7 years
				// The purge period is passed as a string.
				log.SaveSettings();

				// Create default PDF Capture settings
				PdfCaptureSettings capSettings = new PdfCaptureSettings();
				capSettings.PdfUseExistingTextInPdf = true;
				// The PDF capture defaults are saved last, after every other seed object.
				capSettings.SaveSettings();
			}
			catch
			{
				throw;
			}
		}
		public int GetUserTableCountInDB()
		{
			System.Data.DataSet ds = DBDAL.ReadUserTableDataSet(EsDefaultConnectionString);
			if (ds == null)
			{
				// The -1 return separates "no dataset read" from an empty database, which returns
				// 0.
				return -1;
			}
			
			// The count is the number of rows in the first table of the dataset that DBDAL
			// returns.
			int count = ds.Tables[0].Rows.Count;
			return count;
		}
		public bool IsOurDatabase()
		{
			// The script returns 1 only if three checks pass in order; each earlier failure
			// selects 0. First, dbo.admLOAValidation must have non-null, non-computed int ID and
			// Version columns, and then exactly one row, with ID 1 and a non-null Version. That
			// row check runs through sp_executesql only after the columns are confirmed, so a
			// table without them cannot break compilation of the batch. Second, every listed
			// column must exist in dbo with the given type, byte length (nvarchar 100 is 50
			// characters), nullability and not computed. Third, each listed table needs an enabled
			// primary key made of exactly one column, the named one.
			return SQLHelper.ExecuteScalar(EsDefaultConnectionString, @"
DECLARE @MarkerSingleton bit=0;
IF OBJECT_ID(N'dbo.admLOAValidation', N'U') IS NOT NULL
   AND EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                WHERE c.object_id=OBJECT_ID(N'dbo.admLOAValidation') AND c.name=N'ID'
                  AND t.name=N'int' AND c.max_length=4 AND c.is_nullable=0 AND c.is_computed=0)
   AND EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                WHERE c.object_id=OBJECT_ID(N'dbo.admLOAValidation') AND c.name=N'Version'
                  AND t.name=N'int' AND c.max_length=4 AND c.is_nullable=0 AND c.is_computed=0)
    EXEC sys.sp_executesql
      N'SELECT @Valid=CONVERT(bit,CASE WHEN (SELECT COUNT_BIG(*) FROM dbo.admLOAValidation)=1
        AND EXISTS (SELECT 1 FROM dbo.admLOAValidation WHERE ID=1 AND Version IS NOT NULL)
        THEN 1 ELSE 0 END);', N'@Valid bit OUTPUT', @Valid=@MarkerSingleton OUTPUT;
IF @MarkerSingleton=0
    SELECT 0;
ELSE IF EXISTS (
    SELECT required.TableName, required.ColumnName, required.TypeName,
           required.MaxLength, required.Nullable
      FROM (VALUES
        (N'admLOAValidation',N'ID',N'int',CONVERT(smallint,4),CONVERT(bit,0)),
        (N'admLOAValidation',N'Version',N'int',CONVERT(smallint,4),CONVERT(bit,0)),
        (N'Catalog',N'Id',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'Catalog',N'Name',N'nvarchar',CONVERT(smallint,100),CONVERT(bit,0)),
        (N'DocType',N'Id',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'DocType',N'CatalogId',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'Document',N'Id',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'Document',N'DocTypeId',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'ServiceCommand',N'Id',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'ServiceCommand',N'Service',N'nvarchar',CONVERT(smallint,100),CONVERT(bit,0)),
        (N'User',N'Id',N'uniqueidentifier',CONVERT(smallint,16),CONVERT(bit,0)),
        (N'User',N'UserName',N'nvarchar',CONVERT(smallint,100),CONVERT(bit,0))
      ) required(TableName,ColumnName,TypeName,MaxLength,Nullable)
     WHERE NOT EXISTS (
        SELECT 1 FROM sys.tables tableObject
        JOIN sys.schemas tableSchema ON tableSchema.schema_id=tableObject.schema_id
        JOIN sys.columns columnObject ON columnObject.object_id=tableObject.object_id
        JOIN sys.types typeObject ON typeObject.user_type_id=columnObject.user_type_id
         WHERE tableSchema.name=N'dbo' AND tableObject.name=required.TableName
           AND columnObject.name=required.ColumnName
           AND typeObject.name=required.TypeName
           AND columnObject.max_length=required.MaxLength
           AND columnObject.is_nullable=required.Nullable
           AND columnObject.is_computed=0))
    SELECT 0;
ELSE IF EXISTS (
    SELECT required.TableName, required.KeyColumn
      FROM (VALUES
        (N'admLOAValidation',N'ID'),(N'Catalog',N'Id'),(N'DocType',N'Id'),
        (N'Document',N'Id'),(N'ServiceCommand',N'Id'),(N'User',N'Id')
      ) required(TableName,KeyColumn)
     WHERE NOT EXISTS (
       SELECT 1 FROM sys.tables tableObject
       JOIN sys.schemas tableSchema ON tableSchema.schema_id=tableObject.schema_id
       JOIN sys.indexes primaryIndex ON primaryIndex.object_id=tableObject.object_id
            AND primaryIndex.is_primary_key=1 AND primaryIndex.is_disabled=0
       JOIN sys.index_columns keyPart ON keyPart.object_id=primaryIndex.object_id
            AND keyPart.index_id=primaryIndex.index_id AND keyPart.key_ordinal=1
            AND keyPart.is_included_column=0
       JOIN sys.columns keyColumn ON keyColumn.object_id=keyPart.object_id
            AND keyColumn.column_id=keyPart.column_id
        WHERE tableSchema.name=N'dbo' AND tableObject.name=required.TableName
          AND keyColumn.name=required.KeyColumn
          AND (SELECT COUNT(*) FROM sys.index_columns allParts
                WHERE allParts.object_id=primaryIndex.object_id
                  AND allParts.index_id=primaryIndex.index_id
                  AND allParts.key_ordinal>0)=1))
    SELECT 0;
ELSE SELECT 1;") == 1;
		}
	}
}
