using System.IO;

namespace Dravobex.ContentCentral.EvnoTor.Properties
{
    /// <summary>
    /// The plug-in's embedded resources: the TrueType font its searchable PDFs draw the invisible text with.
    /// </summary>
    internal class Resources
    {
        private static byte[] _pdf4net_verdana;

        internal static byte[] pdf4net_verdana
        {
            get
            {
                if (_pdf4net_verdana == null)
                {
                    using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Dravobex.ContentCentral.EvnoTor.Properties.Resources.pdf4net_verdana"))
                    using (var buffer = new MemoryStream())
                    {
                        stream.CopyTo(buffer);
                        _pdf4net_verdana = buffer.ToArray();
                    }
                }
                return _pdf4net_verdana;
            }
        }
    }
}
