/*
 * Collection base for PostScanDocumentApprovalProcess entities, with the same query wiring as the
 * PacketTemplateDocType collection. HookupQuery hands a dynamic query to InitQuery, which points
 * the query's load callback at OnQueryLoaded and its connection at the collection's. OnQueryLoaded
 * then fills the collection and returns true only if rows are now held.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentApprovalProcessCollection : esEntityCollection
	{
		public esPostScanDocumentApprovalProcessCollection()
		{
	
		}			
	
		protected override string GetCollectionName()
		{
			return "PostScanDocumentApprovalProcessCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esPostScanDocumentApprovalProcessQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Any query that is not an esPostScanDocumentApprovalProcessQuery becomes null here,
			// and InitQuery then throws NullReferenceException.
			this.InitQuery(query as esPostScanDocumentApprovalProcessQuery);
		}
		#endregion

		#region Casting
		
		public virtual PostScanDocumentApprovalProcess  DetachEntity(PostScanDocumentApprovalProcess  entity)
		{
			return base.DetachEntity(entity) as PostScanDocumentApprovalProcess ;
		}
		
		public virtual PostScanDocumentApprovalProcess  AttachEntity(PostScanDocumentApprovalProcess  entity)
		{
			return base.AttachEntity(entity) as PostScanDocumentApprovalProcess ;
		}
		
		public virtual void  Combine(PostScanDocumentApprovalProcessCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Typed indexer; an item of another type reads back as null.
		/// </summary>
		new public PostScanDocumentApprovalProcess this[int index]
		{
			get
			{
				return base[index] as PostScanDocumentApprovalProcess;
			}
		}

		public override Type GetEntityType() { return typeof(PostScanDocumentApprovalProcess); }		

		#endregion
	}	
}
