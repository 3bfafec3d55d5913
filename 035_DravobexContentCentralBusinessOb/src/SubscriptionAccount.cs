using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SubscriptionAccount : esSubscriptionAccount
	{
        private SubscriptionAccountQuery query;

        #region Subscription Accounts Helper Methods

        /// <summary>
        /// Deletes all existing Subscription Accounts, and creates an new,
        /// enabled Subscription Account.
        /// </summary>
        /// <param name="email">
        /// The email address to use for the new Subscription Account.
        /// </param>
        public static void CreateEnabledSubscriptionAccount(string email)
        {
            SubscriptionAccount subscriptionAccount = new SubscriptionAccount();
            // Only one subscription account is expected. The existing one is deleted and saved
            // before the new one is added, so the two never exist at the same time.
            if (subscriptionAccount.LoadSubscriptionAccount())
            {
                subscriptionAccount.MarkAsDeleted();
                subscriptionAccount.Save();
            }

            // A fresh instance is used for the insert, because the previous one now represents a
            // deleted row.
            subscriptionAccount = new SubscriptionAccount();
            subscriptionAccount.AddNew();
            subscriptionAccount.Enabled = true;
            subscriptionAccount.Email = email;
            subscriptionAccount.Save();
        }

        /// <summary>
        /// Loads an existing Subscription Account.
        /// </summary>
        /// <returns>
        /// Returns a boolean indicating whether or not Subscription Account exists.
        /// </returns>
        public bool LoadSubscriptionAccount()
        {
            // No filter is set on the query, so this loads whatever account rows exist.
            SubscriptionAccountQuery query = Query;
            return query.Load();
        }

        #endregion

        /// <summary>
        /// Returns an empty list because this entity has no child collections to expose in the
        /// hierarchy.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();		
			return props;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>		
		override protected void ApplyPreSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>		
		override protected void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// for the parent object during hierarchical PostOneSave.
		/// </summary>		
		override protected void ApplyPostOneSaveKeys()
		{
		}

        #region Constructors
        public SubscriptionAccount()
        {
        }

        public SubscriptionAccount(System.Data.DataRow row)
            : base(row)
        {
        }
        #endregion

        #region Housekeeping methods

        protected override IMetadata Meta
        {
            get
            {
                return SubscriptionAccountMetadata.Meta();
            }
        }

        protected override esSubscriptionAccountQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new SubscriptionAccountQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        #endregion

        [System.ComponentModel.Browsable(false)]
        public SubscriptionAccountQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new SubscriptionAccountQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(SubscriptionAccountQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
