/*
 * Abstract collection base for UserSignatureDefinition rows. HookupQuery connects a query to this
 * collection's connection and to OnQueryLoaded, which fills the collection. The typed members cast
 * base results to UserSignatureDefinition.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	abstract public class esUserSignatureDefinitionCollection : esEntityCollection
	{
		public esUserSignatureDefinitionCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			return "UserSignatureDefinitionCollection";
		}

		#region Query Logic
		protected void InitQuery(esUserSignatureDefinitionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
	
		/// <summary>
		/// An empty table returns false; any loaded row makes it return true.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
            return this.RowCount > 0;
		}
	
		/// <summary>
		/// A query of another type becomes null through the as-cast, and InitQuery then throws
		/// NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserSignatureDefinitionQuery);
		}
		#endregion
		
		virtual public UserSignatureDefinition DetachEntity(UserSignatureDefinition entity)
		{
			return base.DetachEntity(entity) as UserSignatureDefinition;
		}
		
		virtual public UserSignatureDefinition AttachEntity(UserSignatureDefinition entity)
		{
			return base.AttachEntity(entity) as UserSignatureDefinition;
		}
		
		virtual public void Combine(UserSignatureDefinitionCollection collection)
		{
			base.Combine(collection);
		}
		
		new public UserSignatureDefinition this[int index]
		{
			get
			{
				// Yields null if the stored entity is not a UserSignatureDefinition.
				return base[index] as UserSignatureDefinition;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(UserSignatureDefinition);
		}
	}
}
