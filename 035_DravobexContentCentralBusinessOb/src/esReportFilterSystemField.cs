/*
 * Abstract EntitySpaces entity for a single ReportFilterSystemField row, holding an Id, a
 * ReportTemplateId, a DataType and a SystemFieldKey. Typed properties go through the base class's
 * typed accessors and notify listeners only when the base setter returns true. The nested
 * esStrings view converts between text and those types, and SetProperty uses it for string and
 * null input. Primary-key loads run as dynamic SQL or as the stored procedure from
 * es.spLoadByPrimaryKey, and a query load that yields more than one row throws.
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
	abstract public class esReportFilterSystemField : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Cached parent ReportTemplate, reset to null whenever ReportTemplateId changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;

		/// <summary>
		/// Returns null, so the dynamic-SQL load path needs a subclass to return a query, which
		/// InitQuery can then wire to this entity.
		/// </summary>
		virtual protected esReportFilterSystemFieldQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterSystemField()
		{

		}
	
		public esReportFilterSystemField(DataRow row)
			: base(row)
		{

		}
		
		#region LoadByPrimaryKey

		/// <summary>
		/// DynamicSQL on the entity's connection selects the query path; any other access type
		/// selects the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
            if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Lets the caller force the access type instead of reading it from the connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return this.LoadByPrimaryKeyDynamic(id);
            else
                return this.LoadByPrimaryKeyStoredProcedure(id);
        }

		/// <summary>
		/// Loads the row whose Id equals the key; the data comes back through the delegate
		/// InitQuery installs.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esReportFilterSystemFieldQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
		}
	
		/// <summary>
		/// Calls the primary-key procedure with one parameter named "Id".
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

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#region SetProperties
		
		/// <summary>
		/// Each key is cast to string by the foreach and handed to SetProperty in enumeration
		/// order. A failing entry stops the loop and leaves earlier ones applied.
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
		/// Adds a row first when there is none, then matches the name against metadata property
		/// names. Null or string input is parsed by the esStrings setters. Other input is assigned
		/// only when the type name matches exactly. Names found only among the DataTable's columns
		/// are written raw, and unknown names throw. For example, "ReportTemplateId" with a Guid is
		/// stored, while the same name with an int is ignored.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

            if (col != null)
            {
                // Null lands in this branch, so null clears any of the four fields through its
                // string setter.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
						case "Id":						this.str.Id = (string)value; break;
						case "ReportTemplateId":						this.str.ReportTemplateId = (string)value; break;							
						case "DataType":						this.str.DataType = (string)value; break;							
						case "SystemFieldKey":						this.str.SystemFieldKey = (string)value; break;
                    }
                }
                else
                {
                    // Only the two Guid fields have typed cases. A non-string value for DataType
                    // or SystemFieldKey reaches default and is dropped.
                    switch (name)
                    {
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "ReportTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportTemplateId = (System.Nullable<System.Guid>)value;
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
		/// Maps to ReportFilterSystemField.Id
		/// </summary>
        virtual public System.Nullable<System.Guid> Id
		{
			get
			{
                return base.GetSystemGuid(ReportFilterSystemFieldMetadata.ColumnNames.Id);
			}
			
			set
			{
				if ( base.SetSystemGuid(ReportFilterSystemFieldMetadata.ColumnNames.Id, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id")); }
                }
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterSystemField.ReportTemplateId
		/// </summary>
        virtual public System.Nullable<System.Guid> ReportTemplateId
		{
			get
			{
                return base.GetSystemGuid(ReportFilterSystemFieldMetadata.ColumnNames.ReportTemplateId);
			}
			
			// When SetSystemGuid returns true, the cached ReportTemplate is discarded and two
			// notifications go out: one for the navigation name and one for ReportTemplateId.
			set
			{
				if ( base.SetSystemGuid(ReportFilterSystemFieldMetadata.ColumnNames.ReportTemplateId, value) )
				{
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ReportTemplateId")); }
				}
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterSystemField.DataType
		/// </summary>
        virtual public System.String DataType
		{
			get
			{
                return base.GetSystemString(ReportFilterSystemFieldMetadata.ColumnNames.DataType);
			}
			
			set
			{
				if ( base.SetSystemString(ReportFilterSystemFieldMetadata.ColumnNames.DataType, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DataType")); }
                }
			}
		}		
		
		/// <summary>
		/// Maps to ReportFilterSystemField.SystemFieldKey
		/// </summary>
        virtual public System.String SystemFieldKey
		{
			get
			{
                return base.GetSystemString(ReportFilterSystemFieldMetadata.ColumnNames.SystemFieldKey);
			}
			
			set
			{
				if ( base.SetSystemString(ReportFilterSystemFieldMetadata.ColumnNames.SystemFieldKey, value) )
                {
                    if (PropertyChanged != null) { PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SystemFieldKey")); }
                }
			}
		}		
		
		#endregion

		#region String Properties
		
        /// <summary>
        /// Built on first read. The field is excluded from serialization, so a deserialized entity
        /// recreates its view when next asked.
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
		/// Text view of the entity. A null field reads as String.Empty, and writing null or ""
		/// stores null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterSystemField entity)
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
				
				// Text that new Guid cannot parse throws FormatException, leaving Id unchanged.
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.Id = null;
                    else
					    entity.Id = new System.Guid(value);
				}
			}
			
			public System.String ReportTemplateId
			{
				get
				{
                    System.Nullable<System.Guid> data = entity.ReportTemplateId;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				// Same Guid parsing rule as Id; a successful parse also triggers the parent-cache
				// reset in the typed setter.
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.ReportTemplateId = null;
                    else
					    entity.ReportTemplateId = new System.Guid(value);
				}
			}
			
			public System.String DataType
			{
				get
				{
                    System.String data = entity.DataType;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				// Non-empty text is stored as given, since Convert.ToString on a string returns
				// its content.
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.DataType = null;
                    else
					    entity.DataType = System.Convert.ToString(value);
				}
			}
			
			public System.String SystemFieldKey
			{
				get
				{
                    System.String data = entity.SystemFieldKey;
                    return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
                    if (value == null || value.Length == 0) 
                        entity.SystemFieldKey = null;
                    else
					    entity.SystemFieldKey = System.Convert.ToString(value);
				}
			}
			

			/// <summary>
			/// Owning entity that all four properties delegate to.
			/// </summary>
			private esReportFilterSystemField entity;
		}
		#endregion
		
        #region Query Logic
        /// <summary>
        /// Makes a query report its loaded table to OnQueryLoaded and run on this entity's
        /// connection.
        /// </summary>
        protected void InitQuery(esReportFilterSystemFieldQuery query)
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
                throw new Exception("esReportFilterSystemField can only hold one record of data");
            }

            return val;
        }
        #endregion
        	
		
		
				
	}
}
