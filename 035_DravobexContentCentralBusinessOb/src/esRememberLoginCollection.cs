/*
 * Abstract collection base for RememberLogin entities. A hooked-up query sends its loaded
 * DataTable to OnQueryLoaded, which fills the collection. Typed wrappers cast the base class's
 * results to RememberLogin.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esRememberLoginCollection : esEntityCollection
	{
		public esRememberLoginCollection()
		{
		}
	
		protected override string GetCollectionName()
		{
			return "RememberLoginCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esRememberLoginQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(OnQueryLoaded);
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports success only when at least one row was loaded; an empty result returns
			// false.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of any other type becomes null through the as cast, and InitQuery then
			// throws NullReferenceException.
			this.InitQuery(query as esRememberLoginQuery);
		}
		#endregion
		
		#region DetachEntity
		public virtual RememberLogin DetachEntity(RememberLogin entity)
		{
			return base.DetachEntity(entity) as RememberLogin;
		}
		#endregion
		
		#region AttachEntity
		public virtual RememberLogin AttachEntity(RememberLogin entity)
		{
			return base.AttachEntity(entity) as RememberLogin;
		}
		#endregion
		
		#region Combine
		public virtual void Combine(RememberLoginCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		/// <summary>
		/// Returns null instead of throwing when the item at index is not a RememberLogin.
		/// </summary>
		public RememberLogin this[int index] => base[index] as RememberLogin;

        public override Type GetEntityType()
		{
			return typeof(RememberLogin);
		}
	}

}
