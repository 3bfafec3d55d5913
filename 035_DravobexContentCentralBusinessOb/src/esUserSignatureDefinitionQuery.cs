/*
 * Typed query over the UserSignatureDefinition table. Each property returns a new esQueryItem
 * bound to this query for one column, named through UserSignatureDefinitionMetadata.ColumnNames
 * and tagged Guid or String to match that column.
 */
using System;
using System.Runtime.CompilerServices;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esUserSignatureDefinitionQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the shared metadata instance, which gives the query the table's columns and
		/// provider maps.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return UserSignatureDefinitionMetadata.Meta();	}
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserSignatureDefinitionMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, UserSignatureDefinitionMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserSignatureDefinitionMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, UserSignatureDefinitionMetadata.ColumnNames.Name, esSystemType.String); }
		} 
		
	}
}
