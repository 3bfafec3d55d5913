using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogService.ResourceFiles;
using Dravobex.ContentCentral.SearchEngine;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.CatalogService
{
	/// <summary>
	/// The Catalog Service (AdmCCCatalogSvc): takes the catalog commands that the Catalog Manager, the web
	/// application and the business objects queue as ServiceCommand rows, oldest first, and runs each on its
	/// catalog's index through the search engine.
	/// </summary>
	public class CatalogService : ServiceBase
	{
		public const string EventLogName = "ContentCentral";
		public const string EventSourceName = "AdmCCCatalogSvc";

		/// <summary>
		/// Seconds between looks at an empty queue and between database connection tests.
		/// </summary>
		private const int PollSeconds = 5;
		/// <summary>
		/// How long a stop waits for the command in progress before the worker is ended.
		/// </summary>
		private static readonly TimeSpan StopBudget = TimeSpan.FromSeconds(25);

		private readonly ManualResetEvent _stopRequested = new ManualResetEvent(false);
		private readonly object _eventLogLock = new object();
		private readonly ServiceCommandQuarantine _quarantine;
		private readonly EventLog _eventLog;
		private readonly Engine _engine = new Engine();
		private Thread _onDemandThread;
		private bool _lastSqlTestSucceeded = true;

		public CatalogService()
		{
			AutoLog = false;
			CanShutdown = true;
			ServiceName = EventSourceName;
			_eventLog = new EventLog { Log = EventLogName, Source = EventSourceName };
			_quarantine = new ServiceCommandQuarantine("Catalog command", WriteLogEntry);
		}

		/// <summary>
		/// Where log entries are also written when the service runs in a console; null under the SCM.
		/// </summary>
		public TextWriter ConsoleOutput { get; set; }

		public void StartInConsoleMode()
		{
			OnStart(new string[0]);
		}

		public void StopInConsoleMode()
		{
			OnStop();
		}

		protected override void OnStart(string[] args)
		{
			WriteLogEntry(LocalizedResources.SR_CatalogService_OnStart_StartRequested, EventLogEntryType.Information);
			try
			{
				TheSystem.WriteEventLogEntryHandler = WriteLogEntry;
				// Register assembly redirects before any dependent assembly loads.
				MicrosoftGraphAssemblyRedirects.Initialize();
				EnterpriseLibraryAssemblyRedirects.Initialize();
				EntitySpaces.Interfaces.esProviderFactory.Factory = new EntitySpaces.LoaderMT.esDataProviderFactory();
				TheSystem.SetupSqlConnection();

				_stopRequested.Reset();
				_onDemandThread = new Thread(DoOnDemandUpdates) { IsBackground = true, Name = "Catalog commands" };
				_onDemandThread.Start();
			}
			catch (Exception ex)
			{
				WriteLogEntry(LocalizedResources.SR_CatalogService_OnStart_FailedToStart + Environment.NewLine + Environment.NewLine + ex, EventLogEntryType.Error);
				throw;
			}
			WriteLogEntry(LocalizedResources.SR_CatalogService_OnStart_Started, EventLogEntryType.Information);
		}

		protected override void OnStop()
		{
			WriteLogEntry(LocalizedResources.SR_CatalogService_OnStop_StopRequested, EventLogEntryType.Information);
			_stopRequested.Set();
			// An index job cannot be interrupted, so a worker still busy when the budget runs out is ended.
			if (_onDemandThread != null && !_onDemandThread.Join(StopBudget))
			{
				try { _onDemandThread.Abort(); } catch { }
				WriteLogEntry(LocalizedResources.SR_CatalogService_OnStop_ForciblyTerminated, EventLogEntryType.Warning);
			}
			WriteLogEntry(LocalizedResources.SR_CatalogService_OnStop_Stopped, EventLogEntryType.Information);
		}

		protected override void OnShutdown()
		{
			OnStop();
		}

		private bool StopRequested
		{
			get { return _stopRequested.WaitOne(0); }
		}

		/// <summary>
		/// Runs the queue until a stop: while the database answers, one command at a time; an empty queue is
		/// looked at again after PollSeconds.
		/// </summary>
		private void DoOnDemandUpdates()
		{
			while (!StopRequested)
			{
				if (!TestSqlSchema())
					return;
				try
				{
					if (!RunNextCatalogCommand())
						_stopRequested.WaitOne(TimeSpan.FromSeconds(PollSeconds));
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch (Exception ex)
				{
					WriteLogEntry(LocalizedResources.SR_CatalogService_UnexpectedError + Environment.NewLine + Environment.NewLine + ex, EventLogEntryType.Error);
					_stopRequested.WaitOne(TimeSpan.FromSeconds(PollSeconds));
				}
			}
		}

		/// <summary>
		/// Takes the oldest catalog command whose catalog is not held back, runs it and removes it once it is
		/// done. A command that failed recently holds back the rest of its catalog's commands, so they keep
		/// their order; the other catalogs go on. Returns false when no command was waiting.
		/// </summary>
		private bool RunNextCatalogCommand()
		{
			List<Guid> heldBackCatalogIds = new List<Guid>();
			while (true)
			{
				ServiceCommand sc = new ServiceCommand();
				if (!sc.LoadCatalogServiceTop(heldBackCatalogIds))
					return false;

				Guid commandId = sc.Id.Value;
				if (_quarantine.IsSuspended(commandId))
				{
					heldBackCatalogIds.Add(sc.CatalogId.Value);
					continue;
				}

				// A command whose catalog has since been deleted has nothing left to update.
				Catalog catalog = new Catalog();
				bool done = !catalog.LoadByPrimaryKey(sc.CatalogId.Value);
				if (!done && _quarantine.RunContained(commandId,
					string.Format("catalog ServiceCommand {0} (catalog {1})", commandId, sc.CatalogId),
					delegate { done = DoOnDemandUpdate(sc, catalog); }))
				{
					_quarantine.RecordSuccess(commandId);
				}

				if (done)
				{
					sc.MarkAsDeleted();
					sc.Save();
				}
				return true;
			}
		}

		/// <summary>
		/// Runs one catalog command on the catalog's index. Returns true when the command is done and can be
		/// removed (also when its job did not finish, which is logged), false when a stop cancelled it before
		/// its job ran. Throws when its data source did not get through all its documents, so the command is
		/// tried again later.
		/// </summary>
		public bool DoOnDemandUpdate(ServiceCommand sc, Catalog catalog)
		{
			ServiceCommand.CatalogServiceCommand command = sc.CatalogCommand;
			Guid catalogId = catalog.Id.Value;
			string indexPath = catalog.IndexPath;
			WriteLogEntry(string.Format(LocalizedResources.SR_CatalogService_DoOnDemandUpdates_BeginCataloging, command.Action, catalog.Name), EventLogEntryType.Information);

			CatalogDataSource cds = null;
			IndexJob job;
			string removeListFile = null;
			switch (command.Action)
			{
				case CatalogServiceCommandAction.AddAndUpdate:
					// New files in the catalog's folders become documents first; the scan stops when the service does.
					CatalogDocumentScanner scanner = _engine.GetCatalogDocumentScanner(catalog);
					scanner.AbortScanningCallack = () => StopRequested;
					scanner.Scan();
					if (StopRequested)
					{
						WriteLogEntry(string.Format(LocalizedResources.SR_CatalogService_DoOnDemandUpdates_CatalogingCancelled, command.Action, catalog.Name), EventLogEntryType.Warning);
						return false;
					}
					cds = _engine.GetCatalogDataSource(catalogId, true, new List<Guid>());
					job = _engine.GetCatalogJob(true, false, false, false, indexPath, cds);
					break;
				case CatalogServiceCommandAction.UpdateModified:
					cds = _engine.GetCatalogDataSource(catalogId, true, new List<Guid>());
					job = _engine.GetCatalogJob(true, false, false, false, indexPath, cds);
					break;
				case CatalogServiceCommandAction.AddAndUpdateListed:
					List<Guid> versionIds = command.Parameters.ConvertAll(Guid.Parse);
					if (command.ForceReindex)
					{
						job = _engine.GetListedReindexJob(catalogId, indexPath, versionIds);
						cds = (CatalogDataSource)job.DataSourceToIndex;
					}
					else
					{
						cds = _engine.GetCatalogDataSource(catalogId, false, versionIds);
						job = _engine.GetCatalogJob(true, false, false, false, indexPath, cds);
					}
					break;
				case CatalogServiceCommandAction.RemoveListed:
					removeListFile = Path.GetTempFileName();
					File.WriteAllLines(removeListFile, command.Parameters);
					job = _engine.GetCatalogJob(false, false, false, false, false, indexPath, null, null, null);
					job.ActionRemoveListed = true;
					job.ToRemoveListName = removeListFile;
					break;
				case CatalogServiceCommandAction.Compress:
					job = _engine.GetCatalogJob(false, false, true, false, false, indexPath, null, null, null);
					break;
				case CatalogServiceCommandAction.Clear:
					// The clear is queued beside an update of the same catalog in no fixed order, so every document
					// is marked for indexing again and the new index is filled here.
					foreach (DocType docType in catalog.DocTypeCollectionByCatalogId)
						DocumentCollection.SetRequiresIndexingForDocs(docType.Id.Value, false);
					cds = _engine.GetCatalogDataSource(catalogId, true, new List<Guid>());
					job = _engine.GetCatalogJob(true, true, false, false, indexPath, cds);
					break;
				default:
					job = _engine.GetCatalogJob(false, false, false, false, true, indexPath, null, null, null);
					break;
			}

			bool finished;
			try
			{
				finished = job.Execute();
			}
			finally
			{
				if (removeListFile != null)
					File.Delete(removeListFile);
			}

			if (!finished)
				WriteLogEntry(string.Format(LocalizedResources.SR_CatalogService_DoOnDemandUpdates_CatalogingDidNotFinish, command.Action, catalog.Name), EventLogEntryType.Error);
			else if (cds != null && !cds.CompletedAllTasks)
				throw new InvalidOperationException(string.Format(LocalizedResources.SR_CatalogService_DoOnDemandUpdates_CatalogingDidNotCompleteAllTasks, command.Action, catalog.Name));
			else if (cds != null && cds.HasError)
				WriteLogEntry(string.Format(LocalizedResources.SR_CatalogService_DoOnDemandUpdates_CatalogingCompletedWithErrors, command.Action, catalog.Name), EventLogEntryType.Warning);
			else
				WriteLogEntry(string.Format(LocalizedResources.SR_CatalogService_DoOnDemandUpdates_FinishedCataloging, command.Action, catalog.Name), EventLogEntryType.Information);
			return true;
		}

		/// <summary>
		/// Blocks until the database answers with the expected schema (true) or a stop begins (false). The
		/// failure is logged once when the test starts failing and the reconnection once when it recovers.
		/// </summary>
		private bool TestSqlSchema()
		{
			while (!StopRequested)
			{
				string message;
				try
				{
					new DB().TestSQLSchemaVersion(DB.EsDefaultConnectionString);
					if (!_lastSqlTestSucceeded)
						WriteLogEntry(LocalizedResources.SR_CatalogService_TestSqlSchema_SqlConnectionEstablished, EventLogEntryType.Information);
					_lastSqlTestSucceeded = true;
					return true;
				}
				catch (DB.SqlSchemaVersionException ex)
				{
					message = ex.Message + Environment.NewLine + Environment.NewLine + LocalizedResources.SR_CatalogService_ContactSystemAdministrator;
				}
				catch (Exception ex)
				{
					message = ex.Message + Environment.NewLine + Environment.NewLine + LocalizedResources.SR_CatalogService_TestSqlSchema_CouldNotConnect;
				}

				if (_lastSqlTestSucceeded)
				{
					message += Environment.NewLine + Environment.NewLine + string.Format(LocalizedResources.SR_CatalogService_TestSqlSchema_PollForConnection, PollSeconds);
					WriteLogEntry(message, EventLogEntryType.Error);
				}
				_lastSqlTestSucceeded = false;
				_stopRequested.WaitOne(TimeSpan.FromSeconds(PollSeconds));
			}
			return false;
		}

		/// <summary>
		/// Logging never affects the work: a failing event log is ignored.
		/// </summary>
		private void WriteLogEntry(string message, EventLogEntryType type)
		{
			lock (_eventLogLock)
			{
				if (ConsoleOutput != null)
					ConsoleOutput.WriteLine("{0:u} {1}: {2}", DateTime.Now, type, message);
				try
				{
					_eventLog.WriteEntry(message, type);
				}
				catch
				{
				}
			}
		}
	}
}
