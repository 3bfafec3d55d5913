/*
 * Collection of packet completion entities, plus one bulk routine that rebuilds all completion
 * rows for a packet template in a single SQL batch. The routine finds every distinct key value
 * among documents whose types belong to the template, decides completeness for each value, and
 * inserts or updates each row. The entity path in PacketCompletion handles single documents
 * instead. The rest follows the other collections: typed entity factories, one cached query shared
 * by Query, GetDynamicQuery and Load, and typed enumeration over the base enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[System.Serializable]
	[System.Xml.Serialization.XmlType("PacketCompletionCollection")]
	public class PacketCompletionCollection : esPacketCompletionCollection, IEnumerable<PacketCompletion>
	{

		/// <summary>
		/// A key value is Complete when the number of distinct required PacketTemplateDocType rows
		/// having at least one document with that value equals the number of required rows in the
		/// template. Example: three required doc types with documents for two of them under key A
		/// gives 2 against 3, so Incomplete. A template with no required doc types gives 0 equal to
		/// 0, so every key value is Complete. Values whose LEN is 0, which includes values of only
		/// trailing spaces, jump straight to the next fetch. The key field's MultiLineText flag
		/// picks memo or index text for comparison.
		/// </summary>
		public static void UpdateByPacketTemplateId(Guid packetTemplateId)
		{
			StringBuilder sql = new StringBuilder();
			// AppendFormat fills {0} with the template id and {1} with the column's collation. The
			// lock SQL is concatenated into the format string before AppendFormat runs, so any
			// placeholders it contains are filled too. The cursor reaches each document's key
			// value by mapping the global key field through GlobalDocTypeFieldId to each doc
			// type's field. SET XACT_ABORT ON rolls the whole transaction back on a runtime error.
			// The UPDLOCK and HOLDLOCK count holds the checksum bucket until commit, so concurrent
			// writers wait before the existence check. The CASE writes 'Complete' or 'Incomplete',
			// the names CompletionTypeEnum parses.
			sql.AppendFormat(@"
                SET XACT_ABORT ON;
                BEGIN TRANSACTION
				GO
                DECLARE @keyDocTypeFieldId [uniqueidentifier]

                SELECT @keyDocTypeFieldId = [PacketTemplate].[KeyDocTypeFieldId] FROM [PacketTemplate]
                 WHERE [PacketTemplate].[Id] = '{0}'

                DECLARE @useMemo [bit]
                SELECT @useMemo = [DocTypeField].[MultiLineText] FROM [DocTypeField]
                 WHERE [DocTypeField].[Id] = @keyDocTypeFieldId

                DECLARE @keyFieldValue [nvarchar](max)

                -- Start KeyFieldValue Loop
                DECLARE ptcCursor CURSOR FOR
                 SELECT DISTINCT (CASE WHEN (@useMemo = 1) THEN [KeyDocumentField].[MemoFieldText] ELSE [KeyDocumentField].[IndexFieldText] END) FROM [Document]
                 INNER JOIN [PacketTemplateDocType] ON [Document].[DocTypeId] = [PacketTemplateDocType].[DocTypeId]
                 INNER JOIN [PacketTemplate] ON [PacketTemplateDocType].[PacketTemplateId] = [PacketTemplate].[Id]
                  AND [PacketTemplate].[Id] = '{0}'
                 INNER JOIN [DocTypeField] AS [GlobalKeyDocTypeField] ON [PacketTemplate].[KeyDocTypeFieldId] = [GlobalKeyDocTypeField].[Id]
                 INNER JOIN [DocTypeField] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[Id] = [KeyDocTypeField].[GlobalDocTypeFieldId]
                 INNER JOIN [DocumentField] AS [KeyDocumentField] ON [KeyDocTypeField].[Id] = [KeyDocumentField].[DocTypeFieldId] AND [Document].[Id] = [KeyDocumentField].[DocumentId]

                OPEN ptcCursor
                FETCH NEXT FROM ptcCursor
                INTO @keyFieldValue

                WHILE @@FETCH_STATUS = 0
                BEGIN

                IF LEN(@keyFieldValue) = 0
                BEGIN
                    GOTO Cont
                END

                DECLARE @complete [bit]
                SET @complete = 0;
                 IF @useMemo = 1
                -- Get CompletionType By MemoFieldText
                 BEGIN
                  SELECT @complete = 1 WHERE (
	                 SELECT COUNT(DISTINCT [PacketTemplateDocType].[Id]) FROM [PacketTemplate]
	                  INNER JOIN [PacketTemplateDocType] ON [PacketTemplate].[Id] = [PacketTemplateDocType].[PacketTemplateId]
	                  INNER JOIN [Document] ON [PacketTemplateDocType].[DocTypeId] = [Document].[DocTypeId]
	                  INNER JOIN [DocTypeField] AS [GlobalKeyDocTypeField] ON [PacketTemplate].[KeyDocTypeFieldId] = [GlobalKeyDocTypeField].[Id]
	                  INNER JOIN [DocTypeField] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[Id] = [KeyDocTypeField].[GlobalDocTypeFieldId]
	                  INNER JOIN [DocumentField] AS [KeyDocumentField] ON [KeyDocTypeField].[Id] = [KeyDocumentField].[DocTypeFieldId] AND [Document].[Id] = [KeyDocumentField].[DocumentId]
	                  WHERE [PacketTemplate].[Id] = '{0}'
	                   AND [KeyDocumentField].[MemoFieldText] = @keyFieldValue
	                   AND [PacketTemplateDocType].[RequiredForCompletion] = 1
	                 ) = (
	                 SELECT COUNT([PacketTemplateDocType].[Id]) FROM [PacketTemplate]
	                  INNER JOIN [PacketTemplateDocType] ON [PacketTemplate].[Id] = [PacketTemplateDocType].[PacketTemplateId]
	                  WHERE [PacketTemplate].[Id] = '{0}'
	                   AND [PacketTemplateDocType].[RequiredForCompletion] = 1
	                 )
                END
                -- End Get CompletionType By MemoFieldText
                -- Get CompletionType By IndexFieldText
                ELSE
                BEGIN
                  SELECT @complete = 1 WHERE (
	                 SELECT COUNT(DISTINCT [PacketTemplateDocType].[Id]) FROM [PacketTemplate]
	                  INNER JOIN [PacketTemplateDocType] ON [PacketTemplate].[Id] = [PacketTemplateDocType].[PacketTemplateId]
	                  INNER JOIN [Document] ON [PacketTemplateDocType].[DocTypeId] = [Document].[DocTypeId]
	                  INNER JOIN [DocTypeField] AS [GlobalKeyDocTypeField] ON [PacketTemplate].[KeyDocTypeFieldId] = [GlobalKeyDocTypeField].[Id]
	                  INNER JOIN [DocTypeField] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[Id] = [KeyDocTypeField].[GlobalDocTypeFieldId]
	                  INNER JOIN [DocumentField] AS [KeyDocumentField] ON [KeyDocTypeField].[Id] = [KeyDocumentField].[DocTypeFieldId] AND [Document].[Id] = [KeyDocumentField].[DocumentId]
	                  WHERE [PacketTemplate].[Id] = '{0}'
	                   AND [KeyDocumentField].[IndexFieldText] = @keyFieldValue
	                   AND [PacketTemplateDocType].[RequiredForCompletion] = 1
	                 ) = (
	                 SELECT COUNT([PacketTemplateDocType].[Id]) FROM [PacketTemplate]
	                  INNER JOIN [PacketTemplateDocType] ON [PacketTemplate].[Id] = [PacketTemplateDocType].[PacketTemplateId]
	                  WHERE [PacketTemplate].[Id] = '{0}'
	                   AND [PacketTemplateDocType].[RequiredForCompletion] = 1
	                 )
                END
                -- End Get CompletionType By IndexFieldText

                -- Lock the complete scoped checksum bucket before checking full
                -- identity. Colliding unequal keys remain independent packets.
                " + PacketValuePersistence.ApplicationLockSql("PacketCompletion", "CONVERT(uniqueidentifier,N'{0}')", "CAST(NULL AS uniqueidentifier)", "CHECKSUM(@keyFieldValue COLLATE {1})") + @"
                DECLARE @packetBucketCount bigint;
                SELECT @packetBucketCount=COUNT_BIG(*) FROM dbo.PacketCompletion WITH(UPDLOCK,HOLDLOCK,FORCESEEK,INDEX(IX_PacketCompletion_EqualityBucket))
                  WHERE PacketTemplateId='{0}' AND PacketKeyEqualityChecksum=CHECKSUM(@keyFieldValue COLLATE {1});
                -- If PacketCompletion Exists, Update
                IF (SELECT COUNT([PacketCompletion].[Id]) FROM [PacketCompletion]
                 WHERE [PacketCompletion].[PacketTemplateId] = '{0}'
                  AND [PacketCompletion].[PacketTemplateKeyFieldValue] = @keyFieldValue
                 ) > 0
                BEGIN
                 UPDATE [PacketCompletion] SET [CompletionType] = (CASE WHEN (@complete = 1) THEN 'Complete' ELSE 'Incomplete' END)
                  WHERE [PacketCompletion].[PacketTemplateId] = '{0}' AND [PacketCompletion].[PacketTemplateKeyFieldValue] = @keyFieldValue
                END
                -- Else, Create
                ELSE
                BEGIN
                 INSERT INTO [PacketCompletion] ([PacketTemplateId], [PacketTemplateKeyFieldValue], [CompletionType])
                  VALUES ('{0}', @keyFieldValue, (CASE WHEN (@complete = 1) THEN 'Complete' ELSE 'Incomplete' END))
                END
                -- End If PacketCompletion Exists

                Cont:
                FETCH NEXT FROM ptcCursor
                INTO @keyFieldValue
                END

                CLOSE ptcCursor
                DEALLOCATE ptcCursor
                -- End KeyFieldValue Loop
                GO
                COMMIT", packetTemplateId.ToString(), FieldStorageSql.ColumnCollation("PacketCompletion", "PacketTemplateKeyFieldValue"));

            // Sends the whole batch in one call on the default connection, and no result is read
            // back.
            SQLHelper.ExecuteNonQuery(DB.EsDefaultConnectionString, sql.ToString());
		}

		public PacketCompletionCollection()
		{
		}

		/// <summary>
		/// Copies entity references into a new list in enumeration order; a null collection makes
		/// the foreach throw NullReferenceException.
		/// </summary>
		public static implicit operator List<PacketCompletion>(PacketCompletionCollection coll)
		{
			var list = new List<PacketCompletion>();
			
			foreach (PacketCompletion emp in coll)
			{
				list.Add(emp);
			}

			return list;
		}
		#region Protected Properties

		protected override IMetadata Meta
		{
			get { return PacketCompletionMetadata.Meta(); }
		}
		#endregion

		private PacketCompletionQuery query;

		/// <summary>
		/// Shares the query field with Query and Load, so a query passed to Load is the one the
		/// base class uses until QueryReset.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new PacketCompletionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}

		/// <summary>
		/// Factory the base calls to turn each data row into a typed entity.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new PacketCompletion(row);
		}

		protected override esEntity CreateEntity()
		{
			return new PacketCompletion();
		}

		#region Query Logic

		[System.ComponentModel.Browsable(false)]
		public PacketCompletionQuery Query	{	get	{
				if (this.query == null)	{
						this.query = new PacketCompletionQuery();
				this.InitQuery(query);
				}			return this.query;
		}
	}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(PacketCompletionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
		
		/// <summary>
		/// Hides the base AddNew to return the entity typed; the as cast yields null if the base
		/// creates another type.
		/// </summary>
		public new PacketCompletion AddNew()
		{
			PacketCompletion val = base.AddNewEntity() as PacketCompletion;
			return val;
		}

		/// <summary>
		/// Typed wrapper over the base lookup by Guid key; the result is null whenever the base
		/// result isn't a PacketCompletion.
		/// </summary>
		public new PacketCompletion FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as PacketCompletion;
		}

		// Explicit interface implementation for IEnumerable<PacketCompletion>
		IEnumerator<PacketCompletion> IEnumerable<PacketCompletion>.GetEnumerator()
		{
			// Yields each item of the untyped enumerator cast with as, so a foreign item comes out
			// as null instead of throwing.
			IEnumerable enumerable = this;
			var enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				yield return enumerator.Current as PacketCompletion;
			}
		}
	}
}
