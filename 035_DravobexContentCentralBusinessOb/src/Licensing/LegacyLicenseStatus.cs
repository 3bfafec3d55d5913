/*
 * Older-scheme license states, which split evaluation and full licenses into valid, expired and
 * invalid.
 */
namespace Dravobex.ContentCentral.BusinessObjects.Licensing {

    public enum LegacyLicenseStatus {
        Eval,
        EvalExpired,
        EvalInvalid,
        Invalid,
        Licensed,
        Expired
    }

}
