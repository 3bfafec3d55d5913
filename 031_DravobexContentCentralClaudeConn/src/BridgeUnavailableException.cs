/*
 * Single exception raised for any failed or rejected bridge read.
 */
namespace Dravobex.ContentCentral.ClaudeConnect;

public sealed class BridgeUnavailableException()
: Exception("Content Central could not complete this request. Please try again.");
