// Stand-in for the Sage 50 (US) desktop program, which is not installed here: the failure its sessions report.
using System;
using System.Runtime.InteropServices;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.API
{
    /// <summary>
    /// The error a session with Sage 50 gives when Sage 50 is not installed: its COM class is not registered.
    /// </summary>
    internal static class Sage50NotInstalled
    {
        /// <summary>REGDB_E_CLASSNOTREG</summary>
        private const int ClassNotRegistered = unchecked((int)0x80040154);

        internal static COMException Exception()
        {
            return new COMException("Sage 50 is not installed on this computer, so no Sage 50 session can be opened.", ClassNotRegistered);
        }
    }
}
