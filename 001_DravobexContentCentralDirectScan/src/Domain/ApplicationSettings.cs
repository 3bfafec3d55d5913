using System.Collections.Generic;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain
{
    public class ApplicationSettings
    {
        /* --------------------------------------------------------------------------------------- */

        #region Attributes

        private int _port = CandidatePorts[0];
        private bool _doNotShowInformationalBalloonTips = false;
        private List<string> _trustedOrigins = new List<string>();

        #endregion

        /* --------------------------------------------------------------------------------------- */

        #region Properties

        /// <summary>
        /// The ports the agent may listen on, in the order tried; each one also takes the port above it
        /// for the SOAP endpoint. The capture page looks for the agent on these (the web application's
        /// Content-Security-Policy admits 54988 beside Content Director's 54986 and 54987).
        /// </summary>
        public static readonly int[] CandidatePorts = { 54988, 54990, 54992, 54994 };

        /// <summary>
        /// Port on which the agent listens to the capture page (tried first when it is a candidate)
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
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
        /// Origins of the Content Central servers whose pages may use the agent (e.g., "https://cc.example.com")
        /// </summary>
        public List<string> TrustedOrigins
        {
            get { return _trustedOrigins; }
        }

        #endregion

        /* --------------------------------------------------------------------------------------- */
    }
}
