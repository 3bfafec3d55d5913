/*
 * Base entity for one WorkflowRuleTrigger row, made of three Guid columns, two of which refer to a
 * WorkflowRule and a WorkflowTrigger. Loading by Id goes through either a dynamic query from a
 * derived class's GetDynamicQuery or the metadata's load-by-primary-key procedure. The
 * connection's access type chooses between them unless the caller names one. SetProperty sends
 * null and text through the esStrings view and typed Guid values straight to the properties. Those
 * property setters raise PropertyChanged and, for the two foreign keys, drop the cached related
 * object.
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
	abstract public class esWorkflowRuleTrigger : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null unless a derived class overrides it; the dynamic load path needs a real
		/// query from here.
		/// </summary>
		virtual protected esWorkflowRuleTriggerQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esWorkflowRuleTrigger()
		{
		}

		public esWorkflowRuleTrigger(DataRow row)	: base(row)
		{
		}

		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			// Any access type other than DynamicSQL goes to the stored procedure.
			if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esWorkflowRuleTriggerQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// The procedure name comes from the entity's metadata; its single parameter is named
			// "Id".
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Not serialized, so subscribers are lost when the entity is copied through serialization.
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
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

        public override void SetProperty( string name, object value)
        {
            // Makes sure a row exists before any value is written.
            if (base.Row == null) this.AddNew();
            
			esColumnMetadata colMeta = this.Meta.Columns.FindByPropertyName(name);
			if (colMeta != null) 
			{
				// The str setters parse text input: "" clears the column, and text that is not a
				// Guid throws FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "WorkflowRuleId": this.str.WorkflowRuleId = (string)value; break;
						case "WorkflowTriggerId": this.str.WorkflowTriggerId = (string)value; break;
					}
				}
				else
				{
					// A non-string value is set only if it is exactly a Guid; anything else, such
					// as a boxed int, is skipped without an error.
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
						case "WorkflowTriggerId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowTriggerId = (System.Guid?)value;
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
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion

		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleTriggerMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowRuleTriggerMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged(WorkflowRuleTriggerMetadata.PropertyNames.Id);
				}
			}
		}		
		
		public virtual System.Guid? WorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowRuleTriggerMetadata.ColumnNames.WorkflowRuleId, value))
				{
					// The cached WorkflowRule is dropped, and listeners are told about the
					// navigation property as well as the key.
					this._UpToWorkflowRuleByWorkflowRuleId = null;
					this.OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
					OnPropertyChanged(WorkflowRuleTriggerMetadata.PropertyNames.WorkflowRuleId);
				}
			}
		}
		
		[CLSCompliant(false)]
		internal protected WorkflowRule _UpToWorkflowRuleByWorkflowRuleId;

		public virtual System.Guid? WorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid(WorkflowRuleTriggerMetadata.ColumnNames.WorkflowTriggerId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowRuleTriggerMetadata.ColumnNames.WorkflowTriggerId, value))
				{
					// The same reset, for the cached WorkflowTrigger, when its key changes.
					this._UpToWorkflowTriggerByWorkflowTriggerId = null;
					this.OnPropertyChanged("UpToWorkflowTriggerByWorkflowTriggerId");
					OnPropertyChanged(WorkflowRuleTriggerMetadata.PropertyNames.WorkflowTriggerId);
				}
			}
		}
		
		[CLSCompliant(false)]
		internal protected WorkflowTrigger _UpToWorkflowTriggerByWorkflowTriggerId;

	
		#region String Properties
		
		[BrowsableAttribute( false )]
		public esStrings str
		{
			// Built on first use and kept for this entity; it is rebuilt after deserialization
			// because its field is not serialized.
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
			public esStrings(esWorkflowRuleTrigger entity)
			{
				this.entity = entity;
			}
		
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Guid reads as an empty string; otherwise Guid.ToString gives the
					// 36-character hyphenated form.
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
		
			public System.String WorkflowTriggerId
			{
				get
				{
					System.Guid? data = entity.WorkflowTriggerId;
					return data == null ? string.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value.Length == 0)
					{
						entity.WorkflowTriggerId = null;
					}
					else
					{
						entity.WorkflowTriggerId = new System.Guid(value);
					}
				}
			}
			
			private esWorkflowRuleTrigger entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;

		#region Query Hookup

        protected void InitQuery(esWorkflowRuleTriggerQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
        }
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Populates first, then rejects a result with more than one row, since this entity
			// holds a single record.
			bool retVal = base.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowRuleTrigger can only hold one record of data");
			}
		
			return retVal;
		}
		#endregion
	}
}
