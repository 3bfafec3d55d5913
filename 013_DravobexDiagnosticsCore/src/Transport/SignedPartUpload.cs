/*
 * Uploads the missing parts of one file through signed PUT URLs, running 1 to 16 workers that
 * share a Run holding the part queue, the URL cache and their locks. UrlForAsync reuses a cached
 * URL until it nears expiry. Otherwise one caller at a time requests a batch of up to 16 URLs for
 * missing parts, and each URL is validated before caching. The first worker fault cancels the
 * others and is rethrown from RunAsync.
 */
using System.Linq;
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Transport;

/// <summary>
/// Moves the missing parts of one transfer with several requests in flight. Signed
/// URLs are issued in batches and refreshed shortly before they lapse, so a long
/// upload crosses expiry without a worker ever seeing a dead URL.
/// </summary>
public sealed partial class SignedPartUpload
{
	public const int DefaultParallelism = 8;
	private const int MaxTransferParts = 16;

	private readonly long byteLength;
	private readonly System.Collections.Generic.IReadOnlyList<FilePart> parts;
	private readonly System.Func<
		System.Collections.Generic.IReadOnlyList<FilePart>,
		System.Threading.CancellationToken,
		System.Threading.Tasks.Task<FilePartUrls>> partUrls;
	private readonly System.Func<FilePartUrl, System.ReadOnlyMemory<byte>, System.Threading.CancellationToken, System.Threading.Tasks.Task<int>> put;
	private readonly System.Func<
		long,
		System.Memory<byte>,
		System.Threading.CancellationToken,
		System.Threading.Tasks.Task> read;
	private readonly System.TimeProvider clock;
	private int urlRequests;
	private int puts;
	private int alreadyStored;

	public SignedPartUpload(
		long byteLength,
		System.Collections.Generic.IReadOnlyList<FilePart> parts,
		System.Func<
			System.Collections.Generic.IReadOnlyList<FilePart>,
			System.Threading.CancellationToken,
			System.Threading.Tasks.Task<FilePartUrls>> partUrls,
		System.Func<FilePartUrl, System.ReadOnlyMemory<byte>, System.Threading.CancellationToken, System.Threading.Tasks.Task<int>> put,
		System.Func<
			long,
			System.Memory<byte>,
			System.Threading.CancellationToken,
			System.Threading.Tasks.Task> read,
		System.TimeProvider clock)
	{
		this.byteLength = byteLength;
		this.parts = parts;
		this.partUrls = partUrls;
		this.put = put;
		this.read = read;
		this.clock = clock;
	}

	public int Parallelism { get; init; } = DefaultParallelism;
	public System.TimeSpan UrlRenewMargin { get; init; } = System.TimeSpan.FromSeconds(60);
	public System.Collections.Generic.IReadOnlyList<System.TimeSpan> RetryDelays { get; init; } = TransientRetry.DefaultDelays;
	public int UrlRequests => urlRequests;
	public int Puts => puts;
	public int AlreadyStored => alreadyStored;

