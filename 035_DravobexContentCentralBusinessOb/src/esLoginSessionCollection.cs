/*
 * Abstract typed base for a collection of LoginSession entities. HookupQuery passes a dynamic
 * query to InitQuery, which points the query's load callback at OnQueryLoaded and gives it this
 * collection's connection, so Load fills the collection. The typed members cast base results to
 * LoginSession.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Security.Permissions;
using System.Security;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esLoginSessionCollection : esEntityCollection
	{		
		public esLoginSessionCollection()
		{
		}
		
		#region Protected LoadAll Method
		
		protected void InitQuery(esLoginSessionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when at least one row was loaded.
			return (this.RowCount > 0) ? true : false;
		}
		#endregion
		
		#region Strongly Typed Methods
		virtual public LoginSession DetachEntity(LoginSession entity)
		{
			return base.DetachEntity(entity) as LoginSession;
		}
		
		virtual public LoginSession AttachEntity(LoginSession entity)
		{
			return base.AttachEntity(entity) as LoginSession;
		}
		
		virtual public void Combine(LoginSessionCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Uses as, so an element that is not a LoginSession comes back as null.
		/// </summary>
		new public LoginSession this[int index]
		{
			get
			{
				return base[index] as LoginSession;
			}
		}
		#endregion
		
		protected override string GetCollectionName()
		{
			return "LoginSessionCollection";
		}
		
		public override Type GetEntityType()
		{
			return typeof(LoginSession);
		}
		
		#region Query Logic
		protected override void HookupQuery(esDynamicQuery query)
		{
			// A query that is not an esLoginSessionQuery becomes null here, and InitQuery then
			// throws NullReferenceException.
			this.InitQuery(query as esLoginSessionQuery);
		}
		#endregion
		
	}
}
