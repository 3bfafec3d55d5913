/*
 * Sends signed POST requests to the bridge application for four read operations and returns the
 * response as a JSON object. Each read waits in an admission gate under a 68-second deadline, then
 * carries time, nonce and proof headers computed from the bridge key, path and exact payload. The
 * response body is capped at 262,144 bytes. Transport errors, timeouts not caused by the caller,
 * non-success statuses and oversized or malformed responses all become BridgeUnavailableException.
 * IsGrantActiveAsync sends a grant-status read with empty arguments under a 3-second deadline and
 * reads its "active" flag.
 */
using System.Globalization;
using System.Net.Http.Headers;
using System.Text.Json;
using Microsoft.Data.SqlClient;

namespace Dravobex.ContentCentral.ClaudeConnect;

public sealed class BridgeClient(HttpClient client, ConnectorOptions options, TimeProvider time)
: IContentCentralBridge
{
  private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
  private static readonly ConnectorReadAdmission Reads = new(6, 2, 32);
  private static readonly ConnectorReadAdmission GrantChecks = new(
    2, 2, 32, TimeSpan.FromSeconds(2));

  public async Task<bool> IsGrantActiveAsync(
    Guid grantId,
    Guid userId,
    string clientId,
    CancellationToken cancellationToken)
  {
    using var empty = JsonDocument.Parse("{}");
    using var deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    // Linked tokens cancel at the earliest deadline, so this 3-second limit wins over the 68
    // seconds that ExecuteReadAsync adds.
    deadline.CancelAfter(TimeSpan.FromSeconds(3));
    JsonElement result;
    try
    {
      result = await ExecuteReadAsync(
        "grant-status", grantId, userId, clientId, empty.RootElement, deadline.Token);
    }
    catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
    {
      // Only an expiry of this method's own deadline is converted; a cancellation by the caller
      // propagates unchanged.
      throw new BridgeUnavailableException();
    }
    catch (HttpRequestException)
    {
      throw new BridgeUnavailableException();
    }
    // A missing property, a string "true" or any other non-boolean value counts as inactive.
    return result.TryGetProperty("active", out var active)
      && active.ValueKind == JsonValueKind.True;
  }

  public async Task<JsonElement> ExecuteReadAsync(string operation, Guid grantId,
    Guid userId, string clientId, JsonElement arguments, CancellationToken cancellationToken)
  {
    using var deadline = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
    deadline.CancelAfter(TimeSpan.FromSeconds(68));
    try
    {
      // Grant checks use their own gate and always enter with Guid.Empty, so they share one key
      // whatever the user; other reads enter under the user's ID.
      var admission = operation == "grant-status" ? GrantChecks : Reads;
      using var lease = await admission.EnterAsync(
        operation == "grant-status" ? Guid.Empty : userId, deadline.Token);
      return await ExecuteReadCoreAsync(operation, grantId, userId, clientId,
        arguments, deadline.Token);
    }
    catch (HttpRequestException)
    {
      throw new BridgeUnavailableException();
    }
    catch (IOException)
    {
      throw new BridgeUnavailableException();
    }
    catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
    {
      throw new BridgeUnavailableException();
    }
  }

  private async Task<JsonElement> ExecuteReadCoreAsync(string operation, Guid grantId,
    Guid userId, string clientId, JsonElement arguments, CancellationToken cancellationToken)
  {
    if (operation is not ("grant-status" or "search" or "document" or "text"))
      throw new ArgumentException("Unsupported read operation.", nameof(operation));
    // The binding is derived from the bridge key and the server and database names in the
    // configured connection string, and it travels inside the payload.
    var database = new SqlConnectionStringBuilder(options.SqlConnectionString);
    var targetBinding = ConnectorProtocol.DatabaseTargetBinding(
      options.BridgeKeyBytes, database.DataSource, database.InitialCatalog);
    var payload = JsonSerializer.SerializeToUtf8Bytes(
      new { grantId, userId, clientId, targetBinding, arguments }, Json);
    var uri = new Uri(options.BridgeApplication,
      "api/claude/internal/" + operation);
    // The proof covers method, path, epoch, nonce and the payload bytes, so the body sent must be
    // exactly this array.
    var epoch = time.GetUtcNow().ToUnixTimeSeconds();
    var nonce = Guid.NewGuid().ToString("N");
    using var request = new HttpRequestMessage(HttpMethod.Post, uri);
    // The URI points at the bridge application, but the Host header carries the public
    // application's authority.
    request.Headers.Host = options.PublicApplication.Authority;
    request.Headers.Add("X-ContentCentral-Connector-Time",
      epoch.ToString(CultureInfo.InvariantCulture));
    request.Headers.Add("X-ContentCentral-Connector-Nonce", nonce);
    request.Headers.Add("X-ContentCentral-Connector-Proof",
      ConnectorProtocol.CreateProof(options.BridgeKeyBytes, "POST",
        uri.PathAndQuery, epoch, nonce, payload));
    request.Content = new ByteArrayContent(payload);
    request.Content.Headers.ContentType =
      new MediaTypeHeaderValue("application/json");
    HttpResponseMessage response;
    try
    {
      // Returning after headers lets the declared-length check reject a large body before any of
      // it is buffered.
      response = await client.SendAsync(request,
        HttpCompletionOption.ResponseHeadersRead, cancellationToken);
    }
    catch (HttpRequestException)
    {
      throw new BridgeUnavailableException();
    }
    catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
    {
      throw new BridgeUnavailableException();
    }
    using (response)
    {
      if (!response.IsSuccessStatusCode)
        throw new BridgeUnavailableException();
      // A missing declared length passes this check, so the read loop below enforces the same cap.
      if (response.Content.Headers.ContentLength > 262_144)
        throw new BridgeUnavailableException();
      await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
      using var bounded = new MemoryStream();
      var buffer = new byte[8192];
      while (true)
      {
        var read = await stream.ReadAsync(buffer, cancellationToken);
        if (read == 0) break;
        // For example, with 260,000 bytes buffered, an 8,192-byte read would reach 268,192 and
        // abort the read.
        if (bounded.Length + read > 262_144)
          throw new BridgeUnavailableException();
        await bounded.WriteAsync(buffer.AsMemory(0, read), cancellationToken);
      }
      try
      {
        using var document = JsonDocument.Parse(bounded.ToArray());
        if (document.RootElement.ValueKind != JsonValueKind.Object)
          throw new BridgeUnavailableException();
        // A grant-status reply without targetVerified set to true counts as unavailable, not as an
        // inactive grant.
        if (operation == "grant-status" && (
          !document.RootElement.TryGetProperty("targetVerified", out var verified)
          || verified.ValueKind != JsonValueKind.True))
          throw new BridgeUnavailableException();
        // The clone outlives the document, which is disposed when the method returns.
        return document.RootElement.Clone();
      }
      catch (JsonException)
      {
        throw new BridgeUnavailableException();
      }
    }
  }
}
