/*
 * Abstract typed query for the DocTypeFieldRecognitionZoneCondition table. Meta hands the base
 * class the shared metadata instance, and each property returns a fresh esQueryItem naming one
 * column and its type, which callers combine in Where, as LoadByPrimaryKeyDynamic does with
 * DocTypeFieldRecognitionZoneId == key.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldRecognitionZoneConditionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldRecognitionZoneConditionMetadata.Meta();
			}
		}	
		

		public esQueryItem DocTypeFieldRecognitionZoneId
		{
			// A new item is built on every read rather than cached.
			get { return new esQueryItem(this, DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldRecognitionZoneId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeFieldValue
		{
			get { return new esQueryItem(this, DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldValue, esSystemType.String); }
		} 
		
		public esQueryItem ConditionOperator
		{
			get { return new esQueryItem(this, DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.ConditionOperator, esSystemType.String); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		} 
		
	}
}
