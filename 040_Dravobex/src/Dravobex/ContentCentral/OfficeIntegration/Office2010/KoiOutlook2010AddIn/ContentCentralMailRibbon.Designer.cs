using System;
using System.ComponentModel;
using Microsoft.Office.Tools.Ribbon;

namespace Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn
{
    partial class ContentCentralMailRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public ContentCentralMailRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                app = null;
                settings = null;
                mail = null;
                koiConnector = null;                
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnCapture = this.Factory.CreateRibbonButton();
            this.btnUpdate = this.Factory.CreateRibbonButton();
            this.btnCheckOut = this.Factory.CreateRibbonButton();
            this.btnSettings = this.Factory.CreateRibbonButton();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "Content Central";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnCapture);
            this.group1.Items.Add(this.btnUpdate);
            this.group1.Items.Add(this.btnCheckOut);
            this.group1.Items.Add(this.btnSettings);
            this.group1.Items.Add(this.btnAbout);
            this.group1.Label = "Management";
            this.group1.Name = "group1";
            // 
            // btnCapture
            // 
            this.btnCapture.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCapture.Image = global::KoiOutlook2010AddIn.Properties.Resources.adddocumenticon;
            this.btnCapture.Label = "Capture New";
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.ShowImage = true;
            // 
            // btnUpdate
            // 
            this.btnUpdate.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnUpdate.Image = global::KoiOutlook2010AddIn.Properties.Resources.commitdocument;
            this.btnUpdate.Label = "Update Document";
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.ShowImage = true;
            // 
            // btnCheckOut
            // 
            this.btnCheckOut.Image = global::KoiOutlook2010AddIn.Properties.Resources.checkin;
            this.btnCheckOut.Label = "Check Out";
            this.btnCheckOut.Name = "btnCheckOut";
            this.btnCheckOut.ShowImage = true;
            // 
            // btnSettings
            // 
            this.btnSettings.Image = global::KoiOutlook2010AddIn.Properties.Resources.settings;
            this.btnSettings.Label = "Settings";
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ShowImage = true;
            // 
            // btnAbout
            // 
            this.btnAbout.Image = global::KoiOutlook2010AddIn.Properties.Resources.about;
            this.btnAbout.Label = "About";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ShowImage = true;
            // 
            // ContentCentralMailRibbon
            // 
            this.Name = "ContentCentralMailRibbon";
            this.RibbonType = "Microsoft.Outlook.Mail.Read";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.ContentCentralMailRibbon_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal RibbonTab tab1;
        internal RibbonGroup group1;
        internal RibbonButton btnCapture;
        internal RibbonButton btnUpdate;
        internal RibbonButton btnCheckOut;
        internal RibbonButton btnSettings;
        internal RibbonButton btnAbout;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "11.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
    {
        internal ContentCentralMailRibbon ContentCentralMailRibbon
        {
            get { return this.GetRibbon<ContentCentralMailRibbon>(); }
        }
        internal ContentCentralExplorerRibbon ContentCentralExplorerRibbon
        {
            get { return this.GetRibbon<ContentCentralExplorerRibbon>(); }
        }

        internal ThisRibbonCollection(RibbonFactory factory)
            : base(factory)
        {
        }

        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector); }
        }
        internal ThisRibbonCollection this[Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get { return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer); }
        }
    }
}
