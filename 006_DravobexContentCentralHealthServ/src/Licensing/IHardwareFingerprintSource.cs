/*
 * Supplies three hardware identifiers as strings: CPU, BIOS and baseboard.
 */
namespace Dravobex.ContentCentral.HealthService.Licensing {
    public interface IHardwareFingerprintSource {
        string GetCpuId();
        string GetBiosFingerprint();
        string GetBaseBoardFingerprint();
    }

}
