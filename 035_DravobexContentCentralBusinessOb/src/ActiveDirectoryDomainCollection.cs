/*
 * A collection of Active Directory domains with loaders for all domains, enabled domains, or
 * enabled domains that have at least one non-disabled user, each ordered by Fqdn. Save writes the
 * domains and then reloads and resaves each remaining domain's users in one transaction. The rest
 * of the file supplies typed enumeration, conversion to a List, and query plumbing shared between
 * the Query property and the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ActiveDirectoryDomainCollection")]
	public class ActiveDirectoryDomainCollection : esActiveDirectoryDomainCollection, IEnumerable<ActiveDirectoryDomain>
	{
		public override bool LoadAll()
		{
			ActiveDirectoryDomainQuery qry = this.Query;
			qry.OrderBy(qry.Fqdn.Ascending);
			return qry.Load();
		}
		public bool LoadEnabled()
		{
			ActiveDirectoryDomainQuery qry = this.Query;
			qry.Where(qry.Enabled.Equal(true));
			qry.OrderBy(qry.Fqdn.Ascending);
			return qry.Load();
		}

		public bool LoadEnabledWithActiveUsers()
		{
            // The aliases distinguish the two tables in the join. Select(qry) limits the output to
            // domain columns.
            ActiveDirectoryDomainQuery qry = new ActiveDirectoryDomainQuery("[add]");
            UserQuery        userQry = new UserQuery("[u]");
            qry.Select(qry);
            qry.InnerJoin(userQry).On(qry.Id == userQry.ActiveDirectoryDomainId);
            qry.Where(qry.Enabled == true, userQry.Disabled == false);
            qry.OrderBy(qry.Fqdn.Ascending);
            // Distinct collapses the duplicate rows the join produces. For example, a domain with
            // three active users comes back once.
            qry.es.Distinct = true;
		    return this.Load(qry);
		}

        public override void Save()
        {
            using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
            {
                base.Save();

                // This loop runs after base.Save inside the same scope. A failure in any domain's
                // user save leaves ts incomplete.
                foreach (ActiveDirectoryDomain add in this)
                {
                    if (add.es.RowState != System.Data.DataRowState.Deleted)
                    {
                        // update the Active Status
                        UserCollection users = new UserCollection();
                        // Id.Value is read directly, so each non-deleted domain needs an Id by
                        // this point.
                        users.LoadCustomByActiveDirectoryDomainId(add.Id.Value);

                        if (users.Count > 0)
                            users.Save();
                    }
                }

                ts.Complete();
            }
        }

		public ActiveDirectoryDomainCollection()
		{
		}

		/// <summary>
		/// The conversion copies entries into a new List. Adding or removing list items later does
		/// not change the collection.
		/// </summary>
		public static implicit operator List<ActiveDirectoryDomain>(ActiveDirectoryDomainCollection coll)
		{
			List<ActiveDirectoryDomain> list = new List<ActiveDirectoryDomain>();
			
			foreach (ActiveDirectoryDomain emp in coll)
			{
				list.Add(emp);
			}
		
			return list;
		}

        protected override IMetadata Meta
        {
            get
            {
                return ActiveDirectoryDomainMetadata.Meta();
            }
        }
        protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new ActiveDirectoryDomainQuery();
                InitQuery(this.query);
            }

            return this.query;
        }
        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
        {
            return new ActiveDirectoryDomain(row);
        }
        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new ActiveDirectoryDomain();
        }

        #region Dynamic Query stuff

        private ActiveDirectoryDomainQuery query;

        [System.ComponentModel.Browsable(false)]
        public ActiveDirectoryDomainQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new ActiveDirectoryDomainQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }
        public void QueryReset()
        {
            this.query = null;
        }
        public bool Load(ActiveDirectoryDomainQuery query)
        {
            this.query = query;

            InitQuery(this.query);
            return this.Query.Load();
        }
        
        public ActiveDirectoryDomain AddNew()
        {
            // AddNewEntity builds its entity through CreateEntity, which returns an
            // ActiveDirectoryDomain, so the cast yields that new entity.
            ActiveDirectoryDomain entity = base.AddNewEntity() as ActiveDirectoryDomain;
            
            return entity;
        }

        public ActiveDirectoryDomain FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as ActiveDirectoryDomain;
        }

        IEnumerator<ActiveDirectoryDomain> IEnumerable<ActiveDirectoryDomain>.GetEnumerator()
        {
            IEnumerable enumerable = this;
            
            // Wraps the non-generic enumerator and casts each item with "as", so an item of
            // another type would come out as null.
            foreach (object item in enumerable)
                yield return item as ActiveDirectoryDomain;
        }

        #endregion
    }
}
