/*
 * Base entity holding one UserDashboardItem row: a user key, DashboardItemType, Column and
 * ItemOrder numbers, and an Xml string. Setters write through the esEntity helpers and raise
 * PropertyChanged only when the stored value changes; changing UserId also clears the cached
 * related User. LoadByPrimaryKey runs either a dynamic query from GetDynamicQuery or the
 * load-by-key stored procedure from the metadata. InitQuery routes a query's results back into
 * this entity, which rejects more than one row, and SetProperty with the nested esStrings class
 * lets callers assign fields by name or as text.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDashboardItem : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		[NonSerialized]
		private esUserDashboardItem.esStrings esstrings;

		#region " Query Logic "
		/// <summary>
		/// The base returns null, so LoadByPrimaryKeyDynamic depends on a derived class supplying a
		/// query.
		/// </summary>
		protected virtual esUserDashboardItemQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		#region " Constructors "
		public esUserDashboardItem()
		{
		}

		public esUserDashboardItem(DataRow row)
			: base(row)
		{
		}
		#endregion

		#region " LoadBy Methods "
		/// <summary>
		/// DynamicSQL on the connection selects the query path, and every other access type uses
		/// the stored procedure. The result tells whether a row was found.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Overload that takes the access type from the caller instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Filters on Id equal to the key and returns the query's load result.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUserDashboardItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Sends the key as parameter "Id" to the procedure in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region " Properties "
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        /// <summary>
        /// Applies each dictionary key through SetProperty in enumeration order. The first unknown
        /// name throws, and assignments made before it stay in place.
        /// </summary>
        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        /// <summary>
        /// Creates a row first if none exists. For metadata properties, null and string values are
        /// parsed by str, so "3" for Column becomes 3 and "" becomes null. Other values are used
        /// only when their runtime type name matches exactly, so an Int64 for ItemOrder is ignored,
        /// and so is any non-string DashboardItemType or Xml. A name that is a table column but not
        /// a metadata property is written to the row as given, and anything else throws.
        /// </summary>
        public override void SetProperty(string name, object value)
        {
            if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
                        case "Id": this.str.Id = (string)value; break;
                        case "UserId": this.str.UserId = (string)value; break;
						case "DashboardItemType": this.str.DashboardItemType = (string)value; break;
						case "Column": this.str.Column = (string)value; break;
						case "ItemOrder": this.str.ItemOrder = (string)value; break;
						case "Xml": this.str.Xml = (string)value; break;
						default: break;
                    }
                }
                else
                {
                    switch (name)
                    {
                        
						case "Id":
							 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value; 
							break;
                        	
						case "UserId":
                            			
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value; 
							break;
						
						case "Column":
							 
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Column = (int?)value; 
							break;
						
						case "ItemOrder":
							 
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (int?)value; 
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
		
		
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserDashboardItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(UserDashboardItemMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
		public virtual System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserDashboardItemMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// Only on a real change: reset the cached User and raise notifications for both
				// the relation and the key.
				if(base.SetSystemGuid(UserDashboardItemMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}
		
		public virtual string DashboardItemType
		{
			get
			{
				return base.GetSystemString(UserDashboardItemMetadata.ColumnNames.DashboardItemType);
			}
			
			set
			{
				if(base.SetSystemString(UserDashboardItemMetadata.ColumnNames.DashboardItemType, value))
					this.OnPropertyChanged("DashboardItemType");
			}
		}
		
		public virtual int? Column
		{
			get
			{
				return base.GetSystemInt32(UserDashboardItemMetadata.ColumnNames.Column);
			}
			
			set
			{
				if(base.SetSystemInt32(UserDashboardItemMetadata.ColumnNames.Column, value))
					this.OnPropertyChanged("Column");
			}
		}
		
		public virtual int? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(UserDashboardItemMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(UserDashboardItemMetadata.ColumnNames.ItemOrder, value))
					this.OnPropertyChanged("ItemOrder");
			}
		}
		
		public virtual string Xml
		{
			get
			{
				return base.GetSystemString(UserDashboardItemMetadata.ColumnNames.Xml);
			}
			
			set
			{
				if(base.SetSystemString(UserDashboardItemMetadata.ColumnNames.Xml, value))
					this.OnPropertyChanged("Xml");
			}
		}
		/// <summary>
		/// String view created on demand; the same instance is reused after the first access.
		/// </summary>
		[BrowsableAttribute( false )]
		public esUserDashboardItem.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUserDashboardItem.esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion

		#region " Query Logic "		
		/// <summary>
		/// Routes a query's loaded table into OnQueryLoaded and shares this entity's connection
		/// with the query.
		/// </summary>
		protected void InitQuery(esUserDashboardItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esUserDashboardItem can only hold one record of data");
			}
		    return val;
		}
		
		#endregion

		#region " Strings "
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUserDashboardItem entity)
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
					// new Guid throws FormatException when the text is not a valid GUID.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String DashboardItemType
			{
				get
				{
					System.String data = entity.DashboardItemType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DashboardItemType = null;
					else
						entity.DashboardItemType = value;
				}
			}
			
			public System.String Column
			{
				get
				{
					System.Int32? data = entity.Column;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException on non-numeric text and
					// OverflowException beyond the Int32 range; ItemOrder behaves the same way.
					if(value == null || value.Length == 0)
						entity.Column = null;
					else
						entity.Column = System.Convert.ToInt32(value);
				}
			}
			
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
						entity.ItemOrder = System.Convert.ToInt32(value);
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
					// Empty text is stored as null, so this wrapper cannot set Xml to an empty
					// string.
					if(value == null || value.Length == 0)
						entity.Xml = null;
					else
						entity.Xml = value;
				}
			}
			private esUserDashboardItem entity;
		}
		#endregion 
		
	}
}
