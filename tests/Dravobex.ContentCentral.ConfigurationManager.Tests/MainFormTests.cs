/*
 * Drives the configuration window through Windows Forms. One test starts the program with Host.Run
 * and closes the window from a timer. The others build a MainForm, call Host.ConnectAsMain, show
 * the form and push settings pages with PushControl, all inside a ConnectionInfoFile built from
 * Host.ConnectionInfoXml. Each page is judged by the shared banner label and the Apply and Cancel
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ConfigurationManager.Forms;
using Dravobex.ContentCentral.ConfigurationManager.UserControls;
using Xunit;

namespace Dravobex.ContentCentral.ConfigurationManager.Tests
{
	/// <summary>The window the program opens without arguments and the settings pages it hosts.</summary>
	public class MainFormTests
	{
		private const string ControlPanelBanner = "Control-Panel : Configuration Manager";

		/// <summary>
		/// Searches every descendant of parent, not just its direct children; Assert.Single fails
		/// the test when no control or more than one has the name, and the cast throws if the
		/// control is of another type.
		/// </summary>
		private static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)Assert.Single(parent.Controls.Find(name, true));
		}

		[Fact]
		public void Without_arguments_the_program_opens_the_main_window()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			using (Timer timer = new Timer { Interval = 300 })
			{
				string banner = null;
				// Run blocks in the message loop, so this timer reads the banner and closes the
				// window on the UI thread to let Run return; ToList copies OpenForms first because
				// closing a form removes it from that collection during the loop.
				timer.Tick += (sender, e) =>
				{
					foreach (MainForm form in Application.OpenForms.OfType<MainForm>().ToList())
					{
						banner = Find<Label>(form, "uxBanner").Text;
						form.Close();
					}
				};
				timer.Start();

				// banner is read only after Run has returned, and it stays null if no MainForm was
				// open at any tick.
				Assert.Equal(0, Host.Run());
				Assert.Equal(ControlPanelBanner, banner);
			}
		}

		[Fact]
		public void The_SQL_page_shows_ConnectionInfo_and_Cancel_returns_to_the_control_panel()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			using (MainForm form = new MainForm())
			{
				Host.ConnectAsMain();
				form.Show();
				Label banner = Find<Label>(form, "uxBanner");
				Button apply = Find<Button>(form, "uxApply");
				Button cancel = Find<Button>(form, "uxCancel");
				Assert.Equal(ControlPanelBanner, banner.Text);
				// With no page pushed, the control panel shows neither Apply nor Cancel.
				Assert.False(apply.Visible);
				Assert.False(cancel.Visible);

				form.PushControl(new SqlSettings());
				Assert.Equal(ControlPanelBanner + " : SQL Server Settings", banner.Text);
				Assert.Equal("127.0.0.1", Find<ComboBox>(form, "uxServerCombo").Text);
				Assert.Equal("CCTests", Find<ComboBox>(form, "uxDatabaseCombo").Text);
				Assert.Equal(1m, Find<NumericUpDown>(form, "uxPortNumber").Value);
				Assert.True(Find<RadioButton>(form, "uxAdminSqlAuthRadio").Checked);
				Assert.Equal("sa", Find<TextBox>(form, "uxAdminUserName").Text);
				Assert.True(apply.Visible);
				Assert.Equal("Cancel", cancel.Text);

				// Cancel pops the SQL page, so the banner loses its suffix and the page's controls
				// leave the form; Controls.Find is used directly here because Find would fail on
				// zero matches.
				cancel.PerformClick();
				Assert.Equal(ControlPanelBanner, banner.Text);
				Assert.False(cancel.Visible);
				Assert.Empty(form.Controls.Find("uxServerCombo", true));
			}
		}

		[Theory]
		[InlineData("Folders")]
		[InlineData("ActiveDirectory")]
		[InlineData("License")]
		[InlineData("UserLicenseKey")]
		[InlineData("ExternalApplications")]
		[InlineData("ExportData")]
		[InlineData("HealthMonitor")]
		[InlineData("DeleteUsers")]
		public void Pages_kept_in_the_database_stay_closed_with_the_SQL_Server_warning(string page)
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			using (MainForm form = new MainForm())
			{
				Host.ConnectAsMain();
				form.Show();
				UserControl control;
				switch (page)
				{
				case "Folders": control = new SystemFolders(); break;
				case "ActiveDirectory": control = new UserControls.ActiveDirectory(); break;
				case "License": control = new LicenseSettings(form); break;
				case "UserLicenseKey": control = new UserLicenseKey(form); break;
				case "ExternalApplications": control = new ExternalApplications(); break;
				case "ExportData": control = new ExportData(); break;
				case "HealthMonitor": control = new HealthMonitorSettings(); break;
				default: control = new DeleteUsers(1, new List<User>()); break;
				}

				// The push runs while Host answers any message box it shows, and the captions come
				// back in order; exactly one Warning is expected, and then the page is disposed
				// and the banner is back to the control panel.
				List<string> captions = Host.AnsweringMessageBoxes(() => form.PushControl(control));

				Assert.Equal(new[] { "Warning" }, captions);
				Assert.True(control.IsDisposed);
				Assert.Equal(ControlPanelBanner, Find<Label>(form, "uxBanner").Text);
			}
		}

		[Fact]
		public void AI_connector_setup_reports_that_it_could_not_complete()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			using (MainForm form = new MainForm())
			{
				Host.ConnectAsMain();
				form.Show();
				ClaudeConnectSettings page = new ClaudeConnectSettings();
				form.PushControl(page);
				// Unlike the SQL page, this page replaces the whole banner, and Cancel reads Back.
				Assert.Equal("AI Connections", Find<Label>(form, "uxBanner").Text);
				Assert.Equal("Back", Find<Button>(form, "uxCancel").Text);

				Button configure = null;
				Label status = null;
				// The button and the status label are taken by type from the page's first child;
				// when there are several of one type, the last one wins.
				foreach (Control c in page.Controls[0].Controls)
				{
					if (c is Button) configure = (Button)c;
					if (c is Label) status = (Label)c;
				}
				configure.PerformClick();

				Stopwatch wait = Stopwatch.StartNew();
				// The button stays disabled while setup runs, and DoEvents lets the results reach
				// the controls; the 30 second cap stops a hang, and the status is checked whether
				// or not the button came back.
				while (!configure.Enabled && wait.Elapsed < TimeSpan.FromSeconds(30))
					Application.DoEvents();
				// The database check fails first, so the connector host is never started.
				Assert.Equal("Setup could not complete. Check the installed service, database upgrade and IIS settings.", status.Text);
			}
		}

		[Fact]
		public void The_upgrade_dialog_does_not_update_while_the_services_cannot_be_stopped()
		{
			using (new ConnectionInfoFile(Host.ConnectionInfoXml))
			{
				Host.ConnectAsMain();
				using (DatabaseUpgradeProgressForm form = new DatabaseUpgradeProgressForm(new DB(), 300, 301))
				{
					form.Show();
					Button close = Find<Button>(form, "uxClose");
					Stopwatch wait = Stopwatch.StartNew();
					// This is the same wait as on the AI page, but here the Close button must
					// actually have come back enabled.
					while (!close.Enabled && wait.Elapsed < TimeSpan.FromSeconds(30))
						Application.DoEvents();

					Assert.True(close.Enabled);
					// Mono cannot list the Windows services, so the services guard stops the update before it starts.
					Assert.StartsWith("The database update stopped. Content Central services remain protected.", form.ErrorMessage);
				}
			}
		}
	}
}
