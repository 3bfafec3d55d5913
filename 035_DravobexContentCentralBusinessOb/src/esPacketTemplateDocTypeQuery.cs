/*
 * Dynamic query base for PacketTemplateDocType. Each property returns an esQueryItem bound to this
 * query with its column name and type, which callers combine in expressions such as
 * query.Where(query.Id == id). Meta points at the shared PacketTemplateDocTypeMetadata instance.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPacketTemplateDocTypeQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return PacketTemplateDocTypeMetadata.Meta(); }
		}
		
		/// <summary>
		/// Builds a new item on every access, so reading Id twice gives two separate objects for
		/// the same column.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem RequiredForCompletion
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.RequiredForCompletion, esSystemType.Boolean); }
		} 
		
		public esQueryItem LookupFieldValues
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.LookupFieldValues, esSystemType.Boolean); }
		} 
		
		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		} 
		
		public esQueryItem FinalSortDocTypeFieldId
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDocTypeFieldId, esSystemType.Guid); }
		} 
		
		/// <summary>
		/// FinalSortDir is the only string-typed item here.
		/// </summary>
		public esQueryItem FinalSortDir
		{
			get { return new esQueryItem(this, PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDir, esSystemType.String); }
		} 
		
	}
}
