/*
 * Feeds an on-demand combo box with the subfolders of one parent folder, shown by their last path
 * segment and valued by folder id. The parent's DocFolder path and FolderDepth drive both the full
 * and the paged subfolder loaders. The JavaScript-array path chooses between them per request,
 * while the XML path is always paged and filtered. Display text for a stored id is read back by
 * primary key.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml;
using static Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
	public class OnDemandComboBoxDocumentFolderDataSource : IOnDemandComboBoxDataSource
	{
		private DocumentFolder _parentFolder;

		public OnDemandComboBoxDocumentFolderDataSource(DocumentFolder parentFolder)
		{
			_parentFolder = parentFolder;
		}

		public string GetNextRowsAsJavascriptStringArray(int pageNumber, int pageSize, bool isOnDemand, bool isMultiSelect, OnDemandComboBoxValue filter, _ODCB_FilterStyle filterStyle = _ODCB_FilterStyle.Contains)
		{
			string javascriptStringArray = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();

			DocumentFolderCollection documentFolderCollection = new DocumentFolderCollection();

			// Only an on-demand, single-select request with non-empty typed text gets the paged,
			// filtered query; every other case loads all subfolders without paging.
			if (isOnDemand && !isMultiSelect && filter != null && !string.IsNullOrEmpty(filter.DisplayText))
			{
				documentFolderCollection = GetSubFoldersPaged(pageNumber, pageSize, filter.DisplayText);
			}
			else
			{
				documentFolderCollection = GetSubFolders();
			}



			foreach (DocumentFolder documentFolder in documentFolderCollection)
			{
				OnDemandComboBoxUtility.AddJavascriptArray2dListItem(ref javascriptStringArray, new OnDemandComboBoxValue(GetDeepestFolderNameFromFolder(documentFolder.DocFolder), documentFolder.Id.Value.ToString()));
			}

			return javascriptStringArray;
		}

		public XmlDocument GenerateAndReturnXmlFromData(NameValueCollection formData, int pageNumber, int pageSize, bool isMultiSelect, string filterDisplay, _ODCB_FilterStyle filterStyle = _ODCB_FilterStyle.Contains)
		{
			// Unlike the array path, this always pages and applies filterDisplay, whatever the
			// select mode.
			DocumentFolderCollection documentFolderCollection = GetSubFoldersPaged(pageNumber, pageSize, filterDisplay);

			XmlNode body;
			// The utility returns the document and hands back the node that items are appended to
			// through the ref parameters.
			XmlDocument xmlDocumentForListItems = OnDemandComboBoxUtility.GetNewXmlDocumentForListItems(formData, out body);

			foreach (DocumentFolder documentFolder in documentFolderCollection)
			{
				OnDemandComboBoxUtility.AddXmlDocument2dListItem(ref xmlDocumentForListItems, ref body, new OnDemandComboBoxValue(GetDeepestFolderNameFromFolder(documentFolder.DocFolder), documentFolder.Id.Value.ToString()));
			}

			return xmlDocumentForListItems;
		}

		public string GetDisplayTextFromValue(string value)
		{
			Guid guid;

			// Returns null for a non-GUID value or a folder that fails to load by primary key.
			if (Guid.TryParse(value, out guid))
			{
				DocumentFolder documentFolder = new DocumentFolder();

				if (documentFolder.LoadByPrimaryKey(guid))
				{
					return GetDeepestFolderNameFromFolder(documentFolder.DocFolder);
				}
			}
			return null;
		}

		public int GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
		{
			// Always -1, so no selected position is reported.
			return -1;
		}

		public void DataBind()
		{
		}

		private string GetDeepestFolderNameFromFolder(string folder)
		{
			// Drops empty segments, so "Docs\Team\Reports\" with a backslash separator yields
			// "Reports"; a path of only separators leaves nothing and Last throws.
			return folder.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Last();
		}

		private DocumentFolderCollection GetSubFolders()
		{
			// FolderDepth must have a value, because .Value on a null nullable throws
			// InvalidOperationException.
			DocumentFolderCollection documentFolderCollection = DocumentFolderCollection.GetSubFolderEntities(_parentFolder.DocFolder, _parentFolder.FolderDepth.Value, false);

			return documentFolderCollection;
		}

		private DocumentFolderCollection GetSubFoldersPaged(int pageNumber, int pageSize, string filterText = null)
		{
			// The combo box's page index is passed plus one, so page 0 is requested as page 1; a
			// null filterText is handed on unchanged.
			DocumentFolderCollection documentFolderCollection = DocumentFolderCollection.GetSubFolderEntitiesPaged(_parentFolder.DocFolder, _parentFolder.FolderDepth.Value, 1 + pageNumber, pageSize, filterText);

			return documentFolderCollection;
		}

		public bool IsTwoDimensional => true;
	}
}
