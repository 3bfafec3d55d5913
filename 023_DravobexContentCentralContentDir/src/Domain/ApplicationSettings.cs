using System;
using Dravobex.ContentCentral.ContentDirector.Domain.Repositories;

namespace Dravobex.ContentCentral.ContentDirector.Domain
{
    public class ApplicationSettings
    {
        /* --------------------------------------------------------------------------------------- */

        #region Attributes

        private string _localDocumentRepositoryPath = LocalDocumentRepository.DefaultRepositoryBasePath;
        private int _port = 54986;
        private bool _doNotShowInformationalBalloonTips = false;
        private int _upgradeVersionSequenceNumber = 0;
        private bool _checkForUpdate = true;
        private DateTime _lastCheckForUpdateUtc = DateTime.MinValue;

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Properties
        
        /// <summary>
        /// Path of folder where local documents are located (e.g., "C:\Users\User1\ContentDirectorFileRepository")
        /// </summary>
        public string LocalDocumentRepositoryPath
        {
            get { return _localDocumentRepositoryPath; }
            set { _localDocumentRepositoryPath = value; }
        }

        /// <summary>
        /// Port number on which app listens to messages from the web (eg, for editing file)
        /// </summary>
        public int Port
        {
            get { return _port; }
        }

        /// <summary>
        /// Used to allow users to not show informational balloon tips again
        /// </summary>
        public bool DoNotShowInformationalBalloonTips
        {
            get { return _doNotShowInformationalBalloonTips; }
            set { _doNotShowInformationalBalloonTips = value; }
        }

        /// <summary>
        /// Used to handle updates that need a single execution after upgrading (eg, registerServer)
        /// </summary>
        public int UpgradeVersionSequenceNumber
        {
            get { return _upgradeVersionSequenceNumber; }
            set { _upgradeVersionSequenceNumber = value; }
        }

        /// <summary>
        /// Used to indicate whether or not this application should attempt to automatically check for updates
        /// </summary>
        public bool CheckForUpdate
        {
            get { return _checkForUpdate; }
            set { _checkForUpdate = value; }
        }

        /// <summary>
        /// UTC time of last check for update (or DateTime.MinValue if never checked)
        /// </summary>
        public DateTime LastCheckForUpdateUtc
        {
            get { return _lastCheckForUpdateUtc; }
            set { _lastCheckForUpdateUtc = value; }
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */
    }
}
