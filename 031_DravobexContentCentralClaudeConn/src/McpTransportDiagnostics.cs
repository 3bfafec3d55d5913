/*
 * Middleware that watches the response body while the rest of the pipeline runs and keeps up to
 * the first 2048 bytes written while the status is 400. After the pipeline returns, it puts back
 * the original body stream. At most one warning is logged per 30 seconds across all requests. The
 * warning sorts the rejection by the first known keyword found in the captured text and adds a
 * protocol-header class and yes/no flags for several request headers. The captured body itself
 * never reaches the log.
 */
using System.Net.Http.Json;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

namespace Dravobex.ContentCentral.ClaudeConnect;

internal static class McpTransportDiagnostics
{
    /// <summary>
    /// Environment.TickCount64 value of the last logged warning, shared by all requests. It starts
    /// at zero, so the first 400 is logged once the tick count is past 30,000 ms.
    /// </summary>
    private static long lastWarning;

    public static async Task ObserveAsync(HttpContext context, RequestDelegate next)
    {
        var original = context.Response.Body;
        using var capture = new MemoryStream();
        try
        {
            // Writes still reach the client through the original stream. Copies go to capture only
            // while the status is 400 at the moment of each write.
            context.Response.Body = new RejectionStream(original, context, capture);
            await next(context);
        }
        finally
        {
            // Runs in finally so the original stream is restored even when the pipeline throws.
            // Logging happens only after this.
            context.Response.Body = original;
            var now = Environment.TickCount64;
            var observed = Interlocked.Read(ref lastWarning);
            // The compare-exchange lets only one of several racing 400s claim the 30-second
            // window. If another request updated lastWarning after it was read, this one skips
            // logging.
            if (context.Response.StatusCode == 400 && now - observed >= 30_000
                && Interlocked.CompareExchange(ref lastWarning, now, observed) == observed)
            {
                var body = Encoding.UTF8.GetString(capture.ToArray());
                // Array order decides the reason. For example, a body that mentions both
                // "protocolVersion" and "Accept" reports "protocolVersion". An empty capture, or
                // one that matches no keyword, gives "other".
                var reason = new[] { "Mcp-Session-Id", "Last-Event-ID", "Mcp-Method", "Mcp-Name", "MCP-Protocol-Version", "clientCapabilities", "protocolVersion", "JSON-RPC", "Accept" }
                    .FirstOrDefault(key => body.Contains(key, StringComparison.OrdinalIgnoreCase)) ?? "other";
                var protocol = context.Request.Headers["MCP-Protocol-Version"].ToString();
                // Only a value that parses exactly as yyyy-MM-dd is logged as received. Any other
                // header value is replaced by "omitted" or "invalid", so arbitrary client text
                // never reaches the log.
                if (!DateOnly.TryParseExact(protocol, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
                {
                    protocol = string.IsNullOrEmpty(protocol) ? "omitted" : "invalid";
                }
                var accept = context.Request.Headers.Accept.ToString();
                try
                {
                    // Any failure while resolving the logger or logging is swallowed, so
                    // diagnostics cannot throw out of the finally block.
                    context.RequestServices.GetRequiredService<ILoggerFactory>().CreateLogger("ContentCentral.McpTransport").LogWarning(new EventId(4201), "MCP transport rejected a request. Reason={Reason}; Protocol={Protocol}; MethodHeader={MethodHeader}; NameHeader={NameHeader}; SessionHeader={SessionHeader}; LastEventHeader={LastEventHeader}; AcceptJson={AcceptJson}; AcceptSse={AcceptSse}", reason, protocol, context.Request.Headers.ContainsKey("Mcp-Method"), context.Request.Headers.ContainsKey("Mcp-Name"), context.Request.Headers.ContainsKey("Mcp-Session-Id"), context.Request.Headers.ContainsKey("Last-Event-ID"), accept.Contains("application/json", StringComparison.OrdinalIgnoreCase), accept.Contains("text/event-stream", StringComparison.OrdinalIgnoreCase));
                }
                catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// A write-only pass-through. Reading, seeking, length and position all throw.
    /// </summary>
    private sealed class RejectionStream(Stream inner, HttpContext context, MemoryStream capture) : Stream
    {
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => inner.CanWrite;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => inner.Flush();
        public override Task FlushAsync(CancellationToken cancellationToken) => inner.FlushAsync(cancellationToken);
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        private void Observe(ReadOnlySpan<byte> bytes)
        {
            // The status is checked on each write, so bytes written before the status became 400
            // are not kept. Each copy is cut to the space left: with 2000 bytes held and a
            // 100-byte write, only 48 are copied.
            if (context.Response.StatusCode == 400 && capture.Length < 2048)
            {
                capture.Write(bytes[..Math.Min(bytes.Length, 2048 - (int)capture.Length)]);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Observe(buffer.AsSpan(offset, count));
            inner.Write(buffer, offset, count);
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            Observe(buffer.AsSpan(offset, count));
            return inner.WriteAsync(buffer, offset, count, cancellationToken);
        }

        public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        {
            Observe(buffer.Span);
            return inner.WriteAsync(buffer, cancellationToken);
        }
    }
}
