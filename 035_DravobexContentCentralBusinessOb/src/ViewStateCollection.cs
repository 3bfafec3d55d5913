/*
 * Collection of ViewState rows with a batched purge of old entries. DeleteOlderThan repeats a
 * fixed-size DELETE against the table named by the entity metadata until a pass removes nothing,
 * then returns the total removed. The rest keeps one query per instance, created on first use, and
 * wraps loaded rows as ViewState entities.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Resources;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ViewStateCollection")]
	public class ViewStateCollection : esViewStateCollection, IEnumerable<ViewState>
	{
		private ViewStateQuery query;

        public override bool LoadAll()
        {
            // Loads every row, ordered by Id ascending.
            this.Query.OrderBy(this.Query.Id.Ascending);
            return base.LoadAll();
        }

        public static int DeleteOlderThan(DateTime dtUtc)
        {
            ViewStateCollection coll = new ViewStateCollection();
            // Each statement deletes at most 50 rows. The cutoff is compared as raw ticks against
            // CreatedUtcTicks, so dtUtc's Kind plays no part.
            string sql = string.Format("DELETE TOP(50) FROM [{0}] WHERE ([{1}] < @ticks)", coll.es.Source, coll.Query.CreatedUtcTicks.ToString());
            esParameters parms = new esParameters();
            parms.Add("ticks", dtUtc.Ticks);

            // Starts at 1 so the loop runs at least once.
            int iRowsAffected = 1;
            int nTotalCount = 0;
            // With 120 stale rows, the passes remove 50, 50, 20 and then 0, and the method returns
            // 120.
            while (iRowsAffected != 0)
            {
                iRowsAffected = coll.ExecuteNonQuery(esQueryType.Text, sql, parms);
                nTotalCount += iRowsAffected;
            }
            return nTotalCount;
        }

        public ViewStateCollection()
		{
		}
		
		/// <summary>
		/// Conversion operator to convert ViewStateCollection to List of ViewStates
		/// </summary>
		public static implicit operator List<ViewState>(ViewStateCollection coll)
		{
			List<ViewState> list = new List<ViewState>();

			// Copies the entity references into a new list.
			foreach (ViewState emp in coll)
			{
  				list.Add(emp);
			}
			return list;
		}
		
		#region Private Methods

		#endregion
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get { return ViewStateMetadata.Meta(); }
		}	

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ViewStateQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ViewState(row);
		}
		protected override esEntity CreateEntity()
		{
			return new ViewState();
		}
		
		[Browsable(false)]
		public ViewStateQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ViewStateQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		public bool Load(ViewStateQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public ViewState AddNew()
		{
			ViewState entity = this.AddNewEntity() as ViewState;
			
			return entity;
		}

		public ViewState FindByPrimaryKey(System.Guid id)
		{
			return this.FindByPrimaryKey((object)id) as ViewState;
		}

		#region IEnumerable<ViewState> Members

		/// <summary>
		/// Items that are not ViewState come back as null from the as cast.
		/// </summary>
		IEnumerator<ViewState> IEnumerable<ViewState>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			
			while (baseEnumerator.MoveNext())
			{
				yield return baseEnumerator.Current as ViewState;
			}
		}

		#endregion
		
	}
}
