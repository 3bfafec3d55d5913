/*
 * Covers how the ConnectionInfo settings file, a Nini-style XML document, becomes the default
 * EntitySpaces connection. One test writes the file to the path the host reads, first without an
 * SQL section to see set-up refused, then with a server, port, database, SQL login and an
 * encrypted password. It then checks the connection EntitySpaces holds, down to the parsed
 * connection string. The other test checks that a document carrying a DTD is rejected while it is
 * read.
 */
using System.Data.SqlClient;
using System.IO;
using Dravobex.NetExt.Security.Cryptography;
using EntitySpaces.Interfaces;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class ConnectionInfoTests
	{
		[Fact]
		public void ConnectionInfo_xml_becomes_the_default_EntitySpaces_connection()
		{
			// %ProgramData% is CommonApplicationData, which Mono fixes at /usr/share: the file goes where a
			// host on this machine reads it, and whatever was there is put back.
			string path = TheSystem.ConnectionInfoFilePath;
			// A null here records that no file existed, so the finally block deletes the file
			// rather than restoring it.
			string before = File.Exists(path) ? File.ReadAllText(path) : null;
			try
			{
				// A file without its SQL section is refused, and set-up can be tried again.
				File.WriteAllText(path, "<Nini><Section Name=\"ApplicationLocations\" /></Nini>");
				Assert.Throws<InvalidDataException>(() => TheSystem.SetupSqlConnection());

				File.WriteAllText(path,
					"<Nini><Section Name=\"SQL\">" +
					"<Key Name=\"ServerName\" Value=\"127.0.0.1\" /><Key Name=\"Port\" Value=\"14330\" /><Key Name=\"DbName\" Value=\"CCTests\" />" +
					"<Key Name=\"UserAuthType\" Value=\"SQL\" /><Key Name=\"UserName\" Value=\"cc_user\" />" +
					"<Key Name=\"UserPass\" Value=\"" + RijndaelEnhancedFips.QuickEncrypt("cc-pass", "<PASS_PHRASE>", "<INIT_VECTOR_16>") + "\" />" +
					"</Section><Section Name=\"EntitySpacesConnectionInfo\"><Key Name=\"Name\" Value=\"CCTests\" /><Key Name=\"CommandTimeout\" Value=\"45\" /></Section></Nini>");
				TheSystem.SetupSqlConnection();

				esConnectionElement connection = esConfigSettings.DefaultConnection;
				// StartsWith rather than Equal: the name is only required to begin with the
				// configured Name.
				Assert.StartsWith("CCTests", connection.Name);
				Assert.Equal(45, connection.CommandTimeout);
				Assert.Equal("EntitySpaces.SqlClientProvider", connection.Provider);
				Assert.Equal("DataProvider", connection.ProviderClass);
				Assert.Equal(esSqlAccessType.DynamicSQL, connection.SqlAccessType);
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connection.ConnectionString);
				// Server name and port are joined with a comma, the SqlClient form of a port in
				// Data Source.
				Assert.Equal("127.0.0.1,14330", builder.DataSource);
				Assert.Equal("CCTests", builder.InitialCatalog);
				// UserAuthType SQL selects an SQL login, so integrated security stays off.
				Assert.False(builder.IntegratedSecurity);
				Assert.Equal("cc_user", builder.UserID);
				Assert.Equal("cc-pass", builder.Password);
			}
			finally
			{
				if (before == null)
					File.Delete(path);
				else
					File.WriteAllText(path, before);
			}
		}

		[Fact]
		public void Settings_documents_with_a_DTD_are_refused()
		{
			// An internal entity declaration is enough for the document to be refused, even though
			// the entity is never used.
			Assert.Throws<System.Xml.XmlException>(() => new ConnectionInfo(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<!DOCTYPE Nini [<!ENTITY x \"y\">]><Nini />"))));
		}
	}
}
