/*
 * Collection of one user's dashboard items, with loaders that return them in layout order.
 * LoadByUser sorts all columns by column and then item order, and LoadByUserAndColumn sorts one
 * column by item order. Each loaded row becomes a UserDashboardItem, and the collection can be
 * copied to a List or enumerated with a typed enumerator. Like the entity, it keeps one lazily
 * created query that the loaders filter and run.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("UserDashboardItemCollection")]
	public class UserDashboardItemCollection : esUserDashboardItemCollection, IEnumerable<UserDashboardItem>
	{
    
    #region LoadByUser

    /// <summary>
    /// Loads the items of a given user, ordered by column and item order.
    /// </summary>
    public bool LoadByUser(Guid userId)
    {
      var query = Query;
      query.Where(query.UserId.Equal(userId));
      // Sorting by Column first and ItemOrder second puts column 0 items before column 1, each in
      // stored order. Items made by the factories with ItemOrder 999999 come last in their column.
      query.OrderBy(query.Column.Ascending, query.ItemOrder.Ascending);
      return query.Load();
    }
    #endregion
    
    #region LoadByUserAndColumn

    /// <summary>
    /// Loads the items of a given user in a given column, ordered by item order.
    /// </summary>
    public bool LoadByUserAndColumn(Guid userId, int column)
    {
      var query = Query;
      // Both conditions go into one Where call on the shared Query, so only this user's items in
      // that column load.
      query.Where(query.UserId.Equal(userId), query.Column.Equal(column));
      query.OrderBy(query.ItemOrder.Ascending);
      return query.Load();
    }
    #endregion
    
		public UserDashboardItemCollection()
		{
		
		}

        /// <summary>
        /// Builds a new List holding the same item objects, in the collection's current order.
        /// </summary>
        public static implicit operator List<UserDashboardItem>(UserDashboardItemCollection coll)
        {
            List<UserDashboardItem> list = new List<UserDashboardItem>();
            
            foreach (UserDashboardItem emp in coll)
            {
                list.Add(emp);
            }
             
            return list;
        }

        		
		protected override IMetadata Meta
		{
			get
			{
				return UserDashboardItemMetadata.Meta();
			}
		}	
		
        protected override esDynamicQuery GetDynamicQuery()
                                                 {
			if (this.query == null)
			{
				this.query = new UserDashboardItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		/// <summary>
		/// The framework calls this for each loaded row, so Widget can be read on every item.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserDashboardItem(row);
		}
        
		protected override esEntity CreateEntity()
		{
			return new UserDashboardItem();
		}
		
		[Browsable(false)]
		public UserDashboardItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserDashboardItemQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
		
		/// <summary>
		/// Clears the shared query. Use it before reusing this collection with another loader,
		/// since each loader adds its conditions to the same Query object.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
	
		public bool Load(UserDashboardItemQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Typed wrappers over the base methods. The as-cast yields null instead of throwing when
		/// the base returns another type.
		/// </summary>
		public new UserDashboardItem AddNew()
		{
			UserDashboardItem entity = base.AddNewEntity() as UserDashboardItem;
			
			return entity;
		}
		
        public new UserDashboardItem FindByPrimaryKey(Guid id)
        {
			return base.FindByPrimaryKey(id) as UserDashboardItem;
		}

		#region IEnumerable<UserDashboardItem> Members

		/// <summary>
		/// Casts each element with as while walking the non-generic enumerator, so an element of
		/// another type appears as null.
		/// </summary>
		IEnumerator<UserDashboardItem> IEnumerable<UserDashboardItem>.GetEnumerator()
		{
			IEnumerable _IEnumerable = (IEnumerable)this;
			IEnumerator ie = _IEnumerable.GetEnumerator();

			while (ie.MoveNext())
			{
				yield return ie.Current as UserDashboardItem;
			}
		}

		#endregion
		
		private UserDashboardItemQuery query;
	}
}
