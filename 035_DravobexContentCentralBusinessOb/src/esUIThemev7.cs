/*
 * Base entity for one UIThemev7 row. Id, Name and Xml read and write the row through the
 * framework's typed getters and setters, and raise PropertyChanged when a setter reports a change.
 * LoadByPrimaryKey picks dynamic SQL or the stored procedure named in the metadata. The dynamic
 * path needs a derived class to return a query from GetDynamicQuery, and InitQuery wires that
 * query so OnQueryLoaded fills this entity. SetProperty and the nested esStrings wrapper let
 * callers assign by property name and as text.
 */
namespace Dravobex.ContentCentral.BusinessObjects {
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Data.Common;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.ComponentModel;
		
	using EntitySpaces.Interfaces;
	using EntitySpaces.Core;

    [Serializable]
	abstract public class esUIThemev7 : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// A derived class must override this to return a query. LoadByPrimaryKeyDynamic calls
		/// Where on the result without checking it.
		/// </summary>
		virtual protected esUIThemev7Query GetDynamicQuery() {
			return null;
		}

		public esUIThemev7()
		{
		}
		
		public esUIThemev7(DataRow row)
			: base(row)
		{
		}
		
		#region LoadByPrimaryKey

		/// <summary>
		/// Chooses the path from the connection's SqlAccessType. Any value other than DynamicSQL
		/// goes to the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same choice as the overload above, but the caller names the access type instead of
		/// reading it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		#endregion

		#region LoadByPrimaryKey Helpers
		#region LoadByPrimaryKeyDynamic

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUIThemev7Query query = this.GetDynamicQuery();
			// Uses the query's Id item so the condition compares the key column with the given
			// Guid.
			query.Where(query.Id == id);
			return query.Load();
		}
		#endregion

		#region LoadByPrimaryKeyStoreProcedure

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" is matched to the load-by-key procedure named in the
			// metadata.
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#endregion
		#endregion

        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region SetProperties
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        /// <summary>
        /// With no current row, AddNew creates one first, so a fresh entity can be filled by name.
        /// </summary>
        public override void SetProperty(string name, object value)
        {
            if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                // A null or string value goes through the esStrings converters. Passing null for
                // Id clears it, and a non-Guid string for Id throws from the Guid constructor.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
						case "Id": this.str.Id = (string)value; break;
                        case "Name": this.str.Name = (string)value; break;
                        case "Xml": this.str.Xml = (string)value; break;
                    }
                }
                else
                {
                    // Only Id accepts a non-string value, and only a Guid. A non-string value for
                    // Name or Xml matches no case and is left unset.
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
                // Reached when the name is neither a known property nor a column of the row's
                // table.
                throw new Exception("SetProperty Error: '" + name + "' not found");
            }
        }
		#endregion
		
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UIThemev7Metadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when the base setter returns true.
				if(base.SetSystemGuid(UIThemev7Metadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(UIThemev7Metadata.PropertyNames.Id);
				}
			}
		}		

		public virtual System.String Name
		{
			get
			{
				return base.GetSystemString(UIThemev7Metadata.ColumnNames.Name);
			}
			
			set
			{
				if(base.SetSystemString(UIThemev7Metadata.ColumnNames.Name, value))
				{
					OnPropertyChanged(UIThemev7Metadata.PropertyNames.Name);
				}
			}
		}		

		public virtual System.String Xml
		{
			get
			{
				return base.GetSystemString(UIThemev7Metadata.ColumnNames.Xml);
			}
			
			set
			{
				if(base.SetSystemString(UIThemev7Metadata.ColumnNames.Xml, value))
				{
					OnPropertyChanged(UIThemev7Metadata.PropertyNames.Xml);
				}
			}
		}
		
		#region String Properties

        [BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// Created on first read and kept. Since esstrings is not serialized, a
				// deserialized entity rebuilds it here.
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
			public esStrings(esUIThemev7 entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on a Guid gives the hyphenated form, for example
					// "00000000-0000-0000-0000-000000000000" for an empty Guid. A missing Id reads
					// as "".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears Id. Any other text must parse as a Guid.
					if(value == null || value.Length == 0)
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
					// Empty text stores null, so setting Name to "" and reading it back gives ""
					// from a null value. The difference between null and empty is lost.
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name= System.Convert.ToString(value);
				}
			}
				
			public System.String Xml
			{
				get
				{
					System.String data = entity.Xml;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Xml = null;
					else
						entity.Xml= System.Convert.ToString(value);
				}
			}
			
			private esUIThemev7 entity;
		}
		#endregion
		
	 	#region Query Logic
		/// <summary>
		/// Links the query's load callback to this entity and makes it share this entity's
		/// connection, so a load runs on that connection and fills this object.
		/// </summary>
		protected void InitQuery(esUIThemev7Query query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = this.Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The rows are taken into the entity before the count check. An exception from the
			// check still leaves the populated rows in place.
			bool val = this.PopulateEntity(table);
			
			// A query that matches two or more rows throws instead of keeping the first row.
			if (this.RowCount > 1)
			{
				throw new Exception("esUIThemev7 can only hold one record of data");
			}
			return val;
		}
		#endregion
		
		/// <summary>
		/// Left out of serialization and rebuilt on demand by str.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
