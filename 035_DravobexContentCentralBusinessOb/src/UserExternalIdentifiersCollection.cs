/*
 * Collection of external-identifier rows that can be filled by QuickBooks Online subject or
 * through a cached query, which Query, GetDynamicQuery and Load share. Its members are built from
 * data rows as typed entities and can be read as a generic sequence or copied into a List.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserExternalIdentifiersCollection' table
	/// </summary>

	[Serializable]	
	[XmlType("UserExternalIdentifiersCollection")]
	public class UserExternalIdentifiersCollection : esUserExternalIdentifiersCollection, IEnumerable<UserExternalIdentifiers>
	{
	    private UserExternalIdentifiersQuery query;

        /// <summary>
        /// Adds the subject condition to this collection's cached query and loads. Returns whether
        /// any row matched. Conditions from earlier use of Query remain in effect, so use a fresh
        /// collection or call QueryReset first.
        /// </summary>
        public bool LoadByQuickBooksOnlineSub(Guid sub)
        {
            var qry1 = this.Query;
            qry1.Where(qry1.QuickBooksOnlineSub.Equal(sub));
            return qry1.Load();
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="UserExternalIdentifiersCollection"/> class.
		/// </summary>
		public UserExternalIdentifiersCollection()
		{
		}	
	
	
		/// <summary>		
		/// Casts <see cref="UserExternalIdentifiersCollection"/> collection object to a <see cref="System.Collections.Generic.List{UserExternalIdentifiers}"/> instance.
		/// </summary>
		/// <param name="coll"><see cref="UserExternalIdentifiersCollection"/> collection to cast.</param>
		/// <returns><see cref="System.Collections.Generic.List{UserExternalIdentifiers}"/></returns>
	    public static implicit operator List<UserExternalIdentifiers>(UserExternalIdentifiersCollection coll)
		{
			// New list holding the same entity objects as the collection, in enumeration order.
			List<UserExternalIdentifiers> list = new List<UserExternalIdentifiers>();
			
			foreach (UserExternalIdentifiers rec in coll)
			{
				list.Add(rec);	
			}
			
			return list;
		}

        /// <summary>
        /// Used internally by the entity's DynamicQuery mechanism.
        /// </summary>
        protected override EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserExternalIdentifiersMetadata.Meta(); }
        }

        override protected EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserExternalIdentifiersQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        #region LINQ to EntitySpaces
        /// <summary>
        /// Called for each data row when the collection is filled, giving typed members.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new UserExternalIdentifiers(row);
        }

        /// <summary>
        /// Supplies the empty entity used when a member is added.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new UserExternalIdentifiers();
        }

        #endregion
        

        [BrowsableAttribute(false)]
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
        /// Forgets the cached query so later loads start fresh.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }


        /// <summary>
        /// Adopts, initializes and runs the given query. Returns whether any row matched.
        /// </summary>
        public bool Load(UserExternalIdentifiersQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        
        /// <summary>
        /// Adds a member through the base collection; the result is null if the base returns
        /// another type.
        /// </summary>
        public UserExternalIdentifiers AddNew()
        {
            UserExternalIdentifiers entity = base.AddNewEntity() as UserExternalIdentifiers;
            return entity;
        }

        /// <summary>
        /// Looks up a member by its user Id key.
        /// </summary>
        public UserExternalIdentifiers FindByPrimaryKey(System.Guid userId)
        {
            return base.FindByPrimaryKey(userId) as UserExternalIdentifiers;
        }


        #region IEnumerable<UserExternalIdentifiers> Members

        /// <summary>
        /// Wraps the non-generic enumerator; the as cast yields null for an item of another type.
        /// </summary>
        IEnumerator<UserExternalIdentifiers> IEnumerable<UserExternalIdentifiers>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this as System.Collections.IEnumerable;

            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

		    while (iterator.MoveNext())
            {
                yield return iterator.Current as UserExternalIdentifiers;
            }
        }

    #endregion
	}
}
