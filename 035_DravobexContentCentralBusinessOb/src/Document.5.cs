/*
 * Helpers for the Document class in four areas: copying a capture form's settings into a new
 * version form record, building or copying thumbnails, and funnelling both ReplaceDocument
 * overloads into ReplaceDocumentCore. They also mirror captured files into a secondary folder tree
 * and turn field, approval and detail dictionaries into small XML strings and back. Each ...ToXml
 * writer has an XmlTo... reader that expects the same root element name, so the two must change
 * together. Folder settings are read fresh from XmlKeyedSection on every call rather than cached.
 * The instance methods work on the loaded document's current major version, doc type and catalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using Dravobex.Selmetec.BarVision;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class Document : esDocument, IIndexFieldData
    {
        #region Utility functions

        /// <summary>
        /// Copies a capture form definition's settings onto the given version and adds a new form
        /// record to it. The field values are stored as XML, and the signature count comes from the
        /// caller rather than from the form definition.
        /// </summary>
        public static void CreateDocumentVersionFormRecord(ref DocumentVersion documentVersionMajor, DocTypeCaptureForm dtcf,
                Dictionary<string, string> docFieldNamesAndValues, int signatureCount)
        {
            documentVersionMajor.IsCaptureForm = true;
            // AddNew must come first so that every assignment below lands on the newly added form
            // record.
            documentVersionMajor.DocumentVersionForm.AddNew();
            documentVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments = dtcf.AllowFieldUpdatesFromDocuments;
            documentVersionMajor.DocumentVersionForm.AllowSubmitRevisions = dtcf.AllowSubmitRevisions;
            documentVersionMajor.DocumentVersionForm.AllowSubmissionByEmailRecipients = dtcf.AllowSubmissionByEmailRecipients;
            // Stored in the Fields/Field Name/Value layout that XmlToFieldsByName reads back.
            documentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(docFieldNamesAndValues);
            documentVersionMajor.DocumentVersionForm.FormTypeEnum = dtcf.FormTypeEnum;
            documentVersionMajor.DocumentVersionForm.SubmitButtonName = dtcf.SubmitButtonName;
            documentVersionMajor.DocumentVersionForm.SubmitButtonVisibility = dtcf.SubmitButtonVisibility;
            documentVersionMajor.DocumentVersionForm.ExpirationInterval = dtcf.ExpirationInterval;
            // These nullable settings must have values, because Nullable.Value throws
            // InvalidOperationException when empty.
            documentVersionMajor.DocumentVersionForm.ExpirationMultiplier = dtcf.ExpirationMultiplier.Value;
            documentVersionMajor.DocumentVersionForm.IsDynamicSubmitOnlyForm = dtcf.IsDynamicSubmitOnlyForm.Value;
            documentVersionMajor.DocumentVersionForm.SupportAnnotationField = dtcf.SupportAnnotationField.Value;
            documentVersionMajor.DocumentVersionForm.SupportSignatureField = dtcf.SupportSignatureField.Value;
            documentVersionMajor.DocumentVersionForm.SubmitLeft = dtcf.SubmitLeft.Value;
            documentVersionMajor.DocumentVersionForm.SubmitTop = dtcf.SubmitTop.Value;
            documentVersionMajor.DocumentVersionForm.SubmitWidth = dtcf.SubmitWidth.Value;
            documentVersionMajor.DocumentVersionForm.SubmitHeight = dtcf.SubmitHeight.Value;
            documentVersionMajor.DocumentVersionForm.AllowRevisionsByAnnotationsOnly = dtcf.AllowRevisionsByAnnotationsOnly.Value;
            documentVersionMajor.DocumentVersionForm.MinimumAnnotations = dtcf.MinimumAnnotations.Value;
            documentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;
        }

        #region Thumbnail Image

        /// <summary>
        /// Create, or recreates, this document's thumbnail image from the major version file.
        /// </summary>
        public void CreateThumbnail(byte[] imageData)
        {
            // A thumbnail failure is logged under the Imaging category and swallowed, so it never
            // aborts the caller's save or capture. The document id is written in "N" format, which
            // is 32 hex digits with no hyphens.
            try
            {
                // create the thumbnail
                this.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(imageData, false);
            }
            catch (Exception Ex)
            {
                // note error and move on...
                LogHelper.Log(String.Format("Could not create thumbnail image for Document {0}. Exception: {1}",
                    this.Id.Value.ToString("N"), Ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
        }

        /// <summary>
        /// Same as the byte-array overload, but the thumbnail is built from a file on disk. Errors
        /// are likewise logged, not thrown.
        /// </summary>
        public void CreateThumbnail(string filePath)
        {
            try
            {
                // create the thumbnail
                this.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(filePath, false);
            }
            catch (Exception Ex)
            {
                // note error and move on...
                LogHelper.Log(String.Format("Could not create thumbnail image for Document {0}. Exception: {1}",
                    this.Id.Value.ToString("N"), Ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
        }

        /// <summary>
        /// Copies an already-generated thumbnail from source to the currently saved document version.
        /// Previously generated with DocumentVersionThumbnail.ConstructAndSaveThumbnailPath
        /// </summary>
        /// <param name="sourceThumbnailPath">Full path to the  thumbnail</param>
        public void CopyThumbnail(string sourceThumbnailPath)
        {
            // If the source path is empty or the file does not exist, nothing happens and nothing
            // is logged.
            try
            {
                // copy the thumbnail
                if (!String.IsNullOrEmpty(sourceThumbnailPath) && File.Exists(sourceThumbnailPath))
                {
                    // Asks the current major version's thumbnail record for a .jpg destination
                    // path. An empty result means there is nowhere to copy to, so the copy is
                    // skipped.
                    var thumbnailPath = this.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ConstructAndSaveThumbnailPath(".jpg", false);
                    
                    if (!String.IsNullOrEmpty(thumbnailPath))
                    {
                        // Overwrite is true, so an existing thumbnail for this version is
                        // replaced.
                        File.Copy(sourceThumbnailPath, thumbnailPath, true);
                    }
                }
            }
            catch (Exception Ex)
            {
                // note error and move on...
                LogHelper.Log(String.Format("Could not copy thumbnail image for Document {0}. Exception: {1}",
                    this.Id.Value.ToString("N"), Ex.Message), System.Diagnostics.TraceEventType.Error, "Imaging");
            }
        }
        #endregion

        /// <summary>
        /// Public entry point: passes null for both the move transaction owner and the expected
        /// current major version id. Callers outside a DocumentMoveTransaction use this overload.
        /// </summary>
        public static void ReplaceDocument<T>(
            T documentRelated, User currentUser, string filePathToMove, string fileName,
            long fileSize, Action<string> postFileMoveCustomAction,
            Document.ReplaceDocument_CustomAction<T> preSaveCustomAction,
            Document.ReplaceDocument_CustomAction<T> preCatalogCommandCustomAction,
            DocumentVersion.ActionEnum documentVersionAction,
            string logIPAddress, string logAction)
            where T : IRelatedToDocument
        {
            ReplaceDocumentCore(
                documentRelated,
                currentUser,
                filePathToMove,
                fileName,
                fileSize,
                postFileMoveCustomAction,
                preSaveCustomAction,
                preCatalogCommandCustomAction,
                documentVersionAction,
                logIPAddress,
                logAction,
                null,
                null);
        }

        /// <summary>
        /// Transaction-bound overload. The owner is required, and its id check value is passed
        /// through to ReplaceDocumentCore.
        /// </summary>
        internal static void ReplaceDocument<T>(
            T documentRelated, User currentUser, string filePathToMove, string fileName,
            long fileSize, Action<string> postFileMoveCustomAction,
            Document.ReplaceDocument_CustomAction<T> preSaveCustomAction,
            Document.ReplaceDocument_CustomAction<T> preCatalogCommandCustomAction,
            DocumentVersion.ActionEnum documentVersionAction,
            string logIPAddress, string logAction,
            DocumentMoveTransaction owner,
            Guid expectedCurrentMajorId)
            where T : IRelatedToDocument
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            // The writable check runs before any file or record work starts, so a transaction that
            // may no longer be written stops the replace before anything changes.
            owner.AssertWritable();
            ReplaceDocumentCore(
                documentRelated,
                currentUser,
                filePathToMove,
                fileName,
                fileSize,
                postFileMoveCustomAction,
                preSaveCustomAction,
                preCatalogCommandCustomAction,
                documentVersionAction,
                logIPAddress,
                logAction,
                owner,
                expectedCurrentMajorId);
        }

        #region Document Secondary Path

        /// <summary>
        /// Relocates a document's secondary copy. It deletes the copy derived from the original
        /// paths, optionally prunes folders left empty, then copies from the new source. It returns
        /// at once when the feature is disabled. Errors are logged, not thrown.
        /// </summary>
        public static void MoveDocumentSecondary(
            string originalSourceFilePath, string newSourceFilePath,
            string originalCatalogCaptureBaseDestinationPath, string newCatalogCaptureBaseDestinationPath,
            string originalDestBaseName, string newDestBaseName,
            Guid docId)
        {
            try
            {
                var folderSettings = new XmlKeyedSection.FolderSettings();
                if (!folderSettings.EnableDocumentSecondary)
                {
                    return;
                }

                // If this path cannot be computed, for example because the source is not under the
                // capture base's parent, the exception skips both the delete and the new copy and
                // is only logged.
                var originalDocumentSecondaryFilePath = GetDocumentSecondaryFilePath(
                    originalSourceFilePath,
                    originalCatalogCaptureBaseDestinationPath,
                    originalDestBaseName,
                    docId);

                if (!String.IsNullOrEmpty(originalDocumentSecondaryFilePath) && File.Exists(originalDocumentSecondaryFilePath))
                {
                    File.Delete(originalDocumentSecondaryFilePath);

                    // Recursively clean up the target directory
                    if (folderSettings.DeleteEmpty)
                    {
                        DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(originalDocumentSecondaryFilePath));
                        DocumentFolder.DeleteEmptyFileSystemFoldersRecursive(di);
                    }
                }

                // CopyToDocumentSecondary logs its own failures, so an error in this step does not
                // reach the catch below.
                CopyToDocumentSecondary(newSourceFilePath, newCatalogCaptureBaseDestinationPath, newDestBaseName, docId);
            }
            catch (Exception ex)
            {
                LogHelper.Log("Document.MoveDocumentSecondary() - " + ex.Message, System.Diagnostics.TraceEventType.Error, "Imaging");
            }
        }

        /// <summary>
        /// Best-effort mirror copy: it creates the destination folder when needed and overwrites
        /// any existing copy. Every failure, including a path that cannot be computed, is logged
        /// and swallowed.
        /// </summary>
        public static void CopyToDocumentSecondary(
            string sourceFilePath, string catalogCaptureBaseDestinationPath, string destBaseName, Guid docId)
        {
            try
            {
                var folderSettings = new XmlKeyedSection.FolderSettings();
                if (!folderSettings.EnableDocumentSecondary)
                {
                    return;
                }

                if (!File.Exists(sourceFilePath))
                {
                    // Thrown only so the catch below logs a missing source in the same way as
                    // other failures.
                    throw new FileNotFoundException();
                }

                var documentSecondaryFilePath = GetDocumentSecondaryFilePath(
                    sourceFilePath, catalogCaptureBaseDestinationPath, destBaseName, docId);
                var documentSecondaryDirectory = Path.GetDirectoryName(documentSecondaryFilePath);

                if (!Directory.Exists(documentSecondaryDirectory))
                {
                    Directory.CreateDirectory(documentSecondaryDirectory);
                }

                // Overwrite is true, so repeating the capture of the same document id replaces its
                // earlier secondary copy.
                File.Copy(sourceFilePath, documentSecondaryFilePath, true);
            }
            catch (Exception Ex)
            {
                LogHelper.Log("Document.CopyToDocumentSecondary() - " + Ex.Message, System.Diagnostics.TraceEventType.Error, "Imaging");
            }
        }

        /// <summary>
        /// Strict version of CopyToDocumentSecondary. It returns the created path, or null when the
        /// feature is disabled. It throws on every failure and never overwrites a copy that already
        /// exists.
        /// </summary>
        public static string CopyToDocumentSecondaryOwned(
            string sourceFilePath, string catalogCaptureBaseDestinationPath, string destBaseName, Guid docId)
        {
            var folderSettings = new XmlKeyedSection.FolderSettings();
            if (!folderSettings.EnableDocumentSecondary)
            {
                return null;
            }

            if (!File.Exists(sourceFilePath))
            {
                throw new FileNotFoundException("The source document for the secondary copy was not found.", sourceFilePath);
            }

            var documentSecondaryFilePath = GetDocumentSecondaryFilePath(
                sourceFilePath, catalogCaptureBaseDestinationPath, destBaseName, docId);
            var documentSecondaryDirectory = Path.GetDirectoryName(documentSecondaryFilePath);

            // Folder creation sits outside the try, so its errors reach the caller without the
            // cleanup step.
            if (!Directory.Exists(documentSecondaryDirectory))
            {
                Directory.CreateDirectory(documentSecondaryDirectory);
            }

            // Tracks whether this call created the destination file, so the cleanup below deletes
            // only a file this call made.
            bool createdDestination = false;

            try
            {
                // FileMode.CreateNew fails if the destination already exists. When that happens
                // the flag stays false, and the existing file is left untouched. FileShare.None
                // keeps other writers and readers out while the copy is in progress.
                using (var sourceStream = new FileStream(
                    sourceFilePath,
                    FileMode.Open,
                    FileAccess.Read,
                    FileShare.Read))
                using (var destinationStream = new FileStream(
                    documentSecondaryFilePath,
                    FileMode.CreateNew,
                    FileAccess.Write,
                    FileShare.None))
                {
                    // Set only once the destination stream is open, which is the point where this
                    // call owns a new, possibly partial, file.
                    createdDestination = true;
                    sourceStream.CopyTo(destinationStream);
                }

                return documentSecondaryFilePath;
            }
            catch
            {
                // Removes a partial copy. A failed delete is logged and does not replace the
                // original error.
                if (createdDestination && File.Exists(documentSecondaryFilePath))
                {
                    try
                    {
                        File.Delete(documentSecondaryFilePath);
                    }
                    catch (Exception cleanupException)
                    {
                        LogHelper.Log(cleanupException);
                    }
                }

                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        /// <summary>
        /// Maps a captured file into the secondary folder. On Windows: base C:\Capture\Cat1\ is
        /// trimmed to C:\Capture\Cat1, whose parent gives C:\Capture\. Source
        /// C:\Capture\Cat1\In\a.pdf then gives the relative part Cat1\In\. Name Invoice.pdf with
        /// the id becomes Invoice_&lt;id in N format&gt;.pdf, placed under the configured
        /// DocumentSecondary root.
        /// </summary>
        private static string GetDocumentSecondaryFilePath(
            string sourceFilePath, string catalogCaptureBaseDestinationPath, string destBaseName, Guid docId)
        {
            // Drops one trailing separator, so that Directory.GetParent returns the folder above
            // the capture base rather than the base itself.
            string prefix = !catalogCaptureBaseDestinationPath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? catalogCaptureBaseDestinationPath
                : catalogCaptureBaseDestinationPath.Substring(0, catalogCaptureBaseDestinationPath.Length - 1);
            string sourceFolderBase = Directory.GetParent(prefix).FullName;
            if (!sourceFolderBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sourceFolderBase += Path.DirectorySeparatorChar.ToString();
            }

            // The source must lie under that parent folder, compared without regard to case.
            // Otherwise there is no relative part to mirror, and MissingFieldException is thrown.
            if (!sourceFilePath.StartsWith(sourceFolderBase, StringComparison.InvariantCultureIgnoreCase))
            {
                throw new MissingFieldException();
            }

            // The secondary root comes from system folder settings. An empty value throws
            // MissingFieldException, as the source check above does.
            string destinationFolderBase = new XmlKeyedSection.SystemFolders().DocumentSecondary;
            if (String.IsNullOrEmpty(destinationFolderBase))
            {
                throw new MissingFieldException();
            }

            // Keeps only the source directory below the parent folder, for example Cat1\In, then
            // makes sure it ends in a separator.
            string relativeSourcePart = Path.GetDirectoryName(sourceFilePath).Substring(sourceFolderBase.Length);
            if (!relativeSourcePart.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                relativeSourcePart += Path.DirectorySeparatorChar.ToString();
            }
            // A leading separator would make the part rooted, and Path.Combine would then discard
            // the configured root, so the separator is removed.
            if (relativeSourcePart.StartsWith(Path.DirectorySeparatorChar.ToString()))
            {
                relativeSourcePart = relativeSourcePart.Substring(1);
            }

            string destExtension = Path.GetExtension(destBaseName);
            string destFileNameWithoutExt = Path.GetFileNameWithoutExtension(destBaseName);
            // Adding the document id in N format keeps same-named files from different documents
            // from colliding in one folder.
            destBaseName = destFileNameWithoutExt + "_" + docId.ToString("N") + destExtension;

            string documentSecondaryFilePath = Path.Combine(destinationFolderBase, relativeSourcePart, destBaseName);
            documentSecondaryFilePath = FilePath.ConstructFilePath(documentSecondaryFilePath, false);

            return documentSecondaryFilePath;
        }

        #endregion

        #region Fields XML Storage

        /// <summary>
        /// Produces &lt;Fields&gt;&lt;Field Name="..." Value="..."/&gt;&lt;/Fields&gt;, one element
        /// per entry in dictionary enumeration order. XmlDocument escapes the attribute values. An
        /// empty dictionary yields &lt;Fields /&gt;.
        /// </summary>
        public static string FieldsByNameToXml(Dictionary<string, string> fieldNamesAndValues)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode rootNode = xmlDoc.CreateElement("Fields");
            rootNode = xmlDoc.AppendChild(rootNode);
            foreach (KeyValuePair<string, string> pair in fieldNamesAndValues)
            {
                XmlNode fieldNode = xmlDoc.CreateElement("Field");

                XmlAttribute attr = xmlDoc.CreateAttribute("Name");
                attr.Value = pair.Key;
                fieldNode.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute("Value");
                attr.Value = pair.Value;
                fieldNode.Attributes.Append(attr);

                rootNode.AppendChild(fieldNode);
            }
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Reads the Fields format back into a dictionary. Null, empty, or a different root gives
        /// an empty dictionary. Text that is not well-formed XML makes LoadXml throw XmlException.
        /// </summary>
        public static Dictionary<string, string> XmlToFieldsByName(string xml)
        {
            // Keys ignore case, so later lookups by field name need not match case.
            Dictionary<string, string> fieldsByName = new Dictionary<string, string>(
                StringComparer.InvariantCultureIgnoreCase);
            if ((xml == null) || (xml.Length < 1))
            {
                return fieldsByName;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlElement rootElement = xmlDoc.DocumentElement;
            // The root name comparison is case-sensitive, so a root of "fields" is treated as not
            // matching and yields an empty result.
            if ((rootElement == null) || (String.Compare(rootElement.Name, "Fields", false) != 0))
            {
                return fieldsByName;
            }
            XmlNodeList fieldNodes = rootElement.ChildNodes;
            foreach (XmlNode fieldNode in fieldNodes)
            {
                string name = fieldNode.Attributes.GetNamedItem("Name").Value;
                string value = fieldNode.Attributes.GetNamedItem("Value").Value;

                // Entries with an empty name are skipped rather than added.
                if ((name != null) && (name.Length >= 1))
                {
                    if (value == null)
                    {
                        value = "";
                    }
                    // With the case-insensitive comparer, two names differing only in case, such
                    // as Amount and AMOUNT, make Add throw ArgumentException.
                    fieldsByName.Add(name, value);
                }
            }
            return fieldsByName;
        }

        /// <summary>
        /// Same layout as FieldsByNameToXml, but each field carries an Id attribute holding the doc
        /// type field's Guid in N format.
        /// </summary>
        public static string FieldsByIdToXml(Dictionary<Guid, string> fieldsAndValues)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode rootNode = xmlDoc.CreateElement("Fields");
            rootNode = xmlDoc.AppendChild(rootNode);
            foreach (KeyValuePair<Guid, string> pair in fieldsAndValues)
            {
                XmlNode fieldNode = xmlDoc.CreateElement("Field");

                XmlAttribute attr = xmlDoc.CreateAttribute("Id");
                attr.Value = pair.Key.ToString("N");
                fieldNode.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute("Value");
                attr.Value = pair.Value;
                fieldNode.Attributes.Append(attr);

                rootNode.AppendChild(fieldNode);
            }
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Reads the Id-keyed Fields format. Null, empty, or a different root gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<Guid, string> XmlToFieldsById(string xml)
        {
            Dictionary<Guid, string> fieldsById = new Dictionary<Guid, string>();
            if ((xml == null) || (xml.Length < 1))
            {
                return fieldsById;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlElement rootElement = xmlDoc.DocumentElement;
            if ((rootElement == null) || (String.Compare(rootElement.Name, "Fields", false) != 0))
            {
                return fieldsById;
            }
            XmlNodeList fieldNodes = rootElement.ChildNodes;
            foreach (XmlNode xmlNode in fieldNodes)
            {
                // The Guid constructor accepts the N format written above, and throws
                // FormatException for text it cannot parse.
                Guid id = new Guid(xmlNode.Attributes.GetNamedItem("Id").Value);
                string value = xmlNode.Attributes.GetNamedItem("Value").Value;

                // Entries whose id is Guid.Empty are skipped. A repeated id makes Add throw
                // ArgumentException.
                if (id != Guid.Empty)
                {
                    if (value == null)
                    {
                        value = "";
                    }
                    fieldsById.Add(id, value);
                }
            }
            return fieldsById;
        }
        #endregion

        #region Approval XML Storage

        /// <summary>
        /// Writes one ApprovalProcessGroup element per group, holding the chosen member id. A user
        /// id attribute is added only for groups that also appear in the second dictionary.
        /// </summary>
        public static string ApprovalProcessesToXml(
            Dictionary<Guid, Guid> ApprovalProcessesByGroup,
            Dictionary<Guid, Guid> ApprovalProcessUsersByGroup)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode rootNode = xmlDoc.CreateElement("ApprovalProcesses");
            rootNode = xmlDoc.AppendChild(rootNode);
            foreach (KeyValuePair<Guid, Guid> pair in ApprovalProcessesByGroup)
            {
                XmlNode fieldNode = xmlDoc.CreateElement("ApprovalProcessGroup");

                XmlAttribute attr = xmlDoc.CreateAttribute("ApprovalProcessGroupId");
                attr.Value = pair.Key.ToString("N");
                fieldNode.Attributes.Append(attr);

                attr = xmlDoc.CreateAttribute("ApprovalProcessGroupMemberId");
                attr.Value = pair.Value.ToString("N");
                fieldNode.Attributes.Append(attr);

                // Users whose group is not in the first dictionary are never written, because the
                // loop runs over the first dictionary only.
                if (ApprovalProcessUsersByGroup.ContainsKey(pair.Key))
                {
                    attr = xmlDoc.CreateAttribute("ApprovalProcessGroupMemberUserId");
                    attr.Value = ApprovalProcessUsersByGroup[pair.Key].ToString("N");
                    fieldNode.Attributes.Append(attr);
                }

                rootNode.AppendChild(fieldNode);
            }
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Reverses ApprovalProcessesToXml. It returns group-to-member pairs and passes
        /// group-to-user pairs out. A missing input or a different root gives two empty
        /// dictionaries.
        /// </summary>
        public static Dictionary<Guid, Guid> XmlToApprovalProcesses(string xml, out Dictionary<Guid, Guid> approvalProcessUsers)
        {
            // Assigned before any early return, so callers always receive a non-null dictionary.
            approvalProcessUsers = new Dictionary<Guid, Guid>();
            Dictionary<Guid, Guid> approvalProcesses = new Dictionary<Guid, Guid>();
            if ((xml == null) || (xml.Length < 1))
            {
                return approvalProcesses;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlElement rootElement = xmlDoc.DocumentElement;
            if ((rootElement == null) || (String.Compare(rootElement.Name, "ApprovalProcesses", false) != 0))
            {
                return approvalProcesses;
            }
            XmlNodeList approvalNodes = rootElement.ChildNodes;
            foreach (XmlNode fieldNode in approvalNodes)
            {
                // The group id must parse, otherwise FormatException propagates. A repeated group
                // makes Add throw ArgumentException.
                Guid groupId = new Guid(fieldNode.Attributes.GetNamedItem("ApprovalProcessGroupId").Value);

                string memberIdString = fieldNode.Attributes.GetNamedItem("ApprovalProcessGroupMemberId").Value;
                Guid memberId;
                // An unparseable member id is stored as Guid.Empty rather than failing the whole
                // read.
                try
                {
                    memberId = new Guid(memberIdString);

                }
                catch
                {
                    memberId = Guid.Empty;
                }

                approvalProcesses.Add(groupId, memberId);

                // The user attribute is optional. When it is missing, empty or unparseable, the
                // group simply has no user entry.
                var node = fieldNode.Attributes.GetNamedItem("ApprovalProcessGroupMemberUserId");

                if (node != null)
                {
                    var userIdString = node.Value;

                    if (!String.IsNullOrEmpty(userIdString))
                    {
                        try
                        {
                            var userId = new Guid(userIdString);
                            approvalProcessUsers.Add(groupId, userId);
                        }
                        catch
                        { }
                    }
                }
            }
            return approvalProcesses;
        }

        #endregion

        /// <summary>
        /// Looks up each field id's doc type field and rekeys its value by field name. This runs
        /// one load per entry.
        /// </summary>
        public static Dictionary<string, string> ConvertFieldsByIdToName(Dictionary<Guid, string> fieldsAndValues)
        {
            Dictionary<string, string> fieldsOfName = new Dictionary<string, string>(
                StringComparer.InvariantCultureIgnoreCase);

            foreach (var pair in fieldsAndValues)
            {
                DocTypeField dtField = new DocTypeField();
                // Ids with no matching field record are dropped without notice.
                if (dtField.LoadByPrimaryKey(pair.Key))
                {
                    // Two ids whose field names differ only in case make Add throw, because keys
                    // ignore case.
                    fieldsOfName.Add(dtField.Name, pair.Value);
                }
            }
            return fieldsOfName;
        }

        /// <summary>
        /// Same lookup as ConvertFieldsByIdToName. The string values are stored unchanged, typed as
        /// object, for consumers that expect object values.
        /// </summary>
        public static Dictionary<string, object> ConvertFieldsByIdAndStringToNameAndObject(Dictionary<Guid, string> fieldsAndValues)
        {
            Dictionary<string, object> fieldsOfName = new Dictionary<string, object>(
                StringComparer.InvariantCultureIgnoreCase);

            foreach (var pair in fieldsAndValues)
            {
                DocTypeField dtField = new DocTypeField();
                if (dtField.LoadByPrimaryKey(pair.Key))
                {
                    fieldsOfName.Add(dtField.Name, pair.Value);
                }
            }
            return fieldsOfName;
        }

        /// <summary>
        /// Resolves each name to a field id within the given doc type only. Names that do not load
        /// are dropped, and the result keeps the caller's values.
        /// </summary>
        public static Dictionary<Guid, string> ConvertFieldsByNameToId(
            Guid docTypeId, Dictionary<string, string> dFieldsByName)
        {
            Dictionary<Guid, string> fieldsOfId = new Dictionary<Guid, string>();
            foreach (var pair in dFieldsByName)
            {
                DocTypeField dtField = new DocTypeField();
                if (dtField.LoadByDocTypeAndName(docTypeId, pair.Key))
                {
                    fieldsOfId.Add(dtField.Id.Value, pair.Value);
                }
            }
            return fieldsOfId;
        }
        #endregion

        #region Details XML Storage

        /// <summary>
        /// Stores the whole details text in a single Details attribute on a DocumentDetails root,
        /// so XmlDocument handles its escaping.
        /// </summary>
        public static string DetailsToXml(string details)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode rootNode = xmlDoc.CreateElement("DocumentDetails");
            rootNode = xmlDoc.AppendChild(rootNode);

            XmlAttribute attr = xmlDoc.CreateAttribute("Details");
            attr.Value = details;
            rootNode.Attributes.Append(attr);

            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Returns an empty string for missing input or a different root. Otherwise it returns the
        /// Details attribute's text.
        /// </summary>
        public static string XmlToDetails(string xml)
        {
            string details = "";

            if ((xml == null) || (xml.Length < 1))
            {
                return details;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
            XmlElement rootElement = xmlDoc.DocumentElement;
            if ((rootElement == null) || (String.Compare(rootElement.Name, "DocumentDetails", false) != 0))
            {
                return details;
            }

            details = rootElement.Attributes.GetNamedItem("Details").Value;

            return details;
        }
        #endregion

        #region XML Descriptor stuffs

        /// <summary>
        /// Constructs XML descriptor for use by plugin to import fields into document record
        /// </summary>
        /// <param name="outputFileName"></param>
        /// <returns></returns>
        public string GetXmlDescriptor(string outputFileName,
            string folderOverride = null,
            string filenameOverride = null,
            bool includeStructuredSelections = false)
        {
            // Builds a capture descriptor: the output file name, a destination made of catalog,
            // document type and optional overrides, then the document's field values. The result
            // is returned as a single XML string.
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode nodeDecl = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmlDoc.AppendChild(nodeDecl);

            // The structured-selection format uses the newer descriptor schema namespace, and the
            // plain format the older one.
            string xmlSchemaUrl = includeStructuredSelections
                ? "http://www.docvendor.example/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.8"
                : "http://www.docvendor.example/XmlSchemas/ContentCentral/XmlCaptureDescriptorV1.2";
            XmlElement rootNode = xmlDoc.CreateElement("document", xmlSchemaUrl);
            xmlDoc.AppendChild(rootNode);

            // Each child is created in the root's namespace. Without this, the serialized children
            // would carry xmlns="" and fall outside the schema.
            XmlElement eleFile = xmlDoc.CreateElement("electronicFile", rootNode.NamespaceURI);
            XmlText txtFile = xmlDoc.CreateTextNode(outputFileName);
            eleFile.AppendChild(txtFile);
            rootNode.AppendChild(eleFile);

            XmlElement eleDest = xmlDoc.CreateElement("destination", rootNode.NamespaceURI);
            XmlElement cat = xmlDoc.CreateElement("catalog", rootNode.NamespaceURI);
            XmlAttribute attrib = xmlDoc.CreateAttribute("documentType");
            // The document type name goes in an attribute, and the catalog name is the element's
            // text. Both are read through the document's doc type relation.
            attrib.Value = this.UpToDocTypeByDocTypeId.Name;
            cat.Attributes.Append(attrib);
            XmlText txtCat = xmlDoc.CreateTextNode(this.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
            cat.AppendChild(txtCat);
            eleDest.AppendChild(cat);

            // Each override element is written only when its value is non-empty, so omitted
            // overrides leave the descriptor unchanged.
            if (!String.IsNullOrEmpty(folderOverride))
            {
                XmlElement eleFolderOverride = xmlDoc.CreateElement("folderOverride", rootNode.NamespaceURI);
                eleFolderOverride.InnerText = folderOverride;
                eleDest.AppendChild(eleFolderOverride);
            }

            if (!String.IsNullOrEmpty(filenameOverride))
            {
                XmlElement eleFileNameOverride = xmlDoc.CreateElement("filenameOverride", rootNode.NamespaceURI);
                eleFileNameOverride.InnerText = filenameOverride;
                eleDest.AppendChild(eleFileNameOverride);
            }

            rootNode.AppendChild(eleDest);

            XmlElement eleFields = xmlDoc.CreateElement("fields", rootNode.NamespaceURI);
            // FieldSelectionXml writes the fields under eleFields, using both the field values and
            // the per-field selection values. The plain loop below does not use the selection
            // values.
            if (includeStructuredSelections)
            {
                FieldSelectionXml.WriteNativeFields(
                    eleFields,
                    GetFieldNamesAndValues(DocTypeFieldLineItemType.Both),
                    GetFieldSelectionValuesByName());
            }
            else
            {
                // Plain format: one <field name="...">value</field> per entry, with the value
                // stored as element text.
                foreach (var fieldData in GetFieldNamesAndValues(DocTypeFieldLineItemType.Both))
                {
                    XmlElement eleField = xmlDoc.CreateElement("field", rootNode.NamespaceURI);
                    XmlAttribute attrName = xmlDoc.CreateAttribute("name");
                    attrName.Value = fieldData.Key;
                    eleField.Attributes.Append(attrName);

                    XmlText txtValue = xmlDoc.CreateTextNode(fieldData.Value);
                    eleField.AppendChild(txtValue);

                    eleFields.AppendChild(eleField);
                }
            }
            rootNode.AppendChild(eleFields);

            return xmlDoc.OuterXml;
        }

        #endregion
    }
}
