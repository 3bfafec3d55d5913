using System;
using System.IO;
using System.Reflection;
using Dravobex.ContentCentral.BusinessObjects;

namespace QuickBooksDesktopInitializer.Tests
{
	/// <summary>Runs the initializer's own methods in this process with the console's input given and its output read back.</summary>
	internal static class Host
	{
		/// <summary>Points at no listening port of this machine: the database check fails to connect.</summary>
		public const string UnreachableSqlServer =
			"<Nini><Section Name=\"SQL\"><Key Name=\"ServerName\" Value=\"127.0.0.1\" /><Key Name=\"Port\" Value=\"1\" />" +
			"<Key Name=\"DbName\" Value=\"CCTests\" /><Key Name=\"UserAuthType\" Value=\"SQL\" /><Key Name=\"UserName\" Value=\"cc\" /></Section></Nini>";

		/// <summary>Calls the Program method; what it throws is left in <paramref name="thrown"/>.</summary>
		public static string Run(string method, string input, out Exception thrown, params object[] args)
		{
			TextWriter output = Console.Out;
			TextReader keyboard = Console.In;
			StringWriter written = new StringWriter();
			Console.SetOut(written);
			Console.SetIn(new StringReader(input));
			thrown = null;
			try
			{
				typeof(Program).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
			}
			catch (TargetInvocationException e)
			{
				thrown = e.InnerException;
			}
			finally
			{
				Console.SetOut(output);
				Console.SetIn(keyboard);
			}
			return written.ToString();
		}

		public static string Run(string method, string input, params object[] args)
		{
			Exception thrown;
			string written = Run(method, input, out thrown, args);
			if (thrown != null)
				throw new Exception(written, thrown);
			return written;
		}
	}

	/// <summary>Holds ConnectionInfo.xml (Mono's common application-data folder) as a test wants it and puts back what was there.</summary>
	internal sealed class ConnectionInfoFile : IDisposable
	{
		private readonly string path = TheSystem.ConnectionInfoFilePath;
		private readonly string before;

		public ConnectionInfoFile(string xml)
		{
			before = File.Exists(path) ? File.ReadAllText(path) : null;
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
