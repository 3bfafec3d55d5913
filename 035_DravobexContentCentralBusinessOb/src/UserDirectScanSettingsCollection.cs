/*
 * Collection of direct-scan settings rows that fills itself through a lazily created, cached query
 * and builds its typed entities from data rows. It exposes the members as a generic sequence and
 * as a List copy. Query, GetDynamicQuery and Load all work on the same query field, so conditions
 * accumulate until QueryReset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UserDirectScanSettingsCollection' table
	/// </summary>

	[Serializable]	
	[XmlType("UserDirectScanSettingsCollection")]
	public class UserDirectScanSettingsCollection : esUserDirectScanSettingsCollection, IEnumerable<UserDirectScanSettings>
	{
	    /// <summary>
	    /// Created on first use by Query or GetDynamicQuery and reused afterwards.
	    /// </summary>
	    private UserDirectScanSettingsQuery query;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserDirectScanSettingsCollection"/> class.
		/// </summary>
		public UserDirectScanSettingsCollection()
		{
		}	
	
	
		/// <summary>		
		/// Casts <see cref="UserDirectScanSettingsCollection"/> collection object to a <see cref="System.Collections.Generic.List{UserDirectScanSettings}"/> instance.
		/// </summary>
		/// <param name="coll"><see cref="UserDirectScanSettingsCollection"/> collection to cast.</param>
		/// <returns><see cref="System.Collections.Generic.List{UserDirectScanSettings}"/></returns>
	    public static implicit operator List<UserDirectScanSettings>(UserDirectScanSettingsCollection coll)
		{
			// Builds a new list that holds the same entity objects as the collection, in
			// enumeration order, so a change to an entity is seen through both.
			List<UserDirectScanSettings> list = new List<UserDirectScanSettings>();
			
			foreach (UserDirectScanSettings rec in coll)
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
            get { return UserDirectScanSettingsMetadata.Meta(); }
        }

        override protected EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UserDirectScanSettingsQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        #region LINQ to EntitySpaces
        /// <summary>
        /// Called for each data row when the collection is filled, so every loaded member is a
        /// UserDirectScanSettings.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new UserDirectScanSettings(row);
        }

        /// <summary>
        /// Supplies the empty entity the base collection uses when a member is added, for example
        /// by AddNew.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new UserDirectScanSettings();
        }

        #endregion
        

        [BrowsableAttribute(false)]
        public UserDirectScanSettingsQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new UserDirectScanSettingsQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Forgets the cached query, so later loads start without earlier conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }


        /// <summary>
        /// Makes the given query the cached one, initializes it for this collection and loads
        /// through it. Returns whether any row matched.
        /// </summary>
        public bool Load(UserDirectScanSettingsQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        
        /// <summary>
        /// Adds a member through the base collection and returns it typed. The result is null if
        /// the base returns an entity of another type.
        /// </summary>
        public UserDirectScanSettings AddNew()
        {
            UserDirectScanSettings entity = base.AddNewEntity() as UserDirectScanSettings;
            return entity;
        }

        /// <summary>
        /// Looks up a member by its user Id key. Returns null when the result is not a
        /// UserDirectScanSettings.
        /// </summary>
        public UserDirectScanSettings FindByPrimaryKey(System.Guid userId)
        {
            return base.FindByPrimaryKey(userId) as UserDirectScanSettings;
        }


        #region IEnumerable<UserDirectScanSettings> Members

        /// <summary>
        /// Wraps the non-generic enumerator and casts each item with as, so an item of another type
        /// would be yielded as null.
        /// </summary>
        IEnumerator<UserDirectScanSettings> IEnumerable<UserDirectScanSettings>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = this as System.Collections.IEnumerable;

            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

		    while (iterator.MoveNext())
            {
                yield return iterator.Current as UserDirectScanSettings;
            }
        }

    #endregion
	}
}
