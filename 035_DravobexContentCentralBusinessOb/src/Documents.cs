/*
 * Data types for a document metadata update. DocumentMetadataUpdateContext takes a snapshot of a
 * document's non-line-item field values, field selections and approval process and user
 * assignments when it is constructed. DocumentMetadataUpdatePlan holds validated scalar values,
 * flags and callbacks that describe the changes. DocumentMetadataUpdateResult carries identifiers
 * and revision strings, and only code in the same assembly can set them. Two exceptions separate a
 * failure that carries a classifying code from one whose outcome is unknown.
 */
using System;
using System.Web;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

#region DocumentMetadataUpdate models
namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Captures the document's field values, field selections and approval assignments
    /// before metadata fields are applied.
    /// </summary>
    public sealed class DocumentMetadataUpdateContext
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create a context, and all
        /// four snapshots are read from the document right here.
        /// </summary>
        internal DocumentMetadataUpdateContext(User actor, Document document)
        {
            Actor = actor;
            Document = document;
            // Only NonLineItem fields are read, so line-item values never appear in
            // OriginalFields.
            OriginalFields = document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
            OriginalSelections = document.GetFieldSelectionValues();
            // GetApprovalProcesses hands back the user assignments through an out parameter, so
            // this local is needed to store them.
            Dictionary<Guid, Guid> users;
            OriginalApprovalProcesses = document.GetApprovalProcesses(out users);
            OriginalApprovalUsers = users;
        }

        public User Actor { get; private set; }
        public Document Document { get; private set; }
        public Dictionary<Guid, string> OriginalFields { get; private set; }
        public IDictionary<Guid, FieldSelectionValue> OriginalSelections { get; private set; }
        public Dictionary<Guid, Guid> OriginalApprovalProcesses { get; private set; }
        public Dictionary<Guid, Guid> OriginalApprovalUsers { get; private set; }
    }

    public sealed class DocumentMetadataUpdatePlan
    {
        /// <summary>
        /// Every collection starts out empty rather than null, so callers can add entries right
        /// away, but the Action callbacks and AuditAddress stay null until someone sets them.
        /// </summary>
        public DocumentMetadataUpdatePlan()
        {
            ValidatedScalarValues = new Dictionary<Guid, string>();
            StructuredFieldIds = new HashSet<Guid>();
            ApprovalProcesses = new Dictionary<Guid, Guid>();
            ApprovalUsers = new Dictionary<Guid, Guid>();
        }

        public IDictionary<Guid, string> ValidatedScalarValues { get; set; }
        public ISet<Guid> StructuredFieldIds { get; set; }
        public bool HasStructuredChanges { get; set; }
        public Action<Document> ApplyStructuredSelections { get; set; }
        public bool HasLineItemChanges { get; set; }
        public Action<Document> ApplyLineItems { get; set; }
        public IDictionary<Guid, Guid> ApprovalProcesses { get; set; }
        public IDictionary<Guid, Guid> ApprovalUsers { get; set; }
        public Action UpdateFieldChoices { get; set; }
        public Action<Dictionary<string, string>> EnrichVersionFields { get; set; }
        /// <summary>
        /// Being nullable, this has a third state, null, apart from true and false.
        /// </summary>
        public bool? UseFilingRules { get; set; }
        public bool DeferEmptyFolderCleanup { get; set; }
        public bool RequireJournalForFiling { get; set; }
        public string AuditAddress { get; set; }
    }

    public sealed class DocumentMetadataUpdateResult
    {
        /// <summary>
        /// The internal setters let only this assembly fill in a result, while other code can only
        /// read it.
        /// </summary>
        public Guid DocumentId { get; internal set; }
        public Guid DocumentTypeId { get; internal set; }
        public Guid CatalogId { get; internal set; }
        public string ExpectedRevision { get; internal set; }
        public string FieldsRevision { get; internal set; }
        public bool NoChange { get; internal set; }
        public Guid? PropertiesVersionId { get; internal set; }
        public Guid CurrentMajorVersionId { get; internal set; }
        public string Filename { get; internal set; }
        public bool FilingChanged { get; internal set; }
    }

    /// <summary>
    /// User-correctable failure carrying a code that classifies it.
    /// </summary>
    public sealed class DocumentMetadataUpdateException : InvalidOperationException
    {
        /// <summary>
        /// Code is kept apart from the message, so callers can branch on the code without parsing
        /// text.
        /// </summary>
        public DocumentMetadataUpdateException(string code, string message)
            : base(message)
        {
            Code = code;
        }

        public string Code { get; private set; }
    }

    /// <summary>
    /// Raised when the outcome of the metadata update cannot be confirmed. The
    /// original metadata operation must therefore be reconciled, not blindly retried.
    /// </summary>
    public sealed class DocumentMetadataUpdateOutcomeUnknownException : InvalidOperationException
    {
        /// <summary>
        /// The message is fixed, and the failure that caused it is kept as InnerException.
        /// </summary>
        public DocumentMetadataUpdateOutcomeUnknownException(Exception inner)
            : base("The metadata update outcome could not be confirmed. Reconcile the original operation before retrying.", inner)
        {
        }
    }
}
#endregion
