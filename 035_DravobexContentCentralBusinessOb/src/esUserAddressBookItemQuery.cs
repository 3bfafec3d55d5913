/*
 * Column handles for building dynamic queries on the address-book table, all resolved against the
 * shared UserAddressBookItemMetadata instance. Each property returns a new esQueryItem tied to
 * this query, carrying the column's name and system type. That lets an expression like query.Id ==
 * id in LoadByPrimaryKeyDynamic name the right column and compare it as a Guid.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserAddressBookItemQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return UserAddressBookItemMetadata.Meta();
			}
		}

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, UserAddressBookItemMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, UserAddressBookItemMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		}
		
		public esQueryItem Email
		{
			get
			{
				return new esQueryItem(this, UserAddressBookItemMetadata.ColumnNames.Email, esSystemType.String);
			}
		}
		
		public esQueryItem Fax
		{
			get
			{
				return new esQueryItem(this, UserAddressBookItemMetadata.ColumnNames.Fax, esSystemType.String);
			}
		}
		
		public esQueryItem ContactName
		{
			get
			{
				return new esQueryItem(this, UserAddressBookItemMetadata.ColumnNames.ContactName, esSystemType.String);
			}
		}
		
		public esQueryItem CompanyName
		{
			get
			{
				return new esQueryItem(this, UserAddressBookItemMetadata.ColumnNames.CompanyName, esSystemType.String);
			}
		}

	}
}
