/*
 * Lets a holder expose and set the User authenticated for a call.
 */
using System.ServiceModel.Channels;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101
{
    public interface IAuthenticatedUser
    {
        User AuthenticatedUser { get; set; }
    }
}
