/*
 * Base for a list of UserSubstitute entities. HookupQuery passes a dynamic query to InitQuery,
 * which sets OnQueryLoaded as its load callback and gives it the collection's connection.
 * OnQueryLoaded then fills the collection from the returned table. The typed members wrap base
 * methods and cast their results to UserSubstitute.
 */
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	abstract public class esUserSubstituteCollection : esEntityCollection
	{
		public esUserSubstituteCollection()
		{
		}
		
		protected override string GetCollectionName()
		{
			return "UserSubstituteCollection";
		}

		protected void InitQuery(esUserSubstituteQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when at least one row loaded; an empty result gives false.
			return (this.RowCount > 0);
		}

		override protected void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserSubstituteQuery);
		}
			
		#region Housekeeping methods
		
		public virtual UserSubstitute DetachEntity(UserSubstitute entity)
		{
			return base.DetachEntity(entity) as UserSubstitute;
		}
		
		public virtual UserSubstitute AttachEntity(UserSubstitute entity)
		{
			return base.AttachEntity(entity) as UserSubstitute;
		}
		
		public virtual void Combine(UserSubstituteCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer. An element that is not a UserSubstitute comes back as null from
		/// the as cast.
		/// </summary>
		new public UserSubstitute this[int index]
		{
			get
			{
				return base[index] as UserSubstitute;
			}
		}
		#endregion
		
		#region IEnumerable Members
		
		public override System.Type GetEntityType()
		{
			return typeof(UserSubstitute);
		}			
		#endregion
	}
}
