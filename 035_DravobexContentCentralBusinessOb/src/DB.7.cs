/*
 * Defines the immutable data types that report a schema update. They cover progress snapshots
 * taken while it runs, the final result with its outcome and derived severity, and details of a
 * failed repair step, which travel either on the result or inside a dedicated exception. It also
 * holds a descriptor for a long-running repair step, the outcome, severity and failure-kind enums,
 * and an exception carrying the application's and the database's schema versions. Every property
 * has a private setter, so values are fixed once a constructor returns.
 */
using System;
using System.Data.SqlClient;
using System.Web;



namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DB
	{
		/// <summary>
		/// Immutable progress snapshot of a schema update.
		/// </summary>
		public sealed class SchemaUpdateProgress
		{
			public int StartingVersion { get; private set; }
			public int CurrentVersion { get; private set; }
			public int TargetVersion { get; private set; }
			public int CompletedSteps { get; private set; }
			public int TotalSteps { get; private set; }
			public string Phase { get; private set; }
			/// <summary>
			/// Nullable so that a phase without a countable item total can leave both item fields
			/// null.
			/// </summary>
			public long? CompletedItems { get; private set; }
			public long? TotalItems { get; private set; }
			public DateTime ActivityUtc { get; private set; }
			public bool IsLongRunningRepair { get; private set; }

			/// <summary>
			/// Chains to the eight-argument constructor and only then sets the repair flag; callers
			/// using the eight-argument form get IsLongRunningRepair false.
			/// </summary>
			public SchemaUpdateProgress(
				int startingVersion,
				int currentVersion,
				int targetVersion,
				int completedSteps,
				int totalSteps,
				string phase,
				long? completedItems,
				long? totalItems,
				bool isLongRunningRepair)
				: this(
					startingVersion,
					currentVersion,
					targetVersion,
					completedSteps,
					totalSteps,
					phase,
					completedItems,
					totalItems)
			{
				IsLongRunningRepair = isLongRunningRepair;
			}

			public SchemaUpdateProgress(
				int startingVersion,
				int currentVersion,
				int targetVersion,
				int completedSteps,
				int totalSteps,
				string phase,
				long? completedItems,
				long? totalItems)
			{
				StartingVersion = startingVersion;
				CurrentVersion = currentVersion;
				TargetVersion = targetVersion;
				CompletedSteps = completedSteps;
				TotalSteps = totalSteps;
				Phase = phase;
				CompletedItems = completedItems;
				TotalItems = totalItems;
				// Stamped from the clock at construction rather than passed in, so each snapshot
				// records when it was created.
				ActivityUtc = DateTime.UtcNow;
			}
		}

		public sealed class SchemaUpdateResult
		{
			public SchemaUpdateOutcome Outcome { get; private set; }
			/// <summary>
			/// Nullable, so a result can be built when no starting version was read.
			/// </summary>
			public int? FromVersion { get; private set; }
			public int ToVersion { get; private set; }
			public string ErrorMessage { get; private set; }
			/// <summary>
			/// Stays null unless the five-argument constructor is used.
			/// </summary>
			public RepairStepFailure RepairStepFailure { get; private set; }

			public SchemaUpdateResult(SchemaUpdateOutcome outcome, int? fromVersion, int toVersion, string errorMessage)
			{
				Outcome = outcome;
				FromVersion = fromVersion;
				ToVersion = toVersion;
				ErrorMessage = errorMessage;
			}

			public SchemaUpdateResult(
				SchemaUpdateOutcome outcome,
				int? fromVersion,
				int toVersion,
				string errorMessage,
				RepairStepFailure repairStepFailure)
				: this(outcome, fromVersion, toVersion, errorMessage)
			{
				RepairStepFailure = repairStepFailure;
			}

			/// <summary>
			/// True for exactly the three outcomes that Severity maps to Information; every other
			/// outcome, including AdminConnectionFailed, is false.
			/// </summary>
			public bool IsSuccess
			{
				get
				{
					return Outcome == SchemaUpdateOutcome.Upgraded
						|| Outcome == SchemaUpdateOutcome.Repaired
						|| Outcome == SchemaUpdateOutcome.AlreadyCurrent;
				}
			}

			/// <summary>
			/// Classifies the migration outcome by severity.
			/// </summary>
			public SchemaUpdateSeverity Severity
			{
				get
				{
					// For example, DatabaseNotFound gives Warning. AdminConnectionFailed has no
					// case of its own, so it falls to default and gives Error, as does any integer
					// cast to the enum that matches no member.
					switch (Outcome) {
						case SchemaUpdateOutcome.Upgraded:
						case SchemaUpdateOutcome.Repaired:
						case SchemaUpdateOutcome.AlreadyCurrent:
							return SchemaUpdateSeverity.Information;

						case SchemaUpdateOutcome.DatabaseNotFound:
						case SchemaUpdateOutcome.NotContentCentralDatabase:
						case SchemaUpdateOutcome.DatabaseNewerThanApplication:
							return SchemaUpdateSeverity.Warning;

						case SchemaUpdateOutcome.UpgradeFailed:
						default:
							return SchemaUpdateSeverity.Error;
					}
				}
			}
		}

		/// <summary>
		/// Records which repair step failed, how it failed, the SQL error number and the time spent
		/// before failing.
		/// </summary>
		public sealed class RepairStepFailure
		{
			public RepairStepFailure(
				string stepName,
				RepairStepFailureKind kind,
				int sqlErrorNumber,
				TimeSpan elapsed)
			{
				StepName = stepName;
				Kind = kind;
				SqlErrorNumber = sqlErrorNumber;
				Elapsed = elapsed;
			}

			public string StepName { get; private set; }
			public RepairStepFailureKind Kind { get; private set; }
			public int SqlErrorNumber { get; private set; }
			public TimeSpan Elapsed { get; private set; }
		}

		/// <summary>
		/// Derives from InvalidOperationException, so handlers for that type also catch it, and the
		/// diagnostic sanitizer classifies it as OPERATION.
		/// </summary>
		public sealed class RepairStepFailedException : InvalidOperationException
		{
			public RepairStepFailedException(RepairStepFailure failure, Exception innerException)
				: base("A required database repair step did not complete.", innerException)
			{
				Failure = failure;
			}

			public RepairStepFailure Failure { get; private set; }
		}

		/// <summary>
		/// Stores a step name, its SQL body and a column name exactly as given, with no validation.
		/// </summary>
		internal sealed class LongRunningRepairStep
		{
			internal LongRunningRepairStep(string name, string body, string structuredSeekColumn)
			{
				Name = name;
				Body = body;
				StructuredSeekColumn = structuredSeekColumn;
			}

			internal string Name { get; private set; }
			internal string Body { get; private set; }
			internal string StructuredSeekColumn { get; private set; }
		}

		public enum RepairStepFailureKind
		{
			Failed = 0,
			TimedOut = 1,
			Blocked = 2
		}

		public enum SchemaUpdateOutcome
		{
			/// <summary>A forward migration completed successfully.</summary>
			Upgraded = 0,

			/// <summary>The schema version was already current and repair checks may have run.</summary>
			Repaired = 1,

			/// <summary>The schema and required repair checks were already current.</summary>
			AlreadyCurrent = 2,

			/// <summary>The administrator connection could not be established.</summary>
			AdminConnectionFailed = 3,

			/// <summary>The requested database was not found.</summary>
			DatabaseNotFound = 4,

			/// <summary>The database did not contain the expected schema-version table.</summary>
			NotContentCentralDatabase = 5,

			/// <summary>The installed database is newer than this application understands.</summary>
			DatabaseNewerThanApplication = 6,

			/// <summary>Schema discovery, migration, or repair failed after a database was selected.</summary>
			UpgradeFailed = 7
		}

		/// <summary>
		/// Numeric values rise with severity (Information 0, Warning 1, Error 2), so severities can
		/// be compared numerically.
		/// </summary>
		public enum SchemaUpdateSeverity
		{
			Information = 0,
			Warning = 1,
			Error = 2
		}

		public class SqlSchemaVersionException : System.ApplicationException
		{
			private int _appVersion;
			private int _sqlVersion;

			/// <summary>
			/// The Content Central Database Schema Version looked for by the application.
			/// </summary>
			public int AppVersion
			{
				get { return _appVersion; }
			}

			/// <summary>
			/// The Content Central Database Schema Version found in the database.
			/// </summary>
			public int SqlVersion
			{
				get { return _sqlVersion; }
			}

			/// <summary>
			/// Leaves the message at the base class default; the other overloads pass a message
			/// through.
			/// </summary>
			public SqlSchemaVersionException(int appVersion, int sqlVersion)
			{
				_appVersion = appVersion;
				_sqlVersion = sqlVersion;
			}
			public SqlSchemaVersionException(int appVersion, int sqlVersion, string message)
				: base(message)
			{
				_appVersion = appVersion;
				_sqlVersion = sqlVersion;
			}
			public SqlSchemaVersionException(int appVersion, int sqlVersion, string message, Exception innerException)
				: base(message, innerException)
			{
				_appVersion = appVersion;
				_sqlVersion = sqlVersion;
			}
			/// <summary>
			/// The two versions come from the explicit arguments; info and context go only to the
			/// base constructor.
			/// </summary>
			public SqlSchemaVersionException(int appVersion, int sqlVersion, System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
			{
				_appVersion = appVersion;
				_sqlVersion = sqlVersion;
			}
		}
	}
}
