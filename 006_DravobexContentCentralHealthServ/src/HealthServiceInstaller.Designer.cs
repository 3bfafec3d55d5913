namespace Dravobex.ContentCentral.HealthService
{
    using System.ServiceProcess;
    using Dravobex.NetExt.ServiceProcess;
    using System.Configuration.Install;
    using System.ComponentModel;

    [RunInstaller(true)]
    public class HealthServiceInstaller : Installer
    {
        private IContainer components;

        private ServiceProcessInstaller HealthServiceServiceProcessInstaller;
        private ServiceInstallerEx HealthServiceServiceInstaller;

        public HealthServiceInstaller()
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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HealthServiceServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.HealthServiceServiceInstaller = new Dravobex.NetExt.ServiceProcess.ServiceInstallerEx();
            // 
            // HealthServiceServiceProcessInstaller
            // 
            this.HealthServiceServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.HealthServiceServiceProcessInstaller.Password = null;
            this.HealthServiceServiceProcessInstaller.Username = null;
            // 
            // HealthServiceServiceInstaller
            // 
            this.HealthServiceServiceInstaller.Description = "Monitors Content Central service health and manages licensing with the Dravobex licensing server.";
            this.HealthServiceServiceInstaller.DisplayName = "Dravobex Content Central Health Service";
            this.HealthServiceServiceInstaller.LogName = "ContentCentral";
            this.HealthServiceServiceInstaller.ServiceName = "AdmCCHealthSvc";
            this.HealthServiceServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.HealthServiceServiceProcessInstaller,
            this.HealthServiceServiceInstaller});

        }

        #endregion
    }
}
