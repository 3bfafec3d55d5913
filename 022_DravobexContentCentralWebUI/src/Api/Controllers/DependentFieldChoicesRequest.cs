/*
 * Dependent-choice lookup. The request names a doc type, the changed source field or fields, and
 * the current source values. The response lists new choices for each dependent doc-type field.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DependentFieldChoicesRequest
    {
        public string DocTypeId { get; set; }
        /// <summary>
        /// A single ChangedSourceFieldId and a ChangedSourceFieldIds list can both be sent; this
        /// type does not say which one wins.
        /// </summary>
        public string ChangedSourceFieldId { get; set; }
        public List<string> ChangedSourceFieldIds { get; set; }
        public Dictionary<string, string> SourceFieldValues { get; set; }
    }

    public class DependentFieldChoicesResponse
    {
        public DependentFieldChoicesUpdate[] Updates { get; set; }
    }

    public class DependentFieldChoicesUpdate
    {
        public string DocTypeFieldId { get; set; }
        public string[] Choices { get; set; }
    }
}
