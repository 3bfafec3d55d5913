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
	/// Encapsulates a collection of UIThemeStorage objects.
	/// </summary>
    [Serializable]
    [XmlType("UIThemeStorageCollection")]
	public class UIThemeStorageCollection : esUIThemeStorageCollection, IEnumerable<UIThemeStorage>
	{
		public UIThemeStorageCollection()
		{

		}
		
		/// <summary>
		/// Casts the esCollection object to a List(Of UIThemeStorage).
		/// </summary>
		/// <param name="coll">List(Of UIThemeStorage)</param>
		public static implicit operator List<UIThemeStorage>(UIThemeStorageCollection coll)
		{
			List<UIThemeStorage> list = new List<UIThemeStorage>();
			
			// Copies into a new list; later changes to the collection do not reach it.
			foreach (UIThemeStorage obj in coll)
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
			get { return UIThemeStorageMetadata.Meta(); }
		}
		
		#region Dynamic Query Related
		
		UIThemeStorageQuery query;
		
		/// <summary>
		/// Get the query set that was used to load the collection, if any, for use in subsequent re-queries.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new UIThemeStorageQuery();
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
			return new UIThemeStorage(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new UIThemeStorage();
		}
		#endregion

        #region Query Logic

        [Browsable(false)]
        public UIThemeStorageQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    // Query is created on first use and kept; call QueryReset before building a
                    // new filter on a reused collection.
                    this.query = new UIThemeStorageQuery()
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

        public bool Load(UIThemeStorageQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }


        /// <summary>
        /// Returns null if the base creates something other than a UIThemeStorage.
        /// </summary>
        public UIThemeStorage AddNew()
        {
            UIThemeStorage entity = base.AddNewEntity() as UIThemeStorage;

            return entity;
        }

        public UIThemeStorage FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as UIThemeStorage;
        }


        #endregion

        /// <summary>
        /// Non-UIThemeStorage items come back as null rather than throwing.
        /// </summary>
        IEnumerator<UIThemeStorage> IEnumerable<UIThemeStorage>.GetEnumerator()
        {
            IEnumerable enumerable = this;
            IEnumerator iterator = enumerable.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as UIThemeStorage;
            }
        }
	}

}
