/*
 * Represents one approval process row. It sets defaults for new rows, normalizes the deadline
 * columns and cascades cleanup in Save, and builds or removes the message template, workflow
 * action, trigger and rule sets behind deadlines and auto-start. It also deep-copies a process
 * onto another doc type and picks the packet document that receives an approval signature.
 * Removers clear this row's Deadline* or AutoStart* ids and save before deleting the records;
 * builders reuse existing action, trigger and template ids, always recreate the rule, and save
 * this row last. CreateNewFromExisting threads one old-to-new id map through every copy step.
 * Related records load lazily on first read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Marked Serializable so whole instances can be serialized, while each relation property below
	/// carries XmlIgnore and is left out of XML serialization.
	/// </summary>
	[Serializable]
	public class ApprovalProcess : esApprovalProcess
	{
        /// <summary>
        /// Priority runs from PriorityMin to PriorityMax. AddNew starts every new process at
        /// PriorityDefault, and CreateNewFromExisting copies the source's Priority as it is.
        /// </summary>
        public const int PriorityMin = 1;
        public const int PriorityMax = 10;
        public const int PriorityDefault = 5;
        /// <summary>
        /// Save writes this into DeadlineMultiplier whenever ProcessDeadlineEnabled is false, so a
        /// process without a process-level deadline carries a far-off multiplier rather than a
        /// stale one.
        /// </summary>
        public static int MaxMultiplier = 999;
        /// <summary>
        /// Save writes this into DeadlineIntervalInMinutes whenever ProcessDeadlineEnabled is
        /// false, together with MaxMultiplier and an emptied DeadlineInterval.
        /// </summary>
        public static int MaxIntervalInMinutes = 999999;

        #region Nested Enumerations
        /// <summary>
        /// Parsed by name from the ApprovalRequirement string column in ApprovalRequirementEnum, so
        /// renaming a member breaks rows that store the old name. Only the first four members carry
        /// an EnumLocalization resource key.
        /// </summary>
        public enum ApprovalRequirementType
        {
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_Single")]
            Single,
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_Majority")]
            Majority,
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_Number")]
            Number,
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_All")]
            All,
            None,
            AtLeastOne,
            Percent
        }
        /// <summary>
        /// Parsed by name from the RejectionRequirement column in RejectionRequirementEnum. It has
        /// the same members as ApprovalRequirementType plus Absolute, and only the first four carry
        /// a localization key.
        /// </summary>
        public enum RejectionRequirementType
        {
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_Single")]
            Single,
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_Majority")]
            Majority,
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_Number")]
            Number,
            [EnumLocalization("SR_ApprovalProcess_ApprovalRequirementType_All")]
            All,
            None,
            AtLeastOne,
            Percent,
            Absolute
        }
        /// <summary>
        /// Parsed from DeadlineType by DeadlineTypeAsEnum. ProcessDeadlineEnabled accepts Process
        /// or ProcessAndMembers, and MemberDeadlinesEnabled accepts Members or ProcessAndMembers,
        /// so ProcessAndMembers turns on both.
        /// </summary>
        public enum DeadlineTypeEnum
        {
            Process,
            ProcessAndMembers,
            Members

        }
        /// <summary>
        /// Parsed from DeadlineMessageType by DeadlineMessageTypeAsEnum. ProcessMessagingEnabled
        /// reacts only to MemberAndDocTypeAdmins and MemberAndAllAdmins, while
        /// MemberMessagingEnabled accepts any parsed value except None.
        /// </summary>
        public enum DeadlineMessageTypeEnum
        {
            None,
            MemberOnly,
            MemberAndAPAdmins,
            MemberAndDocTypeAdmins,
            MemberAndSystemAdmins,
            MemberAndAllAdmins
        }
        #endregion

        #region Lazy Loading
        /// <summary>
        /// Each of these fields caches a child collection that is filtered by this process's Id. It
        /// stays null until its property is first read, and assigning null through the property
        /// drops it so the next read queries again.
        /// </summary>
        private ApprovalProcessGroupMemberCollection _ApprovalProcessGroupMemberCollectionByApprovalProcessId;
        private ApprovalProcessMemberCollection _ApprovalProcessMemberCollectionByApprovalProcessId;
        private ApprovalProcessStatusCollection _ApprovalProcessStatusCollectionByApprovalProcessId;
        private ApprovalProcessStepCollection _ApprovalProcessStepCollectionByApprovalProcessId;
        private ApprovalProcessStepHistoryCollection _ApprovalProcessStepHistoryCollectionByApprovalProcessId;
        private ReportFilterApprovalProcessCollection _ReportFilterApprovalProcessCollectionByApprovalProcessId;
        private SystemFieldCollection _SystemFieldCollectionByApprovalProcessId;
        private WorkflowActionCollection _WorkflowActionCollectionByApprovalProcessId;
        private WorkflowTriggerCollection _WorkflowTriggerCollectionByApprovalProcessId;
        #endregion

        /// <summary>
        /// Loads this process by Id while taking SQL Server UPDLOCK and HOLDLOCK hints. The row
        /// lock is kept until the surrounding transaction ends, so concurrent signature updates on
        /// the same process run one after another. Outside a transaction the lock ends with the
        /// statement. Returns false when no row matches.
        /// </summary>
        internal bool LoadForApprovalSignatureUpdate(Guid processId)
        {
            var parms = new esParameters();
            parms.Add("id", processId);
            // The table name comes from es.Source and is bracketed into the text, while the
            // process id travels as the @id parameter.
            return Load(esQueryType.Text,
                "SELECT * FROM [" + es.Source + "] WITH (UPDLOCK,HOLDLOCK) WHERE [Id]=@id",
                parms);
        }

		/// <summary>
		/// True only when a packet template, a signature doc type and the process's own doc type
		/// are all set and the signature doc type differs. For example, DocTypeId A with
		/// ApprovalSignatureDocTypeId B gives true, so the signature goes to another document in
		/// the packet. If both are A, the result is false.
		/// </summary>
		public bool SignsDifferentPacketDocument
		{
			get
			{
				return ApprovalSignaturePacketTemplateId.HasValue &&
					ApprovalSignatureDocTypeId.HasValue &&
					DocTypeId.HasValue &&
					ApprovalSignatureDocTypeId.Value != DocTypeId.Value;
			}
		}

		/// <summary>
		/// Public entry point with nothing pinned and no step packet, so the packet is found only
		/// from the approved document's key field value.
		/// </summary>
		public Document ResolveSignatureTargetDocument(Document approvedDocument)
		{
			return ResolveSignatureTargetDocument(approvedDocument, null, null, null);
		}

		/// <summary>
		/// Returns the document that should carry the approval signature. It returns the approved
		/// document itself when signing stays on that document; otherwise it checks the packet
		/// template, reads the packet key from the approved document, optionally confirms the
		/// step's packet still holds that document, and loads the receiving-type documents in the
		/// packet. Every configuration or lookup problem ends in an
		/// ApprovalSignatureOperationException with a code, not a null result.
		/// </summary>
		internal Document ResolveSignatureTargetDocument(Document approvedDocument,
			Guid? pinnedDocumentId, Guid? stepPacketTemplateId, string stepPacketKey)
		{
			if (approvedDocument == null)
				throw new ArgumentNullException("approvedDocument");

			// With no cross-document signing configured and nothing pinned, the approved document
			// is its own signature target.
			if (!SignsDifferentPacketDocument
				&& !pinnedDocumentId.HasValue)
			{
				return approvedDocument;
			}

			// A pinned target exists but the process no longer signs a different document, so the
			// stored target cannot be honored. The code throws instead of silently signing the
			// approved document.
			if (!SignsDifferentPacketDocument)
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_CONFIGURATION",
					"This approval's receiving document is pinned, but its " +
					"signing configuration has changed. Ask an administrator to " +
					"review the process.");
			}

			var packetTemplate = new PacketTemplate();
			// The template must load, have Enabled exactly true (null fails), define a key field,
			// and list both the approved document's type and the receiving type. Any single
			// failure gives the same configuration error.
			if (!packetTemplate.LoadByPrimaryKey(
					ApprovalSignaturePacketTemplateId.Value) ||
				packetTemplate.Enabled != true ||
				!packetTemplate.KeyDocTypeFieldId.HasValue ||
				!packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId
					.Any(x => x.DocTypeId == approvedDocument.DocTypeId) ||
				!packetTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId
					.Any(x => x.DocTypeId == ApprovalSignatureDocTypeId))
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_CONFIGURATION",
					"The packet template configured for approval signing is " +
					"missing, disabled, or no longer contains both document types.");
			}

			var sourceDocType = new DocType();
			// The receiving doc type is loaded so its Id can filter the packet's documents below.
			if (!sourceDocType.LoadByPrimaryKey(ApprovalSignatureDocTypeId.Value))
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_CONFIGURATION",
					"The receiving document type configured for approval signing " +
					"no longer exists.");
			}

			var keyField = new DocTypeField();
			string packetKey = null;
			// The template's key field is mapped onto the approved document's own doc type before
			// its value is read. With no DocTypeId, or no mapped field, packetKey stays null and
			// the check below throws.
			if (approvedDocument.DocTypeId.HasValue &&
				keyField.LoadByGlobalField(approvedDocument.DocTypeId.Value,
					packetTemplate.KeyDocTypeFieldId.Value))
			{
				packetKey = approvedDocument.GetFieldData(keyField.Id.Value);
			}

			// Null, empty and whitespace-only keys all count as missing, because a blank key
			// cannot identify a packet.
			if (string.IsNullOrWhiteSpace(packetKey))
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_TARGET_MISSING",
					"The approved document has no value in the packet key field " +
					"needed to find its receiving document.");
			}

			// A packet is identified by the template id together with the key value read from the
			// approved document.
			var packet = new Packet(packetTemplate.Id.Value, packetKey);
			// When the step recorded its own packet, that packet must use the same template and
			// must still contain the approved document, looked up with the step's stored key
			// rather than the freshly read one. For example, step template T2 against configured T
			// throws at once, and matching T with key K1 throws if the document is no longer found
			// in packet (T, K1).
			if (stepPacketTemplateId.HasValue &&
				(stepPacketTemplateId != packetTemplate.Id ||
				 !PacketContainsDocument(
					new Packet(stepPacketTemplateId.Value, stepPacketKey),
					approvedDocument)))
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_CONFLICT",
					"The document no longer belongs to the packet assigned to " +
					"this approval. Refresh and ask an administrator to review it.");
			}
			var documents = new DocumentCollection();
			// Loads documents of the receiving type in the packet; the pinned id is passed along
			// as well, and the selection below decides among the results.
			documents.LoadApprovalSignaturePacketDocuments(
				packet,
				sourceDocType.Id.Value,
				pinnedDocumentId);

			return SelectSignatureTargetDocument(documents, pinnedDocumentId);
		}

		/// <summary>
		/// Reports whether the document is in the packet by loading the packet's documents of the
		/// document's own type, passing the document's id, and checking that this id is among the
		/// results. A document without a DocTypeId, or a load that returns false, gives false.
		/// </summary>
		private static bool PacketContainsDocument(Packet packet, Document document)
		{
			if (!document.DocTypeId.HasValue)
				return false;
			var documents = new DocumentCollection();
			return documents.LoadApprovalSignaturePacketDocuments(
					packet, document.DocTypeId.Value, document.Id) &&
				documents.Any(x => x.Id == document.Id);
		}

		/// <summary>
		/// Picks exactly one target from already-loaded candidates and works only on its inputs, so
		/// it can be called on any list. A pinned id must be present; without a pin, the list must
		/// hold exactly one distinct document.
		/// </summary>
		public static Document SelectSignatureTargetDocument(
			IEnumerable<Document> documents, Guid? pinnedDocumentId)
		{
			// A null sequence counts as empty. Null entries and entries without an Id are dropped,
			// and duplicates by Id keep their first occurrence. For example, [d1, d1, null, d2]
			// becomes [d1, d2].
			var candidates = (documents ?? Enumerable.Empty<Document>())
				.Where(x => x != null && x.Id.HasValue)
				.GroupBy(x => x.Id.Value)
				.Select(x => x.First())
				.ToList();

			// A pinned target is never replaced: if it is missing from the candidates the call
			// throws a conflict even when other documents of the receiving type exist. Because
			// duplicates were removed above, SingleOrDefault can match at most one entry.
			if (pinnedDocumentId.HasValue)
			{
				var pinned = candidates.SingleOrDefault(
					x => x.Id == pinnedDocumentId);
				if (pinned == null)
				{
					throw new ApprovalSignatureOperationException(
						"APPROVAL_SIGNATURE_CONFLICT",
						"The receiving document previously selected for this " +
						"approval is no longer in its packet. No replacement " +
						"was selected.");
				}
				return pinned;
			}

			// Without a pin, zero candidates throws TARGET_MISSING and two or more throws
			// TARGET_AMBIGUOUS, so only a packet with exactly one receiving document succeeds. For
			// example, [d1, d2] throws and [d1] returns d1.
			if (candidates.Count == 0)
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_TARGET_MISSING",
					"This packet does not contain a receiving document for the " +
					"required approval signature.");
			}
			if (candidates.Count > 1)
			{
				throw new ApprovalSignatureOperationException(
					"APPROVAL_SIGNATURE_TARGET_AMBIGUOUS",
					"This packet contains more than one document of the receiving " +
					"type. Keep one intended receiving document in this packet " +
					"before approving.");
			}

			return candidates[0];
		}

        /// <summary>
        /// Adds an exact-match filter on both DocTypeId and Name to this entity's Query and loads
        /// it; the result tells whether any row was found.
        /// </summary>
        public bool LoadByDocTypeAndName(Guid docTypeId, string approvalProcessName)
        {
            Query.Where(Query.And(
                Query.DocTypeId.Equal(docTypeId),
                Query.Name.Equal(approvalProcessName)));

            return Query.Load();
        }

        /// <summary>
        /// Starts a new process disabled, with an empty name, priority 5, start position 1,
        /// deadlines, arrival messaging, auto-start, removal on other assignment and custom reject
        /// positions switched off, and first rejection allowed. CreateNewFromExisting relies on
        /// these values for any nullable source field it skips.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            this.Enabled = false;
            this.Name = "";
            this.Priority = PriorityDefault;
            this.StartPosition = 1;
            this.EnableDeadlines = false;
			this.AllowFirstRejection = true;
			this.EnableArrivalMessaging = false;
            this.EnableAutoStart = false;
            this.RemoveOnOtherAssignment = false;
            this.AllowCustomRejectToPositions = false;
        }

        /// <summary>
        /// Both branches end in the single base.Save below. A delete first removes the workflow and
        /// message records tied to the members and to this process, and an insert or update first
        /// brings the deadline columns in line with ProcessDeadlineEnabled.
        /// </summary>
        public override void Save()
        {
            if (this.es.RowState == System.Data.DataRowState.Deleted)
            {
                // Undoes the pending delete so the cleanup calls below can change and save this
                // row; those inner Save calls take the non-delete branch because the row is no
                // longer marked deleted.
                this.RejectChanges();

                // Each member is reloaded by key into a fresh object before its deadline and
                // arrival records and its own workflow triggers and actions are removed. Empty
                // user and group collections are passed along with them.
                foreach (ApprovalProcessMember apm in this.ApprovalProcessMemberCollectionByApprovalProcessId)
                {
                    ApprovalProcessMember member = new ApprovalProcessMember();
                    member.LoadByPrimaryKey(apm.Id.Value);
                    member.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                    member.RemoveMessageTemplateAndWorkflowRecordsForArrivals();
                    WorkflowRule.RemoveAssociatedRecords
                    (
                          member.WorkflowTriggerCollectionByApprovalProcessMemberId
                        , member.WorkflowActionCollectionByApprovalProcessMemberId
                        , new WorkflowTriggerUserCollection()
                        , new WorkflowTriggerGroupCollection()
                        , new WorkflowActionUserCollection()
                        , new WorkflowActionGroupCollection()
                    );
                }

                // The process-level deadline and auto-start records go next. Both removers clear
                // their ids on this row and save it before deleting the records those ids pointed
                // to.
                this.RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                this.RemoveWorkflowRecordsForAutoStart();
                WorkflowRule.RemoveAssociatedRecords
                (
                      this.WorkflowTriggerCollectionByApprovalProcessId
                    , this.WorkflowActionCollectionByApprovalProcessId
                    , new WorkflowTriggerUserCollection()
                    , new WorkflowTriggerGroupCollection()
                    , new WorkflowActionUserCollection()
                    , new WorkflowActionGroupCollection()
                );

                // Marks the row deleted again, so the base.Save at the end of the method removes
                // it.
                this.MarkAsDeleted();
            }
            else
            {
                // When ProcessDeadlineEnabled is false, for example with EnableDeadlines false or
                // DeadlineType Members, the multiplier becomes 999, the interval text is emptied
                // and the minutes become 999999, whatever the user entered.
                if (!this.ProcessDeadlineEnabled)
                {
                    this.DeadlineMultiplier = ApprovalProcess.MaxMultiplier;
                    this.DeadlineInterval   = "";
                    this.DeadlineIntervalInMinutes = ApprovalProcess.MaxIntervalInMinutes;
                }
                else if (this.DeadlineIntervalAsEnum.HasValue)
                {
                    // Only an interval that parses is converted, by looking up the minutes for
                    // that interval unit. An unparseable or null interval leaves
                    // DeadlineIntervalInMinutes as it was, and DeadlineMultiplier stays in its own
                    // column.
                    this.DeadlineIntervalInMinutes = WorkflowRule.AgeIntervalTypeInMinutes[this.DeadlineIntervalAsEnum.Value];
                }
            }

            base.Save();
        }

        /// <summary>
        /// Does nothing unless DeadlineMessageTemplateId is set, even when the action, trigger or
        /// rule id is set. Otherwise it copies all four ids, clears them on this row and saves it,
        /// then deletes the rule, trigger, action and message template in that order. Each delete
        /// is skipped when its id was null or its row is already gone.
        /// </summary>
        public void RemoveMessageTemplateAndWorkflowRecordsForDeadlines()
        {
            if (this.DeadlineMessageTemplateId != null)
            {
                Guid? mtID = this.DeadlineMessageTemplateId;
                this.DeadlineMessageTemplateId = null;
                Guid? waID = this.DeadlineWorkflowActionId;
                this.DeadlineWorkflowActionId = null;
                Guid? wtID = this.DeadlineWorkflowTriggerId;
                this.DeadlineWorkflowTriggerId = null;
                Guid? wrID = this.DeadlineWorkflowRuleId;
                this.DeadlineWorkflowRuleId = null;
                // Saving the cleared ids first means this row no longer points at the records when
                // they are deleted.
                this.Save();

                WorkflowRule wr = new WorkflowRule();
                if (wrID.HasValue && wr.LoadByPrimaryKey(wrID.Value))
                {
                    wr.MarkAsDeleted();
                    wr.Save();
                }

                WorkflowTrigger wt = new WorkflowTrigger();
                if (wtID.HasValue && wt.LoadByPrimaryKey(wtID.Value))
                {
                    wt.MarkAsDeleted();
                    wt.Save();
                }

                WorkflowAction wa = new WorkflowAction();
                if (waID.HasValue && wa.LoadByPrimaryKey(waID.Value))
                {
                    wa.MarkAsDeleted();
                    wa.Save();
                }

                MessageTemplate mt = new MessageTemplate();
                if (mtID.HasValue && mt.LoadByPrimaryKey(mtID.Value))
                {
                    mt.MarkAsDeleted();
                    mt.Save();
                }
            }
        }

        /// <summary>
        /// Builds or updates the deadline message chain for this process and stores every record id
        /// on the row: message template, then workflow action, then workflow trigger, then a new
        /// workflow rule linking them. Action, trigger and non-custom template are edited in place
        /// when their ids exist; the rule is always replaced. DocTypeId must be set, because
        /// several steps read DocTypeId.Value.
        /// </summary>
        public void HandleMessageTemplateAndWorkflowRecordsForDeadlines
        (
              int deadlineMultiplier
            , WorkflowRule.AgeIntervalType deadlineInterval
            , int scheduleResetMultiplier
            , WorkflowRule.AgeIntervalType scheduleResetInterval
            , MessageTemplate.MessageType messageType
            , string approvalQueueUrlForDocId
            , bool sendToAPAdmins
            , bool sendToDocTypeAdmins
            , bool sendToSystemAdmins
            , bool sendToAllAdmins
            , bool usesCustomMessageTemplate
        )
        {
            //"Deadline" - to represent the functional aspect this is handling
            //all of the meta-data records created here share a common Name and description
            //hence the following two message strings ...            
            string approvalProcessDeadlineName = string.Format(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_APDeadline, this.Name);
            // Shared name and message text built from this process's Name, reused for the
            // template, the action and the rule.
            string approvalProcessDeadlineMessage = string.Format(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_DeadlineMessage, this.Name);

            //we're going to build five records

            //1. a WorkflowRule
            //2. a WorkflowTrigger
            //3. a WorkflowAction
            //4. a MessageTemplate
            //5. three updates to this ApprovalProcess record

            #region Prepare
            //the rule is always generated anew, so remove an existing rule - if there is one
            if (this.DeadlineWorkflowRuleId != null)
            {
                // The old rule id is cleared and this row saved before the rule is deleted, so no
                // saved row is left pointing at a deleted rule.
                Guid wrID = this.DeadlineWorkflowRuleId.Value;
                this.DeadlineWorkflowRuleId = null;
                this.Save();

                WorkflowRule rule = new WorkflowRule();
                if (rule.LoadByPrimaryKey(wrID))
                {
                    rule.MarkAsDeleted();
                    rule.Save();
                }
            }

            MessageTemplate mt = new MessageTemplate();
            // Tracks whether an existing template is being edited; only a newly created template's
            // id is written back to this row.
            bool isMTEdit = false;

            #region Custom Message Template
            // The custom path needs both the flag and a CustomDeadlineMessageTemplateId. With the
            // flag set but no custom id, the else branch runs, yet
            // SetSystemValuesForApprovalProcess below is still skipped because that check looks
            // only at the flag.
            if (usesCustomMessageTemplate && CustomDeadlineMessageTemplateId.HasValue)
            {
                //if the object is using custom templates, remove existing non-custom message,
                //action and trigger records so the object can be configured to use the custom template
                if (this.DeadlineMessageTemplateId.HasValue)
                {
                    // Clears and deletes the existing template, action, trigger and rule. The
                    // action and trigger are then created fresh below, and isMTEdit stays false,
                    // so the copy's id is stored.
                    RemoveMessageTemplateAndWorkflowRecordsForDeadlines();
                }

                //copy the custom message to this document type - since the custom is an under
                //the covers record we just copy it - and even let the copy process re-use the name.
                MessageTemplate customMsg = new MessageTemplate();
                customMsg.LoadByPrimaryKey(CustomDeadlineMessageTemplateId.Value);

                // The caller's messageType is replaced by the custom template's stored Type, which
                // must be the exact name of a MessageType member or Enum.Parse throws.
                messageType = (MessageTemplate.MessageType)Enum.Parse(
                    typeof(MessageTemplate.MessageType), customMsg.Type);

                // A throwaway id map used only by this copy call; none of its entries are read
                // afterwards.
                Dictionary<Guid, Guid> objectMap =
                    new Dictionary<Guid, Guid>();
                // The custom template is copied into this process's doc type, and the copy is the
                // template the deadline chain then uses.
                mt = MessageTemplate.CreateNewFromExisting(
                    customMsg, DocTypeId.Value, ref objectMap, false);
            }
            else
            #endregion
            {
                if (this.DeadlineMessageTemplateId.HasValue)
                {
                    isMTEdit = true;
                    mt.LoadByPrimaryKey(this.DeadlineMessageTemplateId.Value);
                }
                else
                {
                    mt.AddNew();
                }
            }
            #endregion

            #region 1. Setup MessageTemplate
            // Recipient flags and the shared name and message are applied on every path, including
            // to a copied custom template.
            mt.SetCommonValuesForApprovalProcess(
                  approvalProcessDeadlineName
                , approvalProcessDeadlineMessage
                , sendToAPAdmins
                , sendToDocTypeAdmins
                , sendToSystemAdmins
                , sendToAllAdmins
            );

            // Only non-custom templates receive system content, so a copied custom template keeps
            // its own body and settings.
            if (!usesCustomMessageTemplate)
            {
                mt.SetSystemValuesForApprovalProcess(
                      messageType
                    , this.DocTypeId.Value
                    , this.Name
                    , approvalProcessDeadlineName
                    , approvalQueueUrlForDocId
                    , false
                    , false
                    , null
                    , null
                );
            }

            // Saved before the action is built, because the action and this row both need the
            // template's Id.
            mt.Save();

            if (!isMTEdit)
            {
                this.DeadlineMessageTemplateId = mt.Id.Value;
            }
            #endregion

            #region 2. Setup WorkflowAction
            WorkflowAction wa = new WorkflowAction();
            bool isWAEdit = false;
            if (this.DeadlineWorkflowActionId.HasValue)
            {
                isWAEdit = true;
                wa.LoadByPrimaryKey(this.DeadlineWorkflowActionId.Value);
            }
            else
            {
                wa.AddNew();
            }

            // The action is tied to this process and to the template saved above, with the type
            // chosen earlier.
            wa.SetValuesForApprovalProcessMessaging(
                  approvalProcessDeadlineName
                , approvalProcessDeadlineMessage
                , messageType
                , this
                , mt
                , false
            );
            // Saved here so its Id exists for this row and for linking it into the rule.
            wa.Save();

            if (!isWAEdit)
            {
                this.DeadlineWorkflowActionId = wa.Id.Value;
            }
            #endregion

            #region 3. Setup WorkflowTrigger
            WorkflowTrigger wt = new WorkflowTrigger();
            bool isWTEdit = false;
            if (this.DeadlineWorkflowTriggerId.HasValue)
            {
                isWTEdit = true;
                wt.LoadByPrimaryKey(this.DeadlineWorkflowTriggerId.Value);
            }
            else
            {
                wt.AddNew();
            }

            WorkflowTrigger.ApprovalProcessQuery.Age age =
                new WorkflowTrigger.ApprovalProcessQuery.Age(wt, true);
            string approvalProcessDeadlineName2 = string.Format(LocalizedResources.SR_ApprovalProcess_APDeadline2, this.Name);
            string approvalProcessDeadlineName3 = string.Format(LocalizedResources.SR_ApprovalProcess_DeadlineTrigger, this.Name);
            // The trigger holds both the deadline timing (multiplier and interval) and the
            // schedule reset timing, and is tied to this process.
            wt.SetValuesForApprovalProcessDeadlineMessage(
                  approvalProcessDeadlineName2
                , approvalProcessDeadlineName3
                , this
                , null
                , deadlineMultiplier
                , deadlineInterval
                , scheduleResetMultiplier
                , scheduleResetInterval
            );
            // Saved so the rule below can link to its Id.
            wt.Save();

            if (!isWTEdit)
            {
                this.DeadlineWorkflowTriggerId = wt.Id.Value;
            }
            #endregion

            #region 4. Setup WorkflowRule
            WorkflowRule wr = new WorkflowRule();
            // A new rule every time, because any earlier deadline rule was deleted at the start of
            // this method.
            wr.AddNew();
            wr.SetValuesForDocTypeAuto(
                  approvalProcessDeadlineName
                , approvalProcessDeadlineMessage
                , this.DocTypeId.Value
            );
            // The rule must be saved and hold an Id before trigger and action links can be created
            // for it.
            wr.Save();            

            // Links the one trigger and the one action built above into this rule.
            wr.AutoGenerateRuleComponentsForSingleTriggerSingleActionRules(wt, wa);

            this.DeadlineWorkflowRuleId = wr.Id.Value;
            #endregion

            #region 5. Setup ApprovalProcess
            // The ids assigned in steps 1 to 4 are persisted only by this save; until then they
            // exist on this object alone.
            this.Save();
            #endregion
        }

        /// <summary>
        /// Builds the auto-start chain: one action that assigns documents to this process, a
        /// capture trigger for new content and an arrival trigger for coding-queue commits, and a
        /// new rule that fires on either trigger. The action and both triggers are reused when
        /// their ids exist, and the rule is always replaced. DocTypeId must be set and its doc type
        /// must have a CatalogId.
        /// </summary>
        public void CreateWorkflowRecordsForAutoStart()
        {
            WorkflowRule wr = new WorkflowRule();
            if (this.AutoStartWorkflowRuleId.HasValue)
            {
                // The old rule id is cleared and this row saved before deleting the rule, the same
                // order used by the deadline builder.
                Guid wrID = this.AutoStartWorkflowRuleId.Value;
                this.AutoStartWorkflowRuleId = null;
                this.Save();

                if (wr.LoadByPrimaryKey(wrID))
                {
                    wr.MarkAsDeleted();
                    wr.Save();
                }
            }

            WorkflowAction wa = new WorkflowAction();
            bool isWAEdit = false;
            // The existing action is edited in place when there is one; otherwise a new one is
            // created and its id stored below.
            if (this.AutoStartWorkflowActionId.HasValue)
            {
                isWAEdit = true;
                wa.LoadByPrimaryKey(this.AutoStartWorkflowActionId.Value);
            }
            else
            {
                wa.AddNew();
            }

            string apDeadlineName = string.Format(Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_APStart, this.Name);
            string hard_coded_description = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_AutoAssignToAP;

            // The action is set up to start this process, named after it with the shared
            // description.
            wa.SetValuesForApprovalProcessAutoStart(
                  apDeadlineName
                , hard_coded_description
                , this
            );
            wa.Save();

            if (!isWAEdit)
            {
                this.AutoStartWorkflowActionId = wa.Id.Value;
            }

            WorkflowTrigger wt1 = new WorkflowTrigger();
            WorkflowTrigger wt2 = new WorkflowTrigger();
            bool isWTEdit = false;
            // Only the capture trigger id decides between editing and creating. Both trigger ids
            // are set together below and cleared together in RemoveWorkflowRecordsForAutoStart, so
            // the arrival id is expected to be present too; its .Value throws if it is not.
            if (this.AutoStartCaptureWorkflowTriggerId.HasValue)
            {
                isWTEdit = true;
                wt1.LoadByPrimaryKey(this.AutoStartCaptureWorkflowTriggerId.Value);
                wt2.LoadByPrimaryKey(this.AutoStartArrivalWorkflowTriggerId.Value);
            }
            else
            {
                wt1.AddNew();
                wt2.AddNew();
            }

            WorkflowTrigger.ContentCapture.DocType cc =
                new WorkflowTrigger.ContentCapture.DocType(wt1, true);

            string strName = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_NewContent;
            string strDescription = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_TriggerNewContent;
            // Ties the capture trigger to this doc type's catalog and doc type;
            // UpToDocTypeByDocTypeId loads that doc type on first use.
            wt1.SetValuesForContentCaptureAutoStart(
                  strName
                , strDescription
                , this.UpToDocTypeByDocTypeId.CatalogId.Value
                , this.DocTypeId.Value
            );
            wt1.Save();

            WorkflowTrigger.CodingQueueCommit.DocType cq =
                new WorkflowTrigger.CodingQueueCommit.DocType(wt2, true);

            strName = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_ArrivalFromCQ;
            strDescription = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ApprovalProcess_TriggerArrivalFromCQ;
            // The arrival trigger gets the same catalog and doc type but its own name and
            // description.
            wt2.SetValuesForContentCaptureAutoStart(
                  strName
                , strDescription
                , this.UpToDocTypeByDocTypeId.CatalogId.Value
                , this.DocTypeId.Value);
            wt2.Save();

            // Both trigger ids are written only when both triggers were newly created.
            if (!isWTEdit)
            {
                this.AutoStartCaptureWorkflowTriggerId = wt1.Id.Value;
                this.AutoStartArrivalWorkflowTriggerId = wt2.Id.Value;
            }

            wr = new WorkflowRule();
            wr.AddNew();
            wr.SetValuesForDocTypeAuto(
                  apDeadlineName
                , hard_coded_description
                , this.DocTypeId.Value
            );
            // OR makes the rule fire when either trigger fires, so a document starts the process
            // whether it is newly captured or arrives from the coding queue.
            wr.TriggerBoolean = WorkflowRule.BooleanType.OR.ToString();
            // The rule must have an Id before the link rows below can reference it.
            wr.Save();

            WorkflowRuleTrigger wrt1 = new WorkflowRuleTrigger();
            wrt1.WorkflowRuleId = wr.Id.Value;
            wrt1.WorkflowTriggerId = wt1.Id.Value;
            wrt1.Save();

            WorkflowRuleTrigger wrt2 = new WorkflowRuleTrigger();
            wrt2.WorkflowRuleId = wr.Id.Value;
            wrt2.WorkflowTriggerId = wt2.Id.Value;
            wrt2.Save();

            // The capture trigger's link becomes the rule's primary trigger, and the rule is saved
            // again to store it.
            wr.PrimaryWorkflowRuleTriggerId = wrt1.Id.Value;
            wr.Save();

            WorkflowRuleAction wra = new WorkflowRuleAction();
            wra.WorkflowRuleId = wr.Id.Value;
            wra.WorkflowActionId = wa.Id.Value;
            // Links the single auto-start action to the rule.
            wra.Save();

            this.AutoStartWorkflowRuleId = wr.Id.Value;

            // Persists the action, trigger and rule ids assigned above on this row.
            this.Save();
        }

        /// <summary>
        /// Does nothing unless AutoStartWorkflowActionId is set. Otherwise it copies and clears all
        /// four auto-start ids and saves this row, then deletes the rule, the capture trigger, the
        /// arrival trigger and the action, skipping any whose id was null or whose row is gone.
        /// </summary>
        public void RemoveWorkflowRecordsForAutoStart()
        {
            if (this.AutoStartWorkflowActionId != null)
            {
                Guid? waID = this.AutoStartWorkflowActionId;
                this.AutoStartWorkflowActionId = null;
                Guid? wt1ID = this.AutoStartCaptureWorkflowTriggerId;
                this.AutoStartCaptureWorkflowTriggerId = null;
                Guid? wt2ID = this.AutoStartArrivalWorkflowTriggerId;
                this.AutoStartArrivalWorkflowTriggerId = null;
                Guid? wrID = this.AutoStartWorkflowRuleId;
                this.AutoStartWorkflowRuleId = null;
                this.Save();

                WorkflowRule wr = new WorkflowRule();
                if (wrID.HasValue && wr.LoadByPrimaryKey(wrID.Value))
                {
                    wr.MarkAsDeleted();
                    wr.Save();
                }

                WorkflowTrigger wt1 = new WorkflowTrigger();
                if (wt1ID.HasValue && wt1.LoadByPrimaryKey(wt1ID.Value))
                {
                    wt1.MarkAsDeleted();
                    wt1.Save();
                }

                WorkflowTrigger wt2 = new WorkflowTrigger();
                if (wt2ID.HasValue && wt2.LoadByPrimaryKey(wt2ID.Value))
                {
                    wt2.MarkAsDeleted();
                    wt2.Save();
                }

                WorkflowAction wa = new WorkflowAction();
                if (waID.HasValue && wa.LoadByPrimaryKey(waID.Value))
                {
                    wa.MarkAsDeleted();
                    wa.Save();
                }
            }
        }

		/// <summary>
		/// Copies a process, its system field, its members, their field permissions and the message
		/// and workflow records onto newDocTypeId, and records every new id in objectMap under its
		/// source id. With isUICopy the copy is disabled, renamed, and gets its own copies of
		/// templates, triggers, actions and rules. Otherwise the source's template and doc type
		/// field ids must already be in objectMap, or the dictionary lookups throw
		/// KeyNotFoundException.
		/// </summary>
		public static void CreateNewFromExisting(ApprovalProcess fromAp, Guid newDocTypeId,
                                                 ref Dictionary<Guid, Guid> objectMap, bool isUICopy)
        {
            var name = fromAp.Name;
            if (isUICopy)
            {
                name = LocalizedResources.SR_CopyOfSpace + name;
            }

            // Keeps the name within the Name column's maximum length. For example, with a
            // 50-character limit, a prefix of 8 characters added to a 48-character name gives 56
            // characters, and the last 6 are cut off.
            long len = Common.GetColumnMaxLength(fromAp, ApprovalProcessMetadata.ColumnNames.Name);
            if (name.Length > len)
            {
                name = name.Substring(0, (int)len);
            }

            ApprovalProcess newAp = new ApprovalProcess();
            newAp.AddNew();
            newAp.Name = name;
            newAp.DocTypeId = newDocTypeId;

            if (isUICopy)
            {
                // A copy made from the UI always starts disabled, while other copies keep the
                // source's Enabled value, which must not be null.
                newAp.Enabled = false;
            }
            else
            {
                newAp.Enabled = fromAp.Enabled.Value;
            }

            newAp.AllowCustomRejectToPositions = fromAp.AllowCustomRejectToPositions;
            newAp.AllowFirstRejection          = fromAp.AllowFirstRejection;
            newAp.RequireNote                  = fromAp.RequireNote;
            newAp.AllowMemberNameOverride      = fromAp.AllowMemberNameOverride;
            newAp.AllowFieldEditLimiter        = fromAp.AllowFieldEditLimiter;
            newAp.LimitAllFieldEditing         = fromAp.LimitAllFieldEditing;

            // Nullable settings are copied only when the source has a value. Otherwise the new row
            // keeps the default set by AddNew or leaves the column unset.
            if (fromAp.CombinePreviousAndCurrentNote.HasValue == true)
            {
                newAp.CombinePreviousAndCurrentNote = fromAp.CombinePreviousAndCurrentNote.Value;
            }
            newAp.UseCustomMessageTemplates    = fromAp.UseCustomMessageTemplates;
            newAp.ApprovalRequirement          = fromAp.ApprovalRequirement;
            newAp.Priority                     = fromAp.Priority.Value;
            newAp.RemoveOnOtherAssignment      = fromAp.RemoveOnOtherAssignment.Value;
            newAp.StartPosition                = fromAp.StartPosition;
            if (fromAp.EnableDeadlines.HasValue == true)
            {
                newAp.EnableDeadlines          = fromAp.EnableDeadlines.Value;
            }
            if (fromAp.EnableArrivalMessaging.HasValue == true)
            {
                newAp.EnableArrivalMessaging   = fromAp.EnableArrivalMessaging.Value;
            }
            if (fromAp.EnableAutoStart.HasValue == true)
            {
                newAp.EnableAutoStart          = fromAp.EnableAutoStart.Value;
            }

            // Multiplier, interval text and minutes are copied together, only when the source has
            // a multiplier, and the source's minutes must then be set too.
            if (fromAp.DeadlineMultiplier.HasValue == true)
            {
                newAp.DeadlineMultiplier       = fromAp.DeadlineMultiplier.Value;
                newAp.DeadlineInterval         = fromAp.DeadlineInterval;
                newAp.DeadlineIntervalInMinutes= fromAp.DeadlineIntervalInMinutes.Value;
            }

            newAp.DeadlineType                 = fromAp.DeadlineType;
            newAp.DeadlineMessageType          = fromAp.DeadlineMessageType;
            newAp.DeadlineMessageMessageType   = fromAp.DeadlineMessageMessageType;

            if (fromAp.MembersHaveEqualDeadlines.HasValue == true)
            {
                newAp.MembersHaveEqualDeadlines = fromAp.MembersHaveEqualDeadlines.Value;
            }


            if (fromAp.ScheduleResetMultiplier.HasValue == true)
            {
                newAp.ScheduleResetMultiplier   = fromAp.ScheduleResetMultiplier.Value;
                newAp.ScheduleResetInterval     = fromAp.ScheduleResetInterval;
            }

            newAp.ApprovalRequirement          = fromAp.ApprovalRequirement;
            newAp.RejectionRequirement         = fromAp.RejectionRequirement;

            // this must be saved before creating message templates for deadline messages because the
            // process is now created via the code.
            newAp.Save();
            // The new process must be saved before this point so its Id exists. Dictionary.Add
            // throws if the source id is already in the map.
            objectMap.Add(fromAp.Id.Value, newAp.Id.Value);

            SystemField sysField = new SystemField();
            // Only one system field per process is loaded and copied. A UI copy prefixes its name
            // in the same way as the process name.
            if (sysField.LoadByApprovalProcess(fromAp.Id.Value))
            {
                SystemField newSysField = new SystemField();
                newSysField.AddNew();
                newSysField.ApprovalProcessId = newAp.Id.Value;
                if (isUICopy)
                {
                    newSysField.Name = LocalizedResources.SR_CopyOfSpace + sysField.Name;
                }
                else
                {
                    newSysField.Name = sysField.Name;
                }
                newSysField.FieldType  = sysField.FieldType;
                newSysField.FieldOrder = sysField.FieldOrder;
                newSysField.AllowSearch = sysField.AllowSearch;
                newSysField.AllowUserAccess = sysField.AllowUserAccess;
                newSysField.Save();
                //we don't need to map this, because it's handled when new doctypefields are created
            }


            // Each member is copied with its settings, then saved once to get an Id for the map
            // and again after its message template ids are resolved.
            foreach (ApprovalProcessMember fromMember in fromAp.ApprovalProcessMemberCollectionByApprovalProcessId)
            {
                ApprovalProcessMember newMember = new ApprovalProcessMember();
                newMember.AddNew();
                newMember.ApprovalProcessId              = newAp.Id.Value;
                newMember.ApprovalRequirementNumber      = fromMember.ApprovalRequirementNumber;
                newMember.GroupMemberRoutingType         = fromMember.GroupMemberRoutingType;
                newMember.MemberName                     = fromMember.MemberName;
                newMember.MemberNameOverride             = fromMember.MemberNameOverride;
                newMember.Position                       = fromMember.Position.Value;
                newMember.RejectToPosition               = fromMember.RejectToPosition;
                newMember.Type                           = fromMember.Type;

                // Only user and group members carry a target id; creator members need none, and
                // any other type copies no id.
                switch (fromMember.TypeEnum)
                {
                    case ApprovalProcessMember.MemberType.User:
                        newMember.UserId = fromMember.UserId.Value;
                        break;

                    case ApprovalProcessMember.MemberType.Group:
                        newMember.GroupId = fromMember.GroupId.Value;
                        break;

                    case ApprovalProcessMember.MemberType.Creator:
                        break;
                }

                // The member's deadline multiplier, interval and minutes are copied as a group,
                // only when the member has a multiplier.
                if (fromMember.DeadlineMultiplier.HasValue == true)
                {
                    newMember.DeadlineMultiplier              = fromMember.DeadlineMultiplier.Value;
                    newMember.DeadlineInterval                = fromMember.DeadlineInterval;
                    newMember.DeadlineIntervalInMinutes       = fromMember.DeadlineIntervalInMinutes.Value;
                }

                newMember.Save();
                // Recorded so later steps can turn this member's old id into the new one.
                objectMap.Add(fromMember.Id.Value, newMember.Id.Value);

                if (isUICopy)
                {
                    // copy the Arrival Message Template if there is one. Create a new one since it needs to reference the new ApprovalProcessMember.
                    if (fromMember.ArrivalMessageTemplateId.HasValue == true)
                    {
                        MessageTemplate mt = fromMember.UpToMessageTemplateByArrivalMessageTemplateId;
                        MessageTemplate.CreateNewFromExisting(mt, newDocTypeId, ref objectMap, false);
                    }

                    // copy the Overdue Message Template if there is one. Create a new one since it needs to reference the new ApprovalProcessMember.
                    if (fromMember.DeadlineMessageTemplateId.HasValue == true)
                    {
                        MessageTemplate mt = fromMember.UpToMessageTemplateByDeadlineMessageTemplateId;
                        MessageTemplate.CreateNewFromExisting(mt, newDocTypeId, ref objectMap, false);                        
                    }
                }

                // Keep this message setting logic after the copy of the message so that when the setting get put
                // here, it will already have been previously copied and put into the mapping.
                if (fromMember.ArrivalMessageTemplateId != null)
                {
                    newMember.ArrivalMessageTemplateId = objectMap[fromMember.ArrivalMessageTemplateId.Value];
                }
                if (fromMember.DeadlineMessageTemplateId != null)
                {
                    newMember.DeadlineMessageTemplateId = objectMap[fromMember.DeadlineMessageTemplateId.Value];
                }

                // The second save stores the template ids resolved just above.
                newMember.Save();

                // Every field permission is copied to the new member. Outside a UI copy its doc
                // type field must already be mapped to the new doc type's field.
                foreach (ApprovalProcessMemberFieldPermission fromFPerm in fromMember.ApprovalProcessMemberFieldPermissionCollectionByApprovalProcessMemberId)
                {
                    ApprovalProcessMemberFieldPermission newFPerm = new ApprovalProcessMemberFieldPermission();
                    newFPerm.AddNew();
                    newFPerm.ApprovalProcessMemberId = newMember.Id.Value;

                    if (isUICopy)
                    {
                        // if this ApprovalProcess is a copy from the UI, don't map it
                        newFPerm.DocTypeFieldId  = fromFPerm.DocTypeFieldId.Value;
                    }
                    else
                    {
                        newFPerm.DocTypeFieldId  = objectMap[fromFPerm.DocTypeFieldId.Value];
                    }

                    // AllowEdit is copied with .Value, so the source permission must have it set.
                    newFPerm.AllowEdit       = fromFPerm.AllowEdit.Value;
                    newFPerm.Save();
                    objectMap.Add(fromFPerm.Id.Value, newFPerm.Id.Value);
                }
            }

            // send the copy doc type as the destination doc type because that's where the
            // new workflows will apply.
            bool copyTheRules = true;
            // A UI copy duplicates the process-level and member-level templates, then triggers,
            // then actions, then rules. In this part each trigger, action and rule keeps the
            // source record's own CatalogId and DocTypeId.
            if (isUICopy == true)
            {
                if (fromAp.DeadlineMessageTemplateId.HasValue == true)
                {
                    MessageTemplate mt = fromAp.UpToMessageTemplateByDeadlineMessageTemplateId;
                    MessageTemplate.CreateNewFromExisting(mt, (Guid)newAp.DocTypeId, ref objectMap, false);                    
                }
                if (fromAp.CustomDeadlineMessageTemplateId.HasValue == true)
                {
                    MessageTemplate mt = fromAp.UpToMessageTemplateByCustomDeadlineMessageTemplateId;
                    MessageTemplate.CreateNewFromExisting(mt, (Guid)newAp.DocTypeId, ref objectMap, false);                    
                }
                if (fromAp.CustomArrivalMessageTemplateId.HasValue == true)
                {
                    MessageTemplate mt = fromAp.UpToMessageTemplateByCustomArrivalMessageTemplateId;
                    MessageTemplate.CreateNewFromExisting(mt, (Guid)newAp.DocTypeId, ref objectMap, false);                    
                }

                if (fromAp.DeadlineWorkflowTriggerId.HasValue == true)
                {
                    WorkflowTrigger newWT1 = fromAp.UpToWorkflowTriggerByDeadlineWorkflowTriggerId;
                    WorkflowTrigger.CreateNewFromExisting(newWT1, newWT1.CatalogId, newWT1.DocTypeId, ref objectMap, false);                    
                }
                if (fromAp.AutoStartCaptureWorkflowTriggerId.HasValue == true)
                {
                    WorkflowTrigger newWT2 = fromAp.UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId;
                    WorkflowTrigger.CreateNewFromExisting(newWT2, newWT2.CatalogId, newWT2.DocTypeId, ref objectMap, false);
                }
                if (fromAp.AutoStartArrivalWorkflowTriggerId.HasValue == true)
                {
                    WorkflowTrigger newWT2 = fromAp.UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId;
                    WorkflowTrigger.CreateNewFromExisting(newWT2, newWT2.CatalogId, newWT2.DocTypeId, ref objectMap, false);
                }
                foreach (ApprovalProcessMember innerAPM in fromAp.ApprovalProcessMemberCollectionByApprovalProcessId)
                {
                    if (innerAPM.DeadlineWorkflowTriggerId.HasValue == true)
                    {
                        WorkflowTrigger newWT3 = innerAPM.UpToWorkflowTriggerByDeadlineWorkflowTriggerId;
                        WorkflowTrigger.CreateNewFromExisting(newWT3, newWT3.CatalogId, newWT3.DocTypeId, ref objectMap, false);
                    }
                    if (innerAPM.ArrivalWorkflowTriggerId.HasValue == true)
                    {
                        WorkflowTrigger newWT4 = innerAPM.UpToWorkflowTriggerByArrivalWorkflowTriggerId;
                        WorkflowTrigger.CreateNewFromExisting(newWT4, newWT4.CatalogId, newWT4.DocTypeId, ref objectMap, false);
                    }
                }

                if (fromAp.DeadlineWorkflowActionId.HasValue == true)
                {
                    WorkflowAction newWA1 = fromAp.UpToWorkflowActionByDeadlineWorkflowActionId;
                    WorkflowAction.CreateNewFromExisting(newWA1, newWA1.CatalogId, newWA1.DocTypeId, ref objectMap, false, false);                    
                }
                if (fromAp.AutoStartWorkflowActionId.HasValue == true)
                {
                    WorkflowAction newWA2 = fromAp.UpToWorkflowActionByAutoStartWorkflowActionId;
                    WorkflowAction.CreateNewFromExisting(newWA2, newWA2.CatalogId, newWA2.DocTypeId, ref objectMap, false, false);
                }
                foreach (ApprovalProcessMember innerAPM in fromAp.ApprovalProcessMemberCollectionByApprovalProcessId)
                {
                    if (innerAPM.DeadlineWorkflowActionId.HasValue == true)
                    {
                        WorkflowAction newWA3 = innerAPM.UpToWorkflowActionByDeadlineWorkflowActionId;
                        WorkflowAction.CreateNewFromExisting(newWA3, newWA3.CatalogId, newWA3.DocTypeId, ref objectMap, false, false);
                    }
                    if (innerAPM.ArrivalWorkflowActionId.HasValue == true)
                    {
                        WorkflowAction newWA4 = innerAPM.UpToWorkflowActionByArrivalWorkflowActionId;
                        WorkflowAction.CreateNewFromExisting(newWA4, newWA4.CatalogId, newWA4.DocTypeId, ref objectMap, false, false);
                    }
                }

                if (fromAp.DeadlineWorkflowRuleId.HasValue == true)
                {
                    WorkflowRule newWR1 = fromAp.UpToWorkflowRuleByDeadlineWorkflowRuleId;
                    WorkflowRule.CreateNewFromExisting(newWR1, newWR1.DocTypeId, ref objectMap, false);                    
                }
                if (fromAp.AutoStartWorkflowRuleId.HasValue == true)
                {
                    WorkflowRule newWR2 = fromAp.UpToWorkflowRuleByAutoStartWorkflowRuleId;
                    WorkflowRule.CreateNewFromExisting(newWR2, newWR2.DocTypeId, ref objectMap, false);
                }
                foreach (ApprovalProcessMember innerAPM in fromAp.ApprovalProcessMemberCollectionByApprovalProcessId)
                {
                    if (innerAPM.DeadlineWorkflowRuleId.HasValue == true)
                    {
                        WorkflowRule newWR3 = innerAPM.UpToWorkflowRuleByDeadlineWorkflowRuleId;
                        WorkflowRule.CreateNewFromExisting(newWR3, newWR3.DocTypeId, ref objectMap, false);
                    }
                    if (innerAPM.ArrivalWorkflowRuleId.HasValue == true)
                    {
                        WorkflowRule newWR4 = innerAPM.UpToWorkflowRuleByArrivalWorkflowRuleId;
                        WorkflowRule.CreateNewFromExisting(newWR4, newWR4.DocTypeId, ref objectMap, false);
                    }
                }

                if (copyTheRules == true)
                {
                    // Copies the workflow triggers tied to the source process onto the new doc
                    // type and its catalog, skipping any trigger already in objectMap.
                    foreach (WorkflowTrigger wt in fromAp.WorkflowTriggerCollectionByApprovalProcessId)
                    {
                        if (objectMap.ContainsKey(wt.Id.Value) == false)
                        {   //if several auto start and deadline triggers are shared, don't copy again (this check keeps the mapping in sync)
                            WorkflowTrigger.CreateNewFromExisting(wt, newAp.UpToDocTypeByDocTypeId.CatalogId.Value, newDocTypeId, ref objectMap, false);

                            foreach (WorkflowRuleTrigger opR in wt.WorkflowRuleTriggerCollectionByWorkflowTriggerId)
                            {
                                WorkflowRule t = opR.UpToWorkflowRuleByWorkflowRuleId;
                                // A rule's actions and the rule itself are copied only through the
                                // rule's primary trigger link, so a rule shared by several
                                // triggers is copied once.
                                if (t.PrimaryWorkflowRuleTriggerId == opR.Id.Value)
                                {
                                    foreach (WorkflowRuleAction ra in t.WorkflowRuleActionCollectionByWorkflowRuleId)
                                    {
                                        WorkflowAction tt = ra.UpToWorkflowActionByWorkflowActionId;

                                        // An action with no catalog stays without one in the copy;
                                        // an action with a catalog is moved to the new doc type's
                                        // catalog.
                                        Guid? catalogId = null;
                                        if (tt.CatalogId != null)
                                        {
                                            //if this is a non-message-related action, the catalog is null. Count on this to determine
                                            //if the action should get the new catalog ID; this is a copy for sure, and we know the rule
                                            //gets only the new doctype, but the actions are any they come ...
                                            catalogId = newAp.UpToDocTypeByDocTypeId.CatalogId.Value;
                                        }

                                        WorkflowAction.CreateNewFromExisting(tt, catalogId, newDocTypeId, ref objectMap, false, true);
                                    }
                                    WorkflowRule.CreateNewFromExisting(t, newDocTypeId, ref objectMap, false);
                                }
                            }
                        }
                    }
                }
            }

            // The process-level template ids are resolved from objectMap only at the end, after
            // the UI-copy branch above has added their mappings; outside a UI copy the caller must
            // have added them.
            if (fromAp.DeadlineMessageTemplateId != null)
            {
                newAp.DeadlineMessageTemplateId = objectMap[fromAp.DeadlineMessageTemplateId.Value];
            }
            if (fromAp.CustomDeadlineMessageTemplateId != null)
            {
                newAp.CustomDeadlineMessageTemplateId = objectMap[fromAp.CustomDeadlineMessageTemplateId.Value];
            }
            if (fromAp.CustomArrivalMessageTemplateId != null)
            {
                newAp.CustomArrivalMessageTemplateId = objectMap[fromAp.CustomArrivalMessageTemplateId.Value];
            }

            // The final save stores the template ids resolved above on the new process.
            newAp.Save();
        }

        /// <summary>
        /// Returns null instead of throwing when DeadlineType is null or is not a member name.
        /// Enum.Parse also accepts numeric text, so a stored "1" reads as ProcessAndMembers.
        /// </summary>
        public DeadlineTypeEnum? DeadlineTypeAsEnum
        {
            get
            {
                try
                {
                    return (DeadlineTypeEnum)Enum.Parse(typeof(DeadlineTypeEnum), this.DeadlineType);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Same tolerant parse for DeadlineMessageType: null or unknown text gives null, which the
        /// messaging flags treat as not enabled.
        /// </summary>
        public DeadlineMessageTypeEnum? DeadlineMessageTypeAsEnum
        {
            get
            {
                try
                {
                    return (DeadlineMessageTypeEnum)Enum.Parse(typeof(DeadlineMessageTypeEnum), this.DeadlineMessageType);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Tolerant parse of DeadlineInterval. Save uses a non-null result to look up the
        /// interval's minutes, and null leaves the minutes alone.
        /// </summary>
        public WorkflowRule.AgeIntervalType? DeadlineIntervalAsEnum
        {
            get
            {
                try
                {
                    return (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), this.DeadlineInterval);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Tolerant parse of ScheduleResetInterval, giving null for a null or unknown value.
        /// </summary>
        public WorkflowRule.AgeIntervalType? ScheduleResetIntervalAsEnum
        {
            get
            {
                try
                {
                    return (WorkflowRule.AgeIntervalType)Enum.Parse(typeof(WorkflowRule.AgeIntervalType), this.ScheduleResetInterval);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// True only when EnableDeadlines is exactly true (null counts as off) and DeadlineType
        /// parses to Process or ProcessAndMembers. Save uses it to choose between the far-off
        /// deadline values and a recalculated interval.
        /// </summary>
        public bool ProcessDeadlineEnabled
        {
            get
            {
                if
                (
                    this.EnableDeadlines == true
                    && (this.DeadlineTypeAsEnum == DeadlineTypeEnum.Process || this.DeadlineTypeAsEnum == DeadlineTypeEnum.ProcessAndMembers)
                )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Requires a process deadline and a message type of MemberAndDocTypeAdmins or
        /// MemberAndAllAdmins. For example, MemberOnly or MemberAndAPAdmins give false even with a
        /// process deadline enabled.
        /// </summary>
        public bool ProcessMessagingEnabled
        {
            get
            {
                if
                (
                    this.ProcessDeadlineEnabled == true
                    && (this.DeadlineMessageTypeAsEnum == DeadlineMessageTypeEnum.MemberAndDocTypeAdmins || this.DeadlineMessageTypeAsEnum == DeadlineMessageTypeEnum.MemberAndAllAdmins)
                )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True only when EnableDeadlines is exactly true and DeadlineType parses to Members or
        /// ProcessAndMembers.
        /// </summary>
        public bool MemberDeadlinesEnabled
        {
            get
            {
                if
                (
                     this.EnableDeadlines == true
                     && (this.DeadlineTypeAsEnum == DeadlineTypeEnum.Members || this.DeadlineTypeAsEnum == DeadlineTypeEnum.ProcessAndMembers)
                )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Requires member deadlines and a DeadlineMessageType that parses to any member other than
        /// None; a null or unknown type gives false.
        /// </summary>
        public bool MemberMessagingEnabled
        {
            get
            {
                if
                (
                    this.MemberDeadlinesEnabled == true
                    &&
                    (
                        this.DeadlineMessageTypeAsEnum.HasValue
                        && this.DeadlineMessageTypeAsEnum != DeadlineMessageTypeEnum.None
                    )
                )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike the tolerant parsers above, this throws when ApprovalRequirement is null or not a
        /// member name.
        /// </summary>
        public ApprovalRequirementType ApprovalRequirementEnum
        {
            get
            {
                return (ApprovalRequirementType)Enum.Parse(typeof(ApprovalRequirementType), this.ApprovalRequirement);
            }
        }

        /// <summary>
        /// Throws when RejectionRequirement is null or not a member name, so callers need a stored
        /// value before reading it.
        /// </summary>
        public RejectionRequirementType RejectionRequirementEnum
        {
            get
            {
                return (RejectionRequirementType)
                Enum.Parse(typeof(RejectionRequirementType), this.RejectionRequirement);
            }
        }

		#region Esoteric Nonsense You're Not Meant To See
        /// <summary>
        /// Group members of this process, loaded once and cached in their field.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessGroupMemberCollection ApprovalProcessGroupMemberCollectionByApprovalProcessId
        {
			get {
				if(_ApprovalProcessGroupMemberCollectionByApprovalProcessId == null)
				{
					_ApprovalProcessGroupMemberCollectionByApprovalProcessId = new ApprovalProcessGroupMemberCollection();
					_ApprovalProcessGroupMemberCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessGroupMemberCollectionByApprovalProcessId", _ApprovalProcessGroupMemberCollectionByApprovalProcessId);
					// A process that has not been saved yet has no Id, so its collection stays
					// empty and unfiltered; new rows added to it get their ApprovalProcessId from
					// ApplyPostSaveKeys.
					if (this.Id.HasValue)
					{
						_ApprovalProcessGroupMemberCollectionByApprovalProcessId.Query.Where(_ApprovalProcessGroupMemberCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_ApprovalProcessGroupMemberCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessGroupMemberCollectionByApprovalProcessId.fks.Add(ApprovalProcessGroupMemberMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _ApprovalProcessGroupMemberCollectionByApprovalProcessId;
			}

			set
			{
				// Only null is accepted here, and it drops the cache and its post-save
				// registration so the next read queries again.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_ApprovalProcessGroupMemberCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("ApprovalProcessGroupMemberCollectionByApprovalProcessId");
					_ApprovalProcessGroupMemberCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("ApprovalProcessGroupMemberCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Members of this process, ordered as the database returns them. Save on a deleted row and
        /// CreateNewFromExisting both walk this collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessMemberCollection ApprovalProcessMemberCollectionByApprovalProcessId
        {
			get {
				if(_ApprovalProcessMemberCollectionByApprovalProcessId == null)
				{
					_ApprovalProcessMemberCollectionByApprovalProcessId = new ApprovalProcessMemberCollection();
					_ApprovalProcessMemberCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					// Registering the collection for the post-save step lets a hierarchical save
					// of this process also save members added to it.
					this.SetPostSave("ApprovalProcessMemberCollectionByApprovalProcessId", _ApprovalProcessMemberCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_ApprovalProcessMemberCollectionByApprovalProcessId.Query.Where(_ApprovalProcessMemberCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_ApprovalProcessMemberCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessMemberCollectionByApprovalProcessId.fks.Add(ApprovalProcessMemberMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _ApprovalProcessMemberCollectionByApprovalProcessId;
			}

			set
			{
				// Assigning null forces a fresh query on the next read, which is needed after
				// members are changed through other objects.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_ApprovalProcessMemberCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("ApprovalProcessMemberCollectionByApprovalProcessId");
					_ApprovalProcessMemberCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("ApprovalProcessMemberCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Status rows of this process, loaded on first read and filtered by Id only when the
        /// process has one.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessStatusCollection ApprovalProcessStatusCollectionByApprovalProcessId
        {
			get {
				if(_ApprovalProcessStatusCollectionByApprovalProcessId == null)
				{
					_ApprovalProcessStatusCollectionByApprovalProcessId = new ApprovalProcessStatusCollection();
					_ApprovalProcessStatusCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStatusCollectionByApprovalProcessId", _ApprovalProcessStatusCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_ApprovalProcessStatusCollectionByApprovalProcessId.Query.Where(_ApprovalProcessStatusCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_ApprovalProcessStatusCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStatusCollectionByApprovalProcessId.fks.Add(ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _ApprovalProcessStatusCollectionByApprovalProcessId;
			}

			set
			{
				// Clearing raises a property-changed notification only when a cached collection
				// was actually dropped.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_ApprovalProcessStatusCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("ApprovalProcessStatusCollectionByApprovalProcessId");
					_ApprovalProcessStatusCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("ApprovalProcessStatusCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Step rows of this process, created on the same named connection as this entity.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessStepCollection ApprovalProcessStepCollectionByApprovalProcessId
        {
			get {
				if(_ApprovalProcessStepCollectionByApprovalProcessId == null)
				{
					_ApprovalProcessStepCollectionByApprovalProcessId = new ApprovalProcessStepCollection();
					_ApprovalProcessStepCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStepCollectionByApprovalProcessId", _ApprovalProcessStepCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_ApprovalProcessStepCollectionByApprovalProcessId.Query.Where(_ApprovalProcessStepCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_ApprovalProcessStepCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStepCollectionByApprovalProcessId.fks.Add(ApprovalProcessStepMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _ApprovalProcessStepCollectionByApprovalProcessId;
			}

			set
			{
				// Accepts null only; any other value throws a plain Exception.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_ApprovalProcessStepCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("ApprovalProcessStepCollectionByApprovalProcessId");
					_ApprovalProcessStepCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("ApprovalProcessStepCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Step history rows of this process, loaded lazily and cached until cleared.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ApprovalProcessStepHistoryCollection ApprovalProcessStepHistoryCollectionByApprovalProcessId
        {
			get {
				if(_ApprovalProcessStepHistoryCollectionByApprovalProcessId == null)
				{
					_ApprovalProcessStepHistoryCollectionByApprovalProcessId = new ApprovalProcessStepHistoryCollection();
					_ApprovalProcessStepHistoryCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ApprovalProcessStepHistoryCollectionByApprovalProcessId", _ApprovalProcessStepHistoryCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_ApprovalProcessStepHistoryCollectionByApprovalProcessId.Query.Where(_ApprovalProcessStepHistoryCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_ApprovalProcessStepHistoryCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_ApprovalProcessStepHistoryCollectionByApprovalProcessId.fks.Add(ApprovalProcessStepHistoryMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _ApprovalProcessStepHistoryCollectionByApprovalProcessId;
			}

			set
			{
				// Null clears the cached history so the next read runs the query again.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_ApprovalProcessStepHistoryCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("ApprovalProcessStepHistoryCollectionByApprovalProcessId");
					_ApprovalProcessStepHistoryCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("ApprovalProcessStepHistoryCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Report filters that reference this process, loaded on first read.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ReportFilterApprovalProcessCollection ReportFilterApprovalProcessCollectionByApprovalProcessId
        {
			get {
				if(_ReportFilterApprovalProcessCollectionByApprovalProcessId == null)
				{
					_ReportFilterApprovalProcessCollectionByApprovalProcessId = new ReportFilterApprovalProcessCollection();
					_ReportFilterApprovalProcessCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterApprovalProcessCollectionByApprovalProcessId", _ReportFilterApprovalProcessCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_ReportFilterApprovalProcessCollectionByApprovalProcessId.Query.Where(_ReportFilterApprovalProcessCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_ReportFilterApprovalProcessCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_ReportFilterApprovalProcessCollectionByApprovalProcessId.fks.Add(ReportFilterApprovalProcessMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _ReportFilterApprovalProcessCollectionByApprovalProcessId;
			}

			set
			{
				// Only null is allowed; it removes the cached filters and their post-save hook.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_ReportFilterApprovalProcessCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("ReportFilterApprovalProcessCollectionByApprovalProcessId");
					_ReportFilterApprovalProcessCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("ReportFilterApprovalProcessCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// System fields of this process. CreateNewFromExisting copies the one returned by
        /// LoadByApprovalProcess rather than walking this collection.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public SystemFieldCollection SystemFieldCollectionByApprovalProcessId
        {
			get {
				if(_SystemFieldCollectionByApprovalProcessId == null)
				{
					_SystemFieldCollectionByApprovalProcessId = new SystemFieldCollection();
					_SystemFieldCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SystemFieldCollectionByApprovalProcessId", _SystemFieldCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_SystemFieldCollectionByApprovalProcessId.Query.Where(_SystemFieldCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_SystemFieldCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_SystemFieldCollectionByApprovalProcessId.fks.Add(SystemFieldMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _SystemFieldCollectionByApprovalProcessId;
			}

			set
			{
				// Clearing removes both the cache and the pending post-save registration.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_SystemFieldCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("SystemFieldCollectionByApprovalProcessId");
					_SystemFieldCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("SystemFieldCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Workflow actions tied to this process. Save on a deleted row hands this collection to
        /// WorkflowRule.RemoveAssociatedRecords.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowActionCollection WorkflowActionCollectionByApprovalProcessId
        {
			get {
				if(_WorkflowActionCollectionByApprovalProcessId == null)
				{
					_WorkflowActionCollectionByApprovalProcessId = new WorkflowActionCollection();
					_WorkflowActionCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByApprovalProcessId", _WorkflowActionCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_WorkflowActionCollectionByApprovalProcessId.Query.Where(_WorkflowActionCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_WorkflowActionCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowActionCollectionByApprovalProcessId.fks.Add(WorkflowActionMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _WorkflowActionCollectionByApprovalProcessId;
			}

			set
			{
				// Null forces the next read to query the actions again.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_WorkflowActionCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("WorkflowActionCollectionByApprovalProcessId");
					_WorkflowActionCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByApprovalProcessId");
				}
			}
		}

        /// <summary>
        /// Workflow triggers tied to this process, used by Save on a deleted row and by the rule
        /// copying in CreateNewFromExisting.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public WorkflowTriggerCollection WorkflowTriggerCollectionByApprovalProcessId
        {
			get {
				if(_WorkflowTriggerCollectionByApprovalProcessId == null)
				{
					_WorkflowTriggerCollectionByApprovalProcessId = new WorkflowTriggerCollection();
					_WorkflowTriggerCollectionByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowTriggerCollectionByApprovalProcessId", _WorkflowTriggerCollectionByApprovalProcessId);
					if (this.Id.HasValue)
					{
						_WorkflowTriggerCollectionByApprovalProcessId.Query.Where(_WorkflowTriggerCollectionByApprovalProcessId.Query.ApprovalProcessId == this.Id);
						_WorkflowTriggerCollectionByApprovalProcessId.Query.Load();

						// Auto-hookup Foreign Keys
						_WorkflowTriggerCollectionByApprovalProcessId.fks.Add(WorkflowTriggerMetadata.ColumnNames.ApprovalProcessId, this.Id);
					}
				}

                return _WorkflowTriggerCollectionByApprovalProcessId;
			}

			set
			{
				// Only null is accepted; it drops the cached triggers.
				if (value != null) throw new Exception("'value' Must be null"); 

                if (_WorkflowTriggerCollectionByApprovalProcessId != null)
				{
					this.RemovePostSave("WorkflowTriggerCollectionByApprovalProcessId");
					_WorkflowTriggerCollectionByApprovalProcessId = null;
					
					this.OnPropertyChanged("WorkflowTriggerCollectionByApprovalProcessId");
				}
			}
		}


		/// <summary>
		/// The doc type this process belongs to, loaded once when DocTypeId is set and then reused
		/// on later reads; only this setter replaces the cached object.
		/// CreateWorkflowRecordsForAutoStart and CreateNewFromExisting read its CatalogId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				if(_UpToDocTypeByDocTypeId == null
					&& DocTypeId != null)
				{
					_UpToDocTypeByDocTypeId = new DocType();
					_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
					_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					_UpToDocTypeByDocTypeId.Query.Load();
				}

				return _UpToDocTypeByDocTypeId;
			}

			set
			{
				// Setting a doc type copies its Id into DocTypeId and registers it for the
				// pre-save step, so an unsaved doc type is saved first and its key is copied in
				// ApplyPreSaveKeys; null clears both.
				this.RemovePreSave("UpToDocTypeByDocTypeId");

				bool changed = _UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;
					_UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					_UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}

		/// <summary>
		/// Custom deadline template, loaded when CustomDeadlineMessageTemplateId is set;
		/// HandleMessageTemplateAndWorkflowRecordsForDeadlines copies it instead of building a
		/// system template.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public MessageTemplate UpToMessageTemplateByCustomDeadlineMessageTemplateId
		{
			get
			{
				if(_UpToMessageTemplateByCustomDeadlineMessageTemplateId == null
					&& CustomDeadlineMessageTemplateId != null)
				{
					_UpToMessageTemplateByCustomDeadlineMessageTemplateId = new MessageTemplate();
					_UpToMessageTemplateByCustomDeadlineMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToMessageTemplateByCustomDeadlineMessageTemplateId", _UpToMessageTemplateByCustomDeadlineMessageTemplateId);
					_UpToMessageTemplateByCustomDeadlineMessageTemplateId.Query.Where(_UpToMessageTemplateByCustomDeadlineMessageTemplateId.Query.Id == this.CustomDeadlineMessageTemplateId);
					_UpToMessageTemplateByCustomDeadlineMessageTemplateId.Query.Load();
				}

				return _UpToMessageTemplateByCustomDeadlineMessageTemplateId;
			}

			set
			{
				// Assigning keeps CustomDeadlineMessageTemplateId and the cached object in step,
				// and null clears both.
				this.RemovePreSave("UpToMessageTemplateByCustomDeadlineMessageTemplateId");

				bool changed = _UpToMessageTemplateByCustomDeadlineMessageTemplateId != value;

				if(value == null)
				{
					this.CustomDeadlineMessageTemplateId = null;
					_UpToMessageTemplateByCustomDeadlineMessageTemplateId = null;
				}
				else
				{
					this.CustomDeadlineMessageTemplateId = value.Id;
					_UpToMessageTemplateByCustomDeadlineMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByCustomDeadlineMessageTemplateId", _UpToMessageTemplateByCustomDeadlineMessageTemplateId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToMessageTemplateByCustomDeadlineMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Custom arrival template, loaded on first read when its id is set.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public MessageTemplate UpToMessageTemplateByCustomArrivalMessageTemplateId
		{
			get
			{
				if(_UpToMessageTemplateByCustomArrivalMessageTemplateId == null
					&& CustomArrivalMessageTemplateId != null)
				{
					_UpToMessageTemplateByCustomArrivalMessageTemplateId = new MessageTemplate();
					_UpToMessageTemplateByCustomArrivalMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToMessageTemplateByCustomArrivalMessageTemplateId", _UpToMessageTemplateByCustomArrivalMessageTemplateId);
					_UpToMessageTemplateByCustomArrivalMessageTemplateId.Query.Where(_UpToMessageTemplateByCustomArrivalMessageTemplateId.Query.Id == this.CustomArrivalMessageTemplateId);
					_UpToMessageTemplateByCustomArrivalMessageTemplateId.Query.Load();
				}

				return _UpToMessageTemplateByCustomArrivalMessageTemplateId;
			}

			set
			{
				// A non-null value is registered for pre-save so its key reaches
				// CustomArrivalMessageTemplateId after it is saved.
				this.RemovePreSave("UpToMessageTemplateByCustomArrivalMessageTemplateId");

				bool changed = _UpToMessageTemplateByCustomArrivalMessageTemplateId != value;

				if(value == null)
				{
					this.CustomArrivalMessageTemplateId = null;
					_UpToMessageTemplateByCustomArrivalMessageTemplateId = null;
				}
				else
				{
					this.CustomArrivalMessageTemplateId = value.Id;
					_UpToMessageTemplateByCustomArrivalMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByCustomArrivalMessageTemplateId", _UpToMessageTemplateByCustomArrivalMessageTemplateId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToMessageTemplateByCustomArrivalMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Process-level deadline template; the deadline builder and remover work through
		/// DeadlineMessageTemplateId instead of this cached object.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public MessageTemplate UpToMessageTemplateByDeadlineMessageTemplateId
		{
			get
			{
				if(_UpToMessageTemplateByDeadlineMessageTemplateId == null
					&& DeadlineMessageTemplateId != null)
				{
					_UpToMessageTemplateByDeadlineMessageTemplateId = new MessageTemplate();
					_UpToMessageTemplateByDeadlineMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToMessageTemplateByDeadlineMessageTemplateId", _UpToMessageTemplateByDeadlineMessageTemplateId);
					_UpToMessageTemplateByDeadlineMessageTemplateId.Query.Where(_UpToMessageTemplateByDeadlineMessageTemplateId.Query.Id == this.DeadlineMessageTemplateId);
					_UpToMessageTemplateByDeadlineMessageTemplateId.Query.Load();
				}

				return _UpToMessageTemplateByDeadlineMessageTemplateId;
			}

			set
			{
				// Setting null clears DeadlineMessageTemplateId as well, which is the same id the
				// deadline remover checks first.
				this.RemovePreSave("UpToMessageTemplateByDeadlineMessageTemplateId");

				bool changed = _UpToMessageTemplateByDeadlineMessageTemplateId != value;

				if(value == null)
				{
					this.DeadlineMessageTemplateId = null;
					_UpToMessageTemplateByDeadlineMessageTemplateId = null;
				}
				else
				{
					this.DeadlineMessageTemplateId = value.Id;
					_UpToMessageTemplateByDeadlineMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByDeadlineMessageTemplateId", _UpToMessageTemplateByDeadlineMessageTemplateId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToMessageTemplateByDeadlineMessageTemplateId");
				}
			}
		}

		/// <summary>
		/// Deadline workflow action, loaded from DeadlineWorkflowActionId and copied by
		/// CreateNewFromExisting during a UI copy.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowAction UpToWorkflowActionByDeadlineWorkflowActionId
		{
			get
			{
				if(_UpToWorkflowActionByDeadlineWorkflowActionId == null
					&& DeadlineWorkflowActionId != null)
				{
					_UpToWorkflowActionByDeadlineWorkflowActionId = new WorkflowAction();
					_UpToWorkflowActionByDeadlineWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowActionByDeadlineWorkflowActionId", _UpToWorkflowActionByDeadlineWorkflowActionId);
					_UpToWorkflowActionByDeadlineWorkflowActionId.Query.Where(_UpToWorkflowActionByDeadlineWorkflowActionId.Query.Id == this.DeadlineWorkflowActionId);
					_UpToWorkflowActionByDeadlineWorkflowActionId.Query.Load();
				}

				return _UpToWorkflowActionByDeadlineWorkflowActionId;
			}

			set
			{
				// Keeps DeadlineWorkflowActionId equal to the assigned action's Id and notifies
				// only on an actual change.
				this.RemovePreSave("UpToWorkflowActionByDeadlineWorkflowActionId");

				bool changed = _UpToWorkflowActionByDeadlineWorkflowActionId != value;

				if(value == null)
				{
					this.DeadlineWorkflowActionId = null;
					_UpToWorkflowActionByDeadlineWorkflowActionId = null;
				}
				else
				{
					this.DeadlineWorkflowActionId = value.Id;
					_UpToWorkflowActionByDeadlineWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByDeadlineWorkflowActionId", _UpToWorkflowActionByDeadlineWorkflowActionId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowActionByDeadlineWorkflowActionId");
				}
			}
		}

		/// <summary>
		/// Auto-start workflow action, loaded from AutoStartWorkflowActionId, the id that decides
		/// whether RemoveWorkflowRecordsForAutoStart does anything.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowAction UpToWorkflowActionByAutoStartWorkflowActionId
		{
			get
			{
				if(_UpToWorkflowActionByAutoStartWorkflowActionId == null
					&& AutoStartWorkflowActionId != null)
				{
					_UpToWorkflowActionByAutoStartWorkflowActionId = new WorkflowAction();
					_UpToWorkflowActionByAutoStartWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowActionByAutoStartWorkflowActionId", _UpToWorkflowActionByAutoStartWorkflowActionId);
					_UpToWorkflowActionByAutoStartWorkflowActionId.Query.Where(_UpToWorkflowActionByAutoStartWorkflowActionId.Query.Id == this.AutoStartWorkflowActionId);
					_UpToWorkflowActionByAutoStartWorkflowActionId.Query.Load();
				}

				return _UpToWorkflowActionByAutoStartWorkflowActionId;
			}

			set
			{
				// Setting null clears AutoStartWorkflowActionId, after which
				// RemoveWorkflowRecordsForAutoStart skips its cleanup.
				this.RemovePreSave("UpToWorkflowActionByAutoStartWorkflowActionId");

				bool changed = _UpToWorkflowActionByAutoStartWorkflowActionId != value;

				if(value == null)
				{
					this.AutoStartWorkflowActionId = null;
					_UpToWorkflowActionByAutoStartWorkflowActionId = null;
				}
				else
				{
					this.AutoStartWorkflowActionId = value.Id;
					_UpToWorkflowActionByAutoStartWorkflowActionId = value;
					this.SetPreSave("UpToWorkflowActionByAutoStartWorkflowActionId", _UpToWorkflowActionByAutoStartWorkflowActionId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowActionByAutoStartWorkflowActionId");
				}
			}
		}

		/// <summary>
		/// Auto-start rule, loaded once from AutoStartWorkflowRuleId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowRule UpToWorkflowRuleByAutoStartWorkflowRuleId
		{
			get
			{
				if(_UpToWorkflowRuleByAutoStartWorkflowRuleId == null
					&& AutoStartWorkflowRuleId != null)
				{
					_UpToWorkflowRuleByAutoStartWorkflowRuleId = new WorkflowRule();
					_UpToWorkflowRuleByAutoStartWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowRuleByAutoStartWorkflowRuleId", _UpToWorkflowRuleByAutoStartWorkflowRuleId);
					_UpToWorkflowRuleByAutoStartWorkflowRuleId.Query.Where(_UpToWorkflowRuleByAutoStartWorkflowRuleId.Query.Id == this.AutoStartWorkflowRuleId);
					_UpToWorkflowRuleByAutoStartWorkflowRuleId.Query.Load();
				}

				return _UpToWorkflowRuleByAutoStartWorkflowRuleId;
			}

			set
			{
				// Assigning a rule registers it for pre-save so its Id is copied into
				// AutoStartWorkflowRuleId.
				this.RemovePreSave("UpToWorkflowRuleByAutoStartWorkflowRuleId");

				bool changed = _UpToWorkflowRuleByAutoStartWorkflowRuleId != value;

				if(value == null)
				{
					this.AutoStartWorkflowRuleId = null;
					_UpToWorkflowRuleByAutoStartWorkflowRuleId = null;
				}
				else
				{
					this.AutoStartWorkflowRuleId = value.Id;
					_UpToWorkflowRuleByAutoStartWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByAutoStartWorkflowRuleId", _UpToWorkflowRuleByAutoStartWorkflowRuleId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByAutoStartWorkflowRuleId");
				}
			}
		}

		/// <summary>
		/// Deadline rule, loaded once from DeadlineWorkflowRuleId, which the deadline builder
		/// replaces on every run.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowRule UpToWorkflowRuleByDeadlineWorkflowRuleId
		{
			get
			{
				if(_UpToWorkflowRuleByDeadlineWorkflowRuleId == null
					&& DeadlineWorkflowRuleId != null)
				{
					_UpToWorkflowRuleByDeadlineWorkflowRuleId = new WorkflowRule();
					_UpToWorkflowRuleByDeadlineWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowRuleByDeadlineWorkflowRuleId", _UpToWorkflowRuleByDeadlineWorkflowRuleId);
					_UpToWorkflowRuleByDeadlineWorkflowRuleId.Query.Where(_UpToWorkflowRuleByDeadlineWorkflowRuleId.Query.Id == this.DeadlineWorkflowRuleId);
					_UpToWorkflowRuleByDeadlineWorkflowRuleId.Query.Load();
				}

				return _UpToWorkflowRuleByDeadlineWorkflowRuleId;
			}

			set
			{
				// Null clears DeadlineWorkflowRuleId together with the cached rule.
				this.RemovePreSave("UpToWorkflowRuleByDeadlineWorkflowRuleId");

				bool changed = _UpToWorkflowRuleByDeadlineWorkflowRuleId != value;

				if(value == null)
				{
					this.DeadlineWorkflowRuleId = null;
					_UpToWorkflowRuleByDeadlineWorkflowRuleId = null;
				}
				else
				{
					this.DeadlineWorkflowRuleId = value.Id;
					_UpToWorkflowRuleByDeadlineWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByDeadlineWorkflowRuleId", _UpToWorkflowRuleByDeadlineWorkflowRuleId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByDeadlineWorkflowRuleId");
				}
			}
		}

		/// <summary>
		/// Deadline trigger, loaded once from DeadlineWorkflowTriggerId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByDeadlineWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByDeadlineWorkflowTriggerId == null
					&& DeadlineWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByDeadlineWorkflowTriggerId", _UpToWorkflowTriggerByDeadlineWorkflowTriggerId);
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Query.Id == this.DeadlineWorkflowTriggerId);
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Query.Load();
				}

				return _UpToWorkflowTriggerByDeadlineWorkflowTriggerId;
			}

			set
			{
				// A non-null value updates DeadlineWorkflowTriggerId and is saved ahead of this
				// row in a hierarchical save.
				this.RemovePreSave("UpToWorkflowTriggerByDeadlineWorkflowTriggerId");

				bool changed = _UpToWorkflowTriggerByDeadlineWorkflowTriggerId != value;

				if(value == null)
				{
					this.DeadlineWorkflowTriggerId = null;
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId = null;
				}
				else
				{
					this.DeadlineWorkflowTriggerId = value.Id;
					_UpToWorkflowTriggerByDeadlineWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByDeadlineWorkflowTriggerId", _UpToWorkflowTriggerByDeadlineWorkflowTriggerId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByDeadlineWorkflowTriggerId");
				}
			}
		}

		/// <summary>
		/// Arrival auto-start trigger, loaded once from AutoStartArrivalWorkflowTriggerId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId == null
					&& AutoStartArrivalWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Query.Id == this.AutoStartArrivalWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Query.Load();
				}

				return _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId;
			}

			set
			{
				// Clearing it leaves AutoStartCaptureWorkflowTriggerId untouched, although the
				// builder expects both ids to be present together.
				this.RemovePreSave("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId");

				bool changed = _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId != value;

				if(value == null)
				{
					this.AutoStartArrivalWorkflowTriggerId = null;
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = null;
				}
				else
				{
					this.AutoStartArrivalWorkflowTriggerId = value.Id;
					_UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId");
				}
			}
		}

		/// <summary>
		/// Capture auto-start trigger, loaded once from AutoStartCaptureWorkflowTriggerId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowTrigger UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId
		{
			get
			{
				if(_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId == null
					&& AutoStartCaptureWorkflowTriggerId != null)
				{
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = new WorkflowTrigger();
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Query.Where(_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Query.Id == this.AutoStartCaptureWorkflowTriggerId);
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Query.Load();
				}

				return _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId;
			}

			set
			{
				// Assigning keeps AutoStartCaptureWorkflowTriggerId and the cached trigger in
				// step.
				this.RemovePreSave("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId");

				bool changed = _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId != value;

				if(value == null)
				{
					this.AutoStartCaptureWorkflowTriggerId = null;
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = null;
				}
				else
				{
					this.AutoStartCaptureWorkflowTriggerId = value.Id;
					_UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId = value;
					this.SetPreSave("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId", _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId);
				}

				if (changed)
				{
					this.OnPropertyChanged("UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId");
				}
			}
		}

		/// <summary>
		/// Lists the nine child collections with a prototype entity each, so hierarchical binding
		/// can describe them; the property names must match the collection properties above.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessGroupMemberCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.ApprovalProcessGroupMemberCollection), new ApprovalProcessGroupMember()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.ApprovalProcessMemberCollection), new ApprovalProcessMember()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStatusCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStatusCollection), new ApprovalProcessStatus()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStepCollection), new ApprovalProcessStep()));
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessStepHistoryCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStepHistoryCollection), new ApprovalProcessStepHistory()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterApprovalProcessCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.ReportFilterApprovalProcessCollection), new ReportFilterApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "SystemFieldCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.SystemFieldCollection), new SystemField()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerCollectionByApprovalProcessId", typeof(Dravobex.ContentCentral.BusinessObjects.WorkflowTriggerCollection), new WorkflowTrigger()));
			return props;
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// After parent records are saved, their Ids are copied into this row's foreign key
			// columns. Deleted rows are skipped, and so is any parent that was never read or
			// assigned.
			if(!this.es.IsDeleted && _UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = _UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && _UpToMessageTemplateByCustomDeadlineMessageTemplateId != null)
			{
				this.CustomDeadlineMessageTemplateId = _UpToMessageTemplateByCustomDeadlineMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && _UpToMessageTemplateByCustomArrivalMessageTemplateId != null)
			{
				this.CustomArrivalMessageTemplateId = _UpToMessageTemplateByCustomArrivalMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && _UpToMessageTemplateByDeadlineMessageTemplateId != null)
			{
				this.DeadlineMessageTemplateId = _UpToMessageTemplateByDeadlineMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowActionByDeadlineWorkflowActionId != null)
			{
				this.DeadlineWorkflowActionId = _UpToWorkflowActionByDeadlineWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowActionByAutoStartWorkflowActionId != null)
			{
				this.AutoStartWorkflowActionId = _UpToWorkflowActionByAutoStartWorkflowActionId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowRuleByAutoStartWorkflowRuleId != null)
			{
				this.AutoStartWorkflowRuleId = _UpToWorkflowRuleByAutoStartWorkflowRuleId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowRuleByDeadlineWorkflowRuleId != null)
			{
				this.DeadlineWorkflowRuleId = _UpToWorkflowRuleByDeadlineWorkflowRuleId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowTriggerByDeadlineWorkflowTriggerId != null)
			{
				this.DeadlineWorkflowTriggerId = _UpToWorkflowTriggerByDeadlineWorkflowTriggerId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId != null)
			{
				this.AutoStartArrivalWorkflowTriggerId = _UpToWorkflowTriggerByAutoStartArrivalWorkflowTriggerId.Id;
			}
			if(!this.es.IsDeleted && _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId != null)
			{
				this.AutoStartCaptureWorkflowTriggerId = _UpToWorkflowTriggerByAutoStartCaptureWorkflowTriggerId.Id;
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// After this process is saved, only newly added child rows in collections that were
			// actually loaded receive its Id; existing rows keep their key.
			if(_ApprovalProcessGroupMemberCollectionByApprovalProcessId != null)
			{
				foreach(ApprovalProcessGroupMember obj in _ApprovalProcessGroupMemberCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_ApprovalProcessMemberCollectionByApprovalProcessId != null)
			{
				foreach(ApprovalProcessMember obj in _ApprovalProcessMemberCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_ApprovalProcessStatusCollectionByApprovalProcessId != null)
			{
				foreach(ApprovalProcessStatus obj in _ApprovalProcessStatusCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_ApprovalProcessStepCollectionByApprovalProcessId != null)
			{
				foreach(ApprovalProcessStep obj in _ApprovalProcessStepCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_ApprovalProcessStepHistoryCollectionByApprovalProcessId != null)
			{
				foreach(ApprovalProcessStepHistory obj in _ApprovalProcessStepHistoryCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_ReportFilterApprovalProcessCollectionByApprovalProcessId != null)
			{
				foreach(ReportFilterApprovalProcess obj in _ReportFilterApprovalProcessCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_SystemFieldCollectionByApprovalProcessId != null)
			{
				foreach(SystemField obj in _SystemFieldCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_WorkflowActionCollectionByApprovalProcessId != null)
			{
				foreach(WorkflowAction obj in _WorkflowActionCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
			if(_WorkflowTriggerCollectionByApprovalProcessId != null)
			{
				foreach(WorkflowTrigger obj in _WorkflowTriggerCollectionByApprovalProcessId)
				{
					if(obj.es.IsAdded)
					{
						obj.ApprovalProcessId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
			
		/// <summary>
		/// Maps to ApprovalProcess.
		/// </summary>
		public ApprovalProcess()
		{
		}

		/// <summary>
		/// Maps to ApprovalProcess.
		/// </summary>
		/// <param name="row">One DataRow that was pulled from the database.</param>
		public ApprovalProcess(DataRow row) : base(row)
		{
		}

		#region Private Methods, Variables, Properties
		/// <summary>
		/// Supplies the column metadata that the base class and Common.GetColumnMaxLength use.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return ApprovalProcessMetadata.Meta(); }
		}
		#endregion		
		
		/// <summary>
		/// Shares the same query field as Query, so filters added through either one apply to the
		/// next load.
		/// </summary>
		protected override esApprovalProcessQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ApprovalProcessQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		/// <summary>
		/// Created on first use and reused afterwards, so Where clauses build up across calls until
		/// QueryReset.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ApprovalProcessQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ApprovalProcessQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Drops the stored query so the next Query read starts without earlier filters.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Allows you to extend the query before it is executed.
		/// </summary>
		/// <param name="query">The query to extend.</param>
		public bool Load(ApprovalProcessQuery query)
		{
			// Replaces the stored query with the caller's, prepares it, and loads through it; the
			// result tells whether rows were found.
			this.query = query;
			this.InitQuery(this.query);
			return (this.Query.Load());
		}

        /// <summary>
        /// Backing field for Query and GetDynamicQuery, reset by QueryReset and replaced by
        /// Load(query).
        /// </summary>
        private ApprovalProcessQuery query;
		#endregion // Esoteric Nonsense
	}
}
