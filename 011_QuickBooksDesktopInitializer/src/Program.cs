/*
 * Console tool that either authorizes QuickBooks Desktop integrations or times a connection to one
 * that is already authorized. Main sets up the EntitySpaces provider and the SQL connection, reads
 * one switch and runs the schema check. Without a timing switch it walks each QuickBooks Desktop
 * integration that is not yet authorized and opens a connection to it, which starts QuickBooks'
 * permission prompt. With -timing it lists the authorized integrations, lets the user pick one,
 * then times how long it takes to open a connection, run a query and close the connection. Each
 * path builds its own QuickBooksDesktop objects from integration ids.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using Dravobex.NetExt.Text;
using System;
using System.Data.Common;

namespace QuickBooksDesktopInitializer
{
	public class Program
	{
		public static void Main(string[] args)
		{
			// The provider factory and SQL connection must be set up before any collection, DB or
			// QuickBooksDesktop object below loads data.
			EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();
			TheSystem.SetupSqlConnection();
			string usage = @"
Command Line Parameters

-d            - Show additional debug information
-timing       - Test connection timing for authorized integrations

** Examples **
QuickBooksDesktopInitializer -d
QuickBooksDesktopInitializer -timing
";

			bool debug = false;
			bool testTiming = false;

			// get command line parameters
			if(args.Length > 0)
			{
				var cl = new CommandLineParser(args);

				if(cl.CLPairs.Length > 0)
				{
					// Only the first switch is read, so "-d -timing" turns on debug only. An
					// unknown switch prints usage and then carries on with both flags false, which
					// runs authorization.
					switch(cl.CLPairs[0].sSwitch.ToLower())
					{
						case "d":
							debug = true;
							break;
						case "timing":
							testTiming = true;
							break;
						default:
							Console.WriteLine(usage);
							break;
					}
				}
				else
				{
					// Arguments with no switch pairs also fall through to authorization after
					// printing usage.
					Console.WriteLine(usage);
				}
			}

			// test connection to sql database
			if(!TestSqlSchema())
			{
				return;
			}

			// run timing test if requested
			if(testTiming)
			{
				RunConnectionTimingTest();
				return;
			}

			// Runs with no arguments, with -d, or with any unrecognised input.
			AuthorizeIntegrations(debug);
		}

		private static void AuthorizeIntegrations(bool debug)
		{
			// Declared outside the try blocks so the outer finally can close whichever instance
			// was created last.
			QuickBooksDesktop intApp = null;

			try
			{
				var apps = new IntegrationApplicationCollection();

				if(!apps.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksDesktop))
				{
					ShowMessageForExit("There are no QuickBooks Desktop integrations configured in Content Central. Please configure at least one by visiting the Integrations area in the Admin menu.");
					return;
				}

				foreach(var app in apps)
				{
					Console.WriteLine();
					intApp = new QuickBooksDesktop(app.Id.Value);

					// Integrations that are already authorized are skipped, so running the tool
					// again only retries the ones still pending.
					if(intApp.AuthorizationCompleted != null && intApp.AuthorizationCompleted.Value)
					{
						continue;
					}

					if(string.IsNullOrEmpty(intApp.CompanyFileLocation))
					{
						Console.WriteLine($"Integration Application {app.Id.Value.ToString()} lacks a QB Company Data File specification.");
						continue;
					}

					Console.WriteLine("Attempting authorization for: " + intApp.CompanyFileLocation);

					try
					{
						// NOTE: TestConnection calls OpenConnection which will handle the
						// authentication process and checks if we're properly authenticated to
						// perform a task.
						intApp.TestConnection();
						// Reached only when TestConnection did not throw.
						intApp.AuthorizationCompleted = true;
					}
					catch(Exception ex)
					{
						try
						{
							intApp?.CloseConnection();
							// Nulling the variable makes the inner finally's null-conditional call
							// skip a second close of a connection that has already failed.
							intApp = null;
						}
						catch {}

						string message = debug ? ex.ToString() : ex.Message;

						// Adds the certificate-preference hint only to errors that carry this
						// phrase.
						if(message.Contains("grant the permission again"))
						{
							message += "\r\n\r\nIf this error persists, and QuickBooks will not prompt for Integration Application permissions, it may be necessary to open the company file in QuickBooks manually and check the option to \"Notify the user before running any application whose certificate has expired.\" under Edit > Preferences > Company Preferences.  Once the application is authorized, change this setting back to its previous value.";
						}

						// Waits for a key before moving on to the next integration, so each
						// failure can be read in turn.
						ShowMessageForExit(message);
						continue;
					}
					finally
					{
						intApp?.CloseConnection();
					}
				}
			}
			catch(Exception ex)
			{
				// Errors outside the per-integration try, such as a failure to load the
				// collection, end the whole loop.
				ShowMessageForExit(debug ? ex.ToString() : ex.Message);
			}
			finally
			{
				intApp?.CloseConnection();
			}
       }

		private static void ShowMessageForExit(string message)
		{
			Console.WriteLine(message);
			Console.WriteLine(Environment.NewLine + "Press any key to exit...");
			// Blocks until a key is pressed so the console window stays open after the message.
			Console.ReadKey();
		}

		private static bool TestSqlSchema()
		{
			var schemaErrMsg = string.Empty;
			var db = new DB();
			db.TestSQLSchemaVersion(DB.EsDefaultConnectionString);
			// Returns true once TestSQLSchemaVersion finishes without throwing, so Main continues
			// on this path.
			return true;
		}

		private static void RunConnectionTimingTest()
		{
			Console.WriteLine("QuickBooks Desktop Connection Timing Test");
			Console.WriteLine("==========================================\n");

			// get all QuickBooks Desktop integrations
			var apps = new System.Collections.Generic.List<IntegrationApplication>();
			var appCollection = new IntegrationApplicationCollection();

			if(!appCollection.LoadByApplicationType(IntegrationApplication.ApplicationType.QuickBooksDesktop))
			{
				ShowMessageForExit("There are no QuickBooks Desktop integrations configured in Content Central.");
				return;
			}

			// filter only authorized integrations
			foreach(var app in appCollection)
			{
				// A QuickBooksDesktop instance is built only to read the AuthorizationCompleted
				// flag. No connection is opened here.
				var tempIntApp = new QuickBooksDesktop(app.Id.Value);
				if(tempIntApp.AuthorizationCompleted != null && tempIntApp.AuthorizationCompleted.Value)
				{
					apps.Add(app);
				}
			}

			if(apps.Count == 0)
			{
				ShowMessageForExit("No authorized QuickBooks Desktop integrations found. Please run the initializer without parameters to authorize integrations first.");
				return;
			}

			// display available authorized integrations
			Console.WriteLine("Available Authorized Integrations:");
			Console.WriteLine("-----------------------------------");
			// Width of the largest menu number. For 12 apps "12".Length is 2, so item 1 prints as
			// " 1." and lines up with "12.".
			var padWidth = apps.Count.ToString().Length;

			for(int i = 0; i < apps.Count; i++)
			{
				var app = apps[i];
				var menuIntApp = new QuickBooksDesktop(app.Id.Value);
				Console.WriteLine($"{(i + 1).ToString().PadLeft(padWidth)}. [{app.Id}] {menuIntApp.CompanyFileLocation}");
			}

			Console.Write($"\nSelect an integration (1-{apps.Count}) or 0 to exit: ");

			// Rejects non-numeric input and anything outside 0 to Count. For example, 3 apps
			// accept 0 to 3, and 4 prints "Invalid selection.".
			if(!int.TryParse(Console.ReadLine(), out int selection) || selection < 0 || selection > apps.Count)
			{
				ShowMessageForExit("Invalid selection.");
				return;
			}

			if(selection == 0)
			{
				Console.WriteLine("Exiting...");
				return;
			}

			// Menu numbers start at 1, so subtract one to get the list index.
			var selectedApp = apps[selection - 1];
			var qbApp = new QuickBooksDesktop(selectedApp.Id.Value);

			Console.WriteLine($"\nTesting integration: [{selectedApp.Id}] {qbApp.CompanyFileLocation}\n");

			QuickBooksDesktop intApp = null;
			var timings = new System.Collections.Generic.Dictionary<string, TimeSpan>();
			var overallStopwatch = new System.Diagnostics.Stopwatch();

			try
			{
				// Test 1: Create QuickBooksDesktop object
				var objCreateTimer = new System.Diagnostics.Stopwatch();
				objCreateTimer.Start();
				intApp = new QuickBooksDesktop(selectedApp.Id.Value);
				objCreateTimer.Stop();
				timings["Create QBD Instance"] = objCreateTimer.Elapsed;

				// Test 2: Open connection and session (TestConnection opens both)
				var openConnTimer = new System.Diagnostics.Stopwatch();
				// The overall stopwatch starts here, so "Total Time" covers open, query and close
				// but not the object creation timed above.
				overallStopwatch.Start();
				openConnTimer.Start();
				Console.WriteLine("Opening connection and session...");
				intApp.TestConnection();
				openConnTimer.Stop();
				timings["Open Connection & Session"] = openConnTimer.Elapsed;
				Console.WriteLine($"Connection opened successfully in {openConnTimer.Elapsed.TotalSeconds:F2} seconds");

				// Test 3: Try a simple query to test the connection
				var queryTimer = new System.Diagnostics.Stopwatch();
				queryTimer.Start();
				Console.WriteLine("Performing test query...");
				try
				{
					// Get a list of vendors (a simple read operation)
					var vendors = intApp.GetList("IVendorQuery", "Name", 5);
					queryTimer.Stop();
					timings["Test Query"] = queryTimer.Elapsed;
					
					if(vendors != null && vendors.Length > 0)
					{
						Console.WriteLine($"Test query successful - found {vendors.Length} vendor(s), first: {vendors[0]}");
					}
					else
					{
						Console.WriteLine("Test query successful - no vendors found");
					}
				}
				catch(Exception queryEx)
				{
					// A failed query is still timed and only logged as a warning, so the close
					// step is measured anyway.
					queryTimer.Stop();
					timings["Test Query"] = queryTimer.Elapsed;
					Console.WriteLine($"Test query warning: {queryEx.Message}");
				}

				// Test 4: Close connection and session
				var closeConnTimer = new System.Diagnostics.Stopwatch();
				closeConnTimer.Start();
				Console.WriteLine("Closing connection...");
				intApp.CloseConnection();
				closeConnTimer.Stop();
				overallStopwatch.Stop();
				timings["Close Connection"] = closeConnTimer.Elapsed;
				timings["Total Time"] = overallStopwatch.Elapsed;

				// Display results
				Console.WriteLine("\n===========================================");
				Console.WriteLine("Timing Results:");
				Console.WriteLine("===========================================");
				
				foreach(var timing in timings)
				{
					// Each key is left-aligned in 30 characters and each value right-aligned in 8
					// with three decimals, so 2.5 seconds prints as "   2.500".
					Console.WriteLine($"{timing.Key,-30}: {timing.Value.TotalSeconds,8:F3} seconds");
				}

				Console.WriteLine("===========================================");
				Console.WriteLine("Test completed successfully!");
			}
			catch(Exception ex)
			{
				// When any step throws, the timing table is not printed. Only the message and one
				// level of inner exception are shown.
				Console.WriteLine($"\nError during timing test: {ex.Message}");
				if(ex.InnerException != null)
				{
					Console.WriteLine($"Inner exception: {ex.InnerException.Message}");
				}
			}
			finally
			{
				try
				{
					// Closes again in case a step threw before the explicit close. Any error
					// raised while closing is ignored so the exit prompt below is still shown.
					intApp?.CloseConnection();
				}
				catch {}
			}

			ShowMessageForExit("\nTiming test complete.");
		}
	}
}
