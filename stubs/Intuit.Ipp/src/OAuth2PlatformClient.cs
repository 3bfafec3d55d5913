// Stand-in for the QuickBooks Online OAuth2 platform client: discovery, token, revocation and user-info requests to the endpoints the discovery document names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Intuit.Ipp.OAuth2PlatformClient
{
	internal static class OAuthHttp
	{
		internal static readonly HttpClient Client = new HttpClient();

		internal static AuthenticationHeaderValue Basic(string clientId, string clientSecret)
		{
			return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(clientId + ":" + clientSecret)));
		}
	}

	public class JsonWebKey
	{
		[JsonProperty("kty")] public string Kty { get; set; }
		[JsonProperty("kid")] public string Kid { get; set; }
		[JsonProperty("alg")] public string Alg { get; set; }
		[JsonProperty("use")] public string Use { get; set; }
		[JsonProperty("n")] public string N { get; set; }
		[JsonProperty("e")] public string E { get; set; }
	}

	public class JsonWebKeySet
	{
		[JsonProperty("keys")] public IList<JsonWebKey> Keys { get; set; }
	}

	public class DiscoveryResponse
	{
		[JsonProperty("issuer")] public string Issuer { get; set; }
		[JsonProperty("authorization_endpoint")] public string AuthorizeEndpoint { get; set; }
		[JsonProperty("token_endpoint")] public string TokenEndpoint { get; set; }
		[JsonProperty("userinfo_endpoint")] public string UserInfoEndpoint { get; set; }
		[JsonProperty("revocation_endpoint")] public string RevocationEndpoint { get; set; }
		[JsonProperty("jwks_uri")] public string JwksUri { get; set; }
		public JsonWebKeySet KeySet { get; set; }
	}

	/// <summary>Reads the provider's discovery document and the signing keys it points to.</summary>
	public class DiscoveryClient
	{
		private readonly string _url;

		public DiscoveryClient(string url)
		{
			_url = url;
		}

		public async Task<DiscoveryResponse> GetAsync()
		{
			var discovery = JsonConvert.DeserializeObject<DiscoveryResponse>(await OAuthHttp.Client.GetStringAsync(_url).ConfigureAwait(false));
			if (!string.IsNullOrEmpty(discovery.JwksUri))
				discovery.KeySet = JsonConvert.DeserializeObject<JsonWebKeySet>(await OAuthHttp.Client.GetStringAsync(discovery.JwksUri).ConfigureAwait(false));
			return discovery;
		}
	}

	public class TokenResponse
	{
		/// <summary>Reads a token endpoint reply kept as raw JSON.</summary>
		public TokenResponse(string raw)
			: this(raw, HttpStatusCode.OK, null)
		{
		}

		internal TokenResponse(string raw, HttpStatusCode status, string reason)
		{
			Raw = raw;
			HttpStatusCode = status;
			HttpErrorReason = reason;
			JObject json = null;
			try { json = JObject.Parse(raw); } catch (JsonException) { }
			if (json != null)
			{
				AccessToken = (string)json["access_token"];
				RefreshToken = (string)json["refresh_token"];
				IdentityToken = (string)json["id_token"];
				TokenType = (string)json["token_type"];
				AccessTokenExpiresIn = (long?)json["expires_in"] ?? 0;
				RefreshTokenExpiresIn = (long?)json["x_refresh_token_expires_in"] ?? 0;
				Error = (string)json["error"];
				ErrorDescription = (string)json["error_description"];
			}
		}

		public string Raw { get; private set; }
		public HttpStatusCode HttpStatusCode { get; private set; }
		public string HttpErrorReason { get; private set; }
		public bool IsError => Error != null || HttpStatusCode != HttpStatusCode.OK;
		public string Error { get; private set; }
		public string ErrorDescription { get; private set; }
		public string AccessToken { get; private set; }
		public string RefreshToken { get; private set; }
		public string IdentityToken { get; private set; }
		public string TokenType { get; private set; }
		public long AccessTokenExpiresIn { get; private set; }
		public long RefreshTokenExpiresIn { get; private set; }
	}

	public class TokenClient
	{
		private readonly string _endpoint;
		private readonly string _clientId;
		private readonly string _clientSecret;

		public TokenClient(string endpoint, string clientId, string clientSecret)
		{
			_endpoint = endpoint;
			_clientId = clientId;
			_clientSecret = clientSecret;
		}

		public Task<TokenResponse> RequestTokenFromCodeAsync(string code, string redirectUri)
		{
			return Post(new Dictionary<string, string> { { "grant_type", "authorization_code" }, { "code", code }, { "redirect_uri", redirectUri } });
		}

		public Task<TokenResponse> RequestRefreshTokenAsync(string refreshToken, object extra = null)
		{
			return Post(new Dictionary<string, string> { { "grant_type", "refresh_token" }, { "refresh_token", refreshToken } });
		}

		private async Task<TokenResponse> Post(Dictionary<string, string> form)
		{
			using (var request = new HttpRequestMessage(HttpMethod.Post, _endpoint))
			{
				request.Headers.Authorization = OAuthHttp.Basic(_clientId, _clientSecret);
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				request.Content = new FormUrlEncodedContent(form);
				using (var response = await OAuthHttp.Client.SendAsync(request).ConfigureAwait(false))
					return new TokenResponse(await response.Content.ReadAsStringAsync().ConfigureAwait(false), response.StatusCode, response.ReasonPhrase);
			}
		}
	}

	public class TokenRevocationResponse
	{
		public HttpStatusCode HttpStatusCode { get; internal set; }
		public string HttpErrorReason { get; internal set; }
		public bool IsError => HttpStatusCode != HttpStatusCode.OK;
	}

	public class TokenRevocationClient
	{
		private readonly string _endpoint;
		private readonly string _clientId;
		private readonly string _clientSecret;

		public TokenRevocationClient(string endpoint, string clientId, string clientSecret)
		{
			_endpoint = endpoint;
			_clientId = clientId;
			_clientSecret = clientSecret;
		}

		public async Task<TokenRevocationResponse> RevokeAccessTokenAsync(string accessToken)
		{
			using (var request = new HttpRequestMessage(HttpMethod.Post, _endpoint))
			{
				request.Headers.Authorization = OAuthHttp.Basic(_clientId, _clientSecret);
				request.Content = new StringContent(new JObject { ["token"] = accessToken }.ToString(), Encoding.UTF8, "application/json");
				using (var response = await OAuthHttp.Client.SendAsync(request).ConfigureAwait(false))
					return new TokenRevocationResponse { HttpStatusCode = response.StatusCode, HttpErrorReason = response.ReasonPhrase };
			}
		}
	}

	public class UserInfoResponse
	{
		public HttpStatusCode HttpStatusCode { get; internal set; }
		public bool IsError => HttpStatusCode != HttpStatusCode.OK;
		public JObject Json { get; internal set; }
	}

	public class UserInfoClient
	{
		private readonly string _endpoint;

		public UserInfoClient(string endpoint)
		{
			_endpoint = endpoint;
		}

		public async Task<UserInfoResponse> GetAsync(string accessToken)
		{
			using (var request = new HttpRequestMessage(HttpMethod.Get, _endpoint))
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
				using (var response = await OAuthHttp.Client.SendAsync(request).ConfigureAwait(false))
				{
					string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					JObject json = null;
					try { json = JObject.Parse(text); } catch (JsonException) { }
					return new UserInfoResponse { HttpStatusCode = response.StatusCode, Json = json };
				}
			}
		}
	}

	/// <summary>The OpenID user-info claims the callers read.</summary>
	public class UserInfo
	{
		public string Sub { get; set; }
		public string Email { get; set; }
		public string GivenName { get; set; }
		public string FamilyName { get; set; }
	}

	/// <summary>The JOSE header of an id token (read with JavaScriptSerializer, which matches names without case).</summary>
	public class IdTokenHeader
	{
		public string Kid { get; set; }
		public string Alg { get; set; }
	}

	/// <summary>The id token claims the callers check; numbers stay as the serializer reads them.</summary>
	public class IdTokenJWTClaimTypes
	{
		public string[] Aud { get; set; }
		public object Auth_time { get; set; }
		public object Exp { get; set; }
		public object Iat { get; set; }
		public string Iss { get; set; }
		public string Sub { get; set; }
	}

	public static class Base64Url
	{
		public static byte[] Decode(string value)
		{
			string s = value.Replace('-', '+').Replace('_', '/');
			return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
		}
	}

	public static class DateTimeExtensions
	{
		public static long ToEpochTime(this DateTime value)
		{
			return (long)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}

	public enum OidcScopes
	{
		Accounting,
		OpenId
	}

	public static class OidcScopesExtensions
	{
		/// <summary>The scope string the authorization server expects.</summary>
		public static string GetStringValue(this OidcScopes scope)
		{
			// The SDK's enum has more scopes than these two, such as profile and email. Here every
			// value but Accounting, including any integer cast to OidcScopes, gives "openid".
			switch (scope)
			{
				case OidcScopes.Accounting: return "com.intuit.quickbooks.accounting";
				default: return "openid";
			}
		}
	}

	public static class OidcConstants
	{
		public static class AuthorizeResponse
		{
			public const string Code = "code";
		}
	}

	public class AuthorizeRequest
	{
		private readonly string _endpoint;

		public AuthorizeRequest(string endpoint)
		{
			_endpoint = endpoint;
		}

		public string CreateAuthorizeUrl(string clientId, string responseType, string scope, string redirectUri, string state, string nonce)
		{
			var values = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("client_id", clientId),
				new KeyValuePair<string, string>("response_type", responseType),
				new KeyValuePair<string, string>("scope", scope),
				new KeyValuePair<string, string>("redirect_uri", redirectUri),
				new KeyValuePair<string, string>("state", state)
			};
			if (nonce != null)
				values.Add(new KeyValuePair<string, string>("nonce", nonce));
			return _endpoint + (_endpoint.Contains("?") ? "&" : "?")
				+ string.Join("&", values.Where(v => v.Value != null).Select(v => v.Key + "=" + Uri.EscapeDataString(v.Value)));
		}
	}
}
