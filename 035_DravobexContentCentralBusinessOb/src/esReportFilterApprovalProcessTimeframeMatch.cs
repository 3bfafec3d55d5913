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
	abstract public class esReportFilterApprovalProcessTimeframeMatch : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal ReportFilterApprovalProcessTimeframe _UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId;

		virtual protected esReportFilterApprovalProcessTimeframeMatchQuery GetDynamicQuery()
		{
			return null;
		}

		public esReportFilterApprovalProcessTimeframeMatch()
		{
		}

		public esReportFilterApprovalProcessTimeframeMatch(DataRow row)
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
			esReportFilterApprovalProcessTimeframeMatchQuery query = this.GetDynamicQuery();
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
						case "ReportFilterApprovalProcessTimeframeId": this.str.ReportFilterApprovalProcessTimeframeId = (string)value; break;
						case "MatchType": this.str.MatchType = (string)value; break;
						case "MatchValue": this.str.MatchValue = (string)value; break;
						case "MatchValue2": this.str.MatchValue2 = (string)value; break;
						case "ItemOrder": this.str.ItemOrder = (string)value; break;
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
						case "ReportFilterApprovalProcessTimeframeId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportFilterApprovalProcessTimeframeId = (System.Guid?)value;
							break;
						case "ItemOrder": 
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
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
		/// Maps to ReportFilterApprovalProcessTimeframeMatch.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.Id, value)) {
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
						
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterApprovalProcessTimeframeMatch.ReportFilterApprovalProcessTimeframeId
		/// </summary>
		virtual public System.Guid? ReportFilterApprovalProcessTimeframeId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.ReportFilterApprovalProcessTimeframeId);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.ReportFilterApprovalProcessTimeframeId, value)) 
				{
					this._UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId = null;
					this.OnPropertyChanged("UpToReportFilterApprovalProcessTimeframeByReportFilterApprovalProcessTimeframeId");
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ReportFilterApprovalProcessTimeframeId"));
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterApprovalProcessTimeframeMatch.MatchType
		/// </summary>
		virtual public System.String MatchType
		{
			get
			{
				return base.GetSystemString(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchType);
			}
			
			set
			{
				if(base.SetSystemString(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchType, value)) {
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatchType"));
						
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterApprovalProcessTimeframeMatch.MatchValue
		/// </summary>
		virtual public System.String MatchValue
		{
			get
			{
				return base.GetSystemString(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchValue);
			}
			
			set
			{
				if(base.SetSystemString(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchValue, value)) {
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatchValue"));
						
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterApprovalProcessTimeframeMatch.MatchValue2
		/// </summary>
		virtual public System.String MatchValue2
		{
			get
			{
				return base.GetSystemString(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchValue2);
			}
			
			set
			{
				if(base.SetSystemString(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchValue2, value)) {
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatchValue2"));
						
				}
			}
		}
		
		/// <summary>
		/// Maps to ReportFilterApprovalProcessTimeframeMatch.ItemOrder
		/// </summary>
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.ItemOrder, value)) {
					if (this.PropertyChanged != null) 
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ItemOrder"));
						
				}
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public esReportFilterApprovalProcessTimeframeMatch.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esReportFilterApprovalProcessTimeframeMatch.esStrings(this);
				}
				
				return esstrings;
			}
		}
		[NonSerialized] private esReportFilterApprovalProcessTimeframeMatch.esStrings esstrings;
		
		
		#region String Properties

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterApprovalProcessTimeframeMatch entity)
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
				
			public System.String ReportFilterApprovalProcessTimeframeId
			{
				get
				{
					System.Guid? data = entity.ReportFilterApprovalProcessTimeframeId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.ReportFilterApprovalProcessTimeframeId = null;
					else
						entity.ReportFilterApprovalProcessTimeframeId = new System.Guid(value);
				}
			}
				
			public System.String MatchType
			{
				get
				{
					System.String data = entity.MatchType;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.MatchType = null;
					else
						entity.MatchType = Convert.ToString(value);
				}
			}
				
			public System.String MatchValue
			{
				get
				{
					System.String data = entity.MatchValue;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.MatchValue = null;
					else
						entity.MatchValue = Convert.ToString(value);
				}
			}
				
			public System.String MatchValue2
			{
				get
				{
					System.String data = entity.MatchValue2;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.MatchValue2 = null;
					else
						entity.MatchValue2 = Convert.ToString(value);
				}
			}
				
			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0) 
						entity.ItemOrder = null;
					else
						entity.ItemOrder = Convert.ToInt32(value);
				}
			}
			

			private esReportFilterApprovalProcessTimeframeMatch entity;
		}
		#endregion
		

		
		#region Query Logic
		protected void InitQuery(esReportFilterApprovalProcessTimeframeMatchQuery query)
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
				throw new Exception("esReportFilterApprovalProcessTimeframeMatch can only hold one record of data");
			}
			
			return dataFound;
		}
		#endregion

	}



	[Serializable]
	abstract public class esReportFilterApprovalProcessTimeframeMatchQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ReportFilterApprovalProcessTimeframeMatchMetadata.Meta();
			}
		}
		
		

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem ReportFilterApprovalProcessTimeframeId
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.ReportFilterApprovalProcessTimeframeId, esSystemType.Guid);
			}
		}
		
		public esQueryItem MatchType
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchType, esSystemType.String);
			}
		}
		
		public esQueryItem MatchValue
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchValue, esSystemType.String);
			}
		}
		
		public esQueryItem MatchValue2
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.MatchValue2, esSystemType.String);
			}
		}
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, ReportFilterApprovalProcessTimeframeMatchMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		}
		
	}

}
