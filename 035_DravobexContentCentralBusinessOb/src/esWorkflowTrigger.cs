/*
 * Describes the WorkflowTrigger table to EntitySpaces. An abstract dynamic query exposes each of
 * the table's 19 columns as a typed query item. A singleton metadata class lists those columns
 * with their ordinals, .NET types, lengths, nullability and database defaults. A static field
 * initializer builds the singleton once, registers the esDefault delegate and calls it straight
 * away, so the SQL Server type map, table name and stored procedure names are cached before any
 * caller asks for them. Queries reach this metadata through Meta(), and GetProviderMetadata
 * returns the cached map by name.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract base for WorkflowTrigger queries; each property getter builds a fresh esQueryItem
	/// bound to this query, so using a property in a condition names that column with the
	/// esSystemType the metadata also records for it.
	/// </summary>
	[Serializable]
	abstract public class esWorkflowTriggerQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			// Calling Meta() reads the static field meta, which first runs
			// WorkflowTriggerMetadata's static field initializers, so the singleton already exists
			// when this getter returns it.
			get{return WorkflowTriggerMetadata.Meta();}
		}

		#region QueryItems

		/// <summary>
		/// Item names must match the column names registered in WorkflowTriggerMetadata; Id is the
		/// only primary-key column and its metadata records a newid() database default.
		/// </summary>
		public esQueryItem Id
        { 
			get { return new esQueryItem(this, "Id", esSystemType.Guid); } 
		} 

		public esQueryItem Type
        { 
			get { return new esQueryItem(this, "Type", esSystemType.String); } 
		} 

		public esQueryItem SubType
        { 
			get { return new esQueryItem(this, "SubType", esSystemType.String); } 
		} 

		public esQueryItem IsScheduled
        { 
			get { return new esQueryItem(this, "IsScheduled", esSystemType.Boolean); } 
		} 

		public esQueryItem DisableUIEdit
        { 
			get { return new esQueryItem(this, "DisableUIEdit", esSystemType.Boolean); } 
		} 

		/// <summary>
		/// ProcessInterval is a string of up to 50 characters, while the start day, hour and minute
		/// items below are Int32 and nullable in the metadata.
		/// </summary>
		public esQueryItem ProcessInterval
        { 
			get { return new esQueryItem(this, "ProcessInterval", esSystemType.String); } 
		} 

		public esQueryItem ProcessStartDay
        { 
			get { return new esQueryItem(this, "ProcessStartDay", esSystemType.Int32); } 
		} 

		public esQueryItem ProcessStartHour
        { 
			get { return new esQueryItem(this, "ProcessStartHour", esSystemType.Int32); } 
		} 

		public esQueryItem ProcessStartMinute
        { 
			get { return new esQueryItem(this, "ProcessStartMinute", esSystemType.Int32); } 
		} 

		/// <summary>
		/// Xml is queried as a String; its metadata gives it a far larger maximum length than the
		/// 50 or 128 characters of the other string columns.
		/// </summary>
		public esQueryItem Xml
        { 
			get { return new esQueryItem(this, "Xml", esSystemType.String); } 
		} 

		public esQueryItem CatalogId
        { 
			get { return new esQueryItem(this, "CatalogId", esSystemType.Guid); } 
		} 

		public esQueryItem DocTypeId
        { 
			get { return new esQueryItem(this, "DocTypeId", esSystemType.Guid); } 
		} 

		public esQueryItem ApprovalProcessId
        { 
			get { return new esQueryItem(this, "ApprovalProcessId", esSystemType.Guid); } 
		} 

		public esQueryItem ApprovalProcessMemberId
        { 
			get { return new esQueryItem(this, "ApprovalProcessMemberId", esSystemType.Guid); } 
		} 

		public esQueryItem DocTypeFieldId
        { 
			get { return new esQueryItem(this, "DocTypeFieldId", esSystemType.Guid); } 
		} 

		public esQueryItem Name
        { 
			get { return new esQueryItem(this, "Name", esSystemType.String); } 
		} 

		public esQueryItem Description
        { 
			get { return new esQueryItem(this, "Description", esSystemType.String); } 
		} 

		public esQueryItem ApprovalProcessGroupId
        { 
			get { return new esQueryItem(this, "ApprovalProcessGroupId", esSystemType.Guid); } 
		} 

		public esQueryItem PacketTemplateId
        { 
			get { return new esQueryItem(this, "PacketTemplateId", esSystemType.Guid); } 
		} 

		#endregion
	}
	
	/// <summary>
	/// Singleton description of the WorkflowTrigger table's columns and SQL Server mapping, handed
	/// to every query through Meta().
	/// </summary>
	[Serializable]
	public class WorkflowTriggerMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single instance, created once under a lock by RegisterDelegateesDefault and returned
		/// by Meta().
		/// </summary>
		private static WorkflowTriggerMetadata meta;
		/// <summary>
		/// Maps a provider map name to the delegate that builds its esProviderSpecificMetadata;
		/// only esDefault is ever added.
		/// </summary>
		protected static Dictionary<string, MapToMeta> mapDelegates;
		

		#region Meta Defines 
	
		// This is a singleton class	
		protected WorkflowTriggerMetadata()
		{
			// Columns are added in ordinal order 0 to 18, the second constructor argument; each
			// name added here also needs a matching entry in the type map built by esDefault.
			_columns = new esColumnMetadataCollection();

			esColumnMetadata t;

			t = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "Id";
			// Id is the only column marked as primary key, so the key is this single Guid.
			t.IsInPrimaryKey = true;
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			// Defaults are stored as SQL Server expression text, here newid(), not as .NET values.
			t.Default = @"(newid())";
			_columns.Add(t);

			t = new esColumnMetadata("Type", 1, typeof(System.String), esSystemType.String);
            t.PropertyName = "Type";
			// CharacterMaxLength counts characters; esDefault maps these string columns to
			// nvarchar.
			t.CharacterMaxLength = 50;
			
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			// Type, SubType, Name and Description are not nullable and share this empty-string
			// default.
			t.Default = @"('')";
			_columns.Add(t);

			t = new esColumnMetadata("SubType", 2, typeof(System.String), esSystemType.String);
            t.PropertyName = "SubType";
			t.CharacterMaxLength = 50;
			
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			t.Default = @"('')";
			_columns.Add(t);

			t = new esColumnMetadata("IsScheduled", 3, typeof(System.Boolean), esSystemType.Boolean);
			t.PropertyName = "IsScheduled";
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			// Both bit columns default to 0, which reads as false, and are not marked nullable.
			t.Default = @"((0))";
			_columns.Add(t);

			t = new esColumnMetadata("DisableUIEdit", 4, typeof(System.Boolean), esSystemType.Boolean);
			t.PropertyName = "DisableUIEdit";
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			t.Default = @"((0))";
			_columns.Add(t);

			t = new esColumnMetadata("ProcessInterval", 5, typeof(System.String), esSystemType.String);
            t.PropertyName = "ProcessInterval";
			t.CharacterMaxLength = 50;
			
			t.NumericPrecision = 0;	
			// From here on every column except Name and Description is nullable and has no
			// default.
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("ProcessStartDay", 6, typeof(System.Int32), esSystemType.Int32);
			t.PropertyName = "ProcessStartDay";
			// NumericPrecision 10 is set only on the Int32 columns and matches the ten decimal
			// digits of Int32.MaxValue, 2147483647; every other column uses 0.
			t.NumericPrecision = 10;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("ProcessStartHour", 7, typeof(System.Int32), esSystemType.Int32);
			t.PropertyName = "ProcessStartHour";
			t.NumericPrecision = 10;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("ProcessStartMinute", 8, typeof(System.Int32), esSystemType.Int32);
			t.PropertyName = "ProcessStartMinute";
			t.NumericPrecision = 10;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("Xml", 9, typeof(System.String), esSystemType.String);
            t.PropertyName = "Xml";
			t.CharacterMaxLength = 1073741823;
			
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("CatalogId", 10, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "CatalogId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("DocTypeId", 11, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "DocTypeId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("ApprovalProcessId", 12, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "ApprovalProcessId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("ApprovalProcessMemberId", 13, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "ApprovalProcessMemberId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("DocTypeFieldId", 14, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "DocTypeFieldId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("Name", 15, typeof(System.String), esSystemType.String);
            t.PropertyName = "Name";
			t.CharacterMaxLength = 50;
			
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			t.Default = @"('')";
			_columns.Add(t);

			t = new esColumnMetadata("Description", 16, typeof(System.String), esSystemType.String);
            t.PropertyName = "Description";
			t.CharacterMaxLength = 128;
			
			t.NumericPrecision = 0;	
			t.HasDefault = true;
			t.Default = @"('')";
			_columns.Add(t);

			t = new esColumnMetadata("ApprovalProcessGroupId", 17, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "ApprovalProcessGroupId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);

			t = new esColumnMetadata("PacketTemplateId", 18, typeof(System.Guid), esSystemType.Guid);
			t.PropertyName = "PacketTemplateId";
			t.NumericPrecision = 0;	
			t.IsNullable = true;
			_columns.Add(t);
		}
		#endregion
	
		/// <summary>
		/// Returns the singleton; reading the field runs the static initializer first, so the
		/// result is already set.
		/// </summary>
		static public WorkflowTriggerMetadata Meta()
		{
			return meta;
		}

		/// <summary>
		/// Exposes the identifier held by the esMetadata base; this class never assigns it.
		/// </summary>
		public Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			// Always false, matching the single esDefault map this class registers.
			get { return false; }
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

        #region Provider Metadata

		/// <summary>
		/// Looks the delegate up by name and invokes it, which returns the map esDefault built and
		/// cached during registration. The Dictionary indexer throws KeyNotFoundException for a
		/// name that was never registered, so the null branch only applies to a stored null
		/// delegate.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		/// <summary>
		/// Runs once, from the static field initializer _esDefault. Under a lock on the type it
		/// creates the dictionary and the singleton if they are absent, then registers esDefault
		/// and calls it immediately so the default provider map is cached before first use. A
		/// second run would throw ArgumentException, because Dictionary.Add rejects a duplicate
		/// key.
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(WorkflowTriggerMetadata))
			{
                if (WorkflowTriggerMetadata.mapDelegates == null)
                {
                    WorkflowTriggerMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (WorkflowTriggerMetadata.meta == null)
                {
                    WorkflowTriggerMetadata.meta = new WorkflowTriggerMetadata();
                }

				// The delegate is bound to the singleton, so the map it builds is cached in that
				// instance's _providerMetadataMaps.
				MapToMeta mapMethod = meta.esDefault;
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			// The return value exists only so the static field initializer has something to
			// assign.
			return 0;
		}

		/// <summary>
		/// Builds the SQL Server mapping once. If nothing is cached for mapName, it creates the
		/// type map, table names and stored procedure names and stores them under esDefault; it
		/// then returns that entry. Since the delegate is registered only under esDefault, mapName
		/// and the storage key agree.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each entry pairs a column name from the constructor with its database type first
				// and its .NET type second.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Type", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("SubType", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("IsScheduled", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("DisableUIEdit", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("ProcessInterval", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ProcessStartDay", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ProcessStartHour", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("ProcessStartMinute", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Xml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("CatalogId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ApprovalProcessMemberId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DocTypeFieldId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("ApprovalProcessGroupId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("PacketTemplateId", new esTypeMap("uniqueidentifier", "System.Guid"));			


				// Source and Destination name the same table, so reads and writes both go to
				// WorkflowTrigger.
				meta.Source = "WorkflowTrigger";
				meta.Destination = "WorkflowTrigger";
				
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-primary-key on this table.
				meta.spInsert = "proc_WorkflowTriggerInsert";				
				meta.spUpdate = "proc_WorkflowTriggerUpdate";		
				meta.spDelete = "proc_WorkflowTriggerDelete";
				meta.spLoadAll = "proc_WorkflowTriggerLoadAll";
				meta.spLoadByPrimaryKey = "proc_WorkflowTriggerLoadByPrimaryKey";
								
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Static field initializer that triggers registration; meta and mapDelegates have no
		/// initializers, so RegisterDelegateesDefault still finds them null and creates them.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

		#region Property Names

		/// <summary>
		/// Database column names, for code that names a column by string.
		/// </summary>
		public class ColumnNames
		{
			public const string Id = "Id";
			public const string Type = "Type";
			public const string SubType = "SubType";
			public const string IsScheduled = "IsScheduled";
			public const string DisableUIEdit = "DisableUIEdit";
			public const string ProcessInterval = "ProcessInterval";
			public const string ProcessStartDay = "ProcessStartDay";
			public const string ProcessStartHour = "ProcessStartHour";
			public const string ProcessStartMinute = "ProcessStartMinute";
			public const string Xml = "Xml";
			public const string CatalogId = "CatalogId";
			public const string DocTypeId = "DocTypeId";
			public const string ApprovalProcessId = "ApprovalProcessId";
			public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			public const string PacketTemplateId = "PacketTemplateId";
		}

		/// <summary>
		/// Entity property names; identical to ColumnNames because every column's PropertyName
		/// equals its column name.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string Type = "Type";
			public const string SubType = "SubType";
			public const string IsScheduled = "IsScheduled";
			public const string DisableUIEdit = "DisableUIEdit";
			public const string ProcessInterval = "ProcessInterval";
			public const string ProcessStartDay = "ProcessStartDay";
			public const string ProcessStartHour = "ProcessStartHour";
			public const string ProcessStartMinute = "ProcessStartMinute";
			public const string Xml = "Xml";
			public const string CatalogId = "CatalogId";
			public const string DocTypeId = "DocTypeId";
			public const string ApprovalProcessId = "ApprovalProcessId";
			public const string ApprovalProcessMemberId = "ApprovalProcessMemberId";
			public const string DocTypeFieldId = "DocTypeFieldId";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			public const string PacketTemplateId = "PacketTemplateId";
		}
		#endregion
	}
}
