using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	// React API — Admin tile
	// ---------------------------------------------------------------
	// Routes (base path: /api/react/admin):
	//   Theme Management:
	//     GET    /themes                               (list themes)
	//     GET    /themes/{id}                          (detail theme)
	//     PUT    /themes/{id}/activate                 (set as active)
	//     DELETE /themes/{id}                          (delete theme)
	//     POST   /themes                               (create new)
	//     PUT    /themes/{id}                          (update)
	//
	// Theme endpoints are available to administrators and to users
	// holding the Themes admin permission.
	// ---------------------------------------------------------------
	public partial class AdminController : ReactApiController
	{

		/// <summary>
		/// Walks the supplied filter list and collects DocTypeField rows from the
		/// (catalog, docType) pairs the filters reference. Falls back to every doc
		/// type when no catalog filters are present.
		///
		/// Mutates the three passed-in dictionaries to merge in new entries:
		///  - docTypeFields: fieldId -> friendly label, for every non-global field
		///  - globalDocTypeFields: globalFieldId -> "Global Field: {name}"
		///  - likeNamedNonGlobalDocTypeFields: name -> "Like-Named Field: {name}"
		///
		/// Returns true when at least one DocTypeField was found.
		/// </summary>
		private bool GetAllDocTypeFieldsByFiltersApi(List<SimpleFilterInfo> filters, ref Dictionary<Guid, string> docTypeFields, ref Dictionary<Guid, string> globalDocTypeFields, ref Dictionary<string, string> likeNamedNonGlobalDocTypeFields)
		{
			// Shared by all three passes so a doc type reached both from a DocType filter and from
			// a Catalog filter has its fields loaded only once.
			List<Guid> processedDocTypeIDs = new List<Guid>();

			// First pass: filters keyed by a specific doc type
			foreach (SimpleFilterInfo sfi in filters)
			{
				if (sfi.Type == ReportTemplate.ReportFilterType.DocType.ToString() && !String.IsNullOrEmpty(sfi.DocTypeId))
				{
					// An unparsable DocTypeId is skipped silently rather than failing the whole
					// request.
					Guid? maybeDocTypeId = Guid.TryParse(sfi.DocTypeId, out Guid parsedGuid) ? (Guid?)parsedGuid : null;
					if (maybeDocTypeId.HasValue && !processedDocTypeIDs.Contains(maybeDocTypeId.Value))
					{
						processedDocTypeIDs.Add(maybeDocTypeId.Value);
						DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
						if (dtfc.LoadByDocTypeIdAndFieldType(maybeDocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both))
							AddDocTypeFieldsToAllList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
					}
				}
			}

			// Second pass: filters keyed by a catalog (every doc type under it)
			bool containsCatalogFilters = filters.Any(f => f.Type == ReportTemplate.ReportFilterType.Catalog.ToString());
			// The second pass and the fallback exclude each other: any Catalog filter at all turns
			// off the load-everything fallback, even when every catalog id in it fails to parse.
			if (containsCatalogFilters)
			{
				foreach (SimpleFilterInfo sfi in filters)
				{
					if (sfi.Type == ReportTemplate.ReportFilterType.Catalog.ToString() && !String.IsNullOrEmpty(sfi.CatalogId))
					{
						Guid? maybeCatalogId = Guid.TryParse(sfi.CatalogId, out Guid parsedGuid) ? (Guid?)parsedGuid : null;
						if (maybeCatalogId.HasValue)
						{
							DocTypeCollection dtc = new DocTypeCollection();
							if (dtc.LoadByCatalogId(maybeCatalogId.Value))
							{
								foreach (DocType dt in dtc)
								{
									// Doc types already handled by a DocType filter are skipped
									// here, so their fields are never merged twice.
									if (!processedDocTypeIDs.Contains(dt.Id.Value))
									{
										processedDocTypeIDs.Add(dt.Id.Value);
										DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
										if (dtfc.LoadByDocTypeIdAndFieldType(dt.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both))
											AddDocTypeFieldsToAllList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
									}
								}
							}
						}
					}
				}
			}

			// Fallback: no catalog filters at all — load every doc type in every catalog
			if (!containsCatalogFilters)
			{
				// With no Catalog filters, every doc type in every catalog is added on top of any
				// DocType filters already processed, so DocType filters alone never narrow the
				// result.
				CatalogCollection catalogs = new CatalogCollection();
				if (catalogs.LoadAll())
				{
					foreach (Catalog catalog in catalogs)
					{
						DocTypeCollection docTypes = new DocTypeCollection();
						if (docTypes.LoadByCatalogId(catalog.Id.Value))
						{
							foreach (DocType docType in docTypes)
							{
								if (!processedDocTypeIDs.Contains(docType.Id.Value))
								{
									processedDocTypeIDs.Add(docType.Id.Value);
									DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
									if (dtfc.LoadByDocTypeIdAndFieldType(docType.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both))
										AddDocTypeFieldsToAllList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
								}
							}
						}
					}
				}
			}

			// Only non-global fields count; a result holding nothing but global fields still
			// returns false even though globalDocTypeFields was filled.
			return docTypeFields.Count > 0;
		}

		/// <summary>
		/// Splits a DocTypeFieldCollection into three dictionaries:
		///  - fields with a GlobalDocTypeFieldId go to globalDocTypeFields,
		///    prefixed "Global Field: "
		///  - all other fields go to docTypeFields (labeled with the
		///    Catalog::DocType::Field library path), and additionally to
		///    likeNamedNonGlobalDocTypeFields (by field name).
		/// </summary>
		private void AddDocTypeFieldsToAllList(DocTypeFieldCollection dtfc, ref Dictionary<Guid, string> docTypeFields, ref Dictionary<Guid, string> globalDocTypeFields, ref Dictionary<string, string> likeNamedNonGlobalDocTypeFields)
		{
			foreach (DocTypeField dtf in dtfc)
			{
				// A field linked to a global field is keyed by the global id, so the same global
				// field shared by many doc types appears once.
				if (dtf.GlobalDocTypeFieldId.HasValue)
				{
					if (!globalDocTypeFields.ContainsKey(dtf.GlobalDocTypeFieldId.Value))
						globalDocTypeFields.Add(dtf.GlobalDocTypeFieldId.Value, $"Global Field: {dtf.Name}");
				}
				else
				{
					// Existing keys win; a label already present from an earlier call is never
					// overwritten.
					if (!docTypeFields.ContainsKey(dtf.Id.Value))
					{
						string friendlyName = "";
						try
						{
							// Any failure walking up to the doc type or catalog, such as a missing
							// parent, falls back to the bare field name instead of aborting the
							// whole collection.
							friendlyName = dtf.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + dtf.UpToDocTypeByDocTypeId.Name + "::" + dtf.Name;
						}
						catch
						{
							friendlyName = dtf.Name;
						}
						docTypeFields.Add(dtf.Id.Value, friendlyName);
					}

					// Keyed by name only, so non-global fields with the same name in different doc
					// types collapse into one like-named entry whose label is the name itself.
					if (!likeNamedNonGlobalDocTypeFields.ContainsKey(dtf.Name))
						likeNamedNonGlobalDocTypeFields.Add(dtf.Name, $"Like-Named Field: {dtf.Name}");
				}
			}
		}

		#region Theme Management Endpoints
		/// <summary>
		/// GET /api/react/admin/themes
		/// Returns the list of all UI themes with their active status and member counts.
		/// </summary>
		[HttpGet]
		[Route("themes")]
		public IHttpActionResult GetThemes()
		{
			try
			{
				// The same check opens every theme endpoint: no user gives 401, and a
				// non-administrator without the Themes permission gives 403.
				User currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError();
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Themes))
						return ForbiddenError();
				}

				// Load all themes
				UIThemev7Collection themes = new UIThemev7Collection();
				themes.LoadAll();

				// Load active theme from config
				XmlKeyedSection.ActiveThemev7 activeThemeSettings = new XmlKeyedSection.ActiveThemev7();
				
				var themeList = new List<ThemeListItemResponse>();
				foreach (UIThemev7 theme in themes)
				{
					// General is read below, so the stored XML must be parsed into it first.
					theme.ParseXml();
					int memberCount = theme.UIThemev7MemberCollectionByUIThemev7Id.Count;
					// Themev7Id may be null when the default theme is active; the comparison is
					// then false for every theme.
					bool isActive = (activeThemeSettings.Themev7Id == theme.Id.Value);

					themeList.Add(new ThemeListItemResponse
					{
						Id = theme.Id.Value.ToString(),
						Name = theme.Name,
						PrimaryColor = theme.General.PrimaryColor,
						AccentColor = theme.General.AccentColor,
						IsActive = isActive,
						MemberCount = memberCount,
						CanDelete = true,  // Admin permission checked by controller
						CanDeleteReason = "",
					});
				}

				// ActiveThemeId is an empty string when no theme is active.
				return Success(new ThemeListResponse
				{
					Themes = themeList,
					ActiveThemeId = activeThemeSettings.Themev7Id?.ToString() ?? "",
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("THEMES_LOAD_ERROR", ErrorCodes.GenericMessageFor("THEMES_LOAD_ERROR"));
			}
		} // GetThemes

		/// <summary>
		/// GET /api/react/admin/themes/{id}
		/// Returns details for a specific theme.
		/// </summary>
		[HttpGet]
		[Route("themes/{id}")]
		public IHttpActionResult GetTheme(string id)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError();
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Themes))
						return ForbiddenError();
				}

				if (!Guid.TryParse(id, out var themeId))
					return Error("INVALID_THEME_ID", "Invalid theme id");

				// LoadByPrimaryKey returning false means no row; that is reported as 404, not as
				// an error.
				UIThemev7 theme = new UIThemev7();
				if (!theme.LoadByPrimaryKey(themeId))
					return NotFoundError("Theme not found");

				XmlKeyedSection.ActiveThemev7 activeThemeSettings = new XmlKeyedSection.ActiveThemev7();
				theme.ParseXml();

				// Check if theme has archived CSS files
				bool hasArchive = theme.UIThemev7Storage != null && 
					theme.UIThemev7Storage.Contents != null && 
					theme.UIThemev7Storage.Contents.Length > 0;

				// Check if this is the active theme
				bool isActive = (activeThemeSettings.Themev7Id == theme.Id.Value);

				// Unlike the list, detail reports the active theme as not deletable; DeleteTheme
				// itself does not refuse it but resets the active setting.
				return Success(new ThemeDetailResponse
				{
					Id = theme.Id.Value.ToString(),
					Name = theme.Name,
					PrimaryColor = theme.General.PrimaryColor,
					AccentColor = theme.General.AccentColor,
					IsActive = isActive,
					MemberCount = theme.UIThemev7MemberCollectionByUIThemev7Id.Count,
					HasArchive = hasArchive,
					CanDelete = !isActive,
					CanDeleteReason = isActive ? "Active theme cannot be deleted" : "",
					LogoUrl = GetThemeLogoUrl(theme),
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("THEME_LOAD_ERROR", ErrorCodes.GenericMessageFor("THEME_LOAD_ERROR"));
			}
		} // GetTheme

		/// <summary>
		/// PUT /api/react/admin/themes/{id}/activate
		/// Sets the specified theme as the active theme.
		/// </summary>
		[HttpPut]
		[Route("themes/{id}/activate")]
		public IHttpActionResult ActivateTheme(string id)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError();
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Themes))
						return ForbiddenError();
				}

				if (!Guid.TryParse(id, out var themeId))
					return Error("INVALID_THEME_ID", "Invalid theme id");

				UIThemev7 theme = new UIThemev7();
				if (!theme.LoadByPrimaryKey(themeId))
					return NotFoundError("Theme not found");

				// Update active theme settings
				XmlKeyedSection.ActiveThemev7 activeThemeSettings = new XmlKeyedSection.ActiveThemev7();
				// The id and name are saved together so the stored active-theme settings stay in
				// step.
				activeThemeSettings.Themev7Id = theme.Id.Value;
				activeThemeSettings.Themev7Name = theme.Name;
				activeThemeSettings.SaveSettings();

				// Clear session cache for this theme
				if (Context?.Session != null)
				{
					// Session entries hold the previous theme's CSS link, id and logo location;
					// removing them makes this session pick up the new theme on its next request.
					Context.Session.Remove(WebSessionKeys.WebSession_ThemeCssLink);
					Context.Session.Remove(WebSessionKeys.WebSession_ThemeId);
					Context.Session.Remove(WebSessionKeys.WebSession_ThemeLogoImageLocation);
				}

				return Success(new
				{
					id = theme.Id.Value.ToString(),
					name = theme.Name,
					message = "Theme activated successfully",
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("THEME_ACTIVATE_ERROR", ErrorCodes.GenericMessageFor("THEME_ACTIVATE_ERROR"));
			}
		} // ActivateTheme

		/// <summary>
		/// DELETE /api/react/admin/themes/{id}
		/// Deletes a theme and its theme folder. If the theme is active, the
		/// active theme is reset to the default first.
		/// </summary>
		[HttpDelete]
		[Route("themes/{id}")]
		public IHttpActionResult DeleteTheme(string id)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError();
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Themes))
						return ForbiddenError();
				}

				if (!Guid.TryParse(id, out Guid themeId))
					return Error("INVALID_THEME_ID", "Invalid theme id");

				string themesRoot = Context.Server.MapPath("~/Themes/");
				// Load, delete and folder removal all run under the per-theme lock so a concurrent
				// update cannot rewrite the folder while it is being deleted.
				return ThemeLogoStorage.ExecuteLocked(themesRoot, themeId, () =>
				{
					// Load and validate theme
					UIThemev7 theme = new UIThemev7();
					if (!theme.LoadByPrimaryKey(themeId))
						return NotFoundError("Theme not found");

					// Check if this is the active theme
					XmlKeyedSection.ActiveThemev7 activeThemeSettings = new XmlKeyedSection.ActiveThemev7();
					// The active setting is cleared before the row is deleted, so settings never
					// point at a theme that no longer exists.
					if (activeThemeSettings.Themev7Id == theme.Id.Value)
					{
						// A null id with the name "Default" marks the default theme as active.
						activeThemeSettings.Themev7Id = null;
						activeThemeSettings.Themev7Name = "Default";
						activeThemeSettings.SaveSettings();
					}

					// Delete the theme from the database
					theme.MarkAsDeleted();
					theme.Save();

					// The folder is removed only after the row is saved as deleted; a failure in
					// Save leaves the files in place.
					ThemeLogoStorage.DeleteThemeFolderWhileLocked(themesRoot, themeId);
					ClearThemeSessionCache();

					return Success(new { message = "Theme deleted successfully" });
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("THEME_DELETE_ERROR", ErrorCodes.GenericMessageFor("THEME_DELETE_ERROR"));
			}
		} // DeleteTheme

		/// <summary>
		/// POST /api/react/admin/themes
		/// Creates a new theme with the specified name and color scheme.
		/// </summary>
		[HttpPost]
		[Route("themes")]
		public IHttpActionResult CreateTheme([FromBody] CreateThemeRequest request)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError();
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Themes))
						return ForbiddenError();
				}

				// Validate request
				if (string.IsNullOrWhiteSpace(request?.Name))
					return Error("INVALID_NAME", "Theme name is required");

				// Validate name format
				var nameRegex = new System.Text.RegularExpressions.Regex(@"^[\w_\-\.\ ]+$");
				// The regex checks the untrimmed name, but the stored name is trimmed, so "Blue "
				// and "Blue" pass the duplicate check separately.
				if (!nameRegex.Match(request.Name).Success)
					return Error("INVALID_NAME", "Theme name contains invalid characters. Use only letters, numbers, spaces, underscores, hyphens, and periods.");

				// Check for duplicate name
				UIThemev7 existingTheme = new UIThemev7();
				if (existingTheme.LoadByName(request.Name))
					return Error("DUPLICATE_NAME", "A theme with this name already exists");

				// Validate colors
				var colorRegex = new System.Text.RegularExpressions.Regex(@"^#[A-Fa-f0-9]{6}$");
				// Colours must be exactly "#" plus six hex digits, e.g. "#336699"; short forms
				// like "#369" are refused.
				if (string.IsNullOrWhiteSpace(request.PrimaryColor) || !colorRegex.Match(request.PrimaryColor).Success)
					return Error("INVALID_COLOR", "Primary color must be a valid hex color (e.g., #336699)");
				if (string.IsNullOrWhiteSpace(request.AccentColor) || !colorRegex.Match(request.AccentColor).Success)
					return Error("INVALID_COLOR", "Accent color must be a valid hex color (e.g., #336699)");

				// Create new theme
				UIThemev7 newTheme = new UIThemev7();
				newTheme.AddNew();
				newTheme.Name = request.Name.Trim();
				newTheme.General.PrimaryColor = request.PrimaryColor;
				newTheme.General.AccentColor = request.AccentColor;
				newTheme.Xml = newTheme.GenerateXml();
				// The first Save assigns the Id, which GetThemeFolder and the archive below depend
				// on.
				newTheme.Save();  // Save to generate ID

				// Copy default logo
				string themesRelativePath = "~/Themes/";
				string themesRoot = Context.Server.MapPath(themesRelativePath);
				// The default logo is looked up in the directory FilePath.GetDirectory returns for
				// the Themes root.
				string themesDefault = FilePath.GetDirectory(themesRoot);
				string defaultLogoPath = Path.Combine(themesDefault, "DefaultLogo.img");

				// A missing default logo is not an error; the theme is simply created without one.
				if (File.Exists(defaultLogoPath))
				{
					string storedTheme = newTheme.GetThemeFolder(Context);
					// The copy keeps the default logo's extension, so the stored name is
					// "GeneralLogo.img".
					string storedImage = Path.Combine(storedTheme, "GeneralLogo" + Path.GetExtension(defaultLogoPath));
					
					// Copy default logo to new theme's GeneralLogo
					File.Copy(defaultLogoPath, storedImage, true);
				}

				// Generate CSS
				Dravobex.ContentCentral.WebUI.Admin.AdminThemev7Details.GenerateCSS(newTheme);

				// Archive CSS to database
				newTheme.UIThemev7Storage.Contents = newTheme.Archive(Context);
				// The second Save persists the archived CSS; if anything before it throws, the
				// theme row from the first Save remains.
				newTheme.Save();

				// Optionally make this the active theme
				if (request.MakeActive)
				{
					XmlKeyedSection.ActiveThemev7 activeThemeSettings = new XmlKeyedSection.ActiveThemev7();
					activeThemeSettings.Themev7Id = newTheme.Id.Value;
					activeThemeSettings.Themev7Name = newTheme.Name;
					activeThemeSettings.SaveSettings();

					// Clear session cache
					if (Context?.Session != null)
					{
						Context.Session.Remove(WebSessionKeys.WebSession_ThemeCssLink);
						Context.Session.Remove(WebSessionKeys.WebSession_ThemeId);
						Context.Session.Remove(WebSessionKeys.WebSession_ThemeLogoImageLocation);
					}
				}

				return Success(new
				{
					id = newTheme.Id.Value.ToString(),
					name = newTheme.Name,
					message = "Theme created successfully",
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("THEME_CREATE_ERROR", ErrorCodes.GenericMessageFor("THEME_CREATE_ERROR"));
			}
		} // CreateTheme

		/// <summary>
		/// PUT /api/react/admin/themes/{id}
		/// Updates an existing theme's name and colors and regenerates its CSS.
		/// </summary>
		[HttpPut]
		[Route("themes/{id}")]
		public IHttpActionResult UpdateTheme(string id, [FromBody] UpdateThemeRequest request)
		{
			try
			{
				User currentUser = GetCurrentUser();
				if (currentUser == null) return UnauthorizedError();
				if (!currentUser.IsAdministrator())
				{
					if (!AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Themes))
						return ForbiddenError();
				}

				if (!Guid.TryParse(id, out Guid themeId))
					return Error("INVALID_THEME_ID", "Invalid theme id");

				string themesRoot = Context.Server.MapPath("~/Themes/");
				return ThemeLogoStorage.ExecuteLocked(themesRoot, themeId, () =>
				{
					// Load and validate existing theme
					UIThemev7 theme = new UIThemev7();
					if (!theme.LoadByPrimaryKey(themeId))
						return NotFoundError("Theme not found");

					// Validate name format
					var nameRegex = new System.Text.RegularExpressions.Regex(@"^[\w_\-\.\ ]+$");
					// Unlike CreateTheme, there is no null or blank check first, so a missing name
					// or body throws and is reported as THEME_UPDATE_ERROR.
					if (!nameRegex.Match(request.Name).Success)
						return Error("INVALID_NAME", "Theme name contains invalid characters. Use only letters, numbers, spaces, underscores, hyphens, and periods.");

					// Check for duplicate name (excluding self)
					if (theme.Name != request.Name)
					{
						UIThemev7 duplicateCheck = new UIThemev7();
						if (duplicateCheck.LoadByName(request.Name))
							return Error("DUPLICATE_NAME", "A theme with this name already exists");
					}

					// Validate colors
					var colorRegex = new System.Text.RegularExpressions.Regex(@"^#[A-Fa-f0-9]{6}$");
					if (string.IsNullOrWhiteSpace(request.PrimaryColor) || !colorRegex.Match(request.PrimaryColor).Success)
						return Error("INVALID_COLOR", "Primary color must be a valid hex color (e.g., #336699)");
					if (string.IsNullOrWhiteSpace(request.AccentColor) || !colorRegex.Match(request.AccentColor).Success)
						return Error("INVALID_COLOR", "Accent color must be a valid hex color (e.g., #336699)");

					// Update theme settings
					theme.Name = request.Name.Trim();
					theme.General.PrimaryColor = request.PrimaryColor;
					theme.General.AccentColor = request.AccentColor;
					theme.Xml = theme.GenerateXml();
					// Saved before regenerating so GenerateCSS and Archive work from the updated
					// name and colours.
					theme.Save();

					// Regenerate CSS
					Dravobex.ContentCentral.WebUI.Admin.AdminThemev7Details.GenerateCSS(theme);
					// The archive is rebuilt after every update so stored CSS matches the new
					// colours.
					theme.UIThemev7Storage.Contents = theme.Archive(Context);
					theme.Save();

					return Success(new
					{
						id = theme.Id.Value.ToString(),
						name = theme.Name,
						message = "Theme updated successfully",
					});
				});
			}
			catch (Exception ex)
			{
				LogException(ex);
				return Error("THEME_UPDATE_ERROR", ErrorCodes.GenericMessageFor("THEME_UPDATE_ERROR"));
			}
		} // UpdateTheme
		#endregion
	}
}
