/*
 * Typed EntitySpaces collection of UIThemev7Member entities. Query, Load and GetDynamicQuery share
 * one query field, which is created and initialised on first use, so conditions set through Query
 * drive the base class's load. CreateEntityForCollection wraps each loaded row with the row
 * constructor of UIThemev7Member.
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
	/// Encapsulates the 'UIThemev7Member' table
	/// </summary>
	[Serializable]
	[XmlType("UIThemev7MemberCollection")]
	public partial class UIThemev7MemberCollection : esUIThemev7MemberCollection, IEnumerable<UIThemev7Member>
	{
		public UIThemev7MemberCollection()
		{
		}

		#region IEnumerable<UIThemev7Member> Members

		IEnumerator<UIThemev7Member> IEnumerable<UIThemev7Member>.GetEnumerator()
		{
			IEnumerable entities = this;
			// The as cast yields null for any element that is not a UIThemev7Member.
			foreach (object entity in entities)
				yield return entity as UIThemev7Member;
		}

		#endregion

		public static implicit operator List<UIThemev7Member>(UIThemev7MemberCollection coll)
		{
			List<UIThemev7Member> list = new List<UIThemev7Member>();
			
			// The list holds the same entity objects, not copies; converting a null collection
			// throws when the cast result is enumerated.
			foreach (UIThemev7Member emp in (IEnumerable<UIThemev7Member>)coll)
				list.Add(emp);
				
			return list;
		}

		public UIThemev7Member AddNew()
		{
			// The result is cast with as, so it is null if the base returns a different entity
			// type.
			UIThemev7Member entity = base.AddNewEntity() as UIThemev7Member;

			return entity;
		}

		public UIThemev7Member FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as UIThemev7Member;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return UIThemev7MemberMetadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public UIThemev7MemberQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UIThemev7MemberQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			// Clearing the field makes the next Query or GetDynamicQuery call build and initialise
			// a fresh, unfiltered query.
			this.query = null;
		}

		public bool Load(UIThemev7MemberQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UIThemev7MemberQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UIThemev7Member(row);
		}

		protected override esEntity CreateEntity()
		{
			return new UIThemev7Member();
		}
		#endregion

		private UIThemev7MemberQuery query;
	}
}
