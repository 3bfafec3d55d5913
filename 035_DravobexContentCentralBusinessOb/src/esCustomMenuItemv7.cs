using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCustomMenuItemv7 : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		// ENTITY SPACES QUERY FACTORY
		virtual protected esCustomMenuItemv7Query GetDynamicQuery()
		{
            // Returns null here, so a derived class must override it before dynamic loading can
            // work; with null, LoadByPrimaryKeyDynamic throws NullReferenceException at
            // query.Where.
            return null;
		}
		public esCustomMenuItemv7()
		{
		}
		public esCustomMenuItemv7(DataRow row): base(row) { }

		#region LoadByPrimaryKey

		/// <summary>
		/// Any access type other than DynamicSQL, taken from the entity's connection, falls through
		/// to the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Same as the overload above, but the caller picks the access type instead of the
        /// connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(id);
            else
                return LoadByPrimaryKeyStoredProcedure(id);
        }

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esCustomMenuItemv7Query query = GetDynamicQuery();
            // The loaded row reaches this entity through the query's load delegate, which
            // InitQuery sets to OnQueryLoaded.
            query.Where(query.Id == id);

            return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
        {
            esParameters parms = new esParameters();
            // The parameter is named "Id" and is passed to the procedure whose name
            // es.spLoadByPrimaryKey supplies, which is set in the metadata's esDefault map.
            parms.Add("Id", id);

            return this.Load(esQueryType.Text, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion

		#region String Properties

        /// <summary>
        /// Created on first access; the backing field is not serialized, so after deserialization a
        /// new esStrings is built the next time this is read.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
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

        #region esStrings
        [Serializable]
        public sealed class esStrings
        {
			public esStrings(esCustomMenuItemv7 entity)
			{
				this.entity = entity;
			}

			/// <summary>
			/// Reading returns "" for a null Id. Writing null or "" stores null; any other text
			/// goes through the Guid constructor, which throws FormatException on text that is not
			/// a Guid.
			/// </summary>
			public System.String Id 
			{
				get 
				{
                    System.Guid? data = entity.Id;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.Id = null;
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}

			/// <summary>
			/// A null value reads back as "", and writing "" stores null. So str.Title = ""
			/// followed by a read gives "", while the column itself holds null.
			/// </summary>
			public System.String Title 
			{
				get 
				{
                    System.String data = entity.Title;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.Title = null;
					else
					{
						entity.Title = Convert.ToString(value);
					}
				}
			}

			public System.String ParentMenu 
			{
				get 
				{
                    System.String data = entity.ParentMenu;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.ParentMenu = null;
					else
					{
						entity.ParentMenu = Convert.ToString(value);
					}
				}
			}

			public System.String SubMenuPath 
			{
				get 
				{
                    System.String data = entity.SubMenuPath;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.SubMenuPath = null;
					else
					{
						entity.SubMenuPath = Convert.ToString(value);
					}
				}
			}

			public System.String Type 
			{
				get 
				{
                    System.String data = entity.Type;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.Type = null;
					else
					{
						entity.Type = Convert.ToString(value);
					}
				}
			}

			/// <summary>
			/// Reading gives "True" or "False", or "" for null. Writing uses Convert.ToBoolean, so
			/// "true" in any case works but "1" throws FormatException.
			/// </summary>
			public System.String Enabled 
			{
				get 
				{
                    System.Boolean? data = entity.Enabled;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.Enabled = null;
					else
					{
						entity.Enabled = Convert.ToBoolean(value);
					}
				}
			}

			public System.String XmlKeyValuePairs 
			{
				get 
				{
                    System.String data = entity.XmlKeyValuePairs;
                    return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0)
                        entity.XmlKeyValuePairs = null;
					else
					{
						entity.XmlKeyValuePairs = Convert.ToString(value);
					}
				}
			}

			private esCustomMenuItemv7 entity;
		}
		#endregion

		#endregion
		
		
		#region INotifyPropertyChanged

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Called by the typed setters only when the base Set helper returns true.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region SetProperties
		
        /// <summary>
        /// Applies each entry in the dictionary's enumeration order; the foreach cast throws
        /// InvalidCastException if any key is not a string.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }
        
        public override void SetProperty(string name, object value)
        {
			// A fresh entity has no row yet, so the first SetProperty call adds one before any
			// value is written.
			if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

            if (col != null)
            {
                // Null and string values go through the str setters, which parse the text. For
                // example, SetProperty("Enabled", "false") calls Convert.ToBoolean and stores
                // false.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
						case "Id": this.str.Id = (System.String)value; break;							
						case "Title": this.str.Title = (System.String)value; break;							
						case "ParentMenu": this.str.ParentMenu = (System.String)value; break;							
						case "SubMenuPath": this.str.SubMenuPath = (System.String)value; break;							
						case "Type": this.str.Type = (System.String)value; break;							
						case "Enabled": this.str.Enabled = (System.String)value; break;							
						case "XmlKeyValuePairs": this.str.XmlKeyValuePairs = (System.String)value; break;							

						default: break;
                    }
                }
                else
                {
					// Among non-string values, only a Guid for Id and a Boolean for Enabled are
					// stored. Any other pairing, such as SetProperty("Id", 5) or a non-string
					// value for Title, returns without changing anything.
					if (name == "Id")
					{
						if (value == null || value.GetType().ToString() == "System.Guid")
							this.Id = (System.Guid?)value;
						return;
					}
					
					if (name == "Enabled")
					{
						if (value == null || value.GetType().ToString() == "System.Boolean")
							this.Enabled = (System.Boolean?)value;
						return;
					}
                }
            }
            else
            {
				// Set the value in the datarow in case this is
				// a calculated column
                if (this.Row.Table.Columns.Contains(name))
                {
                    // The name matches no mapped property but does match a column of the
                    // underlying table, so the value is written straight into the row and no
                    // PropertyChanged is raised.
                    this.Row[name] = value;
                }
                else
                {
                    // Names that match neither a mapped property nor a table column are rejected
                    // with a plain Exception.
                    throw new Exception("SetProperty Error: '" + name + "' not found");                
                }
            }
        }
		
		#endregion

		/// <summary>
		/// Stored through the column named by ColumnNames.Id; PropertyChanged fires only when
		/// SetSystemGuid returns true.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(CustomMenuItemv7Metadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(CustomMenuItemv7Metadata.ColumnNames.Id, value))
					OnPropertyChanged("Id");
			}
		}
		
		virtual public System.String Title
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7Metadata.ColumnNames.Title);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemv7Metadata.ColumnNames.Title, value))
					OnPropertyChanged("Title");
			}
		}
		
		virtual public System.String ParentMenu
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7Metadata.ColumnNames.ParentMenu);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemv7Metadata.ColumnNames.ParentMenu, value))
					OnPropertyChanged("ParentMenu");
			}
		}
		
		virtual public System.String SubMenuPath
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7Metadata.ColumnNames.SubMenuPath);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemv7Metadata.ColumnNames.SubMenuPath, value))
					OnPropertyChanged("SubMenuPath");
			}
		}
		
		virtual public System.String Type
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7Metadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemv7Metadata.ColumnNames.Type, value))
					OnPropertyChanged("Type");
			}
		}
		
		virtual public System.Boolean? Enabled
		{
			get
			{
				return base.GetSystemBoolean(CustomMenuItemv7Metadata.ColumnNames.Enabled);
			}
			
			set
			{
				if(base.SetSystemBoolean(CustomMenuItemv7Metadata.ColumnNames.Enabled, value))
					OnPropertyChanged("Enabled");
			}
		}
		
		virtual public System.String XmlKeyValuePairs
		{
			get
			{
				return base.GetSystemString(CustomMenuItemv7Metadata.ColumnNames.XmlKeyValuePairs);
			}
			
			set
			{
				if(base.SetSystemString(CustomMenuItemv7Metadata.ColumnNames.XmlKeyValuePairs, value))
					OnPropertyChanged("XmlKeyValuePairs");
			}
		}
		
		
		#region Query Logic
		/// <summary>
		/// Points the query's load callback at this entity and gives it the entity's connection, so
		/// Load fills this object rather than returning data elsewhere.
		/// </summary>
		protected void InitQuery(esCustomMenuItemv7Query query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		#endregion

	
		#region Dynamic Query Hooks

		[System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)			
		{
            bool retVal = this.PopulateEntity(table);
            
            // The check runs after PopulateEntity, so when a query returns two rows the entity is
            // already populated when the exception is thrown.
            if (this.RowCount > 1)
            {
                throw new Exception("esCustomMenuItemv7 can only hold one record of data");
            }

            return retVal;
		}		
		#endregion
		
		#region Protected esStrings instance variable

        [NonSerialized]
        private esStrings esstrings;

		#endregion		
	}
}
