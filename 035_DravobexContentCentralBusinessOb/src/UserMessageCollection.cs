/*
 * Collection of UserMessage rows, with loaders scoped to one user. Each user-scoped loader, and
 * GetCount, first asks UserSubstitute.GetUserIdsForWhichUserIsSubstitute for a set of user ids. It
 * converts them to strings and filters UserId with IN over that set. Then it sorts, optionally
 * caps the row count, and loads. The query object is created on first use and cached on the
 * instance, where LoadAll, the loaders and Query share it.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Resources;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("UserMessageCollection")]
	public class UserMessageCollection : esUserMessageCollection, IEnumerable<UserMessage>
	{
		private UserMessageQuery query;

		public override bool LoadAll()
		{
			// Newest messages come first.
			this.Query.OrderBy(this.Query.ReceivedUtc.Descending);
			return base.LoadAll();
		}

        public bool LoadByUser(Guid userId)
        {
            return LoadByUser(userId, null);
        }

        public bool LoadByUser(Guid userId, int? top)
        {
            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string[] ids = userIds.Select(x => x.ToString()).ToArray();
            this.Query.Where(this.Query.UserId.In(ids));
            this.Query.OrderBy(this.Query.ReceivedUtc.Descending);
            // A null or non-positive top leaves the row count unlimited. With top set to 10, at
            // most ten of the newest matching messages load.
            if (top.HasValue && top > 0)
            {
                this.Query.es.Top = top.Value;
            }
            return this.Query.Load();
        }

        public bool LoadByUser(Guid userId, int? top, string columnName, bool descending)
        {
            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string[] ids = userIds.Select(x => x.ToString()).ToArray();
            this.Query.Where(this.Query.UserId.In(ids));

            // With no column given, the order falls back to ReceivedUtc, newest first, and the
            // descending flag is ignored. Otherwise the flag picks the direction for columnName.
            if (string.IsNullOrEmpty(columnName))
            {
                this.Query.OrderBy("ReceivedUtc", EntitySpaces.Interfaces.esOrderByDirection.Descending);
            }
            else
            {
                this.Query.OrderBy(columnName, descending ? EntitySpaces.Interfaces.esOrderByDirection.Descending : EntitySpaces.Interfaces.esOrderByDirection.Ascending);
            }

            if (top.HasValue && top > 0)
            {
                this.Query.es.Top = top.Value;
            }
            return this.Query.Load();
        }

        public static int GetCount(Guid userId, bool unreadOnly)
        {
            // A throwaway entity supplies a fresh query, so the count leaves no state on any
            // collection.
            UserMessage item = new UserMessage();
            UserMessageQuery q = item.Query;

            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string[] ids = userIds.Select(x => x.ToString()).ToArray();
            q.Where(q.UserId.In(ids));

            if (unreadOnly)
            {
                q.Where(q.IsRead.Equal(false));
            }

            // CountAll turns the select into a row count, which ExecuteScalar returns and the code
            // casts to int.
            q.es.CountAll = true;
            int count = (int)q.ExecuteScalar();
            return count;
        }

        public UserMessageCollection()
		{
		}
		
		/// <summary>
		/// Conversion operator to convert UserMessageCollection to List of UserMessages
		/// </summary>
		public static implicit operator List<UserMessage>(UserMessageCollection coll)
		{
			// Copies the entity references into a new list, so later changes to the collection's
			// membership do not reach it.
			List<UserMessage> list = new List<UserMessage>();

			foreach (UserMessage emp in coll)
			{
  				list.Add(emp);
			}
			return list;
		}
		
		#region Private Methods

		#endregion
		
		#region Query Logic
		protected override IMetadata Meta
		{
			get { return UserMessageMetadata.Meta(); }
		}	

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new UserMessageQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		#endregion

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new UserMessage(row);
		}
		protected override esEntity CreateEntity()
		{
			return new UserMessage();
		}
		
		[Browsable(false)]
		public UserMessageQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserMessageQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces the cached query, initializes it for this collection and loads through it.
		/// </summary>
		public bool Load(UserMessageQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		
		public UserMessage AddNew()
		{
			UserMessage entity = this.AddNewEntity() as UserMessage;
			
			return entity;
		}

		public UserMessage FindByPrimaryKey(System.Guid id)
		{
			return this.FindByPrimaryKey((object)id) as UserMessage;
		}

		#region IEnumerable<UserMessage> Members

		/// <summary>
		/// Wraps the non-generic enumerator. The as cast yields null for any item that is not a
		/// UserMessage.
		/// </summary>
		IEnumerator<UserMessage> IEnumerable<UserMessage>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator baseEnumerator = enumerable.GetEnumerator();
			
			while (baseEnumerator.MoveNext())
			{
				yield return baseEnumerator.Current as UserMessage;
			}
		}

		#endregion
		
	}
}
