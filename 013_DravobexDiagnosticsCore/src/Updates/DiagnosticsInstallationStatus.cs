/*
 * The summary registration state, paired with the product registrations behind it.
 */
namespace Dravobex.Diagnostics.Core.Updates;

public sealed record DiagnosticsInstallationStatus (
    string Registration,
    RegisteredDiagnosticsProduct[] Products );
