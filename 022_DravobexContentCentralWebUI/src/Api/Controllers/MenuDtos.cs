/*
 * Request and response shapes for the custom menu item and user menu API. The create and update
 * requests have identical fields, and every value-type field in them is nullable, so an omitted
 * field arrives as null rather than as false or zero. The detail response repeats those fields as
 * plain values and adds Id, and source responses likewise add Id and ItemOrder to the source
 * request fields. The nine Launch fields reappear without the prefix in WindowOptionsDto, which
 * LaunchURLResultDto returns beside a URL.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	/// <summary>
	/// Nullable value types let a caller leave a setting out: a LaunchWidth of null is
	/// distinguishable from a LaunchWidth of 0.
	/// </summary>
	public class CreateCustomMenuItemRequest
	{
		public bool? Enabled { get; set; }
		public bool? LaunchDirectories { get; set; }
		public int? LaunchHeight { get; set; }
		public bool? LaunchLocation { get; set; }
		public bool? LaunchMenubar { get; set; }
		public bool? LaunchResizable { get; set; }
		public bool? LaunchScrollbars { get; set; }
		public bool? LaunchStatus { get; set; }
		public bool? LaunchToolbar { get; set; }
		public int? LaunchWidth { get; set; }
		public string ParentMenu { get; set; }
		public List<CustomMenuItemSourceRequest> SourceItems { get; set; }
		public string SubMenuPath { get; set; }
		public string Title { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// Unlike the requests, the flags and sizes here are plain bool and int, so each always holds a
	/// value, false or 0 when not set.
	/// </summary>
	public class CustomMenuItemDetailResponse
	{
		public bool Enabled { get; set; }
		public string Id { get; set; }
		public bool LaunchDirectories { get; set; }
		public int LaunchHeight { get; set; }
		public bool LaunchLocation { get; set; }
		public bool LaunchMenubar { get; set; }
		public bool LaunchResizable { get; set; }
		public bool LaunchScrollbars { get; set; }
		public bool LaunchStatus { get; set; }
		public bool LaunchToolbar { get; set; }
		public int LaunchWidth { get; set; }
		public string ParentMenu { get; set; }
		public List<CustomMenuItemSourceResponse> SourceItems { get; set; }
		public string SubMenuPath { get; set; }
		public string Title { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// Only identity, placement and title; none of the launch settings or source items.
	/// </summary>
	public class CustomMenuItemDto
	{
		public string Id { get; set; }
		public string ParentMenu { get; set; }
		public string SubMenuPath { get; set; }
		public string Title { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// Carries both the raw Enabled flag and a separate EnabledDisplay string, plus a free-text
	/// Details string.
	/// </summary>
	public class CustomMenuItemListResponse
	{
		public string Details { get; set; }
		public bool Enabled { get; set; }
		public string EnabledDisplay { get; set; }
		public string Id { get; set; }
		public string SubMenuPath { get; set; }
		public string Title { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// TotalCount is set on its own and is not derived from Items, so it need not equal
	/// Items.Count.
	/// </summary>
	public class CustomMenuItemListResult
	{
		public List<CustomMenuItemListResponse> Items { get; set; }
		public int TotalCount { get; set; }
	}

	/// <summary>
	/// One shape carries every kind of source value side by side, with Type alongside them;
	/// UrlEncoded is nullable so an omitted flag stays null.
	/// </summary>
	public class CustomMenuItemSourceRequest
	{
		public string Type { get; set; }
		public string StaticValue { get; set; }
		public string DocTypeFieldName { get; set; }
		public string ExternalApplicationId { get; set; }
		public string SystemFieldKey { get; set; }
		public bool? UrlEncoded { get; set; }
	}

	/// <summary>
	/// Adds Id and ItemOrder to the request fields, and UrlEncoded becomes a plain bool.
	/// </summary>
	public class CustomMenuItemSourceResponse
	{
		public string DocTypeFieldName { get; set; }
		public string ExternalApplicationId { get; set; }
		public string Id { get; set; }
		public int ItemOrder { get; set; }
		public string StaticValue { get; set; }
		public string SystemFieldKey { get; set; }
		public string Type { get; set; }
		public bool UrlEncoded { get; set; }
	}

	public class EffectiveMenuConfigDto
	{
		public List<EffectiveMenuItemDto> Items { get; set; }
		public string MenuTypeName { get; set; }
	}

	/// <summary>
	/// Index places the item within the Items list of EffectiveMenuConfigDto.
	/// </summary>
	public class EffectiveMenuItemDto
	{
		public bool Enabled { get; set; }
		public int Index { get; set; }
		public string ItemType { get; set; }
	}

	/// <summary>
	/// Document ids travel as strings; the array is null if the caller omits it.
	/// </summary>
	public class ExecuteCustomMenuItemRequest
	{
		public string[] DocumentIds { get; set; }
	}

	public class ExternalAppDocResultDto
	{
		public string DocumentId { get; set; }
		public string Message { get; set; }
		public bool Success { get; set; }
	}

	/// <summary>
	/// An overall Success and Message plus one result per document, each with the same Success and
	/// Message pair that RunExternalApplicationForDocument builds as a RunOutcome.
	/// </summary>
	public class ExternalAppRunResultDto
	{
		public string Message { get; set; }
		public List<ExternalAppDocResultDto> Results { get; set; }
		public bool Success { get; set; }
	}

	public class LaunchURLResultDto
	{
		public string Url { get; set; }
		public WindowOptionsDto WindowOptions { get; set; }
	}

	/// <summary>
	/// Saving sends back the same UserMenuItemResponse shape that reading returns, flags such as
	/// CanToggleEnabled included.
	/// </summary>
	public class SaveUserMenuItemsRequest
	{
		public List<UserMenuItemResponse> Items { get; set; }
	}

	/// <summary>
	/// Field for field the same as CreateCustomMenuItemRequest, with the same nullable settings.
	/// </summary>
	public class UpdateCustomMenuItemRequest
	{
		public bool? Enabled { get; set; }
		public bool? LaunchDirectories { get; set; }
		public int? LaunchHeight { get; set; }
		public bool? LaunchLocation { get; set; }
		public bool? LaunchMenubar { get; set; }
		public bool? LaunchResizable { get; set; }
		public bool? LaunchScrollbars { get; set; }
		public bool? LaunchStatus { get; set; }
		public bool? LaunchToolbar { get; set; }
		public int? LaunchWidth { get; set; }
		public string ParentMenu { get; set; }
		public List<CustomMenuItemSourceRequest> SourceItems { get; set; }
		public string SubMenuPath { get; set; }
		public string Title { get; set; }
		public string Type { get; set; }
	}

	/// <summary>
	/// CustomMenuItemId goes with IsCustomMenuItem, and SubMenuPath goes with IsSubMenu; Key and
	/// Index identify and order the entry.
	/// </summary>
	public class UserMenuItemResponse
	{
		public bool CanToggleEnabled { get; set; }
		public string CustomMenuItemId { get; set; }
		public string DisplayName { get; set; }
		public bool Enabled { get; set; }
		public int Index { get; set; }
		public bool IsCustomMenuItem { get; set; }
		public bool IsSubMenu { get; set; }
		public string ItemType { get; set; }
		public string Key { get; set; }
		public string SubMenuPath { get; set; }
	}

	public class UserMenuSubMenuOption
	{
		public string DisplayName { get; set; }
		public string Value { get; set; }
	}

	public class UserMenuTypeResponse
	{
		public string DisplayName { get; set; }
		public string TypeName { get; set; }
	}

	/// <summary>
	/// The nine fields match the Launch fields of CustomMenuItemDetailResponse, without the prefix.
	/// </summary>
	public class WindowOptionsDto
	{
		public bool Directories { get; set; }
		public int Height { get; set; }
		public bool Location { get; set; }
		public bool Menubar { get; set; }
		public bool Resizable { get; set; }
		public bool Scrollbars { get; set; }
		public bool Status { get; set; }
		public bool Toolbar { get; set; }
		public int Width { get; set; }
	}
}
