using System;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Raw SQL access to the UserGridLayout table, the server-side store for users' saved grid layouts.
	/// Exposes only the JSON of a grid's saved layout. Uses plain ADO.NET.
	/// </summary>
	public static class UserGridLayoutStore
	{
		/// <summary>Schema version of the serialized layout JSON written by current client code.</summary>
		public const int CurrentLayoutVersion = 1;

		/// <summary>Max accepted GridKey length; longer keys are truncated on write.</summary>
		public const int MaxGridKeyLength = 256;

		/// <summary>
		/// Returns the stored layout JSON for a user's grid, or null when no row exists
		/// (fresh account / grid never saved). Any DB error propagates to the caller.
		/// </summary>
		public static string GetLayoutJson(Guid userId, string gridKey)
		{
			// A blank key can never match a saved row, so it is treated as "nothing saved" instead
			// of querying.
			if (string.IsNullOrWhiteSpace(gridKey)) return null;

			using (SqlConnection cn = new SqlConnection(DB.EsDefaultConnectionString))
			using (SqlCommand cmd = new SqlCommand(
				"SELECT [LayoutJson] FROM [dbo].[UserGridLayout] WHERE [UserId] = @UserId AND [GridKey] = @GridKey", cn))
			{
				cmd.Parameters.AddWithValue("@UserId", userId);
				cmd.Parameters.AddWithValue("@GridKey", gridKey);
				cmd.CommandTimeout = 30;
				cn.Open();
				object result = cmd.ExecuteScalar();
				// A row whose LayoutJson is NULL reads the same as a missing row, so callers only
				// ever see null or a string.
				return (result == null || result == DBNull.Value) ? null : (string)result;
			}
		}

		/// <summary>
		/// Upserts a user's grid layout JSON. Overwrites unconditionally (last-write-wins).
		/// Any DB error propagates to the caller.
		/// </summary>
		public static void SaveLayoutJson(Guid userId, string gridKey, string layoutJson, int version = CurrentLayoutVersion)
		{
			if (string.IsNullOrWhiteSpace(gridKey)) throw new ArgumentException("gridKey is required", "gridKey");
			// Truncate defensively so an over-long key can't make every save throw.
			if (gridKey.Length > MaxGridKeyLength) gridKey = gridKey.Substring(0, MaxGridKeyLength);
			// Null JSON is stored as an empty string, so a later read returns "" rather than null
			// for this row.
			if (layoutJson == null) layoutJson = string.Empty;

			using (SqlConnection cn = new SqlConnection(DB.EsDefaultConnectionString))
			using (SqlCommand cmd = new SqlCommand(
				"MERGE [dbo].[UserGridLayout] AS target " +
				"USING (SELECT @UserId AS UserId, @GridKey AS GridKey) AS src " +
				"ON target.[UserId] = src.UserId AND target.[GridKey] = src.GridKey " +
				"WHEN MATCHED THEN UPDATE SET [LayoutJson] = @LayoutJson, [Version] = @Version, [ModifiedUtc] = @ModifiedUtc " +
				"WHEN NOT MATCHED THEN INSERT ([UserId], [GridKey], [LayoutJson], [Version], [ModifiedUtc]) " +
				"VALUES (@UserId, @GridKey, @LayoutJson, @Version, @ModifiedUtc);", cn))
			{
				cmd.Parameters.AddWithValue("@UserId", userId);
				cmd.Parameters.AddWithValue("@GridKey", gridKey);
				// Size -1 maps to nvarchar(max); inferring the size from the value would make
				// every payload length a different parameter type.
				cmd.Parameters.Add("@LayoutJson", SqlDbType.NVarChar, -1).Value = layoutJson;
				cmd.Parameters.AddWithValue("@Version", version);
				cmd.Parameters.AddWithValue("@ModifiedUtc", DateTime.UtcNow);
				cmd.CommandTimeout = 30;
				cn.Open();
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Merges explicitly-named top-level properties from a partial grid layout JSON into the latest stored row.
		/// Missing rows are created from the supplied partial JSON. The read/merge/write transaction reads the row
		/// with UPDLOCK/HOLDLOCK so a concurrent update cannot be overwritten by a stale partial payload.
		/// </summary>
		public static void MergeLayoutJsonProperties(Guid userId, string gridKey, string partialLayoutJson, System.Collections.Generic.IEnumerable<string> propertyNames, int version = CurrentLayoutVersion)
		{
			if (string.IsNullOrWhiteSpace(gridKey)) throw new ArgumentException("gridKey is required", "gridKey");
			if (gridKey.Length > MaxGridKeyLength) gridKey = gridKey.Substring(0, MaxGridKeyLength);
			if (string.IsNullOrWhiteSpace(partialLayoutJson)) throw new ArgumentException("partialLayoutJson is required", "partialLayoutJson");

			// Names are trimmed, blanks dropped and duplicates removed ordinally, so " Columns"
			// and "Columns" count once but "columns" counts separately.
			string[] names = propertyNames == null
				? new string[0]
				: System.Linq.Enumerable.ToArray(
					System.Linq.Enumerable.Distinct(
						System.Linq.Enumerable.Select(
							System.Linq.Enumerable.Where(propertyNames, name => !string.IsNullOrWhiteSpace(name)),
							name => name.Trim()),
						StringComparer.Ordinal));
			// The 32-name and 128-character limits are checked after cleanup, so 40 raw names that
			// collapse to 30 distinct ones still pass.
			if (names.Length == 0 || names.Length > 32 || System.Linq.Enumerable.Any(names, name => name.Length > 128))
				throw new ArgumentException("One to 32 valid property names are required", "propertyNames");

			// Parsing and the name checks happen before the connection opens, so malformed JSON or
			// a missing name throws without touching the database.
			JObject partial = JObject.Parse(partialLayoutJson);
			foreach (string name in names)
			{
				if (partial.Property(name, StringComparison.Ordinal) == null)
					throw new ArgumentException("Every merge property must exist in partialLayoutJson", "propertyNames");
			}

			using (SqlConnection cn = new SqlConnection(DB.EsDefaultConnectionString))
			{
				cn.Open();
				// Serializable plus UPDLOCK/HOLDLOCK also locks the key range when no row exists,
				// so two first-time merges cannot both insert the same key.
				using (SqlTransaction tx = cn.BeginTransaction(IsolationLevel.Serializable))
				{
					string existingJson = null;
					bool rowExists;
					using (SqlCommand select = new SqlCommand(
						"SELECT [LayoutJson] FROM [dbo].[UserGridLayout] WITH (UPDLOCK, HOLDLOCK) WHERE [UserId] = @UserId AND [GridKey] = @GridKey", cn, tx))
					{
						select.Parameters.AddWithValue("@UserId", userId);
						select.Parameters.AddWithValue("@GridKey", gridKey);
						select.CommandTimeout = 30;
						object result = select.ExecuteScalar();
						// A NULL LayoutJson counts as no row, which sends it down the INSERT
						// branch even though the key already exists.
						rowExists = result != null && result != DBNull.Value;
						if (rowExists) existingJson = (string)result;
					}

					JObject merged;
					if (rowExists)
					{
						merged = JObject.Parse(existingJson);
						// Only the named top-level properties are replaced; every other stored
						// property is kept as saved.
						foreach (string name in names) merged[name] = partial[name].DeepClone();
					}
					else
					{
						// With no stored row, the whole partial payload is written, including
						// properties not listed in names.
						merged = partial;
					}
					string mergedJson = merged.ToString(Newtonsoft.Json.Formatting.None);

					string sql = rowExists
						? "UPDATE [dbo].[UserGridLayout] SET [LayoutJson] = @LayoutJson, [Version] = @Version, [ModifiedUtc] = @ModifiedUtc WHERE [UserId] = @UserId AND [GridKey] = @GridKey"
						: "INSERT INTO [dbo].[UserGridLayout] ([UserId], [GridKey], [LayoutJson], [Version], [ModifiedUtc]) VALUES (@UserId, @GridKey, @LayoutJson, @Version, @ModifiedUtc)";
					using (SqlCommand cmd = new SqlCommand(sql, cn, tx))
					{
						cmd.Parameters.AddWithValue("@UserId", userId);
						cmd.Parameters.AddWithValue("@GridKey", gridKey);
						cmd.Parameters.Add("@LayoutJson", SqlDbType.NVarChar, -1).Value = mergedJson;
						cmd.Parameters.AddWithValue("@Version", version);
						cmd.Parameters.AddWithValue("@ModifiedUtc", DateTime.UtcNow);
						cmd.CommandTimeout = 30;
						cmd.ExecuteNonQuery();
					}
					// Nothing is committed until the write succeeds; an exception disposes the
					// transaction and rolls it back, releasing the locks.
					tx.Commit();
				}
			}
		}

		/// <summary>Removes a stored layout row. Idempotent.</summary>
		public static void DeleteLayout(Guid userId, string gridKey)
		{
			// Unlike save, delete does not truncate the key, so a key longer than 256 characters
			// matches no row here.
			if (string.IsNullOrWhiteSpace(gridKey)) return;

			using (SqlConnection cn = new SqlConnection(DB.EsDefaultConnectionString))
			using (SqlCommand cmd = new SqlCommand(
				"DELETE FROM [dbo].[UserGridLayout] WHERE [UserId] = @UserId AND [GridKey] = @GridKey", cn))
			{
				cmd.Parameters.AddWithValue("@UserId", userId);
				cmd.Parameters.AddWithValue("@GridKey", gridKey);
				cmd.CommandTimeout = 30;
				cn.Open();
				cmd.ExecuteNonQuery();
			}
		}
	}
}
