/*
 * Abstract base entity for a single MimeType row. It loads by its string Extension key through
 * dynamic SQL or a stored procedure, and exposes four text columns and a nullable Boolean flag.
 * Each property raises PropertyChanged only when the underlying value changes. The str view turns
 * every column into text and back, and SetProperty uses it for null and string input. A derived
 * class supplies the query through GetDynamicQuery, and InitQuery points such a query's results at
 * OnQueryLoaded, which allows at most one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMimeType : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        /// <summary>
        /// The base returns null, so the dynamic-SQL load path needs a derived class that overrides
        /// this.
        /// </summary>
        protected virtual esMimeTypeQuery GetDynamicQuery()
        {
            return null;
        }
		public esMimeType()
		{
		}
		
		public esMimeType(DataRow row)
			: base(row)
		{
		}
		

		
		#region LoadByPrimaryKey
		public virtual bool LoadByPrimaryKey( string extension)
		{
			// Any access type other than DynamicSQL takes the stored-procedure path.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(extension);
			else
				return LoadByPrimaryKeyStoredProcedure(extension);

		}

        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType,  string extension)
        {
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(extension);
			else
				return LoadByPrimaryKeyStoredProcedure(extension);
        }

		private bool LoadByPrimaryKeyDynamic(string extension)
		{
            esMimeTypeQuery query = this.GetDynamicQuery();
            // Builds a WHERE Extension = extension filter; if wired through InitQuery, Load passes
            // the rows to OnQueryLoaded.
            query.Where(query.Extension == extension);
            return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(string extension)
		{
			esParameters parms = new esParameters();
			// The key is passed by name as "Extension" to the procedure named by
			// es.spLoadByPrimaryKey.
			parms.Add("Extension",extension);

            return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion



        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion

		#region SetProperties
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// AddNew gives an empty entity a row before any value is stored.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through str for every column:
				// SetProperty("UseOctetStreamInstead", "true") sets the flag through
				// Convert.ToBoolean, and "" stores null in any column.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Extension": this.str.Extension = (string)value; break;							
						case "Type": this.str.Type = (string)value; break;							
						case "SubType": this.str.SubType = (string)value; break;							
						case "Description": this.str.Description = (string)value; break;							
						case "UseOctetStreamInstead": this.str.UseOctetStreamInstead = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
						// Only the Boolean column has a non-string case; a non-string value for a
						// text column, or a non-Boolean value for the flag, is ignored without
						// error.
						case "UseOctetStreamInstead": if (value == null || value.GetType().ToString() == "System.Boolean") this.UseOctetStreamInstead = (System.Nullable<System.Boolean>)value; break;								
						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not a mapped property but exists as a column in the row's table
				// is written straight into the row.
				this.Row[name] = value;
			}
			else
			{
                // Names found neither in the metadata nor in the row's table are rejected.
                throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		public virtual System.String Extension
		{
			get
			{
				return base.GetSystemString(MimeTypeMetadata.ColumnNames.Extension);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemString returns true; the other four
				// properties follow the same pattern.
				if(base.SetSystemString(MimeTypeMetadata.ColumnNames.Extension, value))
				{
					this.OnPropertyChanged(MimeTypeMetadata.PropertyNames.Extension);
				}
			}
		}		
		
		public virtual System.String Type
		{
			get
			{
				return base.GetSystemString(MimeTypeMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(MimeTypeMetadata.ColumnNames.Type, value))
				{
					this.OnPropertyChanged(MimeTypeMetadata.PropertyNames.Type);
				}
			}
		}		
		
		public virtual System.String SubType
		{
			get
			{
				return base.GetSystemString(MimeTypeMetadata.ColumnNames.SubType);
			}
			
			set
			{
				if(base.SetSystemString(MimeTypeMetadata.ColumnNames.SubType, value))
				{
					this.OnPropertyChanged(MimeTypeMetadata.PropertyNames.SubType);
				}
			}
		}		
		
		public virtual System.String Description
		{
			get
			{
				return base.GetSystemString(MimeTypeMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(MimeTypeMetadata.ColumnNames.Description, value))
				{
					this.OnPropertyChanged(MimeTypeMetadata.PropertyNames.Description);
				}
			}
		}		
		
		public virtual System.Boolean? UseOctetStreamInstead
		{
			get
			{
				return base.GetSystemBoolean(MimeTypeMetadata.ColumnNames.UseOctetStreamInstead);
			}
			
			set
			{
				// The flag is nullable, so null clears it rather than meaning false.
				if(base.SetSystemBoolean(MimeTypeMetadata.ColumnNames.UseOctetStreamInstead, value))
				{
					this.OnPropertyChanged(MimeTypeMetadata.PropertyNames.UseOctetStreamInstead);
				}
			}
		}		
		



		#region String Properties

        [System.ComponentModel.Browsable(false)]
		public esMimeType.esStrings str
		{
			get
			{
				// Created on first use; esstrings is NonSerialized, so a deserialized entity
				// rebuilds it here.
				if (esstrings == null)
				{
					esstrings = new esMimeType.esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
		[NonSerialized]
        private esMimeType.esStrings esstrings;
		
        #region esDynamicQuery
        protected void InitQuery(esMimeTypeQuery query)
        {
            // Sends the query's loaded rows into this entity and reuses the entity's connection.
            query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection; 
        }
        #endregion 

        #region esDynamicQuery

		[System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            bool val = this.PopulateEntity(table);

            // A single entity may hold at most one row; the check runs after PopulateEntity.
            if (this.RowCount > 1)
                throw new Exception("esMimeType can only hold one record of data");

			return val;
        }
        #endregion
		
        [Serializable]
		public sealed class esStrings
		{
			public esStrings(esMimeType entity)
			{
				this.entity = entity;
			}

			public System.String Extension
			{
				get
				{
                    System.String data = entity.Extension;
					// Null reads as an empty string, so a caller cannot tell null from an empty
					// value through this view.
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    // Empty text stores null, so this view never writes an empty string to the
				    // column.
				    if (value == string.Empty || value == null)
						entity.Extension = null;
				    else
						entity.Extension = Convert.ToString(value);
				}
			}
						
			public System.String Type
			{
				get
				{
                    System.String data = entity.Type;
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    if (value == string.Empty || value == null)
						entity.Type = null;
				    else
						entity.Type = Convert.ToString(value);
				}
			}
						
			public System.String SubType
			{
				get
				{
                    System.String data = entity.SubType;
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    if (value == string.Empty || value == null)
						entity.SubType = null;
				    else
						entity.SubType = Convert.ToString(value);
				}
			}
						
			public System.String Description
			{
				get
				{
                    System.String data = entity.Description;
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    if (value == string.Empty || value == null)
						entity.Description = null;
				    else
						entity.Description = Convert.ToString(value);
				}
			}
						
			public System.String UseOctetStreamInstead
			{
				get
				{
                    System.Nullable<System.Boolean> data = entity.UseOctetStreamInstead;
					// Null reads as an empty string; otherwise Boolean.ToString gives "True" or
					// "False".
					return data == null ? string.Empty : Convert.ToString(data);
				}

				set
				{
				    if (value == string.Empty || value == null)
						entity.UseOctetStreamInstead = null;
				    else
						entity.UseOctetStreamInstead = new System.Nullable<System.Boolean>(Convert.ToBoolean(value));
				}
			}
			


			/// <summary>
			/// Entity whose typed properties this string view reads and writes.
			/// </summary>
			private esMimeType entity;
		}
	}
}
