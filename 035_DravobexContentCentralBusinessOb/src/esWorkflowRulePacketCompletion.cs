/*
 * Base entity for one WorkflowRulePacketCompletion row, with typed nullable properties over five
 * columns whose names come from WorkflowRulePacketCompletionMetadata. It loads a row by Id either
 * through a dynamic query supplied by a derived class or through the stored procedure named in the
 * entity's metadata. InitQuery and OnQueryLoaded feed such a query's results back into this
 * entity. Property setters write through esEntity's typed setters and raise PropertyChanged only
 * when those report a change. The nested esStrings class exposes the same columns as strings, and
 * SetProperty uses it for string and null input.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRulePacketCompletion : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so a derived class must override it before the dynamic-SQL load path
		/// is used, because LoadByPrimaryKeyDynamic calls Where on the result.
		/// </summary>
		virtual protected esWorkflowRulePacketCompletionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esWorkflowRulePacketCompletion()
		{
		}

		public esWorkflowRulePacketCompletion(DataRow row)	: base(row)
		{
		}

		/// <summary>
		/// The connection chooses the load path: DynamicSQL builds a query, and every other access
		/// type calls the stored procedure.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same as the overload above, except the caller chooses the access type instead of the
		/// connection.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esWorkflowRulePacketCompletionQuery query = this.GetDynamicQuery();
			// The filter is on Id alone, so at most one row can match a primary key.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the stored procedure's parameter.
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Handlers are excluded from serialization, so a deserialized entity starts with no
		/// subscribers. The explicit add and remove accessors give the event this backing field.
		/// </summary>
		[NonSerialized]		
		private PropertyChangedEventHandler propertyChanged;
		
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { this.propertyChanged += value; }
			remove { this.propertyChanged -= value; }
		}

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.propertyChanged != null)
			{
				this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion

		#region SetProperties

		public override void SetProperties(IDictionary values)
		{
			// Every key must be a string, or the foreach cast throws InvalidCastException. Values
			// are applied one at a time, so an exception partway through leaves the earlier values
			// set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

        public override void SetProperty( string name, object value)
        {
            // Creates a row first, so a fresh entity can take values without a prior AddNew call.
            if (base.Row == null) this.AddNew();
            
			esColumnMetadata colMeta = this.Meta.Columns.FindByPropertyName(name);
			if (colMeta != null) 
			{
				// Null and string values go through str, which parses the text. For example, "" or
				// null clears the column, and a malformed Guid string throws FormatException from
				// the Guid constructor.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "WorkflowRuleId": this.str.WorkflowRuleId = (string)value; break;
						case "PacketTemplateId": this.str.PacketTemplateId = (string)value; break;
						case "PacketTemplateKeyFieldValue": this.str.PacketTemplateKeyFieldValue = (string)value; break;
						case "ModifiedUtc": this.str.ModifiedUtc = (string)value; break;
					}
				}
				else
				{
					// A typed value is applied only when its runtime type matches the column
					// exactly. An int passed for Id, or a non-string value for a name with no case
					// here, falls through and changes nothing.
					switch (name)
					{				
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "WorkflowRuleId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowRuleId = (System.Guid?)value;
							break;
						case "PacketTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						case "ModifiedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ModifiedUtc = (System.DateTime?)value;
							break;
					}
				}
			}
			else if (base.Row.Table.Columns.Contains(name))
			{
				base.Row[name] = value;
			}
			else
			{
				// A name found in neither the metadata nor the row's table is an error.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion

		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowRulePacketCompletionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(WorkflowRulePacketCompletionMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(WorkflowRulePacketCompletionMetadata.PropertyNames.Id);
				}
			}
		}		
		
		public virtual System.Guid? WorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRulePacketCompletionMetadata.ColumnNames.WorkflowRuleId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowRulePacketCompletionMetadata.ColumnNames.WorkflowRuleId, value))
				{
					// Clearing the cached WorkflowRule stops it from standing for a rule the new
					// key no longer names. Listeners are told about the navigation property before
					// the key itself.
					this._UpToWorkflowRuleByWorkflowRuleId = null;
					this.OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
					OnPropertyChanged(WorkflowRulePacketCompletionMetadata.PropertyNames.WorkflowRuleId);
				}
			}
		}
		
		/// <summary>
		/// Cache for the related WorkflowRule; it is cleared whenever WorkflowRuleId changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected WorkflowRule _UpToWorkflowRuleByWorkflowRuleId;

		public virtual System.Guid? PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateId, value))
				{
					// The same reset, for the cached PacketTemplate, when its key changes.
					this._UpToPacketTemplateByPacketTemplateId = null;
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
					OnPropertyChanged(WorkflowRulePacketCompletionMetadata.PropertyNames.PacketTemplateId);
				}
			}
		}
		
		[CLSCompliant(false)]
		internal protected PacketTemplate _UpToPacketTemplateByPacketTemplateId;

		public virtual System.String PacketTemplateKeyFieldValue
		{
			get
			{
				return base.GetSystemString(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowRulePacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue, value))
				{
					OnPropertyChanged(WorkflowRulePacketCompletionMetadata.PropertyNames.PacketTemplateKeyFieldValue);
				}
			}
		}		
		
		public virtual System.DateTime? ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(WorkflowRulePacketCompletionMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(WorkflowRulePacketCompletionMetadata.ColumnNames.ModifiedUtc, value))
				{
					OnPropertyChanged(WorkflowRulePacketCompletionMetadata.PropertyNames.ModifiedUtc);
				}
			}
		}		
		
	
		#region String Properties
		
		/// <summary>
		/// Created on first use and then kept. Its backing field is not serialized, so a
		/// deserialized entity builds a new one.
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
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esWorkflowRulePacketCompletion entity)
			{
				this.entity = entity;
			}
		
		
			/// <summary>
			/// A null column reads as an empty string, so through this view a null column and an
			/// empty value look the same.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.Id = null;
					}
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}
		
			public System.String WorkflowRuleId
			{
				get
				{
					System.Guid? data = entity.WorkflowRuleId;
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.WorkflowRuleId = null;
					}
					else
					{
						entity.WorkflowRuleId = new System.Guid(value);
					}
				}
			}
		
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.PacketTemplateId = null;
					}
					else
					{
						entity.PacketTemplateId = new System.Guid(value);
					}
				}
			}
		
			public System.String PacketTemplateKeyFieldValue
			{
				get
				{
					System.String data = entity.PacketTemplateKeyFieldValue;
					return data == null ? string.Empty : data;
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.PacketTemplateKeyFieldValue = null;
					}
					else
					{
						// Convert.ToString returns a string argument unchanged; only an empty
						// string is turned into null.
						entity.PacketTemplateKeyFieldValue = Convert.ToString(value);
					}
				}
			}
		
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					// DateTime text follows the current culture, both in ToString here and in
					// Convert.ToDateTime below. Text read under one culture may therefore fail to
					// parse under another.
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.ModifiedUtc = null;
					}
					else
					{
						entity.ModifiedUtc = Convert.ToDateTime(value);
					}
				}
			}
			
			private esWorkflowRulePacketCompletion entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;

		#region Query Hookup

        protected void InitQuery(esWorkflowRulePacketCompletionQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
        }
		
		/// <summary>
		/// Keeps the debugger from stepping into this callback.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The row-count check runs after population, so the entity already holds the loaded
			// data when a result with more than one row makes it throw.
			bool retVal = base.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowRulePacketCompletion can only hold one record of data");
			}
		
			return retVal;
		}
		#endregion
	}
}
