/*
 * Abstract EntitySpaces entity for a single ReportFilterDocTypeFieldMatch row. Its six typed
 * properties read and write the row through the base typed getters and setters, and they raise
 * PropertyChanged only when the base setter returns true. A nested esStrings view exposes the same
 * fields as text, and SetProperty routes string input through it for parsing. Loading by key goes
 * either through a dynamic query, which needs GetDynamicQuery overridden and the query wired with
 * InitQuery, or through the stored procedure named by es.spLoadByPrimaryKey. After a query load,
 * more than one row is rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterDocTypeFieldMatch : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Cached parent ReportFilterDocTypeField, cleared whenever ReportFilterDocTypeFieldId
		/// changes so it never stays attached to a replaced key.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal ReportFilterDocTypeField _UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId;

		/// <summary>
		/// Returns null here, so LoadByPrimaryKeyDynamic reaches query.Where with no query unless a
		/// subclass returns one. InitQuery is the hook for preparing such a query.
		/// </summary>
		virtual protected esReportFilterDocTypeFieldMatchQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterDocTypeFieldMatch()
		{

		}
	
		public esReportFilterDocTypeFieldMatch(DataRow row)
			: base(row)
		{

		}
		
		#region LoadByPrimaryKey

		/// <summary>
		/// Chooses the path from the connection's SqlAccessType: DynamicSQL uses the dynamic query,
		/// and every other value uses the stored procedure. The load's bool result is returned
		/// unchanged.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
            if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Same dispatch as above, except the caller picks the access type rather than the
        /// connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
            else
                return this.LoadByPrimaryKeyStoredProcedure(id);
        }

		/// <summary>
		/// Filters on Id equal to the key and loads. The resulting table reaches this entity
		/// through the query's OnLoadDelegate, which InitQuery points at OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esReportFilterDocTypeFieldMatchQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
		}
	
		/// <summary>
		/// Sends the key as the single parameter "Id" to the procedure whose name comes from
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
            esParameters parms = new esParameters();
			parms.Add("Id",id);
            return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Accepts any name, including navigation names with no column, which the
		/// ReportFilterDocTypeFieldId setter relies on.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#region SetProperties
		
		/// <summary>
		/// Applies each entry through SetProperty in the dictionary's enumeration order. Every key
		/// must be a string or the foreach cast throws InvalidCastException. An unknown name stops
		/// the loop with SetProperty's exception, and entries applied before it stay applied.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{						
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		#endregion
		
		#region SetProperty
		
		/// <summary>
		/// Sets a field by property name, adding a new row first if the entity has none. Null and
		/// string values go through the esStrings view, which parses them. Other values are
		/// assigned only when their runtime type name matches exactly. For example, "ItemOrder"
		/// with "5" stores 5, while "ItemOrder" with 5L, a long, is dropped without error.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

            if (col != null)
            {
                // Null also takes this branch, so passing null for any of the six names clears
                // that field through its string setter.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
						case "Id":						this.str.Id = (string)value; break;							
						case "ReportFilterDocTypeFieldId":						this.str.ReportFilterDocTypeFieldId = (string)value; break;							
						case "MatchType":						this.str.MatchType = (string)value; break;							
						case "MatchValue":						this.str.MatchValue = (string)value; break;							
						case "MatchValue2":						this.str.MatchValue2 = (string)value; break;							
						case "ItemOrder":						this.str.ItemOrder = (string)value; break;
                    }
                }
                else
                {
                    // Only Id, ReportFilterDocTypeFieldId and ItemOrder are handled here. A
                    // non-string value for MatchType, MatchValue or MatchValue2 falls to default
                    // and is ignored.
                    switch (name)
                    {
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "ReportFilterDocTypeFieldId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportFilterDocTypeFieldId = (System.Nullable<System.Guid>)value;
							break;
						case "ItemOrder":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Nullable<System.Int32>)value;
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
		#endregion

		/// <summary>
		/// Maps to ReportFilterDocTypeFieldMatch.Id
		/// </summary>
        virtual public System.Nullable<System.Guid> Id
		{
			get
			{
                return base.GetSystemGuid(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.Id);
			}
			
			// PropertyChanged fires only when SetSystemGuid returns true; the same pattern holds
			// for every setter below.
			set
			{
				if ( base.SetSystemGuid(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.Id, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id")); }
                }
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterDocTypeFieldMatch.ReportFilterDocTypeFieldId
		/// </summary>
        virtual public System.Nullable<System.Guid> ReportFilterDocTypeFieldId
		{
			get
			{
                return base.GetSystemGuid(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ReportFilterDocTypeFieldId);
			}
			
			// On a true result, also drops the cached parent object and announces
			// UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId, so listeners hear that the
			// navigation property changed along with the key.
			set
			{
				if ( base.SetSystemGuid(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ReportFilterDocTypeFieldId, value) )
				{
					this._UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId = null;
					this.OnPropertyChanged("UpToReportFilterDocTypeFieldByReportFilterDocTypeFieldId");
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ReportFilterDocTypeFieldId")); }
				}
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterDocTypeFieldMatch.MatchType
		/// </summary>
        virtual public System.String MatchType
		{
			get
			{
                return base.GetSystemString(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchType);
			}
			
			set
			{
				if ( base.SetSystemString(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchType, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatchType")); }
                }
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterDocTypeFieldMatch.MatchValue
		/// </summary>
        virtual public System.String MatchValue
		{
			get
			{
                return base.GetSystemString(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue);
			}
			
			set
			{
				if ( base.SetSystemString(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatchValue")); }
                }
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterDocTypeFieldMatch.MatchValue2
		/// </summary>
        virtual public System.String MatchValue2
		{
			get
			{
                return base.GetSystemString(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue2);
			}
			
			set
			{
				if ( base.SetSystemString(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.MatchValue2, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatchValue2")); }
                }
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterDocTypeFieldMatch.ItemOrder
		/// </summary>
        virtual public System.Nullable<System.Int32> ItemOrder
		{
			get
			{
                return base.GetSystemInt32(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if ( base.SetSystemInt32(ReportFilterDocTypeFieldMatchMetadata.ColumnNames.ItemOrder, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ItemOrder")); }
                }
			}
		}		
		
		#endregion

		#region String Properties
		
        /// <summary>
        /// Creates the string view lazily. The backing field is not serialized, so after
        /// deserialization a fresh view is built on the next read.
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
		[NonSerializedAttribute]
		private esStrings esstrings;

		/// <summary>
		/// String facade over the entity. Getters turn null into String.Empty, and setters treat
		/// null and "" alike as null, so an empty string and a null value look the same after a
		/// round trip.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterDocTypeFieldMatch entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
                    System.Nullable<System.Guid> data = entity.Id;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				// new Guid throws FormatException for text that is not a valid Guid, and the
				// entity's Id is left as it was.
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.Id = null;
                    else
					    entity.Id = new System.Guid(value);
				}
			}
			
			public System.String ReportFilterDocTypeFieldId
			{
				get
				{
                    System.Nullable<System.Guid> data = entity.ReportFilterDocTypeFieldId;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.ReportFilterDocTypeFieldId = null;
                    else
					    entity.ReportFilterDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String MatchType
			{
				get
				{
                    System.String data = entity.MatchType;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.MatchType = null;
                    else
					    entity.MatchType = System.Convert.ToString(value);
				}
			}
			
			public System.String MatchValue
			{
				get
				{
                    System.String data = entity.MatchValue;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.MatchValue = null;
                    else
					    entity.MatchValue = System.Convert.ToString(value);
				}
			}
			
			public System.String MatchValue2
			{
				get
				{
                    System.String data = entity.MatchValue2;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.MatchValue2 = null;
                    else
					    entity.MatchValue2 = System.Convert.ToString(value);
				}
			}
			
			public System.String ItemOrder
			{
				get
				{
                    System.Nullable<System.Int32> data = entity.ItemOrder;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				// Convert.ToInt32 parses with the current culture: "12" becomes 12, "abc" throws
				// FormatException, and "3000000000" throws OverflowException.
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.ItemOrder = null;
                    else
					    entity.ItemOrder = System.Convert.ToInt32(value);
				}
			}
			

			/// <summary>
			/// Owning entity; every property in this view reads and writes through it.
			/// </summary>
			private esReportFilterDocTypeFieldMatch entity;
		}
		#endregion
		
        #region Query Logic
        /// <summary>
        /// Sets the query's load delegate to OnQueryLoaded, so the loaded DataTable fills this
        /// entity, and runs the query on the entity's own connection.
        /// </summary>
        protected void InitQuery(esReportFilterDocTypeFieldMatchQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            bool val = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esReportFilterDocTypeFieldMatch can only hold one record of data");
            }

            return val;
        }
        #endregion
        	
		
		
				
	}
}
