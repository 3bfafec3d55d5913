// Stand-in for Chilkat's component unlocking: no unlock code is valid here.
namespace Chilkat
{
    internal static class Licence
    {
        internal const string Refused = "The unlock code is not valid.";
    }
}
