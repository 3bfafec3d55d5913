/*
 * Retention policy shapes: a document's current policy state with the available period types, and
 * a request to set the policy. Each period type option pairs a Value and a Label with a decimal
 * Base.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocumentRetentionPolicyResponse
    {
        public string DocumentId { get; set; }
        public bool RetentionEnabled { get; set; }
        public bool AllowOverride { get; set; }
        public bool HasPolicy { get; set; }
        public bool IsDisabled { get; set; }
        public string PeriodType { get; set; }
        /// <summary>
        /// Non-nullable here but nullable in SetRetentionPolicyRequest, so a set request can leave
        /// the multiplier out while the response always carries a number.
        /// </summary>
        public int PeriodMultiplier { get; set; }
        public string PeriodDescription { get; set; }
        public List<RetentionPeriodTypeOption> PeriodTypes { get; set; }
        public string SkipReason { get; set; }
    }

    public class RetentionPeriodTypeOption
    {
        public string Value { get; set; }
        public string Label { get; set; }
        public decimal Base { get; set; }
    }

    public class SetRetentionPolicyRequest
    {
        public string Action { get; set; }
        public string PeriodType { get; set; }
        public int? PeriodMultiplier { get; set; }
    }
}
