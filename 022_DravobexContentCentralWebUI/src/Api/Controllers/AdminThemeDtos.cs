/*
 * Shapes for themes: create and update requests with identical members, list and detail views, and
 * the three values a user receives. MakeActive is a plain bool, so it binds as false when omitted.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public class CreateThemeRequest
	{
		public string AccentColor { get; set; }
		public bool MakeActive { get; set; }
		public string Name { get; set; }
		public string PrimaryColor { get; set; }
	}

	/// <summary>
	/// Adds HasArchive and LogoUrl to the list item's members.
	/// </summary>
	public class ThemeDetailResponse
	{
		public string AccentColor { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public bool HasArchive { get; set; }
		public string Id { get; set; }
		public bool IsActive { get; set; }
		public string LogoUrl { get; set; }
		public int MemberCount { get; set; }
		public string Name { get; set; }
		public string PrimaryColor { get; set; }
	}

	public class ThemeListItemResponse
	{
		public string AccentColor { get; set; }
		public bool CanDelete { get; set; }
		public string CanDeleteReason { get; set; }
		public string Id { get; set; }
		public bool IsActive { get; set; }
		public int MemberCount { get; set; }
		public string Name { get; set; }
		public string PrimaryColor { get; set; }
	}

	/// <summary>
	/// ActiveThemeId is set apart from each item's IsActive; nothing here keeps them in agreement.
	/// </summary>
	public class ThemeListResponse
	{
		public string ActiveThemeId { get; set; }
		public List<ThemeListItemResponse> Themes { get; set; }
	}

	public class UpdateThemeRequest
	{
		public string AccentColor { get; set; }
		public bool MakeActive { get; set; }
		public string Name { get; set; }
		public string PrimaryColor { get; set; }
	}

	public class UserThemeResponse
	{
		public string AccentColor { get; set; }
		public string LogoUrl { get; set; }
		public string PrimaryColor { get; set; }
	}
}
