/*
 * Reads, pages, counts, searches and renames folder rows, where each row holds a folder path
 * (DocFolder), its depth (FolderDepth) and folder settings. Most static queries find the children
 * of a path with a LIKE prefix pattern from BuildSubFolderChildLikePattern, escaped with '|', plus
 * a depth test of parent depth + 1. The batched lookups split their input into chunks so each SQL
 * statement keeps a bounded parameter count. RenameFolder changes the disk first, then rewrites
 * stored path prefixes inside a transaction scope, then queues catalog commands. A loaded instance
 * can also be moved into an in-memory tree keyed by path; the tree is built on first use, and
 * building it empties the collection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.NetExt.IO;
using System.IO;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Xml;
using Newtonsoft.Json.Linq;
using Dravobex.NetExt;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("DocumentFolderCollection")]
	public class DocumentFolderCollection : esDocumentFolderCollection, IEnumerable<DocumentFolder>
	{
		/// <summary>
		/// Chunk size shared by the three batched lookups below; with two parameters per folder
		/// plus the escape character, a chunk uses at most 801 parameters, within SQL Server's
		/// 2100-parameter limit.
		/// </summary>
		private const int HasChildrenBatchSize = 400;
		/// <summary>
		/// Built lazily by the first tree method that finds it null; LoadEntitiesIntoTree replaces
		/// it on each call.
		/// </summary>
		private Tree _tree;
		/// <summary>
		/// Shared by GetDynamicQuery, Query and Load; QueryReset clears it so the next access
		/// builds a new one.
		/// </summary>
		private DocumentFolderQuery query;

		/// <summary>
		/// Loads one page of folders under the catalog's root folders that have no document file
		/// rows and no deeper folder sharing their path prefix. Pages are 1-based and rows are
		/// numbered in DocFolder order.
		/// </summary>
		public bool LoadEmptyFoldersByCatalogPaged(Guid catalogId, int pageNumber, int pageSize)
		{
			CatalogFolderToCatalog catalogFolderToCatalog = new CatalogFolderToCatalog();
			DocumentVersionFile documentVersionFile = new DocumentVersionFile();

			// Page 3 with size 20 gives rows 41 to 60; page 1 starts at row 1.
			int rowFirst = ((pageNumber - 1) * pageSize) + 1;
			int rowLast = (pageNumber * pageSize);

			StringBuilder orderBy = new StringBuilder();
			orderBy.AppendFormat("ORDER BY [{0}].[{1}] ASC", this.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);

			StringBuilder sqlText = new StringBuilder();
			sqlText.AppendFormat("WITH [DravobexRowWithStatement] AS (");
			sqlText.AppendFormat("SELECT [{0}].*, ROW_NUMBER() OVER ({1}) AS [AdmRow]", this.es.Source, orderBy.ToString());
			sqlText.AppendFormat(" FROM [{0}]", this.es.Source);
			// The join keeps folders whose path starts with a catalog folder's path, and the
			// length test drops the catalog folder itself.
			sqlText.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] LIKE ([{0}].[{3}] + '%')",
				catalogFolderToCatalog.es.Source, this.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder, CatalogFolderToCatalogMetadata.ColumnNames.Folder);
			sqlText.AppendFormat(" AND LEN([{0}].[{1}]) > LEN([{2}].[{3}])",
				this.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder, catalogFolderToCatalog.es.Source, CatalogFolderToCatalogMetadata.ColumnNames.Folder);
			// Left join plus the IS NULL test below keeps only folders with no matching file row.
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				documentVersionFile.es.Source, this.es.Source, DocumentFolderMetadata.ColumnNames.Id, DocumentVersionFileMetadata.ColumnNames.DocumentFolderId);
			sqlText.AppendFormat(" WHERE [{0}].[{1}] = @catalogId", catalogFolderToCatalog.es.Source, CatalogFolderToCatalogMetadata.ColumnNames.CatalogId);
			sqlText.AppendFormat(" AND [{0}].[{1}] IS NULL", documentVersionFile.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
			// Correlated count of deeper folders whose path starts with this one; requiring zero
			// keeps only folders with no descendants.
			sqlText.AppendFormat(" AND (SELECT COUNT([df2].[{0}]) FROM [{1}] AS [df2]", DocumentFolderMetadata.ColumnNames.Id, this.es.Source);
			sqlText.AppendFormat(" WHERE [df2].[{0}] > [{1}].[{0}] AND [df2].[{2}] LIKE ([{1}].[{2}] + '%')", DocumentFolderMetadata.ColumnNames.FolderDepth, this.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
			sqlText.AppendFormat(") = 0)");
			sqlText.AppendFormat(" SELECT * FROM [DravobexRowWithStatement]");
			sqlText.AppendFormat(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("catalogId", catalogId);
			parms.Add("rowFirst", rowFirst);
			parms.Add("rowLast", rowLast);

			return Load(EntitySpaces.Interfaces.esQueryType.Text, sqlText.ToString(), parms);
		}

		/// <summary>
		/// Loads the folders under folderPath: direct children only, or every descendant when
		/// unlimitedDepth is true. On any exception the collection is returned empty or partly
		/// loaded, never with an error.
		/// </summary>
		public static DocumentFolderCollection GetSubFolderEntities(string folderPath, int folderDepth, bool unlimitedDepth)
		{
			DocumentFolderCollection coll = new DocumentFolderCollection();
			try
			{
				DocumentFolder df = new DocumentFolder();
				string childLikePattern = BuildSubFolderChildLikePattern(folderPath);
				// Length of the parent path with its separator, so "C:\a" and "C:\a\" both give 5;
				// the LEN test below needs a longer path, which keeps the parent row out of the
				// result.
				int pathLen = folderPath.Length + (folderPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) || folderPath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()) ? 0 : 1);

				StringBuilder querySql = new StringBuilder();
				querySql.AppendFormat("SELECT [{0}].*", df.es.Source);
				querySql.AppendFormat(" FROM [{0}]", df.es.Source);
				querySql.AppendFormat(" WHERE [{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				if (unlimitedDepth)
				{
					// Any depth below the parent, which together with the prefix pattern means
					// every descendant.
					querySql.AppendFormat("  AND [{0}].[{1}] >= 1 + @folderDepth", df.es.Source, DocumentFolderMetadata.ColumnNames.FolderDepth);
				}
				else
				{
					querySql.AppendFormat("  AND [{0}].[{1}] = 1 + @folderDepth", df.es.Source, DocumentFolderMetadata.ColumnNames.FolderDepth);
				}
				querySql.AppendFormat("  AND LEN([{0}].[{1}]) > {2}", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder, pathLen);
				querySql.AppendFormat(" ORDER BY [{0}].[{1}]", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);

				EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
				parms.Add("escapeChar", '|');
				parms.Add("pathLike", childLikePattern);
				parms.Add("pathLen", folderPath.Length);
				// Depth is sent as a string and compared with the numeric column through SQL
				// Server's implicit conversion.
				parms.Add("folderDepth", folderDepth.ToString());
				coll.Load(EntitySpaces.Interfaces.esQueryType.Text, querySql.ToString(), parms);
			}
			catch
			{
				// do nothing
			}
			return coll;
		}

		/// <summary>
		/// Returns one page of the direct children of folderPath, numbered in DocFolder order,
		/// optionally limited to children whose last path segment starts with startsWith_optional.
		/// Errors are swallowed and yield an empty collection.
		/// </summary>
		public static DocumentFolderCollection GetSubFolderEntitiesPaged(string folderPath, int folderDepth, int pageNumber, int pageSize, string startsWith_optional = null)
		{
			DocumentFolderCollection coll = new DocumentFolderCollection();
			try
			{
				int rowFirst = ((pageNumber - 1) * pageSize) + 1;
				int rowLast = (pageNumber * pageSize);

				DocumentFolder df = new DocumentFolder();

				StringBuilder sqlText = new StringBuilder();
				sqlText.Append("WITH [DravobexRowWithStatement] AS (");
				// The filters run inside the derived table t1, so ROW_NUMBER numbers only rows
				// that passed them and page boundaries stay contiguous.
				sqlText.AppendFormat(" SELECT [t1].*, ROW_NUMBER() OVER (ORDER BY [t1].[{0}] ASC) AS [AdmRow] FROM (", DocumentFolderMetadata.ColumnNames.DocFolder);
				sqlText.AppendFormat(" SELECT *", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				sqlText.AppendFormat(" FROM [{0}]", df.es.Source);
				sqlText.AppendFormat(" WHERE [{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				sqlText.AppendFormat("  AND [{0}].[{1}] = 1 + @folderDepth", df.es.Source, DocumentFolderMetadata.ColumnNames.FolderDepth);
				if (!string.IsNullOrEmpty(startsWith_optional))
				{
					// only last item in path matters to filter the "startsWith"
					sqlText.AppendFormat("  AND SUBSTRING([{0}].[{1}], LEN([{0}].[{1}]) - CHARINDEX('\\', REVERSE( SUBSTRING([{0}].[{1}],1,LEN([{0}].[{1}])-1) ) ) + 1, LEN([{0}].[{1}])) LIKE @startsWith",
						df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				}
				sqlText.Append(" ) AS [t1])");
				sqlText.Append(" SELECT * FROM [DravobexRowWithStatement]");
				sqlText.Append(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

				EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
				parms.Add("escapeChar", '|');
				parms.Add("pathLike", BuildSubFolderChildLikePattern(folderPath));
				parms.Add("folderDepth", folderDepth.ToString());
				if (!string.IsNullOrEmpty(startsWith_optional))
				{
					// Appends a trailing % so the value acts as a starts-with test on the leaf
					// segment.
					parms.Add("startsWith", string.Format("{0}%", startsWith_optional));
				}
				parms.Add("rowFirst", rowFirst);
				parms.Add("rowLast", rowLast);

				coll.Load(EntitySpaces.Interfaces.esQueryType.Text, sqlText.ToString(), parms);
			}
			catch
			{
				// do nothing
			}
			return coll;
		}

		/// <summary>
		/// Keyset pagination for direct children of a folder path (large folders), ordered by full <c>DocFolder</c> path ascending.
		/// </summary>
		public static DocumentFolderCollection GetSubFolderEntitiesAfter(string folderPath, int folderDepth, string afterFolderPath, int take)
		{
			// Unlike the methods above, this one validates input and lets query failures reach the
			// caller.
			if (string.IsNullOrEmpty(folderPath))
			{
				throw new ArgumentException("Folder path is required.", "folderPath");
			}
			// At most 101 rows, so a caller can ask for a page of 100 plus one row to learn
			// whether another page follows.
			if (take < 1 || take > 101)
			{
				throw new ArgumentOutOfRangeException("take");
			}

			DocumentFolder df = new DocumentFolder();
			StringBuilder querySql = new StringBuilder();
			querySql.AppendFormat("SELECT TOP (@take) [{0}].* FROM [{0}]", df.es.Source);
			querySql.AppendFormat(" WHERE [{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
			querySql.AppendFormat(" AND [{0}].[{1}] = 1 + @folderDepth", df.es.Source, DocumentFolderMetadata.ColumnNames.FolderDepth);
			if (!string.IsNullOrEmpty(afterFolderPath))
			{
				// Keyset condition: the caller passes the last DocFolder of the previous page, and
				// the ORDER BY below uses the same column, so pages follow on without gaps or
				// repeats.
				querySql.AppendFormat(" AND [{0}].[{1}] > @afterFolderPath", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
			}
			querySql.AppendFormat(" ORDER BY [{0}].[{1}]", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);

			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("take", take);
			parms.Add("escapeChar", '|');
			parms.Add("pathLike", BuildSubFolderChildLikePattern(folderPath));
			parms.Add("folderDepth", folderDepth.ToString());
			if (!string.IsNullOrEmpty(afterFolderPath))
			{
				parms.Add("afterFolderPath", afterFolderPath);
			}

			DocumentFolderCollection coll = new DocumentFolderCollection();
			coll.Load(EntitySpaces.Interfaces.esQueryType.Text, querySql.ToString(), parms);
			return coll;
		}

		/// <summary>
		/// Folder names (last path segment only) that contain <paramref name="search"/> via case-insensitive CHARINDEX,
		/// under <paramref name="rootPath"/> at any depth.
		/// </summary>
		public static DocumentFolderCollection SearchFolderNamesAfter(string rootPath, string search, string afterFolderPath, int take)
		{
			// Searches at any depth under rootPath: there is no depth test, and the root row
			// itself, when stored with a trailing separator, also fits the pattern and can be
			// returned if its own name matches.
			if (string.IsNullOrWhiteSpace(rootPath))
				throw new ArgumentException("Root is required.", "rootPath");
			if (string.IsNullOrWhiteSpace(search) || search.Length > 200)
				throw new ArgumentException("Search is required (maximum 200 characters).", "search");
			if (take < 1 || take > 101)
				throw new ArgumentOutOfRangeException("take");

			DocumentFolder df = new DocumentFolder();
			// Bracketed column name reused in the leaf expression, the keyset test and the ORDER
			// BY.
			string dfCol = "[" + DocumentFolderMetadata.ColumnNames.DocFolder + "]";
			// The escape character is written inline here instead of being passed as a parameter
			// as in the other queries.
			string sql =
				"SELECT TOP (@take) * FROM [" + df.es.Source + "] WHERE " +
				dfCol + " LIKE @rootLike ESCAPE '|' AND CHARINDEX(@search, " +
				FolderSearchLeafSql(dfCol) + ") > 0" +
				(string.IsNullOrEmpty(afterFolderPath) ? "" : " AND " + dfCol + " > @after") +
				" ORDER BY " + dfCol;

			esParameters parms = new esParameters();
			parms.Add("take", take);
			parms.Add("rootLike", BuildSubFolderChildLikePattern(rootPath));
			parms.Add("search", search);
			if (!string.IsNullOrEmpty(afterFolderPath))
				parms.Add("after", afterFolderPath);

			var coll = new DocumentFolderCollection();
			coll.Load(EntitySpaces.Interfaces.esQueryType.Text, sql, parms);
			return coll;
		}

		/// <summary>
		/// Loads <see cref="DocumentFolder"/> rows for many folder paths (<c>DocFolder</c>) in batched <c>IN</c> queries
		/// (avoids N separate SELECT statements).
		/// </summary>
		public static Dictionary<string, DocumentFolder> LoadFolderEntitiesByPaths(IEnumerable<string> paths)
		{
			// Keys come from the DocFolder values read back and are compared ignoring case; a
			// requested path with no matching row has no entry.
			var result = new Dictionary<string, DocumentFolder>(StringComparer.OrdinalIgnoreCase);
			if (paths == null)
			{
				return result;
			}
			// Blank entries are dropped and duplicates that differ only in case are queried once;
			// paths are sent exactly as given, with no separator added.
			var list = paths.Where(p => !string.IsNullOrWhiteSpace(p)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
			const int chunkSize = 200;
			for (int offset = 0; offset < list.Length; offset += chunkSize)
			{
				var parms = new esParameters();
				var inParts = new List<string>();
				foreach (var path in list.Skip(offset).Take(chunkSize))
				{
					// Parameter names restart at path0 in each chunk of up to 200, because each
					// chunk runs as its own command.
					string pname = "path" + inParts.Count;
					inParts.Add("@" + pname);
					parms.Add(pname, path);
				}
				var coll = new DocumentFolderCollection();
				coll.Load(
					EntitySpaces.Interfaces.esQueryType.Text,
					"SELECT * FROM [" + new DocumentFolder().es.Source + "] WHERE [DocFolder] IN (" + string.Join(",", inParts) + ")",
					parms);
				foreach (DocumentFolder df in coll)
				{
					result[df.DocFolder] = df;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a SQL expression for the last segment of a path column. Trace for "C:/a/Bcd/":
		/// slashes become "C:\a\Bcd\", the trailing one is dropped to "C:\a\Bcd", the reversed text
		/// plus '\' has its first backslash at 4, and RIGHT(..., 3) gives "Bcd".
		/// </summary>
		private static string FolderSearchLeafSql(string column)
		{
			var norm = $"REPLACE({column}, '/', '\\')";
			var stripTrail = $"CASE WHEN RIGHT({norm}, 1) = '\\' THEN LEFT({norm}, LEN({norm}) - 1) ELSE {norm} END";
			// The '\' appended before CHARINDEX makes a value without any separator, such as
			// "abc", return its full length.
			return $"RIGHT({stripTrail}, CHARINDEX('\\', REVERSE({stripTrail}) + '\\') - 1)";
		}

		/// <summary>
		/// Returns the folder at folderPath, its children and every ancestor, sorted by DocFolder;
		/// returns an empty collection when the folder does not load.
		/// </summary>
		public static DocumentFolderCollection GetSubFolderAndAllParentFolderEntities(string folderPath, bool unlimitedDepth, int? pageNumber, int? pageSize)
		{
			DocumentFolderCollection result = new DocumentFolderCollection();
			DocumentFolder folder = new DocumentFolder();
			if (folder.LoadByFolder(folderPath))
			{
				// Paging applies only to the children, and unlimitedDepth is ignored when paging;
				// the folder and all its ancestors are attached in both cases.
				if (pageNumber.HasValue && pageSize.HasValue)
				{
					result = GetSubFolderEntitiesPaged(folder.DocFolder, folder.FolderDepth.Value, pageNumber.Value, pageSize.Value);
				}
				else
				{
					result = GetSubFolderEntities(folder.DocFolder, folder.FolderDepth.Value, unlimitedDepth);
				}
				result.AttachEntity(folder);
				DocumentFolder parent = folder.GetParent();
				// Walks up until GetParent returns null or an entity with an empty path.
				while (parent != null && parent.DocFolder.Length > 0)
				{
					result.AttachEntity(parent);
					parent = parent.GetParent();
				}
				// Sort is applied to the collection's view and does not reload rows.
				result.Sort = string.Format("{0} ASC", SQLHelper.DataViewExpression.EscapeColumnName(DocumentFolderMetadata.ColumnNames.DocFolder));
			}
			return result;
		}

		/// <summary>
		/// Returns the paths of the direct children of folderPath, with no ORDER BY, or an empty
		/// list if anything fails.
		/// </summary>
		public static List<string> GetSubFolders(string folderPath, int folderDepth)
		{
			List<string> subFolders = new List<string>();
			try
			{
				DocumentFolder df = new DocumentFolder();
				string childLikePattern = BuildSubFolderChildLikePattern(folderPath);

				StringBuilder querySql = new StringBuilder();
				querySql.AppendFormat("SELECT [{0}].[{1}]", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				querySql.AppendFormat(" FROM [{0}]", df.es.Source);
				querySql.AppendFormat(" WHERE [{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				querySql.AppendFormat("  AND [{0}].[{1}] = 1 + @folderDepth", df.es.Source, DocumentFolderMetadata.ColumnNames.FolderDepth);

				EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
				parms.Add("escapeChar", '|');
				parms.Add("pathLike", childLikePattern);
				parms.Add("pathLen", folderPath.Length);
				parms.Add("folderDepth", folderDepth.ToString());
				DocumentFolderCollection coll = new DocumentFolderCollection();
				coll.Load(EntitySpaces.Interfaces.esQueryType.Text, querySql.ToString(), parms);
				foreach (DocumentFolder documnetFolder in coll)
				{
					subFolders.Add(documnetFolder.DocFolder);
				}
			}
			catch
			{
				// do nothing
			}
			return subFolders;
		}

		/// <summary>
		/// Counts the direct children of folderPath, returning 0 when the query or the cast fails.
		/// </summary>
		public static int GetSubFolderCount(string folderPath, int folderDepth)
		{
			int count = 0;
			try
			{
				DocumentFolder df = new DocumentFolder();
				string childLikePattern = BuildSubFolderChildLikePattern(folderPath);

				StringBuilder querySql = new StringBuilder();
				querySql.AppendFormat("SELECT Count([{0}].[{1}])", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				querySql.AppendFormat(" FROM [{0}]", df.es.Source);
				querySql.AppendFormat(" WHERE [{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
				querySql.AppendFormat("  AND [{0}].[{1}] = 1 + @folderDepth", df.es.Source, DocumentFolderMetadata.ColumnNames.FolderDepth);

				EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
				parms.Add("escapeChar", '|');
				parms.Add("pathLike", childLikePattern);
				parms.Add("pathLen", folderPath.Length);
				parms.Add("folderDepth", folderDepth.ToString());
				DocumentFolderCollection coll = new DocumentFolderCollection();
				count = (int)coll.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text, querySql.ToString(), parms);
			}
			catch
			{
				// do nothing
			}
			return count;
		}

		/// <summary>
		/// Builds the LIKE pattern for paths that start with folderPath followed by a separator,
		/// for use with ESCAPE '|'. For "C:\x_y" it gives "C:\x|_y[\/]%", and for "C:\x\" it gives
		/// "C:\x\%". The pattern also matches the folder's own row when stored with a trailing
		/// separator, so callers add a depth or length test.
		/// </summary>
		private static string BuildSubFolderChildLikePattern(string folderPath)
		{
			bool needsAddSeparator = folderPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ||
				folderPath.EndsWith(System.IO.Path.AltDirectorySeparatorChar.ToString()) ? false : true;

			StringBuilder folderPathEscaped = new StringBuilder(folderPath.Length * 2);
			folderPathEscaped.Append(folderPath);
			// '|' must be doubled first; if done later it would double the escapes inserted for
			// the other wildcard characters.
			folderPathEscaped.Replace("|", "||");
			folderPathEscaped.Replace("%", "|%");
			folderPathEscaped.Replace("_", "|_");
			folderPathEscaped.Replace("[", "|[");
			folderPathEscaped.Replace("]", "|]");
			folderPathEscaped.Replace("^", "|^");
			if (needsAddSeparator)
			{
				// Backslash or forward slash boundary so siblings never match as a prefix alone (e.g. ....22 vs ....222) and folders with dots still match.
				folderPathEscaped.Append("[\\/]");
			}
			folderPathEscaped.Append("%");
			return folderPathEscaped.ToString();
		}

		/// <summary>
		/// For each folder (path + catalog depth for child level), returns whether it has any child folders (one bulk SQL per chunk).
		/// </summary>
		public static Dictionary<string, bool> GetHasChildrenForFolders(IList<KeyValuePair<string, int>> folders)
		{
			// Each folder pair holds a path and that folder's own depth; children are rows at
			// depth + 1. The result maps each non-null path, ignoring case, to whether at least
			// one such child exists.
			var result = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			if (folders == null || folders.Count == 0)
			{
				return result;
			}

			foreach (KeyValuePair<string, int> kv in folders)
			{
				if (kv.Key != null)
				{
					// Pre-filled with false so every requested path has an entry even when its
					// batch fails; duplicate paths collapse to one key.
					result[kv.Key] = false;
				}
			}

			try
			{
				DocumentFolder df = new DocumentFolder();
				string t = df.es.Source;
				string colDoc = DocumentFolderMetadata.ColumnNames.DocFolder;
				string colDepth = DocumentFolderMetadata.ColumnNames.FolderDepth;

				for (int offset = 0; offset < folders.Count; offset += DocumentFolderCollection.HasChildrenBatchSize)
				{
					int end = Math.Min(offset + DocumentFolderCollection.HasChildrenBatchSize, folders.Count);
					// Maps each UNION ALL branch number (Idx) back to its position in folders,
					// since null keys are skipped and do not get a branch.
					var scalarIndexToFolder = new List<int>(end - offset);
					var sbUnion = new StringBuilder((end - offset) * 160);
					var parms = new List<SqlParameter>((end - offset) * 2 + 1);
					parms.Add(new SqlParameter("@escapeChar", "|"));

					for (int j = offset; j < end; j++)
					{
						KeyValuePair<string, int> pair = folders[j];
						if (pair.Key == null)
						{
							continue;
						}
						int scalarIdx = scalarIndexToFolder.Count;
						scalarIndexToFolder.Add(j);
						string pPath = "@pathLike" + scalarIdx;
						string pDepth = "@folderDepth" + scalarIdx;
						if (scalarIdx > 0)
						{
							sbUnion.Append(" UNION ALL ");
						}
						// One branch per folder, each returning its Idx and a 0/1 flag, so a whole
						// chunk is answered in one round trip.
						sbUnion.AppendFormat(
							"SELECT {0} AS [Idx], CASE WHEN EXISTS (SELECT 1 FROM [{1}] WHERE [{1}].[{2}] LIKE {3} ESCAPE @escapeChar AND [{1}].[{4}] = 1 + {5}) THEN 1 ELSE 0 END AS [HasChildren]",
							scalarIdx, t, colDoc, pPath, colDepth, pDepth);
						parms.Add(new SqlParameter(pPath, BuildSubFolderChildLikePattern(pair.Key)));
						parms.Add(new SqlParameter(pDepth, pair.Value.ToString()));
					}

					// A chunk made only of null keys has no SQL to run.
					if (scalarIndexToFolder.Count == 0)
					{
						continue;
					}

					// Opens its own connection on the default connection string instead of going
					// through EntitySpaces, so it does not join an ambient EntitySpaces
					// transaction.
					using (SqlConnection cn = new SqlConnection(EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString))
					{
						cn.Open();
						SqlCommand cmd = cn.CreateCommand();
						cmd.CommandText = sbUnion.ToString();
						cmd.Parameters.AddRange(parms.ToArray());
						using (SqlDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								int scalarIdx = Convert.ToInt32(reader[0]);
								bool hasChildren = Convert.ToInt32(reader[1]) != 0;
								// Guards against an Idx outside this chunk's map before writing
								// into the result.
								if (scalarIdx >= 0 && scalarIdx < scalarIndexToFolder.Count)
								{
									result[folders[scalarIndexToFolder[scalarIdx]].Key] = hasChildren;
								}
							}
							reader.Close();
						}
						cn.Close();
					}
				}
			}
			catch
			{
				// leave entries false if batch cannot run
			}

			return result;
		}

		/// <summary>
		/// Returns, for each folder in the batch (using the same "child level" depth key as
		/// <see cref="GetHasChildrenForFolders"/>), the count of sub-folders directly under it.
		/// </summary>
		public static Dictionary<string, int> GetSubFolderCountsForFolders(IList<KeyValuePair<string, int>> folders)
		{
			// Same chunked UNION ALL layout as GetHasChildrenForFolders, but each branch returns
			// the number of direct children, and 0 is kept for any chunk that does not complete.
			var result = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
			if (folders == null || folders.Count == 0)
			{
				return result;
			}

			foreach (KeyValuePair<string, int> kv in folders)
			{
				if (kv.Key != null)
				{
					result[kv.Key] = 0;
				}
			}

			try
			{
				DocumentFolder df = new DocumentFolder();
				string t = df.es.Source;
				string colDoc = DocumentFolderMetadata.ColumnNames.DocFolder;
				string colDepth = DocumentFolderMetadata.ColumnNames.FolderDepth;

				for (int offset = 0; offset < folders.Count; offset += DocumentFolderCollection.HasChildrenBatchSize)
				{
					int end = Math.Min(offset + DocumentFolderCollection.HasChildrenBatchSize, folders.Count);
					var scalarIndexToFolder = new List<int>(end - offset);
					var sbUnion = new StringBuilder((end - offset) * 160);
					var parms = new List<SqlParameter>((end - offset) * 2 + 1);
					parms.Add(new SqlParameter("@escapeChar", "|"));

					for (int j = offset; j < end; j++)
					{
						KeyValuePair<string, int> pair = folders[j];
						if (pair.Key == null)
						{
							continue;
						}
						int scalarIdx = scalarIndexToFolder.Count;
						scalarIndexToFolder.Add(j);
						string pPath = "@pathLike" + scalarIdx;
						string pDepth = "@folderDepth" + scalarIdx;
						if (scalarIdx > 0)
						{
							sbUnion.Append(" UNION ALL ");
						}
						// The scalar subquery always yields one row per branch, with 0 when there
						// are no children, so every Idx comes back.
						sbUnion.AppendFormat(
							"SELECT {0} AS [Idx], (SELECT COUNT([{1}].[{2}]) FROM [{1}] WHERE [{1}].[{2}] LIKE {3} ESCAPE @escapeChar AND [{1}].[{4}] = 1 + {5}) AS [ChildCount]",
							scalarIdx, t, colDoc, pPath, colDepth, pDepth);
						parms.Add(new SqlParameter(pPath, BuildSubFolderChildLikePattern(pair.Key)));
						parms.Add(new SqlParameter(pDepth, pair.Value.ToString()));
					}

					if (scalarIndexToFolder.Count == 0)
					{
						continue;
					}

					using (SqlConnection cn = new SqlConnection(EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString))
					{
						cn.Open();
						SqlCommand cmd = cn.CreateCommand();
						cmd.CommandText = sbUnion.ToString();
						cmd.Parameters.AddRange(parms.ToArray());
						using (SqlDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								int scalarIdx = Convert.ToInt32(reader[0]);
								int childCount = Convert.ToInt32(reader[1]);
								if (scalarIdx >= 0 && scalarIdx < scalarIndexToFolder.Count)
								{
									result[folders[scalarIndexToFolder[scalarIdx]].Key] = childCount;
								}
							}
							reader.Close();
						}
						cn.Close();
					}
				}
			}
			catch
			{
				// leave entries 0 if batch cannot run
			}

			return result;
		}

		/// <summary>
		/// Turns a requested path into the stored form: null becomes empty, whitespace is trimmed,
		/// and a backslash is appended unless the path is empty or already ends with one; "  C:\a "
		/// becomes "C:\a\". Forward slashes are left as they are.
		/// </summary>
		private static string NormalizeFolderPathForMatch(string docFolder)
		{
			string s = docFolder ?? string.Empty;
			s = s.Trim();
			if (s.Length > 0 && !s.EndsWith("\\"))
			{
				s += "\\";
			}
			return s;
		}

		/// <summary>
		/// For each folder path, returns <see cref="DocumentFolder.FolderDepth"/> from SQL
		/// (<c>SELECT DocFolder, FolderDepth ... WHERE DocFolder IN (...)</c>).
		/// Paths are trimmed and a trailing backslash is added if needed to match DB storage.
		/// Missing rows default to depth <c>0</c>. Does not use LIKE patterns or child-count tricks.
		/// </summary>
		public static Dictionary<string, int> GetFolderDepthsByPaths(IEnumerable<string> paths)
		{
			// Keys are the caller's original strings, not the normalized ones, and each key starts
			// at 0.
			var result = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
			if (paths == null)
			{
				return result;
			}

			var requestedOrder = new List<string>();
			foreach (var raw in paths)
			{
				// Null entries and repeats that differ only in case are skipped, keeping the first
				// spelling seen.
				if (raw == null || result.ContainsKey(raw))
				{
					continue;
				}
				result[raw] = 0;
				requestedOrder.Add(raw);
			}

			if (requestedOrder.Count == 0)
			{
				return result;
			}

			// Requested original string -> normalized DB key
			var normalizedToOriginal = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			var uniqueNormalized = new List<string>();
			var seenNorm = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
			foreach (var original in requestedOrder)
			{
				var norm = NormalizeFolderPathForMatch(original);
				if (!normalizedToOriginal.ContainsKey(original))
				{
					normalizedToOriginal[original] = norm;
				}
				// A path that normalizes to empty keeps depth 0 and is not sent to the database.
				if (norm.Length == 0)
				{
					continue;
				}
				if (seenNorm.Add(norm))
				{
					uniqueNormalized.Add(norm);
				}
			}

			if (uniqueNormalized.Count == 0)
			{
				return result;
			}

			var dbDepthByNorm = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
			try
			{
				DocumentFolder df = new DocumentFolder();
				string t = df.es.Source;
				string colDoc = DocumentFolderMetadata.ColumnNames.DocFolder;
				string colDepth = DocumentFolderMetadata.ColumnNames.FolderDepth;

				// Chunks of up to 400 IN parameters, with names restarting at @p0 in each chunk.
				for (int offset = 0; offset < uniqueNormalized.Count; offset += DocumentFolderCollection.HasChildrenBatchSize)
				{
					int end = Math.Min(offset + DocumentFolderCollection.HasChildrenBatchSize, uniqueNormalized.Count);
					var parms = new List<SqlParameter>(end - offset);
					var inNames = new List<string>(end - offset);
					for (int i = offset; i < end; i++)
					{
						string p = "@p" + (i - offset);
						inNames.Add(p);
						parms.Add(new SqlParameter(p, uniqueNormalized[i]));
					}

					string sql = string.Format(
						"SELECT [{0}].[{1}], [{0}].[{2}] FROM [{0}] WHERE [{0}].[{1}] IN ({3})",
						t, colDoc, colDepth, string.Join(",", inNames));

					using (SqlConnection cn = new SqlConnection(EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString))
					{
						cn.Open();
						SqlCommand cmd = cn.CreateCommand();
						cmd.CommandText = sql;
						cmd.Parameters.AddRange(parms.ToArray());
						using (SqlDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								if (reader.IsDBNull(0))
								{
									continue;
								}
								string doc = reader.GetString(0);
								int depth = reader.IsDBNull(1) ? 0 : Convert.ToInt32(reader[1]);
								// Rows are stored under the DocFolder text read back, and the
								// lookup below compares it ignoring case.
								dbDepthByNorm[doc] = depth;
							}
							reader.Close();
						}
						cn.Close();
					}
				}
			}
			catch
			{
				// Any failure returns all zeros, including values from chunks that had already
				// succeeded, because merging happens only after every chunk has run.
				return result;
			}

			// Copies depths back to the original keys; a path with no stored row keeps 0.
			foreach (var orig in requestedOrder)
			{
				string norm = normalizedToOriginal[orig];
				if (dbDepthByNorm.TryGetValue(norm, out var d))
				{
					result[orig] = d;
				}
			}

			return result;
		}

		/// <summary>
		/// Renames a folder on disk and rewrites the stored path of the folder and every
		/// descendant, then queues catalog commands for the documents under the old path. Both
		/// paths are trimmed and given a trailing backslash before use.
		/// </summary>
		public static void RenameFolder(string oldPath, string newPath, Guid? catalogId = null)
		{
			string oldFolder = oldPath.Trim();
			if (!oldFolder.EndsWith("\\", StringComparison.InvariantCulture))
			{
				oldFolder = $"{oldFolder}\\";
			}
			string newFolder = newPath.Trim();
			if (!newFolder.EndsWith("\\", StringComparison.InvariantCulture))
			{
				newFolder = $"{newFolder}\\";
			}
			
			DocumentFolder df = new DocumentFolder();
			int oldLen = oldFolder.Length;

			// LIKE pattern for rows under the old path, using '|' as the escape character.
			StringBuilder oldPathLike = new StringBuilder();
			oldPathLike.Append(oldFolder);
			oldPathLike.Replace("%", "|%");
			oldPathLike.Replace("_", "|_");
			oldPathLike.Replace("[", "|[");
			oldPathLike.Replace("]", "|]");
			oldPathLike.Replace("^", "|^");
			oldPathLike.Append("%");

			StringBuilder querySql = new StringBuilder();
			querySql.AppendFormat("UPDATE [{0}]", df.es.Source);
			// New prefix plus everything after the old prefix: with old "C:\a\" (length 5) and new
			// "C:\b\", the row "C:\a\x\" (length 7) becomes "C:\b\" + "x\" = "C:\b\x\".
			querySql.AppendFormat(" SET [{0}] = @newPath", DocumentFolderMetadata.ColumnNames.DocFolder);
			querySql.AppendFormat(" + Right([{0}].[{1}], Len([{0}].[{1}]) - @oldPathLen)", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
			querySql.AppendFormat(" WHERE ([{0}].[{1}] LIKE @oldPathLike ESCAPE @escapeChar", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
			// Also requires the character at position oldPathLen, the old prefix's trailing
			// backslash in 1-based SUBSTRING counting, to be a backslash.
			querySql.AppendFormat(" AND Substring([{0}].[{1}], @oldPathLen, 1) = @dirChar)", df.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);

			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			parms.Add("escapeChar", '|');
			parms.Add("newPath", newFolder);
			parms.Add("oldPathLike", oldPathLike.ToString());
			parms.Add("oldPathLen", oldLen);
			parms.Add("dirChar", "\\");
			// Disk work runs before the database update: an existing empty target is deleted and
			// replaced by the move, a non-empty target throws before any row changes, and a
			// missing old folder leads to creating the new one.
			if (Directory.Exists(newFolder))
			{
				if (Directory.GetFileSystemEntries(newFolder).LongLength < 1)
				{
					Directory.Delete(newFolder);
				}
				else
				{
					throw new System.ApplicationException(LocalizedResources.SR_DocumentFolderCollection_RenameFolder_FolderExistsAndHasFoldersOrFiles);
				}
				// The move is skipped when the two paths differ only in letter case.
				if (oldFolder.ToLowerInvariant() != newFolder.ToLowerInvariant())
				{
					Directory.Move(oldFolder, newFolder);
				}
			}
			else
			{
				if (Directory.Exists(oldFolder))
				{
					Directory.Move(oldFolder, newFolder);
				}
				else
				{
					Directory.CreateDirectory(newFolder);
				}
			}
			List<string> documentPaths = new List<string>();
			using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
			{
				// Document paths under the old folder are read before the UPDATE, inside the same
				// scope, so they still refer to the old location.
				documentPaths = DocumentPathCollection.GetDocumentPathsInFolderRecursive(oldFolder, true);

				DocumentFolderCollection coll = new DocumentFolderCollection();
				coll.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, querySql.ToString(), parms);
				scope.Complete();
			}
			try {
				//update the live catalogs that contain files that where just removed.
				if(catalogId != null){
					ServiceCommand removedCmd = new ServiceCommand();
					removedCmd.SetCatalogCommandRemoveListedAtomic(catalogId.Value, documentPaths);
					removedCmd.Save();

					ServiceCommand updatedCmd = new ServiceCommand();
					updatedCmd.SetCatalogCommandUpdateModifiedAtomic(catalogId.Value);
					updatedCmd.Save();
				}else{
					CatalogCollection catalogs = new CatalogCollection();
					catalogs.Query.Select(catalogs.Query.Id, catalogs.Query.Name);
					if (catalogs.Query.Load()) {
						Catalog catalog = catalogs[0];
						ServiceCommand removedCmd = new ServiceCommand();
						removedCmd.SetCatalogCommandRemoveListedAtomic(catalog.Id.Value, documentPaths);
						removedCmd.Save();

						foreach (Catalog cat in catalogs) {
							ServiceCommand updatedCmd = new ServiceCommand();
							updatedCmd.SetCatalogCommandUpdateModifiedAtomic(cat.Id.Value);
							updatedCmd.Save();
						}
					}
				}
			} catch {
			}
		}

		#region tree

		/// <summary>
		/// Moves every entity out of the collection into the tree, leaving Count at 0. A parent
		/// must already be in the tree when its child arrives, which ascending DocFolder order
		/// ensures because a parent's path is a prefix of its children's; any node whose parent is
		/// not found hangs off the root.
		/// </summary>
		public void LoadEntitiesIntoTree()
		{
			// The root wraps a new, unsaved DocumentFolder and is registered in the path map like
			// any other node.
			_tree = new Tree(new TreeNode(new DocumentFolder()));

			while (this.Count > 0)
			{
				// detach the entity
				DocumentFolder entity = DetachEntity(this[0]);

				// attach it to appropriate tree
				string parentPath = FilePath.GetDirectory(entity.DocFolder.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)) ?? entity.DocFolder;
				// Parent paths are normalized to end in exactly one backslash, the form the path
				// map lookup expects.
				parentPath = parentPath.Trim().TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar).Trim() + @"\";  // convert to standard path to avoid typos
				TreeNode parentNode = _tree.FindNode(parentPath);
				if (parentNode == null)
				{
					parentNode = _tree.Root; // should never happen
				}
				TreeNode node = new TreeNode(entity);
				parentNode.AddNode(node);
			}
		}

		/// <summary>
		/// Returns the names of the direct children of parent, as produced by
		/// PathUtility.GetLastFolderOrFile. The selection is lazy and runs only when enumerated.
		/// </summary>
		public IEnumerable<string> GetSubFoldersFromTree(string parent)
		{
			if (_tree == null)
				LoadEntitiesIntoTree();

			return from fe in GetSubFolderEntitiesFromTree(parent, false)
						 select PathUtility.GetLastFolderOrFile(fe.DocFolder, fe.DocFolder);
		}

		/// <summary>
		/// Iterator: even the lazy tree build runs only when enumeration starts. An unknown parent
		/// yields nothing. With recursive set, each child's descendants come before the child
		/// itself.
		/// </summary>
		public IEnumerable<DocumentFolder> GetSubFolderEntitiesFromTree(string parent, bool recursive)
		{
			if (_tree == null)
				LoadEntitiesIntoTree();
			
			TreeNode parentNode = _tree.FindNode(parent);
			
			if (parentNode == null) yield break;
			
			var enumerator = recursive ? parentNode.GetRecursiveChildrenEnumerator() : parentNode.Get1stLevelChildrenEnumerator();

			while (enumerator.MoveNext())
			{
				yield return (enumerator.Current as TreeNode).DocumentFolder;
			}
		}

		/// <summary>
		/// Returns the entity at folder, or null if the tree has no such path; a missing trailing
		/// backslash is added by FindNode.
		/// </summary>
		public DocumentFolder GetFolderEntityFromTree(string folder)
		{
			if (_tree == null)
				LoadEntitiesIntoTree();

			TreeNode node = _tree.FindNode(folder);

			if(node != null) return node.DocumentFolder;

			return null;
		}

		/// <summary>
		/// Returns the parent node's entity. A top-level folder, or one attached to the root
		/// because its parent was missing, yields the root's blank entity and not null; only the
		/// root itself and unknown paths give null.
		/// </summary>
		public DocumentFolder GetParentFromTree(string folder)
		{
			if (_tree == null)
				LoadEntitiesIntoTree();

			TreeNode parent = null; 
			TreeNode node = _tree.FindNode(folder);

			if (node != null) parent = node.Parent;

			if (parent != null) return parent.DocumentFolder;

			return null;
		}

		/// <summary>
		/// Returns a dictionary of folder ID to 'has documents' flag, for every
		/// folder entity currently loaded in this collection.
		/// Uses a single DISTINCT query rather than one per folder.
		/// </summary>
		public Dictionary<Guid, bool> GetHasDocumentsForAllLoadedFolders()
		{
			// Reads the Ids of the entities still in the collection, so after LoadEntitiesIntoTree
			// the result is empty; every entity needs an Id, and duplicate Ids make ToDictionary
			// throw.
			var ids = this.Select(x => x.Id.Value).ToList();
			var result = ids.ToDictionary(x => x, x => false);

			if (ids.Count == 0)
			{
				return result;
			}

			string sourceTable = new DocumentVersionFile().es.Source;
			// Up to 1000 IN parameters per query, with names restarting at @folderId0 in each
			// chunk.
			const int chunkSize = 1000;

			for (int offset = 0; offset < ids.Count; offset += chunkSize)
			{
				var chunk = ids.Skip(offset).Take(chunkSize).ToList();
				var pNames = new string[chunk.Count];
				for (int i = 0; i < chunk.Count; i++)
				{
					pNames[i] = "@folderId" + i;
				}

				StringBuilder sqlText = new StringBuilder(1024);
				sqlText.AppendFormat("SELECT DISTINCT [{0}].[{1}]", sourceTable, DocumentVersionFileMetadata.ColumnNames.DocumentFolderId);
				sqlText.AppendFormat("  FROM [{0}]", sourceTable);
				sqlText.AppendFormat(" WHERE [{0}].[{1}] IN ({2})", sourceTable, DocumentVersionFileMetadata.ColumnNames.DocumentFolderId, string.Join(",", pNames));

				using (var cmd = new System.Data.SqlClient.SqlCommand(sqlText.ToString()))
				{
					for (int i = 0; i < chunk.Count; i++)
					{
						cmd.Parameters.AddWithValue(pNames[i], chunk[i]);
					}
					// Enlisting gives the command the connection and transaction of any ambient
					// EntitySpaces scope; DeEnlist in finally releases it even if reading fails.
					EntitySpaces.Interfaces.esTransactionScope.Enlist(cmd, EntitySpaces.Interfaces.esConfigSettings.DefaultConnection.ConnectionString,
						() => new System.Data.SqlClient.SqlConnection());
					try
					{
						using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
						{
							while (rdr.Read())
							{
								// Each folder Id returned has at least one file row; all other Ids
								// keep false.
								result[(Guid)rdr[0]] = true;
							}
						}
					}
					finally
					{
						EntitySpaces.Interfaces.esTransactionScope.DeEnlist(cmd);
					}
				}
			}

			return result;
		}

		#region inner classes

		/// <summary>
		/// Path index for the tree: every node added is registered by its DocFolder, ignoring case,
		/// and also becomes the Last node and raises Count.
		/// </summary>
		private class Tree
		{
			TreeNode _root;
			TreeNode _last;
			int _count;
			Dictionary<string, TreeNode> _folderToTreeNodeMap = new Dictionary<string, TreeNode>(StringComparer.InvariantCultureIgnoreCase);

			public Tree(TreeNode root)
			{
				_root = root;
				this.NodeAdded(root);
			}

			public int Count { get { return _count; } }
			public TreeNode Root { get { return _root; } }
			public TreeNode Last { get { return _last; } }

			internal void NodeAdded(TreeNode node)
			{
				// Dictionary.Add throws on a path already present, so two entities whose paths
				// differ only in case cannot both enter the tree.
				_folderToTreeNodeMap.Add(node.DocumentFolder.DocFolder, node);
				_last = node;
				_count++;
				// Gives the node the back reference that AddNode later uses to register that
				// node's own children.
				node._tree = this;
			}

			/// <summary>
			/// Appends a backslash to a non-empty path before the lookup, so "C:\a" and "C:\a\"
			/// find the same node; a null path reaches TryGetValue, which throws
			/// ArgumentNullException.
			/// </summary>
			public TreeNode FindNode(string folderPath)
			{
				if(!string.IsNullOrEmpty(folderPath) && !folderPath.EndsWith(@"\", StringComparison.InvariantCulture))
					folderPath = folderPath + @"\";
				TreeNode node;

				if (_folderToTreeNodeMap.TryGetValue(folderPath, out node))
				{
					return node;
				}
				return null;
			}
		}

		/// <summary>
		/// A node holds its entity, its parent, its ordered children, and the document type and
		/// hide flag it ends up with after inheritance is applied.
		/// </summary>
		private class TreeNode
		{
			internal Tree _tree;
			TreeNode _parent;
			LinkedList<TreeNode> _children = new LinkedList<TreeNode>();
			DocumentFolder _documentFolder;
			Guid? _effictiveDocTypeId;
			bool _effictiveHideIfNoViewPermission;

			public TreeNode(DocumentFolder df)
			{
				_documentFolder = df;
			}

			public TreeNode Parent { get { return _parent; } }
			public DocumentFolder DocumentFolder { get { return _documentFolder; } }
			public Guid? EffictiveDocTypeId
			{
				get { return _effictiveDocTypeId; }
			}
			public bool EffictiveHideIfNoViewPermission
			{
				get { return _effictiveHideIfNoViewPermission; }
			}

			/// <summary>
			/// Post-order walk: each child's whole subtree is yielded before the child itself.
			/// </summary>
			public IEnumerator GetRecursiveChildrenEnumerator()
			{
				foreach (TreeNode node in _children)
				{
					IEnumerator enumerator = node.GetRecursiveChildrenEnumerator();
					while (enumerator.MoveNext())
					{
						yield return enumerator.Current;
					}
					yield return node;
				}
			}

			public IEnumerator Get1stLevelChildrenEnumerator()
			{
				foreach (TreeNode node in _children)
				{
					yield return node;
				}
			}

			/// <summary>
			/// Links the node under this one, sets its inherited settings, then registers it in the
			/// tree's path map. This node must already belong to a tree, or the last step fails.
			/// </summary>
			public void AddNode(TreeNode node)
			{
				node._parent = this;
				_children.AddLast(node);
				// Inherit and HideIfNoViewPermission must have values, since .Value throws on
				// null; an inheriting node copies the parent's own stored fields, not the parent's
				// inherited values.
				if (node.DocumentFolder.Inherit.Value)
				{
					node._effictiveDocTypeId = this.DocumentFolder.DocTypeId;
					node._effictiveHideIfNoViewPermission = this.DocumentFolder.HideIfNoViewPermission.Value;
				}
				else
				{
					node._effictiveDocTypeId = node.DocumentFolder.DocTypeId;
					node._effictiveHideIfNoViewPermission = node.DocumentFolder.HideIfNoViewPermission.Value;
				}
				_tree.NodeAdded(node);
			}
		}
		#endregion

		#endregion

		#region Convert to List
		/// <summary>
		/// Copies the entity references into a new list; later changes to the collection do not
		/// affect the list.
		/// </summary>
		public static implicit operator List<DocumentFolder> (DocumentFolderCollection coll)
		{
			List<DocumentFolder> list = new List<DocumentFolder>();

			foreach (DocumentFolder emp  in coll)
				list.Add(emp);

			return list;
		}
		#endregion

		#region Protected Methods

		protected override IMetadata Meta
		{
			get { return DocumentFolderMetadata.Meta(); }
		}

		/// <summary>
		/// Creates and initializes the query on first use and then returns that same instance, as
		/// the Query property does.
		/// </summary>
		protected override EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocumentFolderQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentFolder(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new DocumentFolder();
		}

		#endregion
		
		#region Query Logic

		/// <summary>
		/// Gets the current query for the collection.  If it does not exist, one is created.
		/// </summary>
		/// <value>Returns the current query object for the collection.</value>
		[System.ComponentModel.Browsable(false)]
		public DocumentFolderQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentFolderQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Resets the current query, ejecting the old one
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the stored query with the one given, initializes it for this collection, and
		/// loads through it.
		/// </summary>
		public bool Load(DocumentFolderQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		/// <summary>
		/// Adds a new item to the collection. 
		/// </summary>
		/// <returns>Returns the newly created esDocumentFolder instance.</returns>
		public new DocumentFolder AddNew()
		{
			// The base method creates the entity through CreateEntity and adds it to the
			// collection; the cast yields a DocumentFolder.
			DocumentFolder entity = base.AddNewEntity() as DocumentFolder;		
			
			return entity;	
		}
		
		#endregion

		#region IEnumerable<esDocumentFolder> Members

		/// <summary>
		/// Wraps the non-generic enumerator; any item that is not a DocumentFolder comes out as
		/// null.
		/// </summary>
		IEnumerator<DocumentFolder> IEnumerable<DocumentFolder>.GetEnumerator()
		{
			IEnumerable iterator = (IEnumerable)this;
			
			IEnumerator enumerator = iterator.GetEnumerator();
			while (enumerator.MoveNext())
				yield return enumerator.Current as DocumentFolder;
		}

		#endregion

		#region Find By Primary Key

		/// <summary>
		/// Useful if you're doing a lot of Add/Save operations on esDocumentFolder instances in a collection because it saves
		/// lots of trips to the database.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public DocumentFolder FindByPrimaryKey(System.Guid id)
		{
			// Returns null when the base lookup finds nothing or finds an entity that is not a
			// DocumentFolder.
			return base.FindByPrimaryKey(id) as DocumentFolder;
		}
		#endregion
	}
}
