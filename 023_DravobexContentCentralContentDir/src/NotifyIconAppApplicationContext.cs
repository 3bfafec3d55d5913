/*
 * Wraps a tray-icon application in a WinForms ApplicationContext so that closing the tray app ends
 * the message loop. Run starts the wrapped app and returns the context, ready for Application.Run.
 * The balloon-tip helpers forward to the wrapped app, with a default timeout.
 */
#region Using Directives

using Dravobex.ContentCentral.ContentDirector.UI;
using System;
using System.Windows.Forms;

#endregion

namespace Dravobex.ContentCentral.ContentDirector
{
    public class NotifyIconAppApplicationContext : ApplicationContext
    {
        #region Private Fields

        private NotifyIconApp _notifyIconApp;

        #endregion

        #region Constructors

        public NotifyIconAppApplicationContext(NotifyIconApp notifyIconApp)
        {
            _notifyIconApp = notifyIconApp;
            // Without this subscription, closing the tray app would leave Application.Run blocked,
            // and the process would keep running.
            _notifyIconApp.Closed += _notifyIconApp_Closed;
        }

        #endregion

        #region Public Methods

        public void Close()
        {
            _notifyIconApp.Close();
        }

        #endregion

        #region Private Methods

        private void _notifyIconApp_Closed(object sender, EventArgs e)
        {
            // Ends the message loop started by Application.Run(context), so Main continues past
            // that call.
            ExitThread();
        }

        #endregion

        #region Public Methods

        public NotifyIconAppApplicationContext Run()
        {
            _notifyIconApp.Run();
            // Returning this lets a caller start the tray app and hand the context to
            // Application.Run in one expression.
            return this;
        }

        public void ShowBalloonTip(string title, string text, ToolTipIcon icon, BalloonTipType tipType)
        {
            // Uses a fixed 5000 ms timeout; the overload below takes a caller-chosen timeout.
            _notifyIconApp.ShowBalloonTip(5000, title, text, icon, tipType);
        }

        public void ShowBalloonTip(int timeoutMilliseconds, string title, string text, ToolTipIcon icon, BalloonTipType tipType)
        {
            _notifyIconApp.ShowBalloonTip(timeoutMilliseconds, title, text, icon, tipType);
        }
        #endregion
    }
}
