using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Transport;

public sealed partial class SignedPartDownload
{
	/// <summary>
	/// Reads one part through its signed URL. Every attempt asks for a fresh URL, so a retry after expiry uses a
	/// renewed one; the bytes must match the SHA-256 and CRC-32C the URL was issued with.
	/// </summary>
	private async System.Threading.Tasks.Task<byte[]> ReadPartAsync(long offset, System.Threading.CancellationToken token)
	{
		var bytes = await TransientRetry.RunAsync(
			async c =>
			{
				var url = await UrlForAsync(offset, c);
				var body = await get(url, c);
				if (
					!ProtocolEncoding.Equal(ProtocolEncoding.Hash(body), url.Sha256)
					|| Crc32C.ToBase64(Crc32C.Compute(body)) != url.Crc32c
				)
					throw new System.IO.InvalidDataException("file_part_mismatch");
				return body;
			},
			token,
			RetryDelays,
			clock);
		// A finished part no longer needs a URL, so later batches skip it.
		lock (gate)
			done.Add(offset);
		return bytes;
	}
}
