/*
 * Builds dynamic queries over the RetroFolderFileBuildItem table for EntitySpaces. Meta hands the
 * query the shared RetroFolderFileBuildItemMetadata instance. Each column property creates an
 * esQueryItem bound to this query, carrying the column's name and system type. Comparisons such as
 * query.DocumentId == documentId turn these items into Where conditions, which is how the entity's
 * LoadByPrimaryKeyDynamic builds its filter. The class is abstract, so a concrete subclass
 * provides the instance.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esRetroFolderFileBuildItemQuery : esDynamicQuery
	{
		protected esRetroFolderFileBuildItemQuery()
		{
		}

		#region MetaData overrides
		
		/// <summary>
		/// Returns the metadata singleton; calling it also runs the metadata's static registration
		/// if that has not happened yet.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return RetroFolderFileBuildItemMetadata.Meta();
			}
		}
		#endregion
		
		#region QueryItem Members
		public esQueryItem DocumentId
		{
			get
			{
				// A new item is created on every read, so two reads give distinct objects tied to
				// the same query and column.
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		}
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem ModifiedUtc
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.ModifiedUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem OriginalFolder
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.OriginalFolder, esSystemType.String);
			}
		}
		
		public esQueryItem OriginalDocName
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.OriginalDocName, esSystemType.String);
			}
		}
		
		public esQueryItem OriginalBaseName
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.OriginalBaseName, esSystemType.String);
			}
		}
		
		public esQueryItem TempFolder
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.TempFolder, esSystemType.String);
			}
		}
		
		public esQueryItem TempBaseName
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.TempBaseName, esSystemType.String);
			}
		}
		
		public esQueryItem NewFolder
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.NewFolder, esSystemType.String);
			}
		}
		
		public esQueryItem NewBaseName
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.NewBaseName, esSystemType.String);
			}
		}
		
		public esQueryItem TempRenameComplete
		{
			get
			{
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.TempRenameComplete, esSystemType.Boolean);
			}
		}
		
		public esQueryItem FolderBuilderDocTypeTracker
		{
			get
			{
				// The byte-array column is queryable too, using the ByteArray system type.
				return new esQueryItem(this, RetroFolderFileBuildItemMetadata.ColumnNames.FolderBuilderDocTypeTracker, esSystemType.ByteArray);
			}
		}
		#endregion
		
	}
}
