/*
 * Reply to that credentials test, carrying only a CredentialsValid flag and no user id.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "TestContentDirectorCredentialsResponse")]
   public class TestContentDirectorCredentialsResponse
   {
      [MessageBodyMember(Name = "CredentialsValid")]
      public bool CredentialsValid { get; set; }
   }
}
