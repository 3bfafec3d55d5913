// Stand-in for Microsoft.Web.Administration.Binding: protocol plus "address:port:host" binding information.
using System.Net;

namespace Microsoft.Web.Administration
{
    public sealed class Binding
    {
        public string Protocol { get; set; }

        public string BindingInformation { get; set; }

        /// <summary>
        /// The address and port of BindingInformation ("*" is any address), or null when it has none.
        /// </summary>
        public IPEndPoint EndPoint
        {
            get
            {
                string[] parts = (BindingInformation ?? string.Empty).Split(':');
                int port;
                if (parts.Length < 2 || !int.TryParse(parts[1], out port))
                {
                    return null;
                }
                IPAddress address;
                if (parts[0] == "*" || parts[0].Length == 0)
                {
                    address = IPAddress.Any;
                }
                else if (!IPAddress.TryParse(parts[0], out address))
                {
                    return null;
                }
                return new IPEndPoint(address, port);
            }
        }
    }
}
