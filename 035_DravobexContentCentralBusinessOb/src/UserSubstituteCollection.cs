/*
 * Typed collection of UserSubstitute entities built on esUserSubstituteCollection. Before saving,
 * it calls EnsureServiceIdentityRelationshipMutationAllowed on every entity, including added and
 * deleted ones, and only then hands over to the base save. It keeps one lazily created
 * UserSubstituteQuery, wired through InitQuery, and creates entities for loaded rows and for new
 * items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("UserSubstituteCollection")]

	public class UserSubstituteCollection : esUserSubstituteCollection, IEnumerable<UserSubstitute>
	{
		private UserSubstituteQuery query;
		
        public override void Save()
        {
            // Kept so the caller's row filter can be put back afterwards.
            DataViewRowState rowState = this.RowStateFilter;

            try
            {
                // Widening the filter makes the loop visit unchanged, added, deleted and modified
                // rows alike. If any check throws, finally restores the filter and base.Save is
                // never reached.
                this.RowStateFilter = DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent;
                foreach (UserSubstitute entity in this)
                {
                    entity.EnsureServiceIdentityRelationshipMutationAllowed();
                }
            }
            finally
            {
                this.RowStateFilter = rowState;
            }

            base.Save();
        }

		public UserSubstituteCollection()
		{

		}

		/// <summary>
		/// Copies the entity references into a new list, so later changes to the collection do not
		/// alter it.
		/// </summary>
		public static implicit operator List<UserSubstitute>(UserSubstituteCollection coll)
		{
			List<UserSubstitute> list = new List<UserSubstitute>();
			
			foreach (UserSubstitute emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		#region IMetadata Members
		
		override protected IMetadata Meta
		{
			get
			{
				return UserSubstituteMetadata.Meta();
			}
		}
		
		#endregion
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			// Built once and wired to this collection; the Query property shares the same field.
			if (this.query == null) 
			{
				this.query = new UserSubstituteQuery();
				this.InitQuery(this.query);
			}
			
			return this.query;
		}
		
		// Correlate the base Entity with the dbo.UserSubstitute.EntityCollectionName property.
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserSubstitute(row);
		}

		// This 'factory' method is used for adding new items to the collection
		override protected esEntity CreateEntity()
		{
			return new UserSubstitute();
		}
		
		#region Query Logic
        [Browsable(false)]
		public UserSubstituteQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserSubstituteQuery();
					this.InitQuery(this.query);
				}
				
				return this.query;
			}
		}
			
		public void QueryReset()
		{
			// The next access to Query or GetDynamicQuery builds a fresh query.
			this.query = null;
		}
		
		public bool Load(UserSubstituteQuery query)
		{
			// The given query replaces the stored one, so Query returns it and it loads into this
			// collection.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
        #endregion

		public UserSubstitute AddNew()
		{
			UserSubstitute entity = base.AddNewEntity() as UserSubstitute;
			
			return entity;
		}

		public UserSubstitute FindByPrimaryKey(System.Guid substituteUserId, System.Guid userId)
		{
			// The key order is substituteUserId, then userId.
			return base.FindByPrimaryKey(substituteUserId, userId) as UserSubstitute;
		}
		
		#region IEnumerable<UserSubstitute> Members
		
		IEnumerator<UserSubstitute> IEnumerable<UserSubstitute>.GetEnumerator()
		{
			// Goes through the non-generic enumerator; the as cast yields null for any item that
			// is not a UserSubstitute.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			
			foreach (object entity in enumer)
				yield return entity as UserSubstitute;
		}
		
		#endregion
	}
	
}
