/*
 * Typed query base for UserTableViewField. Meta hands the query the shared
 * UserTableViewFieldMetadata instance, and each column property returns a new esQueryItem carrying
 * the column name and type. The entity's dynamic key lookup compares these items against values
 * inside Where.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserTableViewFieldQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return UserTableViewFieldMetadata.Meta();
			}
		}	
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, "UserId", esSystemType.Guid);
			}
		} 
		
		public esQueryItem FieldName
		{
			get
			{
				return new esQueryItem(this, "FieldName", esSystemType.String);
			}
		} 
		
		public esQueryItem FieldOrder
		{
			get
			{
				return new esQueryItem(this, "FieldOrder", esSystemType.Int32);
			}
		} 
		
		public esQueryItem FieldEnabled
		{
			get
			{
				return new esQueryItem(this, "FieldEnabled", esSystemType.Boolean);
			}
		} 
		
		public esQueryItem FieldWidth
		{
			get
			{
				return new esQueryItem(this, "FieldWidth", esSystemType.Int32);
			}
		} 
		
	}
}
