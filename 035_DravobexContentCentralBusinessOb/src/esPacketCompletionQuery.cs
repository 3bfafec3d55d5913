/*
 * Typed query base for the PacketCompletion table, with one esQueryItem property per column.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esPacketCompletionQuery : esDynamicQuery
	{
		/// <summary>
		/// Resolves column metadata through the PacketCompletionMetadata instance, whose names the
		/// entity and collection also use.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return PacketCompletionMetadata.Meta(); }
		}
		

		#region Parameters
		
		/// <summary>
		/// Every access returns a new esQueryItem tied to this query, so query.Id == id builds a
		/// comparison on the Id column, as LoadByPrimaryKeyDynamic does.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, PacketCompletionMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, PacketCompletionMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem PacketTemplateKeyFieldValue
		{
			get { return new esQueryItem(this, PacketCompletionMetadata.ColumnNames.PacketTemplateKeyFieldValue, esSystemType.String); }
		} 
		
		public esQueryItem CompletionType
		{
			get { return new esQueryItem(this, PacketCompletionMetadata.ColumnNames.CompletionType, esSystemType.String); }
		} 
		
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, PacketCompletionMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime); }
		} 
		
		#endregion
		
	}
}
