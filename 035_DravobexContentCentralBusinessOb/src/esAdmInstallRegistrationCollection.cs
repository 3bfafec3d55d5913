/*
 * Abstract base collection of AdmInstallRegistration entities on EntitySpaces. HookupQuery passes
 * a query to InitQuery, which gives it this collection's connection and registers OnQueryLoaded.
 * When the query loads, that callback fills this collection from the returned table. The typed
 * members cast base-class results to AdmInstallRegistration.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esAdmInstallRegistrationCollection : esEntityCollection
	{
		public esAdmInstallRegistrationCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "AdmInstallRegistrationCollection";
		}

		#region Query Logic
		protected void InitQuery(esAdmInstallRegistrationQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		protected bool OnQueryLoaded(System.Data.DataTable table)
		{
			this.PopulateCollection(table);

			// RowCount is read after PopulateCollection, so the load reports success only when at
			// least one row arrived.
			bool rowsReturned = (this.RowCount > 0) ? true : false;
			return rowsReturned;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esAdmInstallRegistrationQuery);
		}
		#endregion
		
		virtual public AdmInstallRegistration DetachEntity(AdmInstallRegistration entity)
		{
			return base.DetachEntity(entity) as AdmInstallRegistration;
		}
		
		virtual public AdmInstallRegistration AttachEntity(AdmInstallRegistration entity)
		{
			return base.AttachEntity(entity) as AdmInstallRegistration;
		}
		
		virtual public void Combine(AdmInstallRegistrationCollection collection)
		{
			base.Combine(collection);
		}
		
        new public AdmInstallRegistration this[int index]
        {
            get
            {
                return base[index] as AdmInstallRegistration;
            }
        }
		
		public override Type GetEntityType()
		{
			return typeof(AdmInstallRegistration);
		}
	}
}
