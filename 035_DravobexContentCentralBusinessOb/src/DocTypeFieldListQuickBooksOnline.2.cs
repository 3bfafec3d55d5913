/*
 * Supplies the typed collection and query classes for DocTypeFieldListQuickBooksOnline entities on
 * the EntitySpaces base types. The collection creates one query object on first use.
 * GetDynamicQuery and the public Query property both return that object, so conditions set through
 * Query are the ones the base loads with, until QueryReset discards it. The factory overrides give
 * the base typed entities for loaded rows and for new rows, and the public wrappers narrow base
 * results with as-casts.
 */
using System;
using System.Data;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldListQuickBooksOnlineCollection")]
	public class DocTypeFieldListQuickBooksOnlineCollection : esDocTypeFieldListQuickBooksOnlineCollection, System.Collections.Generic.IEnumerable<DocTypeFieldListQuickBooksOnline>
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery; null until first access or after QueryReset.
		/// </summary>
		private DocTypeFieldListQuickBooksOnlineQuery query;

		public DocTypeFieldListQuickBooksOnlineCollection() { }

		/// <summary>
		/// Copies each entity into a new List, so adding to or removing from the list leaves the
		/// collection unchanged, although both hold the same entity objects.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<DocTypeFieldListQuickBooksOnline>(DocTypeFieldListQuickBooksOnlineCollection coll)
		{
			var list = new System.Collections.Generic.List<DocTypeFieldListQuickBooksOnline>();
			foreach (var d in coll)
			{
				list.Add(d);
			}

			return list;
		}

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListQuickBooksOnlineMetadata.Meta(); }
		}

		/// <summary>
		/// Builds and initializes the query only on first use, then reuses it.
		/// </summary>
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListQuickBooksOnlineQuery();
				this.InitQuery(query);
			}
			return query;
		}

		/// <summary>
		/// Wraps one loaded DataRow in a typed entity.
		/// </summary>
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldListQuickBooksOnline(row);
		}
		
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypeFieldListQuickBooksOnline();
		}

		#endregion
		
		/// <summary>
		/// Uses the same lazy creation as GetDynamicQuery, so both hand out the one cached
		/// instance.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListQuickBooksOnlineQuery Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListQuickBooksOnlineQuery();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// The next access builds a fresh query without any conditions set on the old one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's and initializes it before loading, so later
		/// Query calls return the passed object.
		/// </summary>
		public bool Load(DocTypeFieldListQuickBooksOnlineQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// The as-cast gives null if the base returns an entity of another type.
		/// </summary>
		public DocTypeFieldListQuickBooksOnline AddNew()
		{
			DocTypeFieldListQuickBooksOnline entity = base.AddNewEntity() as DocTypeFieldListQuickBooksOnline;
			
			return entity;
		}

		public DocTypeFieldListQuickBooksOnline FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldListQuickBooksOnline;
		}

		#region IEnumerable<DocTypeFieldListQuickBooksOnline> Members

		/// <summary>
		/// Walks the non-generic enumerator and as-casts each item, so an item of another type
		/// comes out as null instead of throwing.
		/// </summary>
		System.Collections.Generic.IEnumerator<DocTypeFieldListQuickBooksOnline> System.Collections.Generic.IEnumerable<DocTypeFieldListQuickBooksOnline>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypeFieldListQuickBooksOnline;
			}
		}

		#endregion
	}

	[Serializable]
	public class DocTypeFieldListQuickBooksOnlineQuery : esDocTypeFieldListQuickBooksOnlineQuery
	{
		public DocTypeFieldListQuickBooksOnlineQuery() { }

		/// <summary>
		/// Sets the alias this query's table goes by when it takes part in a join.
		/// </summary>
		public DocTypeFieldListQuickBooksOnlineQuery(string joinAlias)
		{
			base.es.JoinAlias = joinAlias;
		}
	}
}
