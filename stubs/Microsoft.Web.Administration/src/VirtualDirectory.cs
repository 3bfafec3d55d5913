// Stand-in for Microsoft.Web.Administration.VirtualDirectory: a virtual path and the folder it serves.
namespace Microsoft.Web.Administration
{
    public sealed class VirtualDirectory
    {
        public string Path { get; set; }

        public string PhysicalPath { get; set; }
    }
}
