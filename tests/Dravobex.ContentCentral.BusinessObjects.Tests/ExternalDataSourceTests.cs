/*
 * Tests fields whose choice list is read from an external ODBC data source. A static constructor
 * runs once before the tests and sets up a private ODBC configuration whose data source is an
 * SQLite file holding a Customer table of names, blanks and a null. Each test registers an
 * ExternalDataSource and a choice field over that table in a fresh FakeDatabase, then reads the
 * field's choices. The values come back trimmed, without blanks or nulls, sorted and joined by
 * newlines, and a DSN that is not configured yields an empty string.
 */
using System;
using System.Data.Odbc;
using System.IO;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class ExternalDataSourceTests
	{
		// unixODBC reads the system data sources from $ODBCSYSINI/odbc.ini: a folder of the tests' own whose DSN
		// is an SQLite database file (libsqliteodbc) holding a customer table.
		private const string Dsn = "BusinessObjectsTestsSqlite";

		static ExternalDataSourceTests()
		{
			string folder = Path.Combine(Path.GetTempPath(), "bo-odbc-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			// Copying the machine's odbcinst.ini keeps the installed driver definitions, such as
			// SQLite3, available once ODBCSYSINI points at this folder.
			File.Copy("/etc/odbcinst.ini", Path.Combine(folder, "odbcinst.ini"));
			File.WriteAllText(Path.Combine(folder, "odbc.ini"), "[" + Dsn + "]\nDriver=SQLite3\nDatabase=" + Path.Combine(folder, "lookup.db") + "\n");
			// The variable is set before the first connection, so the driver manager reads its
			// data sources from this folder.
			Environment.SetEnvironmentVariable("ODBCSYSINI", folder);
			using (OdbcConnection connection = new OdbcConnection("DSN=" + Dsn))
			using (OdbcCommand command = connection.CreateCommand())
			{
				connection.Open();
				// The rows hold a padded value, a blank, a null and a value that sorts last, so
				// trimming, dropping empty values and sorting all show in the result.
				command.CommandText = "CREATE TABLE Customer (Name TEXT); INSERT INTO Customer VALUES ('Zeta Ltd'), ('  '), (NULL), (' Acme Corp ');";
				command.ExecuteNonQuery();
			}
		}

		private static DocTypeField ChoiceField(FakeDatabase database, string dsn)
		{
			ExternalDataSource source = new ExternalDataSource();
			source.AddNew();
			source.Id = Guid.NewGuid();
			source.Name = "Customers";
			source.OdbcDsn = dsn;
			source.UseBracketedConnectionString = false;
			database.Add(source);

			DocTypeField field = new DocTypeField();
			field.AddNew();
			field.Id = Guid.NewGuid();
			field.Name = "Customer";
			field.ChoiceListFromExternalDataSource = true;
			field.ExternalDataSource = source.Id;
			field.ExternalDataTable = "[Customer]"; // as the settings screen stores it: an identifier of the source's table list
			field.ExternalDataColumn = "Name";
			// Asks for the sorted order that the first test expects.
			field.KeepFieldChoicesSorted = true;
			return field;
		}

		[Fact]
		public void A_field_fed_by_an_ODBC_source_offers_the_trimmed_sorted_values_of_its_column()
		{
			FakeDatabase database = FakeDatabase.Install();

			Assert.Equal("Acme Corp\nZeta Ltd", ChoiceField(database, Dsn).GetLocalOrSharedFieldChoices());
		}

		[Fact]
		public void A_source_that_cannot_be_reached_offers_no_choices()
		{
			FakeDatabase database = FakeDatabase.Install();

			// A DSN missing from odbc.ini makes the lookup fail, and the choices come back as an
			// empty string instead of an exception.
			Assert.Equal("", ChoiceField(database, "NoSuchDsn").GetLocalOrSharedFieldChoices());
		}
	}
}
