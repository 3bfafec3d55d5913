/*
 * Base collection for AdmLOAValidation entities, with typed wrappers over esEntityCollection
 * members that cast results back to AdmLOAValidation. Queries attached through HookupQuery share
 * the collection's connection and pass loaded tables to PopulateCollection via OnQueryLoaded.
 */
using System;
using System.Data;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esAdmLOAValidationCollection : esEntityCollection
	{
		public esAdmLOAValidationCollection()
		{
			
		}
		
		protected override string GetCollectionName()
		{
			return "AdmLOAValidationCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esAdmLOAValidationQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when one or more rows loaded, false for none.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esAdmLOAValidationQuery);
		}
		#endregion
		
		public virtual AdmLOAValidation DetachEntity(AdmLOAValidation entity)
		{
			return base.DetachEntity(entity) as AdmLOAValidation;
		}
		
		public virtual AdmLOAValidation AttachEntity(AdmLOAValidation entity)
		{
			return base.AttachEntity(entity) as AdmLOAValidation;
		}
		
		public virtual void Combine(AdmLOAValidationCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// new hides the base indexer; the as cast yields null rather than throwing when an element
		/// is not an AdmLOAValidation.
		/// </summary>
		new public AdmLOAValidation this[int index]
		{
			get
			{
				return base[index] as AdmLOAValidation;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(AdmLOAValidation);
		}
	}
}
