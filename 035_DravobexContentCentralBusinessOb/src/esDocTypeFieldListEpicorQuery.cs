/*
 * Exposes the table's columns as query items for building dynamic SQL, each bound to the shared
 * metadata instance for its column name and type.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldListEpicorQuery : esDynamicQuery
	{
	    /// <summary>
	    /// Returns the shared singleton instead of building metadata per query.
	    /// </summary>
	    override protected IMetadata Meta
		{
            get { return DocTypeFieldListEpicorMetadata.Meta(); }
		}

		#region QueryItem
		
		/// <summary>
		/// Each getter returns a new item bound to this query, so an expression such as query.Id ==
		/// id yields a condition that Where can attach.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListEpicorMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListEpicorMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem ResourceType
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListEpicorMetadata.ColumnNames.ResourceType, esSystemType.String);
			}
		} 
		
		public esQueryItem ResourceField
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListEpicorMetadata.ColumnNames.ResourceField, esSystemType.String);
			}
		} 
		
		public esQueryItem LastCacheRefreshUtc
		{
			get
			{
				return new esQueryItem(this, DocTypeFieldListEpicorMetadata.ColumnNames.LastCacheRefreshUtc, esSystemType.DateTime);
			}
		} 
		
		#endregion
		
	}
}
