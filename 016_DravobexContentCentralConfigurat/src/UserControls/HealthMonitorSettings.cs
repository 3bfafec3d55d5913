/*
 * Lets the user mark which of a fixed set of service names are ignored. It loads the current
 * ignored names into a checklist when shown and saves the checked items when Apply is clicked.
 * ApplyClicked reads only what ShowControl put in the list, so if the list was never filled it
 * saves an empty list. Each method builds its own settings object rather than keeping one between
 * calls.
 */
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
	public partial class HealthMonitorSettings : UserControl, IContentUserControl
	{
		/// <summary>
		/// These are the only names ever offered. Their count also decides which success message is
		/// shown.
		/// </summary>
		private readonly List<string> _allServices = new List<string>
		{
			"AdmCCWorkflowSvc",
			"AdmCCCaptureSvc",
			"AdmCCCatalogSvc",
			"AdmCCIntegrationSvc"
		};

		public HealthMonitorSettings()
		{
			InitializeComponent();
		}

		public string BannerText => LocalizedResources.SR_HealthMonitorSettings_BannerText;

		public bool ShowApply => true;

		public bool ReloadDataOnShow => false;

		public bool ShowControl()
		{
			// If the schema test fails, the list is left unfilled and false is returned.
			if ( !Program.TestSqlSchema() )
			{
				return false;
			}

			var settings = new BusinessObjects.XmlKeyedSection.HealthMonitorSettings();
			List<string> ignoredServices = settings.IgnoredServices;

			// Clearing first keeps repeated showings from duplicating items. Stored names not in
			// _allServices get no item.
			uxServicesCheckedListBox.Items.Clear();

			foreach ( string serviceName in _allServices )
			{
				int itemIndex = uxServicesCheckedListBox.Items.Add( serviceName );
				// Case is ignored, so a stored name that differs only in letter case still checks
				// its item.
				bool isIgnored = ignoredServices.Contains( serviceName, StringComparer.OrdinalIgnoreCase );

				if ( isIgnored )
				{
					uxServicesCheckedListBox.SetItemChecked( itemIndex, true );
				}
			}

			return true;
		}

		public bool ApplyClicked()
		{
			var ignoredServices = new List<string>();

			for ( int i = 0; i < uxServicesCheckedListBox.Items.Count; i++ )
			{
				if ( uxServicesCheckedListBox.GetItemChecked( i ) )
				{
					string serviceName = uxServicesCheckedListBox.Items[i].ToString();
					ignoredServices.Add( serviceName );
				}
			}

			try
			{
				var settings = new BusinessObjects.XmlKeyedSection.HealthMonitorSettings();
				settings.SetIgnoredServices( ignoredServices );
				settings.SaveSettings();

				string message;
				// With four services, none checked gives the all-monitored message and four
				// checked gives the all-ignored one. Two checked gives the saved message formatted
				// with 2.
				if ( ignoredServices.Count == 0 )
				{
					message = LocalizedResources.SR_HealthMonitorSettings_AllServicesMonitored;
				}
				else if ( ignoredServices.Count == _allServices.Count )
				{
					message = LocalizedResources.SR_HealthMonitorSettings_AllServicesIgnored;
				}
				else
				{
					message = string.Format( LocalizedResources.SR_HealthMonitorSettings_SettingsSaved,
						ignoredServices.Count );
				}

				MessageBox.Show( this, message, LocalizedResources.SR_Success,
					MessageBoxButtons.OK, MessageBoxIcon.Information );

				return true;
			}
			catch ( Exception ex )
			{
				// Any failure while saving is shown to the user, and false is returned instead of
				// throwing.
				MessageBox.Show( this,
					string.Format( LocalizedResources.SR_HealthMonitorSettings_SaveError, ex.Message ),
					LocalizedResources.SR_Error, MessageBoxButtons.OK, MessageBoxIcon.Error );

				return false;
			}
		}

		public void CancelClicked()
		{
		}
	}
}
