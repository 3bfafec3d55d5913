/*
 * Collection of XmlKeyedSection rows whose primary key is a string. It keeps one
 * XmlKeyedSectionQuery per instance, created on first use and shared by Query, GetDynamicQuery and
 * Load. It creates XmlKeyedSection entities for loaded rows and can be enumerated as
 * XmlKeyedSection or converted to a List.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Resources;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("XmlKeyedSectionCollection")]
	public class XmlKeyedSectionCollection : esXmlKeyedSectionCollection, IEnumerable<XmlKeyedSection>
	{
		/// <summary>
		/// This field is null until first use or after QueryReset. Load replaces it with the
		/// caller's query.
		/// </summary>
		private XmlKeyedSectionQuery query;
		
		public XmlKeyedSectionCollection()
		{
		}
		
		/// <summary>
		/// Conversion operator to convert XmlKeyedSectionCollection to List of XmlKeyedSections
		/// </summary>
		public static implicit operator List<XmlKeyedSection>(XmlKeyedSectionCollection coll)
		{
			// Copies the entity references into a new list.
			List<XmlKeyedSection> list = new List<XmlKeyedSection>();

			foreach (XmlKeyedSection emp in coll)
			{
  				list.Add(emp);
			}
			return list;
		}
		
		#region Private Methods

		#endregion
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get { return XmlKeyedSectionMetadata.Meta(); }
		}	

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new XmlKeyedSectionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new XmlKeyedSection(row);
		}
		protected override esEntity CreateEntity()
		{
			return new XmlKeyedSection();
		}
		
		[Browsable(false)]
		public XmlKeyedSectionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new XmlKeyedSectionQuery();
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
		/// Initializes the caller's query for this collection before loading, then keeps it as the
		/// cached query.
		/// </summary>
		public bool Load(XmlKeyedSectionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public XmlKeyedSection AddNew()
		{
			XmlKeyedSection entity = this.AddNewEntity() as XmlKeyedSection;
			
			return entity;
		}

		/// <summary>
		/// The key is a string, unlike the Guid keys of the other collections here.
		/// </summary>
		public XmlKeyedSection FindByPrimaryKey(System.String id)
		{
			return this.FindByPrimaryKey((object)id) as XmlKeyedSection;
		}

		#region IEnumerable<XmlKeyedSection> Members

		/// <summary>
		/// Items that are not XmlKeyedSection come back as null from the as cast.
		/// </summary>
		IEnumerator<XmlKeyedSection> IEnumerable<XmlKeyedSection>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			
			while (baseEnumerator.MoveNext())
			{
				yield return baseEnumerator.Current as XmlKeyedSection;
			}
		}

		#endregion
		
	}
}
