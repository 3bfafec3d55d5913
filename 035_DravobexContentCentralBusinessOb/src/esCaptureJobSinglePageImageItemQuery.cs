/*
 * Abstract dynamic-query base for the single-page image item table, exposing one esQueryItem per
 * column for building filters such as the Id match in LoadByPrimaryKeyDynamic. Each property
 * creates a new item on every access, tied to this query, with the column name from
 * CaptureJobSinglePageImageItemMetadata and an esSystemType matching that column's metadata. Meta
 * returns the shared metadata singleton, so queries use the same column list and provider map as
 * the entity.
 */
using System;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItemQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the singleton built by the metadata class's static registration.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return CaptureJobSinglePageImageItemMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// A new item per access, so each use builds its own expression.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CaptureJobId
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CaptureJobInputItemId
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.CaptureJobInputItemId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem QCardId
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardId, esSystemType.Int32);
			}
		} 
		
		public esQueryItem ItemOrder
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.ItemOrder, esSystemType.Int32);
			}
		} 
		
		public esQueryItem BuildOrder
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.BuildOrder, esSystemType.Int32);
			}
		} 
		
		public esQueryItem QCardCheckComplete
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.QCardCheckComplete, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem Extension
		{
			get
			{
				// Typed as String to match the nvarchar column with its 50-character limit.
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.Extension, esSystemType.String);
			}
		} 
		
		public esQueryItem ZonalCheckComplete
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.ZonalCheckComplete, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem DirectScanLastPage
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.DirectScanLastPage, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem OcrComplete
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.OcrComplete, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem Priority
		{
			get
			{
				return new esQueryItem(this, CaptureJobSinglePageImageItemMetadata.ColumnNames.Priority, esSystemType.Int32);
			}
		} 
		
	}
}
