/*
 * Defines how the connector asks Content Central whether a grant is still active for a user and
 * client, and how it runs a named read operation with JSON arguments.
 */
using System.Text.Json;

namespace Dravobex.ContentCentral.ClaudeConnect;

public interface IContentCentralBridge
{
    Task<bool> IsGrantActiveAsync(Guid grantId, Guid userId, string clientId, CancellationToken cancellationToken);
    Task<JsonElement> ExecuteReadAsync(string operation, Guid grantId, Guid userId, string clientId, JsonElement arguments, CancellationToken cancellationToken);
}
