using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService
{
}
