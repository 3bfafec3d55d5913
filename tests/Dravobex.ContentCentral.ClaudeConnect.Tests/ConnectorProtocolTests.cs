/*
 * Pins down ConnectorProtocol's behavior. A request proof binds key, method, target, time, nonce
 * and body. Proofs are accepted only within a time window, and bad inputs are rejected. The tests
 * also cover the database target binding, the consent key hash, text paging by UTF-16 length, and
 * the callback and browser-origin allowlists.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dravobex.ContentCentral.ClaudeConnect;
using Xunit;

namespace Dravobex.ContentCentral.ClaudeConnect.Tests
{
    public class ConnectorProtocolTests
    {
        /// <summary>
        /// The same 32-byte key the host tests use.
        /// </summary>
        private static readonly byte[] Key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
        /// <summary>
        /// 32 hex digits is accepted as a nonce, while "not-a-guid" is refused.
        /// </summary>
        private const string Nonce = "0123456789abcdef0123456789abcdef";
        /// <summary>
        /// A fixed Unix time in seconds, passed as the verifier's "now".
        /// </summary>
        private const long Now = 1700000000;

        [Fact]
        public void ProofMadeForARequestVerifiesOnlyForThatRequest()
        {
            byte[] body = Encoding.UTF8.GetBytes("{\"query\":\"invoice\"}");
            string proof = ConnectorProtocol.CreateProof(Key, "POST", "/bridge/search", Now, Nonce, body);

            Assert.True(ConnectorProtocol.VerifyProof(Key, "POST", "/bridge/search", Now, Nonce, body, proof, Now));
            // A change of one letter's case in the body is enough to fail verification.
            Assert.False(ConnectorProtocol.VerifyProof(Key, "POST", "/bridge/search", Now, Nonce, Encoding.UTF8.GetBytes("{\"query\":\"invoicE\"}"), proof, Now));
            Assert.False(ConnectorProtocol.VerifyProof(Key, "POST", "/bridge/read", Now, Nonce, body, proof, Now));
            Assert.False(ConnectorProtocol.VerifyProof(Key.Reverse().ToArray(), "POST", "/bridge/search", Now, Nonce, body, proof, Now));
            // A proof that is not base64 makes VerifyProof return false rather than throw.
            Assert.False(ConnectorProtocol.VerifyProof(Key, "POST", "/bridge/search", Now, Nonce, body, "not base64!", Now));
        }

        /// <summary>
        /// The window is inclusive at both ends. With Now = 1700000000, a proof stamped 1699999940
        /// (offset -60) passes and 1699999939 (offset -61) fails. 1700000010 (offset +10) passes
        /// and 1700000011 (offset +11) fails.
        /// </summary>
        [Theory]
        [InlineData(-60, true)]
        [InlineData(10, true)]
        [InlineData(-61, false)]
        [InlineData(11, false)]
        public void ProofIsAcceptedFromSixtySecondsOldToTenSecondsAhead(int offset, bool accepted)
        {
            byte[] body = new byte[] { 1, 2, 3 };
            string proof = ConnectorProtocol.CreateProof(Key, "POST", "/bridge/search", Now + offset, Nonce, body);

            // The proof is created and verified with the same stamped time, so only its distance
            // from Now decides.
            Assert.Equal(accepted, ConnectorProtocol.VerifyProof(Key, "POST", "/bridge/search", Now + offset, Nonce, body, proof, Now));
        }

        [Fact]
        public void ProofRefusesBadKeyMethodTargetNonceAndBody()
        {
            byte[] body = new byte[0];
            // Rejected in turn: a 16-byte key, GET, a target containing a newline, a target
            // without a leading slash, a malformed nonce, and a body one byte over
            // MaximumBridgeBodyBytes.
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.CreateProof(new byte[16], "POST", "/b", Now, Nonce, body));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.CreateProof(Key, "GET", "/b", Now, Nonce, body));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.CreateProof(Key, "POST", "/b\nX-Injected: 1", Now, Nonce, body));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.CreateProof(Key, "POST", "b", Now, Nonce, body));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.CreateProof(Key, "POST", "/b", Now, "not-a-guid", body));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.CreateProof(Key, "POST", "/b", Now, Nonce, new byte[ConnectorProtocol.MaximumBridgeBodyBytes + 1]));
        }

        [Fact]
        public void DatabaseBindingDependsOnKeyServerAndCatalogAndTheirBoundary()
        {
            // The binding is deterministic and decodes to 32 bytes. Changing the catalog or the
            // key changes it.
            string binding = ConnectorProtocol.DatabaseTargetBinding(Key, "SQL01", "Documents");

            Assert.Equal(binding, ConnectorProtocol.DatabaseTargetBinding(Key, "SQL01", "Documents"));
            Assert.Equal(32, Convert.FromBase64String(binding).Length);
            Assert.NotEqual(binding, ConnectorProtocol.DatabaseTargetBinding(Key, "SQL01", "Archive"));
            Assert.NotEqual(binding, ConnectorProtocol.DatabaseTargetBinding(Key.Reverse().ToArray(), "SQL01", "Documents"));
            // The length prefixes keep "ab"+"c" apart from "a"+"bc".
            Assert.NotEqual(ConnectorProtocol.DatabaseTargetBinding(Key, "ab", "c"), ConnectorProtocol.DatabaseTargetBinding(Key, "a", "bc"));
            // A whitespace-only server name and a 31-byte key both throw.
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.DatabaseTargetBinding(Key, " ", "Documents"));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.DatabaseTargetBinding(new byte[31], "SQL01", "Documents"));
        }

        [Fact]
        public void ConsentKeyHashIsLowercaseHexSha256OfABase64UrlKey()
        {
            // 32 raw bytes give 44 base64 characters ending in one '='. Trimming the padding
            // leaves the 43-character base64url key checked below.
            byte[] raw = Enumerable.Range(100, 32).Select(i => (byte)i).ToArray();
            string key = Convert.ToBase64String(raw).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            string expected;
            // The expected hash is taken over the ASCII characters of the key string, not its
            // decoded bytes, and written as lowercase hex.
            using (SHA256 sha = SHA256.Create())
                expected = string.Concat(sha.ComputeHash(Encoding.ASCII.GetBytes(key)).Select(b => b.ToString("x2")));

            Assert.Equal(43, key.Length);
            Assert.Equal(expected, ConnectorProtocol.ConsentKeyHash(key));
            // A 42-character key, a 43-character key containing '+' (outside base64url), and null
            // are all rejected.
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.ConsentKeyHash(key.Substring(1)));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.ConsentKeyHash(key.Substring(1) + "+"));
            Assert.Throws<ArgumentException>(() => ConnectorProtocol.ConsentKeyHash(null));
        }

        [Fact]
        public void TextPortionStopsAtTheLimitWithoutSplittingASurrogatePair()
        {
            bool hasMore;
            // MaximumTextCharacters - 1 letters followed by an emoji of two UTF-16 units. Cutting
            // at the limit would split the pair, so the portion ends one unit short.
            string text = new string('a', ConnectorProtocol.MaximumTextCharacters - 1) + "\U0001F600" + "tail";

            string page = ConnectorProtocol.TextPortion(text, out hasMore);
            Assert.Equal(ConnectorProtocol.MaximumTextCharacters - 1, page.Length);
            Assert.True(hasMore);

            // Text with no surrogate pair is cut exactly at the limit, and hasMore reports the
            // remainder.
            page = ConnectorProtocol.TextPortion(new string('b', ConnectorProtocol.MaximumTextCharacters + 1), out hasMore);
            Assert.Equal(ConnectorProtocol.MaximumTextCharacters, page.Length);
            Assert.True(hasMore);

            Assert.Equal("short", ConnectorProtocol.TextPortion("short", out hasMore));
            Assert.False(hasMore);
            // Null text yields an empty portion with nothing more.
            Assert.Equal(string.Empty, ConnectorProtocol.TextPortion(null, out hasMore));
            Assert.False(hasMore);
        }

        [Theory]
        [InlineData("http://127.0.0.1:5555/callback", true)]
        [InlineData("http://localhost:61000/callback", true)]
        [InlineData("https://claude.ai/api/mcp/auth_callback", true)]
        [InlineData("https://claude.ai/api/mcp/auth_callback?state=x", true)]
        [InlineData("https://chatgpt.com/connector_platform_oauth_redirect", true)]
        [InlineData("https://127.0.0.1:5555/callback", false)]
        [InlineData("http://127.0.0.1:5555/other", false)]
        [InlineData("http://example.com:5555/callback", false)]
        [InlineData("http://user@127.0.0.1:5555/callback", false)]
        [InlineData("http://127.0.0.1:5555/callback#frag", false)]
        [InlineData("https://claude.ai/api/mcp/auth_callback#frag", false)]
        [InlineData("https://claude.ai.example.com/api/mcp/auth_callback", false)]
        public void CallbackMustBeHostedOrLoopback(string location, bool supported)
        {
            Assert.Equal(supported, ConnectorProtocol.IsSupportedCallback(new Uri(location)));
        }

        /// <summary>
        /// Null is allowed. The hosted assistants are allowed only over https on the default port,
        /// with the host compared case-insensitively. The own host is allowed only with its own
        /// port, 8443. A path, http or an unparsable value is refused.
        /// </summary>
        [Theory]
        [InlineData(null, true)]
        [InlineData("https://claude.ai", true)]
        [InlineData("https://CHATGPT.com", true)]
        [InlineData("https://dms.example.com:8443", true)]
        [InlineData("https://claude.ai:8443", false)]
        [InlineData("http://claude.ai", false)]
        [InlineData("https://claude.ai/path", false)]
        [InlineData("https://dms.example.com", false)]
        [InlineData("https://other.example.com:8443", false)]
        [InlineData("not a uri", false)]
        public void BrowserOriginMustBeHttpsAndOwnHostOrHostedAssistant(string origin, bool allowed)
        {
            Assert.Equal(allowed, ConnectorProtocol.IsAllowedBrowserOrigin(origin, new Uri("https://dms.example.com:8443/ContentCentral/")));
        }
    }
}
