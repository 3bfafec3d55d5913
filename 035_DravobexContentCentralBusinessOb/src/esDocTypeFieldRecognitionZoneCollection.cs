/*
 * Provides the abstract typed collection for DocTypeFieldRecognitionZone rows. It wires a query's
 * load callback and connection to the collection and casts base results to
 * DocTypeFieldRecognitionZone.
 */
#region Using Directives

using System;
using System.Linq.Expressions;
using System.Data;
using System.Data.SqlClient;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeFieldRecognitionZone' table
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldRecognitionZoneCollection : esEntityCollection
	{
		public esDocTypeFieldRecognitionZoneCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "DocTypeFieldRecognitionZoneCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esDocTypeFieldRecognitionZoneQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Populates from the loaded table and returns true only when at least one row arrived.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{	
			this.PopulateCollection(table);		
			return (this.RowCount > 0)  ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Expects an esDocTypeFieldRecognitionZoneQuery; other query types become null through
			// the as cast.
			this.InitQuery(query as esDocTypeFieldRecognitionZoneQuery);
		}
		#endregion
		
		#region Methods

		public virtual DocTypeFieldRecognitionZone DetachEntity(DocTypeFieldRecognitionZone entity)
		{
			return base.DetachEntity(entity) as DocTypeFieldRecognitionZone;
		}
		
		public virtual DocTypeFieldRecognitionZone AttachEntity(DocTypeFieldRecognitionZone entity)
		{
			return base.AttachEntity(entity) as DocTypeFieldRecognitionZone;
		}

		public virtual void Combine(DocTypeFieldRecognitionZoneCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return typed entities; an element of another type yields null.
		/// </summary>
		new public DocTypeFieldRecognitionZone this[int index]
		{
			get
			{
				return base[index] as DocTypeFieldRecognitionZone;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeFieldRecognitionZone);
		}
		#endregion
	}
}
