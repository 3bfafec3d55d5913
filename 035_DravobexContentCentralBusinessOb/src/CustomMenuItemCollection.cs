/*
 * Collection of CustomMenuItem rows. Its finder methods add filter and sort conditions to the
 * collection's single lazily created query, then load it and return whether rows were found. Typed
 * enumeration and an implicit conversion to List<CustomMenuItem> let callers use the loaded items
 * directly, and CreateEntity and CreateEntityForCollection make each row a CustomMenuItem.
 */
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
	[XmlType("CustomMenuItemCollection")]

	public partial class CustomMenuItemCollection : esCustomMenuItemCollection, IEnumerable<CustomMenuItem>
	{
		public CustomMenuItemCollection()
		{

		}

		public bool LoadByTitle(string title)
		{
			// Matches the title exactly.
			this.Query.Where(this.Query.Title.Equal(title));

			return this.Query.Load();
		}

		/// <summary>
		/// Selects only enabled items under the given parent menu, sorted by SubMenuPath and then
		/// Title so items of the same sub menu come together.
		/// </summary>
		public bool LoadEnabledByParentMenu(string parentMenu)
        {
            this.Query.Where(this.Query.Enabled.Equal(true));
            this.Query.Where(this.Query.ParentMenu == parentMenu);
			this.Query.OrderBy(this.Query.SubMenuPath.Ascending, this.Query.Title.Ascending);
			
			return this.Query.Load();
		}

		/// <summary>
		/// A null or empty optionalSubMenuPath selects items directly under the parent menu, whose
		/// SubMenuPath is either NULL or an empty string; otherwise only that exact sub menu path
		/// matches. Results are sorted by Title.
		/// </summary>
		public bool LoadByParentMenuAndOptionalSubMenuPath(string parentMenu, string optionalSubMenuPath)
		{
            this.Query.Where(this.Query.ParentMenu == parentMenu);
            if (string.IsNullOrEmpty(optionalSubMenuPath))
            {
                this.Query.Where(this.Query.Or(this.Query.SubMenuPath.IsNull(), this.Query.SubMenuPath == string.Empty));
            }
            else
            {
                this.Query.Where(this.Query.SubMenuPath == optionalSubMenuPath);
            }
			this.Query.OrderBy(this.Query.Title.Ascending);

			return this.Query.Load();
		}

		/// <summary>
		/// Selects items that sit in any sub menu of the parent menu, sorted by SubMenuPath.
		/// Several items can share a path, so each path appears once per item.
		/// </summary>
		public bool LoadByParentMenuAndHasSubMenuPath(string parentMenu)
		{
            this.Query.Where(this.Query.ParentMenu == parentMenu);
			this.Query.Where(this.Query.SubMenuPath.IsNotNull());
            this.Query.Where(this.Query.SubMenuPath.NotEqual(string.Empty));

			this.Query.OrderBy(this.Query.SubMenuPath.Ascending);

			return this.Query.Load();
		}

        #region IEnumerable<CustomMenuItem> Members

        /// <summary>
        /// Walks the untyped enumeration and casts with as, so any element that is not a
        /// CustomMenuItem comes out as null.
        /// </summary>
        IEnumerator<CustomMenuItem> IEnumerable<CustomMenuItem>.GetEnumerator()
        {
            IEnumerable enumerable = (IEnumerable)this;

            foreach (object item in enumerable)
                yield return item as CustomMenuItem;
        }

        #endregion

        #region Cast Operator - To List
        /// <summary>
        /// Copies the current items into a new list, so later additions to or removals from the
        /// collection do not change the list.
        /// </summary>
        public static implicit operator List<CustomMenuItem>(CustomMenuItemCollection coll)
        {
            List<CustomMenuItem> list = new List<CustomMenuItem>();

            foreach (CustomMenuItem emp in (IEnumerable<CustomMenuItem>)coll)
                list.Add(emp);

            return list;
        }
        #endregion

		protected override IMetadata Meta
		{
			get
			{
				return CustomMenuItemMetadata.Meta();
			}
		}

		#region Query Logic		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new CustomMenuItemQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		private CustomMenuItemQuery query;
		#endregion

		#region CreateEntity (visible nested classes) Overrides
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new CustomMenuItem(row);
		}

		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new CustomMenuItem();
		}
		#endregion

        /// <summary>
        /// Allows you to create an esQueryItem for use linking to from a nested dynamic query.
        /// </summary>
        /// <returns>An esQueryItem object</returns>
        [System.ComponentModel.Browsable(false)]
        public CustomMenuItemQuery Query
        {
			get
			{
				if (this.query == null)
				{
					this.query = new CustomMenuItemQuery();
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
		public bool Load(CustomMenuItemQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}		

		public CustomMenuItem AddNew()
		{
			CustomMenuItem entity = base.AddNewEntity() as CustomMenuItem;
			
			return entity;
		}
		
		public CustomMenuItem FindByPrimaryKey(System.Guid id)
		{
			// Returns null when the base lookup finds nothing or finds something other than a
			// CustomMenuItem.
			return base.FindByPrimaryKey((object)id) as CustomMenuItem;
		}
	}
}
