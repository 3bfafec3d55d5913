/*
 * Describes the SignatureSessionSignatorySignature table to the EntitySpaces runtime: fifteen
 * columns with their ordinals, CLR types, key, defaults, lengths and nullability, plus a SQL
 * Server type map, the table name and stored procedure names. One shared instance is built when
 * the type initializes, as the static field at the bottom calls RegisterDelegateesDefault. That
 * call creates the instance, registers the "esDefault" map delegate and runs it once, so the
 * provider metadata is cached before any caller asks. Callers then reach the instance through
 * Meta() and the provider details through GetProviderMetadata("esDefault").
 */
using System;
using EntitySpaces.Interfaces;

using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region SignatureSessionSignatorySignatureMetadata

	[Serializable]
	public class SignatureSessionSignatorySignatureMetadata: esMetadata, IMetadata
	{
		/// <summary>
		/// The shared instance returned by Meta(); it stays null until RegisterDelegateesDefault
		/// runs during static initialization.
		/// </summary>
		private static SignatureSessionSignatorySignatureMetadata meta;
	
		/// <summary>
		/// Maps a provider map name to the method that builds its provider metadata; the only entry
		/// added is "esDefault".
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		/// <summary>
		/// Protected, so instances come from RegisterDelegateesDefault or a derived class. Each
		/// column's ordinal argument matches the order it is added, 0 through 14, so a new column
		/// must take the next ordinal and also get an entry in the type map in esDefault.
		/// </summary>
		protected SignatureSessionSignatorySignatureMetadata()
		{
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// Id is the only column marked as primary key. Its default is SQL text evaluated by
			// the database, not a CLR value, so the server can supply the key for a new row.
			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.Id, 0, typeof(System.Guid),esSystemType.Guid);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.Id;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureSessionSignatoryId, 1, typeof(System.Guid),esSystemType.Guid);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.SignatureSessionSignatoryId;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.Value, 2, typeof(System.String),esSystemType.String);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.Value;
			// The 256-character limit for Value goes with the nvarchar type mapped for it in
			// esDefault.
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.Page, 3, typeof(System.Int32),esSystemType.Int32);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.Page;
			// Int32 columns carry precision 10, the digit count of Int32.MaxValue (2147483647);
			// Guid, string and bool columns carry 0.
			c.NumericPrecision = 10;
			c.HasDefault = true;
			// Defaults keep the database's literal text, including its parentheses: Page defaults
			// to 1, Left and Top to 0, FontSize to 14 and SignatureType to 0.
			c.Default = @"((1))";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.Left, 4, typeof(System.Int32),esSystemType.Int32);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.Left;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.Top, 5, typeof(System.Int32),esSystemType.Int32);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.Top;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.FontName, 6, typeof(System.String),esSystemType.String);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.FontName;
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.FontSize, 7, typeof(System.Int32),esSystemType.Int32);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.FontSize;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((14))";
			_columns.Add(c);

			// Like Name and SignatureSessionSignatoryId, LocationIsLocked gets neither HasDefault
			// nor IsNullable, so this metadata gives it no fallback value.
			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.LocationIsLocked, 8, typeof(System.Boolean),esSystemType.Boolean);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.LocationIsLocked;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureType, 9, typeof(System.Int32),esSystemType.Int32);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.SignatureType;
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.Name, 10, typeof(System.String),esSystemType.String);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.Name;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// The last four columns are the only ones flagged nullable, so these two Guid
			// references may stay empty.
			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.DependsOnSignatureId, 11, typeof(System.Guid),esSystemType.Guid);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.DependsOnSignatureId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.SourceSignatureDefinitionSignatureId, 12, typeof(System.Guid),esSystemType.Guid);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.SourceSignatureDefinitionSignatureId;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.DateFormat, 13, typeof(System.String),esSystemType.String);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.DateFormat;
			// DateFormat is limited to 10 characters.
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new esColumnMetadata(SignatureSessionSignatorySignatureMetadata.ColumnNames.WorkflowOrder, 14, typeof(System.Int32),esSystemType.Int32);
			c.PropertyName = SignatureSessionSignatorySignatureMetadata.PropertyNames.WorkflowOrder;
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);
		}

		/// <summary>
		/// Returns the instance that RegisterDelegateesDefault creates during type initialization.
		/// </summary>
		public static SignatureSessionSignatorySignatureMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID
		{
			get { return base._dataID; }
		}	
		
		/// <summary>
		/// Always false, because this metadata serves a single provider mapping.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false;	}
		}

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

