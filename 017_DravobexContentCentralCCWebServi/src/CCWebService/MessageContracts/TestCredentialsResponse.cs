/*
 * Reply to the credentials test, giving a CredentialsValid flag and a user Guid.
 */
using System;
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "TestCredentialsResponse")]
   public class TestCredentialsResponse
   {
      [MessageBodyMember(Name = "CredentialsValid")]
      public bool CredentialsValid { get; set; }

      /// <summary>
      /// UserId stays Guid.Empty if the service never sets it.
      /// </summary>
      [MessageBodyMember(Name = "UserId")]
      public Guid UserId { get; set; }
   }
}
