/*
 * Holds one ApprovalProcessCompletion row as an EntitySpaces entity. It offers typed, nullable
 * properties over the row's columns and raises PropertyChanged only when a setter reports a
 * change. A record can be loaded by Id through dynamic SQL or a stored procedure. A subclass
 * supplies the query object, and OnQueryLoaded rejects any result with more than one row. The
 * nested esStrings class gives string views of each column, which SetProperty uses to parse string
 * input. Changing DocumentId or DocTypeId drops the cached related Document or DocType object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.Common;
using System.Data;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessCompletion : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		public class ColumnNames : ApprovalProcessCompletionMetadata.ColumnNames { }
		/// <summary>
		/// These cached related objects are cleared by the DocTypeId and DocumentId setters
		/// whenever the key changes, so a stale object is never paired with a new key.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocType _UpToDocTypeByDocTypeId;

		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;

		/// <summary>
		/// The field is excluded from serialization, so it is null after deserialization; the str
		/// getter creates it again on first use.
		/// </summary>
		[NonSerialized]
		private esApprovalProcessCompletion.esStrings esstrings;

		/// <summary>
		/// Returns null here, so the dynamic-SQL load path depends on a subclass override that
		/// returns a query.
		/// </summary>
		virtual protected esApprovalProcessCompletionQuery GetDynamicQuery()
		{
			return null;
		}

		public esApprovalProcessCompletion()
		{

		}
		
		public esApprovalProcessCompletion(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// The connection's SqlAccessType decides which path is used. The overload below lets the
		/// caller choose the path for one call instead.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return LoadByPrimaryKeyDynamic(id); 
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id); 
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
			
		/// <summary>
		/// Filters the subclass query on Id equal to the given value. query.Load then hands the
		/// rows to whatever load delegate the query holds.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esApprovalProcessCompletionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// The single parameter is named Id, and the procedure name comes from
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		[field: NonSerializedAttribute()]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The handler is copied by reading the event twice, not into a local, so listeners are
		/// only invoked when at least one is attached at the check.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		#endregion

		/// <summary>
		/// Fill all the the properties for this object from
		/// a Dictionary<string, object> instancce
		/// </summary>
		/// <param name="values">Dictionary<string, object></param>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Each key is passed to SetProperty in the dictionary's order, so an unknown key
			// throws partway through and the earlier keys stay set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Sets the value for the property with the given name.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Creates a row on first use so a freshly constructed entity can take values without
			// being loaded first.
			if (this.Row == null) this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the str parsers; for example "" for
				// StartDateUtc sets it to null, and "2020-01-01" is parsed with
				// Convert.ToDateTime.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break; 
						case "DocumentId": this.str.DocumentId = (string)value; break; 
						case "DocTypeId": this.str.DocTypeId = (string)value; break; 
						case "ApprovalProcessName": this.str.ApprovalProcessName = (string)value; break; 
						case "CompletionType": this.str.CompletionType = (string)value; break; 
						case "CompletionDomainUserName": this.str.CompletionDomainUserName = (string)value; break; 
						case "StartDateUtc": this.str.StartDateUtc = (string)value; break; 
						case "EndDateUtc": this.str.EndDateUtc = (string)value; break; 
					}
				}
				else
				{
					// In this branch only Guid values for the three key columns and DateTime
					// values for the two date columns are written. Non-string values for the text
					// columns, or values of any other type, fall through without a change.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "DocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						
						case "DocTypeId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						
						case "StartDateUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.StartDateUtc = (System.DateTime?)value;
							break;
						
						case "EndDateUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.EndDateUtc = (System.DateTime?)value;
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
		
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// SetSystemGuid's result decides whether an event is raised, so assigning the
				// current value again is silent.
				if(base.SetSystemGuid("Id", value))
					this.OnPropertyChanged("Id");
			}
		}
		
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid("DocumentId");
			}
			
			set
			{
				// On a change, listeners first learn that the related Document reference was
				// cleared, then that DocumentId itself changed.
				if(base.SetSystemGuid("DocumentId", value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					this.OnPropertyChanged("DocumentId");
				}
			}
		}
		
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
				{
					this._UpToDocTypeByDocTypeId = null;
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					this.OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessCompletion.ApprovalProcessName
		/// </summary>
		virtual public System.String ApprovalProcessName
		{
			get
			{
				return base.GetSystemString(ApprovalProcessCompletionMetadata.ColumnNames.ApprovalProcessName);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessCompletionMetadata.ColumnNames.ApprovalProcessName, value))
					this.OnPropertyChanged("ApprovalProcessName");
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessCompletion.CompletionType
		/// </summary>
		virtual public System.String CompletionType
		{
			get
			{
				return base.GetSystemString(ApprovalProcessCompletionMetadata.ColumnNames.CompletionType);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessCompletionMetadata.ColumnNames.CompletionType, value))
					this.OnPropertyChanged("CompletionType");
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessCompletion.CompletionDomainUserName
		/// </summary>
		virtual public System.String CompletionDomainUserName
		{
			get
			{
				return base.GetSystemString(ApprovalProcessCompletionMetadata.ColumnNames.CompletionDomainUserName);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessCompletionMetadata.ColumnNames.CompletionDomainUserName, value))
					this.OnPropertyChanged("CompletionDomainUserName");
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessCompletion.StartDateUtc
		/// </summary>
		virtual public System.DateTime? StartDateUtc
		{
			get
			{
				return base.GetSystemDateTime(ApprovalProcessCompletionMetadata.ColumnNames.StartDateUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(ApprovalProcessCompletionMetadata.ColumnNames.StartDateUtc, value))
					this.OnPropertyChanged("StartDateUtc");
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessCompletion.EndDateUtc
		/// </summary>
		virtual public System.DateTime? EndDateUtc
		{
			get
			{
				return base.GetSystemDateTime(ApprovalProcessCompletionMetadata.ColumnNames.EndDateUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(ApprovalProcessCompletionMetadata.ColumnNames.EndDateUtc, value))
					this.OnPropertyChanged("EndDateUtc");
			}
		}
		
		/// <summary>
		/// Hidden from designers. The string wrapper is created lazily once per entity and shared
		/// by SetProperty and callers.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute( false )]
		public esApprovalProcessCompletion.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esApprovalProcessCompletion.esStrings(this);
				}
				return esstrings;
			}
		}
		
		#region Query Logic
		/// <summary>
		/// Routes query results back into this entity and reuses the entity's connection, so the
		/// query runs where the entity would.
		/// </summary>
		protected void InitQuery(esApprovalProcessCompletionQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity fills the row before the count check, so a multi-row result throws
			// only after this entity already holds those rows.
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esApprovalProcessCompletion can only hold one record of data");
			}
			
			return dataFound;
		}
		#endregion

		/// <summary>
		/// Maps each column to and from text. Getters return an empty string for null, and setters
		/// turn null or "" into null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esApprovalProcessCompletion entity)
			{
				this.entity = entity;
			}
			
			private esApprovalProcessCompletion entity;
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A present Guid becomes its standard hyphenated text, for example
					// 00000000-0000-0000-0000-000000000000 for the empty Guid.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocumentId = null;
					else
						entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Guid? data = entity.DocTypeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Guid(value);
				}
			}
			
			public System.String ApprovalProcessName
			{
				get
				{
					System.String data = entity.ApprovalProcessName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ApprovalProcessName = null;
					else
						entity.ApprovalProcessName = System.Convert.ToString(value);
				}
			}
			
			public System.String CompletionType
			{
				get
				{
					System.String data = entity.CompletionType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CompletionType = null;
					else
						entity.CompletionType = System.Convert.ToString(value);
				}
			}
			
			public System.String CompletionDomainUserName
			{
				get
				{
					System.String data = entity.CompletionDomainUserName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CompletionDomainUserName = null;
					else
						entity.CompletionDomainUserName = System.Convert.ToString(value);
				}
			}
			
			public System.String StartDateUtc
			{
				get
				{
					System.DateTime? data = entity.StartDateUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.StartDateUtc = null;
					else
						entity.StartDateUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String EndDateUtc
			{
				get
				{
					System.DateTime? data = entity.EndDateUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.EndDateUtc = null;
					else
						entity.EndDateUtc = Convert.ToDateTime(value);
				}
			}
		}
	}
}
