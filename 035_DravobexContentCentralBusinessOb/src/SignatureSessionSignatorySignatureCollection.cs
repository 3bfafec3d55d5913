/*
 * Loads sets of signatory signature rows through hand-written SQL and exposes the collection with
 * a typed query object and typed enumeration. Session-wide loads join signatory signatures to
 * their signatories and filter on the session id. Per-signatory loads either sort by position on
 * the page or, when the session uses a workflow, take the signatory's leading run of rows from the
 * session's unsubmitted, workflow-ordered rows. The workflow path fills a temporary collection
 * first and then moves entities across with DetachEntity and AttachEntity, so this collection ends
 * up holding only that run. The query field is shared by Query, GetDynamicQuery and Load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    [System.Xml.Serialization.XmlType("SignatureSessionSignatorySignatureCollection")]
    public class SignatureSessionSignatorySignatureCollection : esSignatureSessionSignatorySignatureCollection, IEnumerable<SignatureSessionSignatorySignature>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Cached typed query, created lazily by Query or GetDynamicQuery. QueryReset sets it back
        /// to null so the next access builds a fresh one, and Load(query) swaps in the caller's
        /// query.
        /// </summary>
        private SignatureSessionSignatorySignatureQuery query;

        /// <summary>
        /// Loads the collection by querying for all signatory signatures
        /// associated with the supplied session identifier.
        /// </summary>
        /// <param name="signatureSessionId">
        /// Signature Session identifier for which to load signatory signatures.
        /// </param>
        /// <returns>
        /// A boolean value indicating whether or not results were returned.
        /// </returns>
        public bool LoadForSignatureSession(Guid signatureSessionId)
        {
            // Created only to read its es.Source, the signatory table name used in the join and
            // the WHERE clause; it is never loaded.
            SignatureSessionSignatory signatorySignatory = new SignatureSessionSignatory();

            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendFormat("SELECT [{0}].* FROM [{0}]",
                                es.Source);
            // Joins each signature row to its signatory row on signatory Id =
            // SignatureSessionSignatoryId. This lets the session filter apply to the signatory
            // table while only signature columns are selected.
            query.AppendFormat("       INNER JOIN [{0}] ON [{0}].[{2}] = [{1}].[{3}]\r\n",
                                signatorySignatory.es.Source, es.Source,
                                SignatureSessionSignatoryMetadata.ColumnNames.Id,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureSessionSignatoryId);
            query.AppendFormat(" WHERE [{0}].[{1}] = @signatureSessionId",
                                signatorySignatory.es.Source,
                                SignatureSessionSignatoryMetadata.ColumnNames.SignatureSessionId);

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            // The Guid is sent as its default hyphenated text form and bound to
            // @signatureSessionId in the statement text.
            parms.Add("signatureSessionId", signatureSessionId.ToString());

            // Runs the raw SQL through the EntitySpaces loader, which fills this collection with
            // the selected rows.
            return Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Loads the collection by querying for all signatory signatures
        /// associated with the supplied session identifier.
        /// </summary>
        /// <param name="signatureSessionId">
        /// Signature Session identifier for which to load signatory signatures.
        /// </param>
        /// <returns>
        /// A boolean value indicating whether or not results were returned.
        /// </returns>
        public bool LoadForSignatureSessionOrdered(Guid signatureSessionId)
        {
            SignatureSessionSignatory signatorySignatory = new SignatureSessionSignatory();

            // SQL logic here is designed to load signatory signatures ensuring that
            // non-NULL workflow orders receive precedence over NULL workflow orders.
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendFormat("SELECT [{0}].* FROM [{0}]\r\n",
                                es.Source);
            query.AppendFormat("       INNER JOIN [{0}] ON [{0}].[{2}] = [{1}].[{3}]\r\n",
                                signatorySignatory.es.Source, es.Source,
                                SignatureSessionSignatoryMetadata.ColumnNames.Id,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureSessionSignatoryId);
            query.AppendFormat(" WHERE [{0}].[{1}] = @signatureSessionId\r\n",
                                signatorySignatory.es.Source,
                                SignatureSessionSignatoryMetadata.ColumnNames.SignatureSessionId);
            // The CASE term gives 0 to rows that have a WorkflowOrder and 1 to NULL rows, and
            // WorkflowOrder then sorts within each group. For example, orders 2, NULL, 1 come back
            // as 1, 2, NULL.
            query.AppendFormat(" ORDER BY (CASE WHEN [{0}].[{1}] IS NULL THEN 1 ELSE 0 END), [{0}].[{1}]",
                                es.Source,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.WorkflowOrder);

            // Parameters
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("signatureSessionId", signatureSessionId.ToString());

            // If a SignatureSessionSignatorySignature has a WorkflowOrder of NULL,
            // it will be placed at the end of the list.
            return Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Loads every signature of one signatory with no join, ordered by Page, then Top, then
        /// Left. Rows therefore come back page by page and, within a page, by their Top and then
        /// Left values; WorkflowOrder plays no part.
        /// </summary>
        public bool LoadForSignatoryOrderedWithoutRespectForWorkflow(Guid signatoryId)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendFormat("SELECT [{0}].* FROM [{0}]",
                                es.Source);
            query.AppendFormat(" WHERE [{0}].[{1}] = @signatoryId",
                                es.Source,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureSessionSignatoryId);
            query.AppendFormat(" ORDER BY [{0}].[{1}], [{0}].[{2}], [{0}].[{3}]",
                                es.Source,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.Page,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.Top,
                                SignatureSessionSignatorySignatureMetadata.ColumnNames.Left);

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("signatoryId", signatoryId.ToString());

            return Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Loads the signatory's rows only when that signatory owns the first row of the session's
        /// workflow queue. It reads the session id from the signatory and fills a temporary
        /// collection with all qualifying unsubmitted rows sorted by WorkflowOrder. It returns
        /// false if that collection is empty or starts with another signatory; otherwise it moves
        /// the leading rows that belong to the signatory into this collection.
        /// </summary>
        private bool LoadForSignatoryForSessionsWithWorkflowOrdered(Guid signatoryId)
        {
            SignatureSessionSignatory signatory = new SignatureSessionSignatory();
            signatory.LoadByPrimaryKey(signatoryId);

            Guid signatureSessionId = signatory.SignatureSessionId.Value;
            SignatureSessionSignatorySignatureCollection signatureCollection = new SignatureSessionSignatorySignatureCollection();

            // The helper runs on the temporary collection, not on this one, so this collection
            // receives nothing until the transfer loop below.
            if (!signatureCollection.LoadForSignatoryWithWorkflowOrdered_LoadAllUnsubmittedSignatureRowsForSession(signatureSessionId))
            {
                return false;
            }

            Guid originalSignatoryId;

            originalSignatoryId = signatureCollection[0].SignatureSessionSignatoryId.Value;

            // If another signatory owns the lowest pending workflow order, it is not this
            // signatory's turn and nothing is loaded.
            if (originalSignatoryId != signatoryId)
            {
                return false;
            }

            // Moves rows from the front of the temporary collection while they keep belonging to
            // the same signatory; DetachEntity shrinks it, so index 0 is always the next row. For
            // example, if rows come back as A(1), A(1), B(2), A(3) and the caller is A, the first
            // two are attached and the loop stops at B, leaving A(3) behind. The query does not
            // fix the order among rows that share a WorkflowOrder.
            while ((signatureCollection.RowCount > 0) && (signatureCollection[0].SignatureSessionSignatoryId != null) && ((Guid)signatureCollection[0].SignatureSessionSignatoryId == originalSignatoryId))
            {
                AttachEntity(signatureCollection.DetachEntity(signatureCollection[0]));
            }

            return true;
        }

        /// <summary>
        /// The CTE selects the signatures of every unsubmitted signatory (Submitted = 0) in the
        /// session. The outer query keeps rows whose WorkflowOrder is at least the CTE minimum and
        /// orders them by WorkflowOrder. Rows with a NULL WorkflowOrder fail that comparison and
        /// are dropped, so when every order is NULL no row is returned.
        /// </summary>
        private bool LoadForSignatoryWithWorkflowOrdered_LoadAllUnsubmittedSignatureRowsForSession(Guid signatureSessionId)
        {
            SignatureSessionSignatory signatory = new SignatureSessionSignatory();

            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendFormat(@"
WITH SSSS_CTE AS
(
    SELECT SSSS.*
      FROM [{0}] SSS
           INNER JOIN [{1}] SSSS ON SSSS.[{2}] = SSS.[{3}]
     WHERE SSS.[{4}] = @signatureSessionId
       AND SSS.[{5}] = 0
)
  SELECT SSSS_CTE.*
    FROM SSSS_CTE
   WHERE SSSS_CTE.[{6}] >= (SELECT MIN(SSSS_CTE_MinWorkflowOrder.[{6}])
                                        FROM SSSS_CTE SSSS_CTE_MinWorkflowOrder)
ORDER BY SSSS_CTE.[{6}]",
                  signatory.es.Source, es.Source,
                  SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureSessionSignatoryId,
                  SignatureSessionSignatoryMetadata.ColumnNames.Id,
                  SignatureSessionSignatoryMetadata.ColumnNames.SignatureSessionId,
                  SignatureSessionSignatoryMetadata.ColumnNames.Submitted,
                  SignatureSessionSignatorySignatureMetadata.ColumnNames.WorkflowOrder);

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("signatureSessionId", signatureSessionId.ToString());

            // The result tells the caller whether any row qualified, which
            // LoadForSignatoryForSessionsWithWorkflowOrdered uses to stop early.
            return Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// The out flag is set from the session's workflow setting before a path is chosen, so the
        /// caller gets it on both branches. With a workflow, only the signatory's current turn in
        /// the session is loaded; without one, all its signatures are loaded in page order.
        /// </summary>
        public bool LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(Guid signatoryId, out bool signatureSessionHasWorkflow)
        {
            SignatureSessionSignatory signatory = new SignatureSessionSignatory();
            signatureSessionHasWorkflow = signatory.SignatureSessionHasWorkflowBySignatoryId(signatoryId);

            if (signatureSessionHasWorkflow)
            {
                return LoadForSignatoryForSessionsWithWorkflowOrdered(signatoryId);
            }

            return LoadForSignatoryOrderedWithoutRespectForWorkflow(signatoryId);
        }

        #region Constructors
        public SignatureSessionSignatorySignatureCollection()
        {
        }
        #endregion

		// this implicit conversion allows caller to easily convert a Signature Session Signatory Signature collection to a generic List<SignatureSessionSignatorySignatures>
		public static implicit operator List<BusinessObjects.SignatureSessionSignatorySignature>(SignatureSessionSignatorySignatureCollection coll)
		{
			List<BusinessObjects.SignatureSessionSignatorySignature> list = new List<BusinessObjects.SignatureSessionSignatorySignature>();
			
			// The cast selects the typed explicit enumerator below. The new list holds the same
			// entity objects, so adding or removing items in the list leaves the collection
			// unchanged.
			foreach (BusinessObjects.SignatureSessionSignatorySignature value in (IEnumerable<BusinessObjects.SignatureSessionSignatorySignature>)coll)
			{
				list.Add(value);
			}
			
			return list;			
		}

        #region Housekeeping methods

        protected override IMetadata Meta
        {
            get
            {
                return SignatureSessionSignatorySignatureMetadata.Meta();
            }
        }

        /// <summary>
        /// Gives the EntitySpaces base the same cached query instance that Query returns, creating
        /// and initializing it on first use.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new SignatureSessionSignatorySignatureQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Factory the base calls for each loaded DataRow so the collection holds typed entities.
        /// </summary>
        protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new SignatureSessionSignatorySignature(row);
        }

        protected override esEntity CreateEntity()
        {
            return new SignatureSessionSignatorySignature();
        }

        #endregion

        [System.ComponentModel.Browsable(false)]
        public SignatureSessionSignatorySignatureQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new SignatureSessionSignatorySignatureQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initializes it against this collection and
        /// loads. Query then returns that same instance, since the field is no longer null.
        /// </summary>
        public bool Load(SignatureSessionSignatorySignatureQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        /// <summary>
        /// The base creates the entity through CreateEntity and adds it to the collection; the cast
        /// returns it typed.
        /// </summary>
        public SignatureSessionSignatorySignature AddNew()
        {
            SignatureSessionSignatorySignature entity = base.AddNewEntity() as SignatureSessionSignatorySignature;
            return entity;
        }

        /// <summary>
        /// The base lookup result is cast with as, so a missing match or an entity of another type
        /// comes back as null.
        /// </summary>
        public SignatureSessionSignatorySignature FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as SignatureSessionSignatorySignature;
        }

        #region IEnumerable<SignatureSessionSignatorySignature> Members

        /// <summary>
        /// Wraps the collection's non-generic enumerator and casts each item with as, so an item of
        /// another type would be yielded as null rather than throwing.
        /// </summary>
        IEnumerator<SignatureSessionSignatorySignature> IEnumerable<SignatureSessionSignatorySignature>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as SignatureSessionSignatorySignature;
            }
        }

        #endregion
	}
}
