using System.Collections.Generic;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using Xunit;

namespace Dravobex.ContentCentral.ConfigurationManager.Tests
{
	/// <summary>The headless switches the installer runs, answered by the program's own Main.</summary>
	public class CommandLineTests
	{
		/// <summary>
		/// Exit 1 with exactly one logged entry that names the switch and lists known switches.
		/// </summary>
		[Fact]
		public void An_unknown_switch_logs_the_help_text_and_fails()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				List<string> events;
				Assert.Equal(1, Host.Run(out events, "-NoSuchSwitch"));
				// Mono is never "user interactive", so the help goes to the event log instead of the dialog.
				string logged = Assert.Single(events);
				Assert.StartsWith("Unrecognised command-line switch 'NoSuchSwitch'.", logged);
				Assert.Contains("SetSqlInfo", logged);
				Assert.Contains("GenerateDemoData", logged);
			}
		}

		[Fact]
		public void Commands_are_refused_without_a_regular_ConnectionInfo_file()
		{
			List<string> events;
			// Without the file the command is refused as missing or unsafe. A directory at the
			// same path is refused as not a regular file.
			using (new ConnectionInfoFile(null))
			{
				Assert.Equal(1, Host.Run(out events, "-SetSqlAdmin", "-type", "Windows"));
				Assert.Equal(new[] { "Configuration command failed: persisted SQL configuration is missing or unsafe." }, events);
			}
			using (new ConnectionInfoFile(null))
			{
				// The finally block runs before ConnectionInfoFile.Dispose, so the directory is
				// gone when Dispose deletes the path.
				Directory.CreateDirectory(TheSystem.ConnectionInfoFilePath);
				try
				{
					Assert.Equal(1, Host.Run(out events, "-SetSqlInfo", "-server", "db", "-database", "cc", "-port", "0"));
					Assert.Equal(new[] { "Configuration command failed: persisted SQL configuration is not a regular file." }, events);
				}
				finally
				{
					Directory.Delete(TheSystem.ConnectionInfoFilePath);
				}
			}
		}

		/// <summary>
		/// Without -ExpectedConnectionInfoSha256 the update logs an invalid binding. With a hash
		/// other than the file's it exits 1 and logs nothing.
		/// </summary>
		[Fact]
		public void Database_commands_run_only_bound_to_the_ConnectionInfo_file()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				List<string> events;
				Assert.Equal(1, Host.Run(out events, "-UpdateDb"));
				Assert.Equal(new[] { "Database update failed: persisted SQL configuration binding is invalid." }, events);

				// A binding of another file stops before anything is tried.
				Assert.Equal(1, Host.Run(out events, "-GenerateDb", "-ExpectedConnectionInfoSha256", new string('0', 64)));
				Assert.Empty(events);
			}
		}

		/// <summary>
		/// Bound commands pass the file's real hash, and GenerateUser runs unbound. Each logs one
		/// event starting with its outcome. CompleteFreshProvisioningBound reports itself as
		/// CompleteFreshProvisioning.
		/// </summary>
		[Theory]
		[InlineData("UpdateDb", true, "UpdateDb: Outcome=Failed; The SQL administrator connection could not be established.")]
		[InlineData("GenerateDb", true, "GenerateDb: Outcome=Failed; The SQL administrator connection could not be established.")]
		[InlineData("GenerateUser", false, "GenerateUser: Outcome=Failed; The SQL administrator connection could not be established.")]
		[InlineData("VerifyDatabaseCompatibility", true, "VerifyDatabaseCompatibility: Outcome=Failed; Database is unavailable, foreign, or not current.")]
		[InlineData("CompleteFreshProvisioningBound", true, "CompleteFreshProvisioning: Outcome=Failed; Fresh Content Central initialization could not be completed.")]
		public void Database_jobs_stop_at_the_unreachable_SQL_Server_with_their_outcome(string command, bool bound, string outcome)
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				// Every command gets "-documents Documents". The hash switch is added only when
				// bound is true.
				List<string> args = new List<string> { "-" + command, "-documents", "Documents" };
				if (bound)
					args.AddRange(new[] { "-ExpectedConnectionInfoSha256", Host.Sha256OfConnectionInfo() });

				List<string> events;
				Assert.Equal(1, Host.Run(out events, args.ToArray()));
				Assert.StartsWith(outcome, Assert.Single(events));
			}
		}

		/// <summary>
		/// Exit 0 for a parseable date, an unparseable date and a missing ConnectionInfo file
		/// alike.
		/// </summary>
		[Fact]
		public void CheckMaintenance_does_not_halt_an_install_it_cannot_check()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				Assert.Equal(0, Host.Run("-CheckMaintenance", "-releaseDate", "2026-05-01"));
				Assert.Equal(0, Host.Run("-CheckMaintenance", "-releaseDate", "May 2026"));
			}
			using (new ConnectionInfoFile(null))
				Assert.Equal(0, Host.Run("-CheckMaintenance", "-releaseDate", "2026-05-01"));
		}

		/// <summary>
		/// Exit 2 for a missing or malformed key. A well-formed three-part token gets past
		/// validation and then exits 1 when installing it fails.
		/// </summary>
		[Fact]
		public void SetLicenseKey_installs_nothing_it_cannot_validate()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				List<string> events;
				Assert.Equal(2, Host.Run(out events, "-SetLicenseKey"));
				Assert.Contains("SetLicenseKey: Outcome=Failed; No license key supplied. Usage: -SetLicenseKey <jwt>", events);

				Assert.Equal(2, Host.Run(out events, "-SetLicenseKey", "not-a-token"));
				Assert.Contains("SetLicenseKey: Outcome=Failed; Supplied key is not a well-formed JWT (failed ValidateKey).", events);

				// A well-formed key still needs the database to accept it.
				Assert.Equal(1, Host.Run(out events, "-SetLicenseKey", "eyJhbGciOiJFUzI1NiJ9.eyJzdWIiOiJ4In0.c2ln"));
				Assert.Contains(events, e => e.StartsWith("SetLicenseKey: Outcome=Failed; InstallLicense returned false."));
			}
		}

		/// <summary>
		/// Both switches exit 0 even though SQL Server is unreachable.
		/// </summary>
		[Fact]
		public void Folder_root_switches_answer_success_even_when_the_database_is_unreachable()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				Assert.Equal(0, Host.Run("-SetDocumentRoot", "Documents"));
				// Without a path nothing is saved, and the answer is the same.
				Assert.Equal(0, Host.Run("-SetThumbnailRoot"));
			}
		}

		/// <summary>
		/// One argument and four arguments both exit 2. Three arguments pass the argument check and
		/// exit 1 with one setup-failure message.
		/// </summary>
		[Fact]
		public void ConfigureClaudeConnect_checks_its_arguments_then_the_database()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				List<string> events;
				Assert.Equal(2, Host.Run(out events, "-ConfigureClaudeConnect", "https://cc.example/ContentCentral/"));
				Assert.Equal(2, Host.Run(out events, "-ConfigureClaudeConnect", "https://cc.example/ContentCentral/", "http://127.0.0.1/ContentCentral/", "CCPool", "keep"));

				Assert.Equal(1, Host.Run(out events, "-ConfigureClaudeConnect", "https://cc.example/ContentCentral/", "http://127.0.0.1/ContentCentral/", "CCPool"));
				Assert.Equal(new[] { "Claude Connect server setup failed. Verify its service, database upgrade and IIS settings." }, events);
			}
		}

		[Fact]
		public void GenerateDemoData_reports_a_failure_in_its_log_beside_the_program()
		{
			// The log lives beside the program's assembly. It is deleted first so text from an
			// earlier run cannot satisfy the assertion.
			string log = Path.Combine(Path.GetDirectoryName(typeof(DbGenerator).Assembly.Location), "GenerateDemoData_error.log");
			File.Delete(log);
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				// Without -documents the command exits 1.
				Assert.Equal(1, Host.Run("-GenerateDemoData"));

				int exitCode = 0;
				// With -documents it exits 0, yet shows one modal box titled "Error".
				// AnsweringMessageBoxes closes modal forms every 200 ms so Main does not block.
				List<string> captions = Host.AnsweringMessageBoxes(() => exitCode = Host.Run("-GenerateDemoData", "-documents", "Demo"));
				Assert.Equal(0, exitCode);
				Assert.Equal(new[] { "Error" }, captions);
				Assert.Contains("GenerateDemoData failed:", File.ReadAllText(log));
				File.Delete(log);
			}
		}

		[Fact]
		public void A_pending_IIS_activation_needs_the_installer_helper()
		{
			// The pending-activation marker lives under the common application data folder.
			string marker = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData),
				"Dravobex Content Central Installer State", "ConfiguredIisActivation.pending");
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				// Without the marker there is nothing to activate, and the command exits 0.
				Assert.Equal(0, Host.Run("-CompletePendingConfiguredIisActivation"));

				Directory.CreateDirectory(Path.GetDirectoryName(marker));
				File.WriteAllText(marker, "");
				try
				{
					// SetupHelper.exe is not installed here.
					Assert.Equal(1, Host.Run("-CompletePendingConfiguredIisActivation"));
				}
				finally
				{
					// Removes the marker and its folder whether or not the assertion passed.
					File.Delete(marker);
					Directory.Delete(Path.GetDirectoryName(marker));
				}
			}
		}
	}
}
