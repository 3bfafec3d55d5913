// Stand-in for Sustainsys.Saml2's Options: the service provider's settings built once from the configuration section.
using System;
using System.Collections.Generic;
using Sustainsys.Saml2.Metadata;
using Sustainsys.Saml2.Saml2P;
using Sustainsys.Saml2.WebSso;

namespace Sustainsys.Saml2.Configuration
{
    public class Options
    {
        private static readonly object Lock = new object();
        private static Options fromConfiguration;

        private Options(SustainsysSaml2Section section)
        {
            // Only the module path is copied from the section; the library's Options also fills
            // the service provider's entity id, certificates and other settings from it.
            SPOptions = new SPOptions { ModulePath = section.ModulePath };
            Notifications = new Saml2Notifications();
            IdentityProviders = new IdentityProviderDictionary();
            foreach (IdentityProviderElement element in section.IdentityProviders)
            {
                Uri signOnUrl = string.IsNullOrEmpty(element.SignOnUrl) ? null : new Uri(element.SignOnUrl);
                IdentityProviders.Add(new IdentityProvider(new EntityId(element.EntityId), signOnUrl));
            }
        }

        /// <summary>
        /// The one instance for the application; throws ArgumentNullException while the configuration has no
        /// sustainsys.saml2 section.
        /// </summary>
        public static Options FromConfiguration
        {
            get
            {
                lock (Lock)
                {
                    if (fromConfiguration == null)
                    {
                        SustainsysSaml2Section section = SustainsysSaml2Section.Current;
                        if (section == null)
                            throw new ArgumentNullException("sustainsys.saml2", "The configuration has no sustainsys.saml2 section.");
                        fromConfiguration = new Options(section);
                    }
                    return fromConfiguration;
                }
            }
        }

        public SPOptions SPOptions { get; private set; }

        public Saml2Notifications Notifications { get; private set; }

        public IdentityProviderDictionary IdentityProviders { get; private set; }
    }

    public class SPOptions
    {
        public ILoggerAdapter Logger { get; set; }

        /// <summary>The application-relative path the module answers under, e.g. "/AuthServices".</summary>
        public string ModulePath { get; set; }
    }

    public class Saml2Notifications
    {
        public Saml2Notifications()
        {
            AcsCommandResultCreated = (commandResult, response) => { };
            EmitSameSiteNone = userAgent => false;
        }

        /// <summary>Called with each sign-in result from the identity provider's answer.</summary>
        public Action<CommandResult, Saml2Response> AcsCommandResultCreated { get; set; }

        /// <summary>Whether cookies sent to this user agent get SameSite=None.</summary>
        public Func<string, bool> EmitSameSiteNone { get; set; }
    }

    public class IdentityProviderDictionary
    {
        private readonly List<IdentityProvider> providers = new List<IdentityProvider>();

        /// <summary>
        /// Internal here, so code outside this assembly cannot add providers; the library's
        /// dictionary has a public Add.
        /// </summary>
        internal void Add(IdentityProvider provider)
        {
            providers.Add(provider);
        }

        public IEnumerable<IdentityProvider> KnownIdentityProviders
        {
            get { return providers.AsReadOnly(); }
        }
    }
}
