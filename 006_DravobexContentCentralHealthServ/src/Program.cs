namespace Dravobex.ContentCentral.HealthService
{
    using System;
    using System.ServiceProcess;

    internal static class Program
    {
        /// <summary>
        /// With no arguments the process runs as a service under the Service Control Manager.
        /// -heartbeat runs the same service in the console (runtime, licensing, monitoring and the
        /// heartbeat) until Enter is pressed.
        /// </summary>
        static void Main(string[] args)
        {
            if (args.Length > 0 && string.Equals(args[0], "-heartbeat", StringComparison.OrdinalIgnoreCase))
            {
                var service = new HealthService();
                service.StartInConsoleMode();
                Console.WriteLine("Health Service is running in the console. Press Enter to stop.");
                Console.ReadLine();
                service.StopInConsoleMode();
                return;
            }

            ServiceBase.Run(new ServiceBase[] { new HealthService() });
        }
    }
}
