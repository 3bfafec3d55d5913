using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentVersion : esDocumentVersion
	{
		const string defaultUserName = "Content Central";	
		
		/// <summary>
	    /// Instantiates a new blank DocumentVersion object, and
	    /// sets key, default and row values.
	    /// </summary>
	    public override void AddNew()
        {
            base.AddNew();
			this.VersionMajor = 1;
            this.VersionMinor = 0;
            this.DomainUserName = DocumentVersion.defaultUserName;
            this.ActionType = DocumentVersion.ActionEnum.Creation.ToString();
            this.CreatedUtc = DateTime.UtcNow; // initialize to current time
            this.IsCaptureForm = false;
            this.CreatedByWorkflow = false;
            this.NewVersionFile.AddNew();
        }

		public bool LoadCurrentMajor(System.Guid docId)
		{
			var sql = new StringBuilder();
			sql.AppendFormat("SELECT [t1].* FROM [{0}] AS [t1]", this.es.Source);
			sql.AppendFormat(" WHERE [t1].{0} = (", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat("  SELECT MAX([t2].{0})", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat("  FROM [{0}] AS [t2]", this.es.Source);
			sql.AppendFormat("  WHERE [t1].{0} = [t2].{0}", DocumentVersion.ColumnNames.DocumentId);
			sql.AppendFormat("   AND [t1].{0} = 0)", DocumentVersion.ColumnNames.VersionMinor);
			sql.AppendFormat(" AND [t1].{0} = @docId", DocumentVersion.ColumnNames.DocumentId);

			var parameters = new EntitySpaces.Interfaces.esParameters();
			parameters.Add("docId", docId);

			return this.Load(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parameters);
		}

		public void SetPreloadedDocumentVersionFile(DocumentVersionFile file)
		{
			this._DocumentVersionFile = file;
		}

		public void SetPreloadedDocumentVersionForm(DocumentVersionForm form)
		{
			this._DocumentVersionForm = form;
		}

		public bool LoadCurrent(System.Guid docId)
		{
			var sql = new StringBuilder();
			sql.AppendFormat("SELECT [t1].* FROM [{0}] AS [t1]", this.es.Source);
			sql.AppendFormat(" WHERE [t1].{0} = (", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat("  SELECT MAX([t2].{0})", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat("  FROM [{0}] AS [t2]", this.es.Source);
			sql.AppendFormat("  WHERE [t1].{0} = [t2].{0}", DocumentVersion.ColumnNames.DocumentId);
			sql.AppendFormat("   AND [t1].{0} = (", DocumentVersion.ColumnNames.VersionMinor);
			sql.AppendFormat("  SELECT MAX([t3].{0})", DocumentVersion.ColumnNames.VersionMinor);
			sql.AppendFormat("  FROM [{0}] AS [t3]", this.es.Source);
			sql.AppendFormat("  WHERE [t2].{0} = [t3].{0}", DocumentVersion.ColumnNames.DocumentId);
			sql.AppendFormat("   AND [t3].{0} = [t1].{0}))", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat(" AND [t1].{0} = @docId", DocumentVersion.ColumnNames.DocumentId);

			var parameters = new EntitySpaces.Interfaces.esParameters();
			parameters.Add("docId", docId);

			return this.Load(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parameters);
		}

		public System.Guid? GetVersionMajorId()
		{
			if (this.VersionMinor.Value == 0)
				return this.Id;
			var search = new DocumentVersion();
			search.Query.Select(search.Query.Id);
			search.Query.Where(
				search.Query.DocumentId == this.DocumentId.Value
				 && search.Query.VersionMajor == this.VersionMajor.Value
				 && search.Query.VersionMinor == 0);
			if (search.Query.Load())
				return search.Id;
			return null;
		}

		public static DocumentVersion AddNewMajor(
			System.Guid docId,
			string domainUserName,
			ActionEnum actionType)
		{
			return AddNewMajorCore(
				docId,
				domainUserName,
				actionType,
				EntitySpaces.Interfaces.esTransactionScopeOption.RequiresNew,
				null);
		}

		internal static DocumentVersion AddNewMajor(
			System.Guid docId,
			string domainUserName,
			ActionEnum actionType,
			ApprovalSignatureOperation owner,
			System.Guid expectedCurrentMajorId)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");
			owner.AssertReceivingDocument(docId);
			return AddNewMajorCore(
				docId,
				domainUserName,
				actionType,
				EntitySpaces.Interfaces.esTransactionScopeOption.Required,
				expectedCurrentMajorId);
		}

		internal static DocumentVersion AddNewMajor(
			System.Guid docId,
			string domainUserName,
			ActionEnum actionType,
			DocumentMoveTransaction owner,
			System.Guid expectedCurrentMajorId)
		{
			if (owner == null)
				throw new ArgumentNullException("owner");
			owner.AssertWritable();
			if (expectedCurrentMajorId == Guid.Empty)
				throw new ArgumentException("A reviewed major version is required.");
			return AddNewMajorCore(
				docId,
				domainUserName,
				actionType,
				EntitySpaces.Interfaces.esTransactionScopeOption.Required,
				expectedCurrentMajorId);
		}

		static DocumentVersion AddNewMajorCore(
			System.Guid docId,
			string domainUserName,
			ActionEnum actionType,
			EntitySpaces.Interfaces.esTransactionScopeOption scopeOption,
			System.Guid? expectedCurrentMajorId)
		{
			var origDocVersionMajor = new DocumentVersion();
			using (var scope = new DatabaseTransactionScope(scopeOption))
			{
				var sql = new StringBuilder();
				sql.AppendFormat(
					"SELECT [t1].* FROM [{0}] AS [t1] WITH (UPDLOCK)",
					origDocVersionMajor.es.Source);
				sql.AppendFormat(" WHERE [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
				sql.AppendFormat("  SELECT MAX([t2].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
				sql.AppendFormat(
					"   FROM [{0}] AS [t2] WITH (UPDLOCK)",
					origDocVersionMajor.es.Source);
				sql.AppendFormat(
					"   WHERE [t1].[{0}] = [t2].[{0}]",
					DocumentVersion.ColumnNames.DocumentId);
				sql.AppendFormat("   AND [t1].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
				sql.AppendFormat(" AND [t1].[{0}] = @docId", DocumentVersion.ColumnNames.DocumentId);

				var parameters = new EntitySpaces.Interfaces.esParameters();
				parameters.Add("docId", docId);

				var found = origDocVersionMajor.Load(
					EntitySpaces.Interfaces.esQueryType.Text,
					sql.ToString(),
					parameters);
				if (expectedCurrentMajorId != null
					 && (!found || origDocVersionMajor.Id != expectedCurrentMajorId))
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_CONFLICT",
						"The receiving document changed before its signature could be published. Refresh the approval before trying again.");
				var nextMajor = 1 + origDocVersionMajor.VersionMajor.Value;
				var baseName = origDocVersionMajor.DocumentVersionFile.BaseName;
				var captureForm = origDocVersionMajor.IsCaptureForm.Value;
				var sourceForm = origDocVersionMajor.DocumentVersionForm;
				var dir = origDocVersionMajor
					.DocumentVersionFile
					.UpToDocumentFolderByDocumentFolderId
					.DocFolder;
				var newPath = FilePath.ConstructFilePath(
					Path.Combine(dir, baseName),
					nextMajor,
					true);

				origDocVersionMajor = new DocumentVersion();
				origDocVersionMajor.AddNew();
				origDocVersionMajor.DocumentId = docId;
				origDocVersionMajor.DomainUserName = domainUserName;
				origDocVersionMajor.ActionType = actionType.ToString();
				origDocVersionMajor.VersionMajor = nextMajor;
				origDocVersionMajor.VersionMinor = 0;
				origDocVersionMajor.IsCaptureForm = captureForm;
				if (origDocVersionMajor.IsCaptureForm.Value)
				{
					origDocVersionMajor.DocumentVersionForm.AllowFieldUpdatesFromDocuments =
						sourceForm.AllowFieldUpdatesFromDocuments;
					origDocVersionMajor.DocumentVersionForm.AllowSubmitRevisions =
						sourceForm.AllowSubmitRevisions;
					origDocVersionMajor.DocumentVersionForm.AllowSubmissionByEmailRecipients =
						sourceForm.AllowSubmissionByEmailRecipients;
					origDocVersionMajor.DocumentVersionForm.FormTypeEnum =
						sourceForm.FormTypeEnum;
					origDocVersionMajor.DocumentVersionForm.SubmitButtonName =
						sourceForm.SubmitButtonName;
					origDocVersionMajor.DocumentVersionForm.SubmitButtonVisibility =
						sourceForm.SubmitButtonVisibility;
					origDocVersionMajor.DocumentVersionForm.ExpirationInterval =
						sourceForm.ExpirationInterval;
					origDocVersionMajor.DocumentVersionForm.ExpirationMultiplier =
						sourceForm.ExpirationMultiplier.Value;
					origDocVersionMajor.DocumentVersionForm.IsDynamicSubmitOnlyForm =
						sourceForm.IsDynamicSubmitOnlyForm.Value;
					origDocVersionMajor.DocumentVersionForm.SupportAnnotationField =
						sourceForm.SupportAnnotationField.Value;
					origDocVersionMajor.DocumentVersionForm.SupportSignatureField =
						sourceForm.SupportSignatureField.Value;
					origDocVersionMajor.DocumentVersionForm.SubmitLeft =
						sourceForm.SubmitLeft.Value;
					origDocVersionMajor.DocumentVersionForm.SubmitTop =
						sourceForm.SubmitTop.Value;
					origDocVersionMajor.DocumentVersionForm.SubmitWidth =
						sourceForm.SubmitWidth.Value;
					origDocVersionMajor.DocumentVersionForm.SubmitHeight =
						sourceForm.SubmitHeight.Value;
					origDocVersionMajor.DocumentVersionForm.AllowRevisionsByAnnotationsOnly =
						sourceForm.AllowRevisionsByAnnotationsOnly.Value;
					origDocVersionMajor.DocumentVersionForm.MinimumAnnotations =
						sourceForm.MinimumAnnotations.Value;
				}
				origDocVersionMajor.DocumentVersionAnnotations.Annotation = "";
				origDocVersionMajor.Save();

				var newFile = new DocumentVersionFile();
				newFile.AddNew();
				newFile.DocumentVersionId = origDocVersionMajor.Id.Value;
				newFile.BaseName = baseName;
				newFile.DocumentVersionFullText.DocumentVersionId =
					origDocVersionMajor.Id.Value;
				newFile.DocumentVersionThumbnail.DocumentVersionId =
					origDocVersionMajor.Id.Value;
				origDocVersionMajor.NewVersionFile = newFile;
				origDocVersionMajor.SetDocPath(newPath, null);
				newFile.Save();
				scope.Complete();
			}
			return origDocVersionMajor;
		}

		public static DocumentVersion AddNewMinor(
			System.Guid docId,
			string domainUserName,
			ActionEnum actionType,
			bool isWorkflowAction)
		{
			var docVersion = new DocumentVersion();
			using (var scope = new DatabaseTransactionScope())
			{
				var sql = new StringBuilder();
				sql.AppendFormat(
					"SELECT [t1].* FROM [{0}] AS [t1] WITH (UPDLOCK)",
					docVersion.es.Source);
				sql.AppendFormat(" WHERE [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
				sql.AppendFormat("  SELECT MAX([t2].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
				sql.AppendFormat(
					"   FROM [{0}] AS [t2] WITH (UPDLOCK)",
					docVersion.es.Source);
				sql.AppendFormat(
					"   WHERE [t1].[{0}] = [t2].[{0}])",
					DocumentVersion.ColumnNames.DocumentId);
				sql.AppendFormat(" AND [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMinor);
				sql.AppendFormat("  SELECT MAX([t2].[{0}])", DocumentVersion.ColumnNames.VersionMinor);
				sql.AppendFormat(
					"   FROM [{0}] AS [t2] WITH (UPDLOCK)",
					docVersion.es.Source);
				sql.AppendFormat(
					"   WHERE [t1].[{0}] = [t2].[{0}]",
					DocumentVersion.ColumnNames.VersionMajor);
				sql.AppendFormat(
					"   AND [t1].[{0}] = [t2].[{0}])",
					DocumentVersion.ColumnNames.DocumentId);
				sql.AppendFormat(" AND [t1].[{0}] = @docId", DocumentVersion.ColumnNames.DocumentId);

				var parameters = new EntitySpaces.Interfaces.esParameters();
				parameters.Add("docId", docId);

				docVersion.Load(
					EntitySpaces.Interfaces.esQueryType.Text,
					sql.ToString(),
					parameters);

				var major = docVersion.VersionMajor.Value;
				var minor = 1 + docVersion.VersionMinor.Value;

				var pagesCaptured = docVersion.PagesCaptured;

				docVersion = new DocumentVersion();
				docVersion.AddNew();
				docVersion.DocumentId = docId;
				docVersion.DomainUserName = domainUserName;
				docVersion.ActionType = actionType.ToString();
				docVersion.VersionMajor = major;
				docVersion.VersionMinor = minor;
				docVersion.CreatedByWorkflow = isWorkflowAction;
				docVersion.PagesCaptured = pagesCaptured;
				docVersion.Save();
				scope.Complete();
			}
			return docVersion;
		}

        public string ChangeExtension(string newExtension)
        {
            if (!newExtension.StartsWith("."))
                newExtension = "." + newExtension;
            this.DocumentVersionFile.BaseName = Path.ChangeExtension(this.DocumentVersionFile.BaseName, newExtension);
            var baseNameToCheck = Path.ChangeExtension(this.DocumentVersionFile.DocName, newExtension);
            var targetPath = FilePath.CheckForExistingFile(
                this.DocumentVersionFile.UpToDocumentFolderByDocumentFolderId.DocFolder,
                baseNameToCheck);
            this.DocumentVersionFile.DocName = Path.GetFileName(targetPath);
            this.DocumentVersionFile.Save();
            return this.GetDocPath();
        }

        public static string GetDocPathByDocVersionId(Guid docVersionId)
        {
            var path = new DocumentPath();
            if (path.LoadByDocumentVersion(docVersionId))
                return path.DocPath;
            return "";
        }

        public static Dictionary<Guid, string> GetDocPathsByVersionIds(List<Guid> versionIds)
        {
            var result = new Dictionary<Guid, string>();
            if (versionIds == null || versionIds.Count == 0)
                return result;

            var requestedIds = new List<Guid>();
            var requestedIdSet = new HashSet<Guid>();
            foreach (var versionId in versionIds)
            {
                if (requestedIdSet.Add(versionId))
                    requestedIds.Add(versionId);
            }

            var docVersions = new List<DocumentVersion>();
            for (int offset = 0; offset < requestedIds.Count; offset += 1000)
            {
                var chunk = requestedIds.GetRange(
                    offset,
                    Math.Min(1000, requestedIds.Count - offset));
                foreach (var item in DocumentVersionCollection.LoadByIdsBatch(chunk))
                    docVersions.Add(item);
            }

            if (docVersions.Count == 0)
                return result;

            var majorVersionIdByDocIdAndMajor = new Dictionary<Guid, Dictionary<int, Guid>>();
            foreach (var docVersion in docVersions)
                AddMajorVersionToMap(majorVersionIdByDocIdAndMajor, docVersion);

            var documentsNeedingMajorLookup = new List<Guid>();
            var seenDocumentIds = new HashSet<Guid>();
            foreach (var docVersion in docVersions)
            {
                if (!docVersion.DocumentId.HasValue
					 || !docVersion.VersionMinor.HasValue
					 || !docVersion.VersionMajor.HasValue
					 || docVersion.VersionMinor.Value == 0)
                {
                    continue;
                }
                Dictionary<int, Guid> majorsForDocument;
                if (majorVersionIdByDocIdAndMajor.TryGetValue(docVersion.DocumentId.Value, out majorsForDocument))
                {
                    if (majorsForDocument.ContainsKey(docVersion.VersionMajor.Value))
                        continue;
                }
                if (seenDocumentIds.Add(docVersion.DocumentId.Value))
                    documentsNeedingMajorLookup.Add(docVersion.DocumentId.Value);
            }

            for (int offset = 0; offset < documentsNeedingMajorLookup.Count; offset += 1000)
            {
                var chunk = documentsNeedingMajorLookup.GetRange(
                    offset,
                    Math.Min(1000, documentsNeedingMajorLookup.Count - offset));
                foreach (var docVersion in DocumentVersionCollection.LoadMajorsByDocumentIdsBatch(chunk))
                    AddMajorVersionToMap(majorVersionIdByDocIdAndMajor, docVersion);
            }

            var majorVersionIdByVersionId = new Dictionary<Guid, Guid>();
            var majorVersionIds = new List<Guid>();
            var seenMajorVersionIds = new HashSet<Guid>();
            foreach (var docVersion in docVersions)
            {
                if (!docVersion.Id.HasValue || !docVersion.VersionMinor.HasValue)
                    continue;

                Guid majorVersionId;
                if (docVersion.VersionMinor.Value == 0)
                {
                    majorVersionId = docVersion.Id.Value;
                }
                else
                {
                    if (!docVersion.DocumentId.HasValue || !docVersion.VersionMajor.HasValue)
                        continue;
                    Dictionary<int, Guid> majorsForDocument;
                    if (!majorVersionIdByDocIdAndMajor.TryGetValue(docVersion.DocumentId.Value, out majorsForDocument))
                        continue;
                    if (!majorsForDocument.TryGetValue(docVersion.VersionMajor.Value, out majorVersionId))
                        continue;
                }

                majorVersionIdByVersionId[docVersion.Id.Value] = majorVersionId;
                if (seenMajorVersionIds.Add(majorVersionId))
                    majorVersionIds.Add(majorVersionId);
            }

            var pathByDocVersionId = new Dictionary<Guid, string>();
            for (int offset = 0; offset < majorVersionIds.Count; offset += 1000)
            {
                var chunk = majorVersionIds.GetRange(
                    offset,
                    Math.Min(1000, majorVersionIds.Count - offset));
                var paths = DocumentPathCollection.LoadByDocumentVersionIdsBatch(chunk);
                foreach (var docPath in paths)
                {
                    if (!docPath.DocumentVersionId.HasValue)
                        continue;
                    if (!pathByDocVersionId.ContainsKey(docPath.DocumentVersionId.Value))
                        pathByDocVersionId[docPath.DocumentVersionId.Value] = docPath.DocPath;
                }
            }

            foreach (var mapping in majorVersionIdByVersionId)
            {
                string docPath;
                if (pathByDocVersionId.TryGetValue(mapping.Value, out docPath))
                    result[mapping.Key] = docPath;
            }
            return result;
        }

        static void AddMajorVersionToMap(
            Dictionary<Guid, Dictionary<int, Guid>> majorIdByDocIdAndMajor,
            DocumentVersion docVersion)
        {
            if (!docVersion.Id.HasValue
				 || !docVersion.DocumentId.HasValue
				 || !docVersion.VersionMajor.HasValue
				 || !docVersion.VersionMinor.HasValue
				 || docVersion.VersionMinor.Value != 0)
            {
                return;
            }

            Dictionary<int, Guid> majorCache;
            if (!majorIdByDocIdAndMajor.TryGetValue(docVersion.DocumentId.Value, out majorCache))
            {
                majorCache = new Dictionary<int, Guid>();
                majorIdByDocIdAndMajor[docVersion.DocumentId.Value] = majorCache;
            }

            if (!majorCache.ContainsKey(docVersion.VersionMajor.Value))
                majorCache[docVersion.VersionMajor.Value] = docVersion.Id.Value;
        }

        public static Guid? GetVersionMajorIdByVersionId(Guid docVersionId)
        {
            var docVersion = new DocumentVersion();
            if (docVersion.LoadByPrimaryKey(docVersionId))
            {
                if (docVersion.VersionMinor.Value == 0)
                    return docVersionId;

                var major = new DocumentVersion();
                major.Query.Where(
                    major.Query.DocumentId == docVersion.DocumentId.Value
                     && major.Query.VersionMajor == docVersion.VersionMajor.Value
                     && major.Query.VersionMinor == 0);

                if (major.Query.Load())
                    return major.Id;
            }
            return null;
        }

        public void SetDocPath(string value, DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker folderTracker)
        {
            if (value == null || value.Trim().Length < 1)
                return;
            value = value.Trim();
            var folder = DocumentFolder.AddFolderAndParents(FilePath.GetDirectory(value), folderTracker);
            this.NewVersionFile.DocumentFolderId = (Guid)folder.Id;
            this.NewVersionFile.DocName = Path.GetFileName(value);
        }

        public string GetDocPath()
        {
            var path = new DocumentPath();
            if (path.LoadByDocumentVersion(this.GetVersionMajorId().Value))
                return path.DocPath;
            return "";
        }

		#region DocumentSCollectionByCurrentDocumentVersionId - Zero To Many
		
		[System.Xml.Serialization.XmlIgnore]
		public DocumentSCollection DocumentSCollectionByCurrentDocumentVersionId
		{
			get
			{
				if(this._DocumentSCollectionByCurrentDocumentVersionId == null)
				{
					this._DocumentSCollectionByCurrentDocumentVersionId = new DocumentSCollection();
					this._DocumentSCollectionByCurrentDocumentVersionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocumentSCollectionByCurrentDocumentVersionId", this._DocumentSCollectionByCurrentDocumentVersionId);

					if(this.Id != null)
					{
						this._DocumentSCollectionByCurrentDocumentVersionId.Query.Where(this._DocumentSCollectionByCurrentDocumentVersionId.Query.CurrentDocumentVersionId == this.Id);
						this._DocumentSCollectionByCurrentDocumentVersionId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocumentSCollectionByCurrentDocumentVersionId.fks.Add(DocumentSMetadata.ColumnNames.CurrentDocumentVersionId, this.Id);
					}
				}

				return this._DocumentSCollectionByCurrentDocumentVersionId;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._DocumentSCollectionByCurrentDocumentVersionId != null)
				{
					this.RemovePostSave("DocumentSCollectionByCurrentDocumentVersionId");
					this._DocumentSCollectionByCurrentDocumentVersionId = null;
					
					this.OnPropertyChanged("DocumentSCollectionByCurrentDocumentVersionId");
				}
			}
		}

		private DocumentSCollection _DocumentSCollectionByCurrentDocumentVersionId;
		#endregion

		
		#region DocumentVersionAnnotations - Zero To One
		
		[System.Xml.Serialization.XmlIgnore]
		public DocumentVersionAnnotations DocumentVersionAnnotations
		{
			get
			{
				if(this._DocumentVersionAnnotations == null)
				{
					this._DocumentVersionAnnotations = new DocumentVersionAnnotations();
					this._DocumentVersionAnnotations.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentVersionAnnotations", this._DocumentVersionAnnotations);

					if(this.Id != null)
					{
						this._DocumentVersionAnnotations.Query.Where(this._DocumentVersionAnnotations.Query.DocumentVersionId == this.Id);
						this._DocumentVersionAnnotations.Query.Load();
					}
				}

				return this._DocumentVersionAnnotations;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._DocumentVersionAnnotations != null)
				{
					this.RemovePostOneSave("DocumentVersionAnnotations");
					this._DocumentVersionAnnotations = null;
					
					this.OnPropertyChanged("DocumentVersionAnnotations");
				}
			}
		}

		private DocumentVersionAnnotations _DocumentVersionAnnotations;
		#endregion

		
		#region DocumentVersionFile - Zero To One
		
		[System.Xml.Serialization.XmlIgnore]
		public DocumentVersionFile DocumentVersionFile
		{
			get
			{
				if(this._DocumentVersionFile == null)
				{
					this._DocumentVersionFile = new DocumentVersionFile();
					this._DocumentVersionFile.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentVersionFile", this._DocumentVersionFile);

					if(this.Id != null)
					{
						this._DocumentVersionFile.Query.Where(this._DocumentVersionFile.Query.DocumentVersionId == this.Id);
						this._DocumentVersionFile.Query.Load();
					}
				}

				return this._DocumentVersionFile;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._DocumentVersionFile != null)
				{
					this.RemovePostOneSave("DocumentVersionFile");
					this._DocumentVersionFile = null;
					
					this.OnPropertyChanged("DocumentVersionFile");
				}
			}
		}

		private DocumentVersionFile _DocumentVersionFile;
		#endregion

		
		#region DocumentVersionFileCB - Zero To One
		
		[System.Xml.Serialization.XmlIgnore]
		public DocumentVersionFileCB DocumentVersionFileCB
		{
			get
			{
				if(this._DocumentVersionFileCB == null)
				{
					this._DocumentVersionFileCB = new DocumentVersionFileCB();
					this._DocumentVersionFileCB.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentVersionFileCB", this._DocumentVersionFileCB);

					if(this.Id != null)
					{
						this._DocumentVersionFileCB.Query.Where(this._DocumentVersionFileCB.Query.DocumentVersionId == this.Id);
						this._DocumentVersionFileCB.Query.Load();
					}
				}

				return this._DocumentVersionFileCB;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._DocumentVersionFileCB != null)
				{
					this.RemovePostOneSave("DocumentVersionFileCB");
					this._DocumentVersionFileCB = null;
					
					this.OnPropertyChanged("DocumentVersionFileCB");
				}
			}
		}

		private DocumentVersionFileCB _DocumentVersionFileCB;
		#endregion

		
		#region DocumentVersionForm - Zero To One
		
		[System.Xml.Serialization.XmlIgnore]
		public DocumentVersionForm DocumentVersionForm
		{
			get
			{
				if(this._DocumentVersionForm == null)
				{
					this._DocumentVersionForm = new DocumentVersionForm();
					this._DocumentVersionForm.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("DocumentVersionForm", this._DocumentVersionForm);

					if(this.Id != null)
					{
						this._DocumentVersionForm.Query.Where(this._DocumentVersionForm.Query.DocumentVersionId == this.Id);
						this._DocumentVersionForm.Query.Load();
					}
				}

				return this._DocumentVersionForm;
			}
			
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._DocumentVersionForm != null)
				{
					this.RemovePostOneSave("DocumentVersionForm");
					this._DocumentVersionForm = null;
					
					this.OnPropertyChanged("DocumentVersionForm");
				}
			}
		}

		private DocumentVersionForm _DocumentVersionForm;
		#endregion

				
		
		#region UpToDocumentByDocumentId
		
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				if(this._UpToDocumentByDocumentId == null && DocumentId != null)
				{
					this._UpToDocumentByDocumentId = new Document();
					this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
					this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
					this._UpToDocumentByDocumentId.Query.Load();
				}

				return this._UpToDocumentByDocumentId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocumentByDocumentId");
				

				bool changed = this._UpToDocumentByDocumentId != value;

				if(value == null)
				{
					this.DocumentId = null;
					this._UpToDocumentByDocumentId = null;
				}
				else
				{
					this.DocumentId = value.Id;
					this._UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}
		#endregion
		
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "DocumentSCollectionByCurrentDocumentVersionId", typeof(DocumentSCollection), new DocumentS()));
			return props;
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrement keys
		/// from the database after a save.
		/// </summary>
        protected override void ApplyPreSaveKeys()
        {
			if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrement keys
		/// from the database after a save.
		/// </summary>
        protected override void ApplyPostSaveKeys()
        {
			if(this._DocumentSCollectionByCurrentDocumentVersionId != null)
			{
				foreach(DocumentS obj in this._DocumentSCollectionByCurrentDocumentVersionId)
				{
					if(obj.es.IsAdded)
					{
						obj.CurrentDocumentVersionId = this.Id;
					}
				}
			}

		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrement keys
		/// from the database after a save.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
			if(this._DocumentVersionAnnotations != null && this._DocumentVersionAnnotations.es.IsAdded)
			{
				this._DocumentVersionAnnotations.DocumentVersionId = this.Id;
			}
			if(this._DocumentVersionFile != null && this._DocumentVersionFile.es.IsAdded)
			{
				this._DocumentVersionFile.DocumentVersionId = this.Id;
			}
			if(this._DocumentVersionFileCB != null && this._DocumentVersionFileCB.es.IsAdded)
			{
				this._DocumentVersionFileCB.DocumentVersionId = this.Id;
			}
			if(this._DocumentVersionForm != null && this._DocumentVersionForm.es.IsAdded)
			{
				this._DocumentVersionForm.DocumentVersionId = this.Id;
			}
		}
        
		public DocumentVersionFile NewVersionFile = new BusinessObjects.DocumentVersionFile();
		
		public string PropertyChanges = "";

        #region Constructors

	    public DocumentVersion() { }
		
		public DocumentVersion(DataRow row) : base(row) { }

		#endregion

		#region IMetadata

		protected override IMetadata Meta
		{
			get	{ return DocumentVersionMetadata.Meta(); }
		}

		#endregion

        #region Dynamic * Properties

		override protected esDocumentVersionQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocumentVersionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[BrowsableAttribute(false)]
		public DocumentVersionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentVersionQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		
		public bool Load(DocumentVersionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

        #region Dynamic Query

		DocumentVersionQuery query;

        #endregion
		
        #region DO NOT EDIT. Generated by EntitySpaces Architect

        public enum ActionEnum
		{
			/// <summary>
			/// Document Created.
			/// </summary>
			Creation = 0,
			/// <summary>
			/// Document Copied.
			/// </summary>
			Copy = 1,
			/// <summary>
			/// Document Moved.
			/// </summary>
			Move = 2,
			/// <summary>
			/// Document is Checked Out.
			/// </summary>
			CheckOut = 3,
			/// <summary>
			/// Document Check Out Canceled.
			/// </summary>
			CheckOutUndo = 4,
			/// <summary>
			/// Document Is Checked In.
			/// </summary>
			CheckIn = 5,
			/// <summary>
			/// File Appended To Document.
			/// </summary>
			Append = 6,
			/// <summary>
			/// File Replaced.
			/// </summary>
			Replace = 7,
			/// <summary>
			/// Document Renamed.
			/// </summary>
			Properties = 8,
			/// <summary>
			/// New File Uploaded.
			/// </summary>
			UploadNew = 9,
			/// <summary>
			/// Approval Process Started.
			/// </summary>
			ApprovalProcessBegin = 10,
			/// <summary>
			/// Approval Process Stopped.
			/// </summary>
			ApprovalProcessEnd = 11,
			/// <summary>
			/// Document Was Approved.
			/// </summary>
			ApprovalProcessApprove = 12,
			/// <summary>
			/// A Vote Was Cast.
			/// </summary>
			ApprovalProcessVote = 13,
			/// <summary>
			/// Document Was Rejected.
			/// </summary>
			ApprovalProcessReject = 14,
			/// <summary>
			/// Priority Assigned.
			/// </summary>
			ApprovalProcessPriorityAssign = 15,
			/// <summary>
			/// Assigned To Work Queue.
			/// </summary>
			WorkQueueAssign = 16,
			/// <summary>
			/// Removed From Work Queue.
			/// </summary>
			WorkQueueRemove = 17,
			/// <summary>
			/// Work Queue Assignment Expired.
			/// </summary>
			WorkQueueExpiration = 18,
			/// <summary>
			/// Assignment Expiration Added Or Changed.
			/// </summary>
			WorkQueueExpirationAssign = 19,
			/// <summary>
			/// Retention Policy Applied.
			/// </summary>
			RetentionPolicyAddUpdate = 20,
			/// <summary>
			/// Retention Policy Removed.
			/// </summary>
			RetentionPolicyRemove = 21,
			/// <summary>
			/// Annotations Changed.
			/// </summary>
			Annotations = 22,
            MakeSearchable = 23,
            SignatureDistribution = 24,
            SignatureSubmission = 25,
            SignatureCompletion = 26,
            ReasonForAccess = 27,
            DocumentCreatedFromTemplate = 28,
            ApprovalProcessStepAssigned = 29,
            ApprovalProcessStepCanceled = 30,
            ApprovalProcessStepReassigned = 31,
            ApprovalRequestExpired = 32,
            ApprovalStepCompleted = 33,
            ApprovalStepDelegated = 34,
            ApprovalStepError = 35,
            WorkQueueItemCanceled = 36,
            WorkQueueItemCompleted = 37,
            WorkQueueItemForceUnassigned = 38,
            WorkQueueItemUnassigned = 39,
            IndexingError = 40,
            DocumentIndexed = 41,
            IndexingInProgress = 42,
            WorkflowWired = 43

        }
		
		#endregion
	}
}
