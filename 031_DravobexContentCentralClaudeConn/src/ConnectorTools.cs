using System.ComponentModel;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using ModelContextProtocol;
using ModelContextProtocol.Server;
using OpenIddict.Abstractions;

namespace Dravobex.ContentCentral.ClaudeConnect;

/// <summary>
/// The MCP tools. Each one is a bridge read for the grant, user and client named in the access
/// token, which the /mcp entry has already checked; the token's scopes decide which tools it may use.
/// </summary>
[McpServerToolType]
public sealed class ConnectorTools(IContentCentralBridge bridge, IHttpContextAccessor accessor)
{
    private static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);

    [McpServerTool(Name = "search_documents", Title = "Search Content Central", ReadOnly = true, OpenWorld = false)]
    [Description("Full-text search of the Content Central documents this user may read. Returns up to 25 documents per page; pass nextCursor back as continuation for the next page.")]
    public Task<JsonElement> SearchAsync(
        [Description("The words to search for (at most 1000 characters).")] string query,
        [Description("Only documents of this catalog (a catalogId from an earlier result).")] Guid? catalogId = null,
        [Description("Only documents of this type (a documentTypeId from an earlier result).")] Guid? documentTypeId = null,
        [Description("The nextCursor of the previous page.")] string? continuation = null,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(query) || query.Length > ConnectorProtocol.MaximumQueryCharacters)
        {
            throw new McpException("Search with 1 to " + ConnectorProtocol.MaximumQueryCharacters + " characters.");
        }
        return ReadAsync("search", "documents.search", new { query, catalogId, documentTypeId, continuation }, cancellationToken);
    }

    [McpServerTool(Name = "get_document", Title = "Document details", ReadOnly = true, OpenWorld = false)]
    [Description("The name, catalog, type, page count, dates and link of one Content Central document.")]
    public Task<JsonElement> GetDocumentAsync(
        [Description("The document id from a search result.")] Guid documentId,
        CancellationToken cancellationToken = default) =>
        ReadAsync("document", "documents.read", new { documentId }, cancellationToken);

    [McpServerTool(Name = "read_document_text", Title = "Read document text", ReadOnly = true, OpenWorld = false)]
    [Description("The text of a Content Central document, up to 24000 characters per call. For the rest, call again with nextOffset as offset and the versionId of the first page.")]
    public Task<JsonElement> ReadTextAsync(
        [Description("The document id from a search result.")] Guid documentId,
        [Description("Where to continue: the nextOffset of the previous page, 0 for the start.")] int offset = 0,
        [Description("The versionId of the first page; required when offset is not 0.")] Guid? versionId = null,
        CancellationToken cancellationToken = default) =>
        ReadAsync("text", "documents.read", new { documentId, offset, versionId }, cancellationToken);

    private async Task<JsonElement> ReadAsync(string operation, string scope, object arguments, CancellationToken cancellationToken)
    {
        var principal = accessor.HttpContext?.User;
        if (principal is null || !principal.HasScope(scope) ||
            !Guid.TryParse(principal.GetClaim("cc_grant"), out var grantId) ||
            !Guid.TryParse(principal.GetClaim(OpenIddictConstants.Claims.Subject), out var userId))
        {
            throw new McpException("This connection was not given the " + scope + " permission.");
        }
        try
        {
            return await bridge.ExecuteReadAsync(operation, grantId, userId, principal.GetClaim("cc_client")!,
                JsonSerializer.SerializeToElement(arguments, Json), cancellationToken);
        }
        catch (BridgeUnavailableException unavailable)
        {
            // Its one retryable message is meant for the user, and an MCP error keeps it.
            throw new McpException(unavailable.Message, unavailable);
        }
    }
}
