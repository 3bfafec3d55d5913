/*
 * Runs the setup helper's Main through Host.Run and checks its exit codes and its console and
 * error text for the switches the installer passes. The database tests put a known
 * ConnectionInfo.xml in place with ConnectionInfoFile and a FakeConfigurationManager script whose
 * logged arguments show which Configuration Manager calls the helper made and in what order. The
 * IIS test writes its own applicationHost.config to a temporary file, and the last test writes a
 * .url shortcut to a temporary path; both delete their file afterwards.
 */
using System;
using System.IO;
using Xunit;

namespace SetupHelper.Tests
{
	/// <summary>The switches the installer runs, answered by the helper's own Main.</summary>
	public class CommandLineTests
	{
		[Fact]
		public void Only_the_first_switch_is_acted_on_and_unknown_switches_do_nothing()
		{
			string output, error;
			Assert.Equal(0, Host.Run(out output, out error, "-NoOp"));
			Assert.Equal(1, Host.Run(out output, out error, "-FailUnresolvedInstallFolder"));
			// With -NoOp first, the failing switch after it is never acted on, so the exit code is
			// 0.
			Assert.Equal(0, Host.Run(out output, out error, "-NoOp", "-FailUnresolvedInstallFolder"));
			Assert.Equal(0, Host.Run(out output, out error, "-NoSuchSwitch"));
			// Too few parameters set nothing, so nothing is attempted.
			Assert.Equal(0, Host.Run(out output, out error, "-GenerateDatabaseBound"));
		}

		[Fact]
		public void Transactional_product_commands_are_claimed_before_the_switch_parser_and_fail_closed()
		{
			string output, error;
			// These commands are matched by name, with or without a leading '/', ahead of the
			// switch parser, and too few or unparsable parameters give exit code 1 instead of
			// being ignored like an unknown switch.
			Assert.Equal(1, Host.Run(out output, out error, "ProveTransactionalBase", "too-few"));
			Assert.Equal(1, Host.Run(out output, out error, "/ValidateCachedTransactionalHelper", "not-a-version", "x"));
		}

