/*
 * Supplies the typed collection and query classes for DocTypeFieldListWorkday entities. A single
 * lazily created query is returned by both GetDynamicQuery and the public Query property, so
 * conditions set through Query govern loading until QueryReset or Load replaces it. Loaded rows
 * become entities through the DataRow constructor, and the typed helpers narrow base results with
 * as-casts.
 */
using System;
using System.Data;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldListWorkdayCollection")]
	public class DocTypeFieldListWorkdayCollection : esDocTypeFieldListWorkdayCollection, System.Collections.Generic.IEnumerable<DocTypeFieldListWorkday>
	{
		/// <summary>
		/// Cached query; null until first use or after QueryReset.
		/// </summary>
		private DocTypeFieldListWorkdayQuery query;

		public DocTypeFieldListWorkdayCollection() { }

		/// <summary>
		/// Returns a new List that holds the same entity objects; adding to or removing from it
		/// does not touch the collection.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<DocTypeFieldListWorkday>(DocTypeFieldListWorkdayCollection coll)
		{
			var list = new System.Collections.Generic.List<DocTypeFieldListWorkday>();
			foreach (var d in coll)
			{
				list.Add(d);
			}

			return list;
		}

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListWorkdayMetadata.Meta(); }
		}

		/// <summary>
		/// Creates the query once and hands back that instance afterwards.
		/// </summary>
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListWorkdayQuery();
				this.InitQuery(query);
			}
			return query;
		}

		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldListWorkday(row);
		}
		
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypeFieldListWorkday();
		}

		#endregion
		
		/// <summary>
		/// Shares its instance with GetDynamicQuery.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListWorkdayQuery Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListWorkdayQuery();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// Makes the next access build a query with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Caches and initializes the caller's query before loading through it.
		/// </summary>
		public bool Load(DocTypeFieldListWorkdayQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// Null if the base creates an entity of another type.
		/// </summary>
		public DocTypeFieldListWorkday AddNew()
		{
			DocTypeFieldListWorkday entity = base.AddNewEntity() as DocTypeFieldListWorkday;
			
			return entity;
		}

		public DocTypeFieldListWorkday FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldListWorkday;
		}

		#region IEnumerable<DocTypeFieldListWorkday> Members

		/// <summary>
		/// As-casts each item from the non-generic enumerator, so an item of another type yields
		/// null instead of throwing.
		/// </summary>
		System.Collections.Generic.IEnumerator<DocTypeFieldListWorkday> System.Collections.Generic.IEnumerable<DocTypeFieldListWorkday>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypeFieldListWorkday;
			}
		}

		#endregion
	}

	[Serializable]
	public class DocTypeFieldListWorkdayQuery : esDocTypeFieldListWorkdayQuery
	{
		public DocTypeFieldListWorkdayQuery() { }

		/// <summary>
		/// Sets the alias used for this query's table when it is joined.
		/// </summary>
		public DocTypeFieldListWorkdayQuery(string joinAlias)
		{
			base.es.JoinAlias = joinAlias;
		}
	}
}
