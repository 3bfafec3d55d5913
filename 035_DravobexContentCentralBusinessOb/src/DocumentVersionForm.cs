/*
 * Business entity and collection for per-version capture form settings, built on EntitySpaces. New
 * entities get fixed defaults. String columns for form type, submit button visibility and
 * expiration interval are exposed as enum properties that parse and store enum names. The parent
 * version is loaded on first access, registered as a pre-save parent, and its Id is copied into
 * DocumentVersionId just before save. The collection adds a batch loader by version Ids plus typed
 * query, enumeration and lookup helpers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentVersionForm : esDocumentVersionForm
    {
		private DocumentVersion _UpToDocumentVersion;
		private DocumentVersionFormQuery query;

		public DocumentVersionForm()
		{
		}

		public DocumentVersionForm(DataRow row) : base(row) 
		{
		}

		/// <summary>
		/// Defaults for a new row: every boolean option off and an empty field map serialised to
		/// XML. Form type is Pdf, the submit button name is empty and its visibility Ignored.
		/// Expiration is interval Hour with multiplier 12, and MinimumAnnotations is 1.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			this.AllowFieldUpdatesFromDocuments = false;
			this.AllowSubmitRevisions = false;
			this.AllowSubmissionByEmailRecipients = false;
			this.IsDynamicSubmitOnlyForm = false;
			this.SupportAnnotationField = false;
			this.SupportSignatureField = false;
			this.FormFieldsXml = Document.FieldsByNameToXml(new Dictionary<string, string>());
			this.FormTypeEnum = CaptureFormType.Pdf;
			this.SubmitButtonName = "";
			this.SubmitButtonVisibility = DocTypeCaptureForm.VisibilityType.Ignored.ToString();
			this.ExpirationInterval = DocTypeCaptureForm.ExpirationIntervalType.Hour.ToString();
			this.ExpirationMultiplier = 12;
			this.AllowRevisionsByAnnotationsOnly = false;
			this.MinimumAnnotations = 1;
		}

		#region Enumerated Properties
		
		public CaptureFormType FormTypeEnum
		{
			get 
			{
				// Case-insensitive, so a stored "pdf" reads as Pdf; a null or unknown FormType
				// throws from Enum.Parse.
				return (CaptureFormType)Enum.Parse(typeof(CaptureFormType), this.FormType, true);
			}
			set
			{
				this.FormType = value.ToString();
			}
		}

		public string FormTypeExtension
		{
			get
			{
				// The lower-cased enum name with a leading dot, so Pdf gives ".pdf"; throws
				// whenever FormTypeEnum does.
				return '.' + this.FormTypeEnum.ToString().ToLowerInvariant();
			}
		}

		public DocTypeCaptureForm.VisibilityType SubmitButtonVisibilityEnum
		{
			get
			{
				DocTypeCaptureForm.VisibilityType ret;
			    try
			    {
			        // Case-sensitive here, unlike the other enum properties. A null, empty or
			        // unknown stored value falls back to Ignored instead of throwing.
			        ret = (DocTypeCaptureForm.VisibilityType)Enum.Parse(typeof (DocTypeCaptureForm.VisibilityType), this.SubmitButtonVisibility);
			    }
                catch (Exception)
                {
                    return DocTypeCaptureForm.VisibilityType.Ignored;
                }
				return ret;
			}
			set
			{
				this.SubmitButtonVisibility = value.ToString();
			}
		}

		public DocTypeCaptureForm.ExpirationIntervalType ExpirationIntervalEnum
		{
			get 
			{
				// Case-insensitive and, unlike SubmitButtonVisibilityEnum, lets parse errors
				// propagate.
				return (DocTypeCaptureForm.ExpirationIntervalType)Enum.Parse(typeof(DocTypeCaptureForm.ExpirationIntervalType), this.ExpirationInterval, true);
			}
			set
			{
				this.ExpirationInterval = value.ToString();
			}
		}
		#endregion

		#region Parent Properties
		
		[XmlIgnore]
		public DocumentVersion UpToDocumentVersion
		{
			get
			{
				// Returns null while DocumentVersionId is null; otherwise it loads the version by
				// Id once, caches it and registers it as a pre-save parent.
				if(_UpToDocumentVersion == null)
				{
					if(this.DocumentVersionId != null)
					{
						_UpToDocumentVersion = new DocumentVersion();
						_UpToDocumentVersion.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentVersion", _UpToDocumentVersion);
						_UpToDocumentVersion.Query.Where(_UpToDocumentVersion.Query.Id == this.DocumentVersionId);
						_UpToDocumentVersion.Query.Load();
					}
				}
				
				return _UpToDocumentVersion;
			}
			
			// The key is not written here; ApplyPreSaveKeys copies the parent's Id into
			// DocumentVersionId at save. PropertyChanged fires on every set.
			set
			{
				this.RemovePreSave("UpToDocumentVersion");

				if(value == null)
				{
					_UpToDocumentVersion = null;
				}
				else
				{
					_UpToDocumentVersion = value;
					this.SetPreSave("UpToDocumentVersion", _UpToDocumentVersion);
				}

				this.OnPropertyChanged("UpToDocumentVersion");
			}
		}
		#endregion

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}

		/// <summary>
		/// Before save, copies the cached parent's Id into DocumentVersionId unless the entity is
		/// deleted; a parent never read leaves the key as it is.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToDocumentVersion != null)
			{
				this.DocumentVersionId = this._UpToDocumentVersion.Id;
			}
		}
	
		protected override void ApplyPostSaveKeys()
		{

		}

		protected override void ApplyPostOneSaveKeys()
		{

		}
		
		override protected IMetadata Meta
		{
			get { return DocumentVersionFormMetadata.Meta(); }
		}
		
		/// <summary>
		/// Returns the same instance as Query; QueryReset clears it for both.
		/// </summary>
		override protected esDocumentVersionFormQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocumentVersionFormQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		[BrowsableAttribute( false )]
		public DocumentVersionFormQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new DocumentVersionFormQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocumentVersionFormQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
    }

    [XmlType("DocumentVersionFormCollection")]
    [Serializable]
    public class DocumentVersionFormCollection : esDocumentVersionFormCollection, IEnumerable<DocumentVersionForm>, System.Collections.IEnumerable
    {
        private DocumentVersionFormQuery query;

        /// <summary>
        /// Batch load DocumentVersionForms by a list of document version IDs.
        /// Returns all forms associated with any of the specified document versions.
        /// </summary>
        public static DocumentVersionFormCollection LoadByDocumentVersionIdsBatch(System.Collections.Generic.List<Guid> documentVersionIds)
        {
            DocumentVersionFormCollection coll = new DocumentVersionFormCollection();
            // A null or empty list returns an empty collection without running any query.
            if (documentVersionIds == null || documentVersionIds.Count == 0) return coll;

            string tableName = new DocumentVersionForm().es.Source;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendFormat("SELECT * FROM [{0}] WHERE [DocumentVersionId] IN (", tableName);

            // Build parameter placeholders
            esParameters parms = new esParameters();
            // One parameter per Id, so two Ids give "IN (@p0,@p1)"; duplicates match each row
            // once.
            for (int i = 0; i < documentVersionIds.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.AppendFormat("@p{0}", i);
                parms.Add("p" + i, documentVersionIds[i]);
            }
            sb.Append(")");

            coll.Load(esQueryType.Text, sb.ToString(), parms);
            return coll;
        }

        /// <summary>
		/// 	Returns the entities of the collection as a list.
		/// </summary>
		/// <param name="coll"></param>
		/// <returns></returns>
		public static implicit operator List<DocumentVersionForm>(DocumentVersionFormCollection coll)
		{
			List<DocumentVersionForm> list = new List<DocumentVersionForm>();
			// Copies the references into a new list via the typed enumerator; the list does not
			// track later changes to the collection.
			foreach (DocumentVersionForm rec in coll) list.Add(rec);
			return list;
		}

		override protected IMetadata Meta
		{
			get { return DocumentVersionFormMetadata.Meta(); }
		}
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocumentVersionFormQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentVersionForm(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new DocumentVersionForm();
		}
		
		#region Query Logic
		[BrowsableAttribute( false )]
		public DocumentVersionFormQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentVersionFormQuery();
					InitQuery(this.query);
				}
				
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocumentVersionFormQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		#region IEnumerable<DocumentVersionForm> Members

		System.Collections.Generic.IEnumerator<DocumentVersionForm> System.Collections.Generic.IEnumerable<DocumentVersionForm>.GetEnumerator()
		{
			// The as cast yields null for any element that is not a DocumentVersionForm.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;

			System.Collections.IEnumerator iterator = enumer.GetEnumerator();

			while (iterator.MoveNext())
			   yield return iterator.Current as DocumentVersionForm;
		}

		#endregion
		
		#region AddNew (Typed)

        public DocumentVersionForm AddNew()
        {
            DocumentVersionForm entity = base.AddNewEntity() as DocumentVersionForm;
            
            return entity;
        }

		#endregion
		
		#region FindByPrimaryKey (Typed)

		/// <summary>
		/// 	Finds a single entity based on it's primary key values. 
		/// </summary>
		/// <returns>
		/// 	A <see cref="DocumentVersionForm"/> object.
		/// </returns>
		public DocumentVersionForm FindByPrimaryKey(System.Guid documentVersionId)
		{
			// Returns null when the base lookup yields anything other than a DocumentVersionForm.
			return base.FindByPrimaryKey(documentVersionId) as DocumentVersionForm;
		}

		#endregion
    }
}
