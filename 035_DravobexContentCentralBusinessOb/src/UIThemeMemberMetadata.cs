/*
 * Describes the UIThemeMember table for EntitySpaces: two Guid columns, their property names, the
 * SQL Server type map, the source and destination table names and the stored procedure names. One
 * instance is created when the type is initialized, and Meta() hands out that same instance. Its
 * esDefault provider metadata is built during that initialization and reused on every later
 * request.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UIThemeMember' table
	/// </summary>

	[Serializable]
	public class UIThemeMemberMetadata : esMetadata, IMetadata
	{
		#region Constructor

		protected UIThemeMemberMetadata()
		{

			_columns = new esColumnMetadataCollection();
			
			esColumnMetadata c;

			// UserId, at ordinal 0, is the only primary-key column, so a row is identified by
			// UserId alone; UIThemeId, at ordinal 1, is a plain column.
			c = new esColumnMetadata(UIThemeMemberMetadata.ColumnNames.UserId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UIThemeMemberMetadata.PropertyNames.UserId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(UIThemeMemberMetadata.ColumnNames.UIThemeId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UIThemeMemberMetadata.PropertyNames.UIThemeId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
		}
		#endregion

		static public UIThemeMemberMetadata Meta()
		{
			return meta;
		}
		public Guid DataID { get { return base._dataID; } }
		public bool MultiProviderMode { get { return false; } }

		public esColumnMetadataCollection Columns	
		{
			get { return base._columns; }
		}

		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Only "esDefault" is registered, so any other mapName makes the Dictionary indexer
			// throw KeyNotFoundException before the null check is reached.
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
			public const string UIThemeId = "UIThemeId";
		 }
		#endregion	
	
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string UserId = "UserId";
			public const string UIThemeId = "UIThemeId";
		 }
		#endregion

		#region MAP esDefault
		/// <summary>
		/// Maps to UIThemeMember
		/// </summary>
		private static int RegisterDelegateesDefault()
		{
			// Register Column Map Delegate(s) at Startup
			lock (typeof(UIThemeMemberMetadata))
			{
				if(mapDelegates == null)
				{
					mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (UIThemeMemberMetadata.meta == null)
				{
					UIThemeMemberMetadata.meta = new UIThemeMemberMetadata();
				}

				// Registering the builder and calling it at once caches the provider metadata
				// before Meta() or GetProviderMetadata is first used; Add would throw if
				// "esDefault" were already present.
				MapToMeta mapMethod = new MapToMeta(UIThemeMemberMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only on the first call and stored under "esDefault"; each later
			// call returns that cached object.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));
				meta.AddTypeMap("UIThemeId", new esTypeMap("uniqueidentifier", typeof(System.Guid).FullName));

				meta.Source = "UIThemeMember";
				meta.Destination = "UIThemeMember";

				meta.spInsert = "proc_UIThemeMemberInsert";
				meta.spUpdate = "proc_UIThemeMemberUpdate";
				meta.spDelete = "proc_UIThemeMemberDelete";
				meta.spLoadAll = "proc_UIThemeMemberLoadAll";
				meta.spLoadByPrimaryKey = "proc_UIThemeMemberLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion		
		
		static private UIThemeMemberMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Because registration runs from a static field initializer, it happens once, when the
		/// type is initialized; the returned 0 has no other use.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
