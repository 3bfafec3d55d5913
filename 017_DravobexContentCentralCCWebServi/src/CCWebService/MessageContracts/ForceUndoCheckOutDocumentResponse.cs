/*
 * Reply to the forced undo; it has no body members, so only the wrapper element comes back.
 */
using System.ServiceModel;

using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts
{
   [MessageContract(WrapperName = "ForceUndoCheckOutDocumentResponse")]
   public class ForceUndoCheckOutDocumentResponse
   {
   }
}
