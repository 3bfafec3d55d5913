/*
 * Describes the ContentDirectorAuthenticationNonce table to the EntitySpaces runtime. It gives
 * three columns (a GUID key, a string nonce and a UTC creation time), each with a database
 * default, plus the SQL Server type names, table name and stored procedure names. The static
 * initializer of _esDefault creates the single instance, registers the esDefault mapping delegate
 * and invokes it once so the provider map is cached before use. Callers reach the instance through
 * Meta() and fetch the map with GetProviderMetadata("esDefault").
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
	
namespace Dravobex.ContentCentral.BusinessObjects
{

	[Serializable]
	public class ContentDirectorAuthenticationNonceMetadata : esMetadata, IMetadata
	{
		#region Protected Constructor

		protected ContentDirectorAuthenticationNonceMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;

			// The second argument is the column ordinal; columns are added in ordinal order 0, 1,
			// 2.
			c = new esColumnMetadata(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = ContentDirectorAuthenticationNonceMetadata.PropertyNames.Id;			
			// Id is the only primary-key column, and its database default newid() supplies a new
			// GUID when an insert omits it.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
			
			c = new esColumnMetadata(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Nonce, 1, typeof(System.String), esSystemType.String);
			c.PropertyName = ContentDirectorAuthenticationNonceMetadata.PropertyNames.Nonce;			
			c.CharacterMaxLength = 50;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// The database default turns a new GUID into its 36-character varchar form, which fits
			// within the 50-character limit set above.
			c.Default = @"(CONVERT([varchar](36),newid(),(0)))";
			_columns.Add(c);
			
			c = new esColumnMetadata(ContentDirectorAuthenticationNonceMetadata.ColumnNames.CreatedUtc, 2, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = ContentDirectorAuthenticationNonceMetadata.PropertyNames.CreatedUtc;			
			c.NumericPrecision = 0;
			c.HasDefault = true;
			// getutcdate() stamps the row with the server's UTC time when no value is supplied.
			c.Default = @"(getutcdate())";
			_columns.Add(c);
			
		}
		#endregion		
		
		static public ContentDirectorAuthenticationNonceMetadata Meta()
		{
			return meta;
		}
		
		public Guid DataID
		{
			get { return _dataID; }
		}
		
		public bool MultiProviderMode
		{
			get { return false; }
		}
		
		public esColumnMetadataCollection Columns
		{
			get	{ return _columns; }
		}
		
		#region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string Nonce = "Nonce";
			public const string CreatedUtc = "CreatedUtc";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string Nonce = "Nonce";
			public const string CreatedUtc = "CreatedUtc";
		}
		#endregion
		
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			// Throws KeyNotFoundException for any name other than the registered esDefault; the
			// null branch applies only to a stored null delegate.
			MapToMeta mapMethod = mapDelegates[mapName];

			if (mapMethod != null)
				return mapMethod(mapName);
			else
				return null;
		}
		
		#region Delegates
		static private int RegisterDelegateesDefault()
		{
			// Locks on the type while it creates the delegate table and singleton if missing,
			// registers esDefault and calls it once to build and cache the provider map. A
			// repeated Add of esDefault would throw on the duplicate key.
			lock (typeof(ContentDirectorAuthenticationNonceMetadata))
			{
				if(ContentDirectorAuthenticationNonceMetadata.mapDelegates == null)
				{
					ContentDirectorAuthenticationNonceMetadata.mapDelegates = new Dictionary<string, esMetadata.MapToMeta>();
				}

				if (ContentDirectorAuthenticationNonceMetadata.meta == null)
				{
					ContentDirectorAuthenticationNonceMetadata.meta = new ContentDirectorAuthenticationNonceMetadata();
				}
				
				MapToMeta mapDelegate = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapDelegate);
				mapDelegate("esDefault");
			}	

			return 0;
		}

		private esProviderSpecificMetadata esDefault(string mapName)
		{
			// The map is built once and then always stored and returned under esDefault, which
			// matches the only name that can reach this method.
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				
				// Maps each column to its SQL Server type and CLR type, using the same column-name
				// constants as the constructor.
				meta.AddTypeMap(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Id, new esTypeMap("uniqueidentifier", "System.Guid"));
				meta.AddTypeMap(ContentDirectorAuthenticationNonceMetadata.ColumnNames.Nonce, new esTypeMap("nvarchar", "System.String"));
				meta.AddTypeMap(ContentDirectorAuthenticationNonceMetadata.ColumnNames.CreatedUtc, new esTypeMap("datetime", "System.DateTime"));			
				
				
				meta.Source = "ContentDirectorAuthenticationNonce";
				meta.Destination = "ContentDirectorAuthenticationNonce";
				
				meta.spInsert = "proc_ContentDirectorAuthenticationNonceInsert";				
				meta.spUpdate = "proc_ContentDirectorAuthenticationNonceUpdate";		
				meta.spDelete = "proc_ContentDirectorAuthenticationNonceDelete";
				meta.spLoadAll = "proc_ContentDirectorAuthenticationNonceLoadAll";
				meta.spLoadByPrimaryKey = "proc_ContentDirectorAuthenticationNonceLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion

		/// <summary>
		/// No initializers, so both are null until RegisterDelegateesDefault, run by the _esDefault
		/// initializer below, sets them.
		/// </summary>
		static private ContentDirectorAuthenticationNonceMetadata meta;
		static protected Dictionary<string, MapToMeta> mapDelegates;
		/// <summary>
		/// Exists only to trigger RegisterDelegateesDefault during static initialization; the 0 it
		/// holds is not used.
		/// </summary>
		static private int _esDefault = ContentDirectorAuthenticationNonceMetadata.RegisterDelegateesDefault();
	}
}
