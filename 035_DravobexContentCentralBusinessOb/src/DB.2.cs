/*
 * Upgrades the SQL database schema by running embedded versioned migration scripts one version at
 * a time, then reconciles the physical schema, and reports progress through an optional callback.
 * UpdateDatabaseSchema first checks the connection string, connectivity, that the database exists
 * and is recognised, and its recorded version, and turns those checked failures into a
 * SchemaUpdateResult. It then calls UpdateSqlSchemaAndRepair. That method runs script v(N+1).sql
 * for each recorded version N, confirms the recorded version advanced, and afterwards schedules
 * catalog update commands when certain versions were crossed. SQL messages with the CC_PROGRESS|
 * prefix are parsed into a phase and item counts, and every report passes through one
 * ReportSchemaProgress overload that catches callback exceptions.
 */
#pragma warning disable 1591

using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;

namespace            Dravobex.ContentCentral.BusinessObjects
{
	#region DB

	public partial class DB
	{
		/// <summary>
		/// Returns whether RepairPhysicalSchema applied any repair, and throws when a script for
		/// the next version is missing or a script does not advance the recorded version.
		/// </summary>
		private bool UpdateSqlSchemaAndRepair(Action<SchemaUpdateProgress> reportProgress)
		{
			var connectionString = EsDefaultConnectionString;
			var dbSchemaVersion = DBDAL.ReadDBSchemaVersion(connectionString);
			int startingVersion = dbSchemaVersion;
			// Clamped at zero so a database already at or past schemaVersion reports zero steps;
			// for example, recorded 40 and target 45 gives 5 steps.
			int totalSteps = Math.Max(0, schemaVersion - startingVersion);
			ReportSchemaProgress(
				reportProgress,
				startingVersion,
				dbSchemaVersion,
				0,
				totalSteps,
				"Preparing database upgrade");

			bool requiresAccessPathRebuild = false;
			bool requiresCoveringIndexRebuild = false;
			var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
			// Sorts by the number between the last "v" and the last ".", so
			// "...SQLScripts.v37.sql" sorts as 37; int.Parse throws if a matching resource name
			// has no number there.
			var scriptResources = currentAssembly.GetManifestResourceNames()
				.Where(sqls => sqls.StartsWith("Dravobex.ContentCentral.BusinessObjects.SQLScripts.v"))
				.OrderBy(sqls => int.Parse(sqls.Substring(sqls.LastIndexOf("v") + 1,
				         sqls.LastIndexOf(".") - 1 - sqls.LastIndexOf("v"))));
			// The flags depend on the version before the script runs, so crossing 36 to 37 asks
			// for both rebuilds, while crossing from 47 or 52 asks only for the access path
			// rebuild.
			while (dbSchemaVersion < schemaVersion) {
                // Detect schema changes that require a one-time full catalog
                // rebuild after the migration chain finishes.
                if (dbSchemaVersion == 36) {
                    requiresAccessPathRebuild = true;
                    requiresCoveringIndexRebuild = true;
                }
                else if (dbSchemaVersion == 47 || dbSchemaVersion == 52) {
                    requiresAccessPathRebuild = true;
                }

				// Looks up the next script by suffix, so version 9 searches for a name ending in
				// "v10.sql"; when nothing matches, FirstOrDefault gives null and the upgrade stops
				// with an exception.
				string migrationScriptName = scriptResources
					.Where(script => script.EndsWith("v" + (dbSchemaVersion + 1).ToString() + ".sql"))
					.FirstOrDefault();
				if (string.IsNullOrEmpty(migrationScriptName)) {
					throw new ApplicationException(string.Format(
						"The database migration from v{0} to v{1} is missing.",
						dbSchemaVersion,
						dbSchemaVersion + 1));
				}

				// Completed steps are counted from the starting version, so going from 40 to 41
				// after starting at 40 reports 0 of the total.
				ReportSchemaProgress(
					reportProgress,
					startingVersion,
					dbSchemaVersion,
					dbSchemaVersion - startingVersion,
					totalSteps,
					string.Format("Updating database from version {0} to {1}", dbSchemaVersion, dbSchemaVersion + 1));

				// The whole script is read into memory and handed to SQLHelper.ExecuteBatch, whose
				// messages are forwarded to ReportSqlMigrationProgress together with the version
				// being migrated.
				var migrationScriptText = new System.IO.StreamReader(
					currentAssembly.GetManifestResourceStream(migrationScriptName)).ReadToEnd();
				SQLHelper.ExecuteBatch(
					connectionString,
					migrationScriptText,
					message => ReportSqlMigrationProgress(
						reportProgress,
						startingVersion,
						dbSchemaVersion,
						totalSteps,
						message));
                // After the v304 script has run, an extra code-driven migration step follows, and
                // its phases are reported at the same step count.
                if (dbSchemaVersion == 303) {
                    Action<string> reportV304Phase = phase =>
                        ReportSchemaProgress(
                            reportProgress,
                            startingVersion,
                            dbSchemaVersion,
                            dbSchemaVersion - startingVersion,
                            totalSteps,
                            phase);
                    reportV304Phase("Preparing the FIPS encryption migration");
                    PerformV303ToV304Migration(connectionString, reportV304Phase);
                }
                // The script itself must record the new version; rereading it makes sure a script
                // that ran without updating the stored version stops the chain before the next
                // script is applied.
                int migratedVersion = DBDAL.ReadDBSchemaVersion(connectionString);
                if (migratedVersion <= dbSchemaVersion) {
                    throw new ApplicationException(string.Format(
                        "Schema migration to v{0} ran but the database is still recorded at v{1}. " +
                        "Aborting the upgrade so it can be safely re-run from the last fully-applied version.",
                        dbSchemaVersion + 1,
                        migratedVersion));
                }

                // Math.Min keeps the reported completed steps from exceeding totalSteps even if
                // the recorded version jumped further.
                ReportSchemaProgress(
                    reportProgress,
                    startingVersion,
                    migratedVersion,
                    Math.Min(totalSteps, migratedVersion - startingVersion),
                    totalSteps,
                    string.Format("Database version {0} complete", migratedVersion));

                dbSchemaVersion++;
            }

            // Runs once after the whole chain; for example, going from 45 to 60 crosses 47 and 52
            // only, so accessPathOnlyChangeRequired is true for every catalog.
            if (requiresAccessPathRebuild || requiresCoveringIndexRebuild) {
                ReportSchemaProgress(
                    reportProgress,
                    startingVersion,
                    schemaVersion,
                    totalSteps,
                    totalSteps,
                    "Scheduling catalog refresh work");

                CatalogCollection catalogs = new CatalogCollection();
                catalogs.LoadAll();
                bool accessPathOnlyChangeRequired =
                    requiresAccessPathRebuild &&
                    !requiresCoveringIndexRebuild;

                foreach (Catalog catalog in catalogs)
                {
                    ServiceCommand.CreateCatalogUpdateCommands(
                        catalog,
                        false,
                        requiresAccessPathRebuild,
                        accessPathOnlyChangeRequired,
                        requiresCoveringIndexRebuild);
                }
            }

			ReportSchemaProgress(
				reportProgress,
				startingVersion,
				schemaVersion,
				totalSteps,
				totalSteps,
				"Verifying required physical database schema");
			// Runs even when no script ran, so a current database is still checked; its phases are
			// reported with the long-running-repair flag set to true.
			bool accessPathRepairApplied = RepairPhysicalSchema(
					connectionString,
					phase => ReportSchemaProgress(
						reportProgress,
						startingVersion,
						schemaVersion,
						totalSteps,
						totalSteps,
						phase,
						null,
						null,
						true));

			ReportSchemaProgress(
				reportProgress,
				startingVersion,
				schemaVersion,
				totalSteps,
				totalSteps,
				"Database upgrade complete");

			return accessPathRepairApplied;
		}

