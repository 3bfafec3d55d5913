/*
 * Represents one stored user menu-item row as an EntitySpaces entity, with a lazily loaded link to
 * the CustomMenuItemv7 row named by CustomMenuItemv7Id. The link reads the parent by Id on first
 * use, caches it and registers it for pre-save, while assigning the link rewrites the foreign key.
 * Query, GetDynamicQuery and Load share one query field, so conditions added through any of them
 * build on the same object until QueryReset clears it.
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
    public partial class UserMenuItemv7 : esUserMenuItemv7
    {
    	/// <summary>
    	/// A compile-time constant: its text is copied into every assembly that references it, so a
    	/// change reaches those assemblies only after they are rebuilt.
    	/// </summary>
    	public const String CustomSubMenuKeyPrefix = "customSubMenu";
    	
    	//---------------------------------------------------------
		[System.Xml.Serialization.XmlIgnore]
        public CustomMenuItemv7 UpToCustomMenuItemv7ByCustomMenuItemv7Id
        {
			get
			{
				// Loads only when nothing is cached and a key is set, so a null CustomMenuItemv7Id
				// gives null. The new entity is cached and returned even if Load finds no row, so
				// later reads do not query again.
				if( this._UpToCustomMenuItemv7ByCustomMenuItemv7Id == null
					&& CustomMenuItemv7Id != null )
				{
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = new CustomMenuItemv7();
					// Copies the connection name so the parent is read through the same named
					// connection as this entity.
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave( "UpToCustomMenuItemv7ByCustomMenuItemv7Id", this._UpToCustomMenuItemv7ByCustomMenuItemv7Id );
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Query.Where( this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Query.Id == this.CustomMenuItemv7Id );
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id.Query.Load();
				}
				return this._UpToCustomMenuItemv7ByCustomMenuItemv7Id;
			}
			
			set
			{
				// Drops any earlier registration first, so a replaced parent no longer sits in the
				// pre-save list.
				this.RemovePreSave( "UpToCustomMenuItemv7ByCustomMenuItemv7Id" );
				

				// Computed before the field is overwritten; PropertyChanged is raised only when
				// the new value differs from the cached one by !=, so assigning the same instance
				// again raises nothing.
				bool changed = this._UpToCustomMenuItemv7ByCustomMenuItemv7Id != value;

				if( value == null )
				{
					this.CustomMenuItemv7Id = null;
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = null;
				}
				else
				{
					this.CustomMenuItemv7Id = value.Id;
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = value;
					this.SetPreSave( "UpToCustomMenuItemv7ByCustomMenuItemv7Id", this._UpToCustomMenuItemv7ByCustomMenuItemv7Id );
					
				}
				
				if( changed )
				{
					OnPropertyChanged( "UpToCustomMenuItemv7ByCustomMenuItemv7Id" );
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// An empty list: this entity offers no child collections to hierarchical save.
			var props = new List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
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
    	
        public UserMenuItemv7() : base() { }
        public UserMenuItemv7( DataRow row ) : base( row ) { }

	    /// <summary>
	    /// Gets the Meta Data for this collection.
	    /// </summary>
	    override protected IMetadata Meta
	    {
		    get { return UserMenuItemv7Metadata.Meta();	}
	    }

	    /// <summary>
	    /// Initializes a dynamic query for this collection.
	    /// </summary>
	    /// <returns>esDynamicQuery</returns>
	    override protected esUserMenuItemv7Query GetDynamicQuery()
	    {
		    if( this.query == null )
		    {
			    this.query = new UserMenuItemv7Query();
			    this.InitQuery( this.query );
		    }
		    return this.query;
	    }
    
        #region Query Logic

		private UserMenuItemv7Query query;

        [BrowsableAttribute( false )]
        public UserMenuItemv7Query Query
	    {
		    get
		    {
			    if( this.query == null )
			    {
				    this.query = new UserMenuItemv7Query();
				    this.InitQuery( this.query );
			    }

			    return this.query;
		    }
	    }

	    public void QueryReset()
	    {
		    // The next use of Query or GetDynamicQuery then builds and initializes a fresh query
		    // with no conditions.
		    this.query = null;
	    }

	    public bool Load( UserMenuItemv7Query query )
	    {
		    // Replaces the shared query with the caller's, initializes it for this entity, then
		    // loads through it.
		    this.query = query;
		    this.InitQuery( this.query );
		    return this.Query.Load();
	    }
        #endregion

    }
}
