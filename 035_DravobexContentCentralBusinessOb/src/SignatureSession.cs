/*
 * Manages signature sessions over stored documents. It loads or creates the session row, copies
 * signature-field layouts between sessions and reusable definitions, notifies signatories by inbox
 * message and email, and publishes the signed result as a new document version. Completion runs
 * under a per-document signing lock, flattens submitted signatures into a PDF and replaces the
 * document. The reviewed variant pins a version and a content revision, works on a private
 * snapshot, writes recovery evidence and stamps a publication receipt on a version row. The
 * approval path publishes through an ApprovalSignatureOperation owner instead, which holds side
 * effects back until it commits.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security.AccessControl;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Pdf;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Web;
using System.Linq;
using Newtonsoft.Json;
using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Entity for one signature session row, extended with the workflow, layout-copy, notification
    /// and publication logic of sessions, and marked as related to a document through
    /// Document.IRelatedToDocument.
    /// </summary>
    [Serializable]
	public class SignatureSession : esSignatureSession, Document.IRelatedToDocument
	{
        /// <summary>
        /// A recipient picked on the client for the next workflow step. It holds either an internal
        /// user's id as text or an email address, and the isCCUser flag says which one identifier
        /// contains.
        /// </summary>
        public class ClientSelectedWorkflowRecipient
        {
            /// <summary>
            /// True when identifier is a user's Guid in text form; false when identifier is an
            /// email address.
            /// </summary>
            public bool isCCUser;
            public string identifier;
            /// <summary>
            /// Text shown when choosing recipients: the result of GetSignatureDisplayNameFromUser
            /// for users, and the address itself for email recipients.
            /// </summary>
            public string identifierDisplayName;

            /// <summary>
            /// A present UserId marks an internal user, whose Guid string becomes the identifier.
            /// Otherwise the signatory's Email fills both identifier and display name. Reading
            /// UpToUserByUserId loads the related user only in the internal case.
            /// </summary>
            public static ClientSelectedWorkflowRecipient FromSignatureSessionSignatory(SignatureSessionSignatory signatory)
            {
                bool isCCUser = signatory.UserId.HasValue;
                return new ClientSelectedWorkflowRecipient
                {
                    isCCUser = isCCUser,
                    identifier = isCCUser ? signatory.UserId.Value.ToString() : signatory.Email,
                    identifierDisplayName = isCCUser ? GetSignatureDisplayNameFromUser(signatory.UpToUserByUserId) : signatory.Email
                };
            }

            /// <summary>
            /// Derived from isCCUser and excluded from data-contract serialization, so it is never
            /// stored or sent separately.
            /// </summary>
            [System.Runtime.Serialization.IgnoreDataMember]
            public bool isEmailUser { get { return !isCCUser; } }

            /// <summary>
            /// Converts identifier back to a Guid for internal users and throws for email
            /// recipients. The Guid constructor also throws if identifier is not text in Guid
            /// format.
            /// </summary>
            [System.Runtime.Serialization.IgnoreDataMember]
            public Guid identifierAsGuid
            {
                get
                {
                    if (isCCUser)
                        return new Guid(identifier);
                    else
                        throw new Exception("This property is only valid for Content Central users.");
                }
            }
        }

        /// <summary>
        /// The reasons for adding Signature Session objects to the database.
        /// </summary>
        public enum SessionPurposeType
        {
            /// <summary>
            /// A signature session was created with the intention of making
            /// signatures on an existing Document.
            /// </summary>
            Regular = 0,
            /// <summary>
            /// A SignatureSession was created with the intention of saving
            /// the signatures on the SignatureSession for future use as a
            /// copy-source that can be copied to a SignatureDefinition.
            /// </summary>
            SignatureDefinition = 1,
            /// <summary>
            /// A SignatureSession was created as part of an sign-off Process.
            /// from the sign-off workflow designer.
            /// </summary>
            SignatureOnProcessApproval = 2
        }

        /// <summary>
        /// Information that explains how to notify users or send emails regarding this SignatureSession.
        /// </summary>
        public class SignatureCommunication
        {
            /// <summary>
            /// When set, ConstructMessage takes both subject and body from this template and
            /// ignores the two customized fields below.
            /// </summary>
            public Guid? MessageTemplateIdForRequestEmail;
            /// <summary>
            /// Used as the subject only when no template id is set and the text is not null, empty
            /// or whitespace; otherwise the system settings subject applies.
            /// </summary>
            public string CustomizedSignatureRequestEmailSubject;
            /// <summary>
            /// Used as the body under the same rule as the subject: no template, and text that is
            /// not blank; otherwise the system settings body applies.
            /// </summary>
            public string CustomizedSignatureRequestEmailBody;
            /// <summary>
            /// Server URL handed to ServerHelper.GetServerUrl when the signing links in request
            /// messages are built.
            /// </summary>
            public string ServerUrl;

            /// <summary>
            /// Private, so code outside this class can only build an instance through the full
            /// constructor or FromSignatureSession.
            /// </summary>
            private SignatureCommunication() { }
            public SignatureCommunication(Guid? messageTemplateIdForRequestEmail, string customizedSignatureRequestEmailSubject,
                string customizedSignatureRequestEmailBody, string serverUrl)
            {
                this.MessageTemplateIdForRequestEmail = messageTemplateIdForRequestEmail;
                this.CustomizedSignatureRequestEmailSubject = customizedSignatureRequestEmailSubject;
                this.CustomizedSignatureRequestEmailBody = customizedSignatureRequestEmailBody;
                this.ServerUrl = serverUrl;
            }
            /// <summary>
            /// Copies the request-email settings of a session row into a plain object, so message
            /// building works from these values and not from the entity.
            /// </summary>
            public static SignatureCommunication FromSignatureSession(SignatureSession signatureSession)
            {
                return new SignatureCommunication(
                    signatureSession.RequestEmailMessageTemplateId,
                    signatureSession.CustomRequestEmailSubject,
                    signatureSession.CustomRequestEmailBody,
                    signatureSession.ServerUrl);
            }
        }

        /// <summary>
        /// The parent directory of the public signature request directory.
        /// </summary>
        public const string SignaturesUrlPath = "Signatures";

        /// <summary>
        /// The parent directory of the internal user signature request queue directory.
        /// </summary>
        public const string SignatureQueueUrlPath = "SignatureQueue";

        /// <summary>
        /// Lazily filled cache behind SignatureSessionNotificationCollectionBySignatureSessionId;
        /// it stays null until the first read and is set back to null by that property's setter.
        /// </summary>
        private SignatureSessionNotificationCollection _SignatureSessionNotificationCollectionBySignatureSessionId;
        /// <summary>
        /// Lazily filled cache behind SignatureSessionSignatoryCollectionBySignatureSessionId,
        /// managed the same way as the notification cache.
        /// </summary>
        private SignatureSessionSignatoryCollection _SignatureSessionSignatoryCollectionBySignatureSessionId;
        /// <summary>
        /// Query object shared by Query and GetDynamicQuery. QueryReset clears it, and
        /// Load(SignatureSessionQuery) replaces it with the caller's query.
        /// </summary>
        private SignatureSessionQuery query;

        public SignatureSession()
        {
        }

        /// <summary>
        /// Builds the entity over an existing data row, such as a row taken from a query result.
        /// </summary>
        public SignatureSession(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Loads the Document to which this SignatureSession refers and activates the current
        /// version of that Document's active file for review by the signatories.
        /// </summary>
        /// <returns>
        /// The Document to which this SignatureSession refers, or null.  The Document will have its current DocumentVersion loaded only.
        /// </returns>
        public Document LoadCurrentDocumentForSigning()
        {
            // A null or empty DocumentId means the session points at no document, so there is
            // nothing to load and null is returned.
            if (!DocumentId.HasValue || DocumentId.Value == Guid.Empty)
                return null;

            Document doc = new Document();
            // The document and its current major version use this session's connection name, so
            // every load below goes through the same named connection.
            doc.es.Connection.Name = this.es.Connection.Name;
            doc.CurrentVersionMajor.es.Connection.Name = this.es.Connection.Name;

            // Null is returned when the document is missing, when it has no current major version
            // (null or empty id), or when that version belongs to another document. In each of
            // these cases the cached parent reference is left unchanged.
            if (!doc.LoadByPrimaryKey(DocumentId.Value)
                || !doc.CurrentVersionMajor.Id.HasValue
                || doc.CurrentVersionMajor.Id.Value == Guid.Empty
                || doc.CurrentVersionMajor.DocumentId != DocumentId)
                return null;

            // Caches the loaded document as the parent reference. The setter also writes
            // DocumentId, which already holds this value, and registers the document for pre-save
            // key handling.
            UpToDocumentByDocumentId = doc;
            return doc;
        }

        /// <summary>
        /// Load the newest SignatureSession associated with the Document.
        /// </summary>
        /// <param name="docId">The Document's unique identifier.</param>
        /// <param name="excludeCompleted">Whether to exclude sessions that are marked as complete.</param>
        /// <param name="sessionPurpose">The purpose associated with the sessions to load.</param>
        /// <returns>Whether or not there was a SignatureSession associated with the Document.</returns>
        public bool LoadNewestByDocument(Guid docId, bool excludeCompleted, SignatureSession.SessionPurposeType sessionPurpose)
        {
            // Works on the entity's shared query object, so the Top, filter and ordering set here
            // stay on it for later loads until QueryReset is called.
            SignatureSessionQuery qry = this.Query;
            // Top 1 together with the descending CreatedUtc order makes the load return only the
            // newest matching session.
            qry.es.Top = 1;
            if (excludeCompleted)
            {
                // With the exclusion on, the purpose must match too. A Regular session and a
                // SignatureDefinition session on the same document therefore never stand in for
                // each other here.
                qry.Where(qry.And(qry.DocumentId.Equal(docId),
                    qry.SessionPurpose.Equal((int)sessionPurpose),
                    qry.Complete.Equal(false)));
            }
            else
            {
                // Without the exclusion only the document filter applies, so sessionPurpose has no
                // effect in this branch and the newest session of any purpose or state is loaded.
                qry.Where(qry.DocumentId.Equal(docId));
            }
            qry.OrderBy(qry.CreatedUtc.Descending);
            // Returns true when a row was loaded into this entity and false when none matched.
            return qry.Load();
        }

        /// <summary>
        /// Notifies the users who asked to be notified that the session is complete by leaving a message in
        /// their inbox.
        /// </summary>
        public void NotifyUserOfSignatureSessionCompletion()
        {
            // The first read of this property loads every notification row for the session; later
            // reads reuse that cache.
            foreach (SignatureSessionNotification sigSessNotification in SignatureSessionNotificationCollectionBySignatureSessionId)
            {
                // Only rows that explicitly ask for completion notices get a message; a null
                // NotifyOnCompletion counts as no.
                if (sigSessNotification.NotifyOnCompletion.HasValue && sigSessNotification.NotifyOnCompletion.Value == true)
                {
                    // leave a message in their inbox...
                    UserMessage msg = new UserMessage();
                    msg.AddNew();
                    // UserId.Value throws when the notification row has no user, so every opted-in
                    // notification row must name a user.
                    msg.UserId = sigSessNotification.UserId.Value;

                    // The body names the file by its base name, reached through the parent
                    // document's current major version; each step of that chain loads lazily on
                    // first use.
                    string finalBody = string.Format(Properties.Resources.signatures_SignatureSessionCompleteBodyTextFormat, this.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName);

                    msg.Subject = Properties.Resources.signatures_SignatureSessionComplete;
                    msg.FromName = "Content Central";

                    // Wraps the message in an XHTML page. The body goes through TextToHtml, which
                    // HTML-encodes it and turns line breaks into br tags.
                    string finalBodyHtml = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'><html xmlns='http://www.w3.org/1999/xhtml'><head>\t<title>" + msg.Subject + "</title></head><body>" + TextToHtml(finalBody) + "</body></html>";

                    msg.BodyHtml = finalBodyHtml;
                    // The inbox message is saved before any email is tried, so a failing email
                    // does not undo the inbox copy.
                    msg.Save();

                    User user = sigSessNotification.UpToUserByUserId;
                    // Each user's own SendCopyToEmail option decides whether an email copy is also
                    // sent; null counts as no.
                    if (user.UserOptions.SendCopyToEmail.HasValue && user.UserOptions.SendCopyToEmail.Value)
                    {
                        // Errors while building or queueing the email are logged and swallowed, so
                        // the loop still goes on to the remaining notification rows.
                        try
                        {
                            Chilkat.Email completionEmail = Messaging.CreateEmail(user.Id.Value, Guid.Empty, null,
                                Properties.Resources.signatures_SignatureSessionComplete,
                                finalBodyHtml, finalBody);

                            Messaging.SendEmailAsync(completionEmail);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Log(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the finished document to each distinct signatory when the session asks for it.
        /// Internal users get an inbox message and, if their options say so, an email with the file
        /// attached; external signatories get only the email with the attachment.
        /// </summary>
        public void SendSignedDocumentToRecipientsIfNecessary()
        {
            // Requires SendDocToRecipientsWhenSigningComplete to be set.
            // LoadOrCreateSignatureSession always sets it on the sessions it creates.
            if (!SendDocToRecipientsWhenSigningComplete.Value)
                return;

            Document doc = UpToDocumentByDocumentId;

            // NOTE: each of the signatories will have their own user options whether to
            // get the attachment in their email or not.
            SignatureSessionSignatoryCollection sigSessSignatoryColl = new SignatureSessionSignatoryCollection();
            // Loads the signatories straight from the database. If none are found, a warning
            // naming the document is logged and nothing is sent.
            if (!sigSessSignatoryColl.LoadBySignatureSession(this.Id.Value))
            {
                LogHelper.Log($"Unable to find singatories to which to send the completed document {doc.CurrentVersionMajor.DocumentVersionFile.DocName} ({DocumentId.Value}).",
                    System.Diagnostics.TraceEventType.Warning, "Workflow", "Unable to find singatories for completed document.");
                return;
            }

            // Path of the current major version's file. It is resolved once and attached to every
            // email below.
            string docPath = doc.CurrentVersionMajor.GetDocPath();

            // Subject, plain body and HTML body are built once before the loop, so every recipient
            // gets the same text.
            string finalBody = string.Format(Properties.Resources.signatures_SignatureSessionCompleteEmailBodyTextFormat, doc.CurrentVersionMajor.DocumentVersionFile.DocName);
            string finalSubject = Properties.Resources.signatures_SignatureSessionCompleteEmailSubject;
            string finalBodyHtml = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'><html xmlns='http://www.w3.org/1999/xhtml'><head>\t<title>" + finalSubject + "</title></head><body>" + TextToHtml(finalBody) + "</body></html>";

            // These two sets stop repeat sends: user ids are compared by value and addresses
            // without regard to letter case. For example, two signatory rows whose addresses
            // differ only in case lead to one email.
            HashSet<Guid> uniqueUserIdsToNotify = new HashSet<Guid>();
            HashSet<string> uniqueEmailAddressesToNotify = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (SignatureSessionSignatory signatory in sigSessSignatoryColl)
            {
                // A signatory with a UserId is treated as internal even if it also has an email
                // address; the email branch runs only when UserId is absent.
                if (signatory.UserId.HasValue)
                {
                    // HashSet.Add returns false for a user already handled, which skips the whole
                    // block for that duplicate.
                    if (uniqueUserIdsToNotify.Add(signatory.UserId.Value))
                    {
                        User user = new User();
                        // If the user row cannot be loaded, no inbox message is written for that
                        // signatory.
                        if (user.LoadByPrimaryKey(signatory.UserId.Value))
                        {
                            // leave a message in their inbox...
                            UserMessage msg = new UserMessage();

                            msg.AddNew();
                            msg.UserId = user.Id.Value;
                            msg.Subject = finalSubject;
                            msg.FromName = "Content Central";
                            msg.BodyHtml = finalBodyHtml;
                            msg.Save();
                        }

                        // Email copies follow each user's SendCopyToEmail option and always carry
                        // the signed file as an attachment.
                        if (user.UserOptions.SendCopyToEmail.HasValue && user.UserOptions.SendCopyToEmail.Value)
                        {
                            Chilkat.Email completionEmail = Messaging.CreateEmail(user.Id.Value, Guid.Empty, null,
                                finalSubject,
                                finalBodyHtml, finalBody);

                            completionEmail.AddFileAttachment(docPath);

                            Messaging.SendEmailAsync(completionEmail);
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(signatory.Email) && uniqueEmailAddressesToNotify.Add(signatory.Email))
                {
                    Chilkat.Email completionEmail = Messaging.CreateEmail(signatory.Email, Guid.Empty, null,
                        finalSubject,
                        finalBodyHtml, finalBody);

                    completionEmail.AddFileAttachment(docPath);

                    Messaging.SendEmailAsync(completionEmail);
                }
            }
        }

		/// <summary>
		/// Queues completion with no pinned version. The overload below then checks that an
		/// unversioned completion is still allowed.
		/// </summary>
		public void CreateWorkflowServiceEventToProcessSignatureSessionCompletion() =>
            CreateWorkflowServiceEventToProcessSignatureSessionCompletion(null, null);

        /// <summary>
        /// Queues a service command for session completion. The optional version id and content
        /// revision go into the command XML together with the session id, so the completion can
        /// later be matched to that reviewed content.
        /// </summary>
        public void CreateWorkflowServiceEventToProcessSignatureSessionCompletion(
            Guid? expectedDocumentVersionId,
            string expectedContentRevision)
        {
            // Without a pinned version the request is refused at once, by exception, when versions
            // already carry submission or publication records for this session.
            if (!expectedDocumentVersionId.HasValue)
                EnsureUnversionedRegularCompletionAllowed();

            ServiceCommand fs = new ServiceCommand();
            fs.AddNew();

            fs.ServiceEnum = ServiceEnum.SignatureSessionCompletion;
            fs.SetSignatureSessionCompletionCommandXml(
                this.Id.Value,
                expectedDocumentVersionId,
                expectedContentRevision);

            // This method only saves the command; nothing here runs the completion itself.
            fs.Save();
        }

        /// <summary>
        /// Throws SignaturePublicationReviewRequiredException when an unversioned completion of
        /// this session has been superseded by recorded submissions or publications.
        /// </summary>
        public void EnsureUnversionedRegularCompletionAllowed()
        {
            if (IsUnversionedCompletionSuperseded(null))
                throw new SignaturePublicationReviewRequiredException();
        }

        /// <summary>
        /// Decides whether an unversioned completion must be refused because document versions
        /// already hold submission or publication records for this session.
        /// </summary>
        private bool IsUnversionedCompletionSuperseded(Guid? expectedDocumentVersionId)
        {
            // A pinned version, or any purpose other than Regular (0), never counts as superseded,
            // so those callers skip the query.
            if (expectedDocumentVersionId.HasValue || SessionPurpose != 0)
                return false;

            DocumentVersionCollection versions = new DocumentVersionCollection();

            // Only the key-value XML column is selected, because that is all the final check
            // reads.
            versions.Query.Select(versions.Query.XmlKeyValuePairs);
            // Keeps the document's versions whose XML contains the submission marker or the
            // publication marker, and also contains this session's id as 32 hex digits without
            // hyphens ("N" format).
            versions.Query.Where(
                versions.Query.DocumentId == DocumentId,
                versions.Query.Or(
                    versions.Query.XmlKeyValuePairs.Like("%urn:dravobex:content-central:signature-submission:v1%"),
                    versions.Query.XmlKeyValuePairs.Like("%urn:dravobex:content-central:signature-publication:v1%")),
                versions.Query.XmlKeyValuePairs.Like("%" + Id.Value.ToString("N") + "%"));
            versions.Query.Load();

            // expectedDocumentVersionId is always null at this point because of the early return.
            // SignaturePublicationReceipt makes the final decision from the raw XML of every
            // matched version.
            return SignaturePublicationReceipt.IsUnversionedCompletionSuperseded(
                expectedDocumentVersionId,
                versions.Select(version => version.XmlKeyValuePairs),
                DocumentId.Value,
                Id.Value);
        }

        /// <summary>
        /// Loads or creates a SignatureSession based on the specified criteria.
        /// </summary>
        /// <param name="sessionPurpose">The purpose associated with the session which
        /// will determine the means by that the session loads or creates a session.</param>
        /// <param name="documentId">The unique identifier of the Document, if applicable.</param>
        /// <param name="currentUserId">The unique identifier of the User initiating the Session.</param>
        /// <param name="minimumSignaturesRequiredPerSignatory">The minimum number of times that each signatory must sign with all or any of the available signature objects.</param>
        /// <param name="sendDocToRecipientsWhenSigningComplete">Whether or not to send the signed Document to the signatories when signing is complete.</param>
        /// <param name="predefinedSignatureLocationsSource">The source of the predefined signature-locations.  See also <paramref name="predefinedSignatureLocationsSourceId"/>.</param>
        /// <param name="predefinedSignatureLocationsSourceId">The optional unique identifier associated with the predefined signature locations.  Requires <paramref name="predefinedSignatureLocationsSource"/>.</param>
        /// <param name="customRequestEmailSubject_AlwaysSet">This method always sets the subject of the request email to the value found in this parameter.</param>
        /// <param name="customRequestEmailBody_AlwaysSet">This method always sets the body of the request email to the value found in this parameter.</param>
        /// <param name="requestEmailMessageTemplateId_AlwaysSet">This method always sets the MessageTemplate to be used to compose the request email.</param>
        /// <param name="serverUrl">The URL for the server that will appear in request emails.</param>
        /// <param name="createdNewSession">Whether or not a new session was created.</param>
        /// <returns>The newly created or the newst loaded SignatureSession.</returns>
        public static SignatureSession LoadOrCreateSignatureSession(
            SignatureSession.SessionPurposeType sessionPurpose,
            Guid documentId,
            Guid currentUserId,
            int? minimumSignaturesRequiredPerSignatory,
            bool sendDocToRecipientsWhenSigningComplete,
            PredefinedSignatureLocationsSourceType predefinedSignatureLocationsSource,
            Guid? predefinedSignatureLocationsSourceId,
            string customRequestEmailSubject_AlwaysSet,
            string customRequestEmailBody_AlwaysSet,
            Guid? requestEmailMessageTemplateId_AlwaysSet,
            string serverUrl,
            out bool createdNewSession)
        {
            // Forwards with createNewSession set to false, so an existing incomplete session with
            // the same purpose is reused when there is one.
            return LoadOrCreateSignatureSession(
                sessionPurpose,
                documentId,
                currentUserId,
                minimumSignaturesRequiredPerSignatory,
                sendDocToRecipientsWhenSigningComplete,
                predefinedSignatureLocationsSource,
                predefinedSignatureLocationsSourceId,
                customRequestEmailSubject_AlwaysSet,
                customRequestEmailBody_AlwaysSet,
                requestEmailMessageTemplateId_AlwaysSet,
                serverUrl,
                out createdNewSession,
                false);
        }

        /// <summary>
        /// Loads or creates a SignatureSession based on the specified criteria.
        /// </summary>
        /// <param name="sessionPurpose">The purpose associated with the session which
        /// will determine the means by that the session loads or creates a session.</param>
        /// <param name="documentId">The unique identifier of the Document, if applicable.</param>
        /// <param name="currentUserId">The unique identifier of the User initiating the Session.</param>
        /// <param name="minimumSignaturesRequiredPerSignatory">The minimum number of times that each signatory must sign with all or any of the available signature objects.</param>
        /// <param name="sendDocToRecipientsWhenSigningComplete">Whether or not to send the signed Document to the signatories when signing is complete.</param>
        /// <param name="predefinedSignatureLocationsSource">The source of the predefined signature-locations.  See also <paramref name="predefinedSignatureLocationsSourceId"/>.</param>
        /// <param name="predefinedSignatureLocationsSourceId">The optional unique identifier associated with the predefined signature locations.  Requires <paramref name="predefinedSignatureLocationsSource"/>.</param>
        /// <param name="customRequestEmailSubject_AlwaysSet">This method always sets the subject of the request email to the value found in this parameter.</param>
        /// <param name="customRequestEmailBody_AlwaysSet">This method always sets the body of the request email to the value found in this parameter.</param>
        /// <param name="requestEmailMessageTemplateId_AlwaysSet">This method always sets the MessageTemplate to be used to compose the request email.</param>
        /// <param name="serverUrl">The URL for the server that will appear in request emails.</param>
        /// <param name="createdNewSession">Whether or not a new session was created.</param>
        /// <param name="createNewSession">Whether to always create a new session.  This leaves any previous pending session abandoned.</param>
        /// <returns>The newly created or the newst loaded SignatureSession.</returns>
        public static SignatureSession LoadOrCreateSignatureSession(
            SignatureSession.SessionPurposeType sessionPurpose,
            Guid documentId,
            Guid currentUserId,
            int? minimumSignaturesRequiredPerSignatory,
            bool sendDocToRecipientsWhenSigningComplete,
            PredefinedSignatureLocationsSourceType predefinedSignatureLocationsSource,
            Guid? predefinedSignatureLocationsSourceId,
            string customRequestEmailSubject_AlwaysSet,
            string customRequestEmailBody_AlwaysSet,
            Guid? requestEmailMessageTemplateId_AlwaysSet,
            string serverUrl,
            out bool createdNewSession,
            bool createNewSession)
        {
            // The same entity either receives the loaded session or starts a new row, and is
            // returned in both cases.
            SignatureSession sigSession = new SignatureSession();
            // A new session is made when the caller forces it or when the document has no
            // incomplete session with this purpose. Because || short-circuits,
            // LoadNewestByDocument runs only when createNewSession is false.
            createdNewSession = (createNewSession || !sigSession.LoadNewestByDocument(documentId, true, sessionPurpose));

            if (!createdNewSession)
            {
                // A reused session only gets its request-email subject, body and template
                // replaced. Its purpose, minimum signatures, send flag, location source and server
                // URL stay as first saved, so those arguments have no effect on this path.
                sigSession.CustomRequestEmailSubject = customRequestEmailSubject_AlwaysSet;
                sigSession.CustomRequestEmailBody = customRequestEmailBody_AlwaysSet;
                sigSession.RequestEmailMessageTemplateId = requestEmailMessageTemplateId_AlwaysSet;
                sigSession.Save();
            }
            else
            {
                // AddNew starts a fresh row on this entity. Every setting from the arguments is
                // written before the single save below.
                sigSession.AddNew();
                sigSession.DocumentId = documentId;
                sigSession.OriginatingUserId = currentUserId;
                // The purpose enum is stored as its integer code: 0 Regular, 1
                // SignatureDefinition, 2 SignatureOnProcessApproval.
                sigSession.SessionPurpose = (int)sessionPurpose;
                sigSession.MinimumRequiredSignaturesPerSignatory = minimumSignaturesRequiredPerSignatory;
                sigSession.SendDocToRecipientsWhenSigningComplete = sendDocToRecipientsWhenSigningComplete;
                // The location source enum is also stored as its integer code; the optional source
                // id may stay null.
                sigSession.PredefinedSignatureLocationsSource = (int)predefinedSignatureLocationsSource;
                sigSession.PredefinedSignatureLocationsSourceDefinitionId = predefinedSignatureLocationsSourceId;
                sigSession.CustomRequestEmailSubject = customRequestEmailSubject_AlwaysSet;
                sigSession.CustomRequestEmailBody = customRequestEmailBody_AlwaysSet;
                sigSession.RequestEmailMessageTemplateId = requestEmailMessageTemplateId_AlwaysSet;
                sigSession.ServerUrl = serverUrl;
                sigSession.Save();
            }
            return sigSession;
        }

        /// <summary>
        /// Takes the signature format of the SignatureSessionSignatory and puts it into a SignatureDefinition.
        /// </summary>
        /// <param name="sigSessionSignatoryId">The unique identifier to the SignatureSessionSignatory from whom to copy.</param>
        /// <param name="useUserLocations">Whether or not to target UserSignatureDefinition instead of SignatureDefinition.</param>
        /// <param name="signatureDefinitionId">The unique identifier of the SignatureDefinition to receive the copy.</param>
        /// <param name="definitionName">The name of the SignatureDefinition.</param>
        public static void CopySignatureSessionToSignatureDefinition(Guid sigSessionSignatoryId, bool useUserLocations, Guid signatureDefinitionId, string definitionName)
        {
            // Loads the signatory's signature fields in an order that ignores workflow order. New
            // definition rows are added in this order.
            SignatureSessionSignatorySignatureCollection sigSessionSignatoryColl = new SignatureSessionSignatorySignatureCollection();
            sigSessionSignatoryColl.LoadForSignatoryOrderedWithoutRespectForWorkflow(sigSessionSignatoryId);

            esEntity entity;
            esEntityCollection sigDefSigColl;
            // The user-owned and the shared definition kinds are handled through base types:
            // esEntity for the definition and esEntityCollection for its field rows, both cast to
            // the signature-definition interfaces below.
            if (useUserLocations)
            {
                UserSignatureDefinition objSigDef = new UserSignatureDefinition();
                objSigDef.LoadByPrimaryKey(signatureDefinitionId);
                // Reading this property loads the definition's current field rows; these are the
                // rows that may be updated or deleted below.
                sigDefSigColl = objSigDef.UserSignatureDefinitionSignatureCollectionByUserSignatureDefinitionId;
                entity = objSigDef;
            }
            else
            {
                SignatureDefinition objSigDef = new SignatureDefinition();
                objSigDef.LoadByPrimaryKey(signatureDefinitionId);
                sigDefSigColl = objSigDef.SignatureDefinitionSignatureCollectionBySignatureDefinitionId;
                entity = objSigDef;
            }

            // This keeps track of the signature IDs as they are defined by the original rows in SignatureDefinitionSignature.
            var copiedSignatureDefinitionSignatures = new List<ISignatureDefinitionSignature>();
            // Ids of definition rows that session fields were first copied from, as recorded in
            // SourceSignatureDefinitionSignatureId by CopySignatureDefinitionToSignatureSession.
            var knownExistingSignatureDefinitionSignatureIds = new HashSet<Guid>(
                sigSessionSignatoryColl
                    .Where(x => x.SourceSignatureDefinitionSignatureId.HasValue)
                    .Select(x => x.SourceSignatureDefinitionSignatureId.Value));
            // Definition rows that still exist and are the source of some session field, keyed by
            // id. These are updated in place instead of being added again.
            Dictionary<Guid, ISignatureDefinitionSignature> existingDefinitionSignatures = sigDefSigColl.Cast<ISignatureDefinitionSignature>()
                .Where(x => knownExistingSignatureDefinitionSignatureIds.Contains(x.Id.Value))
                .ToDictionary(x => x.Id.Value);

            // Every save below runs inside this scope, and trans.Complete is reached only when all
            // of them succeeded.
            using (DatabaseTransactionScope trans = new DatabaseTransactionScope())
            {
                ((ISignatureDefinition)entity).Name = definitionName;
                // The new definition name is written through the interface and saved before any
                // field row.
                entity.Save();

                // Links each session field that depends on another field to the definition row
                // that copies it. The link can only be set after the first save has given new rows
                // their ids.
                var dependentRows = new Dictionary<SignatureSessionSignatorySignature, ISignatureDefinitionSignature>();

                int numRows = sigSessionSignatoryColl.Count;
                for (int i = 0; i < numRows; ++i)
                {
                    SignatureSessionSignatorySignature sigSessionSigSig = sigSessionSignatoryColl[i];

                    bool isNew;
                    ISignatureDefinitionSignature sigDefSig;
                    // A session field whose source row still exists updates that row. Any other
                    // field becomes a new row; this covers fields added during the session and
                    // fields whose source row was deleted since.
                    if (sigSessionSigSig.SourceSignatureDefinitionSignatureId.HasValue &&
                        existingDefinitionSignatures.ContainsKey(sigSessionSigSig.SourceSignatureDefinitionSignatureId.Value))
                    {
                        sigDefSig = existingDefinitionSignatures[sigSessionSigSig.SourceSignatureDefinitionSignatureId.Value];

                        // Records the reused row so that the cleanup loop below keeps it.
                        copiedSignatureDefinitionSignatures.Add(sigDefSig);
                        isNew = false;
                    }
                    else
                    {
                        isNew = true;

                        if (useUserLocations)
                        {
                            // New rows are created through the concrete collection type, because
                            // AddNew is typed per collection, and then tied to the target
                            // definition.
                            sigDefSig = ((UserSignatureDefinitionSignatureCollection)sigDefSigColl).AddNew();
                            ((UserSignatureDefinitionSignature)sigDefSig).UserSignatureDefinitionId = signatureDefinitionId;
                        }
                        else
                        {
                            sigDefSig = ((SignatureDefinitionSignatureCollection)sigDefSigColl).AddNew();
                            ((SignatureDefinitionSignature)sigDefSig).SignatureDefinitionId = signatureDefinitionId;
                        }
                    }
                    // IsNew is set on every row, reused or new. The cleanup loop reads it to tell
                    // rows made in this call from older ones.
                    sigDefSig.IsNew = isNew;
                    sigDefSig.Page = sigSessionSigSig.Page;
                    sigDefSig.Left = sigSessionSigSig.Left;
                    sigDefSig.Top = sigSessionSigSig.Top;
                    sigDefSig.FontName = sigSessionSigSig.FontName;
                    sigDefSig.FontSize = sigSessionSigSig.FontSize;
                    sigDefSig.DateFormat = sigSessionSigSig.DateFormat;
                    sigDefSig.SignatureType = sigSessionSigSig.SignatureType;
                    sigDefSig.Name = sigSessionSigSig.Name;

                    // Only fields of type Other keep their entered value as the default. Every
                    // other field type gets a null default, so values a signer entered are not
                    // copied into the definition.
                    if (sigSessionSigSig.SignatureType == (int)SignatureSessionSignatorySignature.SignatureTypeType.Other)
                    {
                        sigDefSig.DefaultValue = sigSessionSigSig.Value;
                    }
                    else
                    {
                        sigDefSig.DefaultValue = null;
                    }

                    // MappingId records which session field produced this row; the dependency pass
                    // below finds rows by it.
                    sigDefSig.MappingId = sigSessionSigSig.Id;
                    sigDefSig.WorkflowOrder = sigSessionSigSig.WorkflowOrder;

                    // Dependent fields get their DependsOnSignatureId later. Independent fields
                    // have it cleared, so a reused row does not keep an old link.
                    if (sigSessionSigSig.DependsOnSignatureId.HasValue)
                    {
                        dependentRows.Add(sigSessionSigSig, sigDefSig);
                    }
                    else
                    {
                        sigDefSig.DependsOnSignatureId = null;
                    }
                }

                // Deletes any older definition row that no session field maps to, so after the
                // save the definition holds exactly the session's fields. Rows added in this call
                // are skipped through IsNew.
                foreach (ISignatureDefinitionSignature sigDefSig in sigDefSigColl)
                {
                    if (!sigDefSig.IsNew && !copiedSignatureDefinitionSignatures.Contains(sigDefSig))
                    {
                        sigDefSig.MarkAsDeleted();
                    }
                }

                // The first save inserts the new rows and gives them ids, updates reused rows and
                // deletes the marked ones.
                sigDefSigColl.Save();

                // see if there are rows that are dependent
                bool mustSave = false;
                // Points each dependent row at the definition row whose MappingId equals the
                // session field it depends on. For example, a date field that depends on session
                // field S gets the id of the definition row copied from S.
                foreach (KeyValuePair<SignatureSessionSignatorySignature, ISignatureDefinitionSignature> dependentRowToResolve in dependentRows)
                {
                    bool wasDependencyFound = false;

                    ISignatureDefinitionSignature definedDependentRow;
                    if (useUserLocations)
                    {
                        // Searches the whole saved collection, so the target can be a reused row
                        // or one inserted by this call.
                        definedDependentRow = ((UserSignatureDefinitionSignatureCollection)sigDefSigColl)
                            .FirstOrDefault(s => s.MappingId != null && s.MappingId == dependentRowToResolve.Key.DependsOnSignatureId.Value);
                    }
                    else
                    {
                        definedDependentRow = ((SignatureDefinitionSignatureCollection)sigDefSigColl)
                            .FirstOrDefault(s => s.MappingId != null && s.MappingId == dependentRowToResolve.Key.DependsOnSignatureId.Value);
                    }

                    if (definedDependentRow != null)
                    {
                        wasDependencyFound = true;
                        dependentRowToResolve.Value.DependsOnSignatureId = definedDependentRow.Id.Value;
                        mustSave = true;
                    }

                    // An unresolved dependency is only logged as a warning. The row keeps the
                    // DependsOnSignatureId it already had, and the copy still finishes.
                    if (!wasDependencyFound)
                    {
                        LogHelper.Log($"CopySignatureSessionToSignatureDefinition: Unable to find dependent field when copying from {sigSessionSignatoryId.ToString()} to {signatureDefinitionId.ToString()}; {dependentRowToResolve.Key.ToString()}, {dependentRowToResolve.Value.ToString()}.  Dependent field will not work.",
                            System.Diagnostics.TraceEventType.Warning, "Workflow", "Unable to find dependent field for completed document.");
                    }
                }

                // The second save is skipped when no dependency was resolved.
                if (mustSave)
                    sigDefSigColl.Save();

                // Reached only after both saves succeeded.
                trans.Complete();
            }
        }

        /// <summary>
        /// Given the base signatures of specific SignatureDefinition gets also the dependent values.  Useful when displaying only a subset of the signature objects on a SignatureDefinition and need to also load those that depend on them.
        /// </summary>
        /// <param name="useUserLocations">Whether to search against UserSignatureDefinitionSignature objects instead of SignatureDefinitions.</param>
        /// <param name="signatureDefinitionId">The unique identifier of the SignatureDefinition.</param>
        /// <param name="baseSignatureDefinitionSignatureIds">The unique identifiers of the SignatureDefinitionSignatures for which to get dependent objects too.</param>
        /// <returns>The unique identifiers of the SignatureDefinitionSignature objects that meet the requirements.</returns>
        public static Guid[] GetSignaturesAndDependentSignatureIds(bool useUserLocations, Guid signatureDefinitionId, Guid[] baseSignatureDefinitionSignatureIds)
        {
            int len = baseSignatureDefinitionSignatureIds.Length;
            // Loads every field row of the chosen definition and indexes the rows by id.
            Dictionary<Guid, ISignatureDefinitionSignature> objDict = GetSignatureDefinitionSignatures(useUserLocations, signatureDefinitionId).Cast<ISignatureDefinitionSignature>().ToDictionary(x => x.Id.Value);

            // Keeps a row when its own id is a base id, or when it depends directly on a base id.
            // Dependencies are followed one level only: with base {A}, a field B that depends on A
            // is returned, but a field C that depends on B is not. Base ids that are not in this
            // definition simply do not appear in the result.
            var result = objDict
                .Where(x =>
                {
                    var value = x.Value;
                    if (baseSignatureDefinitionSignatureIds.Contains(value.Id.Value))
                        return true;
                    if (value.DependsOnSignatureId.HasValue && baseSignatureDefinitionSignatureIds.Contains(value.DependsOnSignatureId.Value))
                        return true;
                    return false;
                })
                .Select(x => x.Value.Id.Value)
                .Distinct()
                .ToArray();

            return result;
		}

        /// <summary>
        /// Copies the signature definition signature fields with workflowOrders to the SignatureSession for the specified SignatureSessionSignatory.
        /// </summary>
        /// <param name="useUserLocations">Whether or not to search UserSignatureDefinition instead of SignatureDefinition</param>
        /// <param name="signatureDefinitionId">The unique identifier of the SignatureDefinition from which to copy.</param>
        /// <param name="sigSessionSignatoryId">The unique identifier of the SignatureSessionSignatory to which to copy.</param>
        /// <param name="workflowOrders">The workflowOrders of the signature definition signatures that will be copied.</param>
        public static void CopySignatureDefinitionToSignatureSessionForWorkflow(bool useUserLocations, Guid signatureDefinitionId, Guid sigSessionSignatoryId, int[] workflowOrders)
        {
            // NOTE: we need to incorporate any unassigned workflow objects that are dependent on one being used

            Dictionary<Guid, ISignatureDefinitionSignature> signatures = GetSignatureDefinitionSignatures(useUserLocations, signatureDefinitionId).Cast<ISignatureDefinitionSignature>().ToDictionary(x => x.Id.Value);

            // Selects rows whose workflow order is in workflowOrders, plus rows without an order
            // that depend on such a row. For example, with workflowOrders {2}, an unordered date
            // field that depends on the order-2 signature is copied with it. A dependent row that
            // has its own order is judged by that order alone.
            Guid[] sigsToCopy = signatures.Where(x =>
            {
                ISignatureDefinitionSignature value = x.Value;
                if (value.WorkflowOrder.HasValue)
                    return workflowOrders.Contains(value.WorkflowOrder.Value);
                else if (value.DependsOnSignatureId.HasValue)
                {
                    ISignatureDefinitionSignature v;
                    // A dependency that points outside this definition, or at a row without an
                    // order, leaves the row out.
                    if (signatures.TryGetValue(value.DependsOnSignatureId.Value, out v))
                    {
                        if (v.WorkflowOrder.HasValue)
                            return workflowOrders.Contains(v.WorkflowOrder.Value);
                    }
                    return false;
                }
                else
                    return false;
            })
            .Select(x => x.Value.Id.Value).ToArray();

            // Copies with locked locations and replaces all of the signatory's existing fields. If
            // nothing was selected, the empty array makes
            // CopySignatureDefinitionToSignatureSession copy every row, because it treats an empty
            // list as no limit.
            CopySignatureDefinitionToSignatureSession(useUserLocations, signatureDefinitionId, sigSessionSignatoryId, true, sigsToCopy);
        }

        /// <summary>
        /// Copies the fields from a SignatureDefinition to the SignatureSession of a SignatureSessionSignatory.
        /// </summary>
        /// <param name="useUserLocations">Whether or not to load from UserSignatureDefinition instead of SignatureDefinition.</param>
        /// <param name="signatureDefinitionId">The unique identifier of the SignatureDefinition from which to copy.</param>
        /// <param name="sigSessionSignatoryId">The unique identifier of the SignatureSessionSignatory to whose SignatureSession to copy.</param>
        /// <param name="locationIsLocked">Whether or not to make the copied signature fields have locked locations.</param>
        /// <param name="limitToTheseSignatureDefinitionSignaturesIds">An optional subset of distinct SignatureDefinitionSignature ids to copy.</param>
        public static void CopySignatureDefinitionToSignatureSession(bool useUserLocations, Guid signatureDefinitionId, Guid sigSessionSignatoryId, bool locationIsLocked, Guid[] limitToTheseSignatureDefinitionSignaturesIds = null)
        {
            // Deletes every existing field of the signatory and saves at once, before the
            // transaction scope below is opened, so the deletion is not part of that scope.
            SignatureSessionSignatorySignatureCollection sigSessionSignatoryColl = new SignatureSessionSignatorySignatureCollection();
            sigSessionSignatoryColl.LoadForSignatoryOrderedWithoutRespectForWorkflow(sigSessionSignatoryId);
            sigSessionSignatoryColl.MarkAllAsDeleted();
            sigSessionSignatoryColl.Save();

            // Source rows are loaded after the deletion. The same session collection then receives
            // the new rows.
            esEntityCollection sigDefSigColl = GetSignatureDefinitionSignatures(useUserLocations, signatureDefinitionId);

            // A null or empty id list means copy every row; only a non-empty list restricts the
            // copy.
            bool hasSelectiveSignatures = limitToTheseSignatureDefinitionSignaturesIds != null && limitToTheseSignatureDefinitionSignaturesIds.Length > 0;
            HashSet<Guid> selectiveSignatureIdsHash = null;
            if (hasSelectiveSignatures)
            {
                selectiveSignatureIdsHash = new HashSet<Guid>(limitToTheseSignatureDefinitionSignaturesIds);
            }

            using (DatabaseTransactionScope trans = new DatabaseTransactionScope())
            {
                // Maps each copied definition row id to the index its new session row gets in the
                // collection, so dependencies can be resolved once the new rows have ids.
                Dictionary<Guid, int> sigDefSigIdToNewSessionSigSigRowIdx = new Dictionary<Guid, int>();
                Dictionary<ISignatureDefinitionSignature, SignatureSessionSignatorySignature> dependentRows = new Dictionary<ISignatureDefinitionSignature, SignatureSessionSignatorySignature>();

                int numRows = sigDefSigColl.Count;
                for (int i = 0; i < numRows; ++i)
                {
                    ISignatureDefinitionSignature sigDefSig = sigDefSigColl[i] as ISignatureDefinitionSignature;
                    if (hasSelectiveSignatures)
                    {
                        if (!selectiveSignatureIdsHash.Contains(sigDefSig.Id.Value))
                            continue;
                    }
                    // Count before AddNew is the position the new row takes; a duplicate source id
                    // would make Add throw.
                    sigDefSigIdToNewSessionSigSigRowIdx.Add(sigDefSig.Id.Value, sigSessionSignatoryColl.Count);

                    SignatureSessionSignatorySignature sigSessionSigSig = sigSessionSignatoryColl.AddNew();
                    sigSessionSigSig.SignatureSessionSignatoryId = sigSessionSignatoryId;
                    sigSessionSigSig.Page = sigDefSig.Page;
                    sigSessionSigSig.Left = sigDefSig.Left;
                    sigSessionSigSig.Top = sigDefSig.Top;

                    sigSessionSigSig.FontName = sigDefSig.FontName;
                    sigSessionSigSig.FontSize = sigDefSig.FontSize;
                    sigSessionSigSig.DateFormat = sigDefSig.DateFormat;

                    // The lock flag comes from the caller and is applied the same way to every
                    // copied field.
                    sigSessionSigSig.LocationIsLocked = locationIsLocked;

                    sigSessionSigSig.SignatureType = sigDefSig.SignatureType;
                    sigSessionSigSig.Name = sigDefSig.Name;

                    // Only defaults that are not null or empty are copied, so a blank default
                    // leaves Value unset.
                    if (!string.IsNullOrEmpty(sigDefSig.DefaultValue))
                    {
                        sigSessionSigSig.Value = sigDefSig.DefaultValue;
                    }

                    // Records the source row, so that CopySignatureSessionToSignatureDefinition
                    // can later update this same definition row instead of adding a new one.
                    sigSessionSigSig.SourceSignatureDefinitionSignatureId = sigDefSig.Id.Value;

                    // Dependent rows are collected here and linked after the first save.
                    if (sigDefSig.DependsOnSignatureId.HasValue)
                    {
                        dependentRows.Add(sigDefSig, sigSessionSigSig);
                    }

                    sigSessionSigSig.WorkflowOrder = sigDefSig.WorkflowOrder;
                }

                // The first save gives ids to the new session rows.
                sigSessionSignatoryColl.Save();

                // see if there are rows that are dependent
                bool mustSave = false;
                foreach (KeyValuePair<ISignatureDefinitionSignature, SignatureSessionSignatorySignature> dependentRowToResolve in dependentRows)
                {
                    int i;
                    // Finds the session row made from the definition row this one depends on. If
                    // that row was left out by the selection, the lookup fails and only a warning
                    // is logged.
                    if (sigDefSigIdToNewSessionSigSigRowIdx.TryGetValue(dependentRowToResolve.Key.DependsOnSignatureId.Value, out i))
                    {
                        dependentRowToResolve.Value.DependsOnSignatureId = sigSessionSignatoryColl[i].Id.Value;
                        mustSave = true;
                    }
                    else
                    {
                        LogHelper.Log($"CopySignatureSessionToSignatureDefinition: Unable to find dependent field when copying from {signatureDefinitionId.ToString()} to {sigSessionSignatoryId.ToString()}; {dependentRowToResolve.Key.ToString()}, {dependentRowToResolve.Value.ToString()}.  Dependent field will not work.",
                            System.Diagnostics.TraceEventType.Warning, "Workflow", "Unable to find dependent field for completed document.");
                    }
                }

                // The second save is skipped when no link was set.
                if (mustSave)
                    sigSessionSignatoryColl.Save();

                trans.Complete();
            }
        }

        /// <summary>
        /// Loads every field row of either a user-owned or a shared definition; callers use the
        /// rows through ISignatureDefinitionSignature.
        /// </summary>
        private static esEntityCollection GetSignatureDefinitionSignatures(bool useUserLocations, Guid signatureDefinitionId)
        {
            if (useUserLocations)
            {
                UserSignatureDefinitionSignatureCollection sigDefSigColl = new UserSignatureDefinitionSignatureCollection();
                sigDefSigColl.LoadByUserSignatureDefinitionId(signatureDefinitionId);
                return sigDefSigColl;
            }
            else
            {
                SignatureDefinitionSignatureCollection sigDefSigColl = new SignatureDefinitionSignatureCollection();
                sigDefSigColl.LoadBySignatureDefinitionId(signatureDefinitionId);
                return sigDefSigColl;
            }
        }

        /// <summary>
        /// Flattens the SignatureSession and copies the resultant PDF document.
        /// </summary>
        public void CompleteSignatureSessionAndFlattenToPdf()
        {
            // Runs the unversioned completion by this session's id; the static method loads the
            // row again instead of using this instance's state.
            CompleteSignatureSessionAndFlattenToPdf(this.Id.Value);
        }

        public static IDisposable AcquireDocumentSigningLock(Guid documentId)
        {
            // An empty id is refused before any lock is requested.
            if (documentId == Guid.Empty)
                throw new ArgumentException("A document is required.", nameof(documentId));
            // Dispose the returned object to release the lock.
            return ApprovalSignatureOperation.AcquireSignatureLocks(new[] { documentId });
        }

        public static IDisposable AcquireDocumentSigningLocks(IEnumerable<Guid> documentIds)
        {
            if (documentIds == null)
                throw new ArgumentNullException(nameof(documentIds));
            // Duplicate ids are removed before locking.
            Guid[] orderedIds = documentIds.Distinct().ToArray();
            // A single empty id rejects the whole request, so no lock is taken.
            if (orderedIds.Any(id => id == Guid.Empty))
                throw new ArgumentException("A document is required.", nameof(documentIds));
            return ApprovalSignatureOperation.AcquireSignatureLocks(orderedIds);
        }

        /// <summary>
        /// Flattens the signature session and copies the resultant PDF document.
        /// </summary>
        /// <param name="signatureSessionId">The unique identifier to the SignatureSession to complete.</param>
        public static void CompleteSignatureSessionAndFlattenToPdf(Guid signatureSessionId) =>
            CompleteSignatureSessionAndFlattenToPdf(signatureSessionId, null, null);

        /// <summary>
        /// Entry point for completion. It loads the session, refuses layout-only purposes and runs
        /// the core under the document's signing lock.
        /// </summary>
        public static void CompleteSignatureSessionAndFlattenToPdf(
            Guid signatureSessionId,
            Guid? expectedDocumentVersionId,
            string expectedContentRevision)
        {
            SignatureSession sigSession = new SignatureSession();
            // A missing session, or one with no document, returns silently.
            if (!sigSession.LoadByPrimaryKey(signatureSessionId) || !sigSession.DocumentId.HasValue)
                return;
            // The purpose check runs before locking, so a SignatureDefinition session throws
            // InvalidOperationException without taking a lock.
            sigSession.EnsureDocumentPublicationPurpose();

            // The lock is held for the whole core run, and the using block releases it even when
            // an exception is thrown.
            using (ApprovalSignatureOperation.AcquireSignatureLocks(new[] { sigSession.DocumentId.Value }))
            {
                // The core loads the session again itself, so it sees the row as it is once the
                // lock is held.
                CompleteSignatureSessionAndFlattenToPdfCore(
                    signatureSessionId,
                    expectedDocumentVersionId,
                    expectedContentRevision);
            }
        }

        /// <summary>
        /// Completion under the caller's lock. It checks state again, notifies the next signatory
        /// or flattens the signatures, then replaces the document: directly, or, when a reviewed
        /// version is pinned, inside a move transaction with recovery evidence.
        /// </summary>
        private static void CompleteSignatureSessionAndFlattenToPdfCore(
            Guid signatureSessionId,
            Guid? expectedDocumentVersionId,
            string expectedContentRevision)
        {
            // Declared outside the try so that the finally block can clean up.
            // preserveMaterializeRoot keeps the private directory, with its evidence files, once
            // the publication may already be attached.
            SignatureSession sigSession = null;
            string materializeRoot = null;
            bool preserveMaterializeRoot = false;

            try
            {
                sigSession = new SignatureSession();
                // A session that has vanished since the lock was taken returns silently.
                if (!sigSession.LoadByPrimaryKey(signatureSessionId))
                    return;

                // The purpose is checked again on the freshly loaded row.
                sigSession.EnsureDocumentPublicationPurpose();
                // An already completed session is left alone, so repeated commands for the same
                // session end here.
                if (sigSession.Complete == true)
                    return;
                // For an unversioned run of a Regular session, a superseded completion returns
                // quietly here, while EnsureUnversionedRegularCompletionAllowed throws in the same
                // case.
                if (sigSession.IsUnversionedCompletionSuperseded(expectedDocumentVersionId))
                    return;

                if (expectedDocumentVersionId.HasValue)
                {
                    // A pinned run needs a non-empty version id, a revision that
                    // SignatureSourceContent accepts, and a Regular session; anything else
                    // requires review.
                    if (expectedDocumentVersionId.Value == Guid.Empty ||
                        !SignatureSourceContent.IsValidRevision(expectedContentRevision) ||
                        sigSession.SessionPurpose != 0)
                    {
                        throw new SignaturePublicationReviewRequiredException();
                    }
                    // If a receipt already exists for this session, reviewed version and revision,
                    // that publication has happened and the run ends without changes.
                    if (HasPublicationReceipt(sigSession.DocumentId.Value, signatureSessionId, expectedDocumentVersionId.Value, expectedContentRevision))
                        return;

                    // Loads the document and its current major version again. A different current
                    // version, or a null result when the document is gone, fails the comparison
                    // and requires review.
                    Document reviewedDocument = sigSession.LoadCurrentDocumentForSigning();
                    if (reviewedDocument?.CurrentVersionMajor.Id != expectedDocumentVersionId)
                        throw new SignaturePublicationReviewRequiredException();

                    // The reviewed path opens its own DocumentMoveTransaction later, so it throws
                    // when an ambient transaction scope is already open.
                    if (esTransactionScope.GetCurrentTransactionScopeOption() != esTransactionScopeOption.None)
                        throw new InvalidOperationException("Reviewed signature publication requires its own transaction boundary.");
                }

                SignatureSessionSignatoryCollection sigSessionSignatoryColl = new SignatureSessionSignatoryCollection();
                // Signatories are loaded in their defined order, which decides who counts as next
                // in the loop below.
                sigSessionSignatoryColl.LoadForSignatureSessionOrdered(signatureSessionId);

                User originatingUser = new User();
                // The originator supplies the culture for notifications and acts as the user of
                // the document replace.
                originatingUser.LoadByPrimaryKey(sigSession.OriginatingUserId.Value);

                XmlKeyedSection.SignatureSettings signatureSettings = new XmlKeyedSection.SignatureSettings();

                bool sessionIsComplete = true;
                // Read from signature settings. When true, partial progress is flattened each time
                // a signatory submits; when false, nothing is published until everyone has
                // submitted.
                bool flattenAfterEachSignatorySigns = signatureSettings.FlattenToPdfAfterEachSignatorySigns;
                // The first signatory in order who has not submitted is notified when the session
                // has workflow fields. The loop then either stops and goes on to flatten partial
                // progress, or returns without publishing. For example, with three signatories and
                // only the first submitted, the second is notified and, with per-signatory
                // flattening off, the method returns.
                foreach (SignatureSessionSignatory signatoryRecord in sigSessionSignatoryColl)
                {
                    if (signatoryRecord.Submitted != true)
                    {
                        sessionIsComplete = false;

                        IfSessionHasWorkflowSendNotificationToNextRecipient(sigSession, originatingUser, signatoryRecord);

                        if (flattenAfterEachSignatorySigns)
                            break;
                        else
                            return;
                    }
                }

                // Filled only on the reviewed path. It says which signatories to draw on this
                // output and which ones the receipt lists as represented.
                SignaturePublicationSelection publicationSelection = null;
                string sourceCopy;
                if (expectedDocumentVersionId.HasValue)
                {
                    // Each reviewed run gets its own private directory with a random name, so runs
                    // do not share working files.
                    materializeRoot = ApprovalSignatureOperation.CreatePrivateSignatureDirectory(
                        "ContentCentral-RegularSignature-" + Guid.NewGuid().ToString("N"));
                    string sourcePath = sigSession.UpToDocumentByDocumentId.CurrentVersionMajor.GetDocPath();
                    // The snapshot keeps the source file's extension, for example source.docx for
                    // a .docx source.
                    string sourceSnapshot = Path.Combine(materializeRoot, "source" + Path.GetExtension(sourcePath));
                    // Copies the current file into the snapshot and returns the revision of what
                    // was copied. Flattening then reads only the snapshot, so edits to the live
                    // file after this point do not reach the output.
                    string copiedRevision = SignatureSourceContent.CopySnapshot(sourcePath, sourceSnapshot);
                    // The snapshot must match the reviewed revision; if it does not, the file
                    // changed after review and review is required.
                    if (!SignatureSourceContent.MatchesRevision(
                        expectedContentRevision,
                        copiedRevision))
                    {
                        throw new SignaturePublicationReviewRequiredException();
                    }

                    // Decides which submitted signatories are drawn on this version. It throws for
                    // review when the submission or publication history is inconsistent.
                    publicationSelection = SelectUnpublishedSignatories(
                        sigSession,
                        sigSessionSignatoryColl,
                        expectedDocumentVersionId.Value,
                        expectedContentRevision);

                    // Flattens only the chosen signatories onto the snapshot and writes the result
                    // into the private directory.
                    sourceCopy = PdfGeneration.FlattenSignatureSessionToPdf(
                        sigSession,
                        materializeRoot,
                        sourceSnapshot,
                        publicationSelection.RenderSignatoryIds);
                }
                else
                {
                    // The unversioned path flattens the session with nothing but the session
                    // itself as input.
                    sourceCopy = PdfGeneration.FlattenSignatureSessionToPdf(sigSession);
                }

                FileInfo sourceCopyInfo = new FileInfo(sourceCopy);
                // The output size is passed to ReplaceDocument for the new version's file.
                long fileSize = sourceCopyInfo.Length;
                // The revision of the produced PDF is computed only on the reviewed path, where it
                // goes into the receipt.
                string publishedContentRevision = expectedDocumentVersionId.HasValue
                    ? SignatureSourceContent.GetRevision(sourceCopy)
                    : null;

                Document doc = sigSession.UpToDocumentByDocumentId;
                DocumentVersion currentMajorVersion = doc.CurrentVersionMajor;
                // Loads the current major version into the document's cached version object again,
                // so later reads of CurrentVersionMajor see the latest row.
                currentMajorVersion.LoadCurrentMajor(doc.Id.Value);
                string currentMajorVersionPath = doc.CurrentVersionMajor.GetDocPath();

                // Runs on the new version's file after it is copied in. Passing isProtected false
                // turns inheritance back on, so the file takes its permissions from its folder;
                // the second argument is ignored when protection is off.
                Action<string> customActionPostDocInfoCopy =
                    (newVersionDocPath) =>
                    {
                        // make the permissions like the main archive
                        FileSecurity fs = File.GetAccessControl(newVersionDocPath);
                        fs.SetAccessRuleProtection(false, false);
                        File.SetAccessControl(newVersionDocPath, fs);
                    };

                Document.ReplaceDocument_CustomAction<SignatureSession> customActionPreSave_setCompleteAttribute = null;
                Document.ReplaceDocument_CustomAction<SignatureSession> customActionPostDocInfoCopy_notifyUser = null;
                // The defaults describe a partial publication: a submission action and no
                // completion hooks.
                DocumentVersion.ActionEnum actionEnum = DocumentVersion.ActionEnum.SignatureSubmission;

                // Only a fully submitted session sets Complete before the save and sends
                // notifications after the file copy.
                if (sessionIsComplete)
                {
                    actionEnum = DocumentVersion.ActionEnum.SignatureCompletion;

                    customActionPreSave_setCompleteAttribute =
                         (sigSessionLocal, documentId, docTypeId, catalogId) =>
                         {
                             // Sets Complete on the session instance that ReplaceDocument passes
                             // into the pre-save hook.
                             sigSessionLocal.Complete = true;
                         };

                    customActionPostDocInfoCopy_notifyUser =
                        (dcoLocal, documentId, docTypeId, catalogId) =>
                        {
                            // Both notifications run after the document info has been copied, so
                            // they see the new current version.
                            sigSession.NotifyUserOfSignatureSessionCompletion();
                            sigSession.SendSignedDocumentToRecipientsIfNecessary();
                        };
                }
                if (!expectedDocumentVersionId.HasValue)
                {
                    // The unversioned path makes one ReplaceDocument call that covers version
                    // creation, file copy and all hooks, logged with the completion action.
                    Document.ReplaceDocument(sigSession, originatingUser, sourceCopy,
                        Path.GetFileName(sourceCopy), fileSize, customActionPostDocInfoCopy,
                        customActionPreSave_setCompleteAttribute, customActionPostDocInfoCopy_notifyUser,
                        actionEnum, "", LogEntry.SignatureActionType.Completion.ToString());
                }
                else
                {
                    // Wraps the pre-save hook so that, after any completion flag is set, a
                    // publication receipt is also written. The receipt holds the document,
                    // session, reviewed version and revision, a version id, the published revision
                    // and the represented signatories.
                    Document.ReplaceDocument_CustomAction<SignatureSession> originalPreSave =
                        customActionPreSave_setCompleteAttribute;
                    customActionPreSave_setCompleteAttribute =
                        (session, documentId, docTypeId, catalogId) =>
                        {
                            originalPreSave?.Invoke(session, documentId, docTypeId, catalogId);
                            // Writes the receipt onto whatever version is the document's current
                            // major when the hook runs, and passes that version's id as the
                            // published id. Later checks only accept a receipt whose published id
                            // equals the id of the row that holds it.
                            DocumentVersion oldVersion = session.UpToDocumentByDocumentId.CurrentVersionMajor;
                            oldVersion.XmlKeyValuePairs = SignaturePublicationReceipt.Add(
                                oldVersion.XmlKeyValuePairs,
                                documentId,
                                signatureSessionId,
                                expectedDocumentVersionId.Value,
                                expectedContentRevision,
                                oldVersion.Id.Value,
                                publishedContentRevision,
                                publicationSelection.RepresentedSignatoryIds);
                            oldVersion.Save();
                        };

                    // Transaction for the database changes and file move of this publication. The
                    // finally block below disposes it whether or not Complete was reached.
                    DocumentMoveTransaction transaction = new DocumentMoveTransaction();
                    // Set once ReplaceDocument has returned; it separates failures before the
                    // publication was attached from failures after it.
                    bool committedAttached = false;
                    // Lease on the live source file. It is opened before the replace, its Revision
                    // is compared with the reviewed one, and it is held until after Complete.
                    SignatureSourceContent.ReadLease reviewedIngressLease = null;
                    try
                    {
                        Document publishDocument = new Document();
                        publishDocument.es.Connection.Name = sigSession.es.Connection.Name;
                        publishDocument.CurrentVersionMajor.es.Connection.Name = sigSession.es.Connection.Name;
                        // Loads the document again for update and checks once more that the
                        // reviewed version is still current; a change since the snapshot requires
                        // review.
                        if (!publishDocument.LoadForPropertyUpdate(sigSession.DocumentId.Value) ||
                            publishDocument.CurrentVersionMajor.Id != expectedDocumentVersionId)
                        {
                            throw new SignaturePublicationReviewRequiredException();
                        }
                        doc = publishDocument;
                        // The session's parent reference now points at the freshly loaded
                        // document, and ReplaceDocument gets the session.
                        sigSession.UpToDocumentByDocumentId = doc;
                        reviewedIngressLease = SignatureSourceContent.OpenReadLease(
                            doc.CurrentVersionMajor.GetDocPath());
                        // A second content check, this time against the live file under the lease.
                        if (!SignatureSourceContent.MatchesRevision(expectedContentRevision, reviewedIngressLease.Revision))
                            throw new SignaturePublicationReviewRequiredException();
                        // Writes recovery.json before publishing. It names the session, document,
                        // reviewed version, revision and the path of the produced file.
                        WriteRegularSignatureRecoveryEvidence(
                            materializeRoot,
                            new
                            {
                                signatureSessionId,
                                documentId = doc.Id,
                                reviewedMajorId = expectedDocumentVersionId,
                                contentRevision = expectedContentRevision,
                                publishedPath = sourceCopy
                            });
                        // The reviewed overload also receives the move transaction and the
                        // expected version id.
                        Document.ReplaceDocument(
                            sigSession, originatingUser, sourceCopy,
                            Path.GetFileName(sourceCopy), fileSize, customActionPostDocInfoCopy,
                            customActionPreSave_setCompleteAttribute, customActionPostDocInfoCopy_notifyUser,
                            actionEnum, "", LogEntry.SignatureActionType.Completion.ToString(), transaction,
                            expectedDocumentVersionId.Value);
                        // After the replace, recovery.json is overwritten with the new major
                        // version id and its file path.
                        WriteRegularSignatureRecoveryEvidence(
                            materializeRoot,
                            new
                            {
                                signatureSessionId,
                                documentId = doc.Id,
                                reviewedMajorId = expectedDocumentVersionId,
                                contentRevision = expectedContentRevision,
                                newMajorId = doc.CurrentVersionMajor.Id,
                                newMajorDocumentPath = doc.CurrentVersionMajor.GetDocPath()
                            });
                        // From here a failure may leave a published version attached, so the catch
                        // blocks below keep the private directory.
                        committedAttached = true;
                        transaction.Complete();
                        reviewedIngressLease.Dispose();
                        reviewedIngressLease = null;
                    }
                    catch (ApprovalSignatureOperationException ex)
                    {
                        if (committedAttached)
                            preserveMaterializeRoot = true;
                        // Conflicts from the signature operation become review-required errors,
                        // with the original kept as the inner exception.
                        throw new SignaturePublicationReviewRequiredException(ex);
                    }
                    catch
                    {
                        if (committedAttached)
                            preserveMaterializeRoot = true;
                        // Every other failure is rethrown unchanged.
                        throw;
                    }
                    finally
                    {
                        // A failure while disposing the transaction also keeps the private
                        // directory and is rethrown. The lease is disposed in every case; after
                        // success it is already null.
                        try { transaction.Dispose(); }
                        catch { preserveMaterializeRoot = true; throw; }
                        finally { reviewedIngressLease?.Dispose(); }
                    }
                }
            }
            catch (SignaturePublicationReviewRequiredException)
            {
                // Review-required errors pass through unwrapped; every other exception is wrapped
                // below.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are wrapped in a generic message with the session id appended,
                // and the original is kept as the inner exception.
                string forExtraMsg = "";
                if (signatureSessionId != Guid.Empty)
                {
                    forExtraMsg = "  Signature Session Id: " + signatureSessionId.ToString();
                }

                throw new Exception("There was a problem processing a Signature Session completion." + forExtraMsg, ex);
            }
            finally
            {
                // The private directory is deleted unless it was marked to be kept. Deletion
                // errors are only logged, and do not replace an exception already in flight.
                if (materializeRoot != null && !preserveMaterializeRoot)
                {
                    try
                    {
                        if (Directory.Exists(materializeRoot))
                            Directory.Delete(materializeRoot, true);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // Even a failure of the logging call is swallowed.
                            LogHelper.Log(ex, System.Diagnostics.TraceEventType.Warning);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the evidence object as JSON to recovery.json. The full content goes to a uniquely
        /// named temporary file first and is then moved into place.
        /// </summary>
        private static void WriteRegularSignatureRecoveryEvidence(string directory, object evidence)
        {
            string temp = Path.Combine(
                directory,
                "recovery-" + Guid.NewGuid().ToString("N") + ".tmp");
            string final = Path.Combine(directory, "recovery.json");
            // The anonymous object's property names become the JSON keys.
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(evidence));
            // CreateNew fails if the temporary name already exists. WriteThrough and Flush(true)
            // push the bytes to disk before the file is moved into place.
            using (FileStream stream = new FileStream(
                       temp,
                       FileMode.CreateNew,
                       FileAccess.Write,
                       FileShare.None,
                       4096,
                       FileOptions.WriteThrough))
            {
                stream.Write(data, 0, data.Length);
                stream.Flush(true);
            }
            // File.Replace swaps the new content over an existing recovery.json with no backup
            // file; Move creates it the first time.
            if (File.Exists(final))
                File.Replace(temp, final, null);
            else
                File.Move(temp, final);
        }

        /// <summary>
        /// Throws for review unless the session exists, is Regular and has Complete explicitly
        /// false; a null Complete also fails. If anyone has submitted, it then runs the same
        /// selection as publication, so inconsistent history shows up before signing goes on.
        /// </summary>
        public static void ValidateRegularSigningSource(Guid sessionId, Guid reviewedMajorId, string contentRevision)
        {
            SignatureSession session = new SignatureSession();
            if (!session.LoadByPrimaryKey(sessionId) ||
                session.SessionPurpose != 0 ||
                session.Complete != false)
            {
                throw new SignaturePublicationReviewRequiredException();
            }

            SignatureSessionSignatoryCollection signatories = new SignatureSessionSignatoryCollection();
            signatories.LoadBySignatureSession(sessionId);
            // With no submissions there is no history to check.
            if (signatories.Any(signatory => signatory.Submitted == true))
                SelectUnpublishedSignatories(session, signatories, reviewedMajorId, contentRevision);
        }

        /// <summary>
        /// For a reviewed version and revision, works out which submitted signatories must be drawn
        /// now, and which are represented once this publication exists.
        /// </summary>
        private static SignaturePublicationSelection SelectUnpublishedSignatories(
            SignatureSession session,
            SignatureSessionSignatoryCollection signatories,
            Guid reviewedMajorId,
            string contentRevision)
        {
            DocumentVersionCollection submissions = new DocumentVersionCollection();
            submissions.Query.Select(
                submissions.Query.XmlKeyValuePairs,
                submissions.Query.VersionMajor,
                submissions.Query.VersionMinor);
            // Selects minor versions with the submission action that carry the submission marker
            // and this session's id, newest first by major version, then by minor version.
            submissions.Query.Where(
                submissions.Query.DocumentId == session.DocumentId,
                submissions.Query.VersionMinor > 0,
                submissions.Query.ActionType == DocumentVersion.ActionEnum.SignatureSubmission.ToString(),
                submissions.Query.XmlKeyValuePairs.Like(
                    "%urn:dravobex:content-central:signature-submission:v1%"),
                submissions.Query.XmlKeyValuePairs.Like(
                    "%" + session.Id.Value.ToString("N") + "%"));
            submissions.Query.OrderBy(
                submissions.Query.VersionMajor.Descending,
                submissions.Query.VersionMinor.Descending);
            submissions.Query.Load();

            Dictionary<Guid, SignaturePublicationReceipt.AcceptedSource> latestBySignatory;
            latestBySignatory = new Dictionary<Guid, SignaturePublicationReceipt.AcceptedSource>();
            // Because of that order, the first submission seen for a signatory is its latest, and
            // older ones are ignored. One unreadable submission record stops the whole run for
            // review.
            foreach (DocumentVersion version in submissions)
            {
                if (!SignaturePublicationReceipt.TryReadSubmission(
                        version.XmlKeyValuePairs,
                        session.DocumentId.Value,
                        session.Id.Value,
                        out var accepted))
                {
                    throw new SignaturePublicationReviewRequiredException();
                }
                if (!latestBySignatory.ContainsKey(accepted.SignatoryId))
                    latestBySignatory.Add(accepted.SignatoryId, accepted);
            }

            // Publication versions carry the authoritative represented-ID list.
            DocumentVersionCollection publications = new DocumentVersionCollection();
            // Reads only major versions (minor 0) that carry the publication marker and this
            // session's id.
            publications.Query.Select(publications.Query.Id, publications.Query.XmlKeyValuePairs);
            publications.Query.Where(
                publications.Query.DocumentId == session.DocumentId,
                publications.Query.VersionMinor == 0,
                publications.Query.XmlKeyValuePairs.Like(
                    "%urn:dravobex:content-central:signature-publication:v1%"),
                publications.Query.XmlKeyValuePairs.Like(
                    "%" + session.Id.Value.ToString("N") + "%"));
            publications.Query.Load();

            List<SignaturePublicationReceipt.PublishedSource> knownPublications =
                new List<SignaturePublicationReceipt.PublishedSource>();
            foreach (DocumentVersion version in publications)
            {
                // Each receipt must parse and must name the row it is stored on as its published
                // version; otherwise review is required.
                if (!SignaturePublicationReceipt.TryReadPublication(
                        version.XmlKeyValuePairs,
                        session.DocumentId.Value,
                        session.Id.Value,
                        out var receipt) ||
                    receipt.PublishedMajorId != version.Id)
                {
                    throw new SignaturePublicationReviewRequiredException();
                }
                knownPublications.Add(receipt);
            }

            // A publication whose published version is the reviewed version means the version
            // being signed is itself an earlier publication, so its published revision must match
            // the reviewed revision.
            SignaturePublicationReceipt.PublishedSource undone = knownPublications.FirstOrDefault(
                item => item.PublishedMajorId == reviewedMajorId);
            if (undone != null &&
                !SignatureSourceContent.MatchesRevision(contentRevision, undone.PublishedContentRevision))
            {
                throw new SignaturePublicationReviewRequiredException();
            }

            // The signatories that publication represents carry forward into the new receipt; with
            // no such publication the set starts empty.
            HashSet<Guid> represented = undone == null
                ? new HashSet<Guid>()
                : new HashSet<Guid>(undone.RepresentedSignatoryIds);
            // Groups represented signatories by source, with the reviewed version id in N format,
            // a colon and the revision as key. Two publications made from the same source pool
            // their represented ids under one key.
            Dictionary<string, HashSet<Guid>> knownBySource = new Dictionary<string, HashSet<Guid>>(
                StringComparer.Ordinal);
            foreach (SignaturePublicationReceipt.PublishedSource item in knownPublications)
            {
                string key = item.ReviewedMajorId.ToString("N") + ":" + item.ContentRevision;
                if (!knownBySource.TryGetValue(key, out HashSet<Guid> ids))
                    knownBySource[key] = ids = new HashSet<Guid>();
                ids.UnionWith(item.RepresentedSignatoryIds);
            }

            HashSet<Guid> renderSignatoryIds = new HashSet<Guid>();
            // Only submitted signatories are considered. A signatory already counts as represented
            // when a publication made from its latest submission's source lists it.
            foreach (SignatureSessionSignatory signatory in signatories.Where(item => item.Submitted == true))
            {
                latestBySignatory.TryGetValue(signatory.Id.Value, out var latestSource);
                bool alreadyRepresented = latestSource != null &&
                    knownBySource.TryGetValue(
                        latestSource.ReviewedMajorId.ToString("N") + ":" + latestSource.ContentRevision,
                        out HashSet<Guid> sourceRepresented) &&
                    sourceRepresented.Contains(signatory.Id.Value);
                // SignaturePublicationReceipt makes the final call. ReviewRequired throws, Include
                // draws the signatory, and any other result leaves the signatory off this output.
                bool currentInclusion = SignaturePublicationReceipt.IsCurrentInclusion(
                    signatory.Id.Value,
                    reviewedMajorId,
                    contentRevision,
                    undone,
                    alreadyRepresented);

                SignaturePublicationReceipt.SourceDisposition disposition =
                    SignaturePublicationReceipt.DecideSource(latestSource, reviewedMajorId, contentRevision, currentInclusion);
                if (disposition == SignaturePublicationReceipt.SourceDisposition.ReviewRequired)
                    throw new SignaturePublicationReviewRequiredException();
                if (disposition == SignaturePublicationReceipt.SourceDisposition.Include)
                    renderSignatoryIds.Add(signatory.Id.Value);
            }

            // The represented ids are the carried-forward set plus everyone drawn now.
            represented.UnionWith(renderSignatoryIds);
            return new SignaturePublicationSelection
            {
                RenderSignatoryIds = renderSignatoryIds,
                RepresentedSignatoryIds = represented
            };
        }

        /// <summary>
        /// Result of SelectUnpublishedSignatories: who to draw on this output, and who the receipt
        /// lists as represented.
        /// </summary>
        private sealed class SignaturePublicationSelection
        {
            public HashSet<Guid> RenderSignatoryIds;
            public HashSet<Guid> RepresentedSignatoryIds;
        }

        /// <summary>
        /// Tells whether a publication receipt for this document, session, reviewed version and
        /// revision already exists.
        /// </summary>
        private static bool HasPublicationReceipt(
            Guid documentId,
            Guid sessionId,
            Guid reviewedMajorId,
            string contentRevision)
        {
            DocumentVersionCollection publications = new DocumentVersionCollection();
            publications.Query.Select(publications.Query.Id, publications.Query.XmlKeyValuePairs);
            // The LIKE filters narrow the candidates by marker, session id, reviewed version id
            // and revision text; each candidate is then parsed and compared exactly.
            publications.Query.Where(
                publications.Query.DocumentId == documentId,
                publications.Query.VersionMinor == 0,
                publications.Query.XmlKeyValuePairs.Like("%urn:dravobex:content-central:signature-publication:v1%"),
                publications.Query.XmlKeyValuePairs.Like("%" + sessionId.ToString("N") + "%"),
                publications.Query.XmlKeyValuePairs.Like("%" + reviewedMajorId.ToString("N") + "%"),
                publications.Query.XmlKeyValuePairs.Like("%" + contentRevision + "%"));
            publications.Query.Load();
            foreach (DocumentVersion version in publications)
            {
                // The receipt must sit on its own published version, name the reviewed version and
                // match the revision.
                if (SignaturePublicationReceipt.TryReadPublication(
                        version.XmlKeyValuePairs,
                        documentId,
                        sessionId,
                        out var receipt) &&
                    receipt.PublishedMajorId == version.Id &&
                    receipt.ReviewedMajorId == reviewedMajorId &&
                    SignatureSourceContent.MatchesRevision(contentRevision, receipt.ContentRevision))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Allows Regular and SignatureOnProcessApproval sessions; a SignatureDefinition session,
        /// or any other stored value, throws InvalidOperationException.
        /// </summary>
        public void EnsureDocumentPublicationPurpose()
        {
            if (SessionPurpose != (int)SessionPurposeType.Regular &&
                SessionPurpose != (int)SessionPurposeType.SignatureOnProcessApproval)
            {
                throw new InvalidOperationException(
                    "A signature layout draft cannot be published as a signed document.");
            }
        }

        /// <summary>
        /// Completion for an approval process. The owner operation supplies the receiving document,
        /// prepares and publishes the output PDF, and collects work to run after it commits. Only
        /// an approval session whose signatories have all submitted is accepted.
        /// </summary>
        internal void CompleteSignatureSessionAndFlattenToPdf(ApprovalSignatureOperation owner)
        {
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));
            // The owner checks that this session's document is the one it receives; DocumentId
            // must be set for this call.
            owner.AssertReceivingDocument(DocumentId.Value);
            // A different purpose, or a session already complete, is reported as a conflict.
            if (SessionPurpose != (int)SessionPurposeType.SignatureOnProcessApproval || Complete == true)
                throw new ApprovalSignatureOperationException(
                    "APPROVAL_SIGNATURE_CONFLICT",
                    "The required approval signature session is no longer available.");

            SignatureSessionSignatoryCollection signatories = new SignatureSessionSignatoryCollection();
            signatories.LoadForSignatureSessionOrdered(Id.Value);
            // A session with no signatories also counts as not completed.
            if (signatories.Count == 0 || signatories.Any(x => x.Submitted != true))
                throw new ApprovalSignatureOperationException(
                    "APPROVAL_SIGNATURE_CONFIGURATION",
                    "The required approval signature has not been completed.");

            Document doc = owner.ReceivingDocument;
            // PrepareOutput gives the path of the produced PDF that is read and published below.
            string outputPath = owner.PrepareOutput(this);
            int pageCount;
            Dictionary<string, string> formFields = null;
            int signatureCount = 0;
            // The PDF is opened only to count pages and, for capture forms, to read form fields
            // and the signature count; it is closed before publishing.
            using (PDFDocument pdfDocument = new PDFDocument(outputPath))
            {
                pdfDocument.SerialNumber = "<PDF4NET-SERIAL-NUMBER>";
                pageCount = pdfDocument.Pages.Count;
                // A PDF without pages is refused before any database change.
                if (pageCount == 0)
                    throw new InvalidOperationException("The signed document has no pages.");
                if (doc.CurrentVersionMajor.IsCaptureForm == true)
                {
                    // Capture-form fields are read for the document type and form type;
                    // RejectUnsafeFormFieldValues throws on values it rejects.
                    formFields = DocTypeCaptureForm.GetFormFields(
                        pdfDocument,
                        doc.DocTypeId.Value,
                        doc.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);
                    DocTypeCaptureForm.RejectUnsafeFormFieldValues(formFields);
                    signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDocument);
                }
            }

            User user = new User();
            // The originator becomes the acting user of the new version; a missing or unloadable
            // originator is reported as denied.
            if (!OriginatingUserId.HasValue ||
                !user.LoadByPrimaryKey(OriginatingUserId.Value))
            {
                throw new ApprovalSignatureOperationException(
                    "APPROVAL_SIGNATURE_TARGET_DENIED",
                    "The approving user is no longer available.");
            }

            // Creates the new major version with the completion action, tied to the owner
            // operation and to the major version it expects to replace.
            DocumentVersion newVersion = DocumentVersion.AddNewMajor(
                doc.Id.Value,
                user.DomainUserName,
                DocumentVersion.ActionEnum.SignatureCompletion,
                owner,
                owner.ExpectedReceivingMajorId);
            doc.CurrentVersionMajor = newVersion;
            // The file size is taken from the produced PDF.
            newVersion.NewVersionFile.FileSize = new FileInfo(outputPath).Length;
            newVersion.NewVersionFile.Save();

            string destinationPath = newVersion.GetDocPath();
            // When the version path does not end in .pdf (compared without regard to case),
            // ChangeExtension supplies a path with the .pdf extension, because the published file
            // is a PDF.
            if (!string.Equals(Path.GetExtension(destinationPath), ".pdf", StringComparison.OrdinalIgnoreCase))
                destinationPath = newVersion.ChangeExtension(".pdf");
            // The owner puts the output file in place for the new version.
            owner.PublishFile(outputPath, destinationPath, newVersion.Id.Value);
            FileSecurity permissions = File.GetAccessControl(destinationPath);
            // Inheritance is turned back on for the published file, as on the main completion
            // path.
            permissions.SetAccessRuleProtection(false, false);
            File.SetAccessControl(destinationPath, permissions);

            // PagesCaptured comes from the page count read above.
            newVersion.PagesCaptured = pageCount;
            newVersion.Save();
            // Form fields and the signature count are stored only for capture forms.
            if (formFields != null)
            {
                newVersion.DocumentVersionForm.FormFieldsXml =
                    Document.FieldsByNameToXml(formFields);
                newVersion.DocumentVersionForm.SignatureCount = signatureCount;
                newVersion.DocumentVersionForm.Save();
            }
            // The document's modification time is recorded in UTC.
            doc.ModifiedUtc = DateTime.UtcNow;
            doc.Save();

            // Marks the session complete as part of the owner's operation.
            Complete = true;
            Save();

            // Queues a catalog add-and-update command that lists the new version, in the catalog
            // of the document's type.
            ServiceCommand command = new ServiceCommand();
            command.AddNew();
            command.SetCatalogCommandAddAndUpdateListedAtomic(
                doc.UpToDocTypeByDocTypeId.CatalogId.Value,
                new List<Guid>() { newVersion.Id.Value });
            command.Save();

            // Audit entry naming the operation id, the process, the receiving document and the new
            // version.
            LogEntry log = new LogEntry();
            log.AddNew();
            log.UserId = user.Id;
            log.DomainUserName = user.DomainUserName;
            log.Action = LogEntry.SignatureActionType.Completion.ToString();
            log.DocumentPath = destinationPath;
            log.Details =
                "Approval signature operation " + owner.Id.ToString("N") +
                "; process=" + owner.Process.Id +
                "; receivingDocument=" + doc.Id +
                "; version=" + newVersion.Id;
            log.Save();

            // The thumbnail, the secondary copy and both notifications go to AfterCommit, so they
            // are held back until the owner commits.
            owner.AfterCommit(() =>
            {
                newVersion.DocumentVersionFile.CreateThumbnail(destinationPath, false);
            });
            owner.AfterCommit(() =>
            {
                Document.CopyToDocumentSecondary(
                    destinationPath,
                    doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                    newVersion.DocumentVersionFile.BaseName,
                    doc.Id.Value);
            });
            owner.AfterCommit(NotifyUserOfSignatureSessionCompletion);
            owner.AfterCommit(SendSignedDocumentToRecipientsIfNecessary);
        }

        /// <summary>
        /// Sends a request to the given signatory only when the session has workflow-ordered
        /// fields; without such fields nobody is notified from here.
        /// </summary>
        private static void IfSessionHasWorkflowSendNotificationToNextRecipient(SignatureSession signatureSession, User originatingUser, SignatureSessionSignatory signatory)
        {
            //
            // Send the next notification in the workflow if this session has a workflow defined...
            //
            bool sessionHasWorkflow = signatureSession.SessionHasWorkflowById(signatureSession.Id.Value);
            if (sessionHasWorkflow)
            {
                // COULD BE A REQUEST FROM EMAIL OR FROM USER
                XmlKeyedSection.SignatureSettings ss = new XmlKeyedSection.SignatureSettings();
                SignatureSession.SignatureCommunication signatureCommunication = SignatureSession.SignatureCommunication.FromSignatureSession(signatureSession);

                // Internal users get an inbox message, plus an email copy if their options ask for
                // one. External signatories get an email, recorded without an IP address or access
                // reason.
                if (signatory.UserId.HasValue)
                    SignatureSession.DistributeInternalMessage(new[] { signatory }, signatory.UserId.Value, ss, signatureCommunication, originatingUser);
                else
                    SignatureSession.DistributeEmail(new[] { signatory }, signatory.Email, ss, signatureCommunication, originatingUser, null, null);
            }
        }

        /// <summary>
        /// Lets the caller know if a SignatureSession is capable of flattening or storing signatures
        /// to a document of the specified extension or type.
        /// </summary>
        /// <param name="filePath">The path of the file on the local machine.</param>
        /// <returns>Whether or not the file is of a type supported by SignatureSession.</returns>
        public static bool IsDocumentSupportedForSignatures(string filePath)
        {
            // Support is decided by the file extension alone.
            return FileConverter.IsFileExtensionSupported(filePath);
        }

        /// <summary>
        /// Returns the name for the User by which to display in the dropdown list box for selecting the next message recipients
        /// </summary>
        /// <param name="user">The user to use to calculate the display name.</param>
        /// <returns>The display name for the user.</returns>
        public static string GetSignatureDisplayNameFromUser(User user)
        {
            // The user name in parentheses always ends the result; a personal name or the email
            // address is put in front of it when one is available.
            string name = "(" + user.UserName + ")";
            bool hasFirst = !string.IsNullOrEmpty(user.FirstName);
            bool hasLast = !string.IsNullOrEmpty(user.LastName);
            // The non-short-circuit | gives the same result as || here, because both flags are
            // already computed.
            if (hasFirst | hasLast)
            {
                // Builds first name, a space and last name. With only a last name the result is
                // just that name, so first name F, last name L and user name u give "F L (u)".
                string first = (user.FirstName ?? string.Empty).Trim();
                if (!string.IsNullOrEmpty(first))
                {
                    first += " ";
                }

                first += (user.LastName ?? string.Empty).Trim();
                // Names made only of whitespace trim to empty and add nothing.
                if (!string.IsNullOrEmpty(first))
                {
                    name = first + " " + name;
                }
            }
            else if (!string.IsNullOrEmpty(user.Email))
            {
                name = user.Email.Trim() + " " + name;
            }
            return name;
        }

        /// <summary>
        /// Determines whether the selected SignatureSession has a workflow definition by
        /// looking for signature fields with workflow orders.
        /// </summary>
        /// <param name="signatureSessionId">The unique identifier of the SignatureSession.</param>
        /// <returns>Whether or not the SignatureSession has workflow signatures.</returns>
        public bool SessionHasWorkflowById(Guid signatureSessionId)
        {
            // SELECT CASE WHEN count(0) > 0 THEN 1 ELSE 0 END FROM SignatureSessionSignatorySignature as ssss
            // INNER JOIN SignatureSessionSignatory as sss ON sss.Id = ssss.SignatureSessionSignatoryId
            // WHERE
            // sss.SignatureSessionId = '{00000000-0000-0000-0000-000000000000}' AND ssss.WorkflowOrder IS NOT NULL

            SignatureSessionSignatory signatoryEntity = new SignatureSessionSignatory();
            SignatureSessionSignatorySignature sigSessionSigSigEntity = new SignatureSessionSignatorySignature();

            // Table and column names come from entity metadata, and the session id is passed as a
            // parameter.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"SELECT COUNT(0) FROM [{0}] SSSS", sigSessionSigSigEntity.es.Source);
            sb.AppendFormat(@" INNER JOIN [{0}] SSS ON SSS.[{1}] = SSSS.[{2}]", signatoryEntity.es.Source, SignatureSessionSignatory.ColumnNames.Id, SignatureSessionSignatorySignature.ColumnNames.SignatureSessionSignatoryId);
            sb.AppendFormat(@" WHERE SSS.[{0}] = @signatureSessionId", SignatureSessionSignatory.ColumnNames.SignatureSessionId);
            sb.AppendFormat(@" AND SSSS.[{0}] IS NOT NULL", SignatureSessionSignatorySignature.ColumnNames.WorkflowOrder);

            esParameters p = new esParameters();
            p.Add("signatureSessionId", signatureSessionId.ToString());
            // The COUNT result is unboxed as int; any positive count means the session has
            // workflow fields.
            return (int)this.ExecuteScalar(esQueryType.Text, sb.ToString(), p) > 0;
        }

        /// <summary>
        /// Determines whether any SignatureSession is making use of the a SignatureDefinition that
        /// has signature locations that are to be filled in by the server at completion time.
        /// </summary>
        /// <param name="signatureDefinitionId">The unique identifier of the SignatureDefinition.</param>
        /// <returns>Whether or not there is at least one pending SignatureSession that uses the SignatureDefinition.</returns>
        public bool AreAnySessionsUsingSignatureDefinitionId(Guid signatureDefinitionId)
        {
            // EXISTS query over incomplete sessions whose predefined location source is this
            // definition; it returns 1 or 0.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT CASE WHEN EXISTS (");
            sb.AppendFormat(@" SELECT 0 FROM [{0}] SS", this.es.Source);
            sb.AppendFormat(@" WHERE SS.[{0}] = @signatureDefinitionId"
                , SignatureSession.ColumnNames.PredefinedSignatureLocationsSourceDefinitionId);
            sb.AppendFormat(@" AND SS.[{0}] = 0)"
                , SignatureSession.ColumnNames.Complete);
            sb.Append(@" THEN 1 ELSE 0");
            sb.Append(@" END");

            esParameters p = new esParameters();
            p.Add("signatureDefinitionId", signatureDefinitionId.ToString());
            int numUsingSigDef = (int)this.ExecuteScalar(esQueryType.Text, sb.ToString(), p);
            // Only 1 means that some pending session uses the definition.
            return numUsingSigDef == 1;
        }

        /// <summary>
        /// Distributes an email with a hyperlink to the SignatureSession to the associated email address.
        /// Logs the email to the log if email is successful.
        /// </summary>
        /// <param name="signatoryRecords">The SignatureSessionSignatory rows to include in the message.</param>
        /// <param name="emailAddress">The email address of the SignatureSession signer.</param>
        /// <param name="signatureSettings">The signature settings to use to decide what email message to send out.</param>
        /// <param name="signatureCommunication">The settings that decide the subject, body and server URL of the request.</param>
        /// <param name="originatingUser">The User that initiated the session.</param>
        /// <param name="ipAddress">The IP address of the User that initiated the session.</param>
        /// <param name="reasonForAccess">The reason specified by the initiator of the session.</param>
        public static void DistributeEmail(IEnumerable<SignatureSessionSignatory> signatoryRecords, string emailAddress, XmlKeyedSection.SignatureSettings signatureSettings, SignatureSession.SignatureCommunication signatureCommunication, User originatingUser, string ipAddress, string reasonForAccess)
        {
            // NOTE: this can be a lot of work and needs the context, otherwise it would be inherited by the current thread.
            using (new CultureScope(originatingUser.UserOptions.LanguageEnum))
            {
                // The message is built in the originator's language through the culture scope.
                string subject, bodyHtml, bodyText;
                // External recipients get the public signing link (isInternalUser false), and the
                // address itself serves as the salutation.
                ConstructMessage(signatureSettings, signatureCommunication.ServerUrl, signatoryRecords, emailAddress, out subject, out bodyHtml, out bodyText, false, signatureCommunication);
                try
                {
                    Chilkat.Email email = Messaging.CreateEmail(emailAddress, Guid.Empty, null, subject, bodyHtml, bodyText);
                    // Sending is asynchronous, so the log entries below are written right after
                    // the email is queued.
                    Messaging.SendEmailAsync(email);

                    // One audit entry per signatory row; each entry loads the session's document
                    // to record its path.
                    foreach (SignatureSessionSignatory signatureSessionSignatory in signatoryRecords)
                    {
                        Document sigSessionDoc = new Document();
                        sigSessionDoc.LoadByPrimaryKey(signatureSessionSignatory.UpToSignatureSessionBySignatureSessionId.DocumentId.Value);
                        LogSignatureEmailDistribution(sigSessionDoc, signatureSessionSignatory.Email, subject, bodyText, originatingUser, ipAddress, reasonForAccess);
                    }
                }
                catch (Exception ex)
                {
                    // Errors while sending or logging are logged and swallowed, so a failed
                    // request email does not stop the caller.
                    LogHelper.Log(ex);
                }
            }
        }

        /// <summary>
        /// Distributes a message to a User's Inbox for a specified request.
        /// </summary>
        /// <param name="signatoryRecords">The SignatureSessionSignatory rows to include in the message.</param>
        /// <param name="destinationcUserId">The unique identifier of the user who will be the destination of the message.</param>
        /// <param name="signatureSettings">The signature settings to use to decide what email message to send out.</param>
        /// <param name="signatureCommunication">The settings that decide the subject, body and server URL of the request.</param>
        /// <param name="originatingUser">The User that initiated the session.</param>
        public static void DistributeInternalMessage(IEnumerable<SignatureSessionSignatory> signatoryRecords, Guid destinationcUserId, XmlKeyedSection.SignatureSettings signatureSettings, SignatureSession.SignatureCommunication signatureCommunication, User originatingUser)
        {
            // Forwards with no afterCommit list, so any email copy is sent at once.
            DistributeInternalMessage(signatoryRecords, destinationcUserId, signatureSettings, signatureCommunication, originatingUser, null);
        }

        /// <summary>
        /// When afterCommit is given, the optional email copy is added to it instead of being sent,
        /// so a caller inside a transaction can send it only after commit.
        /// </summary>
        public static void DistributeInternalMessage(
            IEnumerable<SignatureSessionSignatory> signatoryRecords,
            Guid destinationcUserId,
            XmlKeyedSection.SignatureSettings signatureSettings,
            SignatureSession.SignatureCommunication signatureCommunication,
            User originatingUser,
            ICollection<Action> afterCommit)
        {
            User destinationcUser = new User();
            // An unknown destination user gets nothing, and no error is raised.
            if (!destinationcUser.LoadByPrimaryKey(destinationcUserId))
                return;

            // NOTE: this can be a lot of work and needs the context, otherwise it would be inherited by the current thread.
            using (new CultureScope(originatingUser.UserOptions.LanguageEnum))
            {
                string subject = string.Empty;
                string bodyHtml = string.Empty;
                string bodyText = string.Empty;
                // Internal links point to the signature queue, and the salutation is the user's
                // signature text.
                ConstructMessage(signatureSettings, signatureCommunication.ServerUrl, signatoryRecords, destinationcUser.GetSignatureTextForUser(), out subject, out bodyHtml, out bodyText, true, signatureCommunication);

                UserMessage message = new UserMessage();
                message.AddNew();
                message.UserId = destinationcUser.Id.Value;
                message.Subject = subject;
                message.FromName = "Content Central";
                message.BodyHtml = bodyHtml;
                // The inbox message is saved at once, while the email copy may be deferred.
                message.Save();

                if (destinationcUser.UserOptions.SendCopyToEmail.HasValue &&
                    destinationcUser.UserOptions.SendCopyToEmail == true)
                {
                    Action sendNotification = () =>
                    {
                        try
                        {
                            // The culture scope is set again inside the action, because a deferred
                            // run happens after the outer scope has ended.
                            using (new CultureScope(originatingUser.UserOptions.LanguageEnum))
                            {
                                Chilkat.Email email = Messaging.CreateEmail(
                                    destinationcUser.Id.Value,
                                    Guid.Empty,
                                    null,
                                    message.Subject,
                                    bodyHtml,
                                    bodyText);
                                Messaging.SendEmailAsync(email);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Without afterCommit the original exception is logged. With it, a
                            // fixed warning saying that the internal request was saved is logged
                            // instead, and a failure of that logging is swallowed.
                            if (afterCommit == null)
                                LogHelper.Log(ex);
                            else
                            {
                                try
                                {
                                    LogHelper.Log(
                                        new InvalidOperationException(
                                            "The optional signing-request email copy could not be queued. The internal request was saved."),
                                        System.Diagnostics.TraceEventType.Warning,
                                        "Workflow");
                                }
                                catch
                                {
                                }
                            }
                        }
                    };

                    if (afterCommit == null)
                        sendNotification();
                    else
                        afterCommit.Add(sendNotification);
                }
            }
        }

        /// <summary>
        /// Composes an HTML-enabled string message.
        /// </summary>
        /// <param name="signatureSettings">The desired settings to use in deciding which email template to follow.</param>
        /// <param name="actualServerUrl">The URL of the server to use in the links.</param>
        /// <param name="signatoryRecords">The SignatureSessionSignatory rows to include in the message.</param>
        /// <param name="salutation">A salutation to smooth out or add formality to the message, or leave it alone.</param>
        /// <param name="subject">The email subject to use for the email.</param>
        /// <param name="bodyHtml">The body of the HTML email in HTML format.</param>
        /// <param name="bodyText">The body of the email in plain text format.</param>
        /// <param name="isInternalUser">Whether or not the recipient is an internal user for which the links are to point to the queue instead of the public link.</param>
        /// <param name="signatureCommunication">The settings that decide the subject and body of the request.</param>
        private static void ConstructMessage(XmlKeyedSection.SignatureSettings signatureSettings, string actualServerUrl, IEnumerable<SignatureSessionSignatory> signatoryRecords,
            string salutation, out string subject, out string bodyHtml, out string bodyText, bool isInternalUser, SignatureSession.SignatureCommunication signatureCommunication)
        {
            // Collects one HTML block per signatory: the encoded file name, a break, the link
            // anchor and another break.
            string signaturesLinksText = "";
            Dictionary<Guid, Document> documentsForSignatureSignatories = new Dictionary<Guid, Document>();

            foreach (SignatureSessionSignatory signatory in signatoryRecords)
            {
                string signatureSessionAnchorAndBreak = GetHtmlSignatureSessionSignatoryAnchorAndBreak(signatory.Id.Value, signatory.UpToSignatureSessionBySignatureSessionId.DocumentId.Value, isInternalUser, actualServerUrl);
                Document doc = signatory.UpToSignatureSessionBySignatureSessionId.UpToDocumentByDocumentId;
                DocumentVersion major = doc.CurrentVersionMajor;
                // LoadCurrentMajor refreshes the current major version, so the file name shown is
                // the latest one.
                major.LoadCurrentMajor(signatory.UpToSignatureSessionBySignatureSessionId.DocumentId.Value);
                signaturesLinksText += System.Net.WebUtility.HtmlEncode(major.DocumentVersionFile.BaseName) + "<br />" + signatureSessionAnchorAndBreak + "<br />";

                // The distinct documents are kept for template code expansion.
                if (!documentsForSignatureSignatories.ContainsKey(doc.Id.Value))
                {
                    documentsForSignatureSignatories.Add(doc.Id.Value, doc);
                }
            }

            MessageTemplate msgTemplateToUseForRequestEmail = null;
            if (signatureCommunication.MessageTemplateIdForRequestEmail != null)
            {
                msgTemplateToUseForRequestEmail = new MessageTemplate();
                msgTemplateToUseForRequestEmail.LoadByPrimaryKey(signatureCommunication.MessageTemplateIdForRequestEmail.Value);
            }

            subject = string.Empty;
            // Source order for the subject and the body is: template, then custom text that is not
            // blank, then system settings. A template governs both, while the custom subject and
            // the custom body are chosen independently of each other.
            if (signatureCommunication.MessageTemplateIdForRequestEmail != null) // customized template
            {
                object docOrDocsForReplace;
                // Template codes expand against one Document when exactly one document is
                // involved, and otherwise against an array of all of them; with no signatories the
                // array is empty.
                if (documentsForSignatureSignatories.Count != 1)
                {
                    docOrDocsForReplace = documentsForSignatureSignatories.Values.ToArray();
                }
                else
                {
                    docOrDocsForReplace = documentsForSignatureSignatories.First().Value;
                }
                // The Workflow shares GetStringWithCodesExpanded with Document & UserMessage, so this is the most suitable place to call it for simplicity at the moment.
                subject = MessageTemplate.GetStringWithCodesExpanded(msgTemplateToUseForRequestEmail.Subject.Trim(),
                    WorkflowRule.ObjectType.Document, docOrDocsForReplace,
                    new Dictionary<string, string>());
            }
            else if (!string.IsNullOrWhiteSpace(signatureCommunication.CustomizedSignatureRequestEmailSubject)) // customized
            {
                subject = signatureCommunication.CustomizedSignatureRequestEmailSubject;
            }
            else // system settings
            {
                subject = signatureSettings.OutgoingSignatureRequestEmailSubject;
            }

            string finalBodyText;
            if (signatureCommunication.MessageTemplateIdForRequestEmail != null) // customized template
            {
                object docOrDocsForReplace;
                if (documentsForSignatureSignatories.Count != 1)
                {
                    docOrDocsForReplace = documentsForSignatureSignatories.Values.ToArray();
                }
                else
                {
                    docOrDocsForReplace = documentsForSignatureSignatories.First().Value;
                }
                // The Workflow shares GetStringWithCodesExpanded with Document & UserMessage, so this is the most suitable place to call it for simplicity at the moment.
                finalBodyText = MessageTemplate.GetStringWithCodesExpanded(msgTemplateToUseForRequestEmail.Body.Trim(),
                    WorkflowRule.ObjectType.Document, docOrDocsForReplace,
                    new Dictionary<string, string>());
            }
            else if (!string.IsNullOrWhiteSpace(signatureCommunication.CustomizedSignatureRequestEmailBody)) // customized
            {
                finalBodyText = signatureCommunication.CustomizedSignatureRequestEmailBody;
            }
            else // system settings
            {
                finalBodyText = signatureSettings.OutgoingSignatureRequestEmailBody;
            }

            // We need to duplicate any braces for the subsequent .Format calls
            // so that they come out as single braces once the placeholders
            // '{0}' and '{1}' have been replaced.
            finalBodyText = finalBodyText
                .Replace("{", "{{")
                .Replace("}", "}}");

            // The plain text has a salutation line, the body, the links and the footer. A body
            // "Pay {fee}" becomes "Pay {{fee}}" after the escaping above and "Pay {fee}" again
            // after Format.
            bodyText = "{0}:\n\n" +
                finalBodyText + "\n\n{1}\n\n" +
                Properties.Resources.signatures_EmailBodyFooter;
            // signaturesLinksText is HTML, so the plain-text body carries the anchor markup as
            // well.
            bodyText = string.Format(bodyText, salutation, signaturesLinksText);

            // In the HTML version the escaped body goes through TextToHtml, the footer resource is
            // encoded as well, and the links are wrapped in strong.
            string bodyForHtml =
                "<p>{0}:</p>" +
                "<p>" + TextToHtml(finalBodyText) + "</p>" +
                "<p><strong>{1}</strong></p>" +
                "<p>" + TextToHtml(Properties.Resources.signatures_EmailBodyFooter) + "</p>";
            // The salutation is HTML-encoded here, but not in the plain-text body.
            bodyForHtml = string.Format(bodyForHtml, System.Net.WebUtility.HtmlEncode(salutation), signaturesLinksText);

            // Wraps the fragment in an XHTML page with a grey paragraph style.
            bodyHtml = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'><html xmlns='http://www.w3.org/1999/xhtml'><head>" +
                "\t<title>subject</title>" +
                "\t<style type='text/css'>" +
                "\t<!--" +
                "\t\tp {" +
                "\t\t\tcolor: #303030;" +
                "\t\t}" +
                "\t-->" +
                "\t</style>" +
                "</head>" +
                "<body>" + bodyForHtml + "</body></html>";
        }

        /// <summary>
        /// Gets an &lt;A&gt; tag with the HREF set to the URL by which the suited user can log in and
        /// get to the SignatureSession requested.
        /// </summary>
        /// <param name="signatureSessionSignatoryId">The unique identifier of the SignatureSessionSignatory row.</param>
        /// <param name="documentId">The unique identifier of the Document to which the SignatureSession refers.</param>
        /// <param name="isInternalUser">Whether or not the recipient is an internal user or an external user.</param>
        /// <param name="actualServerUrl">The URL of the server to use in the link.</param>
        /// <returns>The HTML fragment containing the hyperlink.</returns>
        private static string GetHtmlSignatureSessionSignatoryAnchorAndBreak(Guid signatureSessionSignatoryId, Guid documentId, bool isInternalUser, string actualServerUrl)
        {
            // The base URL comes from ServerHelper, using the server URL stored with the session.
            string ccSigSessionLink = ServerHelper.GetServerUrl(true, actualServerUrl);
            // Internal users link to the queue by document id, for example the base URL followed
            // by SignatureQueue/?id= and the id; external users link to the public Signatures page
            // with a query string built for their signatory row.
            if (isInternalUser)
                ccSigSessionLink += SignatureQueueUrlPath + "/" + "?id=" + documentId.ToString();
            else
                ccSigSessionLink += SignaturesUrlPath + "/" + KeyValueUtility.GetQueryStringForSignatureSessionSignatory(signatureSessionSignatoryId, false);

            // The same URL is used as the href and as the visible link text.
            string a = "<a href=\"" + ccSigSessionLink + "\">" + ccSigSessionLink + "</a><br />";
            return a;
        }

        private static string TextToHtml(string text)
        {
            // Encoding runs before line breaks become br tags, so the inserted tags are not
            // encoded themselves. CRLF is replaced first, so a Windows line ending yields one
            // break and not two.
            return System.Net.WebUtility.HtmlEncode(text).Replace("\r\n", "<br />").Replace("\n", "<br />");
        }

        private static void LogSignatureEmailDistribution(Document doc, string emailAddress, string emailSubject, string emailBody, User originatingUser, string ipAddress, string reasonForAccess)
        {
            // THE USER WHO INITIATED THE SIGNATURE SESSION.
            // THE USER IS ALSO THE PERSON WHO SENT THIS SIGNATURE
            // - not available because the caller made this request from
            // - an unauthenticated machine
            // so we have to craft what we do know and leave
            // the rest Blank.
            LogEntry entry = new LogEntry();
            entry.AddNew();

            // A null originator leaves the user id and the domain name empty.
            entry.UserId = originatingUser?.Id;
            entry.DomainUserName = originatingUser?.DomainUserName;
            entry.IPAddress = ipAddress;

            entry.Action = LogEntry.ActionType.Email.ToString();
            entry.DocumentPath = doc.CurrentVersionMajor.GetDocPath();
            entry.EmailRcpt = emailAddress;
            entry.EmailSubj = emailSubject;
            entry.EmailBody = emailBody;
            entry.ReasonForAccess = reasonForAccess;

            // Failures to save the entry are ignored, so audit logging does not interrupt
            // distribution.
            try
            {
                entry.Save();
            }
            catch (Exception)
            {
                // do nothing.
            }
        }

        /// <summary>
        /// Loads this session's notification rows on first read and registers the collection for
        /// post-save, so new rows get the session id once this entity is saved.
        /// </summary>
        [XmlIgnore]
        public SignatureSessionNotificationCollection SignatureSessionNotificationCollectionBySignatureSessionId
        {
            get
            {
                if (_SignatureSessionNotificationCollectionBySignatureSessionId == null)
                {
                    _SignatureSessionNotificationCollectionBySignatureSessionId = new SignatureSessionNotificationCollection();
                    _SignatureSessionNotificationCollectionBySignatureSessionId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("SignatureSessionNotificationCollectionBySignatureSessionId", _SignatureSessionNotificationCollectionBySignatureSessionId);

                    // An unsaved session without an Id gets an empty collection and no query runs.
                    if (this.Id.HasValue)
                    {
                        _SignatureSessionNotificationCollectionBySignatureSessionId.Query.Where(_SignatureSessionNotificationCollectionBySignatureSessionId.Query.SignatureSessionId == this.Id);
                        _SignatureSessionNotificationCollectionBySignatureSessionId.Query.Load();
                        // Records SignatureSessionId as the foreign key value of the collection.
                        _SignatureSessionNotificationCollectionBySignatureSessionId.fks.Add("SignatureSessionId", this.Id);
                    }
                }
                return _SignatureSessionNotificationCollectionBySignatureSessionId;
            }
            set
            {
                // Only null may be assigned; doing so drops the cache and its post-save
                // registration, so the next read loads the rows again.
                if (value != null)
                    throw new Exception("'value' Must be null");

                if (_SignatureSessionNotificationCollectionBySignatureSessionId != null)
                {
                    this.RemovePostSave("SignatureSessionNotificationCollectionBySignatureSessionId");
                    _SignatureSessionNotificationCollectionBySignatureSessionId = null;
                    this.OnPropertyChanged("SignatureSessionNotificationCollectionBySignatureSessionId");
                }
            }
        }

        /// <summary>
        /// Signatory rows of this session, loaded, registered and reset the same way as the
        /// notification collection.
        /// </summary>
        [XmlIgnore]
        public SignatureSessionSignatoryCollection SignatureSessionSignatoryCollectionBySignatureSessionId
        {
            get
            {
                if (_SignatureSessionSignatoryCollectionBySignatureSessionId == null)
                {
                    _SignatureSessionSignatoryCollectionBySignatureSessionId = new SignatureSessionSignatoryCollection();
                    _SignatureSessionSignatoryCollectionBySignatureSessionId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("SignatureSessionSignatoryCollectionBySignatureSessionId", _SignatureSessionSignatoryCollectionBySignatureSessionId);

                    if (this.Id.HasValue)
                    {
                        _SignatureSessionSignatoryCollectionBySignatureSessionId.Query.Where(_SignatureSessionSignatoryCollectionBySignatureSessionId.Query.SignatureSessionId == this.Id);
                        _SignatureSessionSignatoryCollectionBySignatureSessionId.Query.Load();
                        _SignatureSessionSignatoryCollectionBySignatureSessionId.fks.Add("SignatureSessionId", this.Id);
                    }
                }
                return _SignatureSessionSignatoryCollectionBySignatureSessionId;
            }
            set
            {
                if (value != null)
                    throw new Exception("'value' Must be null");

                if (_SignatureSessionSignatoryCollectionBySignatureSessionId != null)
                {
                    this.RemovePostSave("SignatureSessionSignatoryCollectionBySignatureSessionId");
                    _SignatureSessionSignatoryCollectionBySignatureSessionId = null;
                    this.OnPropertyChanged("SignatureSessionSignatoryCollectionBySignatureSessionId");
                }
            }
        }

        /// <summary>
        /// Parent document, loaded by DocumentId on first read and registered for pre-save so that
        /// its id is copied back before this row saves; null when DocumentId is null.
        /// </summary>
        [XmlIgnore]
        public Document UpToDocumentByDocumentId
        {
            get
            {
                if (this._UpToDocumentByDocumentId == null && DocumentId.HasValue)
                {
                    this._UpToDocumentByDocumentId = new Document();
                    this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                    this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
                    this._UpToDocumentByDocumentId.Query.Load();
                }
                return this._UpToDocumentByDocumentId;
            }
            set
            {
                // Keeps DocumentId and the cached object in step, and null clears both; the change
                // event fires only when a different object is assigned.
                this.RemovePreSave("UpToDocumentByDocumentId");

                bool changed = this._UpToDocumentByDocumentId != value;

                if (value == null)
                {
                    this.DocumentId = null;
                    this._UpToDocumentByDocumentId = null;
                }
                else
                {
                    this.DocumentId = value.Id;
                    this._UpToDocumentByDocumentId = value;
                    this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToDocumentByDocumentId");
                }
            }
        }

        /// <summary>
        /// Request-email template loaded lazily by RequestEmailMessageTemplateId, with the same
        /// pre-save and setter rules as the parent document.
        /// </summary>
        [XmlIgnore]
        public MessageTemplate UpToMessageTemplateByRequestEmailMessageTemplateId
        {
            get
            {
                if (this._UpToMessageTemplateByRequestEmailMessageTemplateId == null && RequestEmailMessageTemplateId.HasValue)
                {
                    this._UpToMessageTemplateByRequestEmailMessageTemplateId = new MessageTemplate();
                    this._UpToMessageTemplateByRequestEmailMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToMessageTemplateByRequestEmailMessageTemplateId", this._UpToMessageTemplateByRequestEmailMessageTemplateId);
                    this._UpToMessageTemplateByRequestEmailMessageTemplateId.Query.Where(this._UpToMessageTemplateByRequestEmailMessageTemplateId.Query.Id == this.RequestEmailMessageTemplateId);
                    this._UpToMessageTemplateByRequestEmailMessageTemplateId.Query.Load();
                }
                return this._UpToMessageTemplateByRequestEmailMessageTemplateId;
            }
            set
            {
                this.RemovePreSave("UpToMessageTemplateByRequestEmailMessageTemplateId");

                bool changed = this._UpToMessageTemplateByRequestEmailMessageTemplateId != value;

                if (value == null)
                {
                    this.RequestEmailMessageTemplateId = null;
                    this._UpToMessageTemplateByRequestEmailMessageTemplateId = null;
                }
                else
                {
                    this.RequestEmailMessageTemplateId = value.Id;
                    this._UpToMessageTemplateByRequestEmailMessageTemplateId = value;
                    this.SetPreSave("UpToMessageTemplateByRequestEmailMessageTemplateId", this._UpToMessageTemplateByRequestEmailMessageTemplateId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToMessageTemplateByRequestEmailMessageTemplateId");
                }
            }
        }

        /// <summary>
        /// Lists the two child collections as hierarchical properties, each with its collection
        /// type and a sample row entity.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

            props.Add(new esPropertyDescriptor(this, "SignatureSessionNotificationCollectionBySignatureSessionId", typeof(SignatureSessionNotificationCollection), new SignatureSessionNotification()));
            props.Add(new esPropertyDescriptor(this, "SignatureSessionSignatoryCollectionBySignatureSessionId", typeof(SignatureSessionSignatoryCollection), new SignatureSessionSignatory()));

            return props;
        }

        /// <summary>
        /// Before saving, copies ids from cached parent objects into the foreign keys; rows being
        /// deleted are skipped.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
            {
                this.DocumentId = this._UpToDocumentByDocumentId.Id;
            }
            if (!this.es.IsDeleted && this._UpToMessageTemplateByRequestEmailMessageTemplateId != null)
            {
                this.RequestEmailMessageTemplateId = this._UpToMessageTemplateByRequestEmailMessageTemplateId.Id;
            }
        }

        /// <summary>
        /// After saving, writes this session's Id into newly added child rows, so children created
        /// before the session had an id are linked too.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {
            if (this._SignatureSessionNotificationCollectionBySignatureSessionId != null)
            {
                foreach (SignatureSessionNotification obj in this._SignatureSessionNotificationCollectionBySignatureSessionId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.SignatureSessionId = this.Id;
                    }
                }
            }
            if (this._SignatureSessionSignatoryCollectionBySignatureSessionId != null)
            {
                foreach (SignatureSessionSignatory obj in this._SignatureSessionSignatoryCollectionBySignatureSessionId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.SignatureSessionId = this.Id;
                    }
                }
            }
        }

        /// <summary>
        /// Empty override: nothing is copied after a single-entity save.
        /// </summary>
        protected override void ApplyPostOneSaveKeys()
        {
        }

        protected override IMetadata Meta
        {
            get { return SignatureSessionMetadata.Meta(); }
        }

        /// <summary>
        /// Returns the same cached query as Query, creating and initialising it on first use.
        /// </summary>
        protected override esSignatureSessionQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new SignatureSessionQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [System.ComponentModel.Browsable(false)]
        public SignatureSessionQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new SignatureSessionQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query, so the next access starts without the Top, filters or ordering
        /// that LoadNewestByDocument leaves on it.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Makes the caller's query the cached one and loads through it; returns whether any row
        /// was found.
        /// </summary>
        public bool Load(SignatureSessionQuery query)
        {
            this.query = query;
            InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