		/// <summary>
		/// Messages that do not match the progress format are dropped, and nothing is parsed when
		/// there is no callback.
		/// </summary>
		private void ReportSqlMigrationProgress(
			Action<SchemaUpdateProgress> reportProgress,
			int startingVersion,
			int currentVersion,
			int totalSteps,
			string message)
		{
			if (reportProgress == null) {
				return;
			}

			string phase;
			long? completedItems;
			long? totalItems;
			if (!TryParseSqlMigrationProgressMessage(
				message,
				out phase,
				out completedItems,
				out totalItems)) {
				return;
			}

			ReportSchemaProgress(
				reportProgress,
				startingVersion,
				currentVersion,
				currentVersion - startingVersion,
				totalSteps,
				phase,
				completedItems,
				totalItems);
		}

		/// <summary>
		/// Expects "CC_PROGRESS|phase|completed|total"; for example, "CC_PROGRESS|Rebuilding
		/// index|30|120" gives that phase with 30 of 120. It returns true whenever the prefix
		/// matches, even if the counts are missing or invalid.
		/// </summary>
		internal static bool TryParseSqlMigrationProgressMessage(
			string message,
			out string phase,
			out long? completedItems,
			out long? totalItems)
		{
			phase = "Updating database";
			completedItems = null;
			totalItems = null;
			if (String.IsNullOrEmpty(message) ||
			    !message.StartsWith("CC_PROGRESS|", StringComparison.Ordinal)) {
				return false;
			}

			string[] parts = message.Split(new char[] { '|' });
			if (parts.Length > 1) {
				// Control characters become spaces before trimming, and the phase is cut to 240
				// characters; an empty result keeps the default "Updating database".
				char[] characters = (parts[1] ?? string.Empty).ToCharArray();
				for (int index = 0; index < characters.Length; index++) {
					if (char.IsControl(characters[index])) {
						characters[index] = ' ';
					}
				}
				string candidatePhase = new string(characters).Trim();
				if (candidatePhase.Length > 240) {
					candidatePhase = candidatePhase.Substring(0, 240);
				}
				if (!string.IsNullOrEmpty(candidatePhase)) {
					phase = candidatePhase;
				}
			}

			long parsedCompletedItems;
			long parsedTotalItems;
			// Counts are set only when both parse as invariant-culture integers, completed is at
			// least 0 and total is above 0; completed is capped at total, so "150|120" becomes 120
			// of 120.
			if (parts.Length > 3 &&
			    long.TryParse(
					parts[2],
					System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture,
					out parsedCompletedItems) &&
			    long.TryParse(
					parts[3],
					System.Globalization.NumberStyles.Integer,
					System.Globalization.CultureInfo.InvariantCulture,
					out parsedTotalItems) &&
			    parsedCompletedItems >= 0 &&
			    parsedTotalItems > 0) {
				completedItems = Math.Min(parsedCompletedItems, parsedTotalItems);
				totalItems = parsedTotalItems;
			}
			return true;
		}

