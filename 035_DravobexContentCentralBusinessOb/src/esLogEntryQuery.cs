/*
 * Typed column handles for dynamic queries on log entries, built the same way as the
 * grid-results-field query. Each property creates a new esQueryItem tied to this query, with a
 * column name from LogEntryMetadata and its system type, for use in Where and other query
 * expressions.
 */
using System;
using System.Xml.Serialization;

using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects 
{
	[Serializable]
	abstract public class esLogEntryQuery : esDynamicQuery
	{
		/// <summary>
		/// Points the base query at the log-entry metadata for table and column lookup.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return LogEntryMetadata.Meta(); }
		}	
		
		public esQueryItem Id
		{
			// The key here is Int32, unlike the Guid key of the grid-results-field query, so
			// comparisons against it take integer values.
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.Id, esSystemType.Int32); }
		} 
		
		public esQueryItem LogEntryKey
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.LogEntryKey, esSystemType.String); }
		} 
		
		public esQueryItem DatabaseEndpointId
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.DatabaseEndpointId, esSystemType.Int32); }
		} 
		
		public esQueryItem Action
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.Action, esSystemType.String); }
		} 
		
		public esQueryItem Message
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.Message, esSystemType.String); }
		} 
		
		public esQueryItem Source
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.Source, esSystemType.String); }
		} 
		
		public esQueryItem UserId
		{
			// The user, document and folder columns are Guid-typed and compare against Guid
			// values.
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocumentFolderId
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.DocumentFolderId, esSystemType.Guid); }
		} 
		
		public esQueryItem DateCreated
		{
			// Typed as DateTime, so date comparisons such as ranges on creation time apply to this
			// column.
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.DateCreated, esSystemType.DateTime); }
		} 
		
		public esQueryItem MachineName
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.MachineName, esSystemType.String); }
		} 
		
		public esQueryItem Version
		{
			get { return new esQueryItem(this, LogEntryMetadata.ColumnNames.Version, esSystemType.String); }
		}

	}
}
