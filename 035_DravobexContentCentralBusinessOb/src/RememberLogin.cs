/*
 * Stores and looks up remember-login records, each tied to a user by `UserId` with `Series` and
 * `Token` values. A cookie string is split into those three GUIDs by
 * `SplitRememberLoginCookieValue`; the `LoadCustom` overloads then match a row on user and series,
 * optionally also on token. `UpToUserByUserId` lazily loads the linked user and registers it so
 * `ApplyPreSaveKeys` copies its `Id` into `UserId` before save. The collection can load every row
 * for a user and bulk-delete rows created before a given UTC time.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class RememberLogin : esRememberLogin
	{
		private RememberLoginQuery query;

		/// <summary>
		/// Criteria are added to the cached query and combined so that both must match; call
		/// `QueryReset` before reusing the same instance for another lookup.
		/// </summary>
		public bool LoadCustom(System.Guid userId, System.Guid series)
		{
			RememberLoginQuery rlQuery = this.Query;
			rlQuery.Where(rlQuery.UserId.Equal(userId));
			rlQuery.Where(rlQuery.Series.Equal(series));
			return rlQuery.Load();
		}

		/// <summary>
		/// Matches user, series and token together; a stale token with the right series loads
		/// nothing and returns false.
		/// </summary>
		public bool LoadCustom(System.Guid userId, System.Guid series, Guid token)
		{
			RememberLoginQuery rlQuery = this.Query;
			rlQuery.Where(rlQuery.UserId.Equal(userId));
			rlQuery.Where(rlQuery.Series.Equal(series));
			rlQuery.Where(rlQuery.Token.Equal(token));
			return rlQuery.Load();
		}

		/// <summary>
		/// Expects up to three space-separated GUIDs in the order user, series, token. Every output
		/// starts as `Guid.Empty`, and any parse or null-input exception is swallowed, so callers
		/// must check for empty values.
		/// </summary>
		public static void SplitRememberLoginCookieValue(string input, out Guid userId, out Guid series, out Guid token)
		{
			userId = System.Guid.Empty;
			series = System.Guid.Empty;
			token = System.Guid.Empty;
			try
			{
				// The count of 3 caps the split, so any further spaces remain inside the third
				// piece.
				string[] splits = input.Split(new char[] { ' ' }, 3);
				// Parsing runs from the last piece backwards. If the token is malformed, the
				// exception stops the method before series or user are parsed, so all three stay
				// empty; a malformed user id leaves token and series already set.
				if( splits.Length > 2 ) {
					token = new Guid(splits[2]);
				}
				if( splits.Length > 1 ) {
					series = new Guid(splits[1]);
				}
				// A string with no spaces gives one piece, so only `userId` is parsed; series and
				// token stay empty.
				if( splits.Length > 0 ) {
					userId = new Guid(splits[0]);
				}
			} catch {
				// don't need to do anything with these exceptions 
				// we handle possibility of an empty guid later.
			}
		}

        #region UpTo...
		#region UpToUserByUserId - One To One
		/// <summary>
		/// Maps to User.Id by foreign key
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// The user is loaded once through the same connection name and cached; a null
				// `UserId` returns null without a query.
				if(this._UpToUserByUserId == null)
				{
					if(this.UserId != null)
					{
						this._UpToUserByUserId = new User();
						this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
						this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
						this._UpToUserByUserId.Query.Load();
					}
				}

				return this._UpToUserByUserId;
			}

			set
			{
				this.RemovePreSave("UpToUserByUserId");


				// The change notification is raised only when a different instance is assigned.
				bool changed = this._UpToUserByUserId != value;

				if(value == null)
				{
					// Clearing the navigation also clears the foreign key.
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		#endregion
		

		#endregion //UpTo...

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		/// <summary>
		/// Before save, a cached user's current `Id` is written into `UserId` unless this row is
		/// being deleted.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}


		public RememberLogin()
		{
		}

		public RememberLogin(DataRow row) : base(row)
		{
		}

		#region esParent
		[System.Xml.Serialization.XmlIgnore]
	    [System.ComponentModel.Browsable(false)]
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return RememberLoginMetadata.Meta();
			}
		}	
		#endregion
		
		
		protected override esRememberLoginQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new RememberLoginQuery();
				this.InitQuery(query);
			}
			return query;
		}
		
	    #region Query Logic
	    [System.ComponentModel.Browsable(false)]
		public RememberLoginQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new RememberLoginQuery();
					this.InitQuery(query);
				}
				
				return query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(RememberLoginQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
		    return this.Query.Load();
		}
		
		#endregion		
	}

	[Serializable]
	[System.Xml.Serialization.XmlType("RememberLoginCollection")]
	public class RememberLoginCollection : esRememberLoginCollection, IEnumerable<RememberLogin>
	{
		/// <summary>
		/// Loads every remember-login row for the user; the criterion stays on the cached
		/// collection query afterwards.
		/// </summary>
		public bool LoadCustom(System.Guid userId)
		{
			RememberLoginQuery rlQuery = this.Query;
			rlQuery.Where(rlQuery.UserId.Equal(userId));
			return rlQuery.Load();
		}

		public static int DeleteOlderThan(DateTime dtUtc)
		{
			// This collection is created only to supply the table name and the connection for
			// `ExecuteNonQuery`.
			var rlc = new RememberLoginCollection();
			string sql = String.Format("DELETE FROM [{0}] WHERE ([{1}] < @dt)", rlc.es.Source, RememberLoginMetadata.ColumnNames.CreatedUtc);
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("dt", dtUtc);
			return rlc.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql, parms);
		}

		public RememberLoginCollection()
		{
		}

	    #region Operators

	    public static implicit operator List<RememberLogin>(RememberLoginCollection coll)
        {
            List<RememberLogin> list = new List<RememberLogin>();
            
            foreach (RememberLogin emp in coll)
            {
                list.Add(emp);
            }
            
            return list;
        }
        #endregion
        
		private RememberLoginQuery query;

		#region esParent
		[System.Xml.Serialization.XmlIgnore]
	    [System.ComponentModel.Browsable(false)]
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return RememberLoginMetadata.Meta();
			}
		}
		#endregion

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new RememberLoginQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new RememberLogin(row);
		}

		protected override esEntity CreateEntity()
		{
			return new RememberLogin();
		}

	    #region Query Logic
	    [System.ComponentModel.Browsable(false)]
		public RememberLoginQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new RememberLoginQuery();
					this.InitQuery(query);
				}

				return query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(RememberLoginQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		public RememberLogin AddNew()
		{
			RememberLogin entity = base.AddNewEntity() as RememberLogin;
			return entity;
		}

		public RememberLogin FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as RememberLogin;
		}

		#region IEnumerable<RememberLogin> Members

		/// <summary>
		/// Items that are not `RememberLogin` come out as null because of the `as` cast.
		/// </summary>
		IEnumerator<RememberLogin> IEnumerable<RememberLogin>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as RememberLogin;
			}
		}

		#endregion
	}
	
	[Serializable]
	public class RememberLoginQuery : esRememberLoginQuery
	{
		public RememberLoginQuery()
		{

		}		
		
		public RememberLoginQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}	}

}
