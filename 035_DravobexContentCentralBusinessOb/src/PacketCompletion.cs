/*
 * Tracks whether each packet is complete or incomplete, a packet being identified by a packet
 * template and a key field value. When a document's field values change, the static update walks
 * every packet template that includes the document's type and reads the document's key field
 * value. It then deletes, creates or refreshes the matching completion row, depending on whether
 * documents remain in that packet. Save folds a new entity onto an existing row with the same
 * template and key value. The class also builds a SQL join for ordering documents by completion
 * and lazily loads its packet template.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
	public class PacketCompletion : esPacketCompletion
	{
		public enum TypeOfCompletion { Complete, Incomplete }
		
		/// <summary>
		/// A new entity whose template and key value already have a row is loaded onto that row, so
		/// the save updates it instead of adding a second one. The existence check and the save
		/// both run inside the callback handed to WithBucket. PacketTemplateId must be set, since
		/// .Value throws on null.
		/// </summary>
		public override void Save()
		{
			PacketValuePersistence.WithBucket("PacketCompletion", this.PacketTemplateId.Value, null, this.PacketTemplateKeyFieldValue, () =>
			{
				// If new, reload the possibly existing row for the same packet and key value.
				if (this.es.IsAdded)
				{
					// Preserve the assigned CompletionType across the reload.
					var newCompletionType = this.CompletionType;
					Guid? existingPacketCompletionId = PacketValuePersistence.ExistingId(
						"PacketCompletion",
						this.PacketTemplateId.Value,
						null,
						this.PacketTemplateKeyFieldValue,
						null
					);
					if (existingPacketCompletionId.HasValue)
					{
						// Loading replaces the entity's values with the stored row, which
						// overwrites the caller's CompletionType, so the saved value is put back
						// afterwards.
						this.LoadByPrimaryKey(existingPacketCompletionId.Value);
						this.CompletionType = newCompletionType;
					}
				}
				base.Save();
			});
		}

		/// <summary>
		/// Loads an existing or new PacketCompletion from a Packet
		/// </summary>
		/// <param name="packet">The Packet</param>
		/// <returns>True if an existing PacketCompletion was found</returns>
		public bool LoadByPacket(Packet packet)
		{
			// Matches on both template id and key value.
			this.Query.Where(
				this.Query.And(
					this.Query.PacketTemplateId.Equal(packet.PacketTemplateId),
					this.Query.PacketTemplateKeyFieldValue.Equal(packet.PacketTemplateKeyFieldValue)
				)
			);
			return this.Query.Load();
		}

		/// <summary>
		/// Updates the CompletionTypes of PacketCompletions referenced by the field values of a Document.
		/// If a document with DocTypeId is in a packet, the packet gets updated using both field values.
		/// This method is useful if the field values for a Document have changed, so that the old packet needs an update as well as the new.
		/// </summary>
		/// <param name="docTypeId">The DocTypeId of the document</param>
		/// <param name="currentFieldValues">The current field values of the document</param>
		/// <param name="originalFieldValues">The original/past field values of the document</param>
		public static void UpdateCompletionTypeForCurrentAndOriginalValues(Guid docTypeId, Dictionary<Guid, string> currentFieldValues, Dictionary<Guid, string> originalFieldValues)
		{
			// An unknown document type ends the update without changes.
			DocType docType = new DocType();
			if (!docType.LoadByPrimaryKey(docTypeId))
			{
				return;
			}

			// Shared by both passes and keyed by global field id only, which holds because both
			// passes use the same docType.
			var fieldCache = new Dictionary<Guid, DocTypeField>();

			if (currentFieldValues != null && currentFieldValues.Count > 0)
			{
				ProcessFieldValues(docType, currentFieldValues, fieldCache);
			}

			if (originalFieldValues != null && originalFieldValues.Count > 0)
			{
				ProcessFieldValues(docType, originalFieldValues, fieldCache);
			}
		}

		private static void ProcessFieldValues(DocType docType, Dictionary<Guid, string> documentFieldValues, Dictionary<Guid, DocTypeField> fieldCache)
		{
			// Each link ties this document type to one packet template; the template's key field
			// is a global field, which LoadByGlobalField maps to this doc type's own field.
			foreach (PacketTemplateDocType packetTemplateDocType in docType.PacketTemplateDocTypeCollectionByDocTypeId)
			{
				Guid keyDocTypeFieldId = packetTemplateDocType.UpToPacketTemplateByPacketTemplateId.KeyDocTypeFieldId.Value;
				DocTypeField docTypeField = null;

				if (fieldCache.ContainsKey(keyDocTypeFieldId))
				{
					docTypeField = fieldCache[keyDocTypeFieldId];
				}
				else
				{
					docTypeField = new DocTypeField();
					// Templates whose key field this doc type lacks are skipped; misses aren't
					// cached, so they are looked up again on the next pass.
					if (!docTypeField.LoadByGlobalField(docType.Id.Value, keyDocTypeFieldId))
					{
						continue;
					}
					fieldCache[keyDocTypeFieldId] = docTypeField;
				}

				if (documentFieldValues.ContainsKey(docTypeField.Id.Value))
				{
					string fieldValue = documentFieldValues[docTypeField.Id.Value];

					// Empty or missing key values belong to no packet.
					if (!String.IsNullOrEmpty(fieldValue))
					{
						Packet packet = new Packet(packetTemplateDocType.PacketTemplateId.Value, fieldValue);
						PacketCompletion packetCompletion = new PacketCompletion();

						bool existingPacketCompletion = packetCompletion.LoadByPacket(packet);

						
						// With no documents in the packet, an existing completion row is deleted;
						// otherwise the row is created if needed and set from packet.IsComplete.
						// Example: if key A now has zero documents, the pass for A deletes its
						// row, while key B with documents gets Complete or Incomplete.
						if (DocumentCollection.GetCountByPacket(packet) == 0)
						{
							// Packet doesn't exist, delete PacketCompletion
							if (existingPacketCompletion)
							{
								packetCompletion.MarkAsDeleted();
								packetCompletion.Save();
							}
						}
						else
						{
							if (!existingPacketCompletion)
							{
								packetCompletion.AddNew();
								packetCompletion.PacketTemplateId = packet.PacketTemplateId;
								packetCompletion.PacketTemplateKeyFieldValue = packet.PacketTemplateKeyFieldValue;
							}

							packetCompletion.CompletionTypeEnum = packet.IsComplete ? TypeOfCompletion.Complete : TypeOfCompletion.Incomplete;
							packetCompletion.Save();
						}
					}
				}
			}
		}

		/// <summary>
		/// The CompletionType for the PacketCompletion
		/// </summary>
		public TypeOfCompletion CompletionTypeEnum
		{
			// Enum.Parse is case-sensitive and throws when CompletionType is null or not Complete
			// or Incomplete. The setter stores the member name, the same text the bulk SQL update
			// writes.
			get { return ((TypeOfCompletion) Enum.Parse(typeof (TypeOfCompletion), this.CompletionType)); }
			set { this.CompletionType = value.ToString(); }
		}

		public const string OrderByPacketCompletion = "OrderByPacketCompletion";
		public const string ResourcePrefix = "SR_PacketCompletion_";

		public static string GetPacketCompletionJoin(esParameters parms, string packetTemplateIdString)
		{
			return GetPacketCompletionJoin(parms, packetTemplateIdString, new Document().es.Source, "Id");
		}

		public static string GetPacketCompletionJoin(esParameters parms, string packetTemplateIdString, string documentReferenceTableName, string documentReferenceColumnName)
		{
			// Builds a LEFT OUTER JOIN to the DocumentPacketCompletion table on the template id
			// and on the reference column matching DocumentId, so rows without a completion still
			// appear, with nulls. The template id goes in as parameter @packetTemplateIdForOrder,
			// and every call adds that same name to parms. A malformed id string makes the Guid
			// constructor throw FormatException.
			Guid packetTemplateId = new Guid(packetTemplateIdString);
			DocumentPacketCompletion documentPacketCompletion = new DocumentPacketCompletion();
			StringBuilder sql = new StringBuilder();
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] = @packetTemplateIdForOrder", documentPacketCompletion.es.Source, "PacketTemplateId");
			sql.AppendFormat("  AND [{0}].[{1}] = [{2}].[{3}]", documentReferenceTableName, documentReferenceColumnName, documentPacketCompletion.es.Source, "DocumentId");
			parms.Add("packetTemplateIdForOrder", packetTemplateId);
			return sql.ToString();
		}

		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			get
			{
				// Loaded once and cached. Without a PacketTemplateId the getter returns null, and
				// if no row matches, the unloaded PacketTemplate object is still returned.
				// Registering it as pre-save lets ApplyPreSaveKeys copy its Id back.
				if (_UpToPacketTemplateByPacketTemplateId == null)
				{
					if (this.PacketTemplateId != null)
					{
						_UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
						_UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToPacketTemplateByPacketTemplateId", _UpToPacketTemplateByPacketTemplateId);
						_UpToPacketTemplateByPacketTemplateId.Query.Where(_UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
						_UpToPacketTemplateByPacketTemplateId.Query.Load();
					}
				}

				return _UpToPacketTemplateByPacketTemplateId;
			}
			
			set
			{
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");
				

				// Change notification fires only when the reference differs, and assigning null
				// also clears PacketTemplateId.
				bool changed = _UpToPacketTemplateByPacketTemplateId != value;

				if(value == null)
				{
					this.PacketTemplateId = null;
					_UpToPacketTemplateByPacketTemplateId = null;
				}
				else
				{
					this.PacketTemplateId = value.Id;
					_UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", _UpToPacketTemplateByPacketTemplateId);
				}
				if (changed)
				{
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
				}
			}
		}

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
			// Deleted entities keep their key; otherwise the related template's id, possibly
			// assigned by its own save, is copied in.
			if (!this.es.IsDeleted && _UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = _UpToPacketTemplateByPacketTemplateId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		public PacketCompletion()
		{
		}

		public PacketCompletion(DataRow row)
			: base(row)
		{
		}
		#region Protected Properties
		protected override IMetadata Meta
		{
			get { return PacketCompletionMetadata.Meta(); }
		}
		#endregion
		
		private PacketCompletionQuery query;
		protected override esPacketCompletionQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PacketCompletionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public PacketCompletionQuery Query	{	get	{
	if (this.query == null)	{
		this.query = new PacketCompletionQuery();				this.InitQuery(query);
			}			return this.query;
		}
	}
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(PacketCompletionQuery query)
		{
		
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
