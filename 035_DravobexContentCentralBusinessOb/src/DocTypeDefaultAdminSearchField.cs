/*
 * Represents one admin default search field row, which points at a doc type field through
 * DocTypeFieldId and holds a FieldOrder position. AddNew starts rows at FieldOrder 0. The
 * UpToDocTypeFieldByDocTypeFieldId relation loads the DocTypeField by Id on first read, caches it
 * and registers it as a pre-save item. ApplyPreSaveKeys then copies that cached object's Id back
 * into DocTypeFieldId before this row is written. Query, GetDynamicQuery and Load share one cached
 * query object, which QueryReset clears.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultAdminSearchField : esDocTypeDefaultAdminSearchField
	{
        /// <summary>
        /// Cached query shared by GetDynamicQuery, Query and Load; it stays null until first use or
        /// after QueryReset.
        /// </summary>
        DocTypeDefaultAdminSearchFieldQuery query;

        public override void AddNew()
        {
            base.AddNew();
            // Gives a new row a defined position; the collection's UpdateFields later numbers rows
            // starting at 1.
            FieldOrder = 0;
        }

        [System.Xml.Serialization.XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            get
            {
                // Loads only once. While the cache is set, later changes to DocTypeFieldId do not
                // reload it, and ApplyPreSaveKeys copies the cached object's Id back over such a
                // change on save, so relink through this property's setter.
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
                // Drops any earlier pre-save registration first, so that only the newly assigned
                // object, if any, stays registered for this row.
                this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");
                

                // This is a reference comparison, so assigning the same instance again raises no
                // PropertyChanged.
                bool changed = _UpToDocTypeFieldByDocTypeFieldId != value;

                if(value == null)
                {
                    // Clearing the relation also clears the foreign key, so the row no longer
                    // points at any field.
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
        #region Foreign Key Collections

        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;            
        }
        #endregion

        #region Object Save, Delete, & Status
        protected override void ApplyPreSaveKeys()
        {
            // Deleted rows are left untouched; otherwise the cached related object's Id overrides
            // whatever DocTypeFieldId currently holds.
            if (!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
            {
                this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }




        #endregion

        public DocTypeDefaultAdminSearchField()
		{
		}

		/// <summary>
		/// The collection's CreateEntityForCollection uses this to wrap each loaded DataRow.
		/// </summary>
		public DocTypeDefaultAdminSearchField(DataRow row) : base(row)
		{
		}

        protected override IMetadata Meta
        {
            get
            {
                 return DocTypeDefaultAdminSearchFieldMetadata.Meta();
            }
        }

        protected override esDocTypeDefaultAdminSearchFieldQuery GetDynamicQuery()
        {
            if(this.query == null)
            {
                this.query = new DocTypeDefaultAdminSearchFieldQuery();
                InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public DocTypeDefaultAdminSearchFieldQuery Query
        {
            get
            {
                if(this.query == null)
                {
                    this.query = new DocTypeDefaultAdminSearchFieldQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(DocTypeDefaultAdminSearchFieldQuery query)
        {
            // Replaces the cached query with the caller's query, so Query afterwards returns that
            // query with its joins and filters.
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();
        }
	}
}
