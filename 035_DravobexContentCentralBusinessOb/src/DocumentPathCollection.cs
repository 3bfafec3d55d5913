/*
 * Loads sets of document path rows, either through the shared dynamic query or through SQL text
 * built by hand against the path source read WITH (NOEXPAND), and answers folder-level questions
 * about those rows. The folder methods share one technique: trim the folder, make it end in a
 * backslash, escape the LIKE wildcards with '|', and match every path that begins with that
 * prefix, so nested sub-folders are included. GetDocumentPathsInFolderRecursive can also flag the
 * matching documents for reindexing. AreFileCreatorsInFoldersRecursive answers many folders at
 * once through batched UNION ALL queries on a direct SqlConnection. A lazily created query field
 * is shared by GetDynamicQuery, Query, QueryReset and Load, and the entity factory overrides
 * create DocumentPath items.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Adds a generic IEnumerable&lt;DocumentPath&gt; on top of the base collection's non-generic
	/// enumeration, so callers can use foreach with typed items.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("DocumentPathCollection")]
	public class DocumentPathCollection : esDocumentPathCollection, System.Collections.Generic.IEnumerable<DocumentPath>
	{
		#region Custom Methods

		/// <summary>
		/// Loads document paths for the supplied <paramref name="documentIds"/>.
		/// </summary>
		/// <param name="documentIds"></param>
		/// <returns></returns>
		public bool LoadByDocumentIds(List<Guid> documentIds)
		{
			// A null or empty list loads nothing and still reports success, and the collection is
			// left unchanged.
			if (null == documentIds || documentIds.Count == 0)
			{
				return true;
			}
         // Prepare the query
         DocumentPathQuery q = Query;
         // With Or as the default conjunction, each Where below is OR-ed: ids a and b give
         // DocumentId = a OR DocumentId = b. Query is the collection's lazily created query, so
         // repeated calls work on the same instance until QueryReset.
         q.es.DefaultConjunction = esConjunction.Or;
         foreach (Guid documentId in documentIds)
         {
            // Adds one equality condition per id; a duplicate id only repeats a condition.
            q.Where(q.DocumentId == documentId);
         }
			return q.Load();
		}
		
		/// <summary>
		/// Loads document paths for the supplied <paramref name="documentVersionIds"/>.
		/// </summary>
		/// <param name="documentVersionIds"></param>
		/// <returns></returns>
		public static DocumentPathCollection LoadByDocumentVersionIdsBatch(List<Guid> documentVersionIds)
        {
            // The collection is created first, so input that is null or empty returns it empty
            // without any database call.
            var collection = new DocumentPathCollection();

            if (documentVersionIds == null || documentVersionIds.Count == 0)
                return collection;

            // A throwaway DocumentPath is created only to supply the table or view name
            // (es.Source) for the SQL built by hand.
            string sqlTableName = new DocumentPath().es.Source;

            // Prepare parameters
            var sb = new StringBuilder();
            // Builds a single IN list with one named parameter per id: three ids give IN
            // (@p0,@p1,@p2), with p0 to p2 bound to the Guids in list order.
            sb.AppendFormat("SELECT * FROM [{0}] WITH (NOEXPAND) WHERE [{1}] IN (",
                            sqlTableName,
                            DocumentPathMetadata.ColumnNames.DocumentVersionId);

            EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
            
            // All ids go into one statement, so the parameter count equals the list length.
            for (int i = 0; i < documentVersionIds.Count; i++)
            {
                if (i > 0) sb.Append(",");
                sb.AppendFormat("@p{0}", i);
                esParams.Add("p" + i, documentVersionIds[i]);
            }
            sb.Append(")");

            // The Load return value is ignored; the caller gets only the collection, which is
            // empty when no row matched.
            collection.Load(EntitySpaces.Interfaces.esQueryType.Text, sb.ToString(), esParams);

			return collection;
        }
		
		/// <summary>
		/// Gets the paths of all documents in documents nested within the
		/// specified <paramref name="folderPath"/>.
		/// </summary>
		/// <param name="folderPath"></param>
		/// <returns></returns>
		public static List<string> GetDocumentPathsInFolderRecursive(string folderPath,
																	 bool setRequiresIndexingFlag)
		{
         // The list is created before the try, so every exit returns a list, including exits
         // through a caught exception.
         List<string> result = new List<string>();

			try
			{
            DocumentPath docPath = new DocumentPath();

            // LIKE Search string must have a trailing directory separator
				string dirPath = folderPath.Trim();
            // Trim removes surrounding whitespace, and a missing trailing backslash is added.
            // "C:\Docs" becomes "C:\Docs\", so the prefix no longer also matches siblings such as
            // "C:\Docs2\". A null folderPath throws at Trim and falls to the outer catch.
            if (!dirPath.EndsWith("\\"))
            {
					dirPath += "\\";
				}
            // pathLen is the 1-based position of the final backslash in the prefix; for "C:\Docs\"
            // it is 8, and the Substring test below uses it.
            int pathLen = dirPath.Length;

            // Modify directory path to use escape char '|'
            StringBuilder pathLike = new StringBuilder();
            pathLike.Append(dirPath);
            // Each LIKE metacharacter is prefixed with '|', the escape character bound below.
            // "C:\My_Docs\" becomes "C:\My|_Docs\", so the underscore matches only itself and not
            // any single character.
            pathLike.Replace("%", "|%");
            pathLike.Replace("_", "|_");
            pathLike.Replace("[", "|[");
            pathLike.Replace("]", "|]");
            pathLike.Replace("^", "|^");
            // The trailing % matches everything below the folder at any depth: "C:\Docs\%" matches
            // "C:\Docs\a.txt" and also "C:\Docs\Sub\b.txt".
            pathLike.Append("%");

            var sb = new StringBuilder();
            // Only DocPath and DocumentId are selected.
            sb.AppendFormat("SELECT [{0}].[{1}], [{2}].[{3}]",
                            docPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath,
                            docPath.es.Source, DocumentPathMetadata.ColumnNames.DocumentId);
            sb.AppendFormat(" FROM [{0}] WITH (NOEXPAND)",
                            docPath.es.Source);
            sb.AppendFormat(" WHERE ([{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar",
                            docPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath);
            // Alongside the LIKE, SQL's 1-based Substring requires the character at pathLen to be
            // a backslash, which is the separator that ends the folder prefix.
            sb.AppendFormat("   AND Substring([{0}].[{1}], @pathLen, 1) = @dirChar)",
                            docPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath);

            esParameters esParams = new esParameters();
            // escapeChar must be the same character used above when escaping pathLike.
            esParams.Add("escapeChar", '|');
            esParams.Add("pathLike", pathLike.ToString());
            esParams.Add("pathLen", pathLen);
            esParams.Add("dirChar", "\\");

            DocumentPathCollection docPaths = new DocumentPathCollection();
            docPaths.Load(esQueryType.Text, sb.ToString(), esParams);

            // Only the DocPath strings are returned; the loaded DocumentId values are not passed
            // back.
            foreach (DocumentPath doc in docPaths)
            {
               result.Add(doc.DocPath);
            }

            // Mark documents for indexing - all those contained in the path.
            if (setRequiresIndexingFlag)
            {
               // The indexing update has its own try, so a failure there is swallowed without
               // losing the paths already collected in result.
               try
               {
                  // These four entities are created only so their es.Source names can be read for
                  // the UPDATE.
                  Document doc = new Document();
                  DocumentVersion docVersion = new DocumentVersion();
                  DocumentVersionFile docVersionFile = new DocumentVersionFile();
                  DocumentFolder docFolder = new DocumentFolder();
                  sb = new StringBuilder();
                  // An UPDATE ... FROM with inner joins sets RequiresIndexing = 1 on each document
                  // that has a version with a file whose folder lies under the prefix. Unlike the
                  // SELECT above, this matches the folder row's DocFolder column, not DocPath.
                  sb.AppendFormat("UPDATE [{0}]", doc.es.Source);
                  sb.AppendFormat(" SET [{0}].[{1}] = 1",
                                  doc.es.Source, DocumentMetadata.ColumnNames.RequiresIndexing);
                  sb.AppendFormat(" FROM [{0}]", doc.es.Source);
                  sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                  docVersion.es.Source,
                                  doc.es.Source, DocumentMetadata.ColumnNames.Id,
                                  docVersion.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId);
                  sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                  docVersionFile.es.Source,
                                  docVersion.es.Source, DocumentVersionMetadata.ColumnNames.Id,
                                  docVersionFile.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
                  sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                  docFolder.es.Source,
                                  docVersionFile.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentFolderId,
                                  docFolder.es.Source, DocumentFolderMetadata.ColumnNames.Id);
                  sb.AppendFormat(" WHERE ([{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar",
                                  docFolder.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);
                  sb.AppendFormat("   AND Substring([{0}].[{1}], @pathLen, 1) = @dirChar)",
                                  docFolder.es.Source, DocumentFolderMetadata.ColumnNames.DocFolder);

                  // Fresh parameters with the same values as the SELECT; pathLike and pathLen are
                  // reused from above.
                  esParams = new esParameters();
                  esParams.Add("escapeChar", '|');
                  esParams.Add("pathLike", pathLike.ToString());
                  esParams.Add("pathLen", pathLen);
                  esParams.Add("dirChar", "\\");

                  docPaths = new DocumentPathCollection();
                  // A new collection serves only to run ExecuteNonQuery; it receives no rows.
                  docPaths.ExecuteNonQuery(esQueryType.Text, sb.ToString(), esParams);
               }
               catch
               {
               }
            }
			}
			catch
			{
			}

			// If the outer block throws, this returns whatever was collected so far, which is
			// empty when the failure came before or during the load.
			return result;
		}
		
		/// <summary>
		/// Determines if the file creator exists for documents contained in the
        /// folder at the supplied <paramref name="folderPath"/> or any sub folders.
		/// </summary>
		/// <param name="folderPath"></param>
		/// <param name="createdByUserID"></param>
		/// <returns></returns>
		public static bool IsFileCreatorInDocumentsRecursive(string folderPath, Guid createdByUserID)
		{
			// Stays false unless a matching row is loaded, so an exception and a null folderPath
			// both report false.
			bool result = false;

			try
			{
				DocumentPath docPath = new DocumentPath();
				Document doc = new Document();

				// LIKE Search string must have a trailing directory separator
				string dirPath = folderPath.Trim();
                // Normalises and escapes the folder exactly as GetDocumentPathsInFolderRecursive
                // does, so both methods match the same set of paths.
                if (!dirPath.EndsWith("\\"))
                {
					dirPath += "\\";
				}
                int pathLen = dirPath.Length;
            
                // Modify directory path to use escape char '|'
                StringBuilder pathLike = new StringBuilder();
                pathLike.Append(dirPath);
                pathLike.Replace("%", "|%");
                pathLike.Replace("_", "|_");
                pathLike.Replace("[", "|[");
                pathLike.Replace("]", "|]");
                pathLike.Replace("^", "|^");
                pathLike.Append("%");				
				
                var sb = new StringBuilder();
                // TOP 1 stops at the first match, because only existence is needed.
                sb.AppendFormat("SELECT TOP 1 [{0}].[{1}], [{2}].[{3}]",
                                docPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath,
                                docPath.es.Source, DocumentPathMetadata.ColumnNames.DocumentId);
                sb.AppendFormat(" FROM [{0}] WITH (NOEXPAND)",
                                docPath.es.Source);
                // Joins the path source to Document on DocumentId so that the creator column can
                // be filtered.
                sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                                doc.es.Source,
                                docPath.es.Source, DocumentPathMetadata.ColumnNames.DocumentId,
                                DocumentMetadata.ColumnNames.Id);
                sb.AppendFormat(" WHERE ([{0}].[{1}] LIKE @pathLike ESCAPE @escapeChar",
                                docPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath);
                sb.AppendFormat("   AND Substring([{0}].[{1}], @pathLen, 1) = @dirChar)",
                                docPath.es.Source, DocumentPathMetadata.ColumnNames.DocPath);
                sb.AppendFormat("   AND [{0}] = @creator",
                                DocumentMetadata.ColumnNames.CreatedByUserId);

                esParameters esParams = new esParameters();
                esParams.Add("escapeChar", '|');
                esParams.Add("pathLike", pathLike.ToString());
                esParams.Add("pathLen", pathLen);
                esParams.Add("dirChar", "\\");
                // The creator Guid is bound as its string form.
                esParams.Add("creator", createdByUserID.ToString());

                DocumentPathCollection docPaths = new DocumentPathCollection();
                docPaths.Load(esQueryType.Text, sb.ToString(), esParams);

                // True when at least one document under the folder, at any depth, was created by
                // the given user.
                if (docPaths.Count > 0)
                {
                    result = true;
                }
			}
			catch (Exception)
			{
			}

			return result;
		}

        /// <summary>
        /// For each folder path, determines whether the file creator exists
        /// for documents contained in that folder or any sub-folders.
        /// </summary>
        /// <param name="folderPaths">
        /// Normal folder paths (no trailing directory character).
        /// </param>
        /// <param name="createdByUserID"></param>
        /// <returns>
        /// Case-insensitive dictionary keyed by the original folder path string
        /// from <paramref name="folderPaths"/>.
        /// </returns>
        public static Dictionary<string, bool> AreFileCreatorsInFoldersRecursive(IList<string> folderPaths, Guid createdByUserID)
        {
            // Keys are compared ignoring case under the invariant culture, so "C:\Docs" and
            // "c:\docs" share one entry. With such duplicates, the value from the last branch
            // processed wins.
            var result = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

            if (folderPaths == null || folderPaths.Count == 0)
            {
                return result;
            }

            // Each non-null path is first set to false, so a folder whose query fails or returns
            // no row still appears with false. Null entries never get a key.
            for (int i = 0; i < folderPaths.Count; i++)
            {
                string fp = folderPaths[i];
                if (fp != null)
                {
                    result[fp] = false;
                }
            }

            try
            {
                // These entities are created only so their es.Source names can be read.
                DocumentPath docPath = new DocumentPath();
                Document doc = new Document();

                // Max unique parameter symbols per batch: escape + dir + creator + N*(2)
                const int batchSize = 400;
                // Processes the list in chunks of 400 folders. Each chunk uses 3 shared parameters
                // plus 2 per folder, at most 803, which stays under SQL Server's limit of 2100
                // parameters per command.
                for (int chunkStart = 0; chunkStart < folderPaths.Count; chunkStart += batchSize)
                {
                    // chunkEnd is exclusive: 950 folders give the chunks [0,400), [400,800) and
                    // [800,950).
                    int chunkEnd = Math.Min(chunkStart + batchSize, folderPaths.Count);
                    // chunkIndices maps a branch number within this chunk to the original index in
                    // folderPaths.
                    var chunkIndices = new List<int>(chunkEnd - chunkStart);

                    // The capacity is only a size estimate of about 220 characters per branch.
                    var sb = new StringBuilder((chunkEnd - chunkStart) * 220);
                    var esParams = new List<SqlParameter>((chunkEnd - chunkStart) * 2 + 3);
                    // These shared parameters are bound once per command and referenced by every
                    // branch.
                    esParams.Add(new SqlParameter("@escapeChar", "|"));
                    esParams.Add(new SqlParameter("@dirChar", "\\"));
                    esParams.Add(new SqlParameter("@creator", createdByUserID.ToString()));

                    for (int fi = chunkStart; fi < chunkEnd; fi++)
                    {
                        string folderPath = folderPaths[fi];
                        // A null path adds no branch and no parameters, so branch numbers stay
                        // contiguous.
                        if (folderPath == null)
                        {
                            continue;
                        }

                        // branchIndex is the position among this chunk's non-null paths. For ["A",
                        // null, "B"], A is branch 0 (chunkIndices[0] = 0) and B is branch 1
                        // (chunkIndices[1] = 2).
                        int branchIndex = chunkIndices.Count;
                        chunkIndices.Add(fi);

                        // The parameter names carry the branch number, so each branch binds its
                        // own prefix and length.
                        string pathLikeName = "@pathLike" + branchIndex;
                        string pathLenName = "@pathLen" + branchIndex;

                        // Branches are combined with UNION ALL, giving one result row per folder.
                        if (branchIndex > 0)
                        {
                            sb.Append(" UNION ALL ");
                        }

                        // Each branch returns its Idx and a HasCreatorFile of 1 or 0 from an
                        // EXISTS test. The test uses the same prefix LIKE, separator Substring and
                        // creator filter as IsFileCreatorInDocumentsRecursive, with this branch's
                        // parameter names placed into the text as {6} and {7}.
                        sb.AppendFormat(
                            "SELECT {0} AS [Idx], CASE WHEN EXISTS (SELECT 1 FROM [{1}] WITH (NOEXPAND) INNER JOIN [{2}] ON [{1}].[{3}] = [{2}].[{4}] WHERE ([{1}].[{5}] LIKE {6} ESCAPE @escapeChar AND Substring([{1}].[{5}], {7}, 1) = @dirChar) AND [{8}] = @creator) THEN 1 ELSE 0 END AS [HasCreatorFile]",
                            branchIndex,
                            docPath.es.Source,
                            doc.es.Source,
                            DocumentPathMetadata.ColumnNames.DocumentId,
                            DocumentMetadata.ColumnNames.Id,
                            DocumentPathMetadata.ColumnNames.DocPath,
                            pathLikeName,
                            pathLenName,
                            DocumentMetadata.ColumnNames.CreatedByUserId);

                        // The SQL text for this branch is already appended; this computes its
                        // parameter values, normalising and escaping the path as the single-folder
                        // methods do.
                        string dirPath = folderPath.Trim();
                        if (!dirPath.EndsWith("\\"))
                        {
                            dirPath += "\\";
                        }
                        int pathLen = dirPath.Length;

                        StringBuilder pathLike = new StringBuilder();
                        pathLike.Append(dirPath);
                        pathLike.Replace("%", "|%");
                        pathLike.Replace("_", "|_");
                        pathLike.Replace("[", "|[");
                        pathLike.Replace("]", "|]");
                        pathLike.Replace("^", "|^");
                        pathLike.Append("%");

                        // Binds this branch's escaped pattern and separator position under its
                        // numbered names.
                        esParams.Add(new SqlParameter(pathLikeName, pathLike.ToString()));
                        esParams.Add(new SqlParameter(pathLenName, pathLen));
                    }

                    // A chunk made only of null entries produces no SQL and is skipped.
                    if (chunkIndices.Count == 0)
                    {
                        continue;
                    }

                    // Runs on a direct SqlConnection that uses the default EntitySpaces connection
                    // string, not through a collection. The using blocks dispose the connection
                    // and the reader even when an exception escapes.
                    using (SqlConnection conn = new SqlConnection(esConfigSettings.DefaultConnection.ConnectionString))
                    {
                        conn.Open();
                        SqlCommand cmd = conn.CreateCommand();
                        cmd.CommandText = sb.ToString();
                        cmd.Parameters.AddRange(esParams.ToArray());
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Column 0 is Idx and column 1 is HasCreatorFile; both are
                                // converted from the integer values the query produces.
                                int idx = Convert.ToInt32(reader[0]);
                                bool hasFile = Convert.ToInt32(reader[1]) != 0;
                                // Only an Idx within this chunk's branch list is mapped back.
                                // chunkIndices turns it into the original position, and the path
                                // at that position becomes the dictionary key.
                                if (idx >= 0 && idx < chunkIndices.Count)
                                {
                                    result[folderPaths[chunkIndices[idx]]] = hasFile;
                                }
                            }
                            reader.Close();
                        }
                        conn.Close();
                    }
                }
            }
            catch
            {
            }

            // If a chunk fails, its folders and all later ones keep false, while earlier chunks
            // keep their results.
            return result;
        }
        #endregion

		#region Object Construction

		public DocumentPathCollection()
		{

		}

        #endregion
		
		#region IEnumerable<DocumentPath> Members

		/// <summary>
		/// Copies the items into a new List&lt;DocumentPath&gt; by enumerating the collection;
		/// adding to or removing from one afterwards does not change the other.
		/// </summary>
		public static implicit operator List<DocumentPath>(DocumentPathCollection coll)
		{
			List<DocumentPath> list = new List<DocumentPath>();
			
			foreach (DocumentPath emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		#endregion
		#region IDynamicQuery Members

		override protected IMetadata Meta
		{
			get
			{
				// Metadata comes from DocumentPathMetadata, the same source the DocumentPath
				// entity uses.
				return DocumentPathMetadata.Meta();
			}
		}

		/// <summary>
		/// One lazily created query is shared by GetDynamicQuery, Query and Load until QueryReset
		/// clears it.
		/// </summary>
		DocumentPathQuery query = null;
		override protected esDynamicQuery GetDynamicQuery()
		{
			// InitQuery runs here only when this method creates the query; a query passed to Load
			// is initialised there instead.
			if (null == query)
			{
				query = new DocumentPathQuery();
				this.InitQuery(query);
			}
			return query;
		}
		#endregion

		#region esEntityCollection Overrides
	
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			// Rows loaded into the collection become DocumentPath entities, which lets the
			// as-casts in the typed enumerator and AddNew succeed.
			return new DocumentPath(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocumentPath();
		}

		#endregion

		public override bool LoadAll()
		{
			// Loads every row using the dynamic SQL access type.
			return base.LoadAll(esSqlAccessType.DynamicSQL);
		}
				
        [System.ComponentModel.Browsable(false)]
		public DocumentPathQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentPathQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}

		public void QueryReset()
		{
			// Dropping the query means the next Query or GetDynamicQuery access builds a fresh
			// one, without the earlier conditions.
			this.query = null;
		}

		public bool Load(DocumentPathQuery query)
		{
			// The supplied query replaces the shared field and is initialised for this collection.
			// Loading goes through Query, which now returns that same instance.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public DocumentPath AddNew()
		{
			// as returns null if the base returns anything other than a DocumentPath.
			DocumentPath entity = base.AddNewEntity() as DocumentPath;
			
			return entity;
		}

		#region IEnumerable<DocumentPath> Members

		IEnumerator<DocumentPath> IEnumerable<DocumentPath>.GetEnumerator()
		{
			// Wraps the non-generic enumerator and yields each item lazily. The items are cast
			// with as, so any item that is not a DocumentPath would appear as null.
			IEnumerable enumerable = this;
			IEnumerator iterator = enumerable.GetEnumerator();
				while (iterator.MoveNext())
			{
				yield return iterator.Current as DocumentPath;
			}
		}
		#endregion
	}
}
