/*
 * Two EntitySpaces business classes for document field rows. DocumentFieldCollection loads
 * DocumentField rows in several ways. It batches document ids into parameterised IN lists and can
 * keep only fields that belong to each document's current doc type. It also counts duplicate
 * values and, when saving, runs each member's selection hooks around the base save inside one
 * transaction scope. PostScanDocumentField wraps one row and keeps a lazily built
 * FieldSelectionOwnerState in step with FieldText and with the Value* header columns. That state
 * is notified before and after each save, either its own save or the collection's. It also lazily
 * loads its parent DocTypeField and PostScanDocument rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
  [Serializable()]
  [XmlType("DocumentFieldCollection")]
  public class DocumentFieldCollection : esDocumentFieldCollection, IEnumerable<DocumentField>
  {
    /// <summary>
    /// Shared by GetDynamicQuery, Query and Load(query). It is created on first use and kept until
    /// QueryReset or Load replaces it, so Where clauses added through Query build up across calls.
    /// </summary>
    private DocumentFieldQuery query;

    /// <summary>
    /// The order matters: every member's BeforeSelectionCollectionSave runs before the single base
    /// save, and every AfterSelectionCollectionSave runs after it. Complete is reached only if all
    /// three steps return without throwing.
    /// </summary>
    public override void Save(esSqlAccessType sqlAccessType)
    {
      using (DatabaseTransactionScope dbTransScope = new DatabaseTransactionScope())
      {
        foreach (DocumentField doc in this)
        {
          doc.BeforeSelectionCollectionSave();
        }

        base.Save(sqlAccessType);

        foreach (DocumentField doc in this)
        {
          doc.AfterSelectionCollectionSave();
        }

        dbTransScope.Complete();
      }
    }

    public static DocumentFieldCollection LoadByDocumentIdsBatch(List<Guid> documentIds)
    {
      var retVal = new DocumentFieldCollection();

      if (documentIds == null || documentIds.Count == 0)
        return retVal;

      // A throwaway entity is created only to read the table name (es.Source) for the SQL text.
      var source = new DocumentField().es.Source;

      var sb = new StringBuilder();
      sb.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", source, DocumentField.ColumnNames.DocumentId);
      var parms = new esParameters();
      for (var i = 0; i < documentIds.Count; i++)
      {
        if (i > 0) sb.Append(",");
        sb.AppendFormat("@p{0}", i);
        parms.Add("p" + i, documentIds[i]);
      }
      sb.Append(")");

      retVal.Load(esQueryType.SQL, sb.ToString(), parms);
      return retVal;
    }

    /// <summary>
    /// Overload with no timeout and a default token that can never be cancelled, so every batch
    /// goes through the ordinary Load path.
    /// </summary>
    public static Dictionary<Tuple<Guid, Guid>, DocumentField> LoadByDocumentIdsAndDocTypeFieldIds(IEnumerable<Guid> documentIds, IEnumerable<Guid> docTypeFieldIds, int batchSize = 1000)
    {
      return LoadByDocumentIdsAndDocTypeFieldIds(documentIds, docTypeFieldIds, batchSize, null, new System.Threading.CancellationToken());
    }

    /// <summary>
    /// Returns one DocumentField per (DocumentId, DocTypeFieldId) pair found. Both id lists are
    /// made distinct and cut into slices of batchSize, and one query runs for every pair of slices.
    /// For example, 2500 document ids and 1200 field ids with batchSize 1000 give 3 × 2 = 6
    /// queries. The token is checked once here; after that it is passed only to BoundedSqlQuery.
    /// </summary>
    public static Dictionary<Tuple<Guid, Guid>, DocumentField> LoadByDocumentIdsAndDocTypeFieldIds(
        IEnumerable<Guid> documentIds, IEnumerable<Guid> docTypeFieldIds,
        int batchSize, int? timeoutSeconds, System.Threading.CancellationToken cancellationToken)
    {
      // Each query holds up to batchSize document-id parameters plus up to batchSize field-id
      // parameters, so 1050 allows at most 2100 parameters per statement.
      if (batchSize < 1 || batchSize > 1050)
        throw new ArgumentOutOfRangeException("batchSize");

      cancellationToken.ThrowIfCancellationRequested();

      var retVal = new Dictionary<Tuple<Guid, Guid>, DocumentField>();

      // A null list on either side, or an empty one after Distinct, returns an empty dictionary
      // without querying.
      if (documentIds == null || docTypeFieldIds == null)
        return retVal;

      var uniqueDocIds = documentIds.Distinct().ToList();
      var uniqueDtfIds = docTypeFieldIds.Distinct().ToList();
      if (uniqueDocIds.Count == 0 || uniqueDtfIds.Count == 0)
        return retVal;

      var source = new DocumentField().es.Source;

      for (var docIdStart = 0; docIdStart < uniqueDocIds.Count; docIdStart += batchSize)
      {
        var curDocIds = uniqueDocIds.Skip(docIdStart).Take(batchSize).ToList();
        for (var dtfIdStart = 0; dtfIdStart < uniqueDtfIds.Count; dtfIdStart += batchSize)
        {
          var curDtfIds = uniqueDtfIds.Skip(dtfIdStart).Take(batchSize).ToList();

          var sb = new StringBuilder();
          var parms = new esParameters();

          sb.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", source, DocumentField.ColumnNames.DocumentId);
          for (var i = 0; i < curDocIds.Count; i++)
          {
            if (i > 0) sb.Append(",");
            sb.AppendFormat("@d{0}", i);
            parms.Add("d" + i, curDocIds[i]);
          }
          sb.AppendFormat(") AND [{0}] IN (", DocumentField.ColumnNames.DocTypeFieldId);
          for (var i = 0; i < curDtfIds.Count; i++)
          {
            if (i > 0) sb.Append(",");
            sb.AppendFormat("@f{0}", i);
            parms.Add("f" + i, curDtfIds[i]);
          }
          sb.Append(")");

          var dtfsBatch = new DocumentFieldCollection();
          // With a timeout, the rows come from BoundedSqlQuery and are handed to OnQueryLoaded.
          // Without one, the collection loads itself directly.
          if (timeoutSeconds.HasValue)
            dtfsBatch.OnQueryLoaded(BoundedSqlQuery.Load(sb.ToString(), parms, timeoutSeconds.Value, cancellationToken));
          else
            dtfsBatch.Load(esQueryType.SQL, sb.ToString(), parms);
          if (dtfsBatch.Count > 0)
          {
            foreach (var dtf in dtfsBatch)
            {
              // Rows missing either key part cannot form a dictionary key, so they are skipped.
              if (!dtf.DocumentId.HasValue)
                continue;

              if (!dtf.DocTypeFieldId.HasValue)
                continue;

              var key = Tuple.Create(dtf.DocumentId.Value, dtf.DocTypeFieldId.Value);
              // If the same pair appears more than once, only the first row read is kept.
              if (!retVal.ContainsKey(key))
                retVal.Add(key, dtf);
            }
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Loads into this collection the fields of each document whose DocTypeField belongs to the doc
    /// type the document has now. Up to 1000 ids load in one query. Larger lists are cut into
    /// chunks of 1000 (2500 ids give 1000, 1000 and 500), and each chunk is loaded into a temporary
    /// collection and merged with Combine. An empty or null input returns true without loading.
    /// Otherwise the result is true if any chunk's Load returned true. Ids are not de-duplicated.
    /// </summary>
    public bool LoadByDocumentIdsWithOnlyDocumentsCurrentDocType(System.Collections.Generic.IEnumerable<Guid> documentIds)
    {
      var ids = documentIds == null ? new System.Collections.Generic.List<Guid>() : new System.Collections.Generic.List<Guid>(documentIds);
      if (ids.Count == 0)
        return true;

      if (ids.Count <= 1000)
        return LoadChunkByDocumentIdsWithOnlyDocumentsCurrentDocType(ids);

      bool any = false;
      for (int i = 0; i < ids.Count; i += 1000)
      {
        var chunk = ids.GetRange(i, Math.Min(1000, ids.Count - i));
        var partial = new DocumentFieldCollection();
        if (partial.LoadChunkByDocumentIdsWithOnlyDocumentsCurrentDocType(chunk))
        {
          this.Combine(partial);
          any = true;
        }
      }
      return any;
    }

    /// <summary>
    /// The second join also requires the DocTypeField's DocTypeId to equal the Document's
    /// DocTypeId. Field rows tied to a DocTypeField of any other doc type are therefore dropped.
    /// The IN list text and its values both come from Common using the "docId" prefix, so the two
    /// calls must use the same list and prefix.
    /// </summary>
    private bool LoadChunkByDocumentIdsWithOnlyDocumentsCurrentDocType(System.Collections.Generic.List<Guid> documentIdChunk)
    {
      var dtf = new DocTypeField();
      var doc = new Document();
      var parms = new esParameters();
      string inClause = Common.GetInClauseParams(documentIdChunk, "docId");
      Common.AddInClauseParamValues(parms, documentIdChunk, "docId");

      var sb = new StringBuilder();
      sb.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
      sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, this.es.Source, DocumentField.ColumnNames.DocTypeFieldId, DocTypeField.ColumnNames.Id);
      sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", doc.es.Source, this.es.Source, DocumentField.ColumnNames.DocumentId, Document.ColumnNames.Id, dtf.es.Source, DocTypeField.ColumnNames.DocTypeId, Document.ColumnNames.DocTypeId);
      sb.AppendFormat(" WHERE [{0}].[{1}] IN ({2})", this.es.Source, DocumentField.ColumnNames.DocumentId, inClause);

      return this.Load(esQueryType.SQL, sb.ToString(), parms);
    }

    /// <summary>
    /// Static, single-query form of the same current-doc-type join. It returns a new collection and
    /// does not chunk, so every id in the list becomes one parameter.
    /// </summary>
    public static DocumentFieldCollection LoadByDocTypeIdAndDocIdBatch(List<Guid> documentIds)
    {
      var retVal = new DocumentFieldCollection();

      if (documentIds == null || documentIds.Count == 0)
        return retVal;

      var dtf = new DocTypeField();
      var doc = new Document();

      var parms = new esParameters();
      string inClause = Common.GetInClauseParams(documentIds, "docId");
      Common.AddInClauseParamValues(parms, documentIds, "docId");

      var sb = new StringBuilder();
      sb.AppendFormat("SELECT [{0}].* FROM [{0}]", retVal.es.Source);
      sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, retVal.es.Source, DocumentField.ColumnNames.DocTypeFieldId, DocTypeField.ColumnNames.Id);
      sb.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", doc.es.Source, retVal.es.Source, DocumentField.ColumnNames.DocumentId, Document.ColumnNames.Id, dtf.es.Source, DocTypeField.ColumnNames.DocTypeId, Document.ColumnNames.DocTypeId);
      sb.AppendFormat(" WHERE [{0}].[{1}] IN ({2})", retVal.es.Source, DocumentField.ColumnNames.DocumentId, inClause);

      retVal.Load(esQueryType.SQL, sb.ToString(), parms);
      return retVal;
    }

    /// <summary>
    /// Builds a fresh aliased query, so conditions already on Query are not reused. Load(query)
    /// then makes it this collection's stored query.
    /// </summary>
    public bool LoadByDocTypeIdAndDocId(Guid docTypeId, Guid documentId)
    {
      var query = new DocumentFieldQuery("[dfq]");
      var dtfQuery = new DocTypeFieldQuery("[dtfq]");

      // Selecting the document-field alias on its own keeps the joined DocTypeField columns out of
      // the loaded rows.
      query.Select(query);
      query.InnerJoin(dtfQuery).On(dtfQuery.Id == query.DocTypeFieldId);
      query.Where(query.DocumentId == documentId & dtfQuery.DocTypeId == docTypeId);

      return Load(query);
    }

    /// <summary>
    /// Adds its two conditions to the shared Query. Any Where clauses left there by an earlier call
    /// still apply unless QueryReset is called first. The value match is exact equality on
    /// IndexFieldText.
    /// </summary>
    public bool LoadByDocTypeFieldAndValue(Guid docTypeFieldId, string valueToMatch)
    {
      this.Query
        .Where(this.Query.DocTypeFieldId.Equal(docTypeFieldId))
        .Where(this.Query.IndexFieldText.Equal(valueToMatch));

      return this.Query.Load();
    }

    /// <summary>
    /// Finds field rows whose local DocTypeField points to the given global doc type field and
    /// whose IndexFieldText equals the value. Like LoadByDocTypeFieldAndValue, it builds on the
    /// shared Query.
    /// </summary>
    public bool LoadByGlobalDocTypeFieldAndValue(Guid globalDocTypeFieldId, string valueToMatch)
    {
      var qryDf = this.Query;
      qryDf.es.JoinAlias = "df";

      var qryDtfLocal = new DocTypeFieldQuery("dtfLocal");
      qryDf.InnerJoin(qryDtfLocal).On(qryDf.DocTypeFieldId == qryDtfLocal.Id);

      qryDf.Where(qryDtfLocal.GlobalDocTypeFieldId == globalDocTypeFieldId);
      qryDf.Where(qryDf.IndexFieldText.Equal(valueToMatch));

      return this.Query.Load();
    }

    /// <summary>
    /// Counts document field rows for dtfWithValue that already hold fieldValue, leaving out
    /// documents listed in excludeDocIds. A null or empty fieldValue returns 0 without querying.
    /// excludeDocIds is read for its Count in both branches, so it must not be null.
    /// </summary>
    public static int GetExistingValueCount(DocTypeField dtfWithValue, string fieldValue, string dependentFieldValue, List<Guid> excludeDocIds)
    {
      if (string.IsNullOrEmpty(fieldValue))
        return 0;

      var df = new DocumentFieldCollection();

      // Field with value column
      var valueColumn = df.Query.IndexFieldText;
      // Multi-line fields are compared on MemoFieldText. All others use IndexFieldText, and both
      // branches use the chosen column.
      if (dtfWithValue.MultiLineText.Value == true)
        valueColumn = df.Query.MemoFieldText;

      // Count using dependent field
      if (dtfWithValue.DuplicateValueDependsOnDocTypeFieldId.HasValue &&
        !string.IsNullOrEmpty(dependentFieldValue))
      {
        var sql = new StringBuilder();
        sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", df.es.Source);
        sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
          dtfWithValue.es.Source, df.es.Source, DocumentField.ColumnNames.DocTypeFieldId, DocTypeField.ColumnNames.Id);

        // For a global field, the dependent id names a DocTypeField on the global side. The two
        // joins find the DocTypeField in the same doc type whose GlobalDocTypeFieldId matches that
        // global field's Id.
        if (dtfWithValue.FromGlobalField == true)
        {
          sql.AppendFormat(" INNER JOIN [{0}] AS [DependentDocTypeFieldGlobal] ON [{0}].[{1}] = [DependentDocTypeFieldGlobal].[{2}]",
            dtfWithValue.es.Source, DocTypeField.ColumnNames.DuplicateValueDependsOnDocTypeFieldId, DocTypeField.ColumnNames.Id);
          sql.AppendFormat(" INNER JOIN [{0}] AS [DependentDocTypeField] ON [{0}].[{1}] = [DependentDocTypeField].[{1}]",
            dtfWithValue.es.Source, DocTypeField.ColumnNames.DocTypeId, DocTypeField.ColumnNames.DocTypeId);
          sql.AppendFormat("  AND [DependentDocTypeFieldGlobal].[{0}] = [DependentDocTypeField].[{1}]", DocTypeField.ColumnNames.Id, DocTypeField.ColumnNames.GlobalDocTypeFieldId);
        }
        else
        {
          sql.AppendFormat(" INNER JOIN [{0}] AS [DependentDocTypeField] ON [{0}].[{1}] = [DependentDocTypeField].[{2}]",
            dtfWithValue.es.Source, DocTypeField.ColumnNames.DuplicateValueDependsOnDocTypeFieldId, DocTypeField.ColumnNames.Id);
        }

        // The dependent field row must belong to the same document as the counted row. A row is
        // then counted only when that document's dependent field holds dependentFieldValue in the
        // same value column.
        sql.AppendFormat(" INNER JOIN [{0}] AS [DependentDocumentField] ON [DependentDocTypeField].[{1}] = [DependentDocumentField].[{2}]",
          df.es.Source, DocTypeField.ColumnNames.Id, DocumentField.ColumnNames.DocTypeFieldId);
        sql.AppendFormat("  AND [{0}].[{1}] = [DependentDocumentField].[{1}]",
          df.es.Source, DocumentField.ColumnNames.DocumentId);
        sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeFieldId", df.es.Source, DocumentField.ColumnNames.DocTypeFieldId);
        sql.AppendFormat("  AND [{0}].[{1}] = @fieldValue", df.es.Source, valueColumn);
        sql.AppendFormat("  AND [DependentDocumentField].[{0}] = @dependentFieldValue", valueColumn);

        var parameters = new esParameters();

        // Excluded ids become "AND NOT (a = @docId0 OR a = @docId1 ...)". For two ids that is NOT
        // (DocumentId = @docId0 OR DocumentId = @docId1).
        if (excludeDocIds.Count > 0)
        {
          sql.Append(" AND NOT (");

          int i = 0;
          foreach (var excludeDocId in excludeDocIds)
          {
            string paramName = "docId" + i.ToString();
            parameters.Add(paramName, excludeDocId);

            if (i > 0)
              sql.Append(" OR ");

            sql.AppendFormat("[{0}].[{1}] = @{2}", df.es.Source, DocumentField.ColumnNames.DocumentId, paramName);
            i++;
          }

          sql.Append("  )");
        }

        // dtfWithValue.Id must have a value here and in the other branch, or .Value throws.
        parameters.Add("docTypeFieldId", dtfWithValue.Id.Value);
        parameters.Add("fieldValue", fieldValue);
        parameters.Add("dependentFieldValue", dependentFieldValue);

        return (int)df.ExecuteScalar(esQueryType.SQL, sql.ToString(), parameters);
      }
      // Count with no dependent field
      else
      {
        var query = df.Query;
        query.es.DefaultConjunction = esConjunction.And;

        query
          .Where
          (
            query.And
            (
              query.DocTypeFieldId.Equal(dtfWithValue.Id.Value),
              valueColumn.Equal(fieldValue == null ? string.Empty : fieldValue)
            )
          );

        // Each excluded id adds its own DocumentId NotEqual condition. With the default
        // conjunction set to And, this gives the same result as the NOT (... OR ...) form above.
        if (excludeDocIds.Count > 0)
        {
          foreach (var excludeDocId in excludeDocIds)
          {
            query
              .Where
              (
                query.And(query.DocumentId.NotEqual(excludeDocId))
              );
          }
        }

        // CountAll turns the query into a COUNT, so ExecuteScalar returns the number of matching
        // rows and not row data.
        query.es.CountAll = true;

        return (int)query.ExecuteScalar();
      }
    }

#region Class Constructors
    public DocumentFieldCollection()
    {
    }

#endregion

    /// <summary>
    /// Copies the members into a new List. Later changes to the list do not change the collection.
    /// </summary>
    public static implicit operator List<DocumentField>(DocumentFieldCollection coll)
    {
      var list = new List<DocumentField>();
      foreach (DocumentField emp in coll)
        list.Add(emp);
      return list;
    }

#region Query Logic
    protected override IMetadata Meta
    {
      get
      {
        return DocumentFieldMetadata.Meta();
      }
    }

    /// <summary>
    /// Lazily builds the same stored query that the Query property returns. Both paths call
    /// InitQuery once, on creation.
    /// </summary>
    protected override esDynamicQuery GetDynamicQuery()
    {
      if (this.query == null)
      {
        this.query = new DocumentFieldQuery();
        this.InitQuery(query);
      }

      return this.query;
    }

    protected override esEntity CreateEntityForCollection(DataRow row)
    {
      return new DocumentField(row);
    }

    protected override esEntity CreateEntity()
    {
      return new DocumentField();
    }

    [Browsable(false)]
    public DocumentFieldQuery Query
    {
      get
      {
        if (this.query == null)
        {
          this.query = new DocumentFieldQuery();
          base.InitQuery(this.query);
        }
        return this.query;
      }
    }

    /// <summary>
    /// Drops the stored query and its accumulated conditions. The next access to Query builds a
    /// clean one.
    /// </summary>
    public void QueryReset()
    {
      this.query = null;
    }

    /// <summary>
    /// Replaces the stored query with the caller's, initialises it for this collection, and loads
    /// through it.
    /// </summary>
    public bool Load(DocumentFieldQuery query)
    {
      this.query = query;
      base.InitQuery(this.query);
      return this.Query.Load();
    }

    public DocumentField AddNew()
    {
      DocumentField entity = base.AddNewEntity() as DocumentField;
      return entity;
    }

    public DocumentField FindByPrimaryKey(Guid id)
    {
      return base.FindByPrimaryKey((object)id) as DocumentField;
    }
#endregion

    #region IEnumerable<DocumentField>

    /// <summary>
    /// Wraps the non-generic enumerator. The "as" cast yields null for any item that is not a
    /// DocumentField.
    /// </summary>
    IEnumerator<DocumentField> IEnumerable<DocumentField>.GetEnumerator()
    {
      System.Collections.IEnumerable enumerable = this;
      var iterator = enumerable.GetEnumerator();
      while (iterator.MoveNext()) yield return iterator.Current as DocumentField;
    }

    #endregion
  }

  [Serializable()]
  public class PostScanDocumentField : esPostScanDocumentField, DocumentPropertiesCommon.IIndexFieldDataItem
  {
    /// <summary>
    /// Created on first access through SelectionState and cleared by ClearData and RejectChanges. A
    /// cleared state is rebuilt from the row's current columns the next time it is used.
    /// </summary>
    private FieldSelectionOwnerState selectionState;
    private PostScanDocumentFieldQuery query;

    protected override void ClearData()
    {
      base.ClearData();
      selectionState = null;
    }

    public override void RejectChanges()
    {
      base.RejectChanges();
      selectionState = null;
    }

    private FieldSelectionOwnerState SelectionState
    {
      get
      {
        // The projection delegates read and write base.FieldText and skip the FieldText override.
        // Writes made by the state therefore do not re-enter RawAssigned.
        return selectionState ??
            (selectionState = new FieldSelectionOwnerState(
                staged: true,
                id: () => Id,
                isNew: () => es.IsAdded,
                readProjection: () => base.FieldText,
                readRevision: ReadSelectionRevision,
                hasStructuredHeader: HasStructuredSelectionHeader,
                writeProjection: text => base.FieldText = text,
                writeHeader: WriteSelectionHeader));
      }
    }

    /// <summary>
    /// Reads the field, not the property, so asking this never creates the state.
    /// </summary>
    internal bool HasLoadedFieldSelections => selectionState != null && selectionState.IsLoaded;

    /// <summary>
    /// The header counts as structured when ValueRepresentation holds a real value, neither null
    /// nor DBNull.
    /// </summary>
    internal bool HasStructuredSelectionHeader()
    {
      object representation = GetColumn(ColumnNames.ValueRepresentation);
      return representation != null && representation != System.DBNull.Value;
    }

    internal void CacheFieldSelections(FieldSelectionValue value)
    {
      SelectionState.Cache(value);
    }

    public FieldSelectionValue GetFieldSelectionValue()
    {
      return SelectionState.Get();
    }

    public void SetFieldSelectionSnapshot(FieldSelectionValue value)
    {
      SelectionState.Set(value);
    }

    /// <summary>
    /// Reads the current selection value, applies the change to it, and stores the result as the
    /// new snapshot. A null change throws before the state is touched.
    /// </summary>
    public void ApplyFieldSelectionChange(FieldSelectionChange change)
    {
      if (change == null)
        throw new ArgumentNullException(nameof(change));
      SelectionState.Set(change.Apply(SelectionState.Get()));
    }

    private Guid? ReadSelectionRevision()
    {
      object value = GetColumn(ColumnNames.ValueRevision);
      return value == null || value == DBNull.Value ? (Guid?)null : (Guid)value;
    }

    /// <summary>
    /// Only SelectionsV1 writes 1 to ValueRepresentation and fills the counts, the legacy flag and
    /// the digest. Any other representation sets all of these to DBNull, so
    /// HasStructuredSelectionHeader then reports false. The revision is written whatever the
    /// representation is.
    /// </summary>
    private void WriteSelectionHeader(FieldSelectionValue value)
    {
      bool structured = value.Representation == FieldSelectionRepresentation.SelectionsV1;
      SetColumn(ColumnNames.ValueRepresentation, structured ? (object)(byte)1 : DBNull.Value);
      SetColumn(ColumnNames.ValueRevision, value.Revision.HasValue ? (object)value.Revision.Value : DBNull.Value);
      SetColumn(ColumnNames.ValueEntryCount, structured ? (object)value.EntryCount : DBNull.Value);
      SetColumn(ColumnNames.ValueLiteralCount, structured ? (object)value.LiteralCount : DBNull.Value);
      SetColumn(ColumnNames.HasRetainedLegacy, structured ? (object)value.HasRetainedLegacy : DBNull.Value);
      SetColumn(ColumnNames.ValueDigest, structured ? (object)value.Digest : DBNull.Value);
    }

    /// <summary>
    /// Deleted rows skip both selection hooks. The state's before and after steps surround the base
    /// save in one transaction scope, and Complete is reached only if every step returns.
    /// </summary>
    public override void Save(esSqlAccessType sqlAccessType)
    {
      using (DatabaseTransactionScope dbTransScope = new DatabaseTransactionScope())
      {
        if (!es.IsDeleted)
          selectionState?.BeforeSave();
        base.Save(sqlAccessType);
        if (!es.IsDeleted)
          selectionState?.AfterSave();
        dbTransScope.Complete();
      }
    }

    /// <summary>
    /// Hooks used by DocumentFieldCollection.Save, which calls the base save itself between them.
    /// Like Save, they do nothing for deleted rows or when no selection state exists.
    /// </summary>
    internal void BeforeSelectionCollectionSave()
    {
      if (!es.IsDeleted)
        selectionState?.BeforeSave();
    }

    internal void AfterSelectionCollectionSave()
    {
      if (!es.IsDeleted)
        selectionState?.AfterSave();
    }

    /// <summary>
    /// Sets defaults on a new row. Setting FieldText goes through the override, which creates the
    /// selection state and reports the change from the old text to "".
    /// </summary>
    public override void AddNew()
    {
      base.AddNew();
      this.DocTypeFieldId = System.Guid.Empty;
      this.PostScanDocumentId = System.Guid.Empty;
      this.FieldText = "";
      this.FieldNumeric = 0;
      this.FieldDate = System.DateTime.Today;
    }

    public override string FieldText
    {
      get { return base.FieldText; }
      set
      {
        // A null assignment is stored as an empty string. The state is told both the old and the
        // new raw text before the column changes.
        var newValue = value ?? string.Empty;
        SelectionState.RawAssigned(base.FieldText, newValue);
        base.FieldText = newValue;
      }
    }

    /// <summary>
    /// Loads the field of one post-scan document whose DocTypeField has the given doc type and
    /// name. The name is matched by equality on DocTypeField.Name, and all three values are passed
    /// as parameters.
    /// </summary>
    public bool LoadByDocumentAndFieldName(Guid postScanDocId, Guid docTypeId, string fieldName)
    {
      var dtf = new DocTypeField();

      var sql = new StringBuilder();
      sql.AppendFormat("SELECT [{0}].* FROM {0}", this.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dtf.es.Source, this.es.Source, PostScanDocumentField.ColumnNames.DocTypeFieldId, DocTypeField.ColumnNames.Id);
      sql.AppendFormat(" WHERE [{0}].[{1}] = @postScanDocId", this.es.Source, PostScanDocumentField.ColumnNames.PostScanDocumentId);
      sql.AppendFormat("  AND [{0}].[{1}] = @docTypeId", dtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
      sql.AppendFormat("  AND [{0}].[{1}] = @fieldName", dtf.es.Source, DocTypeField.ColumnNames.Name);

      var parameters = new esParameters();
      parameters.Add("postScanDocId", postScanDocId);
      parameters.Add("docTypeId", docTypeId);
      parameters.Add("fieldName", fieldName);

      return this.Load(esQueryType.SQL, sql.ToString(), parameters);
    }

    #region DocumentPropertiesCommon.IIndexFieldDataItem

    DateTime? DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldDate()
    {
      return this.FieldDate;
    }
    void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldDate(DateTime? value)
    {
      this.FieldDate = value;
    }
    decimal? DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldNumeric()
    {
      return this.FieldNumeric;
    }
    void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldNumeric(decimal? value)
    {
      this.FieldNumeric = value;
    }
    string DocumentPropertiesCommon.IIndexFieldDataItem.GetIndexFieldText()
    {
      return this.FieldText;
    }
    /// <summary>
    /// Goes through the FieldText override, so a null becomes "" and the selection state is
    /// notified.
    /// </summary>
    void DocumentPropertiesCommon.IIndexFieldDataItem.SetIndexFieldText(string value)
    {
      this.FieldText = value;
    }
    /// <summary>
    /// Memo text is not stored on this entity. The getter always returns null and the setter
    /// ignores its value.
    /// </summary>
    string DocumentPropertiesCommon.IIndexFieldDataItem.GetMemoFieldText()
    {
      return null;
    }
    void DocumentPropertiesCommon.IIndexFieldDataItem.SetMemoFieldText(string value)
    {
      // intentional NOP
    }
    string DocumentPropertiesCommon.IIndexFieldDataItem.GetLineItemData()
    {
      return this.LineItems;
    }
    void DocumentPropertiesCommon.IIndexFieldDataItem.SetLineItemData(string value)
    {
      this.LineItems = value;
    }

    #endregion

    /// <summary>
    /// Lazily loads the parent DocTypeField when none is cached and DocTypeFieldId has a value. It
    /// uses this entity's connection name and registers the parent with SetPreSave. Once loaded,
    /// the cached object is returned until the setter or a reset replaces it.
    /// </summary>
    [XmlIgnore]
    public DocTypeField UpToDocTypeFieldByDocTypeFieldId
    {
      get
      {
        if (this._UpToDocTypeFieldByDocTypeFieldId == null
            && DocTypeFieldId != null)
        {
          this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
          this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
          this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
          this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
          this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
        }

        return this._UpToDocTypeFieldByDocTypeFieldId;
      }

      // Clears any earlier pre-save registration, points DocTypeFieldId at the new parent, or sets
      // it to null when the parent is null, and registers the parent again. PropertyChanged fires
      // only when the object reference actually changes.
      set
      {
        this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

        bool changed = this._UpToDocTypeFieldByDocTypeFieldId != value;
        if (value == null)
        {
          this.DocTypeFieldId = default(System.Guid?);
          this._UpToDocTypeFieldByDocTypeFieldId = null;
        }
        else
        {
          this.DocTypeFieldId = value.Id;
          this._UpToDocTypeFieldByDocTypeFieldId = value;
          this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
        }

        if (changed)
        {
          this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
        }
      }
    }

    /// <summary>
    /// Same lazy load and caching as the DocTypeField parent, keyed on PostScanDocumentId.
    /// </summary>
    [XmlIgnore]
    public PostScanDocument UpToPostScanDocumentByPostScanDocumentId
    {
      get
      {
        if (this._UpToPostScanDocumentByPostScanDocumentId == null
            && PostScanDocumentId != null)
        {
          this._UpToPostScanDocumentByPostScanDocumentId = new PostScanDocument();
          this._UpToPostScanDocumentByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
          this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", this._UpToPostScanDocumentByPostScanDocumentId);
          this._UpToPostScanDocumentByPostScanDocumentId.Query.Where(this._UpToPostScanDocumentByPostScanDocumentId.Query.Id == this.PostScanDocumentId);
          this._UpToPostScanDocumentByPostScanDocumentId.Query.Load();
        }

        return this._UpToPostScanDocumentByPostScanDocumentId;
      }

      // Same pattern as the DocTypeField setter: clear the pre-save registration, update the
      // foreign key, register again, and raise PropertyChanged only when the reference changes.
      set
      {
        this.RemovePreSave("UpToPostScanDocumentByPostScanDocumentId");

        bool changed = this._UpToPostScanDocumentByPostScanDocumentId != value;
        if (value == null)
        {
          this.PostScanDocumentId = default(System.Guid?);
          this._UpToPostScanDocumentByPostScanDocumentId = null;
        }
        else
        {
          this.PostScanDocumentId = value.Id;
          this._UpToPostScanDocumentByPostScanDocumentId = value;
          this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", this._UpToPostScanDocumentByPostScanDocumentId);
        }

        if (changed)
        {
          this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
        }
      }
    }

    /// <summary>
    /// Returns an empty list, so no child collections appear as hierarchical properties.
    /// </summary>
    protected override List<esPropertyDescriptor> GetHierarchicalProperties()
    {
      List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
      return props;
    }

    /// <summary>
    /// Just before save, copies each cached parent's current Id into the matching foreign key,
    /// unless this row is being deleted. A parent's Id assigned after it was attached is therefore
    /// the one stored.
    /// </summary>
    protected override void ApplyPreSaveKeys()
    {
      if (!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
      {
        this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
      }
      if (!this.es.IsDeleted && this._UpToPostScanDocumentByPostScanDocumentId != null)
      {
        this.PostScanDocumentId = this._UpToPostScanDocumentByPostScanDocumentId.Id;
      }
    }

    protected override void ApplyPostSaveKeys()
    {
    }

    protected override void ApplyPostOneSaveKeys()
    {
    }

#region Class Constructors
    public PostScanDocumentField()
    {
    }

    public PostScanDocumentField(DataRow row)
        : base(row)
    {
    }

#endregion

#region Query Logic
    protected override IMetadata Meta
    {
      get
      {
        return PostScanDocumentFieldMetadata.Meta();
      }
    }

    /// <summary>
    /// Lazily builds the entity's stored query, the same object that Query returns, and calls
    /// InitQuery once when creating it.
    /// </summary>
    protected override esPostScanDocumentFieldQuery GetDynamicQuery()
    {
      if (this.query == null)
      {
        this.query = new PostScanDocumentFieldQuery();
        this.InitQuery(query);
      }

      return this.query;
    }

    [Browsable(false)]
    public PostScanDocumentFieldQuery Query
    {
      get
      {
        if (this.query == null)
        {
          this.query = new PostScanDocumentFieldQuery();
          base.InitQuery(this.query);
        }
        return this.query;
      }
    }

    public void QueryReset()
    {
      this.query = null;
    }

    /// <summary>
    /// Replaces the stored query with the caller's, initialises it for this entity, and loads
    /// through it.
    /// </summary>
    public bool Load(PostScanDocumentFieldQuery query)
    {
      this.query = query;
      base.InitQuery(this.query);
      return this.Query.Load();
    }
#endregion
  }
}
