/*
 * Describes the theme-member table: the query class exposes each column as an item for building
 * filters, and the metadata class lists the columns and their default provider mapping.
 * Initialising the metadata type runs RegisterDelegateesDefault once, which creates the single
 * metadata instance, registers the esDefault map method and runs it. As a result, the table name,
 * type maps and stored procedure names exist before any query asks for them through Meta().
 */
using System;
using System.Collections.Generic;

using EntitySpaces;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	public abstract class esUIThemev7MemberQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return UIThemev7MemberMetadata.Meta();
			}
		}
		
		/// <summary>
		/// Each access returns a new item bound to this query, so query.UserId == userId compares
		/// the UserId column as a Guid.
		/// </summary>
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, UIThemev7MemberMetadata.ColumnNames.UserId, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		} 
		
		public esQueryItem UIThemev7Id
		{
			get
			{
				return new esQueryItem(this, UIThemev7MemberMetadata.ColumnNames.UIThemev7Id, EntitySpaces.Interfaces.esSystemType.Guid);
			}
		} 
		
	}



	[Serializable]
	public class UIThemev7MemberMetadata : esMetadata, IMetadata
	{

		#region Protected Constructor
		
		protected UIThemev7MemberMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			

			// Ordinals follow column order, 0 here and 1 for UIThemev7Id; only UserId is marked as
			// the primary key, which is the column LoadByPrimaryKey filters on.
			c = new esColumnMetadata(UIThemev7MemberMetadata.ColumnNames.UserId, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UIThemev7MemberMetadata.PropertyNames.UserId;
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			_columns.Add(c);

			c = new esColumnMetadata(UIThemev7MemberMetadata.ColumnNames.UIThemev7Id, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = UIThemev7MemberMetadata.PropertyNames.UIThemev7Id;
			c.NumericPrecision = 0;
			_columns.Add(c);

		}
		
		#endregion

		public static UIThemev7MemberMetadata Meta()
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

		#region Private Fields
		private static UIThemev7MemberMetadata meta;
		#endregion

		protected static Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		public esColumnMetadataCollection Columns
		{
			get	{ return base._columns; }
		}	
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// The dictionary indexer throws KeyNotFoundException for a name that was never
			// registered, so the null branch covers only a name registered with a null delegate.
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
			 public const string UIThemev7Id = "UIThemev7Id";
		}
		#endregion	
		
		#region PropertyNames
		public class PropertyNames
		{ 
			 public const string UserId = "UserId";
			 public const string UIThemev7Id = "UIThemev7Id";
		}


		#endregion		
		

		#region utility MapDelegates
		
		private static int _esDefault = RegisterDelegateesDefault();
		
		private static int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UIThemev7MemberMetadata))
			{
				if (UIThemev7MemberMetadata.mapDelegates == null)
				{
					UIThemev7MemberMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (UIThemev7MemberMetadata.meta == null)
				{
					UIThemev7MemberMetadata.meta = new UIThemev7MemberMetadata();
				}
				
				// Running the delegate at once builds the provider map now; a second registration
				// would throw, because Dictionary.Add rejects a duplicate key.
				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				mapMethod("esDefault");
			}
			return 0;
		}
			
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built only once and is always stored under esDefault whatever name is
			// passed, which works because esDefault is the only registered name.
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				

				meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap("UIThemev7Id", new esTypeMap("uniqueidentifier", "System.Guid"));

				meta.Source = "UIThemev7Member";
				meta.Destination = "UIThemev7Member";
				
				meta.spInsert = "proc_UIThemev7MemberInsert";				
				meta.spUpdate = "proc_UIThemev7MemberUpdate";		
				meta.spDelete = "proc_UIThemev7MemberDelete";
				meta.spLoadAll = "proc_UIThemev7MemberLoadAll";
				meta.spLoadByPrimaryKey = "proc_UIThemev7MemberLoadByPrimaryKey";
				

				_providerMetadataMaps["esDefault"] = meta;
			}
			
			return _providerMetadataMaps["esDefault"];
		}
				
		#endregion
		
	}
}
