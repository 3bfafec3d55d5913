/*
 * Checks the hash helpers. A PBKDF2 hash has three colon-separated parts, the first being 1000. It
 * gets a fresh salt on each call and verifies only the exact text. SHA256 yields one fixed Base64
 * string.
 */
using Dravobex.NetExt.Security.Cryptography;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class SecurityTests
	{
		[Fact]
		public void Pbkdf2HashVerifiesOnlyTheSamePassword()
		{
			string stored = PBKDF2.GetHash("s3cret!");
			string[] parts = stored.Split(':');

			Assert.Equal(3, parts.Length);
			Assert.Equal("1000", parts[0]);
			Assert.NotEqual(stored, PBKDF2.GetHash("s3cret!")); // a fresh salt each time
			Assert.True(PBKDF2.VerifyTextAgainstHash("s3cret!", stored));
			Assert.False(PBKDF2.VerifyTextAgainstHash("s3cret?", stored));
			// An empty password is expected to return false rather than throw.
			Assert.False(PBKDF2.VerifyTextAgainstHash("", stored));
		}

		[Fact]
		public void Sha256HashIsBase64OfTheUtf8Digest()
		{
			Assert.Equal("ungWv48Bz+pBQUDeXa4iI7ADYaOWF3qctBD/YfIAFa0=", SHA256.GetHash("abc"));
		}
	}
}
