/*
 * Holds a list of UI theme records loaded through the entity base, ordered by Name when loaded in
 * full. CreateEntity and CreateEntityForCollection make every item a UITheme, and the typed
 * enumerator, AddNew, FindByPrimaryKey and the List conversion cast to that type. Items built from
 * rows here are not passed through ParseXml, so their settings objects keep their defaults until
 * it is called.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections.Generic;
using System.Net.Http;

using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("UIThemeCollection")]
	public class UIThemeCollection : esUIThemeCollection, IEnumerable<UITheme>
	{

		public override bool LoadAll()
		{
			// The ordering is added to the cached query before the base load, so LoadAll returns
			// themes sorted by Name.
			Query.OrderBy(Query.Name.Ascending);
			return base.LoadAll();
		}

		public UIThemeCollection()
		{
		}

		#region Implicit Converters

		public static implicit operator List<UITheme>(UIThemeCollection coll)
		{
			List<UITheme> list = new List<UITheme>();
            foreach (UITheme emp in (IEnumerable<UITheme>)coll)
			{
				list.Add(emp);
			}
			return list;
		}
		#endregion
		
		protected override IMetadata Meta
		{
			get
			{
				return UIThemeMetadata.Meta();
			}
		}
		
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UIThemeQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new UITheme(row);
		}
		
		protected override EntitySpaces.Core.esEntity CreateEntity()
		{
			return new UITheme();
		}
		

		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public UIThemeQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UIThemeQuery();
					InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
        
		public bool Load(UIThemeQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		private UIThemeQuery query;
		#endregion


		#region IEnumerable<UITheme> Members

		IEnumerator<UITheme> IEnumerable<UITheme>.GetEnumerator()
		{
			System.Collections.IEnumerable enumer = this;
			System.Collections.IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				// The as cast yields null for any item that isn't a UITheme, rather than throwing.
				yield return iterator.Current as UITheme;
			}
		}

		#endregion
		

		public UITheme AddNew()
		{
			UITheme entity = base.AddNewEntity() as UITheme;
			
			return entity;
		}
		
		public UITheme FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as UITheme;
		}
		

	}
}
