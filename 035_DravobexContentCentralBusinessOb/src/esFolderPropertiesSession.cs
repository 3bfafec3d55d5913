/*
 * Holds one FolderPropertiesSession record on an EntitySpaces row, exposing Id,
 * FolderInfoEncrypted and CreatedUtc as typed properties that raise PropertyChanged when they
 * change. LoadByPrimaryKey loads by Id through either dynamic SQL or a stored procedure. A query
 * wired with InitQuery returns its table to OnQueryLoaded, which fills the entity and rejects more
 * than one row. SetProperty and the nested esStrings class convert between strings and the column
 * types, mapping empty text to null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esFolderPropertiesSession : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic uses its result directly, so the dynamic
		/// path depends on a subclass returning a query.
		/// </summary>
		protected virtual esFolderPropertiesSessionQuery GetDynamicQuery()
		{
			return null;
		}

		public esFolderPropertiesSession()
		{
		}
		
		public esFolderPropertiesSession(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// DynamicSQL on the connection selects the query path; every other access type uses the
		/// stored procedure named by es.spLoadByPrimaryKey.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esFolderPropertiesSessionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null) 
			{ 
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		override public void SetProperty(string name, object value)
		{
			// Starts a new record when none is loaded, so the values below always have a row to
			// land in.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings are parsed by esStrings: "" clears the column, a Guid string
				// sets Id, and CreatedUtc text is parsed with Convert.ToDateTime.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string) value; break;							
						case "FolderInfoEncrypted": this.str.FolderInfoEncrypted = (string) value; break;							
						case "CreatedUtc": this.str.CreatedUtc = (string) value; break;							
					}
				}
				else
				{
					// Boxed values are accepted only for Id as an exact Guid and CreatedUtc as an
					// exact DateTime. FolderInfoEncrypted and mismatched types are skipped
					// silently.
					switch (name)
					{
						case "Id":
						{
							if (value == null || value.GetType().ToString() == "System.Guid")
							    this.Id = (System.Nullable<System.Guid>) value;
							break;
						}
						case "CreatedUtc":
						{
							if (value == null || value.GetType().ToString() == "System.DateTime")
							    this.CreatedUtc = (System.Nullable<System.DateTime>) value;
							break;
						}
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Extra table columns without metadata are written straight to the row, with no
				// PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}								
		}	
		
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(FolderPropertiesSessionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Notifies only when SetSystemGuid reports a change, so reassigning the same key
				// is silent.
				if(base.SetSystemGuid(FolderPropertiesSessionMetadata.ColumnNames.Id, value))
					OnPropertyChanged(FolderPropertiesSessionMetadata.PropertyNames.Id);
			}
		}		
		
		public virtual string FolderInfoEncrypted
		{
			get
			{
				return base.GetSystemString(FolderPropertiesSessionMetadata.ColumnNames.FolderInfoEncrypted);
			}
			
			set
			{
				if(base.SetSystemString(FolderPropertiesSessionMetadata.ColumnNames.FolderInfoEncrypted, value))
					OnPropertyChanged(FolderPropertiesSessionMetadata.PropertyNames.FolderInfoEncrypted);
			}
		}		
		
		public virtual System.Nullable<System.DateTime> CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(FolderPropertiesSessionMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				// Notifies only when SetSystemDateTime reports a change.
				if(base.SetSystemDateTime(FolderPropertiesSessionMetadata.ColumnNames.CreatedUtc, value))
					OnPropertyChanged(FolderPropertiesSessionMetadata.PropertyNames.CreatedUtc);
			}
		}		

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
		/// Excluded from serialization; str recreates it lazily.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		protected void InitQuery(esFolderPropertiesSessionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity first, then throws if the result held more than one row; an empty
			// result is not an error.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esFolderPropertiesSession can only hold one record of data");
			}
            
            return val;
		}		
		
		/// <summary>
		/// Text view over the entity's columns: null reads as String.Empty, and empty or null text
		/// writes null.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esFolderPropertiesSession entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data_Id = entity.Id;
					return data_Id == null ? System.String.Empty : System.Convert.ToString(data_Id);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.Id = null;
                    }
					else
                    {
					    // new Guid rejects malformed text with a FormatException.
					    entity.Id = new Guid(value);
                    }
				}
			}
				
			public System.String FolderInfoEncrypted
			{
				get
				{
					System.String data = entity.FolderInfoEncrypted;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.FolderInfoEncrypted = null;
                    }
					else
                    {
					    entity.FolderInfoEncrypted = System.Convert.ToString(value);
                    }
				}
			}
				
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					// Convert.ToString formats the boxed DateTime with the current culture, and
					// the setter parses with Convert.ToDateTime under the current culture, so the
					// text round-trips only under the same culture setting.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if(value == null || value.Length == 0)
                    {
                        entity.CreatedUtc = null;
                    }
					else
                    {
					    // Throws a FormatException for text that cannot be parsed as a date.
					    entity.CreatedUtc = System.Convert.ToDateTime( value );
                    }
				}
			}
			

			private esFolderPropertiesSession entity;
		}
	}
}
