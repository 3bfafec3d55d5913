using System;
using System.Data;
#if NETCOREAPP
using System.Data.Common;
#endif
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureSessionCollection : esEntityCollection
	{
		public esSignatureSessionCollection()
		{

		}
	
		protected override string GetCollectionName()
		{
			return "SignatureSessionCollection";
		}
	
		protected void InitQuery(esSignatureSessionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
			
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esSignatureSessionQuery);
		}
		
		// Casting
		virtual public SignatureSession DetachEntity(SignatureSession entity)
		{
			return base.DetachEntity(entity) as SignatureSession;
		}
		
		virtual public SignatureSession AttachEntity(SignatureSession entity)
		{
			return base.AttachEntity(entity) as SignatureSession;
		}
		
		virtual public void Combine(SignatureSessionCollection collection)
		{
			base.Combine(collection);
		}

		new public SignatureSession this[int index]
		{
			get
			{
				return base[index] as SignatureSession;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(SignatureSession);
		}
	}
}
