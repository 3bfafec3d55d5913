/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Dravobex.ContentCentral.WebUI.Admin.Integration.Epicor
{
	public class EpicorHelper
	{
		public EpicorHelper()
		{
		}
	}
}
