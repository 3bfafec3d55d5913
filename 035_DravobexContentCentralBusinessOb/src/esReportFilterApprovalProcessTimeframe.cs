/*
 * Base entity for one ReportFilterApprovalProcessTimeframe row, with typed properties for the Guid
 * Id and ReportTemplateId and the string ApprovalProcessTimeframeKey. LoadByPrimaryKey sends the
 * load through dynamic SQL or the load-by-primary-key stored procedure. The dynamic route relies
 * on a subclass's GetDynamicQuery returning a query set up by InitQuery, whose OnQueryLoaded
 * callback fills this entity. SetProperty converts untyped values through the str wrapper or the
 * typed setters, and those setters raise PropertyChanged when the base reports a change.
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
	public abstract class esReportFilterApprovalProcessTimeframe : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// The base returns null and LoadByPrimaryKeyDynamic calls Where on the result, so
		/// subclasses must override this to use dynamic SQL.
		/// </summary>
		protected virtual esReportFilterApprovalProcessTimeframeQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterApprovalProcessTimeframe()
		{
		}
		
		public esReportFilterApprovalProcessTimeframe(DataRow row)
			: base(row)
		{
		}
		
		#region Load Methods
		
		/// <summary>
		/// DynamicSQL on the connection selects the query path; every other access type uses the
		/// stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Lets the caller force the access type instead of taking it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// The result comes from the query's load delegate, which InitQuery points at
		/// OnQueryLoaded.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportFilterApprovalProcessTimeframeQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// The "Id" parameter matches the key column; the procedure name is read from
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
		
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		/// <summary>
		/// Applies each entry through SetProperty; a non-string key fails the foreach cast with
		/// InvalidCastException.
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
			// Creates a row on first write so that the setters have somewhere to store values.
			if (this.Row == null) this.AddNew();

			#region Set Properties

		    esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
		    if (col != null)
		    {
		        // Null or string values use str, which parses Guid columns and copies the key
		        // string, with null or "" clearing the column.
		        if (value == null || value.GetType().ToString() == "System.String")
		        {
		            // Use the strongly typed property
		            switch (name)
		            {
		                case "Id": this.str.Id = (string)value; break;
		                case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;
		                case "ApprovalProcessTimeframeKey": this.str.ApprovalProcessTimeframeKey = (string)value; break;

		            }
		        }
		        else
		        {
		            // Only Guid values reach the typed setters; ApprovalProcessTimeframeKey has no
		            // case here, so a non-string value for it leaves the row unchanged.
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
				return base.GetSystemGuid(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.Id);
			}
			
			set
			{
				if (base.SetSystemGuid(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
	    public virtual System.Guid? ReportTemplateId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ReportTemplateId);
			}
			
			set
			{
				// A new template id drops the cached ReportTemplate and raises notifications for
				// both the relation and the id.
				if (base.SetSystemGuid(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ReportTemplateId, value))
				{
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
					this.OnPropertyChanged("ReportTemplateId");
				}
			}
		}
		
	    public virtual System.String ApprovalProcessTimeframeKey
		{
			get
			{
				return base.GetSystemString(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ApprovalProcessTimeframeKey);
			}
			
			set
			{
				// The notification fires only when SetSystemString returns true.
				if (base.SetSystemString(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ApprovalProcessTimeframeKey, value))
					this.OnPropertyChanged("ApprovalProcessTimeframeKey");
			}
		}
		

		[CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;

		#region String Properties
		
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// The backing field is NonSerialized, so the wrapper is rebuilt on first use after
				// deserialization.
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
			public esStrings(esReportFilterApprovalProcessTimeframe entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
				    var data = entity.Id;
				    // A null value is shown as an empty string, and a Guid is shown in its default
				    // hyphenated text form.
				    return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty or null string sets the id to null; other text is parsed by the
					// Guid constructor, which throws FormatException on bad input.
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
				
			public System.String ApprovalProcessTimeframeKey
			{
				get
				{
				    var data = entity.ApprovalProcessTimeframeKey;
				    return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty text is stored as null, so assigning "" and reading it back gives ""
					// from str but null from the typed property.
					if(value == null || value.Length == 0) 
						entity.ApprovalProcessTimeframeKey = null;
					else
						entity.ApprovalProcessTimeframeKey = System.Convert.ToString(value);
				}
			}
			

			private esReportFilterApprovalProcessTimeframe entity;
		}
		#endregion
		
		#region Query Logic
		protected void InitQuery(esReportFilterApprovalProcessTimeframeQuery query)
		{
			// Connects the query's load callback and connection to this entity before it runs.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates first and then rejects more than one row, so a two-row result throws after
			// filling the entity.
			bool rowsFound = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esReportFilterApprovalProcessTimeframe can only hold one record of data");
			}
			return rowsFound;
		}
		#endregion
	}
}
