/*
 * Serves as the query base for completion records, with Meta returning the shared metadata
 * instance. Each column property builds a Guid-typed query item from the metadata's column name.
 */
using System;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkQueueDocumentCompletionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkQueueDocumentCompletionMetadata.Meta(); }
		}

		#region Columns
		
		/// <summary>
		/// Each access creates a new item bound to this query instance.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkQueueDocumentCompletionMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem WorkQueueDocumentId
		{
			get { return new esQueryItem(this, WorkQueueDocumentCompletionMetadata.ColumnNames.WorkQueueDocumentId, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, WorkQueueDocumentCompletionMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		#endregion
		
	}
}
