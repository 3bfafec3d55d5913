/*
 * Dynamic query over UserDefaultDocType. Meta points the query at the shared
 * UserDefaultDocTypeMetadata singleton, and each property yields a Guid-typed esQueryItem for one
 * column.
 */
using System;
using EntitySpaces.Interfaces;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDefaultDocTypeQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return UserDefaultDocTypeMetadata.Meta(); }
		}

		#region QueryItem Properties

		/// <summary>
		/// Each access builds a fresh item tied to this query. Id is the key column that
		/// LoadByPrimaryKeyDynamic filters on.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserDefaultDocTypeMetadata.ColumnNames.Id, esSystemType.Guid); }
		}
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserDefaultDocTypeMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		public esQueryItem CatalogId
		{
			get { return new esQueryItem(this, UserDefaultDocTypeMetadata.ColumnNames.CatalogId, esSystemType.Guid); }
		}
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, UserDefaultDocTypeMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		}
		#endregion

	}
}
