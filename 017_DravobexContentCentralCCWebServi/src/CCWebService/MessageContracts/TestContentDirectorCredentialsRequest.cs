/*
 * Request to test credentials, sent as a single ContentDirectorRequesterCredentials body member
 * named Credentials.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "TestContentDirectorCredentialsRequest")]
   public class TestContentDirectorCredentialsRequest
   {
      [MessageBodyMember(Name = "Credentials")]
      public ContentDirectorRequesterCredentials Credentials { get; set; }
   }
}
