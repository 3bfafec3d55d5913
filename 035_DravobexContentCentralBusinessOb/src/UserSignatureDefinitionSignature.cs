/*
 * Represents one signature row belonging to a user signature definition and lets it serve through
 * the ISignatureDefinitionSignature interface. Value returns DefaultValue and LocationIsLocked is
 * fixed at false. The parent definition is loaded lazily from UserSignatureDefinitionId and
 * registered for pre-save, and before a save ApplyPreSaveKeys copies the cached parent's Id back
 * into the foreign key. Query, GetDynamicQuery and Load share one query field until QueryReset
 * clears it.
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
    public partial class UserSignatureDefinitionSignature : esUserSignatureDefinitionSignature, ISignatureDefinitionSignature
    {
    	/// <summary>
    	/// Auto-properties: their values live only on this object, and no code here reads them from
    	/// or writes them to columns.
    	/// </summary>
    	public bool IsNew { get; set; }
    	public System.Nullable<System.Guid> MappingId { get; set; }
    	
    	public System.Nullable<Boolean> LocationIsLocked
		{
		    // Always false, so a user-level signature never reports its location as locked.
		    get { return false; }
    	}
    	
    	public String Value
    	{
		    // Passes DefaultValue through; no separate value is kept.
		    get { return this.DefaultValue; }
    	}
    	
    	//---------------------------------------------------------
		[System.Xml.Serialization.XmlIgnore]
        public UserSignatureDefinition UpToUserSignatureDefinitionByUserSignatureDefinitionId
        {
			get
			{
				// Loads only when nothing is cached and the key is set, so a null key gives null.
				// The new entity is cached and returned even when no row matches, so the query
				// runs at most once per cached parent.
				if (this._UpToUserSignatureDefinitionByUserSignatureDefinitionId == null
					&& UserSignatureDefinitionId != null)
				{
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId = new UserSignatureDefinition();
					// Copies the connection name so the parent loads through the same named
					// connection as this row.
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserSignatureDefinitionByUserSignatureDefinitionId", this._UpToUserSignatureDefinitionByUserSignatureDefinitionId);
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId.Query.Where(this._UpToUserSignatureDefinitionByUserSignatureDefinitionId.Query.Id == this.UserSignatureDefinitionId);
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId.Query.Load();
				}
				return this._UpToUserSignatureDefinitionByUserSignatureDefinitionId;
			}
			
			set
			{
				// Unregisters the old parent before any new one is recorded.
				this.RemovePreSave("UpToUserSignatureDefinitionByUserSignatureDefinitionId");
				

				// Compared before the field changes, so PropertyChanged fires only for a value
				// that differs by !=.
				bool changed = this._UpToUserSignatureDefinitionByUserSignatureDefinitionId != value;

				if (value == null)
				{
					this.UserSignatureDefinitionId = null;
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId = null;
				}
				else
				{
					this.UserSignatureDefinitionId = value.Id;
					this._UpToUserSignatureDefinitionByUserSignatureDefinitionId = value;
					this.SetPreSave("UpToUserSignatureDefinitionByUserSignatureDefinitionId", this._UpToUserSignatureDefinitionByUserSignatureDefinitionId);
					
				}
				
				if (changed)
				{
					OnPropertyChanged("UpToUserSignatureDefinitionByUserSignatureDefinitionId");
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Empty: no child collections join hierarchical save from this entity.
			var props = new List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			// Skipped for deleted entities; otherwise the cached parent's current Id overwrites
			// the key, so an Id the parent received after being assigned still reaches this row.
			if (!this.es.IsDeleted && this._UpToUserSignatureDefinitionByUserSignatureDefinitionId != null)
			{
				this.UserSignatureDefinitionId = this._UpToUserSignatureDefinitionByUserSignatureDefinitionId.Id;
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
    	
        public UserSignatureDefinitionSignature() : base() { }
        public UserSignatureDefinitionSignature(DataRow row) : base(row) { }

	    /// <summary>
	    /// Gets the Meta Data for this collection.
	    /// </summary>
	    override protected IMetadata Meta
	    {
		    get { return UserSignatureDefinitionSignatureMetadata.Meta();	}
	    }

	    /// <summary>
	    /// Initializes a dynamic query for this collection.
	    /// </summary>
	    /// <returns>esDynamicQuery</returns>
	    override protected esUserSignatureDefinitionSignatureQuery GetDynamicQuery()
	    {
		    if (this.query == null)
		    {
			    this.query = new UserSignatureDefinitionSignatureQuery();
			    this.InitQuery(this.query);
		    }
		    return this.query;
	    }
    
        #region Query Logic

		private UserSignatureDefinitionSignatureQuery query;

        [BrowsableAttribute(false)]
        public UserSignatureDefinitionSignatureQuery Query
	    {
		    get
		    {
			    if (this.query == null)
			    {
				    this.query = new UserSignatureDefinitionSignatureQuery();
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

	    public bool Load(UserSignatureDefinitionSignatureQuery query)
	    {
		    // Replaces the shared query, initializes it for this entity and loads through it.
		    this.query = query;
		    this.InitQuery(this.query);
		    return this.Query.Load();
	    }
        #endregion

    }
}
