/*
 * Gives typed access to user menu items over the EntitySpaces collection base, with a loader that
 * picks one menu type in display order. A single UserMenuItemQuery field backs Query,
 * GetDynamicQuery and Load. It is built and initialised on first access and cleared by QueryReset.
 * Filters from LoadByUserMenuTypeInDisplayOrder land on that same query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("UserMenuItemCollection")]
    public class UserMenuItemCollection : esUserMenuItemCollection, IEnumerable<UserMenuItem>
	{
        private UserMenuItemQuery query;
        
        /// <summary>
        /// Matches on the short type name, so typeof(Admin.MainMenu) selects rows whose
        /// UserMenuType is "MainMenu" whatever the namespace. Rows come back ordered by Index
        /// ascending. A null type throws before any query runs. The filter is added to the shared
        /// Query, so conditions already on it also apply.
        /// </summary>
        public bool LoadByUserMenuTypeInDisplayOrder(Type userMenuType)
        {
            UserMenuItemQuery q = this.Query;
            
            q.Where(q.UserMenuType == userMenuType.Name);
            q.OrderBy(q.Index.Ascending);

            return q.Load();
        }

		public UserMenuItemCollection()
		{

		}

        /// <summary>
        /// Fills a new List with the collection's entity references via the typed enumerator.
        /// </summary>
        public static implicit operator List<UserMenuItem>(UserMenuItemCollection coll)
        {
            List<UserMenuItem> list = new List<UserMenuItem>();
            foreach (UserMenuItem emp in coll)
                list.Add(emp);
            return list;
        }

        protected override IMetadata Meta
        {
            get
            {
                return UserMenuItemMetadata.Meta();
            }
        }

		override protected esDynamicQuery GetDynamicQuery()
		{
			// Lazily created and shared with the Query property.
			if(null == query)
			{
				query = new UserMenuItemQuery();
                this.InitQuery(query);
			}
			return query;
		}
		
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserMenuItem(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new UserMenuItem();
		}

		[System.ComponentModel.Browsable(false)]
		public UserMenuItemQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new UserMenuItemQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}

        public void QueryReset()
        {
            this.query = null;
        }
        
		public bool Load(UserMenuItemQuery query)
		{
			// Replaces the shared query; later Query reads return this instance.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

        public UserMenuItem AddNew()
        {
            UserMenuItem entity = this.AddNewEntity() as UserMenuItem;

            return entity;
        }

        public UserMenuItem FindByPrimaryKey(System.Guid id)
        {
            // Casting to object picks the base method; the uncast Guid would call this overload
            // again.
            return this.FindByPrimaryKey((object)id) as UserMenuItem;
        }

        #region IEnumerable<UserMenuItem> Members

        IEnumerator<UserMenuItem> IEnumerable<UserMenuItem>.GetEnumerator()
        {
            IEnumerable items = this;
            foreach (object item in items)
            {
                // Non-UserMenuItem entries are yielded as null.
                yield return item as UserMenuItem;
            }
        }

        #endregion
	}

	[Serializable]
	public class UserMenuItemQuery : esUserMenuItemQuery
	{
		public UserMenuItemQuery()
		{
		}

		public UserMenuItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
