/*
 * Builds a dashboard tile for a catalog folder: its title, a breadcrumb path and a click target
 * into the folder browser. On the non-Ajax path the presenter sets the configure control path,
 * then loads the widget's catalog, resolves the folder from a chosen catalog-folder mapping, the
 * single mapping, or an explicit document folder, and writes the results into the view. When a
 * folder and a catalog folder are both resolved, the click carries a FolderInfo for that folder.
 * Otherwise it falls back to opening the folder browser by catalog name. If the catalog fails to
 * load, the view is left unchanged.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.UserDashboardItem;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
	public interface FolderWidgetView_I : WidgetView_I
	{
		/// <summary>
		/// The location is app-relative; it is resolved with ToAbsolute and placed inside the
		/// onclick script.
		/// </summary>
		void SetRedirectLocation(string location);
		string WidgetTitle { set; }
		string FolderPath { set; }
	}

	public class FolderWidget : Widget, FolderWidgetView_I
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_presenter = new FolderWidgetPresenter(this, Request.QueryString);
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			return new FolderWidgetPresenter(new FolderWidget(), formData, true);
		}

		public void SetRedirectLocation(string location)
		{
			HtmlGenericControl primaryContainer = GetPrimaryContainer();
			if (primaryContainer != null)
			{
				primaryContainer.Attributes.Add("onclick", string.Format("dashboard_widget_click('{0}');",
						VirtualPathUtility.ToAbsolute(location)));
			}
		}

		/// <summary>
		/// Written as InnerText, so the title is encoded on render. The setter does nothing if the
		/// "tileTitle" element is missing.
		/// </summary>
		public string WidgetTitle
		{
			set
			{
				HtmlGenericControl primaryContainer = GetPrimaryContainer();
				if (primaryContainer != null)
				{
					HtmlGenericControl titleContainer = HtmlHelper.GetGenericControlByClassName(
							primaryContainer.Controls, "tileTitle");
					if (titleContainer != null)
					{
						titleContainer.InnerText = value;
					}
				}
			}
		}

		/// <summary>
		/// Targets the "singleRowWrap" element and does nothing if that element is not found.
		/// </summary>
		public string FolderPath
		{
			set
			{
				HtmlGenericControl primaryContainer = GetPrimaryContainer();
				if (primaryContainer != null)
				{
					HtmlGenericControl titleContainer = HtmlHelper.GetGenericControlByClassName(
							primaryContainer.Controls, "singleRowWrap");
					if (titleContainer != null)
					{
						// Set as InnerHtml because the path holds "&rarr;" entities; callers must
						// HTML-encode every name part first.
						titleContainer.InnerHtml = value;
					}
				}
			}
		}
	}


	public class FolderWidgetPresenter : WidgetPresenter
	{
		public FolderWidgetPresenter(
				FolderWidgetView_I view,
				NameValueCollection formData = null,
				bool isAjax = false
				)
				: base(view, formData, isAjax)
		{
			_localView = view;

			if (!isAjax)
			{
				// Set before any loading, so the configure control path is in place even when the
				// catalog does not load.
				_localView.UpdateWidgetUserControlPath = "~/Dashboard/Widgets/FolderWidgetConfigure.ascx";

				// Make sure the widget is a valid one
				Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.FolderWidget widget =
						_UserDashboardItem.Widget as Dravobex.ContentCentral.BusinessObjects.UserDashboardItem.FolderWidget;
				// These objects are created up front so that the later es.HasData checks can tell
				// whether each one was actually loaded.
				DocumentFolder parentFolder = new DocumentFolder();
				Catalog catalog = new Catalog();
				CatalogFolderToCatalog catFolderToCat = new CatalogFolderToCatalog();

				if (catalog.LoadByPrimaryKey(widget.CatalogId))
				{
					// WidgetFullPath holds HTML: the encoded catalog name, later followed by
					// encoded folder names and &rarr; separators.
					string WidgetFullPath = HttpUtility.HtmlEncode(catalog.Name);
					string catalogFolder = null;

					// determine which folder path to use. If the catalog has multiple catalog folders
					// then we need the specified catalog folder. Otherwise, we just get the folder path
					// if ithe single catalog folder entry
					if (catalog.CatalogFolderToCatalogCollectionByCatalogId.Count > 1)
					{
						// With several mappings, the folder is known only when a mapping id is
						// stored and it loads. Otherwise catalogFolder stays null, and the
						// catalog-name fallback below is used.
						if (widget.CatalogFolderToCatalogId.HasValue)
						{
							if (catFolderToCat.LoadByPrimaryKey(widget.CatalogFolderToCatalogId.Value))
							{
								parentFolder.LoadByFolder(catFolderToCat.Folder);
								catalogFolder = catFolderToCat.Folder;
							}
						}
					}
					else
					{
						parentFolder.LoadByFolder(catalog.CatalogFolderToCatalogCollectionByCatalogId[0].Folder);
						// catalogFolder is taken from the loaded folder's DocFolder, so it matches
						// parentFolder exactly unless a document folder overrides it below.
						catalogFolder = parentFolder.DocFolder;
					}

					// if the widget is linked to a specific folder then that overides any folder settings
					if (widget.DocumentFolderId.HasValue)
					{
						// A new object replaces the earlier one, so a failed load here leaves
						// HasData false and leads to the fallback branch.
						parentFolder = new DocumentFolder();
						parentFolder.LoadByPrimaryKey(widget.DocumentFolderId.Value);
					}

					if (parentFolder != null && parentFolder.es.HasData && !string.IsNullOrEmpty(catalogFolder))
					{
						// The catalog folder prefix is stripped, and the remainder is split into
						// names. For example, catalogFolder "\Cat" and DocFolder "\Cat\A\B"
						// (backslash separator) give ["A","B"], so the title is "B" and the path
						// is "Name &rarr; A &rarr; B".
						string[] folders = parentFolder.DocFolder.Substring(catalogFolder.Length)
							.Split(new [] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
						if (folders.Length > 0)
						{
							_localView.WidgetTitle = folders.Last().ToUpperInvariant();
							WidgetFullPath += " &rarr; " + string.Join(" &rarr; ", folders.Select(f => HttpUtility.HtmlEncode(f)));
						}
						else if (widget.CatalogFolderToCatalogId.HasValue && catFolderToCat != null && catFolderToCat.es.HasData)
						{
							// Reached when the folder equals the catalog folder and a specific
							// mapping was chosen. For example, catalogFolder "\Root\Sales" gives
							// the title "SALES" and the path "Name &rarr; Sales".
							folders = catalogFolder.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
							_localView.WidgetTitle = folders.Last().ToUpperInvariant();
							WidgetFullPath += " &rarr; " + HttpUtility.HtmlEncode(folders.Last());
						}
						else
						{
							// this is the catalog folder with no subfolders
							_localView.WidgetTitle = catalog.Name.ToUpperInvariant();
						}

						_localView.FolderPath = WidgetFullPath;

						// The first flag is true only when the folder is the catalog folder and
						// the catalog has exactly one mapping. The second flag is true whenever
						// the folder is the catalog folder.
						FolderInfo info = FolderInfo.CreateFromNotEncrypted(catalog.Name, catalog.Id.Value,
								catalogFolder == parentFolder.DocFolder && catalog.CatalogFolderToCatalogCollectionByCatalogId.Count == 1,
								catalogFolder == parentFolder.DocFolder,
								parentFolder.DocFolder, parentFolder.FolderDepth.Value);
						NameValueCollection redirectFormData = new NameValueCollection();
						// The FolderInfoEncrypted value is passed to the folder browser as the
						// __parentFolderInfo query parameter.
						redirectFormData.Add("__parentFolderInfo", info.FolderInfoEncrypted);
						_localView.SetRedirectLocation("~/FolderBrowser/FolderBrowser.aspx" +
								KeyValueUtility.GetUrlEncodedQueryString(redirectFormData, true));
					}
					else
					{
						// Fallback: the title and path show only the catalog, and the URL-encoded
						// catalog name is sent as "c".
						_localView.WidgetTitle = catalog.Name.ToUpperInvariant();
						_localView.FolderPath = WidgetFullPath;
						_localView.SetRedirectLocation("~/FolderBrowser/FolderBrowser.aspx?c=" +
								HttpUtility.UrlEncode(catalog.Name));
					}
				}
			}
		}

		/// <summary>
		/// Returns null; all tile content is set on the non-Ajax path.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		/// <summary>
		/// Typed view reference, set once in the constructor.
		/// </summary>
		private FolderWidgetView_I _localView { get; set; }
	}
}
