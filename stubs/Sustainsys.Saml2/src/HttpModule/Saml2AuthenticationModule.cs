// Stand-in for Sustainsys.Saml2's Saml2AuthenticationModule: the module's options; it answers no SAML endpoint itself.
using System.Web;
using Sustainsys.Saml2.Configuration;

namespace Sustainsys.Saml2.HttpModule
{
    public class Saml2AuthenticationModule : IHttpModule
    {
        public static Options Options
        {
            get { return Options.FromConfiguration; }
        }

        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }
}
