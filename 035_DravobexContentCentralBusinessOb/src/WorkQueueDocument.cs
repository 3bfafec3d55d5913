/*
 * Manages work queue assignments of documents or packets to a user or a group, as an entity built
 * on a generated esWorkQueueDocument base. CreateNew and UpdateExpiration save the row, add a
 * minor DocumentVersion whose details are wrapped by DetailsToXml, and, for new rows, fire a
 * workflow arrival event. RemoveFromUser deletes rows or records group completions, then logs and
 * fires departure events. ShareDocumentToRecipient queues documents to an existing or new guest
 * user and sends one combined notification. Save triggers SendMessage when the isNew flag is set,
 * and SendMessage notifies users, group members and their substitutes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the database table WorkQueueDocument.
	/// </summary>
	[Serializable]
	public class WorkQueueDocument : esWorkQueueDocument
	{
		/// <summary>
		/// Holds one share target, keyed by email address. ExistingUserId stays null when no
		/// account exists yet; ShareDocumentToRecipient and
		/// LicenseAllowsCreationOfAllNeededGuestUsers treat that as "a guest user must be created".
		/// CompareTo lowercases both addresses, so sorting ignores case: "B@x" sorts after "a@x".
		/// </summary>
		[Serializable]
		public class Recipient : IComparable<Recipient>
		{
			public Recipient(string emailAddress)
			{
				this.EmailAddress = emailAddress;
			}

			private Guid? _ExistingUserId = null;
			public Guid? ExistingUserId
			{
				get { return _ExistingUserId; }
				set { _ExistingUserId = value; }
			}

			private string _EmailAddress = "";
			public string EmailAddress
			{
				get { return _EmailAddress; }
				set { _EmailAddress = value; }
			}

			private string _ExistingUserName = "";
			public string ExistingUserName
			{
				get { return _ExistingUserName; }
				set { _ExistingUserName = value; }
			}

			public int CompareTo(Recipient other)
			{
				string s1 = EmailAddress.ToLower();
				string s2 = other.EmailAddress.ToLower();

				return s1.CompareTo(s2);
			}
		}

		/// <summary>
		/// Describes one document offered for sharing. CanShare decides whether
		/// ShareDocumentToRecipient queues it, and CanShareShortLink decides whether a direct short
		/// link built from ShortLinkId is added. The Document property loads the entity by DocId on
		/// first access and caches it, so later reads cost no query.
		/// </summary>
		[Serializable]
		public class DocumentToShare
		{
			public DocumentToShare(bool CanShare, bool canShareShortLink, string shortLinkId, Guid docId, Guid docTypeId, string docName)
			{
				this.CanShare = CanShare;
				this.CanShareShortLink = canShareShortLink;
				this.ShortLinkId = shortLinkId;
				this.DocId = docId;
				this.DocTypeId = docTypeId;
				this.DocName = docName;
			}

			public bool CanShare { get; set; }
			public bool CanShareShortLink { get; set; }
			public string ShortLinkId { get; set; }
			public Guid DocId { get; set; }
			public Guid DocTypeId { get; set; }
			public string DocName { get; set; }
			
			private Document _document;
			public Document Document
			{
				get
				{
					if (_document == null)
					{
						_document = new Document();
						_document.LoadByPrimaryKey(DocId);
					}

					return _document;
				}
			}
		}

		/// <summary>
		/// Names written to the Type column by Save; TypeEnum parses that text back, so the member
		/// names must match the stored strings.
		/// </summary>
		public enum MemberType 
		{
			[EnumLocalization("SR_WorkQueueDocument_MemberType_User")]
			User, 
			[EnumLocalization("SR_WorkQueueDocument_MemberType_Group")]
			Group
		}
		/// <summary>
		/// Fill values Save writes when no valid expiration interval is set, in place of a real
		/// multiplier and minute count.
		/// </summary>
		public static int MaxMultiplier = 999;
		public static int MaxIntervalInMinutes = 999999;
		/// <summary>
		/// Builds a new dictionary on every read, mapping each interval to the minutes in one unit.
		/// Month and Year use averages: 525960 is 365.25 × 1440, and 43830 is 525960 / 12.
		/// </summary>
		public static Dictionary<WorkQueueIntervalType, int> WorkQueueIntervalTypeInMinutes
		{
			get
			{
				Dictionary<WorkQueueIntervalType, int> ret = new Dictionary<WorkQueueIntervalType, int>();
				ret.Add(WorkQueueIntervalType.Minute, 1);
				ret.Add(WorkQueueIntervalType.Hour, 60);
				ret.Add(WorkQueueIntervalType.Day, 1440);
				ret.Add(WorkQueueIntervalType.Week, 10080);
				ret.Add(WorkQueueIntervalType.Month, 43830);
				ret.Add(WorkQueueIntervalType.Year, 525960);

				return ret;
			}
		}

		/// <summary>
		/// Set by AddNew and overwritten by CreateNew; when true after base.Save, Save sends the
		/// assignment notification.
		/// </summary>
		private bool isNew;
		private WorkQueueDocumentCompletionCollection _WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId;
		private WorkQueueDocumentQuery query;

		/// <summary>
		/// Marks the row as new so that the next Save sends a notification unless the caller clears
		/// isNew first, as CreateNew does when sendMessage is false.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			isNew = true;
		}

		/// <summary>
		/// Normalizes derived columns only for added or modified rows, then persists, then
		/// notifies. The notification runs after base.Save so the row exists when SendMessage loads
		/// related users.
		/// </summary>
		public override void Save()
		{
			if (this.es.RowState == DataRowState.Added ||
				this.es.RowState == DataRowState.Modified)
			{
				// UserId is checked first, so a row carrying both ids is typed as User.
				if (UserId != null) Type = MemberType.User.ToString();
				else if (GroupId != null) Type = MemberType.Group.ToString();
				// Stores the minutes of one unit of the interval, not multiplied: a Day interval
				// with multiplier 3 stores 1440.
				if (ExpirationIntervalAsEnum != null)
				{
					ExpirationIntervalInMinutes = WorkQueueIntervalTypeInMinutes[ExpirationIntervalAsEnum.Value];
				}
				else
				{
					// When ExpirationInterval is empty or unparseable, the row is rewritten with
					// the fill values, so a multiplier of 0 set by UpdateExpiration becomes 999
					// here.
					ExpirationMultiplier = MaxMultiplier;
					ExpirationInterval = "";
					ExpirationIntervalInMinutes = MaxIntervalInMinutes;
				}
			}

			base.Save();

			if (isNew) SendMessage();
		}

		/// <summary>
		/// Parses the Type text set by Save; Type must hold "User" or "Group".
		/// </summary>
		public MemberType TypeEnum
		{
			get { return (MemberType)Enum.Parse(typeof(MemberType), Type); }
		}

		/// <summary>
		/// Returns the id that matches TypeEnum, or null if the enum somehow holds neither value.
		/// </summary>
		public Guid ? AssigneeId
		{
			get
			{
				if (TypeEnum == MemberType.User) return UserId;
				else if (TypeEnum == MemberType.Group) return GroupId;
				else return null;
			}
		}

		/// <summary>
		/// Converts the stored ExpirationInterval text back to the enum; an empty or unrecognized
		/// string gives null, which Save and ExpirationAsText treat as "no expiration".
		/// </summary>
		public WorkQueueIntervalType? ExpirationIntervalAsEnum
		{ 
			get 
			{
				WorkQueueIntervalType tryParseOutput;
				if (Enum.TryParse(ExpirationInterval, out tryParseOutput))
				{
					return tryParseOutput;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Wraps ExpirationAsText in the localized expiration header used in notification bodies
		/// and version details.
		/// </summary>
		public string ExpirationAsTextWithHeader
		{
			get { return String.Format(ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_Expiration, ExpirationAsText); }
		}
		/// <summary>
		/// Gives the localized "none" text when there is no interval; otherwise the multiplier, a
		/// space and the lowercased localized interval name, with multiplier &gt; 1 passed as the
		/// flag to ToLocalizedString. Multiplier 3 with Day gives "3 " followed by that name. A set
		/// interval assumes ExpirationMultiplier has a value.
		/// </summary>
		public string ExpirationAsText
		{
			get
			{
				return (ExpirationIntervalAsEnum == null) ? ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_None :
					String.Format("{0} {1}", ExpirationMultiplier.ToString(), ((WorkQueueIntervalType)this.ExpirationIntervalAsEnum).ToLocalizedString<WorkQueueIntervalType>(ExpirationMultiplier.Value > 1).ToLower());
			}
		}

		/// <summary>
		/// A row belongs to a packet exactly when PacketTemplateId is set, as CreateNew does when a
		/// Packet is passed.
		/// </summary>
		public bool IsPacket
		{
			get { return PacketTemplateId != null; }
		}

		/// <summary>
		/// Adds conditions to this instance's cached Query and loads it; returns whether a row was
		/// found. Every caller in this file uses a fresh instance.
		/// </summary>
		public bool LoadByDocumentAndUser(Guid docId, Guid userId)
		{
			this.Query.Where(this.Query.DocumentId == docId, this.Query.UserId == userId);
			return this.Query.Load();
		}

		/// <summary>
		/// Group counterpart of LoadByDocumentAndUser, matching on GroupId instead of UserId.
		/// </summary>
		public bool LoadByDocumentAndGroup(Guid docId, Guid groupId)
		{
			this.Query.Where(this.Query.DocumentId == docId, this.Query.GroupId == groupId);
			return this.Query.Load();
		}

		/// <summary>
		/// Creates and saves one assignment, then logs it and raises the arrival event, in that
		/// order. The version and workflow steps read UpToDocumentByDocumentId, UpToGroupByGroupId
		/// and UpToUserByUserId, which need the foreign keys set above. actingUser must have an Id.
		/// allowGuestViewing goes to Shared.
		/// </summary>
		public static void CreateNew(Guid documentId, Packet packet, Guid id, MemberType memberType, WorkQueueIntervalType? expirationInterval, int? expirationMultiplier, User actingUser, bool allowGuestViewing, bool sendMessage, bool isWorkflowAction)
		{
			bool isPacket = (packet != null);
			
			WorkQueueDocument wqd = new WorkQueueDocument();
			wqd.AddNew();
			wqd.DocumentId = documentId;
			wqd.Shared = allowGuestViewing;
			if (memberType == MemberType.Group)
			{
				wqd.GroupId = id;
			}
			else if (memberType == MemberType.User)
			{
				wqd.UserId = id;
			}

			// Tracks whether an expiration was given, so the version detail text includes it only
			// in that case.
			bool setExpirationDetail = false;
			if (isPacket)
			{
				wqd.PacketTemplateId = packet.PacketTemplateId;
				wqd.PacketTemplateKeyFieldValue = packet.PacketTemplateKeyFieldValue;
			}
			// Both interval and multiplier are needed; if either is null the columns stay empty
			// and Save writes the fill values.
			if (expirationInterval != null && expirationMultiplier != null)
			{
				// Sql enum is stored as string since it is convenient to store with no further lookup and we cannot add a new enum type without requiring system db change
				setExpirationDetail = true;
				wqd.ExpirationMultiplier = expirationMultiplier;
				wqd.ExpirationInterval = expirationInterval.ToString();
			}

			// Replaces the true that AddNew set, so Save notifies only when the caller asks for
			// it.
			wqd.isNew = sendMessage;

			// Saved before the version log so the assignment exists and its related rows can be
			// loaded.
			wqd.Save();

			// assign version (&workflow) for ARRIVAL
			DocumentVersion dv = wqd.UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.WorkQueueAssign, isWorkflowAction);
			
			// Picks the packet or document wording. The format below fills {0} with the lowercase
			// member kind and {1} with the group name or the user's domain name.
			string baseMsg = isPacket ?
				ResourceFiles.LocalizedResources.SR_WorkQueueDocument_PacketAssignedWorkQOf :
				ResourceFiles.LocalizedResources.SR_WorkQueueDocument_DocAssignedWorkQOf;

			string details = String.Format(baseMsg,
				// instead of if(usertype)group else user
				(memberType == WorkQueueDocument.MemberType.Group ? ResourceFiles.LocalizedResources.SR_WorkQueueDocument_GroupLower : ResourceFiles.LocalizedResources.SR_WorkQueueDocument_UserLower),
				(memberType == WorkQueueDocument.MemberType.Group ? wqd.UpToGroupByGroupId.Name : wqd.UpToUserByUserId.DomainUserName)
			);
			// Appends, for example, the header plus "3 days" to the detail text stored in the
			// version.
			if (setExpirationDetail) details = details + " " + wqd.ExpirationAsTextWithHeader;
			dv.XmlKeyValuePairs = DetailsToXml(details);

			dv.Save();
			
            // arrival of a work queue document
            wqd.CreateArrivalWorkflowEvent(actingUser.Id.Value);
		}

        /// <summary>
        /// Sends the assignment notification for a row already committed, such as one created with
        /// sendMessage false. It silently does nothing when no row matches the document and
        /// recipient.
        /// </summary>
        public static void SendCommittedAssignmentNotification(Guid documentId, Guid recipientId, MemberType memberType)
        {
            WorkQueueDocument wqd = new WorkQueueDocument();
            bool wqdLoaded = memberType == MemberType.User ? wqd.LoadByDocumentAndUser(documentId, recipientId) : wqd.LoadByDocumentAndGroup(documentId, recipientId);
            if (wqdLoaded) wqd.SendMessage();
        }

		/// <summary>
		/// Changes the expiration of a loaded row and logs it as a minor version. It returns early
		/// when nothing is loaded. A null interval clears ExpirationInterval and sets the
		/// multiplier to 0, which Save then replaces with the fill values. A non-null interval
		/// needs a non-null multiplier because of the cast.
		/// </summary>
		public void UpdateExpiration(WorkQueueIntervalType? interval, int? multiplier, User actingUser, bool isWorkflowAction)
		{
			if (!this.es.HasData) return;
			this.ExpirationInterval = interval != null ? interval.ToString() : "";
			this.ExpirationMultiplier = (interval != null ? (int)multiplier : 0);
			// Save failures are swallowed, so the version log below is written even if the row was
			// not updated.
			try
			{
				this.Save();
			}
			catch
			{
			}

			// update log
			DocumentVersion dv = this.UpToDocumentByDocumentId.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.WorkQueueExpirationAssign, isWorkflowAction);
			string details = String.Format(ResourceFiles.LocalizedResources.SR_WorkQueueDocument_ExpirationChanged, this.ExpirationAsText);
			dv.XmlKeyValuePairs = DetailsToXml(details);
			dv.Save();
		}

		/// <summary>
		/// Removes a document from one user's queue. Rows typed User are deleted outright. A Group
		/// row is deleted only when every other member has completed; otherwise a completion row is
		/// recorded for this user. The document gets one version for the user, plus one per group
		/// row deleted, and a departure event is raised for each.
		/// </summary>
		public static void RemoveFromUser(Guid documentId, Guid userId, Guid actingUserId, bool isWorkflowAction)
		{
			// Group members can remove the work queue item for their group. If the
			// remover is the last of a group to complete (remove) the wqi, then we allow
			// removal of the entire work queue item. Otherwise, we record their own 
			// completion
			Dictionary<Guid, Guid> documentIdsWithGroupId = new Dictionary<Guid, Guid>();

			WorkQueueDocumentCollection wdc = new WorkQueueDocumentCollection();
			wdc.LoadAllByDocumentAndUser(documentId, userId);
			foreach (WorkQueueDocument wqd in wdc)
			{
				// TypeEnum reads the stored Type column, which Save fills for every saved row.
				if (wqd.TypeEnum == MemberType.User) wqd.MarkAsDeleted();
				else if (wqd.TypeEnum == MemberType.Group)
				{
					// Deleting the group row ends it for the whole group, so the group is recorded
					// to be logged and announced below.
					if (
						WorkQueueDocumentCompletionCollection.AllOtherGroupMembersHaveCompleted(wqd.Id.Value, wqd.GroupId.Value, userId)
						)
					{
						documentIdsWithGroupId.Add(documentId, wqd.GroupId.Value);

						wqd.MarkAsDeleted();
					}
					else
					{
						// Saved immediately and independently of wdc, so the user's completion
						// persists even though the group row stays.
						WorkQueueDocumentCompletion wdce = new WorkQueueDocumentCompletion();
						wdce.WorkQueueDocumentId = wqd.Id.Value;
						wdce.UserId = userId;
						wdce.Save();
					}
				}
			}
			// Persists the MarkAsDeleted calls made in the loop.
			wdc.Save();

			// log that this was removed from one person (userIdToRemove)
			Document doc = new Document();
			doc.LoadByPrimaryKey(documentId);
			User userRemovedWorkQueue = new User();
			userRemovedWorkQueue.LoadByPrimaryKey(userId);
			User actingUser = new User();
			actingUser.LoadByPrimaryKey(actingUserId);
			DocumentVersion dv = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.WorkQueueRemove, isWorkflowAction);
			string removalFromUser = String.Format(ResourceFiles.LocalizedResources.SR_DocRemovedWorkQOfUser, userRemovedWorkQueue.DomainUserName);
			// Adds the localized admin note when someone other than the removed user performed the
			// removal.
			if (actingUserId != userId) removalFromUser = removalFromUser + " " + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_ActionByAdmin;
			dv.XmlKeyValuePairs = DetailsToXml(removalFromUser);
			dv.Save();

            // work queue document departure, OR, work queue document departure
            CreateDepartureWorkflowEvent(documentId, userId, null, actingUserId);

			// also log each time a group wqdocument is completely deleted (and include the group name)
			foreach (KeyValuePair<Guid, Guid> entry in documentIdsWithGroupId)
			{
				// A fresh Document is loaded per entry. Entries whose document or group cannot be
				// loaded are skipped without a log or an event.
				doc = new Document();
				if (doc.LoadByPrimaryKey(entry.Key))
				{
					Group g = new Group();
					if (g.LoadByPrimaryKey(entry.Value))
					{
						dv = doc.AddVersionMinor(actingUser.DomainUserName, DocumentVersion.ActionEnum.WorkQueueRemove, isWorkflowAction);
						removalFromUser = String.Format(ResourceFiles.LocalizedResources.SR_DocRemovedWorkQOfGroup, g.Name);
						if (actingUserId != userId) removalFromUser = removalFromUser + " " + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_ActionByAdmin;
						dv.XmlKeyValuePairs = DetailsToXml(removalFromUser);
						dv.Save();

                        // work queue document departure, OR, work queue document departure
                        CreateDepartureWorkflowEvent(documentId, null, g.Id.Value, actingUserId);
					}
				}
			}
		}

		/// <summary>
		/// Queues a workflow arrival trigger, only for the Hosting and Ultimate license editions.
		/// Parameters are passed as strings, with GUIDs in "N" format (32 hex digits, no hyphens).
		/// The document and its doc type must exist, since CatalogId and DocTypeId are read with
		/// .Value.
		/// </summary>
		public void CreateArrivalWorkflowEvent(Guid actingUserId)
		{
			Licensing.UserLicense license = new Licensing.UserLicense();
			if (license.Edition == Licensing.ContentCentralEdition.Hosting || license.Edition == Licensing.ContentCentralEdition.Ultimate)
			{
				// trigger for workflow:
				WorkflowTrigger.WorkQueueArrival.DocType wqa = new WorkflowTrigger.WorkQueueArrival.DocType(null, false);

				Dictionary<string, string> parms = new Dictionary<string, string>();
				parms.Add("CatalogId", this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
				parms.Add("DocTypeId", this.UpToDocumentByDocumentId.DocTypeId.Value.ToString("N"));
				parms.Add("DocTypeFieldValues", Document.FieldsByIdToXml(this.UpToDocumentByDocumentId.GetFieldsAndValues(DocTypeFieldLineItemType.Both)));

				// At most one assignee id is sent, and UserId wins when both are set, matching the
				// order used in Save.
				if (this.UserId != null) parms.Add("WorkQueueDocumentUserId", this.UserId.Value.ToString("N"));
				else if (this.GroupId != null) parms.Add("WorkQueueDocumentGroupId", this.GroupId.Value.ToString("N"));
				parms.Add("UserId", actingUserId.ToString("N"));

				// Packet rows also pass the packet template id and key value so the workflow can
				// identify the packet.
				if (this.PacketTemplateId != null)
				{
					parms.Add("paramPacketTemplateId", this.PacketTemplateId.Value.ToString("N"));
					parms.Add("paramPacketTemplateKeyFieldValue", this.PacketTemplateKeyFieldValue);
				}

				// The trigger is bound to this row's document; the two boolean arguments are
				// passed unchanged to CreateServiceCommand.
				wqa.CreateServiceCommand(this.DocumentId.Value, true, false, parms);
			}
		}

        /// <summary>
        /// Departure counterpart of CreateArrivalWorkflowEvent, called after a row may already be
        /// deleted, so it takes ids instead of reading this entity. It does nothing if the document
        /// cannot be loaded or the edition is not Hosting or Ultimate.
        /// </summary>
        public static void CreateDepartureWorkflowEvent(Guid documentId, Guid? userId, Guid? groupId, Guid actingUserId)
        {
            Licensing.UserLicense license = new Licensing.UserLicense();
            if (license.Edition == Licensing.ContentCentralEdition.Hosting || license.Edition == Licensing.ContentCentralEdition.Ultimate)
            {
                Document doc = new Document();
                if (doc.LoadByPrimaryKey(documentId))
                {
                    // trigger for workflow:
                    WorkflowTrigger.WorkQueueDeparture.DocType wqa = new WorkflowTrigger.WorkQueueDeparture.DocType(null, false);

                    Dictionary<string, string> parms = new Dictionary<string, string>();
                    parms.Add("CatalogId", doc.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
                    parms.Add("DocTypeId", doc.DocTypeId.Value.ToString("N"));
                    parms.Add("DocTypeFieldValues", Document.FieldsByIdToXml(doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both)));

                    // Unlike arrival, user and group ids are added independently; RemoveFromUser
                    // passes exactly one of them per call.
                    if (userId != null) parms.Add("WorkQueueDocumentUserId", userId.Value.ToString("N"));
                    if (groupId != null) parms.Add("WorkQueueDocumentGroupId", groupId.Value.ToString("N"));
                    parms.Add("UserId", actingUserId.ToString("N"));

                    wqa.CreateServiceCommand(documentId, true, false, parms);
                }
            }
        }

		/// <summary>
		/// Shares a list of documents with one recipient. The recipient resolves to an existing
		/// user or a newly created guest. Each shareable document not already queued to that user
		/// gets a new assignment. One combined notification follows, then an optional address book
		/// entry. Assignments are created with sendMessage false, so the per-row SendMessage path
		/// is not used.
		/// </summary>
		public static void ShareDocumentToRecipient(List<DocumentToShare> documentsToShare, Recipient recipient, WorkQueueIntervalType? expirationInterval, int? expirationMultiplier, User currentUser, string ipAddress, string ccURL, Action abortActionToExecuteWhenNoDocTypeIdsShared, bool addRecipientEmailAddressesToCurrentUserAddressBook, string reasonForAccess_optional = null)
		{
			User guestUser = new User();

            // Existing recipients are loaded by id; otherwise a guest account is created with the
            // email address as both user name and email.
            if (recipient.ExistingUserId != null) guestUser.LoadByPrimaryKey((Guid)recipient.ExistingUserId);
			else
			{
                // new guest user:
                guestUser.AddNew();
                guestUser.Guest = true;
				guestUser.UserName = recipient.EmailAddress;
				// The plain password is kept only to mail it in the welcome message below.
				string password = guestUser.GenerateAndAssignRandomPassword(false);
				guestUser.Email = recipient.EmailAddress;
				guestUser.AllowChangePassword = true;
				guestUser.AllowUpdateProfile = true;
				// Work queue notices and email copies are turned on, so
				// SendNewGuestUserNotification sends its email copy for new guests.
				guestUser.UserOptions.NotifyWorkQueue = true;
				guestUser.UserOptions.SendCopyToEmail = true;
                guestUser.Save();

                SendNewGuestUserNotification(guestUser, password, ccURL);
			}


			// share each document
			List<Guid> docTypesSharedAlready = new List<Guid>();
			// v has expiration fields; preferred: pass as arg, but possibly zero docs to share
			WorkQueueIntervalType? v_expirationInterval = null;
			int? v_expirationMultiplier = null;
			string packetDocumentLinks = "";
			foreach (DocumentToShare dts in documentsToShare)
			{
				if (dts.CanShare)
				{
					WorkQueueDocument workQueueDocument = new WorkQueueDocument();
					// Documents already in the guest's queue are skipped entirely: no new
					// assignment, no link and no doc type defaults.
					if (workQueueDocument.LoadByDocumentAndUser(dts.DocId, guestUser.Id.Value) == false)
					{
						// Guest viewing is allowed (Shared = true), no per-row message is sent and
						// the action is not marked as a workflow action.
						WorkQueueDocument.CreateNew(dts.DocId, null, guestUser.Id.Value, WorkQueueDocument.MemberType.User, expirationInterval, expirationMultiplier, currentUser, true, false, false);
						// Records the expiration only once at least one assignment is made, so the
						// notification shows "none" when nothing new was queued.
						v_expirationMultiplier = expirationMultiplier ?? null;
						v_expirationInterval = expirationInterval ?? null;

						// Every queued document gets a link to the work queue page under ccURL,
						// with its name HTML-encoded; ccURL is expected to end with a slash.
						packetDocumentLinks = packetDocumentLinks +  ResourceFiles.LocalizedResources.SR_ShortLinkDocument_SendMessage_WorkQueueColon + " <a href=\"" + ccURL + "WorkQueue/WorkQueue.aspx\">" + HttpUtility.HtmlEncode(dts.DocName) + "</a><br />";
						if (dts.CanShareShortLink) packetDocumentLinks = packetDocumentLinks + ResourceFiles.LocalizedResources.SR_ShortLinkDocument_SendMessage_DirectColon + " " + GetShortLinkAnchorAndBreak(dts, ccURL);
						packetDocumentLinks = packetDocumentLinks + "<br />";

						// Admin default fields are applied once per doc type, even when several
						// shared documents share it.
						if (!docTypesSharedAlready.Contains(dts.DocTypeId))
						{
                            docTypesSharedAlready.Add(dts.DocTypeId);

                            // use admin defaults for HIERARCHY, SEARCH, & RESULT
                            DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsUsingAdminDefaults(dts.DocTypeId, guestUser.Id.Value);
						}
					}
				}
			}
		    // An empty docTypesSharedAlready means nothing new was queued. With an abort callback,
		    // the method calls it and returns before notifying or touching the address book.
		    // Without one, the notification is still sent with empty links.
		    if (docTypesSharedAlready.Count < 1 && abortActionToExecuteWhenNoDocTypeIdsShared != null)
		    {
		        abortActionToExecuteWhenNoDocTypeIdsShared();
                return;
            }

			// notify
			SendSharedDocumentNotification(documentsToShare, currentUser, ipAddress, guestUser, v_expirationInterval, v_expirationMultiplier, packetDocumentLinks, reasonForAccess_optional);

			// save to address book
			if (addRecipientEmailAddressesToCurrentUserAddressBook && !string.IsNullOrEmpty(recipient.EmailAddress))
			{
                UserAddressBookItem.AddEmailAddressToAddressBookIfNotExists(currentUser, recipient.EmailAddress);
			}
		}

        /// <summary>
        /// Writes one Email audit entry for a shared document, including recipient, subject, body
        /// and optional reason. The document's current major version must exist to build the path.
        /// Save errors are swallowed, so logging never interrupts sending.
        /// </summary>
        public static void LogShareEmailDistribution(User currentUser, Document doc, string ipAddress, string emailAddress, string emailSubject, string emailBody, string reasonForAccess_optional = null)
        {
            LogEntry le = new LogEntry();
            le.AddNew();
            le.UserId = currentUser.Id.Value;
            le.DomainUserName = currentUser.DomainUserName;
            le.IPAddress = ipAddress;
            le.Action = LogEntry.ActionType.Email.ToString();
            le.DocumentPath = doc.CurrentVersionMajor.GetDocPath();
            le.EmailRcpt = emailAddress;
            le.EmailSubj = emailSubject;
            le.EmailBody = emailBody;
            le.ReasonForAccess = reasonForAccess_optional;
            try
            {
                le.Save();
            }
            catch (Exception)
            {
            }
        }

		/// <summary>
		/// Only the Named user model is limited; any other model returns true. Each recipient
		/// without an existing user counts as one new guest, and the comparison is strict. With 8
		/// licensable users and NumberOfUsers 10, 1 new guest passes (9 &lt; 10) and 2 fail (10
		/// &lt; 10).
		/// </summary>
		public static bool LicenseAllowsCreationOfAllNeededGuestUsers(List<WorkQueueDocument.Recipient> RecipientCollection)
		{
			bool result = true;
			Dravobex.ContentCentral.BusinessObjects.Licensing.UserLicense license = new Licensing.UserLicense();
			if (license.UserModel == Licensing.UserModel.Named)
			{
				// Do we have enough left in our license count to share to all these given recipients?
				int newGuestUsersNeeded = 0;
				foreach (WorkQueueDocument.Recipient recipient in RecipientCollection)
				{
					if (recipient.ExistingUserId == null) newGuestUsersNeeded++;
				}

				result = ((User.TotalLicensableUserCount() + newGuestUsersNeeded) < license.NumberOfUsers);
			}

			return result;
		}

		/// <summary>
		/// Welcomes a new guest with the user name, plain password and login address, built once as
		/// plain text and once as HTML. The email copy is sent only when SendCopyToEmail is true.
		/// The in-app UserMessage is always attempted. Failures in either are ignored.
		/// </summary>
		private static void SendNewGuestUserNotification(User guestUser, string password, string ccURL)
		{
			Uri loginURL = new Uri(ccURL);
			string url = loginURL.AbsoluteUri;
			// Guarantees exactly one slash before Login.aspx: a base ending in "/cc" becomes
			// "/cc/Login.aspx", and one already ending in "/" is not doubled.
			if (!url.EndsWith("/")) url = url + "/";
			url = url + "Login.aspx";

			string msg = ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_AddedAsGuest + "\n\n";
			msg = msg + ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_LoginAndChangePassword + "\n\n";
			msg = msg + String.Format(ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_UserName, guestUser.UserName) + "\n";
			msg = msg + String.Format(ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_Password, password) + "\n";
			msg = msg + String.Format(ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_Login, url) + "\n\n";
			msg = msg + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "\n\n--Content Central";

			string msg_html = ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_AddedAsGuest + "</p><p>";
			msg_html = msg_html + ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_LoginAndChangePassword + "</p><p>";
			msg_html = msg_html + String.Format(ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_UserName, HttpUtility.HtmlEncode(guestUser.UserName)) + "<br />";
			msg_html = msg_html + String.Format(ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_Password, HttpUtility.HtmlEncode(password)) + "<br />";
			msg_html = msg_html + "<a>" + String.Format(ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_Login, url) + "</a></p><p>";
			msg_html = msg_html + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p><p>--Content Central</p>";
			
			string subject = ResourceFiles.LocalizedResources.SR_NewGuestUserMessage_Subject;
			string html = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
				"<html xmlns='http://www.w3.org/1999/xhtml'><head>" +
				"\t<title>" + subject + "</title>" +
				"\t<style type='text/css'>" +
				"\t<!--" +
				"\t\tp {" +
				"\t\t\tcolor: #303030;" +
				"\t\t}" +
				"\t-->" +
				"\t</style></head><body>" + msg_html + "</body></html>";


			// A null option means no email; only an explicit true sends one.
			if (guestUser.UserOptions.SendCopyToEmail != null)
			{
				if (guestUser.UserOptions.SendCopyToEmail == true)
				{
					try
					{
						Chilkat.Email email = Messaging.CreateEmail(guestUser.Id.Value, Guid.Empty, null, subject, html, msg);
						Messaging.SendEmailAsync(email);
					}
					catch
					{
					}
				}
			}


			// Stored as an in-app message with the HTML body, separately from the email.
			try
			{
				UserMessage um = new UserMessage();
				um.AddNew();
				um.UserId = guestUser.Id;
				um.FromName = "Content Central";
				um.Subject = subject;
				um.BodyHtml = msg_html;
				um.Save();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sends the combined share notice to the recipient in the recipient's language and logs
		/// one audit entry per element of documentsToShare. It returns early when the user has no
		/// email address. Send and log errors are caught and passed to LogHelper.
		/// </summary>
		private static void SendSharedDocumentNotification(List<DocumentToShare> documentsToShare, User currentUser, string ipAddress, User recipientUser, WorkQueueIntervalType? expirationIntervalAsEnum, int? expirationMultiplier, string documentLinks, string reasonForAccess_optional = null)
		{
            // can't send email to empty address
            if (string.IsNullOrEmpty(recipientUser.Email)) return;

			// Resource strings inside this block resolve in the recipient's language; the scope
			// ends when the block exits.
			using(new CultureScope(recipientUser.UserOptions.LanguageEnum))
			{
				string subject = "Content Central - " + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_NewDoc;
                // Count includes every DocumentToShare passed, shared or not, so two entries
                // select the multiple wording.
                string docOrPacket = (documentsToShare.Count > 1) ? ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_Body_Multiple : ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_Body_Single;
                string words = (documentsToShare.Count > 1) ? ResourceFiles.LocalizedResources.SR_DocumentsLower : ResourceFiles.LocalizedResources.SR_DocumentLower;

                // message for email (text/html & plain text)
                string msg = "{0}:\n\n" + docOrPacket + "\n\n{2}\n{3}\n\n" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "\n\n--Content Central";

				string expiration = "";
				if (expirationIntervalAsEnum == null)
				{
					expiration = ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_None;
				}
				else
				{
					expiration = String.Format("{0} {1}", expirationMultiplier.ToString(), ((WorkQueueIntervalType)expirationIntervalAsEnum).ToLocalizedString<WorkQueueIntervalType>((expirationMultiplier.Value > 1)).ToLower());
				}

				string document_expiration = String.Format(ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_Expiration, expiration);

				// {2} receives documentLinks, which is already HTML, also in the plain text body.
				msg = String.Format(msg, recipientUser.DomainUserName,
                    words,
					documentLinks,
					document_expiration);
				

				// message for logging (html only)
				string msg_html = "<p>{0}:</p><p>" + docOrPacket + "</p><p><strong>{2}</strong><br />{3}</p><p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p><p>--Content Central</p>";
                msg_html = String.Format(msg_html, HttpUtility.HtmlEncode(recipientUser.DomainUserName),
                    words,
                    documentLinks,
					document_expiration);
				string html = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
					"<html xmlns='http://www.w3.org/1999/xhtml'><head>" +
					"\t<title>" + subject + "</title>" +
					"\t<style type='text/css'>" +
					"\t<!--" +
					"\t\tp {" +
					"\t\t\tcolor: #303030;" +
					"\t\t}" +
					"\t-->" +
					"\t</style></head><body>" + msg_html + "</body></html>";

				try
				{
					Chilkat.Email email = Messaging.CreateEmail(recipientUser.Id.Value, Guid.Empty, null, subject, html, msg);
					Messaging.SendEmailAsync(email);

					// Logging runs after the send call inside the same try, so an exception from
					// sending skips all log entries.
					foreach (DocumentToShare dts in documentsToShare)
					{
						 LogShareEmailDistribution(currentUser, dts.Document, ipAddress, recipientUser.Email, subject, msg, reasonForAccess_optional);
					}
				}
				catch (Exception ex)
				{
					LogHelper.Log(ex);
				}
			}
		}

		/// <summary>
		/// Concatenates the server address and ShortLinkId directly, so the address must already
		/// end where the id begins, for example with a slash. The link text repeats the address and
		/// ends with a line break.
		/// </summary>
		public static string GetShortLinkAnchorAndBreak(DocumentToShare dts, string shortLinkServerUrl)
		{
			string shortLink = shortLinkServerUrl + dts.ShortLinkId;
			return "<a href=\"" + shortLink + "\">" + shortLink + "</a><br />";
		}

		/// <summary>
		/// Notifies the assignee of this row. A User row notifies that user; a Group row notifies
		/// every member LoadCustom returns. Each base user is mapped to the users who receive mail
		/// for them, and each receives an email copy and an in-app message in the base user's
		/// language. The message text is built from this row's expiration and the current major
		/// version's file name.
		/// </summary>
		private void SendMessage()
		{
			string subject = "";
			if (IsPacket)
				subject = "Content Central - " + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_NewPacket;
			else
				subject = "Content Central - " + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_NewDoc;
			
			DocumentVersion dv = new DocumentVersion();
			string baseName = "";
			// baseName stays empty when no current major version loads, leaving the document name
			// blank in the message.
			if (dv.LoadCurrentMajor(DocumentId.Value))
			{
				baseName = dv.DocumentVersionFile.BaseName;
			}

			List<User> recipientBaseUsers = new List<User>();

			// TypeEnum needs the Type column, which Save has just filled for added rows.
			if (TypeEnum == MemberType.User)
			{
				recipientBaseUsers.Add(this.UpToUserByUserId);
			}
			else if (TypeEnum == MemberType.Group)
			{
				UserCollection userColl = new UserCollection();
				if (this.GroupId != null)
				{
					if (userColl.LoadCustom((Guid)GroupId))
					{
						foreach (User user in userColl)
						{
							recipientBaseUsers.Add(user);
						}
					}
				}
			}


			Dictionary<Guid, UserOptions> idsToUserOptions = new Dictionary<Guid, UserOptions>();
		
			// Lookup user options in batches
			var userIds = recipientBaseUsers.Where(x => x.Id.HasValue).Select(x => x.Id.Value.ToString()).ToArray();
			// Options are loaded in chunks of at most 1000 ids per IN query: 2500 users take three
			// queries of 1000, 1000 and 500.
			const int MaxUserIdsEachInQuery = 1000;
			for (int i = 0; i < userIds.Length; i += MaxUserIdsEachInQuery)
			{
				var chunkOfUserIds = userIds.Skip(i).Take(MaxUserIdsEachInQuery).ToArray();

				UserOptionsCollection userOptionsColl = new UserOptionsCollection();
				userOptionsColl.Query.Where(userOptionsColl.Query.UserId.In(chunkOfUserIds));
				if (userOptionsColl.Query.Load())
				{
					foreach (UserOptions uo in userOptionsColl)
					{
						if (uo.UserId.HasValue)
						{
							idsToUserOptions[uo.UserId.Value] = uo;
						}
					}
				}
			}


			// Keys are the base users; each value lists the users who actually receive the notice
			// for that key.
			var userSubstitutesMap = UserSubstitute.GetSubstituteUsersList(recipientBaseUsers);

			foreach (var mapEntry in userSubstitutesMap)
			{
				var recipientBaseUser = mapEntry.Key;

				if (recipientBaseUser.Id.HasValue)
				{
					UserOptions useroptions;
					if (idsToUserOptions.TryGetValue(recipientBaseUser.Id.Value, out useroptions))
					{
						// A base user without an options row, or whose NotifyWorkQueue is null or
						// false, is skipped together with all of that user's mapped recipients.
						if (useroptions.NotifyWorkQueue.HasValue)
						{
							if (useroptions.NotifyWorkQueue.HasValue)
								if (!useroptions.NotifyWorkQueue.Value)
									continue;

							foreach (var recipientToReceiveMail in mapEntry.Value)
							{
								// Language comes from the base user's options even when a mapped
								// recipient receives the mail.
								using (
									new CultureScope(
										useroptions.LanguageEnum))
								{
									var docOrPacket = IsPacket
										? ResourceFiles.LocalizedResources.SR_PacketLower
										: ResourceFiles.LocalizedResources.SR_DocumentLower;

									// message for email (text/html & plain text)
									string msg = "{0}:\n\n" + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_Body_Single + "\n\n{2}\n{3}\n\n" +
												 ResourceFiles.LocalizedResources.SR_AutomatedMessage + "\n\n--Content Central";
									// {0} is the base user's name and {2} the file name.
									// ExpirationAsTextWithHeader is evaluated inside the culture
									// scope, so it is localized per recipient.
									msg = String.Format(msg, recipientBaseUser.DomainUserName, docOrPacket, baseName, ExpirationAsTextWithHeader);

									// message for logging (html only)
									string msg_html = "<p>{0}:</p><p>" + ResourceFiles.LocalizedResources.SR_WorkQueueDocument_SendMessage_Body_Single + "</p><p><strong>{2}</strong><br />" +
									"{3}</p><p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p><p>--Content Central</p>";
									msg_html = String.Format(msg_html, HttpUtility.HtmlEncode(recipientBaseUser.DomainUserName), docOrPacket, HttpUtility.HtmlEncode(baseName), ExpirationAsTextWithHeader);
									string html = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
										"<html xmlns='http://www.w3.org/1999/xhtml'><head>" +
										"\t<title>" + subject + "</title>" +
										"\t<style type='text/css'>" +
										"\t<!--" +
										"\t\tp {" +
										"\t\t\tcolor: #303030;" +
										"\t\t}" +
										"\t-->" +
										"\t</style></head><body>" + msg_html + "</body></html>";


									// The email copy follows the base user's SendCopyToEmail but
									// goes to the receiving user's id.
									if (useroptions.SendCopyToEmail != null)
									{
										if (useroptions.SendCopyToEmail == true)
										{
											try
											{
												Chilkat.Email email = Messaging.CreateEmail(
													recipientToReceiveMail.Id.Value, Guid.Empty, null, subject, html, msg);
												Messaging.SendEmailAsync(email);
											}
											catch
											{
											}
										}
									}

									// Each receiving user also gets an in-app message with the
									// HTML body; failures are ignored.
									try
									{
										var um = new UserMessage();
										um.AddNew();
										um.UserId = recipientToReceiveMail.Id.Value;
										um.FromName = "Content Central";
										um.Subject = subject;
										um.BodyHtml = msg_html;
										um.Save();
									}
									catch
									{
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Wraps text in a single WorkQueueDetails element with a Details attribute for
		/// DocumentVersion.XmlKeyValuePairs. XmlDocument escapes quotes and angle brackets in the
		/// attribute value. XmlToDetails reads it back.
		/// </summary>
		public static string DetailsToXml(string details)
		{
			XmlDocument xdoc = new XmlDocument();
			XmlNode node = xdoc.CreateElement("WorkQueueDetails");
			node = xdoc.AppendChild(node);

			XmlAttribute attr = xdoc.CreateAttribute("Details");
			attr.Value = details;
			node.Attributes.Append(attr);

			return xdoc.OuterXml;
		}

		/// <summary>
		/// Returns "" for null or empty input and for a root other than WorkQueueDetails; the name
		/// comparison is case-sensitive. Otherwise it returns the Details attribute value written
		/// by DetailsToXml.
		/// </summary>
		public static string XmlToDetails(string xml)
		{
			string _return = "";
			if (xml == null || xml.Length < 1) return _return;

			XmlDocument xdoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external resources referenced by the text.
			xdoc.XmlResolver = null;
			xdoc.LoadXml(xml);
			XmlElement root = xdoc.DocumentElement;
			if (root == null || String.Compare(root.Name, "WorkQueueDetails", false) != 0) return _return;
			XmlNode node = root.Attributes.GetNamedItem("Details");
			return node.Value;
		}

        /// <summary>
        /// Matches by exact, case-sensitive equality, unlike Recipient.CompareTo, which ignores
        /// case.
        /// </summary>
        public static System.Predicate<Recipient> FindByEmailAddressPredicate(string emailAddress)
        {
            return delegate(Recipient recipient) { return recipient.EmailAddress == emailAddress; };
        }

		/// <summary>
		/// Loads, on first access, the completion rows linked to this row's Id and registers them
		/// to be saved after this entity. For an unsaved row with no Id the collection stays empty
		/// and unfiltered. The setter only accepts null, which drops the cached collection and its
		/// post-save registration.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkQueueDocumentCompletionCollection WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId
		{
			get
			{
				if (this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId == null)
				{
					this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId = new WorkQueueDocumentCompletionCollection();
					this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId", this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId);

					if (this.Id != null)
					{
						this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.Query.Where(this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.Query.WorkQueueDocumentId == this.Id);
						this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.Query.Load();
						this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.fks.Add("WorkQueueDocumentId", this.Id);
					}
				}

				return this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId;
			}
			set
			{
				if (value != null) throw new Exception("'value' Must be null");

				if (this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId != null)
				{
					this.RemovePostSave("WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId");
					this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId = null;
					this.OnPropertyChanged("WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId");
				}
			}
		}

		/// <summary>
		/// Loads the document on first access when DocumentId is set and caches it; it returns null
		/// otherwise. The getter never reloads, even if DocumentId changes. The setter keeps
		/// DocumentId and the cached entity in step and registers the entity to be saved before
		/// this row.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				if (this._UpToDocumentByDocumentId == null)
				{
					if (this.DocumentId != null)
					{
						this._UpToDocumentByDocumentId = new Document();
						this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
						this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
						this._UpToDocumentByDocumentId.Query.Load();
					}
				}

				return this._UpToDocumentByDocumentId;
			}
			set
			{
				// The old pre-save registration is removed first so a replaced or cleared document
				// is not saved with this row.
				this.RemovePreSave("UpToDocumentByDocumentId");

				// Raises the change notification only when a different object is assigned, not
				// when the same one is set again.
				bool changed = !Object.ReferenceEquals(this._UpToDocumentByDocumentId, value);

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

				if (changed) this.OnPropertyChanged("UpToDocumentByDocumentId");
			}
		}

		/// <summary>
		/// Same lazy load and setter contract as UpToDocumentByDocumentId, keyed by GroupId.
		/// CreateNew reads it for the group name in the version details.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				if (this._UpToGroupByGroupId == null)
				{
					if (this.GroupId != null)
					{
						this._UpToGroupByGroupId = new Group();
						this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
						this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
						this._UpToGroupByGroupId.Query.Load();
					}
				}

				return this._UpToGroupByGroupId;
			}
			set
			{
				this.RemovePreSave("UpToGroupByGroupId");

				bool changed = !Object.ReferenceEquals(this._UpToGroupByGroupId, value);

				if (value == null)
				{
					this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
					this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
				}

				if (changed) this.OnPropertyChanged("UpToGroupByGroupId");
			}
		}

		/// <summary>
		/// Same lazy load and setter contract as UpToDocumentByDocumentId, keyed by
		/// PacketTemplateId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			get
			{
				if (this._UpToPacketTemplateByPacketTemplateId == null)
				{
					if (this.PacketTemplateId != null)
					{
						this._UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
						this._UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
						this._UpToPacketTemplateByPacketTemplateId.Query.Where(this._UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
						this._UpToPacketTemplateByPacketTemplateId.Query.Load();
					}
				}

				return this._UpToPacketTemplateByPacketTemplateId;
			}
			set
			{
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");

				bool changed = !Object.ReferenceEquals(this._UpToPacketTemplateByPacketTemplateId, value);

				if (value == null)
				{
					this.PacketTemplateId = null;
					this._UpToPacketTemplateByPacketTemplateId = null;
				}
				else
				{
					this.PacketTemplateId = value.Id;
					this._UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
				}

				if (changed) this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
			}
		}

		/// <summary>
		/// Same lazy load and setter contract as UpToDocumentByDocumentId, keyed by UserId.
		/// SendMessage and CreateNew read it for the recipient and the logged user name.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if (this._UpToUserByUserId == null)
				{
					if (this.UserId != null)
					{
						this._UpToUserByUserId = new User();
						this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
						this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
						this._UpToUserByUserId.Query.Load();
					}
				}

				return this._UpToUserByUserId;
			}
			set
			{
				this.RemovePreSave("UpToUserByUserId");

				bool changed = !Object.ReferenceEquals(this._UpToUserByUserId, value);

				if (value == null)
				{
					this.UserId = null;
					this._UpToUserByUserId = null;
				}
				else
				{
					this.UserId = value.Id;
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
				}

				if (changed) this.OnPropertyChanged("UpToUserByUserId");
			}
		}

		/// <summary>
		/// Exposes the completion collection as this entity's only child property for hierarchical
		/// data binding.
		/// </summary>
		protected override List<EntitySpaces.Core.esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<EntitySpaces.Core.esPropertyDescriptor> props = new List<EntitySpaces.Core.esPropertyDescriptor>();
			props.Add(new EntitySpaces.Core.esPropertyDescriptor(this, "WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId", typeof(WorkQueueDocumentCompletionCollection), new WorkQueueDocumentCompletion()));
			return props;
		}

		/// <summary>
		/// Before saving, copies the Ids of loaded or assigned related entities into the foreign
		/// key columns, so a related entity saved first supplies its new key. Deleted rows keep
		/// their keys.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
			if (!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				this.GroupId = this._UpToGroupByGroupId.Id;
			}
			if (!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
			if (!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}

		/// <summary>
		/// After this row is saved, new completion rows get its Id, which may only exist once the
		/// insert has run; rows already stored keep their key.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			if (this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId != null)
			{
				foreach (WorkQueueDocumentCompletion obj in this._WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId)
				{
					if (obj.es.IsAdded)
					{
						obj.WorkQueueDocumentId = this.Id;
					}
				}
			}
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}

		public WorkQueueDocument()
		{
		}

		/// <summary>
		/// Builds the entity around an existing DataRow through the base constructor.
		/// </summary>
		public WorkQueueDocument(DataRow row)
			: base(row)
		{
		}

		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return WorkQueueDocumentMetadata.Meta(); }
		}

		/// <summary>
		/// Shares the lazily created query with the Query property, so both return the same object
		/// until QueryReset or Load replaces it.
		/// </summary>
		protected override esWorkQueueDocumentQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkQueueDocumentQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Created and initialized on first access and then reused; conditions added by the Load
		/// methods stay on it until QueryReset.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public WorkQueueDocumentQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new WorkQueueDocumentQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query so the next access starts without earlier conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it for this entity, then loads
		/// it through Query and returns whether rows were found.
		/// </summary>
		public bool Load(WorkQueueDocumentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
