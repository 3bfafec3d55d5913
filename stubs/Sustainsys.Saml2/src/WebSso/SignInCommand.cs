// Stand-in for Sustainsys.Saml2's SignInCommand: the sign-in service; no identity provider is reached here, so it reports that.
using System;
using System.Linq;
using Sustainsys.Saml2.Configuration;

namespace Sustainsys.Saml2.WebSso
{
    public class SignInCommand
    {
        /// <summary>Always throws: with no identity provider configured, or with one this stand-in cannot speak SAML2 to.</summary>
        public CommandResult Run(HttpRequestData request, Options options)
        {
            IdentityProvider provider = options.IdentityProviders.KnownIdentityProviders.FirstOrDefault();
            if (provider == null)
                throw new InvalidOperationException("No SAML2 identity provider is configured.");
            throw new NotSupportedException("Sign-in through the SAML2 identity provider " + provider.EntityId.Id + " is not available in this build.");
        }
    }
}
