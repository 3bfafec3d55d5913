/*
 * Typed query base for the DocumentPacketCompletion table. Its Meta points at the
 * DocumentPacketCompletionMetadata instance, and each column property returns a fresh esQueryItem
 * bound to this query, carrying the column's name and type, for use in Where and Select
 * expressions.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentPacketCompletionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return DocumentPacketCompletionMetadata.Meta(); }
		}
		

		#region Parameters
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, DocumentPacketCompletionMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		} 
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, DocumentPacketCompletionMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem CompletionType
		{
			get { return new esQueryItem(this, DocumentPacketCompletionMetadata.ColumnNames.CompletionType, esSystemType.String); }
		} 
		
		#endregion
		
	}
}
