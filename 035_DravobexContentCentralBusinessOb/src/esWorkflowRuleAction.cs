/*
 * Wraps one WorkflowRuleAction row as an entity with nullable typed properties for its four
 * columns. Each property reads and writes the row through the base column getters and setters and
 * raises PropertyChanged only when a setter returns true. Loading by key goes either through a
 * dynamic query from GetDynamicQuery or through the stored procedure path; the connection's access
 * type or an explicit argument decides which. SetProperty and the nested esStrings class let
 * callers set values by name or as text, which is parsed into the column type. Query results
 * arrive through OnQueryLoaded, which rejects more than one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowRuleAction : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, so the dynamic load path works only when a derived class overrides
		/// this to return a query.
		/// </summary>
		virtual protected esWorkflowRuleActionQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esWorkflowRuleAction()
		{
		}
		
		public esWorkflowRuleAction(DataRow row)
			: base(row)
		{
		}
		
		/// <summary>
		/// Picks the load path from the connection setting; the overload below lets the caller pick
		/// it instead.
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
            esWorkflowRuleActionQuery query = this.GetDynamicQuery();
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
			// Calling this on an empty entity first adds a new row, so setting properties by name
			// can start a new record.
			if (this.Row == null)
				this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{			
				// Null also takes this branch and reaches the string setters, which store it as a
				// null column value. Text is parsed: "7" for ItemOrder goes through str.ItemOrder
				// and becomes 7.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "WorkflowRuleId": this.str.WorkflowRuleId = (string)value; break;
						case "WorkflowActionId": this.str.WorkflowActionId = (string)value; break;
						case "ItemOrder": this.str.ItemOrder = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type matches exactly.
					// For example, a long 7 for ItemOrder is an Int64, not an Int32, so nothing is
					// set and no error is raised.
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
						case "WorkflowActionId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowActionId = (System.Nullable<System.Guid>)value;
							break;
						case "ItemOrder":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Nullable<System.Int32>)value;
							break;
					}
				}
			}
			else
			{
				// A name that is not an entity property is still written when the row's table has
				// a column of that name; any other name throws.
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
		/// Maps to WorkflowRuleAction.Id
		/// </summary>
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleActionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true.
				if (base.SetSystemGuid(WorkflowRuleActionMetadata.ColumnNames.Id, value))
					OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Maps to WorkflowRuleAction.WorkflowRuleId
		/// </summary>
		virtual public System.Nullable<System.Guid> WorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleActionMetadata.ColumnNames.WorkflowRuleId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleActionMetadata.ColumnNames.WorkflowRuleId, value))
				{
					// Clearing the cached WorkflowRule stops it from still pointing at the old
					// key. Both the navigation property and the key raise notifications.
					this._UpToWorkflowRuleByWorkflowRuleId = null;
					OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
					OnPropertyChanged("WorkflowRuleId");
				}
			}
		}
		
		/// <summary>
		/// Maps to WorkflowRuleAction.WorkflowActionId
		/// </summary>
		virtual public System.Nullable<System.Guid> WorkflowActionId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleActionMetadata.ColumnNames.WorkflowActionId);
			}
			
			set
			{
				if (base.SetSystemGuid(WorkflowRuleActionMetadata.ColumnNames.WorkflowActionId, value))
				{
					// As with WorkflowRuleId, the cached WorkflowAction is dropped whenever the
					// key is set.
					this._UpToWorkflowActionByWorkflowActionId = null;
					OnPropertyChanged("UpToWorkflowActionByWorkflowActionId");
					OnPropertyChanged("WorkflowActionId");
				}
			}
		}
		
		/// <summary>
		/// This is the value of the item in the collection.  The administrator will use this
		///  to specify the order in which the actions are executed.
		/// </summary>
		virtual public System.Nullable<System.Int32> ItemOrder
		{
			get
			{
				return base.GetSystemInt32(WorkflowRuleActionMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if (base.SetSystemInt32(WorkflowRuleActionMetadata.ColumnNames.ItemOrder, value))
					OnPropertyChanged("ItemOrder");
			}
		}
		
		/// <summary>
		/// Cached related objects for the two foreign keys; the key setters reset them to null.
		/// </summary>
		[CLSCompliant(false)]
		internal protected WorkflowAction _UpToWorkflowActionByWorkflowActionId;
		[CLSCompliant(false)]
		internal protected WorkflowRule _UpToWorkflowRuleByWorkflowRuleId;
		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created on first use. The field is not serialized, so it is null after
				// deserialization, and this getter recreates it.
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

		protected void InitQuery(esWorkflowRuleActionQuery query)
		{
			// Sends the query's loaded table to OnQueryLoaded and gives the query this entity's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}			
	
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The table is copied in before the row count check, so a result with two or more rows
			// still fills the entity and then throws.
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowRuleAction can only hold one record of data");
			}

			return dataFound;
		}
		#endregion


		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esWorkflowRuleAction entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Null reads back as an empty string, matching the setter, which turns null or
					// empty text into null.
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						// new Guid throws FormatException for text that is not a valid Guid, and
						// the column keeps its old value.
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
				
			public System.String WorkflowActionId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.WorkflowActionId;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.WorkflowActionId = null;
					else
					{
						System.Nullable<System.Guid> data = new System.Nullable<System.Guid>(new System.Guid(value));
						entity.WorkflowActionId = data;
					}
				}
			}
				
			public System.String ItemOrder
			{
				get
				{
					System.Nullable<System.Int32> data = entity.ItemOrder;
					return (data == null) ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
					{
						// Convert.ToInt32 throws FormatException for non-numeric text and
						// OverflowException outside the Int32 range, for example for "3000000000".
						System.Nullable<System.Int32> data = new System.Nullable<System.Int32>(System.Convert.ToInt32(value));
						entity.ItemOrder = data;
					}
				}
			}
			

			private esWorkflowRuleAction entity;
		}
	}
}
