/*
 * Typed collection of CaptureJobInputItemData rows over the EntitySpaces collection base. Query
 * and GetDynamicQuery lazily create and share one query field, and Load swaps in a caller's query
 * before loading. Rows become entities through CreateEntityForCollection, and AddNew and
 * FindByPrimaryKey cast the base results back to CaptureJobInputItemData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CaptureJobInputItemDataCollection")]
	public class CaptureJobInputItemDataCollection : esCaptureJobInputItemDataCollection, IEnumerable<CaptureJobInputItemData>
	{
		#region Conversion Operators
		/// <summary>
		/// Builds a new List holding the same entities in enumeration order.
		/// </summary>
		public static implicit operator List<CaptureJobInputItemData>(CaptureJobInputItemDataCollection coll)
		{
			List<CaptureJobInputItemData> list = new List<CaptureJobInputItemData>();
			
			foreach (CaptureJobInputItemData emp in coll)
			{
			  list.Add(emp);
			}

			return list;
		}
		#endregion

 		#region Protected Methods

		protected override IMetadata Meta
		{
			get { return CaptureJobInputItemDataMetadata.Meta(); }
		}

        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
				this.query = new CaptureJobInputItemDataQuery();
				this.InitQuery(query);
			}
			return this.query;
        }

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new CaptureJobInputItemData(row);
		}

		protected override esEntity CreateEntity()
		{
			return new CaptureJobInputItemData();
		}        

		#endregion
	
		[BrowsableAttribute(false)]
		public CaptureJobInputItemDataQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new CaptureJobInputItemDataQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}

		/// <summary>
		/// Clearing the field makes the next Query or GetDynamicQuery call build and initialize a
		/// fresh query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(CaptureJobInputItemDataQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
        
		public CaptureJobInputItemData AddNew()
		{
			CaptureJobInputItemData entity = this.AddNewEntity() as CaptureJobInputItemData;	
			return entity;
		}
		
		/// <summary>
		/// The Guid is boxed for the base lookup; the as cast yields null when the result is not a
		/// CaptureJobInputItemData.
		/// </summary>
		public CaptureJobInputItemData FindByPrimaryKey(Guid captureJobInputItemId)
		{
			return base.FindByPrimaryKey((object)captureJobInputItemId) as CaptureJobInputItemData;
		}
        	
		#region IEnumerable<CaptureJobInputItemData> Members

		/// <summary>
		/// Wraps the non-generic enumerator and casts each element with as, so a mismatched element
		/// is yielded as null.
		/// </summary>
		IEnumerator<CaptureJobInputItemData> IEnumerable<CaptureJobInputItemData>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext()) yield return iterator.Current as CaptureJobInputItemData;
		}

		#endregion

		private CaptureJobInputItemDataQuery query;
	}
}
