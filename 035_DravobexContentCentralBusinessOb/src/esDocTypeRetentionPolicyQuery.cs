/*
 * Exposes the DocTypeRetentionPolicy columns as query items for building dynamic SQL filters, such
 * as the DocTypeId comparison in LoadByPrimaryKeyDynamic. Meta returns the shared metadata
 * instance. Each column property returns a new esQueryItem bound to this query, with the column
 * name from ColumnNames and the matching system type.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypeRetentionPolicyQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeRetentionPolicyMetadata.Meta();
			}
		}	
		
		#region QueryItem Properties
		
		/// <summary>
		/// Each read creates a new item, so an expression like query.Enabled == true builds its own
		/// condition every time.
		/// </summary>
		public esQueryItem Enabled
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.Enabled, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem PeriodBase
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.PeriodBase, esSystemType.Decimal);
			}
		} 
		
		public esQueryItem PeriodMultiplier
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.PeriodMultiplier, esSystemType.Int32);
			}
		} 
		
		public esQueryItem PeriodDescription
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.PeriodDescription, esSystemType.String);
			}
		} 
		
		public esQueryItem ProcessInterval
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.ProcessInterval, esSystemType.String);
			}
		} 
		
		public esQueryItem ProcessStartDay
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.ProcessStartDay, esSystemType.Int32);
			}
		} 
		
		public esQueryItem ProcessStartHour
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.ProcessStartHour, esSystemType.Int32);
			}
		} 
		
		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, DocTypeRetentionPolicyMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		} 
		
		#endregion
		
	}

	
}
