/*
 * Describes the UserTableViewField table to EntitySpaces: five columns, with UserId and FieldName
 * together forming the primary key, plus a provider map that names the table and its stored
 * procedures. A static field initializer calls RegisterDelegateesDefault once. It creates the
 * shared instance returned by Meta(), registers esDefault under "esDefault", and calls it so the
 * map is cached before any GetProviderMetadata lookup. esUserTableViewFieldQuery reads this
 * metadata through Meta().
 */
using System;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserTableViewFieldMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
	{
		#region Private Constructor & Instance

		private static UserTableViewFieldMetadata meta;
		protected static System.Collections.Generic.Dictionary<string, MapToMeta> mapDelegates;

		protected UserTableViewFieldMetadata()
		{
			_columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
			EntitySpaces.Interfaces.esColumnMetadata c;

			// UserId and FieldName are both flagged as primary key columns, matching the two
			// arguments of the entity's LoadByPrimaryKey; neither has a database default.
			c = new EntitySpaces.Interfaces.esColumnMetadata("UserId", 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
			c.PropertyName = "UserId";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);

			// FieldName is capped at 50 characters.
			c = new EntitySpaces.Interfaces.esColumnMetadata("FieldName", 1, typeof(System.String), EntitySpaces.Interfaces.esSystemType.String);
			c.PropertyName = "FieldName";
			c.IsInPrimaryKey = true;
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("FieldOrder", 2, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "FieldOrder";
			c.NumericPrecision = 10;
			_columns.Add(c);

			c = new EntitySpaces.Interfaces.esColumnMetadata("FieldEnabled", 3, typeof(System.Boolean), EntitySpaces.Interfaces.esSystemType.Boolean);
			c.PropertyName = "FieldEnabled";
			c.NumericPrecision = 0;
			_columns.Add(c);

			// FieldWidth is the only column marked nullable here.
			c = new EntitySpaces.Interfaces.esColumnMetadata("FieldWidth", 4, typeof(System.Int32), EntitySpaces.Interfaces.esSystemType.Int32);
			c.PropertyName = "FieldWidth";
			c.NumericPrecision = 10;
			c.IsNullable = true;
			_columns.Add(c);

		}

		public static UserTableViewFieldMetadata Meta()
		{
			return meta;
		}



		#endregion

		static int _esDefault = RegisterDelegateesDefault();

		/// <summary>
		/// Exposes the base class's _dataID unchanged.
		/// </summary>
		public System.Guid DataID
		{
			get { return base._dataID; }
		}

		public bool MultiProviderMode
		{
			get { return false; }
		}

		public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}

		/// <summary>
		/// Names other than "esDefault" throw KeyNotFoundException from the dictionary indexer
		/// before the null check is reached.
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

		public class ColumnNames
		{ 
			public const string UserId = "UserId";
			public const string FieldName = "FieldName";
			public const string FieldOrder = "FieldOrder";
			public const string FieldEnabled = "FieldEnabled";
			public const string FieldWidth = "FieldWidth";
		}
		#endregion	
	
		#region PropertyNames

		public class PropertyNames
		{ 
			public const string UserId = "UserId";
			public const string FieldName = "FieldName";
			public const string FieldOrder = "FieldOrder";
			public const string FieldEnabled = "FieldEnabled";
			public const string FieldWidth = "FieldWidth";
		}
		#endregion

		#region Delegates

		/// <summary>
		/// mapDelegates.Add throws ArgumentException on a repeated "esDefault", so this must not
		/// run a second time for the type.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
            // This is only executed once per the life of the application
			lock (typeof(UserTableViewFieldMetadata))
			{
                if(UserTableViewFieldMetadata.mapDelegates == null)
                {
                    UserTableViewFieldMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, MapToMeta>();
                }

				if (UserTableViewFieldMetadata.meta == null)
				{
					UserTableViewFieldMetadata.meta = new UserTableViewFieldMetadata();
				}

		        // meta must already exist, because the delegate is bound to that instance.
		        MapToMeta mapMethod = new MapToMeta(meta.esDefault);
		        mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}	

		/// <summary>
		/// The local variable meta shadows the static field. Since "esDefault" is the only
		/// registered key, mapName always equals the fixed key used for the store and the return.
		/// </summary>
		private EntitySpaces.Interfaces.esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				EntitySpaces.Interfaces.esProviderSpecificMetadata meta = new EntitySpaces.Interfaces.esProviderSpecificMetadata();


				meta.AddTypeMap("UserId", new EntitySpaces.Interfaces.esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("FieldName", new EntitySpaces.Interfaces.esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("FieldOrder", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));
				// FieldEnabled maps the SQL Server bit type to System.Boolean.
				meta.AddTypeMap("FieldEnabled", new EntitySpaces.Interfaces.esTypeMap("bit", "System.Boolean"));
				meta.AddTypeMap("FieldWidth", new EntitySpaces.Interfaces.esTypeMap("int", "System.Int32"));			
				
				
				
				meta.Source = "UserTableViewField";
				meta.Destination = "UserTableViewField";
				
				meta.spInsert = "proc_UserTableViewFieldInsert";				
				meta.spUpdate = "proc_UserTableViewFieldUpdate";		
				meta.spDelete = "proc_UserTableViewFieldDelete";
				meta.spLoadAll = "proc_UserTableViewFieldLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserTableViewFieldLoadByPrimaryKey";
				
				

				_providerMetadataMaps["esDefault"] = meta;
			}

			return _providerMetadataMaps["esDefault"];
		}

		#endregion	
		
	}
}
