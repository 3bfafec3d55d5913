/*
 * Collection of DocumentVersionAnnotations entities built on the EntitySpaces base collection,
 * with typed access added. One lazily built DocumentVersionAnnotationsQuery is shared by
 * GetDynamicQuery, the Query property and Load. Filters set through Query are therefore the ones
 * used when the collection loads. QueryReset drops that query, so the next access builds a fresh
 * one.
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
	/// Encapsulates a collection of 'DocumentVersionAnnotations' table
	/// </summary>
	[Serializable]
	[XmlType("DocumentVersionAnnotationsCollection")]
	public class DocumentVersionAnnotationsCollection : esDocumentVersionAnnotationsCollection, IEnumerable<DocumentVersionAnnotations>
	{
		private DocumentVersionAnnotationsQuery query;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentVersionAnnotationsCollection"/> class.
		/// </summary>
		public DocumentVersionAnnotationsCollection()
		{
		}
		
		/// <summary>
		/// Adds each entity reference to a new List in enumeration order; an empty collection gives
		/// an empty list.
		/// </summary>
		public static implicit operator List<DocumentVersionAnnotations>(DocumentVersionAnnotationsCollection coll)
		{
			List<DocumentVersionAnnotations> list = new List<DocumentVersionAnnotations>();
			
			foreach (DocumentVersionAnnotations emp in coll)
			{
				list.Add(emp);
			}
				
			return list;
		}
		
		#region Dynamic Query System

		protected override IMetadata Meta { get { return DocumentVersionAnnotationsMetadata.Meta(); } }

		/// <summary>
		/// Built once and reused; InitQuery ties the query to this collection before its first use.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (null == this.query)
			{
				this.query = new DocumentVersionAnnotationsQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		/// <summary>
		/// Gives the base class a typed entity for a DataRow it holds.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentVersionAnnotations(row);
		}

		/// <summary>
		/// Used for rows added to the collection rather than loaded into it.
		/// </summary>
		protected override esEntity CreateEntity()
		{
			return new DocumentVersionAnnotations();
		}
		#endregion

		#region Query Logic
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		[Browsable(false)]	
		public DocumentVersionAnnotationsQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentVersionAnnotationsQuery();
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
		public bool Load(DocumentVersionAnnotationsQuery query)
		{
			// Replaces the shared query, so later reads of Query return the one passed in, then
			// loads through it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}		
		#endregion
				
		/// <summary>
		/// Adds a new <see cref="DocumentVersionAnnotations"/> to the collection.
		/// </summary>
		public DocumentVersionAnnotations AddNew()
		{
			// Casts the base result with as, so a non-matching or null result comes back as null.
			DocumentVersionAnnotations entity = base.AddNewEntity() as DocumentVersionAnnotations;
			
			return entity;
		}

		/// <summary>
		/// The key is the Guid DocumentVersionId; a null base result stays null through the as
		/// cast.
		/// </summary>
		public DocumentVersionAnnotations FindByPrimaryKey(Guid documentVersionId)
		{
			return base.FindByPrimaryKey(documentVersionId) as DocumentVersionAnnotations;
		}


		#region IEnumerable<DocumentVersionAnnotations> Members

		IEnumerator<DocumentVersionAnnotations> IEnumerable<DocumentVersionAnnotations>.GetEnumerator()
		{
			// Goes through the base non-generic enumerator so this explicit method does not call
			// itself; each item is cast with as.
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			IEnumerator iterator = enumer.GetEnumerator();
			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocumentVersionAnnotations;
			}
		}

		#endregion
	}

}
