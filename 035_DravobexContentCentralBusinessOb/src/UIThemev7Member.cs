/*
 * Entity for one UIThemev7Member row with two many-to-one links, one to its UIThemev7 and one to
 * its User. Each link getter loads the parent once by its foreign key and registers it through
 * SetPreSave. Unless the row is deleted, ApplyPreSaveKeys later copies the parents' Ids into
 * UIThemev7Id and UserId. A lazily created query, shared by Query, Load and GetDynamicQuery, loads
 * the member itself.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UIThemev7Member' table
	/// </summary>
	[Serializable]
	public partial class UIThemev7Member : esUIThemev7Member
	{
		#region UpToUIThemev7ByUIThemev7Id - Many To One

		[System.Xml.Serialization.XmlIgnore]
		public UIThemev7 UpToUIThemev7ByUIThemev7Id
		{
			get
			{
				// Once cached, the parent is returned as it is; assigning UIThemev7Id directly
				// afterwards does not reload it.
				if(this._UpToUIThemev7ByUIThemev7Id == null
					&& UIThemev7Id != null)
				{
					this._UpToUIThemev7ByUIThemev7Id = new UIThemev7();
					// The parent uses the same named connection as this entity, so it loads from
					// the same database.
					this._UpToUIThemev7ByUIThemev7Id.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUIThemev7ByUIThemev7Id", this._UpToUIThemev7ByUIThemev7Id);
					this._UpToUIThemev7ByUIThemev7Id.Query.Where(this._UpToUIThemev7ByUIThemev7Id.Query.Id == this.UIThemev7Id);
					this._UpToUIThemev7ByUIThemev7Id.Query.Load();
				}

				return this._UpToUIThemev7ByUIThemev7Id;
			}
			
			set
			{
				// Drops the registration made under this key before a new parent, or none, is set.
				this.RemovePreSave("UpToUIThemev7ByUIThemev7Id");

				if(value == null)
				{
					this.UIThemev7Id = null;
					this._UpToUIThemev7ByUIThemev7Id = null;
				}
				else
				{
					// The key is copied at once; for a parent whose Id is not yet set,
					// ApplyPreSaveKeys copies it again at save time.
					this.UIThemev7Id = value.Id;
					this._UpToUIThemev7ByUIThemev7Id = value;
					this.SetPreSave("UpToUIThemev7ByUIThemev7Id", this._UpToUIThemev7ByUIThemev7Id);
				}
			}
		}

		#endregion

		#region UpToUser - Many To One

		[System.Xml.Serialization.XmlIgnore]
		public User UpToUser
		{
			get
			{
				if(this._UpToUser == null && this.UserId != null)
				{
					this._UpToUser = new User();
					this._UpToUser.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUser", this._UpToUser);
					this._UpToUser.Query.Where(this._UpToUser.Query.Id == this.UserId);
					this._UpToUser.Query.Load();
				}
				return this._UpToUser;
			}
			
			set
			{
				// Unlike the theme setter, this leaves UserId unchanged. The assigned user's Id
				// reaches UserId only in ApplyPreSaveKeys, and assigning null keeps the old
				// UserId.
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

		private User _UpToUser;
		#endregion
		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// No child collections are listed, so hierarchical binding shows none for this entity.
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows are skipped, so their key columns stay as loaded.
			if(!this.es.IsDeleted && this._UpToUIThemev7ByUIThemev7Id != null)
			{
				this.UIThemev7Id = this._UpToUIThemev7ByUIThemev7Id.Id;
			}
			if(!this.es.IsDeleted && this._UpToUser != null)
			{
				this.UserId = this._UpToUser.Id;
			}
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		public UIThemev7Member()
		{
		}

		public UIThemev7Member(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			get
			{
				return UIThemev7MemberMetadata.Meta();
			}
		}

		protected override esUIThemev7MemberQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UIThemev7MemberQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public UIThemev7MemberQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UIThemev7MemberQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(UIThemev7MemberQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		private UIThemev7MemberQuery query;
	}
}
