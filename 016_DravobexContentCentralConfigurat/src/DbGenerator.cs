/*
 * Provisions and upgrades the Content Central SQL Server database and the application's SQL login,
 * and reports each outcome as a boolean plus a user-facing message instead of exception text. A
 * fresh install runs in two phases. First, GenerateDb creates the database from master, stamps it
 * with a GUID ownership marker stored as a database-level extended property, builds the tables and
 * validates them. Later, CompleteFreshProvisioning seeds folders, principals and optional demo
 * data, saves a completion row tied to that marker, and then deletes both the row and the marker
 * in one SQL transaction. While the marker is present, UpdateDb refuses the database, but a
 * repeated GenerateDb accepts it and reruns the schema update. No code path here drops a database,
 * and GenerateUser needs the database to exist already.
 */
namespace Dravobex.ContentCentral.ConfigurationManager
{
	public partial class DbGenerator
	{
	    private const string userAdmin = "Admin";
		private const string userDemo = "demo";
        private const string userUser = "User";
		private const string groupUsers = "Users";
		/// <summary>
		/// Name of the database-level extended property that holds the ownership GUID while a fresh
		/// install is unfinished. Whether the property is present, and not only its value, decides
		/// how an existing database is classified.
		/// </summary>
		private const string DatabaseOwnershipMarkerName =
			"Dravobex.ContentCentral.ConfigurationManager.DatabaseOwnership";
		private const string FreshProvisioningCompletionStateId =
			"Dravobex.CC.FreshProvisioningComplete";

		/// <summary>
		/// Fixed messages returned to callers. Every catch block in this class discards the
		/// exception and returns one of these, or a localized resource, instead.
		/// </summary>
		private const string SqlAdminConnectionFailed =
			"The SQL administrator connection could not be established. Review the installer and SQL Server logs.";
		private const string ExistingDatabaseRejected =
			"The configured database already exists but is not a current Content Central database. It was not modified.";
		private const string DatabaseProvisioningFailed =
			"The Content Central database could not be created and validated. Before retrying, verify whether the configured database now exists; if it does, follow the documented remediation. Review the installer and SQL Server logs.";
		/// <summary>
		/// Chosen once CREATE DATABASE is known to have returned, or when the migration path finds
		/// a marked database. In both cases the database may hold partial state that this code does
		/// not remove.
		/// </summary>
		private const string DatabaseProvisioningCleanupRequired =
			"Database provisioning failed after SQL Server confirmed database creation. Automatic deletion is disabled. Validate the database and follow the documented quarantine-or-marker-removal remediation before retrying.";
		private const string UserProvisioningFailed =
			"The Content Central SQL user could not be created and validated. Review the installer and SQL Server logs.";
		private const string FreshProvisioningCompletionFailed =
			"Fresh Content Central initialization could not be completed. The ownership marker was retained so setup can retry safely. Review the installer logs.";

		/// <summary>
		/// Supplies the database name and the admin and user login info for every operation. It is
		/// assigned once in the constructor, which rejects null.
		/// </summary>
		private readonly Dravobex.ContentCentral.BusinessObjects.ConnectionInfo
			_connInfo;

        /// <summary>
        /// Resolved lazily to a file beside the executing assembly. It is static, so all instances
        /// share one progress log.
        /// </summary>
        private static string _logPath;

        /// <summary>
        /// Appends a line made of an HH:mm:ss.fff timestamp, a space and the message. Any failure
        /// is swallowed so that logging cannot abort provisioning. If resolving the path throws,
        /// _logPath stays null and resolution is tried again on the next call.
        /// </summary>
        private static void LogProgress(string message)
        {
            try
            {
                if (_logPath == null)
                {
                    string dir = System.IO.Path.GetDirectoryName(
                        System.Reflection.Assembly.GetExecutingAssembly().Location);
                    _logPath = System.IO.Path.Combine(dir,
                        "GenerateDemoData_progress.log");
                }
                System.IO.File.AppendAllText(_logPath,
                    System.DateTime.Now.ToString("HH:mm:ss.fff") + " " +
                    message + System.Environment.NewLine);
            }
            catch
            {
                // Ignore logging failures
            }
        }

        /// <summary>
        /// Optional callback that both migration paths pass to UpdateDatabaseSchema unchanged,
        /// including when it is null.
        /// </summary>
        internal System.Action<
            Dravobex.ContentCentral.BusinessObjects.DB.SchemaUpdateProgress>
            SchemaProgress { get; set; }

		/// <summary>
		/// Delegates to the main constructor, so the same null check and EntitySpaces setup apply.
		/// </summary>
		public DbGenerator() : this(
			new Dravobex.ContentCentral.BusinessObjects.ConnectionInfo(true))
		{
		}

		public DbGenerator(
            Dravobex.ContentCentral.BusinessObjects.ConnectionInfo connectionInfo)
		{
            if (connectionInfo == null)
                throw new System.ArgumentNullException(
                    "connectionInfo");

			_connInfo = connectionInfo;

			// Runs before any method here creates a DB object; those objects are constructed
			// without a connection argument.
			Program.UpdateEntitySpacesConnection(_connInfo, true);
		}

        /// <summary>
        /// Probes the admin connection string and replaces any exception with the fixed
        /// admin-connection message, so callers can stop early with one clear cause. False is
        /// passed as the second argument, whereas GenerateUser's final check passes true.
        /// </summary>
        private bool SqlTestAdmin(out string errorMessage)
        {
            errorMessage = "";

            try
            {
                Dravobex.ContentCentral.BusinessObjects.DB db =
                    new Dravobex.ContentCentral.BusinessObjects.DB();

                db.TestSQLConnection(
                    _connInfo.GetAdminLoginInfo(true).ConnectionString, false);

                return true;
            }
            catch (System.Exception)
            {
                errorMessage = SqlAdminConnectionFailed;

                return false;
            }
        }

