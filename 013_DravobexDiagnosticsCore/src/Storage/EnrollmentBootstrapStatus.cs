/*
 * Holds, for one target and request, which enrollment bootstrap steps have been saved, staged or
 * committed.
 */
using Dravobex.Diagnostics.Core.Protocol;

namespace Dravobex.Diagnostics.Core.Storage;

/// <summary>
/// Only ReceiptSaved is required; the other three flags default to false.
/// </summary>
public sealed record EnrollmentBootstrapStatus(
    Target Target,
    string RequestId,
    string RequestSha256,
    bool ReceiptSaved,
    bool ConfirmationSaved = false,
    bool ConfigurationStaged = false,
    bool ConfigurationCommitted = false);
