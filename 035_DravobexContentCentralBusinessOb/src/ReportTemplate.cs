/*
 * Models a stored report template as an EntitySpaces business object. It turns the Type string
 * into a ReportType value, lazily loads eleven child collections keyed by ReportTemplateId, and
 * after a save copies the template's Id into newly added children. It also turns LastFileName into
 * a readable download stream. The file is accepted only when it lies under the folder given by
 * SystemFolders().Reports. The download path runs TryOpenDownloadFile, then IsPathUnderRoot and
 * ContainsReparsePoint on the text of the path, then TryOpenVerifiedRegularFile, which opens
 * native handles and repeats the containment test on the paths those handles resolve to. The
 * nested enums hold the localized option sets for columns, filters, segments, output files and
 * report types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.Text;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Extends the esReportTemplate base, from which Id, Type, LastFileName and the save hooks
	/// overridden below come.
	/// </summary>
	[Serializable]
	public class ReportTemplate : esReportTemplate
	{
		/// <summary>
		/// Win32 CreateFile values under their documented names: read access for the report file,
		/// normal attributes, and backup semantics. CreateFile needs backup semantics before it
		/// returns a handle to a directory such as the reports root.
		/// </summary>
		private const uint GenericRead = 0x80000000;
		private const uint FileAttributeNormal = 0x00000080;
		private const uint FileFlagBackupSemantics = 0x02000000;

		/// <summary>
		/// Cached child collections, one per relation keyed by ReportTemplateId. Each stays null
		/// until its property getter first runs. ApplyPostSaveKeys reads these fields directly, so
		/// saving never triggers a load of a collection that was never read.
		/// </summary>
		private ReportColumnCollection _ReportColumnCollectionByReportTemplateId;
		private ReportFilterApprovalProcessCollection _ReportFilterApprovalProcessCollectionByReportTemplateId;
		private ReportFilterApprovalProcessTimeframeCollection _ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId;
		private ReportFilterCatalogCollection _ReportFilterCatalogCollectionByReportTemplateId;
		private ReportFilterDocTypeCollection _ReportFilterDocTypeCollectionByReportTemplateId;
		private ReportFilterDocTypeFieldCollection _ReportFilterDocTypeFieldCollectionByReportTemplateId;
		private ReportFilterPacketTemplateCollection _ReportFilterPacketTemplateCollectionByReportTemplateId;
		private ReportFilterSystemFieldCollection _ReportFilterSystemFieldCollectionByReportTemplateId;
		private ReportFilterWorkQueueArrivalCollection _ReportFilterWorkQueueArrivalCollectionByReportTemplateId;
		private ReportSegmentCollection _ReportSegmentCollectionByReportTemplateId;
		private WorkflowActionCollection _WorkflowActionCollectionByReportTemplateId;
		/// <summary>
		/// Shared by Query, GetDynamicQuery, QueryReset and Load; created on first use and passed
		/// through InitQuery before it is handed out.
		/// </summary>
		private ReportTemplateQuery query;

		/// <summary>
		/// Binds to the Unicode CreateFileW entry point. SetLastError keeps the native error code
		/// readable after a failed open, which this class sees only as an invalid handle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern SafeFileHandle CreateFile(
			string fileName, uint desiredAccess, FileShare shareMode,
			IntPtr securityAttributes, FileMode creationDisposition,
			uint flagsAndAttributes, IntPtr templateFile);

		/// <summary>
		/// Asks the kernel for the path an open handle refers to, with links and junctions already
		/// followed; GetFinalPath wraps it, checks the length and strips the extended-length
		/// prefix.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern uint GetFinalPathNameByHandle(
			SafeFileHandle fileHandle, StringBuilder filePath,
			uint filePathLength, uint flags);
		
		/// <summary>
		/// Type is stored as the enum member name: the setter writes ToString() and the getter
		/// parses by name. Renaming a ReportType member therefore makes stored rows unreadable. A
		/// null or empty Type gives null. An unknown name makes Enum.Parse throw ArgumentException,
		/// and a numeric string parses to that value.
		/// </summary>
		public Nullable<ReportType> TypeEnum
		{
			get
			{
				if (string.IsNullOrEmpty(Type))
					return null;
				else
					return (ReportType)Enum.Parse(typeof(ReportType), Type);
			}
			set
			{
				// Assigning null writes an empty string, because Nullable<T>.ToString() returns
				// empty when there is no value, and the getter turns that back into null.
				// Assigning ReportType.CapturedPages writes "CapturedPages".
				Type = value.ToString();
			}
		}

		/// <summary>
		/// True only for Documents, WorkQueueDocuments, ApprovalProcessDocuments and
		/// IncompletePackets. CapturedDocuments, CapturedPages and a missing type all give false,
		/// because the switch has no default and falls through to the final return.
		/// </summary>
		public bool AllowsUserDefinedOutputColumns
		{
			get
			{
				Nullable<ReportTemplate.ReportType> reportType = this.TypeEnum;

				if (reportType.HasValue)
					switch (reportType.GetValueOrDefault())
					{
						case ReportTemplate.ReportType.Documents:
						case ReportTemplate.ReportType.WorkQueueDocuments:
						case ReportTemplate.ReportType.ApprovalProcessDocuments:
						case ReportTemplate.ReportType.IncompletePackets:
							return true;
					}

				return false;
			}
		}

		/// <summary>
		/// Runs the whole open-and-verify path and disposes the stream at once, so each read
		/// touches the file system. A true result says nothing about a later TryOpenDownloadFile
		/// call, since the file can be removed or replaced in between.
		/// </summary>
		public bool HasFileForDownload
		{
			get
			{
				FileStream stream;
				string downloadName;
				if (!TryOpenDownloadFile(out stream, out downloadName))
					return false;

				stream.Dispose();
				return true;
			}
		}

		/// <summary>
		/// Both outputs start null and stay null on every false return. On true the caller owns
		/// reportStream and must dispose it. The checks go from cheap text tests to native handle
		/// tests: blank name, rooted reports folder, prefix containment, reparse-point walk, then
		/// open and verify.
		/// </summary>
		public bool TryOpenDownloadFile(out FileStream reportStream, out string downloadName)
		{
			reportStream = null;
			downloadName = null;

			if (string.IsNullOrWhiteSpace(this.LastFileName))
				return false;

			try
			{
				// The reports root must be an absolute path. A blank or relative value ends the
				// attempt rather than being resolved against the process working directory.
				string reportsRoot = new SystemFolders().Reports;

				if (string.IsNullOrWhiteSpace(reportsRoot) || !Path.IsPathRooted(reportsRoot))
					return false;

				reportsRoot = NormalizeDirectory(reportsRoot);

				// GetFullPath collapses ".." segments, so C:\Reports\..\Windows\x.csv becomes
				// C:\Windows\x.csv and fails the containment test below. A relative LastFileName
				// resolves against the current directory.
				string candidate = Path.GetFullPath(this.LastFileName);
				if (!IsPathUnderRoot(reportsRoot, candidate))
					return false;

				// The text test alone would accept a path that passes through a junction or
				// symbolic link inside the folder. Any reparse point between the file and the
				// root, the root included, rejects the request.
				if (ContainsReparsePoint(reportsRoot, candidate))
					return false;

				return TryOpenVerifiedRegularFile(reportsRoot, candidate, out reportStream, out downloadName);
			}
			catch (Exception x) when (x is IOException || x is UnauthorizedAccessException || x is System.Security.SecurityException || x is ArgumentException || x is NotSupportedException)
			{
				return false;
			}
		}

		/// <summary>
		/// Appends a separator to the normalized root before the prefix test, comparing without
		/// regard to case. Root C:\Reports becomes C:\Reports\, so C:\Reports\a.csv passes while
		/// C:\ReportsOld\a.csv fails even though its text starts with C:\Reports. A drive root such
		/// as C:\ already ends in a separator and is used as it is.
		/// </summary>
		internal static bool IsPathUnderRoot(string reportsRoot, string candidate)
		{
			string normalizedRoot = NormalizeDirectory(reportsRoot);
			string normalizedCandidate = Path.GetFullPath(candidate);

			string rootWithSeparator = normalizedRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) || normalizedRoot.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? normalizedRoot : normalizedRoot + Path.DirectorySeparatorChar;
			return normalizedCandidate.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase) && !string.Equals(normalizedCandidate, normalizedRoot, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns the absolute form without trailing separators, so C:\Reports\ becomes
		/// C:\Reports. A bare root such as C:\ is returned unchanged, because trimming it to C:
		/// would name a drive-relative path instead.
		/// </summary>
		private static string NormalizeDirectory(string path)
		{
			string fullPath = Path.GetFullPath(path);
			string root = Path.GetPathRoot(fullPath);
			if (string.Equals(fullPath, root, StringComparison.OrdinalIgnoreCase))
				return root;
			return fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
		}

		/// <summary>
		/// Opens the root and the candidate as native handles and compares the paths the handles
		/// actually point to, so a link put in place after ContainsReparsePoint ran still ends in
		/// false. The root handle stays open for the whole check. On success the returned stream
		/// owns the file handle; on every other exit the finally block closes it.
		/// </summary>
		internal static bool TryOpenVerifiedRegularFile(string reportsRoot, string candidate, out FileStream stream, out string downloadName)
		{
			stream = null;
			downloadName = null;

			// Zero desired access is enough to query the root's path. FileMode.Open is passed as
			// the creation disposition, so a missing root or file makes the open fail instead of
			// creating anything.
			using (SafeFileHandle rootHandle = CreateFile(reportsRoot, 0, FileShare.Read | FileShare.Write | FileShare.Delete, IntPtr.Zero, FileMode.Open, FileFlagBackupSemantics, IntPtr.Zero))
			{
				if (rootHandle == null || rootHandle.IsInvalid)
					return false;

				// Share mode Read lets other openers read the file but not write or delete it
				// while this handle is open.
				SafeFileHandle fileHandle = CreateFile(candidate, GenericRead, FileShare.Read, IntPtr.Zero, FileMode.Open, FileAttributeNormal, IntPtr.Zero);
				if (fileHandle == null || fileHandle.IsInvalid)
				{
					// Disposed here because the try/finally that normally closes the handle has
					// not been entered yet.
					fileHandle?.Dispose();
					return false;
				}
				try
				{
					// Reads attributes by path rather than through the handle, and refuses a
					// candidate that is a directory.
					if ((File.GetAttributes(candidate) & FileAttributes.Directory) != 0)
						return false;

					// Both paths come from the open handles, so a junction or link under either
					// one is already resolved before the containment test. A GetFinalPath failure
					// throws out of this method; the finally closes the file handle and
					// TryOpenDownloadFile turns the exception into false.
					string verifiedRoot = GetFinalPath(rootHandle);
					string verifiedCandidate = GetFinalPath(fileHandle);

					if (!IsPathUnderRoot(verifiedRoot, verifiedCandidate))
						return false;

					// 64 KiB is only the read buffer size. Setting fileHandle to null hands
					// ownership to the stream, so the finally block does not close the handle the
					// caller is about to read from.
					stream = new FileStream(fileHandle, FileAccess.Read, bufferSize: 64 * 1024, isAsync: false);
					fileHandle = null;
					// The download name comes from the requested path, not the resolved one, so a
					// request for C:\Reports\out\r.csv is offered as r.csv.
					downloadName = Path.GetFileName(candidate);
					return true;
				}
				finally
				{
					fileHandle?.Dispose();
				}
			}
		}

		/// <summary>
		/// The buffer holds 32768 characters, which is enough for the longest extended-length path.
		/// Flags 0 asks for a normalized path with a drive letter. A return of 0 means the call
		/// failed. A return at or above the capacity is the size the API would need, so both throw
		/// IOException rather than give a truncated path.
		/// </summary>
		private static string GetFinalPath(SafeFileHandle handle)
		{
			StringBuilder builder = new StringBuilder(32768);
			uint length = GetFinalPathNameByHandle(handle, builder, (uint)builder.Capacity, 0);
			if (length == 0 || length >= builder.Capacity)
				throw new IOException("The generated report path could not be verified.");

			string path = builder.ToString();
			// Strips the extended-length prefix so the result compares with paths from
			// Path.GetFullPath. For example, \\?\UNC\server\share\f.csv becomes
			// \\server\share\f.csv, and \\?\C:\Reports becomes C:\Reports. The UNC test must come
			// first, because a UNC result also starts with \\?\.
			if (path.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase))
				return @"\\" + path.Substring(@"\\?\UNC\".Length);
			if (path.StartsWith(@"\\?\", StringComparison.OrdinalIgnoreCase))
				return path.Substring(@"\\?\".Length);
			return path;
		}

		/// <summary>
		/// Walks up from the candidate one parent at a time and returns true as soon as an existing
		/// entry has the ReparsePoint attribute. If the walk ever leaves the root, runs out of
		/// parents or ends any other way, it also returns true. For example, C:\Reports\sub\a.csv
		/// checks a.csv, then C:\Reports\sub, then C:\Reports, and returns false only if none of
		/// them is a link.
		/// </summary>
		private static bool ContainsReparsePoint(string root, string candidate)
		{
			string normalizedRoot = NormalizeDirectory(root);

			string rootWithSeparator = normalizedRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal) || normalizedRoot.EndsWith(Path.AltDirectorySeparatorChar.ToString(), StringComparison.Ordinal) ? normalizedRoot : normalizedRoot + Path.DirectorySeparatorChar;
			string current = candidate;

			while (!string.IsNullOrEmpty(current))
			{
				// Existence is tested first because File.GetAttributes throws on a missing path. A
				// part that does not exist is skipped and the walk moves up.
				if (File.Exists(current) || Directory.Exists(current))
				{
					if ((File.GetAttributes(current) & FileAttributes.ReparsePoint) != 0)
						return true;
				}
				// The root test comes after the attribute test, so a junction at the root itself
				// is still reported.
				if (string.Equals(current, normalizedRoot, StringComparison.OrdinalIgnoreCase))
					return false;

				current = Path.GetDirectoryName(current);
				// A null parent, as above C:\, or a parent outside the root ends the walk with
				// true.
				if (current == null || (!string.Equals(current, normalizedRoot, StringComparison.OrdinalIgnoreCase) && !current.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase)))
					return true;
			}

			// Reached only when current becomes empty. This counts the same as leaving the root.
			return true;
		}

        /// <summary>
        /// Report-type column choices for approval-process reports, in three runs of eight events
        /// between ProcessStart at 0 and ProcessEnd at 25. Each member carries its own
        /// EnumLocalizationAttribute key.
        /// </summary>
        public enum ReportColumnReportTypeApprovalProcessDocumentsType
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_ProcessStart")]
			ProcessStart = 0,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_RejectionOnFirstStage")]
			RejectionOnFirstStage = 1,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_FirstApprovalToStage")]
			FirstApprovalToStage = 2,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_FirstRejectionToStage")]
			FirstRejectionToStage = 3,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestApprovalToStage")]
			LatestApprovalToStage = 4,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestRejectionToStage")]
			LatestRejectionToStage = 5,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestApprovalToStageMultiple")]
			LatestApprovalToStageMultiple = 6,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestRejectionToStageMultiple")]
			LatestRejectionToStageMultiple = 7,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_ApprovalOnFinalStage")]
			ApprovalOnFinalStage = 8,

			/// <summary>
			/// The same eight events as values 1 to 8, in the same order, each offset by 8:
			/// RejectionOnFirstStage 1 becomes 9 and ApprovalOnFinalStage 8 becomes 16.
			/// </summary>
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_RejectionOnFirstStage_User")]
			RejectionOnFirstStage_User = 9,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_FirstApprovalToStage_User")]
			FirstApprovalToStage_User = 10,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_FirstRejectionToStage_User")]
			FirstRejectionToStage_User = 11,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestApprovalToStage_User")]
			LatestApprovalToStage_User = 12,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestRejectionToStage_User")]
			LatestRejectionToStage_User = 13,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestApprovalToStageMultiple_User")]
			LatestApprovalToStageMultiple_User = 14,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestRejectionToStageMultiple_User")]
			LatestRejectionToStageMultiple_User = 15,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_ApprovalOnFinalStage_User")]
			ApprovalOnFinalStage_User = 16,

			/// <summary>
			/// The same eight events again, each offset by 16 from the first run:
			/// RejectionOnFirstStage 1 becomes 17 and ApprovalOnFinalStage 8 becomes 24.
			/// </summary>
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_RejectionOnFirstStage_Notes")]
			RejectionOnFirstStage_Notes = 17,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_FirstApprovalToStage_Notes")]
			FirstApprovalToStage_Notes = 18,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_FirstRejectionToStage_Notes")]
			FirstRejectionToStage_Notes = 19,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestApprovalToStage_Notes")]
			LatestApprovalToStage_Notes = 20,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestRejectionToStage_Notes")]
			LatestRejectionToStage_Notes = 21,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestApprovalToStageMultiple_Notes")]
			LatestApprovalToStageMultiple_Notes = 22,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_LatestRejectionToStageMultiple_Notes")]
			LatestRejectionToStageMultiple_Notes = 23,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_ApprovalOnFinalStage_Notes")]
			ApprovalOnFinalStage_Notes = 24,

			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_ApprovalProcessDocuments_ProcessEnd")]
			ProcessEnd = 25
		}; // 0-ProcessStart 1-RejectionOnFirstStage 2-FirstApprovalToStage 3-FirstRejectionToStage 4-LatestApprovalToStage 5-LatestRejectionToStage  6-LatestApprovalToStageMultiple 7-LatestRejectionToStageMultiple 8-ApprovalOnFinalStage 9-RejectionOnFirstStage_User 10-FirstApprovalToStage_User 11-FirstRejectionToStage_User 12-LatestApprovalToStage_User 13-LatestRejectionToStage_User 14-LatestApprovalToStageMultiple_User 15-LatestRejectionToStageMultiple_User 16-ApprovalOnFinalStage_User 17-RejectionOnFirstStage_Notes 18-FirstApprovalToStage_Notes 19-FirstRejectionToStage_Notes 20-LatestApprovalToStage_Notes 21-LatestRejectionToStage_Notes 22-LatestApprovalToStageMultiple_Notes 23-LatestRejectionToStageMultiple_Notes 24-ApprovalOnFinalStage_Notes 25-ProcessEnd
        /// <summary>
        /// Required-column set for approval-process reports; two members, each with its own
        /// localization key.
        /// </summary>
        public enum ReportColumnReportTypeApprovalProcessDocumentsTypeRequired
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_ApprovalProcessDocuments_ApprovalProcessName")]
			ApprovalProcessName = 0,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_ApprovalProcessDocuments_ApprovalProcessStatus")]
			ApprovalProcessStatus = 1
		}; // 0-ApprovalProcessName 1-ApprovalProcessStatus,
        /// <summary>
        /// The captured-documents and captured-pages required sets have the same shape, a single
        /// Total member at 0, but separate localization keys.
        /// </summary>
        public enum ReportColumnReportTypeDocumentsCapturedTypeRequired
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_DocumentsCaptured_Total")]
			Total = 0
		}; // 0-Total
        // The documents, captured documents, captured pages and incomplete packets reports have
        // no optional report-type columns; only their required columns below.
        public enum ReportColumnReportTypeDocumentsType
        {
        };
        public enum ReportColumnReportTypeDocumentsCapturedType
        {
        };
        public enum ReportColumnReportTypePagesCapturedType
        {
        };
        public enum ReportColumnReportTypeIncompletePacketsType
        {
        };
        /// <summary>
        /// Documents and work-queue reports both start their required sets with DocumentName at 0,
        /// each under its own localization key.
        /// </summary>
        public enum ReportColumnReportTypeDocumentsTypeRequired
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_Documents_DocumentName")]
			DocumentName = 0
		}; // 0-DocumentName
        /// <summary>
        /// Required set for incomplete-packet reports: template name, key field name, key field
        /// value and required doc-type status, numbered 0 to 3.
        /// </summary>
        public enum ReportColumnReportTypeIncompletePacketsTypeRequired
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_IncompletePackets_PacketTemplateName")]
			PacketTemplateName = 0,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_IncompletePackets_PacketTemplateKeyFieldName")]
			PacketTemplateKeyFieldName = 1,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_IncompletePackets_PacketTemplateKeyFieldValue")]
			PacketTemplateKeyFieldValue = 2,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_IncompletePackets_PacketTemplateRequiredDocTypeStatus")]
			PacketTemplateRequiredDocTypeStatus = 3
		}; // 0-PacketTemplateName 1-PacketTemplateKeyFieldName 2-PacketTemplateKeyFieldValue 3-PacketTemplateRequiredDocTypeStatus
        public enum ReportColumnReportTypePagesCapturedTypeRequired
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_PagesCaptured_Total")]
			Total = 0
		}; // 0-Total
        /// <summary>
        /// Besides the approval-process set, this is the only report-type column enum with members;
        /// the documents, captured and incomplete-packet sets are empty.
        /// </summary>
        public enum ReportColumnReportTypeWorkQueueDocumentsType
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportType_WorkQueueDocuments_Arrival")]
			Arrival = 0
		}; // 0-Arrival
        /// <summary>
        /// Work-queue required columns: DocumentName plus the owner type and owner of the queue, 0
        /// to 2.
        /// </summary>
        public enum ReportColumnReportTypeWorkQueueDocumentsTypeRequired
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_WorkQueueDocuments_DocumentName")]
			DocumentName = 0,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_WorkQueueDocuments_WorkQueueOwnerType")]
			WorkQueueOwnerType = 1,
			[EnumLocalizationAttribute("SR_Report_ReportColumnReportTypeRequired_WorkQueueDocuments_WorkQueueOwner")]
			WorkQueueOwner = 2
		}; // 0-DocumentName 1-WorkQueueOwnerType 2-WorkQueueOwner
        /// <summary>
        /// Thirteen system fields, 0 to 12. Several pair a name with its id, such as Catalog with
        /// CatalogId and DocType with DocTypeId.
        /// </summary>
        public enum ReportColumnSystemField
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_Catalog")]
			Catalog = 0,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_CatalogId")]
			CatalogId = 1,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocType")]
			DocType = 2,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocTypeId")]
			DocTypeId = 3,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentId")]
			DocumentId = 4,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentCreator")]
			DocumentCreator = 5,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentFolder")]
			DocumentFolder = 6,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentFilename")]
			DocumentFilename = 7,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentPath")]
			DocumentPath = 8,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentCreationDate")]
			DocumentCreationDate = 9,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentModifiedDate")]
			DocumentModifiedDate = 10,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_DocumentVersion")]
			DocumentVersion = 11,
			[EnumLocalizationAttribute("SR_Report_ReportColumnSystemField_PagesCaptured")]
			PagesCaptured = 12
		}; // 0-Catalog 1-CatalogId 2-DocType 3-DocTypeId 4-DocumentId 5-DocumentCreator 6-DocumentFolder 7-DocumentFilename 8-DocumentPath 9-DocumentCreationDate 10-DocumentModifiedDate 11-DocumentVersion 12-PagesCaptured
        /// <summary>
        /// Classifies a column by where it comes from. Its member ReportType is distinct from the
        /// nested ReportType enum; inside this class the bare name ReportType means the enum.
        /// </summary>
        public enum ReportColumnType
        {
			[EnumLocalizationAttribute("SR_Report_ReportColumnType_Segment")]
			Segment = 0,
			[EnumLocalizationAttribute("SR_Report_ReportColumnType_ReportTypeRequired")]
			ReportTypeRequired = 1,
			[EnumLocalizationAttribute("SR_Report_ReportColumnType_ReportType")]
			ReportType = 2,
			[EnumLocalizationAttribute("SR_Report_ReportColumnType_SystemField")]
			SystemField = 3,
			[EnumLocalizationAttribute("SR_Report_ReportColumnType_DocTypeField")]
			DocTypeField = 4
		}; // 0-Segment 1-ReportTypeRequired 2-ReportType 3-SystemField 4-DocTypeField
        /// <summary>
        /// Output-file handling modes, 0 to 2, each with its own localization key.
        /// </summary>
        public enum ReportFileOutputMode
        {
			[EnumLocalizationAttribute("SR_Report_ReportFileOutputMode_Append")]
			Append = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFileOutputMode_Replace")]
			Replace = 1,
			[EnumLocalizationAttribute("SR_Report_ReportFileOutputMode_KeepAll")]
			KeepAll = 2
		}; // 0-Append 1-Replace 2-KeepAll
        public enum ReportFileOutputType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFileOutputType_CSV")]
			CSV = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFileOutputMode_XLS")]
			XLS = 1
		}; // 0-CSV 1-XLS
        /// <summary>
        /// Two key types for approval-process timeframe filters, 0 and 1.
        /// </summary>
        public enum ReportFilterApprovalProcessTimeframeKeyType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterApprovalProcessTimeframe_Active")]
			Active = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFilterApprovalProcessTimeframe_Specific")]
			Specific = 1
		}; // 0-Active 1-Specific
        /// <summary>
        /// Date filters combine explicit matches (Equals, Range), counted look-backs (PrevDays,
        /// PrevWeeks, PrevMonths) and fixed calendar periods from Today at 5 to LastYear at 14.
        /// Only the three look-back members pass a second key to EnumLocalizationAttribute.
        /// </summary>
        public enum ReportFilterDateMatchType
        {
			/// <summary>
			/// A member named Equals is reached as ReportFilterDateMatchType.Equals; it does not
			/// change how enum values compare.
			/// </summary>
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Equals")]
			Equals = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Range")]
			Range = 1,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_PrevDays", "SR_Report_ReportFilterMatchType_PrevDays2")]
			PrevDays = 2,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_PrevWeeks", "SR_Report_ReportFilterMatchType_PrevWeeks2")]
			PrevWeeks = 3,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_PrevMonths", "SR_Report_ReportFilterMatchType_PrevMonths2")]
			PrevMonths = 4,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Today")]
			Today = 5,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Yesterday")]
			Yesterday = 6,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_ThisWeek")]
			ThisWeek= 7,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_LastWeek")]
			LastWeek = 8,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_ThisMonth")]
			ThisMonth = 9,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_LastMonth")]
			LastMonth = 10,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_ThisQuarter")]
			ThisQuarter = 11,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_LastQuarter")]
			LastQuarter = 12,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_ThisYear")]
			ThisYear = 13,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_LastYear")]
			LastYear = 14
		}; // 0-Equals 1-Range 2-PrevDays 3-PrevWeeks 4-PrevMonths 5-Today 6-Yesterday 7-ThisWeek 8-LastWeek 9-ThisMonth 10-LastMonth 11-ThisQuarter 12-LastQuarter 13-ThisYear 14-LastYear
        /// <summary>
        /// Numeric and time filters use the same four operators with the same values 0 to 3, so an
        /// integer value means the same operator in both enums.
        /// </summary>
        public enum ReportFilterNumericMatchType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Equals")]
			Equals = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_GTE")]
			GTE = 1,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_LTE")]
			LTE = 2,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Range")]
			Range = 3
		}; // 0-Equals 1-GTE 2-LTE 3-Range
        /// <summary>
        /// Single-member key type for system-field filters.
        /// </summary>
        public enum ReportFilterSystemFieldKeyType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterSystemField_DateCreated")]
			DateCreated = 0
		}; // 0-DateCreated
        /// <summary>
        /// Text match operators 0 to 3; Equals reuses the same localization key as the date,
        /// numeric and time Equals members.
        /// </summary>
        public enum ReportFilterTextMatchType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Equals")]
			Equals = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Contains")]
			Contains = 1,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_StartsWith")]
			StartsWith = 2,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_EndsWith")]
			EndsWith = 3
		}; // 0-Equals 1-Contains 2-StartsWith 3-EndsWith
        public enum ReportFilterTimeMatchType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Equals")]
			Equals = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_GTE")]
			GTE = 1,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_LTE")]
			LTE = 2,
			[EnumLocalizationAttribute("SR_Report_ReportFilterMatchType_Range")]
			Range = 3
		}; // 0-Equals 1-GTE 2-LTE 3-Range
        /// <summary>
        /// Eight filter kinds, 0 to 7. Each has a ReportFilter...CollectionByReportTemplateId
        /// property of the same name below.
        /// </summary>
        public enum ReportFilterType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_Catalog")]
			Catalog = 0,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_DocType")]
			DocType = 1,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_DocTypeField")]
			DocTypeField = 2,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_SystemField")]
			SystemField = 3,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_ApprovalProcess")]
			ApprovalProcess = 4,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_ApprovalProcessTimeframe")]
			ApprovalProcessTimeframe = 5,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_WorkQueueArrival")]
			WorkQueueArrival = 6,
			[EnumLocalizationAttribute("SR_Report_ReportFilterType_PacketTemplate")]
			PacketTemplate = 7
		}; // 0-Catalog 1-DocType 2-DocTypeField 3-SystemField 4-ApprovalProcess 5-ApprovalProcessTimeframe 6-WorkQueueArrival 7-PacketTemplate
        /// <summary>
        /// Single-member key type for work-queue arrival filters.
        /// </summary>
        public enum ReportFilterWorkQueueArrivalKeyType
        {
			[EnumLocalizationAttribute("SR_Report_ReportFilterWorkQueueArrival_ArrivalHour")]
			ArrivalHour = 0
		}; // 0-ArrivalHour
        /// <summary>
        /// Segment kinds 0 to 4. Their names also appear in ReportFilterType, but not all values
        /// agree: ApprovalProcess is 3 here and 4 there, and PacketTemplate is 4 here and 7 there.
        /// Casting a value from one enum to the other can therefore pick the wrong kind.
        /// </summary>
        public enum ReportSegmentType
        {
			[EnumLocalizationAttribute("SR_Report_ReportSegmentType_Catalog")]
			Catalog = 0,
			[EnumLocalizationAttribute("SR_Report_ReportSegmentType_DocType")]
			DocType = 1,
			[EnumLocalizationAttribute("SR_Report_ReportSegmentType_DocTypeField")]
			DocTypeField = 2,
			[EnumLocalizationAttribute("SR_Report_ReportSegmentType_ApprovalProcess")]
			ApprovalProcess = 3,
			[EnumLocalizationAttribute("SR_Report_ReportSegmentType_PacketTemplate")]
			PacketTemplate = 4
		}; // 0-Catalog 1-DocType 2-DocTypeField 3-ApprovalProcess 4-PacketTemplate
        /// <summary>
        /// Type holds the member name written through TypeEnum, not these numbers.
        /// </summary>
        public enum ReportType
        {
			[EnumLocalizationAttribute("SR_Report_ReportType_Documents")]
			Documents = 0,
			[EnumLocalizationAttribute("SR_Report_ReportType_ApprovalProcessDocuments")]
			ApprovalProcessDocuments = 1,
			[EnumLocalizationAttribute("SR_Report_ReportType_WorkQueueDocuments")]
			WorkQueueDocuments = 2,
			[EnumLocalizationAttribute("SR_Report_ReportType_CapturedDocuments")]
			CapturedDocuments = 3,
			[EnumLocalizationAttribute("SR_Report_ReportType_CapturedPages")]
			CapturedPages = 4,
			[EnumLocalizationAttribute("SR_Report_ReportType_IncompletePackets")]
			IncompletePackets = 5
		}; // 0-Documents 1-ApprovalProcessDocuments 2-WorkQueueDocuments 3-CapturedDocuments 4-CapturedPages 5-IncompletePackets

		#region ReportColumnCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Creates the collection on first read and gives it this entity's connection name. It
		/// registers the collection with SetPostSave under the property's own name, so it goes with
		/// the template's save. Rows are loaded only when Id is set, so an unsaved template gets an
		/// empty collection. The fks entry records the ReportTemplateId value on the collection.
		/// The ten collection properties that follow repeat this pattern for their own child types.
		/// </summary>
		[XmlIgnore]
		public ReportColumnCollection ReportColumnCollectionByReportTemplateId
		{
			get
			{
				if(_ReportColumnCollectionByReportTemplateId == null)
				{
					_ReportColumnCollectionByReportTemplateId = new ReportColumnCollection();
					_ReportColumnCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportColumnCollectionByReportTemplateId", _ReportColumnCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 _ReportColumnCollectionByReportTemplateId.Query.Where(_ReportColumnCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 // Load runs at once, so the first read of this property costs a database
						 // round trip; later reads return the cached collection.
						 _ReportColumnCollectionByReportTemplateId.Query.Load();
						 _ReportColumnCollectionByReportTemplateId.fks.Add(ReportColumnMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return _ReportColumnCollectionByReportTemplateId;
			}
				
			// Accepts only null, as a way to drop the cache. Clearing removes the SetPostSave
			// registration and the cached collection, so the next read reloads from the database.
			// A non-null value throws. Assigning null when nothing is cached does nothing and
			// raises no change event.
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(_ReportColumnCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportColumnCollectionByReportTemplateId"); 
					_ReportColumnCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportColumnCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterApprovalProcessCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Approval-process filters of this template, loaded, cached and cleared the same way as
		/// the report columns.
		/// </summary>
		[XmlIgnore]
		public ReportFilterApprovalProcessCollection ReportFilterApprovalProcessCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterApprovalProcessCollectionByReportTemplateId == null)
				{
					this._ReportFilterApprovalProcessCollectionByReportTemplateId = new ReportFilterApprovalProcessCollection();
					this._ReportFilterApprovalProcessCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterApprovalProcessCollectionByReportTemplateId", this._ReportFilterApprovalProcessCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterApprovalProcessCollectionByReportTemplateId.Query.Where(this._ReportFilterApprovalProcessCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterApprovalProcessCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterApprovalProcessCollectionByReportTemplateId.fks.Add(ReportFilterApprovalProcessMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterApprovalProcessCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterApprovalProcessCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterApprovalProcessCollectionByReportTemplateId"); 
					this._ReportFilterApprovalProcessCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterApprovalProcessCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Approval-process timeframe filters. They follow the same lazy load, which runs only when
		/// Id is set, and the same null-only setter.
		/// </summary>
		[XmlIgnore]
		public ReportFilterApprovalProcessTimeframeCollection ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId == null)
				{
					this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId = new ReportFilterApprovalProcessTimeframeCollection();
					this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId", this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.Query.Where(this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId.fks.Add(ReportFilterApprovalProcessTimeframeMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId"); 
					this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterCatalogCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Catalog filters. The first read loads the rows whose ReportTemplateId equals this Id,
		/// and the post-save registration uses the property name.
		/// </summary>
		[XmlIgnore]
		public ReportFilterCatalogCollection ReportFilterCatalogCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterCatalogCollectionByReportTemplateId == null)
				{
					this._ReportFilterCatalogCollectionByReportTemplateId = new ReportFilterCatalogCollection();
					this._ReportFilterCatalogCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterCatalogCollectionByReportTemplateId", this._ReportFilterCatalogCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterCatalogCollectionByReportTemplateId.Query.Where(this._ReportFilterCatalogCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterCatalogCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterCatalogCollectionByReportTemplateId.fks.Add(ReportFilterCatalogMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterCatalogCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterCatalogCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterCatalogCollectionByReportTemplateId"); 
					this._ReportFilterCatalogCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterCatalogCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterDocTypeCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Document-type filters; same rules as the collections above, including the exception for
		/// a non-null assignment.
		/// </summary>
		[XmlIgnore]
		public ReportFilterDocTypeCollection ReportFilterDocTypeCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterDocTypeCollectionByReportTemplateId == null)
				{
					this._ReportFilterDocTypeCollectionByReportTemplateId = new ReportFilterDocTypeCollection();
					this._ReportFilterDocTypeCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterDocTypeCollectionByReportTemplateId", this._ReportFilterDocTypeCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterDocTypeCollectionByReportTemplateId.Query.Where(this._ReportFilterDocTypeCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterDocTypeCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterDocTypeCollectionByReportTemplateId.fks.Add(ReportFilterDocTypeMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterDocTypeCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterDocTypeCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterDocTypeCollectionByReportTemplateId"); 
					this._ReportFilterDocTypeCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterDocTypeCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterDocTypeFieldCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Document-type field filters; cached after the first read until the setter is given null.
		/// </summary>
		[XmlIgnore]
		public ReportFilterDocTypeFieldCollection ReportFilterDocTypeFieldCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterDocTypeFieldCollectionByReportTemplateId == null)
				{
					this._ReportFilterDocTypeFieldCollectionByReportTemplateId = new ReportFilterDocTypeFieldCollection();
					this._ReportFilterDocTypeFieldCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterDocTypeFieldCollectionByReportTemplateId", this._ReportFilterDocTypeFieldCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterDocTypeFieldCollectionByReportTemplateId.Query.Where(this._ReportFilterDocTypeFieldCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterDocTypeFieldCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterDocTypeFieldCollectionByReportTemplateId.fks.Add(ReportFilterDocTypeFieldMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterDocTypeFieldCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterDocTypeFieldCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterDocTypeFieldCollectionByReportTemplateId"); 
					this._ReportFilterDocTypeFieldCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterDocTypeFieldCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterPacketTemplateCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Packet-template filters, keyed through ReportFilterPacketTemplateMetadata's
		/// ReportTemplateId column.
		/// </summary>
		[XmlIgnore]
		public ReportFilterPacketTemplateCollection ReportFilterPacketTemplateCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterPacketTemplateCollectionByReportTemplateId == null)
				{
					this._ReportFilterPacketTemplateCollectionByReportTemplateId = new ReportFilterPacketTemplateCollection();
					this._ReportFilterPacketTemplateCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterPacketTemplateCollectionByReportTemplateId", this._ReportFilterPacketTemplateCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterPacketTemplateCollectionByReportTemplateId.Query.Where(this._ReportFilterPacketTemplateCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterPacketTemplateCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterPacketTemplateCollectionByReportTemplateId.fks.Add(ReportFilterPacketTemplateMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterPacketTemplateCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterPacketTemplateCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterPacketTemplateCollectionByReportTemplateId"); 
					this._ReportFilterPacketTemplateCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterPacketTemplateCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterSystemFieldCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// System-field filters; same lazy load and null-only setter as the other child
		/// collections.
		/// </summary>
		[XmlIgnore]
		public ReportFilterSystemFieldCollection ReportFilterSystemFieldCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterSystemFieldCollectionByReportTemplateId == null)
				{
					this._ReportFilterSystemFieldCollectionByReportTemplateId = new ReportFilterSystemFieldCollection();
					this._ReportFilterSystemFieldCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterSystemFieldCollectionByReportTemplateId", this._ReportFilterSystemFieldCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterSystemFieldCollectionByReportTemplateId.Query.Where(this._ReportFilterSystemFieldCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterSystemFieldCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterSystemFieldCollectionByReportTemplateId.fks.Add(ReportFilterSystemFieldMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterSystemFieldCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterSystemFieldCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterSystemFieldCollectionByReportTemplateId"); 
					this._ReportFilterSystemFieldCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterSystemFieldCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportFilterWorkQueueArrivalCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Work-queue arrival filters; same lazy load and null-only setter as the other child
		/// collections.
		/// </summary>
		[XmlIgnore]
		public ReportFilterWorkQueueArrivalCollection ReportFilterWorkQueueArrivalCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId == null)
				{
					this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId = new ReportFilterWorkQueueArrivalCollection();
					this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportFilterWorkQueueArrivalCollectionByReportTemplateId", this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId.Query.Where(this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId.Query.Load();
						 this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId.fks.Add(ReportFilterWorkQueueArrivalMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportFilterWorkQueueArrivalCollectionByReportTemplateId"); 
					this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportFilterWorkQueueArrivalCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region ReportSegmentCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Report segments of this template, keyed and cached like the filter collections.
		/// </summary>
		[XmlIgnore]
		public ReportSegmentCollection ReportSegmentCollectionByReportTemplateId
		{
			get
			{
				if(this._ReportSegmentCollectionByReportTemplateId == null)
				{
					this._ReportSegmentCollectionByReportTemplateId = new ReportSegmentCollection();
					this._ReportSegmentCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("ReportSegmentCollectionByReportTemplateId", this._ReportSegmentCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._ReportSegmentCollectionByReportTemplateId.Query.Where(this._ReportSegmentCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._ReportSegmentCollectionByReportTemplateId.Query.Load();
						 this._ReportSegmentCollectionByReportTemplateId.fks.Add(ReportSegmentMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._ReportSegmentCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._ReportSegmentCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("ReportSegmentCollectionByReportTemplateId"); 
					this._ReportSegmentCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("ReportSegmentCollectionByReportTemplateId");
				}
			}
		}
		
		#endregion
		
		#region WorkflowActionCollectionByReportTemplateId - Zero To Many
		
		/// <summary>
		/// Workflow actions that refer to this template through their ReportTemplateId column,
		/// loaded and cleared like the report's own child collections.
		/// </summary>
		[XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByReportTemplateId
		{
			get
			{
				if(this._WorkflowActionCollectionByReportTemplateId == null)
				{
					this._WorkflowActionCollectionByReportTemplateId = new WorkflowActionCollection();
					this._WorkflowActionCollectionByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionCollectionByReportTemplateId", this._WorkflowActionCollectionByReportTemplateId);
					
					if(this.Id != null)
					{
						 this._WorkflowActionCollectionByReportTemplateId.Query.Where(this._WorkflowActionCollectionByReportTemplateId.Query.ReportTemplateId == this.Id);
						 this._WorkflowActionCollectionByReportTemplateId.Query.Load();
						 this._WorkflowActionCollectionByReportTemplateId.fks.Add(WorkflowActionMetadata.ColumnNames.ReportTemplateId, this.Id);
					}
				}

				return this._WorkflowActionCollectionByReportTemplateId;
			}
				
			set
			{
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._WorkflowActionCollectionByReportTemplateId != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByReportTemplateId"); 
					this._WorkflowActionCollectionByReportTemplateId = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByReportTemplateId");
				}
			}
		}
		#endregion
		
		
		/// <summary>
		/// Describes the eleven child collections, each with a new blank element as its item
		/// prototype. The property names are passed as strings and must match the properties
		/// declared above.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "ReportColumnCollectionByReportTemplateId", typeof(ReportColumnCollection), new ReportColumn()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterApprovalProcessCollectionByReportTemplateId", typeof(ReportFilterApprovalProcessCollection), new ReportFilterApprovalProcess()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId", typeof(ReportFilterApprovalProcessTimeframeCollection), new ReportFilterApprovalProcessTimeframe()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterCatalogCollectionByReportTemplateId", typeof(ReportFilterCatalogCollection), new ReportFilterCatalog()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterDocTypeCollectionByReportTemplateId", typeof(ReportFilterDocTypeCollection), new ReportFilterDocType()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterDocTypeFieldCollectionByReportTemplateId", typeof(ReportFilterDocTypeFieldCollection), new ReportFilterDocTypeField()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterPacketTemplateCollectionByReportTemplateId", typeof(ReportFilterPacketTemplateCollection), new ReportFilterPacketTemplate()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterSystemFieldCollectionByReportTemplateId", typeof(ReportFilterSystemFieldCollection), new ReportFilterSystemField()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterWorkQueueArrivalCollectionByReportTemplateId", typeof(ReportFilterWorkQueueArrivalCollection), new ReportFilterWorkQueueArrival()));
			props.Add(new esPropertyDescriptor(this, "ReportSegmentCollectionByReportTemplateId", typeof(ReportSegmentCollection), new ReportSegment()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByReportTemplateId", typeof(WorkflowActionCollection), new WorkflowAction()));
			return props;
		}
		

		/// <summary>
		/// No keys need to be copied before this entity is saved.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
		}

		/// <summary>
		/// Runs after the template is saved and has its Id. It copies Id into ReportTemplateId on
		/// every child still marked as added, in each collection that has already been read.
		/// Reading the backing fields rather than the properties avoids loading untouched
		/// collections, and children already persisted keep the key they have.
		/// </summary>
		protected override void ApplyPostSaveKeys() 
		{	
			if(this._ReportColumnCollectionByReportTemplateId != null)
			{
				foreach(ReportColumn obj in this._ReportColumnCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterApprovalProcessCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterApprovalProcess obj in this._ReportFilterApprovalProcessCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterApprovalProcessTimeframe obj in this._ReportFilterApprovalProcessTimeframeCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterCatalogCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterCatalog obj in this._ReportFilterCatalogCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterDocTypeCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterDocType obj in this._ReportFilterDocTypeCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterDocTypeFieldCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterDocTypeField obj in this._ReportFilterDocTypeFieldCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterPacketTemplateCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterPacketTemplate obj in this._ReportFilterPacketTemplateCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterSystemFieldCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterSystemField obj in this._ReportFilterSystemFieldCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId != null)
			{
				foreach(ReportFilterWorkQueueArrival obj in this._ReportFilterWorkQueueArrivalCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._ReportSegmentCollectionByReportTemplateId != null)
			{
				foreach(ReportSegment obj in this._ReportSegmentCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
			if(this._WorkflowActionCollectionByReportTemplateId != null)
			{
				foreach(WorkflowAction obj in this._WorkflowActionCollectionByReportTemplateId)
				{
					if(obj.es.IsAdded)
					{
						obj.ReportTemplateId = this.Id;
					}
				}
			}
		}
		
		/// <summary>
		/// Left empty; no keys are applied at this step.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportTemplate"/> class.
		/// </summary>
		public ReportTemplate()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportTemplate"/> class.
		/// </summary>
		/// <param name="row">The data row.</param>
		public ReportTemplate(DataRow row) : base(row) { }

		/// <summary>
		/// Gets Meta.
		/// </summary>
		protected override IMetadata Meta
		{
			// Returns the metadata from ReportTemplateMetadata.Meta() on every access.
			get { return ReportTemplateMetadata.Meta(); }
		}

		/// <summary>
		/// Gets DynamicQuery.
		/// </summary>
		/// <returns>A <see cref="esReportTemplateQuery"/> instance.</returns>
		protected override esReportTemplateQuery GetDynamicQuery()
		{
			// Uses the same field as Query, so the base class and callers build on one query
			// object until QueryReset or Load replaces it.
			if(this.query == null)
			{
				this.query = new ReportTemplateQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Gets Query.
		/// </summary>
		[BrowsableAttribute(false)]
		public ReportTemplateQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ReportTemplateQuery();
					this.InitQuery(query);
				}
				return query;
			}
		}
		
		/// <summary>
		/// Resets Query.
		/// </summary>
		public void QueryReset()
		{
			// The next access to Query or GetDynamicQuery builds and initializes a fresh query,
			// dropping any conditions added to the old one.
			this.query = null;
		}
		
		/// <summary>
		/// Loads existing object given a customized query
		/// </summary>
		public bool Load(ReportTemplateQuery query)
		{
			// The parameter has the same name as the field, so this.query is needed to reach the
			// field. The caller's query replaces any cached one, is initialized for this entity,
			// and is then loaded through Query, which now returns it.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
