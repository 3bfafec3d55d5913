/*
 * Keeps one row of external identifiers per user, keyed by the user Id, and maps a QuickBooks
 * Online subject Guid to that user in both directions. SetQuickBooksOnlineSub first deletes every
 * row that already holds the subject, then fetches or creates the user's row and stores the
 * subject there. GetUserIdByQuickBooksOnlineSub reads the mapping back. A lazily loaded User is
 * registered for pre-save, and ApplyPreSaveKeys copies its Id into UserId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserExternalIdentifiers' table
	/// </summary>

	[Serializable]
	public class UserExternalIdentifiers : esUserExternalIdentifiers
	{
        /// <summary>
        /// Cached related user; null until UpToUser is read with UserId set, or until a user is
        /// assigned.
        /// </summary>
        private User _UpToUser;

        /// <summary>
        /// Shared by Query and GetDynamicQuery; conditions added to it persist until QueryReset.
        /// </summary>
        private UserExternalIdentifiersQuery query;

        /// <summary>
        /// Loads by user Id. When no row exists, it inserts and saves one with only UserId set, so
        /// callers always receive a saved row to update.
        /// </summary>
        private static UserExternalIdentifiers GetForUser(System.Guid userId)
        {
            UserExternalIdentifiers pRet = new UserExternalIdentifiers();

            if (pRet.LoadByPrimaryKey(userId) == false)
            {
                pRet.AddNew();
                pRet.UserId = userId;
                pRet.Save();
            }

            return pRet;
        }

        /// <summary>
        /// After this call, among rows written here, only this user's row holds the subject.
        /// </summary>
        public static void SetQuickBooksOnlineSub(Guid userId, Guid sub)
        {
            var coll = new UserExternalIdentifiersCollection();
            // Whole rows are deleted, not just the column, together with any other identifiers on
            // them. If the target user's own row already held this subject it is deleted too, and
            // GetForUser below then creates a fresh row for that user.
            if (coll.LoadByQuickBooksOnlineSub(sub))
            {
                coll.MarkAllAsDeleted();
                coll.Save();
            }

            // The row is fetched or created and saved first; the subject is then written by a
            // second save.
            var user = UserExternalIdentifiers.GetForUser(userId);
            user.QuickBooksOnlineSub = sub;
            user.Save();
        }

        /// <summary>
        /// Returns null when no row has this subject; otherwise returns the UserId of the loaded
        /// row.
        /// </summary>
        public static Guid? GetUserIdByQuickBooksOnlineSub(Guid sub)
        {
            Guid? ret = null;

            var external = new UserExternalIdentifiers();

            // Filters on the new entity's own query, which has no earlier conditions.
            var qry1 = external.Query;
            qry1.Where(qry1.QuickBooksOnlineSub.Equal(sub));

            if (qry1.Load())
            {
                ret = external.UserId.Value;
            }

            return ret;
        }

        #region Related Entities

        [XmlIgnore]
        public User UpToUser
        {
            get
            {
                // With no UserId nothing is loaded and null is returned. Otherwise a User on the
                // same named connection is registered for pre-save and loaded by Id, and it is
                // cached even if no row matches.
                if (this._UpToUser == null)
                {
                    if (this.UserId != null)
                    {
                        this._UpToUser = new User();
                        this._UpToUser.es.Connection.Name = this.es.Connection.Name;
                        base.SetPreSave("UpToUser", this._UpToUser);
                        this._UpToUser.Query.Where(this._UpToUser.Query.Id == this.UserId);
                        this._UpToUser.Query.Load();
                    }
                }
                return this._UpToUser;
            }
            set
            {
                // Drops the earlier pre-save registration. UserId is not written here;
                // ApplyPreSaveKeys copies the new user's Id at save time, and assigning null
                // leaves UserId unchanged.
                this.RemovePreSave("UpToUser");

                if (value == null)
                {
                    this._UpToUser = null;
                }
                else
                {
                    this._UpToUser = value;
                    this.SetPreSave("UpToUser", this._UpToUser);
                }

                // Raised on every assignment, including a repeat of the same user.
                this.OnPropertyChanged("UpToUser");
            }
        }

        #endregion

        #region 'Many To Many' Related Entity
        #endregion

        /// <summary>
        /// No child collections are exposed for hierarchical binding.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();


            return props;
        }


        #region Private Methods

        protected override void ApplyPreSaveKeys()
        {
            // Skipped for deleted rows. Otherwise the cached user's Id replaces UserId before the
            // row is written.
            if (!this.es.IsDeleted && this._UpToUser != null)
            {
                this.UserId = this._UpToUser.Id;
            }
        }

        protected override void ApplyPostSaveKeys()
        {
        }

        protected override void ApplyPostOneSaveKeys()
        {
        }

        #endregion
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserExternalIdentifiers"/> class.
		/// </summary>
		public UserExternalIdentifiers()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="UserExternalIdentifiers"/> class.
		/// </summary>
		/// <param name="row">A <see cref="System.Data.DataRow"/> to pull this objects properties from.</param>
		public UserExternalIdentifiers(System.Data.DataRow row) : base(row) {}	

        /// <summary>
        /// Used internally by the entity's DynamicQuery mechanism.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserExternalIdentifiersMetadata.Meta(); }
        }

        /// <summary>
        /// Lazily creates and initializes the query shared with Query.
        /// </summary>
        override protected esUserExternalIdentifiersQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserExternalIdentifiersQuery();
                this.InitQuery(query);
            }

            return this.query;
        }
        
        [BrowsableAttribute( false )]
        public UserExternalIdentifiersQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new UserExternalIdentifiersQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Forgets the cached query so the next access starts without earlier conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts the caller's query, initializes it and loads. Returns whether a row was found.
        /// </summary>
        public bool Load(UserExternalIdentifiersQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
	
	
}