		/// <summary>
		/// Creates the database when it is absent, or hands an existing one to
		/// ValidateFreshProvisioningDatabase. Three locals record how far the work got so the catch
		/// can choose a message. Example: the database was absent, CREATE DATABASE returned, and
		/// then CreateTables threw; databaseCreateReturned is true, so cleanup-required is reported
		/// instead of a plain retryable failure. This method neither seeds data nor removes the
		/// marker; CompleteFreshProvisioning does both.
		/// </summary>
		public bool GenerateDb(out string errorMessage)
		{
			errorMessage = "";

			// Set only when the SMO existence query succeeds. If that query throws, the flag stays
			// false and the generic failure message is chosen.
			bool databaseExisted = false;
			bool databaseCreateReturned = false;
			// Receives the GUID written as the marker. It stays null if creation stopped before
			// the marker was read back and verified.
			string databaseOwnershipToken = null;

			try
			{
                string dbName = _connInfo.SqlDbName;

                if (string.IsNullOrWhiteSpace(dbName))
				{
                    errorMessage =
                        Dravobex.ContentCentral.ConfigurationManager.ResourceFiles
                            .LocalizedResources.SR_DbGenerator_DBNameBlank;

					return false;
				}

                if (!this.SqlTestAdmin(out errorMessage)) return false;

                // SMO connects with GetAdminLoginInfo(false), while the SqlClient connections
                // below use the true variant.
                Microsoft.SqlServer.Management.Common.ServerConnection
                    serverConnection =
                    new Microsoft.SqlServer.Management.Common.ServerConnection(
                        _connInfo.GetAdminLoginInfo(false));

                Dravobex.ContentCentral.BusinessObjects.DB db =
                    new Dravobex.ContentCentral.BusinessObjects.DB();

                try
                {
                    Microsoft.SqlServer.Management.Smo.Server server =
                        new Microsoft.SqlServer.Management.Smo.Server(
                            serverConnection);

                    // Refresh reloads the database list from the server before Contains is asked,
                    // so a stale cached collection cannot answer.
                    server.Databases.Refresh();

                    databaseExisted = server.Databases.Contains(dbName);
                }
                finally
                {
                    // Errors from Disconnect are ignored so they cannot replace the existence
                    // result or an exception already propagating.
                    try
                    {
                        serverConnection.Disconnect();
                    }
                    catch
                    {
                    }
                }

                // A database that already exists is never created over. It goes through the
                // marker-aware validation instead, which may migrate it.
                if (databaseExisted)
                {
                    return ValidateFreshProvisioningDatabase(
                        dbName, db, out errorMessage);
                }

                // CREATE DATABASE has to be issued from master because the target catalog cannot
                // be connected to before it exists.
                string masterConnectionString =
                    new System.Data.SqlClient.SqlConnectionStringBuilder(
                        _connInfo.GetAdminLoginInfo(true).ConnectionString)
                    { InitialCatalog = "master" }.ConnectionString;

                // Because out parameters write straight to these locals, databaseCreateReturned is
                // already true here if an exception is thrown later inside this call. That
                // exception is therefore reported as cleanup-required.
                CreateAndConfigureDatabase(
                    masterConnectionString,
                    dbName,
                    out databaseCreateReturned,
                    out databaseOwnershipToken);

                // Tables are built only after the marker is written, so a failure from here on
                // leaves a marked database that UpdateDb refuses.
                db.CreateTables();

                // A fingerprint mismatch on the newly built schema is turned into an exception so
                // the catch reports cleanup-required.
                if (!db.IsOurDatabase())
                    throw new System.ApplicationException(
                        "Fresh database fingerprint validation failed.");

                db.TestSQLSchemaVersion(
                    Dravobex.ContentCentral.BusinessObjects.DB
                        .EsDefaultConnectionString);

                // Final guard that the token handed back from creation is a canonical GUID before
                // success is reported.
                if (!IsWellFormedOwnershipToken(databaseOwnershipToken))
                    throw new System.ApplicationException(
                        "Fresh database ownership marker is invalid.");

                return true;
			}
			catch (System.Exception)
			{
                // Priority order for the message: creation returned, then database pre-existed,
                // then anything else. For example, an existence query that threw leaves both flags
                // false and gives DatabaseProvisioningFailed.
                errorMessage = databaseCreateReturned
                    ? DatabaseProvisioningCleanupRequired
                    : (databaseExisted
                        ? ExistingDatabaseRejected
                        : DatabaseProvisioningFailed);

				return false;
			}
		}

