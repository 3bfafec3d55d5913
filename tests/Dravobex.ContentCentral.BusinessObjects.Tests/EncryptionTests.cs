/*
 * Checks how stored secrets are written and read back. ExternalDataSource keeps its ODBC password
 * as cipher text in its column and returns plain text from the property, and ConnectionInfo does
 * the same for the SQL user password. Values written with the older RijndaelEnhanced cipher still
 * decrypt. Cipher text made under another key reads back as an empty string rather than throwing.
 */
using System.IO;
using System.Text;
using Dravobex.NetExt.Security.Cryptography;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class EncryptionTests
	{
		// The placeholder key material the callers pass (ConnectionInfo.cs, ExternalDataSource.cs).
		private const string ConnectionInfoPassPhrase = "<PASS_PHRASE>";
		private const string ConnectionInfoInitVector = "<INIT_VECTOR_16>";

		private static ConnectionInfo ConnectionInfoWithUserPass(string cipherText)
		{
			string xml = "<Nini><Section Name=\"SQL\"><Key Name=\"UserPass\" Value=\"" + cipherText + "\" /></Section></Nini>";
			// Builds a settings document whose SQL section holds only the given UserPass and reads
			// it from memory, so no file is touched.
			return new ConnectionInfo(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
		}

		[Fact]
		public void Stored_secrets_are_encrypted_with_the_callers_key_and_read_back()
		{
			ExternalDataSource source = new ExternalDataSource();
			source.AddNew();
			source.OdbcPassword = "odbc-pass";
			// GetColumn reads the raw column and bypasses the property, so this is the value that
			// would be stored.
			string stored = (string)source.GetColumn(ExternalDataSourceMetadata.ColumnNames.OdbcPassword);

			Assert.NotEqual("odbc-pass", stored);
			Assert.Equal("odbc-pass", RijndaelEnhancedFips.QuickDecrypt(stored, "{PASS-PHRASE-PLACEHOLDER}", "{IV-PLACEHOLDER}"));
			Assert.Equal("odbc-pass", source.OdbcPassword);

			// Starting from an empty UserPass, the value given to the setter must read back
			// through the getter.
			ConnectionInfo connectionInfo = ConnectionInfoWithUserPass("");
			connectionInfo.SqlUserPass = "db-pass";
			Assert.Equal("db-pass", connectionInfo.SqlUserPass);
		}

		[Fact]
		public void Values_of_the_older_cipher_still_read_and_values_under_another_key_read_as_empty()
		{
			string legacy = RijndaelEnhanced.QuickEncrypt("legacy-pass", ConnectionInfoPassPhrase, ConnectionInfoInitVector);
			string otherKey = RijndaelEnhancedFips.QuickEncrypt("other-pass", "another pass phrase", "another-vector-16");

			Assert.Equal("legacy-pass", ConnectionInfoWithUserPass(legacy).SqlUserPass);
			Assert.Equal("", ConnectionInfoWithUserPass(otherKey).SqlUserPass);
			Assert.Equal("", RijndaelEnhanced.QuickDecrypt(otherKey, ConnectionInfoPassPhrase, ConnectionInfoInitVector));
			string plain;
			// Input that is not Base64 makes TryQuickDecrypt return false instead of throwing.
			Assert.False(RijndaelEnhancedFips.TryQuickDecrypt("not base64!", ConnectionInfoPassPhrase, ConnectionInfoInitVector, out plain));
		}
	}
}
