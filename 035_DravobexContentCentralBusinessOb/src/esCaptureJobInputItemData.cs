/*
===============================================================================
This is a strongly-typed entity.
===============================================================================
*/

using System;
using System.Collections;
using System.Data;
using DbEntity = EntitySpaces.Core.esDataProvider;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Abstract base for a single CaptureJobInputItemData row. It loads the row by primary key
    /// through dynamic SQL or a stored procedure. It exposes the two columns as typed properties
    /// that raise PropertyChanged, and lets callers set values by property name. Dynamic loads take
    /// their query from GetDynamicQuery; once InitQuery has wired that query, its results flow back
    /// through OnQueryLoaded, which rejects a result with more than one row.
    /// </summary>
    [Serializable]
	abstract public class esCaptureJobInputItemData : esEntity, System.ComponentModel.INotifyPropertyChanged
    {
        public class ColumnNames : CaptureJobInputItemDataMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here, while LoadByPrimaryKeyDynamic uses the result directly, so the
		/// dynamic path needs an override that returns a query.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected virtual esCaptureJobInputItemDataQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esCaptureJobInputItemData()
        {
        }

		public esCaptureJobInputItemData(DataRow row) : base(row)
        {
		}		

		#region LoadBy functions		
        /// <summary>
        /// The path follows the connection's SqlAccessType: DynamicSQL builds a query, and any
        /// other value calls the load-by-key stored procedure.
        /// </summary>
        public virtual bool LoadByPrimaryKey(System.Guid captureJobInputItemId)
            
        {
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(captureJobInputItemId);
			else
				return LoadByPrimaryKeyStoredProcedure(captureJobInputItemId);
        }

        /// <summary>
        /// Same choice, but taken from the caller's sqlAccessType instead of the connection
        /// setting.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid captureJobInputItemId) 
        {    
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(captureJobInputItemId); 
            else
                return LoadByPrimaryKeyStoredProcedure(captureJobInputItemId);
        }

        private bool LoadByPrimaryKeyDynamic(System.Guid captureJobInputItemId)
        {
			esCaptureJobInputItemDataQuery query = this.GetDynamicQuery();            
			query.Where(query.CaptureJobInputItemId == captureJobInputItemId);

			return query.Load();
        }

        private bool LoadByPrimaryKeyStoredProcedure(System.Guid captureJobInputItemId)
        {
            esParameters parms = new esParameters();
            // The parameter is named "CaptureJobInputItemId", the name the load-by-key procedure
            // receives.
            parms.Add("CaptureJobInputItemId", captureJobInputItemId);

            return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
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
		
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row if none exists, then routes the value by its type. Null or string values
		/// go through the str wrapper; other values are kept only when their runtime type matches
		/// the column. A name with no column metadata is written straight to a DataRow column of
		/// that name, and if there is none it throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) 
				this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null) 
			{
				// For example, SetProperty("CaptureJobInputItemId", "") clears the id to null
				// through str, while a string given for ItemData reaches default and is ignored.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
						case "CaptureJobInputItemId": this.str.CaptureJobInputItemId = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{				
						case "CaptureJobInputItemId": 
						
							// A value of any other type, such as an int, is skipped without error.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CaptureJobInputItemId = (System.Guid?)value;
							break;
						
						case "ItemData": 
						
							if (value == null || value.GetType().ToString() == "System.Byte[]")
								this.ItemData = (System.Byte[])value;
							break;
												
						default: break;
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
		
		#region Nullable Properties
		
		public virtual System.Guid? CaptureJobInputItemId
        {
			get
			{
				return base.GetSystemGuid(CaptureJobInputItemDataMetadata.ColumnNames.CaptureJobInputItemId);
			}
			
			set
			{
				// PropertyChanged fires only when the base setter returns true.
				if(base.SetSystemGuid(CaptureJobInputItemDataMetadata.ColumnNames.CaptureJobInputItemId, value))
					OnPropertyChanged("CaptureJobInputItemId");
			}
		}
		
		public virtual System.Byte[] ItemData
        {
			get
			{
				return base.GetSystemByteArray(CaptureJobInputItemDataMetadata.ColumnNames.ItemData);
			}
			
			set
			{
				if(base.SetSystemByteArray(CaptureJobInputItemDataMetadata.ColumnNames.ItemData, value))
					OnPropertyChanged("ItemData");
			}
		}
		
		#endregion
		

		#region String Properties

		/// <summary>
		/// Created on first access and hidden from designers; the backing field is NonSerialized,
		/// so after deserialization it is null and gets rebuilt on the next access.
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
		
		[NonSerialized] 
		private esStrings esstrings;
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esCaptureJobInputItemData entity)
			{
				this.entity = entity;
			}
			
			public System.String CaptureJobInputItemId
			{
				get
				{
					System.Guid? data = entity.CaptureJobInputItemId;
					// A null id reads as String.Empty; otherwise the Guid's text form is returned.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty or null string stores null; any other text is parsed by new
					// Guid(value), which throws FormatException when the text is not a Guid.
					entity.CaptureJobInputItemId = (value == null || value.Length == 0) ? null :  (System.Guid?)(new System.Guid(value));
				}
			}
			
			private esCaptureJobInputItemData entity;
		}
		#endregion
		
		#region Query Logic

		/// <summary>
		/// Sends the query's loaded DataTable back into this entity and makes the query use this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esCaptureJobInputItemDataQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;			
        }
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The table is copied into the entity before the row count is checked, so a multi-row
			// result is already loaded when the exception is thrown.
			bool val = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esCaptureJobInputItemData can only hold one record of data");
			}
			
            return val;
		}      
		
		#endregion
    }
}
