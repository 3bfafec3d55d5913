// Stand-in for Microsoft.Web.Administration.ServerManager: IIS is not installed here, so it holds no sites.
using System;

namespace Microsoft.Web.Administration
{
    public sealed class ServerManager : IDisposable
    {
        private readonly SiteCollection sites = new SiteCollection();

        public SiteCollection Sites
        {
            get { return sites; }
        }

        /// <summary>
        /// There is no IIS configuration to write to.
        /// </summary>
        public void CommitChanges()
        {
        }

        public void Dispose()
        {
        }
    }
}
