/*
 * Represents one approval-process completion row, with parent DocType and Document references kept
 * in step with the DocTypeId and DocumentId columns. Reading a parent loads it by id on first
 * access and registers it as a pre-save dependency. Assigning a parent updates the id column and
 * registers it again. Before saving, ApplyPreSaveKeys copies the cached parents' current ids back
 * into the foreign-key columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class ApprovalProcessCompletion : esApprovalProcessCompletion
    {
        
        /// <summary>
        /// Kinds of completion a row can record; this file only declares them.
        /// </summary>
        public enum TypeOfCompletion
        {
            Approved,
            Rejected,
            Removed
        }
        
        #region Overrides

        /// <summary>
        /// Returns an empty list, so no child collections are treated as hierarchical properties of
        /// this entity.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

        /// <summary>
        /// Skipped for deleted rows. Only parents already cached in the backing fields are read, so
        /// no lazy load happens here.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        /// <summary>
		/// Creates a DocType based upon UpToDocTypeByDocTypeId, lazy-loads it if necessary,
		/// and then sets the association within the current instance.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
                // Loads at most once, and only when DocTypeId has a value. If no row matches, the
                // empty DocType stays cached and is returned, and later reads do not retry. It
                // uses this row's connection name so both entities read from the same database.
                if(_UpToDocTypeByDocTypeId == null)
				{
					if (this.DocTypeId.HasValue)
					{
						_UpToDocTypeByDocTypeId = new DocType();
						_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;

						this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
						_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
						_UpToDocTypeByDocTypeId.Query.Load();
					}
				}
				return _UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// The old pre-save registration is dropped first. A non-null value registers again
				// under the same key, while null clears both DocTypeId and the cache.
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				
				// Reference comparison, so assigning the same object again raises no change
				// notification.
				bool changed = _UpToDocTypeByDocTypeId != value;

				if (value == null)
				{
					this.DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					_UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
                if(changed)
                {
				    this.OnPropertyChanged("UpToDocTypeByDocTypeId");
                }
			}
		}

		/// <summary>
		/// Creates a Document based upon UpToDocumentByDocumentId, lazy-loads it if necessary,
		/// and then sets the association within the current instance.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
                // Same lazy load and caching as the DocType property, keyed on DocumentId.
                if(_UpToDocumentByDocumentId == null)
				{
					if (this.DocumentId.HasValue)
					{
						_UpToDocumentByDocumentId = new Document();
						_UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;

						this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
						_UpToDocumentByDocumentId.Query.Where(_UpToDocumentByDocumentId.Query.Id == this.DocumentId);
						_UpToDocumentByDocumentId.Query.Load();
					}
				}
				return _UpToDocumentByDocumentId;
			}
			
			set
			{
				// Mirrors the DocType setter for DocumentId and its cached Document.
				this.RemovePreSave("UpToDocumentByDocumentId");
				
				bool changed = _UpToDocumentByDocumentId != value;

				if (value == null)
				{
					this.DocumentId = null;
					_UpToDocumentByDocumentId = null;
				}
				else
				{
					this.DocumentId = value.Id;
					_UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
				}
				
                if(changed)
                {
				    this.OnPropertyChanged("UpToDocumentByDocumentId");
                }
			}
		}
        
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ApprovalProcessCompletion()
        {
        }

        /// <summary>
        /// Load a single row via a DataRow (internal)
        /// </summary>
        /// <param name="row"></param>
        public ApprovalProcessCompletion(DataRow row)
            : base(row)
        {
        }
        
        #endregion

        #region Custom Properties

        protected override IMetadata Meta
        {
            get { return ApprovalProcessCompletionMetadata.Meta(); }
        }

        /// <summary>
        /// Shared by GetDynamicQuery, Query and Load; QueryReset sets it back to null.
        /// </summary>
        private ApprovalProcessCompletionQuery query = null;
        protected override esApprovalProcessCompletionQuery GetDynamicQuery()
        {
            if(this.query == null)
            {
                this.query = new ApprovalProcessCompletionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        #endregion

        #region Query Logic

        /// <summary>
        /// When called, begins to allow queries to be generated against this object.
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Browsable(false)]
        public ApprovalProcessCompletionQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ApprovalProcessCompletionQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }


        /// <summary>
        /// Resets the autogenerated query back to null.  Allows for multiple queries
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }


        /// <summary>
        /// Load a single row from a DynamicQuery.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public bool Load(ApprovalProcessCompletionQuery query)
        {
            // The supplied query replaces the stored one, so later Query reads return it.
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        
        #endregion
    }
}
