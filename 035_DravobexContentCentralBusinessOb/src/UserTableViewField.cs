/*
 * Represents one saved column setting of a user's table view, keyed by field name and user, with a
 * lazy link to the owning User through UserId. The link loads the User by Id on first read, caches
 * it and registers it for pre-save. Assigning the link rewrites UserId, and ApplyPreSaveKeys
 * copies the cached User's Id back before a save unless the row is deleted. Query, GetDynamicQuery
 * and Load share one query field until QueryReset clears it.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public partial class UserTableViewField : esUserTableViewField
    {
    	//---------------------------------------------------------
		[System.Xml.Serialization.XmlIgnore]
        public User UpToUserByUserId
        {
			get
			{
				// Reads only when nothing is cached and UserId is set; a null UserId gives null,
				// and if no row matches, an empty cached User is returned.
				if (this._UpToUserByUserId == null
					&& UserId != null)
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
				// The old User is unregistered before the new one is recorded.
				this.RemovePreSave("UpToUserByUserId");
				

				// Checked before the assignment, so PropertyChanged is raised only for a value
				// that differs by !=.
				bool changed = this._UpToUserByUserId != value;

				if (value == null)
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
				
				if (changed)
				{
					OnPropertyChanged("UpToUserByUserId");
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			var props = new List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			// A deleted row keeps its key; otherwise the cached User's current Id is written into
			// UserId.
			if (!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		override protected void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		override protected void ApplyPostOneSaveKeys()
		{
		}
		//---------------------------------------------------------
    	
        public UserTableViewField() : base() { }
        public UserTableViewField(DataRow row) : base(row) { }

	    /// <summary>
	    /// Gets the Meta Data for this collection.
	    /// </summary>
	    override protected IMetadata Meta
	    {
		    get { return UserTableViewFieldMetadata.Meta();	}
	    }

	    /// <summary>
	    /// Initializes a dynamic query for this collection.
	    /// </summary>
	    /// <returns>esDynamicQuery</returns>
	    override protected esUserTableViewFieldQuery GetDynamicQuery()
	    {
		    if (this.query == null)
		    {
			    this.query = new UserTableViewFieldQuery();
			    this.InitQuery(this.query);
		    }
		    return this.query;
	    }
    
        #region Query Logic

		private UserTableViewFieldQuery query;

        [BrowsableAttribute(false)]
        public UserTableViewFieldQuery Query
	    {
		    get
		    {
			    if (this.query == null)
			    {
				    this.query = new UserTableViewFieldQuery();
				    this.InitQuery(this.query);
			    }

			    return this.query;
		    }
	    }

	    public void QueryReset()
	    {
		    // The next access builds a fresh query with no conditions.
		    this.query = null;
	    }

	    public bool Load(UserTableViewFieldQuery query)
	    {
		    // Replaces the shared query with the caller's, initializes it and loads through it.
		    this.query = query;
		    this.InitQuery(this.query);
		    return this.Query.Load();
	    }
        #endregion

    }
}
