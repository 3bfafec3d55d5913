/*
 * Collection of MessageTemplateUser rows. It adds a loader for all user links of one message
 * template and exposes typed enumeration and conversion to a list over the base collection. Query,
 * GetDynamicQuery, Load and QueryReset share one lazily created query field. AddNew and
 * FindByPrimaryKey cast the base results to MessageTemplateUser.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("MessageTemplateUserCollection")]
	public class MessageTemplateUserCollection : esMessageTemplateUserCollection, IEnumerable<MessageTemplateUser>
	{
        public bool LoadByMessageTemplate(Guid templateId)
        {
            // Adds a MessageTemplateId filter to the cached Query and runs it. Earlier conditions
            // on that query remain, so call QueryReset before loading another template into the
            // same collection.
            this.Query.Where(this.Query.MessageTemplateId.Equal(templateId));
            return this.Query.Load();
        }

		public MessageTemplateUserCollection()
		{
		}

		public static implicit operator List<MessageTemplateUser>(MessageTemplateUserCollection coll)
		{
			// Copies the items into a new list; later changes to the collection's membership do
			// not reach it.
			List<MessageTemplateUser> list = new List<MessageTemplateUser>();

			foreach (MessageTemplateUser item in (IEnumerable<MessageTemplateUser>)coll)
			{
				list.Add(item);
			}

			return list;
		}

		#region IEnumerable<MessageTemplateUser>
		IEnumerator<MessageTemplateUser> IEnumerable<MessageTemplateUser>.GetEnumerator()
		{
			// Each item is cast with as, so anything that is not a MessageTemplateUser yields
			// null.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as MessageTemplateUser;
			}
		}
		#endregion
		#region Esoteric

		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return MessageTemplateUserMetadata.Meta();
			}
		}

		override protected EntitySpaces.Interfaces.esDynamicQuery
                GetDynamicQuery()
		{
			// Created on first use in the same field that Query returns.
			if (this.query == null)
			{
				this.query = new MessageTemplateUserQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		override protected EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
		{
			return new MessageTemplateUser(row);
		}

		override protected EntitySpaces.Core.esEntity CreateEntity()
		{
			return new MessageTemplateUser();
		}
		#endregion



		#region Query Logic
		[System.ComponentModel.Browsable(false)]
		public MessageTemplateUserQuery Query
		{
			get
			{
				// Created and initialized on first access, then reused until QueryReset or Load
				// replaces it.
				if (this.query == null)
				{
					this.query = new MessageTemplateUserQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		public bool Load(MessageTemplateUserQuery query)
		{
			// Replaces the cached query with the given one, initializes it and runs it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

		public MessageTemplateUser AddNew()
		{
			MessageTemplateUser entity = base.AddNewEntity() as MessageTemplateUser;
			return entity;
		}

		public MessageTemplateUser FindByPrimaryKey(Guid id)
		{
			// Boxes the Guid for the base lookup and casts the result with as.
			object key = id;
			return base.FindByPrimaryKey(key) as MessageTemplateUser;
		}

		private MessageTemplateUserQuery query;
	}
}
