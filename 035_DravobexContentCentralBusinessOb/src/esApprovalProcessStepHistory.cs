/*
 * Holds one ApprovalProcessStepHistory row as a typed entity. Its nullable properties read and
 * write the underlying row through esEntity helpers and raise PropertyChanged only when the helper
 * reports a change. A primary-key load uses either a dynamic query from GetDynamicQuery, wired by
 * InitQuery to OnQueryLoaded, or the metadata's stored procedure, chosen by SqlAccessType. The
 * nested esStrings view converts every column to and from text, and SetProperty uses it for string
 * input. Changing a foreign-key property drops the cached related ApprovalProcess or Document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esApprovalProcessStepHistory : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Cached related ApprovalProcess, set to null whenever ApprovalProcessId changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal ApprovalProcess _UpToApprovalProcessByApprovalProcessId;
		/// <summary>
		/// Cached related Document, set to null whenever DocumentId changes.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		/// <summary>
		/// Created lazily by str and not serialized, so after deserialization it is rebuilt on next
		/// access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		
		/// <summary>
		/// This base version returns null, and LoadByPrimaryKeyDynamic dereferences the result, so
		/// the dynamic path needs a derived class that returns a real query.
		/// </summary>
		virtual protected esApprovalProcessStepHistoryQuery GetDynamicQuery()
		{
			return null;
		}		
	
		public esApprovalProcessStepHistory()
		{
		}

		public esApprovalProcessStepHistory(System.Data.DataRow row) : base(row)
		{
		}

		#region LoadByPrimaryKey

		/// <summary>
		/// Chooses the load path from the connection's SqlAccessType: DynamicSQL uses a query, and
		/// any other value uses the stored procedure. Returns the library's load result.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Lets the caller force the access path whatever the connection is set to.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Filters on Id equality. When InitQuery has set the query's OnLoadDelegate, the loaded
		/// rows go to OnQueryLoaded, which rejects more than one row.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esApprovalProcessStepHistoryQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// The parameter name "Id" must match the stored procedure's parameter; the procedure
			// name comes from es.spLoadByPrimaryKey.
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region Properties


		#region PropertyChanged

		/// <summary>
		/// Putting NonSerialized on the backing field keeps subscribers out of serialized state.
		/// </summary>
		[field:NonSerializedAttribute]
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	
		/// <summary>
		/// Applies entries one by one through SetProperty; an unknown key throws partway through,
		/// and the entries already applied stay set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row first if none exists. Names in the metadata are routed by value: null or a
		/// string goes through esStrings, so SetProperty("CurrentStage", "5") stores 5 and ""
		/// stores null. Other values are assigned only when their runtime type matches exactly, so
		/// an Int64 5 for CurrentStage is ignored without error. Names with no metadata but present
		/// in the DataTable are written raw, and any other name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id":
							this.str.Id = (string)value;
							break;
						case "DocumentId":
							this.str.DocumentId = (string)value;
							break;
						case "ApprovalProcessId":
							this.str.ApprovalProcessId = (string)value;
							break;
						case "CurrentStage":
							this.str.CurrentStage = (string)value;
							break;
						case "Action":
							this.str.Action = (string)value;
							break;
						case "CreatedUtc":
							this.str.CreatedUtc = (string)value;
							break;
						case "UserId":
							this.str.UserId = (string)value;
							break;
						case "UserDesc":
							this.str.UserDesc = (string)value;
							break;
						case "Note":
							this.str.Note = (string)value;
							break;
					}
				}
				else
				{
					// Action, UserDesc and Note have no case here, so a non-string value for them
					// is silently ignored.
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
						case "ApprovalProcessId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ApprovalProcessId = (System.Guid?)value;
							break;
						case "CurrentStage":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.CurrentStage = (System.Int32?)value;
							break;
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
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
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.Id);
			}
			
			// OnPropertyChanged fires only when SetSystemGuid returns true; a false result raises
			// nothing.
			set
			{
				if(base.SetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.Id);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.DocumentId, value))
				{
					// On a change, the cached Document is dropped and listeners are told that both
					// the navigation property and DocumentId changed.
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.DocumentId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.ApprovalProcessId
		/// </summary>
		virtual public System.Guid? ApprovalProcessId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.ApprovalProcessId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.ApprovalProcessId, value))
				{
					// On a change, the cached ApprovalProcess is dropped and listeners are told
					// that both the navigation property and ApprovalProcessId changed.
					this._UpToApprovalProcessByApprovalProcessId = null;
					this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.ApprovalProcessId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.CurrentStage
		/// </summary>
		virtual public System.Int32? CurrentStage
		{
			get
			{
				return base.GetSystemInt32(ApprovalProcessStepHistoryMetadata.ColumnNames.CurrentStage);
			}
			
			set
			{
				if(base.SetSystemInt32(ApprovalProcessStepHistoryMetadata.ColumnNames.CurrentStage, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.CurrentStage);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.Action
		/// </summary>
		virtual public System.String Action
		{
			get
			{
				return base.GetSystemString(ApprovalProcessStepHistoryMetadata.ColumnNames.Action);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessStepHistoryMetadata.ColumnNames.Action, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.Action);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(ApprovalProcessStepHistoryMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(ApprovalProcessStepHistoryMetadata.ColumnNames.CreatedUtc, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.CreatedUtc);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessStepHistoryMetadata.ColumnNames.UserId, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.UserId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.UserDesc
		/// </summary>
		virtual public System.String UserDesc
		{
			get
			{
				return base.GetSystemString(ApprovalProcessStepHistoryMetadata.ColumnNames.UserDesc);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessStepHistoryMetadata.ColumnNames.UserDesc, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.UserDesc);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepHistory.Note
		/// </summary>
		virtual public System.String Note
		{
			get
			{
				return base.GetSystemString(ApprovalProcessStepHistoryMetadata.ColumnNames.Note);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessStepHistoryMetadata.ColumnNames.Note, value))
				{
					OnPropertyChanged(ApprovalProcessStepHistoryMetadata.PropertyNames.Note);
				}
			}
		}
		
		/// <summary>
		/// Creates one esStrings per entity on first access and reuses it afterwards.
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
		
		/// <summary>
		/// A text view over the entity: getters return string.Empty for null, and setters turn null
		/// or "" into null. Otherwise Guid columns parse with new Guid, CurrentStage with
		/// Convert.ToInt32 and CreatedUtc with Convert.ToDateTime, all under the current culture,
		/// and malformed text throws FormatException.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esApprovalProcessStepHistory entity)
			{
				this.entity = entity;
			}
		
	
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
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
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.DocumentId = null;
					else
						entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String ApprovalProcessId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessId;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.ApprovalProcessId = null;
					else
						entity.ApprovalProcessId = new System.Guid(value);
				}
			}
			
			public System.String CurrentStage
			{
				get
				{
					System.Int32? data = entity.CurrentStage;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.CurrentStage = null;
					else
						entity.CurrentStage = Convert.ToInt32(value);
				}
			}
			
			public System.String Action
			{
				get
				{
					System.String data = entity.Action;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					// An empty string is stored as null, not as "", and the same holds for
					// UserDesc and Note.
					if(value == null || value.Length == 0)
						entity.Action = null;
					else
						entity.Action = Convert.ToString(value);
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
	
					if (data == null) return string.Empty;
					
					// Convert.ToString uses the current culture's default date format, which
					// leaves out fractions of a second.
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedUtc = null;
					else
						entity.CreatedUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String UserDesc
			{
				get
				{
					System.String data = entity.UserDesc;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.UserDesc = null;
					else
						entity.UserDesc = Convert.ToString(value);
				}
			}
			
			public System.String Note
			{
				get
				{
					System.String data = entity.Note;
	
					if (data == null) return string.Empty;
					
					return Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.Note = null;
					else
						entity.Note = Convert.ToString(value);
				}
			}
			

			private esApprovalProcessStepHistory entity;
		}
		#endregion
		
		/// <summary>
		/// Must be applied to a query before it loads, so the result fills this entity and the
		/// query uses this entity's connection.
		/// </summary>
		protected void InitQuery(esApprovalProcessStepHistoryQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates the entity first and checks the count afterwards, so a multi-row result
			// throws after the entity already holds those rows.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esApprovalProcessStepHistory can only hold one record of data");
			}

			return val;
		}
	}
}
