/*
 * Typed base collection of MessageTemplate entities. Query results arrive through OnQueryLoaded
 * and fill the collection. The attach, detach, combine and indexer members narrow the base
 * collection's results to MessageTemplate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateCollection : esEntityCollection
	{
		public esMessageTemplateCollection() {}
	
		protected override string GetCollectionName()
		{
			return "MessageTemplateCollection";
		}
		
		#region Query Logic
		protected void InitQuery(esMessageTemplateQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			// Runs the query on the collection's own connection, so results load into this
			// collection.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Reports true only when the load left at least one row in the collection.
			return (this.RowCount > 0) ? true : false;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// Expects an esMessageTemplateQuery; any other query type reaches InitQuery as null
			// through the as cast.
			this.InitQuery(query as esMessageTemplateQuery);
		}
		#endregion
			
		virtual public MessageTemplate DetachEntity(MessageTemplate entity)
		{
			return base.DetachEntity(entity) as MessageTemplate;
		}
		
		virtual public MessageTemplate AttachEntity(MessageTemplate entity)
		{
			return base.AttachEntity(entity) as MessageTemplate;
		}
		
		virtual public void Combine(MessageTemplateCollection collection)
		{
			base.Combine(collection);
		}
		
		new public MessageTemplate this[int index]
		{
			get
			{
				// Returns null when the element at index is not a MessageTemplate.
				return base[index] as MessageTemplate;
			}
		}

		public override Type GetEntityType()
		{
			return typeof(MessageTemplate);
		}
	}
}
