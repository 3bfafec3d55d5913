/*
 * Typed collection base for UserDirectScanSettings entities. HookupQuery and InitQuery attach a
 * query so its results fill this collection through OnQueryLoaded, and the other members narrow
 * the base collection's operations to the UserDirectScanSettings type.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDirectScanSettingsCollection : esEntityCollection
	{
		public esUserDirectScanSettingsCollection() {}

		protected override string GetCollectionName()
		{
			return "UserDirectScanSettingsCollection";
		}

		#region Query Logic
		protected void InitQuery(esUserDirectScanSettingsQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true when at least one row was loaded; an empty result still populates and
		/// returns false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// The as-cast yields null for any other query type, and InitQuery then dereferences it, so
		/// only esUserDirectScanSettingsQuery instances may be passed.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esUserDirectScanSettingsQuery);
		}
		#endregion
				
		virtual public UserDirectScanSettings DetachEntity(UserDirectScanSettings entity)
		{
			return base.DetachEntity(entity) as UserDirectScanSettings;
		}
		
		virtual public UserDirectScanSettings AttachEntity(UserDirectScanSettings entity)
		{
			return base.AttachEntity(entity) as UserDirectScanSettings;
		}
		
		virtual public void Combine(UserDirectScanSettingsCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Hides the base indexer with a typed one; the as-cast returns null if the stored item is
		/// not a UserDirectScanSettings.
		/// </summary>
		new public UserDirectScanSettings this[int index]
		{
			get
			{
				return base[index] as UserDirectScanSettings;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(UserDirectScanSettings);
		}
	}
}
