/*
 * Typed EntitySpaces collection of DocTypeRetentionPolicy rows. It creates entities of that type
 * for new and loaded rows. It offers typed AddNew, FindByPrimaryKey and enumeration over the
 * base's untyped items, and keeps one cached query shared by Query and GetDynamicQuery.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeRetentionPolicyCollection")]
	public class DocTypeRetentionPolicyCollection : esDocTypeRetentionPolicyCollection, System.Collections.Generic.IEnumerable<DocTypeRetentionPolicy>
	{
        public DocTypeRetentionPolicyCollection() {}

        /// <summary>
        /// Copies the current items into a new List in enumeration order, so later adds or removals
        /// in either one do not affect the other. A null collection throws when enumerated.
        /// </summary>
        public static implicit operator List<DocTypeRetentionPolicy>(DocTypeRetentionPolicyCollection coll)
        {
            List<DocTypeRetentionPolicy> list = new List<DocTypeRetentionPolicy>();
            foreach (DocTypeRetentionPolicy emp in coll)
            {
                list.Add(emp);
            }
            return list;
        }
		
		#region Protected Members
		
		protected override IMetadata Meta
		{
			get { return DocTypeRetentionPolicyMetadata.Meta(); }
		}
		
		protected override esDynamicQuery GetDynamicQuery() 
		{
			if (this.query == null) 
			{
				this.query = new DocTypeRetentionPolicyQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}	
		
		/// <summary>
		/// Called for each row the base loads; the row is wrapped through the entity's DataRow
		/// constructor.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeRetentionPolicy(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new DocTypeRetentionPolicy();
		}		
		
		#endregion
		
		[System.ComponentModel.Browsable(false)]
		public DocTypeRetentionPolicyQuery Query
		{
			get 
			{
				if (this.query == null) 
				{
					this.query = new DocTypeRetentionPolicyQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}		
		
		/// <summary>
		/// Adopts and initializes the given query as the cached one, then loads through it and
		/// returns its success flag.
		/// </summary>
		public bool Load(DocTypeRetentionPolicyQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

        /// <summary>
        /// Casts the base's new entity with as; CreateEntity above supplies a
        /// DocTypeRetentionPolicy.
        /// </summary>
        public DocTypeRetentionPolicy AddNew()
        {
            DocTypeRetentionPolicy entity = this.AddNewEntity() as DocTypeRetentionPolicy;
        	
			return entity;
        }
		
		
	    /// <summary>
	    /// The Guid is boxed to call the base overload that takes an object. A null from the base
	    /// comes back as null.
	    /// </summary>
	    public DocTypeRetentionPolicy FindByPrimaryKey(System.Guid docTypeId)
        {
            return this.FindByPrimaryKey(docTypeId as object) as DocTypeRetentionPolicy;
        }
		
		#region IEnumerable Members

		/// <summary>
		/// Adapts the non-generic enumerator and casts each item with as, so an item of another
		/// type would come out as null.
		/// </summary>
		System.Collections.Generic.IEnumerator<DocTypeRetentionPolicy> System.Collections.Generic.IEnumerable<DocTypeRetentionPolicy>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this as System.Collections.IEnumerable;
            System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
			
            while (iterator.MoveNext())
                yield return iterator.Current as DocTypeRetentionPolicy;
		}

		#endregion
		
		private DocTypeRetentionPolicyQuery query;
	}
}
