using System.Diagnostics;
using System.Text.Json;
using Dravobex.Diagnostics.Core.Protocol;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.Diagnostics.Core.Updates;

/// <summary>Checks a package's signature and returns its verified publisher.</summary>
internal interface IPackageSignatureVerifier
{
    VerifiedPackagePublisher Verify(string path, SafeFileHandle handle);
}

/// <summary>
/// Runs the package checks in the separate update helper next to the agent, so a fault in msi.dll or wintrust.dll
/// cannot take the agent down: one JSON request on standard input, one bounded JSON answer on standard output.
/// </summary>
internal sealed class PackageSignatureProcess
{
    private const string HelperName = "Dravobex.Diagnostics.UpdateHelper.exe";
    private const int MaximumAnswerBytes = 64 * 1024;

    public async Task<VerifiedPackagePublisher> VerifyAsync(string path, CancellationToken token) =>
        ProtocolEncoding.ReadStrict<VerifiedPackagePublisher>(
            await RunAsync("verify", JsonSerializer.SerializeToUtf8Bytes(new { path }), token));

    public async Task<RegisteredDiagnosticsProduct[]> ReadInstallationAsync(CancellationToken token) =>
        ProtocolEncoding.ReadStrict<RegisteredDiagnosticsProduct[]>(await RunAsync("installation", "{}"u8.ToArray(), token));

    private static async Task<byte[]> RunAsync(string verb, byte[] request, CancellationToken token)
    {
        using var process = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, HelperName), verb)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        }) ?? throw new InvalidOperationException("package_helper_unavailable");
        try
        {
            await process.StandardInput.BaseStream.WriteAsync(request, token);
            process.StandardInput.Close();
            var answer = await PackageSignatureHelper.ReadBoundedAsync(process.StandardOutput.BaseStream, MaximumAnswerBytes, token);
            await process.WaitForExitAsync(token);
            if (process.ExitCode != 0) throw new InvalidDataException("package_helper_failed");
            return answer;
        }
        catch
        {
            // A helper that is still running when the answer fails is not left behind.
            try { process.Kill(true); } catch (InvalidOperationException) { }
            throw;
        }
    }
}

/// <summary>The message plumbing the update helper and its caller share.</summary>
public static class PackageSignatureHelper
{
    /// <summary>Reads the stream to its end; more than <paramref name="maximumBytes"/> bytes throws.</summary>
    public static async Task<byte[]> ReadBoundedAsync(Stream stream, int maximumBytes, CancellationToken token)
    {
        using var buffer = new MemoryStream();
        var chunk = new byte[4096];
        int read;
        while ((read = await stream.ReadAsync(chunk, token)) > 0)
        {
            if (buffer.Length + read > maximumBytes) throw new InvalidDataException("helper_message_too_large");
            buffer.Write(chunk, 0, read);
        }
        return buffer.ToArray();
    }
}
