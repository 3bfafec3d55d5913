// Stand-in for Microsoft.Web.Administration.ServerManager: IIS is not installed here, so it holds no sites;
// opened on an applicationHost.config file it reads and writes that file's sections.
using System;
using System.Xml;

namespace Microsoft.Web.Administration
{
    public sealed class ServerManager : IDisposable
    {
        private readonly SiteCollection sites = new SiteCollection();
        private readonly string applicationHostConfigurationPath;
        private XmlDocument applicationHost;

        public ServerManager()
        {
        }

        public ServerManager(string applicationHostConfigurationPath)
        {
            this.applicationHostConfigurationPath = applicationHostConfigurationPath;
        }

        public SiteCollection Sites
        {
            get { return sites; }
        }

        /// <summary>
        /// The configuration file given to the constructor; without one, an empty configuration.
        /// </summary>
        public Configuration GetApplicationHostConfiguration()
        {
            if (applicationHost == null)
            {
                applicationHost = new XmlDocument { XmlResolver = null };
                if (applicationHostConfigurationPath != null)
                {
                    applicationHost.Load(applicationHostConfigurationPath);
                }
                else
                {
                    applicationHost.LoadXml("<configuration />");
                }
            }
            return new Configuration(applicationHost);
        }

        /// <summary>
        /// Writes the configuration back to the file it was read from; without a file there is nothing to write.
        /// </summary>
        public void CommitChanges()
        {
            if (applicationHost != null && applicationHostConfigurationPath != null)
            {
                applicationHost.Save(applicationHostConfigurationPath);
            }
        }

        public void Dispose()
        {
        }
    }
}
