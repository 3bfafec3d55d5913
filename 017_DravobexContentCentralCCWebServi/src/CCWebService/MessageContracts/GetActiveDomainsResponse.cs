/*
 * Reply that lists the active domains as a string array in a body member named ActiveDomains.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "GetActiveDomainsResponse")]
   public class GetActiveDomainsResponse
   {
      [MessageBodyMember(Name = "ActiveDomains")]
      public string[] ActiveDomains { get; set; }
   }
}
