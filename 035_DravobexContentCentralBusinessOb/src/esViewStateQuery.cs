/*
 * Exposes the ViewState table's four columns as query items for EntitySpaces dynamic queries, and
 * takes its column metadata from the shared ViewStateMetadata instance.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esViewStateQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return ViewStateMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each getter creates a new esQueryItem bound to this query and pairs the column name with
		/// its system type, so comparisons such as query.Id == value are typed. Repeated access
		/// returns distinct items.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, ViewStateMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem CreatedUtcTicks
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, ViewStateMetadata.ColumnNames.CreatedUtcTicks, EntitySpaces.Interfaces.esSystemType.Int64); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ViewStateData
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, ViewStateMetadata.ColumnNames.ViewStateData, EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem HashCode
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, ViewStateMetadata.ColumnNames.HashCode, EntitySpaces.Interfaces.esSystemType.Int64); }
		} 
		
	}
}
