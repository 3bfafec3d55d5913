using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDataPath : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Must be overridden by a subclass before dynamic SQL loading can work, since the null
		/// returned here is used right away in LoadByPrimaryKeyDynamic.
		/// </summary>
		protected virtual esExportDataPathQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esExportDataPath()
		{
		}
		
		public esExportDataPath(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Picks dynamic SQL or the metadata's primary-key stored procedure from the connection's
		/// SqlAccessType.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

        private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esExportDataPathQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the one the stored procedure declares.
			parms.Add("Id",id);
			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
        
		#region INotifyPropertyChanged Members

		[field:NonSerializedAttribute()]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
        
		/// <summary>
		/// Each key goes through SetProperty in turn, so an unknown key throws after earlier keys
		/// have been applied.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{	
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Null or string values are parsed by esStrings. Any other value is accepted only for Id
		/// and only as an exact Guid.
		/// </summary>
		override public void SetProperty(string name, object value)
		{
			// Creates a row if none exists so the setters have somewhere to write.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
                    // Use the strongly typed property
                    switch (name)
                    {
						case "Id":					this.str.Id = (string)value; break;
						case "Name":				this.str.Name = (string)value; break;
						case "Description":			this.str.Description = (string)value; break;
						case "Path":				this.str.Path = (string)value; break;
					}
				}	
                else
                {
					// Id is the only non-string column, so a non-string value for Name,
					// Description or Path falls to default and is ignored.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						default:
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
		/// SetSystemGuid reports whether the value changed, and PropertyChanged fires only then.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value))
					OnPropertyChanged("Id");
			}
		}
		
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString("Name");
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
					OnPropertyChanged("Name");
			}
		}
		
		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString("Description");
			}
			
			set
			{
				if(base.SetSystemString("Description", value))
					OnPropertyChanged("Description");
			}
		}
		
		virtual public System.String Path
		{
			get
			{
				return base.GetSystemString("Path");
			}
			
			set
			{
				if(base.SetSystemString("Path", value))
					OnPropertyChanged("Path");
			}
		}
		
		/// <summary>
		/// Created on first use and not serialized, so it is rebuilt after deserialization.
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
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esExportDataPath entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// "" or null clears the Id; other text must parse as a Guid or new Guid throws
					// FormatException.
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty text is stored as null, and null reads back as "" through the getter.
					if (value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = System.Convert.ToString(value);
				}
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Description = null;
					else
						entity.Description = System.Convert.ToString(value);
				}
			}
			
			public System.String Path
			{
				get
				{
					System.String data = entity.Path;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Path = null;
					else
						entity.Path = System.Convert.ToString(value);
				}
			}
			
			private esExportDataPath entity;
		}
		
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// Sends the query's result table to OnQueryLoaded and shares this entity's connection with
		/// the query.
		/// </summary>
		protected void InitQuery(esExportDataPathQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity first, then throws if the load produced more than one row.
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1) 
			{
				throw (new Exception("esExportDataPath can only hold one record of data"));
			}
			return val;
		}
	}
}
