/*
 * Typed EntitySpaces collection of subscription accounts. It supplies metadata and entity
 * factories to the base, keeps one lazily built query shared by Query, GetDynamicQuery and Load,
 * and adds typed AddNew, key lookup, enumeration and conversion to a List.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("SubscriptionAccountCollection")]
    public class SubscriptionAccountCollection : esSubscriptionAccountCollection, IEnumerable<SubscriptionAccount>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Cached query shared by Query, GetDynamicQuery and Load; it is null until first use or
        /// after QueryReset.
        /// </summary>
        private SubscriptionAccountQuery query;

        #region Constructors
        public SubscriptionAccountCollection()
        {
        }
        #endregion

		// this implicit conversion allows caller to easily convert a Subscription Account collection to a generic List<SubscriptionAccounts>
		public static implicit operator List<BusinessObjects.SubscriptionAccount>(SubscriptionAccountCollection coll)
		{
			List<BusinessObjects.SubscriptionAccount> list = new List<BusinessObjects.SubscriptionAccount>();
			
			// The cast selects the typed enumerator below. The new list holds the same
			// SubscriptionAccount objects, and adding or removing items in it does not touch the
			// collection.
			foreach (BusinessObjects.SubscriptionAccount value in (IEnumerable<BusinessObjects.SubscriptionAccount>)coll)
			{
				list.Add(value);
			}
			
			return list;			
		}

        #region Housekeeping methods

        protected override IMetadata Meta
        {
            get
            {
                return SubscriptionAccountMetadata.Meta();
            }
        }

        /// <summary>
        /// The base receives the same instance the Query property returns, initialized once when
        /// created.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new SubscriptionAccountQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Called by the base for each loaded DataRow, wrapping it in a typed entity.
        /// </summary>
        protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new SubscriptionAccount(row);
        }

        protected override esEntity CreateEntity()
        {
            return new SubscriptionAccount();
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

        /// <summary>
        /// Swaps in the caller's query, initializes it for this collection and loads; the cached
        /// field now points at that query.
        /// </summary>
        public bool Load(SubscriptionAccountQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        public SubscriptionAccount AddNew()
        {
            SubscriptionAccount entity = base.AddNewEntity() as SubscriptionAccount;
            return entity;
        }

        public SubscriptionAccount FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as SubscriptionAccount;
        }

        #region IEnumerable<SubscriptionAccount> Members

        /// <summary>
        /// Each item is cast with as, so an item of another type would be yielded as null.
        /// </summary>
        IEnumerator<SubscriptionAccount> IEnumerable<SubscriptionAccount>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as SubscriptionAccount;
            }
        }

        #endregion
	}
}
