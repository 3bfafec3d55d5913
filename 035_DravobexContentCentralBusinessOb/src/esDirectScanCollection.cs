/*
 * Typed base collection of DirectScan entities over esEntityCollection. HookupQuery passes a
 * dynamic query to InitQuery, which routes the loaded table through OnQueryLoaded into
 * PopulateCollection. The accessors cast the base class results to DirectScan.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDirectScanCollection : esEntityCollection
	{		
			
		#region Protected Methods
	
		protected override string GetCollectionName()
		{
			return "DirectScanCollection";
		}	
		
		protected void InitQuery(esDirectScanQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Reports success only when at least one row was loaded, so an empty result returns false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esDirectScanQuery);
		}
		
		#endregion
		
		#region Core Collection Members
		
			
		/// <summary>
		/// The as cast returns null when the base result is not a DirectScan.
		/// </summary>
		public new virtual DirectScan DetachEntity(DirectScan entity)
		{
			return base.DetachEntity(entity) as DirectScan;
		}
		
		public new virtual DirectScan AttachEntity(DirectScan entity)
		{
			return base.AttachEntity(entity) as DirectScan;
		}
				
		public virtual void Combine(DirectScanCollection collection)
		{
			base.Combine(collection);
		}
		
        /// <summary>
        /// Uses an as cast, so an element that is not a DirectScan comes back as null rather than
        /// throwing.
        /// </summary>
        public new DirectScan this[int index]
		{
			get
			{
				return base[index] as DirectScan;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DirectScan);
		}

		#endregion

	}
}
