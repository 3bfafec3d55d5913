/*
 * Collection of DocTypeShortLinkSharePermission entities over its EntitySpaces base, with one
 * lazily created query shared by Query, GetDynamicQuery and Load. It adds typed enumeration, an
 * implicit List conversion, AddNew, and a FindByPrimaryKey whose Guid argument is named docTypeId.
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
	[XmlType("DocTypeShortLinkSharePermissionCollection")]
	public class DocTypeShortLinkSharePermissionCollection : esDocTypeShortLinkSharePermissionCollection, IEnumerable<DocTypeShortLinkSharePermission>
	{
		private DocTypeShortLinkSharePermissionQuery query;

		public DocTypeShortLinkSharePermissionCollection()
		{
		}
		
		/// <summary>
		/// Builds a new List of the same entity references; removing from or adding to the list
		/// doesn't affect the collection.
		/// </summary>
		public static implicit operator List<DocTypeShortLinkSharePermission>(DocTypeShortLinkSharePermissionCollection coll)
		{
			List<DocTypeShortLinkSharePermission> list = new List<DocTypeShortLinkSharePermission>();
			
			foreach (DocTypeShortLinkSharePermission emp in coll)
			{
				list.Add(emp);
			}
			
			return list;	
		}
		
	
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return DocTypeShortLinkSharePermissionMetadata.Meta();
			}
		}
		
		
		/// <summary>
		/// Uses the same field as the Query property, so the base and callers work on one query
		/// object.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if(null == this.query)
			{
				this.query = new DocTypeShortLinkSharePermissionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeShortLinkSharePermission(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocTypeShortLinkSharePermission();
		}		
		#region Query Logic

		[BrowsableAttribute( false )]
		public DocTypeShortLinkSharePermissionQuery Query
		{
			get
			{
				if(null == this.query)
				{
					this.query = new DocTypeShortLinkSharePermissionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		

		public bool Load(DocTypeShortLinkSharePermissionQuery query)
		{
			// The passed query replaces the cached one and its conditions; InitQuery prepares it
			// before Load runs.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		
		#endregion		
		
		#region IEnumerable<DocTypeShortLinkSharePermission> Members

		IEnumerator<DocTypeShortLinkSharePermission> IEnumerable<DocTypeShortLinkSharePermission>.GetEnumerator()
		{
		   	// Goes through the non-generic IEnumerable so the base enumerator runs instead of this
		   	// method recursing. Non-matching items come out as null from the as cast.
		   	IEnumerable enumer = (IEnumerable)this;
			IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as DocTypeShortLinkSharePermission;
		}

		#endregion
		
		#region Client Specific
		
		public DocTypeShortLinkSharePermission AddNew()
		{
			DocTypeShortLinkSharePermission entity = base.AddNewEntity() as DocTypeShortLinkSharePermission;
			
			return entity;
		}
		
		/// <summary>
		/// Passes the Guid to the base lookup; a result that isn't this type, or null, is returned
		/// as null.
		/// </summary>
		public DocTypeShortLinkSharePermission FindByPrimaryKey(System.Guid docTypeId)
		{
			return base.FindByPrimaryKey(docTypeId) as DocTypeShortLinkSharePermission;
		}
		
		#endregion
		
	}
}
