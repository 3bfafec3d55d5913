/*
 * Describes the ApprovalProcessGroup table to the EntitySpaces runtime: fourteen columns with
 * their .NET and database types, which of them are nullable or carry database defaults, the Id
 * primary key, the table name and the stored procedure names. A static field initializer builds
 * one shared instance. The protected constructor fills the column list, and the registered
 * esDefault delegate builds and caches the provider map that GetProviderMetadata returns by name.
 * Meta() exposes the shared instance, and the ColumnNames and PropertyNames constants let other
 * classes name columns without literal strings.
 */
using System;
using System.Collections.Generic;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessGroupMetadata : esMetadata, IMetadata
	{
		#region Static Methods
		/// <summary>
		/// Set once inside RegisterDelegateesDefault; reading it in Meta() makes the runtime run
		/// the static field initializers first, so Meta() returns the built instance rather than
		/// null.
		/// </summary>
		private static ApprovalProcessGroupMetadata meta;
		public static ApprovalProcessGroupMetadata Meta()
		{
			return meta;
		}
		#endregion
		
		static protected Dictionary<string, MapToMeta> mapDelegates;
		
		/// <summary>
		/// Protected so instances come only from the static registration; each column gets its
		/// name, zero-based ordinal and .NET type, and the ordinals 0 to 13 follow the order in
		/// which columns are added.
		/// </summary>
		protected ApprovalProcessGroupMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			
			#region Id
			// Id is the only column marked IsInPrimaryKey, and the text (newid()) is recorded as
			// its database default.
			c = new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "(newid())";
			_columns.Add(c);
			#endregion

			#region DocTypeId
			// DocTypeId has neither an IsNullable flag nor a default, unlike the workflow Guid
			// columns further down.
			c = new esColumnMetadata("DocTypeId", 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "DocTypeId";
			c.NumericPrecision = 0;
			_columns.Add(c);
			#endregion

			#region Name
			// Name is limited to 50 characters and is the only string column marked nullable.
			c = new esColumnMetadata("Name", 2, typeof(System.String), esSystemType.String);
			c.PropertyName = "Name";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			#endregion

			#region Description
			// Description allows 128 characters and, unlike Name, is neither marked nullable nor
			// given a default.
			c = new esColumnMetadata("Description", 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "Description";
			c.CharacterMaxLength = 128;
			c.NumericPrecision = 0;
			_columns.Add(c);
			#endregion

			#region AssignToDocument
			// Each of the five Boolean flag columns from here on records the default text ((0)), a
			// database default of 0.
			c = new esColumnMetadata("AssignToDocument", 4, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "AssignToDocument";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			#endregion

			#region RequireAssignment
			c = new esColumnMetadata("RequireAssignment", 5, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "RequireAssignment";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			#endregion

			#region EnableAutoStartOnCapture
			c = new esColumnMetadata("EnableAutoStartOnCapture", 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "EnableAutoStartOnCapture";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			#endregion

			#region EnableAutoStartOnUpdate
			c = new esColumnMetadata("EnableAutoStartOnUpdate", 7, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "EnableAutoStartOnUpdate";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			#endregion

			#region HideAfterRelatedAssignment
			c = new esColumnMetadata("HideAfterRelatedAssignment", 8, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "HideAfterRelatedAssignment";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = "((0))";
			_columns.Add(c);
			#endregion

			#region AutoStartCaptureWorkflowTriggerId
			// The five workflow reference columns from here on are Guids marked nullable with no
			// default, so any of them may be left unset.
			c = new esColumnMetadata("AutoStartCaptureWorkflowTriggerId", 9, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "AutoStartCaptureWorkflowTriggerId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			#endregion

			#region AutoStartArrivalWorkflowTriggerId
			c = new esColumnMetadata("AutoStartArrivalWorkflowTriggerId", 10, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "AutoStartArrivalWorkflowTriggerId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			#endregion

			#region AutoStartUpdateWorkflowTriggerId
			c = new esColumnMetadata("AutoStartUpdateWorkflowTriggerId", 11, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "AutoStartUpdateWorkflowTriggerId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			#endregion

			#region AutoStartWorkflowActionId
			c = new esColumnMetadata("AutoStartWorkflowActionId", 12, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "AutoStartWorkflowActionId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			#endregion

			#region AutoStartWorkflowRuleId
			c = new esColumnMetadata("AutoStartWorkflowRuleId", 13, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "AutoStartWorkflowRuleId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
			#endregion

			
		}

		#region Properties	
		public System.Guid DataID
		{
			get { return base._dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
			
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		#endregion		
		#region ColumnNames
		/// <summary>
		/// These must match the names given to esColumnMetadata in the constructor; each equals its
		/// PropertyNames counterpart because the property names here are the column names.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string AssignToDocument = "AssignToDocument";
			public const string RequireAssignment = "RequireAssignment";
			public const string EnableAutoStartOnCapture = "EnableAutoStartOnCapture";
			public const string EnableAutoStartOnUpdate = "EnableAutoStartOnUpdate";
			public const string HideAfterRelatedAssignment = "HideAfterRelatedAssignment";
			public const string AutoStartCaptureWorkflowTriggerId = "AutoStartCaptureWorkflowTriggerId";
			public const string AutoStartArrivalWorkflowTriggerId = "AutoStartArrivalWorkflowTriggerId";
			public const string AutoStartUpdateWorkflowTriggerId = "AutoStartUpdateWorkflowTriggerId";
			public const string AutoStartWorkflowActionId = "AutoStartWorkflowActionId";
			public const string AutoStartWorkflowRuleId = "AutoStartWorkflowRuleId";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Each property name is identical to its column name, so both sets must change together if
		/// a column is renamed.
		/// </summary>
		public class PropertyNames
		{
			public const string Id = "Id";
			public const string DocTypeId = "DocTypeId";
			public const string Name = "Name";
			public const string Description = "Description";
			public const string AssignToDocument = "AssignToDocument";
			public const string RequireAssignment = "RequireAssignment";
			public const string EnableAutoStartOnCapture = "EnableAutoStartOnCapture";
			public const string EnableAutoStartOnUpdate = "EnableAutoStartOnUpdate";
			public const string HideAfterRelatedAssignment = "HideAfterRelatedAssignment";
			public const string AutoStartCaptureWorkflowTriggerId = "AutoStartCaptureWorkflowTriggerId";
			public const string AutoStartArrivalWorkflowTriggerId = "AutoStartArrivalWorkflowTriggerId";
			public const string AutoStartUpdateWorkflowTriggerId = "AutoStartUpdateWorkflowTriggerId";
			public const string AutoStartWorkflowActionId = "AutoStartWorkflowActionId";
			public const string AutoStartWorkflowRuleId = "AutoStartWorkflowRuleId";
		}
		#endregion
	
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for an unregistered name, so any
			// name other than "esDefault" fails here instead of reaching the null return.
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}		

		#region MAP esDefault
		/// <summary>
		/// Runs once, from the static initializer at the bottom, under a lock on the type; it
		/// creates the delegate table and the shared instance only if they are still null.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(ApprovalProcessGroupMetadata))
			{
				if(ApprovalProcessGroupMetadata.mapDelegates == null)
				{
					ApprovalProcessGroupMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (ApprovalProcessGroupMetadata.meta == null)
				{
					ApprovalProcessGroupMetadata.meta = new ApprovalProcessGroupMetadata();
				}

                // Binding to the shared instance means its cache is the one filled, and invoking
                // the delegate at once builds the map before any caller asks; Dictionary.Add
                // throws on a duplicate key, so a second registration under this name would fail.
                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	 
		
		/// <summary>
		/// Builds only when the inherited cache lacks mapName, then returns the entry under the
		/// fixed "esDefault" key; with the one registered name the first call builds and later
		/// calls reuse the cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

				
				
				// Each type map pairs a database type with the .NET type the constructor gave the
				// same column: uniqueidentifier with Guid, nvarchar with String, bit with Boolean.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("DocTypeId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));				
				
				meta.AddTypeMap("Description", new esTypeMap("nvarchar", "System.String"));				
				
				meta.AddTypeMap("AssignToDocument", new esTypeMap("bit", "System.Boolean"));				
				
				meta.AddTypeMap("RequireAssignment", new esTypeMap("bit", "System.Boolean"));				
				
				meta.AddTypeMap("EnableAutoStartOnCapture", new esTypeMap("bit", "System.Boolean"));				
				
				meta.AddTypeMap("EnableAutoStartOnUpdate", new esTypeMap("bit", "System.Boolean"));				
				
				meta.AddTypeMap("HideAfterRelatedAssignment", new esTypeMap("bit", "System.Boolean"));				
				
				meta.AddTypeMap("AutoStartCaptureWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("AutoStartArrivalWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("AutoStartUpdateWorkflowTriggerId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("AutoStartWorkflowActionId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				
				meta.AddTypeMap("AutoStartWorkflowRuleId", new esTypeMap("uniqueidentifier", "System.Guid"));				
				

				
				meta.Source = "ApprovalProcessGroup";
				meta.Destination = "ApprovalProcessGroup";
				
				// These procedure names are read, for example through es.spLoadByPrimaryKey, when
				// an entity loads or saves by stored procedure instead of dynamic SQL.
				meta.spInsert = "proc_ApprovalProcessGroupInsert";				
				meta.spUpdate = "proc_ApprovalProcessGroupUpdate";		
				meta.spDelete = "proc_ApprovalProcessGroupDelete";
				meta.spLoadAll = "proc_ApprovalProcessGroupLoadAll";
				meta.spLoadByPrimaryKey = "proc_ApprovalProcessGroupLoadByPrimaryKey";
				
				
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion	
		
		/// <summary>
		/// Declared after meta and mapDelegates, which have no initializers and are still null when
		/// this runs, so the call creates both before registering.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
