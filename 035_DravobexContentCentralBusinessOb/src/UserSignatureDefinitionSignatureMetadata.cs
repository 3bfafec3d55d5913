/*
 * Describes the UserSignatureDefinitionSignature table to the EntitySpaces runtime: thirteen
 * columns with their ordinals, .NET types, key flag, lengths, nullability and database defaults,
 * plus a provider map that names the table and its five stored procedures. A static field
 * initializer runs RegisterDelegateesDefault once, when the type is first used. It creates the
 * single instance that Meta() returns and the delegate table, registers esDefault under the key
 * "esDefault", and calls it at once so the provider map is built and cached up front. Later
 * GetProviderMetadata calls look up that delegate and get the cached map back.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserSignatureDefinitionSignatureMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
	{
		#region Private Constructor & Instance

		/// <summary>
		/// The shared instance built by RegisterDelegateesDefault; Meta() returns it unchanged.
		/// </summary>
		private static UserSignatureDefinitionSignatureMetadata meta;
		/// <summary>
		/// Maps a provider map name to the method that builds its metadata; only "esDefault" is
		/// ever added, so it holds one entry.
		/// </summary>
		protected static System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;

		/// <summary>
		/// Builds the column list in ordinal order, 0 for Id through 12 for WorkflowOrder; the
		/// variable c is reused, and each entry is configured fully before it is added.
		/// </summary>
		protected UserSignatureDefinitionSignatureMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
			EntitySpaces.Interfaces.esColumnMetadata c;

			// Id is the only primary key column and is flagged as having a database default, the
			// SQL Server expression newid(), which produces a new Guid.
			c = new EntitySpaces.Interfaces.esColumnMetadata("Id", 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("UserSignatureDefinitionId", 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = "UserSignatureDefinitionId";
			c.NumericPrecision = 0;
			_columns.Add(c);

			// Int32 columns get NumericPrecision 10 because the largest Int32, 2147483647, has ten
			// digits; Guid and string columns use 0.
			c = new EntitySpaces.Interfaces.esColumnMetadata("Page", 2, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "Page";
			c.NumericPrecision = 10;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("Left", 3, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "Left";
			c.NumericPrecision = 10;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("Top", 4, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "Top";
			c.NumericPrecision = 10;
			_columns.Add(c);

			// String columns carry their length cap, here 256 characters; Name allows 50 and
			// DateFormat 10.
			c = new EntitySpaces.Interfaces.esColumnMetadata("FontName", 5, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = "FontName";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("FontSize", 6, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "FontSize";
			c.NumericPrecision = 10;
			_columns.Add(c);

			// SignatureType is the only other column flagged with a database default, the
			// expression ((0)).
			c = new EntitySpaces.Interfaces.esColumnMetadata("SignatureType", 7, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "SignatureType";
			c.NumericPrecision = 10;
			c.HasDefault = true;
			c.Default = @"((0))";
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("Name", 8, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = "Name";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// DependsOnSignatureId, DefaultValue, DateFormat and WorkflowOrder are the only
			// columns marked nullable here; the rest leave IsNullable unset.
			c = new EntitySpaces.Interfaces.esColumnMetadata("DependsOnSignatureId", 9, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = "DependsOnSignatureId";
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("DefaultValue", 10, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = "DefaultValue";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("DateFormat", 11, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = "DateFormat";
			c.CharacterMaxLength = 10;
			c.NumericPrecision = 0;
			c.IsNullable = true;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("WorkflowOrder", 12, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "WorkflowOrder";
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

		}

		/// <summary>
		/// Reading the static field here forces the type's static initializers to run first, so
		/// callers receive the instance created by RegisterDelegateesDefault.
		/// </summary>
		public static UserSignatureDefinitionSignatureMetadata Meta()
		{
			return meta;
		}



		#endregion

		/// <summary>
		/// Exists only to run RegisterDelegateesDefault during type initialization; the returned 0
		/// is not read anywhere in this class.
		/// </summary>
		static int _esDefault = RegisterDelegateesDefault();

		public System.Guid DataID
		{
			get { return base._dataID; }
		}

		/// <summary>
		/// Always false, so a single provider map under "esDefault" serves every request.
		/// </summary>
		public bool MultiProviderMode
		{
			get { return false; }
		}

		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for any name other than "esDefault",
		/// so the null branch is reached only for a key registered with a null delegate.
		/// </summary>
		public EntitySpaces.Interfaces.esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region ColumnNames

		/// <summary>
		/// ColumnNames and PropertyNames hold the same strings because each column's PropertyName
		/// equals its column name.
		/// </summary>
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string UserSignatureDefinitionId = "UserSignatureDefinitionId";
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

		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string UserSignatureDefinitionId = "UserSignatureDefinitionId";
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

		#region Delegates

		/// <summary>
		/// mapDelegates.Add throws ArgumentException if "esDefault" is already present, so this
		/// must not run a second time for the type.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
            // This is only executed once per the life of the application
			lock (typeof(UserSignatureDefinitionSignatureMetadata))
			{
                if(UserSignatureDefinitionSignatureMetadata.mapDelegates == null)
                {
                    UserSignatureDefinitionSignatureMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

				if (UserSignatureDefinitionSignatureMetadata.meta == null)
				{
					UserSignatureDefinitionSignatureMetadata.meta = new UserSignatureDefinitionSignatureMetadata();
				}

		        // The delegate is bound to the instance created just above, which is why meta has
		        // to be created before this line.
		        MapToMeta mapMethod = new MapToMeta(meta.esDefault);
		        mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate here builds and caches the provider map during type
				// initialization, so later lookups only read the cache.
				mapMethod("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// The local variable meta below shadows the static field of the same name. Because
		/// "esDefault" is the only registered key, mapName always equals the fixed cache key used
		/// for the store and the return.
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();


				// Each entry pairs a column with its SQL Server type and its .NET type name, for
				// example uniqueidentifier with System.Guid.
				meta.AddTypeMap("Id", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserSignatureDefinitionId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("Page", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Left", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Top", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("FontName", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FontSize", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("SignatureType", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
				meta.AddTypeMap("Name", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DependsOnSignatureId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("DefaultValue", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("DateFormat", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("WorkflowOrder", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));			
				
				
				
				// Source and Destination name the same table, so reads and writes both target
				// UserSignatureDefinitionSignature.
				meta.Source = "UserSignatureDefinitionSignature";
				meta.Destination = "UserSignatureDefinitionSignature";
				
				// The stored procedure names used for insert, update, delete, load-all and
				// load-by-key access.
				meta.spInsert = "proc_UserSignatureDefinitionSignatureInsert";				
				meta.spUpdate = "proc_UserSignatureDefinitionSignatureUpdate";		
				meta.spDelete = "proc_UserSignatureDefinitionSignatureDelete";
				meta.spLoadAll = "proc_UserSignatureDefinitionSignatureLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserSignatureDefinitionSignatureLoadByPrimaryKey";
				
				

				_providerMetadataMaps["esDefault"] = meta;
			}

			return _providerMetadataMaps["esDefault"];
		}

		#endregion	
		
	}
}
