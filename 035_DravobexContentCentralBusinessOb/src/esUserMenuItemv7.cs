/*
 * Base entity for one UserMenuItemv7 row, built on EntitySpaces' esEntity. Typed nullable
 * properties read and write the row through the base Get/Set helpers using UserMenuItemv7Metadata
 * column names, and raise PropertyChanged only when a setter reports true. The nested esStrings
 * class gives a string view of each column and converts in both directions; SetProperty routes
 * untyped values through either that view or the typed properties. Primary key loads use dynamic
 * SQL, which needs a subclass to supply a query from GetDynamicQuery, or the load-by-key stored
 * procedure. Query results arrive through OnQueryLoaded, which rejects more than one row.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserMenuItemv7 : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        /// <summary>
        /// Subclasses override this. LoadByPrimaryKeyDynamic calls Where on the result, so the null
        /// returned here cannot serve dynamic loads.
        /// </summary>
        virtual protected esUserMenuItemv7Query GetDynamicQuery()
        {
            return null;
        }
			
		#region Constructors

		public esUserMenuItemv7()
		{	
		}

		public esUserMenuItemv7(DataRow row)
		: base(row)
		{	
		}
		
		#endregion		

		#region LoadByPrimaryKey

		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
            // The connection's access type picks the route: DynamicSQL builds a query, and any
            // other value calls the stored procedure.
            if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
			    return LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Makes the same choice as the overload above, but uses the caller's access type instead
        /// of the connection's.
        /// </summary>
        public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
        {
            if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
        }

        ///
        /// Loads an entity by primary key
        /// using dynamic SQL and the IEntityPersistent interface
        /// available to the provider
        ///
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esUserMenuItemv7Query query = this.GetDynamicQuery();
            // query.Id == id builds a filter expression on the Id column; it does not compare
            // values here.
            query.Where(query.Id == id);
            return query.Load();
		}

        ///
        /// Loads an entity by primary key using the stored procedure
        /// defined in the MetaData (or override)
        ///
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The key is passed as a parameter named Id to the procedure named by
			// this.es.spLoadByPrimaryKey.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region Properties

		public override void SetProperties(IDictionary values)
		{
			// foreach casts each key to string, so a non-string key throws InvalidCastException.
			// Entries are applied in the dictionary's enumeration order.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so setting a property on an empty entity has somewhere to
			// write.
			if (this.Row == null) this.AddNew();

			// The lookup is by property name. A name found in the metadata takes the typed path
			// even when the value is then ignored.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings view, which converts text: "42"
				// for Index becomes 42 via Convert.ToInt32, and null or "" clears the column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "UserMenuType": this.str.UserMenuType = (string)value; break;
						case "UserMenuItemType": this.str.UserMenuItemType = (string)value; break;
						case "Index": this.str.Index = (string)value; break;
						case "Enabled": this.str.Enabled = (string)value; break;
						case "CustomMenuItemv7Id": this.str.CustomMenuItemv7Id = (string)value; break;
						case "SubMenuPath": this.str.SubMenuPath = (string)value; break;
					}
				}
				else
				{
					// A non-string value is applied only when its runtime type matches exactly. A
					// long 5 for Index, or any non-string value for UserMenuType, is ignored
					// without error. A boxed Guid? reports System.Guid, so nullable values pass
					// the check.
					switch (name)
					{
						case "Id":
							if (value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;

						case "Index":
							if (value.GetType().ToString() == "System.Int32")
								this.Index = (System.Nullable<System.Int32>)value;
							break;

						case "Enabled":
							if (value.GetType().ToString() == "System.Boolean")
								this.Enabled = (System.Nullable<System.Boolean>)value;
							break;

						case "CustomMenuItemv7Id":
							if (value.GetType().ToString() == "System.Guid")
								this.CustomMenuItemv7Id = (System.Nullable<System.Guid>)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
	
		/// <summary>
		/// PropertyChanged is raised only when SetSystemGuid returns true. The other typed
		/// properties follow the same pattern with their own Get/Set helpers.
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(UserMenuItemv7Metadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(UserMenuItemv7Metadata.ColumnNames.Id, value))
				{
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.Id));
				}
			}
		}		
		
		public virtual System.String UserMenuType
		{
			get
			{
				return base.GetSystemString(UserMenuItemv7Metadata.ColumnNames.UserMenuType);
			}
			
			set
			{
				if(base.SetSystemString(UserMenuItemv7Metadata.ColumnNames.UserMenuType, value))
				{
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.UserMenuType));
				}
			}
		}		
		
		public virtual System.String UserMenuItemType
		{
			get
			{
				return base.GetSystemString(UserMenuItemv7Metadata.ColumnNames.UserMenuItemType);
			}
			
			set
			{
				if(base.SetSystemString(UserMenuItemv7Metadata.ColumnNames.UserMenuItemType, value))
				{
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.UserMenuItemType));
				}
			}
		}		
		
		public virtual System.Nullable<System.Int32> Index
		{
			get
			{
				return base.GetSystemInt32(UserMenuItemv7Metadata.ColumnNames.Index);
			}
			
			set
			{
				if(base.SetSystemInt32(UserMenuItemv7Metadata.ColumnNames.Index, value))
				{
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.Index));
				}
			}
		}		
		
		public virtual System.Nullable<System.Boolean> Enabled
		{
			get
			{
				return base.GetSystemBoolean(UserMenuItemv7Metadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(UserMenuItemv7Metadata.ColumnNames.Enabled, value))
				{
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.Enabled));
				}
			}
		}		
		
		public virtual System.Nullable<System.Guid> CustomMenuItemv7Id
		{
			get
			{
				return base.GetSystemGuid(UserMenuItemv7Metadata.ColumnNames.CustomMenuItemv7Id);
			}
			
			set
			{
				// When the setter reports a change, the cached related object is dropped and two
				// notifications fire: first for the navigation property name, then for
				// CustomMenuItemv7Id itself.
				if(base.SetSystemGuid(UserMenuItemv7Metadata.ColumnNames.CustomMenuItemv7Id, value))
				{
					this._UpToCustomMenuItemv7ByCustomMenuItemv7Id = null;
					this.OnPropertyChanged("UpToCustomMenuItemv7ByCustomMenuItemv7Id");
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.CustomMenuItemv7Id));
				}
			}
		}		
		
		public virtual System.String SubMenuPath
		{
			get
			{
				return base.GetSystemString(UserMenuItemv7Metadata.ColumnNames.SubMenuPath);
			}
			
			set
			{
				if(base.SetSystemString(UserMenuItemv7Metadata.ColumnNames.SubMenuPath, value))
				{
				    if(this.PropertyChanged != null)
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(UserMenuItemv7Metadata.PropertyNames.SubMenuPath));
				}
			}
		}
					
		/// <summary>
		/// Caches the CustomMenuItemv7 linked by CustomMenuItemv7Id. The CustomMenuItemv7Id setter
		/// clears it whenever it reports a change.
		/// </summary>
		[CLSCompliant(false)]
		internal protected CustomMenuItemv7 _UpToCustomMenuItemv7ByCustomMenuItemv7Id;    
		
		#endregion
		

		#region String Properties

		/// <summary>
		/// Created on first access. The backing field is marked NonSerialized, so it is null after
		/// deserialization and is rebuilt on the next access.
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

		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// String view over the entity. Getters turn null into an empty string; setters turn null
		/// or "" into null and otherwise parse the text, so malformed Guid, number or boolean text
		/// throws from the parse.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUserMenuItemv7 entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Convert.ToString on the boxed Guid yields the hyphenated 36-character form,
					// which new Guid(value) in the setter parses back.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
					{
						entity.Id = new Nullable<System.Guid>(new System.Guid(value)); 
					}
				}
			}
				
			public System.String UserMenuType
			{
				get
				{
					System.String data = entity.UserMenuType;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Because empty text becomes null, this view cannot store an empty string,
					// even though the column's default is ('').
					if(value == null || value.Length == 0) 
						entity.UserMenuType = null;
					else
					{
						entity.UserMenuType = Convert.ToString(value); 
					}
				}
			}
				
			public System.String UserMenuItemType
			{
				get
				{
					System.String data = entity.UserMenuItemType;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.UserMenuItemType = null;
					else
					{
						entity.UserMenuItemType = Convert.ToString(value); 
					}
				}
			}
				
			public System.String Index
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Index;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Index = null;
					else
					{
						// Convert.ToInt32 parses with the current culture; "3000000000" exceeds
						// Int32 and throws OverflowException.
						entity.Index = new Nullable<System.Int32>(Convert.ToInt32(value)); 
					}
				}
			}
				
			public System.String Enabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Enabled;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Enabled = null;
					else
					{
						// Convert.ToBoolean accepts only "True" or "False", ignoring case and
						// surrounding whitespace. The getter's output round-trips, but "1" throws
						// FormatException.
						entity.Enabled = new Nullable<System.Boolean>(Convert.ToBoolean(value)); 
					}
				}
			}
				
			public System.String CustomMenuItemv7Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.CustomMenuItemv7Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.CustomMenuItemv7Id = null;
					else
					{
						// Assigns through the CustomMenuItemv7Id property, so a change made here
						// also clears the cached related object.
						entity.CustomMenuItemv7Id = new Nullable<System.Guid>(new System.Guid(value)); 
					}
				}
			}
				
			public System.String SubMenuPath
			{
				get
				{
					System.String data = entity.SubMenuPath;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.SubMenuPath = null;
					else
					{
						entity.SubMenuPath = Convert.ToString(value); 
					}
				}
			}			
			
			/// <summary>
			/// Set once by the constructor; the view keeps no values of its own.
			/// </summary>
			private esUserMenuItemv7 entity;
		}
		#endregion
		
		#region Query Logic
        /// <summary>
        /// Points the query's load callback at this entity and gives the query this entity's
        /// connection, so a later Load fills this object.
        /// </summary>
        protected void InitQuery(esUserMenuItemv7Query query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		/// <summary>
		/// DebuggerNonUserCode lets a debugger's Just My Code setting step over this method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);
			// The count is checked after PopulateEntity, so the entity already holds the rows when
			// a multi-row result throws.
			if(this.RowCount > 1)
			{
				throw new Exception("esUserMenuItemv7 can only hold one record of data");
			}
			return retVal;
		}
		#endregion

		#region INotifyPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Used by the CustomMenuItemv7Id setter to announce the navigation property; the other
		/// setters raise the event inline.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion	
	}
}
