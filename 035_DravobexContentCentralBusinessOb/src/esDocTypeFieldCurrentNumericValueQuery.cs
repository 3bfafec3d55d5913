/*
 * Dynamic query base for the DocTypeFieldCurrentNumericValue table. Meta hands the shared metadata
 * instance to the query engine. Each column property returns a new esQueryItem, typed Guid or
 * Int64, for building conditions such as query.DocTypeFieldId == id.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldCurrentNumericValueQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldCurrentNumericValueMetadata.Meta();
			}
		}	
		
		
		
		public esQueryItem DocTypeFieldId
		{
			get
			{
                return new esQueryItem(this, DocTypeFieldCurrentNumericValueMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem CurrentValue
		{
			get
			{
                return new esQueryItem(this, DocTypeFieldCurrentNumericValueMetadata.ColumnNames.CurrentValue, esSystemType.Int64);
			}
		} 
		
	}
}
