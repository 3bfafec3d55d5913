/*
 * Holds the versions the server reports and compares them with the executing assembly's version,
 * captured when the result object is created, to flag whether an update is available or required.
 */
using System;
using System.Reflection;

namespace Dravobex.ContentCentral.ContentDirector.Domain.ApplicationUpdateManager
{
    public class CheckForUpdateResult
    {
        #region Public Members

        public Version CurrentVersion
        {
            get { return _currentVersion; }
        }

        public Version AvailableVersion { get; set; }

        public Version MinimumVersion { get; set; }

        public bool IsUpdateAvailable
        {
            get { return AvailableVersion > CurrentVersion; }
        }

        public bool IsUpdateRequired
        {
            get { return MinimumVersion > CurrentVersion; }
        }

        #endregion

        #region Private Fields

        private Version _currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

        #endregion
    }
}
