/*
 * Describes the Log table to the EntitySpaces runtime: fourteen columns, their CLR and SQL types,
 * the table name and the stored procedure names. A single LogMetadata instance is built during
 * type initialization, when the static _esDefault initializer calls RegisterDelegateesDefault.
 * That method creates the instance, whose protected constructor fills the column list, and
 * registers an "esDefault" builder delegate bound to it. It then calls the delegate once, so the
 * provider metadata is cached before any lookup. Later, Meta() hands out that instance, and
 * GetProviderMetadata routes a map name through the registered delegate to the cached provider
 * metadata.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class LogMetadata : esMetadata, IMetadata
	{
		#region Properties
			
		/// <summary>
		/// The single instance, set once by RegisterDelegateesDefault and returned by Meta().
		/// </summary>
		private static LogMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its metadata; only "esDefault" is
		/// registered here.
		/// </summary>
		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		
		public System.Guid DataID
		{
			get { return base._dataID; }
		}
			
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		/// <summary>
		/// Holds the fourteen column descriptions built by the constructor, in table order.
		/// </summary>
		public esColumnMetadataCollection  Columns
		{
			get	{ return base._columns; }
		}
		#endregion
		
		/// <summary>
		/// Protected, so instances come only from RegisterDelegateesDefault. Ordinals run 0 to 13
		/// and must match the column order of the table. Only EventID, ThreadName, Win32ThreadId,
		/// Message and FormattedMessage are marked nullable.
		/// </summary>
		protected LogMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// LogID alone forms the primary key and is marked auto-increment; a precision of 10
			// matches the ten digits of the largest Int32.
			c = new esColumnMetadata(LogMetadata.ColumnNames.LogID, 0, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = LogMetadata.PropertyNames.LogID;
			c.IsInPrimaryKey = true;
			c.IsAutoIncrement = true;
			c.NumericPrecision = 10;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.EventID, 1, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = LogMetadata.PropertyNames.EventID;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.Priority, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = LogMetadata.PropertyNames.Priority;
			c.NumericPrecision = 10;
			_columns.Add(c);

			// String columns carry a character limit and a numeric precision of 0; Severity allows
			// up to 32 characters.
			c = new esColumnMetadata(LogMetadata.ColumnNames.Severity, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.Severity;
			c.CharacterMaxLength = 32;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.Title, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.Title;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.Timestamp, 5, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = LogMetadata.PropertyNames.Timestamp;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.MachineName, 6, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.MachineName;
			c.CharacterMaxLength = 32;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.AppDomainName, 7, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.AppDomainName;
			c.CharacterMaxLength = 512;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// ProcessID is a string column of up to 256 characters, not an integer, so esLog and
			// esLogQuery treat it as a string.
			c = new esColumnMetadata(LogMetadata.ColumnNames.ProcessID, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.ProcessID;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.ProcessName, 9, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.ProcessName;
			c.CharacterMaxLength = 512;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.ThreadName, 10, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.ThreadName;
			c.CharacterMaxLength = 512;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.Win32ThreadId, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.Win32ThreadId;
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.Message, 12, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.Message;
			c.CharacterMaxLength = 1500;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(LogMetadata.ColumnNames.FormattedMessage, 13, typeof(System.String), esSystemType.String);
			c.PropertyName = LogMetadata.PropertyNames.FormattedMessage;
			// This limit is far larger than any other column's, matching the ntext type that
			// esDefault maps for this column.
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
		}
		
		#region ColumnNames
		/// <summary>
		/// Database column names, used by the esLog getters and setters and by the esLogQuery
		/// items.
		/// </summary>
		public class ColumnNames
		{ 
            public const string LogID = "LogID";
            public const string EventID = "EventID";
            public const string Priority = "Priority";
            public const string Severity = "Severity";
            public const string Title = "Title";
            public const string Timestamp = "Timestamp";
            public const string MachineName = "MachineName";
            public const string AppDomainName = "AppDomainName";
            public const string ProcessID = "ProcessID";
            public const string ProcessName = "ProcessName";
            public const string ThreadName = "ThreadName";
            public const string Win32ThreadId = "Win32ThreadId";
            public const string Message = "Message";
            public const string FormattedMessage = "FormattedMessage";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Property names, used in PropertyChanged events and in FindByPropertyName lookups. The
		/// text is the same as ColumnNames today, but the two sets serve different lookups.
		/// </summary>
		public class PropertyNames
		{ 
            public const string LogID = "LogID";
            public const string EventID = "EventID";
            public const string Priority = "Priority";
            public const string Severity = "Severity";
            public const string Title = "Title";
            public const string Timestamp = "Timestamp";
            public const string MachineName = "MachineName";
            public const string AppDomainName = "AppDomainName";
            public const string ProcessID = "ProcessID";
            public const string ProcessName = "ProcessName";
            public const string ThreadName = "ThreadName";
            public const string Win32ThreadId = "Win32ThreadId";
            public const string Message = "Message";
            public const string FormattedMessage = "FormattedMessage";
		}
		#endregion		
		
		/// <summary>
		/// Returns the instance created during type initialization; calling this static method runs
		/// that initialization first, so the field is set.
		/// </summary>
		static public LogMetadata Meta()
		{
			return meta;
		}
		
		/// <summary>
		/// Looks up the builder delegate for mapName and calls it with the same name. A name that
		/// was never registered makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			return (mapMethod != null) ? mapMethod(mapName) : null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Runs once, from the static _esDefault initializer. It creates the delegate map and the
		/// instance if they are absent, then registers esDefault and calls it. The int return value
		/// exists only so the call can initialize a static field.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(LogMetadata))
			{	
				if(LogMetadata.mapDelegates == null)
				{
					LogMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (LogMetadata.meta == null)
				{
					LogMetadata.meta = new LogMetadata();
				}
			
				// The delegate is bound to the singleton, so the provider metadata it builds is
				// cached in that instance's _providerMetadataMaps.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);				
				// Calling the builder here fills the cache eagerly, so later GetProviderMetadata
				// calls only read it.
				mapMethod("esDefault");				
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata on the first call and stores it under "esDefault"; every
		/// later call skips the build and returns the stored object. Each type map pairs a SQL type
		/// with the CLR type of the same column.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();			

				meta.AddTypeMap("LogID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("EventID", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Priority", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Severity", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Title", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Timestamp", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("MachineName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("AppDomainName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ProcessID", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ProcessName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ThreadName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Win32ThreadId", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Message", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FormattedMessage", new esTypeMap("ntext", "System.String"));			
				
				
				
				// Reads and writes both target the Log table.
				meta.Source = "Log";
				meta.Destination = "Log";
				
				// Procedure names for stored-procedure access.
				// esLog.LoadByPrimaryKeyStoredProcedure passes a single parameter named LogID to a
				// procedure found through spLoadByPrimaryKey.
				meta.spInsert = "proc_LogInsert";				
				meta.spUpdate = "proc_LogUpdate";		
				meta.spDelete = "proc_LogDelete";
				meta.spLoadAll = "proc_LogLoadAll";
				meta.spLoadByPrimaryKey = "proc_LogLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}
			
			return this._providerMetadataMaps["esDefault"];
		}
		
		#endregion
		
		/// <summary>
		/// This field exists so registration runs during type initialization. meta and mapDelegates
		/// have no initializers, so they are still null when it runs, and RegisterDelegateesDefault
		/// creates both.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();
	}
}
