/*
 * Abstract typed collection of UserOptions entities built on esEntityCollection. When the
 * framework hooks up a query, InitQuery gives that query this collection's connection and a load
 * callback. The callback fills the collection from the returned DataTable. The indexer, attach and
 * detach members cast base results to UserOptions.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserOptionsCollection : esEntityCollection
	{
		#region Protected overrides

		protected override string GetCollectionName()
		{
			return "UserOptionsCollection";
		}

		#endregion

		#region Query Logic
		protected void InitQuery(esUserOptionsQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Reports true when the loaded table produced at least one row, false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// The cast gives null for any query that is not an esUserOptionsQuery, and InitQuery then
		/// dereferences it, so only esUserOptionsQuery instances belong here.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserOptionsQuery);
		}
		#endregion

		#region Iterate Functions		
				
		public virtual UserOptions DetachEntity(UserOptions entity)
		{
			return base.DetachEntity(entity) as UserOptions;
		}
		
		public virtual UserOptions AttachEntity(UserOptions entity)
		{
			return base.AttachEntity(entity) as UserOptions;
		}
		
		public virtual void Combine(UserOptionsCollection collection)
		{
			 base.Combine(collection);
		}	
		#endregion
		
		#region Public Properties
			
		public UserOptions this[int index]
		{
			// The as cast yields null for an item that is not a UserOptions.
			get { return base[index] as UserOptions; }
		}
		
		/// <summary>
		/// Returns the Type the Collection Contains.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(UserOptions);
		}
		#endregion
	}	
}