		[Fact]
		public void The_IIS_site_is_resolved_from_a_given_applicationHost_config()
		{
			string file = Path.GetTempFileName();
			try
			{
				// Only the Intranet site holds /ContentCentral in ContentCentralApplicationPool,
				// so that site's name is the single line printed.
				File.WriteAllText(file, "<configuration><system.applicationHost><sites>" +
					"<site name=\"Default Web Site\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"C:\\inetpub\\wwwroot\" /></application></site>" +
					"<site name=\"Intranet\"><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"D:\\intranet\" /></application>" +
					"<application path=\"/ContentCentral\" applicationPool=\"ContentCentralApplicationPool\"><virtualDirectory path=\"/\" physicalPath=\"C:\\CC\" /></application></site>" +
					"</sites></system.applicationHost></configuration>");
				string output, error;
				Assert.Equal(0, Host.Run(out output, out error, "ResolveContentCentralIisSite", file));
				Assert.Equal("Intranet", output.Trim());

				// The same application in the product pool on two sites cannot be told apart.
				File.WriteAllText(file, File.ReadAllText(file).Replace("name=\"Default Web Site\"><application path=\"/\">",
					"name=\"Default Web Site\"><application path=\"/ContentCentral\" applicationPool=\"ContentCentralApplicationPool\" /><application path=\"/\">"));
				// After the edit both sites hold the pooled /ContentCentral application, and the
				// helper exits 1 with an error instead of picking one.
				Assert.Equal(1, Host.Run(out output, out error, "ResolveContentCentralIisSite", file));
				Assert.StartsWith("ERROR: the /ContentCentral application in ContentCentralApplicationPool exists on more than one IIS site", error);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void A_bound_database_generation_passes_the_ConnectionInfo_hash_and_reports_only_0_or_1()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			using (FakeConfigurationManager manager = new FakeConfigurationManager(0, 7))
			{
				string output, error;
				// The fake answers -GenerateDb with 7, and the helper reports that failure as 1.
				Assert.Equal(1, Host.Run(out output, out error, "-GenerateDatabaseBound", Host.Quoted(manager.Path_)));
				// The hash is the uppercase hex SHA-256 of ConnectionInfo.xml as the test wrote
				// it, passed so the generation is tied to that exact file.
				Assert.Equal(new[] { "-GenerateDb -ExpectedConnectionInfoSha256 " + Host.Sha256Of(Host.ConnectionInfoPath) }, manager.Calls);

				// Only the Configuration Manager executable itself is run, and only by its rooted path.
				Assert.Equal(1, Host.Run(out output, out error, "-GenerateDatabaseBound", "Dravobex.ContentCentral.ConfigurationManager.exe"));
				Assert.Single(manager.Calls);
			}
		}

		[Fact]
		public void A_database_update_needs_the_persisted_SQL_configuration()
		{
			// Passing null removes any ConnectionInfo.xml and writes none.
			using (new ConnectionInfoFile(null))
			using (FakeConfigurationManager manager = new FakeConfigurationManager(0, 0))
			{
				string output, error;
				Assert.Equal(1, Host.Run(out output, out error, "-UpdateDatabaseAndStartServices", Host.Quoted(manager.Path_)));
				Assert.Contains("Post-Search database update failed: the persisted SQL configuration is missing or unsafe.", error);
				// Without the SQL configuration no -UpdateDb call reaches the Configuration
				// Manager.
				Assert.DoesNotContain(manager.Calls, call => call.StartsWith("-UpdateDb", StringComparison.Ordinal));
			}
		}

		[Fact]
		public void A_failed_database_update_is_retried_once_bound_to_the_same_configuration_and_then_stops()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			using (FakeConfigurationManager manager = new FakeConfigurationManager(1, 0))
			{
				string output, error;
				// The fake exits 1 for every -UpdateDb, so both the first try and the single retry
				// fail.
				Assert.Equal(1, Host.Run(out output, out error, "-UpdateDatabaseAndStartServices", Host.Quoted(manager.Path_)));
				string update = "-UpdateDb -ExpectedConnectionInfoSha256 " + Host.Sha256Of(Host.ConnectionInfoPath);
				// The credential step runs first, then the update twice with the same hash, so the
				// retry is bound to the same file as the first try.
				Assert.Equal(new[] { "-ProtectSqlAdminCredential", update, update }, manager.Calls);
				Assert.Contains("Retrying once from its last completed step.", error);
				Assert.Contains("Post-Search database update did not complete.", error);
			}
		}

		[Fact]
		public void Only_a_local_portless_unaliased_DRAVOBEX_instance_with_SQL_logins_gets_SQL_authentication_normalized()
		{
			// Arguments are server, port, a flag and the authentication type; only a local
			// DRAVOBEX instance, given as "." or this machine's name in any case, with port 0, the
			// flag false, SQL logins and no protocol prefix gives true.
			Assert.True(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", @".\DRAVOBEX", 0, false, "SQL"));
			Assert.True(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", Environment.MachineName + @"\dravobex", 0, false, "SQL"));
			Assert.False(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", @".\DRAVOBEX", 1433, false, "SQL"));
			Assert.False(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", @".\DRAVOBEX", 0, true, "SQL"));
			Assert.False(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", @".\DRAVOBEX", 0, false, "Windows"));
			Assert.False(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", @"tcp:.\DRAVOBEX", 0, false, "SQL"));
			Assert.False(Host.Call<bool>("ShouldEnsureConfiguredLocalSqlAuthentication", @"db.example\DRAVOBEX", 0, false, "SQL"));
		}

		[Fact]
		public void The_login_shortcut_opens_the_login_page()
		{
			// A random file name in the temp folder keeps parallel runs from sharing the shortcut.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".url");
			try
			{
				string output, error;
				Assert.Equal(0, Host.Run(out output, out error, "-LoginSC", Host.Quoted(file)));
				Assert.Contains("URL=http://localhost/ContentCentral/Login.aspx", File.ReadAllText(file));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
