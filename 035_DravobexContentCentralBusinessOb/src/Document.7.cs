/*
 * Extends the Document entity with lazily loaded properties for its related rows, and with the key
 * hand-off used when a document is saved together with those rows. Each child property builds its
 * object on first read and copies this document's connection name onto it. It then registers the
 * object with the base entity under a text key and, only when this document already has an Id,
 * loads the rows whose document column equals that Id. Setting such a property to null drops the
 * cached object and its registration, so the next read reloads it. The two parent properties load
 * by this document's foreign key column, and assigning one writes the parent's Id into that
 * column; GetHierarchicalProperties describes the child collections by name and type, and
 * ApplyPreSaveKeys refreshes the foreign key columns from cached parents.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class Document : esDocument, DocumentPropertiesCommon.IIndexFieldData
    {
        #region DocumentRetentionPolicy - OneToOne

        /// <summary>
        /// Represents the entity that is related to this object as DocumentRetentionPolicy.
        /// </summary>
        [XmlIgnore()]

        public DocumentRetentionPolicy DocumentRetentionPolicy
        {
            // Creates the one-to-one DocumentRetentionPolicy on first read and returns that same
            // cached instance on every later read, until the setter clears it.
            get
            {
                // The object is built only once; later reads skip the query even if Id has changed
                // since, because the field is no longer null.
                if(_DocumentRetentionPolicy == null)
                {
                    _DocumentRetentionPolicy = new DocumentRetentionPolicy();
                    // The child gets this document's connection name before any query runs, so its
                    // load goes through the same named connection as this document.
                    _DocumentRetentionPolicy.es.Connection.Name = this.es.Connection.Name;
                    // Registers the child with the base entity under the key
                    // DocumentRetentionPolicy; the setter removes it by the same text, so both
                    // strings have to stay identical. One-to-one children use SetPostOneSave,
                    // while the collections below use SetPostSave.
                    this.SetPostOneSave("DocumentRetentionPolicy", _DocumentRetentionPolicy);
                    // A document with no Id yet, such as a new unsaved one, runs no query, and an
                    // empty, unloaded entity is cached and returned.
                    if (this.Id.HasValue)
                    {
                        // Filters on the child's DocumentId column equal to this document's Id;
                        // for Id 15 it loads the policy row whose DocumentId is 15. Unlike the
                        // collections, no foreign key entry is recorded on this child.
                        _DocumentRetentionPolicy.Query.Where(_DocumentRetentionPolicy.Query.DocumentId == this.Id);
                        _DocumentRetentionPolicy.Query.Load();
                    }
                }

                // Never null: the getter always returns an entity, loaded or empty.
                return _DocumentRetentionPolicy;
            }

            // Only null is accepted; it discards the cached policy so the next read creates and
            // loads a fresh one.
            set
            {
                // Any non-null value raises a plain Exception, so a different policy object cannot
                // be attached through this property.
                if (value != null) throw new Exception("'value' Must be null");
                
                // When nothing is cached the setter does nothing at all, so no change notification
                // is raised either.
                if(_DocumentRetentionPolicy != null)
                {
                    // The registration is removed before the field is cleared, so the base entity
                    // no longer holds the discarded object.
                    this.RemovePostOneSave("DocumentRetentionPolicy");
                    _DocumentRetentionPolicy = null;
                    
					OnPropertyChanged("DocumentRetentionPolicy");
                }
            }
        }

        #endregion

        #region DocumentShortLinkCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of DocumentShortLink objects that are related to this object as DocumentShortLinkCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public DocumentShortLinkCollection DocumentShortLinkCollectionByDocumentId
        {
            // Builds and caches the DocumentShortLink rows of this document, in the same order of
            // steps as the one-to-one property above but registered with SetPostSave.
            get
            {
                if(_DocumentShortLinkCollectionByDocumentId == null)
                {
                    _DocumentShortLinkCollectionByDocumentId = new DocumentShortLinkCollection();
                    _DocumentShortLinkCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    // Registration happens before any load and also when no query is made, so the
                    // empty collection of a new document is still held by the base entity under
                    // this key.
                    this.SetPostSave("DocumentShortLinkCollectionByDocumentId", _DocumentShortLinkCollectionByDocumentId);
                    
                    // Only a document that already has an Id loads existing rows and records the
                    // foreign key; for a new document the collection stays empty and gets no
                    // foreign key entry.
                    if(this.Id.HasValue)
                    {
                        // Selects the short links whose DocumentId equals this document's Id; for
                        // Id 15 that is every short link with DocumentId 15, and no match gives an
                        // empty collection.
                        _DocumentShortLinkCollectionByDocumentId.Query.Where(_DocumentShortLinkCollectionByDocumentId.Query.DocumentId == this.Id);
                        // After the load, the DocumentId column name is paired with this Id in the
                        // collection's fks, a pairing made only inside this branch.
                        _DocumentShortLinkCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _DocumentShortLinkCollectionByDocumentId.fks.Add(DocumentShortLinkMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _DocumentShortLinkCollectionByDocumentId;
            }
            
            set
            {
                // A non-null value throws; null resets the cache so the next read runs a fresh
                // query.
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_DocumentShortLinkCollectionByDocumentId != null)
                {
                    // The key removed here must match the one passed to SetPostSave in the getter.
                    this.RemovePostSave("DocumentShortLinkCollectionByDocumentId");
                    _DocumentShortLinkCollectionByDocumentId = null;
                    
                    OnPropertyChanged("DocumentShortLinkCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region DocumentVersionCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of DocumentVersion objects that are related to this object as DocumentVersionCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public DocumentVersionCollection DocumentVersionCollectionByDocumentId
        {
            // Same lazy pattern as the short links, for the DocumentVersion rows whose DocumentId
            // equals this document's Id.
            get
            {
                if(_DocumentVersionCollectionByDocumentId == null)
                {
                    _DocumentVersionCollectionByDocumentId = new DocumentVersionCollection();
                    _DocumentVersionCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocumentVersionCollectionByDocumentId", _DocumentVersionCollectionByDocumentId);
                    
                    // Without an Id the returned collection is empty and unloaded. It stays cached
                    // even after the document later receives an Id, until the setter resets it.
                    if(this.Id.HasValue)
                    {
                        _DocumentVersionCollectionByDocumentId.Query.Where(_DocumentVersionCollectionByDocumentId.Query.DocumentId == this.Id);
                        // Loads the versions, then records DocumentId and this Id in the
                        // collection's fks.
                        _DocumentVersionCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _DocumentVersionCollectionByDocumentId.fks.Add(DocumentVersionMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _DocumentVersionCollectionByDocumentId;
            }
            
            set
            {
                // Assigning null makes the next read reload the versions, for example after the
                // document has been saved and given an Id.
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_DocumentVersionCollectionByDocumentId != null)
                {
                    this.RemovePostSave("DocumentVersionCollectionByDocumentId");
                    _DocumentVersionCollectionByDocumentId = null;
                    
                    OnPropertyChanged("DocumentVersionCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region DocumentVersionFileCBCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of DocumentVersionFileCB objects that are related to this object as DocumentVersionFileCBCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public DocumentVersionFileCBCollection DocumentVersionFileCBCollectionByDocumentId
        {
            // Caches the DocumentVersionFileCB rows of this document. The query, the foreign key
            // entry and the registration key all use the DocumentId column and this property's
            // name.
            get
            {
                if(_DocumentVersionFileCBCollectionByDocumentId == null)
                {
                    _DocumentVersionFileCBCollectionByDocumentId = new DocumentVersionFileCBCollection();
                    _DocumentVersionFileCBCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocumentVersionFileCBCollectionByDocumentId", _DocumentVersionFileCBCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _DocumentVersionFileCBCollectionByDocumentId.Query.Where(_DocumentVersionFileCBCollectionByDocumentId.Query.DocumentId == this.Id);
                        _DocumentVersionFileCBCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _DocumentVersionFileCBCollectionByDocumentId.fks.Add(DocumentVersionFileCBMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _DocumentVersionFileCBCollectionByDocumentId;
            }
            
            set
            {
                // Like the other collection setters, this accepts only null and raises a change
                // notification only when a cached collection was actually dropped.
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_DocumentVersionFileCBCollectionByDocumentId != null)
                {
                    this.RemovePostSave("DocumentVersionFileCBCollectionByDocumentId");
                    _DocumentVersionFileCBCollectionByDocumentId = null;
                    
                    OnPropertyChanged("DocumentVersionFileCBCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region IntegrationServiceTaskCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of IntegrationServiceTask objects that are related to this object as IntegrationServiceTaskCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public IntegrationServiceTaskCollection IntegrationServiceTaskCollectionByDocumentId
        {
            // Caches the IntegrationServiceTask rows of this document, loaded on first read when
            // Id has a value.
            get
            {
                if(_IntegrationServiceTaskCollectionByDocumentId == null)
                {
                    _IntegrationServiceTaskCollectionByDocumentId = new IntegrationServiceTaskCollection();
                    _IntegrationServiceTaskCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    // Registered with the base entity before any load, with the property name as
                    // key, which the setter reuses for removal.
                    this.SetPostSave("IntegrationServiceTaskCollectionByDocumentId", _IntegrationServiceTaskCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _IntegrationServiceTaskCollectionByDocumentId.Query.Where(_IntegrationServiceTaskCollectionByDocumentId.Query.DocumentId == this.Id);
                        _IntegrationServiceTaskCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _IntegrationServiceTaskCollectionByDocumentId.fks.Add(IntegrationServiceTaskMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _IntegrationServiceTaskCollectionByDocumentId;
            }
            
            set
            {
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_IntegrationServiceTaskCollectionByDocumentId != null)
                {
                    this.RemovePostSave("IntegrationServiceTaskCollectionByDocumentId");
                    _IntegrationServiceTaskCollectionByDocumentId = null;
                    
                    OnPropertyChanged("IntegrationServiceTaskCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region MakeSearchableCollectionByExistingDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of MakeSearchable objects that are related to this object as MakeSearchableCollectionByExistingDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public MakeSearchableCollection MakeSearchableCollectionByExistingDocumentId
        {
            // Unlike the other collections, this one matches on the ExistingDocumentId column
            // rather than DocumentId, both in the query and in the foreign key entry.
            get
            {
                if(_MakeSearchableCollectionByExistingDocumentId == null)
                {
                    _MakeSearchableCollectionByExistingDocumentId = new MakeSearchableCollection();
                    _MakeSearchableCollectionByExistingDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("MakeSearchableCollectionByExistingDocumentId", _MakeSearchableCollectionByExistingDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        // For Id 15 this loads the MakeSearchable rows whose ExistingDocumentId is
                        // 15.
                        _MakeSearchableCollectionByExistingDocumentId.Query.Where(_MakeSearchableCollectionByExistingDocumentId.Query.ExistingDocumentId == this.Id);
                        // The fks entry made after this load also names ExistingDocumentId, so the
                        // collection's link value goes to that column.
                        _MakeSearchableCollectionByExistingDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _MakeSearchableCollectionByExistingDocumentId.fks.Add(MakeSearchableMetadata.ColumnNames.ExistingDocumentId, this.Id);
                    }
                }

                return _MakeSearchableCollectionByExistingDocumentId;
            }
            
            set
            {
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_MakeSearchableCollectionByExistingDocumentId != null)
                {
                    // Uses the same key text as the SetPostSave call in the getter.
                    this.RemovePostSave("MakeSearchableCollectionByExistingDocumentId");
                    _MakeSearchableCollectionByExistingDocumentId = null;
                    
                    OnPropertyChanged("MakeSearchableCollectionByExistingDocumentId");
                }
            }
        }
        
        #endregion

        #region QCardCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of QCard objects that are related to this object as QCardCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public QCardCollection QCardCollectionByDocumentId
        {
            // Caches the QCard rows of this document, keyed by the DocumentId column.
            get
            {
                if(_QCardCollectionByDocumentId == null)
                {
                    _QCardCollectionByDocumentId = new QCardCollection();
                    _QCardCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("QCardCollectionByDocumentId", _QCardCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _QCardCollectionByDocumentId.Query.Where(_QCardCollectionByDocumentId.Query.DocumentId == this.Id);
                        _QCardCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _QCardCollectionByDocumentId.fks.Add(QCardMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _QCardCollectionByDocumentId;
            }
            
            set
            {
                // Only null is accepted; any other value throws before the cache is touched.
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_QCardCollectionByDocumentId != null)
                {
                    this.RemovePostSave("QCardCollectionByDocumentId");
                    _QCardCollectionByDocumentId = null;
                    
                    OnPropertyChanged("QCardCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region RetroFolderFileBuildItem - OneToOne

        /// <summary>
        /// Represents the entity that is related to this object as RetroFolderFileBuildItem.
        /// </summary>
        [XmlIgnore()]

        public RetroFolderFileBuildItem RetroFolderFileBuildItem
        {
            // Second one-to-one child, built like DocumentRetentionPolicy: registered with
            // SetPostOneSave and loaded by DocumentId only when this document has an Id.
            get
            {
                if(_RetroFolderFileBuildItem == null)
                {
                    _RetroFolderFileBuildItem = new RetroFolderFileBuildItem();
                    _RetroFolderFileBuildItem.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostOneSave("RetroFolderFileBuildItem", _RetroFolderFileBuildItem);
                    if (this.Id.HasValue)
                    {
                        // Filters on DocumentId equal to this Id and loads into this single
                        // entity; one-to-one children get no foreign key entry.
                        _RetroFolderFileBuildItem.Query.Where(_RetroFolderFileBuildItem.Query.DocumentId == this.Id);
                        _RetroFolderFileBuildItem.Query.Load();
                    }
                }

                return _RetroFolderFileBuildItem;
            }

            set
            {
                // A non-null value throws; null clears the cached item and its post-one-save
                // registration.
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_RetroFolderFileBuildItem != null)
                {
                    this.RemovePostOneSave("RetroFolderFileBuildItem");
                    _RetroFolderFileBuildItem = null;
                    
					OnPropertyChanged("RetroFolderFileBuildItem");
                }
            }
        }

        #endregion

        #region ServiceCommandCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of ServiceCommand objects that are related to this object as ServiceCommandCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public ServiceCommandCollection ServiceCommandCollectionByDocumentId
        {
            // Caches the ServiceCommand rows of this document, with the same DocumentId filter and
            // foreign key entry as the other collections.
            get
            {
                if(_ServiceCommandCollectionByDocumentId == null)
                {
                    _ServiceCommandCollectionByDocumentId = new ServiceCommandCollection();
                    _ServiceCommandCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("ServiceCommandCollectionByDocumentId", _ServiceCommandCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _ServiceCommandCollectionByDocumentId.Query.Where(_ServiceCommandCollectionByDocumentId.Query.DocumentId == this.Id);
                        _ServiceCommandCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _ServiceCommandCollectionByDocumentId.fks.Add(ServiceCommandMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _ServiceCommandCollectionByDocumentId;
            }
            
            set
            {
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_ServiceCommandCollectionByDocumentId != null)
                {
                    // The cleared collection is no longer held by the base entity once this key is
                    // removed.
                    this.RemovePostSave("ServiceCommandCollectionByDocumentId");
                    _ServiceCommandCollectionByDocumentId = null;
                    
                    OnPropertyChanged("ServiceCommandCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region SignatureSessionCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of SignatureSession objects that are related to this object as SignatureSessionCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public SignatureSessionCollection SignatureSessionCollectionByDocumentId
        {
            // Caches the SignatureSession rows of this document, loaded only when Id has a value.
            get
            {
                if(_SignatureSessionCollectionByDocumentId == null)
                {
                    _SignatureSessionCollectionByDocumentId = new SignatureSessionCollection();
                    _SignatureSessionCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("SignatureSessionCollectionByDocumentId", _SignatureSessionCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _SignatureSessionCollectionByDocumentId.Query.Where(_SignatureSessionCollectionByDocumentId.Query.DocumentId == this.Id);
                        _SignatureSessionCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _SignatureSessionCollectionByDocumentId.fks.Add(SignatureSessionMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _SignatureSessionCollectionByDocumentId;
            }
            
            set
            {
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_SignatureSessionCollectionByDocumentId != null)
                {
                    // Same key text as the getter's registration.
                    this.RemovePostSave("SignatureSessionCollectionByDocumentId");
                    _SignatureSessionCollectionByDocumentId = null;
                    
                    OnPropertyChanged("SignatureSessionCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region UserDocumentFavoriteCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of UserDocumentFavorite objects that are related to this object as UserDocumentFavoriteCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public UserDocumentFavoriteCollection UserDocumentFavoriteCollectionByDocumentId
        {
            // Caches the UserDocumentFavorite rows that carry this document's Id in DocumentId.
            get
            {
                if(_UserDocumentFavoriteCollectionByDocumentId == null)
                {
                    _UserDocumentFavoriteCollectionByDocumentId = new UserDocumentFavoriteCollection();
                    _UserDocumentFavoriteCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("UserDocumentFavoriteCollectionByDocumentId", _UserDocumentFavoriteCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _UserDocumentFavoriteCollectionByDocumentId.Query.Where(_UserDocumentFavoriteCollectionByDocumentId.Query.DocumentId == this.Id);
                        _UserDocumentFavoriteCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _UserDocumentFavoriteCollectionByDocumentId.fks.Add(UserDocumentFavoriteMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _UserDocumentFavoriteCollectionByDocumentId;
            }
            
            set
            {
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_UserDocumentFavoriteCollectionByDocumentId != null)
                {
                    this.RemovePostSave("UserDocumentFavoriteCollectionByDocumentId");
                    _UserDocumentFavoriteCollectionByDocumentId = null;
                    
                    OnPropertyChanged("UserDocumentFavoriteCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region WorkflowRuleCompletionCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of WorkflowRuleCompletion objects that are related to this object as WorkflowRuleCompletionCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public WorkflowRuleCompletionCollection WorkflowRuleCompletionCollectionByDocumentId
        {
            // Caches the WorkflowRuleCompletion rows of this document, in the same steps as the
            // other collections.
            get
            {
                if(_WorkflowRuleCompletionCollectionByDocumentId == null)
                {
                    _WorkflowRuleCompletionCollectionByDocumentId = new WorkflowRuleCompletionCollection();
                    _WorkflowRuleCompletionCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowRuleCompletionCollectionByDocumentId", _WorkflowRuleCompletionCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _WorkflowRuleCompletionCollectionByDocumentId.Query.Where(_WorkflowRuleCompletionCollectionByDocumentId.Query.DocumentId == this.Id);
                        _WorkflowRuleCompletionCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _WorkflowRuleCompletionCollectionByDocumentId.fks.Add(WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _WorkflowRuleCompletionCollectionByDocumentId;
            }
            
            set
            {
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_WorkflowRuleCompletionCollectionByDocumentId != null)
                {
                    this.RemovePostSave("WorkflowRuleCompletionCollectionByDocumentId");
                    _WorkflowRuleCompletionCollectionByDocumentId = null;
                    
                    OnPropertyChanged("WorkflowRuleCompletionCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region WorkQueueDocumentCollectionByDocumentId - OneToMany

        /// <summary>
        /// Represents the collection of WorkQueueDocument objects that are related to this object as WorkQueueDocumentCollectionByDocumentId in a one to many relationship.
        /// </summary>
        [XmlIgnore]
        public WorkQueueDocumentCollection WorkQueueDocumentCollectionByDocumentId
        {
            // Caches the WorkQueueDocument rows of this document, loaded by DocumentId on first
            // read.
            get
            {
                if(_WorkQueueDocumentCollectionByDocumentId == null)
                {
                    _WorkQueueDocumentCollectionByDocumentId = new WorkQueueDocumentCollection();
                    _WorkQueueDocumentCollectionByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkQueueDocumentCollectionByDocumentId", _WorkQueueDocumentCollectionByDocumentId);
                    
                    if(this.Id.HasValue)
                    {
                        _WorkQueueDocumentCollectionByDocumentId.Query.Where(_WorkQueueDocumentCollectionByDocumentId.Query.DocumentId == this.Id);
                        _WorkQueueDocumentCollectionByDocumentId.Query.Load();

                        // Auto-hook up the foreign key(s)
                        _WorkQueueDocumentCollectionByDocumentId.fks.Add(WorkQueueDocumentMetadata.ColumnNames.DocumentId, this.Id);
                    }
                }

                return _WorkQueueDocumentCollectionByDocumentId;
            }
            
            set
            {
                // Only null is accepted; it resets the cache so the next read reloads.
                if (value != null) throw new Exception("'value' Must be null");
                
                if(_WorkQueueDocumentCollectionByDocumentId != null)
                {
                    this.RemovePostSave("WorkQueueDocumentCollectionByDocumentId");
                    _WorkQueueDocumentCollectionByDocumentId = null;
                    
                    OnPropertyChanged("WorkQueueDocumentCollectionByDocumentId");
                }
            }
        }
        
        #endregion

        #region UpToDocTypeByDocTypeId - Many To One
        
        /// <summary>
        /// Represents the "UpToDocTypeByDocTypeId" association by storing the parent in "_UpToDocTypeByDocTypeId" and exposing it as a read/write property.
        /// </summary>
        [XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            // Returns the parent DocType named by DocTypeId, loading it on first read; when
            // DocTypeId is null it returns null and nothing is created or cached.
            get
            {
                // Both conditions matter: a cached parent is returned as it is, even if DocTypeId
                // has since been changed directly, and a null DocTypeId yields null.
                if(_UpToDocTypeByDocTypeId == null && DocTypeId != null)
                {
                    _UpToDocTypeByDocTypeId = new DocType();
                    _UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                    // Registered with SetPreSave, on the pre-save side of the base entity, unlike
                    // the child properties above.
                    this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
                    
                    if(DocTypeId != null)
                    {
                        // Loads the DocType whose Id equals DocTypeId; for DocTypeId 3 this is the
                        // DocType with Id 3.
                        _UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == DocTypeId);
                        _UpToDocTypeByDocTypeId.Query.Load();
                    }
                }
                
                return _UpToDocTypeByDocTypeId;
            }
            
            // Assigning a DocType stores it, copies its Id into DocTypeId and registers it for
            // pre-save; assigning null clears both the cache and DocTypeId.
            set
            {
                // The old registration is removed first in every case, so a replaced parent is not
                // left registered next to the new one.
                this.RemovePreSave("UpToDocTypeByDocTypeId");
                
				// Computed before the field is overwritten. Assigning the instance already cached
				// gives false, so DocTypeId and the registration are still refreshed but no
				// notification is raised.
				bool changed = _UpToDocTypeByDocTypeId != value;
			
                if(value == null)
				{
					// Clearing the parent also nulls the foreign key column, so the document no
					// longer points at any DocType.
					DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else
				{
					// The Id is read at assignment time, possibly still null for a new DocType;
					// ApplyPreSaveKeys copies it again later from the cached parent.
					DocTypeId = value.Id;
					_UpToDocTypeByDocTypeId = value;
					// Re-registered under the same key the getter uses, so an assigned DocType is
					// held for the pre-save step.
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}
				
				if(changed)
				{
					OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
            }
        }
        #endregion
        
        #region UpToUserByCreatedByUserId - Many To One
        
        /// <summary>
        /// Represents the "UpToUserByCreatedByUserId" association by storing the parent in "_UpToUserByCreatedByUserId" and exposing it as a read/write property.
        /// </summary>
        [XmlIgnore]
        public User UpToUserByCreatedByUserId
        {
            // Same many-to-one pattern as UpToDocTypeByDocTypeId, resolving the creating User from
            // CreatedByUserId; a null CreatedByUserId returns null.
            get
            {
                if(_UpToUserByCreatedByUserId == null && CreatedByUserId != null)
                {
                    _UpToUserByCreatedByUserId = new User();
                    _UpToUserByCreatedByUserId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
                    
                    if(CreatedByUserId != null)
                    {
                        _UpToUserByCreatedByUserId.Query.Where(_UpToUserByCreatedByUserId.Query.Id == CreatedByUserId);
                        _UpToUserByCreatedByUserId.Query.Load();
                    }
                }
                
                return _UpToUserByCreatedByUserId;
            }
            
            set
            {
                this.RemovePreSave("UpToUserByCreatedByUserId");
                
				// Compared with != before overwriting, so assigning the User already cached raises
				// no change notification.
				bool changed = _UpToUserByCreatedByUserId != value;
			
                if(value == null)
				{
					// Clearing the User also nulls CreatedByUserId.
					CreatedByUserId = null;
					_UpToUserByCreatedByUserId = null;
				}
				else
				{
					// Copies the User's current Id into CreatedByUserId; for a User with Id 7 the
					// column becomes 7.
					CreatedByUserId = value.Id;
					_UpToUserByCreatedByUserId = value;
					this.SetPreSave("UpToUserByCreatedByUserId", _UpToUserByCreatedByUserId);
				}
				
				if(changed)
				{
					OnPropertyChanged("UpToUserByCreatedByUserId");
				}
            }
        }
        #endregion
        
        /// <summary>
        /// Builds a new list on every call, one descriptor per child collection: the property name
        /// as text, the collection type, and a new blank item of the element type. The names match
        /// property names such as DocumentShortLinkCollectionByDocumentId above, so renaming a
        /// property means changing its text here too.
        /// </summary>
        protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessCompletionCollectionByDocumentId", typeof(ApprovalProcessCompletionCollection), new ApprovalProcessCompletion()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStatusCollectionByDocumentId", typeof(ApprovalProcessStatusCollection), new ApprovalProcessStatus()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepCollectionByDocumentId", typeof(ApprovalProcessStepCollection), new ApprovalProcessStep()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepHistoryCollectionByDocumentId", typeof(ApprovalProcessStepHistoryCollection), new ApprovalProcessStepHistory()));
			props.Add(new esPropertyDescriptor(this, "DocumentApprovalProcessCollectionByDocumentId", typeof(DocumentApprovalProcessCollection), new DocumentApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "DocumentCheckedOutCollectionByDocumentId", typeof(DocumentCheckedOutCollection), new DocumentCheckedOut()));
			props.Add(new esPropertyDescriptor(this, "DocumentFieldCollectionByDocumentId", typeof(DocumentFieldCollection), new DocumentField()));
			props.Add(new esPropertyDescriptor(this, "DocumentShortLinkCollectionByDocumentId", typeof(DocumentShortLinkCollection), new DocumentShortLink()));
			props.Add(new esPropertyDescriptor(this, "DocumentVersionCollectionByDocumentId", typeof(DocumentVersionCollection), new DocumentVersion()));
			props.Add(new esPropertyDescriptor(this, "DocumentVersionFileCBCollectionByDocumentId", typeof(DocumentVersionFileCBCollection), new DocumentVersionFileCB()));
			props.Add(new esPropertyDescriptor(this, "IntegrationServiceTaskCollectionByDocumentId", typeof(IntegrationServiceTaskCollection), new IntegrationServiceTask()));
			props.Add(new esPropertyDescriptor(this, "MakeSearchableCollectionByExistingDocumentId", typeof(MakeSearchableCollection), new MakeSearchable()));
			props.Add(new esPropertyDescriptor(this, "QCardCollectionByDocumentId", typeof(QCardCollection), new QCard()));
			props.Add(new esPropertyDescriptor(this, "ServiceCommandCollectionByDocumentId", typeof(ServiceCommandCollection), new ServiceCommand()));
			props.Add(new esPropertyDescriptor(this, "SignatureSessionCollectionByDocumentId", typeof(SignatureSessionCollection), new SignatureSession()));
			props.Add(new esPropertyDescriptor(this, "UserDocumentFavoriteCollectionByDocumentId", typeof(UserDocumentFavoriteCollection), new UserDocumentFavorite()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleCompletionCollectionByDocumentId", typeof(WorkflowRuleCompletionCollection), new WorkflowRuleCompletion()));
			props.Add(new esPropertyDescriptor(this, "WorkQueueDocumentCollectionByDocumentId", typeof(WorkQueueDocumentCollection), new WorkQueueDocument()));
            return props;
        }

        /// <summary>
        /// Used internally for retrieving AutoIncrementing keys
        /// during hierarchical PreSave.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            // Skipped for a document marked deleted. Otherwise a cached DocType overwrites
            // DocTypeId with its current Id; a DocType that received Id 42 during the save sets
            // DocTypeId to 42. A parent never read or assigned leaves the column untouched.
            if(!this.es.IsDeleted && _UpToDocTypeByDocTypeId != null)
            {
				this.DocTypeId = _UpToDocTypeByDocTypeId.Id;
            }

            // Same step for the creating User: when cached and the document is not deleted,
            // CreatedByUserId takes the User's Id, so a User assigned before it had an Id still
            // ends up linked.
            if(!this.es.IsDeleted && _UpToUserByCreatedByUserId != null)
            {
				this.CreatedByUserId = _UpToUserByCreatedByUserId.Id;
            }
        }
    }
}
