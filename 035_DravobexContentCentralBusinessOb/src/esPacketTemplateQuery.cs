/*
 * Typed query over the PacketTemplate table, built on EntitySpaces esDynamicQuery. Each property
 * returns a new esQueryItem that names one column and its esSystemType, for use in conditions such
 * as query.Id == id in esPacketTemplate. Column names and metadata come from
 * PacketTemplateMetadata. The class is abstract, so a derived query is what gets created.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPacketTemplateQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the shared metadata instance; the first call makes PacketTemplateMetadata run
		/// its static initialization.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return PacketTemplateMetadata.Meta();
			}
		}	
		
		public esQueryItem Id
		{
			get
			{
				// A new item is built on every read, typed as Guid to match the uniqueidentifier
				// Id column.
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.Name, esSystemType.String);
			}
		} 
		
		public esQueryItem Description
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.Description, esSystemType.String);
			}
		} 
		
		public esQueryItem KeyDocTypeFieldId
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Enabled
		{
			get
			{
				// Typed as Boolean, matching the bit columns in the provider map.
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.Enabled, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem PrimaryDocTypeId
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.PrimaryDocTypeId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem PrimarySortGlobalFieldId
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.PrimarySortGlobalFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem PrimarySortNullsLast
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.PrimarySortNullsLast, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem SecondarySortGlobalFieldId
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.SecondarySortGlobalFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem SecondarySortNullsLast
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.SecondarySortNullsLast, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem PrimarySortDirection
		{
			get
			{
				// Typed as String for the varchar direction column, whose stored value is limited
				// to four characters.
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.PrimarySortDirection, esSystemType.String);
			}
		} 
		
		public esQueryItem SecondarySortDirection
		{
			get
			{
				return new esQueryItem(this, PacketTemplateMetadata.ColumnNames.SecondarySortDirection, esSystemType.String);
			}
		} 
		
	}
}
