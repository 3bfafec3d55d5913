using System.Text.Json;
using Dravobex.Diagnostics.Core.Configuration;

namespace Dravobex.Diagnostics.Core.Provisioning;

/// <summary>
/// The production support service a setup moves to: its authority and broker, and the keys its tokens are signed
/// with. The hosts are the placeholders the setup code names; the keys are placeholders too (public halves of keys
/// nobody holds), so nothing verifies against them until the real production keys are put here.
/// </summary>
public static class ProductionSupportProfile
{
    public const string AuthorityOrigin = "https://support-authority.example/";
    public const string BrokerOrigin = "https://support-broker.example/";

    public static EnrolledTrustKey[] ExecutionKeys { get; } =
        [Key("production-execution-1", "YwIylAJ18vudZogrcf4L_QWSSIBs8Apof0VKKAN5FAw", "Ky8pZqTWYV2QAu2HlZ6_STaqvurHiAFe1cwPQnKkBVg")];

    public static EnrolledTrustKey[] EnrollmentKeys { get; } =
        [Key("production-enrollment-1", "Benufl-YyZAJ7euS6qFCkhlz-NjfHzCQ5NXlhF1VFxE", "UztGaxPCDGoZSu7BLROqrz0aawoIsmrkf2rnA3i92Wk")];

    /// <summary>A licensed enrollment that has not yet moved to the production support profile.</summary>
    public static bool IsLegacyLicensedProfile(SetupConfiguration settings) => settings.LicensedEnrollment;

    /// <summary>
    /// The same setup on the production support profile: production authority, broker, issuer and keys, and no
    /// licensed enrollment or platform selection. Applying it twice gives the same settings.
    /// </summary>
    public static SetupConfiguration Apply(SetupConfiguration settings) => settings with
    {
        AuthorityOrigin = AuthorityOrigin,
        BrokerOrigin = BrokerOrigin,
        Issuer = AuthorityOrigin,
        Environment = "production",
        LicensedEnrollment = false,
        EnrollmentPlatform = null,
        TrustedKeys = ExecutionKeys,
        EnrollmentTrustedKeys = EnrollmentKeys
    };

    private static EnrolledTrustKey Key(string keyId, string x, string y) =>
        new(keyId, JsonSerializer.SerializeToElement(new Dictionary<string, string> { ["crv"] = "P-256", ["kty"] = "EC", ["x"] = x, ["y"] = y }));
}
