/*
 * Downloads one file in 8 MiB parts through signed GET URLs, handing part scheduling, worker count
 * and commits to ParallelChunkDownload.RunAsync with ReadPartAsync as the per-part reader. URLs
 * are cached by part offset with their batch expiry. UrlForAsync reuses a cached URL until it
 * nears expiry, and otherwise requests a batch around the needed part. It checks every issued URL
 * against the expected part length and SHA-256 before caching it.
 */
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// One file's bytes, downloaded in parts against transfer-scoped URLs.
/// URLs are requested in batches around the part being read, and a part's
/// URL is renewed shortly before it expires, so renewal happens
/// mid-transfer, not after.
/// </summary>
public sealed partial class SignedPartDownload
{
	public const int DefaultParallelism = 8;
	private const int PartBytes = 8 * 1024 * 1024;
	private const int MaxTransferParts = 16;

	private readonly long byteLength;
	private readonly System.Collections.Generic.IReadOnlyDictionary<long, string> partSha256;
	private readonly System.Func<long[], System.Threading.CancellationToken, System.Threading.Tasks.Task<FileReadUrls>> readUrls;
	private readonly System.Func<FileReadUrl, System.Threading.CancellationToken, System.Threading.Tasks.Task<byte[]>> get;
	private readonly System.TimeProvider clock;
	/// <summary>
	/// Cached URL per part offset, paired with the expiry of the batch that issued it; touched only
	/// under gate.
	/// </summary>
	private readonly System.Collections.Generic.Dictionary<long, (FileReadUrl Url, long ExpiresAt)> urls = new();
	private readonly System.Threading.SemaphoreSlim urlGate = new(1, 1);
	private readonly object gate = new();
	private readonly System.Collections.Generic.HashSet<long> done = new();

	public SignedPartDownload(
		long byteLength,
		System.Collections.Generic.IReadOnlyDictionary<long, string> partSha256,
		System.Func<long[], System.Threading.CancellationToken, System.Threading.Tasks.Task<FileReadUrls>> readUrls,
		System.Func<FileReadUrl, System.Threading.CancellationToken, System.Threading.Tasks.Task<byte[]>> get,
		System.TimeProvider clock)
	{
		this.byteLength = byteLength;
		this.partSha256 = partSha256;
		this.readUrls = readUrls;
		this.get = get;
		this.clock = clock;
	}

	public int Parallelism { get; init; } = DefaultParallelism;
	public System.TimeSpan UrlRenewMargin { get; init; } = System.TimeSpan.FromSeconds(60);
	public System.Collections.Generic.IReadOnlyList<System.TimeSpan> RetryDelays { get; init; } = TransientRetry.DefaultDelays;
	public int UrlRequests { get; private set; }

	public System.Threading.Tasks.Task<long> RunAsync(
		System.IO.Stream file,
		long committed,
		System.Func<long, System.Threading.Tasks.Task> commit,
		System.Threading.CancellationToken token)
	{
		// Parallelism is clamped to 1..16, so a zero or negative setting still runs one worker.
		return ParallelChunkDownload.RunAsync(
			byteLength,
			PartBytes,
			committed,
			System.Math.Clamp(Parallelism, 1, MaxTransferParts),
			file,
			ReadPartAsync,
			commit,
			token);
	}

	private bool Fresh(long offset, out FileReadUrl url)
	{
		lock (gate)
		{
			// Fresh only while expiry minus the margin is still after now: with the 60 second
			// default, a URL expiring at 1000 is reused through 939 and renewed from 940.
			if (
				urls.TryGetValue(offset, out var known)
				&& known.ExpiresAt - UrlRenewMargin.TotalSeconds > clock.GetUtcNow().ToUnixTimeSeconds()
			)
			{
				url = known.Url;
				return true;
			}
		}

		url = null!;
		return false;
	}

	private async System.Threading.Tasks.Task<FileReadUrl> UrlForAsync(long offset, System.Threading.CancellationToken token)
	{
		if (Fresh(offset, out var cached))
			return cached;
		await urlGate.WaitAsync(token);
		try
		{
			// Checked again after the wait, because another worker may have fetched a batch
			// covering this offset meanwhile.
			if (Fresh(offset, out cached))
				return cached;
			var batch = new System.Collections.Generic.List<long> { offset };
			// Scans from Parallelism parts before the requested offset, floored at zero, toward
			// the end of the file, stopping at 16 entries; with Parallelism 8 and a request for
			// part 20, candidates start at part 12.
			for (var p = System.Math.Max(0L, offset - (long)Parallelism * PartBytes); p < byteLength && batch.Count < MaxTransferParts; p += PartBytes)
			{
				bool finished;
				lock (gate)
					finished = done.Contains(p);
				if (p != offset && !finished && !Fresh(p, out _))
					batch.Add(p);
			}
			var issued = await TransientRetry.RunAsync(
				c => readUrls(batch.ToArray(), c),
				token,
				RetryDelays,
				clock);
			UrlRequests++;
			lock (gate)
			{
				foreach (var url in issued.Urls)
				{
					// Any URL outside the batch, not a GET, of the wrong length or whose hash
					// differs from the expected one fails the whole request.
					if (
						!batch.Contains(url.Offset)
						|| url.Method != "GET"
						|| url.ByteLength != FileTransfer.PartLength(byteLength, url.Offset)
						|| !partSha256.TryGetValue(url.Offset, out var expected)
						|| !ProtocolEncoding.Equal(url.Sha256, expected)
					)
						throw new System.IO.InvalidDataException("file_read_url_mismatch");
					urls[url.Offset] = (url, issued.ExpiresAt);
				}
				// The reply must contain the requested offset, though other batch offsets may be
				// left out.
				if (!urls.TryGetValue(offset, out var mine))
					throw new System.IO.InvalidDataException("file_read_url_mismatch");
				return mine.Url;
			}
		}
		finally
		{
			urlGate.Release();
		}
	}
}
