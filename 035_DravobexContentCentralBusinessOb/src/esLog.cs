/*
 * Provides an abstract EntitySpaces entity that holds at most one Log row, with typed properties
 * over the row's columns. Each typed property reads and writes through the base class helpers by
 * column name. When a setter's helper returns true, it raises PropertyChanged with the property
 * name. The nested esStrings class presents every column as a string, so SetProperty routes
 * strings and nulls through it and passes typed values to the typed properties directly. Loading
 * by key uses either a dynamic query from GetDynamicQuery or the load-by-key stored procedure.
 * OnQueryLoaded fills the entity from the result table and throws if more than one row came back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract; a concrete subclass supplies the query object through GetDynamicQuery.
	/// </summary>
	[Serializable]
	abstract public class esLog : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so dynamic loading
		/// needs a subclass override that returns a real query.
		/// </summary>
		virtual protected esLogQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esLog()
		{

		}
	
		/// <summary>
		/// Wraps an existing DataRow instead of starting empty.
		/// </summary>
		public esLog(DataRow row)
			: base(row)
		{
	
		}
		
		/// <summary>
		/// Takes the access type from the entity's connection: DynamicSQL builds a query, and any
		/// other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Int32 logID)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(logID);
			else
				return LoadByPrimaryKeyStoredProcedure(logID);
		}

		/// <summary>
		/// Same as the overload above, but the caller picks the access type instead of the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Int32 logID)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(logID);
			else
				return LoadByPrimaryKeyStoredProcedure(logID);
		}

		/// <summary>
		/// Filters on LogID equality; the load result is returned unchanged, and OnQueryLoaded runs
		/// when the query loads if InitQuery wired it.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Int32 logID)
		{
			esLogQuery query = this.GetDynamicQuery();
			query.Where(query.LogID == logID);
			return query.Load();
		}

		/// <summary>
		/// The parameter name "LogID" must match the stored procedure's parameter, since it is
		/// passed by name.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Int32 logID)
		{
			esParameters parms = new esParameters();
			parms.Add("LogID", logID);		
        	
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members
		/// <summary>
		/// The event field is excluded from serialization, so subscribers are not serialized along
		/// with the entity.
		/// </summary>
		[field: NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
		///
		/// Set the current row of this datasource entity using the values 
		/// stored in the <paramref name="values"/> Dictionary. The values
		/// of the state are mapped to the values using the column names
		/// (Keys) in the dictionary.
		/// 
		/// <param name="values">
		/// A name/value dictionary that contains the state of an entity 
		/// to set by column name.
		/// </param>
		public override void SetProperties(IDictionary values)
		{
			// Every key is cast to string, so a non-string key throws InvalidCastException. Keys
			// are applied one at a time, so an exception partway through leaves the earlier values
			// already set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		///
		/// Sets the value of a property using the specifeid name.
		/// 
		/// <param name="name">
		/// The name of the property value to set.
		/// </param>
		/// <param name="value">
		/// The value to assign to the property.
		/// </param>
		override public void SetProperty(string name, object value)
		{
			// A row must exist before any column can be written, so one is created on first use.
			if (this.Row == null) this.AddNew();
			
			// Looks up by property name, not column name; a name found here is handled by type
			// below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Nulls and strings go through the esStrings converters. For example, "42" for
				// EventID becomes 42, and "" or null clears the column to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "LogID": this.str.LogID = (string)value; break;							
						case "EventID": this.str.EventID = (string)value; break;							
						case "Priority": this.str.Priority = (string)value; break;							
						case "Severity": this.str.Severity = (string)value; break;							
						case "Title": this.str.Title = (string)value; break;							
						case "Timestamp": this.str.Timestamp = (string)value; break;							
						case "MachineName": this.str.MachineName = (string)value; break;							
						case "AppDomainName": this.str.AppDomainName = (string)value; break;							
						case "ProcessID": this.str.ProcessID = (string)value; break;							
						case "ProcessName": this.str.ProcessName = (string)value; break;							
						case "ThreadName": this.str.ThreadName = (string)value; break;							
						case "Win32ThreadId": this.str.Win32ThreadId = (string)value; break;							
						case "Message": this.str.Message = (string)value; break;							
						case "FormattedMessage": this.str.FormattedMessage = (string)value; break;							
						default: break;
					}
				}
				else
				{
					// Use the strongly typed property
					switch (name)
					{
						// Typed values are accepted only for LogID, EventID, Priority and
						// Timestamp, and only when the runtime type matches exactly. For example,
						// a long 5 for Priority is not System.Int32, so nothing is set.
						case "LogID":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.LogID = (System.Int32?)value;
							break;
						
						case "EventID":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.EventID = (System.Int32?)value;
							break;
						
						case "Priority":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.Priority = (System.Int32?)value;
							break;
						
						case "Timestamp":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.Timestamp = (System.DateTime?)value;
							break;
						
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Covers columns that the row's table holds but the metadata does not describe;
				// the value is written to the row as is.
				this.Row[name] = value;
			}
			else
			{
				// The name matches neither a metadata property nor a row column.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		/// <summary>
		/// Maps to Log.LogID
		/// </summary>
		virtual public System.Int32? LogID
		{
			get
			{
				// Every typed getter follows this pattern: it reads the current row through the
				// base helper by column name.
				return base.GetSystemInt32(LogMetadata.ColumnNames.LogID);
			}
			
			set
			{
				// The base setter's return value gates the event. PropertyChanged fires with the
				// property name only when that helper returns true.
				if(base.SetSystemInt32(LogMetadata.ColumnNames.LogID, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.LogID);
			}
		}
		
		/// <summary>
		/// Maps to Log.EventID
		/// </summary>
		virtual public System.Int32? EventID
		{
			get
			{
				return base.GetSystemInt32(LogMetadata.ColumnNames.EventID);
			}
			
			set
			{
				if(base.SetSystemInt32(LogMetadata.ColumnNames.EventID, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.EventID);
			}
		}
		
		/// <summary>
		/// Maps to Log.Priority
		/// </summary>
		virtual public System.Int32? Priority
		{
			get
			{
				return base.GetSystemInt32(LogMetadata.ColumnNames.Priority);
			}
			
			set
			{
				if(base.SetSystemInt32(LogMetadata.ColumnNames.Priority, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.Priority);
			}
		}
		
		/// <summary>
		/// Maps to Log.Severity
		/// </summary>
		virtual public System.String Severity
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.Severity);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.Severity, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.Severity);
			}
		}
		
		/// <summary>
		/// Maps to Log.Title
		/// </summary>
		virtual public System.String Title
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.Title);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.Title, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.Title);
			}
		}
		
		/// <summary>
		/// Maps to Log.Timestamp
		/// </summary>
		virtual public System.DateTime? Timestamp
		{
			get
			{
				// Timestamp is the only date column; its getter and setter use the DateTime
				// helpers.
				return base.GetSystemDateTime(LogMetadata.ColumnNames.Timestamp);
			}
			
			set
			{
				if(base.SetSystemDateTime(LogMetadata.ColumnNames.Timestamp, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.Timestamp);
			}
		}
		
		/// <summary>
		/// Maps to Log.MachineName
		/// </summary>
		virtual public System.String MachineName
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.MachineName);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.MachineName, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.MachineName);
			}
		}
		
		/// <summary>
		/// Maps to Log.AppDomainName
		/// </summary>
		virtual public System.String AppDomainName
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.AppDomainName);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.AppDomainName, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.AppDomainName);
			}
		}
		
		/// <summary>
		/// Maps to Log.ProcessID
		/// </summary>
		virtual public System.String ProcessID
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.ProcessID);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.ProcessID, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.ProcessID);
			}
		}
		
		/// <summary>
		/// Maps to Log.ProcessName
		/// </summary>
		virtual public System.String ProcessName
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.ProcessName);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.ProcessName, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.ProcessName);
			}
		}
		
		/// <summary>
		/// Maps to Log.ThreadName
		/// </summary>
		virtual public System.String ThreadName
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.ThreadName);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.ThreadName, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.ThreadName);
			}
		}
		
		/// <summary>
		/// Maps to Log.Win32ThreadId
		/// </summary>
		virtual public System.String Win32ThreadId
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.Win32ThreadId);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.Win32ThreadId, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.Win32ThreadId);
			}
		}
		
		/// <summary>
		/// Maps to Log.Message
		/// </summary>
		virtual public System.String Message
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.Message);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.Message, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.Message);
			}
		}
		
		/// <summary>
		/// Maps to Log.FormattedMessage
		/// </summary>
		virtual public System.String FormattedMessage
		{
			get
			{
				return base.GetSystemString(LogMetadata.ColumnNames.FormattedMessage);
			}
			
			set
			{
				if(base.SetSystemString(LogMetadata.ColumnNames.FormattedMessage, value))
					this.OnPropertyChanged(LogMetadata.PropertyNames.FormattedMessage);
			}
		}
		
		/// <summary>
		/// Hidden from property browsers, so designers do not list the string view as a property.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					// Created lazily on first access. The backing field is not serialized, so
					// after deserialization a new instance is built on the next access.
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}
		
		#region Query Logic
		/// <summary>
		/// Routes the query's loaded table back into this entity and gives the query the entity's
		/// own connection; call this before loading the query.
		/// </summary>
		protected void InitQuery(esLogQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// PopulateEntity's result is the value returned, unless the count check below throws.
			bool dataFound = this.PopulateEntity(table);

			// The check comes after population, so on a multi-row result the entity already holds
			// those rows when the exception is thrown.
			if (this.RowCount > 1)
			{
				throw new Exception("esLog can only hold one record of data");
			}

			return dataFound;
		}
		#endregion
		
		[Serializable]
		sealed public class esStrings
		{
			/// <summary>
			/// Holds the owning entity; every getter and setter reads or writes that entity's typed
			/// properties.
			/// </summary>
			public esStrings(esLog entity)
			{
				this.entity = entity;
			}
			
	
			public System.String LogID
			{
				get
				{
					System.Int32? data = entity.LogID;
					// Each getter turns null into an empty string, so a null column and an empty
					// string look the same through this view.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Each setter maps null or "" to null. Otherwise Convert.ToInt32 parses the
					// text, so "abc" throws FormatException and "3000000000" throws
					// OverflowException.
					if(value == null || value.Length == 0) entity.LogID = null;
					else entity.LogID = Convert.ToInt32(value);
				}
			}
				
			public System.String EventID
			{
				get
				{
					System.Int32? data = entity.EventID;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.EventID = null;
					else entity.EventID = Convert.ToInt32(value);
				}
			}
				
			public System.String Priority
			{
				get
				{
					System.Int32? data = entity.Priority;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.Priority = null;
					else entity.Priority = Convert.ToInt32(value);
				}
			}
				
			public System.String Severity
			{
				get
				{
					System.String data = entity.Severity;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.Severity = null;
					else entity.Severity = Convert.ToString(value);
				}
			}
				
			public System.String Title
			{
				get
				{
					System.String data = entity.Title;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.Title = null;
					else entity.Title = Convert.ToString(value);
				}
			}
				
			public System.String Timestamp
			{
				get
				{
					System.DateTime? data = entity.Timestamp;
					// The date is formatted with the current culture, so the text depends on the
					// thread's culture settings.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// The text is parsed with the current culture; text that does not parse as a
					// date throws FormatException.
					if(value == null || value.Length == 0) entity.Timestamp = null;
					else entity.Timestamp = Convert.ToDateTime(value);
				}
			}
				
			public System.String MachineName
			{
				get
				{
					System.String data = entity.MachineName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.MachineName = null;
					else entity.MachineName = Convert.ToString(value);
				}
			}
				
			public System.String AppDomainName
			{
				get
				{
					System.String data = entity.AppDomainName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.AppDomainName = null;
					else entity.AppDomainName = Convert.ToString(value);
				}
			}
				
			public System.String ProcessID
			{
				get
				{
					System.String data = entity.ProcessID;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.ProcessID = null;
					else entity.ProcessID = Convert.ToString(value);
				}
			}
				
			public System.String ProcessName
			{
				get
				{
					System.String data = entity.ProcessName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.ProcessName = null;
					else entity.ProcessName = Convert.ToString(value);
				}
			}
				
			public System.String ThreadName
			{
				get
				{
					System.String data = entity.ThreadName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.ThreadName = null;
					else entity.ThreadName = Convert.ToString(value);
				}
			}
				
			public System.String Win32ThreadId
			{
				get
				{
					System.String data = entity.Win32ThreadId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.Win32ThreadId = null;
					else entity.Win32ThreadId = Convert.ToString(value);
				}
			}
				
			public System.String Message
			{
				get
				{
					System.String data = entity.Message;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.Message = null;
					else entity.Message = Convert.ToString(value);
				}
			}
				
			public System.String FormattedMessage
			{
				get
				{
					System.String data = entity.FormattedMessage;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) entity.FormattedMessage = null;
					else entity.FormattedMessage = Convert.ToString(value);
				}
			}
			

			/// <summary>
			/// The entity this string view reads from and writes to, set once by the constructor.
			/// </summary>
			private esLog entity;
		}
		
		/// <summary>
		/// Not serialized; the str getter rebuilds it when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
