/*
 * Describes the UserChallengeItem table to EntitySpaces: four columns with their types, key flag
 * and database defaults, plus a provider map naming the source table and the stored procedures for
 * insert, update, delete, load-all and load-by-key. One shared instance is built by the static
 * field initializer, which runs RegisterDelegateesDefault when the type is first touched. That
 * call creates the instance, registers esDefault under the name "esDefault" and invokes it once,
 * so the provider metadata is cached before Meta() or GetProviderMetadata are used.
 */
using System;

using System.Data.Common;

using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserChallengeItemMetadata : esMetadata, IMetadata
	{
		#region Protected Static Fields
			/// <summary>
			/// The single shared instance returned by Meta(); null until the type initializer has
			/// run RegisterDelegateesDefault.
			/// </summary>
			private static UserChallengeItemMetadata meta;
			/// <summary>
			/// Maps a map name to the delegate that builds its provider metadata; only "esDefault"
			/// is added here.
			/// </summary>
			protected static System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;
		#endregion

		
		/// <summary>
		/// Protected, so instances come from the registration path. Fills the column list with
		/// ordinals 0 to 3; Id is the only primary key column, and HasDefault with Default records
		/// the database expression used when no value is given.
		/// </summary>
		protected UserChallengeItemMetadata()
		{

			_columns = new esColumnMetadataCollection
			{
				{ new esColumnMetadata("Id", 0, typeof(System.Guid), esSystemType.Guid){ PropertyName="Id", IsInPrimaryKey=true, NumericPrecision=0, HasDefault=true, Default="(newid())" } },
				{ new esColumnMetadata("UserId", 1, typeof(System.Guid), esSystemType.Guid){ PropertyName="UserId", NumericPrecision=0 } },
				{ new esColumnMetadata("QuestionId", 2, typeof(System.Int32), esSystemType.Int32){ PropertyName="QuestionId", NumericPrecision=10, HasDefault=true, Default="((0))" } },
				{ new esColumnMetadata("Answer", 3, typeof(System.String), esSystemType.String){ PropertyName="Answer", CharacterMaxLength=128, NumericPrecision=0, HasDefault=true, Default="('')" } }
			};

		}

				
		static public UserChallengeItemMetadata Meta()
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
			get { return base._columns; }
		}

	
		/// <summary>
		/// Looks the delegate up by name and runs it; a name that was never registered makes the
		/// dictionary indexer throw KeyNotFoundException instead of returning null.
		/// </summary>
		public esProviderSpecificMetadata GetProviderMetadata(string mapName)
		{
			MapToMeta mapDelegate = mapDelegates[mapName];

			if (mapDelegate != null)
				return mapDelegate(mapName);
			else
				return null;
		}

		#region MAP esDefault
		
		/// <summary>
		/// Returns 0 only so that it can initialise the static _esDefault field, which is what
		/// makes it run inside the type initializer. Dictionary.Add throws if "esDefault" is
		/// already present.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// This is only executed once per the life of the application
			lock (typeof(UserChallengeItemMetadata))
			{
                if (UserChallengeItemMetadata.mapDelegates == null)
				{
					UserChallengeItemMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}
				
				if (UserChallengeItemMetadata.meta == null)
				{
					UserChallengeItemMetadata.meta = new UserChallengeItemMetadata();
				}

				MapToMeta mapMethod = new MapToMeta(meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the map once builds and caches the provider metadata straight away.
				mapMethod("esDefault");
			}
			return 0;
		}

		/// <summary>
		/// Builds the provider metadata on the first call and stores it in _providerMetadataMaps;
		/// later calls return the cached object. Each type map pairs a column with its SQL type and
		/// CLR type.
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if(!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

                meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("QuestionId", new esTypeMap("int", "System.Int32"));
                meta.AddTypeMap("Answer", new esTypeMap("nvarchar", "System.String"));			
				
				
				meta.Source = "UserChallengeItem";
				meta.Destination = "UserChallengeItem";
				
				meta.spInsert = "proc_UserChallengeItemInsert";				
				meta.spUpdate = "proc_UserChallengeItemUpdate";		
				meta.spDelete = "proc_UserChallengeItemDelete";
				meta.spLoadAll = "proc_UserChallengeItemLoadAll";
				meta.spLoadByPrimaryKey = "proc_UserChallengeItemLoadByPrimaryKey";
				


				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}

		#endregion
		
		/// <summary>
		/// Static initializer that triggers registration; meta and mapDelegates have no
		/// initializers of their own, so both are created inside this call.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();

        /// <summary>
        /// Column name constants for row access; PropertyNames holds the matching property names,
        /// which are identical here.
        /// </summary>
        public class ColumnNames
        {
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string QuestionId = "QuestionId";
            public const string Answer = "Answer";
        }

        public class PropertyNames
        {
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string QuestionId = "QuestionId";
            public const string Answer = "Answer";
        }
	}
}
