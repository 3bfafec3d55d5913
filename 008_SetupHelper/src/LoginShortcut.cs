using System.IO;
using System.Text;

namespace SetupHelper
{
    /// <summary>
    /// Holds no state or behaviour; its constructor does nothing.
    /// </summary>
    class LoginShortcut
    {
        public LoginShortcut() {

        }

        /// <summary>
        /// Writes the login shortcut as an Internet shortcut that opens the Content Central login
        /// page on this machine. Best effort: any error leaves the shortcut as it was.
        /// </summary>
        public static bool LoginSC(string shortcutFilespec)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(shortcutFilespec) || !Path.IsPathRooted(shortcutFilespec))
                    return false;
                File.WriteAllText(shortcutFilespec,
                    "[InternetShortcut]\r\nURL=http://localhost/" + ContentCentralIisSite.ApplicationName + "/Login.aspx\r\n",
                    Encoding.ASCII);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
