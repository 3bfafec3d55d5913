using System;
using Microsoft.Office.Tools.Ribbon;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn
{
    /// <summary>
    /// The add-in object Outlook's VSTO runtime creates when it loads the add-in. It keeps the
    /// Outlook application for the ribbons (through Globals) and hands the runtime the Content
    /// Central ribbons of the mail window and the main window.
    /// </summary>
    public class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {
        internal Outlook.Application Application;

        public ThisAddIn(Microsoft.Office.Tools.Outlook.Factory factory, IServiceProvider serviceProvider)
            : base(factory, serviceProvider)
        {
            Application = (Outlook.Application)serviceProvider.GetService(typeof(Outlook.Application));

            Globals.Factory = factory;
            Globals.ThisAddIn = this;
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new ContentCentralMailRibbon(), new ContentCentralExplorerRibbon() };
        }
    }
}
