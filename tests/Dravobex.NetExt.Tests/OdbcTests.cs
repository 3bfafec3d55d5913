/*
 * Runs against unixODBC with a SQLite3 driver. A static field builds a temporary configuration
 * folder once and points ODBCSYSINI at it, so the listed data sources are the two it writes. The
 * tests check listing and opening a source, the connection string built from credentials, and how
 * each product's command class quotes identifiers.
 */
using System;
using System.Data.Odbc;
using System.IO;
using Dravobex.NetExt.Data.Odbc;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class OdbcTests
	{
		// unixODBC reads the system data sources from $ODBCSYSINI/odbc.ini: point it at a folder
		// of the test's own, whose DSN uses the SQLite3 driver on a database file (libsqliteodbc).
		private static readonly string ConfigFolder = MakeConfig();

		/// <summary>
		/// Copies the machine's driver list so the name SQLite3 resolves, then writes two DSNs in
		/// the order the listing test expects them back.
		/// </summary>
		private static string MakeConfig()
		{
			string dir = Path.Combine(Path.GetTempPath(), "netext-odbc-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.Copy("/etc/odbcinst.ini", Path.Combine(dir, "odbcinst.ini"));
			File.WriteAllText(Path.Combine(dir, "odbc.ini"),
				"[NetExtSqlite]\nDriver=SQLite3\nDatabase=" + Path.Combine(dir, "test.db") + "\n\n" +
				"[NetExtOther]\nDriver=SQLite3\nDatabase=" + Path.Combine(dir, "other.db") + "\n");
			// The variable is set for the whole process, so it affects every ODBC use during the
			// test run.
			Environment.SetEnvironmentVariable("ODBCSYSINI", dir);
			return dir;
		}

		[Fact]
		public void ListsSystemDataSourcesAndOpensOne()
		{
			// The two names must come back in the order they were written to odbc.ini.
			Assert.Equal(new[] { "NetExtSqlite", "NetExtOther" }, Odbc.GetSystemDataSources().ToArray());

			var source = new OdbcDataSource("NetExtSqlite");
			source.TestConnection();
			Assert.Throws<OdbcException>(() => new OdbcDataSource("NoSuchDsn").TestConnection());
		}

		[Fact]
		public void ConnectionStringCarriesCredentialsOnlyWhenGiven()
		{
			Assert.Equal("DSN=A", new OdbcDataSource("A").GetConnection().ConnectionString);
			// A user name alone still adds an empty PWD; with the last argument true, both values
			// are wrapped in braces.
			Assert.Equal("DSN=A;UID=u;PWD=", new OdbcDataSource("A", "u", null, false).GetConnection().ConnectionString);
			Assert.Equal("DSN=A;UID={u};PWD={p}", new OdbcDataSource("A", "u", "p", true).GetConnection().ConnectionString);
		}

		[Fact]
		public void QuotesIdentifiersTheWayEachProductExpects()
		{
			var source = new OdbcDataSource("NetExtSqlite");
			var withSchema = new TableInfo("dbo", "Customer");
			var noSchema = new TableInfo(null, "Customer");

			// The Sql command brackets each part and the PostgreSQL one uses double quotes. MySQL
			// drops the schema and Oracle leaves the names bare, joined by a dot. With no schema,
			// only the bracketed table name remains.
			Assert.Equal("[dbo].[Customer]", new SqlOdbcDataSourceCommand(source).FormatTableIdentifier(withSchema));
			Assert.Equal("[Customer]", new SqlOdbcDataSourceCommand(source).FormatTableIdentifier(noSchema));
			Assert.Equal("\"dbo\".\"Customer\"", new PostgreSqlDataSourceCommand(source).FormatTableIdentifier(withSchema));
			Assert.Equal("Customer", new MySQLOdbcDataSourceCommand(source).FormatTableIdentifier(withSchema));
			Assert.Equal("dbo.Customer", new OracleOdbcDataSourceCommand(source).FormatTableIdentifier(withSchema));
			Assert.Equal("\"Name\"", new PostgreSqlDataSourceCommand(source).FormatColumnIdentifier("Name"));
		}
	}
}
