/*
 * Describes the PostScanDocumentApprovalProcess table to the EntitySpaces runtime. It lists six
 * columns with their CLR types, defaults and key flags. It also builds a provider map named
 * "esDefault" that gives the database types, the source and destination table and the stored
 * procedure names. All of it lives on one static instance: the initializer of _esDefault at the
 * bottom of the class calls RegisterDelegateesDefault, which creates that instance, registers the
 * esDefault delegate and runs it once so the map is built up front. Meta() hands out the instance,
 * and GetProviderMetadata reaches the map through the registered delegate.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class PostScanDocumentApprovalProcessMetadata : esMetadata, IMetadata
	{
		/// <summary>
		/// The single shared instance. It is created inside RegisterDelegateesDefault during type
		/// initialization and returned by Meta().
		/// </summary>
		static private PostScanDocumentApprovalProcessMetadata meta;
		/// <summary>
		/// Maps a map name to the delegate that builds or returns the provider-specific metadata;
		/// "esDefault" is the only name registered here.
		/// </summary>
		static protected System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta> mapDelegates;

		#region Protected Constructor
		/// <summary>
		/// Protected, so instances are created by RegisterDelegateesDefault. The second argument to
		/// each esColumnMetadata is the column's ordinal, numbered 0 to 5 in table order.
		/// </summary>
		protected PostScanDocumentApprovalProcessMetadata()
		{	
			_columns = new esColumnMetadataCollection();
			esColumnMetadata c;
			
			c = new esColumnMetadata(PostScanDocumentApprovalProcessMetadata.ColumnNames.Id, 0, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentApprovalProcessMetadata.PropertyNames.Id;
			// Id is the only primary key column, and its server default newid() lets the database
			// supply a value when none is sent.
			c.IsInPrimaryKey = true;
			c.NumericPrecision = 0;
			c.HasDefault = true;
			c.Default = @"(newid())";
			_columns.Add(c);
				
			c = new esColumnMetadata(PostScanDocumentApprovalProcessMetadata.ColumnNames.PostScanDocumentId, 1, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentApprovalProcessMetadata.PropertyNames.PostScanDocumentId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupId, 2, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentApprovalProcessMetadata.PropertyNames.ApprovalProcessGroupId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberId, 3, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentApprovalProcessMetadata.PropertyNames.ApprovalProcessGroupMemberId;
			c.NumericPrecision = 0;
			_columns.Add(c);
				
			c = new esColumnMetadata(PostScanDocumentApprovalProcessMetadata.ColumnNames.ModifiedUtc, 4, typeof(System.DateTime), esSystemType.DateTime);
			c.PropertyName = PostScanDocumentApprovalProcessMetadata.PropertyNames.ModifiedUtc;
			c.NumericPrecision = 0;
			// ModifiedUtc defaults on the server to getutcdate(), so a row written without it gets
			// the server's UTC time.
			c.HasDefault = true;
			c.Default = @"(getutcdate())";
			_columns.Add(c);
				
			c = new esColumnMetadata(PostScanDocumentApprovalProcessMetadata.ColumnNames.ApprovalProcessGroupMemberUserId, 5, typeof(System.Guid), esSystemType.Guid);
			c.PropertyName = PostScanDocumentApprovalProcessMetadata.PropertyNames.ApprovalProcessGroupMemberUserId;
			c.NumericPrecision = 0;
			// ApprovalProcessGroupMemberUserId is the only column marked nullable in this list.
			c.IsNullable = true;
			_columns.Add(c);
		}
		#endregion
		
		/// <summary>
		/// Returns the shared instance built during type initialization, so the entity, the query
		/// class and any other caller all see the same columns and maps.
		/// </summary>
		static public PostScanDocumentApprovalProcessMetadata Meta()
		{
			return meta;
		}	
		
		public Guid DataID => base._dataID;

		public bool MultiProviderMode => false;

        public esColumnMetadataCollection Columns => base._columns;

        #region ColumnNames
		public class ColumnNames
		{ 
			public const string Id = "Id";
			public const string PostScanDocumentId = "PostScanDocumentId";
			public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			public const string ApprovalProcessGroupMemberId = "ApprovalProcessGroupMemberId";
			public const string ModifiedUtc = "ModifiedUtc";
			public const string ApprovalProcessGroupMemberUserId = "ApprovalProcessGroupMemberUserId";
		}
		#endregion
		
		#region PropertyNames
		public class PropertyNames
		{ 
			public const string Id = "Id";
			public const string PostScanDocumentId = "PostScanDocumentId";
			public const string ApprovalProcessGroupId = "ApprovalProcessGroupId";
			public const string ApprovalProcessGroupMemberId = "ApprovalProcessGroupMemberId";
			public const string ModifiedUtc = "ModifiedUtc";
			public const string ApprovalProcessGroupMemberUserId = "ApprovalProcessGroupMemberUserId";
		}
		#endregion

		/// <summary>
		/// Looks up the delegate for mapName and invokes it. An unregistered name makes the
		/// dictionary indexer throw KeyNotFoundException before the null branch is reached.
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
		/// Called once, from the initializer of _esDefault. Adding "esDefault" a second time would
		/// make Dictionary.Add throw ArgumentException.
		/// </summary>
		static private int RegisterDelegateesDefault()
		{
			// Creating the dictionary and the instance, and registering the delegate, all happen
			// under one lock on the type object.
			lock (typeof(PostScanDocumentApprovalProcessMetadata))
			{
				if(PostScanDocumentApprovalProcessMetadata.mapDelegates == null)
				{
					PostScanDocumentApprovalProcessMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, esMetadata.MapToMeta>();
				}

				if (PostScanDocumentApprovalProcessMetadata.meta == null)
				{
					PostScanDocumentApprovalProcessMetadata.meta = new PostScanDocumentApprovalProcessMetadata();
				}
				// Binds the delegate to the shared instance, so the map it builds is stored in
				// that instance's _providerMetadataMaps.
				var mapMethod = new esMetadata.MapToMeta(PostScanDocumentApprovalProcessMetadata.meta.esDefault);
				mapDelegates.Add("esDefault", mapMethod);
				// Calling the delegate here builds and caches the map during type initialization
				// rather than on the first lookup.
				mapMethod("esDefault");
			}
			return 0;
		}
		
		/// <summary>
		/// Builds the provider map when _providerMetadataMaps has no entry under mapName, then
		/// returns the entry stored under "esDefault".
		/// </summary>
		private esProviderSpecificMetadata esDefault(string mapName)
		{
			if (!_providerMetadataMaps.ContainsKey(mapName))
			{
				esProviderSpecificMetadata meta = new esProviderSpecificMetadata();
				// Each entry pairs a property name with its database type and .NET type, matching
				// the column list in the constructor.
				meta.AddTypeMap(@"Id", new esTypeMap(@"uniqueidentifier", @"System.Guid"));				
				meta.AddTypeMap(@"PostScanDocumentId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));				
				meta.AddTypeMap(@"ApprovalProcessGroupId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));				
				meta.AddTypeMap(@"ApprovalProcessGroupMemberId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));				
				meta.AddTypeMap(@"ModifiedUtc", new esTypeMap(@"datetime", @"System.DateTime"));				
				meta.AddTypeMap(@"ApprovalProcessGroupMemberUserId", new esTypeMap(@"uniqueidentifier", @"System.Guid"));	
				

				meta.Source = "PostScanDocumentApprovalProcess";
				meta.Destination = "PostScanDocumentApprovalProcess";
				
				// These procedures are used when the connection runs in stored-procedure mode; the
				// entity's primary-key load passes them a single "Id" parameter.
				meta.spInsert = "proc_PostScanDocumentApprovalProcessInsert";				
				meta.spUpdate = "proc_PostScanDocumentApprovalProcessUpdate";		
				meta.spDelete = "proc_PostScanDocumentApprovalProcessDelete";
				meta.spLoadAll = "proc_PostScanDocumentApprovalProcessLoadAll";
				meta.spLoadByPrimaryKey = "proc_PostScanDocumentApprovalProcessLoadByPrimaryKey";
				
				this._providerMetadataMaps["esDefault"] = meta;
			}

			return this._providerMetadataMaps["esDefault"];
		}
		#endregion
		
		/// <summary>
		/// Initializing this field triggers RegisterDelegateesDefault during type initialization;
		/// the 0 it returns is not read anywhere in this class.
		/// </summary>
		static private int _esDefault = RegisterDelegateesDefault();
	}
}
