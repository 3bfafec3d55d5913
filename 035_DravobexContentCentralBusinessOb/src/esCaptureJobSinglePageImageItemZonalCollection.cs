/*
 * A typed EntitySpaces collection of CaptureJobSinglePageImageItemZonal entities. A query passed
 * to HookupQuery is wired to fill this collection through OnQueryLoaded and to use the
 * collection's connection. The public members re-expose base operations with the concrete entity
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCaptureJobSinglePageImageItemZonalCollection : esEntityCollection
	{
        public esCaptureJobSinglePageImageItemZonalCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "CaptureJobSinglePageImageItemZonalCollection";
		}
        
		#region esLoadAll Overrides

		protected void InitQuery(esCaptureJobSinglePageImageItemZonalQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Returns true only when at least one row was loaded, so an empty result reports false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
            this.PopulateCollection(table);
            return (this.RowCount > 0) ? true : false;
		}

		override protected void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for any other query type, and InitQuery then throws
			// NullReferenceException.
			this.InitQuery(query as esCaptureJobSinglePageImageItemZonalQuery);
		}

		#endregion
		
		#region IEnumerable<CaptureJobSinglePageImageItemZonal> Members

		[System.Diagnostics.DebuggerNonUserCode]
		public virtual CaptureJobSinglePageImageItemZonal DetachEntity(CaptureJobSinglePageImageItemZonal entity)
		{
			return base.DetachEntity(entity) as CaptureJobSinglePageImageItemZonal;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		public virtual CaptureJobSinglePageImageItemZonal AttachEntity(CaptureJobSinglePageImageItemZonal entity)
		{
			return base.AttachEntity(entity) as CaptureJobSinglePageImageItemZonal;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		public virtual void Combine(CaptureJobSinglePageImageItemZonalCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// The as cast returns null if the stored element is not a
		/// CaptureJobSinglePageImageItemZonal.
		/// </summary>
		public new CaptureJobSinglePageImageItemZonal this[int index]
		{
			get
			{
				return base[index] as CaptureJobSinglePageImageItemZonal;
			}
		}
		
		/// <summary>
		/// Tells the base collection which entity type it holds.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(CaptureJobSinglePageImageItemZonal);
		}
		
		#endregion
	}
}
