/*
 * Supplies the typed collection and query classes for DocTypeFieldListSage50Canada entities. One
 * lazily created query object is shared by GetDynamicQuery and the public Query property, so the
 * base loads with the conditions set through Query; QueryReset drops it, and Load swaps in a
 * caller's query. The base creates typed entities through CreateEntityForCollection, which uses
 * the DataRow constructor, and CreateEntity. The public wrappers narrow base results with
 * as-casts.
 */
using System;
using System.Data;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldListSage50CanadaCollection")]
	public class DocTypeFieldListSage50CanadaCollection : esDocTypeFieldListSage50CanadaCollection, System.Collections.Generic.IEnumerable<DocTypeFieldListSage50Canada>
	{
		/// <summary>
		/// Cached query; null until first use or after QueryReset.
		/// </summary>
		private DocTypeFieldListSage50CanadaQuery query;

		public DocTypeFieldListSage50CanadaCollection() { }

		/// <summary>
		/// Builds a new List holding the same entity objects; changes to the list's membership do
		/// not reach the collection.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<DocTypeFieldListSage50Canada>(DocTypeFieldListSage50CanadaCollection coll)
		{
			var list = new System.Collections.Generic.List<DocTypeFieldListSage50Canada>();
			foreach (var d in coll)
			{
				list.Add(d);
			}

			return list;
		}

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListSage50CanadaMetadata.Meta(); }
		}

		/// <summary>
		/// Creates the query once and returns that instance on every later call.
		/// </summary>
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListSage50CanadaQuery();
				this.InitQuery(query);
			}
			return query;
		}

		/// <summary>
		/// Wraps one loaded DataRow in a typed entity.
		/// </summary>
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldListSage50Canada(row);
		}
		
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypeFieldListSage50Canada();
		}

		#endregion
		
		/// <summary>
		/// Shares its instance with GetDynamicQuery.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListSage50CanadaQuery Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListSage50CanadaQuery();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// The next access starts a fresh query with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Caches and initializes the caller's query before loading through it.
		/// </summary>
		public bool Load(DocTypeFieldListSage50CanadaQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Yields null if the base creates an entity of another type.
		/// </summary>
		public DocTypeFieldListSage50Canada AddNew()
		{
			DocTypeFieldListSage50Canada entity = base.AddNewEntity() as DocTypeFieldListSage50Canada;
			
			return entity;
		}

		public DocTypeFieldListSage50Canada FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldListSage50Canada;
		}

		#region IEnumerable<DocTypeFieldListSage50Canada> Members

		/// <summary>
		/// Casts each item from the non-generic enumerator with as, so an item of another type
		/// becomes null rather than an exception.
		/// </summary>
		System.Collections.Generic.IEnumerator<DocTypeFieldListSage50Canada> System.Collections.Generic.IEnumerable<DocTypeFieldListSage50Canada>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypeFieldListSage50Canada;
			}
		}

		#endregion
	}

	[Serializable]
	public class DocTypeFieldListSage50CanadaQuery : esDocTypeFieldListSage50CanadaQuery
	{
		public DocTypeFieldListSage50CanadaQuery() { }

		/// <summary>
		/// Sets the alias used for this query's table in joins.
		/// </summary>
		public DocTypeFieldListSage50CanadaQuery(string joinAlias)
		{
			base.es.JoinAlias = joinAlias;
		}
	}
}
