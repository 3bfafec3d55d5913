/*
 * Outcome of an authenticity check; the default value 0 is Authentic.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Licensing {

    public enum VerificationResult {
        Authentic,
        Tampered,
        Indeterminate
    }

}
