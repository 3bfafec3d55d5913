/*
 * Entity for one user's search result field on a doc type, carrying position, sort settings and an
 * admin flag. AddNew fills defaults. SortOrderEnum maps the stored sort text to the SortOrder
 * enum. Two lazy properties load the linked DocTypeField and User and register them as pre-save
 * objects; ApplyPreSaveKeys then copies their Ids into the foreign keys before a save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data;
using EntitySpaces.DynamicQuery;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeDefaultUserSearchResultField : esDocTypeDefaultUserSearchResultField
	{
        private DocTypeDefaultUserSearchResultFieldQuery query;

        /// <summary>
        /// New rows start at position 0, sort index 0, sort order None and FromAdmin true; callers
        /// such as UpdateFields overwrite what they need.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            this.FieldOrder = 0;
            this.SortOrder = Dravobex.ContentCentral.BusinessObjects.SortOrder.None.ToString();
            this.SortIndex = 0;
            this.FromAdmin = true;
        }

        public SortOrder SortOrderEnum
        {
            get
            {
                try
                {
                    // Parsing ignores case. A null or unknown text raises an exception, which is
                    // caught, and the getter returns None.
                    return (SortOrder)Enum.Parse(typeof(SortOrder), this.SortOrder, true);
                }
                catch
                {
                    return Dravobex.ContentCentral.BusinessObjects.SortOrder.None;
                }
            }
            set
            {
                this.SortOrder = value.ToString();
            }
        }

        [XmlIgnore]
        public DocTypeField UpToDocTypeFieldByDocTypeFieldId
        {
            get
            {

                // Loads the related DocTypeField once, on the same named connection, and caches
                // it. Without a DocTypeFieldId the getter returns null and runs no query. The
                // cached object is returned even if the load finds no row.
                if(_UpToDocTypeFieldByDocTypeFieldId == null)
                {

                    if(DocTypeFieldId != null)
                    {
                        _UpToDocTypeFieldByDocTypeFieldId  = new DocTypeField();
                        _UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = es.Connection.Name;
                        // Registered before loading, so ApplyPreSaveKeys will later copy this
                        // object's Id into DocTypeFieldId.
                        this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", _UpToDocTypeFieldByDocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Where(_UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
                        _UpToDocTypeFieldByDocTypeFieldId.Query.Load();
                    }
                }
                return _UpToDocTypeFieldByDocTypeFieldId;
            }
            
            set
            {
                // Drops the old pre-save link first, then sets the foreign key and the cache from
                // value, or clears both for null. PropertyChanged fires only when the object
                // reference differs from the cached one.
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
                if(changed)
                {
                    this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
                }
            }
        }

        [XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {

                // Same lazy load, caching and pre-save registration as the DocTypeField link, for
                // the owning user.
                if(_UpToUserByUserId == null)
                {

                    if(UserId != null)
                    {
                        _UpToUserByUserId  = new User();
                        _UpToUserByUserId.es.Connection.Name = es.Connection.Name;
                        this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
                        _UpToUserByUserId.Query.Where(_UpToUserByUserId.Query.Id == this.UserId);
                        _UpToUserByUserId.Query.Load();
                    }
                }
                return _UpToUserByUserId;
            }
            
            set
            {
                this.RemovePreSave("UpToUserByUserId");
                

                bool changed = _UpToUserByUserId != value;

                if(value == null)
                {
                    this.UserId = null;
                    this._UpToUserByUserId = null;
                }
                else
                {

                    this.UserId = value.Id;
                    this._UpToUserByUserId = value;
                    this.SetPreSave("UpToUserByUserId", _UpToUserByUserId);
                }
                if(changed)
                {
                    this.OnPropertyChanged("UpToUserByUserId");
                }
            }
        }

		/// <summary>
		/// Returns an empty list, so no child collections are exposed as bindable properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{		
			// Deleted rows are skipped, so a delete never rewrites keys from cached related
			// objects.
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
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
	
        public DocTypeDefaultUserSearchResultField() 
        {
        }

        public DocTypeDefaultUserSearchResultField(DataRow row) : base(row)
        {
        }

		protected override IMetadata Meta
        {
            get
            {
                return DocTypeDefaultUserSearchResultFieldMetadata.Meta();
            }
        }

		protected override esDocTypeDefaultUserSearchResultFieldQuery GetDynamicQuery()
        {
			if (this.query == null)
			{
               this.query = new DocTypeDefaultUserSearchResultFieldQuery();
			   this.InitQuery(query);
			}
            return this.query; 
        }

		[BrowsableAttribute(false)]
		public DocTypeDefaultUserSearchResultFieldQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeDefaultUserSearchResultFieldQuery();
                    this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Installs the given query as this entity's stored query and prepares it before running
		/// it.
		/// </summary>
		public bool Load(DocTypeDefaultUserSearchResultFieldQuery query)
		{
			this.query = query;
            this.InitQuery(query);
			return this.Query.Load();
		}
	}
}
