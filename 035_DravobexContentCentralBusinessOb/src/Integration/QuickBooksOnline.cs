/*
 * Connects one stored integration application record to QuickBooks Online and runs accounting
 * queries and bill creation against it. The record's settings hold the realm id, tokens,
 * expirations, sandbox flag and company name, and every property reads them back from the record
 * on each access. GetConnectToQuickBooksUrl starts authorization with a base64 JSON state holding
 * an encrypted timestamp and app id. HandleAuthorizationCallbackAndReturnIntegrationApplicationId
 * checks that state, exchanges the code for tokens, verifies the identity token and stores the
 * realm and company. API methods go through ExecuteApiCall, which refreshes tokens and retries
 * once. The endpoint and client-credential fields are static, so whichever call last ran
 * SetConnectionProperties decides the endpoints that every instance uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

using Intuit.Ipp.Security;
using Intuit.Ipp.OAuth2PlatformClient;
using Intuit.Ipp.QueryFilter;
using Intuit.Ipp.Data;
using Intuit.Ipp.DataService;

using Dravobex.NetExt.Security.Cryptography;

using System.Web;
using System.Web.Security;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

using System.Security.Cryptography;
using Security = System.Security;
using SHA256 = System.Security.Cryptography.SHA256;

namespace Dravobex.ContentCentral.BusinessObjects.Integration
{
   public class QuickBooksOnline
   {
      #region Constants
      /// <summary>
      /// Each member is a separate bit so values can be OR'ed together; FieldListAndLookup is
      /// 0x0001 | 0x0002 = 0x0003, and ExportData (0x0004) can be added to either without overlap.
      /// </summary>
      [Flags]
      public enum OperationUsage
      {
         FieldList = 0x0001,
         FieldLookup = 0x0002,
         FieldListAndLookup = FieldList | FieldLookup,

         ExportData = 0x0004,
      }
      #endregion

      /// <summary>
      /// Serialized to JSON, UTF-8 encoded and base64 encoded to become the OAuth state parameter;
      /// ExtractReturnUrlFromState and the authorization callback reverse exactly these steps, so a
      /// change to the encoding must be made in all three places.
      /// </summary>
      public class OAuthReceiverStateClass_v1
      {
         public string Id { get; set; } // Encrypted date/time and integration application id - filters out old auth session attempts and ties the state to its integration application

         /// <summary>
         /// Plain copy of the app id; the callback rejects the state unless it equals the GUID
         /// recovered by decrypting Id.
         /// </summary>
         public Guid IntegrationApplicationId { get; set; }
         /// <summary>
         /// Filled from GetLocalAuthRedirectUrl, so it carries the local callback address, while
         /// the authorize request itself uses the fixed QBO_RedirectUrl.
         /// </summary>
         public string ContentCentralRedirectUrl { get; set; }
         /// <summary>
         /// Optional; stays null when GetConnectToQuickBooksUrl gets no returnUrl, and
         /// ExtractReturnUrlFromState then returns null.
         /// </summary>
         public string ReturnUrl { get; set; }
      }

      /// <summary>
      /// Produced by decrypting a secured string with the app-connect pass phrase and init vector
      /// and deserializing the JSON; OverrideTokenDataWithAppConnectData copies its connection
      /// fields into settings, and SetUserExternalIdentifierFromAppConnectData uses only Sub.
      /// </summary>
      public class OAuthReceiverAppConnectClass_v1
      {
         public string RealmId { get; set; }

         public string AccessToken { get; set; }
         public DateTime AccessTokenExpiration { get; set; }
         public string RefreshToken { get; set; }
         public DateTime RefreshTokenExpiration { get; set; }
         public bool UseSandbox { get; set; }
         public string Company { get; set; }

         public string FirstName { get; set; }
         public string LastName { get; set; }
         public string EmailAddress { get; set; }
         public string PhoneNumber { get; set; }
         /// <summary>
         /// Must hold a GUID in text form, because SetUserExternalIdentifierFromAppConnectData
         /// passes it to Guid.Parse, which throws on anything else.
         /// </summary>
         public string Sub { get; set; }


      }

      /// <summary>
      /// Arrives as base64 of an encrypted JSON string; ParseSsoDataAndReturnSub rejects it once
      /// Timestamp_Utc is more than 60 seconds old.
      /// </summary>
      public class OAuthReceiverSingleSignOnClass_v1
      {
         public DateTime Timestamp_Utc { get; set; }
         public string ContentCentralAddress { get; set; }
         /// <summary>
         /// Raw token response text; ParseSsoDataAndReturnSub wraps it in a TokenResponse to reach
         /// the identity token and the access token.
         /// </summary>
         public string OpenIdTokenResponse_Raw { get; set; }
         public bool UseSandbox { get; set; }
         public string RealmId { get; set; }
         /// <summary>
         /// Not acted on here; ParseSsoDataAndReturnSub hands it back through its out parameter.
         /// </summary>
         public bool IsRealmDisconnect { get; set; }
      }

      /// <summary>
      /// Sent as redirect_uri both in the authorize URL and in the code exchange; OAuth 2.0
      /// requires the two values to be identical, so changing one without the other breaks the
      /// token request.
      /// </summary>
      private const string QBO_RedirectUrl = "https://qbo.oauth-relay.example/QBO_OAuthReceiver/Transfer";
      /// <summary>
      /// Appended after the request's scheme, server and application path to form the local
      /// callback address placed in the state.
      /// </summary>
      private const string QBO_LocalRedirectPath = "/i/QuickBooksOnline/CreateConnection";
      /// <summary>
      /// Static settable properties written only by SetConnectionProperties; GetServiceContext,
      /// GetDiscoveryData, the token clients and the audience check all read them.
      /// </summary>
      private static string QBO_BaseUrl { get; set; }
      private static string QBO_DiscoveryUrl { get; set; }
      private static string QBO_ClientID { get; set; }
      private static string QBO_ClientSecret { get; set; }

      /// <summary>
      /// Loaded in the constructor; every property below reads its setting from this record at call
      /// time, so nothing is cached on the instance.
      /// </summary>
      private IntegrationApplication _app { get; set; }

      #region Properties
      /// <summary>
      /// True only when both realm id and access token are non-empty; it does not look at either
      /// expiration.
      /// </summary>
      public bool ConnectionDataIsPresent
      {
         get
         {
            return !string.IsNullOrEmpty(RealmId) && !string.IsNullOrEmpty(AccessToken);
         }
      }

      /// <summary>
      /// The getter compares with true, so any value other than true, including none, reads as
      /// production. The setter saves the flag and immediately repoints the static endpoints and
      /// credentials.
      /// </summary>
      public bool UseSandbox
      {
         get
         {
            return _app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.UseSandbox).ValueBool == true;
         }

         set
         {
            _app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.UseSandbox, value);
            SetConnectionProperties(value);
         }
      }

      /// <summary>
      /// Read from the secured form of the setting value, as are the access and refresh tokens
      /// below.
      /// </summary>
      public string RealmId
      {
         get
         {
            return this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.RealmId).ValueString_Secured;
         }
      }

      public string Company
      {
         get
         {
            return this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.Company).ValueString;
         }
      }

      public string AccessToken
      {
         get
         {
            return this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.AccessToken).ValueString_Secured;
         }
      }

      /// <summary>
      /// Nullable; a null expiration makes the &lt;= comparison in CheckTokens false, so a missing
      /// expiration alone never triggers a refresh.
      /// </summary>
      public DateTime? AccessTokenExpiration
      {
         get
         {
            return this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.AccessTokenExpiration).ValueDateTime;
         }
      }

      /// <summary>
      /// When the stored refresh-token expiration has passed it first attempts a refresh; if
      /// UpdateTokens throws (for example invalid_grant, which clears both tokens) it reports true.
      /// After a successful refresh it re-reads the new expiration. A null expiration yields false.
      /// Example: expiration 09:00, now 09:05, refresh succeeds with a 100-day lifetime, so the
      /// re-read value lies in the future and the result is false.
      /// </summary>
      public bool RefreshTokenExpired
      {
         get
         {
            {
               var expiration = this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.RefreshTokenExpiration).ValueDateTime;
               if ((expiration != null && expiration <= DateTime.UtcNow))
               {
                  try
                  {
                     UpdateTokens();
                     expiration = this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.RefreshTokenExpiration).ValueDateTime;
                  }
                  catch
                  {
                     return true;
                  }
               }
               return (expiration != null && expiration <= DateTime.UtcNow);
            }
         }
      }
      #endregion

      #region Constructors
      /// <summary>
      /// Throws when no record has this id; otherwise points the static endpoints at this record's
      /// sandbox setting, so constructing an instance also changes the endpoints used by any other
      /// instance.
      /// </summary>
      public QuickBooksOnline(Guid integrationApplicationId)
      {
         this._app = new IntegrationApplication();
         if (!this._app.LoadByPrimaryKey(integrationApplicationId))
            throw new Exception(LocalizedResources.exception_integrations_CannotFindIntegrationApplication);
         SetConnectionProperties(UseSandbox);
      }
      #endregion

      #region Instance Methods - Initialization
      /// <summary>
      /// Chooses base URL, discovery document URL and client id and secret as one set; they must be
      /// switched together because the audience check and token clients rely on the client id
      /// matching the endpoints in use.
      /// </summary>
      private static void SetConnectionProperties(bool useSandbox)
      {
         if (useSandbox)
         {
            QBO_BaseUrl = "https://sandbox-quickbooks.api.intuit.com/";
            QBO_DiscoveryUrl = "https://developer.api.intuit.com/.well-known/openid_sandbox_configuration/";
            QBO_ClientID = "<QBO_SANDBOX_CLIENT_ID>";
            QBO_ClientSecret = "<QBO_SANDBOX_CLIENT_SECRET>";
         }
         else
         {
            QBO_BaseUrl = "https://quickbooks.api.intuit.com/";
            QBO_DiscoveryUrl = "https://developer.api.intuit.com/.well-known/openid_configuration/";
            QBO_ClientID = "<QBO_CLIENT_ID>";
            QBO_ClientSecret = "<QBO_CLIENT_SECRET>";
         }
      }

      /// <summary>
      /// Creates and saves a record typed as QuickBooks Online, then writes the default company
      /// name setting; Id.Value is read after Save and would throw InvalidOperationException if Id
      /// were still null.
      /// </summary>
      public static Guid AddNewAndReturnId()
      {
         var app = new IntegrationApplication();
         app.AddNew();
         app.ApplicationEnum = IntegrationApplication.ApplicationType.QuickBooksOnline;
         app.Save();
         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.Company, LocalizedResources.SR_DefaultCompany);
         return app.Id.Value;
      }
      #endregion

      #region Instance Methods - Helpers
      /// <summary>
      /// Refreshes when a realm exists but the access token is empty, or when the access-token
      /// expiration is at or before now. Example: stored expiration 10:00 and now 10:00 refreshes;
      /// with no realm, an empty token and a null expiration nothing happens.
      /// </summary>
      private void CheckTokens()
      {
         if ((!string.IsNullOrEmpty(RealmId) && string.IsNullOrEmpty(AccessToken))
            || AccessTokenExpiration <= DateTime.UtcNow)
         {
            this.UpdateTokens();
         }
      }

      /// <summary>
      /// Reads the refresh token before locking, locks both token settings, asks the token endpoint
      /// for new tokens and stores them only when there is no error and the access token is
      /// non-empty. Any other outcome throws; the finally block releases both locks in reverse
      /// order even when a throw happens.
      /// </summary>
      private void UpdateTokens()
      {
         string refreshToken = this._app.GetSetting(IntegrationApplication.QuickBooksOnline_Key.RefreshToken).ValueString_Secured;

         this._app.LockSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessToken);
         this._app.LockSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshToken);
         try
         {
            TokenResponse getRefreshToken = GetRefreshTokenData(refreshToken);
            if (getRefreshToken.IsError == false && string.IsNullOrEmpty(getRefreshToken.AccessToken) == false)
            {
               StoreTokenDataFromTokenResponse(this._app, getRefreshToken);
            }
            else
            {
               // invalid_grant is the OAuth 2.0 error for a refresh token the server no longer
               // accepts; both tokens are blanked so ConnectionDataIsPresent reports false and the
               // user must reconnect.
               if (getRefreshToken.Error == "invalid_grant")
               {
                  this._app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessToken, string.Empty);
                  this._app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshToken, string.Empty);
                  throw new Exception(LocalizedResources.exception_integrations_QuickBooksOnline_TokenExpired);
               }
               else
                  throw new Exception(string.Format(LocalizedResources.exception_integrations_QuickBooksOnline_ProblemRefreshingTokenFormat,
                     getRefreshToken.HttpStatusCode.ToString(),
                     getRefreshToken.ErrorDescription ?? getRefreshToken.Error));
            }
         }
         finally
         {
            this._app.UnlockSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshToken, null);
            this._app.UnlockSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessToken, null);
         }
      }

      /// <summary>
      /// Looks up the token endpoint from the discovery document unless one is passed in. The async
      /// request runs inside Task.Run and is awaited through Result, which blocks the caller and
      /// wraps failures in AggregateException.
      /// </summary>
      private TokenResponse GetRefreshTokenData(string refreshToken, string tokenEndpoint = null)
      {
         if (string.IsNullOrEmpty(tokenEndpoint))
         {
            var discoveryData = GetDiscoveryData();
            tokenEndpoint = discoveryData.TokenEndpoint;
         }

         var authClient = new TokenClient(tokenEndpoint, QBO_ClientID, QBO_ClientSecret);

         return Task.Run(() =>
         {
            return authClient.RequestRefreshTokenAsync(refreshToken, null);
         }
        ).Result;
      }

      /// <summary>
      /// Revokes the currently stored access token at the discovery document's revocation endpoint.
      /// Every failure, including discovery errors, is swallowed and the response is ignored, and
      /// the stored settings are left as they are.
      /// </summary>
      public void Disconnect()
      {
         try
         {
            var discoveryData = GetDiscoveryData();

            var revocationClient = new TokenRevocationClient(discoveryData.RevocationEndpoint, QBO_ClientID, QBO_ClientSecret);
            TokenRevocationResponse response = Task.Run(() =>
            {
               return revocationClient.RevokeAccessTokenAsync(AccessToken);
            }
           ).Result;
         }
         catch
         {
         }
      }

      /// <summary>
      /// Fetches the discovery document from the current static QBO_DiscoveryUrl on every call with
      /// no caching, so SetConnectionProperties must have run first to pick the sandbox or
      /// production document.
      /// </summary>
      private static DiscoveryResponse GetDiscoveryData()
      {
         DiscoveryClient discoveryClient = new DiscoveryClient(QBO_DiscoveryUrl);
         return Task.Run(() =>
         {
            return discoveryClient.GetAsync();
         }
        ).Result;
      }

      /// <summary>
      /// Combines the scheme and server of the current request (including a non-default port) with
      /// the application's virtual path and the fixed local path segment.
      /// </summary>
      private string GetLocalAuthRedirectUrl(System.Web.HttpContext httpContext)
      {
         var scheme = httpContext.Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped);
         var path = httpContext.Request.ApplicationPath;
         return scheme + path + QBO_LocalRedirectPath;
      }

      /// <summary>
      /// Each expiration is stored as now plus the lifetime minus a margin of at most 300 seconds,
      /// so tokens are treated as expired early. Example: AccessTokenExpiresIn 3600 stores now +
      /// 3300; AccessTokenExpiresIn 200 subtracts Math.Min(300, 200) = 200 and stores now, so the
      /// next CheckTokens refreshes at once.
      /// </summary>
      private static void StoreTokenDataFromTokenResponse(IntegrationApplication app, TokenResponse response)
      {
         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessToken, response.AccessToken);

         app.UpdateSettingByKey(
            IntegrationApplication.QuickBooksOnline_Key.AccessTokenExpiration,
            DateTime.UtcNow.AddSeconds(response.AccessTokenExpiresIn - Math.Min(300, response.AccessTokenExpiresIn)));

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshToken, response.RefreshToken);

         app.UpdateSettingByKey(
            IntegrationApplication.QuickBooksOnline_Key.RefreshTokenExpiration,
            DateTime.UtcNow.AddSeconds(response.RefreshTokenExpiresIn - Math.Min(300, response.RefreshTokenExpiresIn)));
      }

      /// <summary>
      /// Decrypts with the app-connect pass phrase and init vector, then deserializes the resulting
      /// JSON text into the package class.
      /// </summary>
      private static OAuthReceiverAppConnectClass_v1 GetAppConnectPackageFromSecuredSerializedString(string serializedAppConnectPackage_secured)
      {
         JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();

         return jsonSerializer.Deserialize<OAuthReceiverAppConnectClass_v1>(RijndaelEnhanced.QuickDecrypt(serializedAppConnectPackage_secured, PassPhraseForAppConnectPackage, InitVectorForAppConnectPackage));
      }

      /// <summary>
      /// Overwrites realm, both tokens, both expirations, sandbox flag and company on the given
      /// record with the package values as-is. It does not call SetConnectionProperties, so the
      /// static endpoints follow the new sandbox flag only after the next constructor run or
      /// UseSandbox assignment.
      /// </summary>
      public static void OverrideTokenDataWithAppConnectData(IntegrationApplication app, string serializedAppConnectPackage_secured)
      {
         var data = GetAppConnectPackageFromSecuredSerializedString(serializedAppConnectPackage_secured);

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RealmId, data.RealmId);

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessToken, data.AccessToken);
         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.AccessTokenExpiration, data.AccessTokenExpiration);

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshToken, data.RefreshToken);
         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RefreshTokenExpiration, data.RefreshTokenExpiration);

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.UseSandbox, data.UseSandbox);
         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.Company, data.Company);
      }

      /// <summary>
      /// Decrypts the same kind of package but uses only Sub; Guid.Parse throws FormatException
      /// when Sub is not a GUID.
      /// </summary>
      public static void SetUserExternalIdentifierFromAppConnectData(Guid userId, string serializedAppConnectPackage_secured)
      {
         var data = GetAppConnectPackageFromSecuredSerializedString(serializedAppConnectPackage_secured);
         UserExternalIdentifiers.SetQuickBooksOnlineSub(userId, Guid.Parse(data.Sub)); 
      }

      
      /// <summary>
      /// Decodes base64 to UTF-8 text, decrypts it with the single-sign-on pass phrase and init
      /// vector, and deserializes the package. It then checks freshness, verifies the identity
      /// token against the discovery document, and calls the user-info endpoint with the access
      /// token. Returns the user-info Sub; the out values are assigned only after every check has
      /// passed.
      /// </summary>
      public static string ParseSsoDataAndReturnSub( string data, out string realmId, out bool isRealmDisconnect)
      {
         data = RijndaelEnhanced.QuickDecrypt( System.Text.Encoding.UTF8.GetString( Convert.FromBase64String( data)), QuickBooksOnline.PassPhraseForSingleSignOnPackage, QuickBooksOnline.InitVectorForSingleSignOnPackage);

         JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
         var userInfoData = jsonSerializer.Deserialize<OAuthReceiverSingleSignOnClass_v1>( data);

         // Sixty-second window. Example: Timestamp_Utc 12:00:00 passes until 12:01:00 and is
         // rejected from 12:01:00.001 onward.
         if (DateTime.UtcNow > userInfoData.Timestamp_Utc.AddSeconds( 60))
            throw new Exception( "Data package for SSO is invalid.");

         // Must precede GetDiscoveryData and IdentityTokenIsValid, because both read the static
         // discovery URL and client id that this call sets from the package's sandbox flag.
         QuickBooksOnline.SetConnectionProperties( userInfoData.UseSandbox);

         var discoveryResponse = QuickBooksOnline.GetDiscoveryData();
         TokenResponse token = new TokenResponse(userInfoData.OpenIdTokenResponse_Raw);

         if (!IdentityTokenIsValid(token.IdentityToken, discoveryResponse.Issuer, discoveryResponse.KeySet.Keys))
            throw new Exception("Could not verify identity.");

         UserInfoClient userInfoClient = new UserInfoClient(discoveryResponse.UserInfoEndpoint);
         var userInfoResponse = Task.Run(() =>
         {
            return userInfoClient.GetAsync(token.AccessToken);
         }).Result;

         jsonSerializer = new JavaScriptSerializer();
         // The user-info JSON is turned into a string and deserialized again so that its Sub can
         // be read and returned.
         var userInfo = jsonSerializer.Deserialize<UserInfo>(Convert.ToString( userInfoResponse.Json));
      

         realmId = userInfoData.RealmId;
         isRealmDisconnect = userInfoData.IsRealmDisconnect;

         return userInfo.Sub;
      }

      /// <summary>
      /// Returns false on the first missing key set, token, header kid or alg, audience, auth_time,
      /// iat, issuer or sub, on an audience whose first entry differs from the client id, on an
      /// issuer differing from issuerUrl, and on an expired exp. Otherwise it builds an RSA key
      /// from the modulus and exponent taken from the key list and checks the signature.
      /// </summary>
      private static bool IdentityTokenIsValid(string idToken, string issuerUrl, IList<JsonWebKey> keys)
      {
         if (keys == null)
         {
            return false;
         }
         string modulus = null;
         string exponent = null;

         // After the loop, modulus and exponent hold the values of the last key in the list that
         // has an N value.
         foreach (var k in keys)
         {
            if (k.N != null)
               modulus = k.N;
            if (k.N != null)
               exponent = k.E;
         }
         var x = new JavaScriptSerializer();
         if (idToken == null)
         {
            return false;
         }
         // A compact JWT has three dot-separated base64url segments: header, payload and
         // signature; indexes 0, 1 and 2 are read below.
         string[] token = idToken.Split('.');
         if (token[0] != null)
         {

            var header = System.Text.Encoding.UTF8.GetString(Base64Url.Decode(token[0].ToString()));

            IdTokenHeader dataHeader = x.Deserialize<IdTokenHeader>(header);
            if (dataHeader.Kid == null)
            {
               return false;
            }
            if (dataHeader.Alg == null)
            {
               return false;
            }
         }
         if (token[1] != null)
         {
            var payload = System.Text.Encoding.UTF8.GetString(Base64Url.Decode(token[1].ToString()));
            IdTokenJWTClaimTypes dataPayload = x.Deserialize<IdTokenJWTClaimTypes>(payload);

            if (dataPayload.Aud != null)
            {
               if (dataPayload.Aud[0].ToString() != QBO_ClientID)
               {
                  return false;
               }
            }
            else
            {
               return false;
            }
            if (dataPayload.Auth_time == null)
            {
               return false;
            }
            if (dataPayload.Exp != null)
            {
               // exp is in seconds since the Unix epoch and must be strictly later than now.
               // Example: exp 1000 and now 999 gives 1 and passes; exp equal to now gives 0 and
               // fails.
               long expTime = Convert.ToInt64(dataPayload.Exp);

               long currentTime = DateTime.UtcNow.ToEpochTime();
               if (expTime - currentTime <= 0)
               {
                  return false;
               }
            }
            if (dataPayload.Iat == null)
            {
               return false;
            }
            if (dataPayload.Iss != null)
            {

               if (dataPayload.Iss.ToString() != issuerUrl)
               {
                  return false;
               }
            }
            else
            {
               return false;
            }

            if (dataPayload.Sub == null)
            {
               return false;
            }
         }

         // Standard JWS RS256 check: SHA-256 over the still-encoded "header.payload" text exactly
         // as received, then a PKCS#1 v1.5 signature check against the decoded third segment.
         var rsa = new RSACryptoServiceProvider();
         rsa.ImportParameters(new RSAParameters
         {

            Modulus = Base64Url.Decode(modulus),
            Exponent = Base64Url.Decode(exponent)
         });

         var sha256 = SHA256.Create();

         var tokenToValidate = sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(token[0] + "." + token[1]));

         var rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsa);
         rsaDeformatter.SetHashAlgorithm("SHA256");

         if (rsaDeformatter.VerifySignature(tokenToValidate, Base64Url.Decode(token[2])))
         {
            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Builds the authorization URL asking for the accounting and openid scopes with the code
      /// response type. The state Id encrypts "start time|app id" so the callback can check age and
      /// ownership. The fixed QBO_RedirectUrl goes out as redirect_uri, while the local callback
      /// and optional return URL travel inside the state.
      /// </summary>
      public string GetConnectToQuickBooksUrl(System.Web.HttpContext httpContext, string returnUrl = null)
      {
         var localAuthRedirectUrl = this.GetLocalAuthRedirectUrl(httpContext);

         var discoveryData = QuickBooksOnline.GetDiscoveryData();

         AuthorizeRequest authorizeRequest = new AuthorizeRequest(discoveryData.AuthorizeEndpoint);

         const string passPhrase = PassPhraseForId;
         const string initVector = InitVectorForId;
         // ToBinary keeps the DateTimeKind together with the ticks, so DateTime.FromBinary in the
         // callback restores a UTC value for comparison with UtcNow.
         var dateAuthorizationStarted = DateTime.UtcNow.ToBinary().ToString();
         var stateDataId = RijndaelEnhanced.QuickEncrypt(dateAuthorizationStarted + "|" + this._app.Id.Value.ToString(), passPhrase, initVector);

         
         OAuthReceiverStateClass_v1 stateData = new OAuthReceiverStateClass_v1()
         {
            Id = stateDataId,
            IntegrationApplicationId = this._app.Id.Value,
            ContentCentralRedirectUrl = localAuthRedirectUrl,
            ReturnUrl = returnUrl
         };

         // Standard base64 rather than base64url; the callback decodes it with
         // Convert.FromBase64String, so the two encodings must match.
         var stateData_Raw = System.Text.Encoding.UTF8.GetBytes(new JavaScriptSerializer().Serialize(stateData));
         var stateData_B64 = Convert.ToBase64String(stateData_Raw);

         return authorizeRequest.CreateAuthorizeUrl(QBO_ClientID,
            OidcConstants.AuthorizeResponse.Code,
            OidcScopes.Accounting.GetStringValue() + " " + OidcScopes.OpenId.GetStringValue(),
            QBO_RedirectUrl,
            stateData_B64,
            null);
      }

      /// <summary>
      /// Reads only ReturnUrl from the state, without decrypting or checking Id. It returns null
      /// when the state parameter is missing or empty and when base64 or JSON decoding fails.
      /// </summary>
      public static string ExtractReturnUrlFromState( System.Web.HttpContext httpContext)
      {
         try
         {
            var state_B64 = httpContext.Request.QueryString[Key_QboAuthState];

            if ( string.IsNullOrEmpty( state_B64))
            {
               return null;
            }

            var state_Raw = Convert.FromBase64String(state_B64);

            var stateData_Json = System.Text.Encoding.UTF8.GetString(state_Raw);

            OAuthReceiverStateClass_v1 stateData = (OAuthReceiverStateClass_v1)new JavaScriptSerializer().Deserialize(stateData_Json, typeof(OAuthReceiverStateClass_v1));

            return stateData.ReturnUrl;
         }
         catch
         {
            return null;
         }
      }

      /// <summary>
      /// Query-string names read by the callback; state, code and error are the OAuth 2.0 response
      /// parameter names, and realmId names the company the user connected.
      /// </summary>
      private const string Key_QboAuthorize = "qboAuthorize";
      private const string Key_QboAuthState = "state";
      private const string Key_QboAuthCode = "code";
      private const string Key_QboAuthRealmId = "realmId";
      private const string Key_QboAuthError = "error";

      /// <summary>
      /// Three pass phrase and init vector pairs, one each for the state Id, the app-connect
      /// package and the single-sign-on package; every decryption must use the same pair as the
      /// encryption that produced its input.
      /// </summary>
      private const string PassPhraseForId = "{PASSPHRASE-FOR-ID-PLACEHOLDER}";
      private const string InitVectorForId = "{INIT-VECTOR-ID}";
      private const string PassPhraseForAppConnectPackage = "{PASSPHRASE-FOR-APP-CONNECT-PLACEHOLDER}";
      private const string InitVectorForAppConnectPackage = "{INIT-VECTOR-AC}";
      private const string PassPhraseForSingleSignOnPackage = "{PASSPHRASE-FOR-SSO-PLACEHOLDER}";
      private const string InitVectorForSingleSignOnPackage = "{INIT-VECTOR-SO}";

      /// <summary>
      /// Order matters: the state is decoded and its encrypted Id checked before any token work. An
      /// error response returns the app id without touching settings. Tokens are then exchanged and
      /// stored, and the identity token is verified. The realm id is saved before a fresh instance
      /// is built, because GetCompanies reads RealmId through GetServiceContext; the first
      /// company's name becomes the stored company.
      /// </summary>
      public static Guid HandleAuthorizationCallbackAndReturnIntegrationApplicationId( System.Web.HttpContext httpContext)
      {
         string state_B64 = httpContext.Request.QueryString[Key_QboAuthState];
         string code = httpContext.Request.QueryString[Key_QboAuthCode];
         string realmId = httpContext.Request.QueryString[Key_QboAuthRealmId];
         string error = httpContext.Request.QueryString[Key_QboAuthError];

         if (state_B64 == null)
         {
            throw new Exception(LocalizedResources.exception_integrations_QuickBooksOnline_AuthorizationDataMissing);
         }

         var state_Raw = Convert.FromBase64String(state_B64);

         var stateData_Json = System.Text.Encoding.UTF8.GetString(state_Raw);

         OAuthReceiverStateClass_v1 stateData = (OAuthReceiverStateClass_v1)new JavaScriptSerializer().Deserialize(stateData_Json, typeof(OAuthReceiverStateClass_v1));

         // Protect against replay attacks
         const string passPhrase = PassPhraseForId;
         const string initVector = InitVectorForId;
         // The decrypted Id must split on '|' into exactly two parts, with the second being a GUID
         // equal to IntegrationApplicationId; any other shape raises the same StateInvalid error.
         var stateIdParts = RijndaelEnhanced.QuickDecrypt(stateData.Id, passPhrase, initVector).Split('|');
         Guid stateIntegrationApplicationId;
         if (stateIdParts.Length != 2
            || !Guid.TryParse(stateIdParts[1], out stateIntegrationApplicationId)
            || stateIntegrationApplicationId != stateData.IntegrationApplicationId)
         {
            throw new Exception(string.Format(LocalizedResources.exception_integrations_QuickBooksOnline_ProblemAuthorizingFormat, "StateInvalid", "State data is invalid. Please try again."));
         }

         // long.Parse throws when the first part is not a number. Example: started 10:00 and now
         // 10:06 fails the five-minute check; now 10:04 passes.
         var dateAuthorizationStarted = DateTime.FromBinary( long.Parse(stateIdParts[0]));

         if (dateAuthorizationStarted < DateTime.UtcNow.Subtract(TimeSpan.FromMinutes(5)))
         {
            throw new Exception(string.Format(LocalizedResources.exception_integrations_QuickBooksOnline_ProblemAuthorizingFormat, "StateInvalid", "State data is invalid. Please try again."));
         }

         // When the provider reports an error the app id is returned with no token exchange,
         // leaving the caller to decide what to show.
         if (error != null)
         {
            return stateData.IntegrationApplicationId;
         }

         if (code == null || realmId == null)
         {
            throw new Exception(LocalizedResources.exception_integrations_QuickBooksOnline_AuthorizationDataMissing);
         }

         var discoveryData = QuickBooksOnline.GetDiscoveryData();

         var app = new IntegrationApplication();
         if (!app.LoadByPrimaryKey(stateData.IntegrationApplicationId))
            throw new Exception(LocalizedResources.exception_integrations_CannotFindIntegrationApplication);

         TokenClient authClient = new TokenClient(discoveryData.TokenEndpoint, QBO_ClientID, QBO_ClientSecret);
         var getToken = Task.Run(() =>
         {
            return authClient.RequestTokenFromCodeAsync(code, QBO_RedirectUrl);
         }
        ).Result;

         // Only HTTP 200 counts as success; any other status throws with the status and the HTTP
         // reason phrase.
         if (getToken.HttpStatusCode == System.Net.HttpStatusCode.OK)
         {
            StoreTokenDataFromTokenResponse(app, getToken);
         }
         else
         {
            throw new Exception(string.Format(LocalizedResources.exception_integrations_QuickBooksOnline_ProblemAuthorizingFormat, getToken.HttpStatusCode.ToString(), getToken.HttpErrorReason));
         }

         // validate the token
         if (!IdentityTokenIsValid(getToken.IdentityToken, discoveryData.Issuer, discoveryData.KeySet.Keys))
         {
            throw new Exception(LocalizedResources.exception_integrations_QuickBooksOnline_CannotVerifyIdentity);
         }

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.RealmId, realmId);

         // The new instance reloads the record and resets the static endpoints from the stored
         // sandbox flag; companies[0] throws ArgumentOutOfRangeException if the query returns no
         // company.
         var qbo = new QuickBooksOnline(app.Id.Value);
         List<Company> companies = qbo.GetCompanies();

         app.UpdateSettingByKey(IntegrationApplication.QuickBooksOnline_Key.Company, companies[0].CompanyName);

         return stateData.IntegrationApplicationId;
      }
      #endregion

      #region Instance Methods - API Invocation
      /// <summary>
      /// A new context is built for every call from the current stored access token and realm id,
      /// so a refresh made between calls takes effect on the next one. The base URL is overridden
      /// only when SetConnectionProperties has set it, and requests are pinned to API minor version
      /// 75.
      /// </summary>
      private ServiceContext GetServiceContext()
      {
         OAuth2RequestValidator oauthValidator = new OAuth2RequestValidator(AccessToken);

         // Create a ServiceContext with Auth tokens and realmId.
         ServiceContext serviceContext = new ServiceContext(RealmId, Intuit.Ipp.Core.IntuitServicesType.QBO, oauthValidator, null);
         if (QBO_BaseUrl != null)
            serviceContext.IppConfiguration.BaseUrl.Qbo = QBO_BaseUrl;
         serviceContext.IppConfiguration.MinorVersion.Qbo = "75";

         return serviceContext;
      }

      /// <summary>
      /// Checks tokens, then runs the call. On any exception, whether from the token check,
      /// authorization or another cause, it forces one refresh and runs the delegate a second time,
      /// so a delegate may execute twice. A second failure is rethrown with its original stack.
      /// </summary>
      private T ExecuteApiCall<T>(Func<T> apiCall)
      {
         try
         {
            this.CheckTokens();
            return apiCall();
         }
         catch
         {
            try
            {
               // try again after refreshing tokens
               this.UpdateTokens();
               return apiCall();
            }
            catch
            {
               throw;
            }
         }
      }

      /// <summary>
      /// Single page of up to 1000 companies starting at position 1.
      /// </summary>
      public List<Company> GetCompanies()
      {
         return ExecuteApiCall(() =>
         {
            var serviceContext = this.GetServiceContext();

            QueryService<Company> querySvc = new QueryService<Company>(serviceContext);

            return querySvc.ExecuteIdsQuery("SELECT * FROM Company STARTPOSITION 1 MAXRESULTS 1000", QueryOperationType.query).ToList();
         });
      }

      /// <summary>
      /// Returns the field the query sorts on; every resource not listed with a field, including
      /// the ones named before default, gets null and is queried unsorted.
      /// </summary>
      private static string GetSortFieldForResource(string resourceName)
      {
         switch (resourceName)
         {
            case "Account":
            case "Class":
            case "Customer":
            case "Department":
            case "Item":
               return "FullyQualifiedName";
            case "TaxCode":
            case "TaxRate":
            case "Term":
            case "Budget":
               return "Name";
            case "Employee":
            case "Vendor":
               return "DisplayName";
            case "TaxAgency":
            case "PaymentMethod":
            case "CompanyCurrency":
            case "JournalCode":
            default:
               return null;
         }
      }

      /// <summary>
      /// Null or empty passes; otherwise every character must be a letter, digit, underscore or
      /// dot, so "Name" and "MetaData.CreateTime" pass while "Name;x" or "Name x" fail.
      /// char.IsLetterOrDigit also accepts non-ASCII letters.
      /// </summary>
      private static bool IsQueryIdentifier(string value)
      {
         return string.IsNullOrEmpty(value) || value.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
      }

      /// <summary>
      /// Both names are checked before being placed into the query text. Pages are fetched 1000 at
      /// a time until a page comes back short; null values are dropped and the result is sorted
      /// case-insensitively with ordinal comparison, whatever order the server used.
      /// </summary>
      public string[] QueryResourceProperty(string resourceName, string propertyName)
      {
         if (!IsQueryIdentifier(resourceName) || !IsQueryIdentifier(propertyName))
            throw new ArgumentException("Invalid resource or property name.");

         return ExecuteApiCall(() =>
         {
            var serviceContext = this.GetServiceContext();

            QueryService<object> querySvc = new QueryService<object>(serviceContext);

            int startPosition = 1;
            const int maxResults = 1000;
            List<string> propertyValues = new List<string>(maxResults);

            var sortField = GetSortFieldForResource(resourceName);
            // Sorting is optional, because HTTP 400 errors are getting returned when non-sortable resource/property types
            // are used.  When there are properties that cannot be sorted then a more complicated query mechanism
            // could be used to poll the Term resource and then use its ID to query the Budget resource = SELECT * FROM Budget WHERE Id = '13' ORDERBY Amount.
            var sortClause = sortField == null ? "" : "ORDERBY " + sortField + " ";

            for (; ; )
            {
               var query = string.Format("SELECT {0} FROM {1} {2}STARTPOSITION {3} MAXRESULTS {4}", propertyName, resourceName, sortClause, startPosition, maxResults);

               var queryResults = querySvc.ExecuteIdsQuery(query, QueryOperationType.query);

               var results = queryResults
                                 .Select(x => ReflectionHelper.GetPropertyIfExistentAsString(x, propertyName))
                                 .Where(x => x != null);

               propertyValues.AddRange(results);

               // Example with 2500 rows: pages start at 1, 1001 and 2001, and the third returns
               // 500, which ends the loop. With exactly 2000 rows a fourth query returns 0 rows
               // and then stops.
               if (queryResults.Count < maxResults)
                  break;

               startPosition += maxResults;
            }

            return propertyValues
                        .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
                        .ToArray();
         });
      }

      /// <summary>
      /// Runs the caller's query text as given and maps each returned object to a dictionary with
      /// one entry per requested property name. Duplicate names in propertyNames make ToDictionary
      /// throw ArgumentException.
      /// </summary>
      public Dictionary<string, string>[] ExecuteQuery(string query, string[] propertyNames)
      {
         return ExecuteApiCall(() =>
         {
            var serviceContext = this.GetServiceContext();

            QueryService<object> querySvc = new QueryService<object>(serviceContext);

            var queryResults = querySvc.ExecuteIdsQuery(query, QueryOperationType.query);

            return queryResults
                     .Select(x => propertyNames
                                    .ToDictionary(
                                          y => y,
                                          y => ReflectionHelper.GetPropertyIfExistentAsString(x, y)
                                          )
                         )
                     .ToArray();
         });
      }

      /// <summary>
      /// Chooses how CreateBill resolves each account string: by Name, by FullyQualifiedName, or by
      /// account number.
      /// </summary>
      public enum AccountFieldType
      {
         AccountName,
         AccountFullyQualifiedName,
         AccountNumber,
      }

      /// <summary>
      /// Resolves the vendor id by display name, each account string in order, and the terms id,
      /// each through its own ExecuteApiCall, then builds and adds the bill. Lines come from
      /// index-matched lists: amounts, accounts and descriptions for account-based lines; products
      /// with optional customers, quantities, markups, rates and salesAmounts for item-based lines.
      /// </summary>
      public void CreateBill(string vendorName, AccountFieldType accountFieldType, List<decimal> amounts, int lineItemTypeOption, List<string> accounts = null, List<string> products = null, List<int> quantities = null, List<decimal> rates = null, List<decimal> markups = null, List<decimal> salesAmounts = null, List<string> customers = null, string billNumber = null, DateTime? billDate = null, DateTime? dueDate = null, string terms = null, List<string> descriptions = null, string memo = null)
      {
         string vendorId = ExecuteApiCall(() =>
         {
            var serviceContext = this.GetServiceContext();
            QueryService<Vendor> querySvc = new QueryService<Vendor>(serviceContext);
            // Single quotes in the name are prefixed with a backslash before the name is embedded
            // in the query's quoted literal; an unknown vendor throws.
            var vendors = querySvc.ExecuteIdsQuery(string.Format("SELECT * FROM Vendor WHERE DisplayName = '{0}'", vendorName.Replace("'", @"\'")), QueryOperationType.query);
            if (vendors.Count == 0)
            {
               throw new Exception(string.Format("Cannot find Vendor Id by Vendor Name {0}", vendorName));
            }
            return vendors[0].Id;
         });

         var accountIdsInOrder = new List<string>();
         if (accounts != null && accounts.Count > 0)
         {
            // Account ids are collected in the same order as the accounts list, so index i later
            // pairs accountIdsInOrder[i] with amounts[i] and descriptions[i].
            for (int i = 0; i < accounts.Count; i++)
            {
               string account = accounts[i];
               string accountId = null;
               if (string.IsNullOrEmpty(account))
               {
                  throw new Exception(LocalizedResources.SR_WorkflowAction_CannotParseAccountField);
               }

               if (accountFieldType == AccountFieldType.AccountName)
               {
                  accountId = ExecuteApiCall(() =>
                  {
                     var serviceContext = this.GetServiceContext();
                     QueryService<Account> accountQuerySvc = new QueryService<Account>(serviceContext);
                     var accountRef = accountQuerySvc.ExecuteIdsQuery(string.Format("SELECT * FROM Account WHERE Name = '{0}'", account.Replace("'", @"\'")), QueryOperationType.query);
                     if (accountRef.Count == 0)
                     {
                        throw new Exception(string.Format("Cannot find Account Id by Account Name {0}", account));
                     }
                     return accountRef[0].Id;
                  });
               }
               else if (accountFieldType == AccountFieldType.AccountFullyQualifiedName)
               {
                  accountId = ExecuteApiCall(() =>
                  {
                     var serviceContext = this.GetServiceContext();
                     QueryService<Account> accountQuerySvc = new QueryService<Account>(serviceContext);
                     var accountRef = accountQuerySvc.ExecuteIdsQuery(string.Format("SELECT * FROM Account WHERE FullyQualifiedName = '{0}'", account.Replace("'", @"\'")), QueryOperationType.query);
                     if (accountRef.Count == 0)
                     {
                        throw new Exception(string.Format("Cannot find Account Id by Account FullyQualifiedName {0}", account));
                     }
                     return accountRef[0].Id;
                  });
               }
               else
               {
                  // Scans all accounts 91 at a time comparing AcctNum, stopping at a match or a
                  // short page. Any exception while paging ends the scan and surfaces as the
                  // "Cannot find" error. Example: 200 accounts are read at offsets 1, 92 and 183,
                  // and the third page of 18 ends the loop.
                  accountId = ExecuteApiCall(() =>
                  {
                     var serviceContext = this.GetServiceContext();
                     DataService dataService = new DataService(serviceContext);

                     int offset = 1;
                     int take = 91;
                     List<Account> accountsOnPage;
                     Account acct = null;
                     try
                     {
                        do
                        {

                           accountsOnPage = dataService.FindAll(new Account(), offset, take).ToList();
                           acct = accountsOnPage.FirstOrDefault(a => a.AcctNum == account);
                           if (acct != null) break;
                           offset += take;
                        }
                        while (accountsOnPage.Count >= take);
                     }
                     catch { }

                     if (acct == null)
                     {
                        throw new Exception(string.Format("Cannot find Account Id by Account Number {0}", account));
                     }
                     return acct.Id;
                  });
               }
               accountIdsInOrder.Add(accountId);
            }
         }

         // An unknown terms name yields null rather than an error, and the bill is then created
         // without SalesTermRef.
         string termsId = null;
         if (!string.IsNullOrEmpty(terms))
         {
            termsId = ExecuteApiCall(() =>
            {
               var serviceContext = this.GetServiceContext();
               QueryService<Term> termQuerySvc = new QueryService<Term>(serviceContext);
               var termsRef = termQuerySvc.ExecuteIdsQuery(string.Format("SELECT * FROM Term WHERE Name = '{0}'", terms.Replace("'", @"\'")), QueryOperationType.query);
               if (termsRef.Count == 0)
               {
                  return null;
               }
               return termsRef[0].Id;
            });
         }


         var bill = ExecuteApiCall(() =>
         {
            var serviceContext = this.GetServiceContext();

            DataService service = new DataService(serviceContext);

            var lineItems = new List<Line>();

            // The integer option is converted straight to the enum; only
            // AccountBasedExpenseLineDetail and ItemBasedExpenseLineDetail build lines, and any
            // other value throws NotImplementedException.
            LineDetailTypeEnum lineType = (LineDetailTypeEnum)Enum.ToObject(typeof(LineDetailTypeEnum), lineItemTypeOption);
            if (lineType == LineDetailTypeEnum.AccountBasedExpenseLineDetail)
            {
               // Builds one line per account; amounts must have an entry for each account index,
               // while a description is applied only where one exists and is non-empty.
               for (int i = 0; i < accounts.Count; i++)
               {
                  if (accountIdsInOrder == null || string.IsNullOrEmpty(accountIdsInOrder[i]))
                  {
                     throw new Exception(LocalizedResources.SR_WorkflowAction_CannotParseAccountField);
                  }
                  AccountBasedExpenseLineDetail lineDetail = new AccountBasedExpenseLineDetail();
                  lineDetail.AccountRef = new ReferenceType() { Value = accountIdsInOrder[i] };

                  Line line = new Line();
                  line.DetailType = lineType;
                  line.DetailTypeSpecified = true;

                  line.Amount = amounts[i];
                  line.AmountSpecified = true;

                  line.AnyIntuitObject = lineDetail;

                  if (descriptions != null && descriptions.Count > i && !string.IsNullOrEmpty(descriptions[i]))
                  {
                     line.Description = descriptions[i];
                  }

                  lineItems.Add(line);
               }
            }
            else if (lineType == LineDetailTypeEnum.ItemBasedExpenseLineDetail)
            {
               // Builds one line per product, each resolved by FullyQualifiedName through a nested
               // ExecuteApiCall that reuses the outer service context. Every optional list that is
               // non-empty must have an entry at index i, otherwise indexing throws
               // ArgumentOutOfRangeException.
               for (int i = 0; i < products.Count; i++)
               {
                  if (products == null || i > products.Count - 1 || string.IsNullOrEmpty(products[i]))
                  {
                     throw new Exception(LocalizedResources.SR_WorkflowAction_CannotParseLineItemProductField);
                  }

                  ItemBasedExpenseLineDetail detail = new ItemBasedExpenseLineDetail();

                  string itemId = this.ExecuteApiCall(() =>
                  {
                     QueryService<Item> itemQuerySvc = new QueryService<Item>(serviceContext);
                     var itemRef = itemQuerySvc.ExecuteIdsQuery(string.Format("SELECT * FROM Item WHERE FullyQualifiedName = '{0}'", products[i].Replace("'", @"\'")), QueryOperationType.query);
                     if (itemRef.Count == 0)
                     {
                        throw new Exception("Cannot find Line Item Product Id by Item Name");
                     }
                     return itemRef[0].Id;
                  });

                  detail.ItemRef = new ReferenceType() { Value = itemId };

                  if (customers != null && customers.Count > 0)
                  {
                     var customerId = this.ExecuteApiCall(() =>
                     {
                        QueryService<Customer> customerQuerySvc = new QueryService<Customer>(serviceContext);
                        var customerRef = customerQuerySvc.ExecuteIdsQuery(string.Format("SELECT * FROM Customer WHERE FullyQualifiedName = '{0}'", customers[i].Replace("'", @"\'")), QueryOperationType.query);
                        if (customerRef.Count == 0)
                        {
                           throw new Exception("Cannot find Customer Id by Item Name");
                        }
                        return customerRef[0].Id;
                     });

                     detail.CustomerRef = new ReferenceType() { Value = customerId };
                  }


                  if (quantities != null && quantities.Count > 0)
                  {
                     detail.Qty = quantities[i];
                     detail.QtySpecified = true;
                  }

                  if (markups != null && markups.Count > 0)
                  {
                     detail.MarkupInfo = new MarkupInfo()
                     {
                        Percent = markups[i],
                        PercentBased = true,
                        PercentSpecified = true
                     };
                  }

                  // The rate is stored through the ItemElementName choice as UnitPrice, which
                  // tells the serializer how to read AnyIntuitObject.
                  if (rates != null && rates.Count > 0)
                  {
                     detail.AnyIntuitObject = rates[i];
                     detail.ItemElementName = ItemChoiceType.UnitPrice;
                  }
                  Line line = new Line();
                  line.DetailType = lineType;
                  line.DetailTypeSpecified = true;

                  // In this branch the line amount comes only from salesAmounts; the amounts list
                  // is not read.
                  if (salesAmounts != null && salesAmounts.Count > 0)
                  {
                     line.Amount = salesAmounts[i];
                     line.AmountSpecified = true;
                  }
                  line.AnyIntuitObject = detail;
                  if (descriptions != null && descriptions.Count > i && !string.IsNullOrEmpty(descriptions[i]))
                  {
                     line.Description = descriptions[i];
                  }

                  lineItems.Add(line);
               }
            }
            else
            {
               throw new NotImplementedException("The line type you've chosen has not been implemented.");
            }

            Bill myBill = new Bill()
            {
               Line = lineItems.ToArray(),

               VendorRef = new ReferenceType()
               {
                  Value = vendorId
               }
            };

            if (billDate != null)
            {
               myBill.TxnDate = (DateTime)billDate;
               myBill.TxnDateSpecified = true;
            }

            if (dueDate != null)
            {
               myBill.DueDate = (DateTime)dueDate;
               myBill.DueDateSpecified = true;
            }

            if (!string.IsNullOrEmpty(termsId))
            {
               myBill.SalesTermRef = new ReferenceType() { Value = termsId };
            }

            if (!string.IsNullOrEmpty(memo))
            {
               myBill.PrivateNote = memo;
            }

            if (!string.IsNullOrEmpty(billNumber))
            {
               // DocNumber keeps at most 21 characters; for example, a 25-character bill number
               // keeps its first 21.
               myBill.DocNumber = (billNumber.Length <= 21) ? billNumber : billNumber.Substring(0, 21);
            }
            // The bill is sent with service.Add, and the locally built object is returned, not the
            // object returned by Add.
            service.Add(myBill);

            return myBill;
         });
      }
      #endregion

      /// <summary>
      /// Types offered for list data; the same as the lookup list plus TaxService. Their short
      /// names are exposed through GetKnownResourceNamesForListData.
      /// </summary>
      private static Type[] GetKnownResourceTypesForListData()
      {
         return new Type[]
         {
            typeof(Account), 
            typeof(Budget), 
            typeof(Class),
            typeof(CompanyCurrency),
            typeof(Customer), 
            typeof(Department), 
            typeof(Employee), 
            typeof(Item), 
            typeof(JournalCode),
            typeof(PaymentMethod),
            typeof(TaxAgency),
            typeof(TaxCode), 
            typeof(TaxRate),
            typeof(TaxService),
            typeof(Term), 
            typeof(Vendor)
         };
      }

      private static Type[] GetKnownResourceTypesForLookups()
      {
         return new Type[]
         {
            typeof(Account), 
            typeof(Budget), 
            typeof(Class),
            typeof(CompanyCurrency),
            typeof(Customer), 
            typeof(Department), 
            typeof(Employee), 
            typeof(Item), 
            typeof(JournalCode),
            typeof(PaymentMethod),
            typeof(TaxAgency),
            typeof(TaxCode), 
            typeof(TaxRate),
            typeof(Term), 
            typeof(Vendor)
         };
      }

      /// <summary>
      /// Fixed property names offered for lookups per resource type; any type without a branch
      /// throws with its name in the message.
      /// </summary>
      private static string[] GetKnownFilterablePropertiesForResource( Type resourceType)
      {
         if (resourceType == typeof(Account))
         {
            return new string[] { "AccountSubType", "AccountType", "Active", "Classification", "CurrentBalance", "CurrentBalanceWithSubAccounts", "Description", "FullyQualifiedName", "Id", "ParentRef", "SubAccount" };
         }
         else if (resourceType == typeof(Budget))
         {
            return new string[] { "Active", "BudgetType", "Id", "Name" };
         }
         else if (resourceType == typeof(Intuit.Ipp.Data.Class))
         {
            return new string[] { "Active", "FullyQualifiedName", "Id", "MetaData", "SubClass" };
         }
         else if (resourceType == typeof(CompanyCurrency))
         {
            return new string[] { "Active", "Id", "MetaData" };
         }
         else if (resourceType == typeof(Customer))
         {
            return new string[] { "Active", "CompanyName", "DisplayName", "FamilyName", "FullyQualifiedName", "GivenName", "Id", "MiddleName", "PrintOnCheckName", "PrimaryEmailAddr", "Suffix" };
         }
         else if (resourceType == typeof(Department))
         {
            return new string[] { "Active", "FullyQualifiedName", "Id", "MetaData" };
         }
         else if (resourceType == typeof(Employee))
         {
            return new string[] { "Active", "DisplayName", "FamilyName", "GivenName", "Id", "MiddleName", "PrintOnCheckName", "Suffix" };
         }
         else if (resourceType == typeof(Item))
         {
            return new string[] { "Active", "FullyQualifiedName", "Id", "Name", "Sku", "Type" };
         }
         else if (resourceType == typeof(JournalCode))
         {
            return new string[] { "Id", "MetaData" };
         }
         else if (resourceType == typeof(PaymentMethod))
         {
            return new string[] { "Active", "Id" };
         }
         else if (resourceType == typeof(TaxAgency))
         {
            return new string[] { "Id" };
         }
         else if (resourceType == typeof(TaxCode))
         {
            return new string[] { "Active", "Description", "Id", "Name" };
         }
         else if (resourceType == typeof(TaxRate))
         {
            return new string[] { "Active", "AgencyRef", "Description", "Id", "Name", "TaxReturnLineRef" };
         }
         else if (resourceType == typeof(Term))
         {
            return new string[] { "Active", "Id", "Name" };
         }
         else if (resourceType == typeof(Vendor))
         {
            return new string[] { "Active", "Balance", "CompanyName", "DisplayName", "FamilyName", "GivenName", "Id", "MiddleName", "Suffix", "PrintOnCheckName" };
         }
         else
            throw new Exception("Unknown class " + resourceType.ToString() + ".  If this type is needed add a case for it in the GetKnownFilterablePropertiesForResource method.");
      }

      /// <summary>
      /// Builds an assembly-qualified name in the Intuit.Ipp.Data assembly; Type.GetType returns
      /// null instead of throwing when no such type exists.
      /// </summary>
      private static Type GetKnownResourceTypeByName(string name)
      {
         return Type.GetType("Intuit.Ipp.Data." + name + ", Intuit.Ipp.Data");
      }

      public static string[] GetKnownResourceNamesForListData()
      {
         return GetKnownResourceTypesForListData()
                        .Select(x => x.Name)
                        .ToArray();
      }

      public static string[] GetKnownResourceNamesForLookups()
      {
         return GetKnownResourceTypesForLookups()
            .Select(x => x.Name)
            .ToArray();
      }

      /// <summary>
      /// Maps a field data type to the property types it may show; matching is exact, so a nullable
      /// property such as DateTime? does not match DateTime. Any other field data type throws
      /// NotImplementedException.
      /// </summary>
      private static Type[] GetSupportedResourcePropertyTypesByDocTypeFieldDataType(DocTypeFieldDataType fieldDataType)
      {
         switch (fieldDataType)
         {
            case DocTypeFieldDataType.Date:
               return new Type[] { typeof(DateTime) };
            case DocTypeFieldDataType.Numeric:
               return new Type[] { typeof(decimal), typeof(int) };
            case DocTypeFieldDataType.Text:
               return new Type[] { typeof(bool), typeof(DateTime), typeof(decimal), typeof(int), typeof(string) };
            default:
               throw new NotImplementedException();
         }
      }

      /// <summary>
      /// Returns the public instance properties of the named resource whose type is exactly one of
      /// the supported types for the field data type.
      /// </summary>
      public static string[] GetPropertyNamesForListDataResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
      {
         var type = GetKnownResourceTypeByName(typeFullName);

         var supportedPropertyTypes = new HashSet<Type>(GetSupportedResourcePropertyTypesByDocTypeFieldDataType(fieldDataType));

         return type.GetProperties()
                     .Where(x => supportedPropertyTypes.Contains(x.PropertyType))
                     .Select(x => x.Name)
                     .ToArray();

      }

      /// <summary>
      /// Ignores fieldDataType and returns the fixed filterable list for the type; an unknown name
      /// returns an empty array.
      /// </summary>
      public static string[] GetPropertyNamesForLookupResourceByDocTypeFieldDataType(string typeFullName, DocTypeFieldDataType fieldDataType)
      {
         var type = GetKnownResourceTypeByName(typeFullName);
         if (type == null)
            return new string[0];

         return GetKnownFilterablePropertiesForResource(type);
      }
   }
}
