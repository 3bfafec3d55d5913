// Stand-in for the Windows service host: off Windows there is no service control manager, no
// DPAPI-protected service.config and no LocalMachine certificate store, so this reads the same
// settings as plain JSON and the two certificates from PFX files, then starts the real host.
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace Dravobex.ContentCentral.ClaudeConnect.Run;

public static class LocalService
{
    /// <summary>
    /// The one argument names the settings file (by default service.json, copied beside the program). The
    /// certificates are signing.pfx and encryption.pfx beside it, made self-signed when missing.
    /// </summary>
    public static async Task Main(string[] args)
    {
        var file = Path.GetFullPath(args.Length == 1 ? args[0] : Path.Combine(AppContext.BaseDirectory, "service.json"));
        var options = JsonSerializer.Deserialize<ConnectorOptions>(File.ReadAllBytes(file))
            ?? throw new InvalidOperationException("The connector settings are empty.");
        using var signing = Certificate(Path.Combine(Path.GetDirectoryName(file)!, "signing.pfx"), "Signing", X509KeyUsageFlags.DigitalSignature);
        using var encryption = Certificate(Path.Combine(Path.GetDirectoryName(file)!, "encryption.pfx"), "Encryption", X509KeyUsageFlags.KeyEncipherment);
        await using var app = ConnectorApplication.Build(options, signing, encryption);
        await ConnectorApplication.EnsureKnownClientAsync(app.Services, CancellationToken.None);
        await Program.RunServiceAsync(app, null, CancellationToken.None);
    }

    private static X509Certificate2 Certificate(string path, string purpose, X509KeyUsageFlags usage)
    {
        if (!File.Exists(path))
        {
            using var created = ConnectorProvisioning.CreateSelfSignedCertificate(purpose, usage);
            File.WriteAllBytes(path, created.Export(X509ContentType.Pkcs12));
        }
        return X509CertificateLoader.LoadPkcs12FromFile(path, null);
    }
}
