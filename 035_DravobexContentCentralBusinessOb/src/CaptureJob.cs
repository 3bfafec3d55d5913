/*
 * Wraps one capture-job row from the EntitySpaces base class and keeps its input source,
 * descriptor type and processing type consistent. Each Set*Atomic method first clears the
 * source-specific columns, then writes the caller's values, then passes the shared columns to
 * SetCommonAtomic, which validates the combination before writing them. Enum-typed properties
 * convert to and from string columns, and the email password is encrypted on write and decrypted
 * on read. The class also builds a SHA-256 fingerprint of the mailbox settings and creates Chilkat
 * or OAuth2 mail clients, and its lazily loaded associations feed the EntitySpaces pre-save and
 * post-save key steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Marked Serializable. The association properties below carry XmlIgnore, so XML serialization
    /// covers the row's own columns and not the related objects loaded on demand.
    /// </summary>
    [Serializable]
    public class CaptureJob : esCaptureJob
    {
        /// <summary>
        /// The EmailServerPassword getter and setter both pass this pass phrase, together with
        /// initVector, to QuickDecrypt and QuickEncrypt. Stored passwords were encrypted with these
        /// values, so changing either one leaves the getter unable to recover values already in the
        /// column.
        /// </summary>
        const string passPhrase = "PASS_PHRASE_PLACEHOLDER";
        /// <summary>
        /// Initialization vector paired with passPhrase. It must stay the same as the value used
        /// when existing passwords were encrypted.
        /// </summary>
        const string initVector = "IV-PLACEHOLDER16";

        /// <summary>
        /// Cache for the child input-item collection. It is null until the
        /// CaptureJobInputItemCollectionByCaptureJobId getter first builds it, and it goes back to
        /// null when null is assigned to that property.
        /// </summary>
        private CaptureJobInputItemCollection
            _CaptureJobInputItemCollectionByCaptureJobId;
        /// <summary>
        /// Cache for the single-page image items. ApplyPostSaveKeys reads this field directly, so
        /// children that were never loaded through the property are not touched after a save.
        /// </summary>
        private CaptureJobSinglePageImageItemCollection
            _CaptureJobSinglePageImageItemCollectionByCaptureJobId;
        
        #region Template Methods

        /// <summary>
        /// Prepares a new job with defaults that pass validation: Folder input, no descriptor,
        /// Image processing, disabled, Priority 3.
        /// </summary>
        public override void AddNew()
        {
            // The base call prepares the new row first; the assignments below then fill it with
            // defaults.
            base.AddNew();
            // A new job gets Guid.Empty rather than null. Every Set*Atomic method keeps the
            // existing DocTypeId when passed null, so a job set up that way still holds
            // Guid.Empty.
            DocTypeId = Guid.Empty;
            // This matches the value the Priority getter reports for a null column and the value
            // SetFolderAtomic and SetEmailAtomic assign. Database jobs use 1 instead.
            Priority = 3;
            DisableXmlOdbcLookup = false;
            DisableXmlWorkflowProcessing = false;
            RejectXmlCatalogOrDocTypeMismatch = false;
            // Clears the email and folder columns before SetCommonAtomic writes the shared ones.
            // Every Set*Atomic method uses this same order.
            SetSourceSpecificPropertiesToDefault();
            // SetCommonAtomic accepts Folder input with descriptor None and Image processing, so
            // this call does not throw. The new job starts with an empty name and description,
            // disabled, and without subfolder processing.
            SetCommonAtomic("", "", CaptureInputSource.Folder,
                CaptureDescriptorType.None, CaptureProcessingType.Image, false,
                false, false);
        }

        /// <summary>
        /// Loads the database-sourced QCard image job for a document type. The criteria are the
        /// same combination IsDatabaseQCardCaptureJob tests. Enums are compared by their ToString
        /// names, which are the strings the enum setters store. The method returns what Query.Load
        /// returns, which is true when a row matched.
        /// </summary>
        public bool LoadDatabaseQCardCaptureJob(Guid docTypeId)
        {
            // Reading Query creates and initialises the cached query field if it does not exist
            // yet. The OrderBy call that follows uses that field directly and relies on this
            // having happened.
            this.Query.Where(
                Query.DocTypeId.Equal(docTypeId),
                Query.DescriptorType.
                    Equal(CaptureDescriptorType.QCard.ToString()),
                Query.InputSource.Equal(
                    CaptureInputSource.Database.ToString()),
                Query.ProcessingType.Equal(
                    CaptureProcessingType.Image.ToString()));
            // Sorts by Priority, then Id, both ascending. A Priority 1 job comes before a Priority
            // 3 job, and jobs with equal priority fall back to Id order.
            this.query.OrderBy(this.Query.Priority.Ascending,
                this.Query.Id.Ascending);
            return this.Query.Load();
        }

        /// <summary>
        /// Electronic variant: descriptor None with Electronic processing from a database source,
        /// in the same priority-then-Id order. The criteria mirror IsDatabaseElectronicCaptureJob.
        /// </summary>
        public bool LoadDatabaseElectronicCaptureJob(Guid docTypeId)
        {
            this.Query.Where(
                Query.DocTypeId.Equal(docTypeId),
                Query.DescriptorType.
                    Equal(CaptureDescriptorType.None.ToString()),
                Query.InputSource.Equal(
                    CaptureInputSource.Database.ToString()),
                Query.ProcessingType.Equal(
                    CaptureProcessingType.Electronic.ToString()));
            this.query.OrderBy(this.Query.Priority.Ascending,
                this.Query.Id.Ascending);
            return this.Query.Load();
        }

        /// <summary>
        /// Zonal variant, mirroring IsDatabaseZonalCaptureJob. It differs from the QCard query only
        /// in the descriptor value.
        /// </summary>
        public bool LoadDatabaseZonalCaptureJob(Guid docTypeId)
        {
            this.Query.Where(
                Query.DocTypeId.Equal(docTypeId),
                Query.DescriptorType.
                    Equal(CaptureDescriptorType.Zonal.ToString()),
                Query.InputSource.Equal(
                    CaptureInputSource.Database.ToString()),
                Query.ProcessingType.Equal(
                    CaptureProcessingType.Image.ToString()));
            this.query.OrderBy(this.Query.Priority.Ascending,
                this.Query.Id.Ascending);
            return this.Query.Load();
        }

        /// <summary>
        /// True only when descriptor QCard, input Database and processing Image all hold together.
        /// DescriptorTypeEnum and InputSourceEnum use Enum.Parse, so a null or unrecognised stored
        /// string throws here instead of returning false.
        /// </summary>
        public bool IsDatabaseQCardCaptureJob
        {
            get
            {
                if ((this.DescriptorTypeEnum == CaptureDescriptorType.QCard) &&
                    (this.InputSourceEnum == CaptureInputSource.Database) &&
                    (this.ProcessingTypeEnum == CaptureProcessingType.Image))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same test for descriptor None with Electronic processing. A null ProcessingType yields a
        /// null enum, which compares unequal and gives false.
        /// </summary>
        public bool IsDatabaseElectronicCaptureJob
        {
            get
            {
                if ((this.DescriptorTypeEnum == CaptureDescriptorType.None) &&
                    (this.InputSourceEnum == CaptureInputSource.Database) &&
                    (this.ProcessingTypeEnum ==
                     CaptureProcessingType.Electronic))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same test for the Zonal descriptor with Image processing, under the same parse rules and
        /// exceptions as the two properties above.
        /// </summary>
        public bool IsDatabaseZonalCaptureJob
        {
            get
            {
                if ((this.DescriptorTypeEnum == CaptureDescriptorType.Zonal) &&
                    (this.InputSourceEnum == CaptureInputSource.Database) &&
                    (this.ProcessingTypeEnum == CaptureProcessingType.Image))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Normalises folder paths on write; the getter returns the stored value unchanged.
        /// </summary>
        public override string Folder
        {
            get
            {
                return base.Folder;
            }
            set
            {
                // Null, empty and whitespace-only input are all stored as null, so the column
                // never holds a blank path.
                if (value == null)
                {
                    base.Folder = null;
                    return;
                }

                string trimmedString = value.Trim();

                if (trimmedString.Length < 1)
                {
                    base.Folder = null;
                    return;
                }

                // Appends the platform directory separator when it is missing. On Windows, "
                // C:\Scans  " becomes "C:\Scans\" and "C:\Scans\" stays as it is. On Unix-like
                // systems the separator checked and added is '/'.
                if (!trimmedString.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), StringComparison.InvariantCulture))
                {
                    trimmedString += System.IO.Path.DirectorySeparatorChar;
                }

                base.Folder = trimmedString;
            }
        }

        /// <summary>
        /// The getter reports a null column as 3. The setter stores null as given, so the column
        /// can still be null while the getter reports 3.
        /// </summary>
        public override int? Priority
        {
            get { return base.Priority ?? 3; }
            set { base.Priority = value; }
        }

        /// <summary>
        /// The column holds ciphertext. The setter encrypts with QuickEncrypt and the getter
        /// decrypts, so anyone reading through this property sees plain text. Code that needs the
        /// stored form reads base.EmailServerPassword, as GetEmailCheckConfigurationFingerprint
        /// does.
        /// </summary>
        public override String EmailServerPassword
        {
            get
            {
                return  Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickDecrypt(base.EmailServerPassword, passPhrase, initVector);
            }
            set 
            {
                base.EmailServerPassword = Dravobex.NetExt.Security.Cryptography.RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector);
            }
        }

        #endregion

        #region Enum Properties

        /// <summary>
        /// Parses the InputSource column ignoring case, so "folder" and "Folder" both give
        /// CaptureInputSource.Folder. Enum.Parse throws on a null or unknown string, and unlike the
        /// email enum properties there is no default. The setter stores the enum name.
        /// </summary>
        public CaptureInputSource InputSourceEnum
        {
            get
            {
                return (CaptureInputSource)Enum.Parse(
                    typeof(CaptureInputSource), this.InputSource, true);
            }
            set
            {
                this.InputSource = value.ToString();
            }
        }

        /// <summary>
        /// Parses the DescriptorType column with the same rules as InputSourceEnum, including the
        /// exception on a null or unknown value.
        /// </summary>
        public CaptureDescriptorType DescriptorTypeEnum
        {
            get
            {
                return (CaptureDescriptorType)Enum.Parse(
                    typeof(CaptureDescriptorType), 
                    this.DescriptorType, true);
            }
            set
            {
                this.DescriptorType = value.ToString();
            }
        }

        /// <summary>
        /// Nullable because Xml descriptors must carry no processing type. Null maps to a null
        /// column in both directions; any other string is parsed ignoring case and throws if
        /// unknown.
        /// </summary>
        public CaptureProcessingType? ProcessingTypeEnum
        {
            get
            {
                if (this.ProcessingType == null)
                    return null;

                return (CaptureProcessingType)Enum.Parse(
                    typeof(CaptureProcessingType), 
                    this.ProcessingType, true);
            }
            set
            {
                if (value == null)
                {
                    this.ProcessingType = null;
                }
                else
                {
                    this.ProcessingType = value.ToString();
                }
            }
        }

        /// <summary>
        /// Any parse failure, including a null or unrecognised column, reads as POP3.
        /// GetEmailCheckConfigurationFingerprint depends on this: only a value that parses to
        /// OAuth2 adds the OAuth settings to the fingerprint.
        /// </summary>
        public EmailServerType EmailServerTypeEnum
        {
            get
            {
                try
                {
                    return (EmailServerType)Enum.Parse(typeof(EmailServerType), this.EmailServerType, true);
                }
                catch
                {
                    return BusinessObjects.EmailServerType.POP3;
                }
            }
            set
            {
                this.EmailServerType = value.ToString();
            }
        }

        /// <summary>
        /// An unparseable or null value reads as None. The Chilkat factory methods enable SSL only
        /// for SslTls, so this value leaves SSL off.
        /// </summary>
        public EmailEncryptionType EmailServerEncryptionEnum
        {
            get
            {
                try
                {
                    return (EmailEncryptionType)Enum.Parse(typeof(EmailEncryptionType), this.EmailServerEncryption, true);
                }
                catch
                {
                    return EmailEncryptionType.None;
                }
            }
            set
            {
                this.EmailServerEncryption = value.ToString();
            }
        }

        /// <summary>
        /// Unparseable values read as Html, while SetSourceSpecificPropertiesToDefault writes
        /// PlainText. A reset row and a row holding a bad value therefore report different formats.
        /// </summary>
        public EmailBodyFormat EmailBodyPreferredFormatEnum
        {
            get
            {
                try
                {
                    return (EmailBodyFormat)Enum.Parse(typeof(EmailBodyFormat), this.EmailBodyPreferredFormat, true);
                }
                catch
                {
                    return EmailBodyFormat.Html;
                }
            }
            set
            {
                this.EmailBodyPreferredFormat = value.ToString();
            }
        }

        #endregion

        #region Set Methods

        /// <summary>
        /// Clears the email and folder columns listed below, so switching a job to another source
        /// does not carry over those values. Each Set*Atomic method calls this first and then
        /// writes only the columns its own source uses.
        /// </summary>
        private void SetSourceSpecificPropertiesToDefault()
        {
            // Database
            // ------------
            // <none>

            // Email
            // -----
            this.EmailServerEncryptionEnum = EmailEncryptionType.None;
            this.EmailServerHostName = "";
            // Goes through the encrypting setter, so the column receives whatever QuickEncrypt
            // returns for an empty string.
            this.EmailServerPassword = "";
            this.EmailServerPop3UseSpa = false;
            // Port 0 rather than null. The Chilkat factory methods read EmailServerPort.Value,
            // which succeeds on 0 and throws on null.
            this.EmailServerPort = 0;
            this.EmailServerUsername = "";
            this.EmailCaptureMessage = false;
            this.EmailCaptureMessageAndAttachments = false;
            this.EmailBodyPreferredFormatEnum = EmailBodyFormat.PlainText;
            // Null field ids detach the email parts from document type fields. The matching UpTo
            // association getters do not run a query while their id is null.
            this.EmailBodyDocTypeFieldId = null;
            this.EmailCcAddressDocTypeFieldId = null;
            this.EmailCcDocTypeFieldId = null;
            this.EmailCcNameDocTypeFieldId = null;
            this.EmailDateTimeDocTypeFieldId = null;
            this.EmailFromAddressDocTypeFieldId = null;
            this.EmailFromDocTypeFieldId = null;
            this.EmailFromNameDocTypeFieldId = null;
            this.EmailSubjectDocTypeFieldId = null;
            this.EmailToAddressDocTypeFieldId = null;
            this.EmailToDocTypeFieldId = null;
            this.EmailToNameDocTypeFieldId = null;
            this.EmailAdvancedFieldMapping = null;
            // A null interval here. SetEmailAtomic later replaces it with the result of
            // EmailCheckSchedule.Normalize.
            this.EmailCheckIntervalSeconds = null;

            // Folder
            // ------
            this.Folder = null;
            // With the last import time cleared, HasDocumentEndTimeoutElapsed returns false for
            // non-email sources until a new import time is stored.
            this.LastImportTimeUtc = null;
        }

        /// <summary>
        /// Validates the source, descriptor and processing combination, and writes the eight shared
        /// columns only after every check passes, so a throw leaves those columns untouched.
        /// Callers have already cleared the source-specific columns by then, so a failed Set*Atomic
        /// call still leaves those cleared.
        /// </summary>
        private void SetCommonAtomic(string name, string description,
            CaptureInputSource inputSource,
            CaptureDescriptorType descriptorType,
            CaptureProcessingType? processingType,
            bool noDescriptorSkipCodingQueue,
            bool enabled, bool processSubfolder)
        {
            // Database sources accept only the QCard and Zonal descriptors. This branch does not
            // check processingType, and SetDatabaseAtomic always passes Image.
            if (inputSource == CaptureInputSource.Database)
            {
                switch (descriptorType)
                {
                    case CaptureDescriptorType.QCard:
                        break;
                    case CaptureDescriptorType.Zonal:
                        break;
                    default:
                        // Example: SetDatabaseAtomic called with descriptor None ends here with an
                        // ArgumentException naming descriptorType.
                        throw new ArgumentException("Value must be QCard or Zonal", "descriptorType");
                }
            }
            else if ((inputSource == CaptureInputSource.Folder) ||
                (inputSource == CaptureInputSource.Email))
            {
                // Folder and email sources tie processingType to the descriptor: Zonal and QCard
                // need Image, None needs Electronic or Image, and Xml needs null.
                switch (descriptorType)
                {
                    case CaptureDescriptorType.Zonal:
                        // A null processing type raises ArgumentNullException rather than
                        // ArgumentException, so callers can tell a missing value from a wrong one.
                        if (processingType == null)
                            throw new ArgumentNullException("processingType");
                        if (processingType.Value != CaptureProcessingType.Image)
                            throw new ArgumentException("Value must be Image.",
                                "processingType");
                        break;
                    case CaptureDescriptorType.None:
                        if (processingType == null)
                            throw new ArgumentNullException("processingType");
                        if ((processingType.Value != CaptureProcessingType.Electronic) &&
                            (processingType.Value != CaptureProcessingType.Image))
                        {
                            throw new ArgumentException(
                                "Value must be Electronic or Image", "processingType");
                        }
                        break;
                    case CaptureDescriptorType.QCard:
                        if (processingType == null)
                            throw new ArgumentNullException("processingType");
                        if (processingType.Value != CaptureProcessingType.Image)
                            throw new ArgumentException("Value must be Image.",
                                "processingType");
                        break;
                    // Xml is the only descriptor that must come without a processing type. Passing
                    // Image with Xml throws an ArgumentException with "Value must be null".
                    case CaptureDescriptorType.Xml:
                        if (processingType != null)
                            throw new ArgumentException("Value must be null",
                                "processingType");
                        break;
                }
            }

            // The assignments go through the enum setters, which store enum names as strings. The
            // Load* queries and Is* properties later compare against those names.
            this.Name = name;
            this.Description = description;
            this.InputSourceEnum = inputSource;
            this.DescriptorTypeEnum = descriptorType;
            // A null processing type stores a null column, which the checks above allow only for
            // the Xml descriptor on folder and email sources.
            this.ProcessingTypeEnum = processingType;
            this.NoDescriptorSkipCodingQueue = noDescriptorSkipCodingQueue;
            this.Enabled = enabled;
            this.ProcessSubfolders = processSubfolder;
        }

        /// <summary>
        /// NoDescriptorSkipCodingQueue is always false since it doesn't 
        /// apply to databases capture sources.
        /// </summary>
        public void SetDatabaseAtomic(Guid? docTypeId,
            CaptureDescriptorType descriptorType, bool enabled)
        {
            // Clears the email and folder columns first, as every Set*Atomic method does, so a job
            // switched to a database source keeps no mailbox or folder values.
            this.SetSourceSpecificPropertiesToDefault();

            // A null docTypeId keeps the current DocTypeId, which is Guid.Empty after AddNew.
            if (docTypeId != null)
            {
                this.DocTypeId = docTypeId;
            }

            // Database jobs get an empty name and description, Image processing, no coding-queue
            // skip and no subfolder processing. Only the descriptor and the enabled flag come from
            // the caller.
            this.SetCommonAtomic("", "", BusinessObjects.CaptureInputSource.Database,
                descriptorType, CaptureProcessingType.Image, false, enabled, false);
            // Set after SetCommonAtomic, which does not touch Priority. Priority 1 sorts ahead of
            // the default 3 in the ascending order the Load* queries use.
            this.Priority = 1;
        }

        /// <summary>
        /// Configures a folder job: clears the source-specific columns, stores the folder, then
        /// validates and writes the shared columns.
        /// </summary>
        public void SetFolderAtomic(Guid? docTypeId, 
            string name, string description,
            CaptureDescriptorType descriptorType, 
            CaptureProcessingType? processingType,
            bool noDescriptorSkipCodingQueue,
            bool enabled, string folder, bool processSubfolder)
        {
            // Clearing first also wipes any email settings, including the encrypted password, left
            // from an earlier email configuration.
            this.SetSourceSpecificPropertiesToDefault();

            if (docTypeId != null)
            {
                this.DocTypeId = docTypeId;
            }

            // Goes through the Folder setter, so the stored path is trimmed and ends with a
            // separator, or is null if blank. It is written before SetCommonAtomic validates, so
            // an invalid combination still leaves the new folder in place.
            this.Folder = folder;

            this.SetCommonAtomic(name, description,
                BusinessObjects.CaptureInputSource.Folder, descriptorType,
                processingType, noDescriptorSkipCodingQueue, enabled, 
                processSubfolder);
            // Folder jobs use the default Priority 3, after the database jobs' 1 in ascending
            // order.
            this.Priority = 3;
        }

        /// <summary>
        /// NOTE: if you add, remove or change a parameter to this method
        ///       you must make corresponding changes to the following
        ///       methods of this class (they must stay in sync):
        ///             GetEmailCheckConfigurationFingerprint
        ///       you must also check the following methods and make
        ///       sure they take the new/modified/removed
        ///       parameters into account:
        ///             CaptureJobProvider.SaveEmailCaptureJob
        /// </summary>
        public void SetEmailAtomic(Guid? docTypeId,
            string name, string description,
            CaptureDescriptorType descriptorType,
            CaptureProcessingType? processingType,
            bool noDescriptorSkipCodingQueue,
            bool enabled, string hostName, string username, string password,
            int port, bool useSpa, EmailEncryptionType encryption,
            Guid? fromDocTypeFieldId, Guid? fromAddressDocTypeFieldId,
            Guid? fromNameDocTypeFieldId, Guid? toDocTypeFieldId,
            Guid? toAddressDocTypeFieldId, Guid? toNameDocTypeFieldId,
            Guid? ccDocTypeFieldId, Guid? ccAddressDocTypeFieldId,
            Guid? ccNameDocTypeFieldId, Guid? dateTimeDocTypeFieldId,
            Guid? subjectDocTypeFieldId, Guid? bodyDocTypeFieldId,
            Guid? uniqueIdFieldId,
            Guid? contentTypeFieldId, 
            EmailBodyFormat preferredBodyFormat,
            bool captureMessage, bool captureMessageAndAttachments,
            string advancedFieldMappingsXml, string oauth2Settings,
            int? emailCheckIntervalSeconds = null)
        {
            // Clears first so email columns the caller does not pass keep the reset values instead
            // of older ones.
            this.SetSourceSpecificPropertiesToDefault();

            // A null docTypeId keeps the existing DocTypeId, as in the other Set*Atomic methods.
            if (docTypeId != null)
            {
                this.DocTypeId = docTypeId;
            }

            this.EmailServerHostName = hostName;
            this.EmailServerUsername = username;
            // The property setter encrypts the password before it reaches the column.
            this.EmailServerPassword = password;
            this.EmailServerPort = port;
            this.EmailServerPop3UseSpa = useSpa;
            // Stored as the enum name. The Chilkat factories enable SSL only when this is SslTls.
            this.EmailServerEncryptionEnum = encryption;
            this.EmailFromDocTypeFieldId = fromDocTypeFieldId;
            this.EmailFromAddressDocTypeFieldId = fromAddressDocTypeFieldId;
            this.EmailFromNameDocTypeFieldId = fromNameDocTypeFieldId;
            this.EmailToDocTypeFieldId = toDocTypeFieldId;
            this.EmailToAddressDocTypeFieldId = toAddressDocTypeFieldId;
            this.EmailToNameDocTypeFieldId = toNameDocTypeFieldId;
            this.EmailCcDocTypeFieldId = ccDocTypeFieldId;
            this.EmailCcAddressDocTypeFieldId = ccAddressDocTypeFieldId;
            this.EmailCcNameDocTypeFieldId = ccNameDocTypeFieldId;
            this.EmailDateTimeDocTypeFieldId = dateTimeDocTypeFieldId;
            this.EmailSubjectDocTypeFieldId = subjectDocTypeFieldId;
            this.EmailBodyDocTypeFieldId = bodyDocTypeFieldId;
            this.EmailUniqueIdDocTypeFieldId = uniqueIdFieldId;
            this.EmailContentTypeDocTypeFieldId = contentTypeFieldId;
            this.EmailAdvancedFieldMapping = advancedFieldMappingsXml;
            // Stored as given. GetEmailCheckConfigurationFingerprint parses it as XML, and
            // CreateOAuth2Client and UpdateOAuthSettingTokensSaveImmediate read it through
            // CaptureJobOAuth2Settings.FromXml.
            this.OAuth2Settings = oauth2Settings;
            // The column holds the result of EmailCheckSchedule.Normalize, not the raw argument.
            // The argument defaults to null when callers omit it.
            this.EmailCheckIntervalSeconds = EmailCheckSchedule
                .Normalize(emailCheckIntervalSeconds);

            this.EmailBodyPreferredFormatEnum = preferredBodyFormat;
            this.EmailCaptureMessage = captureMessage;
            this.EmailCaptureMessageAndAttachments =
                captureMessageAndAttachments;

            // Email jobs never process subfolders, so the last argument is fixed to false.
            // Validation here follows the folder and email rules, so for example an Xml descriptor
            // must come with a null processing type.
            this.SetCommonAtomic(name, description,
                BusinessObjects.CaptureInputSource.Email, descriptorType,
                processingType, noDescriptorSkipCodingQueue, enabled, false);
            // Email jobs use the same Priority 3 as folder jobs.
            this.Priority = 3;
        }

        /// <summary>
        /// Hashes the settings that define the mailbox connection with SHA-256 and returns the
        /// digest as Base64, so two calls give the same string when those inputs match. Nulls are
        /// written as empty string, 0 or false, so null and empty give the same result. The 32-byte
        /// digest always encodes to 44 characters.
        /// </summary>
        public string GetEmailCheckConfigurationFingerprint()
        {
            // The writer is created with leaveOpen true, so disposing it does not close the memory
            // stream. The hash is taken while both are still open, inside the using blocks.
            using (System.IO.MemoryStream memoryStream = 
                new System.IO.MemoryStream())
            using (System.IO.BinaryWriter writer = 
                new System.IO.BinaryWriter(memoryStream,
                System.Text.Encoding.UTF8, true))
            {
                // BinaryWriter writes a length prefix before each string, so neighbouring values
                // cannot run together: host "ab" with user "c" hashes differently from host "a"
                // with user "bc".
                writer.Write(this.EmailServerType ?? "");
                writer.Write(this.EmailServerHostName ?? "");
                writer.Write(this.EmailServerUsername ?? "");
                // base.EmailServerPassword is the stored ciphertext, so the decrypted password
                // does not go into the hashed bytes.
                writer.Write(base.EmailServerPassword ?? "");
                writer.Write(this.EmailServerPort ?? 0);
                writer.Write(this.EmailServerPop3UseSpa ?? false);
                // The raw encryption string is hashed, not EmailServerEncryptionEnum, so "none"
                // and "None" give different fingerprints even though both parse to the same value.
                writer.Write(this.EmailServerEncryption ?? "");

                // EmailServerTypeEnum reads a bad value as POP3, so the OAuth section is added
                // only when the column actually parses as OAuth2.
                if (this.EmailServerTypeEnum ==
                    BusinessObjects.EmailServerType.OAuth2)
                {
                    WriteEmailOAuthConfiguration(writer);
                }

                // Flushes before ToArray so every written byte is in the buffer that gets hashed.
                writer.Flush();

                using (System.Security.Cryptography.SHA256 sha256 =
                    System.Security.Cryptography.SHA256.Create())
                {
                    return Convert.ToBase64String(
                        sha256.ComputeHash(memoryStream.ToArray()));
                }
            }
        }

        /// <summary>
        /// Adjust this method if a mailbox-affecting OAuth setting is ever
        /// added and needs to trigger the email fetcher to recreate its
        /// cached provider client instead of refreshing the existing one.
        /// </summary>
        private void WriteEmailOAuthConfiguration(
            System.IO.BinaryWriter writer)
        {
            // The document has no XmlResolver and the reader prohibits DTDs, so loading never
            // resolves external resources. A document containing a DTD raises XmlException and
            // takes the raw-text branch below.
            System.Xml.XmlDocument oauth2SettingsDocument =
                new System.Xml.XmlDocument { XmlResolver = null };

            try
            {
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(
                    new System.IO.StringReader(this.OAuth2Settings ?? ""),
                    new System.Xml.XmlReaderSettings
                    {
                        DtdProcessing = System.Xml.DtdProcessing.Prohibit,
                        XmlResolver = null
                    }))
                {
                    oauth2SettingsDocument.Load(reader);
                }
            }
            catch (System.Xml.XmlException)
            {
                // Settings that are null, empty or not well-formed are hashed as their raw text,
                // with null written as empty string. Example: an empty OAuth2Settings fails to
                // load for lack of a root element and writes "".
                writer.Write(this.OAuth2Settings ?? "");
                return;
            }

            // DocumentElement is non-null here because a successful Load requires a root element.
            // Only the root's name and attributes are hashed; child elements and text content are
            // not.
            writer.Write(oauth2SettingsDocument.DocumentElement.Name);

            // Skips accessToken and refreshToken, so storing new tokens leaves these hashed bytes
            // unchanged. Sorting by ordinal name makes the attribute order inside the XML
            // irrelevant.
            foreach (System.Xml.XmlAttribute attribute in
                oauth2SettingsDocument.DocumentElement.Attributes.Cast<System.Xml.XmlAttribute>()
                .Where(attribute => attribute.Name != "accessToken" &&
                    attribute.Name != "refreshToken")
                .OrderBy(attribute => attribute.Name, StringComparer.Ordinal))
            {
                // Each remaining attribute writes its name, then its value. Example: a root s with
                // attributes provider="Azure" and accessToken="t" writes "s", "provider", "Azure".
                writer.Write(attribute.Name);
                writer.Write(attribute.Value);
            }
        }

        /// <summary>
        /// Note: for Email capture sources, nowUtc is compared instead of
        /// the last import time.
        /// </summary>
        public bool HasDocumentEndTimeoutElapsed(DateTime lastWriteTimeUtc,
            TimeSpan timeout, DateTime nowUtc)
        {
            // Non-email sources compare against LastImportTimeUtc, which
            // SetSourceSpecificPropertiesToDefault clears. InputSourceEnum throws if the
            // InputSource column is null or unknown.
            DateTime? compareTime = (this.InputSourceEnum == CaptureInputSource.Email)
                ? (DateTime?)nowUtc
                : this.LastImportTimeUtc;

            // The check is strictly greater than. With lastWriteTimeUtc at 10:00:00 and a
            // 30-second timeout, a compare time of 10:00:31 gives true and 10:00:30 gives false. A
            // null compare time, or one earlier than the last write, gives false.
            return compareTime != null &&
                compareTime.Value.Subtract(lastWriteTimeUtc) > timeout;
        }

        #endregion

        #region Misc

        /// <summary>
        /// Counts this job's single-page image rows with a count query instead of loading
        /// CaptureJobSinglePageImageItemCollectionByCaptureJobId. Id.Value throws
        /// InvalidOperationException when the job has no Id yet.
        /// </summary>
        public int SinglePageItemCount()
        {
            CaptureJobSinglePageImageItem item = new CaptureJobSinglePageImageItem();
            item.Query.Where(item.Query.CaptureJobId.Equal(this.Id.Value));
            // CountAll turns the query into a count, so ExecuteScalar returns one number, which is
            // cast to int.
            item.Query.es.CountAll = true;
            return (int)item.Query.ExecuteScalar();
        }

        /// <summary>
        /// Builds a Chilkat.MailMan for POP3 from the stored settings. It only sets properties and
        /// does not connect. EmailServerPort and EmailServerPop3UseSpa are read with .Value, so a
        /// null in either column throws.
        /// </summary>
        public Chilkat.MailMan CreateMailManPop3()
        {
            // Adds TLS 1.1 and 1.2 with a bitwise OR, keeping protocols already enabled.
            // ServicePointManager settings apply to the whole process, so later connections made
            // through it see these flags too.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            Chilkat.MailMan m_MailMan = new Chilkat.MailMan();
            m_MailMan.UnlockComponent("CHILKAT_MAILMAN_UNLOCK_CODE");
            m_MailMan.MailHost = this.EmailServerHostName;
            m_MailMan.MailPort = this.EmailServerPort.Value;
            m_MailMan.Pop3SPA = this.EmailServerPop3UseSpa.Value;
            // The password property returns decrypted text, so MailMan receives the plain
            // password.
            m_MailMan.PopPassword = this.EmailServerPassword;
            // SSL is on only for SslTls. Every other value, including the None reported for an
            // unparseable column, leaves PopSsl false.
            m_MailMan.PopSsl =
                this.EmailServerEncryptionEnum == EmailEncryptionType.SslTls;
            m_MailMan.PopUsername = this.EmailServerUsername;

            return m_MailMan;
        }

        /// <summary>
        /// Sets the same host, port, SPA, credential and SSL properties from the same columns as
        /// CreateMailManPop3, with the same TLS flags and the same null behaviour.
        /// </summary>
        public Chilkat.MailMan CreateMailManOAuth2()
        {
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            Chilkat.MailMan m_MailMan = new Chilkat.MailMan();
            m_MailMan.UnlockComponent("CHILKAT_MAILMAN_UNLOCK_CODE");
            m_MailMan.MailHost = this.EmailServerHostName;
            m_MailMan.MailPort = this.EmailServerPort.Value;
            m_MailMan.Pop3SPA = this.EmailServerPop3UseSpa.Value;
            m_MailMan.PopPassword = this.EmailServerPassword;
            m_MailMan.PopSsl =
                this.EmailServerEncryptionEnum == EmailEncryptionType.SslTls;
            m_MailMan.PopUsername = this.EmailServerUsername;

            return m_MailMan;
        }

        /// <summary>
        /// Returns a Chilkat.Imap that is already connected, logged in and has Inbox selected. If
        /// any step fails, it throws a plain Exception carrying a localized message for that step.
        /// </summary>
        public Chilkat.Imap CreateImap()
        {
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;

            // Set up object, test for errors
            Chilkat.Imap imap = new Chilkat.Imap();

            bool success = imap.UnlockComponent("CHILKAT_IMAP_UNLOCK_CODE");

            // Port and SSL are set before Connect, which only receives the host name.
            imap.Port = this.EmailServerPort.Value;
            imap.Ssl = (this.EmailServerEncryptionEnum ==
                EmailEncryptionType.SslTls);

            // Connect to IMAP server
            success = imap.Connect(this.EmailServerHostName);
            // A failed connect throws before login is attempted; a failed login throws before a
            // mailbox is selected.
            if (!success)
            {
                throw new Exception(
                    LocalizedResources.SR_Imap_CannotConnect);
            }

            // Authenticate
            success = imap.Login(this.EmailServerUsername, this.EmailServerPassword);
            if (!success)
            {
                throw new Exception(
                    LocalizedResources.SR_Imap_CannotLogin);
            }

            // Select the mailbox we'll work with.
            string mailboxName = "Inbox";
            // The mailbox name is fixed to Inbox, and the failure message includes it through the
            // format string.
            success = imap.SelectMailbox(mailboxName);
            if (!success)
            {
                throw new Exception(string.Format(
                    LocalizedResources.SR_Imap_CannotSelectMailboxFormat,
                    mailboxName));
            }

            return imap;
        }

        /// <summary>
        /// Parses OAuth2Settings and builds the provider client, returned as object, so the caller
        /// must cast it. The out parameter is assigned before the switch, so the caller has the
        /// parsed settings even when NotSupportedException is thrown for another provider.
        /// </summary>
        public object CreateOAuth2Client(out CaptureJobOAuth2Settings oauth2Settings)
        {
            oauth2Settings = CaptureJobOAuth2Settings.FromXml(this.OAuth2Settings);

            switch (oauth2Settings.ProviderEnum)
            {
                case OAuth2ProviderType.Azure:
                    // The Azure client gets the directory id, application id, secret and user
                    // name, plus LogHelper.Log. It is not given a token callback or stored tokens.
                    return new MicrosoftGraph(
                        oauth2Settings.DirectoryId,
                        oauth2Settings.ApplicationId,
                        oauth2Settings.ClientSecret,
                        oauth2Settings.UserName,
                        LogHelper.Log);
                case OAuth2ProviderType.Gmail:
                    // The Gmail client gets the stored access and refresh tokens, plus
                    // UpdateOAuthSettingTokensSaveImmediate as a delegate. Tokens passed to that
                    // delegate are written into this job and saved at once.
                    return new ContentCentral.BusinessObjects.Google.Gmail(
                        false,
                        oauth2Settings.DirectoryId,
                        oauth2Settings.ClientSecret,
                        oauth2Settings.UserName,
                        this.UpdateOAuthSettingTokensSaveImmediate,
                        LogHelper.Log,
                        oauth2Settings.AccessToken,
                        oauth2Settings.RefreshToken);
                // Any other provider value, including one FromXml could not map, ends in
                // NotSupportedException.
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Read-modify-write: parses the current settings, replaces only the two tokens, serialises
        /// the result back and saves immediately. Save persists every pending change on this
        /// entity, not only the tokens. The token attributes are excluded from
        /// GetEmailCheckConfigurationFingerprint.
        /// </summary>
        public void UpdateOAuthSettingTokensSaveImmediate(string accessToken,
            string refreshToken)
        {
            CaptureJobOAuth2Settings oauth2Settings = CaptureJobOAuth2Settings.FromXml(
                this.OAuth2Settings);
            oauth2Settings.AccessToken = accessToken;
            oauth2Settings.RefreshToken = refreshToken;
            this.OAuth2Settings = oauth2Settings.ToXml();
            this.Save();
        }

        #endregion

        /// <summary>
        /// Creates the child collection on first read, on the same named connection as this job.
        /// SetPostSave registers the collection so it is saved after this job.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public 
        CaptureJobInputItemCollection CaptureJobInputItemCollectionByCaptureJobId
        {
            get
            {
                if(_CaptureJobInputItemCollectionByCaptureJobId == null)
                {
                    _CaptureJobInputItemCollectionByCaptureJobId = new CaptureJobInputItemCollection();
                    _CaptureJobInputItemCollectionByCaptureJobId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("CaptureJobInputItemCollectionByCaptureJobId", _CaptureJobInputItemCollectionByCaptureJobId);
                    
					// A job without an Id gets an empty collection and no query. ApplyPostSaveKeys
					// later writes CaptureJobId into the items added to it.
					if (this.Id != null)
					{
						_CaptureJobInputItemCollectionByCaptureJobId.Query.Where(_CaptureJobInputItemCollectionByCaptureJobId.Query.CaptureJobId == this.Id);
						_CaptureJobInputItemCollectionByCaptureJobId.Query.Load();

						// Auto-hookup Foreign Keys
						_CaptureJobInputItemCollectionByCaptureJobId.fks.Add(CaptureJobInputItemMetadata.ColumnNames.CaptureJobId, this.Id);
					}
                }

                return _CaptureJobInputItemCollectionByCaptureJobId;
            }
            
            // Accepts only null, which drops the cached collection and its post-save registration
            // so the next read reloads from the database. Assigning null when nothing is cached
            // does nothing and raises no PropertyChanged.
            set
            {
                if(value != null) throw new Exception("'value' Must be null"); 
                
                if(_CaptureJobInputItemCollectionByCaptureJobId != null)
                {
                    this.RemovePostSave("CaptureJobInputItemCollectionByCaptureJobId");
                    _CaptureJobInputItemCollectionByCaptureJobId = null;
                    
                    this.OnPropertyChanged("CaptureJobInputItemCollectionByCaptureJobId");
                }
            } 			
        }

        /// <summary>
        /// Works like CaptureJobInputItemCollectionByCaptureJobId, with the same loading on first
        /// read, shared connection, post-save registration and null-only setter, but for
        /// single-page image items.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]		
        public 
        CaptureJobSinglePageImageItemCollection CaptureJobSinglePageImageItemCollectionByCaptureJobId
        {
            get
            {
                if(_CaptureJobSinglePageImageItemCollectionByCaptureJobId == null)
                {
                    _CaptureJobSinglePageImageItemCollectionByCaptureJobId = new CaptureJobSinglePageImageItemCollection();
                    _CaptureJobSinglePageImageItemCollectionByCaptureJobId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("CaptureJobSinglePageImageItemCollectionByCaptureJobId", _CaptureJobSinglePageImageItemCollectionByCaptureJobId);
                    
					if (this.Id != null)
					{
						_CaptureJobSinglePageImageItemCollectionByCaptureJobId.Query.Where(_CaptureJobSinglePageImageItemCollectionByCaptureJobId.Query.CaptureJobId == this.Id);
						_CaptureJobSinglePageImageItemCollectionByCaptureJobId.Query.Load();

						// Auto-hookup Foreign Keys
						_CaptureJobSinglePageImageItemCollectionByCaptureJobId.fks.Add(CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobId, this.Id);
					}
                }

                return _CaptureJobSinglePageImageItemCollectionByCaptureJobId;
            }
            
            set
            {
                if(value != null) throw new Exception("'value' Must be null"); 
                
                if(_CaptureJobSinglePageImageItemCollectionByCaptureJobId != null)
                {
                    this.RemovePostSave("CaptureJobSinglePageImageItemCollectionByCaptureJobId");
                    _CaptureJobSinglePageImageItemCollectionByCaptureJobId = null;
                    
                    this.OnPropertyChanged("CaptureJobSinglePageImageItemCollectionByCaptureJobId");
                }
            } 			
        }
        	
		/// <summary>
		/// Represents the "UpToDocTypeByDocTypeId" association. Will return a DocType object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			// Loads the parent only when nothing is cached and DocTypeId is set. After AddNew
			// DocTypeId is Guid.Empty, not null, so the query still runs. Once cached, the same
			// object is returned even if DocTypeId changes later.
			get
			{
				if(this._UpToDocTypeByDocTypeId == null && DocTypeId != null)
				{
					this._UpToDocTypeByDocTypeId = new DocType();
					this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					// SetPreSave registers the parent so it is saved before this row, and
					// ApplyPreSaveKeys then copies its Id into DocTypeId.
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Load();
				}
				
				return this._UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// The old pre-save registration is removed first, so a parent being replaced is no
				// longer saved along with this row.
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				
				// Compared by reference before the cache changes. Assigning the same instance
				// again re-registers it but raises no PropertyChanged.
				bool changed = !object.ReferenceEquals(this._UpToDocTypeByDocTypeId, value);

				if(value == null)
				{
					// Null clears both the cached object and the foreign key column.
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					// The column takes value.Id now. ApplyPreSaveKeys copies it again at save
					// time, which picks up an Id generated when the parent itself was saved.
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailFromDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailFromDocTypeFieldId
		{
			// Resolves EmailFromDocTypeFieldId to its DocTypeField under the same caching and
			// pre-save rules as UpToDocTypeByDocTypeId. SetEmailAtomic and
			// SetSourceSpecificPropertiesToDefault write the id column directly and leave this
			// cache as it is.
			get
			{
				if(this._UpToDocTypeFieldByEmailFromDocTypeFieldId == null && EmailFromDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailFromDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailFromDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailFromDocTypeFieldId", this._UpToDocTypeFieldByEmailFromDocTypeFieldId);
					this._UpToDocTypeFieldByEmailFromDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailFromDocTypeFieldId.Query.Id == this.EmailFromDocTypeFieldId);
					this._UpToDocTypeFieldByEmailFromDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailFromDocTypeFieldId;
			}
			
			set
			{
				// Like every association setter here, it removes the old pre-save entry before
				// deciding between clearing and assigning.
				this.RemovePreSave("UpToDocTypeFieldByEmailFromDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailFromDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailFromDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailFromDocTypeFieldId = null;
				}
				else
				{
					this.EmailFromDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailFromDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailFromDocTypeFieldId", this._UpToDocTypeFieldByEmailFromDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailFromDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailFromAddressDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailFromAddressDocTypeFieldId
		{
			// Loads the DocTypeField for EmailFromAddressDocTypeFieldId only while nothing is
			// cached and the id is non-null.
			get
			{
				if(this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId == null && EmailFromAddressDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailFromAddressDocTypeFieldId", this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId);
					this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId.Query.Id == this.EmailFromAddressDocTypeFieldId);
					this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailFromAddressDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailFromAddressDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId = null;
				}
				else
				{
					this.EmailFromAddressDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailFromAddressDocTypeFieldId", this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailFromAddressDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailDateTimeDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailDateTimeDocTypeFieldId
		{
			// Resolves EmailDateTimeDocTypeFieldId. The first read queries the database on this
			// job's connection; later reads return the cached object.
			get
			{
				if(this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId == null && EmailDateTimeDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailDateTimeDocTypeFieldId", this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId);
					this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId.Query.Id == this.EmailDateTimeDocTypeFieldId);
					this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailDateTimeDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailDateTimeDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId = null;
				}
				else
				{
					this.EmailDateTimeDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailDateTimeDocTypeFieldId", this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailDateTimeDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailBodyDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailBodyDocTypeFieldId
		{
			// Resolves EmailBodyDocTypeFieldId with the same pattern. The object loaded here is
			// saved ahead of this row through its pre-save registration.
			get
			{
				if(this._UpToDocTypeFieldByEmailBodyDocTypeFieldId == null && EmailBodyDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailBodyDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailBodyDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailBodyDocTypeFieldId", this._UpToDocTypeFieldByEmailBodyDocTypeFieldId);
					this._UpToDocTypeFieldByEmailBodyDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailBodyDocTypeFieldId.Query.Id == this.EmailBodyDocTypeFieldId);
					this._UpToDocTypeFieldByEmailBodyDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailBodyDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailBodyDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailBodyDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailBodyDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailBodyDocTypeFieldId = null;
				}
				else
				{
					this.EmailBodyDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailBodyDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailBodyDocTypeFieldId", this._UpToDocTypeFieldByEmailBodyDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailBodyDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailFromNameDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailFromNameDocTypeFieldId
		{
			// Resolves EmailFromNameDocTypeFieldId. With the id null the getter returns null
			// without a query.
			get
			{
				if(this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId == null && EmailFromNameDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailFromNameDocTypeFieldId", this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId);
					this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId.Query.Id == this.EmailFromNameDocTypeFieldId);
					this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailFromNameDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailFromNameDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId = null;
				}
				else
				{
					this.EmailFromNameDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailFromNameDocTypeFieldId", this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailFromNameDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailToDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailToDocTypeFieldId
		{
			// Resolves EmailToDocTypeFieldId under the same load-once rule and pre-save
			// registration.
			get
			{
				if(this._UpToDocTypeFieldByEmailToDocTypeFieldId == null && EmailToDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailToDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailToDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailToDocTypeFieldId", this._UpToDocTypeFieldByEmailToDocTypeFieldId);
					this._UpToDocTypeFieldByEmailToDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailToDocTypeFieldId.Query.Id == this.EmailToDocTypeFieldId);
					this._UpToDocTypeFieldByEmailToDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailToDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailToDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailToDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailToDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailToDocTypeFieldId = null;
				}
				else
				{
					this.EmailToDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailToDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailToDocTypeFieldId", this._UpToDocTypeFieldByEmailToDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailToDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailToAddressDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailToAddressDocTypeFieldId
		{
			// Resolves EmailToAddressDocTypeFieldId. Its setter writes value.Id into that column
			// and raises PropertyChanged only when the instance changes.
			get
			{
				if(this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId == null && EmailToAddressDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailToAddressDocTypeFieldId", this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId);
					this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId.Query.Id == this.EmailToAddressDocTypeFieldId);
					this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailToAddressDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailToAddressDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId = null;
				}
				else
				{
					this.EmailToAddressDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailToAddressDocTypeFieldId", this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailToAddressDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailToNameDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailToNameDocTypeFieldId
		{
			// Resolves EmailToNameDocTypeFieldId on the same connection name as this job.
			get
			{
				if(this._UpToDocTypeFieldByEmailToNameDocTypeFieldId == null && EmailToNameDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailToNameDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailToNameDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailToNameDocTypeFieldId", this._UpToDocTypeFieldByEmailToNameDocTypeFieldId);
					this._UpToDocTypeFieldByEmailToNameDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailToNameDocTypeFieldId.Query.Id == this.EmailToNameDocTypeFieldId);
					this._UpToDocTypeFieldByEmailToNameDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailToNameDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailToNameDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailToNameDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailToNameDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailToNameDocTypeFieldId = null;
				}
				else
				{
					this.EmailToNameDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailToNameDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailToNameDocTypeFieldId", this._UpToDocTypeFieldByEmailToNameDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailToNameDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailCcDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailCcDocTypeFieldId
		{
			// Resolves EmailCcDocTypeFieldId. Assigning null through the setter clears both this
			// cache and the id column.
			get
			{
				if(this._UpToDocTypeFieldByEmailCcDocTypeFieldId == null && EmailCcDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailCcDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailCcDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailCcDocTypeFieldId", this._UpToDocTypeFieldByEmailCcDocTypeFieldId);
					this._UpToDocTypeFieldByEmailCcDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailCcDocTypeFieldId.Query.Id == this.EmailCcDocTypeFieldId);
					this._UpToDocTypeFieldByEmailCcDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailCcDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailCcDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailCcDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailCcDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailCcDocTypeFieldId = null;
				}
				else
				{
					this.EmailCcDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailCcDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailCcDocTypeFieldId", this._UpToDocTypeFieldByEmailCcDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailCcDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailCcAddressDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailCcAddressDocTypeFieldId
		{
			// Resolves EmailCcAddressDocTypeFieldId under the same caching rules. ApplyPreSaveKeys
			// copies the cached object's Id back into the column before saving.
			get
			{
				if(this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId == null && EmailCcAddressDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailCcAddressDocTypeFieldId", this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId);
					this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId.Query.Id == this.EmailCcAddressDocTypeFieldId);
					this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailCcAddressDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailCcAddressDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId = null;
				}
				else
				{
					this.EmailCcAddressDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailCcAddressDocTypeFieldId", this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailCcAddressDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailCcNameDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailCcNameDocTypeFieldId
		{
			// Resolves EmailCcNameDocTypeFieldId under the same caching and pre-save rules.
			get
			{
				if(this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId == null && EmailCcNameDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailCcNameDocTypeFieldId", this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId);
					this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId.Query.Id == this.EmailCcNameDocTypeFieldId);
					this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailCcNameDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailCcNameDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId = null;
				}
				else
				{
					this.EmailCcNameDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailCcNameDocTypeFieldId", this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailCcNameDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Represents the "UpToDocTypeFieldByEmailSubjectDocTypeFieldId" association. Will return a DocTypeField object, or null if no association exists.
		/// </summary>
		/// <remarks>Auto generated.</remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByEmailSubjectDocTypeFieldId
		{
			// Resolves EmailSubjectDocTypeFieldId under the same rules as the other email field
			// associations.
			get
			{
				if(this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId == null && EmailSubjectDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByEmailSubjectDocTypeFieldId", this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId);
					this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId.Query.Id == this.EmailSubjectDocTypeFieldId);
					this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId.Query.Load();
				}
				
				return this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByEmailSubjectDocTypeFieldId");
				
				bool changed = !object.ReferenceEquals(this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId, value);

				if(value == null)
				{
					this.EmailSubjectDocTypeFieldId = null;
					this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId = null;
				}
				else
				{
					this.EmailSubjectDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByEmailSubjectDocTypeFieldId", this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByEmailSubjectDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Lists the two child collections for EntitySpaces hierarchical binding. Each descriptor
		/// gets its collection type and a new instance of the item type.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "CaptureJobInputItemCollectionByCaptureJobId", typeof(CaptureJobInputItemCollection), new CaptureJobInputItem()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobSinglePageImageItemCollectionByCaptureJobId", typeof(CaptureJobSinglePageImageItemCollection), new CaptureJobSinglePageImageItem()));
			
			return props;
		}
		
		/// <summary>
		/// Runs before this row is saved and copies each cached parent's Id into its foreign key
		/// column, so a parent saved first with a new Id is referenced correctly. Deleted rows are
		/// skipped. Associations never read or assigned have no cached object and leave their
		/// columns as set.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailFromDocTypeFieldId != null)
			{
				this.EmailFromDocTypeFieldId = this._UpToDocTypeFieldByEmailFromDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId != null)
			{
				this.EmailFromAddressDocTypeFieldId = this._UpToDocTypeFieldByEmailFromAddressDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId != null)
			{
				this.EmailDateTimeDocTypeFieldId = this._UpToDocTypeFieldByEmailDateTimeDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailBodyDocTypeFieldId != null)
			{
				this.EmailBodyDocTypeFieldId = this._UpToDocTypeFieldByEmailBodyDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId != null)
			{
				this.EmailFromNameDocTypeFieldId = this._UpToDocTypeFieldByEmailFromNameDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailToDocTypeFieldId != null)
			{
				this.EmailToDocTypeFieldId = this._UpToDocTypeFieldByEmailToDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId != null)
			{
				this.EmailToAddressDocTypeFieldId = this._UpToDocTypeFieldByEmailToAddressDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailToNameDocTypeFieldId != null)
			{
				this.EmailToNameDocTypeFieldId = this._UpToDocTypeFieldByEmailToNameDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailCcDocTypeFieldId != null)
			{
				this.EmailCcDocTypeFieldId = this._UpToDocTypeFieldByEmailCcDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId != null)
			{
				this.EmailCcAddressDocTypeFieldId = this._UpToDocTypeFieldByEmailCcAddressDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId != null)
			{
				this.EmailCcNameDocTypeFieldId = this._UpToDocTypeFieldByEmailCcNameDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId != null)
			{
				this.EmailSubjectDocTypeFieldId = this._UpToDocTypeFieldByEmailSubjectDocTypeFieldId.Id;
			}
		}
		
		/// <summary>
		/// Runs after this row is saved, when Id is known, and stamps it into CaptureJobId on child
		/// items still marked as added. Children that already exist keep their values, and
		/// collections that were never loaded are skipped.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if(this._CaptureJobInputItemCollectionByCaptureJobId != null)
			{
				foreach(CaptureJobInputItem obj in this._CaptureJobInputItemCollectionByCaptureJobId)
				{
					if(obj.es.IsAdded)
					{
						obj.CaptureJobId = this.Id;
					}
				}
			}
			if(this._CaptureJobSinglePageImageItemCollectionByCaptureJobId != null)
			{
				foreach(CaptureJobSinglePageImageItem obj in this._CaptureJobSinglePageImageItemCollectionByCaptureJobId)
				{
					if(obj.es.IsAdded)
					{
						obj.CaptureJobId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Empty override: nothing is adjusted after a single save.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#region Constructors

		public CaptureJob() : base()
		{
		}

		/// <summary>
		/// Builds the entity over an existing DataRow instead of loading it through a query.
		/// </summary>
		public CaptureJob(DataRow row) : base(row)
		{
		}
		#endregion

		#region Meta and Dynamic Query
		
		/// <summary>
		/// Column metadata comes from CaptureJobMetadata.Meta().
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return CaptureJobMetadata.Meta();
			}
		}
			
		/// <summary>
		/// Uses the same cached query field as the Query property, creating and initialising it on
		/// first use.
		/// </summary>
		protected override esCaptureJobQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new CaptureJobQuery();
                this.InitQuery(query);
			}
			return this.query;
		}
		
		#endregion
		
		/// <summary>
		/// Used in Many-To-Many Where.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public CaptureJobQuery Query
		{
			// The Load* methods add their Where and OrderBy clauses to this cached object, so
			// clauses stay on it until QueryReset or Load(CaptureJobQuery) replaces it.
			get
			{
				if(this.query == null)
				{
					this.query = new CaptureJobQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}
		
		/// <summary>
		/// Drops the cached query, so the next Query access starts a fresh one without the clauses
		/// added by earlier Load* calls.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Adopts the caller's query as the cached one, initialises it for this entity, then loads
		/// through it. Later Query reads return that same object.
		/// </summary>
		public bool Load(CaptureJobQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Backing field shared by Query and GetDynamicQuery. It is null until first use and after
		/// QueryReset.
		/// </summary>
		private CaptureJobQuery query;
	}
}
