/*
 * Abstract EntitySpaces collection of GroupMembership rows. HookupQuery passes a query to
 * InitQuery, which sets its load callback to OnQueryLoaded and shares this collection's
 * connection. OnQueryLoaded fills the collection and reports whether any rows came back. The
 * remaining members cast base results to GroupMembership, giving null for an item of another type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region esGroupMembershipCollection

	[Serializable]
	abstract public class esGroupMembershipCollection : esEntityCollection
	{
		public esGroupMembershipCollection() : base()
		{
		}
		
		#region Overrides
		protected override string GetCollectionName() { return "GroupMembershipCollection"; }
		#endregion
        
		#region .Query Methods

		protected void InitQuery(esGroupMembershipQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		#pragma warning disable 1591
	
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}
		
		#pragma warning restore 1591
	   	
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query of any type other than esGroupMembershipQuery becomes null through as, and
			// InitQuery then throws NullReferenceException.
			this.InitQuery(query as esGroupMembershipQuery);
		}
		#endregion
		
			
		#region Casting Helpers - To and Detach    
		public virtual GroupMembership DetachEntity(GroupMembership entity)
		{
			return base.DetachEntity(entity) as GroupMembership;
		}
			
		public virtual GroupMembership AttachEntity(GroupMembership entity)
		{
			return base.AttachEntity(entity) as GroupMembership;
		}
		
		public virtual void Combine(GroupMembershipCollection collection)
		{
			base.Combine(collection);
		}
		
		new public GroupMembership this[int index]
		{
			get { return base[index] as GroupMembership; }
		}
		
		override public System.Type GetEntityType()
		{
			return typeof(GroupMembership);
		}
		#endregion
	}
	#endregion
}
