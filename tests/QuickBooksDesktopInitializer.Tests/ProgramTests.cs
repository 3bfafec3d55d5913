/*
 * Drives the QuickBooks Desktop initializer's Program methods through Host.Run with scripted
 * console input, each test first installing FakeDatabase and only then adding integration rows
 * through Integration, so the rows land in that fresh store. QuickBooks Desktop is absent here, so
 * every flow that tries to open a session ends with the platform's not-supported message, and the
 * tests check how far each flow gets before that and what it prints. The first test instead points
 * ConnectionInfo.xml at an unreachable SQL server, so Main ends in a SqlException whatever switch
 * it is given.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using Dravobex.ContentCentral.BusinessObjects.Tests;
using Xunit;

namespace QuickBooksDesktopInitializer.Tests
{
	public class ProgramTests
	{
		/// <summary>QuickBooks Desktop is not installed here: opening its session manager fails as the platform reports it.</summary>
		private static readonly string QuickBooksAbsent = new PlatformNotSupportedException().Message;

		/// <summary>
		/// Adds one integration row and returns its id; a null company file leaves the location
		/// unset and false leaves authorization unset, so the three combinations used here give a
		/// pending, a done and a file-less integration.
		/// </summary>
		private static Guid Integration(string companyFile, bool authorized)
		{
			Guid id = QuickBooksDesktop.AddNewAndReturnId();
			QuickBooksDesktop settings = new QuickBooksDesktop(id);
			if (companyFile != null)
				settings.CompanyFileLocation = companyFile;
			if (authorized)
				settings.AuthorizationCompleted = true;
			return id;
		}

		[Fact]
		public void An_unknown_switch_prints_the_usage_and_the_run_still_stops_at_the_unreachable_database()
		{
			using (new ConnectionInfoFile(Host.UnreachableSqlServer))
			{
				Exception thrown;
				// The cast makes the string array the single args argument of Main instead of
				// being spread over the params array.
				string output = Host.Run("Main", "", out thrown, (object)new[] { "-nosuch" });
				Assert.Contains("-timing       - Test connection timing for authorized integrations", output);
				Assert.IsType<SqlException>(thrown);

				// A known switch such as -d runs without the usage text, yet the run still stops
				// at the same database check.
				output = Host.Run("Main", "", out thrown, (object)new[] { "-d" });
				Assert.DoesNotContain("Command Line Parameters", output);
				Assert.IsType<SqlException>(thrown);
			}
		}

		[Fact]
		public void Each_pending_company_file_is_asked_for_authorization_and_stays_pending_while_QuickBooks_is_absent()
		{
			FakeDatabase.Install();
			Guid pending = Integration("/srv/books/Pending.qbw", false);
			Integration("/srv/books/Done.qbw", true);
			Guid withoutFile = Integration(null, false);

			string output = Host.Run("AuthorizeIntegrations", "", false);

			// Only the integration that has a company file and is not yet authorized is attempted;
			// the authorized one and the file-less one print no such line.
			Assert.Equal(new[] { "Attempting authorization for: /srv/books/Pending.qbw" },
				output.Split('\n').Select(line => line.Trim()).Where(line => line.StartsWith("Attempting")));
			Assert.Contains(QuickBooksAbsent + Environment.NewLine + Environment.NewLine + "Press any key to exit...", output);
			Assert.Contains($"Integration Application {withoutFile} lacks a QB Company Data File specification.", output);
			// A failed attempt must leave the pending row unauthorized.
			Assert.NotEqual(true, new QuickBooksDesktop(pending).AuthorizationCompleted);
		}

		[Fact]
		public void The_timing_test_times_the_chosen_authorized_integration_until_QuickBooks_is_found_absent()
		{
			FakeDatabase.Install();
			Integration("/srv/books/Pending.qbw", false);
			Guid authorized = Integration("/srv/books/Done.qbw", true);

			// The input "1\n" picks the first and only entry of the menu, which lists authorized
			// integrations alone.
			string output = Host.Run("RunConnectionTimingTest", "1\n");

			Assert.Contains($"1. [{authorized}] /srv/books/Done.qbw", output);
			Assert.DoesNotContain("Pending.qbw", output);
			Assert.Contains("Opening connection and session...", output);
			Assert.Contains("Error during timing test: " + QuickBooksAbsent, output);
			Assert.DoesNotContain("Timing Results:", output);
			Assert.Contains("Timing test complete.", output);
		}

		[Fact]
		public void The_timing_menu_accepts_only_zero_to_the_number_of_authorized_integrations()
		{
			FakeDatabase.Install();
			Integration("/srv/books/Pending.qbw", false);
			Assert.Contains("No authorized QuickBooks Desktop integrations found.", Host.Run("RunConnectionTimingTest", ""));

			Integration("/srv/books/Done.qbw", true);
			// With one authorized integration the prompt shows the range 1-1, so 2, -1 and a
			// non-number are each refused.
			Assert.Contains("Select an integration (1-1) or 0 to exit: ", Host.Run("RunConnectionTimingTest", "2\n"));
			foreach (string refused in new[] { "2\n", "-1\n", "one\n" })
				Assert.Contains("Invalid selection.", Host.Run("RunConnectionTimingTest", refused));

			// Choosing 0 leaves before any connection is opened.
			string output = Host.Run("RunConnectionTimingTest", "0\n");
			Assert.Contains("Exiting...", output);
			Assert.DoesNotContain("Opening connection", output);
		}
	}
}