        /// <summary>
        /// Updates an existing, completely validated Content Central database.
        /// This method never creates a database and never deletes one after a
        /// failure. If validation or migration fails, the error is returned
        /// so the caller does not report setup as successful.
        /// </summary>
        public bool UpdateDb(out string errorMessage)
        {
            errorMessage = "";

            try
            {
                string dbName = _connInfo.SqlDbName;

                if (string.IsNullOrWhiteSpace(dbName))
                {
                    errorMessage =
                        Dravobex.ContentCentral.ConfigurationManager.ResourceFiles
                            .LocalizedResources.SR_DbGenerator_DBNameBlank;

                    return false;
                }

                if (!this.SqlTestAdmin(out errorMessage)) return false;

                Microsoft.SqlServer.Management.Common.ServerConnection
                    serverConnection =
                    new Microsoft.SqlServer.Management.Common.ServerConnection(
                        _connInfo.GetAdminLoginInfo(false));

                Dravobex.ContentCentral.BusinessObjects.DB db =
                    new Dravobex.ContentCentral.BusinessObjects.DB();

                try
                {
                    var server = new Microsoft.SqlServer.Management.Smo.Server(
                        serverConnection);

                    server.Databases.Refresh();

                    // A missing database is rejected rather than created; this path only migrates.
                    if (!server.Databases.Contains(dbName))
                    {
                        errorMessage = ExistingDatabaseRejected;

                        return false;
                    }
                }
                finally
                {
                    try
                    {
                        serverConnection.Disconnect();
                    }
                    catch
                    {
                    }
                }

                return ValidateAndUpdateExistingDatabase(
                    dbName, db, out errorMessage);
            }
            catch (System.Exception)
            {
                // Any exception, whether from the SMO query or from validation and migration, is
                // reduced to the rejection message.
                errorMessage = ExistingDatabaseRejected;

                return false;
            }
        }

        /// <summary>
        /// Migration gate for established installs. The marker read must succeed, the marker must
        /// be absent, and the fingerprint must match; only then is the schema upgraded and the
        /// version rechecked. This order refuses a database still owned by an unfinished fresh
        /// install before any schema change. Exceptions propagate to the caller's catch.
        /// </summary>
        private bool ValidateAndUpdateExistingDatabase(
            string dbName,
            Dravobex.ContentCentral.BusinessObjects.DB db,
            out string errorMessage)
        {
            errorMessage = "";

            string ownershipMarker;
            // A failed read, for example a connection or permission error, counts as rejection and
            // never as "no marker", so migration cannot go ahead on a database whose state is
            // unknown.
            if (!TryReadDatabaseOwnershipMarker(dbName, out ownershipMarker))
            {
                errorMessage = ExistingDatabaseRejected;

                return false;
            }

            // A retained marker from a failed/interrupted initial setup is
            // deliberately ambiguous; do not migrate such a database here.
            if (ownershipMarker != null)
            {
                errorMessage = DatabaseProvisioningCleanupRequired;

                return false;
            }

            if (!db.IsOurDatabase())
            {
                errorMessage = ExistingDatabaseRejected;

                return false;
            }

            // Failure is read from the result's IsSuccess flag, and DescribeSchemaUpdateFailure
            // turns the outcome into text.
            Dravobex.ContentCentral.BusinessObjects.DB.SchemaUpdateResult
                schemaUpdateResult =
                db.UpdateDatabaseSchema(this.SchemaProgress);
            if (!schemaUpdateResult.IsSuccess)
            {
                errorMessage = DescribeSchemaUpdateFailure(
                    schemaUpdateResult);
                return false;
            }

            // Whatever this version check returns is not inspected; only an exception from it can
            // fail this path.
            db.TestSQLSchemaVersion(
                Dravobex.ContentCentral.BusinessObjects.DB
                    .EsDefaultConnectionString);

            return true;
        }

        /// <summary>
        /// Handles a database that GenerateDb found already present. Without a marker it falls back
        /// to the ordinary migration path. With a marker it requires a canonical GUID and a
        /// matching fingerprint, then upgrades the schema, so rerunning GenerateDb after an
        /// interrupted install can continue. The marker stays in place for
        /// CompleteFreshProvisioning to consume.
        /// </summary>
        private bool ValidateFreshProvisioningDatabase(
            string dbName,
            Dravobex.ContentCentral.BusinessObjects.DB db,
            out string errorMessage)
        {
            errorMessage = "";

            string ownershipMarker;
            if (!TryReadDatabaseOwnershipMarker(
                    dbName, out ownershipMarker))
            {
                errorMessage = ExistingDatabaseRejected;

                return false;
            }

            if (ownershipMarker == null)
            {
                // No ownership marker: use the standard validation and
                // migration path for an existing database.
                return ValidateAndUpdateExistingDatabase(
                    dbName, db, out errorMessage);
            }

            // A marker that is not a canonical GUID, such as hand-edited text, is treated as
            // belonging to a foreign database.
            if (!IsWellFormedOwnershipToken(ownershipMarker) ||
                !db.IsOurDatabase())
            {
                errorMessage = ExistingDatabaseRejected;

                return false;
            }

            // The unfinished fresh database is brought to the current schema here, before
            // CompleteFreshProvisioning seeds it.
            Dravobex.ContentCentral.BusinessObjects.DB.SchemaUpdateResult
                schemaUpdateResult =
                db.UpdateDatabaseSchema(this.SchemaProgress);
            if (!schemaUpdateResult.IsSuccess)
            {
                errorMessage = DescribeSchemaUpdateFailure(
                    schemaUpdateResult);
                return false;
            }

            db.TestSQLSchemaVersion(
                Dravobex.ContentCentral.BusinessObjects.DB
                    .EsDefaultConnectionString);

            return true;
        }


