/*
 * Base collection of MessageTemplateGroup entities. It hooks dynamic queries so their results fill
 * this collection over its own connection. Its typed members wrap the untyped base operations and
 * cast results to MessageTemplateGroup.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.Common;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateGroupCollection : esEntityCollection
	{
		public esMessageTemplateGroupCollection()
		{

		}	

		protected override string GetCollectionName()
		{
			return "MessageTemplateGroupCollection";
		}

		#region Query Logic
		protected void InitQuery(esMessageTemplateGroupQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}

		/// <summary>
		/// Returns true when at least one row was loaded and false for an empty result.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// Expects an esMessageTemplateGroupQuery. The as cast yields null for any other type, and
		/// InitQuery then throws NullReferenceException when setting OnLoadDelegate.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esMessageTemplateGroupQuery);
		}
		#endregion
				
		virtual public MessageTemplateGroup DetachEntity(MessageTemplateGroup entity)
		{
			return base.DetachEntity(entity) as MessageTemplateGroup;
		}
		
		virtual public MessageTemplateGroup AttachEntity(MessageTemplateGroup entity)
		{
			return base.AttachEntity(entity) as MessageTemplateGroup;
		}
		
		virtual public void Combine(MessageTemplateGroupCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// Hides the base indexer; returns null if the item at index is not a MessageTemplateGroup.
		/// </summary>
		new public MessageTemplateGroup this[int index]
		{
			get
			{
				return base[index] as MessageTemplateGroup;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(MessageTemplateGroup);
		}
	}
}
