/*
 * Builds typed column references for dynamic queries on the QCard table. Each property returns a
 * new esQueryItem that binds this query to one column name from QCardMetadata and its system type,
 * so calls such as query.Where(query.Id == id) in esQCard compare against the right column with
 * the right type. The Meta override hands the same metadata to the query engine.
 */
using System;
using System.Data.Common;


using EntitySpaces.Core;
using EntitySpaces.Interfaces;



namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'QCard' table
	/// </summary>

	[Serializable]
	abstract public class esQCardQuery : esDynamicQuery
	{
		/// <summary>
		/// The query engine reads table and column definitions from here.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return QCardMetadata.Meta();
			}
		}	
		
		#region Id

		public esQueryItem Id
		{
			get
			{
				// A new item is built on every access, so two reads give separate objects that
				// refer to the same column.
				return new esQueryItem(this, QCardMetadata.ColumnNames.Id, esSystemType.Int32);
			}
		}


		#endregion

		#region Barcode

		public esQueryItem Barcode
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.Barcode, esSystemType.String);
			}
		}


		#endregion

		#region QCardVersion

		public esQueryItem QCardVersion
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.QCardVersion, esSystemType.String);
			}
		}


		#endregion

		#region Action

		public esQueryItem Action
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.Action, esSystemType.String);
			}
		}


		#endregion

		#region UserId

		public esQueryItem UserId
		{
			get
			{
				// Tagged as Guid, so comparisons against this item are typed as Guid.
				return new esQueryItem(this, QCardMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		}


		#endregion

		#region DocumentId

		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.DocumentId, esSystemType.Guid);
			}
		}


		#endregion

		#region FieldsXml

		public esQueryItem FieldsXml
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.FieldsXml, esSystemType.String);
			}
		}


		#endregion

		#region FixedPageCount

		public esQueryItem FixedPageCount
		{
			get
			{
				// Tagged as Int32, like Id.
				return new esQueryItem(this, QCardMetadata.ColumnNames.FixedPageCount, esSystemType.Int32);
			}
		}


		#endregion

		#region CodingTime

		public esQueryItem CodingTime
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.CodingTime, esSystemType.String);
			}
		}


		#endregion

		#region CreatedUtc

		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		}


		#endregion

		#region LastUsedUtc

		public esQueryItem LastUsedUtc
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.LastUsedUtc, esSystemType.DateTime);
			}
		}


		#endregion

		#region Disabled

		public esQueryItem Disabled
		{
			get
			{
				// Boolean column; a comparison like query.Disabled == true filters on it.
				return new esQueryItem(this, QCardMetadata.ColumnNames.Disabled, esSystemType.Boolean);
			}
		}


		#endregion

		#region QueueType

		public esQueryItem QueueType
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.QueueType, esSystemType.String);
			}
		}


		#endregion

		#region DocTypeId

		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		}


		#endregion

		#region CaptureSource

		public esQueryItem CaptureSource
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.CaptureSource, esSystemType.String);
			}
		}


		#endregion

		#region FolderOverride

		public esQueryItem FolderOverride
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.FolderOverride, esSystemType.String);
			}
		}


		#endregion

		#region BaseNameOverride

		public esQueryItem BaseNameOverride
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.BaseNameOverride, esSystemType.String);
			}
		}


		#endregion

		#region ApprovalProcessesXml

		public esQueryItem ApprovalProcessesXml
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.ApprovalProcessesXml, esSystemType.String);
			}
		}


		#endregion

		#region SkipOdbcLookup

		public esQueryItem SkipOdbcLookup
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.SkipOdbcLookup, esSystemType.Boolean);
			}
		}


		#endregion

		#region SkipWorkflowProcessing

		public esQueryItem SkipWorkflowProcessing
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.SkipWorkflowProcessing, esSystemType.Boolean);
			}
		}


		#endregion

		#region ReservedDocumentId

		public esQueryItem ReservedDocumentId
		{
			get
			{
				return new esQueryItem(this, QCardMetadata.ColumnNames.ReservedDocumentId, esSystemType.Guid);
			}
		}


		#endregion

		/// <summary>
		/// Protected, so only derived query classes can create one.
		/// </summary>
		protected esQCardQuery()
		{
		}

    }			
}
