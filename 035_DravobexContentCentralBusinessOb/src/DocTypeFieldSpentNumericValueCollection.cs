/*
 * Wraps a set of DocTypeFieldSpentNumericValue rows on top of the generated base collection and
 * adds typed access to them. One query object is created lazily and shared by Query,
 * GetDynamicQuery and Load. Filters set through Query therefore shape the next load until
 * QueryReset drops that object. Rows the base class reads become entities through
 * CreateEntityForCollection. The explicit IEnumerable<T> enumerator casts each base element, and
 * the implicit List conversion relies on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;


using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable][XmlType("DocTypeFieldSpentNumericValueCollection")]
	public class DocTypeFieldSpentNumericValueCollection : esDocTypeFieldSpentNumericValueCollection, IEnumerable<DocTypeFieldSpentNumericValue>
	{
		private DocTypeFieldSpentNumericValueQuery query;

		public DocTypeFieldSpentNumericValueCollection()
		{

		}

		/// <summary>
		/// Copies the entities into a new list in enumeration order, so adding to or removing from
		/// the list leaves the collection unchanged.
		/// </summary>
		public static implicit operator List<DocTypeFieldSpentNumericValue>(DocTypeFieldSpentNumericValueCollection coll)
		{
			List<DocTypeFieldSpentNumericValue> list = new List<DocTypeFieldSpentNumericValue>();
			
			foreach (DocTypeFieldSpentNumericValue emp in (IEnumerable<DocTypeFieldSpentNumericValue>)coll)
			{
				list.Add(emp);
			}
			
			return list;
		}


		#region Housekeeping
		
		protected override IMetadata Meta
		{
			get { return DocTypeFieldSpentNumericValueMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocTypeFieldSpentNumericValueQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldSpentNumericValue(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new DocTypeFieldSpentNumericValue();
		}

		[Browsable(false)] // this is for the IDE only
		public DocTypeFieldSpentNumericValueQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocTypeFieldSpentNumericValueQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Replaces any query built through Query with the one passed in, initialises it for this
		/// collection, then loads through it and returns that result.
		/// </summary>
		public bool Load(DocTypeFieldSpentNumericValueQuery query)
		{
			this.query = query;

			this.InitQuery(this.query);
			
			return this.Query.Load();
		}

		#endregion		


		public new DocTypeFieldSpentNumericValue AddNew()
		{
			DocTypeFieldSpentNumericValue entity = base.AddNewEntity() as DocTypeFieldSpentNumericValue;
			
			return entity;
		}

		public new DocTypeFieldSpentNumericValue FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldSpentNumericValue;
		}

		#region IEnumerable<DocTypeFieldSpentNumericValue> Members

		IEnumerator<DocTypeFieldSpentNumericValue> IEnumerable<DocTypeFieldSpentNumericValue>.GetEnumerator()
		{
			// The as cast turns an element of another type into null instead of throwing.
			foreach (object entity in (IEnumerable)this)
			{
				yield return entity as DocTypeFieldSpentNumericValue;
			}
		}

		#endregion
	}
}
