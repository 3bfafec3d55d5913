// Stand-in for Sustainsys.Saml2's configuration section (sustainsys.saml2): the module path and the identity providers.
using System.Configuration;

namespace Sustainsys.Saml2.Configuration
{
    /// <summary>Settings this stand-in does not use (certificates, metadata, ...) are accepted and ignored.</summary>
    public class SustainsysSaml2Section : ConfigurationSection
    {
        /// <summary>The section from the application's configuration, or null when it declares none.</summary>
        public static SustainsysSaml2Section Current
        {
            get { return ConfigurationManager.GetSection("sustainsys.saml2") as SustainsysSaml2Section; }
        }

        [ConfigurationProperty("modulePath", DefaultValue = "/AuthServices")]
        public string ModulePath
        {
            get { return (string)this["modulePath"]; }
        }

        [ConfigurationProperty("identityProviders")]
        [ConfigurationCollection(typeof(IdentityProviderElement))]
        public IdentityProviderCollection IdentityProviders
        {
            get { return (IdentityProviderCollection)this["identityProviders"]; }
        }

        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            return true;
        }

        protected override bool OnDeserializeUnrecognizedElement(string elementName, System.Xml.XmlReader reader)
        {
            reader.Skip();
            return true;
        }
    }

    public class IdentityProviderCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new IdentityProviderElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((IdentityProviderElement)element).EntityId;
        }
    }

    public class IdentityProviderElement : ConfigurationElement
    {
        [ConfigurationProperty("entityId", IsRequired = true, IsKey = true)]
        public string EntityId
        {
            get { return (string)this["entityId"]; }
        }

        [ConfigurationProperty("signOnUrl")]
        public string SignOnUrl
        {
            get { return (string)this["signOnUrl"]; }
        }

        /// <summary>
        /// Returning true keeps an attribute that the library's element reads but this one does not
        /// declare from failing the load, which System.Configuration would otherwise throw on; its
        /// value is dropped.
        /// </summary>
        protected override bool OnDeserializeUnrecognizedAttribute(string name, string value)
        {
            return true;
        }

        protected override bool OnDeserializeUnrecognizedElement(string elementName, System.Xml.XmlReader reader)
        {
            reader.Skip();
            return true;
        }
    }
}
