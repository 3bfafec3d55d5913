/*
 * Picks one of three modes from the arguments. Exactly "--configure-stdin" on Windows runs
 * provisioning from standard input with a four-minute timeout. "--write-schema" prints the
 * database create script. No arguments on Windows loads the protected configuration and both
 * certificates, builds the app, makes sure the known client exists, and then runs it.
 * RunServiceAsync starts the host, runs an optional action once it has started, and then waits for
 * shutdown.
 */
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;

namespace Dravobex.ContentCentral.ClaudeConnect;

public static class Program
{
    public static async Task Main(string[] args)
    {
        if (args is { Length: 1 } && args[0] == "--configure-stdin" && OperatingSystem.IsWindows())
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(4));
            try { await ConnectorProvisioning.ConfigureAsync(Console.OpenStandardInput(), timeout.Token); }
            catch (Exception)
            {
                // The message names the phase that was reached but leaves out the exception
                // detail. Exit code 1 marks the failure.
                await Console.Error.WriteLineAsync("Claude Connect setup could not complete while " + ConnectorProvisioning.Phase + ". Verify the application address, IIS pool, database access and installed service. Existing configuration was retained where possible.");
                Environment.ExitCode = 1;
            }
        }
        else if (args is { Length: 1 } && args[0] == "--write-schema")
        {
            // This connection string only satisfies the provider. UseOpenIddict adds the
            // OpenIddict entities with Guid keys, so the script includes their tables.
            var builder = new DbContextOptionsBuilder<ConnectorDatabase>().UseSqlServer("Server=(local);Database=SchemaGenerationOnly;Integrated Security=true");
            builder.UseOpenIddict<Guid>();
            using var database = new ConnectorDatabase(builder.Options);
            Console.Write(database.Database.GenerateCreateScript());
        }
        else
        {
            // Every other combination ends up here and throws. That includes unknown flags and
            // "--configure-stdin" on a system other than Windows.
            if (args.Length != 0 || !OperatingSystem.IsWindows())
            {
                throw new InvalidOperationException("Run Claude Connect through its installed Windows service.");
            }

            var options = ProtectedConnectorConfiguration.Load();
            using var signing = ProtectedConnectorConfiguration.LoadCertificate(options.SigningCertificateThumbprint);
            using var encryption = ProtectedConnectorConfiguration.LoadCertificate(options.EncryptionCertificateThumbprint);
            // The certificates are declared before the app, so the app is disposed first and the
            // certificates stay alive for its whole life.
            await using var app = ConnectorApplication.Build(options, signing, encryption);

            await ConnectorApplication.EnsureKnownClientAsync(app.Services, CancellationToken.None);

            // Automatic startup is set only when the process runs under the Windows service
            // manager.
            await RunServiceAsync(app, WindowsServiceHelpers.IsWindowsService()
                ? ConnectorProvisioning.SetAutomaticStartup : null, CancellationToken.None);
        }
    }

    public static async Task RunServiceAsync(Microsoft.Extensions.Hosting.IHost host, Action? afterStarted, CancellationToken token)
    {
        await host.StartAsync(token);
        try
        {
            if (afterStarted is not null)
            {
                afterStarted();
            }
        }
        catch (Exception startupFailure)
        {
            // If the post-start action fails, the started host is stopped. If stopping also fails,
            // both exceptions are wrapped together. Otherwise the original failure is rethrown.
            try { await host.StopAsync(CancellationToken.None); }
            catch (Exception stopFailure) { throw new AggregateException("Connector startup configuration and shutdown failed.", startupFailure, stopFailure); }
            throw;
        }
        await host.WaitForShutdownAsync(token);
    }
}
