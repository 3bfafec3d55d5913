/*
 * An abstract entity that holds a single WorkflowServiceTask row. Each typed property reads and
 * writes its column through base helpers, and raises PropertyChanged only when the setter helper
 * returns true. The nested esStrings class offers the same columns as text, parsing on write and
 * formatting on read. SetProperty sends values by name either to those string setters or to the
 * typed ones. A primary key load either runs a dynamic query from GetDynamicQuery or calls the
 * stored procedure named in the metadata. InitQuery wires a query's load callback to
 * OnQueryLoaded, which fills the entity and rejects results with more than one row.
 */
using System;
using System.Collections;
using System.Data;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity type for instances of <see cref="esWorkflowServiceTask"/>
	/// </summary>
	/// <remarks>
	///		Initialization from a <see cref="IDataReader"/> or a System.Data.DataRow
	///		and selects from Stored Procedures, Views, or Tables are supported.
	/// </remarks>
	/// <example>
	///		<code>
	/// using Dravobex.ContentCentral.BusinessObjects;
	/// using (WorkflowServiceTask entity = new WorkflowServiceTask(id))
	/// {
	///		if (entity.LoadByPrimaryKey(id))
	///		{
	///			entity.Property = newValue;
	///			entity.Save();
	///		}
	/// }
	///	</code>
	///	<code>
	///
	///	using Dravobex.ContentCentral.BusinessObjects;
	///	using (WorkflowServiceTask entity = new WorkflowServiceTask())
	///	{
	///		if (entity.LoadByPrimaryKey(id))
	///		{				
	///			esWorkflowServiceTaskQuery query = entity.GetDynamicQuery();
	///			query.SelectAll();
	///			query.Where(..conditions..);
	///			query.OrderBy(..ordering..);
	///			if (entity.Load(query))
	///			{
	///				// walk collection			
	///				do
	///				{
	///					// use entity		
	///				} while (entity.MoveNext());
	///			}
	///		}
	///	}
	///	</code>
	/// </example>
    [Serializable]
	abstract public class esWorkflowServiceTask : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized; str recreates it on first use after deserialization.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic uses the result without a check, so a
		/// subclass must override this before the dynamic SQL path can run.
		/// </summary>
		protected virtual esWorkflowServiceTaskQuery GetDynamicQuery()
		{
			return null;
		}

		public esWorkflowServiceTask()
		{
		}

		public esWorkflowServiceTask(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// 	Loads an entity by it's primary key.
		/// </summary>
		/// <remarks>
		/// 	This load method can be used if the table has a primary key. For composite primary keys,
		/// 	you should call the Query based Load method.
		/// </remarks>
		/// <returns>True if the entity is successfully loaded from the database.</returns>

		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// The connection's configured access type chooses between a dynamic query and the
			// stored procedure.
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Lets the caller choose the access path instead of using the connection setting.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esWorkflowServiceTaskQuery query = this.GetDynamicQuery();
			// Filters on the Id column, so at most one row matches the primary key.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" is passed together with the procedure name that the metadata
			// map supplies.
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the <see cref="PropertyChanged">PropertyChanged</see> event.
		/// </summary>
		/// <param name="propertyName">
		///		The name of the column on which to raise the event.
		/// </param>
		/// <remarks>
		/// 	propertyName is passed without the Data Store specific encapsulation (like brackets)
		/// </remarks>
		protected void OnPropertyChanged(string propertyName)
		{
			// Does nothing when there are no subscribers.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region Set/Get Property/Value Pair

		/// <summary>
		/// Each key is applied in turn through SetProperty, so a key that is not found throws
		/// partway through and the earlier keys stay set.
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
			// Creates a row first so that setting a value on an empty entity has somewhere to go.
			if (this.Row == null) this.AddNew();

			// Looks the name up among the property names in the metadata; a name not found there
			// can still match a raw column of the row.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and text values go through the str setters, which parse them; for example
				// "True" for TaskComplete becomes true, and null or "" clears the column to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
						
						case "Task": this.str.Task = (string)value; break;
						
						case "TaskComplete": this.str.TaskComplete = (string)value; break;
						
						case "TaskRequest": this.str.TaskRequest = (string)value; break;
						
						case "TaskResult": this.str.TaskResult = (string)value; break;
						
						default: break;
					}
				}
				else
				{
					// Only Id, CreatedUtc and TaskComplete accept non-string values, and only of
					// their exact type; an int for TaskComplete, or any non-string value for the
					// text columns, leaves the entity unchanged.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

						case "CreatedUtc":
						
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;

						case "TaskComplete":
						
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.TaskComplete = (System.Boolean?)value;
							break;

						default: break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column present in the DataTable but not in the metadata is written directly,
				// and no PropertyChanged is raised.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

		#endregion

		/// <summary>
		/// Maps to WorkflowServiceTask.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return this.GetSystemGuid(WorkflowServiceTaskMetadata.ColumnNames.Id);
			}

			set
			{
				// The same pattern applies to every property below: the event fires only when the
				// set helper returns true.
				if(this.SetSystemGuid(WorkflowServiceTaskMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(WorkflowServiceTaskMetadata.PropertyNames.Id);
			}
		}		

		/// <summary>
		/// Maps to WorkflowServiceTask.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return this.GetSystemDateTime(WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc);
			}

			set
			{
				if(this.SetSystemDateTime(WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc, value))
					this.OnPropertyChanged(WorkflowServiceTaskMetadata.PropertyNames.CreatedUtc);
			}
		}		

		/// <summary>
		/// Maps to WorkflowServiceTask.Task
		/// </summary>
		virtual public System.String Task
		{
			get
			{
				return this.GetSystemString(WorkflowServiceTaskMetadata.ColumnNames.Task);
			}

			set
			{
				if(this.SetSystemString(WorkflowServiceTaskMetadata.ColumnNames.Task, value))
					this.OnPropertyChanged(WorkflowServiceTaskMetadata.PropertyNames.Task);
			}
		}		

		/// <summary>
		/// Maps to WorkflowServiceTask.TaskComplete
		/// </summary>
		virtual public System.Boolean? TaskComplete
		{
			get
			{
				return this.GetSystemBoolean(WorkflowServiceTaskMetadata.ColumnNames.TaskComplete);
			}

			set
			{
				if(this.SetSystemBoolean(WorkflowServiceTaskMetadata.ColumnNames.TaskComplete, value))
					this.OnPropertyChanged(WorkflowServiceTaskMetadata.PropertyNames.TaskComplete);
			}
		}		

		/// <summary>
		/// Maps to WorkflowServiceTask.TaskRequest
		/// </summary>
		virtual public System.String TaskRequest
		{
			get
			{
				return this.GetSystemString(WorkflowServiceTaskMetadata.ColumnNames.TaskRequest);
			}

			set
			{
				if(this.SetSystemString(WorkflowServiceTaskMetadata.ColumnNames.TaskRequest, value))
					this.OnPropertyChanged(WorkflowServiceTaskMetadata.PropertyNames.TaskRequest);
			}
		}		

		/// <summary>
		/// Maps to WorkflowServiceTask.TaskResult
		/// </summary>
		virtual public System.String TaskResult
		{
			get
			{
				return this.GetSystemString(WorkflowServiceTaskMetadata.ColumnNames.TaskResult);
			}

			set
			{
				if(this.SetSystemString(WorkflowServiceTaskMetadata.ColumnNames.TaskResult, value))
					this.OnPropertyChanged(WorkflowServiceTaskMetadata.PropertyNames.TaskResult);
			}
		}		

		/// <summary>
		/// Hidden from designers and property grids; the string view is created on first access and
		/// then reused.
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

		/// <summary>
		/// A text view of the entity, with an empty string for null on read and null for null or ""
		/// on write.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esWorkflowServiceTask entity)
			{
				this.entity = entity;
			}
						
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null Id reads as ""; otherwise the Guid's default ToString format is used.
					return data == null ? System.String.Empty : data.ToString();
				}
			
				set
				{
					if (value == null || value.Length == 0) 
					{
						entity.Id = null;
					}
					else
					{
						// new Guid throws FormatException when the text is not a valid Guid.
						entity.Id = new System.Guid(value);
					}
				}
			}
						
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// ToString and Convert.ToDateTime both use the current culture, so the text
					// round-trips only under the same culture.
					return data == null ? System.String.Empty : data.ToString();
				}
			
				set
				{
					if (value == null || value.Length == 0) 
					{
						entity.CreatedUtc = null;
					}
					else
					{
						entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}
						
			public System.String Task
			{
				get
				{
					System.String data = entity.Task;
					return data == null ? System.String.Empty : data.ToString();
				}
			
				set
				{
					// Writing "" stores null rather than an empty string.
					if (value == null || value.Length == 0) 
					{
						entity.Task = null;
					}
					else
					{
						entity.Task = Convert.ToString(value);
					}
				}
			}
						
			public System.String TaskComplete
			{
				get
				{
					System.Boolean? data = entity.TaskComplete;
					return data == null ? System.String.Empty : data.ToString();
				}
			
				set
				{
					if (value == null || value.Length == 0) 
					{
						entity.TaskComplete = null;
					}
					else
					{
						// Convert.ToBoolean accepts "True" or "False" in any case; text such as
						// "1" throws FormatException.
						entity.TaskComplete = Convert.ToBoolean(value);
					}
				}
			}
						
			public System.String TaskRequest
			{
				get
				{
					System.String data = entity.TaskRequest;
					return data == null ? System.String.Empty : data.ToString();
				}
			
				set
				{
					if (value == null || value.Length == 0) 
					{
						entity.TaskRequest = null;
					}
					else
					{
						entity.TaskRequest = Convert.ToString(value);
					}
				}
			}
						
			public System.String TaskResult
			{
				get
				{
					System.String data = entity.TaskResult;
					return data == null ? System.String.Empty : data.ToString();
				}
			
				set
				{
					if (value == null || value.Length == 0) 
					{
						entity.TaskResult = null;
					}
					else
					{
						entity.TaskResult = Convert.ToString(value);
					}
				}
			}
			

			private esWorkflowServiceTask entity;
		}

		#region Query Logic
		/// <summary>
		/// Sends the query's loaded DataTable back to this entity and gives the query the same
		/// connection.
		/// </summary>
		protected void InitQuery(esWorkflowServiceTaskQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		/// <summary>
		/// The debugger steps over this method.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is filled before the row count is checked, so a result with two or more
			// rows throws after it has been loaded.
			bool val = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowServiceTask can only hold one record of data");
			}

			return val;		
		}
		#endregion
	}
}
