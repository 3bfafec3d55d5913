/*
 * Checks and repairs the SQL Server physical schema in one T-SQL batch run inside a single
 * transaction, and returns true when the batch changed anything. The C# side only opens a
 * connection, runs the batch with a long timeout and turns its final scalar into a bool; all the
 * logic lives in the SQL text. Steps gated on the dbo.admLOAValidation row with ID 1 run only when
 * its Version reaches 339, 340 or 341, lies in 342 up to 351, or reaches 352, so each database
 * gets the checks for its recorded level. Any THROW, or any runtime error under XACT_ABORT ON,
 * rolls the whole transaction back and reaches the caller as a SqlException, so a partial repair
 * is not committed.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using Dravobex.NetExt;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Microsoft.Xrm.Sdk.Query;



namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class DB
    {
        #region Schema repair

        /// <summary>
        /// Repairs and verifies the required physical schema invariants inside a single
        /// transaction. Returns true when any repair was made.
        /// </summary>
        private static bool RepairAndVerifySingleTransactionInvariants(string connectionString)
        {
            // Each object follows the same sequence: drop it if it is wrong, create it if it is
            // absent, then verify it again. A same-named index or constraint whose catalog
            // metadata differs from the canonical shape is dropped; the batch throws instead when
            // that name belongs to a primary key. A fresh object is then created, and a final
            // exact query throws a numbered error if the shape still differs. @Repaired becomes 1
            // whenever a step changes something. Statements that reference columns which may not
            // exist yet go through sp_executesql, so SQL Server binds them only when they run. Row
            // counts and the flag come back through OUTPUT parameters such as @Changed and
            // @Repaired.
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = new SqlCommand(@"
SET XACT_ABORT ON;
DECLARE @Repaired bit = 0;

BEGIN TRY
    BEGIN TRANSACTION;

    IF OBJECT_ID(N'dbo.[User]', N'U') IS NULL
        THROW 51002, 'Required Content Central table dbo.User is absent; no physical-schema repair was attempted.', 1;

    IF COL_LENGTH(N'dbo.[User]', N'PasswordModifiedUtc') IS NULL
    BEGIN
        ALTER TABLE dbo.[User] ADD [PasswordModifiedUtc] datetime NULL;
        -- Column-dependent statements must compile only after the ADD completes. Keeping
        -- these statements in the outer batch makes SQL Server bind the missing column
        -- before executing the IF branch and reproduces the original Invalid column error.
        EXEC sys.sp_executesql N'
            UPDATE dbo.[User]
               SET [PasswordModifiedUtc] = GETUTCDATE()
             WHERE [PasswordModifiedUtc] IS NULL;
            ALTER TABLE dbo.[User] ALTER COLUMN [PasswordModifiedUtc] datetime NOT NULL;';
        SET @Repaired = 1;
    END
    ELSE
    BEGIN
        IF NOT EXISTS (
            SELECT 1
              FROM sys.columns c
              JOIN sys.types t ON c.user_type_id = t.user_type_id
             WHERE c.object_id = OBJECT_ID(N'dbo.[User]')
               AND c.name = N'PasswordModifiedUtc'
               AND t.name = N'datetime'
               AND c.is_computed = 0)
            THROW 51000, 'Required column dbo.User.PasswordModifiedUtc is not a writable SQL datetime column; automatic conversion is unsafe.', 1;

        IF EXISTS (
            SELECT 1
              FROM sys.columns
             WHERE object_id = OBJECT_ID(N'dbo.[User]')
               AND name = N'PasswordModifiedUtc'
               AND is_nullable = 1)
        BEGIN
            EXEC sys.sp_executesql N'
                UPDATE dbo.[User]
                   SET [PasswordModifiedUtc] = GETUTCDATE()
                 WHERE [PasswordModifiedUtc] IS NULL;
                ALTER TABLE dbo.[User] ALTER COLUMN [PasswordModifiedUtc] datetime NOT NULL;';
            SET @Repaired = 1;
        END
    END

    IF NOT EXISTS (
        SELECT 1
          FROM sys.columns c
          JOIN sys.types t ON c.user_type_id = t.user_type_id
         WHERE c.object_id = OBJECT_ID(N'dbo.[User]')
           AND c.name = N'PasswordModifiedUtc'
           AND t.name = N'datetime'
           AND c.is_nullable = 0
           AND c.is_computed = 0)
        THROW 51001, 'Required schema invariant dbo.User.PasswordModifiedUtc datetime NOT NULL is absent.', 1;

    -- Historical v303-to-v304 builds retained credential ciphertext, raw provider errors,
    -- filesystem paths, and customer record identifiers in this audit table. Keep only
    -- bounded audit metadata and safe codes, including on already-current databases.
    IF OBJECT_ID(N'dbo.FipsMigrationLog', N'U') IS NOT NULL
    BEGIN
        DECLARE @FipsRowsScrubbed int = 0;
        EXEC sys.sp_executesql N'
            UPDATE dbo.FipsMigrationLog
               SET OldEncryptedValue = NULL,
                   NewEncryptedValue = NULL,
                   RecordID = CASE
                       WHEN (LEFT(RecordID, 6) = N''CCREC-'' AND LEN(RecordID) = 22
                           AND SUBSTRING(RecordID, 7, 16) COLLATE Latin1_General_100_BIN2 NOT LIKE N''%[^0-9A-F]%'')
                           OR RecordID = N''CCREC-LEGACY-WITHHELD''
                           THEN RecordID
                       ELSE N''CCREC-LEGACY-WITHHELD''
                   END,
                   ErrorMessage = CASE
                       WHEN Success = 1 THEN NULL
                       ELSE ''CCDB-MIGRATION-ERROR''
                   END
             WHERE OldEncryptedValue IS NOT NULL
                OR NewEncryptedValue IS NOT NULL
                OR ((LEFT(RecordID, 6) <> N''CCREC-'' OR LEN(RecordID) <> 22
                        OR SUBSTRING(RecordID, 7, 16) COLLATE Latin1_General_100_BIN2 LIKE N''%[^0-9A-F]%'')
                    AND RecordID <> N''CCREC-LEGACY-WITHHELD'')
                OR (Success = 1 AND ErrorMessage IS NOT NULL)
                OR (Success = 0 AND (ErrorMessage IS NULL OR ErrorMessage <> ''CCDB-MIGRATION-ERROR''));
            SET @Changed = @@ROWCOUNT;',
            N'@Changed int OUTPUT', @Changed = @FipsRowsScrubbed OUTPUT;
        IF @FipsRowsScrubbed > 0 SET @Repaired = 1;
    END

    IF EXISTS (SELECT 1 FROM dbo.admLOAValidation WHERE ID = 1 AND Version >= 339)
    BEGIN
        IF COL_LENGTH(N'dbo.admLOAValidation', N'ServerInstanceId') IS NULL
            THROW 51039, 'Required integration server identity column is absent.', 1;
        -- ServerInstanceId does not exist before v339. Keep every reference in a
        -- deferred batch so SQL Server can compile this invariant pass against a
        -- legitimate pre-v339 database without binding the future column early.
        DECLARE @ServerInstanceIdRowsRepaired int = 0;
        EXEC sys.sp_executesql N'
            UPDATE dbo.admLOAValidation SET ServerInstanceId = NEWID()
             WHERE ID = 1 AND ServerInstanceId IS NULL;
            SET @Changed = @@ROWCOUNT;',
            N'@Changed int OUTPUT', @Changed = @ServerInstanceIdRowsRepaired OUTPUT;
        IF @ServerInstanceIdRowsRepaired > 0
            SET @Repaired = 1;
        -- Begin API connection provisioning resource-control repair.
        IF OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning', N'U') IS NULL
        BEGIN
            CREATE TABLE dbo.IntegrationServiceUserProvisioning
            (
                ServiceUserId uniqueidentifier NOT NULL,
                ExpectedUserName nvarchar(50) NOT NULL,
                CreatedUtc datetime2(3) NOT NULL,
                CONSTRAINT PK_IntegrationServiceUserProvisioning
                    PRIMARY KEY CLUSTERED (ServiceUserId)
            );
            SET @Repaired = 1;
        END
        IF OBJECT_ID(N'dbo.IntegrationClient', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationClientSecret', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationClientScope', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationClientCatalogGrant', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationProvisioningPlan', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationOperation', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationObjectBinding', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationDocumentExport', N'U') IS NULL
           OR OBJECT_ID(N'dbo.IntegrationOutbox', N'U') IS NULL
            THROW 51040, 'Required API connection tables are absent.', 1;

        IF (SELECT COUNT(*) FROM sys.columns
             WHERE object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning')) <> 3
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t
                            ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning')
                             AND c.name=N'ServiceUserId' AND t.name=N'uniqueidentifier'
                             AND c.is_nullable=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t
                            ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning')
                             AND c.name=N'ExpectedUserName' AND t.name=N'nvarchar'
                             AND c.max_length=100 AND c.is_nullable=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t
                            ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning')
                             AND c.name=N'CreatedUtc' AND t.name=N'datetime2' AND c.scale=3
                             AND c.is_nullable=0 AND c.is_computed=0)
           OR (SELECT COUNT(*) FROM sys.indexes
                WHERE object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning')
                  AND is_primary_key=1) <> 1
           OR NOT EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning')
                   AND i.name=N'PK_IntegrationServiceUserProvisioning'
                   AND i.type=1 AND i.is_primary_key=1 AND i.is_unique=1
                   AND i.is_disabled=0 AND i.is_hypothetical=0
                   AND (SELECT COUNT(*) FROM sys.index_columns x
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND (x.key_ordinal>0 OR x.is_included_column=1))=1
                   AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                         ON c.object_id=x.object_id AND c.column_id=x.column_id
                        WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                          AND x.key_ordinal=1 AND x.is_included_column=0
                          AND x.is_descending_key=0 AND c.name=N'ServiceUserId'))
           OR EXISTS (SELECT 1 FROM sys.foreign_keys
                       WHERE parent_object_id=OBJECT_ID(N'dbo.IntegrationServiceUserProvisioning'))
            THROW 51053, 'Required service-user provisioning recovery table has an incompatible physical shape.', 1;

        IF EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
               AND i.name=N'IX_IntegrationProvisioningPlan_ClientExpiry'
               AND NOT (
                    i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
                    AND i.is_primary_key=0 AND i.is_disabled=0 AND i.is_hypothetical=0
                    AND i.has_filter=0 AND i.filter_definition IS NULL
                    AND (SELECT COUNT(*) FROM sys.index_columns x
                          WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                            AND (x.key_ordinal>0 OR x.is_included_column=1))=2
                    AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                           ON c.object_id=x.object_id AND c.column_id=x.column_id
                          WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                            AND x.key_ordinal BETWEEN 1 AND 2
                            AND x.is_included_column=0 AND x.is_descending_key=0
                            AND c.name=CASE x.key_ordinal WHEN 1 THEN N'ClientId'
                                                       WHEN 2 THEN N'ExpiresUtc' END)=2))
        BEGIN
            IF EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
                          AND i.name=N'IX_IntegrationProvisioningPlan_ClientExpiry'
                          AND i.is_primary_key=1)
                THROW 51054, 'A primary key is using the required provisioning-plan expiry-index name.', 1;
            IF EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
                          AND i.name=N'IX_IntegrationProvisioningPlan_ClientExpiry'
                          AND i.is_unique_constraint=1)
                ALTER TABLE dbo.IntegrationProvisioningPlan
                    DROP CONSTRAINT IX_IntegrationProvisioningPlan_ClientExpiry;
            ELSE
                DROP INDEX IX_IntegrationProvisioningPlan_ClientExpiry
                    ON dbo.IntegrationProvisioningPlan;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (SELECT 1 FROM sys.indexes
                        WHERE object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
                          AND name=N'IX_IntegrationProvisioningPlan_ClientExpiry')
        BEGIN
            CREATE NONCLUSTERED INDEX IX_IntegrationProvisioningPlan_ClientExpiry
                ON dbo.IntegrationProvisioningPlan (ClientId, ExpiresUtc);
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
               AND i.name=N'IX_IntegrationProvisioningPlan_ClientExpiry'
               AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.has_filter=0 AND i.filter_definition IS NULL
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=2
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                      ON c.object_id=x.object_id AND c.column_id=x.column_id
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND x.key_ordinal BETWEEN 1 AND 2
                       AND x.is_included_column=0 AND x.is_descending_key=0
                       AND c.name=CASE x.key_ordinal WHEN 1 THEN N'ClientId'
                                                  WHEN 2 THEN N'ExpiresUtc' END)=2)
            THROW 51055, 'Required provisioning-plan expiry index has an incompatible physical shape.', 1;

        IF EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
               AND i.name=N'IX_IntegrationProvisioningPlan_Expiry'
               AND NOT (
                    i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
                    AND i.is_primary_key=0 AND i.ignore_dup_key=0
                    AND i.is_disabled=0 AND i.is_hypothetical=0
                    AND i.has_filter=0 AND i.filter_definition IS NULL
                    AND (SELECT COUNT(*) FROM sys.index_columns x
                          WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                            AND (x.key_ordinal>0 OR x.is_included_column=1))=2
                    AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                           ON c.object_id=x.object_id AND c.column_id=x.column_id
                          WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                            AND x.key_ordinal BETWEEN 1 AND 2
                            AND x.is_included_column=0 AND x.is_descending_key=0
                            AND c.name=CASE x.key_ordinal WHEN 1 THEN N'ExpiresUtc'
                                                       WHEN 2 THEN N'Id' END)=2))
        BEGIN
            IF EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
                          AND i.name=N'IX_IntegrationProvisioningPlan_Expiry'
                          AND i.is_primary_key=1)
                THROW 51056, 'A primary key is using the required global provisioning-plan expiry-index name.', 1;
            IF EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
                          AND i.name=N'IX_IntegrationProvisioningPlan_Expiry'
                          AND i.is_unique_constraint=1)
                ALTER TABLE dbo.IntegrationProvisioningPlan
                    DROP CONSTRAINT IX_IntegrationProvisioningPlan_Expiry;
            ELSE
                DROP INDEX IX_IntegrationProvisioningPlan_Expiry
                    ON dbo.IntegrationProvisioningPlan;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (SELECT 1 FROM sys.indexes
                        WHERE object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
                          AND name=N'IX_IntegrationProvisioningPlan_Expiry')
        BEGIN
            CREATE NONCLUSTERED INDEX IX_IntegrationProvisioningPlan_Expiry
                ON dbo.IntegrationProvisioningPlan (ExpiresUtc, Id);
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationProvisioningPlan')
               AND i.name=N'IX_IntegrationProvisioningPlan_Expiry'
               AND i.type=2 AND i.is_unique=0 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.ignore_dup_key=0
               AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.has_filter=0 AND i.filter_definition IS NULL
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=2
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                      ON c.object_id=x.object_id AND c.column_id=x.column_id
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND x.key_ordinal BETWEEN 1 AND 2
                       AND x.is_included_column=0 AND x.is_descending_key=0
                       AND c.name=CASE x.key_ordinal WHEN 1 THEN N'ExpiresUtc'
                                                  WHEN 2 THEN N'Id' END)=2)
            THROW 51057, 'Required global provisioning-plan expiry index has an incompatible physical shape.', 1;
        -- End API connection provisioning resource-control repair.
        -- CreatedByUserId is retained audit attribution. It must survive deletion of
        -- the human administrator who created the connection, so remove the early-v339
        -- ownership-style foreign key while preserving the service-identity FK. No
        -- foreign key of any target belongs on this immutable audit column.
        DECLARE @CreatedByForeignKey sysname;
        DECLARE @DropIntegrationForeignKeySql nvarchar(max);
        WHILE 1 = 1
        BEGIN
            SET @CreatedByForeignKey = NULL;
            SELECT TOP (1) @CreatedByForeignKey = fk.[name]
              FROM sys.foreign_keys fk
              JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
              JOIN sys.columns parentColumn
                ON parentColumn.object_id = fkc.parent_object_id
               AND parentColumn.column_id = fkc.parent_column_id
             WHERE fk.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
               AND parentColumn.[name] = N'CreatedByUserId';
            IF @CreatedByForeignKey IS NULL BREAK;
            SET @DropIntegrationForeignKeySql =
                N'ALTER TABLE dbo.IntegrationClient DROP CONSTRAINT ' +
                QUOTENAME(@CreatedByForeignKey) + N';';
            EXEC sys.sp_executesql @DropIntegrationForeignKeySql;
            SET @Repaired = 1;
        END

        -- Preserve exactly one trusted, enabled, single-column NO ACTION foreign
        -- key from IntegrationClient.ServiceUserId to User.Id. A constraint that is
        -- disabled, untrusted, cascading, composite, or pointed at another column
        -- is not the durable identity protection required by this binary.
        DECLARE @ServiceUserForeignKeyCount int;
        DECLARE @ExactServiceUserForeignKeyCount int;
        SELECT @ServiceUserForeignKeyCount = COUNT(DISTINCT fk.object_id)
          FROM sys.foreign_keys fk
          JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
          JOIN sys.columns parentColumn
            ON parentColumn.object_id = fkc.parent_object_id
           AND parentColumn.column_id = fkc.parent_column_id
         WHERE fk.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
           AND parentColumn.[name] = N'ServiceUserId';
        SELECT @ExactServiceUserForeignKeyCount = COUNT(*)
          FROM sys.foreign_keys fk
          JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
          JOIN sys.columns parentColumn
            ON parentColumn.object_id = fkc.parent_object_id
           AND parentColumn.column_id = fkc.parent_column_id
          JOIN sys.columns referencedColumn
            ON referencedColumn.object_id = fkc.referenced_object_id
           AND referencedColumn.column_id = fkc.referenced_column_id
         WHERE fk.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
           AND fk.referenced_object_id = OBJECT_ID(N'dbo.[User]')
           AND parentColumn.[name] = N'ServiceUserId'
           AND referencedColumn.[name] = N'Id'
           AND fk.is_disabled = 0
           AND fk.is_not_trusted = 0
           AND fk.delete_referential_action = 0
           AND fk.update_referential_action = 0
           AND (SELECT COUNT(*)
                  FROM sys.foreign_key_columns allColumns
                 WHERE allColumns.constraint_object_id = fk.object_id) = 1;
        IF @ServiceUserForeignKeyCount <> 1 OR @ExactServiceUserForeignKeyCount <> 1
        BEGIN
            DECLARE @ServiceUserForeignKey sysname;
            WHILE 1 = 1
            BEGIN
                SET @ServiceUserForeignKey = NULL;
                SELECT TOP (1) @ServiceUserForeignKey = fk.[name]
                  FROM sys.foreign_keys fk
                  JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
                  JOIN sys.columns parentColumn
                    ON parentColumn.object_id = fkc.parent_object_id
                   AND parentColumn.column_id = fkc.parent_column_id
                 WHERE fk.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
                   AND parentColumn.[name] = N'ServiceUserId';
                IF @ServiceUserForeignKey IS NULL BREAK;
                SET @DropIntegrationForeignKeySql =
                    N'ALTER TABLE dbo.IntegrationClient DROP CONSTRAINT ' +
                    QUOTENAME(@ServiceUserForeignKey) + N';';
                EXEC sys.sp_executesql @DropIntegrationForeignKeySql;
            END
            ALTER TABLE dbo.IntegrationClient WITH CHECK
              ADD CONSTRAINT [FK_IntegrationClient_ServiceUser]
              FOREIGN KEY ([ServiceUserId]) REFERENCES dbo.[User] ([Id]);
            ALTER TABLE dbo.IntegrationClient
              CHECK CONSTRAINT [FK_IntegrationClient_ServiceUser];
            SET @Repaired = 1;
        END
        IF (SELECT COUNT(DISTINCT fk.object_id)
              FROM sys.foreign_keys fk
              JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
              JOIN sys.columns parentColumn
                ON parentColumn.object_id = fkc.parent_object_id
               AND parentColumn.column_id = fkc.parent_column_id
             WHERE fk.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
               AND parentColumn.[name] = N'ServiceUserId') <> 1
           OR NOT EXISTS (
              SELECT 1
                FROM sys.foreign_keys fk
                JOIN sys.foreign_key_columns fkc ON fkc.constraint_object_id = fk.object_id
                JOIN sys.columns parentColumn
                  ON parentColumn.object_id = fkc.parent_object_id
                 AND parentColumn.column_id = fkc.parent_column_id
                JOIN sys.columns referencedColumn
                  ON referencedColumn.object_id = fkc.referenced_object_id
                 AND referencedColumn.column_id = fkc.referenced_column_id
               WHERE fk.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
                 AND fk.referenced_object_id = OBJECT_ID(N'dbo.[User]')
                 AND parentColumn.[name] = N'ServiceUserId'
                 AND referencedColumn.[name] = N'Id'
                 AND fk.is_disabled = 0
                 AND fk.is_not_trusted = 0
                 AND fk.delete_referential_action = 0
                 AND fk.update_referential_action = 0
                 AND (SELECT COUNT(*)
                        FROM sys.foreign_key_columns allColumns
                       WHERE allColumns.constraint_object_id = fk.object_id) = 1)
            THROW 51044, 'Required exact API-connection service-user foreign key is absent.', 1;

        -- A service identity is a one-to-one lifecycle boundary. Replace a corrupt
        -- same-named index only when its complete shape/options are noncanonical.
        -- Exact-index creation is the fail-closed duplicate-data check.
        IF EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND i.name=N'UX_IntegrationClient_ServiceUserId'
               AND NOT (
                    i.type=2 AND i.is_unique=1 AND i.is_unique_constraint=0
                    AND i.is_primary_key=0 AND i.ignore_dup_key=0
                    AND i.is_disabled=0 AND i.is_hypothetical=0
                    AND i.has_filter=0 AND i.filter_definition IS NULL
                    AND (SELECT COUNT(*) FROM sys.index_columns allColumns
                          WHERE allColumns.object_id=i.object_id AND allColumns.index_id=i.index_id
                            AND (allColumns.key_ordinal>0 OR allColumns.is_included_column=1))=1
                    AND EXISTS (SELECT 1 FROM sys.index_columns serviceKey JOIN sys.columns c
                          ON c.object_id=serviceKey.object_id AND c.column_id=serviceKey.column_id
                         WHERE serviceKey.object_id=i.object_id AND serviceKey.index_id=i.index_id
                           AND serviceKey.key_ordinal=1 AND serviceKey.is_included_column=0
                           AND serviceKey.is_descending_key=0 AND c.name=N'ServiceUserId')))
        BEGIN
            IF EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClient')
                   AND i.name=N'UX_IntegrationClient_ServiceUserId'
                   AND i.is_primary_key=1)
                THROW 51052, 'A primary key is using the required API-connection service-user index name.', 1;

            IF EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClient')
                   AND i.name=N'UX_IntegrationClient_ServiceUserId'
                   AND i.is_unique_constraint=1)
            BEGIN
                SET @DropIntegrationForeignKeySql =
                    N'ALTER TABLE dbo.IntegrationClient DROP CONSTRAINT ' +
                    QUOTENAME(N'UX_IntegrationClient_ServiceUserId') + N';';
                EXEC sys.sp_executesql @DropIntegrationForeignKeySql;
            END
            ELSE
                DROP INDEX UX_IntegrationClient_ServiceUserId
                    ON dbo.IntegrationClient;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND i.name=N'UX_IntegrationClient_ServiceUserId')
        BEGIN
            CREATE UNIQUE NONCLUSTERED INDEX UX_IntegrationClient_ServiceUserId
                ON dbo.IntegrationClient (ServiceUserId);
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND i.name=N'UX_IntegrationClient_ServiceUserId'
               AND i.type=2 AND i.is_unique=1 AND i.is_unique_constraint=0
               AND i.is_primary_key=0 AND i.ignore_dup_key=0
               AND i.is_disabled=0 AND i.is_hypothetical=0
               AND i.has_filter=0 AND i.filter_definition IS NULL
               AND (SELECT COUNT(*) FROM sys.index_columns allColumns
                     WHERE allColumns.object_id=i.object_id AND allColumns.index_id=i.index_id
                       AND (allColumns.key_ordinal>0 OR allColumns.is_included_column=1))=1
               AND EXISTS (SELECT 1 FROM sys.index_columns serviceKey JOIN sys.columns c
                     ON c.object_id=serviceKey.object_id AND c.column_id=serviceKey.column_id
                    WHERE serviceKey.object_id=i.object_id AND serviceKey.index_id=i.index_id
                      AND serviceKey.key_ordinal=1 AND serviceKey.is_included_column=0
                      AND serviceKey.is_descending_key=0 AND c.name=N'ServiceUserId'))
            THROW 51050, 'Required exact API-connection service-user unique index is absent.', 1;
        -- End exact service identity unique index repair.
        IF EXISTS (
            SELECT 1
              FROM sys.foreign_key_columns fkc
              JOIN sys.columns parentColumn
                ON parentColumn.object_id = fkc.parent_object_id
               AND parentColumn.column_id = fkc.parent_column_id
             WHERE fkc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
               AND parentColumn.[name] = N'CreatedByUserId')
            THROW 51045, 'API-connection creator attribution still blocks administrator deletion.', 1;
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'UploadLeaseId') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD UploadLeaseId uniqueidentifier NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'UploadLeaseExpiresUtc') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD UploadLeaseExpiresUtc datetime2(3) NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'WorkflowCommandJson') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD WorkflowCommandJson nvarchar(max) NULL;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'WorkflowCommandJson' AND t.name=N'nvarchar'
               AND c.max_length=-1 AND c.is_nullable=1 AND c.is_computed=0)
            THROW 51042, 'Required workflow-command snapshot column is incompatible.', 1;
        IF COL_LENGTH(N'dbo.IntegrationOutbox', N'ConsumedUtc') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationOutbox ADD ConsumedUtc datetime2(3) NULL;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationOutbox')
               AND c.name=N'ConsumedUtc' AND t.name=N'datetime2'
               AND c.scale=3 AND c.is_nullable=1 AND c.is_computed=0)
            THROW 51043, 'Required outbox-consumption column is incompatible.', 1;
        -- Use a fixed default for new indexes. Existing fill factors are DBA tuning,
        -- independent of the required unique keys and filters.
        DECLARE @RequiredUniqueIndexes table
        (
            IndexName sysname NOT NULL, TableName sysname NOT NULL,
            Key1 sysname NOT NULL, Key2 sysname NULL, Key3 sysname NULL,
            KeyCount int NOT NULL
        );
        INSERT @RequiredUniqueIndexes VALUES
          (N'UX_IntegrationClient_Name',N'IntegrationClient',N'Name',NULL,NULL,1),
          (N'UX_IntegrationOperation_ExternalKey',N'IntegrationOperation',N'ClientId',N'Kind',N'ExternalIdempotencyKey',3),
          (N'UX_IntegrationDocumentExport_External',N'IntegrationDocumentExport',N'ClientId',N'InstallationId',N'ExportId',3),
          (N'UX_IntegrationOutbox_Intent',N'IntegrationOutbox',N'OperationId',N'IntentKind',NULL,2);
        DECLARE @RequiredIndexName sysname, @RequiredIndexTable sysname,
                @RequiredKey1 sysname, @RequiredKey2 sysname, @RequiredKey3 sysname,
                @RequiredKeyCount int, @RequiredIndexSql nvarchar(max);
        DECLARE required_index_cursor CURSOR LOCAL FAST_FORWARD FOR
            SELECT IndexName,TableName,Key1,Key2,Key3,KeyCount FROM @RequiredUniqueIndexes;
        OPEN required_index_cursor;
        FETCH NEXT FROM required_index_cursor INTO @RequiredIndexName,@RequiredIndexTable,
            @RequiredKey1,@RequiredKey2,@RequiredKey3,@RequiredKeyCount;
        WHILE @@FETCH_STATUS = 0
        BEGIN
            IF EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.'+@RequiredIndexTable)
                   AND i.name=@RequiredIndexName
                   AND NOT (
                        i.type=2 AND i.is_unique=1 AND i.is_unique_constraint=0
                        AND i.is_primary_key=0 AND i.ignore_dup_key=0
                        AND i.is_disabled=0 AND i.is_hypothetical=0
                        AND i.is_padded=0
                        AND i.allow_row_locks=1 AND i.allow_page_locks=1
                        AND EXISTS (SELECT 1 FROM sys.stats stats
                                     WHERE stats.object_id=i.object_id AND stats.stats_id=i.index_id
                                       AND stats.no_recompute=0)
                        AND i.has_filter=0 AND i.filter_definition IS NULL
                        AND (SELECT COUNT(*) FROM sys.index_columns x
                              WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                                AND (x.key_ordinal>0 OR x.is_included_column=1))=@RequiredKeyCount
                        AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                               ON c.object_id=x.object_id AND c.column_id=x.column_id
                              WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                                AND x.key_ordinal BETWEEN 1 AND @RequiredKeyCount
                                AND x.is_included_column=0 AND x.is_descending_key=0
                                AND c.name=CASE x.key_ordinal WHEN 1 THEN @RequiredKey1
                                  WHEN 2 THEN @RequiredKey2 WHEN 3 THEN @RequiredKey3 END)=@RequiredKeyCount))
            BEGIN
                IF EXISTS (SELECT 1 FROM sys.indexes i
                            WHERE i.object_id=OBJECT_ID(N'dbo.'+@RequiredIndexTable)
                              AND i.name=@RequiredIndexName
                              AND i.is_primary_key=1)
                    THROW 51052, 'A required API connection unique-index name is occupied by a primary key; automatic repair is unsafe.', 1;
                IF EXISTS (SELECT 1 FROM sys.indexes i
                            WHERE i.object_id=OBJECT_ID(N'dbo.'+@RequiredIndexTable)
                              AND i.name=@RequiredIndexName
                              AND i.is_unique_constraint=1)
                    SET @RequiredIndexSql=N'ALTER TABLE dbo.'+QUOTENAME(@RequiredIndexTable)+
                        N' DROP CONSTRAINT '+QUOTENAME(@RequiredIndexName)+N';';
                ELSE
                    SET @RequiredIndexSql=N'DROP INDEX '+QUOTENAME(@RequiredIndexName)+
                        N' ON dbo.'+QUOTENAME(@RequiredIndexTable)+N';';
                EXEC sys.sp_executesql @RequiredIndexSql;
                SET @Repaired=1;
            END
            IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                            WHERE i.object_id=OBJECT_ID(N'dbo.'+@RequiredIndexTable)
                              AND i.name=@RequiredIndexName)
            BEGIN
                SET @RequiredIndexSql=N'CREATE UNIQUE NONCLUSTERED INDEX '+
                    QUOTENAME(@RequiredIndexName)+N' ON dbo.'+QUOTENAME(@RequiredIndexTable)+
                    N' ('+QUOTENAME(@RequiredKey1)+
                    CASE WHEN @RequiredKeyCount>1 THEN N','+QUOTENAME(@RequiredKey2) ELSE N'' END+
                    CASE WHEN @RequiredKeyCount>2 THEN N','+QUOTENAME(@RequiredKey3) ELSE N'' END+N') WITH (FILLFACTOR = 100);';
                EXEC sys.sp_executesql @RequiredIndexSql;
                SET @Repaired=1;
            END
            IF NOT EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.'+@RequiredIndexTable)
                   AND i.name=@RequiredIndexName
                   AND i.type=2 AND i.is_unique=1 AND i.is_unique_constraint=0
                   AND i.is_primary_key=0 AND i.ignore_dup_key=0
                   AND i.is_disabled=0 AND i.is_hypothetical=0
                   AND i.is_padded=0
                   AND i.allow_row_locks=1 AND i.allow_page_locks=1
                   AND EXISTS (SELECT 1 FROM sys.stats stats
                                WHERE stats.object_id=i.object_id AND stats.stats_id=i.index_id
                                  AND stats.no_recompute=0)
                   AND i.has_filter=0 AND i.filter_definition IS NULL
                   AND (SELECT COUNT(*) FROM sys.index_columns x
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND (x.key_ordinal>0 OR x.is_included_column=1))=@RequiredKeyCount
                   AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                          ON c.object_id=x.object_id AND c.column_id=x.column_id
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND x.key_ordinal BETWEEN 1 AND @RequiredKeyCount
                           AND x.is_included_column=0 AND x.is_descending_key=0
                           AND c.name=CASE x.key_ordinal WHEN 1 THEN @RequiredKey1
                             WHEN 2 THEN @RequiredKey2 WHEN 3 THEN @RequiredKey3 END)=@RequiredKeyCount)
                THROW 51051, 'A required API connection unique index has an incompatible physical shape.', 1;
            FETCH NEXT FROM required_index_cursor INTO @RequiredIndexName,@RequiredIndexTable,
                @RequiredKey1,@RequiredKey2,@RequiredKey3,@RequiredKeyCount;
        END
        CLOSE required_index_cursor;
        DEALLOCATE required_index_cursor;
    END

    IF EXISTS (SELECT 1 FROM dbo.admLOAValidation WHERE ID = 1 AND Version >= 340)
    BEGIN
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'CleanupPath') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD CleanupPath nvarchar(2048) NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'CleanupRoot') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD CleanupRoot nvarchar(2048) NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'CleanupFileIdentity') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD CleanupFileIdentity binary(20) NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'CleanupCreatedUtc') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD CleanupCreatedUtc datetime2(3) NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'StagingCleanupUtc') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD StagingCleanupUtc datetime2(3) NULL;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'StagingCleanupAvailableUtc') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD StagingCleanupAvailableUtc datetime2(3) NOT NULL
              CONSTRAINT DF_IntegrationDocumentExport_StagingCleanupAvailableUtc DEFAULT (SYSUTCDATETIME()) WITH VALUES;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'StagingCleanupAttemptCount') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD StagingCleanupAttemptCount int NOT NULL
              CONSTRAINT DF_IntegrationDocumentExport_StagingCleanupAttemptCount DEFAULT (0) WITH VALUES;
            SET @Repaired = 1;
        END
        IF COL_LENGTH(N'dbo.IntegrationDocumentExport', N'StagingCleanupLastError') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationDocumentExport ADD StagingCleanupLastError nvarchar(500) NULL;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'StagingCleanupUtc' AND t.name=N'datetime2' AND c.scale=3
               AND c.is_nullable=1 AND c.is_computed=0)
            THROW 51055, 'The document staging cleanup marker is incompatible.', 1;
        IF NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'StagingCleanupAvailableUtc' AND t.name=N'datetime2' AND c.scale=3
               AND c.is_nullable=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'StagingCleanupAttemptCount' AND t.name=N'int'
               AND c.is_nullable=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'StagingCleanupLastError' AND t.name=N'nvarchar' AND c.max_length=1000
               AND c.is_nullable=1 AND c.is_computed=0)
            THROW 51055, 'The document staging cleanup retry state is incompatible.', 1;
        IF NOT EXISTS (SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND cc.name=N'CK_IntegrationDocumentExport_StagingCleanupAttemptCount'
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND REPLACE(REPLACE(REPLACE(cc.definition,N'[',N''),N']',N''),N' ',N'')=
                   N'(StagingCleanupAttemptCount>=(0))')
        BEGIN
            IF OBJECT_ID(N'dbo.CK_IntegrationDocumentExport_StagingCleanupAttemptCount',N'C') IS NOT NULL
                ALTER TABLE dbo.IntegrationDocumentExport DROP CONSTRAINT CK_IntegrationDocumentExport_StagingCleanupAttemptCount;
            EXEC sys.sp_executesql N'ALTER TABLE dbo.IntegrationDocumentExport WITH CHECK ADD
              CONSTRAINT CK_IntegrationDocumentExport_StagingCleanupAttemptCount
              CHECK (StagingCleanupAttemptCount>=0);';
            SET @Repaired = 1;
        END
        IF EXISTS (SELECT 1 FROM sys.indexes WHERE object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
            AND name=N'IX_IntegrationDocumentExport_StagingCleanup') AND NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND i.name=N'IX_IntegrationDocumentExport_StagingCleanup'
               AND i.is_unique=0 AND i.is_disabled=0 AND i.is_hypothetical=0 AND i.has_filter=1
               AND i.filter_definition=N'([StagingCleanupUtc] IS NULL)'
               AND (SELECT COUNT(*) FROM sys.index_columns ic JOIN sys.columns c
                      ON c.object_id=ic.object_id AND c.column_id=ic.column_id
                     WHERE ic.object_id=i.object_id AND ic.index_id=i.index_id
                        AND ic.key_ordinal=1 AND ic.is_included_column=0 AND c.name=N'StagingCleanupAvailableUtc')=1
               AND (SELECT COUNT(*) FROM sys.index_columns ic JOIN sys.columns c
                      ON c.object_id=ic.object_id AND c.column_id=ic.column_id
                     WHERE ic.object_id=i.object_id AND ic.index_id=i.index_id
                       AND ic.key_ordinal=2 AND ic.is_included_column=0 AND c.name=N'OperationId')=1
               AND (SELECT COUNT(*) FROM sys.index_columns ic
                     WHERE ic.object_id=i.object_id AND ic.index_id=i.index_id)=2)
        BEGIN
            DROP INDEX IX_IntegrationDocumentExport_StagingCleanup ON dbo.IntegrationDocumentExport;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
            AND name=N'IX_IntegrationDocumentExport_StagingCleanup')
        BEGIN
            EXEC sys.sp_executesql N'CREATE NONCLUSTERED INDEX IX_IntegrationDocumentExport_StagingCleanup
              ON dbo.IntegrationDocumentExport(StagingCleanupAvailableUtc,OperationId)
              WHERE StagingCleanupUtc IS NULL;';
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'CleanupPath' AND t.name=N'nvarchar' AND c.max_length=4096
               AND c.is_nullable=1 AND c.is_computed=0)
           OR NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'CleanupRoot' AND t.name=N'nvarchar' AND c.max_length=4096
               AND c.is_nullable=1 AND c.is_computed=0)
           OR NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'CleanupFileIdentity' AND t.name=N'binary' AND c.max_length=20
               AND c.is_nullable=1 AND c.is_computed=0)
           OR NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND c.name=N'CleanupCreatedUtc' AND t.name=N'datetime2' AND c.scale=3
               AND c.is_nullable=1 AND c.is_computed=0)
            THROW 51053, 'The document cleanup receipt columns are incompatible.', 1;
        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N'dbo.IntegrationDocumentExport')
               AND cc.name=N'CK_IntegrationDocumentExport_CleanupReceipt'
               AND cc.is_disabled=0 AND cc.is_not_trusted=0 AND cc.is_not_for_replication=0)
        BEGIN
            IF OBJECT_ID(N'dbo.CK_IntegrationDocumentExport_CleanupReceipt', N'C') IS NOT NULL
                ALTER TABLE dbo.IntegrationDocumentExport
                  DROP CONSTRAINT CK_IntegrationDocumentExport_CleanupReceipt;
            EXEC sys.sp_executesql N'
              ALTER TABLE dbo.IntegrationDocumentExport WITH CHECK
                ADD CONSTRAINT CK_IntegrationDocumentExport_CleanupReceipt CHECK
                ((CleanupPath IS NULL AND CleanupRoot IS NULL AND CleanupFileIdentity IS NULL AND CleanupCreatedUtc IS NULL)
                 OR (CleanupPath IS NOT NULL AND CleanupRoot IS NOT NULL AND CleanupCreatedUtc IS NOT NULL));';
            SET @Repaired = 1;
        END

        IF COL_LENGTH(N'dbo.IntegrationClient', N'ProfileId') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationClient ADD ProfileId varchar(64) NULL;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND c.name=N'ProfileId' AND t.name=N'varchar' AND c.is_computed=0)
            THROW 51047, 'Required API connection profile column is incompatible.', 1;

        DECLARE @ApiConstraintName sysname;
        DECLARE @ApiInvariantRepairSql nvarchar(max);
        DECLARE @ApiProfileColumnId int = COLUMNPROPERTY(
            OBJECT_ID(N'dbo.IntegrationClient'), N'ProfileId', N'ColumnId');

        WHILE 1 = 1
        BEGIN
            SET @ApiConstraintName = NULL;
            SELECT TOP (1) @ApiConstraintName = cc.name
              FROM sys.check_constraints cc
             WHERE cc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
               AND (cc.name = N'CK_IntegrationClient_ProfileId'
                    OR EXISTS (
                        SELECT 1 FROM sys.sql_expression_dependencies dependency
                         WHERE dependency.referencing_id = cc.object_id
                           AND dependency.referenced_id = cc.parent_object_id
                           AND dependency.referenced_minor_id = @ApiProfileColumnId))
               AND NOT (
                    cc.name = N'CK_IntegrationClient_ProfileId'
                    AND cc.is_disabled = 0
                    AND cc.is_not_trusted = 0
                    AND cc.is_not_for_replication = 0
                    /* SQL 2012 omits the otherwise equivalent parentheses around
                       column references. Normalize only that exact token; do not
                       strip spaces/brackets globally because that would also alter
                       identifiers and string literals. */
                    AND REPLACE(cc.definition, N'([ProfileId])', N'[ProfileId]')
                        COLLATE Latin1_General_100_BIN2 =
                        N'([ProfileId] collate Latin1_General_100_BIN2=''capturepoint'' OR [ProfileId] collate Latin1_General_100_BIN2=''custom'' OR [ProfileId] collate Latin1_General_100_BIN2=''paige'')');
            IF @ApiConstraintName IS NULL BREAK;
            SET @ApiInvariantRepairSql =
                N'ALTER TABLE dbo.IntegrationClient DROP CONSTRAINT ' +
                QUOTENAME(@ApiConstraintName) + N';';
            EXEC sys.sp_executesql @ApiInvariantRepairSql;
            SET @Repaired = 1;
        END

        SET @ApiConstraintName = NULL;
        SELECT @ApiConstraintName = dc.name
          FROM sys.default_constraints dc
         WHERE dc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
           AND dc.parent_column_id = @ApiProfileColumnId;
        IF @ApiConstraintName IS NOT NULL AND NOT EXISTS (
            SELECT 1 FROM sys.default_constraints dc
             WHERE dc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClient')
               AND dc.parent_column_id = @ApiProfileColumnId
               AND dc.name = N'DF_IntegrationClient_ProfileId'
               AND dc.definition COLLATE Latin1_General_100_BIN2 = N'(''capturepoint'')')
        BEGIN
            SET @ApiInvariantRepairSql =
                N'ALTER TABLE dbo.IntegrationClient DROP CONSTRAINT ' +
                QUOTENAME(@ApiConstraintName) + N';';
            EXEC sys.sp_executesql @ApiInvariantRepairSql;
            SET @Repaired = 1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND c.name=N'ProfileId' AND t.name=N'varchar'
               AND c.max_length=64 AND c.is_nullable=0 AND c.is_computed=0)
            SET @Repaired = 1;
        IF NOT EXISTS (
            SELECT 1 FROM sys.default_constraints dc
             WHERE dc.parent_object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND dc.parent_column_id=@ApiProfileColumnId
               AND dc.name=N'DF_IntegrationClient_ProfileId'
               AND dc.definition COLLATE Latin1_General_100_BIN2=N'(''capturepoint'')')
            SET @Repaired = 1;
        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N'dbo.IntegrationClient')
               AND cc.name=N'CK_IntegrationClient_ProfileId'
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND cc.is_not_for_replication=0
               AND REPLACE(cc.definition,N'([ProfileId])',N'[ProfileId]')
                   COLLATE Latin1_General_100_BIN2=
                   N'([ProfileId] collate Latin1_General_100_BIN2=''capturepoint'' OR [ProfileId] collate Latin1_General_100_BIN2=''custom'' OR [ProfileId] collate Latin1_General_100_BIN2=''paige'')')
            SET @Repaired = 1;

        EXEC sys.sp_executesql N'
            UPDATE dbo.IntegrationClient
               SET ProfileId = CASE
                   WHEN ProfileId IS NULL OR LTRIM(RTRIM(ProfileId)) = '''' THEN ''capturepoint''
                   WHEN LTRIM(RTRIM(ProfileId)) COLLATE Latin1_General_100_CI_AS = ''capturepoint'' THEN ''capturepoint''
                   WHEN LTRIM(RTRIM(ProfileId)) COLLATE Latin1_General_100_CI_AS = ''custom'' THEN ''custom''
                   ELSE ProfileId END;
            IF NOT EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                   AND c.name=N''ProfileId'' AND t.name=N''varchar''
                   AND c.max_length=64 AND c.is_nullable=0 AND c.is_computed=0)
                ALTER TABLE dbo.IntegrationClient ALTER COLUMN ProfileId varchar(64) NOT NULL;
            IF NOT EXISTS (
                SELECT 1 FROM sys.default_constraints dc
                 WHERE dc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                   AND dc.parent_column_id=COLUMNPROPERTY(
                        OBJECT_ID(N''dbo.IntegrationClient''), N''ProfileId'', N''ColumnId'')
                   AND dc.name=N''DF_IntegrationClient_ProfileId''
                   AND dc.definition COLLATE Latin1_General_100_BIN2=N''(''''capturepoint'''')'')
                ALTER TABLE dbo.IntegrationClient
                  ADD CONSTRAINT DF_IntegrationClient_ProfileId
                  DEFAULT (''capturepoint'') FOR ProfileId;
            IF NOT EXISTS (
                SELECT 1 FROM sys.check_constraints cc
                 WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                   AND cc.name=N''CK_IntegrationClient_ProfileId''
                   AND cc.is_disabled=0 AND cc.is_not_trusted=0
                   AND cc.is_not_for_replication=0
                   AND REPLACE(cc.definition,N''([ProfileId])'',N''[ProfileId]'')
                       COLLATE Latin1_General_100_BIN2=
                       N''([ProfileId] collate Latin1_General_100_BIN2=''''capturepoint'''' OR [ProfileId] collate Latin1_General_100_BIN2=''''custom'''' OR [ProfileId] collate Latin1_General_100_BIN2=''''paige'''')'')
                ALTER TABLE dbo.IntegrationClient WITH CHECK
                  ADD CONSTRAINT CK_IntegrationClient_ProfileId
                  CHECK ([ProfileId] COLLATE Latin1_General_100_BIN2=''capturepoint'' OR [ProfileId] COLLATE Latin1_General_100_BIN2=''custom'' OR [ProfileId] COLLATE Latin1_General_100_BIN2=''paige'');';

        IF COL_LENGTH(N'dbo.IntegrationClientSecret', N'KeyScheme') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationClientSecret ADD KeyScheme varchar(16) NULL;
            SET @Repaired = 1;
        END
        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND c.name=N'KeyScheme' AND t.name=N'varchar' AND c.is_computed=0)
            THROW 51048, 'Required API connection key-scheme column is incompatible.', 1;

        DECLARE @ApiKeySchemeColumnId int = COLUMNPROPERTY(
            OBJECT_ID(N'dbo.IntegrationClientSecret'), N'KeyScheme', N'ColumnId');
        WHILE 1 = 1
        BEGIN
            SET @ApiConstraintName = NULL;
            SELECT TOP (1) @ApiConstraintName = cc.name
              FROM sys.check_constraints cc
             WHERE cc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND (cc.name = N'CK_IntegrationClientSecret_KeyScheme'
                    OR EXISTS (
                        SELECT 1 FROM sys.sql_expression_dependencies dependency
                         WHERE dependency.referencing_id = cc.object_id
                           AND dependency.referenced_id = cc.parent_object_id
                           AND dependency.referenced_minor_id = @ApiKeySchemeColumnId))
               AND NOT (
                    cc.name = N'CK_IntegrationClientSecret_KeyScheme'
                    AND cc.is_disabled = 0
                    AND cc.is_not_trusted = 0
                    AND cc.is_not_for_replication = 0
                    AND REPLACE(cc.definition, N'([KeyScheme])', N'[KeyScheme]')
                        COLLATE Latin1_General_100_BIN2 =
                        N'([KeyScheme] collate Latin1_General_100_BIN2=''ccp'' OR [KeyScheme] collate Latin1_General_100_BIN2=''ccapi'')');
            IF @ApiConstraintName IS NULL BREAK;
            SET @ApiInvariantRepairSql =
                N'ALTER TABLE dbo.IntegrationClientSecret DROP CONSTRAINT ' +
                QUOTENAME(@ApiConstraintName) + N';';
            EXEC sys.sp_executesql @ApiInvariantRepairSql;
            SET @Repaired = 1;
        END

        SET @ApiConstraintName = NULL;
        SELECT @ApiConstraintName = dc.name
          FROM sys.default_constraints dc
         WHERE dc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClientSecret')
           AND dc.parent_column_id = @ApiKeySchemeColumnId;
        IF @ApiConstraintName IS NOT NULL AND NOT EXISTS (
            SELECT 1 FROM sys.default_constraints dc
             WHERE dc.parent_object_id = OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND dc.parent_column_id = @ApiKeySchemeColumnId
               AND dc.name = N'DF_IntegrationClientSecret_KeyScheme'
               AND dc.definition COLLATE Latin1_General_100_BIN2 = N'(''ccp'')')
        BEGIN
            SET @ApiInvariantRepairSql =
                N'ALTER TABLE dbo.IntegrationClientSecret DROP CONSTRAINT ' +
                QUOTENAME(@ApiConstraintName) + N';';
            EXEC sys.sp_executesql @ApiInvariantRepairSql;
            SET @Repaired = 1;
        END

        IF EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND i.name=N'UX_IntegrationClientSecret_KeySchemePublicId'
               AND NOT (
                    i.type=2 AND i.is_unique=1 AND i.is_unique_constraint=0
                    AND i.is_primary_key=0 AND i.ignore_dup_key=0
                    AND i.is_disabled=0 AND i.is_hypothetical=0
                    AND i.has_filter=0 AND i.filter_definition IS NULL
                    AND (SELECT COUNT(*) FROM sys.index_columns allColumns
                          WHERE allColumns.object_id=i.object_id AND allColumns.index_id=i.index_id
                            AND (allColumns.key_ordinal>0 OR allColumns.is_included_column=1))=2
                    AND (SELECT COUNT(*) FROM sys.index_columns keyColumns
                          WHERE keyColumns.object_id=i.object_id AND keyColumns.index_id=i.index_id
                            AND keyColumns.key_ordinal>0 AND keyColumns.is_included_column=0)=2
                    AND NOT EXISTS (SELECT 1 FROM sys.index_columns includedColumns
                          WHERE includedColumns.object_id=i.object_id AND includedColumns.index_id=i.index_id
                            AND includedColumns.is_included_column=1)
                    AND EXISTS (SELECT 1 FROM sys.index_columns firstKey JOIN sys.columns c
                          ON c.object_id=firstKey.object_id AND c.column_id=firstKey.column_id
                         WHERE firstKey.object_id=i.object_id AND firstKey.index_id=i.index_id
                           AND firstKey.key_ordinal=1 AND firstKey.is_included_column=0
                           AND firstKey.is_descending_key=0 AND c.name=N'KeyScheme')
                    AND EXISTS (SELECT 1 FROM sys.index_columns secondKey JOIN sys.columns c
                          ON c.object_id=secondKey.object_id AND c.column_id=secondKey.column_id
                         WHERE secondKey.object_id=i.object_id AND secondKey.index_id=i.index_id
                           AND secondKey.key_ordinal=2 AND secondKey.is_included_column=0
                           AND secondKey.is_descending_key=0 AND c.name=N'PublicId')))
        BEGIN
            IF EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
                   AND i.name=N'UX_IntegrationClientSecret_KeySchemePublicId'
                   AND i.is_primary_key=1)
                THROW 51052, 'A primary key is using the required API-key identity index name.', 1;

            IF EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
                   AND i.name=N'UX_IntegrationClientSecret_KeySchemePublicId'
                   AND i.is_unique_constraint=1)
            BEGIN
                SET @ApiInvariantRepairSql =
                    N'ALTER TABLE dbo.IntegrationClientSecret DROP CONSTRAINT ' +
                    QUOTENAME(N'UX_IntegrationClientSecret_KeySchemePublicId') + N';';
                EXEC sys.sp_executesql @ApiInvariantRepairSql;
            END
            ELSE
                DROP INDEX UX_IntegrationClientSecret_KeySchemePublicId
                    ON dbo.IntegrationClientSecret;
            SET @Repaired = 1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND c.name=N'KeyScheme' AND t.name=N'varchar'
               AND c.max_length=16 AND c.is_nullable=0 AND c.is_computed=0)
           OR NOT EXISTS (
            SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND c.name=N'KeyPrefix' AND t.name=N'varchar'
               AND c.max_length>=48 AND c.is_nullable=0 AND c.is_computed=0)
            SET @Repaired = 1;
        IF NOT EXISTS (
            SELECT 1 FROM sys.default_constraints dc
             WHERE dc.parent_object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND dc.parent_column_id=@ApiKeySchemeColumnId
               AND dc.name=N'DF_IntegrationClientSecret_KeyScheme'
               AND dc.definition COLLATE Latin1_General_100_BIN2=N'(''ccp'')')
            SET @Repaired = 1;
        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND cc.name=N'CK_IntegrationClientSecret_KeyScheme'
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND cc.is_not_for_replication=0
               AND REPLACE(cc.definition,N'([KeyScheme])',N'[KeyScheme]')
                   COLLATE Latin1_General_100_BIN2=
                   N'([KeyScheme] collate Latin1_General_100_BIN2=''ccp'' OR [KeyScheme] collate Latin1_General_100_BIN2=''ccapi'')')
            SET @Repaired = 1;
        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationClientSecret')
               AND i.name=N'UX_IntegrationClientSecret_KeySchemePublicId')
            SET @Repaired = 1;

        EXEC sys.sp_executesql N'
            UPDATE dbo.IntegrationClientSecret
               SET KeyScheme = CASE
                   WHEN KeyScheme IS NULL OR LTRIM(RTRIM(KeyScheme)) = '''' THEN ''ccp''
                   WHEN LTRIM(RTRIM(KeyScheme)) COLLATE Latin1_General_100_CI_AS = ''ccp'' THEN ''ccp''
                   WHEN LTRIM(RTRIM(KeyScheme)) COLLATE Latin1_General_100_CI_AS = ''ccapi'' THEN ''ccapi''
                   ELSE KeyScheme END;
            IF NOT EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND c.name=N''KeyScheme'' AND t.name=N''varchar''
                   AND c.max_length=16 AND c.is_nullable=0 AND c.is_computed=0)
                ALTER TABLE dbo.IntegrationClientSecret ALTER COLUMN KeyScheme varchar(16) NOT NULL;
            IF NOT EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND c.name=N''KeyPrefix'' AND t.name=N''varchar''
                   AND c.max_length>=48 AND c.is_nullable=0 AND c.is_computed=0)
                ALTER TABLE dbo.IntegrationClientSecret ALTER COLUMN KeyPrefix varchar(48) NOT NULL;
            IF NOT EXISTS (
                SELECT 1 FROM sys.default_constraints dc
                 WHERE dc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND dc.parent_column_id=COLUMNPROPERTY(
                        OBJECT_ID(N''dbo.IntegrationClientSecret''), N''KeyScheme'', N''ColumnId'')
                   AND dc.name=N''DF_IntegrationClientSecret_KeyScheme''
                   AND dc.definition COLLATE Latin1_General_100_BIN2=N''(''''ccp'''')'')
                ALTER TABLE dbo.IntegrationClientSecret
                  ADD CONSTRAINT DF_IntegrationClientSecret_KeyScheme
                  DEFAULT (''ccp'') FOR KeyScheme;
            IF NOT EXISTS (
                SELECT 1 FROM sys.check_constraints cc
                 WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND cc.name=N''CK_IntegrationClientSecret_KeyScheme''
                   AND cc.is_disabled=0 AND cc.is_not_trusted=0
                   AND cc.is_not_for_replication=0
                   AND REPLACE(cc.definition,N''([KeyScheme])'',N''[KeyScheme]'')
                       COLLATE Latin1_General_100_BIN2=
                        N''([KeyScheme] collate Latin1_General_100_BIN2=''''ccp'''' OR [KeyScheme] collate Latin1_General_100_BIN2=''''ccapi'''')'')
                ALTER TABLE dbo.IntegrationClientSecret WITH CHECK
                  ADD CONSTRAINT CK_IntegrationClientSecret_KeyScheme
                  CHECK ([KeyScheme] COLLATE Latin1_General_100_BIN2=''ccp'' OR [KeyScheme] COLLATE Latin1_General_100_BIN2=''ccapi'');
            IF NOT EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND i.name=N''UX_IntegrationClientSecret_KeySchemePublicId'')
                CREATE UNIQUE NONCLUSTERED INDEX UX_IntegrationClientSecret_KeySchemePublicId
                    ON dbo.IntegrationClientSecret (KeyScheme, PublicId);';

        DECLARE @ApiConnectionInvariantsComplete bit = 0;
        EXEC sys.sp_executesql N'
            IF EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                   AND c.name=N''ProfileId'' AND t.name=N''varchar''
                   AND c.max_length=64 AND c.is_nullable=0 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND c.name=N''KeyScheme'' AND t.name=N''varchar''
                   AND c.max_length=16 AND c.is_nullable=0 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                   AND c.name=N''KeyPrefix'' AND t.name=N''varchar''
                   AND c.max_length>=48 AND c.is_nullable=0 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationDocumentExport'')
                   AND c.name=N''CleanupPath'' AND t.name=N''nvarchar'' AND c.max_length=4096
                   AND c.is_nullable=1 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationDocumentExport'')
                   AND c.name=N''CleanupRoot'' AND t.name=N''nvarchar'' AND c.max_length=4096
                   AND c.is_nullable=1 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationDocumentExport'')
                   AND c.name=N''CleanupFileIdentity'' AND t.name=N''binary'' AND c.max_length=20
                   AND c.is_nullable=1 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.columns c JOIN sys.types t ON c.user_type_id=t.user_type_id
                 WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationDocumentExport'')
                   AND c.name=N''CleanupCreatedUtc'' AND t.name=N''datetime2'' AND c.scale=3
                   AND c.is_nullable=1 AND c.is_computed=0)
               AND EXISTS (
                SELECT 1 FROM sys.check_constraints cc
                 WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationDocumentExport'')
                   AND cc.name=N''CK_IntegrationDocumentExport_CleanupReceipt''
                   AND cc.is_disabled=0 AND cc.is_not_trusted=0 AND cc.is_not_for_replication=0)
               AND NOT EXISTS (SELECT 1 FROM dbo.IntegrationClient
                                WHERE ProfileId COLLATE Latin1_General_100_BIN2
                                      NOT IN (''capturepoint'', ''custom'', ''paige''))
               AND NOT EXISTS (SELECT 1 FROM dbo.IntegrationClientSecret
                                WHERE KeyScheme COLLATE Latin1_General_100_BIN2
                                      NOT IN (''ccp'', ''ccapi''))
               AND NOT EXISTS (
                    SELECT 1
                      FROM dbo.IntegrationClient client
                      JOIN dbo.IntegrationClientSecret secret ON secret.ClientId=client.Id
                     WHERE (client.ProfileId COLLATE Latin1_General_100_BIN2=''capturepoint''
                            AND secret.KeyScheme COLLATE Latin1_General_100_BIN2<>''ccp'')
                        OR (client.ProfileId COLLATE Latin1_General_100_BIN2 IN (''custom'', ''paige'')
                            AND secret.KeyScheme COLLATE Latin1_General_100_BIN2<>''ccapi''))
               AND (SELECT COUNT(*) FROM sys.default_constraints dc
                     WHERE dc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                       AND dc.parent_column_id=COLUMNPROPERTY(
                            OBJECT_ID(N''dbo.IntegrationClient''), N''ProfileId'', N''ColumnId'')
                       AND dc.name=N''DF_IntegrationClient_ProfileId''
                       AND dc.definition COLLATE Latin1_General_100_BIN2=N''(''''capturepoint'''')'')=1
               AND (SELECT COUNT(*) FROM sys.default_constraints dc
                     WHERE dc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                       AND dc.parent_column_id=COLUMNPROPERTY(
                            OBJECT_ID(N''dbo.IntegrationClientSecret''), N''KeyScheme'', N''ColumnId'')
                       AND dc.name=N''DF_IntegrationClientSecret_KeyScheme''
                       AND dc.definition COLLATE Latin1_General_100_BIN2=N''(''''ccp'''')'')=1
               AND (SELECT COUNT(*) FROM sys.check_constraints cc
                     WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                       AND cc.name=N''CK_IntegrationClient_ProfileId''
                       AND cc.is_disabled=0 AND cc.is_not_trusted=0
                       AND cc.is_not_for_replication=0
                       AND REPLACE(cc.definition,N''([ProfileId])'',N''[ProfileId]'')
                           COLLATE Latin1_General_100_BIN2=
                           N''([ProfileId] collate Latin1_General_100_BIN2=''''capturepoint'''' OR [ProfileId] collate Latin1_General_100_BIN2=''''custom'''' OR [ProfileId] collate Latin1_General_100_BIN2=''''paige'''')'')=1
               AND (SELECT COUNT(*) FROM sys.sql_expression_dependencies dependency
                     JOIN sys.check_constraints cc ON cc.object_id=dependency.referencing_id
                    WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClient'')
                      AND dependency.referenced_id=cc.parent_object_id
                      AND dependency.referenced_minor_id=COLUMNPROPERTY(
                           OBJECT_ID(N''dbo.IntegrationClient''), N''ProfileId'', N''ColumnId''))=1
               AND (SELECT COUNT(*) FROM sys.check_constraints cc
                     WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                       AND cc.name=N''CK_IntegrationClientSecret_KeyScheme''
                       AND cc.is_disabled=0 AND cc.is_not_trusted=0
                       AND cc.is_not_for_replication=0
                       AND REPLACE(cc.definition,N''([KeyScheme])'',N''[KeyScheme]'')
                           COLLATE Latin1_General_100_BIN2=
                           N''([KeyScheme] collate Latin1_General_100_BIN2=''''ccp'''' OR [KeyScheme] collate Latin1_General_100_BIN2=''''ccapi'''')'')=1
               AND (SELECT COUNT(*) FROM sys.sql_expression_dependencies dependency
                     JOIN sys.check_constraints cc ON cc.object_id=dependency.referencing_id
                    WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                      AND dependency.referenced_id=cc.parent_object_id
                      AND dependency.referenced_minor_id=COLUMNPROPERTY(
                           OBJECT_ID(N''dbo.IntegrationClientSecret''), N''KeyScheme'', N''ColumnId''))=1
               AND EXISTS (
                    SELECT 1 FROM sys.indexes i
                     WHERE i.object_id=OBJECT_ID(N''dbo.IntegrationClientSecret'')
                       AND i.name=N''UX_IntegrationClientSecret_KeySchemePublicId''
                       AND i.type=2 AND i.is_unique=1 AND i.is_unique_constraint=0
                       AND i.is_primary_key=0 AND i.ignore_dup_key=0
                       AND i.is_disabled=0 AND i.is_hypothetical=0
                       AND i.has_filter=0 AND i.filter_definition IS NULL
                       AND (SELECT COUNT(*) FROM sys.index_columns allColumns
                             WHERE allColumns.object_id=i.object_id AND allColumns.index_id=i.index_id
                               AND (allColumns.key_ordinal>0 OR allColumns.is_included_column=1))=2
                       AND (SELECT COUNT(*) FROM sys.index_columns keyColumns
                             WHERE keyColumns.object_id=i.object_id AND keyColumns.index_id=i.index_id
                               AND keyColumns.key_ordinal>0 AND keyColumns.is_included_column=0)=2
                       AND NOT EXISTS (SELECT 1 FROM sys.index_columns includedColumns
                             WHERE includedColumns.object_id=i.object_id AND includedColumns.index_id=i.index_id
                               AND includedColumns.is_included_column=1)
                       AND EXISTS (SELECT 1 FROM sys.index_columns firstKey JOIN sys.columns c
                             ON c.object_id=firstKey.object_id AND c.column_id=firstKey.column_id
                            WHERE firstKey.object_id=i.object_id AND firstKey.index_id=i.index_id
                              AND firstKey.key_ordinal=1 AND firstKey.is_included_column=0
                              AND firstKey.is_descending_key=0 AND c.name=N''KeyScheme'')
                       AND EXISTS (SELECT 1 FROM sys.index_columns secondKey JOIN sys.columns c
                             ON c.object_id=secondKey.object_id AND c.column_id=secondKey.column_id
                            WHERE secondKey.object_id=i.object_id AND secondKey.index_id=i.index_id
                              AND secondKey.key_ordinal=2 AND secondKey.is_included_column=0
                              AND secondKey.is_descending_key=0 AND c.name=N''PublicId''))
                SET @Complete = 1;',
            N'@Complete bit OUTPUT', @Complete=@ApiConnectionInvariantsComplete OUTPUT;
        IF @ApiConnectionInvariantsComplete <> 1
            THROW 51049, 'Required exact API connection profile/key-scheme invariants or pairings are absent.', 1;
    END

    IF EXISTS (SELECT 1 FROM dbo.admLOAValidation WHERE ID=1 AND Version>=341)
    BEGIN
        -- Begin OutcomeUnknown workflow-export uniqueness repair.
        -- Export tasks are owned by the exact Integration Service process that
        -- created them. A nullable value is intentional for non-export and
        -- pre-v341 rows; an ownerless export row is fail-closed and is never
        -- selected automatically.
        IF OBJECT_ID(N'dbo.IntegrationServiceTask', N'U') IS NULL
            THROW 51066, 'The Integration Service task queue is absent.', 1;

        IF COL_LENGTH(N'dbo.IntegrationServiceTask', N'OwnerInstanceId') IS NULL
        BEGIN
            ALTER TABLE dbo.IntegrationServiceTask
              ADD OwnerInstanceId uniqueidentifier NULL;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1
              FROM sys.columns c
              JOIN sys.types t ON t.user_type_id=c.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.IntegrationServiceTask')
               AND c.name=N'OwnerInstanceId'
               AND t.name=N'uniqueidentifier' AND t.is_user_defined=0
               AND c.max_length=16 AND c.is_nullable=1
               AND c.is_identity=0 AND c.is_computed=0)
            THROW 51067, 'IntegrationServiceTask.OwnerInstanceId has an incompatible physical shape.', 1;

        IF EXISTS (SELECT 1 FROM sys.indexes
                    WHERE object_id=OBJECT_ID(N'dbo.IntegrationServiceTask')
                      AND name=N'IX_IntegrationServiceTask_IncompleteOwnerCreated'
                      AND (is_primary_key=1 OR is_unique_constraint=1))
            THROW 51068, 'The Integration Service owner-selection index name is owned by a constraint.', 1;

        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationServiceTask')
               AND i.name=N'IX_IntegrationServiceTask_IncompleteOwnerCreated'
               AND i.type=2 AND i.is_unique=0 AND i.is_primary_key=0
               AND i.is_unique_constraint=0 AND i.is_disabled=0 AND i.has_filter=0
               AND i.ignore_dup_key=0 AND i.is_hypothetical=0 AND i.is_padded=0
               AND i.fill_factor=80 AND i.allow_row_locks=1 AND i.allow_page_locks=1
               AND EXISTS (SELECT 1 FROM sys.stats s WHERE s.object_id=i.object_id
                            AND s.stats_id=i.index_id AND s.no_recompute=0)
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=4
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                     ON c.object_id=x.object_id AND c.column_id=x.column_id
                    WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                      AND x.is_included_column=0 AND x.is_descending_key=0
                      AND c.name=CASE x.key_ordinal WHEN 1 THEN N'TaskComplete'
                        WHEN 2 THEN N'OwnerInstanceId' WHEN 3 THEN N'Task'
                        WHEN 4 THEN N'CreatedUtc' END)=4)
        BEGIN
            IF EXISTS (SELECT 1 FROM sys.indexes
                        WHERE object_id=OBJECT_ID(N'dbo.IntegrationServiceTask')
                          AND name=N'IX_IntegrationServiceTask_IncompleteOwnerCreated')
                DROP INDEX IX_IntegrationServiceTask_IncompleteOwnerCreated
                  ON dbo.IntegrationServiceTask;
            CREATE NONCLUSTERED INDEX IX_IntegrationServiceTask_IncompleteOwnerCreated
              ON dbo.IntegrationServiceTask(TaskComplete,OwnerInstanceId,Task,CreatedUtc)
              WITH (FILLFACTOR=80);
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.indexes i
             WHERE i.object_id=OBJECT_ID(N'dbo.IntegrationServiceTask')
               AND i.name=N'IX_IntegrationServiceTask_IncompleteOwnerCreated'
               AND i.type=2 AND i.is_unique=0 AND i.is_primary_key=0
               AND i.is_unique_constraint=0 AND i.is_disabled=0 AND i.has_filter=0
               AND i.ignore_dup_key=0 AND i.is_hypothetical=0 AND i.is_padded=0
               AND i.fill_factor=80 AND i.allow_row_locks=1 AND i.allow_page_locks=1
               AND EXISTS (SELECT 1 FROM sys.stats s WHERE s.object_id=i.object_id
                            AND s.stats_id=i.index_id AND s.no_recompute=0)
               AND (SELECT COUNT(*) FROM sys.index_columns x
                     WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                       AND (x.key_ordinal>0 OR x.is_included_column=1))=4
               AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                     ON c.object_id=x.object_id AND c.column_id=x.column_id
                    WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                      AND x.is_included_column=0 AND x.is_descending_key=0
                      AND c.name=CASE x.key_ordinal WHEN 1 THEN N'TaskComplete'
                        WHEN 2 THEN N'OwnerInstanceId' WHEN 3 THEN N'Task'
                        WHEN 4 THEN N'CreatedUtc' END)=4)
            THROW 51069, 'The Integration Service owner-selection index could not be repaired exactly.', 1;

        IF NOT EXISTS (
            SELECT 1
              FROM sys.columns c
              JOIN sys.types t ON t.user_type_id=c.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
               AND c.name=N'NextAttemptUtc'
               AND t.name=N'datetime' AND t.is_user_defined=0
               AND c.max_length=8 AND c.precision=23 AND c.scale=3
               AND c.is_computed=0)
            THROW 51062, 'WorkflowExportQueueItem.NextAttemptUtc is absent or not the expected datetime type.', 1;

        IF EXISTS (
            SELECT 1 FROM sys.columns
             WHERE object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
               AND name=N'NextAttemptUtc' AND is_nullable=0)
        BEGIN
            ALTER TABLE dbo.WorkflowExportQueueItem
              ALTER COLUMN NextAttemptUtc datetime NULL;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1
              FROM sys.columns c
              JOIN sys.types t ON t.user_type_id=c.user_type_id
             WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
               AND c.name=N'NextAttemptUtc'
               AND t.name=N'datetime' AND t.is_user_defined=0
               AND c.max_length=8 AND c.precision=23 AND c.scale=3
               AND c.is_computed=0 AND c.is_nullable=1)
            THROW 51063, 'WorkflowExportQueueItem.NextAttemptUtc could not be made nullable.', 1;

        IF OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit', N'U') IS NULL
        BEGIN
            CREATE TABLE dbo.WorkflowExportQueueReconciliationAudit
            (
                Id uniqueidentifier NOT NULL,
                QueueItemId uniqueidentifier NOT NULL,
                Resolution int NOT NULL,
                ReconciledByUserId uniqueidentifier NOT NULL,
                ReconciledUtc datetime NOT NULL,
                DuplicateSuppressed bit NOT NULL
                    CONSTRAINT DF_WorkflowExportQueueReconciliationAudit_DuplicateSuppressed DEFAULT((0)),
                CONSTRAINT PK_WorkflowExportQueueReconciliationAudit PRIMARY KEY CLUSTERED (Id)
                    WITH (FILLFACTOR=80),
                CONSTRAINT CK_WorkflowExportQueueReconciliationAudit_Resolution
                    CHECK (Resolution=(0) OR Resolution=(1))
            );
            CREATE NONCLUSTERED INDEX IX_WorkflowExportQueueReconciliationAudit_QueueItemUtc
                ON dbo.WorkflowExportQueueReconciliationAudit(QueueItemId,ReconciledUtc);
            SET @Repaired=1;
        END

        IF COL_LENGTH(N'dbo.WorkflowExportQueueReconciliationAudit',N'DuplicateSuppressed') IS NULL
        BEGIN
            ALTER TABLE dbo.WorkflowExportQueueReconciliationAudit ADD DuplicateSuppressed bit NOT NULL
                CONSTRAINT DF_WorkflowExportQueueReconciliationAudit_DuplicateSuppressed DEFAULT((0)) WITH VALUES;
            SET @Repaired=1;
        END

        IF (SELECT COUNT(*) FROM sys.columns WHERE object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit'))<>6
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'Id'
                             AND t.name=N'uniqueidentifier' AND t.is_user_defined=0 AND c.max_length=16 AND c.is_nullable=0
                             AND c.is_identity=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'QueueItemId'
                             AND t.name=N'uniqueidentifier' AND t.is_user_defined=0 AND c.max_length=16 AND c.is_nullable=0
                             AND c.is_identity=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'Resolution'
                             AND t.name=N'int' AND t.is_user_defined=0 AND c.max_length=4 AND c.is_nullable=0
                             AND c.is_identity=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'ReconciledByUserId'
                             AND t.name=N'uniqueidentifier' AND t.is_user_defined=0 AND c.max_length=16 AND c.is_nullable=0
                             AND c.is_identity=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'ReconciledUtc'
                             AND t.name=N'datetime' AND t.is_user_defined=0 AND c.max_length=8 AND c.precision=23 AND c.scale=3
                             AND c.is_nullable=0 AND c.is_identity=0 AND c.is_computed=0)
           OR NOT EXISTS (SELECT 1 FROM sys.columns c JOIN sys.types t ON t.user_type_id=c.user_type_id
                           WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'DuplicateSuppressed'
                             AND t.name=N'bit' AND t.is_user_defined=0 AND c.max_length=1
                             AND c.is_nullable=0 AND c.is_identity=0 AND c.is_computed=0)
            THROW 51064, 'Workflow-export reconciliation audit columns have an incompatible shape.', 1;

        IF NOT EXISTS (SELECT 1 FROM sys.default_constraints d JOIN sys.columns c
                        ON c.object_id=d.parent_object_id AND c.column_id=d.parent_column_id
                       WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'DuplicateSuppressed')
        BEGIN
            ALTER TABLE dbo.WorkflowExportQueueReconciliationAudit
                ADD CONSTRAINT DF_WorkflowExportQueueReconciliationAudit_DuplicateSuppressed DEFAULT((0)) FOR DuplicateSuppressed;
            SET @Repaired=1;
        END
        IF NOT EXISTS (SELECT 1 FROM sys.default_constraints d JOIN sys.columns c
                        ON c.object_id=d.parent_object_id AND c.column_id=d.parent_column_id
                       WHERE c.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit') AND c.name=N'DuplicateSuppressed'
                         AND d.definition IN(N'(0)',N'((0))'))
            THROW 51069, 'Workflow-export duplicate reconciliation default is incompatible.', 1;

        IF NOT EXISTS (SELECT 1 FROM sys.check_constraints
                        WHERE parent_object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                          AND name=N'CK_WorkflowExportQueueReconciliationAudit_Resolution')
        BEGIN
            ALTER TABLE dbo.WorkflowExportQueueReconciliationAudit WITH CHECK
              ADD CONSTRAINT CK_WorkflowExportQueueReconciliationAudit_Resolution
              CHECK (Resolution=(0) OR Resolution=(1));
            SET @Repaired=1;
        END
        IF EXISTS (SELECT 1 FROM sys.foreign_keys
                    WHERE parent_object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                      AND referenced_object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
                      AND name=N'FK_WorkflowExportQueueReconciliationAudit_QueueItem')
        BEGIN
            ALTER TABLE dbo.WorkflowExportQueueReconciliationAudit
              DROP CONSTRAINT FK_WorkflowExportQueueReconciliationAudit_QueueItem;
            SET @Repaired=1;
        END
        IF NOT EXISTS (SELECT 1 FROM sys.indexes
                        WHERE object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                          AND name=N'IX_WorkflowExportQueueReconciliationAudit_QueueItemUtc')
        BEGIN
            CREATE NONCLUSTERED INDEX IX_WorkflowExportQueueReconciliationAudit_QueueItemUtc
              ON dbo.WorkflowExportQueueReconciliationAudit(QueueItemId,ReconciledUtc);
            SET @Repaired=1;
        END

        IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                          AND i.name=N'PK_WorkflowExportQueueReconciliationAudit' AND i.type=1
                          AND i.is_primary_key=1 AND i.is_unique=1 AND i.is_disabled=0
                          AND (SELECT COUNT(*) FROM sys.index_columns x WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                                AND (x.key_ordinal>0 OR x.is_included_column=1))=1
                          AND EXISTS (SELECT 1 FROM sys.index_columns x JOIN sys.columns c
                                       ON c.object_id=x.object_id AND c.column_id=x.column_id
                                      WHERE x.object_id=i.object_id AND x.index_id=i.index_id AND x.key_ordinal=1
                                        AND x.is_included_column=0 AND x.is_descending_key=0 AND c.name=N'Id'))
            THROW 51065, 'Workflow-export reconciliation audit primary key has an incompatible shape.', 1;
        IF NOT EXISTS (SELECT 1 FROM sys.check_constraints
                        WHERE parent_object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                          AND name=N'CK_WorkflowExportQueueReconciliationAudit_Resolution'
                          AND is_disabled=0 AND is_not_trusted=0
                          AND definition=N'([Resolution]=(0) OR [Resolution]=(1))')
            THROW 51066, 'Workflow-export reconciliation resolution check is absent or incompatible.', 1;
        IF EXISTS (SELECT 1 FROM sys.foreign_keys
                    WHERE parent_object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                      AND referenced_object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem'))
            THROW 51067, 'Workflow-export reconciliation audit must not block queue-parent cascade deletion.', 1;
        IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                        WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueReconciliationAudit')
                          AND i.name=N'IX_WorkflowExportQueueReconciliationAudit_QueueItemUtc'
                          AND i.type=2 AND i.is_unique=0 AND i.is_disabled=0 AND i.has_filter=0
                          AND (SELECT COUNT(*) FROM sys.index_columns x WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                                AND (x.key_ordinal>0 OR x.is_included_column=1))=2
                          AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                                ON c.object_id=x.object_id AND c.column_id=x.column_id
                               WHERE x.object_id=i.object_id AND x.index_id=i.index_id AND x.key_ordinal IN (1,2)
                                 AND x.is_included_column=0 AND x.is_descending_key=0
                                 AND c.name=CASE x.key_ordinal WHEN 1 THEN N'QueueItemId' ELSE N'ReconciledUtc' END)=2)
            THROW 51068, 'Workflow-export reconciliation audit index has an incompatible shape.', 1;

        -- Use a fixed default for new indexes. Existing fill factors are DBA tuning,
        -- independent of the required unique keys and filters.
        DECLARE @WorkflowExportIndexes TABLE
        (
            IndexName sysname NOT NULL,
            ExpectedFilter nvarchar(4000) NOT NULL,
            ObjectType int NOT NULL,
            KeyCount int NOT NULL,
            Key1 sysname NOT NULL,
            Key2 sysname NOT NULL,
            Key3 sysname NULL
        );
        INSERT @WorkflowExportIndexes
            (IndexName,ExpectedFilter,ObjectType,KeyCount,Key1,Key2,Key3)
        VALUES
            (N'UQ_WorkflowExportQueueItem_Document_Active',
             N'(([Status] IN ((0), (1), (2), (5))) AND [ObjectType]=(1))',
             1,2,N'WorkflowActionId',N'DocumentId',NULL),
            (N'IX_WorkflowExportQueueItem_Packet_EqualityBucket',
             N'(([Status] IN ((0), (1), (2), (5))) AND [ObjectType]=(3))',
             3,3,N'WorkflowActionId',N'PacketTemplateId',N'PacketKeyEqualityChecksum');

        DECLARE @WorkflowExportIndexName sysname;
        DECLARE @WorkflowExportExpectedFilter nvarchar(4000);
        DECLARE @WorkflowExportObjectType int;
        DECLARE @WorkflowExportKeyCount int;
        DECLARE @WorkflowExportKey1 sysname;
        DECLARE @WorkflowExportKey2 sysname;
        DECLARE @WorkflowExportKey3 sysname;
        DECLARE @WorkflowExportSql nvarchar(max);
        DECLARE workflow_export_index_cursor CURSOR LOCAL STATIC READ_ONLY FOR
            SELECT IndexName,ExpectedFilter,ObjectType,KeyCount,Key1,Key2,Key3
              FROM @WorkflowExportIndexes ORDER BY ObjectType;
        OPEN workflow_export_index_cursor;
        FETCH NEXT FROM workflow_export_index_cursor INTO
            @WorkflowExportIndexName,@WorkflowExportExpectedFilter,
            @WorkflowExportObjectType,@WorkflowExportKeyCount,
            @WorkflowExportKey1,@WorkflowExportKey2,@WorkflowExportKey3;
        WHILE @@FETCH_STATUS=0
        BEGIN
            IF EXISTS (SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
                   AND i.name=@WorkflowExportIndexName
                   AND (i.is_primary_key=1 OR i.is_unique_constraint=1))
                THROW 51060, 'A workflow-export active-index name is owned by a constraint.', 1;

            IF EXISTS (SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
                   AND i.name=@WorkflowExportIndexName)
               AND NOT EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
                   AND i.name=@WorkflowExportIndexName
                   AND i.type=2 AND i.is_unique=CASE WHEN @WorkflowExportObjectType=1 THEN 1 ELSE 0 END AND i.is_unique_constraint=0
                   AND i.is_primary_key=0 AND i.ignore_dup_key=0
                   AND i.is_disabled=0 AND i.is_hypothetical=0
                   AND i.is_padded=0
                   AND i.allow_row_locks=1 AND i.allow_page_locks=1
                   AND i.has_filter=1 AND i.filter_definition=@WorkflowExportExpectedFilter
                   AND EXISTS (SELECT 1 FROM sys.stats s
                                WHERE s.object_id=i.object_id AND s.stats_id=i.index_id
                                  AND s.no_recompute=0)
                   AND (SELECT COUNT(*) FROM sys.index_columns x
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND (x.key_ordinal>0 OR x.is_included_column=1))=@WorkflowExportKeyCount
                   AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                          ON c.object_id=x.object_id AND c.column_id=x.column_id
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND x.key_ordinal BETWEEN 1 AND @WorkflowExportKeyCount
                           AND x.is_included_column=0 AND x.is_descending_key=0
                           AND c.name=CASE x.key_ordinal WHEN 1 THEN @WorkflowExportKey1
                             WHEN 2 THEN @WorkflowExportKey2 WHEN 3 THEN @WorkflowExportKey3 END)
                       =@WorkflowExportKeyCount)
            BEGIN
                SET @WorkflowExportSql=N'DROP INDEX '+QUOTENAME(@WorkflowExportIndexName)+
                    N' ON dbo.WorkflowExportQueueItem;';
                EXEC sys.sp_executesql @WorkflowExportSql;
                SET @Repaired=1;
            END

            IF NOT EXISTS (SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
                   AND i.name=@WorkflowExportIndexName)
            BEGIN
                SET @WorkflowExportSql=N'CREATE '+CASE WHEN @WorkflowExportObjectType=1 THEN N'UNIQUE ' ELSE N'' END+N'NONCLUSTERED INDEX '+
                    QUOTENAME(@WorkflowExportIndexName)+N' ON dbo.WorkflowExportQueueItem ('+
                    QUOTENAME(@WorkflowExportKey1)+N','+QUOTENAME(@WorkflowExportKey2)+
                    CASE WHEN @WorkflowExportKeyCount=3
                         THEN N','+QUOTENAME(@WorkflowExportKey3) ELSE N'' END+
                    N') WHERE Status IN (0,1,2,5) AND ObjectType='+
                    CONVERT(nvarchar(1),@WorkflowExportObjectType)+N' WITH (FILLFACTOR = 100);';
                EXEC sys.sp_executesql @WorkflowExportSql;
                SET @Repaired=1;
            END

            IF NOT EXISTS (
                SELECT 1 FROM sys.indexes i
                 WHERE i.object_id=OBJECT_ID(N'dbo.WorkflowExportQueueItem')
                   AND i.name=@WorkflowExportIndexName
                   AND i.type=2 AND i.is_unique=CASE WHEN @WorkflowExportObjectType=1 THEN 1 ELSE 0 END AND i.is_unique_constraint=0
                   AND i.is_primary_key=0 AND i.ignore_dup_key=0
                   AND i.is_disabled=0 AND i.is_hypothetical=0
                   AND i.is_padded=0
                   AND i.allow_row_locks=1 AND i.allow_page_locks=1
                   AND i.has_filter=1 AND i.filter_definition=@WorkflowExportExpectedFilter
                   AND EXISTS (SELECT 1 FROM sys.stats s
                                WHERE s.object_id=i.object_id AND s.stats_id=i.index_id
                                  AND s.no_recompute=0)
                   AND (SELECT COUNT(*) FROM sys.index_columns x
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND (x.key_ordinal>0 OR x.is_included_column=1))=@WorkflowExportKeyCount
                   AND (SELECT COUNT(*) FROM sys.index_columns x JOIN sys.columns c
                          ON c.object_id=x.object_id AND c.column_id=x.column_id
                         WHERE x.object_id=i.object_id AND x.index_id=i.index_id
                           AND x.key_ordinal BETWEEN 1 AND @WorkflowExportKeyCount
                           AND x.is_included_column=0 AND x.is_descending_key=0
                           AND c.name=CASE x.key_ordinal WHEN 1 THEN @WorkflowExportKey1
                             WHEN 2 THEN @WorkflowExportKey2 WHEN 3 THEN @WorkflowExportKey3 END)
                       =@WorkflowExportKeyCount)
                THROW 51061, 'A workflow-export active unique index has an incompatible physical shape.', 1;

            FETCH NEXT FROM workflow_export_index_cursor INTO
                @WorkflowExportIndexName,@WorkflowExportExpectedFilter,
                @WorkflowExportObjectType,@WorkflowExportKeyCount,
                @WorkflowExportKey1,@WorkflowExportKey2,@WorkflowExportKey3;
        END
        CLOSE workflow_export_index_cursor;
        DEALLOCATE workflow_export_index_cursor;
        -- End OutcomeUnknown workflow-export uniqueness repair.
    END

    -- The dbo.DocumentField search keys and their indexes are size-of-data work on the
    -- largest table. They run after this batch, each in its own transaction, in
    -- DocumentFieldAccessPathRepairSteps.

    IF EXISTS (SELECT 1 FROM dbo.admLOAValidation WHERE ID=1 AND Version>=342 AND Version<352)
    BEGIN
        EXEC sys.sp_executesql N'
        -- Keep API catalog grants on the exact case-sensitive closed set accepted by
        -- the application. This also repairs disabled, untrusted, renamed, or widened
        -- constraints on an already-current database.
        IF OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'', N''U'') IS NULL
            THROW 51070, ''The API connection catalog-grant table is absent.'', 1;
        IF NOT EXISTS (
            SELECT 1
              FROM sys.columns c
              JOIN sys.types t ON t.user_type_id=c.user_type_id
             WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND c.name=N''AccessKind''
               AND t.name=N''varchar'' AND t.is_user_defined=0
               AND c.max_length=32 AND c.is_nullable=0
               AND c.is_identity=0 AND c.is_computed=0)
            THROW 51071, ''IntegrationClientCatalogGrant.AccessKind has an incompatible physical shape.'', 1;

        DECLARE @DocumentGrantColumnId int = COLUMNPROPERTY(
            OBJECT_ID(N''dbo.IntegrationClientCatalogGrant''), N''AccessKind'', N''ColumnId'');
        DECLARE @DocumentGrantConstraintName sysname;
        DECLARE @DocumentGrantRepairSql nvarchar(max);
        WHILE 1=1
        BEGIN
            SET @DocumentGrantConstraintName=NULL;
            SELECT TOP (1) @DocumentGrantConstraintName=cc.name
              FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND (cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
                    OR EXISTS (
                        SELECT 1 FROM sys.sql_expression_dependencies dependency
                         WHERE dependency.referencing_id=cc.object_id
                           AND dependency.referenced_id=cc.parent_object_id
                           AND dependency.referenced_minor_id=@DocumentGrantColumnId))
               AND NOT (
                    cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
                    AND cc.is_disabled=0 AND cc.is_not_trusted=0
                    AND cc.is_not_for_replication=0
                    AND REPLACE(cc.definition, N''([AccessKind])'', N''[AccessKind]'')
                        COLLATE Latin1_General_100_BIN2 =
                        N''([AccessKind] collate Latin1_General_100_BIN2=''''read'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.create'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.search'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.download'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''schema.write'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''filing.write'''')'');
            IF @DocumentGrantConstraintName IS NULL BREAK;
            SET @DocumentGrantRepairSql=
                N''ALTER TABLE dbo.IntegrationClientCatalogGrant DROP CONSTRAINT ''+
                QUOTENAME(@DocumentGrantConstraintName)+N'';'';
            EXEC sys.sp_executesql @DocumentGrantRepairSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND cc.is_not_for_replication=0
               AND REPLACE(cc.definition, N''([AccessKind])'', N''[AccessKind]'')
                   COLLATE Latin1_General_100_BIN2 =
                   N''([AccessKind] collate Latin1_General_100_BIN2=''''read'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.create'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.search'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.download'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''schema.write'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''filing.write'''')'')
        BEGIN
            ALTER TABLE dbo.IntegrationClientCatalogGrant WITH CHECK
              ADD CONSTRAINT CK_IntegrationClientCatalogGrant_AccessKind CHECK
              (([AccessKind]) COLLATE Latin1_General_100_BIN2=''read''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.create''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.search''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.download''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''schema.write''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''filing.write'');
            ALTER TABLE dbo.IntegrationClientCatalogGrant
              CHECK CONSTRAINT CK_IntegrationClientCatalogGrant_AccessKind;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND cc.is_not_for_replication=0
               AND REPLACE(cc.definition, N''([AccessKind])'', N''[AccessKind]'')
                   COLLATE Latin1_General_100_BIN2 =
                   N''([AccessKind] collate Latin1_General_100_BIN2=''''read'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.create'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.search'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.download'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''schema.write'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''filing.write'''')'')
            THROW 51072, ''The API connection catalog-grant allowlist could not be repaired exactly.'', 1;
',
            N'@Repaired bit OUTPUT',
            @Repaired OUTPUT;
    END

    IF EXISTS (SELECT 1 FROM dbo.admLOAValidation WHERE ID=1 AND Version>=352)
    BEGIN
        EXEC sys.sp_executesql N'
        -- Keep API catalog grants on the exact case-sensitive closed set accepted by
        -- the application. This also repairs disabled, untrusted, renamed, or widened
        -- constraints on an already-current database.
        IF OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'', N''U'') IS NULL
            THROW 51070, ''The API connection catalog-grant table is absent.'', 1;
        IF NOT EXISTS (
            SELECT 1
              FROM sys.columns c
              JOIN sys.types t ON t.user_type_id=c.user_type_id
             WHERE c.object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND c.name=N''AccessKind''
               AND t.name=N''varchar'' AND t.is_user_defined=0
               AND c.max_length=32 AND c.is_nullable=0
               AND c.is_identity=0 AND c.is_computed=0)
            THROW 51071, ''IntegrationClientCatalogGrant.AccessKind has an incompatible physical shape.'', 1;

        DECLARE @DocumentGrantColumnId int = COLUMNPROPERTY(
            OBJECT_ID(N''dbo.IntegrationClientCatalogGrant''), N''AccessKind'', N''ColumnId'');
        DECLARE @DocumentGrantConstraintName sysname;
        DECLARE @DocumentGrantRepairSql nvarchar(max);
        WHILE 1=1
        BEGIN
            SET @DocumentGrantConstraintName=NULL;
            SELECT TOP (1) @DocumentGrantConstraintName=cc.name
              FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND (cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
                    OR EXISTS (
                        SELECT 1 FROM sys.sql_expression_dependencies dependency
                         WHERE dependency.referencing_id=cc.object_id
                           AND dependency.referenced_id=cc.parent_object_id
                           AND dependency.referenced_minor_id=@DocumentGrantColumnId))
               AND NOT (
                    cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
                    AND cc.is_disabled=0 AND cc.is_not_trusted=0
                    AND cc.is_not_for_replication=0
                    AND REPLACE(cc.definition, N''([AccessKind])'', N''[AccessKind]'')
                        COLLATE Latin1_General_100_BIN2 =
                        N''([AccessKind] collate Latin1_General_100_BIN2=''''read'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.create'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.search'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.download'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.update'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''schema.write'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''filing.write'''')'');
            IF @DocumentGrantConstraintName IS NULL BREAK;
            SET @DocumentGrantRepairSql=
                N''ALTER TABLE dbo.IntegrationClientCatalogGrant DROP CONSTRAINT ''+
                QUOTENAME(@DocumentGrantConstraintName)+N'';'';
            EXEC sys.sp_executesql @DocumentGrantRepairSql;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND cc.is_not_for_replication=0
               AND REPLACE(cc.definition, N''([AccessKind])'', N''[AccessKind]'')
                   COLLATE Latin1_General_100_BIN2 =
                   N''([AccessKind] collate Latin1_General_100_BIN2=''''read'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.create'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.search'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.download'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.update'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''schema.write'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''filing.write'''')'')
        BEGIN
            ALTER TABLE dbo.IntegrationClientCatalogGrant WITH CHECK
              ADD CONSTRAINT CK_IntegrationClientCatalogGrant_AccessKind CHECK
              (([AccessKind]) COLLATE Latin1_General_100_BIN2=''read''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.create''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.search''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.download''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''documents.update''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''schema.write''
               OR ([AccessKind]) COLLATE Latin1_General_100_BIN2=''filing.write'');
            ALTER TABLE dbo.IntegrationClientCatalogGrant
              CHECK CONSTRAINT CK_IntegrationClientCatalogGrant_AccessKind;
            SET @Repaired=1;
        END

        IF NOT EXISTS (
            SELECT 1 FROM sys.check_constraints cc
             WHERE cc.parent_object_id=OBJECT_ID(N''dbo.IntegrationClientCatalogGrant'')
               AND cc.name=N''CK_IntegrationClientCatalogGrant_AccessKind''
               AND cc.is_disabled=0 AND cc.is_not_trusted=0
               AND cc.is_not_for_replication=0
               AND REPLACE(cc.definition, N''([AccessKind])'', N''[AccessKind]'')
                   COLLATE Latin1_General_100_BIN2 =
                   N''([AccessKind] collate Latin1_General_100_BIN2=''''read'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.create'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.search'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.download'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''documents.update'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''schema.write'''' OR [AccessKind] collate Latin1_General_100_BIN2=''''filing.write'''')'')
            THROW 51072, ''The API connection catalog-grant allowlist could not be repaired exactly.'', 1;
',
            N'@Repaired bit OUTPUT',
            @Repaired OUTPUT;
    END

    -- Schema346 is the common destination for both the canonical338 fresh chain
    -- and existing databases. Do not fake a repair by merely stamping a version.
    DECLARE @FullValueColumns TABLE(TableName sysname,ColumnName sysname);
    INSERT @FullValueColumns VALUES
      (N'DocumentField',N'IndexFieldText'),(N'PostScanDocumentField',N'FieldText'),
      (N'UserDocTypePermissionLimitingFieldValue',N'FieldValue'),
      (N'PacketCompletion',N'PacketTemplateKeyFieldValue'),
      (N'WorkflowRulePacketCompletion',N'PacketTemplateKeyFieldValue'),
      (N'WorkflowExportQueueItem',N'PacketTemplateKeyFieldValue'),
      (N'ApprovalProcessStep',N'PacketTemplateKeyFieldValue'),
      (N'WorkQueueDocument',N'PacketTemplateKeyFieldValue'),
      (N'ReportFilterDocTypeFieldMatch',N'MatchValue'),
      (N'CatalogGridResultsField',N'FilterText'),(N'GridResultsField',N'FilterText');
    IF EXISTS(SELECT 1 FROM @FullValueColumns f LEFT JOIN sys.columns c
        ON c.object_id=OBJECT_ID(N'dbo.'+QUOTENAME(f.TableName)) AND c.name=f.ColumnName
        WHERE c.column_id IS NULL OR c.system_type_id<>231 OR c.max_length<>-1 OR c.is_computed<>0)
        THROW 51075, 'Complete metadata text storage is missing or incompatible. Repair the database upgrade before activation.', 1;
    DECLARE @SelectionHeader TABLE(ColumnName sysname,TypeId int,Length int);
    INSERT @SelectionHeader VALUES(N'ValueRepresentation',48,1),(N'ValueRevision',36,16),
      (N'ValueEntryCount',56,4),(N'ValueLiteralCount',56,4),(N'HasRetainedLegacy',104,1),(N'ValueDigest',173,32);
    IF EXISTS(SELECT 1 FROM (SELECT N'DocumentField' AS TableName UNION ALL SELECT N'PostScanDocumentField') t
        CROSS JOIN @SelectionHeader h LEFT JOIN sys.columns c
          ON c.object_id=OBJECT_ID(N'dbo.'+QUOTENAME(t.TableName)) AND c.name=h.ColumnName
        WHERE c.column_id IS NULL OR c.system_type_id<>h.TypeId OR c.max_length<>h.Length OR c.is_nullable<>1 OR c.is_computed<>0)
        THROW 51076, 'Ordered metadata representation headers are missing or incompatible.', 1;
    IF EXISTS(SELECT 1 FROM (SELECT N'DocumentField' AS OwnerName UNION ALL SELECT N'PostScanDocumentField') t
        WHERE OBJECT_ID(N'dbo.'+QUOTENAME(t.OwnerName+N'Selection'),N'U') IS NULL
        OR NOT EXISTS(SELECT 1 FROM sys.foreign_keys fk WHERE fk.parent_object_id=OBJECT_ID(N'dbo.'+QUOTENAME(t.OwnerName+N'Selection'))
            AND fk.referenced_object_id=OBJECT_ID(N'dbo.'+QUOTENAME(t.OwnerName)) AND fk.delete_referential_action=1 AND fk.is_disabled=0 AND fk.is_not_trusted=0)
        OR NOT EXISTS(SELECT 1 FROM sys.indexes i WHERE i.object_id=OBJECT_ID(N'dbo.'+QUOTENAME(t.OwnerName+N'Selection')) AND i.is_primary_key=1 AND i.is_disabled=0))
        THROW 51077, 'Ordered metadata entry storage is missing or incompatible.', 1;
    IF NOT EXISTS(SELECT 1 FROM sys.computed_columns WHERE object_id=OBJECT_ID(N'dbo.DocumentField') AND name=N'IndexFieldTextEqualityChecksum' AND definition=N'(checksum([IndexFieldText]))')
       OR NOT EXISTS(SELECT 1 FROM sys.computed_columns WHERE object_id=OBJECT_ID(N'dbo.DocumentField') AND name=N'MemoFieldTextEqualityChecksum' AND definition=N'(checksum([MemoFieldText]))')
        THROW 51078, 'Metadata equality candidate columns are missing or incompatible.', 1;

    COMMIT TRANSACTION;
END TRY
BEGIN CATCH
    IF XACT_STATE() <> 0 ROLLBACK TRANSACTION;
    THROW;
END CATCH;

SELECT CONVERT(int, @Repaired);", connection)) {
                // The timeout is 600 seconds, ten minutes, against the SqlCommand default of 30.
                // Before its single COMMIT, the batch can add columns, rewrite rows in
                // IntegrationClient, IntegrationClientSecret and FipsMigrationLog, validate WITH
                // CHECK constraints and build indexes. If the timeout expires, COMMIT TRANSACTION
                // is never reached, so none of the batch's changes are committed and the call
                // throws a SqlException.
                command.CommandTimeout = 600;
                // The connection is opened only after the command is fully configured, so it is
                // held just for the single execute. If Open throws, both using blocks still
                // dispose the command and the connection.
                connection.Open();
                // ExecuteScalar reads the first column of the first row of the first result set.
                // Every other SELECT in the batch either assigns into variables or sits inside IF
                // EXISTS or a subquery, so that value comes from the closing SELECT CONVERT(int,
                // @Repaired). When the batch throws, the CATCH block rolls back and rethrows, the
                // final SELECT is not reached, and the error surfaces here as a SqlException
                // instead of a value.
                object repaired = command.ExecuteScalar();
                // Maps the scalar to the method's result: 1 gives true, and 0 gives false. Null or
                // DBNull, meaning no row or a NULL value, also give false rather than throwing.
                // For example, on a database already in canonical shape no step sets @Repaired, so
                // it keeps its declared 0, the SELECT returns 0 and the method returns false.
                // Adding one missing column, such as ProfileId, sets it to 1 and the method
                // returns true.
                return repaired != null && repaired != DBNull.Value && Convert.ToInt32(repaired) == 1;
            }
        }
        #endregion Schema repair
    }
}
