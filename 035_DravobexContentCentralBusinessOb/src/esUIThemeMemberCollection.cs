/*
 * Holds a list of UIThemeMember entities filled from a UIThemeMember query. It wraps the
 * esEntityCollection base with typed versions of indexing, attaching, detaching and combining.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUIThemeMemberCollection : esEntityCollection
	{
		public esUIThemeMemberCollection()
		{
	
		}
		
		protected override string GetCollectionName()
		{
			return "UIThemeMemberCollection";
		}
	
		#region Query Logic
		protected void InitQuery(esUIThemeMemberQuery query)
		{
			// Loaded tables come back to OnQueryLoaded, and the query shares the collection's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded; an empty result gives false.
			return this.RowCount > 0;
		}	
		#endregion

		#region QueryLogic
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException on its first line.
			this.InitQuery(query as esUIThemeMemberQuery);
		}
		#endregion
		
		public virtual UIThemeMember DetachEntity(UIThemeMember entity)
		{
			return base.DetachEntity(entity) as UIThemeMember;
		}
		
		public virtual UIThemeMember AttachEntity(UIThemeMember entity)
		{
			return base.AttachEntity(entity) as UIThemeMember;
		}
		
		public virtual void Combine(UIThemeMemberCollection collection)
		{
			base.Combine(collection);
		}
		
		new public UIThemeMember this[int index]
		{
			get
			{
				// Yields null if the item at that index is not a UIThemeMember.
				return base[index] as UIThemeMember;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(UIThemeMember);
		}
	}
}
