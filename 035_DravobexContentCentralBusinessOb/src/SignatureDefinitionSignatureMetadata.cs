/*
 * Describes one database table to the EntitySpaces runtime: its columns with their types, key,
 * defaults, nullability and lengths, plus a provider map that ties each column to a SQL type and
 * names the table and its insert, update, delete and load stored procedures. One shared instance
 * is built during static initialization. That step also registers the "esDefault" mapping and runs
 * it once, so the provider metadata is cached before any caller asks for it. Query classes such as
 * esSignatureDefinitionSignatureQuery reach this data through Meta() and build their items from
 * ColumnNames, so those strings must match the columns entered here.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// The constructor is protected, so instances are created only inside
	/// RegisterDelegateesDefault. All other code shares the single object returned by Meta().
	/// </summary>
	[Serializable]
	public class SignatureDefinitionSignatureMetadata : esMetadata, IMetadata
	{	
		#region Protected Constructor
		
		/// <summary>
		/// Adds the thirteen columns in table order and gives each an ordinal from 0 to 12. When a
		/// column is added or moved, the ordinal passed to esColumnMetadata must stay in step with
		/// that order.
		/// </summary>
		protected SignatureDefinitionSignatureMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;	
			
			// Id is the only column marked as primary key. Its value can be left to the database,
			// whose default expression generates a new GUID on insert.
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";

			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.SignatureDefinitionId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.SignatureDefinitionId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.Page, 2, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.Page;
			c.NumericPrecision = 10;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.Left, 3, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.Left;
			c.NumericPrecision = 10;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.Top, 4, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.Top;
			c.NumericPrecision = 10;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.FontName, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.FontName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.FontSize, 6, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.FontSize;
			c.NumericPrecision = 10;
			_columns.Add(c);
				
			// SignatureType takes the database default of 0 when no value is supplied.
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.SignatureType, 7, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.SignatureType;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.Name, 8, typeof(System.String), esSystemType.String);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			// Only the last four columns (DependsOnSignatureId, DefaultValue, DateFormat and
			// WorkflowOrder) are marked nullable; none of the columns above them set IsNullable.
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId, 9, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.DependsOnSignatureId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue, 10, typeof(System.String), esSystemType.String);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.DefaultValue;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.DateFormat, 11, typeof(System.String), esSystemType.String);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.DateFormat;
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);
				
			c = new esColumnMetadata(SignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder, 12, typeof(System.Int32), esSystemType.Int32);
			c.PropertyName = SignatureDefinitionSignatureMetadata.PropertyNames.WorkflowOrder;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
				
		}
		#endregion
		
		/// <summary>
		/// Returns the shared instance. The field is already set here because the initializer for
		/// _esDefault fills it when the class is first used.
		/// </summary>
		static public SignatureDefinitionSignatureMetadata Meta()
		{
			return meta;
		}
		
		
		public Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// False means the table carries a single provider mapping, the one registered as
		/// "esDefault".
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the collection filled by the constructor.
		/// </summary>
		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			 public const string Id = "Id";
			 public const string SignatureDefinitionId = "SignatureDefinitionId";
			 public const string Page = "Page";
			 public const string Left = "Left";
			 public const string Top = "Top";
			 public const string FontName = "FontName";
			 public const string FontSize = "FontSize";
			 public const string SignatureType = "SignatureType";
			 public const string Name = "Name";
			 public const string DependsOnSignatureId = "DependsOnSignatureId";
			 public const string DefaultValue = "DefaultValue";
			 public const string DateFormat = "DateFormat";
			 public const string WorkflowOrder = "WorkflowOrder";
		}
		#endregion	
		
		#region PropertyNames
		/// <summary>
		/// Holds the same strings as ColumnNames. The constructor assigns these as each column's
		/// PropertyName, so renaming a property here without its column makes the two diverge.
		/// </summary>
		public class PropertyNames
		{ 
			 public const string Id = "Id";
			 public const string SignatureDefinitionId = "SignatureDefinitionId";
			 public const string Page = "Page";
			 public const string Left = "Left";
			 public const string Top = "Top";
			 public const string FontName = "FontName";
			 public const string FontSize = "FontSize";
			 public const string SignatureType = "SignatureType";
			 public const string Name = "Name";
			 public const string DependsOnSignatureId = "DependsOnSignatureId";
			 public const string DefaultValue = "DefaultValue";
			 public const string DateFormat = "DateFormat";
			 public const string WorkflowOrder = "WorkflowOrder";
		}
		#endregion
		
		/// <summary>
		/// Looks up the delegate registered for mapName and runs it to get that provider's
		/// metadata. Only "esDefault" is registered, and the Dictionary indexer throws
		/// KeyNotFoundException for any other name. The null branch is therefore reached only if a
		/// null delegate had been stored.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if(mapMethod != null)
			{
				return mapMethod(mapName);
			}
			else
			{
				return null;
			}
		}

		#region MAP esDefault
		
		/// <summary>
		/// Creates the delegate dictionary and the shared instance if they are absent, registers
		/// esDefault under "esDefault" and calls it once so the provider map is cached. The lock on
		/// the type object serializes this work. A second call would make Dictionary.Add throw on
		/// the duplicate key. The int return exists so that a static field initializer can trigger
		/// the call.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(SignatureDefinitionSignatureMetadata))
			{
				if(SignatureDefinitionSignatureMetadata.mapDelegates == null)
				{
					SignatureDefinitionSignatureMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if(SignatureDefinitionSignatureMetadata.meta == null)
				{
					SignatureDefinitionSignatureMetadata.meta = new SignatureDefinitionSignatureMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata on the first call, stores it in _providerMetadataMaps, and
		/// returns the cached object on later calls. The presence check uses mapName, but the store
		/// and the return use "esDefault". The two agree when mapName is "esDefault", which is the
		/// name RegisterDelegateesDefault passes.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();


                // Each entry pairs a property name with its SQL Server type and its .NET type;
                // strings map to nvarchar and GUIDs to uniqueidentifier.
                meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("SignatureDefinitionId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("Page", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("Left", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("Top", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("FontName", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("FontSize", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("SignatureType", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DependsOnSignatureId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DefaultValue", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("DateFormat", new esTypeMap("nvarchar", "System.String"));
                meta.AddTypeMap("WorkflowOrder", new esTypeMap("int", "System.Int32"));			
				
				
				
				// Reads and writes both target the same table.
				meta.Source = "SignatureDefinitionSignature";
				meta.Destination = "SignatureDefinitionSignature";
				
				// These strings name the stored procedures used for insert, update, delete,
				// load-all and load-by-key, so renaming a procedure in the database requires
				// changing the matching string here.
				meta.spInsert = "proc_SignatureDefinitionSignatureInsert";				
				meta.spUpdate = "proc_SignatureDefinitionSignatureUpdate";		
				meta.spDelete = "proc_SignatureDefinitionSignatureDelete";
				meta.spLoadAll = "proc_SignatureDefinitionSignatureLoadAll";
				meta.spLoadByPrimaryKey = "proc_SignatureDefinitionSignatureLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		static private SignatureDefinitionSignatureMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Static fields are initialized in textual order, so meta and mapDelegates start as null
		/// and this initializer then fills both. Any initializer later given to those fields must
		/// stay declared above this one; otherwise it would run afterward and replace what
		/// registration stored.
		/// </summary>
		static private int _esDefault = SignatureDefinitionSignatureMetadata.RegisterDelegateesDefault();
	}
}
