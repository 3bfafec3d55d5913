using System.Security.Cryptography;
using System.Text;

namespace Dravobex.Diagnostics.Core.Provisioning;

/// <summary>Enrollment of a licensed product installation for support.</summary>
public static class LicensedEnrollmentSetup
{
    /// <summary>
    /// The support-side id of a product's customer, installation or enrollment: a name-based GUID, so the same
    /// inputs always give the same id and different kinds or products never share one.
    /// </summary>
    public static string SupportId(string kind, string product, string id)
    {
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes("dravobex-support-id:" + kind + ":" + product + ":" + id));
        // Version and variant bits of a name-based GUID (RFC 9562).
        hash[6] = (byte)((hash[6] & 0x0F) | 0x80);
        hash[8] = (byte)((hash[8] & 0x3F) | 0x80);
        return new Guid(hash.AsSpan(0, 16), bigEndian: true).ToString();
    }
}
