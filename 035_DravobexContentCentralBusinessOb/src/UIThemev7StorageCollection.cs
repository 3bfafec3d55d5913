/*
 * Typed EntitySpaces collection for UIThemev7Storage rows. A single private query, created lazily
 * by either Query or GetDynamicQuery and initialised with InitQuery, carries the conditions for
 * loading. The two factory overrides produce UIThemev7Storage entities for new rows and for loaded
 * rows.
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
	/// Encapsulates the 'UIThemev7Storage' table
	/// </summary>
	[Serializable]
	[XmlType("UIThemev7StorageCollection")]
	public partial class UIThemev7StorageCollection : esUIThemev7StorageCollection, IEnumerable<UIThemev7Storage>
	{
		public UIThemev7StorageCollection()
		{
		}

		#region IEnumerable<UIThemev7Storage> Members

		IEnumerator<UIThemev7Storage> IEnumerable<UIThemev7Storage>.GetEnumerator()
		{
			IEnumerable entities = this;
			// Elements that are not UIThemev7Storage are yielded as null rather than skipped.
			foreach (object entity in entities)
				yield return entity as UIThemev7Storage;
		}

		#endregion

		public static implicit operator List<UIThemev7Storage>(UIThemev7StorageCollection coll)
		{
			List<UIThemev7Storage> list = new List<UIThemev7Storage>();
			
			foreach (UIThemev7Storage emp in (IEnumerable<UIThemev7Storage>)coll)
				list.Add(emp);
				
			return list;
		}

		public UIThemev7Storage AddNew()
		{
			UIThemev7Storage entity = base.AddNewEntity() as UIThemev7Storage;

			return entity;
		}

		public UIThemev7Storage FindByPrimaryKey(Guid id)
		{
			// The base result is cast with as, so a null or differently typed result becomes null.
			return base.FindByPrimaryKey(id) as UIThemev7Storage;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return UIThemev7StorageMetadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public UIThemev7StorageQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UIThemev7StorageQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(UIThemev7StorageQuery query)
		{
			// The caller's query becomes the held query and is initialised and run; later Query
			// calls return that same object with its conditions.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Mirrors the Query getter, so the base class and callers always work on the same query
		/// object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UIThemev7StorageQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UIThemev7Storage(row);
		}

		protected override esEntity CreateEntity()
		{
			return new UIThemev7Storage();
		}
		#endregion

		private UIThemev7StorageQuery query;
	}
}
