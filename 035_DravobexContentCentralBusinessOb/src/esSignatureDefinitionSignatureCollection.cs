/*
 * Abstract EntitySpaces collection of SignatureDefinitionSignature entities. Queries attached
 * through HookupQuery get this collection's connection and load their rows into it through
 * OnQueryLoaded. The new members narrow the base entity-typed indexer, attach and detach to
 * SignatureDefinitionSignature.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects

{
	[Serializable]
	abstract public class esSignatureDefinitionSignatureCollection : esEntityCollection
	{
		public esSignatureDefinitionSignatureCollection() {}

		#region Protected Properties

		protected override string GetCollectionName()
		{
            return "SignatureDefinitionSignatureCollection";
		}

		#endregion

		#region Dynamic Query Methods
	
		protected void InitQuery(esSignatureDefinitionSignatureQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true when at least one row was loaded, and false for an empty result.
			return (this.RowCount > 0) ? true : false;
		}		
	
		#endregion

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for a query of another type, and InitQuery then throws
			// NullReferenceException on its first line.
			this.InitQuery(query as esSignatureDefinitionSignatureQuery);
		}		

		#region IEnumerable<SignatureDefinitionSignature> Members

		public virtual new SignatureDefinitionSignature DetachEntity(SignatureDefinitionSignature entity)
		{
			// The base result is cast with as, so anything that is not a
			// SignatureDefinitionSignature comes back as null.
			return base.DetachEntity(entity) as SignatureDefinitionSignature;
		}

		public virtual new SignatureDefinitionSignature AttachEntity(SignatureDefinitionSignature entity)
		{
			return base.AttachEntity(entity) as SignatureDefinitionSignature;
		}

		public virtual void Combine(SignatureDefinitionSignatureCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// The element at index, or null if that element is not a SignatureDefinitionSignature.
		/// </summary>
		public new SignatureDefinitionSignature this[int index]
		{
			get { return base[index] as SignatureDefinitionSignature; }
		}

		public override Type GetEntityType()
		{
			// The entity type this collection creates and holds.
			return typeof(SignatureDefinitionSignature);
		}
		#endregion
	}
}
