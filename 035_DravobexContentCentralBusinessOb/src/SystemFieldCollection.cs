using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of SystemField objects.
	/// </summary>
    [Serializable]
    [XmlType("SystemFieldCollection")]
	public class SystemFieldCollection : esSystemFieldCollection, IEnumerable<SystemField>
	{
        public override bool LoadAll()
        {
            // Every LoadAll returns rows by FieldOrder, and GetMasterColumnInfo relies on that for
            // column order. Since the sort is added to the cached Query, calling LoadAll twice on
            // one instance adds it again.
            this.Query.OrderBy(this.Query.FieldOrder.Ascending);
            return base.LoadAll();
        }
		public SystemFieldCollection()
		{

		}
		
		/// <summary>
		/// Casts the esCollection object to a List(Of SystemField).
		/// </summary>
		/// <param name="coll">List(Of SystemField)</param>
		public static implicit operator List<SystemField>(SystemFieldCollection coll)
		{
			List<SystemField> list = new List<SystemField>();
			
			foreach (SystemField obj in coll)
			{
				list.Add(obj);			
			}
			return list;			
		}	
        
		/// <summary>
		/// Gets the related Metadata, used for dynamic queries.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return SystemFieldMetadata.Meta(); }
		}
		
		#region Dynamic Query Related
		
		SystemFieldQuery query;
		
		/// <summary>
		/// Get the query set that was used to load the collection, if any, for use in subsequent re-queries.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new SystemFieldQuery();
				this.InitQuery(query);
			}
			return this.query;
		}		

		/// <summary>
		/// Factory method called when ToXml of parent Collection runs and the primary keys of
		/// the object do not match the current objects in the collection.
		/// </summary>
		/// <param name="row">Source DataRow or MemTableRow</param>
		/// <returns>esEntity</returns>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new SystemField(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new SystemField();
		}
		#endregion

        #region Query Logic

        [Browsable(false)]
        public SystemFieldQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new SystemFieldQuery()
                    ;
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// This resets the Query and DynamicQuery objects.
        /// Call this each time you reuse the entity, so that a fresh one is created
        /// when you re-query the data source.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        public bool Load(SystemFieldQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }


        /// <summary>
        /// Returns null if the base creates something other than a SystemField.
        /// </summary>
        public SystemField AddNew()
        {
            SystemField entity = base.AddNewEntity() as SystemField;

            return entity;
        }

        public SystemField FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as SystemField;
        }


        #endregion

        /// <summary>
        /// Non-SystemField items come back as null rather than throwing.
        /// </summary>
        IEnumerator<SystemField> IEnumerable<SystemField>.GetEnumerator()
        {
            IEnumerable enumerable = this;
            IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as SystemField;
            }
        }
	}

}
