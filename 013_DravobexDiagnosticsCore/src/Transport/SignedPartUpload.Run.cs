using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Transport;

public sealed partial class SignedPartUpload
{
	private sealed partial class Run
	{
		/// <summary>
		/// Takes parts from the shared queue until it is empty: reads each, checks it still matches its hashes, and
		/// sends it to its signed URL. Timeouts, throttling and server errors are retried with a fresh URL; a 412
		/// answer means the service already holds the part.
		/// </summary>
		public async System.Threading.Tasks.Task WorkerAsync()
		{
			while (true)
			{
				FilePart part;
				lock (Gate)
				{
					if (!Queue.TryDequeue(out var next))
						return;
					part = next;
				}
				Stop.Token.ThrowIfCancellationRequested();
				var bytes = new byte[FileTransfer.PartLength(Owner.byteLength, part.Offset)];
				await Owner.read(part.Offset, bytes, Stop.Token);
				if (
					!ProtocolEncoding.Equal(ProtocolEncoding.Hash(bytes), part.Sha256)
					|| Crc32C.ToBase64(Crc32C.Compute(bytes)) != part.Crc32c
				)
					throw new System.IO.InvalidDataException("file_part_changed");
				var status = await TransientRetry.RunAsync(
					async c =>
					{
						var url = await UrlForAsync(part, c);
						var code = await Owner.put(url, bytes, c);
						if (code is 408 or 429 or >= 500)
							throw new System.Net.Http.HttpRequestException("file_part_put_failed", null, (System.Net.HttpStatusCode)code);
						return code;
					},
					Stop.Token,
					Owner.RetryDelays,
					Owner.clock);
				if (status is 200 or 201)
					System.Threading.Interlocked.Increment(ref Owner.puts);
				else if (status == 412)
					System.Threading.Interlocked.Increment(ref Owner.alreadyStored);
				else
					throw new System.Net.Http.HttpRequestException("file_part_put_rejected", null, (System.Net.HttpStatusCode)status);
			}
		}
	}
}
