/*
 * A Google authorization code flow whose consent URLs request offline access, so the authorization
 * grant can return a refresh token.
 */
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Requests;

namespace Dravobex.ContentCentral.BusinessObjects.Google
{
    internal class OfflineAccessGoogleAuthorizationCodeFlow : GoogleAuthorizationCodeFlow
    {
        public OfflineAccessGoogleAuthorizationCodeFlow(Initializer initializer)
            : base(initializer)
        { }

        public override AuthorizationCodeRequestUrl CreateAuthorizationCodeRequest(string redirectUri)
        {
            // The cast relies on the base flow building a Google-specific request URL, which is
            // the type that carries AccessType.
            var request =
                (global::Google.Apis.Auth.OAuth2.Requests.GoogleAuthorizationCodeRequestUrl)
                base.CreateAuthorizationCodeRequest(redirectUri);

            request.AccessType = "offline";
            return request;
        }
    }
}
