/*
 * Wraps one WorkflowRuleCompletion row as an entity with nullable typed properties for five
 * columns: the Id key, three Guid foreign keys and the ModifiedUtc timestamp. Each foreign key
 * setter also drops a cached related object, and every setter raises PropertyChanged only when the
 * base setter returns true. Loading by key takes either a dynamic query from GetDynamicQuery or
 * the stored procedure path, chosen from the connection's access type or an explicit argument.
 * SetProperty and esStrings accept values by name or as text, and OnQueryLoaded enforces a single
 * row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleCompletion : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so LoadByPrimaryKeyDynamic needs a derived class that overrides this
		/// with a real query.
		/// </summary>
		virtual protected esWorkflowRuleCompletionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esWorkflowRuleCompletion()
		{
		}
		
		public esWorkflowRuleCompletion(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// The connection's SqlAccessType decides the path; anything other than DynamicSQL uses the
		/// stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
			
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esWorkflowRuleCompletionQuery query = this.GetDynamicQuery();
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
		/// Occurs when a value of the entity is changed.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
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
			// Adds a row first when the entity is empty, so named assignment can begin a new
			// record.
			if (this.Row == null)
				this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{			
				// Null and text both go through esStrings. For example, "" for DocumentId clears
				// the column, while a Guid string is parsed and stored.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "WorkflowRuleId": this.str.WorkflowRuleId = (string)value; break;
						case "DocumentId": this.str.DocumentId = (string)value; break;
						case "PostScanDocumentId": this.str.PostScanDocumentId = (string)value; break;
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;
					}
				}
				else
				{
					// Non-string values are stored only on an exact type match. For example, a
					// DateTimeOffset passed for ModifiedUtc is not System.DateTime, so it is
					// skipped silently.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;
						case "WorkflowRuleId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowRuleId = (System.Nullable<System.Guid>)value;
							break;
						case "DocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Nullable<System.Guid>)value;
							break;
						case "PostScanDocumentId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PostScanDocumentId = (System.Nullable<System.Guid>)value;
							break;
						case "ModifiedUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (System.Nullable<System.DateTime>)value;
							break;
					}
				}
			}
			else
			{
				// Unknown property names are written straight into the row when its table has such
				// a column; otherwise they throw.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}


		/// <summary>
		/// Maps to WorkflowRuleCompletion.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when SetSystemGuid returns true.
				if (base.SetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.Id, value))
					OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Maps to WorkflowRuleCompletion.WorkflowRuleId
		/// </summary>
		virtual public System.Nullable<System.Guid> WorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.WorkflowRuleId, value))
				{
					// The cached WorkflowRule is cleared so it is not read against the new key;
					// both names raise notifications.
					this._UpToWorkflowRuleByWorkflowRuleId = null;
					OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
					OnPropertyChanged("WorkflowRuleId");
				}
			}
		}
		
		/// <summary>
		/// Maps to WorkflowRuleCompletion.DocumentId
		/// </summary>
		virtual public System.Nullable<System.Guid> DocumentId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.DocumentId, value))
				{
					// The cached Document is dropped whenever DocumentId is set.
					this._UpToDocumentByDocumentId = null;
					OnPropertyChanged("UpToDocumentByDocumentId");
					OnPropertyChanged("DocumentId");
				}
			}
		}
		
		/// <summary>
		/// Maps to WorkflowRuleCompletion.PostScanDocumentId
		/// </summary>
		virtual public System.Nullable<System.Guid> PostScanDocumentId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleCompletionMetadata.ColumnNames.PostScanDocumentId, value))
				{
					// The cached PostScanDocument is dropped whenever PostScanDocumentId is set.
					this._UpToPostScanDocumentByPostScanDocumentId = null;
					OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
					OnPropertyChanged("PostScanDocumentId");
				}
			}
		}
		
		/// <summary>
		/// Maps to WorkflowRuleCompletion.ModifiedUtc
		/// </summary>
		virtual public System.Nullable<System.DateTime> ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				// ModifiedUtc has no related object, so only its own change is announced.
				if (base.SetSystemDateTime(WorkflowRuleCompletionMetadata.ColumnNames.ModifiedUtc, value))
					OnPropertyChanged("ModifiedUtc");
			}
		}
		
		/// <summary>
		/// Related objects cached for the three foreign keys; each key's setter resets its own one
		/// to null.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Document _UpToDocumentByDocumentId;
		[CLSCompliant(false)]
		internal protected PostScanDocument _UpToPostScanDocumentByPostScanDocumentId;
		[CLSCompliant(false)]
		internal protected WorkflowRule _UpToWorkflowRuleByWorkflowRuleId;
		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Built lazily. The field is marked NonSerialized, so after deserialization it
				// starts as null and is rebuilt here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion
		
    	[System.NonSerialized]
    	private esStrings esstrings = null;
		#region Query Logic

		protected void InitQuery(esWorkflowRuleCompletionQuery query)
		{
			// Ties the query's results to this entity and makes it run on this entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}			
	
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is filled before the check, so a multi-row result is loaded and then
			// throws. Zero rows give false from PopulateEntity.
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowRuleCompletion can only hold one record of data");
			}

			return dataFound;
		}
		#endregion


		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esWorkflowRuleCompletion entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// A null value reads as an empty string, which the setter turns back into
					// null.
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// Malformed Guid text throws FormatException before the entity is touched.
						System.Nullable<System.Guid> data = new System.Nullable<System.Guid>(new System.Guid(value));
						entity.Id = data;
					}
				}
			}
				
			public System.String WorkflowRuleId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.WorkflowRuleId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.WorkflowRuleId = null;
					else
					{
						System.Nullable<System.Guid> data = new System.Nullable<System.Guid>(new System.Guid(value));
						entity.WorkflowRuleId = data;
					}
				}
			}
				
			public System.String DocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocumentId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.DocumentId = null;
					else
					{
						System.Nullable<System.Guid> data = new System.Nullable<System.Guid>(new System.Guid(value));
						entity.DocumentId = data;
					}
				}
			}
				
			public System.String PostScanDocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.PostScanDocumentId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.PostScanDocumentId = null;
					else
					{
						System.Nullable<System.Guid> data = new System.Nullable<System.Guid>(new System.Guid(value));
						entity.PostScanDocumentId = data;
					}
				}
			}
				
			public System.String ModifiedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ModifiedUtc;
					// Convert.ToString formats the date with the current culture, so this text and
					// the parse in the setter agree only under the same culture.
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ModifiedUtc = null;
					else
					{
						// Convert.ToDateTime parses with the current culture and throws
						// FormatException for text it cannot read.
						System.Nullable<System.DateTime> data = new System.Nullable<System.DateTime>(System.Convert.ToDateTime(value));
						entity.ModifiedUtc = data;
					}
				}
			}
			

			private esWorkflowRuleCompletion entity;
		}
	}
}
