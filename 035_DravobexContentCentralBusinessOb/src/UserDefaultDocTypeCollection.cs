/*
 * Holds a set of default-document-type entities loaded through one lazily built query. It turns
 * each loaded DataRow into a UserDefaultDocType and exposes the set as a typed list and a typed
 * enumeration. Query, GetDynamicQuery and Load all read and write the same cached query field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("UserDefaultDocTypeCollection")]
	public class UserDefaultDocTypeCollection : esUserDefaultDocTypeCollection, IEnumerable<UserDefaultDocType>, IEnumerable
	{
		public UserDefaultDocTypeCollection()
		{
			
		}
		
		#region ConvertToList
        /// <summary>
        /// Copies the member references into a new list. An empty collection gives an empty list,
        /// and a null one throws during enumeration.
        /// </summary>
        static public implicit operator List<UserDefaultDocType>(UserDefaultDocTypeCollection coll)
        {
            List<UserDefaultDocType> list = new List<UserDefaultDocType>();
            foreach (UserDefaultDocType emp in coll)
            {
                list.Add(emp);
            }
            return list;      
        }
		#endregion
		

		
		#region Query Logic
		protected override IMetadata Meta
		{
			get
			{
				return UserDefaultDocTypeMetadata.Meta();
			}
		}		
		
		/// <summary>
		/// Builds the query on first use, so the base class and the public Query property share one
		/// object and its conditions.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserDefaultDocTypeQuery();
				this.InitQuery(query);
			}

			return this.query;
		}		
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserDefaultDocType(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new UserDefaultDocType();
		}
		#endregion
		
		UserDefaultDocTypeQuery query = null;
		/// <summary> 
		/// Used exclusively with the DynamicQuery mechanism)
		/// </summary>		
		[Browsable(false)]
		public UserDefaultDocTypeQuery Query
		{ 
			get
			{
				if (this.query == null)
				{
					this.query = new UserDefaultDocTypeQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}	

		public void QueryReset()
		{
			// Drops the cached query, so the next Query read builds and initializes a new one
			// without the earlier conditions.
			query = null;
		}

		public bool Load(UserDefaultDocTypeQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}		
		/// <summary>
		/// Adds a new entity to the collection.
		/// </summary>
		public new UserDefaultDocType AddNew()
		{
			// The base creates the entity through CreateEntity. The as-cast gives null if the
			// result is another type.
			UserDefaultDocType entity = base.AddNewEntity() as UserDefaultDocType;
			
			return entity;
		}
		
		/// <summary>
		/// Finds an entity in the collection by the primary key.
		/// </summary>		
		public new UserDefaultDocType FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as UserDefaultDocType;
		}

		#region IEnumerable<UserDefaultDocType> Members

		IEnumerator<UserDefaultDocType> IEnumerable<UserDefaultDocType>.GetEnumerator()
		{
		    // Reaches the base enumerator through the non-generic interface and converts each item
		    // with as, so an item of another type is yielded as null.
		    System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
		    System.Collections.IEnumerator iter = enumer.GetEnumerator();
			while(iter.MoveNext()) yield return iter.Current as UserDefaultDocType;
		}

		#endregion
		
	}
}
