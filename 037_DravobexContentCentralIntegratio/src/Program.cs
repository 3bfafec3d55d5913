using System;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using Dravobex.NetExt.Text;
using Dravobex.NetExt.ServiceProcess;
using EntitySpaces.LoaderMT;
using Dravobex.ContentCentral.BusinessObjects;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.IntegrationService
{
    /// <summary>
    /// Entry point for the service, its install and uninstall switches, the Sage 50 authorisation
    /// run and a standalone debug mode.
    /// </summary>
    static class Program
    {
        private static IntegrationService? _integrationServiceStandaloneDebug;

        /// <summary>
        /// Main entry point for the IntegrationService executable.
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            #region Handle Command-Line Parameters
            string sCommandLineHelp =
                "\r\n" +
                "Command Line Parameters\r\n" +
                "\r\n" +
                "-i            - Install the service\r\n" +
                "-u            - Uninstall the service\r\n" +
                "-AuthSage50   - Authorize service's access to Sage 50\r\n" +
                "\r\n" +
                "** Examples **\r\n" +
                "Dravobex.ContentCentral.IntegrationService -u\r\n" +
                "Dravobex.ContentCentral.IntegrationService -i\r\n";

            bool runStandaloneDebug = false;

            // With no arguments the process runs as a Windows service; any argument makes it a
            // one-shot command that exits unless it asks for standalone debug mode.
            if (args.Length > 0)
            {
                CommandLineParser clp = new CommandLineParser(args);
                // Only the first switch is acted on; any later switches are ignored.
                if (clp.CLPairs.Length > 0)
                    switch (clp.CLPairs[0].sSwitch.ToLower())
                    {
                        case "i":   // Install
                            ServiceInstallerEx.InstallService();
                            break;
                        case "u":   // Uninstall
                            ServiceInstallerEx.UninstallService();
                            break;
                        case "authsage50":  // Authorize each Sage 50 integration installed that is using the same Company Name.
                            InitializeDataAccess();
                            AuthorizeSage50();
                            break;
                        // This switch is not listed in the help text but is still accepted.
                        case "runstandalonedebug":  // Debug the service via Standalone Mode.
                            runStandaloneDebug = true;
                            break;
                        default:
                            Console.WriteLine(sCommandLineHelp);
                            break;
                    }
                else
                    Console.WriteLine(sCommandLineHelp);

                // Install, uninstall, authorisation and help all end the process here.
                if (!runStandaloneDebug)
                    return; // No need to go further; exiting...
            }
            #endregion              

            if (runStandaloneDebug)
            {
                // The instance is kept in a static field so it stays referenced while the message
                // loop runs.
                _integrationServiceStandaloneDebug = new IntegrationService();
                _integrationServiceStandaloneDebug.OnStart_StandaloneDebug();
                Console.WriteLine("Running in standalone mode...");
                // Runs a message loop with no form, which keeps the process alive until it is
                // killed.
                Application.Run();
            }
            else
            {
                ServiceBase.Run(new ServiceBase[] { new IntegrationService() });
            }
        }

        /// <summary>
        /// Data access must be set up before any business object is loaded, so the authorisation
        /// switch calls this first.
        /// </summary>
        private static void InitializeDataAccess()
        {
            MicrosoftGraphAssemblyRedirects.Initialize();
            EnterpriseLibraryAssemblyRedirects.Initialize();
            EntitySpaces.Interfaces.esProviderFactory.Factory = new esDataProviderFactory();
            TheSystem.SetupSqlConnection();
        }

        /// <summary>
        /// If there are Sage 50 integrations configured in Content Central, each Sage 50 integration
        /// has a Sage 50 Company Name and the account and a Sage 50 session needs to be established 
        /// once to negotiate an access authorization from Sage 50.  This method handles that
        /// process.
        /// </summary>
        private static void AuthorizeSage50()
        {
            // See if there are any configured Sage 50 integrations - otherwise, notify and exit...
            Dravobex.ContentCentral.BusinessObjects.IntegrationApplicationCollection iaNotUsed = new IntegrationApplicationCollection();
            // A false result means no Sage 50 integrations were found, so there is nothing to
            // authorise.
            if (!iaNotUsed.LoadByApplicationType(IntegrationApplication.ApplicationType.Sage50))
            {
                Console.WriteLine("There are no Sage 50 integrations configured in Content Central. Please configure at least one by visiting the Integrations area in the Admin menu.");
                return;
            }

            // Determine if an instance of Sage 50 PS/Acct is already running and, if it is, remember its ProcessID.
            int[] sage50ProcessIDs = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.UserInterfaceControl.GetOpenSage50ProcessIds();

            // Authorize access for each Sage 50 integration...
            foreach (Dravobex.ContentCentral.BusinessObjects.IntegrationApplication ia in iaNotUsed)
            {
                Console.WriteLine();

                // We need a reference to the IntegrationApplication.Sage50. Settings object because it has some additional functions associated with it.
                Guid iaId = ia.Id!.Value;
                // The settings are loaded by Id because this object also writes the authorisation
                // flags back after success.
                Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50.Settings i50Settings = new IntegrationApplication.Sage50.Settings(iaId);

                // Without a company name no session can be opened, so this integration is skipped
                // and the rest are still tried.
                if (string.IsNullOrEmpty(i50Settings.CompanyName))
                {
                    Console.WriteLine($"Integration Application {iaId.ToString()} lacks a Sage 50 Company Name specification.");
                    continue;
                }

                Console.WriteLine($"Attempting authorization for: {i50Settings.CompanyName}");

                try
                {
                    bool bAuthorizationGranted = false;
                    // The loop only repeats when authorisation was not granted, and that case
                    // throws, so in practice each integration gets one attempt.
                    do // Allow reset and retry to continue until authorization is successful
                    {
                        #region Reset the access counter if it is active
                        // Opening and disposing a session here resets the access counter; a
                        // failure to connect is ignored because the interop attempt below reports
                        // its own errors.
                        try
                        {
                            // If the access counter is active, reset it...
                            using (var session = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50DotNet.GetSingleInstance(iaId, i50Settings.CompanyName!, false, true))
                            {
                            }
                        }
                        catch
                        {
                            // Unable to connect...
                        }
                        #endregion

                        // Attempt to connect via the Interop path...
                        using (var staScheduler = new StaTaskScheduler(1))
                        {
                            // The interop session runs on a single STA thread, which COM interop
                            // components of this kind usually require.
                            using (Task setup = Task.Factory.StartNew(() =>
                            {
                                using var session = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50Interop.GetSingleInstance(iaId, i50Settings.CompanyName!, i50Settings.CompanyUserName!, i50Settings.CompanyPassword!, false, true);
                                return;
                            }, CancellationToken.None, TaskCreationOptions.DenyChildAttach, staScheduler))
                            {
                                // Wait() throws an AggregateException when the task faults, which
                                // the AggregateException handler below unpacks; the IsFaulted
                                // check covers the same case.
                                setup.Wait();
                                if (setup.IsFaulted)
                                    throw setup.Exception!;
                            }
                        }

                        // Check to see if access is granted to the Sage 50 company...
                        bAuthorizationGranted = false;
                        // A fresh session is opened to read the authorisation result that the
                        // interop session negotiated.
                        using (var session = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API.Sage50DotNet.GetSingleInstance(iaId, i50Settings.CompanyName, false, true))
                        {
                            if (!session.CompanyAuthorizationGranted)
                                throw new Exception($"Authorization was NOT successful.  The Authorization Result was {session.CompanyAuthorizationResultName}.");

                            bAuthorizationGranted = true;
                        }
                    }
                    while (!bAuthorizationGranted);

                    // Record that the re-authorization was successful...
                    if (bAuthorizationGranted)
                    {
                        // Clears the reminder flag so a later loss of authorisation sends a new
                        // notice.
                        i50Settings.ReauthorizationNeededMessageSent = false;
                        i50Settings.AuthorizationCompleted = true;
                    }

                    // Success!
                    Console.WriteLine("Authorization was successful.");
                }
                catch (AggregateException ext)
                {
                    // Each inner exception is printed separately so an STA task failure shows its
                    // real cause instead of the wrapper message.
                    foreach (var ex in ext.InnerExceptions)
                    {
                        Console.WriteLine(ex.Message);
                    }                    
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            // If Sage 50 was started by this process, close it...
            Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.UserInterfaceControl.CloseSage50Cleanly(sage50ProcessIDs);
        }
    }
}
