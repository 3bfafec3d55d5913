/*
 * Abstract base for dynamic queries over login sessions. Each property yields an esQueryItem for
 * one LoginSessionMetadata column, used as in query.Where(query.Id == id) in esLoginSession. Meta
 * supplies the LoginSessionMetadata singleton to the query engine.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
    abstract public class esLoginSessionQuery : esDynamicQuery
	{
		protected esLoginSessionQuery()
		{
		}
		
		/// <summary>
		/// Returns the shared metadata instance instead of creating one per query.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return LoginSessionMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Each access builds a new item tied to this query, carrying the column name and the
		/// esSystemType the column is treated as.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem IPAddress
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.IPAddress, esSystemType.String); }
		} 
		
		public esQueryItem AspNetSessionId
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.AspNetSessionId, esSystemType.String); }
		} 
		
		public esQueryItem LoginUtc
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.LoginUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem LastAccessedUtc
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.LastAccessedUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem IsProcessingPage
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.IsProcessingPage, esSystemType.Boolean); }
		} 
		
		public esQueryItem IsLoggedOutForOverLimit
		{
			get { return new esQueryItem(this, LoginSessionMetadata.ColumnNames.IsLoggedOutForOverLimit, esSystemType.Boolean); }
		} 
	}
}
