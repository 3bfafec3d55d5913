/*
 * Typed EntitySpaces collection of recognition zone condition entities. Its loaders filter by
 * field id plus value, by field id alone, or by doc type id. All loading goes through one lazily
 * created query object held in the query field. Query and GetDynamicQuery both return that object,
 * QueryReset clears it and Load swaps in a caller's query. Rows become entities through
 * CreateEntityForCollection, and typed enumeration, list conversion, AddNew and FindByPrimaryKey
 * expose them as the concrete class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldRecognitionZoneConditionCollection")]
	public class DocTypeFieldRecognitionZoneConditionCollection : esDocTypeFieldRecognitionZoneConditionCollection, IEnumerable<DocTypeFieldRecognitionZoneCondition>
	{
		/// <summary>
		/// Single cached query object: Query and GetDynamicQuery create it on first use, QueryReset
		/// drops it and Load replaces it.
		/// </summary>
		private DocTypeFieldRecognitionZoneConditionQuery query;

        /// <summary>
        /// Puts an equality filter on both the field id and the field value into the cached query,
        /// the same object the other loaders use, and returns what Query.Load reports.
        /// </summary>
        public bool LoadRecognitionZoneConditionByDocTypeFieldAndValue(Guid docTypeFieldId, string docTypeFieldValue)
        {
            Query.Where(Query.And(Query.DocTypeFieldId.Equal(docTypeFieldId), Query.DocTypeFieldValue.Equal(docTypeFieldValue)));

            return Query.Load();
        }

        public bool LoadRecognitionZoneConditionByDocTypeField(Guid docTypeFieldId)
        {
            Query.Where(Query.DocTypeFieldId.Equal(docTypeFieldId));

            return Query.Load();
        }

        public bool LoadRecognitionZoneConditionByDocType(Guid docTypeId)
        {
            Query.Where(Query.DocTypeId.Equal(docTypeId));

            return Query.Load();
        }

		public DocTypeFieldRecognitionZoneConditionCollection()
		{
		}

		/// <summary>
		/// Copies each entity reference into a new List, so adding to or removing from the list
		/// leaves the collection's membership unchanged.
		/// </summary>
		public static implicit operator List<DocTypeFieldRecognitionZoneCondition>(DocTypeFieldRecognitionZoneConditionCollection coll)
		{
			List<DocTypeFieldRecognitionZoneCondition> list = new List<DocTypeFieldRecognitionZoneCondition>();
			
			foreach (DocTypeFieldRecognitionZoneCondition emp in (IEnumerable<DocTypeFieldRecognitionZoneCondition>)coll)
			{
				list.Add(emp);
			}
			
			return list;
		}

	  	#region Protected Override Methods
  	  
		protected override IMetadata Meta
		{
		    get { return DocTypeFieldRecognitionZoneConditionMetadata.Meta(); }
		}

		/// <summary>
		/// Shares the query field with the Query property, so the base class and callers build on
		/// one object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldRecognitionZoneConditionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldRecognitionZoneCondition(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeFieldRecognitionZoneCondition();
		}

		#endregion
  	
		#region Query Logic
		
		[System.ComponentModel.Browsable(false)]
		public DocTypeFieldRecognitionZoneConditionQuery Query
		{
			get
			{
				if (this.query == null)
				{
			        this.query = new DocTypeFieldRecognitionZoneConditionQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}		
		
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Adopts the caller's query as the cached one, binds it to this collection with InitQuery,
		/// then loads through it. Later Query calls return that same object.
		/// </summary>
		public bool Load(DocTypeFieldRecognitionZoneConditionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		#region IEnumerable<DocTypeFieldRecognitionZoneCondition> Members
		IEnumerator<DocTypeFieldRecognitionZoneCondition> IEnumerable<DocTypeFieldRecognitionZoneCondition>.GetEnumerator()
		{
		    // Walks the base non-generic enumeration and casts each item with as, so an item of
		    // another type would be yielded as null.
		    System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

		    while (enumerator.MoveNext())
		    {
		        yield return enumerator.Current as DocTypeFieldRecognitionZoneCondition;
		    }
		}

		#endregion

		new public DocTypeFieldRecognitionZoneCondition AddNew()
        {
            DocTypeFieldRecognitionZoneCondition entity = base.AddNewEntity() as DocTypeFieldRecognitionZoneCondition;

            return entity;
        }

		/// <summary>
		/// The as cast returns null when the base lookup yields nothing of this type.
		/// </summary>
		public DocTypeFieldRecognitionZoneCondition FindByPrimaryKey(Guid docTypeFieldRecognitionZoneId)
		{
			return base.FindByPrimaryKey(docTypeFieldRecognitionZoneId) as DocTypeFieldRecognitionZoneCondition;
		}
	}
}
