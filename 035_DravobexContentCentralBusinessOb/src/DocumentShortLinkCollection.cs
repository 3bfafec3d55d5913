/*
 * Collection of DocumentShortLink entities built on the EntitySpaces base collection, with typed
 * access added. One lazily built DocumentShortLinkQuery is shared by GetDynamicQuery, the Query
 * property and Load. Filters set through Query are therefore the ones used when the collection
 * loads. QueryReset drops that query, so the next access builds a fresh one.
 */
using System;																													
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.SqlTypes;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using xmlv3 = System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of 'DocumentShortLink' table
	/// </summary>
	[Serializable]
	[XmlType("DocumentShortLinkCollection")]
	public class DocumentShortLinkCollection : esDocumentShortLinkCollection, IEnumerable<DocumentShortLink>
	{
		private DocumentShortLinkQuery query;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentShortLinkCollection"/> class.
		/// </summary>
		public DocumentShortLinkCollection()
		{
		}
		
		/// <summary>
		/// Adds each entity reference to a new List in enumeration order; an empty collection gives
		/// an empty list.
		/// </summary>
		public static implicit operator List<DocumentShortLink>(DocumentShortLinkCollection coll)
		{
			List<DocumentShortLink> list = new List<DocumentShortLink>();
			
			foreach (DocumentShortLink emp in coll)
			{
				list.Add(emp);
			}
				
			return list;
		}
		
		#region Dynamic Query System

		protected override IMetadata Meta { get { return DocumentShortLinkMetadata.Meta(); } }

		/// <summary>
		/// Built once and reused; InitQuery ties the query to this collection before its first use.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new DocumentShortLinkQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		/// <summary>
		/// Gives the base class a typed entity for a DataRow it holds.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentShortLink(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocumentShortLink();
		}
		#endregion

		#region Query Logic
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		[Browsable(false)]	
		public DocumentShortLinkQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentShortLinkQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public bool Load(DocumentShortLinkQuery query)
		{
			// Replaces the shared query, so later reads of Query return the one passed in, then
			// loads through it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}		
		#endregion
				
		/// <summary>
		/// Adds a new <see cref="DocumentShortLink"/> to the collection.
		/// </summary>
		public DocumentShortLink AddNew()
		{
			DocumentShortLink entity = base.AddNewEntity() as DocumentShortLink;
			
			return entity;
		}

		/// <summary>
		/// Looks up by the Int64 ShortLinkId key; a null base result stays null through the as
		/// cast.
		/// </summary>
		public DocumentShortLink FindByPrimaryKey(Int64 shortLinkId)
		{
			return base.FindByPrimaryKey(shortLinkId) as DocumentShortLink;
		}


		#region IEnumerable<DocumentShortLink> Members

		IEnumerator<DocumentShortLink> IEnumerable<DocumentShortLink>.GetEnumerator()
		{
			// Goes through the base non-generic enumerator so this explicit method does not call
			// itself; each item is cast with as.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocumentShortLink;
			}
		}

		#endregion
	}

}
