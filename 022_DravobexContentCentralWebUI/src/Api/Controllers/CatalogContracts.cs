/*
 * Plain data contracts for the catalog endpoints: a paged list of catalog summaries, a detail view
 * with scheduling and delete-eligibility data, a record for each dependency that blocks a delete,
 * and the create and update request bodies. No type validates or derives anything, and every
 * property is a settable auto-property, so counts, page numbers and flags hold whatever their
 * builder assigns.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// The page values sit beside the list with nothing tying TotalPages to TotalCount and
    /// PageSize, so keeping them consistent is left to the code that fills the response.
    /// </summary>
    public class CatalogListResponse
    {
        public List<CatalogListItemResponse> Catalogs { get; set; }

        public int TotalCount { get; set; }

        public int Page { get; set; }

        public int PageSize { get; set; }

        public int TotalPages { get; set; }
    }

    public class CatalogListItemResponse
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid? DefaultDocTypeId { get; set; }

        public int DocTypeCount { get; set; }
    }

    public class CatalogDetailResponse
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string IndexPath { get; set; }

        public string CaptureBaseDestinationPath { get; set; }

        public Guid? DefaultDocTypeId { get; set; }

        public string DefaultDocTypeName { get; set; }

        public bool ScheduleEnabled { get; set; }

        public int ScheduleHour { get; set; }

        public int ScheduleMinute { get; set; }

        public int ScheduleIntervalMinutes { get; set; }

        public int DocTypeCount { get; set; }

        /// <summary>
        /// CanDelete and CanDeleteReason are set independently of each other; DeletionDependencies
        /// holds the item-by-item detail.
        /// </summary>
        public bool CanDelete { get; set; }

        public string CanDeleteReason { get; set; }

        public List<CatalogDeletionDependencyResponse> DeletionDependencies { get; set; }
    }

    /// <summary>
    /// Every reference is a nullable id paired with a name, and DependencyType is free text, so one
    /// flat shape can describe a template, action, trigger, rule, approval process, catalog or doc
    /// type link.
    /// </summary>
    public class CatalogDeletionDependencyResponse
    {
        public string DependencyType { get; set; }

        public Guid? MessageTemplateId { get; set; }

        public string MessageTemplateName { get; set; }

        public Guid? ActionId { get; set; }

        public string ActionName { get; set; }

        public Guid? TriggerId { get; set; }

        public string TriggerName { get; set; }

        public Guid? RuleId { get; set; }

        public string RuleName { get; set; }

        public Guid? ApprovalProcessId { get; set; }

        public string ApprovalProcessName { get; set; }

        public List<string> ApprovalProcessGroupNames { get; set; }

        public Guid? CatalogId { get; set; }

        public string CatalogName { get; set; }

        public Guid? DocTypeId { get; set; }

        public string DocTypeName { get; set; }

        public string ScopeName { get; set; }

        public string EditorUrl { get; set; }
    }

    public class CreateCatalogRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public Guid? CloneFromCatalogId { get; set; }
    }

    public class UpdateCatalogRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Unlike the create body, the update body makes the default doc type and the schedule
        /// values nullable, so a request can leave them null; ScheduleIntervalMinutes from the
        /// detail view has no counterpart here.
        /// </summary>
        public Guid? DefaultDocTypeId { get; set; }

        public bool? ScheduleEnabled { get; set; }

        public int? ScheduleHour { get; set; }

        public int? ScheduleMinute { get; set; }
    }
}
