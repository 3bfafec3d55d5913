/*
 * Refreshes the cached choice lists that document type fields draw from integrations, and writes
 * the fetched values back under database row locks. The selective-choice path looks up QuickBooks
 * Desktop values directly and saves them in one transaction. The canonical path runs in three
 * steps. CaptureIntegrationChoiceRefresh locks the fields and the cache row and records
 * fingerprints of their settings in a plan. The integration fetch then runs outside any
 * transaction, and TryPersistIntegrationChoiceRefresh relocks and writes only if every fingerprint
 * still matches. Each per-integration entry point removes its id from the shared
 * _refreshIntegrationFieldListLocks collection in a finally block, under
 * _refreshIntegrationFieldListLockObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntitySpaces.Interfaces;
using System.Collections;
using System.Data;
using System.IO;
using System.Globalization;
using Dravobex.Selmetec.BarVision;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using HtmlAgilityPack;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocTypeField : esDocTypeField
	{
		/// <summary>
		/// Refreshes now, whatever their last refresh time, the cached integration choices of the
		/// given selective choice rows of this field. Rows without an integration or filter
		/// parameters are skipped.
		/// </summary>
		public void RefreshSelectiveIntegrationFieldChoicesCache(IEnumerable<Guid> selectiveFieldChoicesIds)
		{
			// Each id is handled on its own. A missing row, a row without an integration
			// application, missing filter parameters or a missing application record only skips
			// that id.
			foreach (Guid selectiveFieldChoicesId in selectiveFieldChoicesIds)
			{
				DocTypeFieldSelectiveFieldChoices selectiveFieldChoices = new DocTypeFieldSelectiveFieldChoices();
				if (!selectiveFieldChoices.LoadByPrimaryKey(selectiveFieldChoicesId) || selectiveFieldChoices.IntegrationApplicationId == null)
					continue;

				IntegrationFilterParametersData filterParams = selectiveFieldChoices.GetIntegrationFilterParameters();
				IntegrationApplication integrationApplication = new IntegrationApplication();
				if (filterParams == null || !integrationApplication.LoadByPrimaryKey(selectiveFieldChoices.IntegrationApplicationId.Value))
					continue;

				// The instance supplies only its own Id, so the static overload reloads the
				// selective row and the field itself.
				RefreshSelectiveIntegrationFieldChoicesCache(this.Id.Value, selectiveFieldChoicesId, integrationApplication.Id.Value,
					integrationApplication.ApplicationEnum, filterParams, selectiveFieldChoices.ParentTriggerValue);
			}
		}

		static void RefreshSelectiveIntegrationFieldChoicesCache(Guid docTypeFieldId, Guid selectiveFieldChoicesId, Guid integrationApplicationId, IntegrationApplication.ApplicationType integrationType, IntegrationFilterParametersData filterParams, string parentFieldValue)
		{
			// We want to mark all queued up items complete - even though one of the early returns in this method leaves the
			// caller to understand we're not actually updating the cache - and it will retry it eventually anyway - because otherwise
			// the list can quickly fill up because we will hit an error - like permissions to open a quickbooks desktop file, and then
			// the cache we're pushing through wouldn't be refreshed, and we'd continue to push in more and more work, eventually filling
			// up our cache.
			try
			{
				// Note: currently Workday is handled elsewhere

				DocTypeFieldSelectiveFieldChoices selectiveFieldChoices = new DocTypeFieldSelectiveFieldChoices();
				// This load only checks that the row still exists; the row is loaded again inside
				// the transaction before it is written.
				if (!selectiveFieldChoices.LoadByPrimaryKey(selectiveFieldChoicesId))
					// We want to mark all queued up items complete.
					return;

				bool lookupSucceeded = false;
				string[] fieldChoices = null;

				// Only QuickBooks Desktop is looked up here. For any other type lookupSucceeded
				// stays false and nothing is saved, though the finally block still releases the
				// id.
				if (integrationType == ApplicationType.QuickBooksDesktop)
				{
					DocTypeFieldListQuickBooksDesktop dtflqbd = new DocTypeFieldListQuickBooksDesktop()
					{
						IntegrationApplicationId = integrationApplicationId,
						ResourceType = filterParams.ResourceType,
						ResourceField = filterParams.ResourceField
					};

					// Caps the lookup at 1000 values with no contains filter. A success with a
					// null sequence leaves fieldChoices null, which later stores an empty string.
					lookupSucceeded = LoadFieldChoicesFromIntegration_QuickBooksDesktop(null, dtflqbd, out IEnumerable<string> fcs, 1000, null);
					if (lookupSucceeded && fcs != null)
						fieldChoices = fcs.ToArray();
				}

				if (lookupSucceeded)
				{
					DocTypeField dtf = new DocTypeField();
					if (dtf.LoadByPrimaryKey(docTypeFieldId))
					{
						using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
						{
							// Reloaded inside the transaction so the write is based on the row as
							// it stands now, not on the copy read before the integration call.
							DocTypeFieldSelectiveFieldChoices selectiveFieldChoices2 = new DocTypeFieldSelectiveFieldChoices();
							if (selectiveFieldChoices2.LoadByPrimaryKey(selectiveFieldChoicesId))
							{
								if (lookupSucceeded)
								{
									// An empty or null result still counts as a successful lookup,
									// and it clears the stored choices to an empty string rather
									// than keeping the old ones.
									if (fieldChoices != null && fieldChoices.Length > 0)
									{
										if (dtf.KeepFieldChoicesSorted == true)
											SortDocTypeFieldChoices(fieldChoices, dtf.DataTypeEnum);

										selectiveFieldChoices2.FieldChoices = dtf.GetFieldChoicesAsRaw(fieldChoices);
									}
									else
										selectiveFieldChoices2.FieldChoices = "";

									// The refresh time lives inside the filter parameters, so it
									// is stamped on the same object that is then written back onto
									// the row.
									filterParams.LastCacheRefreshUtc = DateTime.UtcNow;
									selectiveFieldChoices2.SetIntegrationFilterParameters(filterParams);
								}

								selectiveFieldChoices2.Save();
							}

							// If the field or the selective row has vanished, the scope still
							// completes, but nothing has been written.
							scope.Complete();
						}
					}
				}
			}
			finally
			{
				// Runs on every path, including exceptions and early returns, so the id can be
				// queued again.
				lock (_refreshIntegrationFieldListLockObject)
					_refreshIntegrationFieldListLocks.Remove(selectiveFieldChoicesId);
			}
		}

		internal static DocTypeField ApplyRefreshedIntegrationFieldChoices(DocTypeField dtf, string[] fieldChoices)
		{
			// When the field is linked to a global field that loads, the choices are written to
			// the global field instead, and that field is returned. Callers must save the returned
			// object, not the one they passed in.
			DocTypeField latestDTF = dtf;
			if (dtf.GlobalDocTypeFieldId != null && dtf.UpToDocTypeFieldByGlobalDocTypeFieldId?.Id != null)
				latestDTF = dtf.UpToDocTypeFieldByGlobalDocTypeFieldId;

			// A null KeepFieldChoicesSorted counts as false.
			if (latestDTF.KeepFieldChoicesSorted.GetValueOrDefault())
				SortDocTypeFieldChoices(fieldChoices, latestDTF.DataTypeEnum);

			latestDTF.DocTypeFieldFieldChoices.FieldChoices = latestDTF.GetFieldChoicesAsRaw(fieldChoices);

			return latestDTF;
		}

		/// <summary>
		/// Fingerprint of the seven properties that decide where a field's choices come from.
		/// TryPersistIntegrationChoiceRefresh compares it with the value captured earlier to detect
		/// any change in between.
		/// </summary>
		static string IntegrationChoiceBinding(DocTypeField field) =>
			IntegrationChoiceDefinition(field.DocTypeId, field.GlobalDocTypeFieldId,
				field.IntegrationDataSource, field.IntegrationDataSourceType,
				field.ChoiceListFromIntegration, field.ChoiceListFromExternalDataSource,
				field.FieldChoicesDependOnDocTypeFieldId);

		/// <summary>
		/// Encodes each value as its length, a colon and its invariant text, and encodes null or
		/// DBNull as "-1:", so value boundaries stay unambiguous. For example, ("ab", null, 5)
		/// gives "2:ab-1:1:5", ("a", "bc") gives "1:a2:bc" and ("ab", "c") gives "2:ab1:c". An
		/// empty string gives "0:", which differs from null.
		/// </summary>
		static string IntegrationChoiceDefinition(params object[] values)
		{
			var sb = new StringBuilder();
			foreach (var value in values)
			{
				if (value == null || value == DBNull.Value)
				{
					sb.Append("-1:");
					continue;
				}

				var text = Convert.ToString(value, CultureInfo.InvariantCulture);
				sb.Append(text.Length).Append(':').Append(text);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Throws for any type without a cache table, so unsupported types fail before any SQL text
		/// is built.
		/// </summary>
		static string IntegrationChoiceCacheTable(ApplicationType type)
		{
			switch (type)
			{
				case ApplicationType.Workday: return "DocTypeFieldListWorkday";
				case ApplicationType.QuickBooksOnline: return "DocTypeFieldListQuickBooksOnline";
				case ApplicationType.QuickBooksDesktop: return "DocTypeFieldListQuickBooksDesktop";
				case ApplicationType.Sage50: return "DocTypeFieldListSage50";
				case ApplicationType.Sage50Canada: return "DocTypeFieldListSage50Canada";
				case ApplicationType.Epicor: return "DocTypeFieldListEpicor";
			}

			throw new ArgumentOutOfRangeException(nameof(type));
		}

		static DataRow ReadIntegrationChoiceCache(Guid cacheId, ApplicationType type)
		{
			var p = new EntitySpaces.Interfaces.esParameters();
			p.Add("id", cacheId);
			// The table name comes only from the fixed switch. UPDLOCK,HOLDLOCK keep the row
			// locked until the surrounding transaction ends, so callers must run this inside one.
			var query = "SELECT * FROM dbo.[" + IntegrationChoiceCacheTable(type) + "] WITH (UPDLOCK,HOLDLOCK) WHERE Id=@id";
			using (var table = new EntitySpaces.Core.esUtility().FillDataTable(esQueryType.Text, query, p))
				return table.Rows.Count == 1 ? table.Copy().Rows[0] : null;
		}

		static string IntegrationChoiceCacheDefinition(DataRow row)
		{
			// Pairs each column name with its value, so an added or renamed column changes the
			// result. Id and LastCacheRefreshUtc are left out, so a row whose only change is a
			// newer refresh time still matches a captured plan.
			return IntegrationChoiceDefinition(row.Table.Columns.Cast<DataColumn>()
				.Where(column => column.ColumnName != "Id" &&
					column.ColumnName != "LastCacheRefreshUtc")
				.SelectMany(column => new object[]
				{
					column.ColumnName, row[column]
				}).ToArray());
		}

		static string ReadIntegrationChoiceRoute(DataRow cache, ApplicationType type)
		{
			// Throws if the cache row has no integration application id, since DBNull cannot be
			// cast to Guid.
			var appId = (Guid)cache["IntegrationApplicationId"];
			var p = new EntitySpaces.Interfaces.esParameters();
			p.Add("app", appId);
			using (var table = new EntitySpaces.Core.esUtility().FillDataTable(esQueryType.Text, "SELECT Application FROM dbo.IntegrationApplication WITH (UPDLOCK,HOLDLOCK) WHERE Id=@app", p))
			{
				// The application row must exist and its Application text must equal the enum name
				// exactly; otherwise the route is unknown and null is returned.
				if (table.Rows.Count != 1 || !String.Equals((string)table.Rows[0][0], type.ToString(), StringComparison.Ordinal))
					return null;
			}

			string[] routeKeys;
			switch (type)
			{
				case ApplicationType.QuickBooksOnline: routeKeys = new[] { KeyName.RealmId, KeyName.UseSandbox }; break;
				case ApplicationType.QuickBooksDesktop: routeKeys = new[] { KeyName.CompanyFileLocation }; break;
				case ApplicationType.Sage50: routeKeys = new[] { KeyName.CompanyName, KeyName.CompanyUserName }; break;
				case ApplicationType.Sage50Canada: routeKeys = new[] { KeyName.CompanySAIFilePath, KeyName.CompanyUserName }; break;
				case ApplicationType.Epicor: routeKeys = new[] { KeyName.AppPoolHost, KeyName.AppPoolInstance, KeyName.ApiVersion, KeyName.UserName }; break;
				case ApplicationType.Workday:
					routeKeys = new[] { KeyName.BaseURL, KeyName.TenantId, KeyName.ApiVersion, KeyName.UserName };
					// For Workday services with ServiceType 1, the report's own setting key joins
					// the route, and a Service value that is not a Guid gives null.
					if (Convert.ToInt32(cache["ServiceType"]) == 1)
					{
						if (!Guid.TryParse(Convert.ToString(cache["Service"]), out var reportId))
							return null;
						routeKeys = routeKeys.Concat(new[] { Integration.Workday.Workday.GetCustomReportSettingKey(reportId) }).ToArray();
					}
					break;
				default: throw new ArgumentOutOfRangeException(nameof(type));
			}

			var values = new List<object> { appId, type };
			// Keys are sorted ordinally so the digest does not depend on the order in which the
			// switch lists them.
			foreach (var key in routeKeys.OrderBy(value => value, StringComparer.Ordinal))
			{
				p = new EntitySpaces.Interfaces.esParameters();
				p.Add("app", appId);
				p.Add("key", key);
				using (var table = new EntitySpaces.Core.esUtility().FillDataTable(esQueryType.Text, "SELECT ValueString,ValueBool FROM dbo.IntegrationApplicationKeyValuePair WITH (UPDLOCK,HOLDLOCK) WHERE IntegrationApplicationId=@app AND [Key]=@key", p))
				{
					// Duplicate settings for one key make the route ambiguous, so null is
					// returned. A missing setting is still recorded, as false for UseSandbox and
					// "" otherwise, so a missing value and an empty string give the same digest.
					if (table.Rows.Count > 1)
						return null;
					values.Add(key);
					if (key == KeyName.UseSandbox)
						values.Add(table.Rows.Count == 1 && table.Rows[0]["ValueBool"] != DBNull.Value && (bool)table.Rows[0]["ValueBool"]);
					else
						values.Add(table.Rows.Count == 0 || table.Rows[0]["ValueString"] == DBNull.Value ? "" : (string)table.Rows[0]["ValueString"]);
				}
			}

			// Hashes the length-prefixed encoding of the application id, the type, and each key
			// with its value into a base64 SHA-256 digest. Any change to these settings between
			// capture and persist therefore changes the result.
			using (var sha = System.Security.Cryptography.SHA256.Create())
				return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(IntegrationChoiceDefinition(values.ToArray()))));
		}

		/// <summary>
		/// A canonical owner holds its own choice list. It is not linked to a global field, does
		/// not depend on another field, takes its choices from an integration, and is bound to
		/// exactly this cache row and type.
		/// </summary>
		static bool IsCanonicalIntegrationChoiceOwner(DocTypeField owner, Guid cacheId, ApplicationType type)
		{
			return owner.GlobalDocTypeFieldId == null &&
				owner.FieldChoicesDependOnDocTypeFieldId == null &&
				owner.GetFieldChoiceListSource() == FieldChoiceListSourceType.Integration &&
				owner.IntegrationDataSource == cacheId &&
				owner.IntegrationDataSourceType == (int)type;
		}

		internal static List<CacheRefreshTask> FilterCanonicalIntegrationChoiceTasks(List<CacheRefreshTask> tasks, ApplicationType type)
		{
			// Only StandardField tasks are filtered; all other tasks pass through untouched and in
			// order.
			var candidates = new HashSet<Guid>(tasks
				.Where(task => task.Type == CacheRefreshTaskType.StandardField)
				.Select(task => task.CacheEntryId));
			// With no StandardField tasks, the same list instance is returned, not a copy.
			if (candidates.Count == 0)
				return tasks;

			var collection = new DocTypeFieldCollection();
			collection.Query.Where(
				collection.Query.IntegrationDataSourceType.Equal((int)type),
				collection.Query.GlobalDocTypeFieldId.IsNull());
			collection.Query.Load();
			var used = new HashSet<Guid>(collection
				.Where(field => field.IntegrationDataSource.HasValue &&
					candidates.Contains(field.IntegrationDataSource.Value) &&
					IsCanonicalIntegrationChoiceOwner(field, field.IntegrationDataSource.Value, type))
				.Select(field => field.IntegrationDataSource.Value));
			var queued = new HashSet<Guid>();
			// Keeps a StandardField task only if some canonical owner uses its cache id, and only
			// the first task per cache id, because queued.Add returns false on repeats. For tasks
			// [A, B, A] where only A has an owner, the result is [A].
			return tasks.Where(task => task.Type != CacheRefreshTaskType.StandardField ||
				(used.Contains(task.CacheEntryId) && queued.Add(task.CacheEntryId))).ToList();
		}

		internal static bool CaptureIntegrationChoiceRefresh(
			Guid cacheId,
			ApplicationType type,
			Guid? requestedFieldId,
			Guid? expectedAppId,
			out IntegrationChoiceRefreshPlan plan)
		{
			// Returning true with plan still null means there is nothing to refresh. Returning
			// false means the state could not be captured consistently.
			plan = null;
			var fields = new List<DocTypeField>();
			// With a requested field, that field is checked as it is, including global-linked
			// fields. Otherwise all canonical owners of the cache row are gathered.
			if (requestedFieldId.HasValue)
			{
				var requested = new DocTypeField();
				if (!requested.LoadByPrimaryKey(requestedFieldId.Value))
					return false;
				fields.Add(requested);
			}
			else
			{
				var collection = new DocTypeFieldCollection();
				collection.Query.Where(
					collection.Query.IntegrationDataSource.Equal(cacheId),
					collection.Query.IntegrationDataSourceType.Equal((int)type));
				collection.Query.Load();
				fields.AddRange(collection.Where(field => field.GlobalDocTypeFieldId == null && IsCanonicalIntegrationChoiceOwner(field, cacheId, type)));
			}
			if (fields.Count == 0)
				return true;
			// Linked global fields are locked too, since they may be the owners whose choices get
			// written.
			var retained = new HashSet<Guid>(fields.Select(field => field.Id.Value));
			foreach (var field in fields)
				if (field.GlobalDocTypeFieldId != null)
					retained.Add(field.GlobalDocTypeFieldId.Value);

			// RequiresNew commits the capture on its own, so its locks are released before the
			// fetch. Returning false without Complete discards the scope.
			using (var scope = new DatabaseTransactionScope(esTransactionScopeOption.RequiresNew))
			{
				var fieldsById = new Dictionary<Guid, DocTypeField>();
				// Lock all retained rows in one GUID order before reading the
				// cache, and keep those locks until the transaction has committed.
				foreach (var id in retained.OrderBy(value => value))
				{
					var locked = new DocTypeField();
					if (!locked.LoadForChoiceUpdate(id))
						return false;
					fieldsById.Add(id, locked);
				}
				var ownerIds = new HashSet<Guid>();
				foreach (var field in fields)
				{
					var locked = fieldsById[field.Id.Value];
					// Detects a field that was relinked to or from a global field between the
					// unlocked read and the lock.
					if (locked.GlobalDocTypeFieldId != field.GlobalDocTypeFieldId)
						return false;
					DocTypeField owner = locked.GlobalDocTypeFieldId == null
						? locked
						: fieldsById[locked.GlobalDocTypeFieldId.Value];
					// Besides the canonical checks on the owner, a field linked to a global field
					// is rejected when that global field has a DocTypeId.
					if (!(locked.FieldChoicesDependOnDocTypeFieldId == null &&
						locked.GetFieldChoiceListSource(() => owner) == FieldChoiceListSourceType.Integration &&
						!(locked.GlobalDocTypeFieldId != null && owner.DocTypeId != null) &&
						IsCanonicalIntegrationChoiceOwner(owner, cacheId, type)))
						return false;
					ownerIds.Add(owner.Id.Value);
				}
				// The cache row is read only after all field locks are held, matching the order
				// used when persisting.
				var source = ReadIntegrationChoiceCache(cacheId, type);
				if (source == null || (expectedAppId.HasValue && (Guid)source["IntegrationApplicationId"] != expectedAppId.Value))
					return false;
				var route = ReadIntegrationChoiceRoute(source, type);
				if (route == null)
					return false;
				// Bindings cover every locked field, globals included, so the persist step can
				// relock and compare the same set.
				var bindings = fieldsById.ToDictionary(pair => pair.Key, pair => IntegrationChoiceBinding(pair.Value));
				plan = new IntegrationChoiceRefreshPlan(cacheId, type, source,
					IntegrationChoiceCacheDefinition(source), route, bindings,
					ownerIds.OrderBy(value => value).ToArray());
				scope.Complete();
			}
			return true;
		}

		static string[] FetchIntegrationChoiceRefresh(IntegrationChoiceRefreshPlan plan, int maxToReturn, bool? contains)
		{
			IEnumerable<string> values;
			bool success;
			switch (plan.Type)
			{
				// Each loader gets a list entity built from the captured cache row, not a fresh
				// read. maxToReturn goes only to the QuickBooks Desktop, Sage 50, Sage 50 Canada
				// and Epicor loaders, and contains only to QuickBooks Desktop and Sage 50.
				case ApplicationType.Workday: success = LoadFieldChoicesFromIntegration_Workday("", new DocTypeFieldListWorkday(plan.Cache), true, out values); break;
				case ApplicationType.QuickBooksOnline: success = LoadFieldChoicesFromIntegration_QuickBooksOnline("", new DocTypeFieldListQuickBooksOnline(plan.Cache), out values); break;
				case ApplicationType.QuickBooksDesktop: success = LoadFieldChoicesFromIntegration_QuickBooksDesktop("", new DocTypeFieldListQuickBooksDesktop(plan.Cache), out values, maxToReturn, contains); break;
				case ApplicationType.Sage50: success = LoadFieldChoicesFromIntegration_Sage50("", new DocTypeFieldListSage50(plan.Cache), out values, maxToReturn, contains); break;
				case ApplicationType.Sage50Canada: success = LoadFieldChoicesFromIntegration_Sage50Canada("", new DocTypeFieldListSage50Canada(plan.Cache), out values, maxToReturn); break;
				case ApplicationType.Epicor: success = LoadFieldChoicesFromIntegration_Epicor("", new DocTypeFieldListEpicor(plan.Cache), out values, maxToReturn); break;
				default: throw new ArgumentOutOfRangeException();
			}
			if (!success || values == null)
				return null;
			// For Workday, unless contains-style matching is requested, nulls are dropped and the
			// values are sorted with the default string comparer.
			if (plan.Type == ApplicationType.Workday && contains != true)
				values = values.Where(value => value != null).OrderBy(value => value);
			return values.ToArray();
		}

		internal static bool TryPersistIntegrationChoiceRefresh(IntegrationChoiceRefreshPlan plan, string[] values)
		{
			// Must run inside a write transaction opened by the caller. That way a false return
			// after some owners were already saved can be rolled back by not completing that
			// scope.
			var scopeOption = esTransactionScope.GetCurrentTransactionScopeOption();
			if (scopeOption != esTransactionScopeOption.RequiresNew && scopeOption != esTransactionScopeOption.Required)
				throw new InvalidOperationException("Integration choice refresh requires its write transaction.");

			// An empty result never overwrites stored choices.
			if (plan == null || values == null || values.Length == 0)
				return false;
			var fields = new Dictionary<Guid, DocTypeField>();
			// Keep all choice bindings locked while cache, owners, and the
			// freshness marker are all updated.
			foreach (var id in plan.Bindings.Keys.OrderBy(value => value))
			{
				var field = new DocTypeField();
				// Locks in the same ascending Guid order as the capture, so two refreshes of
				// overlapping fields cannot wait on each other in a cycle. Any binding that
				// changed since the capture aborts the write.
				if (!field.LoadForChoiceUpdate(id) || IntegrationChoiceBinding(field) != plan.Bindings[id])
					return false;
				fields.Add(id, field);
			}
			var source = ReadIntegrationChoiceCache(plan.CacheId, plan.Type);
			// The cache row must still have the same settings and the same route digest as when
			// captured.
			if (source == null || IntegrationChoiceCacheDefinition(source) != plan.Definition ||
				ReadIntegrationChoiceRoute(source, plan.Type) != plan.RouteDigest)
				return false;

			foreach (var ownerId in plan.OwnerIds)
			{
				var owner = fields[ownerId];
				if (!IsCanonicalIntegrationChoiceOwner(owner, plan.CacheId, plan.Type))
					return false;
				// Each owner gets its own copy of the array, which
				// ApplyRefreshedIntegrationFieldChoices hands to the sort helper.
				ApplyRefreshedIntegrationFieldChoices(owner, (string[])values.Clone()).Save();
			}
			// One timestamp is written to the cache row after all owners are saved. A missing
			// cache row returns false, so the caller rolls back.
			var refreshedAtUtc = DateTime.UtcNow;
			switch (plan.Type)
			{
				case ApplicationType.Workday: { var c = new DocTypeFieldListWorkday(); if (!c.LoadByPrimaryKey(plan.CacheId)) return false; c.LastCacheRefreshUtc = refreshedAtUtc; c.Save(); } break;
				case ApplicationType.QuickBooksOnline: { var c = new DocTypeFieldListQuickBooksOnline(); if (!c.LoadByPrimaryKey(plan.CacheId)) return false; c.LastCacheRefreshUtc = refreshedAtUtc; c.Save(); } break;
				case ApplicationType.QuickBooksDesktop: { var c = new DocTypeFieldListQuickBooksDesktop(); if (!c.LoadByPrimaryKey(plan.CacheId)) return false; c.LastCacheRefreshUtc = refreshedAtUtc; c.Save(); } break;
				case ApplicationType.Sage50: { var c = new DocTypeFieldListSage50(); if (!c.LoadByPrimaryKey(plan.CacheId)) return false; c.LastCacheRefreshUtc = refreshedAtUtc; c.Save(); } break;
				case ApplicationType.Sage50Canada: { var c = new DocTypeFieldListSage50Canada(); if (!c.LoadByPrimaryKey(plan.CacheId)) return false; c.LastCacheRefreshUtc = refreshedAtUtc; c.Save(); } break;
				case ApplicationType.Epicor: { var c = new DocTypeFieldListEpicor(); if (!c.LoadByPrimaryKey(plan.CacheId)) return false; c.LastCacheRefreshUtc = refreshedAtUtc; c.Save(); } break;
			}
			return true;
		}

		internal static bool RefreshCanonicalIntegrationFieldChoices(
			Guid cacheId,
			ApplicationType type,
			Guid? requestedFieldId,
			Guid? expectedAppId,
			int maxToReturn,
			bool? contains,
			Func<IntegrationChoiceRefreshPlan, string[]> fetch = null)
		{
			// Capture, fetch and persist are separate steps so the integration call holds no
			// database locks while it runs. The persist step rechecks everything the capture
			// recorded.
			if (!CaptureIntegrationChoiceRefresh(cacheId, type, requestedFieldId,
				expectedAppId, out var plan))
				return false;
			if (plan == null)
				return false;

			// A supplied fetch delegate replaces the built-in integration call.
			var values = fetch == null ? FetchIntegrationChoiceRefresh(plan, maxToReturn, contains) : fetch(plan);
			if (values == null || values.Length == 0)
				return false;
			using (var scope = new DatabaseTransactionScope())
			{
				// Leaving the scope without Complete discards any owner rows already saved by a
				// failed persist.
				if (!TryPersistIntegrationChoiceRefresh(plan, values))
					return false;
				scope.Complete();
			}
			return true;
		}

		static void RefreshWorkdayCacheForFieldList(Guid integrationDataSourceId, Guid docTypeFieldId, Guid docTypeFieldListWorkdayId, bool? useContainsStyleMatching = null)
		{
			try
			{
				// Does nothing unless both ids name the same cache row; the finally block still
				// releases the id.
				if (integrationDataSourceId != docTypeFieldListWorkdayId)
					return;
				// The result is ignored, so a failed refresh leaves the old choices and refresh
				// time in place.
				RefreshCanonicalIntegrationFieldChoices(integrationDataSourceId,
					ApplicationType.Workday, docTypeFieldId, null, 1000,
					useContainsStyleMatching);
			}
			finally
			{
				// Removal happens on every path, so a failing refresh does not leave this cache id
				// marked as in progress.
				lock (_refreshIntegrationFieldListLockObject)
					_refreshIntegrationFieldListLocks.Remove(docTypeFieldListWorkdayId);
			}
		}

		public static void RefreshQuickBooksOnlineCacheForFieldList(Guid integrationDataSourceId, Guid docTypeFieldId, Guid docTypeFieldListQuickBooksOnlineId, bool? useContainsStyleMatching = null)
		{
			try
			{
				// Same guard, refresh and release pattern as the Workday refresh, passing
				// int.MaxValue as the limit.
				if (integrationDataSourceId != docTypeFieldListQuickBooksOnlineId)
					return;
				RefreshCanonicalIntegrationFieldChoices(integrationDataSourceId,
					ApplicationType.QuickBooksOnline, docTypeFieldId, null, int.MaxValue,
					useContainsStyleMatching);
			}
			finally
			{
				lock (_refreshIntegrationFieldListLockObject)
					_refreshIntegrationFieldListLocks.Remove(docTypeFieldListQuickBooksOnlineId);
			}
		}

		static void RefreshQuickBooksDesktopCacheForFieldList(Guid integrationDataSourceId, Guid docTypeFieldId, Guid docTypeFieldListQuickBooksDesktopId, bool? useContainsStyleMatching = null)
		{
			try
			{
				// Same guard, refresh and release pattern as the Workday refresh, passing
				// int.MaxValue as the limit.
				if (integrationDataSourceId != docTypeFieldListQuickBooksDesktopId)
					return;
				RefreshCanonicalIntegrationFieldChoices(integrationDataSourceId,
					ApplicationType.QuickBooksDesktop, docTypeFieldId, null, int.MaxValue,
					useContainsStyleMatching);
			}
			finally
			{
				lock (_refreshIntegrationFieldListLockObject)
					_refreshIntegrationFieldListLocks.Remove(docTypeFieldListQuickBooksDesktopId);
			}
		}

		static void RefreshSage50CacheForFieldList(Guid integrationDataSourceId, Guid docTypeFieldId, Guid docTypeFieldListSage50Id, bool? useContainsStyleMatching = null)
		{
			try
			{
				// Same guard, refresh and release pattern as the Workday refresh, passing
				// int.MaxValue as the limit.
				if (integrationDataSourceId != docTypeFieldListSage50Id)
					return;
				RefreshCanonicalIntegrationFieldChoices(integrationDataSourceId,
					ApplicationType.Sage50, docTypeFieldId, null, int.MaxValue,
					useContainsStyleMatching);
			}
			finally
			{
				lock (_refreshIntegrationFieldListLockObject)
					_refreshIntegrationFieldListLocks.Remove(docTypeFieldListSage50Id);
			}
		}
	}
}
