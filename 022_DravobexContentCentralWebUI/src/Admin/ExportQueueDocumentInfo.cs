using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// The label of one queued document as the current user may see it: its file name and
	/// location, or a placeholder when the user has no view right on it.
	/// </summary>
	public class ExportQueueDocumentInfo
	{
		public string Name { get; private set; }

		public string TooltipText { get; private set; }

		public bool IsRestricted { get; private set; }

		/// <summary>
		/// Loads the paths of all the given documents at once and checks view rights once per
		/// document type. Documents that no longer exist are left out of the result.
		/// </summary>
		public static Dictionary<Guid, ExportQueueDocumentInfo> BuildLookup(User user, IEnumerable<Guid> documentIds)
		{
			Dictionary<Guid, ExportQueueDocumentInfo> lookup = new Dictionary<Guid, ExportQueueDocumentInfo>();
			List<Guid> ids = documentIds.Distinct().ToList();
			if (ids.Count == 0)
			{
				return lookup;
			}

			DocumentPathCollection paths = new DocumentPathCollection();
			paths.LoadByDocumentIds(ids);

			bool isAdministrator = user != null && user.IsAdministrator();
			Dictionary<Guid, DocTypePermission> permissionCache = new Dictionary<Guid, DocTypePermission>();

			// A document has a path row per version; the latest major version names it.
			foreach (DocumentPath path in paths
				.Where(p => p.DocumentId.HasValue)
				.GroupBy(p => p.DocumentId.Value)
				.Select(g => g.OrderByDescending(p => p.VersionMajor ?? 0).First()))
			{
				Guid documentId = path.DocumentId.Value;
				bool canView = isAdministrator;
				if (!canView && user != null && user.Id.HasValue && path.DocTypeId.HasValue)
				{
					DocTypePermission permission = CatalogBrowser.GetDocTypePermissionFromCache(ref permissionCache, path.DocTypeId.Value, user.Id.Value);
					canView = user.CanViewDocument(documentId, permission, null);
				}

				if (canView)
				{
					lookup[documentId] = new ExportQueueDocumentInfo
					{
						Name = path.DocName,
						TooltipText = string.Join(" / ", new[] { path.CatalogName, path.DocTypeName, path.DocFolder }.Where(s => !string.IsNullOrEmpty(s))),
						IsRestricted = false
					};
				}
				else
				{
					lookup[documentId] = new ExportQueueDocumentInfo
					{
						Name = "(restricted document)",
						TooltipText = null,
						IsRestricted = true
					};
				}
			}

			return lookup;
		}
	}
}
