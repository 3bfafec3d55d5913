/*
 * Collection of PostScanDocumentThumbnail entities over the EntitySpaces base. It adds typed
 * access: a list conversion, typed enumeration, AddNew and a Guid key lookup. GetDynamicQuery and
 * the Query property lazily build and share one PostScanDocumentThumbnailQuery. Load replaces that
 * query with the caller's, and QueryReset discards it so the next access starts fresh. Rows become
 * entities through CreateEntityForCollection.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections.Generic;

using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery.Sql;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("PostScanDocumentThumbnailCollection")]
	public class PostScanDocumentThumbnailCollection : esPostScanDocumentThumbnailCollection, IEnumerable<PostScanDocumentThumbnail>
	{
        public PostScanDocumentThumbnailCollection()
        {
        }
				
		/// <summary>
		/// Copies the items into a new list in enumeration order. Later changes to the collection
		/// do not show up in the list.
		/// </summary>
		public static implicit operator List<PostScanDocumentThumbnail>(PostScanDocumentThumbnailCollection coll)
		{
			List<PostScanDocumentThumbnail> list = new List<PostScanDocumentThumbnail>();
			
			foreach (PostScanDocumentThumbnail emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		override protected IMetadata Meta
		{
			get
			{
				return PostScanDocumentThumbnailMetadata.Meta();
			}
		}	
		
		override protected esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new PostScanDocumentThumbnailQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}		
		
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new PostScanDocumentThumbnail(row);
		}
		
		override protected esEntity CreateEntity()
		{
			return new PostScanDocumentThumbnail();
		}	
		
		
		
		
						
		#region IEnumerable<PostScanDocumentThumbnail> Members

		/// <summary>
		/// Each base item is cast with as, so anything that is not a thumbnail yields null.
		/// </summary>
		IEnumerator<PostScanDocumentThumbnail> IEnumerable<PostScanDocumentThumbnail>.GetEnumerator()
		{
		    System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return (iterator.Current as PostScanDocumentThumbnail);
            }
		}

		#endregion
		
		[BrowsableAttribute( false )]
		public PostScanDocumentThumbnailQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new PostScanDocumentThumbnailQuery();
					this.InitQuery( this.query );
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}		
		
		/// <summary>
		/// Stores the passed query before loading, so Query hands back the same object afterwards.
		/// </summary>
		public bool Load(PostScanDocumentThumbnailQuery query)
		{
			this.query = query;
			this.InitQuery( this.query );
			return this.Query.Load();
		}	
		
		/// <summary>
		/// Null if the base returns something other than a PostScanDocumentThumbnail.
		/// </summary>
		public PostScanDocumentThumbnail AddNew()
		{
			PostScanDocumentThumbnail entity = base.AddNewEntity() as PostScanDocumentThumbnail;
			
			return entity;
		}		
		
		/// <summary>
		/// The Guid is passed to the base as the primary key. The as cast gives null when the
		/// result is not a thumbnail.
		/// </summary>
		public PostScanDocumentThumbnail FindByPrimaryKey(System.Guid postScanDocumentId)
		{
			return base.FindByPrimaryKey(postScanDocumentId) as PostScanDocumentThumbnail;
		}
		
		
		
		private PostScanDocumentThumbnailQuery query;
	}
}
