/*
 * Adds EntitySpaces relation handling and query plumbing to the UserDocumentFavorite entity. The
 * two many-to-one properties lazily load the Document and User that DocumentId and UserId point
 * to, and register each loaded or assigned object as a pre-save item; ApplyPreSaveKeys then copies
 * those objects' Ids back into the foreign keys before a save. One query object is created on
 * first use and shared by Query, GetDynamicQuery and Load until QueryReset clears it.
 */
using System.Data;

using System.Data.Common;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserDocumentFavorite' table
	/// </summary>

	public partial class UserDocumentFavorite : esUserDocumentFavorite
	{
		private UserDocumentFavoriteQuery query;
		
		#region UpToDocumentByDocumentId - Many To One
		/// <summary>
		/// Many to One
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				// Loads only once and only when a DocumentId is set; the Document takes this
				// entity's connection name, so both are read from the same database.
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
				// The old pre-save registration is dropped first, so assigning null leaves no
				// Document whose Id would be written back into DocumentId on save.
				this.RemovePreSave("UpToDocumentByDocumentId");
				
				// Compared before the fields change, so PropertyChanged fires only when a
				// different object, or null, replaces the cached one.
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
		
		#region UpToUserByUserId - Many To One
		/// <summary>
		/// Many to One
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy load as the Document relation, keyed on UserId and sharing this
				// entity's connection name.
				if(this._UpToUserByUserId == null && UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		#endregion
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// An empty list: this entity exposes no child collections as hierarchical properties.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
			// Deleted rows keep their keys; otherwise the Id of a related object set or loaded
			// through the properties above overwrites the foreign key, so a change to that
			// object's Id is carried into this row.
			if(!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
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
		
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		public UserDocumentFavorite()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserDocumentFavorite"/> class.
		/// </summary>
		public UserDocumentFavorite(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Gets the Master MetaData class for this entity.
		/// </summary>
		protected override global::EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return UserDocumentFavoriteMetadata.Meta();
			}
		}		
		
		protected override esUserDocumentFavoriteQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UserDocumentFavoriteQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Gets an instance of the UserDocumentFavoriteQuery so you can provide a custom query.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public UserDocumentFavoriteQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UserDocumentFavoriteQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			// The next Query access builds and initialises a fresh query object.
			this.query = null;
		}

		public bool Load(UserDocumentFavoriteQuery query)
		{
			// The given query replaces the cached one, is initialised against this entity, and is
			// then loaded through the Query property, returning whatever its Load reports.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
	}
}
