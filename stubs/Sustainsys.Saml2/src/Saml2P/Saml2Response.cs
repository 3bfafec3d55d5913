// Stand-in for Sustainsys.Saml2's Saml2Response: the identity provider's answer handed to AcsCommandResultCreated; none arrives here.
namespace Sustainsys.Saml2.Saml2P
{
    public class Saml2Response
    {
    }
}
