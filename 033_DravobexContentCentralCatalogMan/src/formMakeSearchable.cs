using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.CatalogMakeSearchable;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;
using dtSearch.Engine;

namespace Dravobex.ContentCentral.CatalogManager
{
	/// <summary>
	/// Loads any Documents, for a Catalog, which are NOT searchable into DocToFilterQueue. The search engine,
	/// Window Service or Harvester will then filter or meta data filter each document.
	/// </summary>
	public class formMakeSearchable : System.Windows.Forms.Form
	{
		#region Other private member variables

		private bool _onlyDocsIdentifiedAsNotSearchable;
		private int _catalogsProcessed;

		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button uxOkCancel;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.BackgroundWorker MakeSearchableWorker = null;
		private Dravobex.NetExt.WinControls.SmoothProgressBar uxOverallProgress;
		private System.Windows.Forms.Label uxCatalogProgressLabel;
		private System.Windows.Forms.TextBox uxSummary;
		private System.Windows.Forms.Label uxStatus;
		private System.Windows.Forms.Label label1;
		private Dravobex.NetExt.WinControls.SmoothProgressBar uxCatalogProgress;
		private object _locker = new object();
		private List<Guid> _catalogsToProcess = new List<Guid>();
		private List<string> _extensionsToProcess = new List<string>();
		private MakeSearchableAction _makeSearchableAction = MakeSearchableAction.CaptureAsIs;
		private List<BusinessObjects.CatalogMakeSearchable.Result> _results = new List<BusinessObjects.CatalogMakeSearchable.Result>();

		/// <summary>
		/// This constructor is used only by the designer and leaves the catalog list empty.
		/// </summary>
		private formMakeSearchable()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Loads all the 'to be filtered' documents with a DocType of \a extension, from the database and adds
		/// them to dtSearch
		/// </summary>
		/// <param name="catalogId">The unique ID of the catalog to process</param>
		/// <param name="extensionsToProcess">The file types to process</param>
		/// <param name="action">Determines why this form was invoked</param>
		/// <param name="onlyDocsIdentifiedAsNotSearchable">If <b>true</b>, a search is done to determine which documents are searchable and only those which aren't searchable are added to the queue.</param>
		public formMakeSearchable(Guid catalogId, List<string> extensionsToProcess, MakeSearchableAction action, bool onlyDocsIdentifiedAsNotSearchable)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lock (_locker)
			{
				_catalogsToProcess.Add(catalogId);
				_extensionsToProcess = extensionsToProcess;
				_makeSearchableAction = action;
				_onlyDocsIdentifiedAsNotSearchable = onlyDocsIdentifiedAsNotSearchable;
			}
		}

