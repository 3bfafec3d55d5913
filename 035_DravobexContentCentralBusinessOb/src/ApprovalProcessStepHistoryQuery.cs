/*
 * Builds an EntitySpaces dynamic query over approval process step history rows. The query can be
 * widened with inner joins to the approval process, its steps, the latest step, the latest history
 * row, the document with its doc type and catalog, and to the document's latest version, the
 * matching whole-number version, that version's file and the file's folder. Each related table has
 * a lazily created aliased query exposed as a property. The property's getter first calls the
 * matching Join method, so merely reading it adds an inner join that can drop history rows with no
 * match. Dependent Join methods call their prerequisite first, giving the chains document, doc
 * type, catalog and latest version, version for file, version file, folder.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Besides serving as the root query, an instance can be created with an alias and joined into
	/// another query; the self-typed field below uses that to join a second copy of this same
	/// table.
	/// </summary>
	[Serializable]
	public class ApprovalProcessStepHistoryQuery : esApprovalProcessStepHistoryQuery
	{
        /// <summary>
        /// One cached aliased query per joined table. Each distinct alias string lets a table
        /// appear twice in one statement, as the two DocumentVersionQuery fields and the self-typed
        /// most-recent history field do.
        /// </summary>
        private ApprovalProcessQuery _QueryApprovalProcess;
        private ApprovalProcessStepQuery _QueryApprovalProcessStep;
        private ApprovalProcessStepQuery _QueryApprovalProcessRecentStep;
        private ApprovalProcessStepHistoryQuery _QueryApprovalProcessStepHistoryMostRecent;
        private DocumentQuery _QueryDocument;
        private CatalogQuery _QueryCatalog;
        private DocTypeQuery _QueryDocType;
        private DocumentVersionQuery _QueryDocumentVersion;
        private DocumentVersionQuery _QueryDocumentVersionForFile;
        private DocumentVersionFileQuery _QueryDocumentVersionFile;
        private DocumentFolderQuery _QueryDocumentFolder;

        /// <summary>
        /// Reading this property adds the approval process inner join as a side effect, then
        /// returns the cached aliased query. The setter only swaps the cached instance and changes
        /// no join flag, so it has no effect on a join that was already added.
        /// </summary>
        public ApprovalProcessQuery QueryApprovalProcess
        {
            get
            {
                // Runs before the null check. On first access the Join method re-enters this
                // getter, finds its flag already set, creates the instance here and hands it to
                // InnerJoin, so the outer call then returns that same instance.
                this.JoinApprovalProcess();
                if (_QueryApprovalProcess == null)
                    _QueryApprovalProcess = new ApprovalProcessQuery("approvalprocess");
                return _QueryApprovalProcess;
            }
            set { _QueryApprovalProcess = value; }
        }

        public ApprovalProcessStepQuery QueryApprovalProcessStep
        {
            get
            {
                this.JoinApprovalProcessStep();
                if (_QueryApprovalProcessStep == null)
                    _QueryApprovalProcessStep = new ApprovalProcessStepQuery("approvalprocessstep");
                return _QueryApprovalProcessStep;
            }
            set { _QueryApprovalProcessStep = value; }
        }

        /// <summary>
        /// Uses a separate alias from QueryApprovalProcessStep, so the latest-step join can coexist
        /// with the all-steps join on the same table.
        /// </summary>
        public ApprovalProcessStepQuery QueryApprovalProcessRecentStep
        {
            get
            {
                this.JoinApprovalProcessRecentStep();
                if (_QueryApprovalProcessRecentStep == null)
                    _QueryApprovalProcessRecentStep = new ApprovalProcessStepQuery("approvalprocessrecentstep");
                return _QueryApprovalProcessRecentStep;
            }
            set { _QueryApprovalProcessRecentStep = value; }
        }

        /// <summary>
        /// Same table as the root query under another alias, joined to the newest history row for
        /// the same process and document.
        /// </summary>
        public ApprovalProcessStepHistoryQuery QueryApprovalProcessStepHistoryMostRecent
        {
            get
            {
                this.JoinApprovalProcessStepHistoryMostRecent();
                if (_QueryApprovalProcessStepHistoryMostRecent == null)
                    _QueryApprovalProcessStepHistoryMostRecent = new ApprovalProcessStepHistoryQuery("approvalprocessstephistorymostrecent");
                return _QueryApprovalProcessStepHistoryMostRecent;
            }
            set { _QueryApprovalProcessStepHistoryMostRecent = value; }
        }

        public DocumentQuery QueryDocument
        {
            get
            {
                this.JoinDocument();
                if (_QueryDocument == null)
                    _QueryDocument = new DocumentQuery("document");
                return _QueryDocument;
            }
            set { _QueryDocument = value; }
        }

        public CatalogQuery QueryCatalog
        {
            get
            {
                this.JoinCatalog();
                if (_QueryCatalog == null)
                    _QueryCatalog = new CatalogQuery("catalog");
                return _QueryCatalog;
            }
            set { _QueryCatalog = value; }
        }

        public DocTypeQuery QueryDocType
        {
            get
            {
                this.JoinDocType();
                if (_QueryDocType == null)
                    _QueryDocType = new DocTypeQuery("doctype");
                return _QueryDocType;
            }
            set { _QueryDocType = value; }
        }

        public DocumentVersionQuery QueryDocumentVersion
        {
            get
            {
                this.JoinDocumentVersion();
                if (_QueryDocumentVersion == null)
                    _QueryDocumentVersion = new DocumentVersionQuery("documentversion");
                return _QueryDocumentVersion;
            }
            set { _QueryDocumentVersion = value; }
        }

        /// <summary>
        /// A second alias on the version table, distinct from QueryDocumentVersion, used to reach
        /// the whole-number version that owns the file.
        /// </summary>
        public DocumentVersionQuery QueryDocumentVersionForFile
        {
            get
            {
                this.JoinDocumentVersionForFile();
                if (_QueryDocumentVersionForFile == null)
                    _QueryDocumentVersionForFile = new DocumentVersionQuery("documentversionforfile");
                return _QueryDocumentVersionForFile;
            }
            set { _QueryDocumentVersionForFile = value; }
        }

        public DocumentVersionFileQuery QueryDocumentVersionFile
        {
            get
            {
                this.JoinDocumentVersionFile();
                if (_QueryDocumentVersionFile == null)
                    _QueryDocumentVersionFile = new DocumentVersionFileQuery("documentversionfile");
                return _QueryDocumentVersionFile;
            }
            set { _QueryDocumentVersionFile = value; }
        }

        public DocumentFolderQuery QueryDocumentFolder
        {
            get
            {
                this.JoinDocumentFolder();
                if (_QueryDocumentFolder == null)
                    _QueryDocumentFolder = new DocumentFolderQuery("documentfolder");
                return _QueryDocumentFolder;
            }
            set { _QueryDocumentFolder = value; }
        }

        /// <summary>
        /// Per-instance guard that makes JoinDocument idempotent; the other Has...Join flags below
        /// do the same for their joins.
        /// </summary>
        private bool HasDocumentJoin { get; set; }
        public void JoinDocument()
        {
            if (!HasDocumentJoin)
            {
                // Set before InnerJoin because evaluating this.QueryDocument re-enters this method
                // through the getter. With the flag still false, that call would recurse without
                // end.
                HasDocumentJoin = true;
                
                // Document N:0..1 ApprovalProcessStepHistory
                InnerJoin(this.QueryDocument).On(DocumentId == QueryDocument.Id);
            }
        }

        private bool HasDocTypeJoin { get; set; }
        public void JoinDocType()
        {
            if (!HasDocTypeJoin)
            {
                // Registers the document join ahead of this one, whose ON clause refers to the
                // document alias. Without it, the document join would only be added while the On
                // arguments are evaluated, after this join was already registered.
                this.JoinDocument();

                HasDocTypeJoin = true;
                
                // DocType N:0..1 Document
                InnerJoin(this.QueryDocType).On(QueryDocument.DocTypeId == QueryDocType.Id);
            }
        }

        private bool HasCatalogJoin { get; set; }
        public void JoinCatalog()
        {
            if (!HasCatalogJoin)
            {
                // The catalog is reached only through the doc type's CatalogId, so this pulls in
                // the doc type and, through it, the document.
                this.JoinDocType();

                HasCatalogJoin = true;
                
                // Catalog N:0..1 DocType
                InnerJoin(this.QueryCatalog).On(QueryDocType.CatalogId == QueryCatalog.Id);
            }
        }

        private bool HasApprovalProcessJoin { get; set; }
        public void JoinApprovalProcess()
        {
            if (!HasApprovalProcessJoin)
            {
                HasApprovalProcessJoin = true;
                
                // ApprovalProcess N:0..1 ApprovalProcessStepHistory
                InnerJoin(this.QueryApprovalProcess).On(ApprovalProcessId == QueryApprovalProcess.Id);
            }
        }

        private bool HasApprovalProcessStepJoin { get; set; }
        public void JoinApprovalProcessStep()
        {
            if (!HasApprovalProcessStepJoin)
            {
                // Matches on the process and document pair rather than on a step key. A pair with
                // 4 step rows therefore yields 4 result rows for each history row.
                HasApprovalProcessStepJoin = true;
                
                // ApprovalProcessStep N:0..1 ApprovalProcessStepHistory
                InnerJoin(this.QueryApprovalProcessStep).On((ApprovalProcessId == QueryApprovalProcessStep.ApprovalProcessId) & (DocumentId == QueryApprovalProcessStep.DocumentId));
            }
        }

        private bool HasApprovalProcessRecentStepJoin { get; set; }
        public void JoinApprovalProcessRecentStep()
        {
            if (!HasApprovalProcessRecentStepJoin)
            {
                HasApprovalProcessRecentStepJoin = true;
                
                // Correlated scalar subquery on its own alias, returning the greatest CreatedUtc
                // among step rows of one process and document pair.
                var subQuery = new ApprovalProcessStepQuery("approvalprocessstepcurrent");
                subQuery.Select(subQuery.CreatedUtc.Max());
                // Referring to QueryApprovalProcessRecentStep here re-enters
                // JoinApprovalProcessRecentStep, which returns at once because its flag is already
                // set.
                subQuery.Where(subQuery.ApprovalProcessId == QueryApprovalProcessRecentStep.ApprovalProcessId);
                subQuery.Where(subQuery.DocumentId == QueryApprovalProcessRecentStep.DocumentId);

                // Keeps only step rows whose CreatedUtc equals the pair's latest, so each history
                // row is paired with the newest step. Rows that tie on that latest CreatedUtc all
                // match.
                InnerJoin(this.QueryApprovalProcessRecentStep).On(
                    (ApprovalProcessId == QueryApprovalProcessRecentStep.ApprovalProcessId) &
                    (DocumentId == QueryApprovalProcessRecentStep.DocumentId) &
                    (QueryApprovalProcessRecentStep.CreatedUtc.In(subQuery)));
            }
        }

        private bool HasApprovalProcessStepHistoryMostRecentJoin { get; set; }
        public void JoinApprovalProcessStepHistoryMostRecent()
        {
            if (!HasApprovalProcessStepHistoryMostRecentJoin)
            {
                HasApprovalProcessStepHistoryMostRecentJoin = true;
                
                // Same latest-by-CreatedUtc pattern as the recent step join, applied to this
                // history table itself. Every history row of a pair is joined to the newest
                // history row of that pair.
                var subQuery = new ApprovalProcessStepHistoryQuery("approvalprocessstephistorycurrent");
                subQuery.Select(subQuery.CreatedUtc.Max());
                subQuery.Where(subQuery.ApprovalProcessId == QueryApprovalProcessStepHistoryMostRecent.ApprovalProcessId);
                subQuery.Where(subQuery.DocumentId == QueryApprovalProcessStepHistoryMostRecent.DocumentId);

                // For example, if a pair has history rows created at 09:00 and 10:00, both are
                // returned, each alongside the 10:00 row.
                InnerJoin(this.QueryApprovalProcessStepHistoryMostRecent).On(
                    (ApprovalProcessId == QueryApprovalProcessStepHistoryMostRecent.ApprovalProcessId) &
                    (DocumentId == QueryApprovalProcessStepHistoryMostRecent.DocumentId) &
                    (QueryApprovalProcessStepHistoryMostRecent.CreatedUtc.In(subQuery)));
            }
        }

        private bool HasDocumentVersionJoin { get; set; }
        public void JoinDocumentVersion()
        {
            if (!HasDocumentVersionJoin)
            {
                HasDocumentVersionJoin = true;
                
                // Picks the document's version row with the greatest CreatedUtc, so only the
                // latest version joins.
                var subQuery = new DocumentVersionQuery("documentversioncurrent");
                subQuery.Select(subQuery.CreatedUtc.Max());
                subQuery.Where(subQuery.DocumentId == QueryDocumentVersion.DocumentId);

                InnerJoin(this.QueryDocumentVersion).On(
                    (DocumentId == QueryDocumentVersion.DocumentId) &
                    (QueryDocumentVersion.CreatedUtc.In(subQuery)));
            }
        }

        private bool HasDocumentVersionForFileJoin { get; set; }
        public void JoinDocumentVersionForFile()
        {
            if (!HasDocumentVersionForFileJoin)
            {
                // The file join keys off the latest version's VersionMajor, so that version must
                // be joined first.
                this.JoinDocumentVersion();

                HasDocumentVersionForFileJoin = true;
                
                // Joins the same document's version with the latest version's major number and
                // minor number 0. If the latest version is 3.2, this joins row 3.0; if no x.0 row
                // exists, the inner join drops the history row.
                InnerJoin(this.QueryDocumentVersionForFile).On(
                    (QueryDocumentVersion.DocumentId == QueryDocumentVersionForFile.DocumentId) &
                    (QueryDocumentVersion.VersionMajor == QueryDocumentVersionForFile.VersionMajor) &
                    (QueryDocumentVersionForFile.VersionMinor == (object)0));
            }
        }

        private bool HasDocumentVersionFileJoin { get; set; }
        public void JoinDocumentVersionFile()
        {
            if (!HasDocumentVersionFileJoin)
            {
                // Files hang off the x.0 version row, so the version-for-file alias must already
                // be in the query.
                this.JoinDocumentVersionForFile();

                HasDocumentVersionFileJoin = true;
                
                // Links files to the x.0 version by its Id; a version with several files repeats
                // the history row once per file.
                InnerJoin(this.QueryDocumentVersionFile).On(
                    (QueryDocumentVersionForFile.Id == QueryDocumentVersionFile.DocumentVersionId));
            }
        }

        private bool HasDocumentFolderJoin { get; set; }
        public void JoinDocumentFolder()
        {
            if (!HasDocumentFolderJoin)
            {
                // The folder is found only through the version file's DocumentFolderId, so the
                // whole version chain is joined first.
                this.JoinDocumentVersionFile();

                HasDocumentFolderJoin = true;
                
                InnerJoin(this.QueryDocumentFolder).On(
                    (QueryDocumentVersionFile.DocumentFolderId == QueryDocumentFolder.Id));
            }
        }

        public ApprovalProcessStepHistoryQuery()
		{
		}

		public ApprovalProcessStepHistoryQuery(string joinAlias)
		{
			// The alias names this table instance in the joined SQL, which lets one table be
			// joined more than once under different names.
			this.es.JoinAlias = joinAlias;
		}

        public static readonly string colReportType_ApprovalProcessName = "rptApprovalProcessName";
    }
}
