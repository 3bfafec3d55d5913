/*
 * Static helpers count, sign out and delete login session rows. The counts use EntitySpaces
 * queries; the update, delete and workflow count use SQL text. Table and column names come from
 * the entity metadata, and values go in as parameters, except the date part and multiplier, which
 * are written into the DATEADD text. The rest maps data rows to LoginSession entities and exposes
 * a lazily created query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("LoginSessionCollection")]
	public class LoginSessionCollection : esLoginSessionCollection, System.Collections.Generic.IEnumerable<LoginSession>
	{
		/// <summary>
		/// Counts every session not flagged IsLoggedOutForOverLimit, however long it has been idle.
		/// </summary>
		public static int CountLoggedInSessions()
		{
			LoginSession loginSession = new LoginSession();
			loginSession.Query.Where(loginSession.Query.IsLoggedOutForOverLimit.Equal(false));
			loginSession.Query.es.CountAll = true;
			return (int)loginSession.Query.ExecuteScalar();
		}
		/// <summary>
		/// Only sessions used at or after notBeforeUtc are counted, so idle sessions drop out
		/// without being deleted.
		/// </summary>
		public static int CountActiveSessionsForUser(Guid userId, DateTime notBeforeUtc)
		{
			LoginSession loginSession = new LoginSession();
			loginSession.Query.Where(loginSession.Query.UserId.Equal(userId));
			loginSession.Query.Where(loginSession.Query.IsLoggedOutForOverLimit.Equal(false));
			loginSession.Query.Where(loginSession.Query.LastAccessedUtc.GreaterThanOrEqual(notBeforeUtc));
			loginSession.Query.es.CountAll = true;
			return (int)loginSession.Query.ExecuteScalar();
		}
		/// <summary>
		/// Because only unflagged rows are updated, the result is the number of sessions newly
		/// flagged: a user with three sessions, one already flagged, returns 2.
		/// </summary>
		public static int LogoutAllSessionsByUserId(Guid userId)
		{
			LoginSessionCollection lsc = new LoginSessionCollection();
			string sql = string.Format(
@"UPDATE [{0}] SET [{1}] = 1 WHERE [{2}] = @userId AND [{1}] = 0",
				lsc.es.Source,
				LoginSessionMetadata.ColumnNames.IsLoggedOutForOverLimit,
				LoginSessionMetadata.ColumnNames.UserId);
			EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
			esParams.Add("userId", userId);
			return lsc.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql, esParams);
		}
		/// <summary>
		/// Flagged sessions are kept. Only unflagged sessions last used before dtUtc are removed,
		/// and the result is the number deleted.
		/// </summary>
		public static int DeleteLoggedInNotOverLimitSessionsOlderThan(DateTime dtUtc)
		{
			LoginSessionCollection lsc = new LoginSessionCollection();
			string sql = string.Format(
@"DELETE FROM [{0}] WHERE ([{1}] = 0 AND [{2}] < @dt)",
				lsc.es.Source,
				LoginSessionMetadata.ColumnNames.IsLoggedOutForOverLimit,
				LoginSessionMetadata.ColumnNames.LastAccessedUtc);
			EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
			esParams.Add("dt", dtUtc);
			return lsc.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql, esParams);
		}
		/// <summary>
		/// Counts unflagged sessions left-joined to this rule's completion rows that have no
		/// PostScanDocumentId or DocumentId. A session counts when no such row exists, or when
		/// processDateTime has reached ModifiedUtc plus the multiplier in date parts: with day and
		/// 7, a row modified 8 days before qualifies. A session is counted once per matching
		/// completion row.
		/// </summary>
		public static int GetLiveUserTotalForWorkflow(Guid workflowRuleId, DateTime processDateTime, string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			LoginSessionCollection lsc = new LoginSessionCollection();
			Dravobex.ContentCentral.BusinessObjects.WorkflowRuleCompletion wrc = new Dravobex.ContentCentral.BusinessObjects.WorkflowRuleCompletion();
			// A date part is a bare keyword; keep only letters so nothing else reaches the SQL text.
			string safeDatePart = scheduleResetIntervalAsDatePart == null ? "" : new string(scheduleResetIntervalAsDatePart.Where(char.IsLetter).ToArray());
			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.AppendFormat(@"SELECT COUNT(*) FROM [{0}]", lsc.es.Source);
			sqlBuilder.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL AND [{0}].[{3}] = @workflowRuleId", wrc.es.Source, "PostScanDocumentId", "DocumentId", "WorkflowRuleId");
			sqlBuilder.AppendFormat(@" WHERE [{0}].[{1}] = 0", lsc.es.Source, LoginSessionMetadata.ColumnNames.IsLoggedOutForOverLimit);
			sqlBuilder.AppendFormat(@" AND ([{0}].[{1}] IS NULL", wrc.es.Source, "WorkflowRuleId");
			sqlBuilder.AppendFormat(
@"   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(""{2}"", {3}, [{0}].[{4}])))",
                wrc.es.Source,
                "WorkflowRuleId",
				safeDatePart,
				scheduleResetMultiplier,
                "ModifiedUtc");
			EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
			esParams.Add("workflowRuleId", workflowRuleId);
			esParams.Add("processDateTime", processDateTime);
			return (int)lsc.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, sqlBuilder.ToString(), esParams);
		}

		public LoginSessionCollection() { }
		/// <summary>
		/// Copies the entities into a new List in enumeration order; adding to or removing from
		/// that list leaves the collection unchanged.
		/// </summary>
		public static implicit operator List<LoginSession>(LoginSessionCollection coll)
		{
			var list = new List<LoginSession>();
			foreach (LoginSession emp in coll)
				list.Add(emp);
			return list;
		}
		protected override IMetadata Meta { get { return LoginSessionMetadata.Meta(); } }
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new LoginSessionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new LoginSession(row);
		}
		protected override esEntity CreateEntity()
		{
			return new LoginSession();
		}

		#region Query Logic
		private LoginSessionQuery query;
		[Browsable(false)]
		public LoginSessionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new LoginSessionQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}
		public void QueryReset()
		{
			this.query = null;
		}
		public bool Load(LoginSessionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		#region Standard Enumerators
		public LoginSession AddNew()
		{
			LoginSession entity = this.AddNewEntity() as LoginSession;
			return entity;
		}
		public LoginSession FindByPrimaryKey(System.Guid id)
		{
			// Boxes the Guid for the base object-key lookup. The as cast yields null when the
			// result is not a LoginSession.
			return this.FindByPrimaryKey((object)id) as LoginSession;
		}
		System.Collections.Generic.IEnumerator<LoginSession> System.Collections.Generic.IEnumerable<LoginSession>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
			while (iterator.MoveNext())
			{
				yield return iterator.Current as LoginSession;
			}
		}
		#endregion
	}
}
