/*
 * Describes how a Windows service is installed. The RunInstaller attribute lets installation tools
 * find this class. The constructor builds a process installer for the LocalSystem account and a
 * ServiceInstallerEx with the service's name, description, log name and automatic start, then adds
 * both to Installers so they run together.
 */
using System.Configuration.Install;

using Dravobex.NetExt.ServiceProcess;

namespace Dravobex.ContentCentral.IntegrationService
{
	[global::System.ComponentModel.RunInstallerAttribute(true)]
	public class IntegrationServiceInstaller : Installer
	{
		#region Fields (3) 

		private global::System.ComponentModel.IContainer components = null;
		private System.ServiceProcess.ServiceProcessInstaller IntegrationServiceServiceProcessInstaller;
		private ServiceInstallerEx IntegrationServiceServiceInstaller;

		#endregion Fields 

		#region Constructors (1) 

		public IntegrationServiceInstaller()
		{
			this.InitializeComponent();
		}

		#endregion Constructors 

		#region Methods (2) 

		// Protected Methods (1) 

		protected override void Dispose(bool disposing)
		{
			// Nothing in this class assigns components, so this check keeps Dispose from calling
			// through null, while base.Dispose still runs either way.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// Private Methods (1) 

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.IntegrationServiceServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
			this.IntegrationServiceServiceInstaller = new ServiceInstallerEx();
			// 
			// IntegrationServiceServiceProcessInstaller
			// 
			this.IntegrationServiceServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			this.IntegrationServiceServiceProcessInstaller.Password = null;
			this.IntegrationServiceServiceProcessInstaller.Username = null;
			// 
			// IntegrationServiceServiceInstaller
			// 
			this.IntegrationServiceServiceInstaller.Description = "Service used to process integration data";
			this.IntegrationServiceServiceInstaller.DisplayName = "Dravobex Content Central Integration Service";
			this.IntegrationServiceServiceInstaller.LogName = "ContentCentral";
			this.IntegrationServiceServiceInstaller.ServiceName = "AdmCCIntegrationSvc";
			this.IntegrationServiceServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
			// 
			// IntegrationServiceInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.IntegrationServiceServiceProcessInstaller,
            this.IntegrationServiceServiceInstaller});

		}

		#endregion Methods 
	}
}
