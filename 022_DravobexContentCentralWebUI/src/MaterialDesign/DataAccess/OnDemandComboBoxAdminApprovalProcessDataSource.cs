/*
 * Builds the name/value table behind a combo box listing the approval processes the user
 * administers. Administrators get every process. Other users get the processes of each document
 * type reachable through catalogs where they hold either admin permission. The combined list is
 * filtered, reduced to one entry per id and sorted by name. Each row's text carries its document
 * type name, which is looked up once per type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The approval processes the user administers: all of them for administrators, otherwise
	/// those of the document types where the user has approval process admin or document type
	/// admin permission. The text is "process (document type)", the value the process id; with
	/// enabledOnly, disabled processes are left out.
	/// </summary>
	public class OnDemandComboBoxAdminApprovalProcessDataSource : OnDemandComboBox2dDataTableDataSource
	{
		public OnDemandComboBoxAdminApprovalProcessDataSource(User currentUser, bool enabledOnly)
			: base(CreateDataTable(currentUser, enabledOnly))
		{
		}

		private static DataTable CreateDataTable(User currentUser, bool enabledOnly)
		{
			DataTable table = CreateNewNameValueDataTable();
			// A null user gets an empty table that still has its columns.
			if (currentUser == null)
			{
				return table;
			}

			List<ApprovalProcess> processes = new List<ApprovalProcess>();
			if (currentUser.IsAdministrator())
			{
				ApprovalProcessCollection all = new ApprovalProcessCollection();
				// A failed load leaves the list empty rather than throwing.
				if (all.LoadAll())
				{
					processes.AddRange(all);
				}
			}
			else
			{
				// A set, so a document type reached through both permissions or through several
				// catalogs has its processes loaded only once.
				HashSet<Guid> docTypeIds = new HashSet<Guid>();
				AddDocTypeIdsByPermission(docTypeIds, currentUser, "AllowApprovalProcessAdmin");
				AddDocTypeIdsByPermission(docTypeIds, currentUser, "AllowDocTypeAdmin");
				foreach (Guid docTypeId in docTypeIds)
				{
					ApprovalProcessCollection byDocType = new ApprovalProcessCollection();
					if (byDocType.LoadByDocType(docTypeId))
					{
						processes.AddRange(byDocType);
					}
				}
			}

			Dictionary<Guid, string> docTypeNames = new Dictionary<Guid, string>();
			// With enabledOnly, a null Enabled counts as disabled. Processes without an id are
			// dropped, and GroupBy keeps the first process for each id.
			foreach (ApprovalProcess process in processes
				.Where(p => p.Id.HasValue && (!enabledOnly || p.Enabled == true))
				.GroupBy(p => p.Id.Value).Select(g => g.First())
				.OrderBy(p => p.Name))
			{
				string docTypeName = null;
				// A failed lookup is cached as null, so that document type is not loaded again and
				// its rows show the bare process name.
				if (process.DocTypeId.HasValue && !docTypeNames.TryGetValue(process.DocTypeId.Value, out docTypeName))
				{
					DocType docType = new DocType();
					docTypeName = docType.LoadByPrimaryKey(process.DocTypeId.Value) ? docType.Name : null;
					docTypeNames[process.DocTypeId.Value] = docTypeName;
				}

				// For example, process "Review" of type "Invoices" gives the text "Review
				// (Invoices)", with the process id as its value.
				table.Rows.Add(string.IsNullOrEmpty(docTypeName) ? process.Name : process.Name + " (" + docTypeName + ")", process.Id.Value.ToString());
			}

			return table;
		}

		private static void AddDocTypeIdsByPermission(HashSet<Guid> docTypeIds, User currentUser, string permission)
		{
			CatalogCollection catalogs = new CatalogCollection();
			// If the catalogs cannot be loaded, this permission adds no document types.
			if (!catalogs.LoadCatalogsByMembershipAndOptionalPermission(currentUser, permission, false))
			{
				return;
			}

			foreach (Catalog catalog in catalogs)
			{
				DocTypeCollection docTypes = new DocTypeCollection();
				if (docTypes.LoadByCatalogAndSpecifiedPermission(catalog.Id.Value, currentUser, permission, false))
				{
					foreach (DocType docType in docTypes)
					{
						docTypeIds.Add(docType.Id.Value);
					}
				}
			}
		}
	}
}
