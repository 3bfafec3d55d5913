/*
 * Declares the shapes for reading and saving selective field choices, where a trigger value,
 * optionally under a parent trigger value, selects a set of choices. Each entry takes its choices
 * from a static list, an external data source or an integration. Nothing in these types picks one
 * source over another. The save request sends entries without ids, while responses carry an Id.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Api.Filters;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Response object for a selective field choice.
    /// </summary>
    public class SelectiveFieldChoiceResponse
    {
        /// <summary>
        /// Only the response carries Id; saved items are identified by their trigger values, not by
        /// an id.
        /// </summary>
        public string Id { get; set; }
        public string ParentTriggerValue { get; set; }
        public string TriggerValue { get; set; }
        /// <summary>
        /// FieldChoices has no initializer, so it is null unless assigned.
        /// </summary>
        public List<string> FieldChoices { get; set; }
        /// <summary>
        /// The external and integration settings exist on every entry beside FieldChoices; the type
        /// keeps no rule about which source is set.
        /// </summary>
        public string ExternalDataSource { get; set; }
        public string ExternalDataTable { get; set; }
        public string ExternalDataColumn { get; set; }
        public string IntegrationApplicationId { get; set; }
        /// <summary>
        /// IntegrationFilterParameters is a single string, so any structure in it is whatever the
        /// producer writes.
        /// </summary>
        public string IntegrationFilterParameters { get; set; }
    }

    /// <summary>
    /// Request object for saving selective field choices.
    /// </summary>
    public class SaveSelectiveFieldChoicesRequest
    {
        /// <summary>
        /// Choices defaults to null when the request omits it, which is distinct from an empty
        /// list.
        /// </summary>
        public List<SelectiveFieldChoiceItem> Choices { get; set; }
    }

    /// <summary>
    /// Individual selective field choice item for save request.
    /// </summary>
    public class SelectiveFieldChoiceItem
    {
        public string ParentTriggerValue { get; set; }
        public string TriggerValue { get; set; }
        public List<string> FieldChoices { get; set; }
        public string ExternalDataSource { get; set; }
        public string ExternalDataTable { get; set; }
        public string ExternalDataColumn { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationFilterParameters { get; set; }
    }
}
