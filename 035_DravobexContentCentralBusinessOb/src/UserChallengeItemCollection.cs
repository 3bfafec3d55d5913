/*
 * Collection of challenge rows that can be loaded for one user, copied to a List, or enumerated
 * with a typed enumerator. Like the entity, it keeps one lazily created query that the loading
 * methods filter and run.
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
	[XmlType("UserChallengeItemCollection")]
	public class UserChallengeItemCollection : esUserChallengeItemCollection, IEnumerable<UserChallengeItem>
	{
    
    #region LoadAllForUser

    /// <summary>
    /// Loads an entire collection of items in whatever sort order is specified by the database table.
    /// Filtered by a given user
    /// </summary>
    public bool LoadAllForUser(Guid userId)
    {
      // Filters the shared Query object; call QueryReset first to start from a new query.
      var query = Query;
      query.Where(query.UserId.Equal(userId));
      return query.Load();
    }
    #endregion
    
		public UserChallengeItemCollection()
		{
		
		}

        /// <summary>
        /// Copies the items into a new List through the typed enumerator. The list is separate from
        /// the collection, but it holds the same item objects.
        /// </summary>
        public static implicit operator List<UserChallengeItem>(UserChallengeItemCollection coll)
        {
            List<UserChallengeItem> list = new List<UserChallengeItem>();
            
            foreach (UserChallengeItem emp in coll)
            {
                list.Add(emp);
            }
             
            return list;
        }

        		
		protected override IMetadata Meta
		{
			get
			{
				return UserChallengeItemMetadata.Meta();
			}
		}	
		
        protected override esDynamicQuery GetDynamicQuery()
                                                 {
			if (this.query == null)
			{
				this.query = new UserChallengeItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		/// <summary>
		/// The framework calls this for each loaded row, so every item is a UserChallengeItem.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserChallengeItem(row);
		}
        
		protected override esEntity CreateEntity()
		{
			return new UserChallengeItem();
		}
		
		[Browsable(false)]
		public UserChallengeItemQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserChallengeItemQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
	
		public bool Load(UserChallengeItemQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Typed wrappers over the base methods. The as-cast yields null instead of throwing when
		/// the base returns another type.
		/// </summary>
		public new UserChallengeItem AddNew()
		{
			UserChallengeItem entity = base.AddNewEntity() as UserChallengeItem;
			
			return entity;
		}
		
        public new UserChallengeItem FindByPrimaryKey(Guid id)
        {
			return base.FindByPrimaryKey(id) as UserChallengeItem;
		}

		#region IEnumerable<UserChallengeItem> Members

		/// <summary>
		/// Walks the non-generic enumerator and casts each element with as, so an element that is
		/// not a UserChallengeItem comes through as null.
		/// </summary>
		IEnumerator<UserChallengeItem> IEnumerable<UserChallengeItem>.GetEnumerator()
		{
			IEnumerable _IEnumerable = (IEnumerable)this;
			IEnumerator ie = _IEnumerable.GetEnumerator();

			while (ie.MoveNext())
			{
				yield return ie.Current as UserChallengeItem;
			}
		}

		#endregion
		
		private UserChallengeItemQuery query;
	}
}
