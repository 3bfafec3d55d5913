/*
 * Base collection of UserSignatureDefinitionSignature entities. HookupQuery sends each attached
 * query to InitQuery, which binds it to this collection's connection and has its result table
 * delivered to OnQueryLoaded to fill the collection. The typed indexer, DetachEntity and
 * AttachEntity cast base results to UserSignatureDefinitionSignature, and GetEntityType tells the
 * base class which entity type to create.
 */
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserSignatureDefinitionSignatureCollection : esEntityCollection
	{
		public esUserSignatureDefinitionSignatureCollection()
		{
		}
	
		protected override string GetCollectionName()
		{
			return "UserSignatureDefinitionSignatureCollection";
		}

		protected void InitQuery(esUserSignatureDefinitionSignatureQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;	// DataStore needs to know what connection to use
		}
		
		/// <summary>
		/// Returns true when the load produced at least one row and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table) 
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0 ) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{			
			this.InitQuery(query as esUserSignatureDefinitionSignatureQuery);
		}
		
		public virtual UserSignatureDefinitionSignature DetachEntity(UserSignatureDefinitionSignature entity)
		{
			return base.DetachEntity(entity) as UserSignatureDefinitionSignature;
		}
		
		public virtual UserSignatureDefinitionSignature AttachEntity(UserSignatureDefinitionSignature entity)
		{
			return base.AttachEntity(entity) as UserSignatureDefinitionSignature;
		}
		
		public virtual void Combine(UserSignatureDefinitionSignatureCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer to return the typed entity; the as cast gives null if the stored
		/// item is of another type.
		/// </summary>
		new public UserSignatureDefinitionSignature this[int index]
		{
			get { return base[index] as UserSignatureDefinitionSignature; }
		}
		
		public override Type GetEntityType()
		{
			return typeof(UserSignatureDefinitionSignature);
		}
	}
}
