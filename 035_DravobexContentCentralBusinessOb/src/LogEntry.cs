using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Audit row entity; AddNew gives every text column a non-null default so later builders only
	/// set what they need.
	/// </summary>
	[Serializable]
	public class LogEntry : esLogEntry
	{
		public const string SearchAuditDocTypesPrefix = "DocTypes:";
		public const string SearchAuditDocTypeFieldsPrefix = "DocType Fields:";

		// Throttles the single fallback diagnostic written when a login/logout
		// audit row cannot be persisted (see ReportLoginAuditFailure).
		private static long lastLoginAuditWarningUtcTicks;

		/// <summary>
		/// Identifies that the capture activity's IP address belongs to web services used for capture
		/// </summary>
		public const string IPCaptureService = "CaptureService";

		/// <summary>
		/// Builds a single string representing a search string, document types, and optional document type fields
		/// </summary>
		/// <param name="fullTextQuery">The search string (can be null)</param>
		/// <param name="docTypeNames">The names of the selected document types (can be null)</param>
		/// <param name="fields">The document type fields (can be null)</param>
		/// <returns>A string</returns>
		public static string BuildSearchAuditString(string fullTextQuery, IList<string> docTypeNames, IList<SearchAuditField> fields)
		{
			// Order of output is query, then doc types, then fields; each section adds a separator
			// only when something was written before it.
			StringBuilder sb = new StringBuilder();
			if (!string.IsNullOrWhiteSpace(fullTextQuery))
			{
				sb.Append(fullTextQuery.Trim());
			}

			if (docTypeNames != null)
			{
				// Blank names are skipped without consuming the prefix, so a list of only blanks
				// adds nothing.
				bool first = true;
				foreach (string docTypeName in docTypeNames)
				{
					if (!string.IsNullOrWhiteSpace(docTypeName))
					{
						if (first)
						{
							if (sb.Length > 0)
							{
								sb.Append(";");
							}
							sb.Append(SearchAuditDocTypesPrefix);
							first = false;
						}
						else
						{
							sb.Append(";");
						}
						// Example: query "invoice" with types A and B gives
						// "invoice;DocTypes:A;B".
						sb.Append(docTypeName);
					}
				}
			}

			if (fields != null)
			{
				bool first = true;
				foreach (SearchAuditField field in fields)
				{
					if (field != null && !string.IsNullOrWhiteSpace(field.Name))
					{
						if (first)
						{
							if (sb.Length > 0)
							{
								// The " and " joiner appears only when a query was written; after
								// doc types alone a semicolon is used.
								sb.Append(string.IsNullOrWhiteSpace(fullTextQuery) ? ";" : " and ");
							}
							sb.Append(SearchAuditDocTypeFieldsPrefix);
							first = false;
						}
						else
						{
							sb.Append(";");
						}
						// A non-empty Value2 turns the field into an inclusive range, e.g. Amount
						// 10..20 gives "(Amount >= 10 AND Amount <= 20)", and Operator is ignored.
						if (!string.IsNullOrEmpty(field.Value2))
						{
							sb.AppendFormat("({0} >= {1} AND {0} <= {2})", field.Name, field.Value, field.Value2);
						}
						else
						{
							// A blank operator falls back to "contains", e.g. "(Title contains
							// x)".
							sb.AppendFormat("({0} {1} {2})", field.Name, string.IsNullOrWhiteSpace(field.Operator) ? "contains" : field.Operator.Trim(), field.Value);
						}
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Reports a failure to persist a login/logout audit LogEntry.
		/// <para>
		/// A failure here must never break, slow, or alter login. A single warning is
		/// written to the Application event log, falling back to the trace log. It is
		/// rate limited to once every five minutes, so a sustained outage of the audit
		/// table cannot feed an unbounded stream of logging traffic.
		/// </para>
		/// </summary>
		public static void ReportLoginAuditFailure()
		{
			long nowUtcTicks = DateTime.UtcNow.Ticks;
			// Starts at zero, so the first failure after startup always passes the five-minute
			// check.
			long lastWarningUtcTicks = Interlocked.Read(ref lastLoginAuditWarningUtcTicks);
			// Five minutes is 3,000,000,000 ticks; a failure within that window of the last
			// warning writes nothing.
			if (nowUtcTicks - lastWarningUtcTicks < TimeSpan.FromMinutes(5).Ticks)
			{
				return;
			}
			// Only the thread whose compare-exchange wins writes the warning; concurrent failures
			// in the same window see a changed value and return.
			if (Interlocked.CompareExchange(ref lastLoginAuditWarningUtcTicks, nowUtcTicks, lastWarningUtcTicks) != lastWarningUtcTicks)
			{
				return;
			}

			try
			{
				// The event source name must already be registered for this write to succeed; any
				// failure drops to the trace log below.
				System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", "Content Central could not save a sign-in audit event.", System.Diagnostics.EventLogEntryType.Warning);
			}
			catch (Exception)
			{
				// Neither the Application event log nor the trace log is reliable on
				// every install (for example a limited service account can lack Event
				// Log write access). The audit failure has already been contained, so
				// logging its own diagnostic must not reverberate back into the caller.
				try
				{
					System.Diagnostics.Trace.TraceWarning("Content Central could not save a sign-in audit event.");
				}
				catch (Exception)
				{
					// Nothing further to report.
				}
			}
		}

		/// <summary>
		/// Text columns get empty strings and the two login columns null, so rows saved without
		/// those values still hold defined data.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();

			this.Action = "";
			this.CreatedUtc = DateTime.UtcNow;
			this.DocumentPath = "";
			this.EmailBody = "";
			this.EmailRcpt = "";
			this.EmailSubj = "";
			this.IPAddress = "";
			// disable LoginStatus
			this.LoginStatus = null;
			// disable LoginUserAgent
			this.LoginUserAgent = null;
			this.SearchCatalogs = "";
			this.SearchString = "";
			this.UserId = System.Guid.Empty;

			// Repurposed fields
			this.DomainUserName = "";
			// These columns are reused for capture-specific data; their names describe their
			// current meaning, not the stored content.
			this.QCardId = 0;
			this.CodingTime = "";
		}

		public QCardCodingTime? CodingTimeEnum
		{
			get
			{
				// An empty CodingTime reads back as PreCapture, so setting null and reading again
				// does not return null.
				if (string.IsNullOrEmpty(this.CodingTime))
				{
					return QCardCodingTime.PreCapture;
				}
				else
				{
					// Parsing ignores case but throws on any text that is not a QCardCodingTime
					// name.
					return (QCardCodingTime)Enum.Parse(typeof(QCardCodingTime), this.CodingTime, true);
				}
			}
			set
			{
				if (value == null)
				{
					this.CodingTime = "";
				}
				else
				{
					this.CodingTime = value.ToString();
				}
			}
		}

		public string ReasonForAccess
		{
			set
			{
				// Null or empty input leaves Details untouched rather than clearing it.
				if (!string.IsNullOrEmpty(value))
				{
					Details = ResourceFiles.LocalizedResources.ReasonForAccessColon + " " + value;
				}
			}
		}

		/// <summary>
		/// Writes a LogEntry for a user-administration (admin) event.
		/// Matches naming and column semantics used by other LogEntry builders:
		/// Action = the ActionType enum name, Details = free-form summary string.
		/// </summary>
		public static void WriteUserAdminEvent(
			ActionType actionType,
			User actingUser,
			string ipAddress,
			string details)
		{
			// With no acting user nothing is written and no error is raised.
			if (actingUser == null)
				return;

			LogEntry entry = new LogEntry();
			entry.AddNew();
			// A user without an Id is recorded under Guid.Empty.
			entry.UserId = actingUser.Id.HasValue ? actingUser.Id.Value : Guid.Empty;
			entry.DomainUserName = actingUser.DomainUserName ?? "";
			entry.IPAddress = ipAddress ?? "";
			entry.Action = actionType.ToString();
			entry.Details = details ?? "";
			entry.Save();
		}

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}

		protected override void ApplyPreSaveKeys()
		{

		}

		protected override void ApplyPostSaveKeys()
		{

		}

		protected override void ApplyPostOneSaveKeys()
		{

		}

		public LogEntry() { }
		public LogEntry(System.Data.DataRow row) : base(row) { }
		protected override IMetadata Meta { get { return LogEntryMetadata.Meta(); } }
		protected override esLogEntryQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new LogEntryQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		#region Query Logic
		private LogEntryQuery query;
		[Browsable(false)]
		public LogEntryQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new LogEntryQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}
		public void QueryReset()
		{
			this.query = null;
		}
		public bool Load(LogEntryQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		#region enum ActionType
		/// <summary>
		/// Member names are stored as Action text and matched by prefix in filters, so renaming one
		/// orphans existing rows.
		/// </summary>
		public enum ActionType
		{
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_All")]
			All,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_AllCapture")]
			AllCapture,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Append")]
			Append,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_ApprovedWithPIN")]
			ApprovedWithPIN,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Capture")]
			Capture,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_CheckIn")]
			CheckIn,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_CheckOut")]
			CheckOut,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Delete")]
			Delete,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Email")]
			Email,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Fax")]
			Fax,
			/// <summary>
			/// For authentication (login)
			/// </summary>
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Login")]
			Login,
			/// <summary>
			/// For authentication (logout)
			/// </summary>
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Logout")]
			Logout,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_PreCapture")]
			PreCapture,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_PropertiesUpdate")]
			PropertiesUpdate,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Replace")]
			Replace,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Rename")]
			Rename,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_Search")]
			Search,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_UploadRevision")]
			UploadRevision,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_UserSubstitution")]
			UserSubstitution,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_View")]
			View,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_N1Migration")]
			N1Migration,
			[EnumLocalizationAttribute("SR_LogEntry_ActionType_UserAdministration")]
			UserAdministration,
			// Actions of earlier versions, still read by the classic event viewer.
			PrintDoc,
			DownloadDoc,
			ExportDoc,
			EmailDocs,
			EmailZip,
			CodeDocument,
			MultiCodeSimple,
			ApplyLink,
			DeleteLink,
			ConvertLink,
			Restore,
			Move,
			EmailLink,
			PrintLabels,
			FileAdd,
			FolderIndexes,
			ExceptionEx,
			DocumentPassedQC,
			PrintedMT,
			AnnotateCard,
			ViewImage,
			EmailError,
			RestoreCard,
			CreateCard,
			ModifyCard,
			MoveCard,
			Other
		}
		#endregion
		#region enum CaptureActionType
		public enum CaptureActionType
		{
			CaptureDirectScan,
			CaptureZonal,
			CaptureElectronicUpload,
			CaptureForm,
			CaptureDragAndDrop,
			CaptureJobQCard,
			CaptureJobXML,
			CaptureJobImage,
			CaptureJobElectronic,
			CaptureJobZonal,
			CaptureWebService
		}
		#endregion
		#region enum CheckInActionType
		public enum CheckInActionType
		{
			CheckIn,
			CheckInUndo,
			CheckInForce,
		}
		#endregion
		#region enum PreCaptureActionType
		public enum PreCaptureActionType
		{
			PreCaptureDirectScan,
			PreCaptureZonal,
			PreCaptureElectronicUpload,
		}
		#endregion
		#region enum SignatureActionType
		public enum SignatureActionType
		{
			Completion,
		}
		#endregion
	}
}
