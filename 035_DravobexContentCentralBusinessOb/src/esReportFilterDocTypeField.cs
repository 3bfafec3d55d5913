using System;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract EntitySpaces entity holding one ReportFilterDocTypeField row. Loads that find more than one row
	/// throw in OnQueryLoaded, so an instance never carries more than one record.
	/// </summary>
	[Serializable]
	public abstract class esReportFilterDocTypeField : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : ReportFilterDocTypeFieldMetadata.ColumnNames { }

		/// <summary>
		/// Derived classes must override this to return a query. The dynamic load path calls Where
		/// on the result without checking for null.
		/// </summary>
		protected virtual esReportFilterDocTypeFieldQuery GetDynamicQuery()
		{
			return null;
		}

		public esReportFilterDocTypeField()
		{
		}
		
		public esReportFilterDocTypeField(System.Data.DataRow row) : base(row)
		{
		}
	
		/// <summary>
		/// Loads an entity by primary key. If the key does not exist the entity stays empty and
		/// RowCount is 0; otherwise RowCount is 1.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (base.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportFilterDocTypeFieldQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id", id);
			return base.Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
				
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;
						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;
					}
				}
				else
				{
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
						case "DocTypeFieldId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Nullable<System.Guid>)value;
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
				throw new System.Exception("SetProperty Error: '" + name + "' not found");
			}				
		}

		/// <summary>
		/// Each typed property reads and writes the row column of the same name. Its setter raises
		/// PropertyChanged only when the base Set call returns true.
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");	
			}
			
			set
			{
				if(base.SetSystemGuid("Id", value)) if (PropertyChanged != null) {
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
				}
			}
		}		

		virtual public System.Nullable<System.Guid> ReportTemplateId
		{
			get
			{
				return base.GetSystemGuid("ReportTemplateId");	
			}
			
			set
			{
				if(base.SetSystemGuid("ReportTemplateId", value))
				{
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
					this.OnPropertyChanged("ReportTemplateId");
				}
			}
		}		

		virtual public System.Nullable<System.Guid> DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("DocTypeFieldId");	
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeFieldId", value))
				{
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					this.OnPropertyChanged("DocTypeFieldId");
				}
			}
		}		

		[System.CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;

		[System.CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;


		[Browsable(false)]
		public esReportFilterDocTypeField.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esReportFilterDocTypeField.esStrings(this);
				}

				return esstrings;
			}
		}
		
		[System.NonSerialized]
		private esReportFilterDocTypeField.esStrings esstrings = null;
	
		/// <summary>
		/// Routes loaded rows through OnQueryLoaded and makes the query run on this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esReportFilterDocTypeFieldQuery query)
		{
            query.OnLoadDelegate = new EntitySpaces.Interfaces.esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
            query.es.Connection = ((EntitySpaces.Core.IEntity)this).Connection;
            
		}


		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new System.Exception("esReportFilterDocTypeField can only hold one record of data");
			}

			return val;
		}
	
		
		/// <summary>
		/// String view of the entity. Getters return an empty string for null. Setters treat null
		/// or "" as null and parse any other text, throwing when the text is not valid for the
		/// column type.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterDocTypeField entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.Id = null;
					}
				}
			}
			
			public System.String ReportTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.ReportTemplateId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.ReportTemplateId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.ReportTemplateId = null;
					}
				}
			}
			
			public System.String DocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeFieldId;
					return (data == null) ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value != null && value.Length > 0)
					{
						entity.DocTypeFieldId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
					else
					{
						entity.DocTypeFieldId = null;
					}
				}
			}
			

			private esReportFilterDocTypeField entity;
		}
	}
}
