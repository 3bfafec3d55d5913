/*
 * Holds a set of DocTypeCaptureFormData rows, building each entity from a DataRow through
 * CreateEntityForCollection. It exposes a typed, lazily created query for filtering and loading.
 * Enumeration, AddNew, FindByPrimaryKey and the List conversion all cast the untyped base items to
 * DocTypeCaptureFormData with as.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeCaptureFormDataCollection")]
	public class DocTypeCaptureFormDataCollection : esDocTypeCaptureFormDataCollection, IEnumerable<DocTypeCaptureFormData>, System.Collections.IEnumerable
	{
		public DocTypeCaptureFormDataCollection()
		{
		}

        /// <summary>
        /// Converts a DocTypeCaptureFormDataCollection to a strongly-typed (generic) List.
        /// </summary>
        /// <param name="coll">A DocTypeCaptureFormDataCollection object</param>
        /// <returns>A list of DocTypeCaptureFormData objects</returns>
        public static implicit operator List<DocTypeCaptureFormData>(DocTypeCaptureFormDataCollection coll)
        {
            // Builds a new list holding the same item references, so adding to or removing from
            // one doesn't change the other; an empty collection gives an empty list.
            List<DocTypeCaptureFormData> list = new List<DocTypeCaptureFormData>();

            foreach (DocTypeCaptureFormData obj in coll)
                list.Add(obj);

            return list;
        }

		protected override IMetadata Meta
		{
			get { return DocTypeCaptureFormDataMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeCaptureFormDataQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			return new DocTypeCaptureFormData(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeCaptureFormData();
		}


		[System.ComponentModel.Browsable(false)]
		public DocTypeCaptureFormDataQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeCaptureFormDataQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Stores the caller's query as this collection's query, so later Query access and
		/// QueryReset act on it.
		/// </summary>
		public bool Load(DocTypeCaptureFormDataQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}

        public DocTypeCaptureFormData AddNew()
        {
			DocTypeCaptureFormData entity = base.AddNewEntity() as DocTypeCaptureFormData;
        	
			return entity;
        }

		/// <summary>
		/// Returns null when the base lookup finds nothing or finds an entity of another type,
		/// since the as cast yields null.
		/// </summary>
		public DocTypeCaptureFormData FindByPrimaryKey(System.Guid docTypeCaptureFormId)
		{
			return base.FindByPrimaryKey(docTypeCaptureFormId) as DocTypeCaptureFormData;
		}

		#region IEnumerable<DocTypeCaptureFormData> Members

		IEnumerator<DocTypeCaptureFormData> IEnumerable<DocTypeCaptureFormData>.GetEnumerator()
		{
			// Casting to the non-generic interface calls the base enumerator instead of recursing
			// into this generic one; an item of another type is yielded as null.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable) this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			
			while (enumerator.MoveNext())
				yield return enumerator.Current as DocTypeCaptureFormData;
		}

		#endregion
		
		private DocTypeCaptureFormDataQuery query;
	}
}
