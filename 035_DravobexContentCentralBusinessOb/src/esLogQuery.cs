/*
 * Provides an abstract dynamic-query base for the Log table: it supplies the LogMetadata singleton
 * to the query engine and one query item per column. Each item carries the column name from
 * LogMetadata.ColumnNames and the matching system type. Callers build filters from these items, as
 * in query.Where(query.LogID == logID) in esLog.
 */
using System;

using EntitySpaces.Interfaces;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml.Serialization;


using EntitySpaces.DynamicQuery;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esLogQuery : esDynamicQuery
	{
		/// <summary>
		/// Ties the query to the singleton Log metadata, so table, column and type information all
		/// come from LogMetadata.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return LogMetadata.Meta(); }
		}
		
		
		
		/// <summary>
		/// Each access builds a new item bound to this query. The expression query.LogID == logID
		/// therefore yields a fresh condition every time it is evaluated.
		/// </summary>
		public esQueryItem LogID
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.LogID, esSystemType.Int32); }
		}
		
		public esQueryItem EventID
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.EventID, esSystemType.Int32); }
		}
		
		public esQueryItem Priority
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.Priority, esSystemType.Int32); }
		}
		
		public esQueryItem Severity
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.Severity, esSystemType.String); }
		}
		
		public esQueryItem Title
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.Title, esSystemType.String); }
		}
		
		public esQueryItem Timestamp
		{
			// Timestamp is the only item with the DateTime type; the items above it are Int32 and
			// the rest are strings.
			get { return new esQueryItem(this, LogMetadata.ColumnNames.Timestamp, esSystemType.DateTime); }
		}
		
		public esQueryItem MachineName
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.MachineName, esSystemType.String); }
		}
		
		public esQueryItem AppDomainName
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.AppDomainName, esSystemType.String); }
		}
		
		public esQueryItem ProcessID
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.ProcessID, esSystemType.String); }
		}
		
		public esQueryItem ProcessName
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.ProcessName, esSystemType.String); }
		}
		
		public esQueryItem ThreadName
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.ThreadName, esSystemType.String); }
		}
		
		public esQueryItem Win32ThreadId
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.Win32ThreadId, esSystemType.String); }
		}
		
		public esQueryItem Message
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.Message, esSystemType.String); }
		}
		
		public esQueryItem FormattedMessage
		{
			get { return new esQueryItem(this, LogMetadata.ColumnNames.FormattedMessage, esSystemType.String); }
		}
		
	}
}
