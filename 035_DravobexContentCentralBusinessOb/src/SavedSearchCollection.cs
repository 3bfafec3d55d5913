/*
 * Gives typed access to saved searches over the EntitySpaces collection base, plus a loader for
 * what one user may see. A single SavedSearchQuery field is shared by Query, GetDynamicQuery and
 * Load. It is created and initialised on first access and cleared by QueryReset. LoadCurrentUser
 * builds its filter on that shared query, so any conditions placed on it beforehand still apply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("SavedSearchCollection")]
    public class SavedSearchCollection : esSavedSearchCollection, IEnumerable<SavedSearch>
	{
        private SavedSearchQuery query;
        /// <summary>
        /// Loads searches owned by userId or marked public, sorted by Title ascending. The |
        /// combines the two query conditions as an OR. The result of Load is discarded, so an empty
        /// result is not reported to the caller.
        /// </summary>
        public void LoadCurrentUser(Guid userId)
        {
            this.Query.Where(Query.Owner == userId | Query.IsPublic == true);
            this.Query.OrderBy(this.Query.Title, esOrderByDirection.Ascending);
            this.Query.Load();
        }

		public SavedSearchCollection()
		{
		}

        /// <summary>
        /// Copies the entity references into a new List through the typed enumerator.
        /// </summary>
        public static implicit operator List<SavedSearch>(SavedSearchCollection coll)
        {
            List<SavedSearch> list = new List<SavedSearch>();
            foreach (SavedSearch emp in coll)
                list.Add(emp);
            return list;
        }

        protected override IMetadata Meta
        {
            get
            {
                return SavedSearchMetadata.Meta();
            }
        }

		override protected esDynamicQuery GetDynamicQuery()
		{
			// Lazily created and initialised; the same field backs the Query property.
			if(null == query)
			{
				query = new SavedSearchQuery();
                this.InitQuery(query);
			}
			return query;
		}
		
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new SavedSearch(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new SavedSearch();
		}

		[BrowsableAttribute(false)]
		public SavedSearchQuery Query
		{
			get
			{
				if(null == query)
				{
					query = new SavedSearchQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}

        public void QueryReset()
        {
            this.query = null;
        }

		/// <summary>
		/// Swaps in the caller's query, which Query then returns for any later conditions or loads.
		/// </summary>
		public bool Load(SavedSearchQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

        public SavedSearch AddNew()
        {
            SavedSearch entity = this.AddNewEntity() as SavedSearch;

            return entity;
        }

        public SavedSearch FindByPrimaryKey(System.Guid searchId)
        {
            // Boxing to object routes the call to the base lookup instead of back into this
            // overload.
            return this.FindByPrimaryKey((object)searchId) as SavedSearch;
        }

		#region IEnumerable< SavedSearch> Members

        IEnumerator<SavedSearch> IEnumerable<SavedSearch>.GetEnumerator()
        {
            IEnumerable items = this;
            foreach (object item in items)
            {
                // A non-SavedSearch item would be yielded as null.
                yield return item as SavedSearch;
            }
        }

		#endregion
	}

	[Serializable]
	public class SavedSearchQuery : esSavedSearchQuery
	{
		public SavedSearchQuery()
		{
		}

		public SavedSearchQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
