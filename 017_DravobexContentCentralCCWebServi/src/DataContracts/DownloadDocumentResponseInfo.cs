/*
 * Reports the outcome of a document download as a data contract: a result value with the
 * document's name and its length.
 */
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    [DataContract(Name = "DownloadDocumentResponseInfo", Namespace = "http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class DownloadDocumentResponseInfo
    {
        /// <summary>
        /// A long, so sizes past the int range fit; it reads 0 when the element is absent.
        /// </summary>
        [DataMember(Name = "Length")]
        public long Length { get; set; }
        [DataMember(Name = "Name")]
        public string Name { get; set; }
		[DataMember(Name = "Result")]
		public DownloadDocumentResult Result {get; set; }
    }
}
