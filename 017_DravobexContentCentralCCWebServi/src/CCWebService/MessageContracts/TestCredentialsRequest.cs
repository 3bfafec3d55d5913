/*
 * Request to test requester credentials, sent as one RequesterCredentials body member named
 * Credentials.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "TestCredentialsRequest")]
   public class TestCredentialsRequest
   {
      [MessageBodyMember(Name = "Credentials")]
      public RequesterCredentials Credentials { get; set; }
   }
}
