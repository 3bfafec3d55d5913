/*
 * Provides the EntitySpaces base classes for the IntegrationServiceTask table: a collection, a
 * single-row entity and a dynamic query. InitQuery connects a query to its owner: it sets the
 * owner's OnQueryLoaded as the load callback and copies the owner's connection, so loading the
 * query fills that collection or entity directly. The entity exposes each column as a nullable
 * typed property, which raises PropertyChanged only when the base Set method returns true. Through
 * str it also offers a string view that parses and formats values. SetProperty routes name and
 * value pairs, such as entries of a dictionary, into those typed or string setters.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of IntegrationServiceTask entities; its members narrow the base class's untyped
	/// results to that type with 'as' casts.
	/// </summary>
	[Serializable]
	public abstract class esIntegrationServiceTaskCollection : esEntityCollection
	{
		public esIntegrationServiceTaskCollection()
		{
		}
				
		protected override string GetCollectionName()
		{
			return "IntegrationServiceTaskCollection";
		}

		#region Query Logic
		/// <summary>
		/// Makes query.Load pass its result table to OnQueryLoaded and run on the same connection
		/// as this collection.
		/// </summary>
		protected void InitQuery(esIntegrationServiceTaskQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Fills the collection from the loaded rows; returns true when at least one row arrived
		/// and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return this.RowCount > 0;
		}

		/// <summary>
		/// The 'as' cast yields null for a query of any other type, and InitQuery then throws a
		/// NullReferenceException when it sets OnLoadDelegate.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query) 
		{
			this.InitQuery(query as esIntegrationServiceTaskQuery);
		}
		#endregion
				
		virtual public IntegrationServiceTask DetachEntity(IntegrationServiceTask entity)
		{
			return base.DetachEntity(entity) as IntegrationServiceTask;
		}
		
		virtual public IntegrationServiceTask AttachEntity(IntegrationServiceTask entity)
		{
			return base.AttachEntity(entity) as IntegrationServiceTask;
		}
		
		virtual public void Combine(IntegrationServiceTaskCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; an element that is not an
		/// IntegrationServiceTask comes back as null.
		/// </summary>
		new public IntegrationServiceTask this[int index]
		{
			get
			{
				return base[index] as IntegrationServiceTask;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(IntegrationServiceTask);
		}
	}



	/// <summary>
	/// Entity holding a single row of the table; the three UpTo fields cache related entities and
	/// are cleared whenever the matching foreign-key column changes.
	/// </summary>
	[Serializable]
	abstract public class esIntegrationServiceTask : esEntity, INotifyPropertyChanged
	{
		#region Navigate Methods

		[CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		[CLSCompliant(false)]
		protected internal IntegrationApplication _UpToIntegrationApplicationByIntegrationApplicationId;
		[CLSCompliant(false)]
		protected internal PostScanDocument _UpToPostScanDocumentByPostScanDocumentId;

		#endregion
		
		/// <summary>
		/// Returns null here, so a dynamic-SQL primary-key load requires a derived class that
		/// overrides this with a real query.
		/// </summary>
		virtual protected esIntegrationServiceTaskQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esIntegrationServiceTask()
		{
		}
		
		public esIntegrationServiceTask(DataRow row)
			: base(row)
		{
		}
		
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Picks dynamic SQL or the stored procedure from the access type of this entity's
		/// connection; the overload below takes that choice from the caller instead.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}

		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id);
			else
				return this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Filters on Id and loads the query. When the query was set up through InitQuery, its load
		/// callback fills this entity, and the method returns whatever Load returns.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esIntegrationServiceTaskQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes the key as parameter "Id" to the stored procedure named in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Copying the handler to a local first means a handler removed on another thread between
		/// the check and the call cannot cause a call through null.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler eh = this.PropertyChanged;
			if (eh != null)
			{
				eh(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		#region SetParameter Methods
		
		/// <summary>
		/// Applies the dictionary entries one by one through SetProperty; every key must be a
		/// string, or the foreach cast throws InvalidCastException.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Creates a new row first, so an empty entity can be filled purely through
			// SetProperty.
			if (this.Row == null) this.AddNew();
			
			// Looks the name up as a property name in the metadata, not as a column name.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
		    	// Null and string values go through the str converters, which parse text into the
		    	// column type. For example, SetProperty("TaskComplete", "true") reaches
		    	// Convert.ToBoolean and stores true, while null clears the column.
		    	if (value == null || value.GetType().ToString() == "System.String")
		    	{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
						case "IntegrationApplicationId": this.str.IntegrationApplicationId = (string)value; break;
						case "Task": this.str.Task = (string)value; break;
						case "TaskComplete": this.str.TaskComplete = (string)value; break;
						case "TaskRequest": this.str.TaskRequest = (string)value; break;
						case "TaskResult": this.str.TaskResult = (string)value; break;
						case "DocumentId": this.str.DocumentId = (string)value; break;
						case "PostScanDocumentId": this.str.PostScanDocumentId = (string)value; break;
						case "OwnerInstanceId": this.str.OwnerInstanceId = (string)value; break;
					}
				}
				else
				{
					// Any other value is applied only when its runtime type name matches the
					// column type exactly, so SetProperty("Id", 5) matches no branch and changes
					// nothing. Task, TaskRequest and TaskResult have no case here, so a non-string
					// value for them is ignored.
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
						
						case "IntegrationApplicationId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.IntegrationApplicationId = (System.Guid?)value;
							break;
						
						case "TaskComplete":
							
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.TaskComplete = (System.Boolean?)value;
							break;
						
						case "DocumentId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						
						case "PostScanDocumentId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PostScanDocumentId = (System.Guid?)value;
							break;
						
						case "OwnerInstanceId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.OwnerInstanceId = (System.Guid?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// A column found in the row's table but not in the metadata is written as given,
				// with no conversion and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// When neither the metadata nor the row knows the name, the call fails instead of
				// being ignored.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true; every typed
				// setter below follows the same rule with its own Set method.
				if (base.SetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.Id, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.Id));
					}
				}
			}
		}
		
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(IntegrationServiceTaskMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if (base.SetSystemDateTime(IntegrationServiceTaskMetadata.ColumnNames.CreatedUtc, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.CreatedUtc));
					}
				}
			}
		}
		
		virtual public System.Guid? IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				if (base.SetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.IntegrationApplicationId, value))
				{
					// Clearing the cached IntegrationApplication stops it from standing for the
					// previous key. Listeners are told about the navigation property first and
					// then about the Id property.
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
					this.OnPropertyChanged("UpToIntegrationApplicationByIntegrationApplicationId");
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.IntegrationApplicationId));
					}
				}
			}
		}
		
		virtual public System.String Task
		{
			get
			{
				return base.GetSystemString(IntegrationServiceTaskMetadata.ColumnNames.Task);
			}
			
			set
			{
				if (base.SetSystemString(IntegrationServiceTaskMetadata.ColumnNames.Task, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.Task));
					}
				}
			}
		}
		
		virtual public System.Boolean? TaskComplete
		{
			get
			{
				return base.GetSystemBoolean(IntegrationServiceTaskMetadata.ColumnNames.TaskComplete);
			}
			
			set
			{
				if (base.SetSystemBoolean(IntegrationServiceTaskMetadata.ColumnNames.TaskComplete, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.TaskComplete));
					}
				}
			}
		}
		
		virtual public System.String TaskRequest
		{
			get
			{
				return base.GetSystemString(IntegrationServiceTaskMetadata.ColumnNames.TaskRequest);
			}
			
			set
			{
				if (base.SetSystemString(IntegrationServiceTaskMetadata.ColumnNames.TaskRequest, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.TaskRequest));
					}
				}
			}
		}
		
		virtual public System.String TaskResult
		{
			get
			{
				return base.GetSystemString(IntegrationServiceTaskMetadata.ColumnNames.TaskResult);
			}
			
			set
			{
				if (base.SetSystemString(IntegrationServiceTaskMetadata.ColumnNames.TaskResult, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.TaskResult));
					}
				}
			}
		}
		
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if (base.SetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.DocumentId, value))
				{
					// Same cache reset as for IntegrationApplicationId, here for the related
					// Document.
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.DocumentId));
					}
				}
			}
		}
		
		virtual public System.Guid? PostScanDocumentId
		{
			get
			{
				return base.GetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.PostScanDocumentId);
			}
			
			set
			{
				if (base.SetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.PostScanDocumentId, value))
				{
					// Same cache reset, here for the related PostScanDocument.
					this._UpToPostScanDocumentByPostScanDocumentId = null;
					this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.PostScanDocumentId));
					}
				}
			}
		}
		
		/// <summary>
		/// Unlike the other foreign-key Guid columns, this one has no UpTo cache to reset.
		/// </summary>
		virtual public System.Guid? OwnerInstanceId
		{
			get
			{
				return base.GetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.OwnerInstanceId);
			}
			
			set
			{
				if (base.SetSystemGuid(IntegrationServiceTaskMetadata.ColumnNames.OwnerInstanceId, value))
				{
					if (this.PropertyChanged != null)
					{
						this.PropertyChanged(this, new PropertyChangedEventArgs(IntegrationServiceTaskMetadata.PropertyNames.OwnerInstanceId));
					}
				}
			}
		}
		
		#endregion
		
		#region String Properties

		/// <summary>
		/// Created on first use and then reused; after deserialization the field is null again, and
		/// the next call here creates it anew.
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
		/// String view of the entity. Its getters return an empty string for null. Its setters turn
		/// null or empty text into null, and otherwise parse the text into the column type before
		/// calling the typed property.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esIntegrationServiceTask entity)
			{
				this.entity = entity;
			}
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Non-empty text must be in a valid Guid format, or new Guid throws
					// FormatException.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				// Both the getter's formatting and Convert.ToDateTime here follow the current
				// culture, so text produced under one culture may fail to parse under another.
				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedUtc = null;
					else
						entity.CreatedUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.IntegrationApplicationId = null;
					else
						entity.IntegrationApplicationId = new System.Guid(value);
				}
			}
			
			public System.String Task
			{
				get
				{
					System.String data = entity.Task;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Task = null;
					else
						entity.Task = Convert.ToString(value);
				}
			}
			
			public System.String TaskComplete
			{
				get
				{
					System.Boolean? data = entity.TaskComplete;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				// Convert.ToBoolean accepts "True" or "false" in any letter case, but text such as
				// "1" or "yes" throws FormatException.
				set
				{
					if(value == null || value.Length == 0)
						entity.TaskComplete = null;
					else
						entity.TaskComplete = Convert.ToBoolean(value);
				}
			}
			
			public System.String TaskRequest
			{
				get
				{
					System.String data = entity.TaskRequest;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.TaskRequest = null;
					else
						entity.TaskRequest = Convert.ToString(value);
				}
			}
			
			public System.String TaskResult
			{
				get
				{
					System.String data = entity.TaskResult;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.TaskResult = null;
					else
						entity.TaskResult = Convert.ToString(value);
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.DocumentId = null;
					else
						entity.DocumentId = new System.Guid(value);
				}
			}
			
			public System.String PostScanDocumentId
			{
				get
				{
					System.Guid? data = entity.PostScanDocumentId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.PostScanDocumentId = null;
					else
						entity.PostScanDocumentId = new System.Guid(value);
				}
			}
			
			public System.String OwnerInstanceId
			{
				get
				{
					System.Guid? data = entity.OwnerInstanceId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.OwnerInstanceId = null;
					else
						entity.OwnerInstanceId = new System.Guid(value);
				}
			}
			

			private esIntegrationServiceTask entity;
		}
		
		/// <summary>
		/// Left out of serialization; the str getter creates it again when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		#region Query Logic		
		/// <summary>
		/// Connects a query to this entity: loading it calls OnQueryLoaded and uses this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esIntegrationServiceTaskQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);

			// The entity can hold only one row, so a result with several rows throws after
			// PopulateEntity has run. Otherwise the method returns PopulateEntity's result.
			if (this.RowCount > 1)
			{
				throw new Exception("esIntegrationServiceTask can only hold one record of data");
			}
			
			return val;
		}
		#endregion
	}


	/// <summary>
	/// Typed query. Each column property returns a new esQueryItem that names the column and its
	/// type, for use in expressions such as query.Id == id inside Where.
	/// </summary>
	[Serializable]
	abstract public class esIntegrationServiceTaskQuery : esDynamicQuery
	{
		/// <summary>
		/// Points the query at the shared IntegrationServiceTaskMetadata instance for its column
		/// and table information.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return IntegrationServiceTaskMetadata.Meta();
			}
		}	
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Task
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.Task, esSystemType.String);
			}
		} 
		
		public esQueryItem TaskComplete
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.TaskComplete, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem TaskRequest
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.TaskRequest, esSystemType.String);
			}
		} 
		
		public esQueryItem TaskResult
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.TaskResult, esSystemType.String);
			}
		} 
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem PostScanDocumentId
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.PostScanDocumentId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem OwnerInstanceId
		{
			get
			{
				return new esQueryItem(this, IntegrationServiceTaskMetadata.ColumnNames.OwnerInstanceId, esSystemType.Guid);
			}
		} 
		
		/// <summary>
		/// Protected, so only derived query classes can create an instance.
		/// </summary>
		protected esIntegrationServiceTaskQuery()
		{
		}
	}
}
