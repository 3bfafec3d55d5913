/*
 * Takes a file upload that the NeatUpload module has already parsed and passes each uploaded file
 * on to the transfer service's SOAP endpoint in this same application. OnLoad checks for
 * NeatUpload's post-back id, which also serves as the reserved document id, and turns the outcome
 * into status 400, 200 or 500. SaveDocuments opens one client per file, attaches the caller's
 * credentials from the request headers as a SOAP header, and streams the file.
 * CreateCCTransferServiceClient builds a binding that matches the server's streamed MTOM endpoint.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Dravobex.ContentCentral.WebUI.Services_20100101
{
  public partial class UploadDocumentFile : System.Web.UI.Page
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected string CCBaseUrl
    {
      get
      {
        System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
        // Takes the scheme, host and port of the current request and appends the application's
        // virtual path. A root application has ApplicationPath "/", whose length of 1 fails the
        // test, so nothing is appended and no slash is doubled.
        string baseUrl = request
          .Url
          .GetComponents(UriComponents.SchemeAndServer, UriFormat.SafeUnescaped)
          + (request.ApplicationPath.Length > 1 ? request.ApplicationPath : "");
        if (baseUrl.Length == 0) baseUrl = "/";

        return baseUrl;
      }
    }

    protected string CCTransferServiceUrl
    {
      get
      {
        // Joins the base URL with the path of the transfer service's .svc file under this
        // application.
        return System.IO.Path.Combine(
          CCBaseUrl,
          "services/2010/01/01/CCTransferService.svc/");
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      try
      {
        string postBackID = Request.QueryString["NeatUpload_PostBackID"];

        // Without a post-back id nothing is saved, and the response is 400.
        if (postBackID == null)
        {
          Response.StatusCode = System.Net.HttpStatusCode.BadRequest.GetHashCode();
          Response.StatusDescription = "An unknown error has occurred.";
          return;
        }

        SaveDocuments(postBackID);

        Response.StatusCode = System.Net.HttpStatusCode.OK.GetHashCode();
        Response.StatusDescription = "OK";
      }
      catch
      {
        Response.StatusCode = System.Net.HttpStatusCode.InternalServerError.GetHashCode();
        Response.StatusDescription = "Unable to capture document.  Please try again or contact your system administrator.";
        // Status 500 is set first, and then the exception is rethrown so that ASP.NET's error
        // handling still receives it.
        throw;
      }
    }

    private void SaveDocuments(string token)
    {
      CCServiceClients.CCTransferService.CCTransferServiceClient client = null;

      // upload the document files

      // iterate over neat upload files
      for (int i = 0; i < Brettle.Web.NeatUpload.UploadHttpModule.Files.Keys.Count; i++)
      {
        // get next document file
        string key = Brettle.Web.NeatUpload.UploadHttpModule.Files.Keys[i];
        Brettle.Web.NeatUpload.UploadedFile neatUploadFile = Brettle.Web.NeatUpload.UploadHttpModule.Files[key];

        // prepare document file info
        CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequestInfo fileInfo = new CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequestInfo();
        // Every file in the request goes to the same reserved document, the post-back id parsed as
        // a GUID. A value that is not a GUID throws FormatException here, outside the inner try,
        // and OnLoad turns it into a 500.
        fileInfo.ReservedDocumentId = new Guid(token);
        fileInfo.Name = neatUploadFile.FileName;
        fileInfo.Length = neatUploadFile.ContentLength;

        try
        {
          // create client
          client = CreateCCTransferServiceClient(true);

          // add requester credentials via operation context (for authentication)
          CCServiceClients.CCTransferService.RequesterCredentials creds = new CCServiceClients.CCTransferService.RequesterCredentials();
          // The caller's credentials are read from HTTP request headers and passed on to the
          // service unchanged.
          creds.Username = Request.Headers["Username"];
          creds.Password = Request.Headers["Password"];
          creds.Domain = Request.Headers["Domain"];

          // Headers added to OperationContext.Current inside this scope go only with calls made on
          // this channel while the scope is open, so the upload call has to stay inside it.
          using (new System.ServiceModel.OperationContextScope(client.InnerChannel))
          {
            // include the security headers in the current context
            MessageHeader<CCServiceClients.CCTransferService.RequesterCredentials> mhreqcreds = new MessageHeader<CCServiceClients.CCTransferService.RequesterCredentials>(creds);
            // The header name and namespace are the ones the service uses to read
            // RequesterCredentials.
            MessageHeader untyped = mhreqcreds.GetUntypedHeader("RequesterCredentials", "http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/");
            OperationContext.Current.OutgoingMessageHeaders.Add(untyped);

            // generate request
            CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequest request = new CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequest(
              fileInfo,
              neatUploadFile.OpenRead()
            );

            // invoke the service
            CCServiceClients.CCTransferService.UploadCaptureDocumentFileResponse response =
              client.UploadCaptureDocumentFile(request);

            // close the input stream
            request.Data.Close();
          }

          // close the client
          client.Close();
        }

        catch
        {
          // Abort is used instead of Close, because Close on a faulted channel throws and would
          // hide the original exception.
          if (client != null) client.Abort();
          throw;
        }
      }
    }

    private CCServiceClients.CCTransferService.CCTransferServiceClient CreateCCTransferServiceClient(
      bool useCredentials)
    {
      string endpointAddress = CCTransferServiceUrl;

      System.ServiceModel.EndpointAddress address =
        new System.ServiceModel.EndpointAddress(endpointAddress);
      // These settings must match the SOAP endpoint in the transfer host factory: MTOM, streamed
      // transfer, Int64.MaxValue for the message size, and security chosen by the URL's scheme. If
      // they differ, calls fail.
      System.ServiceModel.BasicHttpBinding binding =
        new System.ServiceModel.BasicHttpBinding();

      // see CCTransferServiceServiceHostFactory for the
      // endpoint settings to change when changing these settings
      binding.Security.Mode = new Uri(endpointAddress).Scheme == Uri.UriSchemeHttps ?
        System.ServiceModel.BasicHttpSecurityMode.Transport :
        System.ServiceModel.BasicHttpSecurityMode.None;
      binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
      binding.MessageEncoding = System.ServiceModel.WSMessageEncoding.Mtom;

      binding.TransferMode = System.ServiceModel.TransferMode.Streamed;
      binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
      binding.ReaderQuotas.MaxDepth = Int32.MaxValue;
      binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
      binding.MaxBufferSize = Int32.MaxValue;
      binding.MaxReceivedMessageSize = Int64.MaxValue;
      binding.ReceiveTimeout = TimeSpan.FromHours(24);
      binding.SendTimeout = TimeSpan.FromHours(24);

      CCServiceClients.CCTransferService.CCTransferServiceClient client =
        new CCServiceClients.CCTransferService.CCTransferServiceClient(
          binding, address
        );

      return client;
    }

  }
}
