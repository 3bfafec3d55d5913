/*
 * Holds a set of theme-membership entities loaded through one lazily built query, and exposes them
 * as a typed list and a typed enumeration. LoadByUITheme adds a theme filter to that shared query
 * and loads the matching rows. CreateEntityForCollection turns each row into a UIThemeMember.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("UIThemeMemberCollection")]
	public class UIThemeMemberCollection : esUIThemeMemberCollection, IEnumerable<UIThemeMember>, IEnumerable
	{

		public bool LoadByUITheme(System.Guid uiThemeId)
		{
			// The condition goes onto the cached query object, the same one any earlier Where
			// calls on this collection used. Call QueryReset first to start from a fresh query.
			Query.Where(Query.UIThemeId.Equal(uiThemeId));
			return Query.Load();
		}




		public UIThemeMemberCollection()
		{
			
		}
		
		#region ConvertToList
        /// <summary>
        /// Copies the member references into a new list. An empty collection gives an empty list,
        /// and a null one throws when foreach enumerates it.
        /// </summary>
        static public implicit operator List<UIThemeMember>(UIThemeMemberCollection coll)
        {
            List<UIThemeMember> list = new List<UIThemeMember>();
            foreach (UIThemeMember emp in coll)
            {
                list.Add(emp);
            }
            return list;      
        }
		#endregion
		

		
		#region Query Logic
		protected override IMetadata Meta
		{
			get
			{
				return UIThemeMemberMetadata.Meta();
			}
		}		
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UIThemeMemberQuery();
				this.InitQuery(query);
			}

			return this.query;
		}		
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UIThemeMember(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new UIThemeMember();
		}
		#endregion
		
		UIThemeMemberQuery query = null;
		/// <summary> 
		/// Used exclusively with the DynamicQuery mechanism)
		/// </summary>		
		[Browsable(false)]
		public UIThemeMemberQuery Query
		{ 
			get
			{
				if (this.query == null)
				{
					this.query = new UIThemeMemberQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}	

		public void QueryReset()
		{
			query = null;
		}

		public bool Load(UIThemeMemberQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}		
		
		/// <summary>
		/// Adds a new entity to the collection.
		/// </summary>
		public new UIThemeMember AddNew()
		{
			// The base creates the entity through CreateEntity. The as-cast yields null if the
			// result is not a UIThemeMember.
			UIThemeMember entity = base.AddNewEntity() as UIThemeMember;
			
			return entity;
		}
		
		/// <summary>
		/// Finds an entity in the collection by the primary key.
		/// </summary>		
		public new UIThemeMember FindByPrimaryKey(System.Guid userId)
		{
			return base.FindByPrimaryKey(userId) as UIThemeMember;
		}

		#region IEnumerable<UIThemeMember> Members

		IEnumerator<UIThemeMember> IEnumerable<UIThemeMember>.GetEnumerator()
		{
		    // Goes through the non-generic enumerator and converts each item with as, so any item
		    // of another type comes out as null.
		    System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
		    System.Collections.IEnumerator iter = enumer.GetEnumerator();
			while(iter.MoveNext()) yield return iter.Current as UIThemeMember;
		}

		#endregion
		
	}
}
