/*
 * Collection of DocTypePermissionS entities over esDocTypePermissionSCollection, with one lazily
 * created DocTypePermissionSQuery shared by Query, GetDynamicQuery and Load. It adds typed
 * enumeration, an implicit conversion to List<DocTypePermissionS>, AddNew and a Guid-keyed
 * FindByPrimaryKey, each casting base results with as.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Xml.Serialization;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("DocTypePermissionSCollection")]
	public class DocTypePermissionSCollection : esDocTypePermissionSCollection, IEnumerable<DocTypePermissionS>
	{
		private DocTypePermissionSQuery query;

		public DocTypePermissionSCollection()
		{
		}
		
		/// <summary>
		/// Copies the enumerated entity references into a new list; later edits to the list don't
		/// change the collection itself.
		/// </summary>
		public static implicit operator List<DocTypePermissionS>(DocTypePermissionSCollection coll)
		{
			List<DocTypePermissionS> list = new List<DocTypePermissionS>();
			
			foreach (DocTypePermissionS emp in coll)
			{
				list.Add(emp);
			}
			
			return list;	
		}
		
	
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return DocTypePermissionSMetadata.Meta();
			}
		}
		
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(null == this.query)
			{
				this.query = new DocTypePermissionSQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypePermissionS(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypePermissionS();
		}		
		#region Query Logic

		[BrowsableAttribute( false )]
		public DocTypePermissionSQuery Query
		{
			get
			{
				if(null == this.query)
				{
					this.query = new DocTypePermissionSQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Clears the cached query so the next Query access starts from a newly initialised one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		

		public bool Load(DocTypePermissionSQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		
		#endregion		
		
		#region IEnumerable<DocTypePermissionS> Members

		IEnumerator<DocTypePermissionS> IEnumerable<DocTypePermissionS>.GetEnumerator()
		{
		   	// The cast to non-generic IEnumerable reaches the base enumerator and avoids recursing
		   	// into this method. Elements that are not DocTypePermissionS are yielded as null.
		   	IEnumerable enumer = (IEnumerable)this;
			IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as DocTypePermissionS;
		}

		#endregion
		
		#region Client Specific
		
		public DocTypePermissionS AddNew()
		{
			DocTypePermissionS entity = base.AddNewEntity() as DocTypePermissionS;
			
			return entity;
		}
		
		/// <summary>
		/// The as cast turns any result that isn't a DocTypePermissionS, including null, into null.
		/// </summary>
		public DocTypePermissionS FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypePermissionS;
		}
		
		#endregion
		
	}
}
