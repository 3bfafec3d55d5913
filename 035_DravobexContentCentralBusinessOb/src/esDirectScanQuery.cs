/*
 * Query columns for DirectScan, with metadata taken from the DirectScanMetadata singleton. Each
 * property returns a new esQueryItem bound to this query, naming the column and its type, for
 * building filters such as query.Id == id.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDirectScanQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DirectScanMetadata.Meta();
			}
		}	
		
		#region QueryItem Properties
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DirectScanMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem QCardId
		{
			get
			{
				return new esQueryItem(this, DirectScanMetadata.ColumnNames.QCardId, esSystemType.Int32);
			}
		} 
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, DirectScanMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		} 
		
		#endregion
	
	}
}
