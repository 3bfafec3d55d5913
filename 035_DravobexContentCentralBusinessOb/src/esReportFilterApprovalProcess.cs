/*
 * Base entity for one ReportFilterApprovalProcess row, holding typed Guid properties for Id,
 * ReportTemplateId and ApprovalProcessId on top of EntitySpaces' esEntity. LoadByPrimaryKey picks
 * dynamic SQL or the stored procedure path. The dynamic path depends on a subclass overriding
 * GetDynamicQuery with a query wired through InitQuery, so that OnQueryLoaded fills this entity.
 * SetProperty routes untyped values either through the str wrapper, which parses strings, or
 * through the typed setters. Those setters raise PropertyChanged and clear cached related objects
 * when the value changes.
 */
#region

using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esReportFilterApprovalProcess : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic dereferences the result, so a subclass
		/// must override this before the dynamic path can be used.
		/// </summary>
		protected virtual esReportFilterApprovalProcessQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterApprovalProcess()
		{
		}
		
		public esReportFilterApprovalProcess(DataRow row)
			: base(row)
		{
		}
		
		#region Load Methods
		
		/// <summary>
		/// Chooses the path from the connection's SqlAccessType: DynamicSQL builds a query, and any
		/// other value calls the load-by-primary-key stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Same as the other overload, but the caller supplies the access type instead of reading
		/// it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// The query's load delegate, set by InitQuery, is what copies the result into this entity;
		/// the return value is that delegate's result.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportFilterApprovalProcessQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// The parameter is named "Id" to match the key column, and the procedure name comes from
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id", id);
			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region IHierarchical Members
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event only when at least one handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		/// <summary>
		/// Each key is cast to string by the foreach, so a non-string key throws
		/// InvalidCastException; keys are applied in the dictionary's enumeration order.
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
			// Setting a value on an entity that has no row yet creates one first.
			if (this.Row == null) this.AddNew();

			#region Set Properties

		    // The lookup is by property name, not column name; in this class both sets of names
		    // are identical.
		    esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
		    if (col != null)
		    {
		        // Null and string values go through str, so "" or null clear the column and other
		        // strings are parsed as Guids, throwing FormatException if malformed.
		        if (value == null || value.GetType().ToString() == "System.String")
		        {
		            // Use the strongly typed property
		            switch (name)
		            {
		                case "Id": this.str.Id = (string)value; break;
		                case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;
		                case "ApprovalProcessId": this.str.ApprovalProcessId = (string)value; break;

		            }
		        }
		        else
		        {
		            // Non-string values are assigned only when they are Guids; any other type,
		            // such as an int, falls through without changing the row.
		            switch (name)
		            {
		                case "Id":
		                    if (value == null || value.GetType().ToString() == "System.Guid")
		                        this.Id = (System.Guid?)value;
		                    break;
		                case "ReportTemplateId":
		                    if (value == null || value.GetType().ToString() == "System.Guid")
		                        this.ReportTemplateId = (System.Guid?)value;
		                    break;
		                case "ApprovalProcessId":
		                    if (value == null || value.GetType().ToString() == "System.Guid")
		                        this.ApprovalProcessId = (System.Guid?)value;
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
		
		    #endregion
		}
		
	    public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ReportFilterApprovalProcessMetadata.ColumnNames.Id);
			}
			
			set
			{
				if (base.SetSystemGuid(ReportFilterApprovalProcessMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
	    public virtual System.Guid? ReportTemplateId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterApprovalProcessMetadata.ColumnNames.ReportTemplateId);
			}
			
			set
			{
				// A changed template id nulls the cached ReportTemplate so that it is not read
				// against the new id, and notifies listeners of both properties.
				if (base.SetSystemGuid(ReportFilterApprovalProcessMetadata.ColumnNames.ReportTemplateId, value))
				{
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
					this.OnPropertyChanged("ReportTemplateId");
				}
			}
		}
		
	    public virtual System.Guid? ApprovalProcessId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterApprovalProcessMetadata.ColumnNames.ApprovalProcessId);
			}
			
			set
			{
				// Same pattern as ReportTemplateId: a change drops the cached ApprovalProcess and
				// raises two notifications.
				if (base.SetSystemGuid(ReportFilterApprovalProcessMetadata.ColumnNames.ApprovalProcessId, value))
				{
					this._UpToApprovalProcessByApprovalProcessId = null;
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
					this.OnPropertyChanged("ApprovalProcessId");
				}
			}
		}
		

		/// <summary>
		/// Cached related objects; the matching id setters reset them to null whenever the id
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		[CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;

		#region String Properties
		
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created lazily, because the backing field is NonSerialized and is null again
				// after deserialization.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		
		#endregion	
		
		#region String Properites

		[NonSerialized]
		private esStrings esstrings;

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterApprovalProcess entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
				    var data = entity.Id;
				    // A null Guid reads as an empty string; otherwise Convert.ToString gives the
				    // Guid's standard hyphenated form.
				    return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Null or empty clears the id; any other text must parse as a Guid or the
					// constructor throws FormatException.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
				
			public System.String ReportTemplateId
			{
				get
				{
				    var data = entity.ReportTemplateId;
				    return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ReportTemplateId = null;
					else
						entity.ReportTemplateId = new System.Guid(value);
				}
			}
				
			public System.String ApprovalProcessId
			{
				get
				{
				    var data = entity.ApprovalProcessId;
				    return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ApprovalProcessId = null;
					else
						entity.ApprovalProcessId = new System.Guid(value);
				}
			}
			

			private esReportFilterApprovalProcess entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esReportFilterApprovalProcessQuery query)
		{
			// Points the query's load callback at this entity and gives it this entity's
			// connection, so loading fills this object.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row count is checked after populating, so a query matching two rows fills the
			// entity and then throws.
			bool rowsFound = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esReportFilterApprovalProcess can only hold one record of data");
			}
			return rowsFound;
		}
		#endregion
	}
}
