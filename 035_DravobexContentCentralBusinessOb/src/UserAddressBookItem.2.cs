using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("UserAddressBookItemCollection")]
	public class UserAddressBookItemCollection : esUserAddressBookItemCollection, System.Collections.Generic.IEnumerable<UserAddressBookItem>
	{
	   private UserAddressBookItemQuery query;

		/// <summary>
		/// Loads the user's address book items sorted by ContactName.
		/// </summary>
		public bool LoadByUser( Guid userId )
		{
			Query.Where( Query.UserId.Equal( userId ) );
			Query.OrderBy( Query.ContactName.Ascending );
			return Query.Load();
		}

		/// <summary>
		/// Paged load for a single user's address book with optional contact search and column sort.
		/// Returns total matching count in totalCount.
		/// </summary>
		/// <param name="startRow">Starting row in query order; use 0 for the first page.</param>
		/// <param name="endRow">Ending row in query order. Combined with startRow to compute the page size; the query is paged once via es.PageNumber.</param>
		/// <param name="sortBy">CLR member name: ContactName, CompanyName, Email, Fax.</param>
		public bool LoadPageByUser( Guid userId, string search, string sortBy, bool sortDesc, int startRow, int endRow, out int totalCount )
		{
			// Negative start rows are clamped so the page arithmetic below never divides into a
			// negative row.
			if( startRow < 0 )
				startRow = 0;

			int pageSize = endRow - startRow;

			// An endRow at or before startRow would give a zero or negative size; forcing 1 keeps
			// the division below defined and still returns one row.
			if( pageSize < 1 )
				pageSize = 1;

			// EntitySpaces pages are 1-based. With startRow 40 and endRow 60, pageSize is 20 and
			// this gives page 3. A startRow that is not a multiple of pageSize is rounded down to
			// its page start, so 45..65 also loads rows 40..59.
			int pageNumber = (startRow / pageSize) + 1;

			// The count runs on a separate collection with the same filter, so this collection's
			// query carries no CountAll flag when it loads the page.
			totalCount = CountByUser( userId, search );

			// With no matches the page query is skipped and the collection stays empty.
			if( totalCount == 0 )
				return false;

			ApplyUserAndSearchFilter( Query, userId, search );

			ApplySort( Query, sortBy, sortDesc );

			Query.es.PageNumber = pageNumber;
			Query.es.PageSize = pageSize;

			return Query.Load();
		}

		private static int CountByUser( Guid userId, string search )
		{
			UserAddressBookItemCollection col = new UserAddressBookItemCollection();
			ApplyUserAndSearchFilter( col.Query, userId, search );

			col.Query.es.CountAll = true;

			return (int) col.Query.ExecuteScalar();
		}

		private static void ApplyUserAndSearchFilter( UserAddressBookItemQuery q, Guid userId, string search )
		{
			q.Where( q.UserId.Equal( userId ) );

			if( !string.IsNullOrWhiteSpace( search ) )
			{
				// The trimmed search is wrapped for a contains match; wildcard characters typed by
				// the user pass straight into the LIKE pattern.
				string like = "%" + search.Trim() + "%";

				// Any of the four columns matching is enough, and the group is combined with the
				// user filter by a separate Where.
				q.Where
				(
					q.Or
					(
						q.ContactName.Like( like ),
						q.CompanyName.Like( like ),
						q.Email.Like( like ),
						q.Fax.Like( like )
					)
				);
			}
		}

		private static void ApplySort( UserAddressBookItemQuery q, string sortBy, bool sortDesc )
		{
			// A null sortBy falls back to contact name; matching is case-insensitive, so "Email"
			// and "email" both select the e-mail column.
			string key = (sortBy ?? "contactName").ToLowerInvariant();

			EntitySpaces.Interfaces.esQueryItem primaryField;

			switch( key )
			{
				case "companyname": primaryField = q.CompanyName; break;
				case "email": primaryField = q.Email; break;
				case "fax": primaryField = q.Fax; break;
				// Unknown keys are rewritten so the secondary ContactName sort below is not added
				// twice.
				default: primaryField = q.ContactName; key = "contactname"; break;
			}

			q.OrderBy( sortDesc ? primaryField.Descending : primaryField.Ascending );

			// Stable secondary sort by ContactName so paging is deterministic when the
			// primary sort has ties (e.g., multiple contacts at the same company).
			if( key != "contactname" )
			{
				q.OrderBy( q.ContactName.Ascending );
			}

			// Id is the final tiebreaker, so two contacts with the same name still keep one fixed
			// order across pages.
			q.OrderBy( q.Id.Ascending );
		}

		/// <summary>
		/// Loads the user's address book items that have an e-mail address, sorted by ContactName.
		/// </summary>
		public bool LoadByUserForEmail( Guid userId )
		{
			// Only an empty string is excluded here; rows whose Email is null fall under SQL's
			// NotEqual semantics instead.
			Query.Where( Query.And( Query.UserId.Equal(userId), Query.Email.NotEqual("") ) );
			Query.OrderBy( Query.ContactName.Ascending );
			return Query.Load();
		}

		/// <summary>
		/// Loads the user's address book items that have a fax number, sorted by ContactName.
		/// </summary>
		public bool LoadByUserForFax( Guid userId )
		{
			Query.Where( Query.And( Query.UserId.Equal(userId), Query.Fax.NotEqual("") ) );
			Query.OrderBy( Query.ContactName.Ascending );
			return Query.Load();
		}

		public UserAddressBookItemCollection()
		{
		}

		/// <summary>
		/// Copies the entities into a new list; later changes to the collection do not show up in
		/// it.
		/// </summary>
		static public implicit operator System.Collections.Generic.List<UserAddressBookItem>(UserAddressBookItemCollection coll)
		{
			System.Collections.Generic.List<UserAddressBookItem> list = new System.Collections.Generic.List<UserAddressBookItem>();
			
			foreach (UserAddressBookItem emp in coll)
			{
				list.Add(emp);
			}
			return list;
		}

		override protected IMetadata Meta { get { return UserAddressBookItemMetadata.Meta(); } }

		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserAddressBookItemQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}

		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserAddressBookItem(row);
		}

		override protected esEntity CreateEntity()
		{
			return new UserAddressBookItem();
		}

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public UserAddressBookItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserAddressBookItemQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces any query built so far, and hooks the given one to this collection's load
		/// callback and connection.
		/// </summary>
		public bool Load(UserAddressBookItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		new public UserAddressBookItem AddNew()
		{
			UserAddressBookItem entity = base.AddNewEntity() as UserAddressBookItem;
			return entity;
		}

		new public UserAddressBookItem FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as UserAddressBookItem;
		}

		/// <summary>
		/// Entries that are not UserAddressBookItem come through as null rather than throwing.
		/// </summary>
		System.Collections.Generic.IEnumerator<UserAddressBookItem> System.Collections.Generic.IEnumerable<UserAddressBookItem>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as UserAddressBookItem;
			}
		}
	}
	
	[Serializable]
	public class UserAddressBookItemQuery : esUserAddressBookItemQuery
	{
		public UserAddressBookItemQuery()
		{
		}
		
		public UserAddressBookItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
