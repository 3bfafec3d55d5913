/*
 * Turns a quicklink request into an app-relative redirect URL for a signed-in user. An "id" query
 * value is resolved to a document detail page. Failing that, a "c" value is resolved to a folder
 * in the catalog browser. Whenever anything fails to resolve, the method returns false and sets
 * the URL to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Dravobex.ContentCentral.WebUI.Security;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Utility
{
    /// <summary>
    /// This class provides methods for evaluating query string parameters and returning Quicklinks as required.
    /// </summary>
    internal static class Quicklinks
	{
		/// <summary>
		/// Evaluate if the user can be redirected to a quicklink.
		/// 
		/// Query string keys to evaluate: "id", "c"
		/// </summary>
		/// <param name="redirectUrl">Returns redirect URL</param>
		/// <returns>Can redirect (true/false)</returns>
		public static bool EvaluateForCatalogBrowserAndOutputRedirectUrl(out string redirectUrl)
		{
			// Gets the authenticated user for the current request and delegates; a null user ends
			// in false.
			var httpContext = HttpContext.Current;
			var user = Authentication.GetAuthenticatedUser(httpContext);
			return EvaluateForCatalogBrowserAndOutputRedirectUrl(user, out redirectUrl);
		}
		/// <summary>
		/// Evaluate if the user can be redirected to a quicklink.
		/// 
		/// Query string keys to evaluate: "id", "c"
		/// </summary>
		/// <param name="user">The User</param>
		/// <param name="redirectUrl">Returns redirect URL</param>
		/// <returns>Can redirect (true/false)</returns>
		public static bool EvaluateForCatalogBrowserAndOutputRedirectUrl(User user, out string redirectUrl)
		{
			// Stays null unless one of the branches fully resolves, and it alone decides the
			// return value.
			string redirectUrlLocal = null;
			if (user != null)
			{
				var httpContext = HttpContext.Current;
				var request = httpContext.Request;
				// When both keys are present, "id" takes precedence over "c".
				if (request.QueryString["id"] != null)
				{
					// Quicklink to document in catalog
					if (Guid.TryParse(request.QueryString["id"], out var documentId) && documentId != Guid.Empty)
					{
						var document = new Document();
						if (document.LoadByPrimaryKey(documentId))
						{
							var catalogId = document.UpToDocTypeByDocTypeId.CatalogId.Value;
							
							// The helper is scoped to the catalog of the document's doc type.
							var fch = new FolderBrowserHelper(user, 1, Int32.MaxValue, catalogId);
							var folderInfoHierarchy = fch.CatalogFolderInfos;
							// The lookup continues only when the helper yields exactly one root
							// folder entry.
							if (folderInfoHierarchy.Count == 1)
							{
								var docPath = Document.GetDocPathByDocId(documentId);

								var foldersToCatalogs = fch.GetFoldersToCatalogFromCache(catalogId);
								var folder = "";
								// Picks the longest mapped folder that prefixes the document path,
								// compared case-insensitively. If none matches, the folder stays
								// "" and the full path is used.
								foreach (var folderToCatalog in foldersToCatalogs)
								{
									if (docPath.StartsWith(folderToCatalog.Folder, StringComparison.InvariantCultureIgnoreCase) && folderToCatalog.Folder.Length > folder.Length)
									{
										folder = folderToCatalog.Folder;
									}
								}

								// On Windows, folder "C:\Data\Cat\" and document
								// "C:\Data\Cat\Sub\f.pdf" give "Sub".
								var docParentFolder = Path.GetDirectoryName(docPath.Substring(folder.Length));
								// With several mapped folders, the matched folder's last directory
								// name is put first so that the first level tells the folders
								// apart. For example, "C:\Data\Cat\" becomes "Cat", giving
								// "Cat\Sub".
								if (foldersToCatalogs.Count > 1)
								{
									char[] separator = new[] { Path.DirectorySeparatorChar };
									string trimmed = folder.TrimEnd(separator);
									string lastDirectory = trimmed.Substring(trimmed.LastIndexOfAny(separator) + 1);
									docParentFolder = lastDirectory + Path.DirectorySeparatorChar + docParentFolder;
								}
								var querySegments = docParentFolder.Split(Path.DirectorySeparatorChar);

								var folderLevelKeyValuePairs = new System.Collections.Specialized.NameValueCollection(querySegments.Length);
								var pos = 1;
								foreach (var item in querySegments)
								{
									// The segments become keys d1, d2 and so on, for example
									// d1=Cat and d2=Sub.
									folderLevelKeyValuePairs.Add("d" + pos.ToString("D"), item);
									pos++;
								}


								var rootFolderInfoKey = folderInfoHierarchy.First().Key;
								var folderInfo = folderInfoHierarchy[rootFolderInfoKey];
								// Walks down from the root entry by the dN keys. A null result
								// means the path could not be resolved, and no redirect is made.
								folderInfo = fch.GetChildFromQueryString(folderInfo, folderLevelKeyValuePairs);
								if (folderInfo != null)
								{
									// The id of the current major version is used as the content
									// item id in the query.
									var versionId = document.CurrentVersionMajor.DocumentVersionFile.DocumentVersionId.Value;

									var url = ActionRouterHelper.GetQueryStringForActionRouterAction(ActionRouterHelper.ActionRouterAction.documentdetail)
										+ "&" + KeyValueUtility.GetFormDataForContentLocationAndContentItem(TypeOfGrid.Search, versionId, false)
										+ "&" + Base.ContentItemHelper.GetCardObjectFormDataforContentItemIdAndDocumentId(versionId, documentId);

									// The same query string goes either through the
									// reason-for-access page or straight to document detail.
									var accessReasonRequired = ActionRouterHelper.IsReasonForAccessRequired(TypeOfGrid.Search, ActionRouterHelper.ActionRouterAction.documentdetail, new List<Guid> { documentId }, false);

									if (accessReasonRequired)
									{
										redirectUrlLocal = "~/FolderBrowser/ProvideReasonForAccess.aspx" + url;
									}
									else
									{
										redirectUrlLocal = "~/DocumentDetail/DocumentDetail.aspx" + url;
									}
								}
							}
						}
					}
				}
				else if (request.QueryString["c"] != null)
				{
					// Quicklink to catalog browser on specific catalog
					var cfia = request.QueryString["c"];
					// The raw "c" value is both passed to the helper and used as the lookup key,
					// so it must match a key exactly.
					var fch = new FolderBrowserHelper(user, 1, Int32.MaxValue, cfia);
					var folderInfoHierarchy = fch.CatalogFolderInfos;
					if (folderInfoHierarchy.ContainsKey(cfia))
					{
						var folderInfo = folderInfoHierarchy[cfia];
						// The whole request query string is passed, so the folder levels come from
						// the incoming URL.
						folderInfo = fch.GetChildFromQueryString(folderInfo, request.QueryString);
						if (folderInfo != null)
						{
							// The folder is passed on only in its encrypted form.
							redirectUrlLocal = "~/FolderBrowser/FolderBrowser.aspx" + KeyValueUtility.GetQueryStringForFolderBrowser(folderInfo.FolderInfoEncrypted);
						}
					}
				}
			}
			bool canRedirect = redirectUrlLocal != null;
			redirectUrl = canRedirect ? redirectUrlLocal : null;
			return canRedirect;
		}
	}
}
