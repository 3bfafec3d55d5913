/*
 * Carries the fields of one document type together with that type's id, name and a total count.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocTypeFieldListResponse
    {
        public List<DocTypeFieldResponse> Fields { get; set; }

        public Guid DocTypeId { get; set; }

        public string DocTypeName { get; set; }

        public int TotalCount { get; set; }
    }
}
