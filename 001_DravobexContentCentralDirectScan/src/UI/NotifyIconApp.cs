using Dravobex.ContentCentral.DirectScanAgent.Domain;
using Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService;
using Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.MessageContracts;
using Dravobex.ContentCentral.DirectScanAgent.GDPicture;
using Dravobex.ContentCentral.DirectScanAgent.Properties;
using Dravobex.ContentCentral.DirectScanAgent.ResourceFiles;
using Dravobex.ContentCentral.DirectScanAgent.TWAIN;
using Microsoft.Ajax;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.DirectScanAgent.UI
{
    /// <summary>
    /// One instance serves both hosts and every call (InstanceContextMode.Single). Calls can
    /// therefore arrive on several threads at once, and all fields are shared between them. The
    /// class also acts as its own WCF error handler and service behavior.
    /// </summary>
    [ServiceBehavior(
        Name = "CCDirectScanAgentService",
        Namespace = "http://www.dravobex.com/services/DirectScan/CCDirectScanAgentService/",
        InstanceContextMode = InstanceContextMode.Single)]
    [AspNetCompatibilityRequirements(
        RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public sealed class NotifyIconApp : ICCDirectScanAgentService, ICCDirectScanAgentServiceJsonp, IServiceBehavior, IErrorHandler, IDisposable, INotifyIconAppServiceHost
    {
        #region Static Declarations
        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Zero, as for "no foreground window", where user32 is not there (Mono outside Windows).
        /// </summary>
        private static IntPtr ForegroundWindowOrZero()
        {
            try { return GetForegroundWindow(); }
            catch (EntryPointNotFoundException) { return IntPtr.Zero; }
            catch (DllNotFoundException) { return IntPtr.Zero; }
        }

        /// <summary>
        /// This wraps a raw window handle so it can be passed as the owner to ShowDialog and
        /// MessageBox, which take an IWin32Window.
        /// </summary>
        private sealed class WindowWrapper : IWin32Window
        {
            public WindowWrapper(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }

        /// <summary>
        /// The constructor sets this, and BeginScanJsonp invokes it for the folder device. The
        /// callback runs only when the person presses OK, so a cancelled dialog leaves the caller's
        /// list as it was.
        /// </summary>
        public static Action<Action<List<string>>> _openFileDialogAction { get; set; }

        /// <summary>
        /// Returned to callers whose page is not trusted by this agent.
        /// </summary>
        private const string UntrustedOriginErrorMessage =
            "This web page is not a trusted Content Central server for this DirectScan Agent.";

        /// <summary>
        /// Named rather than left empty: an empty error string is what tells the page
        /// a call worked, so "the request was empty" and "everything is fine" must not
        /// look the same.
        /// </summary>
        private const string MalformedRequestErrorMessage =
            "The DirectScan Agent could not read this request.";

        /// <summary>
        /// Sent when a scan is requested while no scanner is chosen, so the page shows a
        /// plain instruction rather than the scanner stack's technical wording.
        /// </summary>
        private const string MissingScannerErrorMessage =
            "No scanner is selected. Select a connected scanner and try again.";

        /// <summary>
        /// Checked again here because the dropdown can still hold the name of a scanner
        /// that was disconnected while the page was open; starting on a missing one
        /// surfaces the stack's raw exception to the page.
        /// </summary>
        private const string DisconnectedScannerErrorMessage =
            "The selected scanner is no longer available. Check that it is switched on and connected, " +
            "refresh the scanner list, and try again.";
        #endregion


        #region Private Declarations
        /// <summary>
        /// The lock guards only _companionScan. It is held just long enough to read or set the
        /// field, never around Kill or the wait for exit.
        /// </summary>
        private readonly object _companionScanLock = new object();

        private NotifyIcon _notifyIcon = null;

        private bool _disposed = false;

        private SynchronizationContext _uiSync = null;

        private ServiceHost[] _serviceHosts;

        /// <summary>
        /// This is non-null only while ScanThroughCompanionAgent is running that process. It is
        /// published there so that CancelScan can kill it.
        /// </summary>
        private Process _companionScan = null;
        #endregion


        #region Constructor and Destructor

        public NotifyIconApp()
        {
            _notifyIcon = new NotifyIcon();

            _notifyIcon.Icon = Resources.ContentCentral_icon;

            // Show the version so users know what build they are running when the
            // agent misbehaves or after an automatic update.  NotifyIcon.Text is
            // limited to 63 characters, so keep this short.
            string version = FileVersionInfo.GetVersionInfo(
                Assembly.GetExecutingAssembly().Location).FileVersion;
            _notifyIcon.Text = $"Dravobex DirectScan\nAgent v{version}";

            _notifyIcon.MouseUp += delegate (Object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Make left-clicking the tray icon work the same as right-clicking
                    MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
                    mi.Invoke(_notifyIcon, null);
                }
            };

            _notifyIcon.ContextMenuStrip = new ContextMenuStrip();
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(LocalizedResources.SR_NotifyIconApp_Menu_Settings, null, new EventHandler(Menu_Settings)));
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(LocalizedResources.SR_NotifyIconApp_Menu_Diagnose, null, new EventHandler(Menu_Diagnose)));
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
            _notifyIcon.ContextMenuStrip.Items.Add(new ToolStripMenuItem(LocalizedResources.SR_NotifyIconApp_Menu_Close, null, new EventHandler(Menu_Close)));

            // This is captured from the constructing thread. The object therefore has to be
            // created on the thread that runs the Windows Forms message loop, since every dialog,
            // prompt and balloon is marshalled through it.
            _uiSync = SynchronizationContext.Current;

            _openFileDialogAction = (Action<List<string>> completeAction) =>
                {
                    // Own the dialog by the foreground window, normally the page's
                    // browser, so it comes up over it; show it unowned when there is none.
                    using (OpenFileDialog dialog = new OpenFileDialog())
                    {
                        dialog.ReadOnlyChecked = true;
                        dialog.Title = Resources.SelectOneOrMoreImageFiles;
                        dialog.Multiselect = true;
                        dialog.Filter = "Supported Image Files (*.bmp;*.gif;*.jpg;*.jpeg;*.pdf;*.png;*.tif;*.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.pdf;*.png;*.tif;*.tiff|All Files (*.*)|*.*";
                        dialog.FilterIndex = 1;

                        IWin32Window owner = null;
                        IntPtr foreground = ForegroundWindowOrZero();

                        if (foreground != IntPtr.Zero)
                        {
                            owner = new WindowWrapper(foreground);
                        }

                        if ((owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog()) == DialogResult.OK)
                        {
                            completeAction(dialog.FileNames.ToList());
                        }
                    }
                };

            // The controller and the companion share Program.LocalQueuePath as the folder that
            // scanned pages pass through.
            this.twain = new TWAIN_Controller(Program.LocalQueuePath);

            // Tell the person when a page is trusted or blocked.  Set now, because
            // the page may ask before a tray menu ever opens.
            TrustedOriginRegistry.NotificationHandler = OnTrustedOriginNotification;

            // Ask the person before a page is trusted.
            TrustedOriginRegistry.ConfirmationHandler = PromptToTrustOrigin;
        }

        /// <summary>
        /// Called from the service thread; the question is asked on the UI thread and
        /// the caller waits for the answer. Falls back to "refuse" rather than trusting
        /// anything if the UI is not available to ask.
        /// </summary>
        private bool PromptToTrustOrigin(string origin)
        {
            SynchronizationContext sync = _uiSync;

            // A null context means the object was built off a UI thread. Nobody can be asked, so
            // the page is refused.
            if (sync == null)
            {
                return false;
            }

            bool approved = false;

            // Send, not Post: the answer is needed before returning.
            sync.Send(delegate
            {
                IWin32Window owner = null;
                IntPtr foreground = ForegroundWindowOrZero();

                if (foreground != IntPtr.Zero)
                {
                    owner = new WindowWrapper(foreground);
                }

                string text = string.Format(LocalizedResources.SR_NotifyIconApp_TrustedOriginConfirm, origin);
                string caption = "DirectScan Agent";

                // No is the default here, so that pressing Enter does not trust the page.
                DialogResult answer = owner != null
                    ? MessageBox.Show(owner, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                    : MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                // A YesNo box has no Cancel and its close button is disabled, so the answer is
                // always Yes or No. Only Yes trusts the page.
                approved = (answer == DialogResult.Yes);
            }, null);

            return approved;
        }

        /// <summary>
        /// Telling on first encounter rather than silently adding to the list:
        /// a page that turns up needing trust should be something the person knows
        /// about.
        /// </summary>
        private void OnTrustedOriginNotification(TrustedOriginRegistry.OriginCheckResult result, string origin)
        {
            // Other results get no balloon.
            if (result == TrustedOriginRegistry.OriginCheckResult.LearnedNow)
            {
                ShowBalloonTip(
                    "DirectScan Agent",
                    string.Format(LocalizedResources.SR_NotifyIconApp_TrustedOriginLearned, origin),
                    ToolTipIcon.Info,
                    BalloonTipType.Information);
            }
            else if (result == TrustedOriginRegistry.OriginCheckResult.Blocked)
            {
                ShowBalloonTip(
                    LocalizedResources.SR_Warning,
                    string.Format(LocalizedResources.SR_NotifyIconApp_TrustedOriginBlocked, origin),
                    ToolTipIcon.Warning,
                    BalloonTipType.Warning);
            }
        }

        private TWAIN_Controller twain { get; set; }

        /// <summary>
        /// Dispose(false) only sets the flag. The NotifyIcon is disposed only on the explicit
        /// Dispose path, because a finalizer must not touch other managed objects.
        /// </summary>
        ~NotifyIconApp()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Starting with an empty delegate lets Close raise the event without a null check.
        /// </summary>
        public event EventHandler Closed = delegate { };

        public void Run()
        {
            _notifyIcon.Visible = true;

            OpenHost();
        }

        /// <summary>
        /// The order is: hide the icon, stop the hosts, then raise Closed. Listeners run only after
        /// the service has stopped answering. CloseHost never throws, so Closed is always raised.
        /// </summary>
        public void Close()
        {
            _notifyIcon.Visible = false;
            CloseHost();
            Closed(this, EventArgs.Empty);
        }

        private void Menu_Close(Object sender, EventArgs e)
        {
            Close();
        }

        private void Menu_Settings(Object sender, EventArgs e)
        {
            using (Forms.Settings settings = new Forms.Settings(this))
            {
                settings.ShowDialog();
            }
        }

        /// <summary>
        /// Runs the agent's self-check and shows the report in a window from which it
        /// can be copied, with a shortcut to the log folder.
        /// </summary>
        private void Menu_Diagnose(Object sender, EventArgs e)
        {
            string report;

            try
            {
                report = AgentDiagnostics.Render(AgentDiagnostics.Run(true));
            }
            catch (Exception ex)
            {
                report = "The self-check could not finish: " + AgentLog.Describe(ex);
                AgentLog.Error("Diagnostics failed", ex);
            }

            using (Form window = new Form())
            using (Font mono = new Font(FontFamily.GenericMonospace, 9f))
            {
                window.Text = "Agent - scanning self-check";
                window.StartPosition = FormStartPosition.CenterScreen;
                window.ClientSize = new Size(720, 460);
                window.MinimizeBox = false;
                window.MaximizeBox = true;
                window.ShowInTaskbar = true;
                window.Icon = Resources.ContentCentral_icon;

                TextBox text = new TextBox();
                text.Multiline = true;
                text.ReadOnly = true;
                text.ScrollBars = ScrollBars.Vertical;
                text.Dock = DockStyle.Fill;
                text.Font = mono;
                // The report uses "\n". A multiline TextBox breaks lines only at CR LF.
                text.Text = report.Replace("\n", Environment.NewLine);
                text.WordWrap = false;

                FlowLayoutPanel buttons = new FlowLayoutPanel();
                buttons.Dock = DockStyle.Bottom;
                buttons.FlowDirection = FlowDirection.RightToLeft;
                buttons.Height = 44;
                buttons.Padding = new Padding(8);

                Button close = new Button();
                close.Text = "Close";
                close.DialogResult = DialogResult.OK;
                close.AutoSize = true;

                Button copy = new Button();
                copy.Text = "Copy to clipboard";
                copy.AutoSize = true;
                copy.Click += delegate
                {
                    try
                    {
                        // Clipboard.SetText throws for empty text or a busy clipboard. "Copied" is
                        // shown only after it succeeds.
                        Clipboard.SetText(text.Text);
                        copy.Text = "Copied";
                    }
                    catch (Exception ex)
                    {
                        AgentLog.Warn("Could not copy the self-check to the clipboard: " + AgentLog.Describe(ex));
                    }
                };

                Button folder = new Button();
                folder.Text = "Open log folder";
                folder.AutoSize = true;
                folder.Click += delegate
                {
                    try
                    {
                        string logs = AgentLog.LogDirectory;

                        if (Directory.Exists(logs))
                        {
                            // The path is quoted so that a folder name with spaces reaches
                            // Explorer as one argument.
                            Process.Start("explorer.exe", "\"" + logs + "\"");
                        }
                    }
                    catch (Exception ex)
                    {
                        AgentLog.Warn("Could not open the log folder: " + AgentLog.Describe(ex));
                    }
                };

                // The flow runs right to left, so the buttons appear, from the right, as Close,
                // Copy, Open log folder.
                buttons.Controls.Add(close);
                buttons.Controls.Add(copy);
                buttons.Controls.Add(folder);

                // The Fill control is added before the Bottom panel. Windows Forms docks the
                // last-added control first, so the buttons take their strip and the text fills
                // what is left instead of running under them.
                window.Controls.Add(text);
                window.Controls.Add(buttons);

                // Enter presses Close, and its DialogResult ends the modal loop.
                window.AcceptButton = close;
                // A window opened from the tray has no owner and could otherwise come up behind
                // the active window.
                window.TopMost = true;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Candidates are tried in PortsToTry order and the first that opens wins. A port that is
        /// in use, or that Windows refuses, moves on to the next one. Any other exception from
        /// OpenHostOnPort propagates at once and no further ports are tried. Each candidate uses
        /// that port for the JSONP endpoint and the port above it for the SOAP endpoint.
        /// </summary>
        public void OpenHost()
        {
            List<int> busy = new List<int>();
            List<int> denied = new List<int>();

            foreach (int candidate in PortsToTry())
            {
                try
                {
                    OpenHostOnPort(candidate);
                }
                catch (AddressAlreadyInUseException)
                {
                    // Another program holds this one - use the next.
                    busy.Add(candidate);
                    // The half-built hosts are discarded before the next port, so _serviceHosts
                    // never keeps hosts from a port that failed.
                    AbortHosts();
                    continue;
                }
                catch (AddressAccessDeniedException)
                {
                    denied.Add(candidate);
                    AbortHosts();
                    continue;
                }

                // Record the port that actually answered so the rest of the agent, and any
                // diagnostics read later, reflect reality rather than the configured default.
                Program.Settings.Port = candidate;

                // Nothing is logged when the first port tried succeeds.
                if (busy.Count > 0 || denied.Count > 0)
                {
                    Program.WriteLogEntry(
                        "DirectScanAgent: Skipped port(s) " + string.Join(", ", busy.Concat(denied).Select(p => p.ToString()).ToArray()) +
                        "; the DirectScan Agent is listening on " + candidate + " instead.",
                        EventLogEntryType.Information);
                }

                return;
            }

            // No port worked, so there is no channel to report over. Throwing here is intentional:
            // the agent cannot serve anything and must not appear to.
            string message = denied.Count > 0 && busy.Count == 0
                ? "The DirectScan Agent could not start: Windows has no reservation for any port it can use (" +
                  string.Join(", ", denied.Select(p => p.ToString()).ToArray()) + "). " +
                  "Repairing the DirectScan Agent from Apps and Features restores them."
                : "The DirectScan Agent could not start because no port it can use is available. " +
                  (busy.Count > 0 ? "In use by another program: " + string.Join(", ", busy.Select(p => p.ToString()).ToArray()) + ". " : string.Empty) +
                  (denied.Count > 0 ? "Not reserved with Windows: " + string.Join(", ", denied.Select(p => p.ToString()).ToArray()) + ". " : string.Empty) +
                  "Run the agent with -Diagnose for the details.";

            Program.WriteLogEntry(message, EventLogEntryType.Error);
            throw new Exception(message);
        }

        /// <summary>
        /// The configured port first, then every candidate in order. Deduplicated so
        /// a configured port that is also a candidate is not tried twice.
        /// </summary>
        private static IEnumerable<int> PortsToTry()
        {
            // The configured port goes first only if it is one of the candidates. For example,
            // candidates {5, 7, 9} with 7 configured give 7, 5, 9. With 4 configured, or 0 when
            // there are no settings, they give 5, 7, 9.
            int[] candidates = Domain.ApplicationSettings.CandidatePorts;
            int configured = Program.Settings != null ? Program.Settings.Port : 0;

            if (Array.IndexOf(candidates, configured) < 0)
            {
                return candidates;
            }

            return new[] { configured }.Concat(candidates.Where(p => p != configured));
        }

        /// <summary>
        /// Abort failures are swallowed so that tearing down a host that never opened cannot hide
        /// the exception that made OpenHost move on.
        /// </summary>
        private void AbortHosts()
        {
            if (_serviceHosts == null)
            {
                return;
            }

            foreach (ServiceHost host in _serviceHosts)
            {
                try
                {
                    host.Abort();
                }
                catch
                {
                }
            }

            _serviceHosts = null;
        }

        private void OpenHostOnPort(int port)
        {
            // Both addresses are https, so the scheme checks below pick the HTTPS transport and
            // Transport security. HTTP.sys serves TLS on a port only if a certificate is bound to
            // it outside this code.
            UriBuilder jsonpUriBuilder = new UriBuilder("https://127.0.0.1/DirectScan/DirectScanAgent");
            UriBuilder wcfUriBuilder = new UriBuilder("https://127.0.0.1/DirectScan/DirectScanAgent");
            jsonpUriBuilder.Port = port;
            // The SOAP endpoint always sits one port above the JSONP endpoint: JSONP on 9 puts
            // SOAP on 10.
            wcfUriBuilder.Port = port + 1;

            ServiceHost jsonpServiceHost = new ServiceHost(this, jsonpUriBuilder.Uri);
            ServiceHost wcfServiceHost = new ServiceHost(this, wcfUriBuilder.Uri);

            _serviceHosts = new ServiceHost[] { jsonpServiceHost };

            CustomBinding jsonpBinding = new CustomBinding();
            jsonpBinding.Namespace = "http://www.dravobex.com/services/DirectScan/CCDirectScanAgentService/";


            HttpTransportBindingElement jsonpTransportElement =
                jsonpUriBuilder.Scheme == "https" ?
                new HttpsTransportBindingElement() :
                new HttpTransportBindingElement();
            // WebHttpBinding does the same here. Plain HTTP requests carry no SOAP To header, so
            // addressing is left to the request URI.
            jsonpTransportElement.ManualAddressing = true;
            jsonpTransportElement.TransferMode = TransferMode.Buffered;
            // The default quotas are 64 KB, so they are raised as far as they go. In Buffered
            // mode, WCF requires MaxBufferSize to equal MaxReceivedMessageSize, so the two must
            // change together.
            jsonpTransportElement.MaxBufferPoolSize = long.MaxValue;
            jsonpTransportElement.MaxBufferSize = int.MaxValue;
            jsonpTransportElement.MaxReceivedMessageSize = int.MaxValue;

            // Order matters: the transport element must be the last element of a CustomBinding.
            // Built with its elements rather than added to afterwards: Mono takes the binding's scheme from them only here.
            jsonpBinding = new CustomBinding(new BindingElement[] { new JSONPBindingElement(), jsonpTransportElement }) { Namespace = jsonpBinding.Namespace };

            // WebHttpBehavior maps each operation to a plain HTTP URI and verb instead of a SOAP
            // envelope.
            jsonpServiceHost.AddServiceEndpoint(
                typeof(Dravobex.ContentCentral.DirectScanAgent.Domain.WcfServices.CCDirectScanAgentService.ICCDirectScanAgentServiceJsonp),
                jsonpBinding,
                jsonpUriBuilder.Uri).Behaviors.Add(new WebHttpBehavior());

            BasicHttpBinding wcfBinding = new BasicHttpBinding();
            wcfBinding.Namespace = "http://www.dravobex.com/services/DirectScan/CCDirectScanAgentService/";

            wcfBinding.Security.Mode = wcfUriBuilder.Scheme == "https" ?
                BasicHttpSecurityMode.Transport :
                BasicHttpSecurityMode.None;

            // No client credentials are asked for. The callers are browser pages on the same PC,
            // and access is decided by the origin check at the top of each Jsonp method.
            wcfBinding.Security.Transport.ClientCredentialType =
                    HttpClientCredentialType.None;

            wcfBinding.MessageEncoding = WSMessageEncoding.Text;
            wcfBinding.TransferMode = TransferMode.Buffered;

            wcfServiceHost.AddServiceEndpoint(
                typeof(ICCDirectScanAgentService),
                wcfBinding,
                wcfUriBuilder.Uri);

            foreach (ServiceHost serviceHost in _serviceHosts)
            {
                ServiceDebugBehavior debugBehavior = serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
                if (debugBehavior == null)
                {
                    debugBehavior = new ServiceDebugBehavior();
                    serviceHost.Description.Behaviors.Add(debugBehavior);
                }
                debugBehavior.IncludeExceptionDetailInFaults = true;


                // Metadata is added only when the host has none yet. The relative "MEX" address
                // resolves against the host's base address, and only the block matching an
                // endpoint's scheme runs.
                ServiceMetadataBehavior serviceMetaBehavior = serviceHost.Description.Behaviors.Find<ServiceMetadataBehavior>();
                if (serviceMetaBehavior == null)
                {
                    serviceMetaBehavior = new ServiceMetadataBehavior();
                    serviceHost.Description.Behaviors.Add(serviceMetaBehavior);
                    BindingElement bindingElement = null;

                    //test to see if there is an http endpoint
                    if (serviceHost.Description.Endpoints.Any(ep => ep.ListenUri.Scheme == "http"))
                    {
                        serviceMetaBehavior.HttpGetEnabled = true;
                        bindingElement = new HttpTransportBindingElement();
                        System.ServiceModel.Channels.Binding binding = new CustomBinding(bindingElement);
                        serviceHost.AddServiceEndpoint(typeof(IMetadataExchange), binding, "MEX");
                    }

                    //test to see if there is an https endpoint
                    if (serviceHost.Description.Endpoints.Any(ep => ep.ListenUri.Scheme == "https"))
                    {
                        serviceMetaBehavior.HttpsGetEnabled = true;
                        bindingElement = new HttpsTransportBindingElement();
                        System.ServiceModel.Channels.Binding binding = new CustomBinding(bindingElement);
                        serviceHost.AddServiceEndpoint(typeof(IMetadataExchange), binding, "MEX");
                    }
                }

                try
                {
                    serviceHost.Open();
                }
                catch (AddressAlreadyInUseException)
                {
                    throw;
                }
                catch (AddressAccessDeniedException)
                {
                    // Handled by OpenHost, which moves on to the next port.
                    throw;
                }
                catch (Exception ex)
                {
                    // Any other failure is logged here because only this frame knows the port.
                    // OpenHost does not catch it, so it ends startup.
                    Program.WriteLogEntry(
                        $"The DirectScan Agent could not start listening on port {port}: {AgentLog.Describe(ex)}",
                        EventLogEntryType.Error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Close is tried first, and Abort is the fallback for a host that cannot close cleanly.
        /// Nothing escapes this method.
        /// </summary>
        public void CloseHost()
        {
            if (_serviceHosts == null)
            {
                return;
            }

            foreach (ServiceHost serviceHost in _serviceHosts)
            {
                try
                {
                    serviceHost.Close();
                }
                catch
                {
                    try
                    {
                        serviceHost.Abort();
                    }
                    catch
                    {
                    }
                }
            }
        }

        private int FindPort()
        {
            IPEndPoint localEP = new IPEndPoint(IPAddress.Any, 0);
            using (Socket testSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                testSocket.Bind(localEP);
                return ((IPEndPoint)( testSocket.LocalEndPoint)).Port;
            }
        }

        /// <summary>
        /// The default is five seconds. Information tips can be switched off in settings, but
        /// warnings and errors are always shown.
        /// </summary>
        public void ShowBalloonTip(String title, String text, ToolTipIcon icon, BalloonTipType tipType)
        {
            ShowBalloonTip(5000, title, text, icon, tipType);
        }

        public void ShowBalloonTip(Int32 timeoutMilliseconds, String title, String text, ToolTipIcon icon, BalloonTipType tipType)
        {
            bool showBalloonTip = true;

            if (Program.Settings.DoNotShowInformationalBalloonTips
                && tipType == BalloonTipType.Information)
            {
                showBalloonTip = false;
            }

            if (showBalloonTip)
            {
                // Post rather than Send, so a service thread reporting an error never waits on the
                // UI.
                _uiSync.Post((object state) =>
                {
                    _notifyIcon.ShowBalloonTip(timeoutMilliseconds, title, text, icon);
                }, null);
            }
        }

        public void Dispose()
        {
            // Dispose of the managed and unmanaged resources
            Dispose(true);

            // Tell the GC that the Finalize process no longer needs
            // to be run for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag is set on both paths, so a second Dispose or the finalizer does nothing more.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _notifyIcon.Dispose();
                }
            }
            _disposed = true;
        }
        #endregion


        #region Private Methods
        // Returns the message to send back, or null when the request may proceed.
        // Everything it needs is plain data, so it runs anywhere.
        //
        // An empty or null request is its own reportable problem (MalformedRequest) rather
        // than being left to surface as a NullReferenceException from the service frame.
        // A missing or disconnected scanner gets the same treatment, so the page shows a
        // plain instruction rather than the scanner stack's wording.
        private static string ValidateBeginScanRequest(BeginScanRequest request, IDictionary<string, string> currentlyAvailableSources)
        {
            if (request == null)
            {
                return MalformedRequestErrorMessage;
            }

            if (string.IsNullOrWhiteSpace(request.DeviceSourceName))
            {
                return MissingScannerErrorMessage;
            }

            // A null source map counts as disconnected. The lookup follows the dictionary's own
            // key comparer.
            if (currentlyAvailableSources == null || !currentlyAvailableSources.ContainsKey(request.DeviceSourceName))
            {
                return DisconnectedScannerErrorMessage;
            }

            return null;
        }

        #region  ICCDirectScanAgentServiceJsonp Members

        /// <summary>
        /// Adds the CORS header to the preflight response, because the browser checks that
        /// header before it sends the real call.
        /// </summary>
        public void HandleCorsPreflightOptions()
        {
            Http.AddCorsResponseHeaderIfPermissible();
        }

        public GetDevicesResponse GetDevicesJsonp(string reqJson)
        {
            // The origin is checked before the body is parsed. An untrusted page gets only the
            // refusal, with no session id echoed back.
            if (!Http.IsCallerOriginPermissible())
            {
                return new GetDevicesResponse { ErrorMessage = UntrustedOriginErrorMessage };
            }

            GetDevicesRequest requestInstance = null;

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                requestInstance = serializer.Deserialize<GetDevicesRequest>(reqJson);
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                // The session id is unknown when the body could not be read, so Guid.Empty is
                // sent.
                return new GetDevicesResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            return GetDevices(requestInstance);
        }

        #endregion

        #region ICCDirectScanAgentService Members

        /// <summary>
        /// A scanner list that cannot be read is not a fatal error for the page. The
        /// detail is kept in the log and a one-line cause plus a next step is sent instead.
        /// </summary>
        public GetDevicesResponse GetDevices(GetDevicesRequest req)
        {
            if (req == null)
            {
                return new GetDevicesResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            try
            {
                GetDevicesResponse resp = new GetDevicesResponse();
                // The session id is echoed so that the page can match the reply to its request.
                resp.SessionId = req.SessionId;
                resp.Device_Dict = twain.GetSourceNameItems();

                // "This PC has no scanners, so the dropdown will be empty" is the single most plausible
                // explanation of a blank scanner list, so it is logged.
                int count = resp.Device_Dict == null ? 0 : resp.Device_Dict.Count;
                Program.WriteLogEntry(
                    $"DirectScanAgent: Listed {count} scan source(s) for session {req.SessionId}" +
                    (count == 0 ? " (no TWAIN sources are available on this PC)." : "."),
                    count == 0 ? EventLogEntryType.Warning : EventLogEntryType.Information);

                return resp;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                return new GetDevicesResponse
                {
                    SessionId = req.SessionId,
                    ErrorMessage = $"{Resources.Exception_CannotGetTwainSourceNames} "
                        + "Check that the scanner is connected and its TWAIN driver is installed, then refresh the scanner list."
                };
            }
        }

        #endregion

        #region  ICCDirectScanAgentServiceJsonp Members

        public GetDeviceCapabilitiesResponse GetDeviceCapabilitiesJsonp(string reqJson)
        {
            if (!Http.IsCallerOriginPermissible())
            {
                return new GetDeviceCapabilitiesResponse { ErrorMessage = UntrustedOriginErrorMessage };
            }

            GetDeviceCapabilitiesRequest requestInstance = null;

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                requestInstance = serializer.Deserialize<GetDeviceCapabilitiesRequest>(reqJson);
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                return new GetDeviceCapabilitiesResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            return GetDeviceCapabilities(requestInstance);
        }

        #endregion

        #region ICCDirectScanAgentService Members

        public GetDeviceCapabilitiesResponse GetDeviceCapabilities(GetDeviceCapabilitiesRequest req)
        {
            if (req == null)
            {
                return new GetDeviceCapabilitiesResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            try
            {
                GetDeviceCapabilitiesResponse resp = new GetDeviceCapabilitiesResponse();
                resp.SessionId = req.SessionId;

                if (String.IsNullOrEmpty(req.DeviceSourceName))
                {
                    resp.ErrorMessage = Resources.Exception_DeviceSourceNameMissing;
                }
                else
                {
                    // A scanner whose driver only exists for the other bitness is still
                    // listed (the companion reads it), so its capabilities are asked of
                    // the companion rather than of this process.
                    TWAIN_Controller.TwainDeviceCapabilities deviceCapabilities =
                        twain.IsSourceLocal(req.DeviceSourceName)
                        ? twain.GetDeviceCapabilities(req.DeviceSourceName)
                        : TwainBitnessBridge.GetDeviceCapabilities(req.DeviceSourceName);

                    // A null result means the source gave no answer, which is not the same as an
                    // exception thrown while asking.
                    if (deviceCapabilities == null)
                    {
                        return new GetDeviceCapabilitiesResponse
                        {
                            SessionId = req.SessionId,
                            DeviceSourceName = req.DeviceSourceName,
                            ErrorMessage = $"{Resources.Exception_CannotGetDeviceCapabilities} The scanner did not answer. Check it is switched on and connected."
                        };
                    }

                    resp.DeviceSourceName = req.DeviceSourceName;

                    resp.Resolution_Dict = deviceCapabilities.DeviceResolutions;
                    resp.Size_Dict = deviceCapabilities.DeviceSizes;
                    resp.PixelType_Dict = deviceCapabilities.DevicePixelTypes;
                    resp.InputSource_Dict = deviceCapabilities.DeviceInputSources;
                    resp.DuplexType_Dict = deviceCapabilities.DeviceDuplexTypes;
                }

                return resp;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                return new GetDeviceCapabilitiesResponse
                {
                    SessionId = req.SessionId,
                    ErrorMessage = $"{Resources.Exception_CannotGetDeviceCapabilities} "
                        + "Check that the selected scanner is connected, then refresh the scanner list and try again."
                };
            }
        }

        #endregion


        #region  ICCDirectScanAgentJsonp Members

        public BeginScanResponse BeginScanJsonp(string reqJson)
        {
            if (!Http.IsCallerOriginPermissible())
            {
                return new BeginScanResponse { ErrorMessage = UntrustedOriginErrorMessage };
            }

            BeginScanRequest requestInstance = null;
            bool acquirePending = false;

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                requestInstance = serializer.Deserialize<BeginScanRequest>(reqJson);

                string preflightError = requestInstance == null
                    ? MalformedRequestErrorMessage
                    : string.IsNullOrWhiteSpace(requestInstance.DeviceSourceName) ? MissingScannerErrorMessage : null;

                // The scanner stack is only asked for its sources once the request itself is usable.
                Dictionary<string, string> currentlyAvailableSources = null;
                if (preflightError == null)
                {
                    currentlyAvailableSources = twain.GetSourceNameItems();
                    preflightError = ValidateBeginScanRequest(requestInstance, currentlyAvailableSources);
                }

                if (preflightError != null)
                {
                    Program.WriteLogEntry(
                        "DirectScanAgent: Scan request rejected before acquisition: " + preflightError,
                        EventLogEntryType.Warning);
                    return new BeginScanResponse
                    {
                        SessionId = requestInstance == null ? Guid.Empty : requestInstance.SessionId,
                        ErrorMessage = preflightError
                    };
                }

                List<string> filePathsForNetworkFolderDevice = new List<string>();
                BeginScanResponse resp = new BeginScanResponse();

                TWAIN_Controller.TwainDevice device = new TWAIN_Controller.TwainDevice(requestInstance.DeviceSourceName,
                                                                                       requestInstance.UseDeviceSoftware,
                                                                                       requestInstance.Resolution,
                                                                                       requestInstance.Size,
                                                                                       requestInstance.PixelType,
                                                                                       requestInstance.InputSource,
                                                                                       requestInstance.DuplexType);

                // This source name selects image files from disk instead of a scanner. It only
                // gets this far if the source list returned it, because validation runs first. If
                // the dialog is cancelled, the list stays empty and the scan still starts with no
                // files.
                if (device.SourceName == "___Folder_Device___")
                {
                    // Send blocks this call until the dialog closes. The file list is therefore
                    // complete before the scan thread below reads it, and the dialog runs on the
                    // UI thread that owns the message loop.
                    _uiSync.Send(delegate (object state)
                    {
                        _openFileDialogAction((List<string> filePaths) => { filePathsForNetworkFolderDevice = filePaths; });
                    }, null);
                }

                // Claim the pending-acquire slot BEFORE the response leaves this
                // method.  Claiming inside BeginScan, which runs on the thread below,
                // would race with a fast caller's GetNextImage, which could arrive
                // first and be answered "No scan operations are pending".
                twain.MarkAcquirePending();
                // The flag records whether this method still owns the claimed slot. The catch
                // below releases the slot only while this is true, so a failure before the thread
                // starts cannot leave every later scan refused.
                acquirePending = true;

                Program.WriteLogEntry(
                    $"DirectScanAgent: Starting scan on '{device.SourceName}' for session {requestInstance.SessionId}. " +
                    $"resolution={requestInstance.Resolution} size={requestInstance.Size} pixelType={requestInstance.PixelType} " +
                    $"inputSource={requestInstance.InputSource} duplex={requestInstance.DuplexType} deviceUI={requestInstance.UseDeviceSoftware}.",
                    EventLogEntryType.Information);

                // The scan runs on its own thread so that the HTTP reply goes back at once while
                // acquisition carries on. The thread is STA because Windows UI shown during
                // acquisition needs a single-threaded apartment. It is a background thread, so it
                // does not keep the process alive on exit.
                Thread beginScanMt = new Thread(new ThreadStart(() =>
                {
                    BeginScan(device, requestInstance.SessionId, filePathsForNetworkFolderDevice);
                }));

                beginScanMt.SetApartmentState(ApartmentState.STA);
                beginScanMt.IsBackground = true;
                beginScanMt.Start();

                // From here on the thread is responsible for releasing the slot. BeginScan does it
                // on failure, and ScanThroughCompanionAgent does it in its own paths.
                acquirePending = false; // ownership handed to the thread

                resp.SessionId = requestInstance.SessionId;

                return resp;
            }
            catch (Exception ex)
            {
                // The slot is released only if it was claimed here and not yet handed to the
                // thread. The release failing is swallowed so that the page still gets a reply.
                if (acquirePending)
                {
                    try
                    {
                        twain.EndPendingAcquire("The scanner could not be started.");
                    }
                    catch
                    {
                    }
                }

                // Logging is guarded on its own: a log write that itself throws (for
                // example on a read-only data folder) must not cost the page its reply.
                try
                {
                    Program.WriteLogEntry(ex, EventLogEntryType.Error);
                }
                catch
                {
                }

                // A request that deserialized to null was already answered above, so a null here
                // means Deserialize itself threw.
                return new BeginScanResponse
                {
                    SessionId = requestInstance == null ? Guid.Empty : requestInstance.SessionId,
                    ErrorMessage = requestInstance == null
                        ? MalformedRequestErrorMessage
                        // What went wrong, not the stack it went wrong in.
                        : "The scanner could not be started. Check that it is switched on and connected, "
                            + "then refresh the scanner list and try again."
                };
            }
        }

        #endregion

        #region ICCDirectScanAgentService Members

        public BeginScanResponse BeginScan(BeginScanRequest req)
        {
            return new BeginScanResponse();
        }
        #endregion


        #region  ICCDirectScanAgentServiceJsonp Members

        public CancelScanResponse CancelScanJsonp(string reqJson)
        {
            if (!Http.IsCallerOriginPermissible())
            {
                return new CancelScanResponse { ErrorMessage = UntrustedOriginErrorMessage };
            }

            CancelScanRequest requestInstance = null;

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                requestInstance = serializer.Deserialize<CancelScanRequest>(reqJson);
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                return new CancelScanResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            return CancelScan(requestInstance);
        }

        #endregion

        #region ICCDirectScanAgentService Members

        public CancelScanResponse CancelScan(CancelScanRequest req)
        {
            if (req == null)
            {
                return new CancelScanResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            try
            {
                // Both the companion and the local controller are cancelled on every call, because
                // the request does not say which side is scanning. Killing the companion ends its
                // WaitForExit loop, and that loop's finally then releases the pending slot.
                CancelCompanionScan();

                twain.Cancel(req.SessionId);

                CancelScanResponse resp = new CancelScanResponse();

                resp.SessionId = req.SessionId;

                return resp;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                return new CancelScanResponse
                {
                    SessionId = req.SessionId,
                    ErrorMessage = $"{Resources.Exception_CannotCancelTWAINOperations} "
                        + "Close and reopen the capture page; restart the DirectScan Agent if the scanner remains busy."
                };
            }
        }

        #endregion

        #region  ICCDirectScanAgentServiceJsonp Members

        public GetNextImageResponse GetNextImageJsonp(string reqJson)
        {
            if (!Http.IsCallerOriginPermissible())
            {
                return new GetNextImageResponse { ErrorMessage = UntrustedOriginErrorMessage };
            }

            GetNextImageRequest requestInstance = null;

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                requestInstance = serializer.Deserialize<GetNextImageRequest>(reqJson);
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);
                return new GetNextImageResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            return GetNextImage(requestInstance);
        }

        #endregion

        #region ICCDirectScanAgentService Members

        public GetNextImageResponse GetNextImage(GetNextImageRequest req)
        {
            if (req == null)
            {
                return new GetNextImageResponse { SessionId = Guid.Empty, ErrorMessage = MalformedRequestErrorMessage };
            }

            // Every reply, whether it succeeds, is cancelled or fails, carries the caller's
            // session id through this factory.
            Func<GetNextImageResponse> getResponse = () =>
                {
                    GetNextImageResponse resp = new GetNextImageResponse();
                    resp.SessionId = req.SessionId;

                    return resp;
                };

            TWAIN_Controller.Image img = null;

            try
            {
                // The initial value is always overwritten by the out argument.
                bool isLastImage = true;

                img = twain.GetNextImageFromQueue(out isLastImage);

                Trace.WriteLine(img.LocalFilePath);

                // The whole page is held in memory and then grows by a third as base64. A 3 MB
                // file becomes a 4 MB string.
                byte[] imgBytes = File.ReadAllBytes(img.LocalFilePath);

                GetNextImageResponse resp = getResponse();
                resp.ImgBase64 = Convert.ToBase64String(imgBytes);
                resp.PageNumber = img.PageNumber;
                resp.ImageFormat = img.Format.ToString();
                resp.IsLastImage = isLastImage;
                resp.Base64Header = GdPictureProcessor.GetBase64HeaderForFormat(img.Format);

                Program.WriteLogEntry(
                    $"DirectScanAgent: Delivered page {img.PageNumber} ({imgBytes.Length} bytes, {img.Format}) for session {req.SessionId}" +
                    (isLastImage ? "; last page." : "."),
                    EventLogEntryType.Information);

                return resp;
            }
            catch (TWAIN_Controller.UserCancelledException)
            {
                // The user pressed Cancel on the scanner's own dialog. That is a normal
                // outcome, not a failure.
                Program.WriteLogEntry($"DirectScanAgent: Scan cancelled by the user for session {req.SessionId}.", EventLogEntryType.Information);

                GetNextImageResponse cancelledResponse = getResponse();
                cancelledResponse.IsCancelled = true;

                return cancelledResponse;
            }
            catch (TWAIN_Controller.NoMoreImagesException)
            {
                // Not really our error - that is just how the queue signals that the
                // scan has finished.
                Program.WriteLogEntry($"DirectScanAgent: No more pages for session {req.SessionId}; scan complete.", EventLogEntryType.Information);

                GetNextImageResponse exResp = getResponse();
                exResp.ErrorMessage = Resources.Exception_ThereAreNoImagesInTheQueue;
                return exResp;
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                // The page's transient-retry list treats "pending" or a timeout as
                // transient. Anything else ends the scan - so a genuine failure has to say
                // something different, or the page waits out the full timeout first.
                GetNextImageResponse exResp = getResponse();
                exResp.ErrorMessage = "The next scanned page could not be read. Check the scanner connection and try the scan again.";
                return exResp;
            }
            finally
            {
                // The page file is deleted whether or not the reply was built, so each page is
                // handed out at most once. A page whose reply fails after GetNextImageFromQueue
                // returned is not offered again.
                if (img != null)
                {
                    try
                    {
                        File.Delete(img.LocalFilePath);
                    }
                    catch (Exception ex)
                    {
                        // A delete failure is only logged as a warning, because the reply has
                        // already been built.
                        Program.WriteLogEntry(new Exception("Unable to release image.", ex), EventLogEntryType.Warning);
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// This runs on the STA scan thread. Any exception releases the pending slot with that
        /// exception's message, so the page's next GetNextImage reports it.
        /// </summary>
        private void BeginScan(TWAIN_Controller.TwainDevice device, Guid uniqueId, List<string> filePathsForNetworkFolderDevice)
        {
            try
            {
                // A source whose driver is not available to this process is scanned by
                // the companion agent of the other bitness; its pages are handed over
                // through the queue folder - the same place the local scanner stack
                // writes them to.
                if (!twain.IsSourceLocal(device.SourceName))
                {
                    // The companion path releases the slot itself, in ScanThroughCompanionAgent.
                    ScanThroughCompanionAgent(device, uniqueId, filePathsForNetworkFolderDevice);
                    return;
                }

                // The slot was already claimed by BeginScanJsonp, on the thread that
                // answered the HTTP request - see there for why.
                twain.AcquireFromTWAINSource(device, uniqueId, filePathsForNetworkFolderDevice);
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry(ex, EventLogEntryType.Error);

                // Without this the slot stayed claimed after a failed job, and every
                // later scan was refused with "already being retrieved".
                twain.EndPendingAcquire(ex.Message);
            }
        }

        /// <summary>
        /// Hands off to the companion agent, which does the TWAIN work and writes
        /// pages into the same queue folder.
        /// </summary>
        private void ScanThroughCompanionAgent(TWAIN_Controller.TwainDevice device, Guid uniqueId, List<string> filePathsForNetworkFolderDevice)
        {
            TwainHelperMode.AcquireRequest request = new TwainHelperMode.AcquireRequest
            {
                // Asked for as seen from the companion's own side, where the other
                // architecture's environment folder is the one that exists.
                QueueFolderPath = TwainBitnessBridge.PathForOtherArchitecture(Program.LocalQueuePath),
                UniqueId = uniqueId.ToString(),
                SourceName = device.SourceName,
                UseDeviceSoftware = device.UseDeviceSoftware,
                DeviceResolution = device.DeviceResolution?.ToString(),
                DeviceSize = device.DeviceSize?.ToString(),
                DevicePixelType = device.DevicePixelType?.ToString(),
                DeviceInputSource = device.DeviceInputSource?.ToString(),
                DeviceDuplexType = device.DeviceDuplexType?.ToString(),
                FilePathsForNetworkFileDevice = filePathsForNetworkFolderDevice
            };

            // The whole request is serialized into one JSON string for BeginAcquire.
            string argument = new JavaScriptSerializer().Serialize(request);

            // Only now - past every validation the request could fail - is the queue
            // folder cleared.
            try
            {
                // Every file left in the queue folder is removed before the companion starts, so
                // pages from an earlier scan are not taken as this scan's. Each delete is guarded
                // on its own so that one locked file does not stop the rest.
                foreach (FileInfo pageFile in new DirectoryInfo(Program.LocalQueuePath).GetFiles())
                {
                    try { pageFile.Delete(); } catch { }
                }
            }
            catch (Exception ex)
            {
                // A queue folder the scan cannot write to would otherwise only surface a minute or
                // two later as a timeout with no mention of the folder.
                Program.WriteLogEntry(
                    "DirectScanAgent: Could not clear the scan queue folder: " + AgentLog.Describe(ex),
                    EventLogEntryType.Warning);
            }

            // A null process means there is no companion to run. The slot is released before
            // logging so that the page's next request is answered at once.
            Process companion = TwainBitnessBridge.BeginAcquire(argument, Program.LocalQueuePath);

            if (companion == null)
            {
                twain.EndPendingAcquire("The companion agent needed for this scanner is not installed.");

                Program.WriteLogEntry(
                    $"Cannot scan from \"{device.SourceName}\": its driver is only available for " +
                    (Environment.Is64BitProcess ? "32-bit" : "64-bit") +
                    " programs and the companion agent that handles those is not installed. " +
                    "Repairing the DirectScan Agent from Apps and Features restores it.",
                    EventLogEntryType.Error);
                return;
            }

            lock (_companionScanLock)
            {
                _companionScan = companion;
            }

            try
            {
                // Stderr is kept so that a failure can be reported with the companion's
                // own explanation, not just its exit code.
                string stdErr = null;
                companion.ErrorDataReceived += delegate (object sender, DataReceivedEventArgs args)
                {
                    // These events arrive on threads other than this one, and each appends one
                    // line of stderr.
                    if (args.Data != null) stdErr += args.Data + Environment.NewLine;
                };
                // Stdout gets an empty handler so that both redirected streams are drained. An
                // unread pipe that fills up can stall the companion.
                companion.OutputDataReceived += delegate { };

                companion.BeginErrorReadLine();
                companion.BeginOutputReadLine();

                // Page numbers start at 1 and carry on across polls through the ref argument.
                // Three pages in the first poll and two in the next give pages 1 to 5.
                int nextPageNumber = 1;
                int publishedPages = 0;

                try
                {
                    // Polling every 250 ms moves pages into the queue while the companion is still
                    // scanning, so the page can fetch them before the whole job ends.
                    while (!companion.WaitForExit(250))
                    {
                        publishedPages += twain.IngestCompanionPages(uniqueId, ref nextPageNumber);
                    }

                    // Whatever it wrote last, after the most recent poll.
                    publishedPages += twain.IngestCompanionPages(uniqueId, ref nextPageNumber);

                    // Parameterless on purpose: only this overload also waits for the
                    // redirected output to be handled, so stdErr is complete afterwards.
                    companion.WaitForExit();
                }
                finally
                {
                    // A clean exit releases the slot with no message, and any other exit code
                    // releases it with a failure message. This runs even if ingesting pages threw.
                    twain.EndPendingAcquire(companion.ExitCode == 0
                        ? null
                        : "The scanner's driver runs in a separate program and it stopped unexpectedly.");
                }

                Program.WriteLogEntry(
                    $"DirectScanAgent: Companion agent published {publishedPages} page(s) for scan {uniqueId}.",
                    EventLogEntryType.Information);

                if (companion.ExitCode != 0)
                {
                    string failure =
                        $"Scanning from \"{device.SourceName}\" through the companion agent failed (exit code {companion.ExitCode}).";

                    if (!string.IsNullOrEmpty(stdErr))
                    {
                        failure += " " + stdErr.Trim();
                    }

                    Program.WriteLogEntry(failure, EventLogEntryType.Error);
                }
                else
                {
                    Program.WriteLogEntry(
                        $"DirectScanAgent: Scan from \"{device.SourceName}\" completed through the companion agent.",
                        EventLogEntryType.Information);
                }
            }
            finally
            {
                lock (_companionScanLock)
                {
                    // The field is cleared before Dispose, so CancelCompanionScan never picks up a
                    // process object that has already been disposed.
                    _companionScan = null;
                }

                companion.Dispose();
            }
        }

        /// <summary>
        /// A companion is only running while that scanner's own driver runs, so
        /// stopping it is the reliable way to stop the driver behind it too.
        /// </summary>
        private bool CancelCompanionScan()
        {
            Process companion;

            lock (_companionScanLock)
            {
                companion = _companionScan;
            }

            if (companion == null)
            {
                return false;
            }

            try
            {
                // The process can still exit between this check and Kill. The catch below handles
                // that case.
                if (!companion.HasExited)
                {
                    companion.Kill();
                    Program.WriteLogEntry("DirectScanAgent: Cancelled the scan running in the companion agent.", EventLogEntryType.Information);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Program.WriteLogEntry("DirectScanAgent: Could not stop the companion agent: " + AgentLog.Describe(ex), EventLogEntryType.Warning);
            }

            return false;
        }

        #region IServiceBehavior Members

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Every channel dispatcher of each host in _serviceHosts gets this instance as its error
        /// handler.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ServiceHost host in _serviceHosts)
            {
                foreach (ChannelDispatcherBase dispatcherBase in host.ChannelDispatchers)
                {
                    ChannelDispatcher dispatcher = (ChannelDispatcher)dispatcherBase;
                    dispatcher.ErrorHandlers.Add(this);
                }
            }
        }

        #endregion

        #region IErrorHandler Members

        public void ProvideFault(Exception error, MessageVersion version, ref System.ServiceModel.Channels.Message fault)
        {
        }

        /// <summary>
        /// Communication errors are logged as warnings, and anything else as an error with advice
        /// to restart. Each one shows a balloon. Returning false leaves WCF's own handling of the
        /// error in place.
        /// </summary>
        public bool HandleError(Exception error)
        {
            String title;
            String text;
            ToolTipIcon icon;
            BalloonTipType tipType;

            if (error is CommunicationException)
            {
                Program.WriteLogEntry(error, EventLogEntryType.Warning);

                title = LocalizedResources.SR_CommunicationError;
                text = string.Format(LocalizedResources.SR_CommunicationErrorDetail, "DirectScan Agent");

                icon = ToolTipIcon.Warning;
                tipType = BalloonTipType.Warning;
            }
            else
            {
                Program.WriteLogEntry(error, EventLogEntryType.Error);

                title = LocalizedResources.SR_UnknownError;
                text = string.Format(LocalizedResources.SR_PleaseRestart, "DirectScan Agent");

                icon = ToolTipIcon.Error;
                tipType = BalloonTipType.Error;
            }

            ShowBalloonTip(title, text, icon, tipType);

            return false;
        }

        #endregion
        #endregion
    }
}
