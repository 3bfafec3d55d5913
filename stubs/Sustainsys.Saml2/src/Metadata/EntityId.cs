// Stand-in for Sustainsys.Saml2's EntityId: the SAML name of an identity provider.
namespace Sustainsys.Saml2.Metadata
{
    public class EntityId
    {
        public EntityId(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