		/// <summary>
		/// Make all documents, in the given catalogs, searchable where document extension is in \a extensionsToProcess
		/// </summary>
		/// <param name="catalogIds"></param>
		/// <param name="extensionsToProcess"></param>
		/// <param name="action">Determines why this form was invoked</param>
		/// <param name="onlyDocsIdentifiedAsNotSearchable">If <b>true</b>, a search is done to determine which documents are searchable and only those which aren't searchable are added to the queue.</param>
		public formMakeSearchable(List<Guid> catalogIds, List<string> extensionsToProcess, MakeSearchableAction action, bool onlyDocsIdentifiedAsNotSearchable)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			lock (_locker)
			{
				// The caller's list is kept by reference, not copied. DoWork takes its own
				// snapshot when it starts.
				_catalogsToProcess = catalogIds;
				_extensionsToProcess = extensionsToProcess;
				_makeSearchableAction = action;
				_onlyDocsIdentifiedAsNotSearchable = onlyDocsIdentifiedAsNotSearchable;
			}
		}

		private void
		formMakeSearchable_Load(object sender, System.EventArgs e)
		{
			uxStatus.Text = LocalizedResources.SR_Processing;
			uxCatalogProgressLabel.Text = "";
			uxSummary.Clear();
			uxOkCancel.Text = LocalizedResources.SR_Cancel;

			// The worker starts only once the form loads, so the progress and summary controls
			// already exist when reports arrive.
			MakeSearchableWorker.RunWorkerAsync();
		}

		private void uxOkCancel_Click(object sender, System.EventArgs e)
		{
			// The Enabled check stops a second cancel request after the first has been confirmed.
			if (uxOkCancel.Text == LocalizedResources.SR_Cancel &&
				uxOkCancel.Enabled == true)
			{
				string sResource = LocalizedResources.SR_formMakeSearchable_uxOkCancelClick_ProcessingWillEnd + System.Environment.NewLine + System.Environment.NewLine;
				sResource += LocalizedResources.SR_ConfirmCancel;
				if (MessageBox.Show(this,
							sResource,
							LocalizedResources.SR_ConfirmCancelTitle,
							MessageBoxButtons.YesNo,
							MessageBoxIcon.Question,
							MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				{
					return;
				}

				// This only raises the pending flag; the worker notices it at the next catalog.
				// The button is disabled so a second click cannot open the confirmation again
				// while the text still says Cancel.
				MakeSearchableWorker.CancelAsync();

				uxOkCancel.Enabled = false;
			}
			else
			{
				Close();
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The button text acts as the running flag. While it reads Cancel the form refuses
			// every close, including the title bar button. It only changes to OK in
			// RunWorkerCompleted.
			if (uxOkCancel.Text == LocalizedResources.SR_Cancel)
			{
				e.Cancel = true;
			}

			// The button's DialogResult is set in RunWorkerCompleted to Abort, Cancel or OK,
			// depending on how the run ended.
			this.DialogResult = uxOkCancel.DialogResult;

			base.OnFormClosing(e);
		}

		private void
		UpdateSummary(string text)
		{
			if (uxSummary.InvokeRequired)
			{
				// BeginInvoke does not wait for the UI thread, so the worker keeps running while
				// the text is appended.
				uxSummary.BeginInvoke(new MethodInvoker(() => { UpdateSummary(text); }));
				return;
			}

			uxSummary.AppendText(text);
		}

		private void
		UpdateCatalogProgressLabel(string text)
		{
			if (uxCatalogProgressLabel.InvokeRequired)
			{
				uxCatalogProgressLabel.BeginInvoke(new MethodInvoker(() => { UpdateCatalogProgressLabel(text); }));
				return;
			}

			uxCatalogProgressLabel.Text = text;
		}

		private void
		MakeSearchableWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			BackgroundWorker bw = sender as BackgroundWorker;

			CatalogMakeSearchableItemCreator cmsic = new CatalogMakeSearchableItemCreator(
				delegate(ProgressInfo pi)
				{
					bw.ReportProgress(pi.PercentComplete, pi);
				}
			);

			List<Guid> catalogsToProcess;

			lock (_locker)
			{
				// The loop works on a snapshot, so the list can be read under the lock without
				// holding the lock for the whole run.
				catalogsToProcess = new List<Guid>(_catalogsToProcess); // Make a copy
			}

			foreach (Guid catalogId in catalogsToProcess)
			{
				// Cancellation is only checked between catalogs. A catalog already started is
				// processed to the end before the worker stops.
				if (bw.CancellationPending == true)
				{
					e.Cancel = true;
					return;
				}
				string catalogName = "";
				BusinessObjects.CatalogMakeSearchable.Result result = null;
				try
				{
					Catalog catalog = new Catalog();
					catalog.LoadByPrimaryKey(catalogId);
					catalogName = catalog.Name;

					UpdateCatalogProgressLabel(string.Format(LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerDoWork_Catalog, catalogName));
					List<string> extensionsToProcess = new List<string>(_extensionsToProcess); // Make a copy					

					NotSearchableDocsResults notSearchableDocsResults = null;
					if (_onlyDocsIdentifiedAsNotSearchable)
					{
						// Check to see if there are some documents we should be getting meta tags for
						int numDocs = DocumentCollection.GetCountForCatalogMakeSearchable(catalogId, extensionsToProcess);
						// The index search is skipped when no documents match. The processor then
						// receives null arrays instead of empty ones.
						if (numDocs > 0)
						{
							notSearchableDocsResults = GetDocIdsIdentifiedAsNotSearchable(catalog);
						}
					}

					cmsic.Process(catalogId,
								  extensionsToProcess,
								  _makeSearchableAction,
								  _onlyDocsIdentifiedAsNotSearchable,
								  (notSearchableDocsResults != null ? notSearchableDocsResults.DocIdsKnownToDtSearch.ToArray() : null),
								  (notSearchableDocsResults != null ? notSearchableDocsResults.DocIdsWithNoContent.ToArray() : null),
								  out result);


				}
				finally
				{
					// This runs even when loading or processing the catalog throws, so the
					// processed count still advances. The exception then ends the whole run and
					// reaches RunWorkerCompleted as e.Error.
					lock (_locker)
					{
						if (result != null)
						{
							_results.Add(result);
						}

						_catalogsProcessed++;
					}

					if (result != null)
					{
						// Add the summary info here
						string sum = string.Format(LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerDoWork_Catalog, catalogName);
						sum += Environment.NewLine;
						sum += string.Format(LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerDoWork_DocumentsToProcess,
							result.ItemsCreated.ToString("N0"));

						int numberQueued = 0;
						try
						{
							numberQueued = MakeSearchableCollection.GetCountQueuedForCatalog(catalogId);
						}
						catch (Exception ex)
						{
							// -1 marks a failed count. Because only positive counts are reported,
							// a failure simply leaves out the already-queued lines.
							numberQueued = -1;
							LogHelper.Log(ex, TraceEventType.Warning);
						}

						if (numberQueued > 0)
						{
							sum += Environment.NewLine;
							sum += string.Format(LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerDoWork_DocumentsAlreadyQueued,
								numberQueued.ToString("N0"));
							sum += Environment.NewLine;
							sum += LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerDoWork_QueueNotMoving;
						}

						sum += Environment.NewLine + Environment.NewLine;

						UpdateSummary(sum);
					}
				}
			}
		}

		/// <summary>
		/// Indexes the given catalog, if not already searchable and uses dtSearch to get all Document IDs for text files that dtSearch filtered
		/// (which will include xml and html) and then reads first word out of every document to determine: 1) Documents already filtered by
		/// dtSearch and given database ID, 3) Documents which Harvester thinks are searchable but search engine CAN'T find them in the index,
		/// 4) Documents which search engine filtered but don't have any content (via -spartan dtSearch Core option)
		/// </summary>
		/// <param name="c"></param>
		/// <returns></returns>
		private NotSearchableDocsResults GetDocIdsIdentifiedAsNotSearchable(Catalog c)
		{
			DocumentSCollection docsForCatalog = new DocumentSCollection();
			Dravobex.ContentCentral.SearchEngine.Engine engine = new Dravobex.ContentCentral.SearchEngine.Engine();

			// Get SearchJob
			SearchJob job = engine.GetSearchJob();

			// Add catalog index
			System.Collections.Specialized.StringCollection list = new System.Collections.Specialized.StringCollection();

			list.Add(c.IndexPath);
			job.IndexesToSearch = list;

			job.Request = "xfirstword";

			job.AutoStopLimit = 0;
			job.MaxFilesToRetrieve = 0;
			job.SearchFlags |= (dtSearch.Engine.SearchFlags)4096; // PunctuationActsAsWhitespace
			job.Execute();

			List<Guid> notSearchableDocs = new List<Guid>();

			// Second string will be 'filename:' then trailing whitespace 
			Regex filenamesonly = new Regex("^filename: *.+$", RegexOptions.Compiled);

			int searchResultsCount = job.Results.Count;
			Dictionary<int, Guid> existingDocIdsByResultIndex = new Dictionary<int, Guid>(); // key is result index
			object dtSearchLockObj = new object();
			object resultsLockObj = new object();
			// This uses half the processors, but never fewer than one. For example, 8 cores give 4
			// workers and 1 core gives 1.
			int maxDegreeOfParallelism = Math.Max(1, System.Environment.ProcessorCount / 2);

			Parallel.For(
				0,
				searchResultsCount,
				new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism },
				(index) =>
				{
					string docPath;

					// First determine if the file exists as a document in database and if it does, get its ID
					// Make sure to lock while invoking Results.GetNthDoc() as a given ConnectionResult object can only be passed to one API object at a time.
					// Documentation provided by DtSearch, LLC
					lock (dtSearchLockObj)
					{
						// GetNthDoc and reading CurrentItem must stay under the same lock.
						// CurrentItem reflects whichever document was selected last by any thread.
						job.Results.GetNthDoc(index);
						docPath = job.Results.CurrentItem.Filename;
					}

					// Only ArgumentException is caught. Any other exception from the database
					// lookup leaves Parallel.For as an AggregateException and fails the whole run.
					try
					{
						Document document = new Document();
						bool found = document.LoadByDocPath(docPath);

						// If DocPath doesn't exist in database, this throws exception
						// resultsLockObj prevents collection corruption
						lock (resultsLockObj)
						{
							// The key is the result index, so the sequential pass below can select
							// the same document in the index again.
							existingDocIdsByResultIndex.Add(index, document.Id.Value);
						}
					}
					catch (ArgumentException)
					{
					}
				}
			);

			// Using sequential because need ConnectionResult object. Shouldn't need highly paralleled code here and if we make mutliple ConnectionResult objects, performance is horrible OR
			// we may not find some documents by ID as database and Index path no longer match
			dtSearch.Engine.SearchReportJob reportjob = new SearchReportJob();
			// The report job shares the search results, so the indices passed to SelectItems match
			// those used above.
			reportjob.SetResults(job.Results);
			reportjob.OutputFormat = (dtSearch.Engine.OutputFormats)202; // 202 = Plain text
			reportjob.OutputToString = true;

			// Needs to be at least two words
			reportjob.WordsOfContextExact = 2;
			reportjob.MaxWordsToRead = 2;

			// This pass reuses job.Results and a single report job, so it must stay sequential.
			// Dictionary order does not matter, because each entry selects its own document by
			// index.
			foreach (KeyValuePair<int, Guid> kvp in existingDocIdsByResultIndex)
			{
				int index = kvp.Key;
				Guid docId = kvp.Value;
				job.Results.GetNthDoc(index);

				// Check for document considered empty (ignored by dtSearch as unneeded)
				if (job.Results.CurrentItem.WordCount < 262)
				{
					reportjob.ClearSelections();
					reportjob.SelectItems(index, index);
					reportjob.Execute();
					// A null report output is treated the same as an empty one, so the document is
					// counted as having no content.
					string firstWord = reportjob.OutputString?.Trim().ToLowerInvariant() ?? "";
					if (firstWord == "" || (firstWord.StartsWith("filename:") && filenamesonly.IsMatch(firstWord)))
					{
						// If begins with filename only, need more context than 2 words to decide if really has content
						// If no data, has no content. Clear and Rewind not needed
						notSearchableDocs.Add(docId);
					}
				}
			}

			// Create public object for results from working variables
			return new NotSearchableDocsResults(existingDocIdsByResultIndex.Values.ToArray(), notSearchableDocs.ToArray());
		}

		/// <summary>
		/// Encapsulates results identified by GetDocIdsIdentifiedAsNotSearchable()
		/// </summary>
		public class NotSearchableDocsResults
		{
			/// <summary>
			/// Both arrays are assigned once, in the constructor, and are only read afterwards.
			/// </summary>
			public Guid[] DocIdsKnownToDtSearch { get; private set; }
			public Guid[] DocIdsWithNoContent { get; private set; }

			public NotSearchableDocsResults(Guid[] docIdsKnownToDtSearch, Guid[] docIdsWithNoContent)
			{
				DocIdsKnownToDtSearch = docIdsKnownToDtSearch;
				DocIdsWithNoContent = docIdsWithNoContent;
			}
		}

		private void 
		MakeSearchableWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			ProgressInfo pi = e.UserState as ProgressInfo;

			int totalPercent;

			lock (_locker)
			{
				float percentPerCatalog = 100.00f / _catalogsToProcess.Count;
				// Each catalog gets an equal share of the bar, and the current catalog's percent
				// fills part of its share. Adding 0.5 before the cast rounds to the nearest whole
				// percent. For example, with 4 catalogs, 1 processed and the current one at 50%:
				// 25 + 12.5 + 0.5 = 38.
				totalPercent = (int)((percentPerCatalog * _catalogsProcessed) + (percentPerCatalog * pi.PercentComplete / 100f) + 0.5f);
			}

			// PercentComplete is assumed to stay within 0 to 100, which is the range of the bar.
			uxCatalogProgress.Value = pi.PercentComplete;
			uxOverallProgress.Value = totalPercent;

			// Always make sure the status says "Processing"
			uxStatus.Text = LocalizedResources.SR_Processing;
		}

		private void 
		MakeSearchableWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// This must come before the early returns below. Otherwise OnFormClosing keeps
			// blocking the close after an error or a cancel.
			uxOkCancel.Text = LocalizedResources.SR_OK;
			uxOkCancel.Enabled = true;
			uxStatus.Text = LocalizedResources.SR_Finished;
			
			string sResource;

			if (e.Error != null)
			{
				uxOkCancel.DialogResult = DialogResult.Abort;

				// An exception with an empty message falls back to the generic error text.
				sResource = e.Error.Message.Length > 0 ? e.Error.Message : 
								LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerRunWorkerCompleted_ErrorOccurred;

				MessageBox.Show(
					this,
					sResource,
					LocalizedResources.SR_Error,
					MessageBoxButtons.OK);

				return;
			}
			 
			if (e.Cancelled == true)
			{
				uxOkCancel.DialogResult = DialogResult.Cancel;

				sResource = LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerRunWorkerCompleted_ProcessingCancelled;

				MessageBox.Show(this, sResource, LocalizedResources.SR_Cancelled, MessageBoxButtons.OK);

				return;
			}

			uxOkCancel.DialogResult = DialogResult.OK;

			sResource = LocalizedResources.SR_formMakeSearchable_MakeSearchableWorkerRunWorkerCompleted_InitialProcessingComplete;

			// Now make full progress
			uxCatalogProgress.Value = uxCatalogProgress.Maximum;
			uxOverallProgress.Value = uxOverallProgress.Maximum;

			MessageBox.Show(this, sResource, LocalizedResources.SR_Finished, MessageBoxButtons.OK);
		}

		#region Dispose, InitializeComponent

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMakeSearchable));
			this.uxOkCancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.MakeSearchableWorker = new System.ComponentModel.BackgroundWorker();
			this.uxOverallProgress = new Dravobex.NetExt.WinControls.SmoothProgressBar();
			this.uxCatalogProgressLabel = new System.Windows.Forms.Label();
			this.uxSummary = new System.Windows.Forms.TextBox();
			this.uxStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.uxCatalogProgress = new Dravobex.NetExt.WinControls.SmoothProgressBar();
			this.SuspendLayout();
			// 
			// uxOkCancel
			// 
			resources.ApplyResources(this.uxOkCancel, "uxOkCancel");
			this.uxOkCancel.BackColor = System.Drawing.Color.White;
			this.uxOkCancel.Name = "uxOkCancel";
			this.uxOkCancel.UseVisualStyleBackColor = false;
			this.uxOkCancel.Click += new System.EventHandler(this.uxOkCancel_Click);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// MakeSearchableWorker
			// 
			this.MakeSearchableWorker.WorkerReportsProgress = true;
			this.MakeSearchableWorker.WorkerSupportsCancellation = true;
			this.MakeSearchableWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MakeSearchableWorker_DoWork);
			this.MakeSearchableWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.MakeSearchableWorker_ProgressChanged);
			this.MakeSearchableWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MakeSearchableWorker_RunWorkerCompleted);
			// 
			// uxOverallProgress
			// 
			this.uxOverallProgress.BackColor = System.Drawing.Color.Transparent;
			this.uxOverallProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.uxOverallProgress, "uxOverallProgress");
			this.uxOverallProgress.Maximum = 100;
			this.uxOverallProgress.Minimum = 0;
			this.uxOverallProgress.Name = "uxOverallProgress";
			this.uxOverallProgress.ProgressBarColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(136)))), ((int)(((byte)(48)))));
			this.uxOverallProgress.Style = Dravobex.NetExt.WinControls.SmoothProgressBarStyle.SolidColor;
			this.uxOverallProgress.Value = 0;
			// 
			// uxCatalogProgressLabel
			// 
			resources.ApplyResources(this.uxCatalogProgressLabel, "uxCatalogProgressLabel");
			this.uxCatalogProgressLabel.Name = "uxCatalogProgressLabel";
			// 
			// uxSummary
			// 
			this.uxSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.uxSummary, "uxSummary");
			this.uxSummary.Name = "uxSummary";
			this.uxSummary.ReadOnly = true;
			this.uxSummary.TabStop = false;
			// 
			// uxStatus
			// 
			resources.ApplyResources(this.uxStatus, "uxStatus");
			this.uxStatus.Name = "uxStatus";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// uxCatalogProgress
			// 
			this.uxCatalogProgress.BackColor = System.Drawing.Color.Transparent;
			this.uxCatalogProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.uxCatalogProgress, "uxCatalogProgress");
			this.uxCatalogProgress.Maximum = 100;
			this.uxCatalogProgress.Minimum = 0;
			this.uxCatalogProgress.Name = "uxCatalogProgress";
			this.uxCatalogProgress.ProgressBarColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(136)))), ((int)(((byte)(48)))));
			this.uxCatalogProgress.Style = Dravobex.NetExt.WinControls.SmoothProgressBarStyle.SolidColor;
			this.uxCatalogProgress.Value = 0;
			// 
			// formMakeSearchable
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.uxOkCancel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.uxOverallProgress);
			this.Controls.Add(this.uxCatalogProgressLabel);
			this.Controls.Add(this.uxSummary);
			this.Controls.Add(this.uxStatus);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.uxCatalogProgress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formMakeSearchable";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.formMakeSearchable_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
