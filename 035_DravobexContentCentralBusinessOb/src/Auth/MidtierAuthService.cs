using System;
using System.Threading;
using Azure.Core;
using Azure.Identity;

namespace Dravobex.ContentCentral.BusinessObjects.Auth
{
	/// <summary>
	/// Outcome of a sign-in against an identity provider.
	/// </summary>
	public sealed class AzureAuthTokenResult
	{
		public string AccessToken { get; set; }
		public DateTimeOffset? ExpiresOn { get; set; }
		public string ErrorMessage { get; set; }
	}

	/// <summary>
	/// Signs the server in to Microsoft Entra ID (Azure AD) for one tenant, as the mail
	/// settings' OAuth2 test does.
	/// </summary>
	public sealed class MidtierAuthService
	{
		private const string GraphScope = "https://graph.microsoft.com/.default";
		private readonly string _tenantId;

		private MidtierAuthService(string tenantId)
		{
			_tenantId = tenantId;
		}

		public static MidtierAuthService InstanceForAzure(string tenantId)
		{
			if (string.IsNullOrWhiteSpace(tenantId))
			{
				throw new ArgumentException("A directory (tenant) id is required.", "tenantId");
			}
			return new MidtierAuthService(tenantId.Trim());
		}

		/// <summary>
		/// A client-credentials sign-in when no user name is given (the only kind used); true with
		/// the token, or false with the provider's message.
		/// </summary>
		public bool Login(string clientId, string userName, string clientSecret, out AzureAuthTokenResult result)
		{
			result = new AzureAuthTokenResult();
			if (userName != null)
			{
				result.ErrorMessage = "Only application (client credentials) sign-in is supported.";
				return false;
			}
			try
			{
				var credential = new ClientSecretCredential(_tenantId, clientId, clientSecret);
				AccessToken token = credential.GetToken(new TokenRequestContext(new[] { GraphScope }), CancellationToken.None);
				result.AccessToken = token.Token;
				result.ExpiresOn = token.ExpiresOn;
				return true;
			}
			catch (AuthenticationFailedException ex)
			{
				result.ErrorMessage = ex.Message;
				return false;
			}
			catch (ArgumentException ex)
			{
				result.ErrorMessage = ex.Message;
				return false;
			}
		}
	}
}
