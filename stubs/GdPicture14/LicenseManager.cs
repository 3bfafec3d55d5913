// Stand-in for GdPicture.NET 14: licence registration. This stand-in knows no valid key.
namespace GdPicture14
{
    public class LicenseManager
    {
        /// <summary>Always false: no key is accepted.</summary>
        public bool RegisterKEY(string key)
        {
            return false;
        }
    }
}
