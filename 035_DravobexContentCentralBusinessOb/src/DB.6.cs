/*
 * Defines, as an array of repair steps, the T-SQL that gives dbo.DocumentField five persisted
 * computed search keys of at most 96 characters, each with a nonclustered index, so prefix,
 * ends-with, trailing-digit and normalized lookups can seek instead of scanning. Every batch adds
 * its column only when COL_LENGTH finds none and builds its index only when absent, then checks
 * catalog shape and THROWs on any mismatch; the first three also drop a same-named index of the
 * wrong shape. The batches set @Repaired and read @DocumentFieldRows and
 * @StructuredSeekStepColumn, which the enclosing batch must declare, and report progress through
 * severity-0 RAISERROR messages tagged CC_PROGRESS.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Dravobex.NetExt;
using System.Data.Common;
using System.Timers;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging.Filters;
using Newtonsoft.Json;
using HtmlAgilityPack;


namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DB
	{
		#region Long-running optional-search repair

		internal static readonly LongRunningRepairStep[] DocumentFieldAccessPathRepairSteps
			= new LongRunningRepairStep[]
		{
			new LongRunningRepairStep(
				"structured-value prefix key (dbo.DocumentField.IndexFieldTextPrefix)", @"
    -- Smart Search structured-value type-ahead is invoked while the user types. The legacy
    -- hash indexes support equality only; a bare LIKE prefix otherwise scans DocumentField.
    -- This is a physical access-path invariant rather than a logical entity-schema change,
    -- so repair it for already-current databases as well as defining it in CreateTables.sql.
    IF COL_LENGTH(N'dbo.DocumentField', N'IndexFieldTextPrefix') IS NULL
    BEGIN
        RAISERROR(N'CC_PROGRESS|Adding search key IndexFieldTextPrefix to dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @DocumentFieldRows) WITH NOWAIT;
        EXEC sys.sp_executesql N'ALTER TABLE dbo.DocumentField ADD
          IndexFieldTextPrefix AS
            (CONVERT(nvarchar(96),LEFT(IndexFieldText,(96)))) PERSISTED;';
        SET @Repaired = 1;
    END

    IF NOT EXISTS (
        SELECT 1 FROM sys.columns c
          JOIN sys.types t ON c.user_type_id=t.user_type_id
          JOIN sys.computed_columns cc
            ON cc.object_id=c.object_id AND cc.column_id=c.column_id
         WHERE c.object_id=OBJECT_ID(N'dbo.DocumentField')
           AND c.name=N'IndexFieldTextPrefix' AND t.name=N'nvarchar'
           AND c.max_length=192 AND c.is_nullable=1 AND c.is_computed=1
           AND cc.is_persisted=1
           -- SQL compatibility 100 serializes the equivalent outer text CONVERT with style 0.
           -- Existing computed definitions keep that spelling after a compatibility upgrade.
           AND LOWER(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(
                 cc.definition,N'[',N''),N']',N''),N' ',N''),NCHAR(9),N''),
                 NCHAR(10),N''),NCHAR(13),N'')) IN (
               N'(convert(nvarchar(96),left(indexfieldtext,(96))))',
               N'(convert(nvarchar(96),left(indexfieldtext,(96)),0))',
               N'(convert(nvarchar(96),left(indexfieldtext,(96)),(0)))'))
        THROW 51070, 'The structured-value prefix column has an incompatible physical shape.', 1;

    IF EXISTS (SELECT 1 FROM sys.indexes i
                WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                  AND i.name=N'IX_DocumentField_IndexFieldTextPrefix_DocumentId'
                  AND (i.is_primary_key=1 OR i.is_unique_constraint=1))
        THROW 51071, 'The structured-value prefix index name is owned by a constraint.', 1;

    IF EXISTS (SELECT 1 FROM sys.indexes i
                WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                  AND i.name=N'IX_DocumentField_IndexFieldTextPrefix_DocumentId')
       AND NOT EXISTS (
        SELECT 1 FROM sys.indexes i
         WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
           AND i.name=N'IX_DocumentField_IndexFieldTextPrefix_DocumentId'
           AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
           AND i.is_primary_key=0 AND i.ignore_dup_key=0
           AND i.is_disabled=0 AND i.is_hypothetical=0
           AND i.fill_factor=80 AND i.is_padded=0
           AND i.allow_row_locks=1 AND i.allow_page_locks=1
           AND i.has_filter=1
           AND REPLACE(REPLACE(i.filter_definition,N'[',N''),N']',N'')=N'(IndexFieldText<>N'''')'
           AND EXISTS (SELECT 1 FROM sys.stats s
                        WHERE s.object_id=i.object_id AND s.stats_id=i.index_id
                          AND s.no_recompute=0)
           AND (SELECT COUNT(*) FROM sys.index_columns x
                 WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                   AND (x.key_ordinal>0 OR x.is_included_column=1))=3
           AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                  ON c.object_id=x.object_id AND c.column_id=x.column_id
                 WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                   AND x.key_ordinal BETWEEN 1 AND 2
                   AND x.is_included_column=0 AND x.is_descending_key=0
                   AND c.name=CASE x.key_ordinal WHEN 1 THEN N'IndexFieldTextPrefix'
                                                WHEN 2 THEN N'DocumentId' END)=2
           AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                         ON c.object_id=x.object_id AND c.column_id=x.column_id
                        WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                          AND x.key_ordinal=0 AND x.is_included_column=1
                          AND c.name=N'DocTypeFieldId'))
    BEGIN
        DROP INDEX IX_DocumentField_IndexFieldTextPrefix_DocumentId ON dbo.DocumentField;
        SET @Repaired = 1;
    END

    IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                    WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                      AND i.name=N'IX_DocumentField_IndexFieldTextPrefix_DocumentId')
    BEGIN
        RAISERROR(N'CC_PROGRESS|Building index IX_DocumentField_IndexFieldTextPrefix_DocumentId on dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @DocumentFieldRows) WITH NOWAIT;
        CREATE NONCLUSTERED INDEX IX_DocumentField_IndexFieldTextPrefix_DocumentId
          ON dbo.DocumentField(IndexFieldTextPrefix,DocumentId)
          INCLUDE(DocTypeFieldId)
          WHERE IndexFieldText<>N''
          WITH (FILLFACTOR=80);
        SET @Repaired = 1;
    END

    IF NOT EXISTS (
        SELECT 1 FROM sys.indexes i
         WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
           AND i.name=N'IX_DocumentField_IndexFieldTextPrefix_DocumentId'
           AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
           AND i.is_primary_key=0 AND i.ignore_dup_key=0
           AND i.is_disabled=0 AND i.is_hypothetical=0
           AND i.fill_factor=80 AND i.is_padded=0
           AND i.allow_row_locks=1 AND i.allow_page_locks=1
           AND i.has_filter=1
           AND REPLACE(REPLACE(i.filter_definition,N'[',N''),N']',N'')=N'(IndexFieldText<>N'''')'
           AND (SELECT COUNT(*) FROM sys.index_columns x
                 WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                   AND (x.key_ordinal>0 OR x.is_included_column=1))=3
           AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                  ON c.object_id=x.object_id AND c.column_id=x.column_id
                 WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                   AND x.key_ordinal BETWEEN 1 AND 2
                   AND x.is_included_column=0 AND x.is_descending_key=0
                   AND c.name=CASE x.key_ordinal WHEN 1 THEN N'IndexFieldTextPrefix'
                                                WHEN 2 THEN N'DocumentId' END)=2
           AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                         ON c.object_id=x.object_id AND c.column_id=x.column_id
                        WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                          AND x.key_ordinal=0 AND x.is_included_column=1
                          AND c.name=N'DocTypeFieldId'))
        THROW 51072, 'The structured-value prefix index is absent or incompatible.', 1;
", null),
			new LongRunningRepairStep(
				"structured-value ends-with key (dbo.DocumentField.IndexFieldTextReversePrefix)", @"
    -- Ends-with and trailing-segment suggestions use separate seek keys. A leading-wildcard
    -- predicate on the 2.5M+ row WELRERIO DocumentField table is deliberately never permitted.
    DECLARE @StructuredSeekDefinitions TABLE
    (
        ColumnName sysname NOT NULL,
        IndexName sysname NOT NULL,
        AddDefinition nvarchar(max) NOT NULL,
        ExpectedNormalizedDefinition nvarchar(max) NOT NULL
    );
    INSERT @StructuredSeekDefinitions
        (ColumnName,IndexName,AddDefinition,ExpectedNormalizedDefinition)
    VALUES
    (N'IndexFieldTextReversePrefix',
     N'IX_DocumentField_IndexFieldTextReversePrefix_DocumentId',
     N'(CONVERT(nvarchar(96),LEFT(REVERSE(IndexFieldText),(96))))',
     N'(convert(nvarchar(96),left(reverse(indexfieldtext),(96))))'),
    (N'IndexFieldTextTrailingDigitsPrefix',
     N'IX_DocumentField_IndexFieldTextTrailingDigitsPrefix_DocumentId',
     N'(CONVERT(nvarchar(96),LEFT(REVERSE(LEFT(REVERSE(IndexFieldText),(PATINDEX(N''%[^0-9]%'',REVERSE(IndexFieldText)+N''X'')-(1)))),(96))))',
     N'(convert(nvarchar(96),left(reverse(left(reverse(indexfieldtext),patindex(n''%[^0-9]%'',reverse(indexfieldtext)+n''x'')-(1))),(96))))');

    -- A step that names no definition would otherwise do nothing and report success.
    IF NOT EXISTS (SELECT 1 FROM @StructuredSeekDefinitions WHERE ColumnName=@StructuredSeekStepColumn)
        THROW 51079, 'The structured-value partial seek step names no known definition.', 1;

    DECLARE structured_seek_cursor CURSOR LOCAL FAST_FORWARD FOR
        SELECT ColumnName,IndexName,AddDefinition,ExpectedNormalizedDefinition
          FROM @StructuredSeekDefinitions
         -- One definition per step, so each key commits on its own.
         WHERE ColumnName=@StructuredSeekStepColumn
         ORDER BY ColumnName;
    DECLARE @StructuredSeekColumn sysname;
    DECLARE @StructuredSeekIndex sysname;
    DECLARE @StructuredSeekAddDefinition nvarchar(max);
    DECLARE @StructuredSeekExpectedDefinition nvarchar(max);
    DECLARE @StructuredSeekSql nvarchar(max);
    OPEN structured_seek_cursor;
    FETCH NEXT FROM structured_seek_cursor INTO
        @StructuredSeekColumn,@StructuredSeekIndex,
        @StructuredSeekAddDefinition,@StructuredSeekExpectedDefinition;
    WHILE @@FETCH_STATUS=0
    BEGIN
        IF COL_LENGTH(N'dbo.DocumentField', @StructuredSeekColumn) IS NULL
        BEGIN
            RAISERROR(N'CC_PROGRESS|Adding search key %s to dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @StructuredSeekColumn, @DocumentFieldRows) WITH NOWAIT;
            SET @StructuredSeekSql=N'ALTER TABLE dbo.DocumentField ADD '
                +QUOTENAME(@StructuredSeekColumn)+N' AS '
                +@StructuredSeekAddDefinition+N' PERSISTED;';
            EXEC sys.sp_executesql @StructuredSeekSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c
              JOIN sys.types t ON c.user_type_id=t.user_type_id
              JOIN sys.computed_columns cc
                ON cc.object_id=c.object_id AND cc.column_id=c.column_id
             WHERE c.object_id=OBJECT_ID(N'dbo.DocumentField')
               AND c.name=@StructuredSeekColumn AND t.name=N'nvarchar'
               AND c.max_length=192 AND c.is_nullable=1 AND c.is_computed=1
               AND cc.is_persisted=1
               -- Strip only the known identifier quoting. Removing every square bracket would
               -- also erase the semantics of PATINDEX's required [^0-9] character class.
               AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(
                     LOWER(cc.definition),N'[indexfieldtext]',N'indexfieldtext'),
                     N'[nvarchar]',N'nvarchar'),N' ',N''),NCHAR(9),N''),
                     NCHAR(10),N''),NCHAR(13),N'') IN (
                   @StructuredSeekExpectedDefinition,
                   -- Add style 0 only to the known outer text CONVERT, never nested formulas.
                   LEFT(@StructuredSeekExpectedDefinition,LEN(@StructuredSeekExpectedDefinition)-2)+N',0))',
                   LEFT(@StructuredSeekExpectedDefinition,LEN(@StructuredSeekExpectedDefinition)-2)+N',(0)))'))
            THROW 51073, 'A structured-value partial seek column has an incompatible physical shape.', 1;

        IF EXISTS (SELECT 1 FROM sys.indexes i
                    WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                      AND i.name=@StructuredSeekIndex
                      AND (i.is_primary_key=1 OR i.is_unique_constraint=1))
            THROW 51074, 'A structured-value partial seek index name is owned by a constraint.', 1;

        IF EXISTS (SELECT 1 FROM sys.indexes i
                    WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                      AND i.name=@StructuredSeekIndex)
           AND NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
               AND i.name=@StructuredSeekIndex
               AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.ignore_dup_key=0
               AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.fill_factor=80 AND i.is_padded=0
               AND i.allow_row_locks=1 AND i.allow_page_locks=1
               AND i.has_filter=1
               AND REPLACE(REPLACE(i.filter_definition,N'[',N''),N']',N'')=N'(IndexFieldText<>N'''')'
               AND EXISTS (SELECT 1 FROM sys.stats s
                            WHERE s.object_id=i.object_id AND s.stats_id=i.index_id
                              AND s.no_recompute=0)
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=3
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                      ON c.object_id=x.object_id AND c.column_id=x.column_id
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND x.key_ordinal BETWEEN 1 AND 2
                       AND x.is_included_column=0 AND x.is_descending_key=0
                       AND c.name=CASE x.key_ordinal WHEN 1 THEN @StructuredSeekColumn
                                                    WHEN 2 THEN N'DocumentId' END)=2
               AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                             ON c.object_id=x.object_id AND c.column_id=x.column_id
                            WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                              AND x.key_ordinal=0 AND x.is_included_column=1
                              AND c.name=N'DocTypeFieldId'))
        BEGIN
            SET @StructuredSeekSql=N'DROP INDEX '+QUOTENAME(@StructuredSeekIndex)
                +N' ON dbo.DocumentField;';
            EXEC sys.sp_executesql @StructuredSeekSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                          AND i.name=@StructuredSeekIndex)
        BEGIN
            RAISERROR(N'CC_PROGRESS|Building index %s on dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @StructuredSeekIndex, @DocumentFieldRows) WITH NOWAIT;
            SET @StructuredSeekSql=N'CREATE NONCLUSTERED INDEX '
                +QUOTENAME(@StructuredSeekIndex)+N' ON dbo.DocumentField('
                +QUOTENAME(@StructuredSeekColumn)+N',DocumentId) INCLUDE(DocTypeFieldId) '
                +N'WHERE IndexFieldText<>N'''' WITH (FILLFACTOR=80);';
            EXEC sys.sp_executesql @StructuredSeekSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
               AND i.name=@StructuredSeekIndex
               AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.ignore_dup_key=0
               AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.fill_factor=80 AND i.is_padded=0
               AND i.allow_row_locks=1 AND i.allow_page_locks=1
               AND i.has_filter=1
               AND REPLACE(REPLACE(i.filter_definition,N'[',N''),N']',N'')=N'(IndexFieldText<>N'''')'
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=3
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                      ON c.object_id=x.object_id AND c.column_id=x.column_id
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND x.key_ordinal BETWEEN 1 AND 2
                       AND x.is_included_column=0 AND x.is_descending_key=0
                       AND c.name=CASE x.key_ordinal WHEN 1 THEN @StructuredSeekColumn
                                                    WHEN 2 THEN N'DocumentId' END)=2
               AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                             ON c.object_id=x.object_id AND c.column_id=x.column_id
                            WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                              AND x.key_ordinal=0 AND x.is_included_column=1
                              AND c.name=N'DocTypeFieldId'))
            THROW 51075, 'A structured-value partial seek index is absent or incompatible.', 1;

        FETCH NEXT FROM structured_seek_cursor INTO
            @StructuredSeekColumn,@StructuredSeekIndex,
            @StructuredSeekAddDefinition,@StructuredSeekExpectedDefinition;
    END
    CLOSE structured_seek_cursor;
    DEALLOCATE structured_seek_cursor;
", "IndexFieldTextReversePrefix"),
			new LongRunningRepairStep(
				"structured-value trailing-digits key (dbo.DocumentField.IndexFieldTextTrailingDigitsPrefix)", @"
    -- Ends-with and trailing-segment suggestions use separate seek keys. A leading-wildcard
    -- predicate on the 2.5M+ row WELRERIO DocumentField table is deliberately never permitted.
    DECLARE @StructuredSeekDefinitions TABLE
    (
        ColumnName sysname NOT NULL,
        IndexName sysname NOT NULL,
        AddDefinition nvarchar(max) NOT NULL,
        ExpectedNormalizedDefinition nvarchar(max) NOT NULL
    );
    INSERT @StructuredSeekDefinitions
        (ColumnName,IndexName,AddDefinition,ExpectedNormalizedDefinition)
    VALUES
    (N'IndexFieldTextReversePrefix',
     N'IX_DocumentField_IndexFieldTextReversePrefix_DocumentId',
     N'(CONVERT(nvarchar(96),LEFT(REVERSE(IndexFieldText),(96))))',
     N'(convert(nvarchar(96),left(reverse(indexfieldtext),(96))))'),
    (N'IndexFieldTextTrailingDigitsPrefix',
     N'IX_DocumentField_IndexFieldTextTrailingDigitsPrefix_DocumentId',
     N'(CONVERT(nvarchar(96),LEFT(REVERSE(LEFT(REVERSE(IndexFieldText),(PATINDEX(N''%[^0-9]%'',REVERSE(IndexFieldText)+N''X'')-(1)))),(96))))',
     N'(convert(nvarchar(96),left(reverse(left(reverse(indexfieldtext),patindex(n''%[^0-9]%'',reverse(indexfieldtext)+n''x'')-(1))),(96))))');

    -- A step that names no definition would otherwise do nothing and report success.
    IF NOT EXISTS (SELECT 1 FROM @StructuredSeekDefinitions WHERE ColumnName=@StructuredSeekStepColumn)
        THROW 51079, 'The structured-value partial seek step names no known definition.', 1;

    DECLARE structured_seek_cursor CURSOR LOCAL FAST_FORWARD FOR
        SELECT ColumnName,IndexName,AddDefinition,ExpectedNormalizedDefinition
          FROM @StructuredSeekDefinitions
         -- One definition per step, so each key commits on its own.
         WHERE ColumnName=@StructuredSeekStepColumn
         ORDER BY ColumnName;
    DECLARE @StructuredSeekColumn sysname;
    DECLARE @StructuredSeekIndex sysname;
    DECLARE @StructuredSeekAddDefinition nvarchar(max);
    DECLARE @StructuredSeekExpectedDefinition nvarchar(max);
    DECLARE @StructuredSeekSql nvarchar(max);
    OPEN structured_seek_cursor;
    FETCH NEXT FROM structured_seek_cursor INTO
        @StructuredSeekColumn,@StructuredSeekIndex,
        @StructuredSeekAddDefinition,@StructuredSeekExpectedDefinition;
    WHILE @@FETCH_STATUS=0
    BEGIN
        IF COL_LENGTH(N'dbo.DocumentField', @StructuredSeekColumn) IS NULL
        BEGIN
            RAISERROR(N'CC_PROGRESS|Adding search key %s to dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @StructuredSeekColumn, @DocumentFieldRows) WITH NOWAIT;
            SET @StructuredSeekSql=N'ALTER TABLE dbo.DocumentField ADD '
                +QUOTENAME(@StructuredSeekColumn)+N' AS '
                +@StructuredSeekAddDefinition+N' PERSISTED;';
            EXEC sys.sp_executesql @StructuredSeekSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c
              JOIN sys.types t ON c.user_type_id=t.user_type_id
              JOIN sys.computed_columns cc
                ON cc.object_id=c.object_id AND cc.column_id=c.column_id
             WHERE c.object_id=OBJECT_ID(N'dbo.DocumentField')
               AND c.name=@StructuredSeekColumn AND t.name=N'nvarchar'
               AND c.max_length=192 AND c.is_nullable=1 AND c.is_computed=1
               AND cc.is_persisted=1
               -- Strip only the known identifier quoting. Removing every square bracket would
               -- also erase the semantics of PATINDEX's required [^0-9] character class.
               AND REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(
                     LOWER(cc.definition),N'[indexfieldtext]',N'indexfieldtext'),
                     N'[nvarchar]',N'nvarchar'),N' ',N''),NCHAR(9),N''),
                     NCHAR(10),N''),NCHAR(13),N'') IN (
                   @StructuredSeekExpectedDefinition,
                   -- Add style 0 only to the known outer text CONVERT, never nested formulas.
                   LEFT(@StructuredSeekExpectedDefinition,LEN(@StructuredSeekExpectedDefinition)-2)+N',0))',
                   LEFT(@StructuredSeekExpectedDefinition,LEN(@StructuredSeekExpectedDefinition)-2)+N',(0)))'))
            THROW 51073, 'A structured-value partial seek column has an incompatible physical shape.', 1;

        IF EXISTS (SELECT 1 FROM sys.indexes i
                    WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                      AND i.name=@StructuredSeekIndex
                      AND (i.is_primary_key=1 OR i.is_unique_constraint=1))
            THROW 51074, 'A structured-value partial seek index name is owned by a constraint.', 1;

        IF EXISTS (SELECT 1 FROM sys.indexes i
                    WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                      AND i.name=@StructuredSeekIndex)
           AND NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
               AND i.name=@StructuredSeekIndex
               AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.ignore_dup_key=0
               AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.fill_factor=80 AND i.is_padded=0
               AND i.allow_row_locks=1 AND i.allow_page_locks=1
               AND i.has_filter=1
               AND REPLACE(REPLACE(i.filter_definition,N'[',N''),N']',N'')=N'(IndexFieldText<>N'''')'
               AND EXISTS (SELECT 1 FROM sys.stats s
                            WHERE s.object_id=i.object_id AND s.stats_id=i.index_id
                              AND s.no_recompute=0)
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=3
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                      ON c.object_id=x.object_id AND c.column_id=x.column_id
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND x.key_ordinal BETWEEN 1 AND 2
                       AND x.is_included_column=0 AND x.is_descending_key=0
                       AND c.name=CASE x.key_ordinal WHEN 1 THEN @StructuredSeekColumn
                                                    WHEN 2 THEN N'DocumentId' END)=2
               AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                             ON c.object_id=x.object_id AND c.column_id=x.column_id
                            WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                              AND x.key_ordinal=0 AND x.is_included_column=1
                              AND c.name=N'DocTypeFieldId'))
        BEGIN
            SET @StructuredSeekSql=N'DROP INDEX '+QUOTENAME(@StructuredSeekIndex)
                +N' ON dbo.DocumentField;';
            EXEC sys.sp_executesql @StructuredSeekSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
                          AND i.name=@StructuredSeekIndex)
        BEGIN
            RAISERROR(N'CC_PROGRESS|Building index %s on dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @StructuredSeekIndex, @DocumentFieldRows) WITH NOWAIT;
            SET @StructuredSeekSql=N'CREATE NONCLUSTERED INDEX '
                +QUOTENAME(@StructuredSeekIndex)+N' ON dbo.DocumentField('
                +QUOTENAME(@StructuredSeekColumn)+N',DocumentId) INCLUDE(DocTypeFieldId) '
                +N'WHERE IndexFieldText<>N'''' WITH (FILLFACTOR=80);';
            EXEC sys.sp_executesql @StructuredSeekSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField')
               AND i.name=@StructuredSeekIndex
               AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.ignore_dup_key=0
               AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.fill_factor=80 AND i.is_padded=0
               AND i.allow_row_locks=1 AND i.allow_page_locks=1
               AND i.has_filter=1
               AND REPLACE(REPLACE(i.filter_definition,N'[',N''),N']',N'')=N'(IndexFieldText<>N'''')'
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=3
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                      ON c.object_id=x.object_id AND c.column_id=x.column_id
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND x.key_ordinal BETWEEN 1 AND 2
                       AND x.is_included_column=0 AND x.is_descending_key=0
                       AND c.name=CASE x.key_ordinal WHEN 1 THEN @StructuredSeekColumn
                                                    WHEN 2 THEN N'DocumentId' END)=2
               AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                             ON c.object_id=x.object_id AND c.column_id=x.column_id
                            WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                              AND x.key_ordinal=0 AND x.is_included_column=1
                              AND c.name=N'DocTypeFieldId'))
            THROW 51075, 'A structured-value partial seek index is absent or incompatible.', 1;

        FETCH NEXT FROM structured_seek_cursor INTO
            @StructuredSeekColumn,@StructuredSeekIndex,
            @StructuredSeekAddDefinition,@StructuredSeekExpectedDefinition;
    END
    CLOSE structured_seek_cursor;
    DEALLOCATE structured_seek_cursor;
", "IndexFieldTextTrailingDigitsPrefix"),
			new LongRunningRepairStep(
				"stored-value suggestion prefix key (dbo.DocumentField.StoredValueNormalizedPrefix)", @"
    -- Stored-value suggestions: normalized indexed discovery only, canonical values unchanged.
    IF COL_LENGTH(N'dbo.DocumentField',N'StoredValueNormalizedPrefix') IS NULL
    BEGIN
        RAISERROR(N'CC_PROGRESS|Adding search key StoredValueNormalizedPrefix to dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @DocumentFieldRows) WITH NOWAIT;
        EXEC(N'ALTER TABLE dbo.DocumentField ADD StoredValueNormalizedPrefix AS (CONVERT(nvarchar(96),LEFT(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE([IndexFieldText],N'' '',N''''),NCHAR(9),N''''),NCHAR(10),N''''),NCHAR(11),N''''),NCHAR(12),N''''),NCHAR(13),N''''),N''.'',N''''),N''-'',N''''),N''/'',N''''),N''('',N''''),N'')'',N''''),96))) PERSISTED;');
        SET @Repaired=1;
    END
    -- Preserve the complete formula, accepting only the equivalent outer CONVERT style 0.
    DECLARE @StoredValueNormalizedPrefixDefinition nvarchar(max)=N'(CONVERT([nvarchar](96),left(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace([IndexFieldText],N'' '',N''''),nchar((9)),N''''),nchar((10)),N''''),nchar((11)),N''''),nchar((12)),N''''),nchar((13)),N''''),N''.'',N''''),N''-'',N''''),N''/'',N''''),N''('',N''''),N'')'',N''''),(96))))';
    IF NOT EXISTS (SELECT 1 FROM sys.computed_columns WHERE object_id=OBJECT_ID(N'dbo.DocumentField') AND name=N'StoredValueNormalizedPrefix' AND is_persisted=1 AND definition COLLATE Latin1_General_100_BIN2 IN (@StoredValueNormalizedPrefixDefinition,
        LEFT(@StoredValueNormalizedPrefixDefinition,LEN(@StoredValueNormalizedPrefixDefinition)-2)+N',0))',
        LEFT(@StoredValueNormalizedPrefixDefinition,LEN(@StoredValueNormalizedPrefixDefinition)-2)+N',(0)))'))
        THROW 51073, 'Stored value suggestion key is incompatible.', 1;
    IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE object_id=OBJECT_ID(N'dbo.DocumentField') AND name=N'IX_DocumentField_NormalizedPrefix_Field')
    BEGIN
        RAISERROR(N'CC_PROGRESS|Building index IX_DocumentField_NormalizedPrefix_Field on dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @DocumentFieldRows) WITH NOWAIT;
        CREATE NONCLUSTERED INDEX IX_DocumentField_NormalizedPrefix_Field ON dbo.DocumentField(DocTypeFieldId,StoredValueNormalizedPrefix,DocumentId);
        SET @Repaired=1;
    END
    IF NOT EXISTS (SELECT 1 FROM sys.indexes i WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField') AND i.name=N'IX_DocumentField_NormalizedPrefix_Field' AND i.type=2 AND i.is_disabled=0 AND i.has_filter=0 AND i.is_unique=0
        AND (SELECT COUNT(*) FROM sys.index_columns k WHERE k.object_id=i.object_id AND k.index_id=i.index_id AND (k.key_ordinal>0 OR k.is_included_column=1))=3
        AND (SELECT COUNT(*) FROM sys.index_columns k JOIN sys.columns c ON c.object_id=k.object_id AND c.column_id=k.column_id WHERE k.object_id=i.object_id AND k.index_id=i.index_id AND k.key_ordinal BETWEEN 1 AND 3 AND k.is_descending_key=0
            AND c.name=CASE k.key_ordinal WHEN 1 THEN N'DocTypeFieldId' WHEN 2 THEN N'StoredValueNormalizedPrefix' WHEN 3 THEN N'DocumentId' END)=3)
        THROW 51074, 'Stored value suggestion index is incompatible.', 1;
", null),
			new LongRunningRepairStep(
				"stored-value suggestion suffix key (dbo.DocumentField.StoredValueNormalizedSuffix)", @"
    IF COL_LENGTH(N'dbo.DocumentField',N'StoredValueNormalizedSuffix') IS NULL
    BEGIN
        RAISERROR(N'CC_PROGRESS|Adding search key StoredValueNormalizedSuffix to dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @DocumentFieldRows) WITH NOWAIT;
        EXEC(N'ALTER TABLE dbo.DocumentField ADD StoredValueNormalizedSuffix AS (CONVERT(nvarchar(96),LEFT(REVERSE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE([IndexFieldText],N'' '',N''''),NCHAR(9),N''''),NCHAR(10),N''''),NCHAR(11),N''''),NCHAR(12),N''''),NCHAR(13),N''''),N''.'',N''''),N''-'',N''''),N''/'',N''''),N''('',N''''),N'')'',N'''')),96))) PERSISTED;');
        SET @Repaired=1;
    END
    -- Preserve the complete formula, accepting only the equivalent outer CONVERT style 0.
    DECLARE @StoredValueNormalizedSuffixDefinition nvarchar(max)=N'(CONVERT([nvarchar](96),left(reverse(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace([IndexFieldText],N'' '',N''''),nchar((9)),N''''),nchar((10)),N''''),nchar((11)),N''''),nchar((12)),N''''),nchar((13)),N''''),N''.'',N''''),N''-'',N''''),N''/'',N''''),N''('',N''''),N'')'',N'''')),(96))))';
    IF NOT EXISTS (SELECT 1 FROM sys.computed_columns WHERE object_id=OBJECT_ID(N'dbo.DocumentField') AND name=N'StoredValueNormalizedSuffix' AND is_persisted=1 AND definition COLLATE Latin1_General_100_BIN2 IN (@StoredValueNormalizedSuffixDefinition,
        LEFT(@StoredValueNormalizedSuffixDefinition,LEN(@StoredValueNormalizedSuffixDefinition)-2)+N',0))',
        LEFT(@StoredValueNormalizedSuffixDefinition,LEN(@StoredValueNormalizedSuffixDefinition)-2)+N',(0)))'))
        THROW 51073, 'Stored value suggestion key is incompatible.', 1;
    IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE object_id=OBJECT_ID(N'dbo.DocumentField') AND name=N'IX_DocumentField_NormalizedSuffix_Field')
    BEGIN
        RAISERROR(N'CC_PROGRESS|Building index IX_DocumentField_NormalizedSuffix_Field on dbo.DocumentField (%I64d rows); large databases can take several minutes', 0, 1, @DocumentFieldRows) WITH NOWAIT;
        CREATE NONCLUSTERED INDEX IX_DocumentField_NormalizedSuffix_Field ON dbo.DocumentField(DocTypeFieldId,StoredValueNormalizedSuffix,DocumentId);
        SET @Repaired=1;
    END
    IF NOT EXISTS (SELECT 1 FROM sys.indexes i WHERE i.object_id=OBJECT_ID(N'dbo.DocumentField') AND i.name=N'IX_DocumentField_NormalizedSuffix_Field' AND i.type=2 AND i.is_disabled=0 AND i.has_filter=0 AND i.is_unique=0
        AND (SELECT COUNT(*) FROM sys.index_columns k WHERE k.object_id=i.object_id AND k.index_id=i.index_id AND (k.key_ordinal>0 OR k.is_included_column=1))=3
        AND (SELECT COUNT(*) FROM sys.index_columns k JOIN sys.columns c ON c.object_id=k.object_id AND c.column_id=k.column_id WHERE k.object_id=i.object_id AND k.index_id=i.index_id AND k.key_ordinal BETWEEN 1 AND 3 AND k.is_descending_key=0
            AND c.name=CASE k.key_ordinal WHEN 1 THEN N'DocTypeFieldId' WHEN 2 THEN N'StoredValueNormalizedSuffix' WHEN 3 THEN N'DocumentId' END)=3)
        THROW 51074, 'Stored value suggestion index is incompatible.', 1;
", null),
		};

		#endregion
	}
}
