/*
 * Holds what is needed to reach a local document's server copy again; ContentCentralServer.Create
 * uses its server URL, user id and token.
 */
using System;

namespace Dravobex.ContentCentral.ContentDirector.Domain
{
    public class LocalDocument
    {
        public string ServerBaseUrl { get; set; }
        public Guid UserId { get; set; }
        public string AuthenticationToken { get; set; }
        public Guid DocumentId { get; set; }
        public Guid DocumentMajorId { get; set; }
        public string ServerDocumentName { get; set; }
        public string LocalFilePath { get; set; }
    }
}
