using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterCatalog : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Catalog _UpToCatalogByCatalogId;
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;

		virtual protected esReportFilterCatalogQuery GetDynamicQuery()
		{
			return null;
		}

		public esReportFilterCatalog()
		{
		}

		public esReportFilterCatalog(DataRow row)
			: base(row)
		{
		}

		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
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
			esReportFilterCatalogQuery query = this.GetDynamicQuery();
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

		/// <summary>
		/// Called when a property value changes in the entity. The subscriber is notified of the change on
		/// the thread from which the event was originally raised.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the <see cref="PropertyChanged" /> event outside the scope of this
		/// class.
		/// </summary>
		/// <param name="propertyName">The name of the property that is changing.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion
		#region esEntity Core Overrides (do not edit)

		/// <summary>
		/// Sets the entity properties in bulk using the passed IDictionary collection and calls AddNew.
		/// </summary>
		/// <param name="values">Dictionary collection of entity properties</param>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
				this.SetProperty(propertyName, values[propertyName]);
		}

		/// <summary>
		/// Method used to set entity properties by their database 'column names'.
		/// </summary>
		/// <param name="name">The database field name</param>
		/// <param name="value">The value to set the field to</param>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{ 
					// Use the strongly typed property
					switch(name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;
						case "CatalogId": this.str.CatalogId = (string)value; break;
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
						case "ReportTemplateId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportTemplateId = (System.Guid?)value;
							break;
						case "CatalogId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.CatalogId = (System.Guid?)value;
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
		#endregion

			
		/// <summary>
		/// Maps to ReportFilterCatalog.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ReportFilterCatalogMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportFilterCatalogMetadata.ColumnNames.Id, value)) {
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
						
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterCatalog.ReportTemplateId
		/// </summary>
		virtual public System.Guid? ReportTemplateId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterCatalogMetadata.ColumnNames.ReportTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportFilterCatalogMetadata.ColumnNames.ReportTemplateId, value)) 
				{
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ReportTemplateId"));
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterCatalog.CatalogId
		/// </summary>
		virtual public System.Guid? CatalogId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterCatalogMetadata.ColumnNames.CatalogId);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportFilterCatalogMetadata.ColumnNames.CatalogId, value)) 
				{
					this._UpToCatalogByCatalogId = null;
					this.OnPropertyChanged("UpToCatalogByCatalogId");
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CatalogId"));
				}
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public esReportFilterCatalog.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esReportFilterCatalog.esStrings(this);
				}
				
				return esstrings;
			}
		}
		[NonSerialized] private esReportFilterCatalog.esStrings esstrings;
		
		
		#region String Properties

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterCatalog entity)
			{
				this.entity = entity;
			}

				
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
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
					System.Guid? data = entity.ReportTemplateId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.ReportTemplateId = null;
					else
						entity.ReportTemplateId = new System.Guid(value);
				}
			}
				
			public System.String CatalogId
			{
				get
				{
					System.Guid? data = entity.CatalogId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.CatalogId = null;
					else
						entity.CatalogId = new System.Guid(value);
				}
			}
			

			private esReportFilterCatalog entity;
		}
		#endregion
		

		
		#region Query Logic
		protected void InitQuery(esReportFilterCatalogQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esReportFilterCatalog can only hold one record of data");
			}
			
			return dataFound;
		}
		#endregion

	}



	[Serializable]
	abstract public class esReportFilterCatalogQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportFilterCatalogMetadata.Meta();
			}
		}
		
		

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterCatalogMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportTemplateId
		{
			get
			{
				return new esQueryItem(this, ReportFilterCatalogMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid);
			}
		}
		
		public esQueryItem CatalogId
		{
			get
			{
				return new esQueryItem(this, ReportFilterCatalogMetadata.ColumnNames.CatalogId, esSystemType.Guid);
			}
		}
		
	}

}
