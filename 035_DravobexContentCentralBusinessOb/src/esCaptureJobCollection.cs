/*
 * A strongly typed base collection for CaptureJob entities on top of EntitySpaces'
 * esEntityCollection. Queries are wired so that their results populate this collection over the
 * collection's own connection. Detach, attach, the indexer and the entity type are narrowed to
 * CaptureJob.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esCaptureJobCollection : esEntityCollection
	{
		public esCaptureJobCollection()
		{
			
		}
		
		#region Query Logic
		protected override string GetCollectionName()
		{
			return "CaptureJobCollection";
		}
		
		protected void InitQuery(esCaptureJobQuery query)
		{
			// Query results come back through OnQueryLoaded, which fills this collection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when the loaded table produced at least one row.
			return (this.RowCount > 0);
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esCaptureJobQuery);
		}
		#endregion
		
		virtual public CaptureJob DetachEntity(CaptureJob entity)
		{
			return base.DetachEntity(entity) as CaptureJob;
		}
		
		virtual public CaptureJob AttachEntity(CaptureJob entity)
		{
			return base.AttachEntity(entity) as CaptureJob;
		}
		
		virtual public void Combine(CaptureJobCollection collection)
		{
			base.Combine(collection);
		}
		
		new public CaptureJob this[int index]
		{
			get 
			{ 
				// The as cast yields null instead of throwing if the stored item is not a
				// CaptureJob.
				return base[index] as CaptureJob;
			}
		}
		
		override public Type GetEntityType()
		{
	        return typeof(CaptureJob);
		}
	}
}
