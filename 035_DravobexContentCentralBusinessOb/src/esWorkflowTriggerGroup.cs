using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract entity for one link between a workflow trigger and a user group, holding Id,
	/// WorkflowTriggerId and GroupId. The related Group and WorkflowTrigger objects are cached in
	/// the fields below and dropped when their key changes.
	/// </summary>
	[Serializable]
	abstract public class esWorkflowTriggerGroup : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        #region Related Entities
		[CLSCompliant(false)]
		protected internal Group _UpToGroupByGroupId;
		[CLSCompliant(false)]
		protected internal WorkflowTrigger _UpToWorkflowTriggerByWorkflowTriggerId;
		#endregion

		public esWorkflowTriggerGroup()
		{
		}

		public esWorkflowTriggerGroup(DataRow row)
			: base(row)
		{
		}
		
        #region Override Save/Load To Handle Custom Properties
		/// <summary>
        /// Loads an entity by primary key
        /// </summary>
        /// <remarks>Uses a dynamic query when the connection is set to
        /// dynamic SQL, otherwise the stored procedure.
        /// </remarks>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			// The access type is read from the entity's current connection on every call.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
        /// Loads an entity by primary key
        /// </summary>
        /// <remarks>Uses a dynamic query when the given access type is
        /// dynamic SQL, otherwise the stored procedure.
        /// </remarks>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

        /// <summary>
		/// Loads an entity by primary key
		/// </summary>
        /// <returns>
        /// True if the entity is loaded successfully, false if not.
        /// </returns>
        private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
            // GetDynamicQuery returns null in this class, so the dynamic path needs a derived
            // class that overrides it. Without the override, the Where call throws
            // NullReferenceException.
            esWorkflowTriggerGroupQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
		}
		
		/// <summary>
		/// Loads an entity by primary key
		/// </summary>
		/// <remarks>
        /// Loads the entity via the stored procedure for loading by primary key.
		/// </remarks>
        /// <returns>
        /// True if the entity is loaded successfully, false if not.
        /// </returns>
        private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
            esParameters parms = new esParameters();
			parms.Add("Id", id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region InputValueChanged Events
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Entries are applied in the dictionary's enumeration order. An unknown name throws
		/// partway through, and values set before it stay set.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Setting a value on an empty entity first creates a new row to hold it.
			if (this.Row == null)
				this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// null and strings go through str, which parses the text as a Guid. null or ""
				// clears the value, and other text that is not a Guid throws FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed string properties
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "WorkflowTriggerId": this.str.WorkflowTriggerId = (string)value; break;
						case "GroupId": this.str.GroupId = (string)value; break;
					}
				}
				else
				{
					// Non-string values are assigned only when boxed as a Guid. Values of any
					// other type are ignored without an error.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;

						case "WorkflowTriggerId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkflowTriggerId = (System.Nullable<System.Guid>)value;
							break;

						case "GroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Nullable<System.Guid>)value;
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
				// A name found in neither place throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion

        #region Dynamic Query Methods to Override
		/// <summary>
		/// Returns an Instance of WorkflowTriggerGroupQuery
		/// </summary>
		/// <remarks> 
        /// Returns null here; derived classes supply the query.
        /// </remarks>
		protected virtual esWorkflowTriggerGroupQuery GetDynamicQuery()
		{
			// A derived class must override this for the dynamic load path to work.
			return null;
		}
		#endregion

        #region Dynamic Loader
        /// <summary>
        /// Used internally by the entity's hierarchical properties.
        /// </summary> 
        protected void InitQuery(esWorkflowTriggerGroupQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

        /// <summary>
        /// Used internally.
        /// </summary> 
        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity runs before the count check, so it has already run by the time the
			// exception is thrown.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				// A primary-key load must match at most one row. Two or more rows are treated as
				// an error.
				throw new Exception("esWorkflowTriggerGroup can only hold one record of data");
			}
			return val;
		}
		
		#endregion
		
		#region EntityProperties
		#region Id
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// The change event fires only when SetSystemGuid reports a change. Assigning the
				// current value raises nothing.
				if(base.SetSystemGuid("Id", value))
					this.OnPropertyChanged("Id");
			}
		}
		#endregion
		
		#region WorkflowTriggerId
		public virtual System.Nullable<System.Guid> WorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid("WorkflowTriggerId");
			}
			
			set
			{
				if(base.SetSystemGuid("WorkflowTriggerId", value))
				{
					// The cached WorkflowTrigger belongs to the old key, so it is dropped.
					// Listeners hear about the navigation property before the key itself.
					this._UpToWorkflowTriggerByWorkflowTriggerId = null;
					this.OnPropertyChanged("UpToWorkflowTriggerByWorkflowTriggerId");
					this.OnPropertyChanged("WorkflowTriggerId");
				}
			}
		}
		#endregion
		
		#region GroupId
		public virtual System.Nullable<System.Guid> GroupId
		{
			get
			{
				return base.GetSystemGuid("GroupId");
			}
			
			set
			{
				if(base.SetSystemGuid("GroupId", value))
				{
					// As with WorkflowTriggerId, the cached Group is cleared whenever GroupId
					// changes.
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					this.OnPropertyChanged("GroupId");
				}
			}
		}
		#endregion
		
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created on first use. esstrings is not serialized, so after deserialization it
				// is null and is rebuilt here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion

		#region String Properties

        /// <summary>
        /// Added to easily set the primitive properties from strings. For
        /// string Types you can just set the property directly and the
        /// generated code will just assign the strings.
        /// However the generated code has to convert other Types, such as
        /// int, double, datetime, etc from strings. This esStrings class
        /// always assigns the SET value parameter to a string, and
        /// the GET accessor always returns a string.
        /// This esString class can be accessed via the str property. 
        /// 
        /// <code>
        /// SomeEntity.str.SomeProperty
        /// </code>
        /// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esWorkflowTriggerGroup entity)
			{
				this.entity = entity;
			}

            /// <summary>
            /// Gets or sets a string representing the value of the Id property. 
            /// Will do a conversion.
            /// </summary>
            /// <returns>An empty string ("") will be returned if the property value is null.</returns>
            /// <exception cref="FormatException">
            /// Thrown on set when the value is not a valid Guid.
            /// </exception>
            public string Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					// Guid.ToString() gives the 36-character hyphenated form, which new
					// Guid(string) parses back to the same value.
					return (data == null) ? String.Empty : ((System.Nullable<System.Guid>)data).ToString();
				}
				
				set
    			{
					// Whitespace such as " " passes this check and reaches new Guid, which throws
					// FormatException.
					if (String.IsNullOrEmpty(value))
					{
						entity.Id = null;
					}
					else
					{
						entity.Id = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}
			}
			
            /// <summary>
            /// Gets or sets a string representing the value of the WorkflowTriggerId property. 
            /// Will do a conversion.
            /// </summary>
            /// <returns>An empty string ("") will be returned if the property value is null.</returns>
            /// <exception cref="FormatException">
            /// Thrown on set when the value is not a valid Guid.
            /// </exception>
            public string WorkflowTriggerId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.WorkflowTriggerId;
					return (data == null) ? String.Empty : ((System.Nullable<System.Guid>)data).ToString();
				}
				
				set
    			{
					if (String.IsNullOrEmpty(value))
					{
						entity.WorkflowTriggerId = null;
					}
					else
					{
						entity.WorkflowTriggerId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}
			}
			
            /// <summary>
            /// Gets or sets a string representing the value of the GroupId property. 
            /// Will do a conversion.
            /// </summary>
            /// <returns>An empty string ("") will be returned if the property value is null.</returns>
            /// <exception cref="FormatException">
            /// Thrown on set when the value is not a valid Guid.
            /// </exception>
            public string GroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.GroupId;
					return (data == null) ? String.Empty : ((System.Nullable<System.Guid>)data).ToString();
				}
				
				set
    			{
					if (String.IsNullOrEmpty(value))
					{
						entity.GroupId = null;
					}
					else
					{
						entity.GroupId = new System.Nullable<System.Guid>(new System.Guid(value));
					}
				}
			}
			
			private esWorkflowTriggerGroup entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