		/// <summary>
		/// Reports with no item counts and with the long-running-repair flag false.
		/// </summary>
		private void ReportSchemaProgress(
			Action<SchemaUpdateProgress> reportProgress,
			int startingVersion,
			int currentVersion,
			int completedSteps,
			int totalSteps,
			string phase)
		{
			ReportSchemaProgress(
				reportProgress,
				startingVersion,
				currentVersion,
				completedSteps,
				totalSteps,
				phase,
				null,
				null);
		}

		/// <summary>
		/// Passes the item counts through with the long-running-repair flag false.
		/// </summary>
		private void ReportSchemaProgress(
			Action<SchemaUpdateProgress> reportProgress,
			int startingVersion,
			int currentVersion,
			int completedSteps,
			int totalSteps,
			string phase,
			long? completedItems,
			long? totalItems)
		{
			ReportSchemaProgress(
				reportProgress,
				startingVersion,
				currentVersion,
				completedSteps,
				totalSteps,
				phase,
				completedItems,
				totalItems,
				false);
		}

		/// <summary>
		/// All progress reports end here: a null callback is a no-op, negative completed steps are
		/// raised to 0, and a throwing callback is logged to Trace as a support code so the upgrade
		/// goes on.
		/// </summary>
		private void ReportSchemaProgress(
			Action<SchemaUpdateProgress> reportProgress,
			int startingVersion,
			int currentVersion,
			int completedSteps,
			int totalSteps,
			string phase,
			long? completedItems,
			long? totalItems,
			bool isLongRunningRepair)
		{
			if (reportProgress == null) {
				return;
			}

			try {
				reportProgress(new SchemaUpdateProgress(
					startingVersion,
					currentVersion,
					schemaVersion,
					Math.Max(0, completedSteps),
					totalSteps,
					phase,
					completedItems,
					totalItems,
					isLongRunningRepair));
			}
			catch (Exception ex) {
				Trace.WriteLine("Database schema progress callback failed: " +
					DatabaseMigrationDiagnosticSanitizer.CreateSupportCode(ex));
			}
		}

		/// <summary>
		/// Runs the same upgrade with no progress reporting.
		/// </summary>
		public SchemaUpdateResult UpdateDatabaseSchema()
		{
			return UpdateDatabaseSchema(null);
		}
		
