using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Licensing
{
    /// <summary>
    /// Called from the service operation invoker to verify the current license.
    /// Throws a FaultException when the license is invalid.
    /// </summary>
    public static class LicenseGuard
    {
        /// <summary>
        /// Machine-readable reason code carried by the FaultException so clients can
        /// distinguish a licensing failure from other operation faults.
        /// </summary>
        public const string FaultCodeLicenseInvalid = "license_invalid";

        /// <summary>
        /// Throws a FaultException if the license gate denies service operations.
        /// Uses the cached license state.
        /// </summary>
        public static void EnsureValid()
        {
            // Runs for every operation through CCOperationInvoker, before the operation body.
            if (BusinessObjects.Licensing.LicenseGate.MayRunCached())
            {
                return;
            }

            // The reason and code reach the client as a fault. The service error handler still
            // logs it.
            throw new FaultException(
                new FaultReason("Content Central license is not currently valid."),
                new FaultCode(FaultCodeLicenseInvalid));
        }
    }
}
