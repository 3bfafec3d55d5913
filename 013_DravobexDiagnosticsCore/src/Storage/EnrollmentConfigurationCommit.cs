namespace Dravobex.Diagnostics.Core.Storage;

using System.Security.Cryptography;
using Dravobex.Diagnostics.Core.Storage;
using Microsoft.IdentityModel.Tokens;

/// <summary>Durable exact-once ownership record after signed single-promotion enrollment.</summary>
public sealed record EnrollmentConfigurationCommit(
  string ConfigurationSha256,
  string ConfirmationSha256,
  bool AlreadyPresent);
