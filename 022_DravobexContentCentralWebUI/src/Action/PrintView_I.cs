/*
 * Print view that exposes an app data path and can either embed a PDF by URL or delay printing it
 * with a message.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Action
{
    public interface PrintView_I : WebUI.Base.IUserControlViewBase
    {
        // Internal

        string AppDataPath { get; }

        // Methods

        void AddPdfObject(string pdfUrl);
        void DelayPrint(string message, string pdfUrl);

    }
}
