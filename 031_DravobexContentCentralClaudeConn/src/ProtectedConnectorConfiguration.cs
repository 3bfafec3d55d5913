/*
 * Reads the service's settings from a DPAPI-protected file under the common application data
 * folder and finds certificates in the local machine's personal store. Load first rejects the path
 * if the file or any existing parent directory is a reparse point. It also caps the file at 64 KB
 * before unprotecting it with machine scope and the fixed entropy, then deserializes and validates
 * the settings. LoadCertificate accepts only a certificate that matches the thumbprint, has a
 * private key and is inside its validity dates.
 */
using System.Formats.Asn1;
using System.ServiceProcess;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;

namespace Dravobex.ContentCentral.ClaudeConnect;

[SupportedOSPlatform("windows")]
public static class ProtectedConnectorConfiguration
{
    public static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Dravobex", "ContentCentral", "ClaudeConnect", "service.config");

    // The web application unprotects the file with the same machine scope and entropy.
    internal static readonly byte[] Entropy = "ContentCentral.ClaudeConnect.v1"u8.ToArray();

    /// <summary>
    /// Reads the DPAPI-protected service.config that setup writes. The plain bytes are cleared
    /// once parsed.
    /// </summary>
    public static ConnectorOptions Load()
    {
        RejectReparseAncestors(FilePath);
        var file = new FileInfo(FilePath);
        // A missing file, or one larger than 65,536 bytes, is rejected before any bytes are read.
        if (!file.Exists || file.Length > 64 * 1024) throw new InvalidOperationException("Claude Connect's protected configuration requires repair.");
        var bytes = ProtectedData.Unprotect(File.ReadAllBytes(FilePath), Entropy, DataProtectionScope.LocalMachine);
        try
        {
            var options = JsonSerializer.Deserialize<ConnectorOptions>(bytes) ?? throw new InvalidOperationException("Claude Connect's protected configuration requires repair.");
            options.Validate();
            return options;
        }
        finally
        {
            CryptographicOperations.ZeroMemory(bytes);
        }
    }

    public static void RejectReparseAncestors(string path)
    {
        var file = new FileInfo(Path.GetFullPath(path));
        if (file.Exists && file.Attributes.HasFlag(FileAttributes.ReparsePoint)) throw new InvalidOperationException("Claude Connect's configuration path is unsafe.");
        // Walks every ancestor up to the root. Directories that do not exist are skipped rather
        // than rejected.
        for (var directory = file.Directory; directory is not null; directory = directory.Parent)
        {
            if (directory.Exists && directory.Attributes.HasFlag(FileAttributes.ReparsePoint)) throw new InvalidOperationException("Claude Connect's configuration path is unsafe.");
        }
    }

    public static X509Certificate2 LoadCertificate(string thumbprint)
    {
        using var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadOnly);
        // validOnly is false, so chain trust is not checked here. Validity dates are checked by
        // hand just below.
        var certificates = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, validOnly: false).OfType<X509Certificate2>();
        var now = DateTime.UtcNow;
        // Candidates without a private key, or outside their NotBefore/NotAfter window at the
        // current UTC time, are ignored. SingleOrDefault throws if more than one candidate
        // remains.
        var certificate = certificates.SingleOrDefault(item => item.HasPrivateKey && item.NotBefore.ToUniversalTime() <= now
            && item.NotAfter.ToUniversalTime() > now);
        if (certificate is null) throw new InvalidOperationException("Claude Connect's protected signing configuration requires repair.");
        return certificate;
    }
}