#pragma warning disable 1591

        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a name that was never
			// registered. The null branch below is therefore reached only if a null delegate was
			// stored. "esDefault" is the only registered name.
			MapToMeta mapMethod = mapDelegates[mapName];
			
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}	

#pragma warning restore 1591

		static private int RegisterDelegateesDefault()
		{
			// Locking on the type object serializes registration with other code that locks the
			// same type. The null checks create the dictionary and the instance only once.
			lock (typeof(SignatureSessionSignatorySignatureMetadata))
			{
				if(SignatureSessionSignatorySignatureMetadata.mapDelegates == null)
				{
					SignatureSessionSignatorySignatureMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}

				if (SignatureSessionSignatorySignatureMetadata.meta == null)
				{
					SignatureSessionSignatorySignatureMetadata.meta = new SignatureSessionSignatorySignatureMetadata();
				}

				// The delegate is bound to the shared instance, so every lookup reads and fills
				// that instance's provider map cache.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws on a duplicate key, so this registration depends on
				// running once per type initialization.
				mapDelegates.Add("esDefault", mapMethod);
				// Invoking the delegate here builds and caches the provider metadata up front, not
				// on the first GetProviderMetadata call.
				mapMethod("esDefault");
			}
			// The 0 exists only so this method can serve as the initializer of _esDefault.
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata on the first call and caches it in _providerMetadataMaps;
		/// later calls return the cached object. The presence check uses mapName while the store
		/// and return use "esDefault"; the two coincide because the method is registered and
		/// invoked only under "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each entry pairs a property name with its SQL Server column type and CLR type.
				// The keys must match the property names set in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SignatureSessionSignatoryId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Value", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Page", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Left", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Top", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("FontName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FontSize", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("LocationIsLocked", new esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("SignatureType", new esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Name", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DependsOnSignatureId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("SourceSignatureDefinitionSignatureId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DateFormat", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("WorkflowOrder", new esTypeMap("int", "System.Int32"));			
				// Source and Destination both name the same table.
				meta.Source = "SignatureSessionSignatorySignature";
				meta.Destination = "SignatureSessionSignatorySignature";
				
				// Names of the stored procedures for insert, update, delete, load-all and
				// load-by-key, used when the stored-procedure access path is taken.
				meta.spInsert = "proc_SignatureSessionSignatorySignatureInsert";				
				meta.spUpdate = "proc_SignatureSessionSignatorySignatureUpdate";		
				meta.spDelete = "proc_SignatureSessionSignatorySignatureDelete";
				meta.spLoadAll = "proc_SignatureSessionSignatorySignatureLoadAll";
				meta.spLoadByPrimaryKey = "proc_SignatureSessionSignatorySignatureLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#region ColumnNames
		/// <summary>
		/// Database column names, as passed to the column metadata in the constructor.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string SignatureSessionSignatoryId = "SignatureSessionSignatoryId";
			public const string Value = "Value";
			public const string Page = "Page";
			public const string Left = "Left";
			public const string Top = "Top";
			public const string FontName = "FontName";
			public const string FontSize = "FontSize";
			public const string LocationIsLocked = "LocationIsLocked";
			public const string SignatureType = "SignatureType";
			public const string Name = "Name";
			public const string DependsOnSignatureId = "DependsOnSignatureId";
			public const string SourceSignatureDefinitionSignatureId = "SourceSignatureDefinitionSignatureId";
			public const string DateFormat = "DateFormat";
			public const string WorkflowOrder = "WorkflowOrder";
		}
		#endregion	
	
		#region PropertyNames
		/// <summary>
		/// Property names the constructor assigns to each column. Each one currently equals its
		/// column name, but a rename must be made here, in ColumnNames and in the type map keys
		/// together.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string SignatureSessionSignatoryId = "SignatureSessionSignatoryId";
			public const string Value = "Value";
			public const string Page = "Page";
			public const string Left = "Left";
			public const string Top = "Top";
			public const string FontName = "FontName";
			public const string FontSize = "FontSize";
			public const string LocationIsLocked = "LocationIsLocked";
			public const string SignatureType = "SignatureType";
			public const string Name = "Name";
			public const string DependsOnSignatureId = "DependsOnSignatureId";
			public const string SourceSignatureDefinitionSignatureId = "SourceSignatureDefinitionSignatureId";
			public const string DateFormat = "DateFormat";
			public const string WorkflowOrder = "WorkflowOrder";
		}
		#endregion		
		
		/// <summary>
		/// A static field initializer, so RegisterDelegateesDefault runs once when the type
		/// initializes; the stored value is just the 0 it returns.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
	#endregion
	
}
