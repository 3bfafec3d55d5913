/*
 * Typed collection base for SignatureSessionSignatorySignature entities. HookupQuery binds a
 * dynamic query so that OnQueryLoaded copies its loaded rows in. The casting members narrow
 * base-class results to the entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureSessionSignatorySignatureCollection : esEntityCollection
	{
		public esSignatureSessionSignatorySignatureCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "SignatureSessionSignatorySignatureCollection";
		}

		#region Query Logic
		protected void InitQuery(esSignatureSessionSignatorySignatureQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
					
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{	
			this.PopulateCollection(table);
			
			// Reports success only when at least one row was loaded; an empty result gives false.
			return this.RowCount > 0;
		}		
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// InitQuery expects this collection's own query type, and the as cast yields null for
			// any other type.
			this.InitQuery(query as esSignatureSessionSignatorySignatureQuery);
		}	
		#endregion
		
		#region Casting Methods
		public virtual SignatureSessionSignatorySignature DetachEntity(SignatureSessionSignatorySignature entity)
		{
			// The as cast returns null if the base call returns anything other than the entity
			// type.
			return base.DetachEntity(entity) as SignatureSessionSignatorySignature;
		}
		
		public virtual SignatureSessionSignatorySignature AttachEntity(SignatureSessionSignatorySignature entity)
		{
			return base.AttachEntity(entity) as SignatureSessionSignatorySignature;
		}
		
		public virtual void Combine(SignatureSessionSignatorySignatureCollection collection)
		{
			base.Combine(collection);
		}
		
		new public SignatureSessionSignatorySignature this[int index]
		{
			get
			{
				return base[index] as SignatureSessionSignatorySignature;
			}
		}
		#endregion

		override public Type GetEntityType()
		{
			return typeof(SignatureSessionSignatorySignature);
		}
	}
}
