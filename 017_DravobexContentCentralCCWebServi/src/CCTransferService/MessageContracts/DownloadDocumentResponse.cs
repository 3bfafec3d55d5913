using System;
using System.ServiceModel;
using System.IO;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts
{
	/// <summary>
	/// This class serves as the base class for the SOAP and REST response classes.
	/// </summary>
	[MessageContract(WrapperName = "DownloadDocumentResponse")]
	public class DownloadDocumentResponseBase : IDisposable
	{
		#region constructors

		/// <summary>
		/// The cast requires every subclass to implement IDownloadDocumentResponse, or it throws
		/// InvalidCastException. It runs before the subclass constructor, so the info is never
		/// null.
		/// </summary>
		public DownloadDocumentResponseBase()
		{
			((IDownloadDocumentResponse)this).DownloadDocumentResponseInfo = new DownloadDocumentResponseInfo();
		}

		#endregion

		#region methods

		// Dispose() calls Dispose(true)
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		// The bulk of the clean-up code is implemented in Dispose(bool)
		protected virtual void Dispose(bool disposing)
		{
			// A second Dispose call does nothing.
			if (!this._disposed)
			{
				// The finalizer path leaves Data alone, because the stream may already have been
				// finalized.
				if (disposing)
				{
					var responseCast = (IDownloadDocumentResponse)this;

					// clean up managed resources
					if (responseCast.Data != null)
					{
						responseCast.Data.Close();
					}
				}
			}

			this._disposed = true;
			// note: we cannot set to null any field that is a reference to another instance ...
			// since another thread may be currently executing code on THAT instance; that thread
			// would then experience a null-reference-exception.
		}

		// The finalizer calls Dispose(false)
		~DownloadDocumentResponseBase()
		{
			Dispose(false);
		}

		#endregion

		#region fields

		private Boolean _disposed = false;

		#endregion
	}

	/// <summary>
	/// WCF needs a streamed message contract's Stream to be its only body member, so the metadata
	/// travels as a header.
	/// </summary>
	[MessageContract(WrapperName = "DownloadDocumentResponse")]
	public class DownloadDocumentResponse : DownloadDocumentResponseBase, IDownloadDocumentResponse, IDisposable
	{
		#region properties

		/// <summary>
		/// This contains metadata about the download response. This is always populated.
		/// </summary>
		[MessageHeader(Name = "DownloadDocumentResponseInfo")]
		public DownloadDocumentResponseInfo DownloadDocumentResponseInfo { get; set; }
		/// <summary>
		/// The document download data return stream. This will only have data when specified by the DownloadDocumentResponseInfo?.Result value.
		/// </summary>
		[MessageBodyMember(Name = "Data")]
		public Stream Data { get; set; }
		#endregion

		#region constructors

		public DownloadDocumentResponse()
		{ }

		#endregion
	}

	/// <summary>
	/// This class is used when this service method is invoked using the REST protocol,
	/// which expects both metadata and the document stream to be returned in the body for
	/// this particular method.
	/// </summary>
	public class DownloadDocumentRestResponse : DownloadDocumentResponseBase, IDownloadDocumentResponse, IDisposable
	{
		#region properties

		/// <summary>
		/// This contains metadata about the download response. This is always populated.
		/// </summary>
		public DownloadDocumentResponseInfo DownloadDocumentResponseInfo { get; set; }
		/// <summary>
		/// The document download data return stream. This will only have data when specified by the DownloadDocumentResponseInfo?.Result value.
		/// </summary>
		public Stream Data { get; set; }
		#endregion

		#region constructors

		public DownloadDocumentRestResponse()
		{ }

		#endregion
	}
}
