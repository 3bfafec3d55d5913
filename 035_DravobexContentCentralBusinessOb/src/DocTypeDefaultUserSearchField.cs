/*
 * Represents one user's default search field row, which links a doc type field through
 * DocTypeFieldId and a user through UserId, and carries FieldOrder and a FromAdmin flag. AddNew
 * starts rows at FieldOrder 0 with FromAdmin true, so a new row counts as coming from the admin.
 * The admin collections' UpdateAllMembers treat only FromAdmin false rows as the user's own picks.
 * Each of the two relations loads on first read from its key, caches the loaded object and
 * registers it for pre-save. ApplyPreSaveKeys copies each cached object's Id back into its key
 * before the row is saved. One cached query is shared by Query, GetDynamicQuery and Load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultUserSearchField : esDocTypeDefaultUserSearchField
	{
        /// <summary>
        /// Cached query, created on first use and replaced by Load or cleared by QueryReset.
        /// </summary>
        DocTypeDefaultUserSearchFieldQuery query;

        public override void AddNew()
        {
            base.AddNew();
            this.FieldOrder = 0;
            // Defaults the row to admin-sourced. Code that records a user's own choice must set
            // FromAdmin to false, or UpdateAllMembers will not carry it over as the user's pick.
            this.FromAdmin = true;
        }

        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            get
            {
                // Loads the DocTypeField once, when DocTypeFieldId is set. Once cached, a direct
                // change to DocTypeFieldId is overwritten by the cached Id in ApplyPreSaveKeys, so
                // relink through the setter.
                if(_UpToDocTypeFieldByDocTypeFieldId == null)
                {
                if  (this.DocTypeFieldId != null)
                {
                    _UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
                    _UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                    _UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
                    _UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                }
                }
                return _UpToDocTypeFieldByDocTypeFieldId;
            }
            
            set
            {
                // Removes the previous pre-save registration so that only the new field object, if
                // any, remains tied to this row.
                this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
                

                bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

                if(value == null)
                {
                    this.DocTypeFieldId = null;
                    this._UpToDocTypeFieldByDocTypeFieldId = null;
                }
                else
                {
                    this.DocTypeFieldId = value.Id;
                    this._UpToDocTypeFieldByDocTypeFieldId = value;
                    this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                    
                }
                
                if (changed)
                {
                        this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
                }
            }
        }
        
        [System.Xml.Serialization.XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                // Same lazy pattern for the user: the lookup runs once, when UserId is set, on
                // this row's named connection, and the result stays cached.
                if(_UpToUserByUserId == null)
                {
                if  (this.UserId != null)
                {
                    _UpToUserByUserId = new User();
                    _UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
                    _UpToUserByUserId.Query.Where(_UpToUserByUserId.Query.Id == this.UserId);
                    _UpToUserByUserId.Query.Load();
                }
                }
                return _UpToUserByUserId;
            }
            
            set
            {
                // Unregisters any earlier user before the assignment, so a replaced user is not
                // kept as a pre-save item.
                this.RemovePreSave("UpToUserByUserId");
                

                // Reference comparison; reassigning the same User instance raises no
                // PropertyChanged.
                bool changed = _UpToUserByUserId != value;

                if(value == null)
                {
                    // Clearing the relation also nulls UserId, so the row is no longer tied to any
                    // user.
                    this.UserId = null;
                    this._UpToUserByUserId = null;
                }
                else
                {
                    this.UserId = value.Id;
                    this._UpToUserByUserId = value;
                    this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
                    
                }
                
                if (changed)
                {
                        this.OnPropertyChanged("UpToUserByUserId");
                }
            }
        }
        #region Foreign Key Collections

        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;            
        }
        #endregion

        #region Object Save, Delete, & Status
        /// <summary>
        /// Each relation is handled separately. For a row that is not deleted, a cached related
        /// object overrides its key, while a relation that was never read leaves its key unchanged.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
            {
                this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
            }
            if (!this.es.IsDeleted && this._UpToUserByUserId != null)
            {
                this.UserId = this._UpToUserByUserId.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }




        #endregion

        public DocTypeDefaultUserSearchField()
		{
		}

		/// <summary>
		/// Row constructor that the matching collection can use to wrap loaded DataRows.
		/// </summary>
		public DocTypeDefaultUserSearchField(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
        {
            get
            {
                 return DocTypeDefaultUserSearchFieldMetadata.Meta();
            }
        }

        protected override esDocTypeDefaultUserSearchFieldQuery GetDynamicQuery()
        {
            if(this.query == null)
            {
                this.query = new DocTypeDefaultUserSearchFieldQuery();
                InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public DocTypeDefaultUserSearchFieldQuery Query
        {
            get
            {
                if(this.query == null)
                {
                    this.query = new DocTypeDefaultUserSearchFieldQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Makes the supplied query the cached one, so Query returns it afterwards.
        /// </summary>
        public bool Load(DocTypeDefaultUserSearchFieldQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();
        }
	}
}
