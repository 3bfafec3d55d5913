using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts
{
	/// <summary>
	/// Empty: the edit runs on after the reply, and its outcome is shown to the user in balloon tips.
	/// </summary>
	[MessageContract(WrapperName = "EditDocumentResponse", WrapperNamespace = WcfServicesConstants.CCContentDirectorServiceNamespace)]
	[DataContract]
	public class EditDocumentResponse
	{
	}
}
