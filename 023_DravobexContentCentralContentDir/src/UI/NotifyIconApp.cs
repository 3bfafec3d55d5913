/*
 * Runs a tray-icon application that also hosts a WCF service on the loopback address, through
 * which a client asks it to check out and edit a document from a content server. The constructor
 * builds the tray menu and captures the UI SynchronizationContext. Run shows the icon, reloads
 * locally stored documents into the monitoring launcher and opens the service hosts. An edit
 * request must carry a nonce handed out earlier by GetContentDirectorAuthenticationNonce; that
 * nonce works once. A background thread then posts the check-out and download to the UI thread,
 * and the downloaded file goes to the monitoring launcher. When the launcher reports a new
 * last-write time, the user chooses to keep editing, check in or delete, and check-in runs as
 * another queued task.
 */
namespace Dravobex.ContentCentral.ContentDirector.UI
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Security.Authentication;
	using System.ServiceModel;
	using System.ServiceModel.Activation;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
	using System.ServiceModel.Dispatcher;
	using System.Text;
	using System.Threading;
	using System.Web.Script.Serialization;
	using System.Windows.Forms;
	using Dravobex.ContentCentral.ContentDirector.Domain;
	using Dravobex.ContentCentral.ContentDirector.Domain.ApplicationUpdateManager;
	using Dravobex.ContentCentral.ContentDirector.Domain.BackgroundTaskQueue;
	using CheckOutDocumentResult = Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentResult;
	using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService;
	using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.CCContentDirectorService.MessageContracts;
	using Dravobex.ContentCentral.ContentDirector.Domain.WcfServices.DataContracts;
	using Dravobex.ContentCentral.ContentDirector.ResourceFiles;
	using Dravobex.ContentCentral.ContentDirector.UI.Forms;
	using Microsoft.Ajax;

	/// <summary>
	/// InstanceContextMode.Single is required because both ServiceHosts are built around this
	/// existing instance rather than a service type. As a result, every request on either endpoint
	/// shares the nonce set, task queue and launcher below.
	/// </summary>
	[ServiceBehavior(Name = "CCContentDirectorService",
		Namespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/",
		InstanceContextMode = InstanceContextMode.Single)]
	[AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
	public sealed class NotifyIconApp : ICCContentDirectorService, ICCContentDirectorServiceJsonp,
		IServiceBehavior, IErrorHandler, IDisposable, INotifyIconAppServiceHost
	{
		/// <summary>
		/// Starts with an empty handler, so Close can raise the event without a null check.
		/// </summary>
		public event EventHandler Closed = (b, e) => { };

		private NotifyIcon _notifyIcon;
		private bool _disposed = false;
		/// <summary>
		/// Every balloon tip and dialog posted from WCF or worker threads goes through this
		/// context, so it must be non-null by the time any request arrives.
		/// </summary>
		private SynchronizationContext _uiSync = null;
		/// <summary>
		/// Stays null until OpenHost runs. CloseHost and ApplyDispatchBehavior both walk this
		/// array.
		/// </summary>
		private ServiceHost[] _serviceHosts = null;
		private BackgoundTaskQueue _backgroundTaskQueue = new BackgoundTaskQueue();
		private MonitoringDocumentLauncher _monitoringDocumentLauncher = new MonitoringDocumentLauncher();
		/// <summary>
		/// Holds nonces that have been issued but not yet used. AuthenticateNonce removes a nonce
		/// on its first use, so a replayed nonce fails.
		/// </summary>
		private HashSet<string> _authenticationNonces = new HashSet<string>(StringComparer.InvariantCulture);

		public NotifyIconApp()
		{
			_notifyIcon = new NotifyIcon();
			_notifyIcon.Icon = Properties.Resources.contentdirectortray;
			_notifyIcon.Text = "Dravobex Content Central\nContent Director v" + 
				Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
			// A NotifyIcon opens its ContextMenuStrip only on a right click. Invoking the
			// non-public ShowContextMenu by reflection makes a left click open the same menu.
			_notifyIcon.MouseUp += (sender, e) => {
				if(e.Button == MouseButtons.Left) {
					typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.NonPublic | BindingFlags.Instance).
						Invoke(_notifyIcon, null);
				}
			};
			_notifyIcon.ContextMenuStrip = new ContextMenuStrip();
			_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(LocalizedResources.SR_NotifyIconApp_Menu_Settings,
				null, Menu_Settings));
			_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
			_notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(LocalizedResources.SR_NotifyIconApp_Menu_Close,
				null, Menu_Close));
			// Because the method is marked Conditional("DEBUG"), this call happens only when the
			// DEBUG symbol is defined.
			CreateTestContextMenuItems();
			// Captured after the ContextMenuStrip is created, because creating a WinForms control
			// installs a WindowsFormsSynchronizationContext on this thread if none is set yet.
			_uiSync = SynchronizationContext.Current;
		}

		/// <summary>
		/// The launcher is filled before the hosts open. This way, documents left on disk from
		/// earlier sessions are already watched before any new edit request can arrive.
		/// </summary>
		public void Run()
		{
			_notifyIcon.Visible = true;
			FillMonitoringDocumentLauncherWithLocalDocuments();
			OpenHost();
		}

		public void FillMonitoringDocumentLauncherWithLocalDocuments()
		{
			foreach(var ld in Program.LocalDocumentRepository.LoadAll()) {
				var item = new MonitoringDocumentLauncher.LaunchItem(ld);
				// Copies the loop variable so each handler keeps its own document, even under
				// compilers that share one foreach variable across iterations.
				var ldLambda = ld;
				item.LastWriteTimeChanged += (sender2, e2) => {
					EditDocumentLastWriteTimeChanged(ldLambda, e2);
				};
				_monitoringDocumentLauncher.Add(item, false);
			}
		}

		public void ClearMonitoringDocumentLauncher()
		{
			_monitoringDocumentLauncher.Clear();
		}

		/// <summary>
		/// Hides the icon first, then closes both hosts, then raises Closed so listeners can end
		/// the message loop.
		/// </summary>
		public void Close()
		{
			_notifyIcon.Visible = false;
			CloseHost();
			Closed(this, EventArgs.Empty);
		}

		private void Menu_Close(object sender, EventArgs e)
		{
			Close();
		}

		private void Menu_Settings(object sender, EventArgs e)
		{
			using(Settings frm = new Settings(this)) {
				frm.ShowDialog();
			}
		}

		private void Menu_CheckForUpdate(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Inserted at index 0 so the test entry sits above Settings. If the test form sets
		/// CloseApp, the whole application shuts down through Close.
		/// </summary>
		[Conditional("DEBUG")]
		private void CreateTestContextMenuItems()
		{
			_notifyIcon.ContextMenuStrip.Items.Insert(0, new ToolStripMenuItem("Test Operations", null, (sender, e) => {
				using(TestOperations frm = new UI.Forms.TestOperations()) {
					frm.ShowDialog();
					if(frm.CloseApp) {
						Close();
					}
				}
			}));
		}
		
		public void OpenHost()
		{
			try
			{
				// Sets up two endpoints: the configured port serves the JSONP contract, and the
				// next port serves the SOAP contract. For example, Port 8000 gives JSONP on 8000
				// and SOAP on 8001. Both builders start from an https URI, so the scheme checks
				// below select the secure transport in both places.
				var httpUriBuilder = new UriBuilder("https://127.0.0.1/ContentCentral/ContentDirector");
				var httpsUriBuilder = new UriBuilder("https://127.0.0.1/ContentCentral/ContentDirector");

				httpUriBuilder.Port = Program.Settings.Port;
				httpsUriBuilder.Port = Program.Settings.Port + 1;

				var httpHost = new ServiceHost(this, new Uri[] { httpUriBuilder.Uri });
				var httpsHost = new ServiceHost(this, new Uri[] { httpsUriBuilder.Uri });
				// Must be assigned before the hosts open, because opening runs
				// ApplyDispatchBehavior on this instance, and that method iterates this array.
				_serviceHosts = new ServiceHost[] { httpHost, httpsHost };

				var jsonCustomBinding = new CustomBinding();
				jsonCustomBinding.Namespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/";
				// Picks the transport from the first builder's scheme; with the https URI above,
				// that is HttpsTransportBindingElement.
				var jsonTransportBindingElement = httpUriBuilder.Scheme == "https" ?
					new HttpsTransportBindingElement() as HttpTransportBindingElement :
					new HttpTransportBindingElement();
				jsonTransportBindingElement.ManualAddressing = true;
				jsonTransportBindingElement.TransferMode = TransferMode.Buffered;
				// These limits are raised to their type maximums (0x7fffffff is int.MaxValue) so
				// large buffered messages are not rejected by WCF's much smaller default quotas.
				jsonTransportBindingElement.MaxBufferPoolSize = long.MaxValue;
				jsonTransportBindingElement.MaxBufferSize = int.MaxValue;
				jsonTransportBindingElement.MaxReceivedMessageSize = 0x7fffffff;
				// Built with its elements rather than added to afterwards: Mono takes the binding's scheme from them only here.
				jsonCustomBinding = new CustomBinding(new BindingElement[] { new JSONPBindingElement(), jsonTransportBindingElement }) { Namespace = jsonCustomBinding.Namespace };
				// WebHttpBehavior maps the JSONP contract's operations onto plain HTTP requests
				// according to the attributes declared on that contract.
				httpHost
					.AddServiceEndpoint(typeof(ICCContentDirectorServiceJsonp), jsonCustomBinding, httpUriBuilder.Uri)
					.Behaviors.Add(new WebHttpBehavior());

				var wcfBasicHttpBinding = new BasicHttpBinding();
				wcfBasicHttpBinding.Namespace = "http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/";
				// With an https URI this selects Transport (TLS) security. ClientCredentialType
				// None means the transport does not ask the client for credentials.
				wcfBasicHttpBinding.Security.Mode = httpsUriBuilder.Scheme == "https" ?
					BasicHttpSecurityMode.Transport :
					BasicHttpSecurityMode.None;
				wcfBasicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
				wcfBasicHttpBinding.MessageEncoding = WSMessageEncoding.Text;
				wcfBasicHttpBinding.TransferMode = TransferMode.Buffered;
				httpsHost.AddServiceEndpoint(typeof(ICCContentDirectorService), wcfBasicHttpBinding, httpsUriBuilder.Uri);

				// Each host reports exception details in its faults. Where no metadata behavior
				// exists yet, one is added together with a MEX endpoint for each scheme its
				// endpoints listen on. With the https URIs above, only the HTTPS branch matches.
				foreach (var host in _serviceHosts)
				{
					var serviceDebugBehavior = host.Description.Behaviors.Find<ServiceDebugBehavior>();

					if (serviceDebugBehavior == null)
					{
						serviceDebugBehavior = new ServiceDebugBehavior();
						host.Description.Behaviors.Add(serviceDebugBehavior);
					}

					serviceDebugBehavior.IncludeExceptionDetailInFaults = true;

					var serviceMetadataBehavior = host.Description.Behaviors.Find<ServiceMetadataBehavior>();

					if (serviceMetadataBehavior == null)
					{
						serviceMetadataBehavior = new ServiceMetadataBehavior();
						host.Description.Behaviors.Add(serviceMetadataBehavior);

						BindingElement mexElement = null;

						if (host.Description.Endpoints.Any(ep => ep.ListenUri.Scheme == Uri.UriSchemeHttp))
						{
							serviceMetadataBehavior.HttpGetEnabled = true;
							mexElement = new HttpTransportBindingElement();
							var binding = new CustomBinding(mexElement);
							host.AddServiceEndpoint(typeof(IMetadataExchange), binding, "MEX");
						}

						if (host.Description.Endpoints.Any(ep => ep.ListenUri.Scheme == Uri.UriSchemeHttps))
						{
							serviceMetadataBehavior.HttpsGetEnabled = true;
							mexElement = new HttpsTransportBindingElement();
							var binding = new CustomBinding(mexElement);
							host.AddServiceEndpoint(typeof(IMetadataExchange), binding, "MEX");
						}
					}

					// For each host, opening applies the service behaviors, which include this
					// instance's ApplyDispatchBehavior, and then starts listening.
					host.Open();
				}

				try
				{
					// Writes the SOAP endpoint URI in ASCII to a well-known file. FileMode.Create
					// replaces any earlier content, and FileShare.Read lets readers open the file
					// meanwhile.
					using (var fs = new FileStream(Program.ServiceUrlFilePath, FileMode.Create,
						FileAccess.ReadWrite, FileShare.Read))
					using (var sw = new StreamWriter(fs, Encoding.ASCII))
					{
						sw.Write(httpsUriBuilder.Uri.AbsoluteUri);
						sw.Flush();
						sw.Close();
					}
				}
				catch (Exception e)
				{
					Program.WriteLogEntry("Cannot write ServiceUrlFilePath", EventLogEntryType.Error);
					Program.WriteLogEntry(e, EventLogEntryType.Error);
				}
			}
			catch (Exception error)
			{
				Program.WriteLogEntry(error, EventLogEntryType.Error);
				throw error;
			}
		}

		/// <summary>
		/// Tries a graceful Close on each host and falls back to Abort. Errors from Abort are
		/// ignored, so one failing host does not stop the other from shutting down.
		/// </summary>
		public void CloseHost()
		{
			foreach (var host in _serviceHosts)
			{
				try
				{
					host.Close();
				}
				catch
				{
					try
					{
						host.Abort();
					}
					catch
					{ }
				}
			}
		}

		/// <summary>
		/// Binding to port 0 lets the OS assign a free TCP port. The port number is read back
		/// before the socket is disposed and the port released.
		/// </summary>
		private int FindPort()
		{
			IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, 0);
			using(Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)) {
				s.Bind(endPoint);
				return ((IPEndPoint)s.LocalEndPoint).Port;
			}
		}

		/// <summary>
		/// Automatic checks run only when the CheckForUpdate setting is on; user requests always
		/// run. The server is queried on every call that gets past the first test. Only the saved
		/// timestamp, and with it doCheck, is limited to once per 5 days. Example: an automatic
		/// call 2 days after the last check with an optional update gives doCheck false, no dialog
		/// and no exception. A required update always shows the dialog and then throws.
		/// </summary>
		private void CheckForUpdate(CCServerInfo ccServerInfo, bool isUserRequest)
		{
			if(!isUserRequest && !Program.Settings.CheckForUpdate) {
				return;
			}
			bool doCheck = true;
			if(!isUserRequest) {
				if(DateTime.UtcNow.Subtract(Program.Settings.LastCheckForUpdateUtc) < TimeSpan.FromDays(5)) {
					doCheck = false;
				}
			}
			if(doCheck) {
				Program.Settings.LastCheckForUpdateUtc = DateTime.UtcNow;
				// Saves the new timestamp right away, so the 5-day window counts from this check
				// even if the query below fails.
				var persistor = new ApplicationSettingsXmlFilePersistor(Program.ApplicationSettingsFilePath);
				persistor.Save(Program.Settings);
			}
			var appUpdateMan = new ApplicationUpdateManager();
			var ccServer = new ContentCentralServer(ccServerInfo, Guid.Empty);
			var result = appUpdateMan.CheckForUpdate(ccServer);
			var message = "";
			if(result.IsUpdateRequired || result.IsUpdateAvailable) {
				message = LocalizedResources.SR_NotifyIconApp_CheckForUpdate_Available + Environment.NewLine +
						Environment.NewLine +
						LocalizedResources.SR_NotifyIconApp_CheckForUpdate_Version + Environment.NewLine +
						Environment.NewLine +
						LocalizedResources.SR_NotifyIconApp_CheckForUpdate_Download;
				// The resource texts receive the current version as argument 0 and the available
				// version as argument 1.
				message = string.Format(message, result.CurrentVersion, result.AvailableVersion);
			}
			else {
				message = LocalizedResources.SR_NotifyIconApp_CheckForUpdate_LatestVersion + Environment.NewLine +
						Environment.NewLine +
						LocalizedResources.SR_NotifyIconApp_CheckForUpdate_CurrentVersion + Environment.NewLine +
						Environment.NewLine;
				message = string.Format(message, result.CurrentVersion);
			}
			if(result.IsUpdateRequired || (result.IsUpdateAvailable && doCheck)) {
				// The form is shown and passed as the message box owner, giving the box a window
				// to belong to; it is closed afterwards and disposed by using.
				using(var form = BaseForm.CreateHiddenForegroundForm(LocalizedResources.SR_NotifyIconApp_CheckForUpdate_CheckForUpdate, true)) {
					form.Show();
					MessageBox.Show(form, message, form.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
					form.Close();
				}
			}
			if(result.IsUpdateRequired) {
				// Thrown out of EditDocument before the nonce is checked. HandleError later maps
				// this exception to its update-required text.
				throw new ApplicationUpdateRequiredException();
			}
		}

		public void ShowBalloonTip(string title, string text, ToolTipIcon icon, BalloonTipType tipType)
		{
			// Uses a default display time of 5000 ms.
			ShowBalloonTip(5000, title, text, icon, tipType);
		}

		/// <summary>
		/// Only Information tips can be suppressed by the setting; other types are always shown.
		/// The tip is posted to the UI thread, so the method returns at once and can be called from
		/// any thread.
		/// </summary>
		public void ShowBalloonTip(int timeoutMilliseconds, string title, string text, ToolTipIcon icon, BalloonTipType tipType)
		{
			bool show = true;
			if(Program.Settings.DoNotShowInformationalBalloonTips &&
				tipType == BalloonTipType.Information) {
				show = false;
			}
			if(show) {
				_uiSync.Post(state => {
					_notifyIcon.ShowBalloonTip(timeoutMilliseconds, title, text, icon);
				}, null);
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When called from the finalizer (disposing false), the managed NotifyIcon is left alone,
		/// as the standard dispose pattern requires.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if(!_disposed) {
				if(disposing) {
					_notifyIcon.Dispose();
				}
			}
			_disposed = true;
		}

		~NotifyIconApp()
		{
			Dispose(false);
		}

		#endregion

		#region ICCContentDirectorServiceJsonp members

		/// <summary>
		/// Answers a CORS preflight request; the Http helper adds the response headers only if it
		/// finds the origin permissible.
		/// </summary>
		public void HandleCorsPreflightOptions()
		{
			Http.AddCorsResponseHeaderIfPermissible();
		}

		/// <summary>
		/// A client calls this first and then sends the returned GUID string as AuthenticationNonce
		/// in EditDocument. The nonce stays in the set until that request consumes it.
		/// </summary>
		public GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest req)
		{
			var nonce = Guid.NewGuid().ToString();
			_authenticationNonces.Add(nonce);
			return new GetContentDirectorAuthenticationNonceResponse
			{
				Nonce = nonce
			};
		}

		/// <summary>
		/// Needs no request fields, so the JSON argument is not parsed.
		/// </summary>
		public GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonceJsonp(string reqJson)
		{
			return GetContentDirectorAuthenticationNonce(null);
		}

		/// <summary>
		/// Deserializes the JSONP argument into the same request type the SOAP endpoint receives,
		/// so both endpoints share one code path.
		/// </summary>
		public EditDocumentResponse EditDocumentJsonp(string reqJson)
		{
			var js = new JavaScriptSerializer();
			var req = js.Deserialize<EditDocumentRequest>(reqJson);
			return EditDocument(req);
		}

		#endregion

		#region ICCContentDirectorService Members

		/// <summary>
		/// Runs in order: an informational tip, the update check (which may throw), then nonce
		/// authentication. Once authenticated, the work moves to a background thread and an empty
		/// response returns immediately. The response therefore looks the same on success, on
		/// authentication failure and on later check-out problems.
		/// </summary>
		public EditDocumentResponse EditDocument(EditDocumentRequest req)
		{
			ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocument_BeginningEdit,
				LocalizedResources.SR_NotifyIconApp_EditDocument_PleaseWait, ToolTipIcon.Info, BalloonTipType.Information);
			CheckForUpdate(req.ServerInfo, false);
			try {
				AuthenticateNonce(req.AuthenticationNonce);
			}
			catch(AuthenticationException) {
				ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocument_AuthenticationFailed,
					LocalizedResources.SR_NotifyIconApp_EditDocument_ContactAdministrator, ToolTipIcon.Error, BalloonTipType.Error);
				return new EditDocumentResponse();
			}
			// Marked as a background thread so an unfinished hand-off does not keep the process
			// alive after the message loop ends.
			var thread = new Thread(EditDocumentBegin);
			thread.IsBackground = true;
			thread.Start(req);
			return new EditDocumentResponse();
		}

		public ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoringJsonp(string reqJson)
		{
			var js = new JavaScriptSerializer();
			var req = js.Deserialize<ReleaseDocumentMonitoringRequest>(reqJson);
			return ReleaseDocumentMonitoring(req);
		}

		/// <summary>
		/// Stops monitoring the item with the given document name. The response carries its
		/// DocumentId, or an empty string when no item matched.
		/// </summary>
		public ReleaseDocumentMonitoringResponse ReleaseDocumentMonitoring(ReleaseDocumentMonitoringRequest req)
		{
			var item = _monitoringDocumentLauncher.Remove(req.DocumentName);
			return new ReleaseDocumentMonitoringResponse
			{
				DocumentId = item != null ? item.LocalDocument.DocumentId.ToString() : ""
			};
		}

		#endregion

		/// <summary>
		/// The thread only posts to the UI thread, so the server calls, prompts and queueing all
		/// run there. A check-out that doesn't succeed shows a warning naming the document and
		/// stops. NoPermission and any result not listed share one message.
		/// </summary>
		private void EditDocumentBegin(object state)
		{
			_uiSync.Post(state2 => {
				var req = state as EditDocumentRequest;
				var ccServer = new ContentCentralServer(req.ServerInfo, req.UserId, req.AuthenticationToken);
				var doc = ccServer.GetDocument(req.DocumentId);
				var result = ccServer.CheckOutDocument(req.DocumentId);

				if(result != CheckOutDocumentResult.Success) {
					using(var form = BaseForm.CreateHiddenForegroundForm(LocalizedResources.SR_Warning, true)) {
						form.Show();
						switch(result) {
							case CheckOutDocumentResult.CheckedOutByDifferentUser:
								MessageBox.Show(form, string.Format(
									LocalizedResources.SR_NotifyIconApp_EditDocumentBegin_CheckedOut, doc.Name),
									form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								break;
							case CheckOutDocumentResult.LimitReached:
								MessageBox.Show(form, string.Format(
									LocalizedResources.SR_NotifyIconApp_EditDocumentBegin_LimitReached, doc.Name),
									form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								break;
							case CheckOutDocumentResult.OnApprovalProcess:
								MessageBox.Show(form, string.Format(
									LocalizedResources.SR_NotifyIconApp_EditDocumentBegin_OnApprovalProcess, doc.Name),
									form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								break;
							case CheckOutDocumentResult.NoPermission:
							default:
								MessageBox.Show(form, string.Format(
									LocalizedResources.SR_NotifyIconApp_EditDocumentBegin_NoPermisssion, doc.Name),
									form.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
								break;
						}
					}
					return;
				}

				//check if we're already editing this same document
				bool overwriteLocalDocument = true;
				// A local copy for the same user and major version means this document is already
				// being edited. If the user cancels the prompt, nothing further happens.
				var localDoc = Program.LocalDocumentRepository.Load(req.UserId, doc.MajorVersionId);
				if(localDoc!= null) {
					using(var frm = new OverwriteLocalDocumentPrompt(true, doc.Name)) {
						if(frm.ShowDialog() == DialogResult.OK) {
							overwriteLocalDocument = frm.Overwrite;
						}
						else {
							return;//user cancelled
						}
					}
				}

				// The task is created in both branches so the no-download path can still pass it
				// as sender. EditDocumentDownloadCompleted can then read it as a
				// DownloadDocumentTask either way.
				var task = new DownloadDocumentTask(req.UserId, doc, ccServer);
				if(overwriteLocalDocument) {
					if(localDoc != null) {
						var item = new MonitoringDocumentLauncher.LaunchItem(localDoc);
						_monitoringDocumentLauncher.Remove(item); //we'll add it back later after the download is complete
					}
					ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentBegin_Downloading,
						doc.Name, ToolTipIcon.Info, BalloonTipType.Information);
					task.RunWorkerCompleted += EditDocumentDownloadCompleted;
					_backgroundTaskQueue.Enqueue(task);
				}
				else {
					// Simulates a successful download, with the existing local document as Result,
					// so the current file is reopened without fetching it again.
					EditDocumentDownloadCompleted(task, new RunWorkerCompletedEventArgs(localDoc, null, false));
				}
			}, null);

			
		}

		/// <summary>
		/// Handles three outcomes. Cancelled shows a tip and undoes the check-out. An error undoes
		/// the check-out and reports through HandleError. Success wraps the document in a
		/// LaunchItem with a change handler and adds it to the launcher. Failures while undoing are
		/// swallowed, so the original error still reaches HandleError.
		/// </summary>
		private void EditDocumentDownloadCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var downloadTask = sender as DownloadDocumentTask;
			if(e.Cancelled) {
				try {
					ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentDownloadCompleted_Cancelled,
						downloadTask.Document.Name, ToolTipIcon.Info, BalloonTipType.Information);
					downloadTask.CCServer.UndoCheckOutDocument(downloadTask.Document.Id);
				}
				catch {
					//cushion
				}
			}
			else if(e.Error != null) {
				try {
					downloadTask.CCServer.UndoCheckOutDocument(downloadTask.Document.Id);
				}
				catch {
					//cushion
				}
				HandleError(e.Error);
			}
			else {
				LocalDocument localDoc = (LocalDocument)e.Result;
				var item = new MonitoringDocumentLauncher.LaunchItem(localDoc);
				item.LastWriteTimeChanged += (sender2, e2) => {
					EditDocumentLastWriteTimeChanged(localDoc, e2);
				};
				ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentDownloadCompleted_Opening,
					localDoc.ServerDocumentName, ToolTipIcon.Info, BalloonTipType.Information);
				_monitoringDocumentLauncher.Add(item, true);
				ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentDownloadCompleted_Editing,
					localDoc.ServerDocumentName, ToolTipIcon.Info, BalloonTipType.Information);
			}
		}

		/// <summary>
		/// Runs on whichever thread raises LastWriteTimeChanged. The prompt is posted to the UI
		/// thread, and this thread blocks on the event until the dialog closes, because
		/// ContinueMonitoring must be set before the handler returns. If the dialog is not
		/// confirmed with OK, the result stays Keep.
		/// </summary>
		private void EditDocumentLastWriteTimeChanged(LocalDocument localDoc, MonitoringDocumentLauncher.LastWriteTimeChangedEventArgs e)
		{
			CheckInLocalDocumentPromptResult res = CheckInLocalDocumentPromptResult.Keep;
			var resetEvent = new AutoResetEvent(false);
			_uiSync.Post(state => {
				using(var frm = new CheckInLocalDocumentPrompt(true, localDoc.ServerDocumentName)) {
					if(frm.ShowDialog() == DialogResult.OK) {
						res = frm.CheckInLocalDocumentPromptResult;
					}
				}
				resetEvent.Set();
			}, null);
			resetEvent.WaitOne();
			if(res == CheckInLocalDocumentPromptResult.Keep) {
				e.ContinueMonitoring = true; //yep, keep it checked out and continue editing it
			}
			else {
				e.ContinueMonitoring = false; //done with the check out process
				// The follow-up is posted rather than run here, so the upload or delete starts on
				// the UI thread while this handler returns to the launcher.
				_uiSync.Post(state => {
					EditDocumentEditingCompleted(localDoc, res);
				}, null);
			}
		}

		/// <summary>
		/// CheckIn queues an upload task. Delete removes the local record, then undoes the server
		/// check-out through a server object built from the local document; any failure there is
		/// swallowed. Keep does nothing.
		/// </summary>
		private void EditDocumentEditingCompleted(LocalDocument localDoc, CheckInLocalDocumentPromptResult checkInPromptResult)
		{
			switch(checkInPromptResult) {
				case CheckInLocalDocumentPromptResult.CheckIn:
					ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentEditingCompleted_Uploading,
						localDoc.ServerDocumentName, ToolTipIcon.Info, BalloonTipType.Information);
					var chkInTask = new CheckInDocumentTask(localDoc);
					chkInTask.RunWorkerCompleted += EditDocumentCheckInDocumentCompleted;
					_backgroundTaskQueue.Enqueue(chkInTask);
					break;
				case CheckInLocalDocumentPromptResult.Delete:
					try {
						Program.LocalDocumentRepository.Delete(localDoc.UserId, localDoc.DocumentMajorId);
						ContentCentralServer.Create(localDoc).
							UndoCheckOutDocument(localDoc.DocumentId);
					}
					catch {
						//cushion
					}
					break;
				case CheckInLocalDocumentPromptResult.Keep:
					break;
			}
		}

		/// <summary>
		/// Cancellation only shows a tip. An error is rethrown from this completion handler. On
		/// success the local record is deleted, since the server now holds the content, and a
		/// failed delete is ignored.
		/// </summary>
		private void EditDocumentCheckInDocumentCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var checkInTask = sender as CheckInDocumentTask;
			if(e.Cancelled) {
				ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentCheckInDocumentCompleted_Cancelled,
						checkInTask.LocalDocument.ServerDocumentName, ToolTipIcon.Info, BalloonTipType.Information);
			}
			else if(e.Error != null) {
				throw e.Error;
			}
			else {
				ShowBalloonTip(LocalizedResources.SR_NotifyIconApp_EditDocumentCheckInDocumentCompleted_Finished,
						checkInTask.LocalDocument.ServerDocumentName, ToolTipIcon.Info, BalloonTipType.Information);
				try {
					Program.LocalDocumentRepository.Delete(checkInTask.LocalDocument.UserId, checkInTask.LocalDocument.DocumentMajorId);
				}
				catch {
					//cushion
				}
			}
		}

		#region JSONP/WCF implementations

		//forjsonp
		public string Ping(string callback)
		{
			// Returns a JSON object holding the current local time in ticks.
			return "{\"time\":" + DateTime.Now.Ticks + "}";
		}

		#endregion

		/// <summary>
		/// HashSet.Remove returns false for a null, unknown or already used nonce, so each issued
		/// nonce authenticates at most one request.
		/// </summary>
		private void AuthenticateNonce(string nonce)
		{
			if(!_authenticationNonces.Remove(nonce)) {
				throw new AuthenticationException(LocalizedResources.SR_NotifyIconApp_AuthenticateOperationToken_AuthenticationFailed);
			}
		}

		#region IServiceBehavior Members

		public void Validate(ServiceDescription serviceDescription,
			ServiceHostBase serviceHostBase)
		{
		}

		public void AddBindingParameters(ServiceDescription serviceDescription,
			ServiceHostBase serviceHostBase, System.Collections.ObjectModel.Collection<ServiceEndpoint> 
			endpoints, BindingParameterCollection bindingParameters)
		{
		}

		/// <summary>
		/// Adds this instance as an error handler on every channel dispatcher of each host, so
		/// exceptions from service operations reach HandleError.
		/// </summary>
		public void ApplyDispatchBehavior(ServiceDescription serviceDescription,
			ServiceHostBase serviceHostBase)
		{
			foreach(ServiceHost host in _serviceHosts) {
				foreach(ChannelDispatcherBase dispatcher in host.ChannelDispatchers) {
					(dispatcher as ChannelDispatcher).ErrorHandlers.Add(this);
				}
			}
		}

		#endregion

		#region IErrorHandler Members

		/// <summary>
		/// Leaves the fault as WCF built it. With IncludeExceptionDetailInFaults set in OpenHost,
		/// that fault includes the exception details.
		/// </summary>
		public void ProvideFault(Exception error, MessageVersion version, ref System.ServiceModel.Channels.Message fault)
		{
		}

		/// <summary>
		/// Logs the error, then chooses the tip text. By default it shows an unknown-error message
		/// with a restart hint. ApplicationUpdateRequiredException replaces both texts, and
		/// CommunicationException replaces only the first, keeping the restart hint. Returning
		/// false tells WCF the error is not handled, so its default processing continues.
		/// EditDocumentDownloadCompleted also calls this directly.
		/// </summary>
		public bool HandleError(Exception error)
		{
			Program.WriteLogEntry(error, EventLogEntryType.Error);
			string primaryText = LocalizedResources.SR_UnknownError;
			string secondaryText = string.Format(LocalizedResources.SR_PleaseRestart, "Content Director");
			if(error is ApplicationUpdateRequiredException) {
				primaryText = "Update Required";
				secondaryText = LocalizedResources.SR_NotifyIconApp_CheckForUpdate_Download;
			}
			if(error is CommunicationException) {
				primaryText = LocalizedResources.SR_ErrorCommunicatingWithContentCentral;
			}
			ShowBalloonTip(primaryText, secondaryText, ToolTipIcon.Error, BalloonTipType.Error);
			return false;
		}

		#endregion
	}
}
