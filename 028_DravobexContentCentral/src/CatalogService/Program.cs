using System;
using System.ServiceProcess;
using System.Threading;
using Dravobex.NetExt.Text;

namespace Dravobex.ContentCentral.CatalogService
{
	internal static class Program
	{
		static void Main(string[] args)
		{
			string sHelp = @"
Command Line Parameters

-console - Run the service in this console until Enter is pressed

** Examples **
Dravobex.ContentCentral.CatalogService -console
";

			if (args.Length == 0)
			{
				// With no arguments the process runs as a service under the Service Control Manager.
				ServiceBase.Run(new ServiceBase[] { new CatalogService() });
				return;
			}

			CommandLineParser clp = new CommandLineParser(args);
			if (clp.CLPairs.Length == 0 || clp.CLPairs[0].sSwitch.ToLower() != "console")
			{
				Console.WriteLine(sHelp);
				return;
			}

			CatalogService service = new CatalogService();
			service.ConsoleOutput = Console.Out;
			service.StartInConsoleMode();
			Console.WriteLine("Running in the console; press Enter to stop.");
			// Without console input the service runs until the process is ended.
			if (Console.ReadLine() == null)
				Thread.Sleep(Timeout.Infinite);
			service.StopInConsoleMode();
		}
	}
}
