/*
 * Finds stored text field values that begin or end with a typed query, ignoring spaces, control
 * whitespace and the characters . - / ( ). LoadScopedFieldIds resolves a global field to the
 * per-catalog text fields that can be searched. LoadCandidates pulls at most MaximumCandidates
 * rows from the database using normalized prefix and suffix columns, and Matches applies the same
 * prefix-or-suffix rule in memory. Both queries use a 3-second command timeout and a 1000 ms lock
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public static class StoredFieldValueSuggestions
	{
		public const int MaximumCandidates = 2000;
		public sealed class Candidate { public Guid DocumentId { get; set; } public string Value { get; set; } }
		/// <summary>
		/// Strips spaces, tab through carriage return, '.', '-', '/', '(' and ')'; null becomes
		/// empty. Example: "(12) 34-5.6" becomes "123456".
		/// </summary>
		public static string Normalize(string value)
		{
			return new string((value ?? string.Empty)
				.Where(c => c != ' ' && (c < '\t' || c > '\r') && c != '.' && c != '-' && c != '/' && c != '(' && c != ')').ToArray());
		}
		public static bool Matches(string stored, string query)
		{
			string s = Normalize(stored);
			string q = Normalize(query);
			// Queries shorter than three characters after normalizing never match. Example: stored
			// "AB-1234" normalizes to "AB1234", so query "ab1" matches as a prefix and "234" as a
			// suffix.
			return q.Length >= 3 && (s.StartsWith(q, StringComparison.OrdinalIgnoreCase) || s.EndsWith(q, StringComparison.OrdinalIgnoreCase));
		}
		public static string NormalizeSort(string value)
		{
			// Null, empty or "default" mean no explicit sort; any value other than the six listed
			// throws.
			if (string.IsNullOrEmpty(value) || value == "default") return null;
			if (value == "captured-asc" || value == "captured-desc" || value == "modified-asc" || value == "modified-desc" || value == "name-asc" || value == "name-desc") return value;
			throw new ArgumentException("Unsupported result sort");
		}
		public static Guid[] LoadScopedFieldIds(Guid globalFieldId, IEnumerable<Guid> catalogIds)
		{
			var catalogs = catalogIds.Distinct().ToArray();
			if (catalogs.Length == 0) return new Guid[0];
			if (catalogs.Length > 1000) throw new ArgumentException("Too many catalogs in suggestion scope");
			using (var cn = new SqlConnection(DB.EsDefaultConnectionString))
			using (var cmd = cn.CreateCommand())
			{
				cmd.CommandTimeout = 3;
				string[] catalogParams = catalogs.Select((id, i) => "@catalog" + i).ToArray();
				for (int i = 0; i < catalogs.Length; i++) cmd.Parameters.Add(catalogParams[i], SqlDbType.UniqueIdentifier).Value = catalogs[i];
				cmd.Parameters.Add("@global", SqlDbType.UniqueIdentifier).Value = globalFieldId;
				// Selecting 1001 rows lets the count check below detect more than 1000 fields
				// without reading them all. Only single-valued, visible, non-line-item text fields
				// without an entry list qualify.
				cmd.CommandText = "SET LOCK_TIMEOUT 1000; SELECT TOP (1001) f.Id FROM dbo.DocTypeField f INNER JOIN dbo.DocType t ON t.Id=f.DocTypeId " +
					"WHERE f.GlobalDocTypeFieldId=@global AND t.CatalogId IN (" + string.Join(",", catalogParams) + ") AND f.DataType=N'Text' AND f.UseEntryList=0 " +
					"AND f.AllowMultiSelect=0 AND f.IsLineItem=0 AND f.HideFieldInUI=0 ORDER BY f.Id";
				cn.Open();
				var ids = new List<Guid>();
				using (var r = cmd.ExecuteReader()) while (r.Read()) ids.Add(r.GetGuid(0));
				if (ids.Count > 1000) throw new ArgumentException("Too many fields in suggestion scope");
				return ids.ToArray();
			}
		}
		public static List<Candidate> LoadCandidates(IEnumerable<Guid> fieldIds, string query)
		{
			var fields = fieldIds.Distinct().ToArray();
			string key = Normalize(query);
			// No query runs for an empty field list, a normalized key under three characters or a
			// raw query over 80 characters. Because normalizing only removes characters, the key
			// then fits the 80-character parameter.
			if (fields.Length == 0 || key.Length < 3 || query.Length > 80) return new List<Candidate>();
			if (fields.Length > 1000) throw new ArgumentException("Too many fields in suggestion scope");
			using (var cn = new SqlConnection(DB.EsDefaultConnectionString))
			using (var cmd = cn.CreateCommand())
			{
				cmd.CommandTimeout = 3;
				string[] fieldParams = fields.Select((id, i) => "@field" + i).ToArray();
				for (int i = 0; i < fields.Length; i++) cmd.Parameters.Add(fieldParams[i], SqlDbType.UniqueIdentifier).Value = fields[i];
				cmd.Parameters.Add("@prefix", SqlDbType.NVarChar, 321).Value = EscapeLike(key) + "%";
				cmd.Parameters.Add("@key", SqlDbType.NVarChar, 80).Value = key;
				string fieldList = string.Join(",", fieldParams);
				// The suffix pattern reverses the key before escaping LIKE wildcards in SQL, so
				// the escape brackets are not scrambled by REVERSE; for key "abc" it becomes
				// "cba%". Each half takes at most 1000 rows, giving the 2000 ceiling. UNION ALL
				// keeps a row that matches both prefix and suffix twice.
				cmd.CommandText = "SET LOCK_TIMEOUT 1000; DECLARE @suffix nvarchar(321)=REPLACE(REPLACE(REPLACE(REVERSE(@key),N'[',N'[[]'),N'%',N'[%]'),N'_',N'[_]')+N'%'; " +
					"SELECT TOP (2000) DocumentId,IndexFieldText FROM (" +
					"SELECT DocumentId,IndexFieldText FROM (SELECT TOP (1000) DocumentId,IndexFieldText FROM dbo.DocumentField WITH (INDEX(IX_DocumentField_NormalizedPrefix_Field), FORCESEEK) WHERE DocTypeFieldId IN (" + fieldList + ") AND StoredValueNormalizedPrefix LIKE @prefix) p " +
					"UNION ALL SELECT DocumentId,IndexFieldText FROM (SELECT TOP (1000) DocumentId,IndexFieldText FROM dbo.DocumentField WITH (INDEX(IX_DocumentField_NormalizedSuffix_Field), FORCESEEK) WHERE DocTypeFieldId IN (" + fieldList + ") AND StoredValueNormalizedSuffix LIKE @suffix) s) candidates ORDER BY DocumentId,IndexFieldText";
				cn.Open();
				using (var r = cmd.ExecuteReader())
				{
					var rows = new List<Candidate>();
					while (r.Read()){ rows.Add(new Candidate(){DocumentId=r.GetGuid(0),Value=r.GetString(1)}); }
					return rows;
				}
			}
		}
		/// <summary>
		/// '[' is replaced first so the brackets added for '%' and '_' are not escaped again.
		/// </summary>
		static string EscapeLike(string value) { return value.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]"); }
	}
}
