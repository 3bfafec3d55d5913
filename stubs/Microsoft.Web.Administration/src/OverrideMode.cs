// Stand-in for Microsoft.Web.Administration.OverrideMode: whether a location lets lower levels override a section.
namespace Microsoft.Web.Administration
{
    public enum OverrideMode
    {
        Inherit,
        Allow,
        Deny
    }
}
