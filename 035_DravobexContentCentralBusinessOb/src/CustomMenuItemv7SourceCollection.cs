/*
 * Keeps a typed EntitySpaces collection of CustomMenuItemv7Source entities together with one
 * lazily built query object. Both GetDynamicQuery and the Query property create and cache that
 * same query, so filters a caller or LoadByCustomMenuItem puts on Query are the ones run by Load.
 * QueryReset discards the cached query, and the next access starts from an empty one. CreateEntity
 * and CreateEntityForCollection make the base class build rows as this entity type. The generic
 * enumerator and the List conversion cast each item from the base's non-generic enumeration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{

	[Serializable]
	[System.Xml.Serialization.XmlType("CustomMenuItemv7SourceCollection")]
	
	public class CustomMenuItemv7SourceCollection : esCustomMenuItemv7SourceCollection, IEnumerable<CustomMenuItemv7Source>
	{	
		#region QueryByItem Methods

        public bool LoadByCustomMenuItem(System.Guid customMenuItemId)
        {
            // The filter and sort go onto the cached query, so they stay in force for any later
            // Load through Query until QueryReset clears it.
            Query.Where(Query.CustomMenuItemv7Id == customMenuItemId);
            Query.OrderBy(Query.ItemOrder.Ascending);
            return Query.Load();
        }
		#endregion
		
		#region IEnumerable< CustomMenuItemv7Source> Members

		IEnumerator< CustomMenuItemv7Source> IEnumerable< CustomMenuItemv7Source>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// The as cast yields null for an item of another type instead of throwing.
				yield return enumerator.Current as CustomMenuItemv7Source;
			}
		}

		#endregion

		/// <summary>
		/// Shared by GetDynamicQuery, Query and Load; null means the next access creates and
		/// initializes a fresh query.
		/// </summary>
		private CustomMenuItemv7SourceQuery query;

		/// <summary>
		/// Converts CustomMenuItemv7SourceCollection to System.Collections.Generic.List
		/// </summary>
		public static implicit operator List< CustomMenuItemv7Source>(CustomMenuItemv7SourceCollection coll)
		{
			List< CustomMenuItemv7Source> list = new List< CustomMenuItemv7Source>();

			// The list holds references to the same entity instances, so edits made through it
			// change the collection's entities. A null collection throws here.
			foreach (CustomMenuItemv7Source emp in coll)
			{
				list.Add(emp);
			}

			return list;
		}

		protected override IMetadata Meta
		{
			get { return CustomMenuItemv7SourceMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			// Mirrors the Query getter, so the base class and callers work on the same instance.
			if(this.query == null)
			{
				this.query = new CustomMenuItemv7SourceQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new CustomMenuItemv7Source(row);
		}

        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new CustomMenuItemv7Source();
        }
		
        [System.ComponentModel.Browsable(false)]
        public CustomMenuItemv7SourceQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new CustomMenuItemv7SourceQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// After this, the next Query access builds a new query, and earlier Where and OrderBy
        /// settings are dropped.
        /// </summary>
        public void QueryReset()
        {
        	this.query = null;
        }
        
		public bool Load(CustomMenuItemv7SourceQuery query)
		{
			// The caller's query replaces the cached one. Query then returns that object because
			// it is no longer null, and later loads reuse it.
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		
		
		
		public CustomMenuItemv7Source AddNew()
		{
			// CreateEntity above makes the new entity this type, so the cast succeeds.
			CustomMenuItemv7Source entity = base.AddNewEntity() as CustomMenuItemv7Source;
			return entity;
		}

		public CustomMenuItemv7Source FindByPrimaryKey(System.Guid id)
		{
			// The as cast gives null when the base finds no match.
			return base.FindByPrimaryKey(id) as CustomMenuItemv7Source;
		}
	}
}
