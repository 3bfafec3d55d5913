/*
 * Shapes for the integration endpoints: list and type envelopes, instance summaries, a detail
 * record with free-form settings, a configuration body and a batch request.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class IntegrationListResponse
    {
        public List<IntegrationListItemResponse> Integrations { get; set; }
    }

    public class IntegrationTypesResponse
    {
        public List<IntegrationTypeResponse> Types { get; set; }
    }

    public class IntegrationInstancesResponse
    {
        public string Type { get; set; }
        public string DisplayName { get; set; }
        public List<IntegrationInstanceSummaryResponse> Instances { get; set; }
    }

    public class IntegrationInstanceSummaryResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class IntegrationDetailResponse
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string DisplayName { get; set; }
        public bool IsConfigured { get; set; }
        /// <summary>
        /// Settings is an untyped string-to-object map. The runtime types of its values depend on
        /// the serializer, and nothing in these classes defines which keys are expected.
        /// </summary>
        public Dictionary<string, object> Settings { get; set; }
    }

    public class ConfigureIntegrationRequest
    {
        public Dictionary<string, object> Settings { get; set; }
    }

    /// <summary>
    /// StartIndex and BatchSize are plain ints with no bounds, so zero or negative values pass
    /// through these classes unchecked.
    /// </summary>
    public class QbdSyncRefreshRequest
    {
        public int StartIndex { get; set; }
        public int BatchSize { get; set; }
    }
}
