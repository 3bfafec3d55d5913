using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.PacketList
{
	/// <summary>
	/// A packet is the set of documents sharing one value of a packet template's key field. This
	/// helper finds a document's key value, passes a packet (template + key document) between
	/// pages, and adds the "view packet" action to the cards of documents whose type belongs to a
	/// packet template.
	/// </summary>
	public static class PacketHelper
	{
		public const string Key_PacketTemplateId = "_packetTemplateId";
		public const string Key_PacketDocumentId = "_packetDocumentId";
		public const string Key_IsPacketSearch = "__isPacketSearch";
		public const string Key_PageNumber = "__pageNumber";

		private const string ContentCardIdPrefix = "card_";

		/// <summary>
		/// The document's value of the packet key field (a global field, found on the document type
		/// as its local field); null when the type has no such field.
		/// </summary>
		public static string GetKeyFieldValueForPacketKeyFieldAndDocument(Guid docTypeId, Guid keyDocTypeFieldId, Document document)
		{
			DocTypeField docTypeField = new DocTypeField();
			if (!docTypeField.LoadByGlobalField(docTypeId, keyDocTypeFieldId))
			{
				return null;
			}

			return document.GetFieldData(docTypeField.Id.Value);
		}

		/// <summary>
		/// The packet named by the data (packet template and a document of the packet, whose key
		/// value selects it); null when either is missing or has no key value.
		/// </summary>
		public static Packet GetPacketFromFormData(this NameValueCollection formData, out int pageNumber, out bool isPacketSearch)
		{
			pageNumber = KeyValueUtility.GetIntFromCollectionByKey(formData, Key_PageNumber) ?? 0;
			isPacketSearch = KeyValueUtility.GetBoolFromCollectionByKey(formData, Key_IsPacketSearch) ?? false;

			Guid? packetTemplateId = KeyValueUtility.GetGuidFromCollectionByKey(formData, Key_PacketTemplateId);
			Guid? documentId = KeyValueUtility.GetGuidFromCollectionByKey(formData, Key_PacketDocumentId);
			if (!packetTemplateId.HasValue || !documentId.HasValue)
			{
				return null;
			}

			PacketTemplate packetTemplate = new PacketTemplate();
			Document document = new Document();
			if (!packetTemplate.LoadByPrimaryKey(packetTemplateId.Value) || !packetTemplate.KeyDocTypeFieldId.HasValue
				|| !document.LoadByPrimaryKey(documentId.Value) || !document.DocTypeId.HasValue)
			{
				return null;
			}

			string keyFieldValue = GetKeyFieldValueForPacketKeyFieldAndDocument(document.DocTypeId.Value, packetTemplate.KeyDocTypeFieldId.Value, document);
			return string.IsNullOrEmpty(keyFieldValue) ? null : new Packet(packetTemplateId.Value, keyFieldValue);
		}

		public static string GetQueryStringForPacketTemplateAndPacketDocumentId(Guid packetTemplateId, Guid documentId)
		{
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add(Key_PacketTemplateId, packetTemplateId.ToString());
			nvc.Add(Key_PacketDocumentId, documentId.ToString());
			return KeyValueUtility.GetUrlEncodedQueryString(nvc);
		}

		public static string GetQueryStringForPacketDocumentId(Guid documentId)
		{
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add(Key_PacketDocumentId, documentId.ToString());
			return KeyValueUtility.GetUrlEncodedQueryString(nvc);
		}

		/// <summary>
		/// The document types of the documents, loaded together (in batches of 1000), by id.
		/// </summary>
		public static Dictionary<Guid, DocType> BuildDocTypeByIdMap(IEnumerable<Document> documents)
		{
			Dictionary<Guid, DocType> map = new Dictionary<Guid, DocType>();
			if (documents == null)
			{
				return map;
			}

			List<Guid> docTypeIds = documents.Where(d => d != null && d.DocTypeId.HasValue).Select(d => d.DocTypeId.Value).Distinct().ToList();
			for (int i = 0; i < docTypeIds.Count; i += 1000)
			{
				string[] batch = docTypeIds.Skip(i).Take(1000).Select(id => id.ToString()).ToArray();
				DocTypeCollection docTypes = new DocTypeCollection();
				docTypes.Query.Where(docTypes.Query.Id.In(batch));
				if (!docTypes.Query.Load())
				{
					continue;
				}

				foreach (DocType docType in docTypes)
				{
					map[docType.Id.Value] = docType;
				}
			}

			return map;
		}

		/// <summary>
		/// Adds the "view packet" action when the document's type belongs to a packet template. The
		/// card's id names its content item (see ComponentHelper.GetContentCardIdForGuid), which
		/// the ViewPacket action resolves to the document.
		/// </summary>
		public static void AddViewPacketDynamicActionToCard(ContentCard card, Document document, DocType docType = null)
		{
			if (card == null || document == null || !document.DocTypeId.HasValue)
			{
				return;
			}

			if (docType == null)
			{
				docType = document.UpToDocTypeByDocTypeId;
			}

			if (docType == null || docType.PacketTemplateDocTypeCollectionByDocTypeId.Count == 0)
			{
				return;
			}

			Guid contentItemId;
			if (card.ID == null || !card.ID.StartsWith(ContentCardIdPrefix, StringComparison.Ordinal)
				|| !Guid.TryParse(card.ID.Substring(ContentCardIdPrefix.Length), out contentItemId))
			{
				return;
			}

			string onClickScript = Core.Ajax_GetLoadActionBoxUserControlString("~/Action/ViewPacket.ascx", KeyValueUtility.GetFormDataForContentItemId(contentItemId));
			card.AddDynamicAction(new ContentCardAction("~/images/md/icons/action_packet.svg", Properties.Resources.md_ContentCard_Action_ViewPacket, onClickScript));
		}
	}
}
