/*
 * A settings page where the user picks a SQL Server, port, database, database version and two
 * logins (an admin login and an application user login), then tests and saves them. ShowControl
 * fills the controls from a ConnectionInfo, and ApplyClicked validates the controls and writes
 * them back through ConnectionInfo.Save. The test paths build SMO SqlConnectionInfo objects from
 * the current, unsaved control values through GetBaseLoginInfo, GetAdminLoginInfo and
 * GetUserLoginInfo. Before running DB checks, they push the admin login into Program's
 * EntitySpaces connection. SqlTestDb and SqlTestUser check in a fixed order: the database name is
 * not blank, the admin login connects, the database exists, DB recognises it, and the schema
 * version matches. Along the way they can offer to create the database, upgrade its schema or
 * create the user through DbGenerator.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.Configuration;
using System.Security.Principal;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.ConfigurationManager.UserControls;
using Dravobex.ContentCentral.ConfigurationManager.ResourceFiles;
using Dravobex.ContentCentral.ConfigurationManager.UserControls.Interfaces;
using Dravobex.ContentCentral.ConfigurationManager.Forms;

namespace Dravobex.ContentCentral.ConfigurationManager.UserControls
{
	/// <summary>
	/// As an IContentUserControl it exposes BannerText, ShowApply and ReloadDataOnShow, and
	/// ShowControl, ApplyClicked and CancelClicked load, save and revert its settings.
	/// </summary>
	public class SqlSettings : UserControl, IContentUserControl
	{
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// This radio shares panel1 with uxAdminSqlAuthRadio, so the two are mutually exclusive,
        /// and only this one has a CheckedChanged handler.
        /// </summary>
        private System.Windows.Forms.RadioButton uxAdminWinAuthRadio;
        private System.Windows.Forms.RadioButton uxAdminSqlAuthRadio;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox uxAdminUserName;
        private System.Windows.Forms.TextBox uxAdminPassword;
        /// <summary>
        /// A value of 0 means no port is added to the server name in GetBaseLoginInfo;
        /// InitializeComponent caps the value at 65535.
        /// </summary>
        private System.Windows.Forms.NumericUpDown uxPortNumber;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// The combo is editable, so a server that does not appear in the enumerated list can still
        /// be typed in.
        /// </summary>
        private System.Windows.Forms.ComboBox uxServerCombo;
        private System.Windows.Forms.ComboBox uxDatabaseCombo;
        private System.Windows.Forms.TextBox uxUserPassword;
        private System.Windows.Forms.TextBox uxUserUserName;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Like the admin pair, this radio shares panel2 with uxUserWinAuthRadio, and only the
        /// Windows radio is wired to a handler.
        /// </summary>
        private System.Windows.Forms.RadioButton uxUserSqlAuthRadio;
        private System.Windows.Forms.RadioButton uxUserWinAuthRadio;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Button uxTestAdminLogin;
        private System.Windows.Forms.Button uxTestDatabase;
        private System.Windows.Forms.Button uxTestUserLogin;
        /// <summary>
        /// This panel holds the three test buttons, while uxFormControlsPanel holds the scrollable
        /// input controls.
        /// </summary>
        private System.Windows.Forms.Panel uxButtonPanel;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Panel uxFormControlsPanel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label14;
        /// <summary>
        /// The combo uses the DropDownList style, so only the items added in ShowControl can be
        /// selected, and nothing is selected until a stored value matches one of them.
        /// </summary>
        private ComboBox uxVersionCombo;

        /// <summary>
        /// The controls stay empty until ShowControl copies the stored settings into them.
        /// </summary>
        public SqlSettings()
		{
			InitializeComponent();
		}

        #region Event Handlers

        /// <summary>
        /// The server list is rebuilt on every drop-down, so each opening runs a fresh network
        /// enumeration.
        /// </summary>
        private void uxServerCombo_DropDown(object sender, EventArgs e)
        {
            RefreshSqlServers();
        }

        /// <summary>
        /// Each drop-down queries the server again with the admin login currently in the controls.
        /// </summary>
        private void uxDatabaseCombo_DropDown(object sender, EventArgs e)
        {
            RefreshDatabases();
        }

        /// <summary>
        /// CheckedChanged fires both when this radio becomes checked and when it becomes unchecked,
        /// so this one handler also covers switching to SQL authentication, where the name and
        /// password boxes become enabled.
        /// </summary>
        private void uxAdminWinAuthRadio_CheckedChanged(object sender, EventArgs e)
        {
            bool tempFlag = uxAdminWinAuthRadio.Checked;
            uxAdminUserName.Enabled = !tempFlag;
            uxAdminPassword.Enabled = !tempFlag;
        }

        /// <summary>
        /// The user pair follows the same pattern as the admin pair: when Windows authentication is
        /// checked, the user name and password boxes are disabled.
        /// </summary>
        private void uxUserWinAuthRadio_CheckedChanged(object sender, EventArgs e)
        {
            bool tempFlag = uxUserWinAuthRadio.Checked;
            uxUserUserName.Enabled = !tempFlag;
            uxUserPassword.Enabled = !tempFlag;
        }

        /// <summary>
        /// Invalidate(false) repaints only this control's own surface after scrolling; child
        /// controls are not invalidated.
        /// </summary>
        private void SqlSettings_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate(false);
        }

        private void uxFormControlsPanel_Scroll(object sender, ScrollEventArgs e)
        {
            uxFormControlsPanel.Invalidate(false);
        }

        /// <summary>
        /// This test covers only the server login, because false keeps the database name out of the
        /// connection, so a wrong database name does not fail it.
        /// </summary>
        private void uxTestAdminLogin_Click(object sender, EventArgs e)
        {
            // Update the EntitySpaces connection string with the current SQL Server settings
            // so EntitySpaces returns our "SR_NotThisDatabase" message rather than a generic
            // SqlClient error when testing SQL authentication incorrectly.
            Program.UpdateEntitySpacesConnection(GetAdminLoginInfo(true));

            Cursor.Current = Cursors.WaitCursor;

            string errorMessage;
            if (SqlTestAdmin(false, out errorMessage))
            {    
                MessageBox.Show(this, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_TestSucceeded, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                errorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_uxTestAdminLoginClick_TestFailed
                               + Environment.NewLine + Environment.NewLine
                               + errorMessage;
                MessageBox.Show(this, errorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // The wait cursor is reset only after the user closes the result box.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// This test can do more than report: SqlTestDb may ask to create the database or upgrade
        /// its schema, and it shows its own dialogs for those steps.
        /// </summary>
        private void uxTestDatabase_Click(object sender, EventArgs e)
        {
            // Update the EntitySpaces connection string with the current SQL Server settings
            // so EntitySpaces returns our "SR_NotThisDatabase" message rather than a generic
            // SqlClient error when testing SQL authentication incorrectly.
            Program.UpdateEntitySpacesConnection( GetAdminLoginInfo( true ) );
            
            Cursor.Current = Cursors.WaitCursor;

            string errorMessage;
            if (SqlTestDb(out errorMessage))
            {    
                MessageBox.Show(this, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_TestSucceeded, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                errorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_uxTestDatabaseClick_TestFailed + Environment.NewLine + Environment.NewLine + errorMessage;
                MessageBox.Show(this, errorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Only SQL-authenticated user logins are tested here.
        /// </summary>
        private void uxTestUserLogin_Click(object sender, EventArgs e)
        {
            // Update the EntitySpaces connection string with the current SQL Server settings
            // so EntitySpaces returns our "SR_NotThisDatabase" message rather than a generic
            // SqlClient error when testing SQL authentication incorrectly.
            Program.UpdateEntitySpacesConnection(GetAdminLoginInfo(true));

            // With Windows authentication the result depends on the account the application runs
            // under, so only an explanatory message is shown, and the wait cursor is never set on
            // this path.
            if ( GetUserLoginInfo(true).UseIntegratedSecurity )
            {
                string errorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_uxTestUserLoginClick_TestDependsOnAccount
                                      + Environment.NewLine + Environment.NewLine
                                      + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_uxTestUserLoginClick_SeeDocumentation;

                MessageBox.Show(this, errorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Test, MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }


            // The wait cursor is set only after the integrated-security check, because that path
            // returns without doing any slow work.
            Cursor.Current = Cursors.WaitCursor;

            string errorMessage2;
            if (SqlTestUser(out errorMessage2))
            {    
                MessageBox.Show(this, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_TestSucceeded, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Success, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                errorMessage2 = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_uxTestUserLoginClick_TestFailed 
                                + Environment.NewLine + Environment.NewLine
                                + errorMessage2;

                MessageBox.Show(this, errorMessage2, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            Cursor.Current = Cursors.Default;
        }

        #endregion Event Handlers

        #region Event Handler Support Methods

        /// <summary>
        /// Rebuilds the server list from SMO's network enumeration and keeps the user's previous
        /// choice where it can.
        /// </summary>
        private void RefreshSqlServers()
        {
            // The current text is saved before the list is cleared, so it can be reselected or
            // restored afterwards.
            string currText = this.uxServerCombo.Text;

            try
            {
                Cursor = Cursors.WaitCursor;

                this.uxServerCombo.Items.Clear();
                // Clearing the text here lets the empty-text check further down tell whether any
                // list item matched the saved text.
                this.uxServerCombo.Text = "";

                // Passing false asks SMO for servers across the network, not just local instances,
                // which can take a while; any failure is reported by the catch block below.
                DataRowCollection rows = SmoApplication.EnumAvailableSqlServers(false).Rows;
                
                foreach(DataRow r in rows)
                {
                    // The as-casts turn DBNull columns into null. For example, Server "db01" with
                    // Instance "SQLEXPRESS" becomes "db01\SQLEXPRESS", and an empty or null
                    // instance leaves just "db01".
                    string str = r["Server"] as String;
                    string instance = r["Instance"] as String;

                    if (instance != null && instance.Length > 0)
                    {                    
                        str = str + "\\" + instance;
                    }

                    this.uxServerCombo.Items.Add(str);
                }

                foreach (string str in this.uxServerCombo.Items)
                {
                    // The match ignores case, so typed "DB01" selects the list entry "db01" and
                    // the text takes the list's casing; if several entries match, the last one
                    // wins.
                    if (String.Compare(str, currText, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        this.uxServerCombo.SelectedItem = str;
                    }
                }

                // If none are selected, select the first one or the last selected.
				if (uxServerCombo.Text.Length == 0)
				{
					// When nothing matched, the typed name is kept so that a server missing from
					// the enumeration still works; if nothing was typed, the first list entry is
					// chosen.
					if (currText.Length > 0)
					{
						uxServerCombo.Text = currText;
					}
					else if (uxServerCombo.Items.Count > 0)
					{
                        uxServerCombo.SelectedIndex = 0;
					}
				}
		    }
		    catch (Exception x)
		    {
                MessageBox.Show(this, x.Message, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		    }
		    finally
		    {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Rebuilds the database list from the selected server through SMO, using the admin login
        /// and the same reselect-or-restore rules as RefreshSqlServers.
        /// </summary>
        private void RefreshDatabases()
        {
            // Save the database list's current state.
            string currText = this.uxDatabaseCombo.Text.Trim();
            // The server name is read before the database list is cleared; a blank name stops the
            // refresh.
            string currServerName = this.uxServerCombo.Text.Trim();
            string errMsg = "";

            try
            {
                Cursor = Cursors.WaitCursor;

                // Fetch the new list of databases.	
                this.uxDatabaseCombo.Items.Clear();
                this.uxDatabaseCombo.Text = "";

                // If SQL Server name is blank, warn the user
                if( currServerName.Length < 1 )
                {
                    errMsg = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_RefreshDatabases_SelectServer;
                    MessageBox.Show( this, errMsg, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning );

                    // Returning inside the try still runs the finally block, so the cursor is
                    // restored.
                    return;
                }

                // The database name is left out of this connection, so listing databases does not
                // depend on the name currently in the combo.
                ServerConnection sc = new ServerConnection( GetAdminLoginInfo(false) );
                Server sv = new Server( sc );

                foreach(Database db in sv.Databases)
                {
                    this.uxDatabaseCombo.Items.Add(db.Name);
                }

                // Same matching as for servers: a case-insensitive match on the saved text, with
                // the last match winning.
                foreach (string str in this.uxDatabaseCombo.Items)
                {
                    if (String.Compare(str, currText, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        this.uxDatabaseCombo.SelectedItem = str;
                    }
                }

				// If none are selected, select the first one or the last selected.
				if (uxDatabaseCombo.Text.Length == 0)
				{
					// A database name that the server did not list is kept as typed, for example
					// one that the create-database path in SqlTestDb will make later.
					if (currText.Length > 0)
					{
						uxDatabaseCombo.Text = currText;
					}
					else if (uxDatabaseCombo.Items.Count > 0)
					{
                        uxDatabaseCombo.SelectedIndex = 0;
					}
				}
			}
			catch (Exception x)
			{
                // The message box shows the localized failure text, a blank line, and then the SMO
                // or SqlClient error text.
                errMsg  = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_RefreshDatabases_RetrieveListFailed
				        + Environment.NewLine + Environment.NewLine
						+ x.Message;

                MessageBox.Show( this, 
                                 errMsg, 
                                 Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, 
                                 MessageBoxButtons.OK, 
                                 MessageBoxIcon.Warning );
            }
            finally
            {
                Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Runs DB.TestSQLConnection with the admin login and turns any exception into a false
        /// result plus its message; the click handler, SqlTestDb and SqlTestUser all use it.
        /// </summary>
        private bool SqlTestAdmin(bool includeDatabaseInTest, out string errorMessage)
		{
			errorMessage = "";

			try
            {
                SqlConnectionInfo con = GetAdminLoginInfo(includeDatabaseInTest);

                DB db = new DB();
                // The flag goes into both the connection info and the test, so with true the named
                // database must also be reachable.
                db.TestSQLConnection(con.ConnectionString, includeDatabaseInTest);

				return true;
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
				return false;
			}
		}

		/// <summary>
		/// Returns true when the named database exists and is recognised, after creating or
		/// upgrading it if the user agrees; it returns false with errorMessage set, or with it
		/// empty when a dialog has already been shown.
		/// </summary>
		private bool SqlTestDb(out string errorMessage)
		{
			errorMessage = "";
			string fullErrorMessage = "";

			try
            {
				// make sure database is specified
				string dbName = uxDatabaseCombo.Text.Trim();
				if (dbName.Length < 1)
				{
					// Every ApplicationException thrown in this try lands in the outer catch,
					// which copies its message into errorMessage.
					throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_DBNameBlank);
				}

				// check Admin permissions
				if (! SqlTestAdmin( false, out errorMessage))
				{
					// The message reads SqlConnectFailed, a blank line, and then the admin test's
					// own error.
					fullErrorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_SqlConnectFailed
									 + Environment.NewLine + Environment.NewLine
									 + errorMessage;
					throw new ApplicationException(fullErrorMessage);
				}

				// See if the specified database exists
				SqlConnectionInfo adminLogin = GetAdminLoginInfo( false );
				// The existence check connects without a database name, so a database that does
				// not exist yet does not make the connection fail.
				ServerConnection sc = new ServerConnection( adminLogin );
				Server sv = new Server( sc );
				bool dbExists = sv.Databases.Contains( dbName );

				// Check if specified database is ours
				SqlConnectionInfo con = GetAdminLoginInfo( true );
                // DB is created without connection details; the callers in this file call
                // Program.UpdateEntitySpacesConnection with the admin login and database before
                // they reach this point.
                DB db = new DB();

				if (! dbExists)
				{
					fullErrorMessage = String.Format(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_DBDoesNotExist 
						                             + Environment.NewLine + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_CreateNewDB, dbName);

					if (MessageBox.Show( this,
										 fullErrorMessage,
                                         Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning,
										 MessageBoxButtons.YesNo,
										 MessageBoxIcon.Warning ) == DialogResult.Yes)
					{
						string err;
						// DbGenerator receives the unsaved values from the controls, not the
						// stored settings, so the database is created with what is currently on
						// screen.
						DbGenerator gen = new DbGenerator( GetConnectionInfoFromControls() );	// create all database-specific objects
						bool ret = gen.GenerateDb( out err );
						
						// Because of short-circuiting, CompleteFreshProvisioningWithoutDemoData
						// runs only when GenerateDb returned true, and err holds the message from
						// whichever call ran last.
						if (!ret || !gen.CompleteFreshProvisioningWithoutDemoData(out err))
						{
							fullErrorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_GenerateDb_DBNotCreated
								             + Environment.NewLine + err;
							throw new ApplicationException(fullErrorMessage);
						}

						// A newly created database returns here, so it skips the IsOurDatabase and
						// schema-version checks.
						return true;
					}
					else
					{
						throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_GenerateDb_DBNotCreated);
					}
				}
				else if (db.IsOurDatabase())
				{
					// Need to check the version
                    try
                    {
                        db.TestSQLSchemaVersion(con.ConnectionString);
                    }
                    catch (DB.SqlSchemaVersionException exc)
                    {
                        fullErrorMessage = exc.Message;

                        // An upgrade is offered only when the application's schema version is
                        // higher than the database's; for example, app 305 with database 304 gets
                        // the update prompt, while app 303 with database 304 falls to the
                        // contact-support branch.
                        if (exc.AppVersion > exc.SqlVersion)
                        {
                            // For the database-at-303, app-at-304-or-later case, an extended
                            // checklist is added before the update question.
                            if (exc.SqlVersion == 303 && exc.AppVersion >= 304)
                            {
                                fullErrorMessage += Environment.NewLine + Environment.NewLine;
                                fullErrorMessage += "IMPORTANT:";
                                fullErrorMessage += Environment.NewLine;
                                fullErrorMessage += "1. Stop ALL Dravobex Content Central Windows services";
                                fullErrorMessage += Environment.NewLine;
                                // String.Replace is case-sensitive, so the emphasis applies only
                                // if the localized text contains exactly "backed up"; otherwise
                                // the text is unchanged.
                                fullErrorMessage += "2. " + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_BackupDB.Replace("backed up", "BACKED UP");
                                fullErrorMessage += Environment.NewLine;
                                fullErrorMessage += "3. Ensure all users are logged out";
                                fullErrorMessage += Environment.NewLine + Environment.NewLine;
                                fullErrorMessage += "If the upgrade fails, you must restore from backup.";
                                fullErrorMessage += Environment.NewLine;
                                fullErrorMessage += "There is no automatic rollback.";
                            }
                            else
                            {
                                fullErrorMessage += Environment.NewLine + Environment.NewLine;
                                fullErrorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_BackupDB;
                            }
                            fullErrorMessage += Environment.NewLine + Environment.NewLine;
                            fullErrorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_UpdateDBNow;
                            // Button2 makes No the default, so pressing Enter declines the update.
                            if (MessageBox.Show(this, fullErrorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_UpdateDB, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                //  Run the DB update and display its progress
                                using (var updaterForm = new DatabaseUpgradeProgressForm(db, exc.SqlVersion, exc.AppVersion))
                                {
                                    // This throw is not caught by the catch (Exception ex) below,
                                    // because it is a sibling clause; it reaches the outer catch,
                                    // which returns false with this message.
                                    if (updaterForm.ShowDialog(this) != DialogResult.OK)
                                        throw new ApplicationException(!string.IsNullOrEmpty(updaterForm.ErrorMessage)
                                            ? updaterForm.ErrorMessage
                                            : "The database update did not complete.");
                                }
                            }
                            else
                            {
                                // Declining returns false with an empty errorMessage, since the
                                // user has already seen the details.
                                return false;
                            }
                        }
                        else
                        {
                            fullErrorMessage += Environment.NewLine + Environment.NewLine + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_ContactSupport;

                            // This path shows its own box and returns with errorMessage still
                            // empty.
                            MessageBox.Show(fullErrorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning);

                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other failure from the version check is shown along with the
                        // contact-support text, and this path also returns with an empty
                        // errorMessage.
                        fullErrorMessage = (ex.Message + Environment.NewLine + Environment.NewLine + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_ContactSupport);

                        MessageBox.Show(fullErrorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning);

                        return false;
                    }

					// Reached when the version already matches or when the upgrade dialog closed
					// with OK.
					return true;
				}

				// Specified database is not ours!  Get a new name
				fullErrorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_NotCCDB
								 + Environment.NewLine + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_EnterNewDBName;
				// The database exists but DB does not recognise it, so the user is asked for
				// another name.
				throw new ApplicationException(fullErrorMessage);
			}
			catch (Exception e)
			{
				// An inner exception's message is added after a blank line, so wrapped SqlClient
				// or SMO details are not lost.
				errorMessage = e.Message;
				if (e.InnerException != null)
				{
					errorMessage += Environment.NewLine + Environment.NewLine + e.InnerException.Message;
				}
				return false;
			}
		}

        /// <summary>
        /// Checks, in order: the database name, the admin login with the database included, that
        /// the database exists, that DB recognises it, the schema version, and finally the user
        /// login, offering to create the user.
        /// </summary>
        private bool SqlTestUser(out string errorMessage)
		{
            errorMessage = "";
            string fullErrorMessage = "";

			try
            {
				// make sure database is specified
				string dbName = uxDatabaseCombo.Text.Trim();
				if (dbName.Length < 1)
				{
					throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_DBNameBlank);
				}

				// check Admin permissions first
				if (! SqlTestAdmin(true, out errorMessage))	// true => also determine if specified database exists
				{
					fullErrorMessage = Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_SqlConnectFailed
									 + Environment.NewLine + Environment.NewLine
									 + errorMessage;
					throw new ApplicationException( fullErrorMessage );
				}

				// See if we can connect to the specified database and whether
				// or not it is a Content Central database
				SqlConnectionInfo adminLogin = GetAdminLoginInfo(false);
				ServerConnection sc = new ServerConnection( adminLogin );
				Server sv = new Server(sc);

                // Check to see if database exists
				if (! sv.Databases.Contains(dbName) )
				{
					// Existence is checked again through SMO, after the admin test with the
					// database included.
					throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestUser_DBNotExist);
				}

				// get user login, determine if it exists
				SqlConnectionInfo userLogin = GetUserLoginInfo( true);
				// The indexer lookup is also checked for null, together with DB's recognition
				// check, just below.
				Database databaseToLookFor = sv.Databases[dbName];

                DB db = new DB();

                if (( databaseToLookFor == null )           ||
                    (!db.IsOurDatabase() ))
                {
                    throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestDb_NotCCDB);
                }

                // Check the database version
                db.TestSQLSchemaVersion(GetAdminLoginInfo(true).ConnectionString);

				// Windows-authenticated users have no name to check, so the test ends here.
				if (userLogin.UseIntegratedSecurity)
				{
					// No further tests needed
					return true;
				}

				if (userLogin.UserName.Length < 1)
				{
					throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_DbGenerator_GenerateUser_UserNameBlank);
				}

				// The lookup is in the database's users collection, by the trimmed name from the
				// user text box.
				if (! databaseToLookFor.Users.Contains(userLogin.UserName))
				{
					fullErrorMessage = String.Format(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestUser_UserNotExist, userLogin.UserName);
					fullErrorMessage += Environment.NewLine + Environment.NewLine + Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestUser_CreateUser;

					if (MessageBox.Show( this,
						fullErrorMessage,
                        Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Warning ) != DialogResult.Yes )
					{
						throw new ApplicationException(Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_SqlTestUser_UserNotCreated);
					}
				}

				// create necessary roles, user, and schema if necessary
				string err;
				// GenerateUser also runs when the user already exists, because it creates the
				// roles, user and schema only if they are needed.
				DbGenerator gen = new DbGenerator( GetConnectionInfoFromControls() );
				bool ret = gen.GenerateUser( out err );
				if (! ret)
				{
					// Here the generator's own message becomes the whole errorMessage; unlike
					// SqlTestDb, no inner exception text is appended.
					throw new ApplicationException(err);
				}

				return true;
			}
			catch (Exception e)
			{
				errorMessage = e.Message;
                return false;
			}
		}

        /// <summary>
        /// Builds the ConnectionInfo that DbGenerator uses, from the current, unsaved control
        /// values.
        /// </summary>
        private ConnectionInfo GetConnectionInfoFromControls()
        {
            ConnectionInfo conInfo = new ConnectionInfo(false);

            conInfo.SqlServerName = uxServerCombo.Text.Trim();
            conInfo.SqlDbName = uxDatabaseCombo.Text.Trim();
            // The cast cannot overflow, because the designer limits the control to the range 0 to
            // 65535.
            conInfo.SqlPort = (int)uxPortNumber.Value;

            // With no selection, "2012" is used, which matches the last item that ShowControl
            // adds.
            if (uxVersionCombo.SelectedItem == null)
                conInfo.EsDatabaseVersion = "2012";
            else
                conInfo.EsDatabaseVersion = uxVersionCombo.SelectedItem.ToString();

            conInfo.SqlAdminName = uxAdminUserName.Text.Trim();
            conInfo.SqlAdminPass = uxAdminPassword.Text;
            // The auth type is stored as the enum name. ShowControl compares against
            // SQLAuthenticationType.SQL.ToString() and treats any other value as Windows.
            conInfo.SqlAdminAuthType = uxAdminSqlAuthRadio.Checked ? SQLAuthenticationType.SQL.ToString() : SQLAuthenticationType.Windows.ToString();

            conInfo.SqlUserName = uxUserUserName.Text.Trim();
            conInfo.SqlUserPass = uxUserPassword.Text;
            conInfo.SqlUserAuthType = uxUserSqlAuthRadio.Checked ? SQLAuthenticationType.SQL.ToString() : SQLAuthenticationType.Windows.ToString(); 

            return conInfo;
        }

		/// <summary>
		/// Starts from integrated security and switches to SQL authentication with the trimmed name
		/// and password only when the SQL radio is checked.
		/// </summary>
		private SqlConnectionInfo GetAdminLoginInfo(bool includeDatabaseName)
		{
            SqlConnectionInfo conn = GetBaseLoginInfo(includeDatabaseName);

			conn.UseIntegratedSecurity = true;
			if (uxAdminSqlAuthRadio.Checked)
			{
				conn.UseIntegratedSecurity = false;
				conn.UserName = uxAdminUserName.Text.Trim();
				conn.Password = uxAdminPassword.Text.Trim();
			}

            return conn;
		}

        private SqlConnectionInfo GetUserLoginInfo( bool includeDatabaseName )
        {
            // Same rules as GetAdminLoginInfo, but it reads the user login controls.
            SqlConnectionInfo conn = GetBaseLoginInfo(includeDatabaseName);

            conn.UseIntegratedSecurity = true;
            if ( uxUserSqlAuthRadio.Checked )
            {
                conn.UseIntegratedSecurity = false;
                conn.UserName = uxUserUserName.Text.Trim();
                conn.Password = uxUserPassword.Text.Trim();
            }

            return conn;
        }

		/// <summary>
		/// Shared by both login builders: it supplies the server (with an optional port) and, on
		/// request, the database, and defaults to integrated security so that callers only need to
		/// override it.
		/// </summary>
		private SqlConnectionInfo GetBaseLoginInfo(bool includeDatabaseName)
		{
			SqlConnectionInfo conn = new SqlConnectionInfo();

			conn.ServerName = uxServerCombo.Text.Trim();
			// A nonzero port is appended with a comma, as SqlClient expects; for example,
			// "db01\SQLEXPRESS" with port 1433 becomes "db01\SQLEXPRESS,1433", while port 0 leaves
			// the name unchanged.
			if ((int)uxPortNumber.Value != 0)
			{
				conn.ServerName += "," + uxPortNumber.Value;
			}

			// Callers pass false when the database may not exist yet, such as for listing
			// databases or checking existence.
			if (includeDatabaseName)
			{
				conn.DatabaseName = uxDatabaseCombo.Text.Trim();
			}

			conn.UseIntegratedSecurity = true;

            return conn;
		}

        #endregion Event Handler Support Methods

		#region IContentUserControl Members

        public string BannerText
        {
            // The host shows this localized text as the page banner.
            get { return Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_BannerText_SqlSettings; }
        }

        /// <summary>
        /// The Apply button is offered for this page, and clicking it runs ApplyClicked.
        /// </summary>
        public bool ShowApply
        {
            get { return true; }
        }

        /// <summary>
        /// Returning false tells the host not to reload this page's data each time it is shown.
        /// </summary>
        public bool ReloadDataOnShow
        {
            get { return false; }
        }

		/// <summary>
		/// Copies the stored settings into the controls and always returns true.
		/// </summary>
		public bool ShowControl()
		{
            ConnectionInfo connInfo = new ConnectionInfo(true);

            // The version items must exist before SelectedItem is assigned below, or no stored
            // version could be selected.
            this.uxVersionCombo.Items.Add("2005");
            this.uxVersionCombo.Items.Add("2008");    
            this.uxVersionCombo.Items.Add("2012");    

			uxServerCombo.Text = connInfo.SqlServerName;
			uxDatabaseCombo.Text = connInfo.SqlDbName;
			// The stored port must lie between 0 and 65535, because NumericUpDown rejects values
			// outside its range.
			uxPortNumber.Value = connInfo.SqlPort;

			// A stored version that is not one of the three items leaves nothing selected, so
			// saving then falls back to "2012".
			uxVersionCombo.SelectedItem = connInfo.EsDatabaseVersion;

			// Admin stuff
			uxAdminUserName.Text = connInfo.SqlAdminName;
			uxAdminPassword.Text = connInfo.SqlAdminPass;
			if (connInfo.SqlAdminAuthType == SQLAuthenticationType.SQL.ToString())
			{
				// Setting a radio to checked can raise the Windows radio's CheckedChanged handler,
				// which enables or disables the name and password boxes to match.
				uxAdminSqlAuthRadio.Checked = true;
			}
			else
			{
				uxAdminWinAuthRadio.Checked = true;
				// For Windows authentication the stored name and password are cleared from view,
				// so a later Apply saves them as empty strings.
				uxAdminUserName.Text = "";    
				uxAdminPassword.Text = "";
			}

			// User stuff
			uxUserUserName.Text = connInfo.SqlUserName;
			uxUserPassword.Text = connInfo.SqlUserPass;
			if (connInfo.SqlUserAuthType == SQLAuthenticationType.SQL.ToString())
			{
				uxUserSqlAuthRadio.Checked = true;
			}
			else
			{
				uxUserWinAuthRadio.Checked = true;
				uxUserUserName.Text = "";    
				uxUserPassword.Text = "";
			}

			return true;
		}

		/// <summary>
		/// Validates the controls, runs the database check if a completion is pending, saves the
		/// settings, and then completes any pending IIS activation; it returns false at the first
		/// step that fails.
		/// </summary>
		public bool ApplyClicked()
        {
			// get a copy of form values
			string errorMessage = "";

            // Update the EntitySpaces connection string with the current SQL Server settings
            // so EntitySpaces returns our "SR_NotThisDatabase" message rather than a generic
            // SqlClient error when testing SQL authentication incorrectly.
            Program.UpdateEntitySpacesConnection(GetAdminLoginInfo(true));
            
            // All blank-field messages are collected into one box; for example, a blank server and
            // a blank database produce two lines.
            if (uxServerCombo.Text.Trim().Length < 1)
			{
				errorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_ApplyClicked_ServerNameBlank + Environment.NewLine;
			}
			if (uxDatabaseCombo.Text.Trim().Length < 1)
			{
				errorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_ApplyClicked_DBNameBlank + Environment.NewLine;
			}
			if (uxPortNumber.Value.ToString().Length < 1)
			{
				errorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_ApplyClicked_PortBlank + Environment.NewLine;
			}
			if (uxAdminSqlAuthRadio.Checked && uxAdminUserName.Text.Trim().Length < 1)
			{
				errorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_ApplyClicked_AdminNameBlank + Environment.NewLine;
			}
			if (uxUserSqlAuthRadio.Checked && uxUserUserName.Text.Trim().Length < 1)
			{
				errorMessage += Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_SqlSettings_ApplyClicked_UserNameBlank + Environment.NewLine;
			}

			if (errorMessage.Length > 0)
			{
				MessageBox.Show( this, errorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return false;
			}

			// Make sure the database is ready when a configured database completion is pending
			if( Program.HasPendingConfiguredDatabaseCompletion() )
			{
				string completionPlanError;

				if( !SqlTestDb( out completionPlanError ) )
				{
					// Paths in SqlTestDb that already showed their own dialog return false with an
					// empty message, so only a non-empty message is shown here.
					if( !String.IsNullOrWhiteSpace( completionPlanError ) )
					{
						MessageBox.Show( this, completionPlanError, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning );
					}

					return false;
				}
			}

			// Uses the same constructor as ShowControl, and every field shown is then overwritten
			// from the controls.
			ConnectionInfo connInfo = new ConnectionInfo(true);

			connInfo.SqlServerName = uxServerCombo.Text;
			connInfo.SqlDbName = uxDatabaseCombo.Text;
			connInfo.SqlPort = 0;

			try
            {
				connInfo.SqlPort = (int)uxPortNumber.Value;
            }
            catch
            {
            }

            // Same fallback as GetConnectionInfoFromControls: "2012" when no version is selected.
            if (uxVersionCombo.SelectedItem == null)
                connInfo.EsDatabaseVersion = "2012";
            else
                connInfo.EsDatabaseVersion = uxVersionCombo.SelectedItem.ToString();


			// Admin and user values are saved as typed, without trimming.
			connInfo.SqlAdminName = uxAdminUserName.Text;
			connInfo.SqlAdminPass = uxAdminPassword.Text;
			if (uxAdminSqlAuthRadio.Checked)
			{
				connInfo.SqlAdminAuthType = SQLAuthenticationType.SQL.ToString();
			}
			else
			{
				connInfo.SqlAdminAuthType = SQLAuthenticationType.Windows.ToString();
			}

			connInfo.SqlUserName = uxUserUserName.Text;
			connInfo.SqlUserPass = uxUserPassword.Text;

			if (uxUserSqlAuthRadio.Checked)
			{
				connInfo.SqlUserAuthType = SQLAuthenticationType.SQL.ToString();
			}
			else
			{
				connInfo.SqlUserAuthType = SQLAuthenticationType.Windows.ToString();
			}

            // The settings are saved before the IIS step, so they stay saved even when that step
            // fails and Apply returns false.
            connInfo.Save();

            // errorMessage is still empty at this point because validation passed, and the call
            // fills it on failure.
            if (!Program.CompletePendingConfiguredIisActivation(out errorMessage))
            {
                MessageBox.Show(this, errorMessage, Dravobex.ContentCentral.ConfigurationManager.ResourceFiles.LocalizedResources.SR_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

			return true;
        }

        /// <summary>
        /// Only the EntitySpaces connection is reset to the on-screen values; the controls
        /// themselves are left as they are.
        /// </summary>
        public void CancelClicked()
        {
            // Update the EntitySpaces connection string with the current SQL Server settings
            // so EntitySpaces returns our "SR_NotThisDatabase" message rather than a generic
            // SqlClient error when testing SQL authentication incorrectly.
            Program.UpdateEntitySpacesConnection(GetAdminLoginInfo(true));
        }

		#endregion


        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer's component container when disposing explicitly, then lets the
        /// base class release the controls.
        /// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( SqlSettings ) );
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.uxAdminWinAuthRadio = new System.Windows.Forms.RadioButton();
            this.uxAdminSqlAuthRadio = new System.Windows.Forms.RadioButton();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.uxAdminUserName = new System.Windows.Forms.TextBox();
            this.uxAdminPassword = new System.Windows.Forms.TextBox();
            this.uxPortNumber = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.uxServerCombo = new System.Windows.Forms.ComboBox();
            this.uxDatabaseCombo = new System.Windows.Forms.ComboBox();
            this.uxUserPassword = new System.Windows.Forms.TextBox();
            this.uxUserUserName = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.uxUserSqlAuthRadio = new System.Windows.Forms.RadioButton();
            this.uxUserWinAuthRadio = new System.Windows.Forms.RadioButton();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.uxTestAdminLogin = new System.Windows.Forms.Button();
            this.uxTestDatabase = new System.Windows.Forms.Button();
            this.uxTestUserLogin = new System.Windows.Forms.Button();
            this.uxButtonPanel = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.uxFormControlsPanel = new System.Windows.Forms.Panel();
            this.label14 = new System.Windows.Forms.Label();
            this.uxVersionCombo = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            ( (System.ComponentModel.ISupportInitialize)( this.uxPortNumber ) ).BeginInit();
            this.uxButtonPanel.SuspendLayout();
            this.uxFormControlsPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources( this.label1, "label1" );
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources( this.label2, "label2" );
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources( this.label3, "label3" );
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources( this.label4, "label4" );
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources( this.label5, "label5" );
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources( this.label6, "label6" );
            this.label6.Name = "label6";
            // 
            // uxAdminWinAuthRadio
            // 
            resources.ApplyResources( this.uxAdminWinAuthRadio, "uxAdminWinAuthRadio" );
            this.uxAdminWinAuthRadio.Name = "uxAdminWinAuthRadio";
            this.uxAdminWinAuthRadio.TabStop = true;
            this.uxAdminWinAuthRadio.UseVisualStyleBackColor = true;
            this.uxAdminWinAuthRadio.CheckedChanged += new System.EventHandler( this.uxAdminWinAuthRadio_CheckedChanged );
            // 
            // uxAdminSqlAuthRadio
            // 
            resources.ApplyResources( this.uxAdminSqlAuthRadio, "uxAdminSqlAuthRadio" );
            this.uxAdminSqlAuthRadio.Name = "uxAdminSqlAuthRadio";
            this.uxAdminSqlAuthRadio.TabStop = true;
            this.uxAdminSqlAuthRadio.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            resources.ApplyResources( this.label7, "label7" );
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources( this.label8, "label8" );
            this.label8.Name = "label8";
            // 
            // uxAdminUserName
            // 
            resources.ApplyResources( this.uxAdminUserName, "uxAdminUserName" );
            this.uxAdminUserName.Name = "uxAdminUserName";
            // 
            // uxAdminPassword
            // 
            resources.ApplyResources( this.uxAdminPassword, "uxAdminPassword" );
            this.uxAdminPassword.Name = "uxAdminPassword";
            // 
            // uxPortNumber
            // 
            resources.ApplyResources( this.uxPortNumber, "uxPortNumber" );
            this.uxPortNumber.Maximum = new decimal( new int[] {
            65535,
            0,
            0,
            0} );
            this.uxPortNumber.Name = "uxPortNumber";
            // 
            // label9
            // 
            resources.ApplyResources( this.label9, "label9" );
            this.label9.Name = "label9";
            // 
            // uxServerCombo
            // 
            this.uxServerCombo.FormattingEnabled = true;
            resources.ApplyResources( this.uxServerCombo, "uxServerCombo" );
            this.uxServerCombo.Name = "uxServerCombo";
            this.uxServerCombo.DropDown += new System.EventHandler( this.uxServerCombo_DropDown );
            // 
            // uxDatabaseCombo
            // 
            this.uxDatabaseCombo.FormattingEnabled = true;
            resources.ApplyResources( this.uxDatabaseCombo, "uxDatabaseCombo" );
            this.uxDatabaseCombo.Name = "uxDatabaseCombo";
            this.uxDatabaseCombo.DropDown += new System.EventHandler( this.uxDatabaseCombo_DropDown );
            // 
            // uxUserPassword
            // 
            resources.ApplyResources( this.uxUserPassword, "uxUserPassword" );
            this.uxUserPassword.Name = "uxUserPassword";
            // 
            // uxUserUserName
            // 
            resources.ApplyResources( this.uxUserUserName, "uxUserUserName" );
            this.uxUserUserName.Name = "uxUserUserName";
            // 
            // label10
            // 
            resources.ApplyResources( this.label10, "label10" );
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources( this.label11, "label11" );
            this.label11.Name = "label11";
            // 
            // uxUserSqlAuthRadio
            // 
            resources.ApplyResources( this.uxUserSqlAuthRadio, "uxUserSqlAuthRadio" );
            this.uxUserSqlAuthRadio.Name = "uxUserSqlAuthRadio";
            this.uxUserSqlAuthRadio.TabStop = true;
            this.uxUserSqlAuthRadio.UseVisualStyleBackColor = true;
            // 
            // uxUserWinAuthRadio
            // 
            resources.ApplyResources( this.uxUserWinAuthRadio, "uxUserWinAuthRadio" );
            this.uxUserWinAuthRadio.Name = "uxUserWinAuthRadio";
            this.uxUserWinAuthRadio.TabStop = true;
            this.uxUserWinAuthRadio.UseVisualStyleBackColor = true;
            this.uxUserWinAuthRadio.CheckedChanged += new System.EventHandler( this.uxUserWinAuthRadio_CheckedChanged );
            // 
            // label12
            // 
            resources.ApplyResources( this.label12, "label12" );
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources( this.label13, "label13" );
            this.label13.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label13.Name = "label13";
            // 
            // uxTestAdminLogin
            // 
            resources.ApplyResources( this.uxTestAdminLogin, "uxTestAdminLogin" );
            this.uxTestAdminLogin.Name = "uxTestAdminLogin";
            this.uxTestAdminLogin.UseVisualStyleBackColor = true;
            this.uxTestAdminLogin.Click += new System.EventHandler( this.uxTestAdminLogin_Click );
            // 
            // uxTestDatabase
            // 
            resources.ApplyResources( this.uxTestDatabase, "uxTestDatabase" );
            this.uxTestDatabase.Name = "uxTestDatabase";
            this.uxTestDatabase.UseVisualStyleBackColor = true;
            this.uxTestDatabase.Click += new System.EventHandler( this.uxTestDatabase_Click );
            // 
            // uxTestUserLogin
            // 
            resources.ApplyResources( this.uxTestUserLogin, "uxTestUserLogin" );
            this.uxTestUserLogin.Name = "uxTestUserLogin";
            this.uxTestUserLogin.UseVisualStyleBackColor = true;
            this.uxTestUserLogin.Click += new System.EventHandler( this.uxTestUserLogin_Click );
            // 
            // uxButtonPanel
            // 
            this.uxButtonPanel.Controls.Add( this.label15 );
            this.uxButtonPanel.Controls.Add( this.uxTestUserLogin );
            this.uxButtonPanel.Controls.Add( this.uxTestAdminLogin );
            this.uxButtonPanel.Controls.Add( this.uxTestDatabase );
            resources.ApplyResources( this.uxButtonPanel, "uxButtonPanel" );
            this.uxButtonPanel.Name = "uxButtonPanel";
            // 
            // label15
            // 
            resources.ApplyResources( this.label15, "label15" );
            this.label15.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label15.Name = "label15";
            // 
            // uxFormControlsPanel
            // 
            resources.ApplyResources( this.uxFormControlsPanel, "uxFormControlsPanel" );
            this.uxFormControlsPanel.Controls.Add( this.label14 );
            this.uxFormControlsPanel.Controls.Add( this.uxVersionCombo );
            this.uxFormControlsPanel.Controls.Add( this.uxUserUserName );
            this.uxFormControlsPanel.Controls.Add( this.uxUserPassword );
            this.uxFormControlsPanel.Controls.Add( this.label10 );
            this.uxFormControlsPanel.Controls.Add( this.uxAdminUserName );
            this.uxFormControlsPanel.Controls.Add( this.label11 );
            this.uxFormControlsPanel.Controls.Add( this.uxServerCombo );
            this.uxFormControlsPanel.Controls.Add( this.label7 );
            this.uxFormControlsPanel.Controls.Add( this.label1 );
            this.uxFormControlsPanel.Controls.Add( this.uxAdminPassword );
            this.uxFormControlsPanel.Controls.Add( this.uxDatabaseCombo );
            this.uxFormControlsPanel.Controls.Add( this.label8 );
            this.uxFormControlsPanel.Controls.Add( this.uxPortNumber );
            this.uxFormControlsPanel.Controls.Add( this.label12 );
            this.uxFormControlsPanel.Controls.Add( this.label9 );
            this.uxFormControlsPanel.Controls.Add( this.label4 );
            this.uxFormControlsPanel.Controls.Add( this.label13 );
            this.uxFormControlsPanel.Controls.Add( this.label5 );
            this.uxFormControlsPanel.Controls.Add( this.label2 );
            this.uxFormControlsPanel.Controls.Add( this.label6 );
            this.uxFormControlsPanel.Controls.Add( this.panel2 );
            this.uxFormControlsPanel.Controls.Add( this.panel1 );
            this.uxFormControlsPanel.Controls.Add( this.label3 );
            this.uxFormControlsPanel.Name = "uxFormControlsPanel";
            this.uxFormControlsPanel.Scroll += new System.Windows.Forms.ScrollEventHandler( this.uxFormControlsPanel_Scroll );
            // 
            // label14
            // 
            resources.ApplyResources( this.label14, "label14" );
            this.label14.Name = "label14";
            // 
            // uxVersionCombo
            // 
            this.uxVersionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxVersionCombo.FormattingEnabled = true;
            resources.ApplyResources( this.uxVersionCombo, "uxVersionCombo" );
            this.uxVersionCombo.Name = "uxVersionCombo";
            // 
            // panel2
            // 
            this.panel2.Controls.Add( this.uxUserWinAuthRadio );
            this.panel2.Controls.Add( this.uxUserSqlAuthRadio );
            resources.ApplyResources( this.panel2, "panel2" );
            this.panel2.Name = "panel2";
            // 
            // panel1
            // 
            this.panel1.Controls.Add( this.uxAdminWinAuthRadio );
            this.panel1.Controls.Add( this.uxAdminSqlAuthRadio );
            resources.ApplyResources( this.panel1, "panel1" );
            this.panel1.Name = "panel1";
            // 
            // SqlSettings
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add( this.uxButtonPanel );
            this.Controls.Add( this.uxFormControlsPanel );
            this.Name = "SqlSettings";
            this.Scroll += new System.Windows.Forms.ScrollEventHandler( this.SqlSettings_Scroll );
            ( (System.ComponentModel.ISupportInitialize)( this.uxPortNumber ) ).EndInit();
            this.uxButtonPanel.ResumeLayout( false );
            this.uxFormControlsPanel.ResumeLayout( false );
            this.uxFormControlsPanel.PerformLayout();
            this.panel2.ResumeLayout( false );
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout( false );
            this.panel1.PerformLayout();
            this.ResumeLayout( false );

        }
		#endregion
        #endregion
    }
}
