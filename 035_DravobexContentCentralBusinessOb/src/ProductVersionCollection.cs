/*
 * Collection of product version entities. Typed factories turn data rows into ProductVersion
 * objects. One cached query is shared by Query, GetDynamicQuery and Load, and QueryReset discards
 * it. Typed AddNew, FindByPrimaryKey by int key, enumeration and a List conversion wrap the base
 * members and cast their results.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Data;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;

	namespace Dravobex.ContentCentral.BusinessObjects
	{
		[System.Serializable]
		[System.Xml.Serialization.XmlType("ProductVersionCollection")]
		public class ProductVersionCollection : esProductVersionCollection, IEnumerable<ProductVersion>
		{
		public ProductVersionCollection()
		{
		}
		
		/// <summary>
		/// Copies references into a new list in enumeration order, so an empty collection gives an
		/// empty list.
		/// </summary>
		public static implicit operator List<ProductVersion>(ProductVersionCollection coll)
		{
			List<ProductVersion> list = new List<ProductVersion>();
			
			foreach (ProductVersion emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		#region Protected Properties

		protected override IMetadata Meta
		{
			get {return ProductVersionMetadata.Meta();}
		}
		#endregion
		
		private ProductVersionQuery query;
		/// <summary>
		/// Uses the same field as Query and Load, so a query given to Load stays in use until
		/// QueryReset.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new ProductVersionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ProductVersion(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ProductVersion();
		}
		
		#region Query Logic

		[System.ComponentModel.Browsable(false)]
		public ProductVersionQuery Query	{	get	{
				if(this.query == null)	{
						this.query = new ProductVersionQuery();
				this.InitQuery(query);
				}
			return this.query;
		}
	}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ProductVersionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		public new ProductVersion AddNew()
		{
			ProductVersion val = base.AddNewEntity() as ProductVersion;
			return val;
		}
		
		/// <summary>
		/// The as cast makes the result null whenever the base lookup doesn't return a
		/// ProductVersion.
		/// </summary>
		public new ProductVersion FindByPrimaryKey(int id)
		{
			return base.FindByPrimaryKey(id) as ProductVersion;
		}

		// Explicit interface implementation for IEnumerable<ProductVersion>
		IEnumerator<ProductVersion> IEnumerable<ProductVersion>.GetEnumerator()
		{
			// Items that aren't ProductVersion come out as null from the as cast rather than
			// throwing.
			IEnumerable enumerable = this;
			var enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as ProductVersion;
			}
		}
	}
	}
