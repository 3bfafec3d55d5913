/*
 * Supplies column references for CaptureJobInputItem dynamic queries. Each property returns a new
 * esQueryItem bound to this query, carrying the column name from CaptureJobInputItemMetadata and
 * its system type. These references go into expressions such as the query.Id == id filter used by
 * the entity's primary-key load. Meta gives the base query the same metadata. The class is
 * abstract and its constructor is protected, so queries come from a concrete subclass.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esCaptureJobInputItemQuery : esDynamicQuery
	{
		/// <summary>
		/// Fetches the metadata from CaptureJobInputItemMetadata.Meta() each time the base query
		/// asks for it.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return CaptureJobInputItemMetadata.Meta();
			}
		}
		
	

		/// <summary>
		/// A new esQueryItem is built on every read, so each use in an expression is a separate
		/// object; it is tagged Guid to match the entity's Id property.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem CaptureJobId
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.CaptureJobId, esSystemType.Guid);
			}
		}
		
		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.Name, esSystemType.String);
			}
		}
		
		public esQueryItem LastWriteTimeUtcTicks
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.LastWriteTimeUtcTicks, esSystemType.Int64);
			}
		}
		
		public esQueryItem ItemGroup
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.ItemGroup, esSystemType.Guid);
			}
		}
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		}
		
		public esQueryItem LastItemInGroup
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.LastItemInGroup, esSystemType.Boolean);
			}
		}
		
		public esQueryItem QueuedForSplit
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.QueuedForSplit, esSystemType.Boolean);
			}
		}
		
		public esQueryItem SinglePageSplitComplete
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.SinglePageSplitComplete, esSystemType.Boolean);
			}
		}
		
		public esQueryItem NoQCardMessageSent
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.NoQCardMessageSent, esSystemType.Boolean);
			}
		}
		
		public esQueryItem QCardId
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.QCardId, esSystemType.Int32);
			}
		}
		
		public esQueryItem EmailCaptureFieldsXml
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.EmailCaptureFieldsXml, esSystemType.String);
			}
		}
		
		public esQueryItem DirectScanLastPage
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.DirectScanLastPage, esSystemType.Boolean);
			}
		}
		
		public esQueryItem Priority
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.Priority, esSystemType.Int32);
			}
		}
		
		public esQueryItem DisableXmlOdbcLookup
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.DisableXmlOdbcLookup, esSystemType.Boolean);
			}
		}
		
		public esQueryItem DisableXmlWorkflowProcessing
		{
			get
			{
				return new esQueryItem(this, CaptureJobInputItemMetadata.ColumnNames.DisableXmlWorkflowProcessing, esSystemType.Boolean);
			}
		}
		
		/// <summary>
		/// Protected, so only subclasses can construct a query.
		/// </summary>
		protected esCaptureJobInputItemQuery()
		{
		}
	}
}
