using System;
using System.Net.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Internal candidate entry for a packet template and its key field value.
    /// </summary>
    internal class PacketTemplateCandidate
    {
        /// <summary>
        /// Identifies the template; the same key field value can appear under several templates, so
        /// the template id and the value are kept together.
        /// </summary>
        public Guid PacketTemplateId { get; set; }
        public string PacketTemplateName { get; set; }
        public string KeyFieldName { get; set; }
        public string KeyFieldValue { get; set; }
    }
}
