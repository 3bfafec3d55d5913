/*
 * Describes the UserMessage table to the EntitySpaces framework: seven columns with their types,
 * defaults and primary key, and one "esDefault" provider map that adds SQL type names, the table
 * name and stored procedure names. The static field initializer runs the registration under a
 * lock, which creates the single shared instance and the delegate dictionary and builds the map at
 * once. Callers reach the instance through Meta() and fetch the map by name through
 * GetProviderMetadata.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserMessageMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Protected, so the only instance is the one the static registration creates. Columns are
		/// added with ordinals 0 to 6 in table order. Only Id is marked as primary key, and it gets
		/// its value from the database default newid() when none is supplied.
		/// </summary>
		protected UserMessageMetadata()
		{
			this._columns = new esColumnMetadataCollection();

			esColumnMetadata c;

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "Id";
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			this._columns.Add(c);

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.UserId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = "UserId";
			c.NumericPrecision = 0;
			this._columns.Add(c);

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.ReceivedUtc, 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = "ReceivedUtc";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			this._columns.Add(c);

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.FromName, 3, typeof(System.String), esSystemType.String);
			c.PropertyName = "FromName";
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.Subject, 4, typeof(System.String), esSystemType.String);
			c.PropertyName = "Subject";
			c.CharacterMaxLength = 256;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.BodyHtml, 5, typeof(System.String), esSystemType.String);
			c.PropertyName = "BodyHtml";
			c.CharacterMaxLength = 1073741823;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"('')";
			this._columns.Add(c);

			c = new esColumnMetadata(UserMessageMetadata.ColumnNames.IsRead, 6, typeof(System.Boolean), esSystemType.Boolean);
			c.PropertyName = "IsRead";
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"((0))";
			this._columns.Add(c);

		}

		/// <summary>
		/// Returns the instance stored by RegisterDelegateesDefault, which has run by then because
		/// the static initializer of _esDefault executes before any static member is used.
		/// </summary>
		public static UserMessageMetadata Meta()
		{
			return meta;
		}

		public Guid DataID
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

		/// <summary>
		/// The dictionary indexer throws KeyNotFoundException for a name that was never registered;
		/// null comes back only when the stored delegate is null. The one name registered here is
		/// "esDefault".
		/// </summary>
		public  esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}

		#region MAP esDefault

		/// <summary>
		/// Returns 0 only so it can serve as the initializer of _esDefault. The static meta and
		/// mapDelegates fields have no initializers, so what is assigned to them here is not
		/// overwritten later.
		/// </summary>
		static int RegisterDelegateesDefault()
		{
            // This is only executed once per the life of the application
			lock (typeof(UserMessageMetadata))
			{
                if (UserMessageMetadata.mapDelegates == null)
                {
                    UserMessageMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
                }

                if (UserMessageMetadata.meta == null)
                {
					UserMessageMetadata.meta = new UserMessageMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                // Dictionary.Add throws if "esDefault" is already present, so this relies on the
                // method running once.
                mapDelegates.Add("esDefault", mapMethod);
                // Calling the delegate builds and caches the provider map now, so the first caller
                // of GetProviderMetadata gets a ready entry.
                mapMethod("esDefault");
            }
            return 0;
		}

		/// <summary>
		/// Builds the map on the first call and caches it in _providerMetadataMaps. Later calls
		/// return the cached object.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();



				// Each entry pairs a property with its SQL Server column type and its .NET type;
				// these must agree with the column metadata built in the constructor.
				meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("ReceivedUtc", new esTypeMap("datetime", "System.DateTime"));
				meta.AddTypeMap("FromName", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("Subject", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("BodyHtml", new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap("IsRead", new esTypeMap("bit", "System.Boolean"));			
				
				
				
				meta.Source = "UserMessage";
				meta.Destination = "UserMessage";
				
				// Names of the stored procedures used for insert, update, delete, load-all and
				// load-by-key on this table.
				meta.spInsert = "proc_UserMessageInsert";				
				meta.spUpdate = "proc_UserMessageUpdate";		
				meta.spDelete = "proc_UserMessageDelete";
				meta.spLoadAll = "proc_UserMessageLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserMessageLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		static int _esDefault = RegisterDelegateesDefault();
	
		/// <summary>
		/// Database column names. The constructor passes these to esColumnMetadata.
		/// </summary>
		public class ColumnNames
		{ 
			            
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string ReceivedUtc = "ReceivedUtc";
            public const string FromName = "FromName";
            public const string Subject = "Subject";
            public const string BodyHtml = "BodyHtml";
            public const string IsRead = "IsRead";
		}

		/// <summary>
		/// Entity property names. For this table they are the same strings as the column names.
		/// </summary>
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string UserId = "UserId";
			public const string ReceivedUtc = "ReceivedUtc";
			public const string FromName = "FromName";
			public const string Subject = "Subject";
			public const string BodyHtml = "BodyHtml";
			public const string IsRead = "IsRead";
		}

        static private UserMessageMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
	}
}