        /// <summary>
        /// Maps a schema-update outcome to a fixed message, then appends the first support code
        /// found in the error text. Example: ErrorMessage "failed CCDB-SQL-0000ABCD" turns message
        /// M into "M Support code: CCDB-SQL-0000ABCD.". A null result returns the rejection message
        /// at once, and an unrecognised outcome gets the same message with any code appended.
        /// </summary>
        internal static string DescribeSchemaUpdateFailure(
            Dravobex.ContentCentral.BusinessObjects.DB.SchemaUpdateResult result)
        {
            if (result == null)
                return ExistingDatabaseRejected;

            string message;
            switch (result.Outcome)
            {
                // For an upgrade failure, a specific repair-step description takes priority;
                // without one, the generic text about retained steps is used.
                case Dravobex.ContentCentral.BusinessObjects.DB
                    .SchemaUpdateOutcome.UpgradeFailed:
                    message = result.RepairStepFailure == null
                        ? "The database migration or required schema repair did not complete. Completed migration steps are retained for the next attempt."
                        : DescribeRepairStepFailure(result.RepairStepFailure);
                    break;

                case Dravobex.ContentCentral.BusinessObjects.DB
                    .SchemaUpdateOutcome.AdminConnectionFailed:
                    message = SqlAdminConnectionFailed;
                    break;

                case Dravobex.ContentCentral.BusinessObjects.DB
                    .SchemaUpdateOutcome.DatabaseNewerThanApplication:
                    message = "The configured database requires a newer Content Central installer.";
                    break;

                default:
                    message = ExistingDatabaseRejected;
                    break;
            }

            // Recover a support code from the error text, if present.
            System.Text.RegularExpressions.Match correlationToken =
                System.Text.RegularExpressions.Regex.Match(
                    result.ErrorMessage ?? string.Empty,
                    @"\bCCDB-(?:SQL|TIMEOUT|ACCESS|IO|OPERATION|UNEXPECTED)-[0-9A-F]{8}(?:-(?:SQL|TIMEOUT|ACCESS|IO|OPERATION|UNEXPECTED)-[0-9A-F]{8}){0,3}\b",
                    System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            // The pattern needs the CCDB- prefix, one of six category words and eight uppercase
            // hex digits, optionally followed by up to three more category-and-hex pairs. A null
            // ErrorMessage is matched as an empty string, so no code is appended.
            return correlationToken.Success
                ? message + " Support code: " + correlationToken.Value + "."
                : message;
        }

        // Names the failed repair step and its cause.
        internal static string DescribeRepairStepFailure(
            Dravobex.ContentCentral.BusinessObjects.DB.RepairStepFailure failure)
        {
            // DescribeSchemaUpdateFailure tests for null before calling, so there this branch is
            // not reached.
            if (failure == null)
                return null;

            string cause;
            switch (failure.Kind)
            {
                case Dravobex.ContentCentral.BusinessObjects.DB
                    .RepairStepFailureKind.TimedOut:
                    cause = "reached the SQL command time limit after " +
                        DescribeDuration(failure.Elapsed);
                    break;
                case Dravobex.ContentCentral.BusinessObjects.DB
                    .RepairStepFailureKind.Blocked:
                    cause = "waited too long for a lock held by another database session (" +
                        DescribeDuration(failure.Elapsed) +
                        "). Stop Content Central services and close other connections to the database before retrying";
                    break;
                // Any other kind is reported by SQL error number using invariant formatting, for
                // example "stopped with SQL Server error 123 after 45 seconds".
                default:
                    cause = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "stopped with SQL Server error {0} after {1}",
                        failure.SqlErrorNumber,
                        DescribeDuration(failure.Elapsed));
                    break;
            }

            // The step name is inserted in quotes, and the text tells the operator how to rerun
            // the remaining steps.
            return "The required database repair step \"" + failure.StepName +
                "\" " + cause +
                ". Completion of this step was not confirmed. Previously completed migration and repair steps are retained. Rerun the installer repair, or run Configuration Manager with -UpdateDb, to recheck the required steps and finish any remaining work.";
        }

