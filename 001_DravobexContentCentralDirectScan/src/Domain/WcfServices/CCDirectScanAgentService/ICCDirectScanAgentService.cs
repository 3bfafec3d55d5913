/*
 * Defines two WCF service contracts with the same five scanning operations: listing devices,
 * reading device capabilities, starting a scan, cancelling it and fetching the next image.
 * ICCDirectScanAgentService takes typed request message contracts and returns typed responses.
 * ICCDirectScanAgentServiceJsonp exposes the same operations as HTTP GETs whose request arrives as
 * a JSON string in the reqJson query parameter. Their responses are written as JSON and wrapped in
 * the function named by the callback query parameter. It also has a catch-all OPTIONS operation
 * for CORS preflight. Both contracts declare the same Namespace and Name.
 */
using System.ServiceModel;
using Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts;

namespace Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService
{
    /// <summary>
    /// Each operation takes one request object and returns one response object; the Name values fix
    /// the operation names on the wire.
    /// </summary>
    [ServiceContract(
        Namespace = "http://www.dravobex.example/services/DirectScan/CCDirectScanAgentService/",
        Name = "ICCDirectScanAgentService")]
    public interface ICCDirectScanAgentService
    {
        [OperationContract(Name = "GetDevices")]
        GetDevicesResponse GetDevices(GetDevicesRequest req);
        [OperationContract(Name = "GetDeviceCapabilities")]
        GetDeviceCapabilitiesResponse GetDeviceCapabilities(GetDeviceCapabilitiesRequest req);
        [OperationContract(Name = "BeginScan")]
        BeginScanResponse BeginScan(BeginScanRequest req);
        [OperationContract(Name = "CancelScan")]
        CancelScanResponse CancelScan(CancelScanRequest req);
        [OperationContract(Name = "GetNextImage")]
        GetNextImageResponse GetNextImage(GetNextImageRequest req);
    }

    /// <summary>
    /// The wire Namespace and Name match the contract above, so both endpoints advertise one
    /// contract identity even though the operations and parameters differ.
    /// </summary>
    [ServiceContract(
        Namespace = "http://www.dravobex.example/services/DirectScan/CCDirectScanAgentService/",
        Name = "ICCDirectScanAgentService")]
    public interface ICCDirectScanAgentServiceJsonp
    {
        /// <summary>
        /// Each Jsonp method receives the raw reqJson text, not a GetDevicesRequest, so the
        /// implementation must turn that string into a request itself.
        /// </summary>
        [OperationContract(Name = "GetDevicesJsonp")]
        [System.ServiceModel.Web.WebGet(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            UriTemplate = "GetDevicesJsonp?reqJson={reqJson}")]
        [Microsoft.Ajax.JSONPBehavior(callback = "callback")]
        GetDevicesResponse GetDevicesJsonp(string reqJson);
        [OperationContract(Name = "GetDeviceCapabilitiesJsonp")]
        [System.ServiceModel.Web.WebGet(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            UriTemplate = "GetDeviceCapabilitiesJsonp?reqJson={reqJson}")]
        [Microsoft.Ajax.JSONPBehavior(callback = "callback")]
        GetDeviceCapabilitiesResponse GetDeviceCapabilitiesJsonp(string reqJson);
        [OperationContract(Name = "BeginScanJsonp")]
        [System.ServiceModel.Web.WebGet(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            UriTemplate = "BeginScanJsonp?reqJson={reqJson}")]
        [Microsoft.Ajax.JSONPBehavior(callback = "callback")]
        BeginScanResponse BeginScanJsonp(string reqJson);
        [OperationContract(Name = "CancelScanJsonp")]
        [System.ServiceModel.Web.WebGet(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            UriTemplate = "CancelScanJsonp?reqJson={reqJson}")]
        [Microsoft.Ajax.JSONPBehavior(callback = "callback")]
        CancelScanResponse CancelScanJsonp(string reqJson);
        [OperationContract(Name = "GetNextImageJsonp")]
        [System.ServiceModel.Web.WebGet(
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            UriTemplate = "GetNextImageJsonp?reqJson={reqJson}")]
        [Microsoft.Ajax.JSONPBehavior(callback = "callback")]
        GetNextImageResponse GetNextImageJsonp(string reqJson);
        // Answers the browser's CORS preflight request.
        [OperationContract(Name = "HandleCorsPreflightOptions")]
        [System.ServiceModel.Web.WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
        void HandleCorsPreflightOptions();
    }
}
