/*
 * Collection of MessageTemplateGroup rows. It adds a loader for all links of one message template
 * and exposes typed enumeration and conversion to a list over the base collection. Query,
 * GetDynamicQuery, Load and QueryReset share one lazily created query field. AddNew and
 * FindByPrimaryKey cast the base results to MessageTemplateGroup.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("MessageTemplateGroupCollection")]
	public class MessageTemplateGroupCollection : esMessageTemplateGroupCollection, IEnumerable<MessageTemplateGroup>
	{
        public bool LoadByMessageTemplate(Guid templateId)
        {
            // Adds a MessageTemplateId filter to the cached Query and runs it. Conditions already
            // placed on that query stay in effect, so call QueryReset before reusing the
            // collection for another template.
            this.Query.Where(this.Query.MessageTemplateId.Equal(templateId));
            return this.Query.Load();
        }

		public MessageTemplateGroupCollection()
		{
		}

		public static implicit operator List<MessageTemplateGroup>(MessageTemplateGroupCollection coll)
		{
			// Copies the items into a new list; later changes to the collection's membership do
			// not reach it.
			List<MessageTemplateGroup> list = new List<MessageTemplateGroup>();

			foreach (MessageTemplateGroup item in (IEnumerable<MessageTemplateGroup>)coll)
			{
				list.Add(item);
			}

			return list;
		}

		#region IEnumerable<MessageTemplateGroup>
		IEnumerator<MessageTemplateGroup> IEnumerable<MessageTemplateGroup>.GetEnumerator()
		{
			// Each item is cast with as, so anything that is not a MessageTemplateGroup yields
			// null.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as MessageTemplateGroup;
			}
		}
		#endregion
		#region Esoteric

		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return MessageTemplateGroupMetadata.Meta();
			}
		}

		override protected EntitySpaces.Interfaces.esDynamicQuery
                GetDynamicQuery()
		{
			// Created on first use in the same field that Query returns.
			if (this.query == null)
			{
				this.query = new MessageTemplateGroupQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		override protected EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new MessageTemplateGroup(row);
		}

		override protected EntitySpaces.Core.esEntity CreateEntity()
		{
			return new MessageTemplateGroup();
		}
		#endregion



		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public MessageTemplateGroupQuery Query
		{
			get
			{
				// Created and initialized on first access, then reused until QueryReset or Load
				// replaces it.
				if (this.query == null)
				{
					this.query = new MessageTemplateGroupQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(MessageTemplateGroupQuery query)
		{
			// Replaces the cached query with the given one, initializes it and runs it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

		public MessageTemplateGroup AddNew()
		{
			MessageTemplateGroup entity = base.AddNewEntity() as MessageTemplateGroup;
			return entity;
		}

		public MessageTemplateGroup FindByPrimaryKey(Guid id)
		{
			// Boxes the Guid for the base lookup and casts the result with as.
			object key = id;
			return base.FindByPrimaryKey(key) as MessageTemplateGroup;
		}

		private MessageTemplateGroupQuery query;
	}
}
