/*
 * Wraps one theme-membership row as an EntitySpaces entity, with lazily loaded links to its theme
 * and its user. On first read, each link getter builds the related entity, gives it this entity's
 * connection name, registers it with SetPreSave and loads it by the stored id. Before a save,
 * ApplyPreSaveKeys copies the related Ids back into UIThemeId and UserId unless the row is
 * deleted. Query, GetDynamicQuery and Load share one query object, built on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UIThemeMember : esUIThemeMember
	{
        private User _UpToUser;

        [System.Xml.Serialization.XmlIgnore]
        public UITheme UpToUIThemeByUIThemeId
        {
            get
            {
                // The getter loads nothing while UIThemeId is null and returns null. Once an
                // entity is cached, a later change to UIThemeId does not reload it.
                if(_UpToUIThemeByUIThemeId == null)
                {
                    if (this.UIThemeId != null)
                    {
                        _UpToUIThemeByUIThemeId = new UITheme();
                        _UpToUIThemeByUIThemeId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToUIThemeByUIThemeId", _UpToUIThemeByUIThemeId);
                        _UpToUIThemeByUIThemeId.Query.Where(_UpToUIThemeByUIThemeId.Query.Id == this.UIThemeId);
                        _UpToUIThemeByUIThemeId.Query.Load();
                    }
                }
                return _UpToUIThemeByUIThemeId;
            }
            set
            {
                this.RemovePreSave("UpToUIThemeByUIThemeId");
				
				// This is a reference comparison, so assigning the object already cached raises no
				// change event, though the pre-save registration is still renewed.
				bool changed = _UpToUIThemeByUIThemeId != value;

				if(value == null)
				{
					this.UIThemeId = null;
					this._UpToUIThemeByUIThemeId = null;
				}
				else
				{
					this.UIThemeId = value.Id;
					this._UpToUIThemeByUIThemeId = value;
					this.SetPreSave("UpToUIThemeByUIThemeId", _UpToUIThemeByUIThemeId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUIThemeByUIThemeId");
				}
            }
        }
		#region UpTo UserCollection - Member_dd_UIThemeMember_User
        [System.Xml.Serialization.XmlIgnore]
		public User UpToUser
		{
			get
			{
				if(this._UpToUser == null)
				{
					if (this.UserId != null)
					{
						this._UpToUser = new User();
						this._UpToUser.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUser", this._UpToUser);
						this._UpToUser.Query.Where(this._UpToUser.Query.Id == this.UserId);
						this._UpToUser.Query.Load();
					}
				}
				return this._UpToUser;
			}
			
			set
			{
				// This setter does not touch UserId. A new user's Id reaches UserId only in
				// ApplyPreSaveKeys, and setting null leaves UserId as it was. The change event
				// fires on every set.
				this.RemovePreSave("UpToUser");
				if(value == null)
				{
					this._UpToUser = null;
				}
				else
				{
					this._UpToUser = value;
					this.SetPreSave("UpToUser", this._UpToUser);
				}
				this.OnPropertyChanged("UpToUser");
			}
		}
		#endregion
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows keep their keys. Otherwise the cached entity's current Id is written
			// back, so an Id it gets after being linked still reaches this row.
			if(!this.es.IsDeleted && this._UpToUIThemeByUIThemeId != null)
			{
				this.UIThemeId = this._UpToUIThemeByUIThemeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUser != null)
			{
				this.UserId = this._UpToUser.Id;
			}
		}
		
		protected override void ApplyPostSaveKeys()
		{

		}

		protected override void ApplyPostOneSaveKeys()
		{

		}
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get
			{
				return UIThemeMemberMetadata.Meta();
			}
		}		
		
		protected override esUIThemeMemberQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UIThemeMemberQuery();
				this.InitQuery(query);
			}

			return this.query;
		}		
		
		UIThemeMemberQuery query = null;

		[Browsable(false)]
		public UIThemeMemberQuery Query
		{ 
			get
			{
				if (this.query == null)
				{
					this.query = new UIThemeMemberQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}	

		public void QueryReset()
		{
			query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's and initializes it for this entity. It then
		/// loads through Query, which now returns that same object.
		/// </summary>
		public bool Load(UIThemeMemberQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		
				

		public UIThemeMember()
		{
		}

		public UIThemeMember(DataRow row)
			: base(row)
		{
		}
	}
}
