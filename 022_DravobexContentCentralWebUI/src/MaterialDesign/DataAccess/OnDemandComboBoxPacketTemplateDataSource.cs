/*
 * Feeds an on-demand combo box with the enabled packet templates the current user can reach
 * through the AllowDocSearch permission, showing the name and using the id as value. With a
 * document id, the full list is restricted to templates loaded for that document. Typed text
 * switches to a name search in starts-with or contains mode. Display text for a value comes from
 * filtering the full list on Id, and the XML path is not supported.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using static Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
	public class OnDemandComboBoxPacketTemplateDataSource : IOnDemandComboBoxDataSource
	{
		/// <summary>
		/// Both are fixed by the constructor and read by every loader call.
		/// </summary>
		private Guid _currentUserId { get; set; }
		private Guid? _documentId { get; set; }

		public OnDemandComboBoxPacketTemplateDataSource(Guid currentUserId, Guid? documentId = null)
		{
			_currentUserId = currentUserId;
			_documentId = documentId;
		}

		private PacketTemplateCollection GetCompleteCollection()
		{
			PacketTemplateCollection packetTemplateCollection = new PacketTemplateCollection();
			// With a document id, templates are loaded for that document; without one, the
			// doc-type-optional loader is given null.
			if (_documentId != null)
				packetTemplateCollection.LoadEnabledByUserAndPermissionAndDocument(_currentUserId, "AllowDocSearch", _documentId.Value);
			else
				packetTemplateCollection.LoadEnabledByUserAndPermissionAndOptionalDocType(_currentUserId, "AllowDocSearch", null);

			return packetTemplateCollection;
		}

		public string GetNextRowsAsJavascriptStringArray(int pageNumber, int pageSize, bool isOnDemand, bool isMultiSelect, OnDemandComboBoxValue filter, _ODCB_FilterStyle filterStyle = _ODCB_FilterStyle.Contains)
		{
			string javascriptStringArray = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();

			PacketTemplateCollection packetTemplateCollection = new PacketTemplateCollection();

			// Only an on-demand, single-select request with non-empty typed text runs the name
			// search; otherwise the full list is used, and paging arguments are ignored either
			// way.
			if (isOnDemand && !isMultiSelect && filter != null && !string.IsNullOrEmpty(filter.DisplayText))
			{
				packetTemplateCollection = GetFilteredDataCollectionFromDisplayText(filter.DisplayText, filterStyle);
			}
			else
			{
				packetTemplateCollection = GetCompleteCollection();
			}



			foreach (PacketTemplate packetTemplate in packetTemplateCollection)
			{
				OnDemandComboBoxUtility.AddJavascriptArray2dListItem(ref javascriptStringArray, new OnDemandComboBoxValue(packetTemplate.Name, packetTemplate.Id.Value.ToString()));
			}

			return javascriptStringArray;
		}

		public XmlDocument GenerateAndReturnXmlFromData(NameValueCollection formData, int pageNumber, int pageSize, bool isMultiSelect, string filterDisplay, _ODCB_FilterStyle filterStyle)
		{
			throw new NotSupportedException();
		}

		public string GetDisplayTextFromValue(string value)
		{
			// Takes the first row left after filtering the full list on Id; an empty or null
			// result yields null.
			PacketTemplateCollection packetTemplateCollection = GetFilteredDataCollectionFromValue(value);

			if (packetTemplateCollection != null && packetTemplateCollection.Count > 0)
			{
				return packetTemplateCollection[0].Name;
			}
			return null;
		}

		public int GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
		{
			return -1;
		}

		public void DataBind()
		{
		}

		public PacketTemplateCollection GetFilteredDataCollectionFromDisplayText(string displayText, _ODCB_FilterStyle filterStyle)
		{
			// Empty text returns null before any query.
			if (string.IsNullOrEmpty(displayText))
			{
				return null;
			}

			PacketTemplateCollection packetTemplateCollection = new PacketTemplateCollection();

			// The same loader serves both modes: StartsWith passes the text as the fourth
			// argument, anything else passes it as the third. A false result from the loader makes
			// the method return null.
			if (filterStyle == _ODCB_FilterStyle.StartsWith) //startswith
			{
				if (!packetTemplateCollection.LoadEnabledByUserAndPermissionAndStartsWithOrContainsName(_currentUserId, "AllowDocSearch", null, displayText))
					return null;
			}
			else //contains
			{
				if (!packetTemplateCollection.LoadEnabledByUserAndPermissionAndStartsWithOrContainsName(_currentUserId, "AllowDocSearch", displayText, null))
					return null;
			}

			return packetTemplateCollection;
		}

		public PacketTemplateCollection GetFilteredDataCollectionFromValue(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return null;
			}

			PacketTemplateCollection packetTemplateCollection = GetCompleteCollection();

			// An empty list means there is nothing to filter, so null is returned.
			if (packetTemplateCollection == null || packetTemplateCollection.Count == 0)
			{
				return null;
			}

			// Single quotes are doubled so a value such as a'b becomes the literal 'a''b' in the
			// expression Id = 'a''b'.
			packetTemplateCollection.Filter = string.Format("{0} = '{1}'", "Id", value.Replace("'", "''"));

			return packetTemplateCollection;
		}

		/// <summary>
		/// Each item has both display text and a value.
		/// </summary>
		public bool IsTwoDimensional => true;
	}
}
