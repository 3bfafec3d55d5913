/*
 * Maps one row of the WorkflowActionGroup table onto nullable Guid properties Id, WorkflowActionId
 * and GroupId, and raises PropertyChanged when a value changes. Loading by key takes one of two
 * paths. One builds a dynamic query, which a subclass supplies through GetDynamicQuery and wires
 * with InitQuery so the result table comes back through OnQueryLoaded. The other calls the
 * connection's stored procedure. SetProperty and SetProperties accept loosely typed values and
 * send strings through the nested esStrings wrapper, which parses and formats the Guids. Changing
 * either foreign key clears the matching held related object.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowActionGroup' table
	/// </summary>
	
	[Serializable]
	public abstract class esWorkflowActionGroup : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Held related Group; the GroupId setter sets it to null whenever that key changes.
		/// </summary>
		[CLSCompliant(false)]		
		protected internal Group _UpToGroupByGroupId;
		/// <summary>
		/// Held related WorkflowAction; the WorkflowActionId setter sets it to null whenever that
		/// key changes.
		/// </summary>
		[CLSCompliant(false)]		
		protected internal WorkflowAction _UpToWorkflowActionByWorkflowActionId;
		
		#region Custom Members
		
		#endregion
		
		/// <summary>
		/// Returns null here, but LoadByPrimaryKeyDynamic calls Where on the result, so the dynamic
		/// path needs a subclass override that returns a query.
		/// </summary>
		protected virtual esWorkflowActionGroupQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esWorkflowActionGroup()
		{
		}
		
		public esWorkflowActionGroup(DataRow row) : base(row)
		{
		}

		#region LoadByPrimaryKey
		
		/// <summary>
		/// Chooses the path from the connection's SqlAccessType: DynamicSQL builds a query, and any
		/// other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Works like the other overload, except that the caller picks the access type instead of
		/// the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            esWorkflowActionGroupQuery query = this.GetDynamicQuery();
            // Filters on the Id column; OnQueryLoaded then fills this entity and throws if more
            // than one row matches.
            query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The name "Id" must match the parameter name of the stored procedure behind
			// spLoadByPrimaryKey.
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion


		#region SetProperty - Internal Use Only e.g. Used by Xml WebServices
		
		/// <summary>
		/// Applies the keys one at a time, so an unknown key throws midway and leaves the earlier
		/// keys already set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
				this.SetProperty(propertyName, values[propertyName]);
		}

		public override void SetProperty(string name, object value)
		{
			// Adds a row first, so a new entity can take values without a prior load.
			if (this.Row == null) this.AddNew();
		
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
		    
			if (col != null)
			{
				// Null also takes the string path, so null or "" clears the column through the
				// esStrings setter; for example, "GroupId" with "" makes GroupId null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
		
							case "Id":
							this.str.Id = (string)value;
							break;
		
							case "WorkflowActionId":
							this.str.WorkflowActionId = (string)value;
							break;
		
							case "GroupId":
							this.str.GroupId = (string)value;
							break;
		
						default:
							break;
					}				
				}
				else
				{
					// Non-string values are assigned only when their runtime type is exactly
					// System.Guid; any other type, such as an int, is ignored without error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

						case "WorkflowActionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowActionId = (System.Guid?)value;
							break;

						case "GroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Guid?)value;
							break;
					
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A name that is not a mapped property but is a column of the row's table is
				// written straight to the row, with no conversion and no change event.
				this.Row[name] = value;
			}
			else
			{
				// Reached only when the name is neither a mapped property nor a column in the
				// row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		

		#region Properties	
	
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowActionGroupMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Listeners are notified only when SetSystemGuid returns true.
				if(base.SetSystemGuid(WorkflowActionGroupMetadata.ColumnNames.Id, value))
				{
					if ( this.PropertyChanged != null )
					{
						this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( WorkflowActionGroupMetadata.PropertyNames.Id) );
					}
				}
			}
		}
		
		public virtual System.Guid? WorkflowActionId
		{
			get
			{
				return base.GetSystemGuid(WorkflowActionGroupMetadata.ColumnNames.WorkflowActionId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowActionGroupMetadata.ColumnNames.WorkflowActionId, value))
				{
					// Drops the held WorkflowAction and announces the related-object property
					// before the key property itself.
					this._UpToWorkflowActionByWorkflowActionId = null;
					this.OnPropertyChanged("UpToWorkflowActionByWorkflowActionId");
					if ( this.PropertyChanged != null )
					{
						this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( WorkflowActionGroupMetadata.PropertyNames.WorkflowActionId) );
					}
				}
			}
		}
		
		public virtual System.Guid? GroupId
		{
			get
			{
				return base.GetSystemGuid(WorkflowActionGroupMetadata.ColumnNames.GroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowActionGroupMetadata.ColumnNames.GroupId, value))
				{
					// Drops the held Group and announces the related-object property first, as
					// WorkflowActionId does.
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					if ( this.PropertyChanged != null )
					{
						this.PropertyChanged( this, new System.ComponentModel.PropertyChangedEventArgs( WorkflowActionGroupMetadata.PropertyNames.GroupId) );
					}
				}
			}
		}
		
		#endregion
		
		#region String Properties
		#region esStrings
		
		/// <summary>
		/// Built on first access; its field is NonSerialized, so a deserialized entity builds a new
		/// wrapper on next use.
		/// </summary>
		[Browsable(false)]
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
		/// Text view of the three Guid columns. A null reads as an empty string. Writing null or ""
		/// stores null, and any other text goes to the Guid constructor, which throws
		/// FormatException if it cannot parse it.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esWorkflowActionGroup entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on the boxed Guid gives the standard hyphenated
					// 36-character form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}
			
			public System.String WorkflowActionId
			{
				get
				{
					System.Guid? data = entity.WorkflowActionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.WorkflowActionId = null;
					else
					{
						entity.WorkflowActionId = new System.Guid(value);
					}
				}
			}
			
			public System.String GroupId
			{
				get
				{
					System.Guid? data = entity.GroupId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GroupId = null;
					else
					{
						entity.GroupId = new System.Guid(value);
					}
				}
			}
			
			private esWorkflowActionGroup entity;
		}
		#endregion
	
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		protected void InitQuery(esWorkflowActionGroupQuery query)
		{
			// Sends the query's result table to OnQueryLoaded and gives the query this entity's
			// connection, so the load runs against the same database.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Rows are copied in before the count check, so a query matching two rows throws after
			// populating; a query matching no rows does not throw.
			bool retVal =  this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowActionGroup can only hold one record of data");
			}
			return retVal;
		}	
	}
}
