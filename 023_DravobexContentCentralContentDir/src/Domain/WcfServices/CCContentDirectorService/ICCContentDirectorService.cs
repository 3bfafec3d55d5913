/*
 * Declares the Content Director service twice under one namespace and contract name. The SOAP form
 * takes message contracts. The browser form exposes the same operations as JSON GET calls with a
 * callback wrapper, plus a ping and a preflight answer.
 */
using System.ServiceModel;
using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts;

namespace Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService
{
	[ServiceContract(
		Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace,
		Name = WcfServicesConstants.CCContentDirectorServiceContractName)]
	public interface ICCContentDirectorService
	{
		/// <summary>
		/// Explicit operation names fix the wire names independently of the method names.
		/// </summary>
		[OperationContract(Name = "GetContentDirectorAuthenticationNonce")]
		GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest req);
		[OperationContract(Name = "EditDocument")]
		EditDocumentResponse EditDocument(EditDocumentRequest req);
		[OperationContract(Name = "ReleaseDocumentMonitoring")]
		ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoring(ReleaseDocumentMonitoringRequest req);
	}

	/// <summary>
	/// Same Namespace and Name as the SOAP contract. The operations here are told apart by their
	/// Jsonp suffix or own names.
	/// </summary>
	[ServiceContract(
		Namespace = WcfServicesConstants.CCContentDirectorServiceNamespace,
		Name = WcfServicesConstants.CCContentDirectorServiceContractName)]
	public interface ICCContentDirectorServiceJsonp
	{
		/// <summary>
		/// The request travels as a JSON string in the reqJson query value, since a script-tag GET
		/// has no body. The reply is JSON wrapped in a call to the function named by the callback
		/// query value.
		/// </summary>
		[OperationContract(Name = "GetContentDirectorAuthenticationNonceJsonp")]
		[System.ServiceModel.Web.WebGet(
			ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
			UriTemplate = "GetContentDirectorAuthenticationNonceJsonp?reqJson={reqJson}")]
		[Microsoft.Ajax.JSONPBehavior(callback = "callback")]
		GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonceJsonp(string reqJson);
		[OperationContract(Name = "EditDocumentJsonp")]
		[System.ServiceModel.Web.WebGet(
			ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
			UriTemplate = "EditDocumentJsonp?reqJson={reqJson}")]
		[Microsoft.Ajax.JSONPBehavior(callback = "callback")]
		EditDocumentResponse EditDocumentJsonp(string reqJson);
		/// <summary>
		/// The JSON inside reqJson carries the file's full path as DocumentName.
		/// </summary>
		[OperationContract(Name = "ReleaseDocumentMonitoringJsonp")]
		[System.ServiceModel.Web.WebGet(
			ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
			UriTemplate = "ReleaseDocumentMonitoringJsonp?reqJson={reqJson}")]
		[Microsoft.Ajax.JSONPBehavior(callback = "callback")]
		ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoringJsonp(string reqJson);
		// Lets the page see whether Content Director is running.
		[OperationContract(Name = "Ping")]
		[System.ServiceModel.Web.WebGet(
			ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json,
			UriTemplate = "Ping?callback={callback}")]
		[Microsoft.Ajax.JSONPBehavior(callback = "callback")]
		string Ping(string callback);
		// Answers the browser's CORS preflight request.
		[OperationContract(Name = "HandleCorsPreflightOptions")]
		[System.ServiceModel.Web.WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
		void HandleCorsPreflightOptions();
	}
}
