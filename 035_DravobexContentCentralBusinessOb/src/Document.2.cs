/*
 * Part of the Document business object that turns a document's index fields into search text and
 * name/value maps, writes field values and approval-process assignments back, and copies a
 * document into another document type and directory. GetFieldsAndValuesTabDelimitedForDtSearch
 * builds a tab-delimited stream of hex-named field records and adds PDF form values when the
 * current major version file qualifies. The approval-process getter and setter temporarily filter
 * DocumentApprovalProcessCollectionByDocumentId on a group id and then restore the caller's
 * filter. Copy builds a new catalog entry inside a database transaction, projects field values,
 * approval processes and capture-form settings onto it, then copies the file and thumbnail.
 * CaptureDeferredCleanupParents resolves the folder records that lie between a vacated folder and
 * its catalog root.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class Document : esDocument, DocumentPropertiesCommon.IIndexFieldData
	{
		/// <summary>
		/// Produces one string of "*name\tvalue\t" records, with each name passed through
		/// NameToLowerToHex. Multi-line fields use MemoFieldText, fields with line items emit one
		/// record per line, and all other fields use IndexFieldText. Fixed trailing records for the
		/// doc type id, optional form values and the document id follow the field records.
		/// </summary>
		public string GetFieldsAndValuesTabDelimitedForDtSearch(DocumentFieldCollection docFields)
		{
			System.Text.StringBuilder textBuilder = new System.Text.StringBuilder();
			
			foreach (DocumentField docField in docFields)
			{
				String value = "";
				if (docField.UpToDocTypeFieldByDocTypeFieldId.MultiLineText.Value)
				{
					// Tabs inside a value become four spaces, so a value cannot be mistaken for
					// the tab delimiter between name and value.
					value = docField.MemoFieldText.Replace("\t", "    ");
					textBuilder.AppendFormat("*{0}\t{1}\t", docField.NameToLowerToHex(), value);
				}
				else if (docField.LineItems != null)
				{
					// Line items are stored as XML on the field and are parsed here before they
					// are enumerated.
					DocumentField.DocumentFieldLineItems lineItems = DocumentField.DocumentFieldLineItems.FromXml(docField.LineItems);
                    int lineIdx = 0;
					foreach (DocumentField.DocumentFieldLineItem line in lineItems)
                    {
						lineIdx++;
						// The counter is incremented before use, so numbering starts at 1, and the
						// {2,4:D4} format pads it to four digits: the third line is written as
						// "<hexname>/Line0003".
						textBuilder.AppendFormat("*{0}/Line{2,4:D4}\t{1}\t", docField.NameToLowerToHex(), line.IndexFieldText, lineIdx);
					}
				}
				else
				{
					value = docField.IndexFieldText.Replace("\t", "    ");
					textBuilder.AppendFormat("*{0}\t{1}\t", docField.NameToLowerToHex(), value);
				}

			}
			// Format "N" writes the Guid as 32 hex digits without hyphens.
			textBuilder.AppendFormat("*{0}\t{1}\t", DocumentField.NameToLowerToHex("AdmCCDocTypeId"), DocTypeId.Value.ToString("N"));

			// Form values are considered only when the current major version can be loaded for
			// this document.
			if (CurrentVersionMajor.LoadCurrentMajor(Id.Value))
			{
				// PDF form extraction runs only for files over 5120 bytes whose path ends in
				// ".pdf", compared case-insensitively; smaller files and other types contribute no
				// form values.
				if (CurrentVersionMajor.DocumentVersionFile.FileSize > 5120 &&
					CurrentVersionMajor.GetDocPath().EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
				{
					// Any failure while opening or reading the PDF falls through to the catch
					// block, which uses the form field XML stored with the version instead.
					try
					{
						using (O2S.Components.PDF4NET.PDFDocument formsDocument = new O2S.Components.PDF4NET.PDFDocument(CurrentVersionMajor.GetDocPath()))
						{
							formsDocument.SerialNumber = @"PDF4NET-SERIAL-PLACEHOLDER";
							// Only the dictionary values are kept, joined by single spaces; the
							// field keys are dropped.
							var formValues = DocTypeCaptureForm.GetFormFields(formsDocument, DocTypeId.Value, CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
							var sb = new System.Text.StringBuilder();
							foreach (var kvp in formValues)
								sb.Append(kvp.Value + " ");

							// Get XFA values
							int objCnt = 0;
							// An explicit stack of (subform, depth) pairs replaces recursion.
							// Top-level subforms start at depth 0, and because the stack is LIFO
							// the tree is walked depth-first with siblings in reverse order.
							Stack<KeyValuePair<O2S.Components.PDF4NET.Forms.XFA.XFASubform, Int32>> xfaSubforms = new Stack<KeyValuePair<O2S.Components.PDF4NET.Forms.XFA.XFASubform, Int32>>();
							foreach (O2S.Components.PDF4NET.Forms.XFA.XFASubform xfaSubform in formsDocument.XFAForm.Subforms)
							{
								xfaSubforms.Push(new KeyValuePair<O2S.Components.PDF4NET.Forms.XFA.XFASubform, Int32>(xfaSubform, 0));
							}
							// The walk stops when the stack is empty or after 200000 subforms have
							// been popped, which bounds the work spent on very large form trees.
							while(xfaSubforms.Count > 0 && objCnt < 200000)
							{
								var currentForm = xfaSubforms.Pop();
								var subform = currentForm.Key;
								var depthLevel = currentForm.Value;
								objCnt++;

								foreach (O2S.Components.PDF4NET.Forms.XFA.XFAField xfaField in subform.Fields)
								{
									// A field whose value cannot be read is skipped silently, so
									// one bad field does not abort collection of the rest.
									try
									{ sb.Append(xfaField.Value.ToString() + " "); }
									catch { }
								}

								// Children are pushed only while depth is below 512. A subform at
								// depth 511 still pushes its children at depth 512; their fields
								// are read, but their own children are never expanded.
								if (depthLevel < 512 && subform.Subforms.Count > 0)
								{
									foreach (O2S.Components.PDF4NET.Forms.XFA.XFASubform xfaSubform in subform.Subforms)
									{
										xfaSubforms.Push(new KeyValuePair<O2S.Components.PDF4NET.Forms.XFA.XFASubform, Int32>(xfaSubform, depthLevel + 1));
									}
								}
							}
							
							// Tabs are replaced and the text is trimmed; the AdmCCFormValues
							// record is written only when something remains.
							string formFieldValues = sb.Replace("\t", "    ").ToString().Trim();
							if (!string.IsNullOrEmpty(formFieldValues))
							{
								textBuilder.AppendFormat("*{0}\t{1}\t", DocumentField.NameToLowerToHex("AdmCCFormValues"), formFieldValues);
							}
						}
					}
					catch
					{
						// Fallback for capture forms. The inner catch swallows its own errors, so
						// the method still reaches the closing AdmCCDocId record.
						try
						{
							if (CurrentVersionMajor.IsCaptureForm.Value)
							{
								string value = "";

								// Each stored form value is trimmed and tab-replaced, and the
								// values are joined with one space between them and none at the
								// start.
								var dictFormFields = XmlToFieldsByName(CurrentVersionMajor.DocumentVersionForm.FormFieldsXml);
								foreach (var kvp in dictFormFields)
								{
									if (value.Length > 0)
										value += " ";
									value += kvp.Value.Trim().Replace("\t", "    ");
								}

								if (!String.IsNullOrEmpty(value))
								{
									textBuilder.AppendFormat("*{0}\t{1}\t", DocumentField.NameToLowerToHex("AdmCCFormValues"), value);
								}
							}
						}
						catch
						{

						}
					}
				}
			}

			// The final record has no trailing tab, unlike every record before it.
			textBuilder.AppendFormat("*{0}\t{1}", DocumentField.NameToLowerToHex("AdmCCDocId"), Id.Value.ToString("N"));

			return textBuilder.ToString();
		}

		/// <summary>
		/// Maps each search field of this document's type, by doc type field id, to its value from
		/// GetFieldData. fieldLineItemType narrows which fields are loaded; Both is the default.
		/// </summary>
		public Dictionary<Guid, string> GetFieldsAndValues(DocTypeFieldLineItemType fieldLineItemType = DocTypeFieldLineItemType.Both)
		{
			var fieldsAndValues = new Dictionary<Guid, string>();

			DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
			docTypeFields.LoadByDocTypeIdAndFieldType(DocTypeId.Value, DocTypeFieldType.Search, fieldLineItemType);
			foreach (var docTypeField in docTypeFields)
			{
				fieldsAndValues.Add(docTypeField.Id.Value, GetFieldData(docTypeField));
			}

			return fieldsAndValues;
		}

		/// <summary>
		/// Uses the document's own DocTypeId.
		/// </summary>
		public Dictionary<string, string> GetFieldNamesAndValues(DocTypeFieldLineItemType fieldLineItemType = DocTypeFieldLineItemType.Both, string dateTimeFormatOverride = null)
		{
			return GetFieldNamesAndValues(DocTypeId.Value, fieldLineItemType, dateTimeFormatOverride);
		}

		/// <summary>
		/// The result is keyed by field name without regard to case, so two search fields whose
		/// names differ only in case would make Add throw. A non-empty dateTimeFormatOverride
		/// reformats date values.
		/// </summary>
		public Dictionary<string, string> GetFieldNamesAndValues(Guid docTypeId, DocTypeFieldLineItemType fieldLineItemType = DocTypeFieldLineItemType.Both, string dateTimeFormatOverride = null)
		{
			// The flag is true whenever an override format is supplied.
			bool ignoreSeconds = !string.IsNullOrEmpty(dateTimeFormatOverride);

			DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
			docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, fieldLineItemType);
			
			Dictionary<string, string> fieldsAndValues = new Dictionary<string, string>(docTypeFields.Count, StringComparer.InvariantCultureIgnoreCase);
			foreach (var docTypeField in docTypeFields)
			{
				String fieldValue = GetFieldData(docTypeField);

				// Reformatting applies only to Date fields without structured selections and with
				// a non-empty value; with an override of "yyyy-MM-dd", for example, the value is
				// rewritten from GetDateFieldData as the date alone.
				if (ignoreSeconds && docTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
				{
					if (!HasStructuredSelections(GetDocumentField(docTypeField.Id.Value)))
					{
						if (!String.IsNullOrEmpty(fieldValue))
						{
							fieldValue = GetDateFieldData(docTypeField.Id.Value).ToString(dateTimeFormatOverride);
						}
					}
				}

				fieldsAndValues.Add(docTypeField.Name, fieldValue);
			}

			return fieldsAndValues;
		}

		/// <summary>
		/// Writes each value through SetFieldData in the dictionary's enumeration order.
		/// </summary>
		public void SetFieldsAndValues(Dictionary<Guid, string> fieldsAndValues)
		{
			foreach (KeyValuePair<Guid, string> kvpFieldsAndValues in fieldsAndValues)
			{
				SetFieldData(kvpFieldsAndValues.Key, kvpFieldsAndValues.Value);
			}
		}

		/// <summary>
		/// Returns group id to group member id for every approval row of this document; the out
		/// dictionary maps group id to user id only for rows that have a user. Two rows with the
		/// same group id make Add throw ArgumentException.
		/// </summary>
		public Dictionary<Guid, Guid> GetApprovalProcesses(out Dictionary<Guid, Guid> approvalProcessUsers)
		{
			approvalProcessUsers = new Dictionary<Guid, Guid>();
			Dictionary<Guid, Guid> approvalProcessMembers = new Dictionary<Guid, Guid>();

			foreach (var approvalProcess in DocumentApprovalProcessCollectionByDocumentId)
			{
				approvalProcessMembers.Add(approvalProcess.ApprovalProcessGroupId.Value, approvalProcess.ApprovalProcessGroupMemberId.Value);
				if (approvalProcess.ApprovalProcessGroupMemberUserId.HasValue)
				{
					approvalProcessUsers.Add(approvalProcess.ApprovalProcessGroupId.Value, approvalProcess.ApprovalProcessGroupMemberUserId.Value);
				}
			}

			return approvalProcessMembers;
		}

		public Guid GetApprovalProcess(Guid approvalProcessGroupId, out Guid? approvalProcessGroupMemberUserId)
		{
			approvalProcessGroupMemberUserId = null;
			// The existing filter is saved so that the finally block can restore the caller's view
			// of the collection even when an exception is thrown.
			string savedFilter = DocumentApprovalProcessCollectionByDocumentId.Filter;
			try
			{
				// The filter expression is built with the DataViewExpression escape helpers and
				// compares the group id's string form.
				DocumentApprovalProcessCollectionByDocumentId.Filter =
					string.Format("{0} = '{1}'", 
					SQLHelper.DataViewExpression.EscapeColumnName("ApprovalProcessGroupId"), 
					SQLHelper.DataViewExpression.EscapeStringValue(approvalProcessGroupId.ToString()));
				// Only an exact single match yields a result; zero or several matches return
				// Guid.Empty with a null user id.
				if (DocumentApprovalProcessCollectionByDocumentId.Count == 1)
				{
                    DocumentApprovalProcess documentApprovalProcess = DocumentApprovalProcessCollectionByDocumentId[0];
                    approvalProcessGroupMemberUserId = DocumentApprovalProcessCollectionByDocumentId[0].ApprovalProcessGroupMemberUserId;
                    return documentApprovalProcess.ApprovalProcessGroupMemberId.Value;
				}
				return Guid.Empty;
			}
			finally
			{
				DocumentApprovalProcessCollectionByDocumentId.Filter = savedFilter;
			}
		}

		/// <summary>
		/// Updates, inserts or removes this document's row for one approval group. With no row and
		/// a non-empty member id a new row is added; with one row an empty member id marks it
		/// deleted, otherwise that row is updated.
		/// </summary>
		public void SetApprovalProcess(Guid approvalProcessGroupId, Guid approvalProcessGroupMemberId, Guid? approvalprocessGroupMemberUserId)
		{
			string savedFilter = DocumentApprovalProcessCollectionByDocumentId.Filter;
			DocumentApprovalProcessCollectionByDocumentId.Filter =
				string.Format("{0} = '{1}'",
				SQLHelper.DataViewExpression.EscapeColumnName("ApprovalProcessGroupId"),
				SQLHelper.DataViewExpression.EscapeStringValue(approvalProcessGroupId.ToString()));
			DocumentApprovalProcess documentApprovalProcess = new DocumentApprovalProcess();
			try
			{
				if (DocumentApprovalProcessCollectionByDocumentId.Count == 0)
				{
					if (approvalProcessGroupMemberId != Guid.Empty)
					{
						documentApprovalProcess = DocumentApprovalProcessCollectionByDocumentId.AddNew();
                    }
				}
				else if (DocumentApprovalProcessCollectionByDocumentId.Count == 1)
				{
                    if (approvalProcessGroupMemberId == Guid.Empty)
                    {
                        DocumentApprovalProcessCollectionByDocumentId[0].MarkAsDeleted();
                        // The finally block still restores the filter on this early return.
                        return;
                    }
                    else
                    {
                        documentApprovalProcess = DocumentApprovalProcessCollectionByDocumentId[0];
                    }
                }
			}
			finally
			{
				// The filter is restored before any field is assigned.
				DocumentApprovalProcessCollectionByDocumentId.Filter = savedFilter;
			}
            documentApprovalProcess.ApprovalProcessGroupId = approvalProcessGroupId;
			documentApprovalProcess.ApprovalProcessGroupMemberId = approvalProcessGroupMemberId;
            // A null user id leaves any user id already on an updated row unchanged.
            if (approvalprocessGroupMemberUserId.HasValue)
            {
                documentApprovalProcess.ApprovalProcessGroupMemberUserId = approvalprocessGroupMemberUserId.Value;
            }
		}

		/// <summary>
		/// Passes no journal, so the file and thumbnail are copied at once rather than staged.
		/// </summary>
		public Document Copy(Guid oldDocTypeId, Guid newDocTypeId, string destDirectory, User user)
		{
			return Copy(oldDocTypeId, newDocTypeId, destDirectory, user, null);
		}

		/// <summary>
		/// Creates a copy of this document under newDocTypeId in destDirectory. All database work
		/// happens in one transaction scope that is completed only at the end, so an exception
		/// before that leaves the scope uncompleted.
		/// </summary>
		internal Document Copy(Guid oldDocTypeId, Guid newDocTypeId, string destDirectory, User user, DocumentTransferFileJournal journal)
		{
			DocType desDocType = new DocType();
			desDocType.LoadByPrimaryKey(newDocTypeId);

			string destFileName = this.CurrentVersionMajor.DocumentVersionFile.BaseName;
			// The destination path is derived from the directory and the current file's base name
			// through FilePath.ConstructFilePath.
			string destPath = FilePath.ConstructFilePath(System.IO.Path.Combine(destDirectory, destFileName), 1, true);

			// The directory is created before any file is written into it.
			if (!System.IO.Directory.Exists(destDirectory))
				System.IO.Directory.CreateDirectory(destDirectory);
			
			using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
			{
				Guid? parentId = null;

				// The new catalog entry has no parent document.
				Document newDoc = AddDocToCatalog(parentId, newDocTypeId, destFileName, destPath, false, user, null);
				Dictionary<string, string> fieldsByName = new Dictionary<string, string>();

				// When the type changes, each old search field is matched to a like-named new
				// field through FilterToLikeNamed and the first match is used; old fields with no
				// match are not carried over.
				if (newDocTypeId != oldDocTypeId)
				{
				    DocTypeFieldCollection oldDocTypeFields = new DocTypeFieldCollection();
				    oldDocTypeFields.LoadByDocTypeIdAndFieldType(oldDocTypeId, DocTypeFieldType.Search,
				        DocTypeFieldLineItemType.Both);

				    DocTypeFieldCollection newDocTypeFields = new DocTypeFieldCollection();
				    newDocTypeFields.LoadByDocTypeIdAndFieldType(newDocTypeId, DocTypeFieldType.Search,
				        DocTypeFieldLineItemType.Both);

				    foreach (DocTypeField oldField in oldDocTypeFields)
				    {
				        newDocTypeFields.FilterToLikeNamed(oldField);
				        if (newDocTypeFields.Count > 0)
				        {
				            DocTypeField newField = newDocTypeFields[0];
				            var projection = CrossCatalogTransfer.ProjectValue(this, oldField, newField);

				            // Selection-based values move as a selection snapshot and the rest as
				            // a scalar, but the scalar is recorded by name either way. Two old
				            // fields mapping to the same new name would make Add throw.
				            if (projection.Selections != null)
				            {
				                newDoc.TransferFieldSelectionSnapshot(
				                    newField.Id.Value, GetDocumentField(oldField.Id.Value));
				            }
				            else
				            {
				                newDoc.SetFieldData(newField.Id.Value, projection.Scalar);
				            }
				            fieldsByName.Add(newField.Name, projection.Scalar);
				        }
				    }
				    // Clears the filter left behind by the last FilterToLikeNamed call.
				    newDocTypeFields.Filter = "";
				}
				else
				{
				    // With the same type, each search field is projected onto itself.
				    DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
				    docTypeFields.LoadByDocTypeIdAndFieldType(newDocTypeId, DocTypeFieldType.Search,
				        DocTypeFieldLineItemType.Both);

				    foreach (DocTypeField field in docTypeFields)
				    {
				        var projection = CrossCatalogTransfer.ProjectValue(this, field, field);
				        if (projection.Selections != null)
				        {
				            newDoc.TransferFieldSelectionSnapshot(
				                field.Id.Value, GetDocumentField(field.Id.Value));
				        }
				        else
				        {
				            newDoc.SetFieldData(field.Id.Value, projection.Scalar);
				        }
				        fieldsByName.Add(field.Name, projection.Scalar);
				    }
				}

				var oldApprovalProcessCollection = new List<DocumentApprovalProcess>();
				// When the type changes, only approval rows whose group belongs to the new doc
				// type are carried over.
				foreach (DocumentApprovalProcess approvalProcessGroup in DocumentApprovalProcessCollectionByDocumentId)
				{
					if (newDocTypeId != oldDocTypeId)
					{
						if (approvalProcessGroup.UpToApprovalProcessGroupByApprovalProcessGroupId.DocTypeId != newDocTypeId)
							continue;
					}
					oldApprovalProcessCollection.Add(approvalProcessGroup);
                    newDoc.SetApprovalProcess(
                        approvalProcessGroup.ApprovalProcessGroupId.Value, 
                        approvalProcessGroup.ApprovalProcessGroupMemberId.Value,
                        approvalProcessGroup.ApprovalProcessGroupMemberUserId);
				}

				// Marks the new version's action as a copy.
				newDoc.CurrentVersionMajor.ActionType = DocumentVersion.ActionEnum.Copy.ToString();
				// "Document Type" is recorded only when no field already uses that name.
				if (!fieldsByName.ContainsKey("Document Type"))
					fieldsByName.Add("Document Type", desDocType.Name);
				// Adds each carried approval group to the name map as group name to process name,
				// and, when a user is set, "<group> <localized user label>" to that user's domain
				// user name.
				foreach (DocumentApprovalProcess oldApprovalProcessGroup in oldApprovalProcessCollection)
				{
					if (!fieldsByName.ContainsKey(oldApprovalProcessGroup.UpToApprovalProcessGroupByApprovalProcessGroupId.Name))
						fieldsByName.Add(oldApprovalProcessGroup.UpToApprovalProcessGroupByApprovalProcessGroupId.Name, oldApprovalProcessGroup.UpToApprovalProcessGroupMemberByApprovalProcessGroupMemberId.UpToApprovalProcessByApprovalProcessId.Name);
					if (oldApprovalProcessGroup.ApprovalProcessGroupMemberUserId.HasValue)
					{
						if (!fieldsByName.ContainsKey(oldApprovalProcessGroup.UpToUserByApprovalProcessGroupMemberUserId.DomainUserName))
							fieldsByName.Add(oldApprovalProcessGroup.UpToApprovalProcessGroupByApprovalProcessGroupId.Name + " " + ResourceFiles.LocalizedResources.SR_User, oldApprovalProcessGroup.UpToUserByApprovalProcessGroupMemberUserId.DomainUserName);
					}
				}
                // The version's key/value XML is built from the name map combined with the new
                // document's field selection values by name.
                newDoc.CurrentVersionMajor.XmlKeyValuePairs = FieldSelectionXml.AddByName(FieldsByNameToXml(fieldsByName), newDoc.GetFieldSelectionValuesByName());

				// Capture-form settings are copied onto a new form row; the .Value reads require
				// those nullable settings to be set on the source.
				if (this.CurrentVersionMajor.IsCaptureForm.Value)
				{
					newDoc.CurrentVersionMajor.IsCaptureForm = true;
					newDoc.CurrentVersionMajor.DocumentVersionForm.AddNew();
					newDoc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = this.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml;
					newDoc.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum = this.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SubmitButtonName = this.CurrentVersionMajor.DocumentVersionForm.SubmitButtonName;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SubmitButtonVisibility = this.CurrentVersionMajor.DocumentVersionForm.SubmitButtonVisibility;
					newDoc.CurrentVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments = this.CurrentVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments;
					newDoc.CurrentVersionMajor.DocumentVersionForm.AllowSubmitRevisions = this.CurrentVersionMajor.DocumentVersionForm.AllowSubmitRevisions;
					newDoc.CurrentVersionMajor.DocumentVersionForm.AllowSubmissionByEmailRecipients = this.CurrentVersionMajor.DocumentVersionForm.AllowSubmissionByEmailRecipients;
					newDoc.CurrentVersionMajor.DocumentVersionForm.ExpirationInterval = this.CurrentVersionMajor.DocumentVersionForm.ExpirationInterval;
					newDoc.CurrentVersionMajor.DocumentVersionForm.ExpirationMultiplier = this.CurrentVersionMajor.DocumentVersionForm.ExpirationMultiplier.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.IsDynamicSubmitOnlyForm = this.CurrentVersionMajor.DocumentVersionForm.IsDynamicSubmitOnlyForm.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SupportAnnotationField = this.CurrentVersionMajor.DocumentVersionForm.SupportAnnotationField.Value;
                    newDoc.CurrentVersionMajor.DocumentVersionForm.SupportSignatureField = this.CurrentVersionMajor.DocumentVersionForm.SupportSignatureField.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SubmitLeft = this.CurrentVersionMajor.DocumentVersionForm.SubmitLeft.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SubmitTop = this.CurrentVersionMajor.DocumentVersionForm.SubmitTop.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SubmitWidth = this.CurrentVersionMajor.DocumentVersionForm.SubmitWidth.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.SubmitHeight = this.CurrentVersionMajor.DocumentVersionForm.SubmitHeight.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.AllowRevisionsByAnnotationsOnly = this.CurrentVersionMajor.DocumentVersionForm.AllowRevisionsByAnnotationsOnly.Value;
					newDoc.CurrentVersionMajor.DocumentVersionForm.MinimumAnnotations = this.CurrentVersionMajor.DocumentVersionForm.MinimumAnnotations.Value;
                    newDoc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = this.CurrentVersionMajor.DocumentVersionForm.SignatureCount.Value;
                }

				// Copy file size. 
				// This is done, so we don't have to check for one if the document is opened. 
				newDoc.CurrentVersionMajor.NewVersionFile.FileSize = this.CurrentVersionMajor.DocumentVersionFile.FileSize.Value;

				// Saved before the files are copied. With a journal the copies are only staged,
				// not performed here.
				newDoc.Save();

				if (journal == null)
				{
				    // File.Copy without the overwrite flag throws if a file already exists at
				    // destPath.
				    System.IO.File.Copy(this.CurrentVersionMajor.GetDocPath(), destPath);
				}
				else
				{
				    journal.Stage(this.CurrentVersionMajor.GetDocPath(), destPath, false);
				}

				// Save thumb 
				string thumbPath = this.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ThumbnailPath;
				// A thumbnail is copied only when the source has a thumbnail path; the new path is
				// built from destPath with the same extension and may overwrite an existing file.
				if (!String.IsNullOrEmpty(thumbPath))
				{
					string newThumbPath = newDoc.CurrentVersionMajor.DocumentVersionFile.DocumentVersionThumbnail.ConstructAndSaveThumbnailPath(destPath, System.IO.Path.GetExtension(thumbPath), false);
					if (journal == null)
					{
					    System.IO.File.Copy(thumbPath, newThumbPath, true);
					}
					else
					{
					    journal.Stage(thumbPath, newThumbPath, false);
					}
				}

				// One ServiceCommand is saved for each version file of the new document, each
				// receiving the ids gathered so far and the destination catalog id.
				List<Guid> docversionIdsAdded = new List<Guid>();
				DocumentVersionFileCollection documentVersionFiles = new DocumentVersionFileCollection();
				documentVersionFiles.LoadCustom(newDoc.Id.Value);
				foreach (DocumentVersionFile documentVersionFile in documentVersionFiles)
				{
					docversionIdsAdded.Add(documentVersionFile.DocumentVersionId.Value);
					ServiceCommand serviceCommand = new ServiceCommand();
					serviceCommand.SetCatalogCommandAddAndUpdateListedAtomic(desDocType.CatalogId.Value, docversionIdsAdded);
					serviceCommand.Save();
				}

				// Also copies the file to the destination catalog's capture base path.
				CopyToDocumentSecondary(destPath, desDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, destFileName, newDoc.Id.Value);

				// The transaction is completed only after every step above has succeeded.
				ts.Complete();
				return newDoc;
			}
		}

		/// <summary>
		/// Finds the deepest registered catalog folder that equals or contains originalFolder,
		/// lists the ancestors strictly between them, and returns the folder records found for
		/// those ancestors, nearest first. Throws when more than 128 ancestors exist or when the
		/// loaded records are ambiguous or do not match.
		/// </summary>
		private static System.Collections.Generic.IList<DeferredFolderCleanupParent>
			CaptureDeferredCleanupParents(string originalFolder, Catalog catalog)
		{
			DeferredFolderCleanupRequest.ValidatePath(originalFolder);

			System.Collections.Generic.List<DeferredFolderCleanupParent> captured =
				new System.Collections.Generic.List<DeferredFolderCleanupParent>();

			string catalogRoot = null;
			foreach (CatalogFolderToCatalog registered in catalog.CatalogFolderToCatalogCollectionByCatalogId)
			{
				if (string.IsNullOrWhiteSpace(registered.Folder))
					continue;

				// Paths are made absolute and stripped of trailing separators; a bare drive such
				// as "C:" gets its separator back so that it denotes the drive root.
				string current = System.IO.Path.GetFullPath(registered.Folder)
					.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);

				if (current.Length == 2 && current[1] == ':')
					current += System.IO.Path.DirectorySeparatorChar;

				// Greatest registered root that contains the vacated folder.
				DeferredFolderCleanupRequest.ValidatePath(current);
				// The longest matching root wins: with registered roots D:\Docs and D:\Docs\Sales,
				// the folder D:\Docs\Sales\East\Q1 gets the root D:\Docs\Sales.
				if ((string.Equals(
						current.TrimEnd(System.IO.Path.DirectorySeparatorChar),
						originalFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar),
						System.StringComparison.OrdinalIgnoreCase)
						|| DeferredFolderCleanupRequest.IsStrictAncestor(current, originalFolder))
					&& (catalogRoot == null || current.Length > catalogRoot.Length))
				{
					catalogRoot = current;
				}
			}

			// No containing root means there is nothing to clean up.
			if (catalogRoot == null)
				return captured;

			System.Collections.Generic.List<string> expectedParents =
				new System.Collections.Generic.List<string>();
			// Walks upward from the parent of originalFolder while still strictly below the root;
			// in the example above this yields only D:\Docs\Sales\East, since the folder itself
			// and the root are both excluded.
			for (string parentPath = System.IO.Path.GetDirectoryName(
					originalFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar,
						System.IO.Path.AltDirectorySeparatorChar));
				parentPath != null && DeferredFolderCleanupRequest.IsStrictAncestor(catalogRoot, parentPath);
				parentPath = System.IO.Path.GetDirectoryName(parentPath))
			{
				// Stops at 128 ancestors rather than building an unbounded parameter list.
				if (expectedParents.Count >= 128)
					throw new System.InvalidOperationException(
						"Cleanup ancestor bound exceeded.");

				expectedParents.Add(parentPath);
			}

			if (expectedParents.Count == 0)
				return captured;

			DeferredCleanupParentCollection parents = new DeferredCleanupParentCollection();
			EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
			System.Collections.Generic.List<string> placeholders = new System.Collections.Generic.List<string>();

			// Each ancestor becomes parameter @parentN with exactly one trailing separator, so the
			// query matches DocFolder values stored in that form.
			for (int parentIndex = 0; parentIndex < expectedParents.Count; parentIndex++)
			{
				string parameterName = "parent" + parentIndex.ToString(
					System.Globalization.CultureInfo.InvariantCulture);
				parameters.Add(
					parameterName,
					expectedParents[parentIndex].TrimEnd(
						System.IO.Path.DirectorySeparatorChar,
						System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar);
				placeholders.Add("@" + parameterName);
			}

			// TOP(129) fetches one row more than the limit, which makes more than 128 matches
			// detectable.
			parents.LoadParentPaths(
				"SELECT TOP(129) [Id],[DocFolder] FROM [" + parents.es.Source +
				"] WHERE [DocFolder] IN (" +
				string.Join(",", placeholders) + ")",
				parameters);

			if (parents.Count > 128)
				throw new System.InvalidOperationException(
					"Ambiguous cleanup ancestors.");

			System.Collections.Generic.Dictionary<string, System.Guid> identityByFolder =
				new System.Collections.Generic.Dictionary<string, System.Guid>(
					System.StringComparer.OrdinalIgnoreCase);
			foreach (DocumentFolder parent in parents)
			{
				string normalizedFolder = parent.DocFolder == null ? null
					: parent.DocFolder.TrimEnd(
						System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);

				// Every row needs an id and a folder that, once trimmed, equals one of the
				// expected ancestors, and no folder may appear twice; otherwise the whole capture
				// fails.
				if (!parent.Id.HasValue || normalizedFolder == null
					|| !System.Linq.Enumerable.Contains<string>(expectedParents, normalizedFolder,
						System.StringComparer.OrdinalIgnoreCase)
					|| identityByFolder.ContainsKey(normalizedFolder))
					throw new System.InvalidOperationException(
						"Cleanup ancestor identity differs.");

				identityByFolder.Add(normalizedFolder, parent.Id.Value);
			}

			// Results follow expectedParents order, nearest ancestor first; ancestors without a
			// record are left out.
			for (int parentIndex = 0; parentIndex < expectedParents.Count; parentIndex++)
			{
				System.Guid identity;
				if (identityByFolder.TryGetValue(expectedParents[parentIndex], out identity))
				{
					captured.Add(new DeferredFolderCleanupParent(identity, expectedParents[parentIndex]));
				}
			}

			return captured;
		}

		/// <summary>
		/// Forwards with deferEmptyFolderCleanup set to false.
		/// </summary>
		public void Move(
			Guid oldDocTypeId,
			Guid newDocTypeId,
			string destDirectory,
			string baseFileName,
			Guid? actingUserId,
			System.Collections.Generic.Dictionary<Guid, string> mergedFields,
			string domainUserName,
			DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker,
			bool incrementMinorVersion,
			bool updateSearchIndex,
			bool processSubfoldersWhenEmptyingDeletedFolders,
			bool isWorkflowAction)
		{
			Move(
				oldDocTypeId, newDocTypeId, destDirectory, baseFileName, actingUserId, mergedFields, domainUserName,
				folderTracker, incrementMinorVersion, updateSearchIndex, processSubfoldersWhenEmptyingDeletedFolders,
				isWorkflowAction, false);
		}

		/// <summary>
		/// Forwards with null as the final argument to the fuller overload.
		/// </summary>
		public void Move(
			Guid oldDocTypeId,
			Guid newDocTypeId,
			string destDirectory,
			string baseFileName,
			Guid? actingUserId,
			System.Collections.Generic.Dictionary<Guid, string> mergedFields,
			string domainUserName,
			DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker,
			bool incrementMinorVersion,
			bool updateSearchIndex,
			bool processSubfoldersWhenEmptyingDeletedFolders,
			bool isWorkflowAction,
			bool deferEmptyFolderCleanup)
		{
			Move(
				oldDocTypeId, newDocTypeId, destDirectory, baseFileName, actingUserId, mergedFields, domainUserName,
				folderTracker, incrementMinorVersion, updateSearchIndex, processSubfoldersWhenEmptyingDeletedFolders,
				isWorkflowAction, deferEmptyFolderCleanup, null);
		}
	}
}
