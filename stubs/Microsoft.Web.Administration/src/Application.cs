// Stand-in for Microsoft.Web.Administration.Application: a site's application, its pool and virtual directories.
namespace Microsoft.Web.Administration
{
    public sealed class Application
    {
        private readonly VirtualDirectoryCollection virtualDirectories = new VirtualDirectoryCollection();

        public string Path { get; set; }

        public string ApplicationPoolName { get; set; }

        public VirtualDirectoryCollection VirtualDirectories
        {
            get { return virtualDirectories; }
        }
    }
}
