/*
 * Defines the wire shapes for the transfer and credential operations. Most are plain wrappers with
 * one or two body members. The check-in and capture-upload requests instead put an info object in
 * a SOAP header and the file content in a Stream body, because a streamed message contract allows
 * the Stream as its only body member. Their base classes create the info object in the constructor
 * and close the Data stream on Dispose. The Rest variants carry the same two members with no
 * header or body attributes.
 */
using System;
using System.ServiceModel;
using System.IO;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
    [MessageContract(WrapperName = "GetContentDirectorAuthenticationNonceResponse")]
    public class GetContentDirectorAuthenticationNonceResponse
    {
        #region Properties
        [MessageBodyMember(Name = "Nonce")]
        public string Nonce { get; set; }
        #endregion
    }

    [MessageContract(WrapperName = "TestContentDirectorCredentialsRequest")]
    public class TestContentDirectorCredentialsRequest
    {
        #region Properties
        [MessageBodyMember(Name = "Credentials")]
        public ContentDirectorRequesterCredentials Credentials { get; set; }
        #endregion
    }

    [MessageContract(WrapperName = "TestContentDirectorCredentialsResponse")]
    public class TestContentDirectorCredentialsResponse
    {
        #region Properties
        [MessageBodyMember(Name = "CredentialsValid")]
        public Boolean CredentialsValid { get; set; }
        #endregion
    }

    [MessageContract(WrapperName = "TestCredentialsRequest")]
    public class TestCredentialsRequest
    {
        #region Properties
        [MessageBodyMember(Name = "Credentials")]
        public RequesterCredentials Credentials { get; set; }
        #endregion
    }

    [MessageContract(WrapperName = "TestCredentialsResponse")]
    public class TestCredentialsResponse
    {
        #region Properties
        [MessageBodyMember(Name = "CredentialsValid")]
        public Boolean CredentialsValid { get; set; }
        /// <summary>
        /// UserId is a Guid value type, so a reply that never sets it carries Guid.Empty.
        /// </summary>
        [MessageBodyMember(Name = "UserId")]
        public Guid UserId { get; set; }
        #endregion
    }

    /// <summary>
    /// Holds the disposal state shared by both check-in request shapes; the stream itself lives on
    /// the derived class and is reached through ICheckInDocumentRequest.
    /// </summary>
    [MessageContract(WrapperName = "CheckInDocumentRequest")]
    public class CheckInDocumentRequestBase : IDisposable
    {
        #region Fields

        private Boolean _disposed;

        #endregion

        #region Constructors
        /// <summary>
        /// This runs before the derived constructor and sets the derived class's info property
        /// through the interface, so a new request never starts with a null info object. The cast
        /// succeeds only when the runtime type implements ICheckInDocumentRequest, as both derived
        /// classes do.
        /// </summary>
        public CheckInDocumentRequestBase()
        {
            ((ICheckInDocumentRequest)this).CheckInDocumentRequestInfo = new CheckInDocumentRequestInfo();
        }
        #endregion

        #region Function - IDisposable Implementation

        /// <summary>
        /// Once the stream is closed here, finalization has nothing left to do, so the finalizer is
        /// suppressed.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress Finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true the Data stream is closed, if one is set. From the finalizer only
        /// the flag is set, because the stream may already have been finalized. The flag makes
        /// every later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    ICheckInDocumentRequest thisInterface = (ICheckInDocumentRequest)this;

                    // Dispose managed resources.
                    if (thisInterface.Data != null)
                        thisInterface.Data.Close();
                }

                // Indicate the instance is disposed.
                this._disposed = true;
            }
        }

        ~CheckInDocumentRequestBase()
        {
            Dispose(false);
        }
        #endregion
    }

    [MessageContract(WrapperName = "CheckInDocumentRequest")]
    public class CheckInDocumentRequest : CheckInDocumentRequestBase, ICheckInDocumentRequest
    {
        #region Constructors
        public CheckInDocumentRequest()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// The info travels as a header because the streamed Data body must be the only body
        /// member.
        /// </summary>
        [MessageHeader(Name = "CheckInDocumentRequestInfo")]
        public CheckInDocumentRequestInfo CheckInDocumentRequestInfo { get; set; }

        [MessageBodyMember(Name = "Data")]
        public Stream Data { get; set; }
        #endregion
    }

    /// <summary>
    /// Has the same two members with no header or body attributes; disposal and the default info
    /// object come from the shared base.
    /// </summary>
    public class CheckInDocumentRestRequest : CheckInDocumentRequestBase, ICheckInDocumentRequest
    {
        #region Constructors

        public CheckInDocumentRestRequest()
        {
        }

        #endregion

        #region Properties
        public CheckInDocumentRequestInfo CheckInDocumentRequestInfo { get; set; }

        public Stream Data { get; set; }
        #endregion
    }

    /// <summary>
    /// Has no members, so a successful check-in replies with an empty wrapper.
    /// </summary>
    [MessageContract(WrapperName = "CheckInDocumentResponse")]
    public class CheckInDocumentResponse
    {
    }

    /// <summary>
    /// Uses the same constructor and disposal pattern as the check-in base, for capture uploads.
    /// </summary>
    [MessageContract()]
    public class UploadCaptureDocumentFileRequestBase : IDisposable
    {
        #region Fields

        private Boolean _disposed;

        #endregion

        #region Constructors
        public UploadCaptureDocumentFileRequestBase()
        {
            ((IUploadCaptureDocumentFileRequest)this).UploadCaptureDocumentFileRequestInfo = new UploadCaptureDocumentFileRequestInfo();
        }
        #endregion

        #region Function - IDisposable Implementation
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);

            // Suppress Finalization.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Unlike the check-in base, the cast comes before the disposed check, so it runs on
            // every call, including from the finalizer; the outcome is the same.
            IUploadCaptureDocumentFileRequest thisInterface = (IUploadCaptureDocumentFileRequest)this;

            if (!this._disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    if (thisInterface.Data != null)
                        thisInterface.Data.Close();
                }

                // Indicate the instance is disposed.
                this._disposed = true;
            }
        }

        ~UploadCaptureDocumentFileRequestBase()
        {
            Dispose(false);
        }
        #endregion
    }

    [MessageContract(WrapperName = "UploadCaptureDocumentFileRequest")]
    public class UploadCaptureDocumentFileRequest : UploadCaptureDocumentFileRequestBase, IUploadCaptureDocumentFileRequest
    {
        #region Constructors
        public UploadCaptureDocumentFileRequest()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Sent as a header for the same reason as the check-in info: the streamed Data must be the
        /// sole body member.
        /// </summary>
        [MessageHeader(Name = "UploadCaptureDocumentFileRequestInfo")]
        public UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo { get; set; }

        [MessageBodyMember(Name = "Data")]
        public Stream Data { get; set; }
        #endregion
    }

    public class UploadCaptureDocumentFileRestRequest : UploadCaptureDocumentFileRequestBase, IUploadCaptureDocumentFileRequest
    {
        #region Constructors

        public UploadCaptureDocumentFileRestRequest()
        {
        }
        #endregion

        #region Properties
        public UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo { get; set; }

        public Stream Data { get; set; }
        #endregion
    }

    [MessageContract(WrapperName = "UploadCaptureDocumentFileResponse")]
    public class UploadCaptureDocumentFileResponse
    {
    }
}
