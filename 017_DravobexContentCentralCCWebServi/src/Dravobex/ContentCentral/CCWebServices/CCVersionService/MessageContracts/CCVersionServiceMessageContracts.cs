/*
 * Wrappers for GetVersionInfo: the request names a product, and the response returns latest and
 * minimum versions. The service allocates both before any lookup, so neither is null in a reply it
 * builds.
 */
using System;
using System.ServiceModel;
using Dravobex.ContentCentral.CCWebServices.CCVersionService.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.CCVersionService.MessageContracts
{
    [MessageContract(WrapperName = "GetVersionInfoRequest")]
    public class GetVersionInfoRequest
    {
        #region Properties
        [MessageBodyMember(Name = "Product")]
        public Product Product { get; set; }
        #endregion
    }

    [MessageContract(WrapperName = "GetVersionInfoResponse")]
    public class GetVersionInfoResponse
    {
        #region Properties
        [MessageBodyMember(Name = "LatestVersion")]
        public DataContracts.Version LatestVersion { get; set; }

        [MessageBodyMember(Name = "MinimumVersion")]
        public DataContracts.Version MinimumVersion { get; set; }
        #endregion
    }
}
