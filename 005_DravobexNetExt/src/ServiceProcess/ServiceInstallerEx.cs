using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;

namespace Dravobex.NetExt.ServiceProcess
{
	/// <summary>
	/// A service installer that also names the event log the service writes to, and installs or
	/// uninstalls the service of the running executable from its own command line (-i / -u).
	/// </summary>
	public class ServiceInstallerEx : ServiceInstaller
	{
		/// <summary>
		/// The event log the service's event source is registered in. Empty keeps the default
		/// (Application).
		/// </summary>
		public string LogName { get; set; }

		public override void Install(IDictionary stateSaver)
		{
			ApplyLogName();
			base.Install(stateSaver);
		}

		public override void Uninstall(IDictionary savedState)
		{
			ApplyLogName();
			base.Uninstall(savedState);
		}

		/// <summary>
		/// Points the event log installers this installer carries at LogName.
		/// </summary>
		private void ApplyLogName()
		{
			if (string.IsNullOrEmpty(LogName))
				return;

			foreach (Installer installer in Installers)
			{
				EventLogInstaller eventLogInstaller = installer as EventLogInstaller;
				if (eventLogInstaller != null)
					eventLogInstaller.Log = LogName;
			}
		}

		/// <summary>
		/// Runs the installers of the entry executable, as InstallUtil would.
		/// </summary>
		public static void InstallService()
		{
			ManagedInstallerClass.InstallHelper(new string[] { Assembly.GetEntryAssembly().Location });
		}

		/// <summary>
		/// Runs the installers of the entry executable in uninstall mode, as InstallUtil /u would.
		/// </summary>
		public static void UninstallService()
		{
			ManagedInstallerClass.InstallHelper(new string[] { "/u", Assembly.GetEntryAssembly().Location });
		}
	}
}
