/*
 * Keeps a typed EntitySpaces collection of DocTypeFieldListQuickBooksDesktop entities. A single
 * query is created lazily by GetDynamicQuery or the Query property and cached, so conditions added
 * through Query are the ones Load runs. Load can also adopt a caller's query, and QueryReset drops
 * the cached query. CreateEntity and CreateEntityForCollection make the base class produce this
 * entity type for new items and loaded rows. The generic enumerator and the List conversion cast
 * items from the base's non-generic enumeration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldListQuickBooksDesktopCollection")]
	
	public class DocTypeFieldListQuickBooksDesktopCollection : esDocTypeFieldListQuickBooksDesktopCollection, IEnumerable<DocTypeFieldListQuickBooksDesktop>
	{
		#region IEnumerable< DocTypeFieldListQuickBooksDesktop> Members

		IEnumerator< DocTypeFieldListQuickBooksDesktop> IEnumerable< DocTypeFieldListQuickBooksDesktop>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// The as cast yields null for any item of another type instead of throwing.
				yield return enumerator.Current as DocTypeFieldListQuickBooksDesktop;
			}
		}

		#endregion

		/// <summary>
		/// Shared by GetDynamicQuery, Query and Load; null means the next access creates and
		/// initializes one.
		/// </summary>
		private DocTypeFieldListQuickBooksDesktopQuery query;

		/// <summary>
		/// Converts DocTypeFieldListQuickBooksDesktopCollection to System.Collections.Generic.List
		/// </summary>
		public static implicit operator List< DocTypeFieldListQuickBooksDesktop>(DocTypeFieldListQuickBooksDesktopCollection coll)
		{
			List< DocTypeFieldListQuickBooksDesktop> list = new List< DocTypeFieldListQuickBooksDesktop>();

			// The resulting list refers to the same entity instances, not copies. A null
			// collection throws here.
			foreach (DocTypeFieldListQuickBooksDesktop emp in coll)
			{
				list.Add(emp);
			}

			return list;
		}

		protected override IMetadata Meta
		{
			get { return DocTypeFieldListQuickBooksDesktopMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocTypeFieldListQuickBooksDesktopQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			// Each loaded row becomes an entity through the DataRow constructor.
			return new DocTypeFieldListQuickBooksDesktop(row);
		}

        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            // Lets the base class's AddNewEntity create this type, which the cast in AddNew relies
            // on.
            return new DocTypeFieldListQuickBooksDesktop();
        }
		
        [System.ComponentModel.Browsable(false)]
        public DocTypeFieldListQuickBooksDesktopQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFieldListQuickBooksDesktopQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        public void QueryReset()
        {
        	// Discards all earlier conditions; the next Query access starts empty.
        	this.query = null;
        }
        
		public bool Load(DocTypeFieldListQuickBooksDesktopQuery query)
		{
			// The caller's query becomes the cached one, so Query returns it afterwards.
			this.query = query;
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		
		
		
		public DocTypeFieldListQuickBooksDesktop AddNew()
		{
			// The cast succeeds because CreateEntity produces this type.
			DocTypeFieldListQuickBooksDesktop entity = base.AddNewEntity() as DocTypeFieldListQuickBooksDesktop;
			return entity;
		}

		public DocTypeFieldListQuickBooksDesktop FindByPrimaryKey(System.Guid id)
		{
			// Gives null when the base finds no entity with that key.
			return base.FindByPrimaryKey(id) as DocTypeFieldListQuickBooksDesktop;
		}
	}
}
