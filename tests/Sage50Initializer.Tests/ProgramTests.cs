/*
 * Runs the Sage 50 initializer's entry point with ConnectionInfo.xml aimed at a closed local port
 * and checks that the run fails at the database check, throwing SqlException before the IMPORTANT
 * authorization notice is written. The test saves any existing ConnectionInfo.xml and the console
 * writer, and puts both back in its finally block.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using Dravobex.ContentCentral.BusinessObjects;
using Xunit;

namespace Sage50Initializer.Tests
{
	public class ProgramTests
	{
		/// <summary>Points at no listening port of this machine: the database check fails to connect.</summary>
		private const string UnreachableSqlServer =
			"<Nini><Section Name=\"SQL\"><Key Name=\"ServerName\" Value=\"127.0.0.1\" /><Key Name=\"Port\" Value=\"1\" />" +
			"<Key Name=\"DbName\" Value=\"CCTests\" /><Key Name=\"UserAuthType\" Value=\"SQL\" /><Key Name=\"UserName\" Value=\"cc\" /></Section></Nini>";

		[Fact]
		public void With_the_database_unreachable_the_run_ends_at_the_schema_check_before_the_authorization_notice()
		{
			string path = TheSystem.ConnectionInfoFilePath;
			string before = File.Exists(path) ? File.ReadAllText(path) : null;
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			File.WriteAllText(path, UnreachableSqlServer);
			Console.SetOut(output);
			try
			{
				// Invoking the entry point through reflection wraps what it throws in
				// TargetInvocationException, so the SqlException is read from InnerException.
				TargetInvocationException stopped = Assert.Throws<TargetInvocationException>(
					() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
				Assert.IsType<SqlException>(stopped.InnerException);
				Assert.DoesNotContain("IMPORTANT", output.ToString());
			}
			finally
			{
				Console.SetOut(console);
				// With no file there before the test, the written one is deleted; otherwise the
				// earlier text is written back.
				if (before == null)
					File.Delete(path);
				else
					File.WriteAllText(path, before);
			}
		}
	}
}
