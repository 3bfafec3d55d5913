/*
 * Declares the shapes for reading and updating a DocType's retention policy. The response pairs
 * the current settings with the option lists for period and interval types, each option carrying
 * its own upper bound. The update request makes every value nullable, so an omitted property binds
 * as null rather than 0 or false.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Api.Filters;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Response object for retention policy details.
    /// </summary>
    public class RetentionPolicyResponse
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// PeriodBase and ProcessInterval are strings whose values correspond to the Value of the
        /// matching option lists.
        /// </summary>
        public string PeriodBase { get; set; }
        public int PeriodMultiplier { get; set; }
        public string PeriodDescription { get; set; }
        public string ProcessInterval { get; set; }
        public int ProcessStartDay { get; set; }
        public int ProcessStartHour { get; set; }
        public List<PeriodTypeOptionResponse> PeriodTypes { get; set; }
        public List<IntervalTypeOptionResponse> IntervalTypes { get; set; }
    }

    /// <summary>
    /// Period type option for the UI dropdown.
    /// </summary>
    public class PeriodTypeOptionResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// MaxMultiplier is carried per period type, so each option states the highest multiplier
        /// allowed with it.
        /// </summary>
        public int MaxMultiplier { get; set; }
    }

    /// <summary>
    /// Retention interval type option for the UI dropdown.
    /// </summary>
    public class IntervalTypeOptionResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
        public bool HasStartDay { get; set; }
        /// <summary>
        /// HasStartDay and MaxStartDay are set per interval type, so the valid start-day range
        /// depends on which interval is chosen.
        /// </summary>
        public int MaxStartDay { get; set; }
    }

    /// <summary>
    /// Request object for updating retention policy configuration.
    /// </summary>
    public class UpdateRetentionPolicyRequest
    {
        public bool? Enabled { get; set; }
        public string PeriodBase { get; set; }
        /// <summary>
        /// The period and schedule numbers are nullable here, unlike in the response, so an omitted
        /// number stays distinct from 0.
        /// </summary>
        public int? PeriodMultiplier { get; set; }
        public string ProcessInterval { get; set; }
        public int? ProcessStartDay { get; set; }
        public int? ProcessStartHour { get; set; }
    }
}
