/*
 * Asks a Content Central server for its latest and minimum client versions and wraps them in a
 * CheckForUpdateResult. Also maps the sign of the stored upgrade sequence number in the program
 * settings to a status value. Defines a serializable exception type with the usual constructor
 * set.
 */
using System;
using System.Security.Cryptography;

namespace Dravobex.ContentCentral.ContentDirector.Domain.ApplicationUpdateManager
{
    public class ApplicationUpdateManager
    {
        #region Constructors

        public ApplicationUpdateManager()
        {
        }

        #endregion

        #region Public Methods

        #region CheckForUpdate

        /// <summary>
        /// The server call is synchronous. Each of the four components of the returned versions is
        /// copied into a System.Version, which throws ArgumentOutOfRangeException if any component
        /// is negative.
        /// </summary>
        public CheckForUpdateResult CheckForUpdate(
            ContentCentralServer ccServer)
        {
			// Check for an update on the Content Central server
            OfficeIntegration.CCVersionService.GetVersionInfoResponse response = ccServer.CheckForUpdate();

            // Convert the available version to a system version
            Version latestVersion = new Version(
                response.LatestVersion.Major,
                response.LatestVersion.Minor,
                response.LatestVersion.Build,
                response.LatestVersion.Revision);

            // The minimum version is copied the same way. CheckForUpdateResult compares both
            // versions with the running assembly version, so this method makes no decision itself.
            Version minimumVersion = new Version(
                response.MinimumVersion.Major,
                response.MinimumVersion.Minor,
                response.MinimumVersion.Build,
                response.MinimumVersion.Revision);

            // Return the result
            return new CheckForUpdateResult()
            {
                AvailableVersion = latestVersion,
                MinimumVersion = minimumVersion
            };
        }

        #endregion

        #region TestVersionSequenceNumber

        /// <summary>
        /// Only the sign of the stored setting decides the result. For example, -3 gives
        /// AppNumberIsLarger, 5 gives StoredNumberIsLarger, and 0 falls through both tests to Same.
        /// </summary>
        public VersionSequenceNumberStatus TestVersionSequenceNumber()
        {
            // See if the stored settings sequence number matches the exe sequence number
            if (0 > Program.Settings.UpgradeVersionSequenceNumber)
            {
                return VersionSequenceNumberStatus.AppNumberIsLarger;
            }

            if (0 < Program.Settings.UpgradeVersionSequenceNumber)
            {
                return VersionSequenceNumberStatus.StoredNumberIsLarger;
            }

            return VersionSequenceNumberStatus.Same;
        }

        #endregion

        #region PerformUpgrade

        public void PerformUpgrade()
        {
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// The attribute and the protected info/context constructor below let runtime serialization
    /// rebuild the exception, for instance when it crosses an application domain boundary.
    /// </summary>
    [Serializable]
    public class ApplicationUpdateRequiredException : Exception
    {
        #region Constructors

        public ApplicationUpdateRequiredException() { }
        public ApplicationUpdateRequiredException(string message) : base(message) { }
        public ApplicationUpdateRequiredException(string message, Exception inner) : base(message, inner) { }
        protected ApplicationUpdateRequiredException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        #endregion
    }
}
