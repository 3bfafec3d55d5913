// Stand-in for Sustainsys.Saml2's IdentityProvider: an identity provider named in the configuration.
using System;
using Sustainsys.Saml2.Metadata;

namespace Sustainsys.Saml2
{
    public class IdentityProvider
    {
        public IdentityProvider(EntityId entityId, Uri singleSignOnServiceUrl)
        {
            EntityId = entityId;
            SingleSignOnServiceUrl = singleSignOnServiceUrl;
        }

        public EntityId EntityId { get; private set; }

        public Uri SingleSignOnServiceUrl { get; private set; }
    }
}
