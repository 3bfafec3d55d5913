/*
 * Gives plugin classes a shared GetEmptyOcrData returning an empty letters element.
 */
using System.Xml.Linq;

namespace Dravobex.ContentCentral.OcrPlugins
{
	public abstract class OcrPluginBase
	{
		public XElement GetEmptyOcrData()
		{
			return new XElement("letters");
		}
	}
}
