/*
 * Accepts exactly four failure codes by exact, case-sensitive match; null or any other string
 * returns false.
 */
namespace Dravobex.Diagnostics.Core.Protocol;
public static class ArtifactFailure{public static bool IsValid(string? code)=>code is "digest-mismatch" or "local-storage-unavailable" or "invalid-transfer-data" or "authorization-expired";}
