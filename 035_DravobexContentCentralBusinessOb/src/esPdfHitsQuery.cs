/*
 * Dynamic-query base for PdfHits. It takes its column metadata from PdfHitsMetadata's shared
 * instance and exposes one query item for each column, which where clauses use.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPdfHitsQuery : esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return PdfHitsMetadata.Meta(); }
		}	
		
		/// <summary>
		/// Each access builds a new item bound to this query, the column name and its system type.
		/// </summary>
		public esQueryItem Id
		{
			get {return new esQueryItem(this, PdfHitsMetadata.ColumnNames.Id, esSystemType.Guid);}
		} 
		
		public esQueryItem DocSearchEncoded
		{
			get {return new esQueryItem(this, PdfHitsMetadata.ColumnNames.DocSearchEncoded, esSystemType.String);}
		} 
		
		public esQueryItem CreatedUtc
		{
			get {return new esQueryItem(this, PdfHitsMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);}
		} 
	
	}
}
