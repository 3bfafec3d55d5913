using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System.Data.SqlTypes;


using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Linq;
using Dravobex.ASPNET.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin {
	public partial class AdminReportTemplateDetails : AdminBasePage {
		/// <summary>
		/// Counts how often each field occurs across collections, keyed by global field ID when
		/// there is one and by the field's own ID otherwise; the name stored is from the first
		/// field seen under that key.
		/// </summary>
		protected void AddDocTypeFieldsToList(DocTypeFieldCollection dtfc, ref Dictionary<Guid, int> docTypeFieldCount, ref Dictionary<Guid, string> docTypeFieldNames) {
			foreach (DocTypeField dtf in dtfc) {
				//If there is a reference to a global field, it is automatically labeled as a global
				//field in the UI, and all fields that have a reference to a global field ID of the
				//same value (and reference the specified type of field) are transparently referenced
				//for the purposes of document reporting.
				if (dtf.GlobalDocTypeFieldId != null) {
					if (!docTypeFieldNames.ContainsKey(dtf.GlobalDocTypeFieldId.Value)) {
						docTypeFieldNames.Add(dtf.GlobalDocTypeFieldId.Value, dtf.Name);
					}
					if (docTypeFieldCount.ContainsKey(dtf.GlobalDocTypeFieldId.Value)) {
						docTypeFieldCount[dtf.GlobalDocTypeFieldId.Value]++;
					} else {
						docTypeFieldCount.Add(dtf.GlobalDocTypeFieldId.Value, 1);
					}
				} else {
					if (!docTypeFieldNames.ContainsKey(dtf.Id.Value)) {
						docTypeFieldNames.Add(dtf.Id.Value, dtf.Name);
					}
					if (docTypeFieldCount.ContainsKey(dtf.Id.Value)) {
						docTypeFieldCount[dtf.Id.Value]++;
					} else {
						docTypeFieldCount.Add(dtf.Id.Value, 1);
					}
				}
			}
		}
		/// <summary>
		/// Dictionaries are filled in place and not cleared, so entries from a caller's earlier use
		/// stay in them.
		/// </summary>
		protected bool GetAllDocTypeFieldsByFilters(ref Dictionary<Guid, string> docTypeFields, ref Dictionary<Guid, string> globalDocTypeFields, ref Dictionary<string, string> likeNamedNonGlobalDocTypeFields) {
			List<Guid> docTypeIds = new List<Guid>();

			//This first block of code deals with DocTypeFields in document types covered by specific
			//Document Type filters 
			foreach (ReportFilter f in _reportFilters) {
				// docTypeIds keeps a document type from being loaded twice when several filters
				// reach it.
				if (f.Type == ReportTemplate.ReportFilterType.DocType && !docTypeIds.Contains(f.DocTypeId)) {
					docTypeIds.Add(f.DocTypeId);
					DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
					if (dtfc.LoadByDocTypeIdAndFieldType(f.DocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem)) {
						AddDocTypeFieldsToList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
					}
				}
			}

			//This second block of code deals with Catalog filters 
			if (ReportFiltersHaveCatalogFilter) {
				foreach (ReportFilter f in _reportFilters) {
					if (f.Type == ReportTemplate.ReportFilterType.Catalog) {
						DocTypeCollection dtc = new DocTypeCollection();
						if (dtc.LoadByCatalogId(f.CatalogId)) {
							foreach (DocType dt in dtc) {
								if (!docTypeIds.Contains(dt.Id.Value)) {
									docTypeIds.Add(dt.Id.Value);
									DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
									if (dtfc.LoadByDocTypeIdAndFieldType(dt.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem)) {
										AddDocTypeFieldsToList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
									}
								}
							}
						}
					}
				}
			}

			//This final block takes care of the case where the user doesn't have any filters in place,
			//and there isn't an explicit Document Type (so it's safe to get all of them in question)
			if (!ReportFiltersHaveCatalogFilter) {
				CatalogCollection cc = new CatalogCollection();
				if (cc.LoadAll()) {
					foreach (Catalog cat in cc) {
						DocTypeCollection dtc = new DocTypeCollection();
						if (dtc.LoadByCatalogId(cat.Id.Value)) {
							foreach (DocType dt in dtc) {
								if (!docTypeIds.Contains(dt.Id.Value)) {
									docTypeIds.Add(dt.Id.Value);
									DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
									if (dtfc.LoadByDocTypeIdAndFieldType(dt.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem)) {
										AddDocTypeFieldsToList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
									}
								}
							}
						}
					}
				}
			}
			// Only non-global fields count toward the result; global or like-named entries alone
			// still return false.
			return (docTypeFields.Count > 0);
		}
		/// <summary>
		/// Fills three lookups: global fields keyed by global field ID, non-global fields keyed by
		/// their own ID with a "Catalog::DocType::Field" label, and non-global fields keyed by name
		/// so fields sharing a name across document types show up once.
		/// </summary>
		protected void AddDocTypeFieldsToList(DocTypeFieldCollection dtfc, ref Dictionary<Guid, string> docTypeFields, ref Dictionary<Guid, string> globalDocTypeFields, ref Dictionary<string, string> likeNamedNonGlobalDocTypeFields) {
			foreach (DocTypeField dtf in dtfc) {
				if (dtf.GlobalDocTypeFieldId != null) {
					if (!globalDocTypeFields.ContainsKey(dtf.GlobalDocTypeFieldId.Value)) {
						// The first field seen for a global ID supplies the label; later fields
						// with the same global ID are skipped.
						globalDocTypeFields.Add(dtf.GlobalDocTypeFieldId.Value, GetLocalResourceObject("SR_GlobalFieldColonSpace").ToString() + dtf.Name);
					}
				} else {
					if (!docTypeFields.ContainsKey(dtf.Id.Value)) {
						docTypeFields.Add(dtf.Id.Value, dtf.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + dtf.UpToDocTypeByDocTypeId.Name + "::" + dtf.Name);
					}
					// Keyed by the bare name, so two fields called "Amount" in different document
					// types give one entry.
					if (!likeNamedNonGlobalDocTypeFields.ContainsKey(dtf.Name)) {
						likeNamedNonGlobalDocTypeFields.Add(dtf.Name, GetLocalResourceObject("SR_LikeNamedFieldColonSpace").ToString() + dtf.Name);
					}
				}
			}
		}

		/// <summary>
		/// Both output lists are replaced with new instances, so anything the caller passed in is
		/// dropped.
		/// </summary>
		protected bool GetApprovalProcessesByFilters(ref List<Guid> approvalProcessIds, ref Dictionary<Guid, string> approvalProcessNames, bool limitByAnySelectedApprovalProcesses) {
			Dictionary<Guid, int> approvalProcessCount = new Dictionary<Guid, int>();

			// Reset here so the result reflects only this call's filters.
			approvalProcessIds = new List<Guid>();
			approvalProcessNames = new Dictionary<Guid, string>();

			List<Guid> catalogIds = new List<Guid>();
			List<Guid> docTypeIds = new List<Guid>();

			//This first block of code deals with ApprovalProcesses in Approval Processes found with specific
			//Approval Process filters
			if (limitByAnySelectedApprovalProcesses && ReportFiltersHaveApprovalProcessFilter) {
				// Only filter rows count when limited this way; a filter repeating an approval
				// process ID makes the Add on the names dictionary throw on the duplicate key.
				foreach (ReportFilter f in _reportFilters) {
					if (f.Type == ReportTemplate.ReportFilterType.ApprovalProcess) {
						approvalProcessIds.Add(f.ApprovalProcessId);
						approvalProcessNames.Add(f.ApprovalProcessId, f.Details);
					}
				}
			} else {
				foreach (ReportFilter f in _reportFilters) {
					if (f.Type == ReportTemplate.ReportFilterType.DocType && !docTypeIds.Contains(f.DocTypeId)) {
						docTypeIds.Add(f.DocTypeId);
						ApprovalProcessCollection apc = new ApprovalProcessCollection();
						if (apc.LoadByDocType(f.DocTypeId)) {
							foreach (ApprovalProcess ap in apc) {
								if (!approvalProcessIds.Contains(ap.Id.Value)) {
									approvalProcessIds.Add(ap.Id.Value);
									approvalProcessNames.Add(ap.Id.Value, ap.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + ap.UpToDocTypeByDocTypeId.Name + "::" + ap.Name);
								}
							}
						}
						DocType dt = new DocType();
						if (dt.LoadByPrimaryKey(f.DocTypeId)) {
							if (!catalogIds.Contains(dt.CatalogId.Value)) {
								catalogIds.Add(dt.CatalogId.Value);
							}
						}
					}
				}

				//This second block of code deals with ApprovalProcesses in Catalogs found with specific
				//Catalog filters
				if (ReportFiltersHaveCatalogFilter) {
					foreach (ReportFilter f in _reportFilters) {
						// A catalog already reached through a document type filter is skipped
						// entirely, so its other document types add no approval processes.
						if (f.Type == ReportTemplate.ReportFilterType.Catalog && !catalogIds.Contains(f.CatalogId)) {
							DocTypeCollection dtc = new DocTypeCollection();
							if (dtc.LoadByCatalogId(f.CatalogId)) {
								foreach (DocType dt in dtc) {
									if (!docTypeIds.Contains(dt.Id.Value)) {
										docTypeIds.Add(dt.Id.Value);
										ApprovalProcessCollection apc = new ApprovalProcessCollection();
										if (apc.LoadByDocType(dt.Id.Value)) {
											foreach (ApprovalProcess ap in apc) {
												if (!approvalProcessIds.Contains(ap.Id.Value)) {
													approvalProcessIds.Add(ap.Id.Value);
													approvalProcessNames.Add(ap.Id.Value, ap.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + ap.UpToDocTypeByDocTypeId.Name + "::" + ap.Name);
												}
											}
										}
									}
								}
							}
						}
					}
				}

				//This final block takes care of the case where the user doesn't have any filters in place,
				//and there isn't an explicit Document Type (so it's safe to get all of them in question)
				if (!ReportFiltersHaveCatalogFilter) {
					CatalogCollection cc = new CatalogCollection();
					if (cc.LoadAll()) {
						foreach (Catalog cat in cc) {
							// Catalogs already covered by a document type filter are skipped here
							// as well, leaving only their filtered document types in the list.
							if (!catalogIds.Contains(cat.Id.Value)) {
								DocTypeCollection dtc = new DocTypeCollection();
								if (dtc.LoadByCatalogId(cat.Id.Value)) {
									foreach (DocType dt in dtc) {
										if (!docTypeIds.Contains(dt.Id.Value)) {
											docTypeIds.Add(dt.Id.Value);
											ApprovalProcessCollection apc = new ApprovalProcessCollection();
											if (apc.LoadByDocType(dt.Id.Value)) {
												foreach (ApprovalProcess ap in apc) {
													if (!approvalProcessIds.Contains(ap.Id.Value)) {
														approvalProcessIds.Add(ap.Id.Value);
														approvalProcessNames.Add(ap.Id.Value, ap.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + ap.UpToDocTypeByDocTypeId.Name + "::" + ap.Name);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}

				//This block is sort of a one-off. In some cases, the list gets padded with some ApprovalProcesses that aren't used by
				//all of the the Document Types specified in a report, they're just used by some; this happens because many ApprovalProcesses
				//are defined in terms of Approval Process Types which are the same between Document Types.
				foreach (KeyValuePair<Guid, int> kvp in approvalProcessCount) {
					Guid approvalProcessId = kvp.Key;
					int count = kvp.Value;

					// approvalProcessCount is created empty and nothing here adds to it, so this
					// loop adds nothing to approvalProcessIds as the code stands.
					if (count == docTypeIds.Count) {
						approvalProcessIds.Add(approvalProcessId);
					}
				}
			}

			return (approvalProcessIds.Count > 0);
		}

		protected void listReportType_SelectedIndexChanged(object sender, EventArgs e) {
			_report.Type = listReportType.SelectedValue;

			// Changing the report type drops the current filters, segments and columns, since they
			// were set up for the previous type.
			_reportFilter = null;
			_reportSegment = null;
			_reportColumn = null;

			_reportFilters = new List<ReportFilter>();
			_reportSegments = new ReportSegmentCollection();
			_reportColumns = new ReportColumnCollection();

			// Required columns are added before binding so the grid shows them at once.
			AddReportTypeRequiredOutputColumns();
			BindFilters();
			BindSegments();
			BindOutputColumns();

			// Set after the type changes because whether user-defined columns are allowed depends
			// on the report type.
			ibAddOutputColumn.Visible = _report.AllowsUserDefinedOutputColumns;
		}
		protected void textName_TextChanged(object sender, EventArgs e) {
			textFilename.Text = GetReportFilename();
		}

		/// <summary>
		/// A stored output file name always wins; otherwise the name box is used, falling back to
		/// "report.csv" when it is empty.
		/// </summary>
		protected string GetReportFilename() {
			string filename = "report.csv";
			if (!string.IsNullOrEmpty(_report.OutputFilename)) {
				filename = _report.OutputFilename;
			} else if (string.IsNullOrEmpty(textName.Text)) {
				filename = "report.csv";
			} else {
				// Trims the report name, adds ".csv" and swaps invalid file name characters for
				// "_", so "Q1 Sales " becomes "Q1 Sales.csv".
				filename = Dravobex.NetExt.IO.PathUtility.SubstituteInvalidFileNameChars(textName.Text.Trim() + ".csv", "_");
			}
			return filename;
		}
	}
}