        /// <summary>
        /// Below 120 seconds it prints whole seconds, clamping negative spans to 0; otherwise it
        /// prints minutes with one decimal. Examples: 95.4 s gives "95 seconds", 150 s gives "2.5
        /// minutes", and -3 s gives "0 seconds". Because the format rounds, 119.6 s prints as "120
        /// seconds".
        /// </summary>
        private static string DescribeDuration(System.TimeSpan elapsed)
        {
            if (elapsed.TotalSeconds < 120.0)
                return string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    "{0:0} seconds",
                    System.Math.Max(0.0, elapsed.TotalSeconds));

            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "{0:0.0} minutes",
                elapsed.TotalMinutes);
        }

        /// <summary>
        /// Connects directly to the target database with admin credentials and reads the marker. It
        /// returns true with null when the property is absent or NULL, true with the text when
        /// present, and false on any error, including a database that cannot be opened. The value
        /// is converted to nvarchar(64) before it is returned.
        /// </summary>
        private bool TryReadDatabaseOwnershipMarker(
            string dbName, out string ownershipMarker)
        {
            ownershipMarker = null;

            try
            {
                var connectionBuilder =
                    new System.Data.SqlClient.SqlConnectionStringBuilder(
                        _connInfo.GetAdminLoginInfo(true).ConnectionString)
                    {
                        InitialCatalog = dbName
                    };

                using (var connection = new System.Data.SqlClient
                    .SqlConnection(connectionBuilder.ConnectionString))
                using (var command = connection.CreateCommand())
                {
                    // class = 0 selects properties of the database itself, not of objects inside
                    // it.
                    command.CommandText =
                        "SELECT CONVERT(nvarchar(64), [value]) " +
                        "FROM sys.extended_properties " +
                        "WHERE class = 0 AND name = @name;";
                    command.Parameters.Add(
                        "@name",
                        System.Data.SqlDbType.NVarChar,
                        128).Value = DatabaseOwnershipMarkerName;

                    connection.Open();
                    object marker = command.ExecuteScalar();
                    if (marker != null && marker != System.DBNull.Value)
                        ownershipMarker = System.Convert.ToString(marker);

                    // Distinguish "absent marker" from "inspection failed";
                    // only the latter is unsafe for an existing database.
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts only the 36-character hyphenated GUID form, for example
        /// 0f8fad5b-d9cb-469f-a165-70867728950e. The round-trip comparison ignores case, so the
        /// upper-case form also passes. A braced form, a form without hyphens, or one with padding
        /// fails.
        /// </summary>
        private static bool IsWellFormedOwnershipToken(string value)
        {
            System.Guid parsedValue;
            return !string.IsNullOrEmpty(value) &&
                System.Guid.TryParseExact(value, "D", out parsedValue) &&
                string.Equals(
                    parsedValue.ToString("D"),
                    value,
                    System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Works over one master connection: it creates the database, writes a new GUID marker,
        /// reads it back, applies database options, and finally sets compatibility through DBDAL.
        /// databaseCreateReturned is set right after CREATE DATABASE; databaseOwnershipToken is
        /// assigned only after the read-back matches. If a later step throws, the database is not
        /// removed.
        /// </summary>
        private static void CreateAndConfigureDatabase(
            string masterConnectionString,
            string dbName,
            out bool databaseCreateReturned,
            out string databaseOwnershipToken)
        {
            databaseCreateReturned = false;
            databaseOwnershipToken = null;

            // A new token per call means every created database carries its own marker value.
            string ownershipToken = System.Guid.NewGuid().ToString("D");
            // The name is quoted before connecting, so an invalid name fails without touching the
            // server.
            string quotedDatabaseName = QuoteSqlIdentifier(dbName);

            using (var connection = new System.Data.SqlClient.SqlConnection(
                masterConnectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE DATABASE " +
                        quotedDatabaseName;
                    command.ExecuteNonQuery();
                    databaseCreateReturned = true;

                    // The database name can only be concatenated, which is why it is
                    // bracket-quoted; the marker name and value are sent as parameters.
                    // sp_addextendedproperty called without level arguments attaches the property
                    // to the current database.
                    command.CommandText =
                        "USE " + quotedDatabaseName + "; " +
                        "EXEC sys.sp_addextendedproperty @name, @value;";
                    command.Parameters.Clear();
                    command.Parameters.Add(
                        "@name",
                        System.Data.SqlDbType.NVarChar,
                        128).Value = DatabaseOwnershipMarkerName;
                    command.Parameters.Add(
                        "@value",
                        System.Data.SqlDbType.NVarChar,
                        64).Value = ownershipToken;
                    command.ExecuteNonQuery();


                    // ExecuteScalar returns DBNull or null when no value is found, and "as string"
                    // turns either into null, which fails the ordinal comparison. So a missing or
                    // different marker throws, and the token stays null.
                    command.Parameters.Clear();
                    command.CommandText =
                        "SELECT CONVERT(nvarchar(64), [value]) " +
                        "FROM sys.extended_properties " +
                        "WHERE class = 0 AND name = @name;";
                    command.Parameters.Add(
                        "@name",
                        System.Data.SqlDbType.NVarChar,
                        128).Value = DatabaseOwnershipMarkerName;

                    if (!string.Equals(
                            command.ExecuteScalar() as string,
                            ownershipToken,
                            System.StringComparison.Ordinal))
                        throw new System.ApplicationException(
                            "Database ownership marker verification failed.");

                    // Assigned only after verification, so the caller never receives an unverified
                    // token.
                    databaseOwnershipToken = ownershipToken;

                    command.Parameters.Clear();
                    // The options run after the marker is written, so the database is already
                    // marked if this statement fails.
                    command.CommandText =
                        "ALTER DATABASE " + quotedDatabaseName + " " +
                        "SET AUTO_CLOSE OFF, " +
                        "AUTO_CREATE_STATISTICS ON, " +
                        "AUTO_SHRINK ON, " +
                        "AUTO_UPDATE_STATISTICS ON, " +
                        "AUTO_UPDATE_STATISTICS_ASYNC ON, " +
                        "RECOVERY SIMPLE, " +
                        "TORN_PAGE_DETECTION ON";
                    command.ExecuteNonQuery();
                }
            }

            // Runs as a separate call with the master connection string, after the local
            // connection has been disposed.
            Dravobex.ContentCentral.BusinessObjects.DBDAL
                .ConfigureNewDatabaseCompatibility(
                    masterConnectionString, dbName);
        }

        /// <summary>
        /// Wraps a name in brackets and doubles each closing bracket, for example "Sales]DB"
        /// becomes "[Sales]]DB]". Blank names and names longer than 128 characters, the SQL Server
        /// identifier limit, throw.
        /// </summary>
        private static string QuoteSqlIdentifier(string identifier)
        {
            if (string.IsNullOrWhiteSpace(identifier) ||
                identifier.Length > 128)
                throw new System.ArgumentException(
                    "Invalid SQL identifier.", "identifier");

            return "[" + identifier.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Finalizes a fresh install and generates the default demonstration
        /// data in the given documents path.
        /// </summary>
        public bool CompleteFreshProvisioning(
            string documentsPath, out string errorMessage)
        {
            // The public path with demo data enabled.
            return CompleteFreshProvisioning(
                documentsPath, true, out errorMessage);
        }

        /// <summary>
        /// Finalizes a fresh install by seeding the system principals and
        /// built-in settings while populating NO content. Uses the default
        /// documents path under the common application data folder.
        /// </summary>
        public bool CompleteFreshProvisioningWithoutDemoData(
            out string errorMessage)
        {
            // Resolves to <CommonApplicationData>\Dravobex\Content Central\Documents.
            string documentsPath = System.IO.Path.Combine(
                System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.CommonApplicationData),
                "Dravobex", "Content Central", "Documents");
            return CompleteFreshProvisioning(
                documentsPath, false, out errorMessage);
        }

        /// <summary>
        /// Second phase of a fresh install, built to be rerun. An unreadable marker fails, while a
        /// database without a marker counts as already finalized and returns true. Seeding and the
        /// completion row share one transaction scope. A later call that finds a matching row skips
        /// seeding and goes straight to finalization; a row for another token or data mode fails.
        /// Finalization then deletes the row and the marker together, so a successful run leaves
        /// neither.
        /// </summary>
        private bool CompleteFreshProvisioning(
            string documentsPath,
            bool includeDemoData,
            out string errorMessage)
        {
            errorMessage = "";

            try
            {
                string dbName = _connInfo.SqlDbName;

                if (string.IsNullOrWhiteSpace(dbName))
                {
                    errorMessage =
                        Dravobex.ContentCentral.ConfigurationManager.ResourceFiles
                            .LocalizedResources.SR_DbGenerator_DBNameBlank;

                    return false;
                }

                string ownershipMarker;
                // Treating a failed read as "no marker" would report success without finalizing,
                // so it fails here instead.
                if (!TryReadDatabaseOwnershipMarker(dbName, out ownershipMarker))
                {
                    errorMessage = FreshProvisioningCompletionFailed;

                    return false;
                }

                // Without a marker there is nothing left to finalize.
                if (ownershipMarker == null)
                    return true;

                // A blank documents path is rejected only once the marker shows there is still
                // work to do; an unmarked database has already returned.
                if (!IsWellFormedOwnershipToken(ownershipMarker) ||
                    string.IsNullOrWhiteSpace(documentsPath))
                {
                    errorMessage = FreshProvisioningCompletionFailed;

                    return false;
                }

                var validationDb =
                    new Dravobex.ContentCentral.BusinessObjects.DB();

                if (!validationDb.IsOurDatabase())
                {
                    errorMessage = FreshProvisioningCompletionFailed;

                    return false;
                }

                // This must not throw for seeding to start, so a schema that fails the version
                // check leaves the marker in place.
                validationDb.TestSQLSchemaVersion(
                    Dravobex.ContentCentral.BusinessObjects.DB
                        .EsDefaultConnectionString);

                var completionState =
                    new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection();
                string expectedCompletionState =
                    GetFreshCompletionStateValue(
                        ownershipMarker, includeDemoData);
                // A row can already exist only if a previous attempt committed its seeding
                // transaction and then failed in TryFinalizeFreshProvisioning.
                bool stateAlreadyLoaded =
                    completionState.LoadByPrimaryKey(
                        FreshProvisioningCompletionStateId);
                // Example: a run without demo data saved the Empty-mode value; calling the
                // demo-data overload afterwards finds a different string and fails instead of
                // seeding on top of it.
                if (stateAlreadyLoaded &&
                    !string.Equals(
                        completionState.XmlKeyValuePairs,
                        expectedCompletionState,
                        System.StringComparison.Ordinal))
                {
                    errorMessage = FreshProvisioningCompletionFailed;
                    return false;
                }

                if (!stateAlreadyLoaded)
                {
                    // Folder defaults, seeding and the completion row run inside one scope.
                    // Complete is reached only if all of them succeed; otherwise the scope is
                    // disposed without it.
                    using (var databaseTransaction =
                        new Dravobex.ContentCentral.BusinessObjects
                            .DatabaseTransactionScope())
                    {
                        string normalizedDocumentsPath =
                            EnsureMissingSystemFolderDefaults(documentsPath);

                        if (includeDemoData)
                        {
                            string provisioningError;
                            // Only the out string is checked here. Any non-empty text aborts
                            // before the completion row is written.
                            GenerateDemoData(
                                normalizedDocumentsPath,
                                out provisioningError);

                            bool hasError =
                                !string.IsNullOrEmpty(provisioningError);
                            if (hasError)
                                throw new System.ApplicationException(
                                    "Initial data generation failed.");
                        }
                        else
                        {
                            // Without demo data, only the security principals are ensured.
                            EnsureApplicationSecurityPrincipals(false);
                        }

                        // A new object is used for the insert, because the earlier one served only
                        // for the lookup that found no row.
                        completionState =
                            new Dravobex.ContentCentral.BusinessObjects
                                .XmlKeyedSection();
                        completionState.AddNew();
                        completionState.Id =
                            FreshProvisioningCompletionStateId;
                        completionState.XmlKeyValuePairs =
                            expectedCompletionState;
                        completionState.Save();

                        // Reaching this line means the seeding work and the completion row were
                        // both saved without error.
                        databaseTransaction.Complete();
                    }
                }

                // Removing the marker is the final fresh-database classifier.
                // It is not inside the provisioning transaction because
                // sp_dropextendedproperty cannot run from a user transaction.
                // If this step fails, the retained marker makes a later setup
                // classify the database as cleanup-required, not successful.
                if (!TryFinalizeFreshProvisioning(
                        dbName,
                        ownershipMarker,
                        expectedCompletionState,
                        includeDemoData))
                {
                    errorMessage = FreshProvisioningCompletionFailed;
                    return false;
                }

                return true;
            }
            catch (System.Exception)
            {
                errorMessage = FreshProvisioningCompletionFailed;
                return false;
            }
        }

        /// <summary>
        /// Fills only blank system-folder settings, deriving them from the parent of the documents
        /// path, then saves them and returns the effective Documents value. Example: with
        /// C:\Data\CC\Documents and nothing configured, Incoming becomes C:\Data\CC\Incoming and
        /// Indexes becomes C:\Data\CC\System\Indexes. Documents itself is stored as passed, not in
        /// its GetFullPath form, and an already configured Documents value wins and is returned.
        /// </summary>
        private static string EnsureMissingSystemFolderDefaults(
            string documentsPath)
        {
            string documents = System.IO.Path.GetFullPath(documentsPath);
            string baseFolder = System.IO.Path.GetDirectoryName(documents);
            // GetDirectoryName gives null for a root path such as C:\, which leaves no base folder
            // for the derived paths.
            if (string.IsNullOrWhiteSpace(baseFolder))
                throw new System.ArgumentException(
                    "The documents path has no parent.", "documentsPath");

            var settings = new Dravobex.ContentCentral.BusinessObjects
                .XmlKeyedSection.SystemFolders();

            // Do not overwrite values already supplied/configured by an
            // operator before the installer completes a retried run.
            if (string.IsNullOrWhiteSpace(settings.Documents))
                settings.Documents = documentsPath;
            if (string.IsNullOrWhiteSpace(settings.Incoming))
                settings.Incoming = System.IO.Path.Combine(
                    baseFolder, "Incoming");
            if (string.IsNullOrWhiteSpace(settings.PostScanQueue))
                settings.PostScanQueue = System.IO.Path.Combine(
                    baseFolder, "System\\CodingQueue");
            if (string.IsNullOrWhiteSpace(settings.DeletedContent))
                settings.DeletedContent = System.IO.Path.Combine(
                    baseFolder, "System\\DeletedContent");
            if (string.IsNullOrWhiteSpace(settings.Indexes))
                settings.Indexes = System.IO.Path.Combine(
                    baseFolder, "System\\Indexes");
            if (string.IsNullOrWhiteSpace(settings.Unprocessable))
                settings.Unprocessable = System.IO.Path.Combine(
                    baseFolder, "System\\Unprocessed");

            settings.SaveSettings();
            return settings.Documents;
        }

        /// <summary>
        /// Builds the exact string stored in the completion row and later matched ordinally, so the
        /// token appears exactly as it was read from the marker. Example: token t with demo data
        /// off gives &lt;FreshProvisioningComplete OwnershipToken="t" DataMode="Empty" /&gt;. A
        /// non-canonical token throws so that no state string is built from a malformed marker.
        /// </summary>
        private static string GetFreshCompletionStateValue(
            string ownershipToken, bool includeDemoData = true)
        {
            if (!IsWellFormedOwnershipToken(ownershipToken))
                throw new System.ArgumentException(
                    "Invalid ownership token.", "ownershipToken");

            // The data package is recorded in the completion state. Empty-mode
            // uses a distinct state, so attempting a demo-data finalization
            // against a database seeded without data (or vice versa) is
            // detected and rejected rather than silently mismatched.
            return includeDemoData
                ? "<FreshProvisioningComplete OwnershipToken=\"" +
                    ownershipToken + "\" />"
                : "<FreshProvisioningComplete OwnershipToken=\"" +
                    ownershipToken + "\" DataMode=\"Empty\" />";
        }

        /// <summary>
        /// Ends a fresh install by deleting the completion row and the marker in one server-side
        /// batch. Before connecting, it rebuilds the expected state string and returns false on a
        /// mismatch. In SQL, THROW 51030 fires if the marker no longer holds the token, 51031 if
        /// the row no longer matches, and 51032 if either survives the deletes. With XACT_ABORT ON,
        /// each THROW rolls back the transaction. Every failure returns false.
        /// </summary>
        private bool TryFinalizeFreshProvisioning(
            string dbName,
            string expectedOwnershipToken,
            string expectedCompletionState,
            bool includeDemoData = true)
        {
            if (!IsWellFormedOwnershipToken(expectedOwnershipToken) ||
                !string.Equals(
                    expectedCompletionState,
                    GetFreshCompletionStateValue(
                        expectedOwnershipToken, includeDemoData),
                    System.StringComparison.Ordinal))
                return false;

            try
            {
                var connectionBuilder =
                    new System.Data.SqlClient.SqlConnectionStringBuilder(
                        _connInfo.GetAdminLoginInfo(true).ConnectionString)
                    {
                        InitialCatalog = dbName
                    };

                using (var connection = new System.Data.SqlClient
                    .SqlConnection(connectionBuilder.ConnectionString))
                using (var command = connection.CreateCommand())
                {
                    // Verify the marker and the completion state, then remove
                    // both in one transaction.
                    command.CommandText =
                        "SET XACT_ABORT ON; " +
                        "BEGIN TRANSACTION; " +
                        "IF NOT EXISTS (" +
                        "SELECT 1 FROM sys.extended_properties " +
                        "WHERE class = 0 AND name = @markerName AND " +
                        "CONVERT(nvarchar(64), [value]) = @expected" +
                        ") THROW 51030, " +
                        "'Database ownership marker changed.', 1; " +

                        "IF NOT EXISTS (" +
                        "SELECT 1 FROM [dbo].[XmlKeyedSection] " +
                        "WHERE [Id] = @stateId AND " +
                        "[XmlKeyValuePairs] = @stateValue" +
                        ") THROW 51031, " +
                        "'Fresh provisioning state changed.', 1; " +

                        "DELETE FROM [dbo].[XmlKeyedSection] " +
                        "WHERE [Id] = @stateId AND " +
                        "[XmlKeyValuePairs] = @stateValue; " +

                        "EXEC sys.sp_dropextendedproperty @markerName; " +

                        "IF EXISTS (" +
                        "SELECT 1 FROM sys.extended_properties " +
                        "WHERE class = 0 AND name = @markerName" +
                        ") OR EXISTS (" +
                        "SELECT 1 FROM [dbo].[XmlKeyedSection] " +
                        "WHERE [Id] = @stateId" +
                        ") THROW 51032, " +
                        "'Fresh provisioning finalization failed.', 1; " +

                        "COMMIT TRANSACTION;";
                    command.Parameters.Add(
                        "@markerName",
                        System.Data.SqlDbType.NVarChar,
                        128).Value = DatabaseOwnershipMarkerName;
                    command.Parameters.Add(
                        "@stateId",
                        System.Data.SqlDbType.NVarChar,
                        50).Value = FreshProvisioningCompletionStateId;
                    command.Parameters.Add(
                        "@expected",
                        System.Data.SqlDbType.NVarChar,
                        64).Value = expectedOwnershipToken;
                    // A size of -1 declares nvarchar(max), so the whole state string is sent
                    // without a length limit.
                    command.Parameters.Add(
                        "@stateValue",
                        System.Data.SqlDbType.NVarChar,
                        -1).Value = expectedCompletionState;

                    connection.Open();
                    command.ExecuteNonQuery();
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }

		/// <summary>
		/// Ensures a SQL login and a database user exist for the configured application
		/// credentials, after confirming the database exists and passes the fingerprint and version
		/// checks. With integrated security it stops after validation and creates nothing. An
		/// existing login is left unchanged, and its configured password is proved by connecting
		/// with it. The user is passed to SqlAddUserToDbRoles before a final connection test. Any
		/// exception ends in UserProvisioningFailed.
		/// </summary>
		public bool GenerateUser(out string errorMessage)
		{
			errorMessage = "";

			try
			{
				string dbName = _connInfo.SqlDbName;

                if (string.IsNullOrWhiteSpace(dbName))
				{
                    errorMessage =
                        Dravobex.ContentCentral.ConfigurationManager.ResourceFiles
                            .LocalizedResources.SR_DbGenerator_DBNameBlank;

					return false;
				}

                if (!this.SqlTestAdmin(out errorMessage)) return false;

                Microsoft.SqlServer.Management.Smo.Server server =
                    new Microsoft.SqlServer.Management.Smo.Server(
                        new Microsoft.SqlServer.Management.Common.ServerConnection(
                            _connInfo.GetAdminLoginInfo(true)));

                Microsoft.SqlServer.Management.Common.SqlConnectionInfo
                    sqlConnectionInfo =
                    _connInfo.GetUserLoginInfo(true);

				Microsoft.SqlServer.Management.Smo.Database smoDB =
                    server.Databases[dbName];

                Dravobex.ContentCentral.BusinessObjects.DB db =
                    new Dravobex.ContentCentral.BusinessObjects.DB();

                // The SMO indexer yields null for an unknown database name, which is rejected the
                // same way as a foreign schema.
                if (smoDB == null || !db.IsOurDatabase())
                {
                    errorMessage = ExistingDatabaseRejected;

                    return false;
                }

                db.TestSQLSchemaVersion(
                    Dravobex.ContentCentral.BusinessObjects.DB
                        .EsDefaultConnectionString);

				// Integrated security needs no SQL login, so the method succeeds here without
				// creating anything.
				if (sqlConnectionInfo.UseIntegratedSecurity)
				{
					return true;
				}

				// The localized blank-name text thrown here is replaced by UserProvisioningFailed
				// in the catch.
				if (sqlConnectionInfo.UserName.Length < 1)
				{
                    throw new System.ApplicationException(
                        Dravobex.ContentCentral.ConfigurationManager.ResourceFiles
                            .LocalizedResources.SR_DbGenerator_GenerateUser_UserNameBlank);
				}

				if (!server.Logins.Contains(sqlConnectionInfo.UserName))
				{
                    Microsoft.SqlServer.Management.Smo.Login login =
                        new Microsoft.SqlServer.Management.Smo.Login();

					login.Parent = server;
					login.Name = sqlConnectionInfo.UserName;
					login.LoginType =
                        Microsoft.SqlServer.Management.Smo.LoginType.SqlLogin;
					// A new login gets the configured password, and the password policy is not
					// enforced for it.
					login.PasswordPolicyEnforced = false;
					login.Create(sqlConnectionInfo.Password);
				}
                else
				{
					Microsoft.SqlServer.Management.Smo.Login login =
						server.Logins[sqlConnectionInfo.UserName];

                    // The existing login's password is not reset. Connecting with the configured
                    // credentials confirms they work, and if they do not, the exception stops the
                    // method before any user is created.
                    db.TestSQLConnection(
                        sqlConnectionInfo.ConnectionString, false);
				}

				Microsoft.SqlServer.Management.Smo.User user = null;

                // The database user is given the same name as the login and mapped to it.
                if (!smoDB.Users.Contains(sqlConnectionInfo.UserName))
				{
                    user = new Microsoft.SqlServer.Management.Smo.User();
					user.Parent = smoDB;
					user.Name = sqlConnectionInfo.UserName;
					user.Login = sqlConnectionInfo.UserName;
					user.UserType =
                        Microsoft.SqlServer.Management.Smo.UserType.SqlUser;
					user.Create();
				}
                else
				{
					user = smoDB.Users[sqlConnectionInfo.UserName];
				}

				SqlAddUserToDbRoles(user);

                // End-to-end check as the application user after role assignment, passing true as
                // the second argument.
                db.TestSQLConnection(
                    sqlConnectionInfo.ConnectionString, true);

				return true;
			}
			catch (System.Exception)
			{
				errorMessage = UserProvisioningFailed;

				return false;
			}
		}
	}
}
