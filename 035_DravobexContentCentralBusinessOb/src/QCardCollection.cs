/*
 * Keeps QCard rows loaded from the data layer as a typed collection. A single query object is held
 * in a field: Query and GetDynamicQuery both build it on first use, LoadAll and callers add to it,
 * Load swaps it for another, and QueryReset drops it. Rows the base class reads become QCard
 * objects through the two create overrides. Typed enumeration and the List conversion cast each
 * base element to QCard.
 */
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("QCardCollection")]
	public class QCardCollection : esQCardCollection, IEnumerable<QCard>
	{
		QCardQuery query;

		/// <summary>
		/// Loads every QCard, ordered by Id.
		/// </summary>
		public override bool LoadAll()
		{
			// Adds the Id order to the held query before the base load runs it.
			this.Query.OrderBy(this.Query.Id.Ascending);

			return base.LoadAll();
		}

		[BrowsableAttribute(false)]
		public QCardQuery Query
		{
			get
			{

				if (this.query == null)
				{
					this.query = new QCardQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			// The next Query or GetDynamicQuery call then builds a fresh query with nothing set on
			// it.
			this.query = null;
		}

		public bool Load(QCardQuery query)
		{
			// The given query replaces the held one, so Query returns it afterwards.
			this.query = query;

			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public QCard AddNew()
		{
			QCard entity = base.AddNewEntity() as QCard;

			return entity;
		}

		public QCard FindByPrimaryKey(int id)
		{
			return base.FindByPrimaryKey(id) as QCard;
		}
		#region IEnumerable<QCard> Members

		IEnumerator<QCard> IEnumerable<QCard>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
				yield return (QCard)enumerator.Current;
		}

		#endregion

		protected override IMetadata Meta
		{
			get
			{
				return QCardMetadata.Meta();
			}
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new QCardQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new QCard(row);
		}

		protected override esEntity CreateEntity()
		{
			return new QCard();
		}

		public static implicit operator List<QCard>(QCardCollection coll)
		{
			List<QCard> list = new List<QCard>();


			// A null collection throws here, and the list refers to the same QCard objects rather
			// than copies.
			foreach (QCard emp in coll)
				list.Add(emp);

			return list;
		}
	}

	[Serializable]
	public class QCardQuery : esQCardQuery
	{
		public QCardQuery()
		{

		}

		public QCardQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}

	}
}
