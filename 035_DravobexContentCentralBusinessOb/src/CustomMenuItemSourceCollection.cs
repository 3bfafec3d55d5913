using System;
using System.Data;
using System.Collections;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("CustomMenuItemSourceCollection")]

	public class CustomMenuItemSourceCollection : esCustomMenuItemSourceCollection, IEnumerable<CustomMenuItemSource>
	{
		public CustomMenuItemSourceCollection()
		{

		}

		/// <summary>
		/// Orders by ItemOrder; the order of URL parts and the choice of the first row for
		/// application items depend on it.
		/// </summary>
		public bool LoadByCustomMenuItem(Guid customMenuItemId)
		{
			// Adds to any Where already set on this collection's query, so calling this twice on
			// one instance combines the filters.
			this.Query.Where(this.Query.CustomMenuItemId.Equal(customMenuItemId));
			this.Query.OrderBy(this.Query.ItemOrder.Ascending);
			
			return this.Query.Load();
		}

        #region IEnumerable<CustomMenuItemSource> Members

        /// <summary>
        /// Enumerates the untyped base collection, yielding null for any element of another type.
        /// </summary>
        IEnumerator<CustomMenuItemSource> IEnumerable<CustomMenuItemSource>.GetEnumerator()
        {
            IEnumerable enumerable = (IEnumerable)this;

            foreach (object item in enumerable)
                yield return item as CustomMenuItemSource;
        }

        #endregion

        #region Cast Operator - To List
        /// <summary>
        /// Copies into a new list that does not follow later changes to the collection.
        /// </summary>
        public static implicit operator List<CustomMenuItemSource>(CustomMenuItemSourceCollection coll)
        {
            List<CustomMenuItemSource> list = new List<CustomMenuItemSource>();

            foreach (CustomMenuItemSource emp in (IEnumerable<CustomMenuItemSource>)coll)
                list.Add(emp);

            return list;
        }
        #endregion

		protected override IMetadata Meta
		{
			get
			{
				return CustomMenuItemSourceMetadata.Meta();
			}
		}

		#region Query Logic		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CustomMenuItemSourceQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		private CustomMenuItemSourceQuery query;
		#endregion

		#region CreateEntity (visible nested classes) Overrides
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new CustomMenuItemSource(row);
		}

		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new CustomMenuItemSource();
		}
		#endregion

        /// <summary>
        /// Allows you to create an esQueryItem for use linking to from a nested dynamic query.
        /// </summary>
        /// <returns>An esQueryItem object</returns>
        [System.ComponentModel.Browsable(false)]
        public CustomMenuItemSourceQuery Query
        {
			get
			{
				if (this.query == null)
				{
					this.query = new CustomMenuItemSourceQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Resets the dynamic query instance giving the user the ability to pass 
		/// a new query through the OnQueryLoad event of in code.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		///  A passthrough method to <see cref="Query"/> in order to execute a query and send
		///  the results to the response specified.
		/// </summary>
		/// <returns>True if records were found.</returns>
		public bool Load(CustomMenuItemSourceQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}		

		public CustomMenuItemSource AddNew()
		{
			CustomMenuItemSource entity = base.AddNewEntity() as CustomMenuItemSource;
			
			return entity;
		}
		
		public CustomMenuItemSource FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey((object)id) as CustomMenuItemSource;
		}
	}
}
