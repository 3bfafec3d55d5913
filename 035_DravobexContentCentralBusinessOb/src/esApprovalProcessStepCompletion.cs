/*
 * Holds one ApprovalProcessStepCompletion row as an EntitySpaces entity, with typed nullable
 * properties over the row's columns and change notification. Reads go through LoadByPrimaryKey,
 * which either builds a dynamic query from GetDynamicQuery or calls the load-by-key stored
 * procedure. A query wired by InitQuery hands its result table to OnQueryLoaded, which fills this
 * entity and rejects more than one row. SetProperty routes string values through the esStrings
 * wrapper, which parses text into GUIDs, and routes already-typed values straight to the typed
 * properties. The query class exposes one esQueryItem per column for building filters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.ComponentModel;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esApprovalProcessStepCompletion : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Re-exposes the metadata column-name constants under the entity's own type.
		/// </summary>
		public class ColumnNames : ApprovalProcessStepCompletionMetadata.ColumnNames { }
		/// <summary>
		/// Returns null here, so the dynamic load path needs a subclass override; otherwise
		/// LoadByPrimaryKeyDynamic fails with a NullReferenceException when it calls Where on the
		/// null query.
		/// </summary>
		virtual protected esApprovalProcessStepCompletionQuery GetDynamicQuery()
		{
			return null;
		}

		public esApprovalProcessStepCompletion()
		{
		}

		public esApprovalProcessStepCompletion(System.Data.DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Picks the load path from the connection's SqlAccessType: DynamicSQL builds a query, and
		/// any other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if(es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else

				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same as the overload above, but the caller chooses the access type instead of reading it
		/// from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Loads an entity by primary key
		/// using a Dynamic query.
		/// Loads a single row from the database that matches the expression,
		/// and loads the data into the current instance.
		/// </summary>
		/// <returns>Returns true if success, otherwise false.</returns>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esApprovalProcessStepCompletionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as parameter "Id" to the procedure named by es.spLoadByPrimaryKey and
		/// returns the result of the base Load.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("Id",id);
			
			return base.Load(esQueryType.StoredProcedure, 
						es.spLoadByPrimaryKey, 
						parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// Raises the event only when at least one handler is attached, so a property change
			// with no listeners does nothing.
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		/// <summary>
		/// Applies each key of the dictionary through SetProperty in enumeration order; the first
		/// unknown name throws and leaves earlier assignments in place.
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
			// Creates a row first so the assignments below have somewhere to land.
			if (this.Row == null) this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and string values go through esStrings, which parses text. For example, ""
				// for UserId stores null, and a value such as "abc" for Id throws FormatException
				// from the Guid constructor.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "ApprovalProcessStepId": this.str.ApprovalProcessStepId = (string)value; break;
						case "UserId": this.str.UserId = (string)value; break;
						case "Direction": this.str.Direction = (string)value; break;
					}
				}
				else
				{
					// A typed value is assigned only when its runtime type matches the column.
					// Direction has no case here, so a non-string value for it is ignored, as is
					// an int passed for Id.
					switch (name)
					{
						case "Id":
							 if (value == null || value.GetType().ToString() == "System.Guid")
							 	this.Id = (System.Guid?)value;
							 break;

						case "ApprovalProcessStepId":
							 if (value == null || value.GetType().ToString() == "System.Guid")
							 	this.ApprovalProcessStepId = (System.Guid?)value;
							 break;

						case "UserId":
							 if (value == null || value.GetType().ToString() == "System.Guid")
							 	this.UserId = (System.Guid?)value;
							 break;

						default:
							break;
					}
				}
			}
			else
			{
				// A name with no column metadata can still be set if the underlying DataTable has
				// a column of that name; otherwise it throws.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					throw new System.Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepCompletion.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepCompletionMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The change event fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(ApprovalProcessStepCompletionMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepCompletion.ApprovalProcessStepId
		/// </summary>
		virtual public System.Guid? ApprovalProcessStepId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepCompletionMetadata.ColumnNames.ApprovalProcessStepId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessStepCompletionMetadata.ColumnNames.ApprovalProcessStepId, value))
				{
					// On a successful change the cached related ApprovalProcessStep is cleared, so
					// it no longer reflects the old key, and listeners are told that the related
					// property changed too.
					this._UpToApprovalProcessStepByApprovalProcessStepId = null;
					this.OnPropertyChanged("UpToApprovalProcessStepByApprovalProcessStepId");
					OnPropertyChanged("ApprovalProcessStepId");
				}
			}
		}		
		
		/// <summary>
		/// Maps to ApprovalProcessStepCompletion.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(ApprovalProcessStepCompletionMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(ApprovalProcessStepCompletionMetadata.ColumnNames.UserId, value))
				{
					// Clears the cached related User and announces that change as well as the
					// UserId change.
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					OnPropertyChanged("UserId");
				}
			}
		}
		
		/// <summary>
		/// Maps to ApprovalProcessStepCompletion.Direction
		/// </summary>
		virtual public System.String Direction
		{
			get
			{
				return base.GetSystemString(ApprovalProcessStepCompletionMetadata.ColumnNames.Direction);
			}
			
			set
			{
				if(base.SetSystemString(ApprovalProcessStepCompletionMetadata.ColumnNames.Direction, value))
				{
					OnPropertyChanged("Direction");
				}
			}
		}
		
		/// <summary>
		/// Cached related objects are cleared by the ApprovalProcessStepId and UserId setters
		/// whenever those keys change.
		/// </summary>
		[CLSCompliant(false)]
		internal protected ApprovalProcessStep _UpToApprovalProcessStepByApprovalProcessStepId;
		[CLSCompliant(false)]
		internal protected User _UpToUserByUserId;

		#region String Properties

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created on first use; the backing field is not serialized, so after
				// deserialization this getter rebuilds it.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esApprovalProcessStepCompletion entity)
			{
				this.entity = entity;
			}
			
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
				
					if (data == null) return string.Empty;
					// A null GUID reads as an empty string; otherwise Convert.ToString gives the
					// GUID's standard text form.
					return System.Convert.ToString(data);
				}
				
				set
				{
					// Null or empty text clears the value, and any other text must parse as a GUID
					// or the constructor throws.
					entity.Id = value == null || value.Length == 0 ? (System.Guid?) null : new System.Guid(value);
				}
			}
			
			public System.String ApprovalProcessStepId
			{
				get
				{
					System.Guid? data = entity.ApprovalProcessStepId;
				
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					entity.ApprovalProcessStepId = value == null || value.Length == 0 ? (System.Guid?) null : new System.Guid(value);
				}
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
				
					if (data == null) return string.Empty;
					return System.Convert.ToString(data);
				}
				
				set
				{
					entity.UserId = value == null || value.Length == 0 ? (System.Guid?) null : new System.Guid(value);
				}
			}
			
			public System.String Direction
			{
				get
				{
					System.String data = entity.Direction;
					// A null Direction reads as an empty string.
					return data == null ? string.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty string is stored as null, not as an empty value.
					entity.Direction = value == null || value.Length == 0 ? null : System.Convert.ToString(value);
				}
			}
			

			private esApprovalProcessStepCompletion entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;
		
		protected void InitQuery(esApprovalProcessStepCompletionQuery query)
		{
			// Routes the query's result table into OnQueryLoaded and makes the query use this
			// entity's connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;	
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The table is loaded first, and only then is the row count checked; a multi-row
			// result throws after the data has already been populated.
			bool retVal = base.PopulateEntity(table);
			if(this.RowCount > 1)
			{
				throw new Exception("esApprovalProcessStepCompletion can only hold one record of data");
			}
			return retVal;
		}
	}

	[Serializable]
	public abstract class esApprovalProcessStepCompletionQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		/// <summary>
		/// Every query of this type reads column and provider information from the shared metadata
		/// singleton.
		/// </summary>
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return ApprovalProcessStepCompletionMetadata.Meta();
			}
		}

		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get
			{
				// Each access returns a new query item bound to this query and to the Id column
				// with GUID type.
				return new EntitySpaces.Interfaces.esQueryItem(this, ApprovalProcessStepCompletionMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}

		public EntitySpaces.Interfaces.esQueryItem ApprovalProcessStepId
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, ApprovalProcessStepCompletionMetadata.ColumnNames.ApprovalProcessStepId, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem UserId
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, ApprovalProcessStepCompletionMetadata.ColumnNames.UserId, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		}
		
		public EntitySpaces.Interfaces.esQueryItem Direction
		{
			get
			{
				return new EntitySpaces.Interfaces.esQueryItem(this, ApprovalProcessStepCompletionMetadata.ColumnNames.Direction, EntitySpaces.Interfaces.esSystemType.String);
			}
		}
		
	}
}
