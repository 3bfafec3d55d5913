/*
 * Typed base collection for SignatureDefinition entities. Queries receive this collection's
 * connection and load callback, loaded rows populate the collection, and casting wrappers return
 * SignatureDefinition instead of the base entity type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureDefinitionCollection : esEntityCollection
	{
		public esSignatureDefinitionCollection() {}
		
		protected override string GetCollectionName()
		{
			return "SignatureDefinitionCollection";
		}

		#region Query Logic
		protected void InitQuery(esSignatureDefinitionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when at least one row was loaded into the collection.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		/// <summary>
		/// A query that is not an esSignatureDefinitionQuery becomes null through as, and InitQuery
		/// then throws NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esSignatureDefinitionQuery);
		}
		#endregion

		#region Casting Helpers
		public virtual SignatureDefinition DetachEntity(SignatureDefinition entity)
		{
			return base.DetachEntity(entity) as SignatureDefinition;
		}

		public virtual SignatureDefinition AttachEntity(SignatureDefinition entity)
		{
			return base.AttachEntity(entity) as SignatureDefinition;
		}
		#endregion

		#region Related Collection Object Helpers
		#endregion

		#region Misc Helpers

		public virtual void Combine(SignatureDefinitionCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer; returns null when the element at index is not a
		/// SignatureDefinition.
		/// </summary>
		public new SignatureDefinition this[int index]
		{
			get { return base[index] as SignatureDefinition; }
		}

		public override Type GetEntityType()
		{
			return typeof(SignatureDefinition);
		}

		#endregion
	}
}
