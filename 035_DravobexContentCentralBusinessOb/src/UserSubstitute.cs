/*
 * Manages substitution records, each saying one user stands in for another between FromDate and
 * ToDate, and works out who acts for whom today. Save first checks that none of the row's current
 * or original endpoint users back an API connection. GetSubstituteUsersList walks from a user to
 * its substitutes. The GetUsersForWhichUserIsSubstitute path walks from a substitute back to the
 * users it covers, through ExpandSubstituteUsers. ExpandSubstituteUsers takes its data access as
 * delegates, so the plain and timeout-bounded variants share one traversal. Both paths stop early
 * when substitution is off globally and consult each user's own EnableSubstitute option.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserSubstitute : esUserSubstitute
	{
        /// <summary>
        /// Key for the global setting in HttpContext.Items, so it is read at most once per request.
        /// </summary>
        private const string sUserSubstitutionEnabledCacheKey = "UserSubstitute.IsUserSubstitutionEnabled";

		private UserSubstituteQuery query;

		public override void Save()
		{
			// Runs before base.Save, so a blocked edit throws before anything is written.
			this.EnsureServiceIdentityRelationshipMutationAllowed();
			base.Save();
		}

		internal void EnsureServiceIdentityRelationshipMutationAllowed()
		{
			// Unchanged and deleted rows return without any check.
			if (es.RowState == DataRowState.Unchanged || es.RowState == DataRowState.Deleted)
				return;

			// Gathers every user the row touches. An added row contributes its current ids. A
			// modified row also adds the ids it was loaded with, so moving a link off a connection
			// account is blocked as well as moving one onto it.
			HashSet<Guid> endpointUserIds = new HashSet<Guid>();
			if (UserId.HasValue)
				endpointUserIds.Add(UserId.Value);
			if (SubstituteUserId.HasValue)
				endpointUserIds.Add(SubstituteUserId.Value);

			if (es.RowState == DataRowState.Modified)
			{
				object originalUserId = GetOriginalColumnValue("UserId", DataRowVersion.Original);
				if (originalUserId != null && originalUserId != DBNull.Value)
					endpointUserIds.Add((Guid)originalUserId);

				object originalSubstituteUserId = GetOriginalColumnValue("SubstituteUserId", DataRowVersion.Original);
				if (originalSubstituteUserId != null && originalSubstituteUserId != DBNull.Value)
					endpointUserIds.Add((Guid)originalSubstituteUserId);
			}

			Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager manager = new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
			// Any match among the collected ids aborts with InvalidOperationException.
			if (manager.GetBackingServiceUserIds(endpointUserIds).Count > 0)
				throw new InvalidOperationException("This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.");
		}

		public static Guid[] GetSubstituteUsersList(Guid userId)
		{
			User user = new User();

			// An unknown id yields an empty array rather than an error.
			if (user.LoadByPrimaryKey(userId))
			{
				return GetSubstituteUsersList(user).Select(u => u.Id.Value).ToArray();
			}
			else
			{
				return new Guid[] { };
			}
		}

		/// <summary>
		/// Returns all the users with this user as substitute
		/// if user substitutions for any of the users was active
		/// </summary>
		public static User[] GetSubstituteUsersList(User user)
		{
			// Wraps the user in an array and takes the single entry back. A null user is filtered
			// out, leaving an empty dictionary, and First then throws InvalidOperationException.
			return GetSubstituteUsersList(new User[] { user }).First().Value;
		}
		
		public static Dictionary<Guid, Guid[]> GetSubstituteUsersList(
			IEnumerable<Guid> userIds)
		{
			List<User> users = new List<User>();

			// Duplicates are removed first. Ids with no User row are dropped and so get no key in
			// the result.
			userIds = userIds.Distinct();
			foreach (Guid id in userIds)
			{
				User user = new User();
				if (user.LoadByPrimaryKey(id))
				{
					users.Add(user);
				}
			}

			return GetSubstituteUsersList(users).ToDictionary(
				u => u.Key.Id.Value, u => u.Value.Select(x => x.Id.Value).ToArray());
		}

		/// <summary>
		/// Returns all the users with each of these users as substitute
		/// if user substitutions for any of the users was active
		/// </summary>
		public static Dictionary<User, User[]> GetSubstituteUsersList(
			IEnumerable<User> users)
		{
			users = users ?? Enumerable.Empty<User>();
			users = users.Where(u => u != null);

			// Every user starts mapped to a list holding only itself.
			Dictionary<User, List<User>> results = users.ToDictionary(u => u, u => new List<User>(new User[] { u }));

			//	If user substitution is not enabled, just return the list
			//	This may save a bit of db access time
			if (!IsUserSubstitutionEnabled())
			{
				// With substitution off, each user maps to just itself.
				return results.ToDictionary(u => u.Key, u => u.Value.ToArray());
			}

			//	Else loop through all the relevant users to identify if
			//	other users have to be added, based on the substitute rules
			DateTime today = DateTime.Now.Date;
			// Shared across all starting users, so each user's option is read from the database at
			// most once per call.
			Dictionary<Guid, bool> enabledCache = new Dictionary<Guid, bool>();

			foreach (User user in results.Keys)
			{
				List<User> usersList = results[user];
				// Ids already visited for this starting user; used to skip substitutes that lead
				// back into the chain, such as A to B to A.
				HashSet<Guid> knownUserIds = new HashSet<Guid>();
				
				//	Look for items to add to the list
				//	But don't use a foreach loop, since our list's item count
				//	will increase while we iterate over them
				for (int i = usersList.Count - 1, j = 0; j <= i; j++)
				{
					User currUser = usersList[j];
					Guid currUserId = currUser.Id.Value;
					knownUserIds.Add(currUserId);
					if (IsUserSubstitutionEnabledForUser(currUserId, enabledCache))
					{
						UserSubstituteCollection coll = new UserSubstituteCollection();
						UserSubstituteQuery q = coll.Query;

						// Only rows active today count: FromDate on or before today and ToDate on
						// or after it, both inclusive, using the local date.
						q.Where(
							q.UserId.Equal(currUserId),
							q.FromDate.LessThanOrEqual(today),
							q.ToDate.GreaterThanOrEqual(today));

						if (q.Load())
						{
							List<Guid> substituteUsers = new List<Guid>();

							foreach (UserSubstitute substitute in coll)
							{
								Guid substituteId = substitute.SubstituteUserId.Value;
								if (!knownUserIds.Contains(substituteId))
								{
									substituteUsers.Add(substituteId);
								}
							}

							//	If some users were added, add these users to the main list,
							//	remove the user that was processed, and continue processing
							//	for the new users, until all items are processed
							if (substituteUsers.Count >= 1)
							{
								foreach (Guid subUserId in substituteUsers)
								{
									User substituteUser = new User();
									// Substitute ids with no User row are dropped without notice.
									if (substituteUser.LoadByPrimaryKey(subUserId))
									{
										usersList.Add(substituteUser);
									}
								}
								usersList.RemoveAt(j);
								j--;
								i = usersList.Count - 1;
							}
						}
					}
				}
			}

			return results.ToDictionary(u => u.Key, u => u.Value.ToArray());
		}

		public static Guid[] GetUserIdsForWhichUserIsSubstitute(Guid userId)
		{
			// With substitution off, the user stands only for themselves, and the id is returned
			// without checking that it exists.
			if (!IsUserSubstitutionEnabled())
				return new Guid[] { userId };

			User user = new User();

			if (user.LoadByPrimaryKey(userId))
			{
				return GetUsersForWhichUserIsSubstitute(user).Select(u => u.Id.Value).ToArray();
			}
			else
			{
				return new Guid[] { };
			}
		}

		/// <summary>
		/// Variant of <see cref="GetUsersForWhichUserIsSubstitute(User)"/> that reads
		/// with a bounded timeout and honours cancellation
		/// </summary>
		public static Guid[] GetUserIdsForWhichUserIsSubstitute(
			Guid userId, int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
		{
			// Cancellation is checked before any read and again after the traversal. The settings
			// read and every query get the same timeout and token.
			cancellationToken.ThrowIfCancellationRequested();
			bool allowSubstitution = new XmlKeyedSection.UserSettings(timeoutSeconds, cancellationToken).AllowUserSubstitution;
			if (!allowSubstitution)
				return new Guid[] { userId };

			DateTime today = DateTime.Now.Date;
			// Each query binds both @UserId and @Today, even where the SQL uses only @UserId.
			Func<string, Guid, System.Data.DataTable> read = (sql, id) =>
			{
				esParameters param = new esParameters();
				param.Add("UserId", id);
				param.Add("Today", today);
				return BoundedSqlQuery.Load(sql, param, timeoutSeconds, cancellationToken);
			};
			Func<Guid, User> loadUser = id =>
			{
				System.Data.DataTable userTable = read("SELECT Id FROM dbo.[User] WHERE Id=@UserId", id);
				if (userTable.Rows.Count == 0)
					return null;
				// Returns a User with only Id set; ExpandSubstituteUsers reads nothing but Id from
				// the users it collects.
				return new User { Id = id };
			};
			User user = loadUser(userId);
			if (user == null)
				return new Guid[] { };

			User[] results = ExpandSubstituteUsers(
				user,
				id => read(
					"SELECT UserId FROM dbo.UserSubstitute " +
					"WHERE SubstituteUserId=@UserId AND FromDate<=@Today AND ToDate>=@Today",
					id)
					.Rows.Cast<DataRow>()
					.Select(row => (Guid)row["UserId"])
					.ToArray(),
				id =>
				{
					System.Data.DataTable table = read(
						"SELECT EnableSubstitute FROM dbo.UserOptions WHERE UserId=@UserId",
						id);
					// A missing UserOptions row counts as disabled.
					return table.Rows.Count > 0 && (bool)table.Rows[0]["EnableSubstitute"];
				},
				loadUser);
			cancellationToken.ThrowIfCancellationRequested();
			return results.Select(u => u.Id.Value).ToArray();
		}

		/// <summary>
		/// Returns all the users for which <paramref name="user"/> is substitute
		/// if user substitutions for any of the users was active
		/// </summary>
		public static User[] GetUsersForWhichUserIsSubstitute(
			User user)
		{
			// With the global setting off, the user covers only itself.
			if (!IsUserSubstitutionEnabled())
				return new User[] { user };

			DateTime today = DateTime.Now.Date;

			return ExpandSubstituteUsers(
				user,
				id =>
				{
					UserSubstituteCollection coll = new UserSubstituteCollection();
					UserSubstituteQuery q = coll.Query;

					q.Where(
						q.SubstituteUserId.Equal(id),
						q.FromDate.LessThanOrEqual(today),
						q.ToDate.GreaterThanOrEqual(today));

					q.Load();
					return coll.Select(substitute => substitute.UserId.Value).ToArray();
				},
				IsUserSubstitutionEnabledForUser,
				id =>
				{
					User candidate = new User();
					if (!candidate.LoadByPrimaryKey(id))
						return null;
					return candidate;
				});
		}

		/// <summary>
		/// Walks breadth-first from user. For each listed user, loadSources returns the ids of
		/// users it currently stands in for. Each id not yet listed, enabled and loadable is
		/// appended, and i grows with it so the loop reaches the new entries too. Example: S covers
		/// A and B, where A is enabled and B is not, giving [S, A]; A's sources are then read. The
		/// starting user always stays first.
		/// </summary>
		private static User[] ExpandSubstituteUsers(
			User user,
			Func<Guid, Guid[]> loadSources,
			Func<Guid, bool> isEnabled,
			Func<Guid, User> loadUser)
		{
			List<User> results = new List<User>(new User[] { user });
			// Per-call cache so a user reached from several others is checked for its option once.
			Dictionary<Guid, bool> enabledCache = new Dictionary<Guid, bool>();

			for (int i = results.Count - 1, j = 0; j <= i; j++)
			{
				foreach (Guid sourceUserId in loadSources(results[j].Id.Value))
				{
					// Ids already in the results are skipped, which ends cycles.
					if (results.Any(u => u.Id.Value == sourceUserId))
						continue;

					bool enabled;
					if (!enabledCache.TryGetValue(sourceUserId, out enabled))
					{
						enabled = isEnabled(sourceUserId);
						enabledCache[sourceUserId] = enabled;
					}

					if (!enabled)
						continue;

					User candidate = loadUser(sourceUserId);
					if (candidate == null)
						continue;

					results.Add(candidate);
					i++;
				}
			}

			return results.ToArray();
		}

		private static bool IsUserSubstitutionEnabled()
		{
			// Inside a web request the value is cached in HttpContext.Items for that request only;
			// outside a request, settings are read on every call.
			if (System.Web.HttpContext.Current != null)
			{
				object cached = System.Web.HttpContext.Current.Items[sUserSubstitutionEnabledCacheKey];
				if (cached is bool)
					return (bool)cached;

				bool enabled = new
					XmlKeyedSection.UserSettings().AllowUserSubstitution;
				System.Web.HttpContext.Current.Items[sUserSubstitutionEnabledCacheKey] = enabled;
				return enabled;
			}

			return new XmlKeyedSection.UserSettings().AllowUserSubstitution;
		}

		private static bool IsUserSubstitutionEnabledForUser(Guid userId)
		{
			UserOptions options = new UserOptions();
			bool found = options.LoadByPrimaryKey(userId);
			// No options row means disabled; otherwise the stored EnableSubstitute flag decides.
			if (found)
				found = options.EnableSubstitute.Value;
			return found;
		}

		private static bool IsUserSubstitutionEnabledForUser(
			Guid userId, Dictionary<Guid, bool> enabledCache)
		{
			bool enabled;
			// Answers from the caller's cache when possible, otherwise reads the options and
			// stores the result.
			if (enabledCache.TryGetValue(userId, out enabled))
				return enabled;

			enabled = IsUserSubstitutionEnabledForUser(userId);
			enabledCache[userId] = enabled;
			return enabled;
		}

        [System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Loads once, only when UserId is set, on this entity's connection, and registers
				// the object for pre-save key copying.
				if (this._UpToUserByUserId == null && UserId != null)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				// Compared by reference; reassigning the same object raises no PropertyChanged.
				bool changed = this._UpToUserByUserId != value;

				if (value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
                    this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		
        [System.Xml.Serialization.XmlIgnore]
		public User UpToUserBySubstituteUserId
		{
			get
			{
				if (this._UpToUserBySubstituteUserId == null && SubstituteUserId != null)
				{
					this._UpToUserBySubstituteUserId = new User();
					this._UpToUserBySubstituteUserId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToUserBySubstituteUserId", this._UpToUserBySubstituteUserId);
					this._UpToUserBySubstituteUserId.Query.Where(this._UpToUserBySubstituteUserId.Query.Id == this.SubstituteUserId);
					this._UpToUserBySubstituteUserId.Query.Load();
				}

				return this._UpToUserBySubstituteUserId;
			}
			set
			{
				this.RemovePreSave("UpToUserBySubstituteUserId");
				bool changed = this._UpToUserBySubstituteUserId != value;

				if (value == null)
				{
					this.SubstituteUserId = null;
					this._UpToUserBySubstituteUserId = null;
				}
				else
				{
					this.SubstituteUserId = value.Id;
					this._UpToUserBySubstituteUserId = value;
                    this.SetPreSave("UpToUserBySubstituteUserId", this._UpToUserBySubstituteUserId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToUserBySubstituteUserId");
				}
			}
		}

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
        
		protected override void ApplyPreSaveKeys()
		{
			// Before saving a live row, both keys are refreshed from their navigation objects when
			// those are set.
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserBySubstituteUserId != null)
			{
				this.SubstituteUserId = this._UpToUserBySubstituteUserId.Id;
			}
		}

        protected override void ApplyPostSaveKeys()
		{
		}

        protected override void ApplyPostOneSaveKeys()
        {
        }



        public UserSubstitute()
        {
        }
		
        public UserSubstitute(DataRow row) : base(row)
        {
        }

        protected override IMetadata Meta
        {
            get
            {
                return UserSubstituteMetadata.Meta();
            }
        }

		protected override esUserSubstituteQuery GetDynamicQuery()
		{
			// Created on first use and shared with the Query property.
			if (this.query == null)
			{
				this.query = new UserSubstituteQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public UserSubstituteQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserSubstituteQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

        public void QueryReset()
        {
            this.query = null;
        }

		public bool Load(UserSubstituteQuery query)
		{
			// Replaces the shared query so Query returns the caller's instance afterwards.
			this.query = query;
			this.InitQuery(query);
            return this.Query.Load();
		}
	}
}
