/*
 * Collection of UserDefaultDocType entities. HookupQuery wires a query's load callback and
 * connection to this collection, so a loaded DataTable fills the collection. The typed members
 * cast the base results to UserDefaultDocType.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDefaultDocTypeCollection : esEntityCollection
	{
		public esUserDefaultDocTypeCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "UserDefaultDocTypeCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esUserDefaultDocTypeQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}

		/// <summary>
		/// Returns true only when at least one row was loaded, so an empty result reports false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}

		/// <summary>
		/// The query must be an esUserDefaultDocTypeQuery: with any other type, 'as' yields null
		/// and InitQuery throws NullReferenceException.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserDefaultDocTypeQuery);
		}		
		#endregion
		
		virtual public UserDefaultDocType DetachEntity(UserDefaultDocType entity)
		{
			return base.DetachEntity(entity) as UserDefaultDocType;
		}
		
		virtual public UserDefaultDocType AttachEntity(UserDefaultDocType entity)
		{
			return base.AttachEntity(entity) as UserDefaultDocType;
		}
		
		virtual public void Combine(UserDefaultDocTypeCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Uses 'as', so an element of another type comes back as null instead of throwing.
		/// </summary>
		new public UserDefaultDocType this[int index]
		{
			get
			{
				return base[index] as UserDefaultDocType;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(UserDefaultDocType);
		}
	}
}
