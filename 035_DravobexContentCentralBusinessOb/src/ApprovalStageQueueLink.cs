/*
 * Builds a link to the admin approval queue page that opens with grid filters preset for one
 * approval process stage. Each filter goes into a dictionary keyed by grid column. The dictionary
 * is serialised to JSON with Newtonsoft and percent-encoded into the URL fragment after
 * "#filters=". When a document type id is known it is sent in the query string in place of the
 * catalog and document type name filters.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class ApprovalStageQueueLink
    {
        public const string AdminApprovalQueuePath = "~/ApprovalQueue/AdminQueue.aspx";

        public static string Build(
            string applicationPath,
            Guid? docTypeId,
            string catalogName,
            string docTypeName,
            string approvalProcessName,
            int stagePosition,
            string stageName)
        {
            var gridFilters = new Dictionary<string, GridFilter>();

            // Catalog and document type are matched by name only when no id is given; with an id,
            // those two filters are left out.
            if (!docTypeId.HasValue)
            {
                gridFilters.Add("Catalog", TextEquals(catalogName));
                gridFilters.Add("DocumentType", TextEquals(docTypeName));
            }

            gridFilters.Add("ApprovalProcess", TextEquals(approvalProcessName));
            gridFilters.Add("ApprovalProcessStagePosition", new GridFilter
            {
                FilterType = "number",
                Type = "equals",
                Filter = stagePosition
            });

            if (!String.IsNullOrWhiteSpace(stageName))
            {
                gridFilters.Add("CurrentMember", TextEquals(stageName));
            }

            string target = System.Web.VirtualPathUtility.ToAbsolute(AdminApprovalQueuePath, applicationPath);

            if (docTypeId.HasValue)
            {
                target += "?docTypeId=" + docTypeId.Value.ToString("D");
            }

            // The JSON is percent-encoded so quotes, braces and colons survive inside the
            // fragment.
            return target + "#filters=" + Uri.EscapeDataString(JsonConvert.SerializeObject(gridFilters));
        }

        private static GridFilter TextEquals(string value)
        {
            return new GridFilter
            {
                FilterType = "text",
                Type = "equals",
                Filter = value
            };
        }

        private sealed class GridFilter
        {
            [JsonProperty("filterType")]
            public string FilterType { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            /// <summary>
            /// Holds a string for text filters and an int for the stage position, so the JSON
            /// carries a string or a number.
            /// </summary>
            public object Filter { get; set; }
        }
    }
}
