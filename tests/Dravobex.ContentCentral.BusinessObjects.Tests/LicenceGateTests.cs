/*
 * Tests the licence gate against a key set served locally. A static constructor makes a P-256 key
 * pair, serves its public half as a JSON Web Key Set from a local server and points the licensing
 * URL variable at it. Token signs ES256 JSON Web Tokens with that key, so EntitlementVerifier can
 * tell authentic keys from tampered ones. Row builds licence validation entities; the tests store
 * one in FakeDatabase, clear the gate's cache and read the cached status, which holds until
 * InvalidateCache is called. Only TrialActive and Active may run, and unreadable or missing states
 * do not run.
 */
using System;
using System.Text;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class LicenceGateTests
	{
		// The tests' own P-256 key, published as the key set the verifier fetches from the licensing base URL
		// (CC_PHONEHOME_DEBUG_URL pointed at a server on 127.0.0.1). No product key is involved.
		private static readonly AsymmetricCipherKeyPair Key;
		private static readonly LocalServer KeySet;

		static LicenceGateTests()
		{
			X9ECParameters curve = SecNamedCurves.GetByName("secp256r1");
			ECKeyPairGenerator generator = new ECKeyPairGenerator();
			generator.Init(new ECKeyGenerationParameters(new ECDomainParameters(curve), new SecureRandom()));
			Key = generator.GenerateKeyPair();
			Org.BouncyCastle.Math.EC.ECPoint q = ((ECPublicKeyParameters)Key.Public).Q.Normalize();
			// x and y are the affine coordinates in unpadded Base64url, as a JWK needs; kid
			// matches the header that Token writes, so the verifier can select this key.
			string jwks = "{\"keys\":[{\"kty\":\"EC\",\"crv\":\"P-256\",\"kid\":\"tests-1\",\"x\":\"" + Base64Url(q.AffineXCoord.GetEncoded())
				+ "\",\"y\":\"" + Base64Url(q.AffineYCoord.GetEncoded()) + "\"}]}";
			// Only the well-known key set path answers; the handler returns null for any other
			// path.
			KeySet = new LocalServer("application/json", path => path == "/.well-known/et/jwks.json" ? jwks : null);
			Environment.SetEnvironmentVariable(PhoneHomeUrlResolver.EnvVarName, KeySet.BaseUrl);
		}

		private static string Base64Url(byte[] bytes)
		{
			// Base64url without padding: + and / become - and _, and trailing = is dropped, as JWS
			// encoding requires.
			return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		private static string Token(string payloadJson)
		{
			string signingInput = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"ES256\",\"kid\":\"tests-1\",\"typ\":\"JWT\"}")) + "." + Base64Url(Encoding.UTF8.GetBytes(payloadJson));
			// ES256 signs the SHA-256 of the ASCII header.payload text.
			byte[] hash = DigestUtilities.CalculateDigest("SHA-256", Encoding.ASCII.GetBytes(signingInput));
			// HMacDsaKCalculator derives the nonce from the key and the hash, so no random source
			// is needed for each signature.
			ECDsaSigner signer = new ECDsaSigner(new HMacDsaKCalculator(new Sha256Digest()));
			signer.Init(true, Key.Private);
			Org.BouncyCastle.Math.BigInteger[] rs = signer.GenerateSignature(hash);
			// JWS wants r and s as fixed 32-byte big-endian halves, 64 bytes in all, rather than a
			// DER sequence.
			return signingInput + "." + Base64Url(Arrays.Concatenate(BigIntegers.AsUnsignedByteArray(32, rs[0]), BigIntegers.AsUnsignedByteArray(32, rs[1])));
		}

		private static AdmLOAValidation Row(string status, DateTime? trialStartedUtc, string key)
		{
			AdmLOAValidation row = new AdmLOAValidation();
			row.AddNew();
			row.LicenseId = "licence-1";
			row.LicenseStatus = status;
			row.TrialStartedUtc = trialStartedUtc;
			// A null key leaves UserLicenseKey unset, as for an install that has no key.
			if (key != null)
				row.UserLicenseKey = key;
			return row;
		}

		[Fact]
		public void The_gate_runs_an_install_during_its_seven_day_trial_and_stops_it_after()
		{
			FakeDatabase database = FakeDatabase.Install();
			AdmLOAValidation row = Row("TrialActive", DateTime.UtcNow.AddDays(-6), null);
			database.Add(row);
			// Clears any status cached by an earlier test, so this row is read.
			LicenseGate.InvalidateCache();

			Assert.True(LicenseGate.MayRunCached());
			Assert.Equal(LicenseStatus.TrialActive, LicenseGate.CurrentStatusCached());

			// Moves the stored trial start back past seven days; the cached TrialActive is still
			// returned until the cache is cleared.
			database.Table(row.es.Source).Rows[0][AdmLOAValidationMetadata.ColumnNames.TrialStartedUtc] = DateTime.UtcNow.AddDays(-8);
			Assert.True(LicenseGate.MayRunCached());
			LicenseGate.InvalidateCache();
			Assert.False(LicenseGate.MayRunCached());
			Assert.Equal(LicenseStatus.TrialExpired, LicenseGate.CurrentStatusCached());
		}

		[Fact]
		public void An_active_licence_runs_only_with_a_key_that_the_published_key_signed()
		{
			string token = Token("{\"lic\":\"licence-1\",\"edition\":\"Enterprise\"}");
			string[] parts = token.Split('.');
			// Keeps the original header and signature but swaps the payload, so the signature no
			// longer covers what is read.
			string tampered = parts[0] + "." + Base64Url(Encoding.UTF8.GetBytes("{\"lic\":\"licence-1\",\"edition\":\"Hosting\"}")) + "." + parts[2];

			Assert.Equal(VerificationResult.Authentic, EntitlementVerifier.Verify(token));
			Assert.Equal(LicenseStatus.Active, LocalLicenseState.FromEntity(Row("Active", null, token)).GetEffectiveStatus(DateTime.UtcNow));
			Assert.Equal(VerificationResult.Tampered, EntitlementVerifier.Verify(tampered));
			Assert.Equal(LicenseStatus.Invalid, LocalLicenseState.FromEntity(Row("Active", null, tampered)).GetEffectiveStatus(DateTime.UtcNow));
			// An Active row without any key is Invalid as well.
			Assert.Equal(LicenseStatus.Invalid, LocalLicenseState.FromEntity(Row("Active", null, null)).GetEffectiveStatus(DateTime.UtcNow));
			Assert.False(LicenseGate.MayRun(LicenseStatus.Invalid));
		}

		[Fact]
		public void Only_an_active_trial_or_licence_runs_and_unreadable_states_fail_closed()
		{
			foreach (LicenseStatus status in Enum.GetValues(typeof(LicenseStatus)))
				Assert.Equal(status == LicenseStatus.TrialActive || status == LicenseStatus.Active, LicenseGate.MayRun(status));
			// With the second argument false, updates are refused even for an active licence.
			Assert.False(LicenseGate.MayReceiveUpdates(LicenseStatus.Active, false));
			Assert.True(LicenseGate.ShouldRouteToRegister(LicenseStatus.Unactivated, false));
			Assert.False(LicenseGate.ShouldRouteToRegister(LicenseStatus.Unactivated, true));

			// A status text that is not recognised maps to Invalid.
			Assert.Equal(LicenseStatus.Invalid, LocalLicenseState.FromEntity(Row("Perpetual", null, null)).LicenseStatus);
			// A fresh, empty database has no validation row, which reads as Unactivated and may
			// not run.
			FakeDatabase.Install();
			LicenseGate.InvalidateCache();
			Assert.Equal(LicenseStatus.Unactivated, LicenseGate.CurrentStatusCached());
			Assert.False(LicenseGate.MayRunCached());
		}
	}
}
