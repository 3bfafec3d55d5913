using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Collections.Generic;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of status rows. In practice only row Id 1 is used.
	/// </summary>
	[Serializable]
	[XmlType("CaptureStatusCollection")]
	public class CaptureStatusCollection : esCaptureStatusCollection, IEnumerable<CaptureStatus>
	{
		CaptureStatusQuery query;

		public CaptureStatusCollection()
		{
		}

        /// <summary>
        /// Copies entities into a new list. The collection itself is not changed.
        /// </summary>
        public static implicit operator List<CaptureStatus>(CaptureStatusCollection coll)
        {
            List<CaptureStatus> list = new List<CaptureStatus>();

            foreach (CaptureStatus emp in (IEnumerable<CaptureStatus>)coll)
            {
                list.Add(emp);
            }

            return list;
        }

		protected override IMetadata Meta
		{
			get { return CaptureStatusMetadata.Meta(); }
		}

		/// <summary>
		/// One cached query per collection. Conditions pile up across loads unless QueryReset is
		/// called.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new CaptureStatusQuery();
				this.InitQuery(query);
            }

			return query;
        }

		/// <summary>
        /// Used internally for retrieving AutoJoinTable records by DynamicQuery.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new CaptureStatus(row);
        }

        /// <summary>
        /// Used internally for creating a new Entity to be added to the Collection.
        /// </summary>
        protected override esEntity CreateEntity()
        {
            return new CaptureStatus();
        }
	
		/// <summary>
        /// Dynamic Query Object
        /// </summary>
        [System.ComponentModel.Browsable(false)]
		public CaptureStatusQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new CaptureStatusQuery();
                    InitQuery(query);
                }

                return query;
			}
		}

        /// <summary>
        /// Allow the instantiated esCaptureStatus object to abandon it's instantiated Dynamic Query item.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Loads data into this instance from the specified query
        /// </summary>
        /// <param name="query">A user instantiated query object</param>
		public bool Load(CaptureStatusQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

		public CaptureStatus AddNew()
   		{
			CaptureStatus entity = this.AddNewEntity() as CaptureStatus;
			return entity;
		}

        /// <summary>
        /// Looks only through loaded rows by the short Id and returns null when none is found.
        /// </summary>
        public CaptureStatus FindByPrimaryKey(short id)
        {
            return base.FindByPrimaryKey((object)id) as CaptureStatus;
        }

        #region IEnumerable<CaptureStatus> Members

        IEnumerator<CaptureStatus> IEnumerable<CaptureStatus>.GetEnumerator()
        {
            foreach (object entity in (System.Collections.IEnumerable)this)
            {
                yield return entity as CaptureStatus;
            }
        }

        #endregion
	}
}
