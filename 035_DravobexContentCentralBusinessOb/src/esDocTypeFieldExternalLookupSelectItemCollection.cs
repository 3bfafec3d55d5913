/*
 * Abstract typed collection of select item entities that links dynamic queries to itself and casts
 * base-collection results to DocTypeFieldExternalLookupSelectItem. HookupQuery passes each query
 * to InitQuery, which sends loaded tables to OnQueryLoaded and gives the query the collection's
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldExternalLookupSelectItemCollection : esEntityCollection
	{
		public esDocTypeFieldExternalLookupSelectItemCollection()
		{

		}	
	
		#region Abstract Properties
		
		override protected string GetCollectionName()
		{
			return "DocTypeFieldExternalLookupSelectItemCollection";
		}	
		
		#endregion
		
		#region Query Logic
		protected void InitQuery(esDocTypeFieldExternalLookupSelectItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;	
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Adds the loaded rows to the collection. Returns true when at least one row is present
		/// and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// The as cast yields null for any other query type, and InitQuery then throws
		/// NullReferenceException when it sets the delegate.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDocTypeFieldExternalLookupSelectItemQuery);
		}
		
		#endregion
				
		/// <summary>
		/// These wrappers only cast the base result with as, so a different entity type comes back
		/// as null.
		/// </summary>
		virtual public DocTypeFieldExternalLookupSelectItem DetachEntity(DocTypeFieldExternalLookupSelectItem entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldExternalLookupSelectItem;
		}
		
		virtual public DocTypeFieldExternalLookupSelectItem AttachEntity(DocTypeFieldExternalLookupSelectItem entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldExternalLookupSelectItem;
		}
		
		virtual public void Combine(DocTypeFieldExternalLookupSelectItemCollection collection)
		{
			base.Combine(collection);
		}
		
		new public DocTypeFieldExternalLookupSelectItem this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldExternalLookupSelectItem;
			}
		}
		
		/// <summary>
		/// Reports this collection's element type to the base class.
		/// </summary>
		override public Type GetEntityType()
		{
			return typeof(DocTypeFieldExternalLookupSelectItem);
		}
	}
}
