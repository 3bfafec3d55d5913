using System.ServiceProcess;

namespace Dravobex.ContentCentral.CaptureService
{
	internal static class Program
	{
		/// <summary>
		/// Runs the Capture Service under the service control manager (mono-service here).
		/// </summary>
		private static void Main()
		{
			ServiceBase.Run(new ServiceBase[] { new CaptureService() });
		}
	}
}
