/*
 * Base collection of ExportDownloadToken entities. HookupQuery wires a query so that its loads
 * arrive in OnQueryLoaded and fill this collection over the collection's connection. The typed
 * members wrap the base methods and cast their results to ExportDownloadToken.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esExportDownloadTokenCollection : esEntityCollection
	{
		public esExportDownloadTokenCollection()
		{
			
		}
		
		#region Housekeeping methods
		override protected string GetCollectionName()
		{
			return "ExportDownloadTokenCollection";
		}

		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded; an empty table yields false.
			return (this.RowCount > 0) ? true : false;
		}	

		override protected void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for any other query type, and InitQuery then throws
			// NullReferenceException when it sets OnLoadDelegate.
			this.InitQuery(query as esExportDownloadTokenQuery);
		}
		#endregion
				
		#region Query Logic
		protected void InitQuery(esExportDownloadTokenQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
        #endregion
        
		#region Public Methods
		public virtual ExportDownloadToken DetachEntity(ExportDownloadToken entity)
		{
			return base.DetachEntity(entity) as ExportDownloadToken;
		}
		
		public virtual ExportDownloadToken AttachEntity(ExportDownloadToken entity)
		{
			return base.AttachEntity(entity) as ExportDownloadToken;
		}
		
		public virtual void Combine(ExportDownloadTokenCollection collection)
		{
			base.Combine(collection);
		}
				
		new public ExportDownloadToken this[int index]
		{
			get
			{
				// The as cast gives null, rather than throwing, for an element that is not an
				// ExportDownloadToken.
				return base[index] as ExportDownloadToken;
			}
		}
		#endregion

		public override Type GetEntityType()
		{
			return typeof(ExportDownloadToken);
		}
	}
	
}
