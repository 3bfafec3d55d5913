using System.Net;
using System.Security.Cryptography;
using Dravobex.Diagnostics.Core.Protocol;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.Diagnostics.Core.Execution;

public sealed partial class FileFetchExecutor
{
    /// <summary>Reads one part through the source handle, checks it still matches the hashes taken when the fetch
    /// began, and sends it to its signed URL. A 412 answer means the service already holds the part.</summary>
    private async Task PutPartAsync(SafeFileHandle handle, FilePart part, FilePartUrl url, CancellationToken token)
    {
        var bytes = new byte[url.ByteLength];
        for (var filled = 0; filled < bytes.Length;)
        {
            var read = await RandomAccess.ReadAsync(handle, bytes.AsMemory(filled), part.Offset + filled, token);
            if (read == 0) throw new FetchFailedException("fetch_source_changed");
            filled += read;
        }
        if (Base64UrlEncoder.Encode(SHA256.HashData(bytes)) != part.Sha256 || Crc32C.ToBase64(Crc32C.Compute(bytes)) != part.Crc32c)
            throw new FetchFailedException("fetch_source_changed");
        await AuthorityAsync(async c =>
        {
            var status = await client.PutPartAsync(url, bytes, c);
            if (status is 200 or 201 or 412) return status;
            // Timeouts, throttling and server errors are retried; any other answer refuses the part.
            if (status is 408 or 429 or >= 500) throw new HttpRequestException("fetch_part_upload_failed", null, (HttpStatusCode)status);
            throw new FetchFailedException("fetch_part_upload_rejected");
        }, token);
    }
}
