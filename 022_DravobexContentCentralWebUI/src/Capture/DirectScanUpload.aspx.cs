/*
 * Receives the files that the direct-scan client posts and stores them as capture job input items,
 * then writes a log entry. A request carrying test returns immediately. Otherwise, a background
 * thread purges sessions older than 12 hours, and scanId and NeatUpload_PostBackID are both
 * required. The bc flag chooses the zonal job, which holds the uploaded files only. Without bc,
 * the QCard job receives a generated cover PDF, the files, and an optional end-of-document PDF.
 * Each save path wraps its inserts in one DatabaseTransactionScope and completes it only after the
 * last item is saved. Bad input answers 400; any other exception is logged, marked 500 and
 * rethrown.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.NetExt;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using System.Threading;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class DirectScanUpload : System.Web.UI.Page {

		Dravobex.ContentCentral.BusinessObjects.DirectScan _directScanSession = new Dravobex.ContentCentral.BusinessObjects.DirectScan();

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			//check if it's a test-upload, in which case we don't do anything here; this ensures that the direct-scan button works
			if (Request.QueryString["test"] != null) {
				return;
			}

			//clean up any old direct scan sessions (for new clients)
			ThreadStart ts = new ThreadStart(CleanUpDirectScanSessionsInDB);
			// The cleanup runs on its own below-normal-priority thread so it does not delay the
			// upload. Exceptions there never reach this method's catch, which is why
			// CleanUpDirectScanSessionsInDB catches its own.
			Thread t = new Thread(ts);
			t.Priority = ThreadPriority.BelowNormal;
			t.Start();

			try {
				if (Request.QueryString["scanId"] == null || Request.QueryString["NeatUpload_PostBackID"] == null) {
					Response.StatusCode = 400; // 400 Bad Request
					Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
					return;
				}

				// A malformed scanId throws here and lands in the outer catch, so it yields 500
				// rather than the 400 used for a missing one.
				Guid scanId = new Guid(Request.QueryString["scanId"]);

				if (!_directScanSession.LoadByPrimaryKey(scanId)){
					Response.StatusCode = 400; // 400 Bad Request
					Response.StatusDescription = GetLocalResourceObject("SR_UnknownError").ToString();
					return;
				}

				bool printEod = false;

				if (Request.QueryString["eod"] != null && Request.QueryString["eod"] == "1"){
					printEod = true;
				}

				bool sendBarcode = false;

				if (Request.QueryString["bc"] != null && Request.QueryString["bc"] == "1"){
					sendBarcode = true;
				}

				if (sendBarcode) {
					// The items are saved before the log entry, so a failure while saving skips
					// logging entirely.
					SaveImagesToZonalCaptureJob();
				}
				else {
					SaveImagesToQCardCaptureJob(printEod);
				}

				//log
				LogEntry logEntry = new LogEntry();
				logEntry.AddNew();

				if (sendBarcode){
					logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureZonal.ToString();
				}
				else {
					logEntry.Action = LogEntry.PreCaptureActionType.PreCaptureDirectScan.ToString();
				}

				// Any exception from here to the Save call reaches the outer catch and returns
				// 500, even though the items above were already saved.
				logEntry.CodingTimeEnum = _directScanSession.UpToQCardByQCardId.CodingTimeEnum;
				logEntry.UserId = _directScanSession.UpToQCardByQCardId.UserId.Value;
				logEntry.DomainUserName = _directScanSession.UpToQCardByQCardId.UpToUserByUserId.DomainUserName;
				logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
				logEntry.QCardId = _directScanSession.QCardId.Value;

				try {
					logEntry.Save();
				} catch {
					//we DON'T report an error to the user if this fails; this is not a critical error (because the data has already been uploaded)
				}
			} catch(Exception ex) {
				LogHelper.Log(ex);
				Response.StatusCode = 500; // 500 Internal Server Error
				Response.StatusDescription = GetLocalResourceObject("SR_UnableToCaptureContactAdmin").ToString();
				// The bare throw keeps the original stack trace after the status has been set.
				throw;
			}
		}

		private void SaveImagesToZonalCaptureJob() {
			QCard qc = _directScanSession.UpToQCardByQCardId;
			Guid directScanSessionId = _directScanSession.Id.Value;

			int itemCounter = 0;
			// Items are named from the session id (32 hex digits), an underscore, a counter and
			// the uploaded extension, e.g. id_0.tif, id_1.tif and id_2.tif for three files. Only
			// the last file gets DirectScanLastPage and LastItemInGroup, which marks the end of
			// the group. With no files, nothing is inserted but the scope is still completed.
			using (var txn = new DatabaseTransactionScope()) {
				CaptureJob captureJob = new CaptureJob();
				captureJob.LoadDatabaseZonalCaptureJob(qc.DocTypeId.Value);

				var collection = Brettle.Web.NeatUpload.UploadHttpModule.Files.Keys;

				for (int index = 0; index < collection.Count; index++) {
					var key = collection[index];
					Brettle.Web.NeatUpload.UploadedFile uploadFile = Brettle.Web.NeatUpload.UploadHttpModule.Files[key];

					string uploadFileExt = Path.GetExtension(uploadFile.FileName);

					// Format "D" on an int gives plain decimal digits without padding, so id_10
					// follows id_9.
					string newFileName = directScanSessionId.ToString("N") + "_" + itemCounter.ToString("D") + uploadFileExt;
					itemCounter++;

					CaptureJobInputItem cji = new CaptureJobInputItem();
					cji.AddNew();
					cji.CaptureJobId = captureJob.Id;
					cji.DirectScanLastPage = index == collection.Count - 1;
					cji.ItemGroup = directScanSessionId;
					cji.LastItemInGroup = index == collection.Count - 1;
					cji.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
					cji.Name = newFileName;
					cji.Priority = captureJob.Priority.Value;

					using (BinaryReader br = new BinaryReader(uploadFile.OpenRead())){
						// The whole upload is read into memory, and its ContentLength is cast to
						// int.
						cji.CaptureJobInputItemData.ItemData = br.ReadBytes((int)uploadFile.ContentLength);
					}

					cji.Save();
				}

				txn.Complete();
			}
		}

		private void SaveImagesToQCardCaptureJob(bool printEod) {
			QCard qc = _directScanSession.UpToQCardByQCardId;
			// The date part comes from the UTC creation time, but the time part is converted to
			// local time, so near midnight the two parts can describe different days.
			string baseItemName = _directScanSession.CreatedUtc.Value.ToString("yyyy-MM-dd") + "_" + _directScanSession.CreatedUtc.Value.ToLocalTime().ToString("HH-mm-ss");

			int itemCounter = 0;
			using (var txn = new DatabaseTransactionScope()) {
				CaptureJob captureJob = new CaptureJob();
				captureJob.LoadDatabaseQCardCaptureJob(qc.DocTypeId.Value);

				//save the cover page first
				CaptureJobInputItem cji = new CaptureJobInputItem();
				cji.AddNew();
				cji.CaptureJobId = captureJob.Id;
				cji.ItemGroup = _directScanSession.Id;
				cji.LastItemInGroup = false;
				cji.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
				// The cover page always takes counter 0 with a .pdf name and is never the last
				// item of the group.
				cji.Name = baseItemName + "_" + itemCounter.ToString("D") + ".pdf";
				cji.QCardId = qc.Id;
				cji.Priority = captureJob.Priority.Value;

				itemCounter++;

				using (MemoryStream pdfStream = new MemoryStream()) {
					QCardPdf pdfGenerator = new QCardPdf();
					pdfGenerator.CreateQCardPdf(qc, pdfStream, null, AutoPrintQCardOnOpen.NoPrint);

					// Generation leaves the stream positioned at its end, so it is rewound before
					// reading the bytes back.
					pdfStream.Position = 0;

					using (var br = new BinaryReader(pdfStream)) {
						cji.CaptureJobInputItemData.ItemData = br.ReadBytes((int)pdfStream.Length);
					}
				}

				cji.Save();

				var collection = Brettle.Web.NeatUpload.UploadHttpModule.Files.Keys;

				for (int index = 0; index < collection.Count; index++) {
					var key = collection[index];
					Brettle.Web.NeatUpload.UploadedFile uploadFile = Brettle.Web.NeatUpload.UploadHttpModule.Files[key];

					string uploadFileExt = Path.GetExtension(uploadFile.FileName);

					string newFileName = baseItemName + "_" + itemCounter.ToString("D") + uploadFileExt;
					itemCounter++;

					cji = new CaptureJobInputItem();
					cji.AddNew();
					cji.CaptureJobId = captureJob.Id;
					// When printEod is set, the end-of-document sheet closes the group, so no
					// uploaded file is marked last. For two files without it: cover _0, files _1
					// and _2, with _2 marked last. With it, the sheet becomes _3 and takes that
					// mark instead.
					cji.DirectScanLastPage = printEod == false && index == collection.Count - 1;
					cji.ItemGroup = _directScanSession.Id;
					cji.LastItemInGroup = printEod == false && index == collection.Count - 1;
					cji.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
					cji.Name = newFileName;
					cji.Priority = captureJob.Priority.Value;

					using (BinaryReader br = new BinaryReader(uploadFile.OpenRead())){
						cji.CaptureJobInputItemData.ItemData = br.ReadBytes((int)uploadFile.ContentLength);
					}

					cji.Save();
				}

				//if we're printing an End of Document sheet, add this as a new group
				if (printEod) {
					QCard qcEod = new QCard();
					qcEod.LoadCustom(QCardReserved.SystemStop);

					cji = new CaptureJobInputItem();
					cji.AddNew();
					cji.CaptureJobId = captureJob.Id;
					cji.DirectScanLastPage = true;
					cji.ItemGroup = _directScanSession.Id;
					cji.LastItemInGroup = true;
					cji.LastWriteTimeUtcTicks = DateTime.UtcNow.Ticks;
					cji.Name = baseItemName + "_" + itemCounter.ToString("D") + ".pdf";
					// This item is tied to the reserved SystemStop QCard, not the session's own
					// QCard.
					cji.QCardId = qcEod.Id;
					cji.Priority = captureJob.Priority.Value;

					itemCounter++;

					using (MemoryStream pdfStream = new MemoryStream()) {
						QCardPdf pdfGenerator = new QCardPdf();
						pdfGenerator.CreateQCardPdf(qcEod, pdfStream, null, AutoPrintQCardOnOpen.NoPrint);

						pdfStream.Position = 0;

						using (var br = new BinaryReader(pdfStream)) {
							cji.CaptureJobInputItemData.ItemData = br.ReadBytes((int)pdfStream.Length);
						}
					}

					cji.Save();
				}

				// Complete is reached only if every save above succeeded; an exception leaves the
				// scope without it.
				txn.Complete();
			}
		}

		private void CleanUpDirectScanSessionsInDB() {
			try {
				//remove everything more than 12 hours old
				DateTime dateThreshold = DateTime.UtcNow;
				// The threshold is 12 hours before the current UTC time.
				dateThreshold = dateThreshold.Subtract(new TimeSpan(12, 0, 0));

				DirectScanCollection.DeleteOlderThan(dateThreshold);
			} catch(Exception ex) {
				// Errors are logged and not rethrown, because this runs on the background thread
				// started in OnLoad.
				Base.Utility.Utility.LogException(ex);
			}
		}
	}
}
