/*
 * Defines the body that saves a field lookup. It holds the source settings and a result limit,
 * select items that name a destination field with an external column or static value, and lookup
 * items that each hold an operator, a group number and a boolean type. Unlike the other request
 * types in this namespace, its bool and int properties are not nullable. An omitted property
 * therefore arrives as false or 0 and cannot be told apart from an explicit one.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class SaveFieldLookupRequest
    {
        public bool Enabled { get; set; }
        public string DataSourceType { get; set; }
        public string ExternalDataSourceId { get; set; }
        public string ExternalTable { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationResourceType { get; set; }
        public string WorkdayServiceType { get; set; }
        public string WorkdayService { get; set; }
        public string WorkdayOperation { get; set; }
        public bool OverwriteFieldDataInsideUI { get; set; }
        public bool OverwriteFieldDataOutsideUI { get; set; }
        public bool WorkflowOnly { get; set; }
        /// <summary>
        /// MaxResults is a plain int, so an omitted value arrives as 0.
        /// </summary>
        public int MaxResults { get; set; }
        public List<SaveFieldLookupSelectItemRequest> SelectItems { get; set; }
        public List<SaveFieldLookupItemRequest> LookupItems { get; set; }
    }

    public class SaveFieldLookupSelectItemRequest
    {
        public string Id { get; set; }
        public int ItemOrder { get; set; }
        public string DestinationDocTypeFieldId { get; set; }
        public string Type { get; set; }
        public string ExternalColumn { get; set; }
        public string StaticValue { get; set; }
        public bool IsSystemRequired { get; set; }
    }

    public class SaveFieldLookupItemRequest
    {
        public string Id { get; set; }
        public int Group { get; set; }
        public int ItemOrder { get; set; }
        public string Type { get; set; }
        public string ExternalColumn { get; set; }
        public string Operator { get; set; }
        public string DocTypeFieldId { get; set; }
        public string StaticValue { get; set; }
        /// <summary>
        /// Group is a plain int while NewGroup is int?, so a null NewGroup is distinct from a
        /// NewGroup of 0.
        /// </summary>
        public int? NewGroup { get; set; }
        public string BooleanType { get; set; }
    }
}
