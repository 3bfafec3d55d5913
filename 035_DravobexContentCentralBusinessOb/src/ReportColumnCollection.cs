/*
 * Collection of ReportColumn entities, with loading by template and linear lookups over the
 * columns already in memory. LoadByReportTemplateId fills the collection through the shared Query
 * in ItemOrder order. The Find methods then scan it in that order and return the first match, or
 * null. The query field, entity factories, typed enumeration and list conversion follow the same
 * EntitySpaces pattern as the other collections.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery.Sql;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ReportColumnCollection")]
	public class ReportColumnCollection : esReportColumnCollection, IEnumerable<ReportColumn>
	{
        /// <summary>
        /// Where and OrderBy are added to the query cached in Query, which QueryReset discards.
        /// Ascending ItemOrder returns the columns in template order.
        /// </summary>
        public bool LoadByReportTemplateId(Guid reportTemplateId)
        {
            this.Query.Where(this.Query.ReportTemplateId.Equal(reportTemplateId));
            this.Query.OrderBy(this.Query.ItemOrder.Ascending);
            return this.Query.Load();
        }
        #region Searchers
        /// <summary>
        /// Columns without a DocTypeFieldId are skipped. The first match in the current order wins.
        /// </summary>
        public ReportColumn FindByDocTypeFieldId(Guid key)
        {
            foreach(ReportColumn col in this)
            {
                if(col.DocTypeFieldId != null)
                {
                    if(col.DocTypeFieldId.Value == key)
                    {
                        return col;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive name match. A null or empty key never matches, because columns
        /// with empty names are skipped.
        /// </summary>
        public ReportColumn FindByDocTypeFieldName(string key)
        {
            foreach(ReportColumn col in this)
            {
                if(!string.IsNullOrEmpty(col.DocTypeFieldName))
                {
                    if(col.DocTypeFieldName == key)
                    {
                        return col;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Non-segment columns give a null key enum, so they never match. A segment column with an
        /// unparsable key throws during the scan.
        /// </summary>
        public ReportColumn FindBySegmentTypeKey(ReportTemplate.ReportSegmentType key)
        {
            foreach(ReportColumn col in this)
            {
                if(col.SegmentTypeKeyEnum == key)
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// Same as the segment search, applied to SystemField columns.
        /// </summary>
        public ReportColumn FindBySystemFieldTypeKey(ReportTemplate.ReportColumnSystemField key)
        {
            foreach(ReportColumn col in this)
            {
                if(col.SystemFieldTypeKeyEnum == key)
                {
                    return col;
                }
            }
            return null;
        }

        /// <summary>
        /// Plain string equality, so a null key matches the first column whose ReportTypeKey is
        /// null.
        /// </summary>
        public ReportColumn FindByReportTypeKey(string key)
        {
            foreach(ReportColumn col in this)
            {
                if(col.ReportTypeKey == key)
                {
                    return col;
                }
            }
            return null;
        }
        #endregion

        public ReportColumnCollection()
        {
        }
				
		/// <summary>
		/// Copies the items into a new list in enumeration order.
		/// </summary>
		public static implicit operator List<ReportColumn>(ReportColumnCollection coll)
		{
			List<ReportColumn> list = new List<ReportColumn>();
			
			foreach (ReportColumn emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		override protected IMetadata Meta
		{
			get
			{
				return ReportColumnMetadata.Meta();
			}
		}	
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ReportColumnQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}		
		
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new ReportColumn(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new ReportColumn();
		}	
		
		
		
		
						
		#region IEnumerable<ReportColumn> Members

		/// <summary>
		/// Items are cast with as, so anything that is not a ReportColumn comes out as null.
		/// </summary>
		IEnumerator<ReportColumn> IEnumerable<ReportColumn>.GetEnumerator()
		{
		    System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return (iterator.Current as ReportColumn);
            }
		}

		#endregion
		
		[BrowsableAttribute( false )]
		public ReportColumnQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ReportColumnQuery();
					this.InitQuery( this.query );
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}		
		
		/// <summary>
		/// The stored query is replaced by the caller's before loading.
		/// </summary>
		public bool Load(ReportColumnQuery query)
		{
			this.query = query;
			this.InitQuery( this.query );
			return this.Query.Load();
		}	
		
		public ReportColumn AddNew()
		{
			ReportColumn entity = base.AddNewEntity() as ReportColumn;
			
			return entity;
		}		
		
		/// <summary>
		/// The as cast returns null when the base yields nothing of this type.
		/// </summary>
		public ReportColumn FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as ReportColumn;
		}
		
		
		
		private ReportColumnQuery query;
	}
}
