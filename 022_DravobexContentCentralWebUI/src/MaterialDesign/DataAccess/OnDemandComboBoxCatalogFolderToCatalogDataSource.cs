/*
 * Feeds an on-demand combo box with the folder links of one catalog, showing each link's last
 * folder segment and using the link id as the value. Every call returns the whole link collection
 * of the catalog given to the constructor. Display text is looked up again by primary key, and the
 * XML path is not supported.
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
	public class OnDemandComboBoxCatalogFolderToCatalogDataSource : IOnDemandComboBoxDataSource
	{
		private Catalog _catalog;
		public OnDemandComboBoxCatalogFolderToCatalogDataSource(Catalog catalog)
		{
			_catalog = catalog;
		}

		public string GetNextRowsAsJavascriptStringArray(int pageNumber, int pageSize, bool isOnDemand, bool isMultiSelect, OnDemandComboBoxValue filter, _ODCB_FilterStyle filterStyle = _ODCB_FilterStyle.Contains)
		{
			string javascriptStringArray = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();

			// Paging, filter and select-mode arguments are ignored; the list is always every
			// folder link of the catalog.
			foreach (CatalogFolderToCatalog catalogFolderToCatalog in _catalog.CatalogFolderToCatalogCollectionByCatalogId)
			{
				OnDemandComboBoxUtility.AddJavascriptArray2dListItem(ref javascriptStringArray, new OnDemandComboBoxValue(GetDeepestFolderNameFromFolder(catalogFolderToCatalog.Folder), catalogFolderToCatalog.Id.Value.ToString()));
			}

			return javascriptStringArray;
		}

		public XmlDocument GenerateAndReturnXmlFromData(NameValueCollection formData, int pageNumber, int pageSize, bool isMultiSelect, string filterDisplay, _ODCB_FilterStyle filterStyle = _ODCB_FilterStyle.Contains)
		{
			// This source only fills the list through the JavaScript array path.
			throw new NotSupportedException();
		}

		public string GetDisplayTextFromValue(string value)
		{
			Guid guid;

			// A value that is not a GUID, or whose record fails to load, yields null.
			if (Guid.TryParse(value, out guid))
			{
				CatalogFolderToCatalog catalogFolderToCatalog = new CatalogFolderToCatalog();

				if (catalogFolderToCatalog.LoadByPrimaryKey(guid))
				{
					return GetDeepestFolderNameFromFolder(catalogFolderToCatalog.Folder);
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
			// Empty segments are dropped, so with a backslash separator "Docs\Team\Reports\" gives
			// "Reports"; a folder made only of separators leaves nothing and Last throws.
			return folder.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Last();
		}

		public bool IsTwoDimensional => true;
	}
}