	public async System.Threading.Tasks.Task RunAsync(
		System.Collections.Generic.IReadOnlyCollection<FilePart> missing,
		System.Threading.CancellationToken token)
	{
		// Lookup of every part by offset, so a batch can name parts other than the one requested;
		// duplicate offsets make ToDictionary throw.
		var byOffset = parts.ToDictionary(p => p.Offset);
		var queue = new System.Collections.Generic.Queue<FilePart>(missing);
		// Offsets of the missing parts in their given order; URL batches are filled by walking
		// this list from the start.
		var order = missing.Select(part => part.Offset).ToList();
		using var urlGate = new System.Threading.SemaphoreSlim(1, 1);

		// A failed worker cancels the shared token, which leaves its siblings
		// dying with OperationCanceledException and hides the cause, and
		// WhenAll's AggregateException is unreadable. Cancel the rest, then
		// surface the real fault directly.
		using var stop = System.Threading.CancellationTokenSource.CreateLinkedTokenSource(token);
		var run = new Run
		{
			Owner = this,
			ByOffset = byOffset,
			Queue = queue,
			Order = order,
			UrlGate = urlGate,
			Stop = stop,
		};
		// Worker count is clamped to 1..16, so a zero or negative setting still runs one worker.
		var workers = Enumerable.Range(0, System.Math.Clamp(Parallelism, 1, MaxTransferParts))
			.Select(_ => System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					await run.WorkerAsync();
				}
				catch
				{
					await stop.CancelAsync();
					throw;
				}
			}))
			.ToArray();
		try
		{
			await System.Threading.Tasks.Task.WhenAll(workers);
		}
		catch
		{
			var errors = workers.Where(w => w.IsFaulted).Select(w => w.Exception.InnerException).ToArray();
			// A cancellation by the caller takes precedence over any worker fault.
			token.ThrowIfCancellationRequested();
			// Prefers a fault that is not a cancellation; ExceptionDispatchInfo rethrows it with
			// its original stack trace.
			var first = errors.FirstOrDefault(e => e is not System.OperationCanceledException) ?? errors.FirstOrDefault();
			if (first is not null)
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(first);
			// Reached only when no faulted worker carries an inner exception; rethrows the WhenAll
			// exception as is.
			throw;
		}
	}

	private sealed partial class Run
	{
		public required SignedPartUpload Owner { get; init; }
		public required System.Collections.Generic.Dictionary<long, FilePart> ByOffset { get; init; }
		public required System.Collections.Generic.Queue<FilePart> Queue { get; init; }
		public required System.Collections.Generic.List<long> Order { get; init; }
		public required System.Threading.SemaphoreSlim UrlGate { get; init; }
		public required System.Threading.CancellationTokenSource Stop { get; init; }
		/// <summary>
		/// Guards Urls and the reads of Order and ByOffset while a batch is assembled.
		/// </summary>
		public object Gate { get; } = new();
		/// <summary>
		/// URL cache keyed by part offset, each entry carrying the expiry of the batch that issued
		/// it.
		/// </summary>
		public System.Collections.Generic.Dictionary<long, (FilePartUrl Url, long ExpiresAt)> Urls { get; } = new();

		private bool Fresh(long offset, out FilePartUrl url)
		{
			lock (Gate)
			{
				// Fresh while expiry minus the margin exceeds the current Unix time in seconds;
				// with the 60 second default, a URL expiring at 1000 is reused through 939 and
				// replaced from 940.
				if (
					Urls.TryGetValue(offset, out var known)
					&& known.ExpiresAt - Owner.UrlRenewMargin.TotalSeconds > Owner.clock.GetUtcNow().ToUnixTimeSeconds()
				)
				{
					url = known.Url;
					return true;
				}
			}

			url = null!;
			return false;
		}

		public async System.Threading.Tasks.Task<FilePartUrl> UrlForAsync(
			FilePart part,
			System.Threading.CancellationToken cancellation)
		{
			if (Fresh(part.Offset, out var cached))
				return cached;
			await UrlGate.WaitAsync(cancellation);
			try
			{
				// Rechecked under UrlGate so callers queued behind a batch request pick up its
				// result instead of asking again.
				if (Fresh(part.Offset, out var fresh))
					return fresh;
				var batch = new System.Collections.Generic.List<FilePart>(1) { part };
				lock (Gate)
				{
					// The requested part goes first, then other missing parts without a fresh URL
					// in list order, up to 16 in all; Fresh takes Gate again here, which Monitor
					// allows on the same thread.
					foreach (var offset in Order)
					{
						if (batch.Count >= MaxTransferParts)
							break;
						if (offset != part.Offset && !Fresh(offset, out _))
							batch.Add(ByOffset[offset]);
					}
				}
				var issued = await TransientRetry.RunAsync(
					c => Owner.partUrls(batch, c),
					cancellation,
					Owner.RetryDelays,
					Owner.clock);
				// Counted once per successful batch request, not per retry inside TransientRetry.
				System.Threading.Interlocked.Increment(ref Owner.urlRequests);
				lock (Gate)
				{
					// A batch that points at an unrelated object or a kept-off part
					// is an error from the server, not a file to upload and hope for.
					foreach (var url in issued.Urls)
					{
						// Each issued URL must name a part in the batch, use PUT and cover exactly
						// that part's length.
						if (
							!batch.Any(p => p.Offset == url.Offset)
							|| url.Method != "PUT"
							|| url.ByteLength != FileTransfer.PartLength(Owner.byteLength, url.Offset)
						)
							throw new System.IO.InvalidDataException("file_part_url_mismatch");
						Urls[url.Offset] = (url, issued.ExpiresAt);
					}
					// A reply that omits the requested part is rejected even if every URL it did
					// contain passed.
					if (!Urls.TryGetValue(part.Offset, out var mine))
						throw new System.IO.InvalidDataException("file_part_url_mismatch");
					return mine.Url;
				}
			}
			finally
			{
				UrlGate.Release();
			}
		}
	}
}
