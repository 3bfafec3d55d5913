/*
 * Typed collection over the UIThemev7 table, built on the EntitySpaces base collection. Query,
 * Load and GetDynamicQuery share one lazily created UIThemev7Query, so conditions added through
 * Query apply to the next load. The two factory overrides turn new and loaded rows into UIThemev7
 * entities. LoadAll adds a Name ordering before it delegates to the base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'UIThemev7' table
	/// </summary>
	[Serializable]
	[XmlType("UIThemev7Collection")]
	public partial class UIThemev7Collection : esUIThemev7Collection, IEnumerable<UIThemev7>
	{
		/// <summary>
		/// Always sorts by Name ascending; the sort is added to the shared Query on each call.
		/// </summary>
		public override bool LoadAll()
		{
			Query.OrderBy(Query.Name.Ascending);
			return base.LoadAll();
		}

		public UIThemev7Collection()
		{
		}

		#region IEnumerable<UIThemev7> Members

		IEnumerator<UIThemev7> IEnumerable<UIThemev7>.GetEnumerator()
		{
			IEnumerable entities = this;
			// Because of the as cast, entities of another type come back as null.
			foreach (object entity in entities)
				yield return entity as UIThemev7;
		}

		#endregion

		public static implicit operator List<UIThemev7>(UIThemev7Collection coll)
		{
			List<UIThemev7> list = new List<UIThemev7>();
			
			// The list holds the same entity references; converting a null collection throws when
			// it is enumerated.
			foreach (UIThemev7 emp in (IEnumerable<UIThemev7>)coll)
				list.Add(emp);
				
			return list;
		}

		public UIThemev7 AddNew()
		{
			UIThemev7 entity = base.AddNewEntity() as UIThemev7;

			return entity;
		}

		public UIThemev7 FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as UIThemev7;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return UIThemev7Metadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public UIThemev7Query Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UIThemev7Query();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// The next access to Query or GetDynamicQuery builds a fresh query, which drops earlier
		/// conditions and the orderings added by LoadAll.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(UIThemev7Query query)
		{
			// The given query replaces the held one, so the Query getter below returns it rather
			// than creating another.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UIThemev7Query();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UIThemev7(row);
		}

		protected override esEntity CreateEntity()
		{
			return new UIThemev7();
		}
		#endregion

		private UIThemev7Query query;
	}
}
