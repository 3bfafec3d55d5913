/*
 * Represents one ApprovalProcessGroup row held in a DataRow, with nullable typed properties that
 * read and write its columns through the esEntity base getters and setters. Each setter raises
 * PropertyChanged only when the base setter returns true. For a foreign-key column, the setter
 * first clears that key's cached related object and also announces the matching UpTo property.
 * Loading by primary key goes one of two ways: a dynamic query from GetDynamicQuery, whose load
 * callback InitQuery wires to OnQueryLoaded, or the stored procedure named by
 * es.spLoadByPrimaryKey. SetProperty, SetProperties and the nested esStrings class let callers set
 * columns by name, from strings or boxed values.
 */
using System;
using System.Collections;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.ComponentModel;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Holds at most one record, because OnQueryLoaded throws once a load leaves more than one row.
	/// The six UpTo fields cache related objects for the foreign-key columns.
	/// </summary>
	[Serializable]
	public abstract class esApprovalProcessGroup : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
	{
        /// <summary>
        /// Cached DocType for DocTypeId. The DocTypeId setter resets it to null whenever that
        /// column actually changes.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal DocType _UpToDocTypeByDocTypeId;
        /// <summary>
        /// Cached WorkflowAction for AutoStartWorkflowActionId, reset to null when that key
        /// changes.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal WorkflowAction _UpToWorkflowActionByAutoStartWorkflowActionId;
        /// <summary>
        /// Cached WorkflowRule for AutoStartWorkflowRuleId, reset to null when that key changes.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal WorkflowRule _UpToWorkflowRuleByAutoStartWorkflowRuleId;
        /// <summary>
        /// The three WorkflowTrigger caches share a type but each follows its own key column:
        /// arrival, capture and update. Changing one key clears only its own field.
        /// </summary>
        [System.CLSCompliant(false)]
        protected internal WorkflowTrigger _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId;
        [System.CLSCompliant(false)]
        protected internal WorkflowTrigger _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId;
        [System.CLSCompliant(false)]
        protected internal WorkflowTrigger _UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId;
	
		/// <summary>
		/// Returns null at this level. LoadByPrimaryKeyDynamic calls Where and Load on whatever
		/// this returns, so the query object comes from a derived class override.
		/// </summary>
		protected virtual esApprovalProcessGroupQuery GetDynamicQuery()
		{
			return null;
		}

		public esApprovalProcessGroup()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base constructor, so the properties read and write
		/// that row.
		/// </summary>
		public esApprovalProcessGroup(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType. DynamicSQL builds a query;
		/// every other value uses the stored procedure. The result is whatever the chosen path
		/// returns.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Works like the overload above, except the caller's access type replaces the connection
		/// setting for this call only.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

        private bool LoadByPrimaryKeyDynamic(System.Guid id)
        {
            // When this query was prepared with InitQuery, its Load hands the result table to
            // OnQueryLoaded, which fills this entity and rejects more than one row.
            esApprovalProcessGroupQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
        }

		/// <summary>
		/// Sends the key as a parameter named Id to the procedure whose name is held in
		/// es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. Otherwise each handler receives this entity
        /// and the given property name.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
		
		/// <summary>
		/// Applies the keys one at a time through SetProperty. A non-string key makes the foreach
		/// cast throw, and an unknown name throws from SetProperty. In both cases the keys handled
		/// before it stay applied.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys) 
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}		

		/// <summary>
		/// Sets one column by property name. A null or string value goes through esStrings, which
		/// parses it into the column's type. Any other value is assigned only when its runtime type
		/// name matches the column's type exactly. Names without column metadata fall back to a raw
		/// column of the row's table, and anything else throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Without a row, the typed setters have nothing to write to, and the this.Row.Table
			// fallback below would fail.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null) 
			{
				// Example: SetProperty("AssignToDocument", "true") takes this branch, and
				// str.AssignToDocument converts the text with Convert.ToBoolean. An empty string
				// stores null instead.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;							
						case "DocTypeId": this.str.DocTypeId = (string)value; break;							
						case "Name": this.str.Name = (string)value; break;							
						case "Description": this.str.Description = (string)value; break;							
						case "AssignToDocument": this.str.AssignToDocument = (string)value; break;							
						case "RequireAssignment": this.str.RequireAssignment = (string)value; break;							
						case "EnableAutoStartOnCapture": this.str.EnableAutoStartOnCapture = (string)value; break;							
						case "EnableAutoStartOnUpdate": this.str.EnableAutoStartOnUpdate = (string)value; break;							
						case "HideAfterRelatedAssignment": this.str.HideAfterRelatedAssignment = (string)value; break;							
						case "AutoStartCaptureWorkflowTriggerId": this.str.AutoStartCaptureWorkflowTriggerId = (string)value; break;							
						case "AutoStartArrivalWorkflowTriggerId": this.str.AutoStartArrivalWorkflowTriggerId = (string)value; break;							
						case "AutoStartUpdateWorkflowTriggerId": this.str.AutoStartUpdateWorkflowTriggerId = (string)value; break;							
						case "AutoStartWorkflowActionId": this.str.AutoStartWorkflowActionId = (string)value; break;							
						case "AutoStartWorkflowRuleId": this.str.AutoStartWorkflowRuleId = (string)value; break;
					}
				}
				else
				{
					// Name and Description have no case here, so a non-string value for either
					// falls to default and leaves the column unchanged.
					switch (name)
					{
						case "Id":
							
							// The check compares the full type name. A boxed Guid is stored, but
							// any other type, such as a byte array, is skipped without error.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "DocTypeId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeId = (System.Guid?)value;
							break;
						
						case "AssignToDocument":
							
							// Example: a boxed true is stored. A boxed 1 has the type
							// System.Int32, fails the check, and the column keeps its old value.
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.AssignToDocument = (System.Boolean?)value;
							break;
						
						case "RequireAssignment":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.RequireAssignment = (System.Boolean?)value;
							break;
						
						case "EnableAutoStartOnCapture":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.EnableAutoStartOnCapture = (System.Boolean?)value;
							break;
						
						case "EnableAutoStartOnUpdate":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.EnableAutoStartOnUpdate = (System.Boolean?)value;
							break;
						
						case "HideAfterRelatedAssignment":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.HideAfterRelatedAssignment = (System.Boolean?)value;
							break;
						
						// The remaining Guid keys follow the same pattern. Their property setters,
						// not this switch, clear the related cached object.
						case "AutoStartCaptureWorkflowTriggerId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartCaptureWorkflowTriggerId = (System.Guid?)value;
							break;
						
						case "AutoStartArrivalWorkflowTriggerId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartArrivalWorkflowTriggerId = (System.Guid?)value;
							break;
						
						case "AutoStartUpdateWorkflowTriggerId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartUpdateWorkflowTriggerId = (System.Guid?)value;
							break;
						
						case "AutoStartWorkflowActionId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartWorkflowActionId = (System.Guid?)value;
							break;
						
						case "AutoStartWorkflowRuleId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.AutoStartWorkflowRuleId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns that exist in the DataTable but have no metadata entry get the value as
				// given, with no type check and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// A plain Exception naming the missing property. Callers cannot tell it apart by
				// exception type.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		/// <summary>
		/// Maps to ApprovalProcessGroup.Id.
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Raises PropertyChanged only when the base setter returns true.
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.Id);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.DocTypeId.
		/// </summary>
		virtual public System.Guid? DocTypeId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.DocTypeId);
			}
			
			set
			{
				// Everything in this block runs only when the base setter returns true.
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.DocTypeId, value))
				{
                    // The old DocType is dropped before any event fires, so listeners notified
                    // below find no object cached for the previous key.
                    this._UpToDocTypeByDocTypeId = null;
                    // Two notifications go out, first for the related-object property and then for
                    // the key itself.
                    this.OnPropertyChanged("UpToDocTypeByDocTypeId");
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.DocTypeId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.Name.
		/// </summary>
		virtual public System.String Name
		{
			get
			{
				return base.GetSystemString(ApprovalProcessGroupMetadata.ColumnNames.Name);
			}
			
			set
			{
				// Stores the string as given. Only esStrings.Name turns an empty string into null
				// before it reaches here.
				if(base.SetSystemString(ApprovalProcessGroupMetadata.ColumnNames.Name, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.Name);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.Description.
		/// </summary>
		virtual public System.String Description
		{
			get
			{
				return base.GetSystemString(ApprovalProcessGroupMetadata.ColumnNames.Description);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessGroupMetadata.ColumnNames.Description, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.Description);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.AssignToDocument.
		/// </summary>
		virtual public System.Boolean? AssignToDocument
		{
			get
			{
				return base.GetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.AssignToDocument);
			}
			
			set
			{
				// Null is accepted, so the column can hold no value as well as true or false.
				if(base.SetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.AssignToDocument, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.AssignToDocument);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.RequireAssignment.
		/// </summary>
		virtual public System.Boolean? RequireAssignment
		{
			get
			{
				return base.GetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.RequireAssignment);
			}
			
			set
			{
				if(base.SetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.RequireAssignment, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.RequireAssignment);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.EnableAutoStartOnCapture.
		/// </summary>
		virtual public System.Boolean? EnableAutoStartOnCapture
		{
			get
			{
				return base.GetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.EnableAutoStartOnCapture);
			}
			
			set
			{
				if(base.SetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.EnableAutoStartOnCapture, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.EnableAutoStartOnCapture);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.EnableAutoStartOnUpdate.
		/// </summary>
		virtual public System.Boolean? EnableAutoStartOnUpdate
		{
			get
			{
				return base.GetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.EnableAutoStartOnUpdate);
			}
			
			set
			{
				if(base.SetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.EnableAutoStartOnUpdate, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.EnableAutoStartOnUpdate);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.HideAfterRelatedAssignment.
		/// </summary>
		virtual public System.Boolean? HideAfterRelatedAssignment
		{
			get
			{
				return base.GetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.HideAfterRelatedAssignment);
			}
			
			set
			{
				if(base.SetSystemBoolean(ApprovalProcessGroupMetadata.ColumnNames.HideAfterRelatedAssignment, value))
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.HideAfterRelatedAssignment);
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.AutoStartCaptureWorkflowTriggerId.
		/// </summary>
		virtual public System.Guid? AutoStartCaptureWorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartCaptureWorkflowTriggerId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartCaptureWorkflowTriggerId, value))
				{
                    // Clears only the capture trigger cache. The arrival and update caches are
                    // left alone.
                    this._UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = null;
                    this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId");
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.AutoStartCaptureWorkflowTriggerId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.AutoStartArrivalWorkflowTriggerId.
		/// </summary>
		virtual public System.Guid? AutoStartArrivalWorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartArrivalWorkflowTriggerId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartArrivalWorkflowTriggerId, value))
				{
                    // Clears only the arrival trigger cache, then announces both the related
                    // property and the key.
                    this._UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = null;
                    this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId");
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.AutoStartArrivalWorkflowTriggerId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.AutoStartUpdateWorkflowTriggerId.
		/// </summary>
		virtual public System.Guid? AutoStartUpdateWorkflowTriggerId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartUpdateWorkflowTriggerId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartUpdateWorkflowTriggerId, value))
				{
                    // Clears only the update trigger cache, then announces both the related
                    // property and the key.
                    this._UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId = null;
                    this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartUpdateWorkflowTriggerId");
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.AutoStartUpdateWorkflowTriggerId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.AutoStartWorkflowActionId.
		/// </summary>
		virtual public System.Guid? AutoStartWorkflowActionId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowActionId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowActionId, value))
				{
                    // The cached WorkflowAction no longer matches the new key, so it is dropped
                    // before the two notifications.
                    this._UpToWorkflowActionByAutoStartWorkflowActionId = null;
                    this.OnPropertyChanged("UpToWorkflowActionByAutoStartWorkflowActionId");
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.AutoStartWorkflowActionId);
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessGroup.AutoStartWorkflowRuleId.
		/// </summary>
		virtual public System.Guid? AutoStartWorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowRuleId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessGroupMetadata.ColumnNames.AutoStartWorkflowRuleId, value))
				{
                    // The cached WorkflowRule no longer matches the new key, so it is dropped
                    // before the two notifications.
                    this._UpToWorkflowRuleByAutoStartWorkflowRuleId = null;
                    this.OnPropertyChanged("UpToWorkflowRuleByAutoStartWorkflowRuleId");
					this.OnPropertyChanged(ApprovalProcessGroupMetadata.PropertyNames.AutoStartWorkflowRuleId);
				}
			}
		}
		
		/// <summary>
		/// Hidden from designers and property grids. The wrapper is created on first access and
		/// kept in a non-serialized field.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// After deserialization the field is null again, so this rebuilds the wrapper
				// around the current entity.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}

		/// <summary>
		/// Must run on a query before it loads. It makes the load call OnQueryLoaded on this entity
		/// and use the same connection as the entity.
		/// </summary>
		protected void InitQuery(esApprovalProcessGroupQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills this entity from the whole table first, so the row count checked next reflects
			// what the query returned.
			bool dataFound = this.PopulateEntity(table);

			// Example: a filter that matches two rows leaves RowCount at 2, and the load throws
			// instead of returning.
			if (this.RowCount > 1)
			{
				throw new Exception("esApprovalProcessGroup can only hold one record of data");
			}

			return dataFound;
		}
		
		#region esStrings
		/// <summary>
		/// String view of every column. Getters turn null into an empty string and format other
		/// values with Convert.ToString. Setters turn null or empty into null and parse everything
		/// else, so text that does not parse throws from the Guid constructor or Convert.ToBoolean.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esApprovalProcessGroup entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on the boxed Guid gives the Guid's default string form.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty string stores null rather than reaching the Guid constructor, which
					// would reject it.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					entity.Id = new System.Guid(value);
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
					// Goes through the DocTypeId property, so a change here also clears the cached
					// DocType and raises both notifications.
					if(value == null || value.Length == 0)
						entity.DocTypeId = null;
					else
					entity.DocTypeId = new System.Guid(value);
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					// An empty string is stored as null. So str.Name = "" and str.Name = null have
					// the same effect, and the getter returns "" for both.
					if(value == null || value.Length == 0)
						entity.Name = null;
					else
						entity.Name = value;
				}
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : data;
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Description = null;
					else
						entity.Description = value;
				}
			}
			
			public System.String AssignToDocument
			{
				get
				{
					System.Boolean? data = entity.AssignToDocument;
					// Example: true reads back as "True", the form Convert.ToString gives for a
					// Boolean.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case. Text such as
					// "1" or "yes" throws FormatException.
					if(value == null || value.Length == 0)
						entity.AssignToDocument = null;
					else
					entity.AssignToDocument = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String RequireAssignment
			{
				get
				{
					System.Boolean? data = entity.RequireAssignment;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.RequireAssignment = null;
					else
					entity.RequireAssignment = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String EnableAutoStartOnCapture
			{
				get
				{
					System.Boolean? data = entity.EnableAutoStartOnCapture;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.EnableAutoStartOnCapture = null;
					else
					entity.EnableAutoStartOnCapture = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String EnableAutoStartOnUpdate
			{
				get
				{
					System.Boolean? data = entity.EnableAutoStartOnUpdate;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.EnableAutoStartOnUpdate = null;
					else
					entity.EnableAutoStartOnUpdate = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String HideAfterRelatedAssignment
			{
				get
				{
					System.Boolean? data = entity.HideAfterRelatedAssignment;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.HideAfterRelatedAssignment = null;
					else
					entity.HideAfterRelatedAssignment = System.Convert.ToBoolean(value);
				}
			}
			
			public System.String AutoStartCaptureWorkflowTriggerId
			{
				get
				{
					System.Guid? data = entity.AutoStartCaptureWorkflowTriggerId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AutoStartCaptureWorkflowTriggerId = null;
					else
					entity.AutoStartCaptureWorkflowTriggerId = new System.Guid(value);
				}
			}
			
			public System.String AutoStartArrivalWorkflowTriggerId
			{
				get
				{
					System.Guid? data = entity.AutoStartArrivalWorkflowTriggerId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AutoStartArrivalWorkflowTriggerId = null;
					else
					entity.AutoStartArrivalWorkflowTriggerId = new System.Guid(value);
				}
			}
			
			public System.String AutoStartUpdateWorkflowTriggerId
			{
				get
				{
					System.Guid? data = entity.AutoStartUpdateWorkflowTriggerId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AutoStartUpdateWorkflowTriggerId = null;
					else
					entity.AutoStartUpdateWorkflowTriggerId = new System.Guid(value);
				}
			}
			
			public System.String AutoStartWorkflowActionId
			{
				get
				{
					System.Guid? data = entity.AutoStartWorkflowActionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AutoStartWorkflowActionId = null;
					else
					entity.AutoStartWorkflowActionId = new System.Guid(value);
				}
			}
			
			public System.String AutoStartWorkflowRuleId
			{
				get
				{
					System.Guid? data = entity.AutoStartWorkflowRuleId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.AutoStartWorkflowRuleId = null;
					else
					entity.AutoStartWorkflowRuleId = new System.Guid(value);
				}
			}

			/// <summary>
			/// The entity these properties read and write. It is set once by the constructor.
			/// </summary>
			private esApprovalProcessGroup entity;
		}
		#endregion
			
		/// <summary>
		/// Left out of serialization. The str getter creates it again when it is null.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
