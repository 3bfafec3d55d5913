/*
 * Tests DatabaseUpgradeServiceGuard against in-memory fakes and checks the failure texts from
 * DbGenerator.DescribeSchemaUpdateFailure. The guard disables services, stops running ones,
 * journals their original start modes, stops any that start again during the update, and restores
 * the modes afterwards. A journal left by an interrupted run takes precedence over the current
 * modes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Xunit;

namespace Dravobex.ContentCentral.ConfigurationManager.Tests
{
	/// <summary>What the database upgrade does around the schema update: the services guard and the outcome text.</summary>
	public class DatabaseUpgradeTests
	{
		/// <summary>
		/// A service counts as installed when it has a mode entry, and reading an unknown one
		/// throws. Changes are logged to Calls as "mode name mode" or "stop name". StopAndWait
		/// stops immediately and ignores the timeout.
		/// </summary>
		private sealed class Services : IDatabaseUpgradeServicePlatform
		{
			public readonly Dictionary<string, DatabaseUpgradeServiceStartMode> Modes = new Dictionary<string, DatabaseUpgradeServiceStartMode>();
			public readonly HashSet<string> Running = new HashSet<string>();
			public readonly List<string> Calls = new List<string>();

			public bool IsInstalled(string serviceName) { return Modes.ContainsKey(serviceName); }
			public bool IsRunning(string serviceName) { return Running.Contains(serviceName); }
			public DatabaseUpgradeServiceStartMode ReadStartMode(string serviceName) { return Modes[serviceName]; }
			public void SetStartMode(string serviceName, DatabaseUpgradeServiceStartMode mode) { Calls.Add("mode " + serviceName + " " + mode); Modes[serviceName] = mode; }
			public void StopAndWait(string serviceName, TimeSpan timeout) { Calls.Add("stop " + serviceName); Running.Remove(serviceName); }
		}

		/// <summary>
		/// Saved being null means there is no journal. Read and Write copy the dictionary, so the
		/// guard cannot change saved modes through a shared reference.
		/// </summary>
		private sealed class Journal : IDatabaseUpgradeServiceJournal
		{
			public IDictionary<string, DatabaseUpgradeServiceStartMode> Saved;
			public IDictionary<string, DatabaseUpgradeServiceStartMode> Read() { return Saved == null ? null : new Dictionary<string, DatabaseUpgradeServiceStartMode>(Saved); }
			public void Write(IDictionary<string, DatabaseUpgradeServiceStartMode> modes) { Saved = new Dictionary<string, DatabaseUpgradeServiceStartMode>(modes); }
			public void Delete() { Saved = null; }
		}

		[Fact]
		public void The_services_are_locked_out_for_the_update_and_get_their_start_modes_back()
		{
			Services services = new Services();
			// Health is installed but stopped; Workflow is installed and running.
			services.Modes["AdmCCHealthSvc"] = DatabaseUpgradeServiceStartMode.Automatic;
			services.Modes["AdmCCWorkflowSvc"] = DatabaseUpgradeServiceStartMode.AutomaticDelayed;
			services.Running.Add("AdmCCWorkflowSvc");
			Journal journal = new Journal();
			DatabaseUpgradeServiceGuard guard = new DatabaseUpgradeServiceGuard(services, journal);

			guard.Prepare(null);
			// Every service is disabled before any is stopped, and the journal keeps the modes to go back to.
			Assert.Equal(new[] { "mode AdmCCHealthSvc Disabled", "mode AdmCCWorkflowSvc Disabled", "stop AdmCCWorkflowSvc" }, services.Calls);
			// The journal keeps Workflow's original AutomaticDelayed.
			Assert.Equal(DatabaseUpgradeServiceStartMode.AutomaticDelayed, journal.Saved["AdmCCWorkflowSvc"]);

			// A service started during the update is stopped again and fails it.
			services.Running.Add("AdmCCHealthSvc");
			// ReassertQuiescence stops the restarted service and also throws, so Running is empty
			// afterwards.
			Assert.Throws<InvalidOperationException>(() => guard.ReassertQuiescence());
			Assert.Empty(services.Running);

			// Restoring puts back both original modes and deletes the journal.
			guard.RestoreAfterSuccessfulUpgrade(null);
			Assert.Equal(DatabaseUpgradeServiceStartMode.Automatic, services.Modes["AdmCCHealthSvc"]);
			Assert.Equal(DatabaseUpgradeServiceStartMode.AutomaticDelayed, services.Modes["AdmCCWorkflowSvc"]);
			Assert.Null(journal.Saved);
		}

		[Fact]
		public void A_journal_left_by_an_interrupted_update_keeps_the_original_modes()
		{
			Services services = new Services();
			services.Modes["AdmCCHealthSvc"] = DatabaseUpgradeServiceStartMode.Disabled;
			// The service is currently Disabled, and the journal from an interrupted update says
			// Manual.
			Journal journal = new Journal { Saved = new Dictionary<string, DatabaseUpgradeServiceStartMode> { { "AdmCCHealthSvc", DatabaseUpgradeServiceStartMode.Manual } } };
			DatabaseUpgradeServiceGuard guard = new DatabaseUpgradeServiceGuard(services, journal);

			guard.Prepare(null);
			// With an inherited journal, rolling back before the upgrade is refused.
			Assert.False(guard.CanRollBackBeforeUpgrade);
			Assert.Throws<InvalidOperationException>(() => guard.RollBackBeforeUpgrade(null));

			guard.RestoreAfterSuccessfulUpgrade(null);
			// The journaled Manual is restored, not the Disabled mode found at start.
			Assert.Equal(DatabaseUpgradeServiceStartMode.Manual, services.Modes["AdmCCHealthSvc"]);
		}

		[Fact]
		public void A_failed_schema_update_is_described_by_its_outcome()
		{
			// Each outcome maps to its own fixed text, and only the start is checked for the
			// not-Content-Central case.
			Assert.Equal("The SQL administrator connection could not be established. Review the installer and SQL Server logs.",
				DbGenerator.DescribeSchemaUpdateFailure(new DB.SchemaUpdateResult(DB.SchemaUpdateOutcome.AdminConnectionFailed, null, 350, null)));
			Assert.Equal("The configured database requires a newer Content Central installer.",
				DbGenerator.DescribeSchemaUpdateFailure(new DB.SchemaUpdateResult(DB.SchemaUpdateOutcome.DatabaseNewerThanApplication, 351, 350, null)));
			Assert.StartsWith("The configured database already exists but is not a current Content Central database.",
				DbGenerator.DescribeSchemaUpdateFailure(new DB.SchemaUpdateResult(DB.SchemaUpdateOutcome.NotContentCentralDatabase, null, 350, null)));

			// A timed-out repair step is described by its name and the command time limit. The
			// support code from the result's message ends the text.
			DB.SchemaUpdateResult timedOut = new DB.SchemaUpdateResult(DB.SchemaUpdateOutcome.UpgradeFailed, 349, 350,
				"Stopped. CCDB-SQL-FFFFFFFE", new DB.RepairStepFailure("search index", DB.RepairStepFailureKind.TimedOut, -2, TimeSpan.FromMinutes(3)));
			string text = DbGenerator.DescribeSchemaUpdateFailure(timedOut);
			Assert.StartsWith("The required database repair step \"search index\" reached the SQL command time limit after ", text);
			Assert.EndsWith(" Support code: CCDB-SQL-FFFFFFFE.", text);

			// A blocked step is described as waiting on a lock held by another session.
			DB.SchemaUpdateResult blocked = new DB.SchemaUpdateResult(DB.SchemaUpdateOutcome.UpgradeFailed, 349, 350,
				null, new DB.RepairStepFailure("search index", DB.RepairStepFailureKind.Blocked, 1222, TimeSpan.FromSeconds(30)));
			Assert.Contains("waited too long for a lock held by another database session", DbGenerator.DescribeSchemaUpdateFailure(blocked));
		}
	}
}
