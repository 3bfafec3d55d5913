/*
 * Holds the destination part of the ContentCopy and ContentMove action types: an admin editor to
 * pick it, the step that stores it, a summary of it, and the step that copies or moves a document
 * there. Each render sets NewCatalogId and NewDocTypeId from the dropdowns and keeps the walked
 * folder path in Action.SessionFolderPath. SaveDestinationDetails turns that path into
 * DocumentFolderId, so a render must come before a save or the save throws. At run time
 * CopyOrMoveDocument reads only the stored columns: NewDocTypeId, DocumentFolderId and the
 * folder's own doc type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		/// <summary>
		/// What ContentCopy and ContentMove share: the destination catalog (NewCatalogId), an
		/// optional destination doc type (NewDocTypeId) and the destination folder
		/// (DocumentFolderId), picked below the catalog's base path.
		/// </summary>
		public abstract partial class ActionType
		{
			#region Destination UI
			protected void RenderDestinationDetails(Control UI, NameValueCollection postBackData)
			{
				List<ListItem> catalogItems = new List<ListItem>();
				CatalogCollection catalogs = new CatalogCollection();
				if (catalogs.LoadAll())
				{
					foreach (Catalog catalog in catalogs)
					{
						catalogItems.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
					}
				}
				DropDownList cbxCatalog = RenderDropDown(UI, postBackData, IdNewCatalog, LocalizedResources.SR_WorkflowAction_DestinationCatalog,
					catalogItems, GuidToValue(Action.NewCatalogId), true);
				// NewCatalogId follows the dropdown's selection on every render, so the action
				// tracks the page state before Save.
				Action.NewCatalogId = ParseGuid(cbxCatalog.SelectedValue);

				Catalog destinationCatalog = new Catalog();
				// Without a destination catalog that loads, no doc types or folders can be listed.
				// The rest of the editor is not rendered, and SessionFolderPath keeps whatever
				// value it had.
				if (!Action.NewCatalogId.HasValue || !destinationCatalog.LoadByPrimaryKey(Action.NewCatalogId.Value))
				{
					RenderNoDetailsMessage(UI, LocalizedResources.SR_WorkflowAction_NoAvailableDocTypesInSystem);
					return;
				}

				// "None" keeps the folder's doc type, or else the document's own.
				List<ListItem> docTypeItems = new List<ListItem>();
				docTypeItems.Add(new ListItem(LocalizedResources.SR_WorkflowAction_None, ""));
				DocTypeCollection docTypes = new DocTypeCollection();
				if (docTypes.LoadByCatalogId(Action.NewCatalogId.Value))
				{
					foreach (DocType docType in docTypes)
					{
						docTypeItems.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));
					}
				}
				DropDownList cbxDocType = RenderDropDown(UI, postBackData, IdNewDocType, LocalizedResources.SR_WorkflowAction_DestinationDocType,
					docTypeItems, GuidToValue(Action.NewDocTypeId), false);
				Action.NewDocTypeId = ParseGuid(cbxDocType.SelectedValue);

				RenderFolderSelector(UI, postBackData, destinationCatalog);
			}

			/// <summary>
			/// The folder path is walked one level at a time: IdAddFolderButton goes down into the
			/// subfolder picked in IdSubFolderDropDown, IdRemoveSubFolderButton goes back up, never
			/// above the catalog's base path. The current path lives in Action.SessionFolderPath,
			/// which the page keeps between requests; SessionFolderSourceString names the catalog
			/// it belongs to, so picking another catalog starts again at that catalog's base path.
			/// </summary>
			private void RenderFolderSelector(Control UI, NameValueCollection postBackData, Catalog catalog)
			{
				string basePath = catalog.CaptureBaseDestinationPath ?? "";
				string catalogValue = catalog.Id.Value.ToString("N");

				// The folder path restarts when the catalog changed or no path is held yet. It
				// starts at the base path, or at the saved folder if that lies under the base
				// path. Example: base C:\Capture with saved folder C:\Capture\Inbox starts at
				// C:\Capture\Inbox, but saved D:\Other starts at C:\Capture.
				if (Action.SessionFolderSourceString != catalogValue || string.IsNullOrEmpty(Action.SessionFolderPath))
				{
					Action.SessionFolderSourceString = catalogValue;
					Action.SessionFolderPath = basePath;
					if (Action.DocumentFolderId.HasValue && Action.UpToDocumentFolderByDocumentFolderId != null &&
						IsFolderUnder(Action.UpToDocumentFolderByDocumentFolderId.DocFolder, basePath))
					{
						Action.SessionFolderPath = Action.UpToDocumentFolderByDocumentFolderId.DocFolder;
					}
				}

				string path = Action.SessionFolderPath;
				if (postBackData != null)
				{
					string subFolder = postBackData[IdSubFolderDropDown];
					// Going down needs the Add button posted and a subfolder under the current
					// path; otherwise the path stays. Example: from C:\Capture, C:\Capture\Inbox
					// is accepted.
					if (postBackData[IdAddFolderButton] != null && !string.IsNullOrEmpty(subFolder) && IsFolderUnder(subFolder, path))
					{
						path = subFolder;
					}
					else if (postBackData[IdRemoveSubFolderButton] != null && !IsSameFolder(path, basePath))
					{
						// Trimming the trailing separator first makes GetDirectoryName drop the
						// last folder rather than just the separator: C:\Capture\Inbox\ becomes
						// C:\Capture.
						path = Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar));
					}
				}
				// The path is written back so the next request and SaveDestinationDetails see the
				// folder shown here.
				Action.SessionFolderPath = path;

				Label lbl = new Label();
				lbl.ID = "label" + IdFolderPathLabel;
				lbl.CssClass = "labelMedium";
				lbl.Text = LocalizedResources.SR_WorkflowAction_FolderPath + "&nbsp;";
				UI.Controls.Add(lbl);

				Label pathLabel = new Label();
				pathLabel.ID = IdFolderPathLabel;
				// The path is HTML-encoded because the label's text is written into the page as
				// markup.
				pathLabel.Text = HttpUtility.HtmlEncode(path);
				UI.Controls.Add(pathLabel);
				GenerateRule(UI);

				List<ListItem> subFolderItems = new List<ListItem>();
				// Each item shows only the last folder name but carries the full path as its
				// value. That full path is what the go-down step compares with IsFolderUnder.
				foreach (string subFolder in DocumentFolderCollection.GetSubFolders(path, DocumentFolder.GetFolderDepth(path)))
				{
					subFolderItems.Add(new ListItem(Path.GetFileName(subFolder), subFolder));
				}
				RenderDropDown(UI, null, IdSubFolderDropDown, LocalizedResources.SR_WorkflowAction_Folder, subFolderItems, null, false);

				Button addFolderButton = new Button();
				addFolderButton.ID = IdAddFolderButton;
				addFolderButton.Text = LocalizedResources.SR_WorkflowAction_AddSubfolder;
				// With no subfolders the Add button is disabled. At the base path Move up is
				// disabled, which matches the check on postback.
				addFolderButton.Enabled = subFolderItems.Count > 0;
				UI.Controls.Add(addFolderButton);

				Button removeSubFolderButton = new Button();
				removeSubFolderButton.ID = IdRemoveSubFolderButton;
				removeSubFolderButton.Text = LocalizedResources.SR_WorkflowAction_MoveUp;
				removeSubFolderButton.Enabled = !IsSameFolder(path, basePath);
				UI.Controls.Add(removeSubFolderButton);
				GenerateRule(UI);
			}

			private static bool IsSameFolder(string folder, string otherFolder)
			{
				// Trailing separators and letter case are ignored, so C:\Capture\ equals
				// c:\capture.
				return string.Equals(folder.TrimEnd(Path.DirectorySeparatorChar), otherFolder.TrimEnd(Path.DirectorySeparatorChar),
					StringComparison.OrdinalIgnoreCase);
			}

			private static bool IsFolderUnder(string folder, string basePath)
			{
				string root = basePath.TrimEnd(Path.DirectorySeparatorChar);
				// Adding the separator keeps a sibling with the same prefix out: C:\Capture2 is
				// not under C:\Capture.
				return IsSameFolder(folder, root) ||
					folder.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
			}

			/// <summary>
			/// Stores the destination; the picked folder gets a DocumentFolder record (and records
			/// for its parents) when it has none yet.
			/// </summary>
			protected void SaveDestinationDetails(Control UI)
			{
				DropDownList cbxCatalog = UI.FindControl(IdNewCatalog) as DropDownList;
				// If a dropdown is not in the control tree, its id is cleared instead of keeping
				// an older value.
				Action.NewCatalogId = cbxCatalog == null ? null : ParseGuid(cbxCatalog.SelectedValue);
				DropDownList cbxDocType = UI.FindControl(IdNewDocType) as DropDownList;
				Action.NewDocTypeId = cbxDocType == null ? null : ParseGuid(cbxDocType.SelectedValue);

				// The folder comes from SessionFolderPath, not from a posted control, so it exists
				// only if RenderFolderSelector ran for this action.
				if (!Action.NewCatalogId.HasValue || string.IsNullOrEmpty(Action.SessionFolderPath))
				{
					throw new Exception(LocalizedResources.SR_WorkflowAction_CannotSaveDocFolderId);
				}

				try
				{
					DocumentFolder folder = new DocumentFolder();
					if (!folder.LoadByFolder(Action.SessionFolderPath))
					{
						// If no record exists for the path, one is created along with records for
						// its parents, so DocumentFolderId always points at a real row.
						folder = DocumentFolder.AddFolderAndParents(Action.SessionFolderPath, null);
					}
					Action.DocumentFolderId = folder.Id.Value;
				}
				catch (Exception ex)
				{
					// Any failure while finding or creating the folder is reported with the same
					// message, with the cause kept as the inner exception.
					throw new Exception(LocalizedResources.SR_WorkflowAction_CannotSaveDocFolderId, ex);
				}
			}

			protected Dictionary<string, string> GetDestinationAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();
				// Each line is added only when its id is set and the related record loads, so the
				// summary can have zero to three entries.
				if (Action.NewCatalogId.HasValue && Action.UpToCatalogByNewCatalogId != null)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_DestinationCatalog, Action.UpToCatalogByNewCatalogId.Name);
				}
				if (Action.NewDocTypeId.HasValue && Action.UpToDocTypeByNewDocTypeId != null)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_DestinationDocType, Action.UpToDocTypeByNewDocTypeId.Name);
				}
				if (Action.DocumentFolderId.HasValue && Action.UpToDocumentFolderByDocumentFolderId != null)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_Folder, Action.UpToDocumentFolderByDocumentFolderId.DocFolder);
				}
				return details;
			}
			#endregion

			#region Copying and Moving
			/// <summary>
			/// Copies or moves the document (a packet's primary document) into the destination
			/// folder, as the destination doc type, else the folder's doc type, else its own. A
			/// document already in that folder with that doc type is not moved again. A missing
			/// document or folder is logged and skipped.
			/// </summary>
			protected void CopyOrMoveDocument(object objectToProcess, WorkflowRule.ObjectType objectType, Dictionary<string, string> parameters, bool move)
			{
				Document doc = WorkflowRule.GetDocumentFromObjectToProcess(objectToProcess, objectType);
				if (doc == null || !doc.Id.HasValue)
				{
					LogHelper.Log(string.Format("Workflow - {0}: no document found for {1}", ActionDescription, objectToProcess), TraceEventType.Warning, "Workflow");
					return;
				}

				DocumentFolder folder = new DocumentFolder();
				if (!Action.DocumentFolderId.HasValue || !folder.LoadByPrimaryKey(Action.DocumentFolderId.Value))
				{
					LogHelper.Log(string.Format("Workflow - {0}: action {1} has no destination folder; document {2} was left in place",
						ActionDescription, Action.Id, doc.Id.Value), TraceEventType.Error, "Workflow");
					return;
				}

				// Example: with NewDocTypeId empty and a folder doc type set, the folder's doc
				// type is used. With both empty, the document keeps its own doc type.
				Guid destinationDocTypeId = Action.NewDocTypeId ?? folder.DocTypeId ?? doc.DocTypeId.Value;
				User actingUser = GetActingUser(parameters, doc);

				if (move)
				{
					// The current folder comes from the document's stored path. That folder is
					// compared with the destination ignoring case and trailing separators.
					string currentFolder = Path.GetDirectoryName(Document.GetDocPathByDocId(doc.Id.Value));
					if (destinationDocTypeId == doc.DocTypeId.Value && IsSameFolder(currentFolder, folder.DocFolder))
					{
						return;
					}

					// The base name of the current major version's file is passed, so the moved
					// document keeps its file name.
					doc.Move(doc.DocTypeId.Value, destinationDocTypeId, folder.DocFolder, doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
						actingUser.Id, new Dictionary<Guid, string>(), actingUser.DomainUserName, null, true, true, true, true);
				}
				else
				{
					doc.Copy(doc.DocTypeId.Value, destinationDocTypeId, folder.DocFolder, actingUser);
				}
			}
			#endregion
		}
	}
}
