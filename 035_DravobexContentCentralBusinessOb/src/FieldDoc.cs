/*
 * Reads and writes named metadata fields on a document file through one abstract interface:
 * CreateInstance picks a PDF or a compound-file implementation from the path's extension, and
 * callers then get or set fields and must finish with Close. The two static helpers wrap that
 * whole open, access and close sequence for bulk reads or writes, always closing the document in
 * finally, and saving only on the write path.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects {

    /// <summary>
    /// An MS Office or PDF document the metafields of which can be read and written.<para/>
    /// This class is a static factory class and the CreateInstance static method<para/>
    /// allows one to create an instance of the appropriate subclass of FieldDoc depending<para/>
    /// on the document type.
    /// </summary>
    public abstract class FieldDoc {

        public abstract bool IsFieldReadOnly(string FieldName);

        public abstract string GetFieldData(string FieldName);

        public abstract void SetFieldData(string FieldName, string Data);

        /// <param name="SaveBeforeClose">Write all content to the underlying file if true.</param>
        public abstract void Close(bool SaveBeforeClose);

        /// <summary>
        /// Only a ".pdf" ending, matched case-insensitively, selects the PDF class, so every other
        /// extension, such as ".doc", ".xls" or ".ppt", goes to the compound-file class;
        /// readOnlyIfDso is passed only to that class, and generatePDFA only to the PDF one.
        /// </summary>
        public static FieldDoc CreateInstance(string filePath, bool readOnlyIfDso,
                                              bool? generatePDFA)
        {
            if (filePath.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase)) {
                return new PdfFieldDoc(filePath, generatePDFA);
            } else {
                return new OpenMcdfFieldDoc(filePath, readOnlyIfDso);
            }
        }

        public static bool IsFileExtensionMetafieldEditable(string fileName) {
            return true;
        }

        private static readonly string[] MetafieldEditableExtensions =
            new string[] { ".pdf", ".doc", ".xls", ".ppt" };

        public static Dictionary<string, string> GetDocTypeFieldNamesAndValues(Guid docTypeId,
                                                            string docPath, bool generatePDFA,
                                                            DocTypeFieldLineItemType fieldLineItemType) {
            FieldDoc fieldDoc = null;
            // Keys compare case-insensitively, so "Title" and "title" count as the same key.
            Dictionary<string, string> dFields =
                new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            try {
                DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
                // Only the doc type's Search fields for the given line item type are loaded; the
                // document is opened after they load.
                dtfc.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, fieldLineItemType);
                fieldDoc = CreateInstance(docPath, true, generatePDFA);
                foreach (DocTypeField dtf in dtfc) {
                    try {
                        // A failure on one field, including a duplicate name, skips just that
                        // field, so the other fields still load.
                        dFields.Add(dtf.Name, fieldDoc.GetFieldData(dtf.Name));
                    } catch { }
                }
            } catch { } finally {
                // Closed without saving, because this path only reads.
                if (fieldDoc != null) {
                    fieldDoc.Close(false);
                }
            }
            return dFields;
        }

        public static void SetDocTypeFieldNamesAndValues(Dictionary<string, string> dFields,
                                                          string docPath, bool generatePDFA) {
            FieldDoc fieldDoc = null;
            try {
                // Opened with readOnlyIfDso false, because this path writes.
                fieldDoc = CreateInstance(docPath, false, generatePDFA);
                foreach (KeyValuePair<string, string> kvp in dFields) {
                    try {
                        fieldDoc.SetFieldData(kvp.Key, kvp.Value);
                    } catch { }
                }
            } catch { } finally {
                if (fieldDoc != null) {
                    // Saves on close even if some fields failed to set; fields that were set are
                    // written.
                    fieldDoc.Close(true);
                }
            }
        }
    }
}
