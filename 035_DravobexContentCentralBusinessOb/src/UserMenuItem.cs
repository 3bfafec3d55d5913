/*
 * Represents a user menu item entity that can reach its linked CustomMenuItem through a lazily
 * loaded navigation property. Reading or assigning that property registers the related object for
 * pre-save handling. ApplyPreSaveKeys then copies that object's Id into CustomMenuItemId just
 * before saving, so the foreign key matches the object's Id at save time. The Query field is
 * created on demand and shared by Query, GetDynamicQuery and Load.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserMenuItem : esUserMenuItem
	{
        public const string CustomSubMenuKeyPrefix = "customSubMenu";

		private UserMenuItemQuery query;

        [System.Xml.Serialization.XmlIgnore]
		public CustomMenuItem UpToCustomMenuItemByCustomMenuItemId
		{
			get
			{
				// Loads only once, and only when a key is set; the related entity takes this
				// entity's connection name so both read from the same database.
				if (this._UpToCustomMenuItemByCustomMenuItemId == null && CustomMenuItemId != null)
				{
					this._UpToCustomMenuItemByCustomMenuItemId = new CustomMenuItem();
					this._UpToCustomMenuItemByCustomMenuItemId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToCustomMenuItemByCustomMenuItemId", this._UpToCustomMenuItemByCustomMenuItemId);
					this._UpToCustomMenuItemByCustomMenuItemId.Query.Where(this._UpToCustomMenuItemByCustomMenuItemId.Query.Id == this.CustomMenuItemId);
					this._UpToCustomMenuItemByCustomMenuItemId.Query.Load();
				}

				return this._UpToCustomMenuItemByCustomMenuItemId;
			}
			set
			{
				this.RemovePreSave("UpToCustomMenuItemByCustomMenuItemId");
				// Reference comparison: assigning the instance already held raises no
				// PropertyChanged.
				bool changed = this._UpToCustomMenuItemByCustomMenuItemId != value;

				// Null clears both the key and the cached object. Otherwise the key is taken from
				// the new object's Id now and again in ApplyPreSaveKeys.
				if (value == null)
				{
					this.CustomMenuItemId = null;
					this._UpToCustomMenuItemByCustomMenuItemId = null;
				}
				else
				{
					this.CustomMenuItemId = value.Id;
					this._UpToCustomMenuItemByCustomMenuItemId = value;
                    this.SetPreSave("UpToCustomMenuItemByCustomMenuItemId", this._UpToCustomMenuItemByCustomMenuItemId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToCustomMenuItemByCustomMenuItemId");
				}
			}
		}

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// No child collections are exposed for hierarchical binding.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
        
		protected override void ApplyPreSaveKeys()
		{
			// A deleted row keeps its key as it is; otherwise the linked object's current Id wins.
			if(!this.es.IsDeleted && this._UpToCustomMenuItemByCustomMenuItemId != null)
			{
				this.CustomMenuItemId = this._UpToCustomMenuItemByCustomMenuItemId.Id;
			}
		}

        protected override void ApplyPostSaveKeys()
		{
		}

        protected override void ApplyPostOneSaveKeys()
        {
        }
        
        public UserMenuItem()
        {
        }
		
        public UserMenuItem(DataRow row) : base(row)
        {
        }

        protected override IMetadata Meta
        {
            get
            {
                return UserMenuItemMetadata.Meta();
            }
        }

		protected override esUserMenuItemQuery GetDynamicQuery()
		{
			// Built on first use; Query returns the same instance.
			if (this.query == null)
			{
				this.query = new UserMenuItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public UserMenuItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserMenuItemQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

        public void QueryReset()
        {
            this.query = null;
        }

		public bool Load(UserMenuItemQuery query)
		{
			// Replaces the shared query so Query and GetDynamicQuery both return the caller's
			// instance from now on.
			this.query = query;
			this.InitQuery(query);
            return this.Query.Load();
		}
	}
}
