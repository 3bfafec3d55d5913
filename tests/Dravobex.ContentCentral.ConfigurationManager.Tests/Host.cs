using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ConfigurationManager;

namespace Dravobex.ContentCentral.ConfigurationManager.Tests
{
	/// <summary>
	/// Runs the Configuration Manager's own Main in this process and reads back what it wrote to the event log
	/// (Mono keeps the Windows event log in files, here in a folder of the tests).
	/// </summary>
	internal static class Host
	{
		/// <summary>Points at no listening port of this machine: every SQL Server job fails to connect.</summary>
		public const string ConnectionInfoXml =
			"<Nini><Section Name=\"SQL\"><Key Name=\"ServerName\" Value=\"127.0.0.1\" /><Key Name=\"Port\" Value=\"1\" />" +
			"<Key Name=\"DbName\" Value=\"CCTests\" /><Key Name=\"AdminAuthType\" Value=\"SQL\" /><Key Name=\"AdminName\" Value=\"sa\" />" +
			"<Key Name=\"UserAuthType\" Value=\"SQL\" /><Key Name=\"UserName\" Value=\"cc\" /></Section></Nini>";

		static Host()
		{
			string root = Path.Combine(Path.GetTempPath(), "cm-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(root, "eventlog"));
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
		}

		public static int Run(params string[] args)
		{
			return (int)typeof(DbGenerator).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}

		/// <summary>Runs Main and returns its exit code with the messages it logged under AdmCCWebsite.</summary>
		public static int Run(out List<string> events, params string[] args)
		{
			int before = Events().Count;
			int exitCode = Run(args);
			events = Events().Skip(before).ToList();
			return exitCode;
		}

		private static List<string> Events()
		{
			if (!EventLog.Exists("Application"))
				return new List<string>();
			using (EventLog log = new EventLog("Application"))
				return log.Entries.Cast<EventLogEntry>().Where(e => e.Source == "AdmCCWebsite").Select(e => e.Message).ToList();
		}

		/// <summary>What Main does before it opens the window: the business objects use ConnectionInfo.xml.</summary>
		public static void ConnectAsMain()
		{
			EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();
			Program.UpdateEntitySpacesConnection(new ConnectionInfo(true), true);
		}

		public static string Sha256OfConnectionInfo()
		{
			using (SHA256 sha = SHA256.Create())
			using (FileStream stream = File.OpenRead(TheSystem.ConnectionInfoFilePath))
				return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
		}

		/// <summary>
		/// Closes every message box the code under test opens while <paramref name="action"/> runs and returns
		/// their captions.
		/// </summary>
		public static List<string> AnsweringMessageBoxes(Action action)
		{
			List<string> captions = new List<string>();
			using (Timer timer = new Timer { Interval = 200 })
			{
				timer.Tick += (sender, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
					{
						captions.Add(form.Text);
						form.Close();
					}
				};
				timer.Start();
				action();
			}
			return captions;
		}
	}

	/// <summary>
	/// Holds ConnectionInfo.xml (%ProgramData%, which Mono fixes at /usr/share) as a test wants it and puts back
	/// whatever was there.
	/// </summary>
	internal sealed class ConnectionInfoFile : IDisposable
	{
		private readonly string path = TheSystem.ConnectionInfoFilePath;
		private readonly string before;

		public ConnectionInfoFile(string xml)
		{
			before = File.Exists(path) ? File.ReadAllText(path) : null;
			if (xml == null)
				File.Delete(path);
			else
				File.WriteAllText(path, xml);
		}

		public void Dispose()
		{
			if (before == null)
				File.Delete(path);
			else
				File.WriteAllText(path, before);
		}
	}
}
