using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.CaptureService.JobProcessors;
using Dravobex.ContentCentral.CaptureService.ResourceFiles;
using Dravobex.ContentCentral.Installation;
using Dravobex.ContentCentral.OcrPlugins;
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.CaptureService
{
	/// <summary>
	/// The Capture Service (AdmCCCaptureSvc). Its capture thread runs every enabled capture job in
	/// turn: the job imports its new items and splits them into pages (image jobs) or builds its
	/// documents (electronic jobs). Pages are OCRed and checked for QCards by the worker pools, and
	/// an image job's documents are built once none of its pages is still being split, OCRed or
	/// checked. While the database cannot be reached, no job runs and the test is repeated.
	/// </summary>
	public class CaptureService : ServiceBase
	{
		public const string EventLogName = "ContentCentral";
		public const string EventSourceName = "AdmCCCaptureSvc";
		private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(10);

		/// <summary>
		/// True while the notice on the edition's OCR engine is still to be written; the document
		/// builders write it once and clear it.
		/// </summary>
		public static bool EnterpriseToStandardOcrEventLogged = true;

		private readonly ManualResetEvent _stopRequested = new ManualResetEvent(false);
		private readonly object _eventLogLock = new object();
		private System.Diagnostics.EventLog _eventLog;
		private Thread _captureThread;
		private bool _lastDatabaseTestSucceeded = true;

		private OcrPlugin _ocrPlugin;
		private ImageSplitProcessor _splitProcessor;
		private OcrProcessor _ocrProcessor;
		private QCardProcessor _qcardProcessor;
		private Dictionary<Guid, string> _activeIds = new Dictionary<Guid, string>();
		private object _activeIdsLock = new object();

		public CaptureService()
		{
			this.ServiceName = EventSourceName;
			this.CanStop = true;
		}

		protected override void OnStart(string[] args)
		{
			_eventLog = new System.Diagnostics.EventLog { Log = EventLogName, Source = EventSourceName };
			TheSystem.WriteEventLogEntryHandler = WriteEvent;
			_stopRequested.Reset();

			_captureThread = new Thread(CaptureLoop) { IsBackground = true, Name = "Capture" };
			_captureThread.Start();
			WriteEvent(LocalizedResources.SR_CaptureService_OnStart, EventLogEntryType.Information);
		}

		/// <summary>
		/// The capture thread is stopped first, so no job queues new work; then the worker pools are
		/// stopped and drained, all within one stop budget.
		/// </summary>
		protected override void OnStop()
		{
			_stopRequested.Set();
			ServiceStopCoordinator stop = new ServiceStopCoordinator();
			stop.Join(_captureThread);
			if (_splitProcessor != null)
			{
				_splitProcessor.RequestStop();
				_ocrProcessor.RequestStop();
				_qcardProcessor.RequestStop();
				stop.WaitUntil(() => !_splitProcessor.HasActiveWorkers() && !_ocrProcessor.HasActiveWorkers() && !_qcardProcessor.HasActiveWorkers());
			}
			WriteEvent(LocalizedResources.SR_CaptureService_OnStop, EventLogEntryType.Information);
		}

		private bool CheckForAbort()
		{
			return _stopRequested.WaitOne(0);
		}

		private void WriteEvent(string message, EventLogEntryType entryType)
		{
			lock (_eventLogLock)
			{
				Messaging.WriteLogEntry(_eventLog, message, entryType);
			}
		}

		private void CaptureLoop()
		{
			MicrosoftGraphAssemblyRedirects.Initialize();
			EnterpriseLibraryAssemblyRedirects.Initialize();
			esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();

			do
			{
				try
				{
					if (TestDatabase())
					{
						ProcessCaptureJobs();
					}
				}
				catch (Exception e)
				{
					string message = LocalizedResources.SR_CaptureService_UnexpectedError;
					message += Environment.NewLine + Environment.NewLine;
					message += "== " + LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
					message += e.ToString() + Environment.NewLine + Environment.NewLine;
					WriteEvent(message, EventLogEntryType.Error);
				}
			}
			while (!_stopRequested.WaitOne(PollInterval));
		}

		/// <summary>
		/// Only the change between reachable and unreachable is written to the event log.
		/// </summary>
		private bool TestDatabase()
		{
			try
			{
				TheSystem.SetupSqlConnection();
				new DB().TestSQLSchemaVersion(DB.EsDefaultConnectionString);
				if (!_lastDatabaseTestSucceeded)
					WriteEvent(LocalizedResources.SR_CaptureService_DatabaseAvailable, EventLogEntryType.Information);
				_lastDatabaseTestSucceeded = true;
				return true;
			}
			catch (Exception ex)
			{
				if (_lastDatabaseTestSucceeded)
				{
					string message = string.Format(LocalizedResources.SR_CaptureService_DatabaseUnavailable, PollInterval.TotalSeconds);
					WriteEvent(message + Environment.NewLine + Environment.NewLine + ex.Message, EventLogEntryType.Error);
				}
				_lastDatabaseTestSucceeded = false;
				return false;
			}
		}

		private void ProcessCaptureJobs()
		{
			ImageCaptureSettings imageCaptureSettings = new ImageCaptureSettings();
			OcrSettings ocrSettings = new OcrSettings();
			int totalProcessingThreads = ocrSettings.MaxImageSplitThreads + ocrSettings.MaxOcrThreads + ocrSettings.MaxQCardThreads;

			// The pools are built on the first pass that reaches the database and follow the
			// settings on every later pass.
			if (_splitProcessor == null)
			{
				_ocrPlugin = new OcrPlugin();
				_ocrProcessor = new OcrProcessor(ocrSettings.MaxOcrThreads, totalProcessingThreads, _ocrPlugin, ref _activeIds, ref _activeIdsLock, CheckForAbort);
				_qcardProcessor = new QCardProcessor(ocrSettings.MaxQCardThreads, totalProcessingThreads, WriteEvent, ref _activeIds, ref _activeIdsLock);
				_splitProcessor = new ImageSplitProcessor(ocrSettings.MaxImageSplitThreads, imageCaptureSettings.OneBitPDFSplitThreshold, imageCaptureSettings.CcittGroup4PdfSplitDpi, false, _ocrProcessor, _qcardProcessor);
			}
			else
			{
				_splitProcessor.SetPdfSplitParams(imageCaptureSettings.OneBitPDFSplitThreshold, imageCaptureSettings.CcittGroup4PdfSplitDpi);
				_splitProcessor.SetThreadLimit(ocrSettings.MaxImageSplitThreads);
				_ocrProcessor.UpdateThreadLimits(ocrSettings.MaxOcrThreads, totalProcessingThreads);
				_qcardProcessor.UpdateThreadLimits(ocrSettings.MaxQCardThreads, totalProcessingThreads);
			}
			_ocrProcessor.StartFromQueue();
			_qcardProcessor.StartFromQueue();

			ContentCentralEdition edition = new UserLicense().Edition;
			long blankCcitGroup4Size = imageCaptureSettings.EnableBlankPageRemoval ? imageCaptureSettings.BlankPageRemovalSize : 0;

			CaptureJobCollection captureJobs = new CaptureJobCollection();
			captureJobs.LoadAll(true);
			List<Guid> enabledJobIds = new List<Guid>();
			foreach (CaptureJob captureJob in captureJobs)
			{
				enabledJobIds.Add(captureJob.Id.Value);
			}
			JobProcessor.RetainEmailSchedules(enabledJobIds);

			foreach (CaptureJob captureJob in captureJobs)
			{
				if (CheckForAbort())
					return;

				JobProcessor jobProcessor = new JobProcessor(captureJob, edition, _ocrPlugin, CheckForAbort, WriteEvent, blankCcitGroup4Size, imageCaptureSettings.GeneratePDFA);
				jobProcessor.Process(_splitProcessor, imageCaptureSettings, ocrSettings);

				Guid jobId = captureJob.Id.Value;
				if (_splitProcessor.IsCompleteOrNotProcessing(jobId) && _ocrProcessor.IsCompleteOrNotProcessing(jobId) && _qcardProcessor.IsCompleteOrNotProcessing(jobId))
				{
					jobProcessor.BuildDocumentWhenImagesOcredAndQCardsDetected();
				}
			}
		}
	}
}
