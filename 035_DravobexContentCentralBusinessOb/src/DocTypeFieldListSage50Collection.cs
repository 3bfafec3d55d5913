/*
 * Supplies the typed collection and query classes for DocTypeFieldListSage50 entities.
 * GetDynamicQuery and the public Query property share one lazily built query, so conditions set
 * through Query are used when the base loads. QueryReset discards that query and Load replaces it
 * with a caller's. Loaded rows become entities through the DataRow constructor, and the typed
 * wrappers as-cast base results.
 */
using System;
using System.Data;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldListSage50Collection")]
	public class DocTypeFieldListSage50Collection : esDocTypeFieldListSage50Collection, System.Collections.Generic.IEnumerable<DocTypeFieldListSage50>
	{
		/// <summary>
		/// Null until first use or after QueryReset.
		/// </summary>
		private DocTypeFieldListSage50Query query;

		public DocTypeFieldListSage50Collection() { }

		/// <summary>
		/// Copies each entity into a new List; the list and the collection then change
		/// independently, though they share the entity objects.
		/// </summary>
		public static implicit operator System.Collections.Generic.List<DocTypeFieldListSage50>(DocTypeFieldListSage50Collection coll)
		{
			var list = new System.Collections.Generic.List<DocTypeFieldListSage50>();
			foreach (var d in coll)
			{
				list.Add(d);
			}

			return list;
		}

		#region Protected Methods

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListSage50Metadata.Meta(); }
		}

		/// <summary>
		/// Builds and initializes the query once, then reuses it.
		/// </summary>
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
			    this.query = new DocTypeFieldListSage50Query();
				this.InitQuery(query);
			}
			return query;
		}

		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldListSage50(row);
		}
		
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypeFieldListSage50();
		}

		#endregion
		
		/// <summary>
		/// Returns the same instance as GetDynamicQuery.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldListSage50Query Query
		{
			get
			{
			    if (this.query == null)
			    {
			        this.query = new DocTypeFieldListSage50Query();
			        this.InitQuery(query);
			    }

				return this.query;
			}
		}

		/// <summary>
		/// Forces a new query on the next access, dropping earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Installs and initializes the caller's query, then loads through it.
		/// </summary>
		public bool Load(DocTypeFieldListSage50Query query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public DocTypeFieldListSage50 AddNew()
		{
			DocTypeFieldListSage50 entity = base.AddNewEntity() as DocTypeFieldListSage50;
			
			return entity;
		}

		/// <summary>
		/// Null if the base result is not a DocTypeFieldListSage50.
		/// </summary>
		public DocTypeFieldListSage50 FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldListSage50;
		}

		#region IEnumerable<DocTypeFieldListSage50> Members

		/// <summary>
		/// As-casts each item from the non-generic enumerator, so an item of another type comes out
		/// as null.
		/// </summary>
		System.Collections.Generic.IEnumerator<DocTypeFieldListSage50> System.Collections.Generic.IEnumerable<DocTypeFieldListSage50>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypeFieldListSage50;
			}
		}

		#endregion
	}

	[Serializable]
	public class DocTypeFieldListSage50Query : esDocTypeFieldListSage50Query
	{
		public DocTypeFieldListSage50Query() { }

		/// <summary>
		/// Sets the table alias used when this query is joined.
		/// </summary>
		public DocTypeFieldListSage50Query(string joinAlias)
		{
			base.es.JoinAlias = joinAlias;
		}
	}
}
