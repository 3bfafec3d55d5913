/*
 * Signer identity from a verified package signature, plus optional issuer keys, key usages and
 * installer data.
 */
namespace Dravobex.Diagnostics.Core.Updates;

public sealed record VerifiedPackagePublisher (
    string Subject,
    string PublicKeySha256,
    string[]? IssuerPublicKeys = null,
    string[]? EnhancedKeyUsages = null,
    WindowsInstallerPackage? InstallerPackage = null );
