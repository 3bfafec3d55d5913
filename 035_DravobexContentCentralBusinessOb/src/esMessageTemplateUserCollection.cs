/*
 * Base collection of MessageTemplateUser entities. HookupQuery takes a dynamic query and wires its
 * load callback and connection to this collection, so loading fills the collection from the
 * returned table. Typed wrappers around detach, attach, combine and the indexer cast the base
 * results to MessageTemplateUser.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateUserCollection : esEntityCollection
	{
		public esMessageTemplateUserCollection()
		{

		}
	
	
		protected override string GetCollectionName()
		{
			return "MessageTemplateUserCollection";
		}

		#region Query Logic
		protected void InitQuery(esMessageTemplateUserQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// An empty result returns false; one or more loaded rows return true.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The as cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException.
			this.InitQuery(query as esMessageTemplateUserQuery);
		}
		#endregion
		
		
		public virtual MessageTemplateUser DetachEntity(MessageTemplateUser entity)
		{
			return base.DetachEntity(entity) as MessageTemplateUser;
		}
		
		public virtual MessageTemplateUser AttachEntity(MessageTemplateUser entity)
		{
			return base.AttachEntity(entity) as MessageTemplateUser;
		}

		public virtual void Combine(MessageTemplateUserCollection collection)
		{
			base.Combine(collection);
		}
		
		new public MessageTemplateUser this[int index]
		{
			get
			{
				// The as cast returns null rather than throwing if the stored item is not a
				// MessageTemplateUser.
				return base[index] as MessageTemplateUser;
			}
		}


		public override Type GetEntityType()
		{
			return typeof(MessageTemplateUser);
		}
	}
}
