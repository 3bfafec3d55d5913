using System;

namespace SetupHelper
{
    /// <summary>
    /// The installer transaction's hold on the ancillary IIS record.
    /// </summary>
    internal static class TransactionalInstaller
    {
        /// <summary>
        /// Runs once a runtime mutation is admitted. The record a committed installation verified
        /// stops counting as verified: when this attempt recorded no state of its own it becomes the
        /// pending record that rollback restores, otherwise the pending record replaces it. Throws
        /// when that cannot be done, so the admission is rolled back.
        /// </summary>
        internal static void DemoteVerifiedAncillaryState()
        {
            string verified, pending;
            if (!Program.TryReadProtectedInstallerStateFile(ConfigureIis.VerifiedAncillaryStatePath, long.MaxValue, out verified) ||
                !Program.TryReadProtectedInstallerStateFile(ConfigureIis.AncillaryStatePath, long.MaxValue, out pending))
                throw new InvalidOperationException("The installer's IIS state records are unsafe.");
            if (verified == null)
                return;
            if ((pending == null && !Program.TryWriteProtectedInstallerStateFile(ConfigureIis.AncillaryStatePath, verified)) ||
                !Program.TryRemoveProtectedInstallerStateFile(ConfigureIis.VerifiedAncillaryStatePath, verified))
                throw new InvalidOperationException("The verified IIS state record could not be demoted.");
        }
    }
}
