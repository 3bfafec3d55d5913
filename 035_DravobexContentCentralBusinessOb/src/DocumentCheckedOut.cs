/*
 * Represents one record marking a document as checked out by a user. It loads that record by
 * document id or path, optionally narrowed to one user. GetCheckOutAvailability decides whether a
 * user may check a document out, in this order: edit permissions, any existing record, the
 * document's approval process state, and then a per-user check-out limit. The class can also
 * bulk-delete records for a document type through a raw SQL join. It stores localized inbox
 * messages, with optional e-mail copies, that ask for a check-in or report a forced one. Related
 * Document and User objects are loaded lazily and their ids are copied back before saving, while a
 * single cached query field is shared by Query, GetDynamicQuery, Load and QueryReset.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Linq;
using Chilkat;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Entity for a single check-out record; the generated base class supplies columns such as
	/// DocumentId, UserId and CheckedOutUtc.
	/// </summary>
	[Serializable]
	public class DocumentCheckedOut : esDocumentCheckedOut, Document.IRelatedToDocument
	{
		/// <summary>
		/// Cached query object, created lazily by Query and GetDynamicQuery and replaced by Load;
		/// the new modifier hides a base member of the same name.
		/// </summary>
		private new DocumentCheckedOutQuery query;

		/// <summary>
		/// Filters the cached query on DocumentId and loads it, returning true when a record was
		/// found; GetCheckOutAvailability reads false as "not checked out by anyone".
		/// </summary>
		public bool LoadCustom(Guid docId)
		{
			this.Query.Where(
				this.Query.DocumentId.Equal(docId));
			return this.Query.Load();
		}

		/// <summary>
		/// Resolves the path to a document id first; an unknown path returns false, the same result
		/// as a document with no check-out.
		/// </summary>
		public bool LoadCustom(string docPath)
		{
			Guid? docId = Document.GetDocumentId(docPath);
			if (docId == null) return false;

			return this.LoadCustom(docId.Value);
		}

		/// <summary>
		/// Loads only if this particular user holds the check-out of the document, so false can
		/// also mean another user holds it.
		/// </summary>
		public bool LoadCustom(Guid docId, Guid userId)
		{
			this.Query.Where(this.Query.And(this.Query.DocumentId.Equal(docId), this.Query.UserId.Equal(userId)));
			return this.Query.Load();
		}

		/// <summary>
		/// Path variant of the user-specific load; an unknown path returns false without querying
		/// check-outs.
		/// </summary>
		public bool LoadCustom(string docPath, Guid userId)
		{
			Guid? docId = Document.GetDocumentId(docPath);
			if (docId == null) return false;

			return this.LoadCustom(docId.Value, userId);
		}

		/// <summary>
		/// Starts a new unsaved record; callers must assign the real DocumentId and UserId before
		/// saving.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			// The check-out moment is stamped in UTC at creation time, not at save time.
			this.CheckedOutUtc = DateTime.UtcNow;
			//----in case db has not defaults...blank out values---
			this.DocumentId = Guid.Empty;
			this.UserId = Guid.Empty;
		}

		public override void Save()
		{
			base.Save();
		}

		/// <summary>
		/// Checks run in a fixed order: no edit right of either kind gives NoPermission first; an
		/// existing record then decides same or different user; only a free document reaches the
		/// approval and limit checks. Example: a user who may edit only in the approval queue, on a
		/// document with no approval steps, passes the first check but gets NoPermission in the
		/// no-approval branch.
		/// </summary>
		public static CheckOutAvailability GetCheckOutAvailability(Guid docTypeId, Guid docId, Guid userId)
		{
			// No edit (doc content or properties) no check out.
			DocTypePermission docTypePerms = DocTypePermission.GetUnifiedPermissions(docTypeId, userId, docId);
			// Both flags are read with .Value, so a null permission value would throw
			// InvalidOperationException instead of counting as false.
			bool canEdit = docTypePerms.AllowDocEdit.Value;
			bool canEditInApprovalProcess = docTypePerms.AllowDocEditInApprovalQueue.Value;
			// Passing here needs only one of the two rights; which right actually matters is
			// decided below from the approval state.
			if (!canEdit && !canEditInApprovalProcess) return CheckOutAvailability.NoPermission;

			// Check if document is checked out.
			DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
			// Loads by document only, so any user's check-out counts as found.
			bool found = docCheckedOut.LoadCustom(docId);

			// If not checked out, see if check-outs are permitted based on the following criteria:
			//
			//		* If there IS an approval process...
			//			* If check-outs are permitted while running an approval process, user needs
			//				edit permission in the approval process to check it out.
			//			* If check-outs are NOT permitted while running an approval process, no user
			//				can check it out.
			//		* If there is NO approval process, user needs edit permission to check it out.
			if (!found)
			{
				XmlKeyedSection.ApprovalProcessSettings approvalProcessSettings = new XmlKeyedSection.ApprovalProcessSettings();

				// The document counts as being in an approval process when at least one approval
				// step row exists for it.
				bool IsPartOfApprovalProcess = (ApprovalProcessStepCollection.GetCountByDocument(docId) > 0);
				if (IsPartOfApprovalProcess)
				{
					// When the settings forbid check-out during approval, even users with
					// approval-queue edit rights get OnApprovalProcess.
					if (!approvalProcessSettings.AllowCheckOut) return CheckOutAvailability.OnApprovalProcess;
					else if (!canEditInApprovalProcess) return CheckOutAvailability.NoPermission;
				}
				else if (!canEdit) return CheckOutAvailability.NoPermission;

				// Check check-out limits.  Users and admins have one limit.
				User user = new User();
				user.LoadByPrimaryKey(userId);

				// The limit check runs only after permission checks pass, so NoPermission takes
				// precedence over LimitReached.
				if (!CanUserCheckOutByCheckOutLimit(user)) return CheckOutAvailability.LimitReached;

				return CheckOutAvailability.Yes;
			}
			else if (docCheckedOut.UserId == userId)
			{
				// An existing check-out is reported without rechecking the approval state or the
				// limit.
				return CheckOutAvailability.CheckedOutBySameUser;
			}
			else
			{
				return CheckOutAvailability.CheckedOutByDifferentUser;
			}
		}

		/// <summary>
		/// A CheckOutLimit of 0 means unlimited; otherwise the user's current check-outs are
		/// counted and compared with the limit.
		/// </summary>
		public static bool CanUserCheckOutByCheckOutLimit(User user)
		{
			XmlKeyedSection.CheckOutSettings checkOutSettings = new XmlKeyedSection.CheckOutSettings();
			if (checkOutSettings.CheckOutLimit == 0) return true;

			DocumentCheckedOutCollection docsCheckedOut = new DocumentCheckedOutCollection();
			XmlKeyedSection.DocPropsSettings docPropsSettings = new XmlKeyedSection.DocPropsSettings();
			// The global limiting field id is passed only when that setting is enabled (null
			// otherwise), together with the field values assigned to this user.
			int numDocsCheckedOut = DocumentCheckedOutCollection.GetCountByUser
				(
				user.Id.Value,
				null,
				docPropsSettings.EnableFieldForLimitingPermissions ?
					docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions :
					null,
				user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
					.Select(fv => fv.FieldValue).ToArray(),
				null,
				null
				);

			// Uses >=, so reaching the limit blocks: with a limit of 3, a user holding 3 gets
			// false and one holding 2 gets true.
			if (numDocsCheckedOut >= checkOutSettings.CheckOutLimit) return false;

			return true;
		}

		/// <summary>
		/// Delete all DocumentCheckedOut objects for the given DocType.
		/// </summary>
		public static bool DeleteByDocType(Guid docTypeId)
		{
			// The two entities are created only to read their table names from es.Source.
			DocumentCheckedOut docCheckedOut = new DocumentCheckedOut();
			Document doc = new Document();

			StringBuilder queryString = new StringBuilder();

			// Together with the next two appends this yields DELETE src FROM src INNER JOIN
			// [docTable] ON [src].[DocumentId] = [docTable].[Id] WHERE [docTable].[DocTypeId] =
			// @docTypeId, with names taken from the metadata.
			queryString.AppendFormat("DELETE {0} FROM {0}", docCheckedOut.es.Source);
			queryString.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				doc.es.Source,
				docCheckedOut.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId,
                DocumentMetadata.ColumnNames.Id);
			queryString.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", doc.es.Source, DocumentMetadata.ColumnNames.DocTypeId);

			esParameters parameters = new esParameters();
			// The name is given without @ and is bound to @docTypeId in the text; the id travels
			// as a parameter, not as SQL text.
			parameters.Add("docTypeId", docTypeId);

			// The DELETE runs through Load as a text query, and its bool result is what this
			// method returns.
			return docCheckedOut.Load(esQueryType.Text, queryString.ToString(), parameters);
		}

		/// <summary>
		/// Asks the holder of this check-out to check the document in. The holder is the recipient
		/// and the requester's name goes into FromName; an inbox message is always stored, and an
		/// e-mail only when the holder has opted in.
		/// </summary>
		public void SendUserCheckInRequest(string domainUserNameRequesting)
		{
			User userToSendTo = this.UpToUserByUserId;

			Document doc = new Document();
			doc.LoadByPrimaryKey(this.DocumentId.Value);
			// Only the file-name part of the current major version's path appears in the messages.
			string docPath = doc.CurrentVersionMajor.GetDocPath();

			// Set localized message strings
			using (new CultureScope(userToSendTo.UserOptions.LanguageEnum))
			{
				string subject = "Content Central - " + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendUserCheckInRequest_Subject;

				// Placeholders: {0} is the recipient's name, {1} the requester, {2} the file name
				// and {3} the catalog name; the localized body may use {1} to {3}.
				string bodyText = "{0}:\n\n" +
					ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendUserCheckInRequest_Body +
					"\n\n" +
					ResourceFiles.LocalizedResources.SR_AutomatedMessage +
					"\n\n" +
					"--Content Central";

				bodyText =
					string.Format(bodyText,
					userToSendTo.DomainUserName,
					domainUserNameRequesting,
					System.IO.Path.GetFileName(docPath),
					this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);

				string bodyHtml =
					"<p>" + "{0}:" + "</p>" +
					"<p>" + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendUserCheckInRequest_Body + "</p>" +
					"<p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p>" +
					"<p>" + "--Content Central" + "</p>";

				// The same four values are HTML-encoded before insertion into the HTML version.
				bodyHtml =
					string.Format(bodyHtml,
					System.Net.WebUtility.HtmlEncode(userToSendTo.DomainUserName),
					System.Net.WebUtility.HtmlEncode(domainUserNameRequesting),
					System.Net.WebUtility.HtmlEncode(System.IO.Path.GetFileName(docPath)),
					System.Net.WebUtility.HtmlEncode(this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name));

				// Wraps bodyHtml in a full XHTML page titled with the subject; only the e-mail
				// uses this page, the inbox message stores bodyHtml alone.
				string emailHtml =
					@"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
					@"<html xmlns='http://www.w3.org/1999/xhtml'>" +
						@"<head>" +
						@"	<title>" + subject + @"</title>" +
						@"	<style type='text/css'>" +
						@"	<!--" +
						@"		p {" +
						@"			color: #303030;" +
						@"		}" +
						@"	-->" +
						@"	</style>" +
						@"</head>" +
						@"<body>" +
						bodyHtml +

						@"</body>" +
					@"</html>";

				// A null SendCopyToEmail option is treated like false, so no e-mail is sent.
				if (userToSendTo.UserOptions.SendCopyToEmail != null)
				{
					if ((bool)userToSendTo.UserOptions.SendCopyToEmail)
					{
						// The e-mail carries both the HTML page and the plain-text body.
						Chilkat.Email email = Messaging.CreateEmail(
							this.UserId.Value,	// recipient's user ID
							Guid.Empty,			// no attachments
							null,				// recipient (in 'To' field)
							subject,
							emailHtml,
							bodyText);

						Messaging.SendEmailAsync(email);
					}
				}

				// The inbox message is saved whether or not an e-mail was sent.
				UserMessage message = new UserMessage();
				message.AddNew();
				message.UserId = this.UserId.Value;
				message.FromName = domainUserNameRequesting;
				message.Subject = subject;
				message.BodyHtml = bodyHtml;
				message.Save();
			}
		}

		/// <summary>
		/// Sends a check-in request to each member of the group named "Administrators". Here
		/// userRequesting holds the user of this check-out record, and its name fills placeholder
		/// {3}.
		/// </summary>
		public void SendAdminCheckInRequest(string domainUserNameRequesting)
		{
			User userRequesting = this.UpToUserByUserId;

			UserCollection adminUsers = new UserCollection();
			Group adminGroup = new Group();
			// The group is looked up by its literal name; if it is not found, adminGroup.Id.Value
			// throws.
			adminGroup.LoadCustom("Administrators");
			// Only the Id column of each admin is selected; the options used below are reached
			// from each loaded user.
			adminUsers.Query.Select(adminUsers.Query.Id);
			adminUsers.LoadCustom(adminGroup.Id.Value);

			Document doc = new Document();
			doc.LoadByPrimaryKey(this.DocumentId.Value);
			string docPath = doc.CurrentVersionMajor.GetDocPath();

			// Subject and bodies are rebuilt inside the loop because each admin may use a
			// different language.
			foreach (User adminUser in adminUsers)
			{
				// Set thread's culture to the culture of the recipient (in case we're sending from a thread with a different culture)
				System.Globalization.CultureInfo oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Globalization.CultureInfo oldCultureUI = System.Threading.Thread.CurrentThread.CurrentUICulture;

				using (new CultureScope(adminUser.UserOptions.LanguageEnum))
				{
					string subject = "Content Central - " + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendAdminCheckInRequest_Subject;

					string bodyText = ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendAdminCheckInRequest_Body +
						"\n\n" +
						ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendAdminCheckInRequest_Body2 +
						"\n\n" +
						ResourceFiles.LocalizedResources.SR_AutomatedMessage +
						"\n\n" +
						"--Content Central";

					// Placeholders: {0} is the requester, {1} the file name, {2} the catalog name
					// and {3} the holder's name.
					bodyText =
						string.Format(bodyText,
							domainUserNameRequesting,
							System.IO.Path.GetFileName(docPath),
							this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
							userRequesting.DomainUserName);

					string bodyHtml =
						"<p>" + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendAdminCheckInRequest_Body + "</p>" +
						"<p>" + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendAdminCheckInRequest_Body2 + "</p>" +
						"<p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p>" +
						"<p>" + "--Content Central" + "</p>";

					bodyHtml =
						string.Format(bodyHtml,
							System.Net.WebUtility.HtmlEncode(domainUserNameRequesting),
							System.Net.WebUtility.HtmlEncode(System.IO.Path.GetFileName(docPath)),
							System.Net.WebUtility.HtmlEncode(this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name),
							System.Net.WebUtility.HtmlEncode(userRequesting.DomainUserName));

					string emailHtml =
						@"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
						@"<html xmlns='http://www.w3.org/1999/xhtml'>" +
						@"<head>" +
						@"	<title>" + subject + @"</title>" +
						@"	<style type='text/css'>" +
						@"	<!--" +
						@"		p {" +
						@"			color: #303030;" +
						@"		}" +
						@"	-->" +
						@"	</style>" +
						@"</head>" +
						@"<body>" +
						bodyHtml +

						@"</body>" +
						@"</html>";

					// Each admin's own e-mail option decides whether that admin gets an e-mail
					// copy.
					if (adminUser.UserOptions.SendCopyToEmail != null)
					{
						if ((bool)adminUser.UserOptions.SendCopyToEmail)
						{
							Chilkat.Email email = Messaging.CreateEmail(
								adminUser.Id.Value,	// recipient's user ID
								Guid.Empty,			// no attachments
								null,				// recipient (in 'To' field)
								subject,
								emailHtml,
								bodyText);

							Messaging.SendEmailAsync(email);
						}
					}

					// Every admin gets an inbox message, addressed by that admin's own Id.
					UserMessage message = new UserMessage();
					message.AddNew();
					message.UserId = adminUser.Id.Value;
					message.FromName = domainUserNameRequesting;
					message.Subject = subject;
					message.BodyHtml = bodyHtml;
					message.Save();
				}
			}
		}

		/// <summary>
		/// Tells the holder of this check-out that an administrator forced a check-in, using the
		/// same inbox and e-mail pattern as the user request, with the administrator's name as
		/// sender.
		/// </summary>
		public void SendForcedCheckInNotification(string adminDomainUserName)
		{
			User userToNotify = this.UpToUserByUserId;

			Document doc = new Document();
			doc.LoadByPrimaryKey(this.DocumentId.Value);

			// Set thread's culture to the culture of the user to be notified (in case we're sending from a thread with a different culture)
			System.Globalization.CultureInfo oldCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Globalization.CultureInfo oldCultureUI = System.Threading.Thread.CurrentThread.CurrentUICulture;

			using (new CultureScope(userToNotify.UserOptions.LanguageEnum))
			{
                // Unlike the two request methods, the path is read inside the culture scope.
                string docPath = doc.CurrentVersionMajor.GetDocPath();

                string subject = "Content Central - " + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendForcedCheckInNotification_Subject;

                string bodyText = "{0}:\n\n" +
                                           ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendForcedCheckInNotification +
                                           "\n\n" +
                                           ResourceFiles.LocalizedResources.SR_AutomatedMessage +
                                           "\n\n" +
                                           "--Content Central";

                // Placeholders: {0} is the holder's name, {1} the administrator, {2} the file name
                // and {3} the catalog name.
                bodyText =
                    string.Format(bodyText,
                        userToNotify.DomainUserName,
                        adminDomainUserName,
                        System.IO.Path.GetFileName(docPath),
                        this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);

                string bodyHtml =
                    "<p>" + "{0}:" + "</p>" +
                        "<p>" + ResourceFiles.LocalizedResources.SR_DocumentCheckedOut_SendForcedCheckInNotification +
                                "</p>" +
                        "<p>" + ResourceFiles.LocalizedResources.SR_AutomatedMessage + "</p>" +
                        "<p>" + "--Content Central" + "</p>";

                bodyHtml =
                    string.Format(bodyHtml,
                        System.Net.WebUtility.HtmlEncode(userToNotify.DomainUserName),
                        System.Net.WebUtility.HtmlEncode(adminDomainUserName),
                        System.Net.WebUtility.HtmlEncode(System.IO.Path.GetFileName(docPath)),
                        System.Net.WebUtility.HtmlEncode(this.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name));

                string emailHtml =
                    @"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
                    @"<html xmlns='http://www.w3.org/1999/xhtml'>" +
                        @"<head>" +
                        @"	<title>" + subject + @"</title>" +
                        @"	<style type='text/css'>" +
                        @"	<!--" +
                        @"		p {" +
                        @"			color: #303030;" +
                        @"		}" +
                        @"	-->" +
                        @"	</style>" +
                        @"</head>" +
                        @"<body>" +
                        bodyHtml +

                        @"</body>" +
                    @"</html>";

                // The e-mail goes to this record's UserId, which is the same user whose options
                // were checked.
                if (userToNotify.UserOptions.SendCopyToEmail != null)
                {
                    if ((bool)userToNotify.UserOptions.SendCopyToEmail)
                    {
                        Chilkat.Email email = Messaging.CreateEmail(
                            this.UserId.Value,	// recipient's user ID
                            Guid.Empty,			// no attachments
                            null,				// recipient (in 'To' field)
                            subject,
                            emailHtml,
                            bodyText);

                        Messaging.SendEmailAsync(email);
                    }
                }

                UserMessage message = new UserMessage();
                message.AddNew();
                message.UserId = this.UserId.Value;
                // The administrator's name is shown as the sender of the inbox message.
                message.FromName = adminDomainUserName;
                message.Subject = subject;
                message.BodyHtml = bodyHtml;
                message.Save();
            }
		}

		#region Document Checked Out FK'ed to the Document table via DocumentId
		
		/// <summary>
		/// Loaded on first access and cached in the backing field; it returns null while DocumentId
		/// is null. It is registered for pre-save so ApplyPreSaveKeys can copy its Id back into
		/// DocumentId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				if(this._UpToDocumentByDocumentId == null	)
				{
					if (!this.DocumentId.HasValue) return null;  // FK field is nullable - just return null if this entity doesn't have a DocumentId

					this._UpToDocumentByDocumentId = new Document();
					// The lazy load uses the same named connection as this entity.
					this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name; // propogate connection
					this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
					this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
					this._UpToDocumentByDocumentId.Query.Load();
				}

				return this._UpToDocumentByDocumentId;
			}
						
			set
			{
				this.RemovePreSave("UpToDocumentByDocumentId");

				// Compared by reference before the field is replaced, so PropertyChanged fires
				// only when a different object (or null) is assigned.
				bool changed = this._UpToDocumentByDocumentId != value;

				// Assigning null clears both the foreign key and the cache, so the next get
				// returns null.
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

				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}
		#endregion
		
		#region Document Checked Out FK'ed to the User table via UserId
		
		/// <summary>
		/// Same lazy-load, cache and pre-save pattern as UpToDocumentByDocumentId, keyed on UserId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(this._UpToUserByUserId == null	)
				{
					// Without a UserId nothing is loaded, and callers such as
					// SendUserCheckInRequest would then get null.
					if (!this.UserId.HasValue) return null;  // FK field is nullable - just return null if this entity doesn't have a UserId

					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name; // propogate connection
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
						
			set
			{
				this.RemovePreSave("UpToUserByUserId");

				bool changed = this._UpToUserByUserId != value;

				// Assigning null clears UserId as well as the cached user.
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

				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		#endregion

        /// <summary>
        /// This entity exposes no hierarchical child properties, so the list is always empty.
        /// </summary>
        override protected List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
            return props;
        }

		/// <summary>
		/// Runs before saving: for a record not being deleted, ids are copied from any cached
		/// related objects. This way an Id the related object receives after being attached still
		/// reaches this record.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			if(!this.es.IsDeleted && this._UpToDocumentByDocumentId != null )
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null )
			{
				this.UserId = this._UpToUserByUserId.Id;
			}

		}

		/// <summary>
		/// Nothing needs copying after a save, since no child entities hang off this record.
		/// </summary>
		override protected void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// No per-row post-save keys apply here either.
		/// </summary>
		override protected void ApplyPostOneSaveKeys()
		{
		}

		#region Constructors

		public DocumentCheckedOut() : base()
		{
		}

        /// <summary>
        /// Builds the entity from an existing DataRow.
        /// </summary>
        public DocumentCheckedOut(System.Data.DataRow row): base(row) 
		{
		}

		#endregion

		/// <summary>
		/// Supplies the column and table metadata that the base class uses.
		/// </summary>
		protected override IMetadata Meta { get { return DocumentCheckedOutMetadata.Meta();}}
		
		/// <summary>
		/// Shares the cached query field with Query, so both return the same object until
		/// QueryReset or Load replaces it.
		/// </summary>
		override protected esDocumentCheckedOutQuery GetDynamicQuery() 
		{ 
			if (this.query == null) 
			{
				this.query = new DocumentCheckedOutQuery(); 
				this.InitQuery(query);
			}
			return query; 
		} 

		/// <summary>
		/// Hidden from designers; creates and initializes the cached query on first use.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public DocumentCheckedOutQuery Query
		{
			get
			{
				if (this.query == null)
				{  
					this.query = new DocumentCheckedOutQuery();
					InitQuery(query);
				}

				return this.query;
			}
		}

	    /// <summary>
	    /// Drops the cached query, so the next access to Query builds a new, unfiltered one.
	    /// </summary>
	    public void QueryReset()
        {
			query = null;
		}


		/// <summary>
		/// The caller's query replaces the cached one and stays cached for later Query calls.
		/// </summary>
		public bool Load(DocumentCheckedOutQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);  // handle dirty query objects
            return this.Query.Load();
		}

	}
}