		/// <summary>
		/// The checks run in order and return at the first failure, leaving the database version
		/// null until it has been read. A database at the application version still goes through
		/// UpdateSqlSchemaAndRepair, so the physical repair can run.
		/// </summary>
		public SchemaUpdateResult UpdateDatabaseSchema(Action<SchemaUpdateProgress> reportProgress)
		{
			var connectionString = EsDefaultConnectionString;
			var appVersion = SchemaVersion;

			// Extract database name from connection string
			string databaseName;
			try {
				// A malformed connection string throws ArgumentException here, which is reported
				// as an admin connection failure.
				databaseName = (new SqlConnectionStringBuilder(connectionString)).InitialCatalog;
			}
			catch (ArgumentException e) {
				return new SchemaUpdateResult(
					SchemaUpdateOutcome.AdminConnectionFailed,
					null,
					appVersion,
					DatabaseMigrationDiagnosticSanitizer.CreateOperatorMessage(e));
			}

			// Test admin connection
			try {
				TestSQLConnection(connectionString, false);
			}
			catch (SqlException e) {
				return new SchemaUpdateResult(
					SchemaUpdateOutcome.AdminConnectionFailed,
					null,
					appVersion,
					DatabaseMigrationDiagnosticSanitizer.CreateOperatorMessage(e));
			}

			// Verify target database exists
			try {
				if (!DatabaseExists(connectionString, databaseName)) {
					return new SchemaUpdateResult(
						SchemaUpdateOutcome.DatabaseNotFound,
						null,
						appVersion,
						string.Format("Database '{0}' was not found on the server.", databaseName));
				}
			}
			catch (SqlException e) {
				return new SchemaUpdateResult(
					SchemaUpdateOutcome.AdminConnectionFailed,
					null,
					appVersion,
					DatabaseMigrationDiagnosticSanitizer.CreateOperatorMessage(e));
			}

			// Verify this is a Content Central database
			try {
				if (!IsOurDatabase()) {
					return new SchemaUpdateResult(
						SchemaUpdateOutcome.NotContentCentralDatabase,
						null,
						appVersion,
						"Target database is not a Content Central database (admLOAValidation table not found).");
				}
			}
			catch (SqlException e) {
				return new SchemaUpdateResult(
					SchemaUpdateOutcome.NotContentCentralDatabase,
					null,
					appVersion,
					DatabaseMigrationDiagnosticSanitizer.CreateOperatorMessage(e));
			}

			// Read current database schema version
			int dbVersion;
			try {
				// Any exception while reading the version is treated as meaning this is not a
				// Content Central database.
				dbVersion = DBDAL.ReadDBSchemaVersion(connectionString);
			}
			catch (Exception e) {
				return new SchemaUpdateResult(
					SchemaUpdateOutcome.NotContentCentralDatabase,
					null,
					appVersion,
					DatabaseMigrationDiagnosticSanitizer.CreateOperatorMessage(e));
			}

			// Check for downgrade scenario
			if (dbVersion > appVersion) {
				// A database recorded at a newer version than the application is refused and
				// nothing is run against it.
				return new SchemaUpdateResult(
					SchemaUpdateOutcome.DatabaseNewerThanApplication,
					dbVersion,
					appVersion,
					string.Format(
						"Database schema version ({0}) is newer than this application supports ({1}). Cannot downgrade.",
						dbVersion,
						appVersion));
			}

			try {
				// The outcome is Upgraded whenever the database started behind; otherwise it is
				// Repaired or AlreadyCurrent depending on whether a repair was applied. Any
				// exception becomes UpgradeFailed with the version read before the upgrade.
				bool accessPathRepairApplied = UpdateSqlSchemaAndRepair(reportProgress);
				return new SchemaUpdateResult(
					dbVersion < appVersion
						? SchemaUpdateOutcome.Upgraded
						: (accessPathRepairApplied
							? SchemaUpdateOutcome.Repaired
							: SchemaUpdateOutcome.AlreadyCurrent),
					dbVersion,
					appVersion,
					null);
			}
			catch (Exception e) {
				return CreateUpgradeFailedResult(e, dbVersion, appVersion);
			}
		}

		/// <summary>
		/// Attaches the repair failure details only when the exception is a
		/// RepairStepFailedException; any other exception gets null.
		/// </summary>
		internal static SchemaUpdateResult CreateUpgradeFailedResult(Exception exception, int dbVersion, int appVersion) {
			var repair = exception as RepairStepFailedException;
			return new SchemaUpdateResult(
				SchemaUpdateOutcome.UpgradeFailed,
				dbVersion,
				appVersion,
				DatabaseMigrationDiagnosticSanitizer.CreateOperatorMessage(exception),
				repair == null ? null : repair.Failure);
		}

		/// <summary>
		/// Same repair with no long-running progress reporting.
		/// </summary>
		private static bool RepairAndVerifyPhysicalSchemaInvariants(string connectionString) {
			return RepairPhysicalSchema(connectionString, null);
		}

		// Physical-schema reconciliation after migration execution:
		// transaction-safe invariants first, then the long-running
		// maintenance steps.
		private static bool RepairPhysicalSchema(
			string connectionString,
			Action<string> reportLongRunningWork) {
			// Every step in DocumentFieldAccessPathRepairSteps runs even after an earlier one
			// returns true, and the result is true if the transaction-safe pass or any step
			// applied a repair.
			bool transactionSafeRepairApplied =
				RepairAndVerifySingleTransactionInvariants(connectionString);

			foreach (LongRunningRepairStep step in DocumentFieldAccessPathRepairSteps) {
				if (RunLongRunningRepairStep(
					connectionString,
					step,
					LongRunningRepairCommandTimeoutSeconds,
					LongRunningRepairLockTimeoutMilliseconds,
					reportLongRunningWork)) {
					transactionSafeRepairApplied = true;
				}
			}

			return transactionSafeRepairApplied;
		}
	}

	#endregion DB
}
