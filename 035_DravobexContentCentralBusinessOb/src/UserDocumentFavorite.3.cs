/*
 * Reads and pages one user's favorite documents through EntitySpaces. It builds raw T-SQL text
 * that joins favorites to documents, document types and catalogs, then adds filter and
 * access-limiting clauses from the GridColumn and DocumentSCollection helpers. A static
 * initializer builds the metadata once, and its Source names and ColumnNames supply every table
 * and column written into that SQL. InitQuery wires each query to its owning collection or entity,
 * so a loaded DataTable fills that owner through OnQueryLoaded. Entities expose their four columns
 * both as typed values and as strings. The count and the paged load run the same base joins,
 * filter step and access step, in the same order.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Typed collection of favorite rows. It adds two SQL loaders on top of the EntitySpaces base
    /// and keeps one lazily built query in the query field.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType("UserDocumentFavoriteCollection")]
    public class UserDocumentFavoriteCollection : esUserDocumentFavoriteCollection, System.Collections.Generic.IEnumerable<UserDocumentFavorite>
    {
        /// <summary>
        /// Created on first use by GetDynamicQuery or Query, replaced by Load(query), and set to
        /// null by QueryReset so the next access builds and wires a fresh one.
        /// </summary>
        private UserDocumentFavoriteQuery query;

        /// <summary>
        /// Count total favorites of user.
        /// </summary>
        /// <param name="globalFieldIdToLimitAccess">A document must have this global field to be seen by an unprivileged user</param>
        /// <param name="accessLimitingFieldValues">A document must have one of these values in the 'globalFieldIdToLimitAccess'</param>
        public static int GetCountByUser(Guid userId,
            Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // These instances are used only to read their es.Source table names for the SQL text.
            UserDocumentFavoriteCollection favColl = new UserDocumentFavoriteCollection();
            Document doc = new Document();
            DocType docType = new DocType();
            Catalog catalog = new Catalog();

            // Build query
            System.Text.StringBuilder queryText = new System.Text.StringBuilder();
            // The count covers favorite rows that survive every join and WHERE condition appended
            // below.
            queryText.AppendFormat("SELECT COUNT(*) FROM [{0}]", favColl.es.Source);

            // Joins go into their own builder so the filter and access helpers can add joins
            // before the WHERE text is attached.
            System.Text.StringBuilder queryJoin = new System.Text.StringBuilder();
            // Joins favorite.DocumentId to Document.Id, then to DocType and then to Catalog. These
            // are inner joins, so a favorite is dropped if any of those rows is missing.
            queryJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                doc.es.Source, favColl.es.Source, UserDocumentFavoriteMetadata.ColumnNames.DocumentId, doc.es.Source, DocumentMetadata.ColumnNames.Id);
            queryJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                docType.es.Source, doc.es.Source, DocumentMetadata.ColumnNames.DocTypeId, docType.es.Source, DocTypeMetadata.ColumnNames.Id);
            queryJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                catalog.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId, catalog.es.Source, CatalogMetadata.ColumnNames.Id);

            System.Text.StringBuilder queryWhere = new System.Text.StringBuilder();
            // The parameter is named after the column, giving @UserId. Its value is added just
            // before execution.
            queryWhere.AppendFormat(" WHERE [{0}].[{1}] = @{2}",
                favColl.es.Source, UserDocumentFavoriteMetadata.ColumnNames.UserId, UserDocumentFavoriteMetadata.ColumnNames.UserId);

            // Filtering
            EntitySpaces.Interfaces.esParameters queryParameters = new EntitySpaces.Interfaces.esParameters();
            // The join, where and parameter builders are passed by reference, so the grid filter
            // logic can extend all three.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.Favorites, columnFilters, false,
                ref queryJoin, ref queryWhere, ref queryParameters, columnInfoItems);

            // Limit access to some users
            queryJoin.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.Favorites, ref queryParameters, null));

            // The access WHERE fragment is appended after the access join that references it, and
            // it may add parameters of its own.
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId,
                globalFieldIdToLimitAccess, accessLimitingFieldValues, ref queryParameters, ref queryWhere);

            // Append sections
            queryText.Append(queryJoin);
            // The joins must come before the WHERE text to give valid SQL: SELECT … FROM … JOIN …
            // WHERE ….
            queryText.Append(queryWhere);

            // Add parameters
            queryParameters.Add("UserId", userId);

            // Return favorites for user count
            return (int)favColl.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.Text,
                queryText.ToString(), queryParameters);
        }

        /// <summary>
        /// Loads one page of the user's favorites sorted by a chosen column. A CTE numbers the
        /// distinct favorite rows with ROW_NUMBER over a computed AdmOrderByColumn, and the outer
        /// query keeps rows whose number lies between rowFirst and rowLast. The loaded rows also
        /// carry the AdmOrderByColumn and AdmRow columns. The method returns the base Load result.
        /// </summary>
        public bool LoadByUserPaged(Guid userId, int pageNumber, int pageSize,
            DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending,
            Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // These instances are used only to read their table names for the SQL text.
            User user = new User();
            Document doc = new Document();
            DocumentVersion version = new DocumentVersion();
            DocumentVersionFile file = new DocumentVersionFile();
            DocType docType = new DocType();
            Catalog catalog = new Catalog();
            DocTypeField docTypeField = new DocTypeField();
            DocumentField docField = new DocumentField();

            // Calculate rows to pull
            int rowFirst = (pageNumber - 1) * pageSize + 1;
            // pageNumber is 1-based. For example, pageNumber 3 with pageSize 20 gives rowFirst =
            // 2*20+1 = 41 and rowLast = 60, and pageNumber 1 gives rows 1 to pageSize.
            int rowLast = pageNumber * pageSize;

            // If no order is specified, default to 'File Name'
            if (string.IsNullOrEmpty(orderTable) || string.IsNullOrEmpty(orderColumn))
            {
                // The default sort is the file name column, which makes isOrderByVersionColumn
                // true and so brings in the user, version and file joins.
                orderTable = file.es.Source;
                orderColumn = DocumentVersionFileMetadata.ColumnNames.DocName;
            }

            // Non-Document Field sort info
            bool isOrderByVersionColumn = orderTable == version.es.Source || orderTable == file.es.Source;

            // Document Field sort info
            bool isOrderByDocField = orderTable == docTypeField.es.Source && orderColumn == DocTypeFieldMetadata.ColumnNames.Name;

            // Process sort direction
            string direction = orderDescending ? "DESC" : "ASC";

            // Build query
            System.Text.StringBuilder queryText = new System.Text.StringBuilder();
            // Opens the CTE. It is closed after the WHERE, and the paging SELECT then reads from
            // it.
            queryText.Append("WITH [DravobexRowWithStatement] AS (");

            // User sort can use a col from many different tables, we must use SQL function used below
            queryText.AppendFormat("SELECT {0}.*, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]",
                this.es.Source, direction);

            // FROM query
            queryText.AppendFormat(" FROM (SELECT DISTINCT [{0}].*,",
                this.es.Source);

            // Special order column when sorting by Document Field
            if (isOrderByDocField)
            {
                // Attempt a switch on the field type
                switch (orderDataType)
                {
                    // Numeric fields sort on the numeric index column, so 9 comes before 10 rather
                    // than after it as text would.
                    case DocTypeFieldDataType.Numeric:
                        queryText.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", docField.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldNumeric);
                        break;

                    // Date fields sort on the date index column, so order is chronological.
                    case DocTypeFieldDataType.Date:
                        queryText.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", docField.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldDate);
                        break;

                    // Text, and any data type not listed, sorts on the text index value joined to
                    // the memo text.
                    case DocTypeFieldDataType.Text:
                    default:
                        // Text lookup table and memo table
                        queryText.AppendFormat(" [{0}].[{1}]+[{0}].[{2}] AS [AdmOrderByColumn]", docField.es.Source,
                            DocumentFieldMetadata.ColumnNames.IndexFieldText, DocumentFieldMetadata.ColumnNames.MemoFieldText);
                        break;
                }
            }
            else
            {
                // Column to order by from the specified table
                queryText.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", orderTable.Replace("]", "]]"), orderColumn.Replace("]", "]]"));
            }

            // The FROM begin with this table
            queryText.AppendFormat(" FROM [{0}]", this.es.Source);

            // These are the same three inner joins as in GetCountByUser.
            System.Text.StringBuilder queryJoin = new System.Text.StringBuilder();
            queryJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                doc.es.Source, this.es.Source, UserDocumentFavoriteMetadata.ColumnNames.DocumentId, doc.es.Source, DocumentMetadata.ColumnNames.Id);
            queryJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                docType.es.Source, doc.es.Source, DocumentMetadata.ColumnNames.DocTypeId, docType.es.Source, DocTypeMetadata.ColumnNames.Id);
            queryJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                catalog.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId, catalog.es.Source, CatalogMetadata.ColumnNames.Id);

            // If order by Document Field, also grab the field info
            if (isOrderByDocField)
            {
                // Joins every field definition of the document's type. The WHERE on the field name
                // later reduces this to the one field being sorted on.
                queryJoin.AppendFormat(
                    " INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    docTypeField.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.DocTypeId);

                // The outer join keeps favorites whose document has no value for that field. Their
                // AdmOrderByColumn is NULL, which SQL Server places first in ASC order.
                queryJoin.AppendFormat(
                    " LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]",
                    docField.es.Source, docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.Id, docField.es.Source,
                    DocumentFieldMetadata.ColumnNames.DocTypeFieldId, doc.es.Source, DocumentMetadata.ColumnNames.Id, docField.es.Source,
                    DocumentFieldMetadata.ColumnNames.DocumentId);
            }
            else if (isOrderByVersionColumn)
            {
                // The version and file joins are added only for version or file sorts. If a
                // favorite's document has no matching version or file row, it is left out of the
                // page.
                queryJoin.AppendFormat(
                    " INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    user.es.Source, this.es.Source, UserDocumentFavoriteMetadata.ColumnNames.UserId, user.es.Source, UserMetadata.ColumnNames.Id);

                // Version rows of the favorite's document are limited by the WHERE to a single
                // version.
                queryJoin.AppendFormat(
                    " INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    version.es.Source, doc.es.Source, DocumentMetadata.ColumnNames.Id, version.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId);

                // Each file of the chosen version gives its own row. DISTINCT removes duplicates
                // only when the sort value is equal as well.
                queryJoin.AppendFormat(
                    " INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    file.es.Source, version.es.Source, DocumentVersionMetadata.ColumnNames.Id, file.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
            }

            // This restricts the page to the given user, the same as in the count.
            System.Text.StringBuilder queryWhere = new System.Text.StringBuilder();
            queryWhere.AppendFormat(" WHERE [{0}].[{1}] = @{2}",
                this.es.Source, UserDocumentFavoriteMetadata.ColumnNames.UserId, UserDocumentFavoriteMetadata.ColumnNames.UserId);

            // When sorting by document field, limit selection on docType
            if (isOrderByDocField)
            {
                // The field name comes from orderCustom through the @docTypeFieldName parameter.
                // orderColumn only marks that the Name column is meant.
                queryWhere.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName", docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.Name);
            }
            else if (isOrderByVersionColumn)
            {
                // Limit to minor version of 0
                queryWhere.AppendFormat(" AND [{0}].[{1}] = 0", version.es.Source, DocumentVersionMetadata.ColumnNames.VersionMinor);
                // Limit to major version of the document version max
                queryWhere.AppendFormat(" AND [{0}].[{1}] = (", version.es.Source, DocumentVersionMetadata.ColumnNames.VersionMajor);
                // A correlated subquery takes the highest major version of the same document. With
                // versions 1.0, 2.0 and 2.1 it picks 2.0. With 1.0 and 2.1 there is no 2.0 row, so
                // the favorite drops out.
                queryWhere.AppendFormat(" SELECT MAX([dvMaxVer].[{0}])", DocumentVersionMetadata.ColumnNames.VersionMajor);
                queryWhere.AppendFormat(" FROM [{0}] [dvMaxVer]", version.es.Source);
                queryWhere.AppendFormat(" WHERE [dvMaxVer].[{0}] = [{1}].[{2}]", DocumentVersionMetadata.ColumnNames.DocumentId,
                    doc.es.Source, DocumentMetadata.ColumnNames.Id);
                queryWhere.Append(" )");
            }

            // Filtering
            EntitySpaces.Interfaces.esParameters queryParameters = new EntitySpaces.Interfaces.esParameters();
            // The grid filters run after the sort joins, so any joins they add follow those in the
            // text.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.Favorites, columnFilters, false,
                ref queryJoin, ref queryWhere, ref queryParameters, columnInfoItems);

            // Limit access to some users
            queryJoin.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.Favorites, ref queryParameters, null));

            // The access WHERE fragment is added after the sort-specific conditions, with the same
            // arguments as in the count.
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId,
                globalFieldIdToLimitAccess, accessLimitingFieldValues, ref queryParameters, ref queryWhere);

            // Append sections
            queryText.Append(queryJoin);
            // Joins come before WHERE, as in the count query.
            queryText.Append(queryWhere);
            // Closes the derived table under the favorite table's name, so the CTE's {0}.* returns
            // the favorite columns plus AdmOrderByColumn.
            queryText.AppendFormat(" ) AS [{0}]", this.es.Source);
            // Closes the CTE definition.
            queryText.Append(")");

            // Return all the columns from rows selected
            queryText.Append("SELECT * FROM [DravobexRowWithStatement]");

            // The paging info
            queryText.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

            // Add parameters
            queryParameters.Add("UserId", userId);
            // rowFirst and rowLast bound the BETWEEN on AdmRow and include both ends.
            queryParameters.Add("rowFirst", rowFirst);
            queryParameters.Add("rowLast", rowLast);
            if (isOrderByDocField)
            {
                // Added only on the field-sort path, which is the only SQL that references
                // @docTypeFieldName.
                queryParameters.Add("docTypeFieldName", orderCustom);
            }

            // Runs the text query through the base loader with every parameter collected above.
            return this.Load(EntitySpaces.Interfaces.esQueryType.Text,
                queryText.ToString(), queryParameters);
        }

        public UserDocumentFavoriteCollection()
        {
        }

        /// <summary>
        /// Builds a new List holding the same entity references, read through the typed enumerator
        /// below.
        /// </summary>
        public static implicit operator System.Collections.Generic.List<UserDocumentFavorite>(UserDocumentFavoriteCollection coll)
        {
            System.Collections.Generic.List<UserDocumentFavorite> list = new System.Collections.Generic.List<UserDocumentFavorite>();

            foreach (UserDocumentFavorite emp in (System.Collections.Generic.IEnumerable<UserDocumentFavorite>)coll)
            {
                list.Add(emp);
            }

            return list;
        }

        /// <summary>
        /// All collection metadata comes from the single static metadata instance.
        /// </summary>
        protected override IMetadata Meta
        {
            get { return UserDocumentFavoriteMetadata.Meta(); }
        }

        /// <summary>
        /// Creates and wires the query on first call and returns the cached one after that.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (null == this.query)
            {
                this.query = new UserDocumentFavoriteQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Called for each loaded DataRow to wrap it in a typed entity.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntityForCollection(DataRow row)
        {
            return new UserDocumentFavorite(row);
        }

        /// <summary>
        /// Called by the base when a new empty entity is added.
        /// </summary>
        protected override EntitySpaces.Core.esEntity CreateEntity()
        {
            return new UserDocumentFavorite();
        }

        #region Query Logic
        /// <summary>
        /// Public access to the same lazily created query that GetDynamicQuery returns.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public UserDocumentFavoriteQuery Query
        {
            get
            {
                if (null == this.query)
                {
                    this.query = new UserDocumentFavoriteQuery();
                    this.InitQuery(this.query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// The next Query or GetDynamicQuery call builds a fresh, newly wired query.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's and wires it to this collection, so its
        /// results fill this collection. Query then returns that same instance to run the load.
        /// </summary>
        public bool Load(UserDocumentFavoriteQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        /// <summary>
        /// The as-cast gives null if the base returns some other entity type.
        /// </summary>
        public UserDocumentFavorite AddNew()
        {
            UserDocumentFavorite entity = this.AddNewEntity() as UserDocumentFavorite;

            return entity;
        }

        /// <summary>
        /// Boxes the Guid to reach the base object overload. The as-cast gives null for any result
        /// that isn't a UserDocumentFavorite.
        /// </summary>
        public UserDocumentFavorite FindByPrimaryKey(Guid id)
        {
            return this.FindByPrimaryKey((object)id) as UserDocumentFavorite;
        }

        /// <summary>
        /// Casts this to the non-generic IEnumerable so that its GetEnumerator runs, not this
        /// method again. Items of another type are yielded as null.
        /// </summary>
        System.Collections.Generic.IEnumerator<UserDocumentFavorite> System.Collections.Generic.IEnumerable<UserDocumentFavorite>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

            while (enumerator.MoveNext())
            {
                yield return enumerator.Current as UserDocumentFavorite;
            }
        }
        #endregion
    }

    /// <summary>
    /// Concrete query type used by the collection and, with an alias, in joined queries.
    /// </summary>
    [Serializable]
    public class UserDocumentFavoriteQuery : esUserDocumentFavoriteQuery
    {
        public UserDocumentFavoriteQuery()
        {
        }

        /// <summary>
        /// Sets the alias this query's table takes when joined with other queries.
        /// </summary>
        public UserDocumentFavoriteQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }

    /// <summary>
    /// Base collection that links queries to the collection and gives typed access to items.
    /// </summary>
    [Serializable]
    abstract public class esUserDocumentFavoriteCollection : EntitySpaces.Core.esEntityCollection
    {
        public esUserDocumentFavoriteCollection()
        {
        }
        #region Auto generated code (PLEASE DO NOT MODIFY)
        /// <summary>
        /// Fixed name returned to the EntitySpaces base.
        /// </summary>
        protected override string GetCollectionName()
        {
            return "UserDocumentFavoriteCollection";
        }

        #region Query Logic
        /// <summary>
        /// Points the query's load callback at this collection and gives it the collection's
        /// connection. Without this, a loaded table would not fill the collection.
        /// </summary>
        protected void InitQuery(esUserDocumentFavoriteQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntityCollection)this).Connection;
        }

        /// <summary>
        /// Fills the collection from the table and reports true only if at least one row arrived.
        /// </summary>
        protected bool OnQueryLoaded(DataTable table)
        {
            this.PopulateCollection(table);
            return (this.RowCount > 0) ? true : false;
        }

        /// <summary>
        /// Called by the base for queries it hands over, so they get the same wiring as InitQuery.
        /// </summary>
        protected override void HookupQuery(esDynamicQuery query)
        {
            this.InitQuery(query as esUserDocumentFavoriteQuery);
        }
        #endregion

        #region DetachEntity
        /// <summary>
        /// Typed wrapper; the as-cast yields null if the base returns another type.
        /// </summary>
        virtual public UserDocumentFavorite DetachEntity(UserDocumentFavorite entity)
        {
            return base.DetachEntity(entity) as UserDocumentFavorite;
        }
        #endregion

        #region AttachEntity
        /// <summary>
        /// Typed wrapper over the base attach; the as-cast yields null if the base returns another
        /// type.
        /// </summary>
        virtual public UserDocumentFavorite AttachEntity(UserDocumentFavorite entity)
        {
            return base.AttachEntity(entity) as UserDocumentFavorite;
        }

        #endregion

        #region "Combine Methods"

        /// <summary>
        /// Passes the typed collection to the base Combine.
        /// </summary>
        virtual public void Combine(UserDocumentFavoriteCollection collection)
        {
            base.Combine(collection);
        }

        #endregion

        /// <summary>
        /// Read-only typed indexer; items of another type come back as null.
        /// </summary>
        public UserDocumentFavorite this[int index]
        {
            get { return base[index] as UserDocumentFavorite; }
        }

        /// <summary>
        /// Tells the base which entity type this collection holds.
        /// </summary>
        public override System.Type GetEntityType()
        {
            return typeof(UserDocumentFavorite);
        }

        #endregion
    }

    /// <summary>
    /// Single-row favorite entity with typed and string column access, change notification and
    /// primary-key loading.
    /// </summary>
    [Serializable]
    abstract public class esUserDocumentFavorite : EntitySpaces.Core.esEntity, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Lets callers reach the column name constants through the entity type.
        /// </summary>
        public class ColumnNames : UserDocumentFavoriteMetadata.ColumnNames { }
        #region Auto generated code (PLEASE DO NOT MODIFY)
        /// <summary>
        /// Returns null here, and LoadByPrimaryKeyDynamic uses its result directly, so dynamic
        /// loading needs an override that returns a real query.
        /// </summary>
        protected virtual esUserDocumentFavoriteQuery GetDynamicQuery()
        {
            return null;
        }
        public esUserDocumentFavorite()
        {
        }

        public esUserDocumentFavorite(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Picks dynamic SQL or the stored procedure from the connection's SqlAccessType.
        /// </summary>
        public virtual bool LoadByPrimaryKey(Guid id)
        {
            if (this.es.Connection.SqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
            {
                return this.LoadByPrimaryKeyDynamic(id);
            }
            else
            {
                return this.LoadByPrimaryKeyStoredProcedure(id);
            }
        }

        /// <summary>
        /// Same as the overload above, but the caller names the access type instead of the
        /// connection.
        /// </summary>
        public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, Guid id)
        {
            if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
            {
                return this.LoadByPrimaryKeyDynamic(id);
            }
            else
            {
                return this.LoadByPrimaryKeyStoredProcedure(id);
            }
        }

        /// <summary>
        /// Builds WHERE Id = id on the dynamic query and loads it.
        /// </summary>
        private bool LoadByPrimaryKeyDynamic(Guid id)
        {
            esUserDocumentFavoriteQuery query = this.GetDynamicQuery();
            query.Where(query.Id == id);
            return query.Load();
        }

        /// <summary>
        /// Calls the stored procedure named in the metadata as spLoadByPrimaryKey, with a single
        /// parameter named Id.
        /// </summary>
        private bool LoadByPrimaryKeyStoredProcedure(Guid id)
        {
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("Id", id);

            return Load(EntitySpaces.Interfaces.esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name if anyone is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


        /// <summary>
        /// Sets each property named in the dictionary to its value.
        /// </summary>
        public override void SetProperties(System.Collections.IDictionary values)
        {
            // Every key must be a string, or the foreach cast throws an InvalidCastException.
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        /// <summary>
        /// Looks up the column by property name. Strings and null go through the str parsers. Other
        /// values are set only when their exact type matches, so an int passed for UserId is
        /// ignored. Names not in the metadata are written straight to a raw row column, and an
        /// unknown name throws.
        /// </summary>
        public override void SetProperty(string name, object value)
        {
            // Makes sure a row exists before any column is written.
            if (this.Row == null) this.AddNew();

            EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

            if (col != null)
            {
                // Null takes this branch, and the str setters turn it into a null column value.
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    switch (name)
                    {
                        case "Id": this.str.Id = (string)value; break;
                        case "UserId": this.str.UserId = (string)value; break;
                        case "DocumentId": this.str.DocumentId = (string)value; break;
                        case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
                    }
                }
                else
                {
                    // Values of the wrong runtime type fall through these checks unchanged.
                    switch (name)
                    {
                        case "Id":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.Id = (System.Guid?)value;
                            break;
                        case "UserId":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.UserId = (System.Guid?)value;
                            break;
                        case "DocumentId":
                            if (value == null || value.GetType().ToString() == "System.Guid")
                                this.DocumentId = (System.Guid?)value;
                            break;
                        case "CreatedUtc":
                            if (value == null || value.GetType().ToString() == "System.DateTime")
                                this.CreatedUtc = (System.DateTime?)value;
                            break;
                    }
                }
            }
            else
            {
                // Allows extra columns in the row, such as AdmRow from the paged query, to be set
                // by name.
                if (this.Row.Table.Columns.Contains(name))
                {
                    this.Row[name] = value;
                }
                else
                {
                    throw new Exception("SetProperty Error: '" + name + "' not found");
                }
            }
        }

        /// <summary>
        /// Maps to UserDocumentFavorite.Id
        /// </summary>
        virtual public System.Guid? Id
        {
            // Reads the nullable Guid from the Id column of the row.
            get
            {
                return base.GetSystemGuid(UserDocumentFavoriteMetadata.ColumnNames.Id);
            }

            set
            {
                // Notification fires only when the base setter returns true.
                if (base.SetSystemGuid(UserDocumentFavoriteMetadata.ColumnNames.Id, value))
                {
                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
                    }

                }
            }
        }

        /// <summary>
        /// Maps to UserDocumentFavorite.UserId
        /// </summary>
        virtual public System.Guid? UserId
        {
            get
            {
                return base.GetSystemGuid(UserDocumentFavoriteMetadata.ColumnNames.UserId);
            }

            set
            {
                if (base.SetSystemGuid(UserDocumentFavoriteMetadata.ColumnNames.UserId, value))
                {
                    // Changing UserId clears the cached related User and announces that change
                    // before the UserId change.
                    this._UpToUserByUserId = null;
                    this.OnPropertyChanged("UpToUserByUserId");

                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
                    }

                }
            }
        }

        /// <summary>
        /// Maps to UserDocumentFavorite.DocumentId
        /// </summary>
        virtual public System.Guid? DocumentId
        {
            get
            {
                return base.GetSystemGuid(UserDocumentFavoriteMetadata.ColumnNames.DocumentId);
            }

            set
            {
                if (base.SetSystemGuid(UserDocumentFavoriteMetadata.ColumnNames.DocumentId, value))
                {
                    // Changing DocumentId clears the cached related Document and announces that
                    // change before the DocumentId change.
                    this._UpToDocumentByDocumentId = null;
                    this.OnPropertyChanged("UpToDocumentByDocumentId");

                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocumentId"));
                    }

                }
            }
        }

        /// <summary>
        /// Maps to UserDocumentFavorite.CreatedUtc
        /// </summary>
        virtual public System.DateTime? CreatedUtc
        {
            get
            {
                return base.GetSystemDateTime(UserDocumentFavoriteMetadata.ColumnNames.CreatedUtc);
            }

            set
            {
                // Notification fires only when the base setter returns true.
                if (base.SetSystemDateTime(UserDocumentFavoriteMetadata.ColumnNames.CreatedUtc, value))
                {
                    if (PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
                    }
                }
            }
        }

        /// <summary>
        /// Cached related Document; the DocumentId setter clears it.
        /// </summary>
        [System.CLSCompliant(false)]
        internal protected Document _UpToDocumentByDocumentId;
        /// <summary>
        /// Cached related User; the UserId setter clears it.
        /// </summary>
        [System.CLSCompliant(false)]
        internal protected User _UpToUserByUserId;

        /// <summary>
        /// Not serialized, so after deserialization it is null and the str getter rebuilds it.
        /// </summary>
        [System.NonSerialized]
        private esStrings esstrings;

        /// <summary>
        /// Provides access to the strongly typed properties (which are strings) 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public esStrings str
        {
            // Creates the string wrapper on first use and keeps it for later calls.
            get
            {
                if (esstrings == null)
                {
                    esstrings = new esStrings(this);
                }

                return esstrings;
            }
        }

        #region Query Logic
        /// <summary>
        /// Points the query's load callback and connection at this entity.
        /// </summary>
        protected void InitQuery(esUserDocumentFavoriteQuery query)
        {
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            // The entity is filled first. If more than one row came back, the method then throws
            // instead of returning.
            bool dataFound = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esUserDocumentFavorite can only hold one record of data");
            }

            return dataFound;
        }
        #endregion

        #region String Properties
        /// <summary>
        /// String view of the entity's columns, where an empty string stands for null.
        /// </summary>
        [Serializable]
        public sealed class esStrings
        {
            public esStrings(esUserDocumentFavorite entity)
            {
                this.entity = entity;
            }

            public System.String Id
            {
                get
                {
                    System.Guid? data = entity.Id;
                    // Null gives an empty string; otherwise the Guid's standard text.
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }

                set
                {
                    // An empty string or null clears the column. Other text must parse as a Guid,
                    // or new Guid throws a FormatException.
                    if (value == null || value.Length == 0)
                        entity.Id = null;
                    else
                        entity.Id = new System.Guid(value);
                }
            }

            public System.String UserId
            {
                get
                {
                    System.Guid? data = entity.UserId;
                    // Null gives an empty string; otherwise the Guid's standard text.
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }

                set
                {
                    // An empty string clears the column. Bad text throws a FormatException.
                    if (value == null || value.Length == 0)
                        entity.UserId = null;
                    else
                        entity.UserId = new System.Guid(value);
                }
            }

            public System.String DocumentId
            {
                get
                {
                    System.Guid? data = entity.DocumentId;
                    // Null gives an empty string; otherwise the Guid's standard text.
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }

                set
                {
                    // An empty string clears the column. Bad text throws a FormatException.
                    if (value == null || value.Length == 0)
                        entity.DocumentId = null;
                    else
                        entity.DocumentId = new System.Guid(value);
                }
            }

            public System.String CreatedUtc
            {
                get
                {
                    System.DateTime? data = entity.CreatedUtc;
                    // Formats the date with the current culture.
                    return data == null ? System.String.Empty : System.Convert.ToString(data);
                }

                // Parses with Convert.ToDateTime in the current culture, so text round-trips only
                // when the culture is the same on both ends.
                set
                {
                    if (value == null || value.Length == 0)
                        entity.CreatedUtc = null;
                    else
                        entity.CreatedUtc = Convert.ToDateTime(value);
                }
            }

            /// <summary>
            /// The entity whose typed properties these string properties read and write.
            /// </summary>
            private esUserDocumentFavorite entity;
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// Base dynamic query that exposes one query item per column.
    /// </summary>
    [Serializable]
    abstract public class esUserDocumentFavoriteQuery : EntitySpaces.Interfaces.esDynamicQuery
    {
        #region Auto generated code (PLEASE DO NOT MODIFY)
        /// <summary>
        /// The query reads its metadata from the same singleton as the entity classes.
        /// </summary>
        override protected EntitySpaces.Interfaces.IMetadata Meta
        {
            get { return UserDocumentFavoriteMetadata.Meta(); }
        }

        /// <summary>
        /// Each access returns a new item. LoadByPrimaryKeyDynamic compares this item with the id.
        /// </summary>
        public EntitySpaces.Interfaces.esQueryItem Id
        {
            get
            {
                return new EntitySpaces.Interfaces.esQueryItem(this, UserDocumentFavoriteMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.Guid);
            }
        }

        /// <summary>
        /// New query item for the UserId column, typed as Guid.
        /// </summary>
        public EntitySpaces.Interfaces.esQueryItem UserId
        {
            get
            {
                return new EntitySpaces.Interfaces.esQueryItem(this, UserDocumentFavoriteMetadata.ColumnNames.UserId, EntitySpaces.Interfaces.esSystemType.Guid);
            }
        }

        /// <summary>
        /// New query item for the DocumentId column, typed as Guid.
        /// </summary>
        public EntitySpaces.Interfaces.esQueryItem DocumentId
        {
            get
            {
                return new EntitySpaces.Interfaces.esQueryItem(this, UserDocumentFavoriteMetadata.ColumnNames.DocumentId, EntitySpaces.Interfaces.esSystemType.Guid);
            }
        }

        /// <summary>
        /// New query item for the CreatedUtc column, typed as DateTime.
        /// </summary>
        public EntitySpaces.Interfaces.esQueryItem CreatedUtc
        {
            get
            {
                return new EntitySpaces.Interfaces.esQueryItem(this, UserDocumentFavoriteMetadata.ColumnNames.CreatedUtc, EntitySpaces.Interfaces.esSystemType.DateTime);
            }
        }

        protected esUserDocumentFavoriteQuery()
        {
        }

        #endregion
    }

    /// <summary>
    /// Holds the favorite table's column list and provider mapping. Its Source is the table name
    /// written into the SQL above.
    /// </summary>
    [Serializable]
    public class UserDocumentFavoriteMetadata : EntitySpaces.Core.esMetadata, EntitySpaces.Interfaces.IMetadata
    {
        #region private stuff
        /// <summary>
        /// Singleton set by RegisterDelegateesDefault during static initialization.
        /// </summary>
        private static UserDocumentFavoriteMetadata meta;
        /// <summary>
        /// Map names to the functions that build provider metadata.
        /// </summary>
        protected static System.Collections.Generic.Dictionary<string, EntitySpaces.Core.esMetadata.MapToMeta> mapDelegates;
        #endregion

        /// <summary>
        /// Declares four columns in ordinals 0 to 3. Id is the primary key with default newid(),
        /// and CreatedUtc defaults to getutcdate().
        /// </summary>
        protected UserDocumentFavoriteMetadata()
        {
            _columns = new EntitySpaces.Interfaces.esColumnMetadataCollection();
            EntitySpaces.Interfaces.esColumnMetadata c;

            c = new EntitySpaces.Interfaces.esColumnMetadata(UserDocumentFavoriteMetadata.ColumnNames.Id, 0, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = UserDocumentFavoriteMetadata.PropertyNames.Id;
            c.IsInPrimaryKey = true;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = "(newid())";
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(UserDocumentFavoriteMetadata.ColumnNames.UserId, 1, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = UserDocumentFavoriteMetadata.PropertyNames.UserId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(UserDocumentFavoriteMetadata.ColumnNames.DocumentId, 2, typeof(System.Guid), EntitySpaces.Interfaces.esSystemType.Guid);
            c.PropertyName = UserDocumentFavoriteMetadata.PropertyNames.DocumentId;
            c.NumericPrecision = 0;
            _columns.Add(c);

            c = new EntitySpaces.Interfaces.esColumnMetadata(UserDocumentFavoriteMetadata.ColumnNames.CreatedUtc, 3, typeof(System.DateTime), EntitySpaces.Interfaces.esSystemType.DateTime);
            c.PropertyName = UserDocumentFavoriteMetadata.PropertyNames.CreatedUtc;
            c.NumericPrecision = 0;
            c.HasDefault = true;
            c.Default = "(getutcdate())";
            _columns.Add(c);
        }

        /// <summary>
        /// Returns the singleton built during static initialization.
        /// </summary>
        static public UserDocumentFavoriteMetadata Meta()
        {
            return meta;
        }

        #region Properties
        /// <summary>
        /// Exposes the base data id.
        /// </summary>
        public System.Guid DataID
        {
            get { return base._dataID; }
        }

        public bool MultiProviderMode
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the column collection built by the constructor.
        /// </summary>
        public EntitySpaces.Interfaces.esColumnMetadataCollection Columns
        {
            get { return base._columns; }
        }
        #endregion

        /// <summary>
        /// The dictionary indexer throws a KeyNotFoundException for an unknown map name, so the
        /// null check only catches a stored null delegate.
        /// </summary>
        public esProviderSpecificMetadata GetProviderMetadata(string mapName)
        {
            MapToMeta mapMethod = mapDelegates[mapName];

            if (mapMethod != null)
            {
                return mapMethod(mapName);
            }

            return null;
        }

        /// <summary>
        /// Runs through the _esDefault initializer. It creates the dictionary and the singleton,
        /// registers esDefault and calls it once so the map is built at startup.
        /// </summary>
        static private int RegisterDelegateesDefault()
        {
            // This is only executed once per the life of the application
            lock (typeof(UserDocumentFavoriteMetadata))
            {
                if (UserDocumentFavoriteMetadata.mapDelegates == null)
                {
                    UserDocumentFavoriteMetadata.mapDelegates = new System.Collections.Generic.Dictionary<string, EntitySpaces.Core.esMetadata.MapToMeta>();
                }

                if (UserDocumentFavoriteMetadata.meta == null)
                {
                    UserDocumentFavoriteMetadata.meta = new UserDocumentFavoriteMetadata();
                }

                MapToMeta mapMethod = new MapToMeta(meta.esDefault);
                // Dictionary.Add throws on a duplicate key, so this relies on the method running
                // only once.
                mapDelegates.Add("esDefault", mapMethod);
                mapMethod("esDefault");
            }

            return 0;
        }

        /// <summary>
        /// Builds the mapping on first request and returns the stored copy on later calls.
        /// </summary>
        private esProviderSpecificMetadata esDefault(string mapName)
        {
            if (!_providerMetadataMaps.ContainsKey(mapName))
            {
                esProviderSpecificMetadata meta = new esProviderSpecificMetadata();

                // Maps each property to its SQL Server column type and its .NET type.
                meta.AddTypeMap("Id", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("UserId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("DocumentId", new esTypeMap("uniqueidentifier", "System.Guid"));
                meta.AddTypeMap("CreatedUtc", new esTypeMap("datetime", "System.DateTime"));

                // Source is the table name that es.Source returns to the SQL builders in the
                // collection.
                meta.Source = "UserDocumentFavorite";
                meta.Destination = "UserDocumentFavorite";

                // Stored procedure names used when the access type is not dynamic SQL, for example
                // by LoadByPrimaryKeyStoredProcedure.
                meta.spInsert = "proc_UserDocumentFavoriteInsert";
                meta.spUpdate = "proc_UserDocumentFavoriteUpdate";
                meta.spDelete = "proc_UserDocumentFavoriteDelete";
                meta.spLoadAll = "proc_UserDocumentFavoriteLoadAll";
                meta.spLoadByPrimaryKey = "proc_UserDocumentFavoriteLoadByPrimaryKey";

                this._providerMetadataMaps["esDefault"] = meta;
            }

            return this._providerMetadataMaps["esDefault"];
        }

        /// <summary>
        /// Static initializer that makes registration run once per AppDomain, after meta and
        /// mapDelegates are declared.
        /// </summary>
        static private int _esDefault = RegisterDelegateesDefault();

        #region ColumnNames
        /// <summary>
        /// Column names used in the metadata and in every SQL string built above.
        /// </summary>
        public class ColumnNames
        {
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string DocumentId = "DocumentId";
            public const string CreatedUtc = "CreatedUtc";
        }
        #endregion

        #region PropertyNames
        /// <summary>
        /// Property names; here they equal the column names.
        /// </summary>
        public class PropertyNames
        {
            public const string Id = "Id";
            public const string UserId = "UserId";
            public const string DocumentId = "DocumentId";
            public const string CreatedUtc = "CreatedUtc";
        }
        #endregion

        #region StringPropertyNames
        #endregion
    }
}
