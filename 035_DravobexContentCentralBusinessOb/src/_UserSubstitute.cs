/*
 * Describes the UserSubstitute table to the EntitySpaces framework. A dynamic query class exposes
 * its four columns as typed query items, and a metadata singleton lists the columns and maps them
 * to database types, a table name and stored procedures. The type's static initialization creates
 * the singleton and registers the "esDefault" map delegate once, so Meta() returns it to the query
 * class and GetProviderMetadata can look up maps. Provider metadata is built on first use and
 * cached in _providerMetadataMaps.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region Query Logic
	[Serializable]
	abstract public class esUserSubstituteQuery : EntitySpaces.Interfaces.esDynamicQuery
	{	
		
		override protected IMetadata Meta
		{
			get
			{
				return UserSubstituteMetadata.Meta();
			}
		}
		
		
		/// <summary>
		/// Each access builds a new esQueryItem bound to this query instance, typed as a Guid
		/// column, for use in where or select clauses.
		/// </summary>
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, UserSubstituteMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		}
		
		public esQueryItem SubstituteUserId
		{
			get
			{
				return new esQueryItem(this, UserSubstituteMetadata.ColumnNames.SubstituteUserId, esSystemType.Guid);
			}
		}
		
		public esQueryItem FromDate
		{
			get
			{
				return new esQueryItem(this, UserSubstituteMetadata.ColumnNames.FromDate, esSystemType.DateTime);
			}
		}
		
		public esQueryItem ToDate
		{
			get
			{
				return new esQueryItem(this, UserSubstituteMetadata.ColumnNames.ToDate, esSystemType.DateTime);
			}
		}
		
	}
	#endregion
	
	
	
	[Serializable]
	public class UserSubstituteMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// Shared singleton, assigned in RegisterDelegateesDefault rather than here, so it is set
		/// during static initialization.
		/// </summary>
		private static UserSubstituteMetadata meta;
		protected static Dictionary<string, MapToMeta> mapDelegates;
		
		#region Constructor
		protected UserSubstituteMetadata()
		{
	
			_columns = new esColumnMetadataCollection();
				
			esColumnMetadata c;
						
			// The second argument is the column ordinal, running 0 to 3 in declaration order.
			c = new esColumnMetadata(UserSubstituteMetadata.ColumnNames.UserId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserSubstituteMetadata.PropertyNames.UserId;		
			// UserId and SubstituteUserId together form a composite primary key, so one user can
			// have several substitutes.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			
			_columns.Add(c);
				
			c = new esColumnMetadata(UserSubstituteMetadata.ColumnNames.SubstituteUserId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UserSubstituteMetadata.PropertyNames.SubstituteUserId;		
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			
			_columns.Add(c);
				
			c = new esColumnMetadata(UserSubstituteMetadata.ColumnNames.FromDate, 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = UserSubstituteMetadata.PropertyNames.FromDate;		
			c.NumericPrecision = 0;
			
			_columns.Add(c);
				
			c = new esColumnMetadata(UserSubstituteMetadata.ColumnNames.ToDate, 3, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = UserSubstituteMetadata.PropertyNames.ToDate;		
			c.NumericPrecision = 0;
			
			_columns.Add(c);
			
		}
		#endregion
		
		static public UserSubstituteMetadata Meta()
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
		
	#region ColumnNames
		public class ColumnNames
		{ 
			 public const string UserId = "UserId";
			 public const string SubstituteUserId = "SubstituteUserId";
			 public const string FromDate = "FromDate";
			 public const string ToDate = "ToDate";
		};
		#endregion		
	
	#region PropertyNames
		public class PropertyNames
		{ 
			 public const string UserId = "UserId";
			 public const string SubstituteUserId = "SubstituteUserId";
			 public const string FromDate = "FromDate";
			 public const string ToDate = "ToDate";
		};
		#endregion		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The Dictionary indexer throws KeyNotFoundException for an unregistered name, so the
			// null branch only covers a name registered with a null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];
		
			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region MAP esDefault
		
		/// <summary>
		/// Initializing this field runs the registration during type initialization; the returned 0
		/// is never read.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserSubstituteMetadata))
			{
                // Both fields start null, so the dictionary and singleton are created here before
                // first use.
                if (UserSubstituteMetadata.mapDelegates == null)
                {
					UserSubstituteMetadata.mapDelegates = new Dictionary<string, MapToMeta>();
				}
				
				if (UserSubstituteMetadata.meta == null)
				{
					UserSubstituteMetadata.meta = new UserSubstituteMetadata();
				}
				
				// The delegate is bound to the singleton instance, so its cache lives on meta.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				// Dictionary.Add throws if "esDefault" is already present.
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate now builds and caches the esDefault map eagerly instead of
				// on first request.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		private esProviderSpecificMetadata esDefault(string mapName)
		{
            // The map is built only when mapName has no cached entry; later calls return the
            // cached object.
            if(!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

                // Maps each property to its database type and matching .NET type.
                meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("SubstituteUserId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("FromDate", new esTypeMap("datetime", "System.DateTime"));
                meta.AddTypeMap("ToDate", new esTypeMap("datetime", "System.DateTime"));			
				
				
				
				// Reads and writes both target the UserSubstitute table.
				meta.Source = "UserSubstitute";
				meta.Destination = "UserSubstitute";
				
				// Insert, update, delete and load operations go through these stored procedures.
				meta.spInsert = "proc_UserSubstituteInsert";				
				meta.spUpdate = "proc_UserSubstituteUpdate";		
				meta.spDelete = "proc_UserSubstituteDelete";
				meta.spLoadAll = "proc_UserSubstituteLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserSubstituteLoadByPrimaryKey";
				

				this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
	}
}
