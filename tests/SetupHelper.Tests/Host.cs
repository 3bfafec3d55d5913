/*
 * Runs the setup helper's entry point with Console.Out and Console.Error captured, calls its
 * non-public static methods by name through reflection, and prepares the files those calls read.
 * ConnectionInfoFile moves the real ConnectionInfo.xml aside, writes the test's text (or none) and
 * puts the real file back on Dispose, while FakeConfigurationManager writes a shell script under
 * the Configuration Manager's file name that logs each call's arguments to calls.log. Sha256Of
 * gives the hash in the form the helper's expected-hash switch takes, and Quoted keeps rooted
 * paths from reading as switches.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace SetupHelper.Tests
{
	/// <summary>Runs the helper's own Main and private members, and sets up the files they read.</summary>
	internal static class Host
	{
		/// <summary>
		/// The ConnectionInfo.xml location under the common application-data folder, which
		/// ConnectionInfoFile replaces and restores.
		/// </summary>
		internal static string ConnectionInfoPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			"Dravobex", "Content Central", "ConnectionInfo.xml");

		internal const string ConnectionInfoXml =
			"<ConnectionInfo><Section Name=\"SQL\"><Key Name=\"ServerName\" Value=\"db.example\" />" +
			"<Key Name=\"Database\" Value=\"ContentCentral\" /></Section></ConnectionInfo>";

		/// <summary>
		/// Returns Main's exit code; output and error are set in the finally block, so they hold
		/// what was written even when Main throws.
		/// </summary>
		internal static int Run(out string output, out string error, params string[] args)
		{
			TextWriter oldOut = Console.Out, oldError = Console.Error;
			StringWriter outWriter = new StringWriter(), errorWriter = new StringWriter();
			Console.SetOut(outWriter);
			Console.SetError(errorWriter);
			try
			{
				return (int)typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetOut(oldOut);
				Console.SetError(oldError);
				output = outWriter.ToString();
				error = errorWriter.ToString();
			}
		}

		internal static T Call<T>(Type type, string name, params object[] args)
		{
			// Single requires exactly one non-public static method with this name and parameter
			// count; none or several throw InvalidOperationException, and public methods are never
			// found.
			MethodInfo method = type.GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
				.Single(m => m.Name == name && m.GetParameters().Length == args.Length);
			return (T)method.Invoke(null, args);
		}

		internal static T Call<T>(string name, params object[] args)
		{
			return Call<T>(typeof(Program), name, args);
		}

		/// <summary>The Windows-style switch parser takes a leading '/' for a switch; quotes keep a rooted path a parameter.</summary>
		internal static string Quoted(string path)
		{
			return "\"" + path + "\"";
		}

		internal static string Sha256Of(string path)
		{
			using (var sha = System.Security.Cryptography.SHA256.Create())
			using (var stream = File.OpenRead(path))
				return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty);
		}
	}

	/// <summary>Puts a ConnectionInfo.xml in place (or none), and puts back what was there.</summary>
	internal sealed class ConnectionInfoFile : IDisposable
	{
		/// <summary>
		/// Path of the moved-aside original, or null when no ConnectionInfo.xml existed.
		/// </summary>
		private readonly string saved;

		internal ConnectionInfoFile(string xml)
		{
			if (File.Exists(Host.ConnectionInfoPath))
			{
				saved = Host.ConnectionInfoPath + ".tests-saved";
				// Copies, then deletes, so a null xml leaves no file at the real path during the
				// test.
				File.Copy(Host.ConnectionInfoPath, saved, true);
				File.Delete(Host.ConnectionInfoPath);
			}
			if (xml != null)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Host.ConnectionInfoPath));
				File.WriteAllText(Host.ConnectionInfoPath, xml);
			}
		}

		public void Dispose()
		{
			// Removes the test's file first, so without an original nothing is left behind.
			File.Delete(Host.ConnectionInfoPath);
			if (saved != null)
			{
				File.Copy(saved, Host.ConnectionInfoPath, true);
				File.Delete(saved);
			}
		}
	}

	/// <summary>
	/// A Configuration Manager stand-in: a script under the real file name that logs each call's
	/// arguments and answers -UpdateDb and -GenerateDb with the given exit codes.
	/// </summary>
	internal sealed class FakeConfigurationManager : IDisposable
	{
		/// <summary>
		/// A new GUID per instance keeps each fake in its own folder, removed whole on Dispose.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "setuphelper-tests-" + Guid.NewGuid().ToString("N"));

		internal FakeConfigurationManager(int updateDbExit, int generateDbExit)
		{
			Directory.CreateDirectory(folder);
			Path_ = System.IO.Path.Combine(folder, "Dravobex.ContentCentral.ConfigurationManager.exe");
			// The script appends all its arguments as one log line, then exits with the given code
			// when the first argument is -UpdateDb or -GenerateDb and with 0 otherwise.
			File.WriteAllText(Path_, "#!/bin/sh\necho \"$@\" >> \"" + LogPath + "\"\ncase \"$1\" in -UpdateDb) exit " +
				updateDbExit + ";; -GenerateDb) exit " + generateDbExit + ";; esac\nexit 0\n");
			// The script runs only once it is marked executable, which needs a Unix chmod.
			Process.Start("chmod", "+x \"" + Path_ + "\"").WaitForExit();
		}

		internal string Path_ { get; private set; }

		internal string LogPath
		{
			get { return System.IO.Path.Combine(folder, "calls.log"); }
		}

		internal string[] Calls
		{
			// An empty array when the script never ran, since the log is created by its first
			// call.
			get { return File.Exists(LogPath) ? File.ReadAllLines(LogPath) : new string[0]; }
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}
	}
}
