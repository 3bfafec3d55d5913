/*
 * Holds one packet as a template Guid plus the text of its key field, and derives everything else
 * from the template on demand. The name, key-field name and completion checks all go through
 * PacketTemplate, loading a new template object from storage on every access. CompletionStatus
 * turns the list of missing document types into a localized message.
 */
using System;
namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// A Packet represents actual data (film) within ContentCentral. It represents a FilmCaddy for 35mm film
    /// or a Case for microfiche.
    /// </summary>
    public class Packet
    {
        public Packet(Guid PacketTemplateId, string PacketTemplateKeyFieldValue)
        {
            // Null and empty key values are rejected at construction with a general Exception.
            if (string.IsNullOrEmpty(PacketTemplateKeyFieldValue))
                throw new Exception("A packet must contain a valid key-field value.");

            this.PacketTemplateId = PacketTemplateId;
            this.packetTemplateKeyFieldValue = PacketTemplateKeyFieldValue;
        }

        /// <summary>
        /// The FilmCaddy Type or Case Type used for this Packet.
        /// </summary>
        public Guid PacketTemplateId
        {
            get { return packetTemplateId; }
            set { packetTemplateId = value; }
        }

        /// <summary>
        /// The displayable text representation of the key field for this
        /// packet... it is usually a string of numerics but sometimes has
        /// non-numeric characters.
        /// </summary>
        public string PacketTemplateKeyFieldValue
        {
            get { return packetTemplateKeyFieldValue; }
            set { packetTemplateKeyFieldValue = value; }
        }

        public string PacketTemplateName
        {
            get
            {
                return UpToPacketTemplateByPacketTemplateId.Name;
            }
        }

        public string PacketTemplateKeyFieldName
        {
            get
            {
                // Loads the template, follows it to its key DocTypeField and reads that field's
                // DisplayName.
                return UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.DisplayName;
            }
        }
        public PacketTemplate UpToPacketTemplateByPacketTemplateId
        {
            get
            {
                // Builds and loads a new PacketTemplate on each get, so every read of the name
                // properties goes back to storage.
                PacketTemplate packetTemplate = new PacketTemplate();
                packetTemplate.LoadByPrimaryKey(this.packetTemplateId);
                return packetTemplate;
            }
        }

        public bool IsComplete
        {
            get
            {
                return PacketTemplate.PacketIsComplete(this);
            }
        }

        public string CompletionStatus
        {
            get
            {
                string completionStatus = "";
                if (this.IsComplete)
                {
                    completionStatus = ResourceFiles.LocalizedResources.SR_Packet_CompletionStatus_Complete;
                }
                else
                {
                    // Collects entries as "CatalogName::DocTypeName" separated by ", ". For
                    // example, two missing types give "A::X, B::Y".
                    string missingDocTypesListedNameStringBuilder = "";
                    DocTypeCollection missingDocTypes = new DocTypeCollection();
                    missingDocTypes.LoadMissingDocTypesByPacket(this);
                    foreach(DocType docType in missingDocTypes)
                    {
                        // The separator goes in only after something has been appended, so the
                        // list never starts with a comma.
                        if(!String.IsNullOrEmpty(missingDocTypesListedNameStringBuilder))
                        {
                            missingDocTypesListedNameStringBuilder += ", ";
                        }
                        missingDocTypesListedNameStringBuilder += docType.UpToCatalogByCatalogId.Name +"::"+ docType.Name;
                    }
                    // The localized incomplete text is used as a format string, with the joined
                    // list as its only argument.
                    completionStatus = ResourceFiles.LocalizedResources.SR_Packet_CompletionStatus_Incomplete;
                    completionStatus = String.Format(completionStatus, missingDocTypesListedNameStringBuilder);
                }
                return completionStatus;
            }
        }

        /// <summary>
        /// Delegates to PacketTemplate using only the template Id, so the key-field value plays no
        /// part.
        /// </summary>
        public bool HasDocType(Guid docTypeId)
        {
            return PacketTemplate.HasDocType(this.PacketTemplateId, docTypeId);
        }

        private Guid packetTemplateId;
        private string packetTemplateKeyFieldValue;
    }
}
