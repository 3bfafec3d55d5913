/*
 * Keeps a typed EntitySpaces collection of DocTypeFieldListEpicor entities together with one
 * lazily built, cached query. GetDynamicQuery and the Query property share that query, so
 * conditions set through Query are what Load runs, until QueryReset discards them. CreateEntity
 * and CreateEntityForCollection make the base class produce this entity type for new items and
 * loaded rows. The generic enumerator and the List conversion cast each item from the base's
 * non-generic enumeration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldListEpicorCollection")]
	
	public class DocTypeFieldListEpicorCollection : esDocTypeFieldListEpicorCollection, IEnumerable<DocTypeFieldListEpicor>
	{
		#region IEnumerable< DocTypeFieldListEpicor> Members

		IEnumerator< DocTypeFieldListEpicor> IEnumerable< DocTypeFieldListEpicor>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// The as cast yields null for an item of another type instead of throwing.
				yield return enumerator.Current as DocTypeFieldListEpicor;
			}
		}

		#endregion

		/// <summary>
		/// Shared by GetDynamicQuery, Query and Load; null means the next access builds a new one.
		/// </summary>
		private DocTypeFieldListEpicorQuery query;

		/// <summary>
		/// Converts DocTypeFieldListEpicorCollection to System.Collections.Generic.List
		/// </summary>
		public static implicit operator List< DocTypeFieldListEpicor>(DocTypeFieldListEpicorCollection coll)
		{
			List< DocTypeFieldListEpicor> list = new List< DocTypeFieldListEpicor>();

			// The list refers to the same entity instances, not copies. A null collection throws
			// here.
			foreach (DocTypeFieldListEpicor emp in coll)
			{
				list.Add(emp);
			}

			return list;
		}

		protected override IMetadata Meta
		{
			get { return DocTypeFieldListEpicorMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocTypeFieldListEpicorQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			// Wraps each loaded row in the entity's DataRow constructor.
			return new DocTypeFieldListEpicor(row);
		}

        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new DocTypeFieldListEpicor();
        }
		
        [System.ComponentModel.Browsable(false)]
        public DocTypeFieldListEpicorQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFieldListEpicorQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
        	// Drops all earlier conditions; the next Query access starts empty.
        	this.query = null;
        }
        
		public bool Load(DocTypeFieldListEpicorQuery query)
		{
			// The caller's query becomes the cached one, so Query returns it from here on.
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		
		
		
		public DocTypeFieldListEpicor AddNew()
		{
			DocTypeFieldListEpicor entity = base.AddNewEntity() as DocTypeFieldListEpicor;
			return entity;
		}

		public DocTypeFieldListEpicor FindByPrimaryKey(System.Guid id)
		{
			// Gives null when the base finds no entity with that key.
			return base.FindByPrimaryKey(id) as DocTypeFieldListEpicor;
		}
	}
}
