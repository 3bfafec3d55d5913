/*
 * Holds one user record as an EntitySpaces entity. Typed nullable properties read and write named
 * columns of the underlying DataRow through the esEntity GetSystem/SetSystem helpers, and they
 * raise PropertyChanged only when the setter helper returns true. A nested esStrings wrapper,
 * reached through str, shows every column as text and parses text back. SetProperty sends string
 * or null values through that wrapper and other values through the typed properties. Loading by
 * key uses either a dynamic query or a stored procedure, and query results return through
 * OnQueryLoaded, which InitQuery registers and which refuses more than one row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Marked Serializable so the entity can be serialized; the cached esStrings wrapper is left
	/// out and rebuilt on demand.
	/// </summary>
	[Serializable]
	abstract public class esUser : esEntity, INotifyPropertyChanged
	{   
		/// <summary>
		/// Re-exposes the members of UserMetadata.ColumnNames under esUser.ColumnNames, so callers
		/// can reach the column names through the entity type.
		/// </summary>
		public class ColumnNames : UserMetadata.ColumnNames { }
	    /// <summary>
	    /// The base version returns null, and LoadByPrimaryKeyDynamic calls Where on the result.
	    /// Dynamic loading therefore needs a derived class to override this and return a real query
	    /// object.
	    /// </summary>
	    protected virtual esUserQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Leaves the entity without a row. The first SetProperty call creates one through AddNew.
		/// </summary>
		public esUser()
		{

		}
	
		/// <summary>
		/// Wraps an existing DataRow through the esEntity base constructor instead of creating a
		/// new one.
		/// </summary>
		public esUser(DataRow row)
			: base(row)
		{

		}
			
		/// <summary>
		/// Picks the load path from the connection's SqlAccessType. DynamicSQL builds a Where
		/// query, and any other value calls the stored procedure. The method returns the bool from
		/// whichever loader runs.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Uses the same dispatch, but the caller's sqlAccessType replaces the connection setting.
		/// For example, passing StoredProcedure on a DynamicSQL connection still goes through the
		/// stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
		    // Filters on Id equality and returns whatever Load reports. The query must have been
		    // set up by the override, for example with InitQuery so that the loaded table reaches
		    // OnQueryLoaded.
		    esUserQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
		    return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The parameter name Id must match what the stored procedure named by
			// es.spLoadByPrimaryKey expects. The result is the bool that Load returns for that
			// call.
			esParameters parms = new esParameters();
			parms.Add("Id", id);		
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}		

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanged for any name the caller passes. The null check skips the call
		/// when there are no subscribers, because invoking a null delegate throws
		/// NullReferenceException.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
            
		#endregion

        /// <summary>
        /// Calls SetProperty for each key in the dictionary's enumeration order. Keys must be
        /// strings or the foreach cast throws. An unknown name throws partway through and leaves
        /// the earlier assignments in place.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        public override void SetProperty( string name, object value)
        {
            // A newly constructed entity has no row yet. AddNew creates one so the writes below
            // have a target.
            if (this.Row == null) this.AddNew();

            // The metadata lookup by property name picks the path. A match goes through the typed
            // or string setters, otherwise the raw table columns are checked below.
            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            
            if (col != null)
            {
                // Null and string values both go through the str wrapper, which parses the text.
                // SetProperty("Disabled", "True") becomes Convert.ToBoolean("True") = true, while
                // null or "" stores null. The comparison uses the full runtime type name.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
                        case "Id": this.str.Id = (string)value; break;                            
                        case "UserName": this.str.UserName = (string)value; break;                            
                        case "UserPass": this.str.UserPass = (string)value; break;                            
                        case "FirstName": this.str.FirstName = (string)value; break;                            
                        case "LastName": this.str.LastName = (string)value; break;                            
                        case "Email": this.str.Email = (string)value; break;                            
                        case "CreatedUtc": this.str.CreatedUtc = (string)value; break;                            
                        case "Disabled": this.str.Disabled = (string)value; break;                            
                        case "AllowUpdateProfile": this.str.AllowUpdateProfile = (string)value; break;                            
                        case "AllowChangePassword": this.str.AllowChangePassword = (string)value; break;                            
                        case "ActiveDirectoryId": this.str.ActiveDirectoryId = (string)value; break;                            
                        case "ActiveDirectoryDomainId": this.str.ActiveDirectoryDomainId = (string)value; break;                            
                        case "DomainUserName": this.str.DomainUserName = (string)value; break;                            
                        case "DisableAPSelect": this.str.DisableAPSelect = (string)value; break;                            
                        case "DisableAPSelectSortColumn": this.str.DisableAPSelectSortColumn = (string)value; break;                            
                        case "Guest": this.str.Guest = (string)value; break;                            
                        case "Pin": this.str.Pin = (string)value; break;                            
                        case "FailedLoginAttempts": this.str.FailedLoginAttempts = (string)value; break;                            
                        case "PasswordModifiedUtc": this.str.PasswordModifiedUtc = (string)value; break;                            
                        case "MfaEnabled": this.str.MfaEnabled = (string)value; break;                            
                        case "MfaSecret": this.str.MfaSecret = (string)value; break;                            
                        case "MfaRecoveryCodes": this.str.MfaRecoveryCodes = (string)value; break;                            
                        case "MfaEnabledUtc": this.str.MfaEnabledUtc = (string)value; break;                            
                    }
                }
                else
                {
                    // Each case assigns only when the runtime type name matches exactly. A boxed
                    // Int64 for Disabled, for example, is dropped without error. Names with no
                    // case here, such as UserName or MfaSecret, are also ignored when the value is
                    // not a string.
                    switch (name)
                    {      
                        case "Id":
                            
                                // A boxed Guid? that has a value boxes as a plain System.Guid, so
                                // the type name matches and the cast to Guid? unboxes it.
                                if (value == null || value.GetType().ToString() == "System.Guid") 
                                    this.Id = (System.Guid?)value;
                                break;                            

                        case "CreatedUtc":
                            
                                if (value == null || value.GetType().ToString() == "System.DateTime")
                                    this.CreatedUtc = (System.DateTime?)value;
                                break;
                            
                        case "Disabled":
                            
                                if (value == null || value.GetType().ToString() == "System.Boolean")
                                    this.Disabled = (System.Boolean?)value;
                                break;
                            
                        case "AllowUpdateProfile":
                            
                                if (value == null || value.GetType().ToString() == "System.Boolean")
                                    this.AllowUpdateProfile = (System.Boolean?)value;
                                break;
                            
                        case "AllowChangePassword":
                            
                                if (value == null || value.GetType().ToString() == "System.Boolean")
                                    this.AllowChangePassword = (System.Boolean?)value;
                                break;
                            
                        case "ActiveDirectoryId":
                            
                                if (value == null || value.GetType().ToString() == "System.Guid") 
                                    this.ActiveDirectoryId = (System.Guid?)value;
                                break;                            

                        case "ActiveDirectoryDomainId":
                            
                                if (value == null || value.GetType().ToString() == "System.Guid") 
                                    this.ActiveDirectoryDomainId = (System.Guid?)value;
                                break;
                            
                        case "DisableAPSelect":
                            
                                if (value == null || value.GetType().ToString() == "System.Boolean")
                                    this.DisableAPSelect = (System.Boolean?)value;
                                break;
                            
                        case "Guest":
                            
                                if (value == null || value.GetType().ToString() == "System.Boolean")
                                    this.Guest = (System.Boolean?)value;
                                break;
                            
                        case "FailedLoginAttempts":
                            
                                // Only an exact Int32 passes. A boxed Int16 holding 3 fails the
                                // name check, and FailedLoginAttempts stays unchanged.
                                if (value == null || value.GetType().ToString() == "System.Int32")
                                    this.FailedLoginAttempts = (System.Int32?)value;
                                break;
                            
                        case "PasswordModifiedUtc":
                            
                                if (value == null || value.GetType().ToString() == "System.DateTime")
                                    this.PasswordModifiedUtc = (System.DateTime?)value;
                                break;
                            
                        case "MfaEnabled":
                            
                                if (value == null || value.GetType().ToString() == "System.Boolean")
                                    this.MfaEnabled = (System.Boolean?)value;
                                break;
                            

                        case "MfaEnabledUtc":
                            
                                if (value == null || value.GetType().ToString() == "System.DateTime")
                                    this.MfaEnabledUtc = (System.DateTime?)value;
                                break;
                            
                    }
                }
            }
            else if (this.Row.Table.Columns.Contains(name))
            {
                // The column exists in the DataTable but has no property metadata, so the value
                // goes straight into the row without type checks or PropertyChanged.
                this.Row[name] = value;
            }
            else
            {
                // The name was found neither in the metadata nor among the table's columns, so the
                // method throws rather than dropping the value.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }            
        }

	    #region System Properties
	        
		/// <summary>
		/// Every typed property follows this pattern: read through GetSystemX, write through
		/// SetSystemX, and raise PropertyChanged with the property name only when SetSystemX
		/// returns true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return (System.Guid?)this.GetSystemGuid( "Id" );
			}
			
			set
			{
				if( this.SetSystemGuid( "Id", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Id"));
                    }
				}
			}
		}					
		
		public virtual string UserName
		{
			get
			{
				return this.GetSystemString( "UserName" );
			}
			
			set
			{
				if( this.SetSystemString( "UserName", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("UserName"));
                    }
				}
			}
		}					
		
		public virtual string UserPass
		{
			get
			{
				return this.GetSystemString( "UserPass" );
			}
			
			set
			{
				if( this.SetSystemString( "UserPass", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("UserPass"));
                    }
				}
			}
		}					
		
		public virtual string FirstName
		{
			get
			{
				return this.GetSystemString( "FirstName" );
			}
			
			set
			{
				if( this.SetSystemString( "FirstName", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("FirstName"));
                    }
				}
			}
		}					
		
		public virtual string LastName
		{
			get
			{
				return this.GetSystemString( "LastName" );
			}
			
			set
			{
				if( this.SetSystemString( "LastName", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("LastName"));
                    }
				}
			}
		}					
		
		public virtual string Email
		{
			get
			{
				return this.GetSystemString( "Email" );
			}
			
			set
			{
				if( this.SetSystemString( "Email", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Email"));
                    }
				}
			}
		}					
		
		public virtual System.DateTime? CreatedUtc
		{
			get
			{
				return this.GetSystemDateTime( "CreatedUtc" );
			}
			
			set
			{
				if( this.SetSystemDateTime( "CreatedUtc", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("CreatedUtc"));
                    }
				}
			}
		}					
		
		public virtual System.Boolean? Disabled
		{
			get
			{
				return (System.Boolean?)this.GetSystemBoolean( "Disabled" );
			}
			
			set
			{
				if( this.SetSystemBoolean( "Disabled", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Disabled"));
                    }
				}
			}
		}					
		
		public virtual System.Boolean? AllowUpdateProfile
		{
			get
			{
				return (System.Boolean?)this.GetSystemBoolean( "AllowUpdateProfile" );
			}
			
			set
			{
				if( this.SetSystemBoolean( "AllowUpdateProfile", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AllowUpdateProfile"));
                    }
				}
			}
		}					
		
		public virtual System.Boolean? AllowChangePassword
		{
			get
			{
				return (System.Boolean?)this.GetSystemBoolean( "AllowChangePassword" );
			}
			
			set
			{
				if( this.SetSystemBoolean( "AllowChangePassword", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AllowChangePassword"));
                    }
				}
			}
		}					
		
		public virtual System.Guid? ActiveDirectoryId
		{
			get
			{
				return (System.Guid?)this.GetSystemGuid( "ActiveDirectoryId" );
			}
			
			set
			{
				if( this.SetSystemGuid( "ActiveDirectoryId", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("ActiveDirectoryId"));
                    }
				}
			}
		}					
		
		public virtual System.Guid? ActiveDirectoryDomainId
		{
			get
			{
				return (System.Guid?)this.GetSystemGuid( "ActiveDirectoryDomainId" );
			}
			
			set
			{
				if( this.SetSystemGuid( "ActiveDirectoryDomainId", value ) )
				{
				    // Drops the cached related ActiveDirectoryDomain so the entity no longer holds
				    // the object for the previous key. It then announces that related property
				    // before announcing the key property itself.
				    this._UpToActiveDirectoryDomainByActiveDirectoryDomainId = null;
				    this.OnPropertyChanged("UpToActiveDirectoryDomainByActiveDirectoryDomainId");
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("ActiveDirectoryDomainId"));
                    }
				}
			}
		}					
		
		public virtual string DomainUserName
		{
			get
			{
				return this.GetSystemString( "DomainUserName" );
			}
			
			set
			{
				if( this.SetSystemString( "DomainUserName", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("DomainUserName"));
                    }
				}
			}
		}					
		
		public virtual System.Boolean? DisableAPSelect
		{
			get
			{
				return (System.Boolean?)this.GetSystemBoolean( "DisableAPSelect" );
			}
			
			set
			{
				if( this.SetSystemBoolean( "DisableAPSelect", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("DisableAPSelect"));
                    }
				}
			}
		}					
		
		public virtual string DisableAPSelectSortColumn
		{
			get
			{
				return this.GetSystemString( "DisableAPSelectSortColumn" );
			}
			
			set
			{
				if( this.SetSystemString( "DisableAPSelectSortColumn", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("DisableAPSelectSortColumn"));
                    }
				}
			}
		}					
		
		public virtual System.Boolean? Guest
		{
			get
			{
				return (System.Boolean?)this.GetSystemBoolean( "Guest" );
			}
			
			set
			{
				if( this.SetSystemBoolean( "Guest", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Guest"));
                    }
				}
			}
		}					
		
		public virtual string Pin
		{
			get
			{
				// The property is named Pin, but the column it reads and writes is PIN.
				// PropertyChanged, SetProperty and esStrings all use Pin.
				return this.GetSystemString( "PIN" );
			}
			
			set
			{
				if( this.SetSystemString( "PIN", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Pin"));
                    }
				}
			}
		}					
		
		public virtual System.Int32? FailedLoginAttempts
		{
			get
			{
				return (System.Int32?)this.GetSystemInt32( "FailedLoginAttempts" );
			}
			
			set
			{
				if( this.SetSystemInt32( "FailedLoginAttempts", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("FailedLoginAttempts"));
                    }
				}
			}
		}					
		
		public virtual System.DateTime? PasswordModifiedUtc
		{
			get
			{
				return this.GetSystemDateTime( "PasswordModifiedUtc" );
			}
			
			set
			{
				if( this.SetSystemDateTime( "PasswordModifiedUtc", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("PasswordModifiedUtc"));
                    }
				}
			}
		}					
		
		public virtual System.Boolean? MfaEnabled
		{
			get
			{
				return (System.Boolean?)this.GetSystemBoolean( "MfaEnabled" );
			}
			
			set
			{
				if( this.SetSystemBoolean( "MfaEnabled", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MfaEnabled"));
                    }
				}
			}
		}					
		
		public virtual System.String MfaSecret
		{
			get
			{
				return (System.String)this.GetSystemString( "MfaSecret" );
			}
			
			set
			{
				if( this.SetSystemString( "MfaSecret", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MfaSecret"));
                    }
				}
			}
		}					
		
		public virtual System.String MfaRecoveryCodes
		{
			get
			{
				return (System.String)this.GetSystemString( "MfaRecoveryCodes" );
			}
			
			set
			{
				if( this.SetSystemString( "MfaRecoveryCodes", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MfaRecoveryCodes"));
                    }
				}
			}
		}					
		
		public virtual System.DateTime? MfaEnabledUtc
		{
			get
			{
				return this.GetSystemDateTime( "MfaEnabledUtc" );
			}
			
			set
			{
				if( this.SetSystemDateTime( "MfaEnabledUtc", value ) )
                {
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("MfaEnabledUtc"));
                    }
				}
			}
		}					
		
		#endregion

		#region String Properties

        /// <summary>
        /// Browsable(false) hides the wrapper from property grids and designers. The wrapper is
        /// created on first access and cached in esstrings.
        /// </summary>
        [BrowsableAttribute( false )]
        public esStrings str
        {
            get
            {
                if (esstrings == null)
                {
                    esstrings = new esStrings(this);
                }
                return esstrings;
            }
        }
        
		/// <summary>
		/// Gives a text view of the entity. Getters turn null into an empty string and format other
		/// values with ToString. Setters turn null or empty into null and parse everything else
		/// into the column's type.
		/// </summary>
		[Serializable]
        public sealed class esStrings
        {
            /// <summary>
            /// The owning entity: every property reads and writes through it, so the wrapper keeps
            /// no values of its own.
            /// </summary>
            private esUser entity;
			public esStrings(esUser entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
				   	// Guid ToString gives the 36-character hyphenated form, and a null Id shows as
				   	// an empty string.
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	// new Guid throws FormatException on text that is not a GUID. Null or empty
				   	// input clears the Id instead of throwing.
				   	entity.Id = String.IsNullOrEmpty(value) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String UserName
			{
				get
				{
					System.String data = entity.UserName;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.UserName = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String UserPass
			{
				get
				{
					System.String data = entity.UserPass;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.UserPass = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String FirstName
			{
				get
				{
					System.String data = entity.FirstName;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.FirstName = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String LastName
			{
				get
				{
					System.String data = entity.LastName;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.LastName = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String Email
			{
				get
				{
					System.String data = entity.Email;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.Email = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	// Convert.ToDateTime parses with the current culture, and the getter formats
				   	// with it too, so text moved between cultures may parse differently or throw
				   	// FormatException.
				   	entity.CreatedUtc = String.IsNullOrEmpty(value) ? (System.Nullable<System.DateTime>)null : Convert.ToDateTime(value);
				}
			}
			
			public System.String Disabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Disabled;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	// Convert.ToBoolean accepts "True" or "false" in any letter case. It throws
				   	// FormatException on text such as "1" or "yes".
				   	entity.Disabled = String.IsNullOrEmpty(value) ? (System.Nullable<System.Boolean>)null : Convert.ToBoolean(value);
				}
			}
			
			public System.String AllowUpdateProfile
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowUpdateProfile;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.AllowUpdateProfile = String.IsNullOrEmpty(value) ? (System.Nullable<System.Boolean>)null : Convert.ToBoolean(value);
				}
			}
			
			public System.String AllowChangePassword
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.AllowChangePassword;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.AllowChangePassword = String.IsNullOrEmpty(value) ? (System.Nullable<System.Boolean>)null : Convert.ToBoolean(value);
				}
			}
			
			public System.String ActiveDirectoryId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ActiveDirectoryId;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.ActiveDirectoryId = String.IsNullOrEmpty(value) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String ActiveDirectoryDomainId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ActiveDirectoryDomainId;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.ActiveDirectoryDomainId = String.IsNullOrEmpty(value) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String DomainUserName
			{
				get
				{
					System.String data = entity.DomainUserName;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.DomainUserName = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String DisableAPSelect
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.DisableAPSelect;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.DisableAPSelect = String.IsNullOrEmpty(value) ? (System.Nullable<System.Boolean>)null : Convert.ToBoolean(value);
				}
			}
			
			public System.String DisableAPSelectSortColumn
			{
				get
				{
					System.String data = entity.DisableAPSelectSortColumn;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.DisableAPSelectSortColumn = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String Guest
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Guest;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.Guest = String.IsNullOrEmpty(value) ? (System.Nullable<System.Boolean>)null : Convert.ToBoolean(value);
				}
			}
			
			public System.String Pin
			{
				get
				{
					System.String data = entity.Pin;
				   	return data == null ? String.Empty : data;
				}
				
				set
				{
				   	entity.Pin = String.IsNullOrEmpty(value) ? (System.String)null : value;
				}
			}
			
			public System.String FailedLoginAttempts
			{
				get
				{
					System.Nullable<System.Int32> data = entity.FailedLoginAttempts;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	// Convert.ToInt32 turns "3" into 3. It throws FormatException on "3.5" and
				   	// OverflowException on text beyond the Int32 range.
				   	entity.FailedLoginAttempts = String.IsNullOrEmpty(value) ? (System.Nullable<System.Int32>)null : Convert.ToInt32(value);
				}
			}
			
			public System.String PasswordModifiedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.PasswordModifiedUtc;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.PasswordModifiedUtc = String.IsNullOrEmpty(value) ? (System.Nullable<System.DateTime>)null : Convert.ToDateTime(value);
				}
			}
			
			public System.String MfaEnabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.MfaEnabled;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.MfaEnabled = String.IsNullOrEmpty(value) ? (System.Nullable<System.Boolean>)null : Convert.ToBoolean(value);
				}
			}
			
			public System.String MfaSecret
			{
				get
				{
				   	// Unlike the other text properties, MfaSecret and MfaRecoveryCodes pass values
				   	// through unchanged. Null stays null, and an empty string reaches the entity
				   	// as an empty string instead of null.
				   	return entity.MfaSecret;
				}
				
				set
				{
				   	entity.MfaSecret = value;
				}
			}
			
			public System.String MfaRecoveryCodes
			{
				get
				{
				   	return entity.MfaRecoveryCodes;
				}
				
				set
				{
				   	entity.MfaRecoveryCodes = value;
				}
			}
			
			public System.String MfaEnabledUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.MfaEnabledUtc;
				   	return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
				   	entity.MfaEnabledUtc = String.IsNullOrEmpty(value) ? (System.Nullable<System.DateTime>)null : Convert.ToDateTime(value);
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Cache slot for the related ActiveDirectoryDomain, cleared by the ActiveDirectoryDomainId
		/// setter. CLSCompliant(false) is needed because this visible member's name begins with an
		/// underscore.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ActiveDirectoryDomain _UpToActiveDirectoryDomainByActiveDirectoryDomainId;
		
		#region Query Logic
		
		/// <summary>
		/// Prepares a query that loads into this entity. It registers OnQueryLoaded as the load
		/// callback and hands over this entity's connection, so the query runs with the same
		/// connection settings. Call it before Load.
		/// </summary>
		protected void InitQuery(esUserQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// DebuggerNonUserCode makes the debugger treat this callback as non-user code, so Just My
		/// Code stepping passes over it.
		/// </summary>
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity first and checks the row count afterwards. A two-row table
			// therefore is already loaded when the exception is thrown, while zero or one row
			// returns PopulateEntity's result.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esUser can only hold one record of data");
			}
			
			return val;
		}
		#endregion
		
		/// <summary>
		/// Not serialized. After deserialization it is null, and str rebuilds it on first use.
		/// </summary>
		[NonSerialized] private esStrings esstrings;		
	}
}
