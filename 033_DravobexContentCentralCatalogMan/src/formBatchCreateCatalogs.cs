/*
 * Runs a batch catalog creation in a dialog, driven by a CSV load file whose first column holds
 * each name and whose optional second column holds a description. A BackgroundWorker makes three
 * passes over the same file. The first checks the names, the second checks and creates the
 * folders, and the third clones a template catalog for each name, with optional users, groups,
 * memberships, document types, capture jobs and permissions. For each line, the worker reports
 * progress and then blocks on _lockUI until the UI thread has applied the update and pulsed.
 * Generated passwords are kept in _dictUserPass and _dictUserPassKeysInOrder, and the form will
 * not close until they are written out through the save button. The completion handler turns the
 * Cancel button into OK, fills the summary and sets the button's DialogResult, which OnClosing
 * copies to the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.CatalogManager
{
	internal class formBatchCreateCatalogs : System.Windows.Forms.Form
	{
		/// <summary>
		/// Handed to the worker as its argument in the Load handler; CreateCatalogs reads it back
		/// from e.Argument, not from this field.
		/// </summary>
		private BatchNewCatalogsData _data;
		/// <summary>
		/// Names skipped in the third pass because a catalog by that name already loads. The worker
		/// thread fills it and the completion handler lists it in the summary.
		/// </summary>
		private List<string> _catalogsAlreadyExists = new List<string>();
		/// <summary>
		/// Counted right after a catalog's first Save, so it includes a catalog whose later steps
		/// then threw.
		/// </summary>
		private int _catalogsCreated;
		/// <summary>
		/// Generated password per created user name, compared case-insensitively. While it is
		/// non-empty and _passwordsSaved is false, the form refuses to close.
		/// </summary>
		private Dictionary<string,string> _dictUserPass = new Dictionary<string,string>(StringComparer.InvariantCultureIgnoreCase);
		/// <summary>
		/// Records creation order so the CSV lists users in the order they were made, since
		/// dictionary enumeration order is not something to rely on.
		/// </summary>
		private List<string> _dictUserPassKeysInOrder = new List<string>();
		/// <summary>
		/// Set only after every line has been written and flushed; a failed or cancelled save
		/// leaves it false.
		/// </summary>
		private bool _passwordsSaved;
		/// <summary>
		/// Pairs each worker ReportProgress with the UI handler's Pulse, so the worker waits until
		/// the status and bar are updated.
		/// </summary>
		private object _lockUI = new object();

		private System.ComponentModel.IContainer components;
		private System.ComponentModel.BackgroundWorker BatchCreateWorker;
		private System.Windows.Forms.Button uxOkCancel;
		private System.Windows.Forms.Label label2;
		private Dravobex.NetExt.WinControls.SmoothProgressBar uxProgress;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label uxStatus;
		private System.Windows.Forms.TextBox uxSummary;
		private System.Windows.Forms.Button uxSavePasswords;

		/// <summary>
		/// Only stores the batch settings; nothing runs until the Load event starts the worker.
		/// </summary>
		public formBatchCreateCatalogs(BatchNewCatalogsData data)
			: base()
		{
			InitializeComponent();
			_data = data;
		}

		/// <summary>
		/// Wires the worker events and starts the batch. The button's Cancel caption doubles as the
		/// "still running" flag that OnClosing and uxOkCancel_Click test.
		/// </summary>
		private void formBatchCreateCatlaogs_Load( object sender, EventArgs e )
		{
			// Initiate the batch creation process.
			this.BatchCreateWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BatchCreateWorker_DoWork);
			this.BatchCreateWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.BatchCreateWorker_ProgressChanged);
			this.BatchCreateWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.BatchCreateWorker_RunWorkerCompleted);

			uxStatus.Text = "";
			uxOkCancel.Text = ResourceFiles.LocalizedResources.SR_Cancel;
			uxSavePasswords.Visible = false;
			uxSummary.Clear();
			BatchCreateWorker.RunWorkerAsync(_data);
		}

		/// <summary>
		/// Blocks closing while the button still reads Cancel (worker running or cancel pending),
		/// or while generated passwords are unsaved. The DialogResult is copied from the button,
		/// which the completion handler sets to Abort, Cancel or OK.
		/// </summary>
		protected override void OnClosing( CancelEventArgs e )
		{
			// Handle cancellation, if any.
			if ( uxOkCancel.Text == ResourceFiles.LocalizedResources.SR_Cancel || ( _dictUserPass.Count > 0 && ! _passwordsSaved ) )
			{
				// This also swallows the title-bar close while work is running, so the user has to
				// go through the button.
				e.Cancel = ( true );
			}
			this.DialogResult = uxOkCancel.DialogResult;
			base.OnClosing( e );
		}

		/// <summary>
		/// The button has three roles. While running, it confirms and requests a cancel. After
		/// completion with unsaved passwords, it pushes the user into the save dialog. Otherwise it
		/// closes the form.
		/// </summary>
		private void uxOkCancel_Click( object sender, EventArgs e )
		{
			if ( uxOkCancel.Text == ResourceFiles.LocalizedResources.SR_Cancel && uxOkCancel.Enabled )
			{
				string message = ResourceFiles.LocalizedResources.SR_ConfirmCancel;
				if ( MessageBox.Show( this , message , ResourceFiles.LocalizedResources.SR_ConfirmCancelTitle ,
					MessageBoxButtons.YesNo , MessageBoxIcon.Question , MessageBoxDefaultButton.Button2 ) != DialogResult.Yes )
					return;
				// CancelAsync only raises CancellationPending. The worker sees it at the next line
				// it reads, and RunWorkerCompleted later re-enables the button.
				BatchCreateWorker.CancelAsync();
				// Disabling stops a second click from prompting again, because the condition above
				// also requires Enabled.
				uxOkCancel.Enabled = false;
			}
			else if ( _dictUserPass.Count > 0 && ! _passwordsSaved )
			{
				// Passwords have not been saved, force the user to do so.
				string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_uxOkCancelClick_GeneratePasswords;
				MessageBox.Show( this , message , ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_uxOkCancelClick_PasswordsNotSaved , MessageBoxButtons.OK );
				uxSavePasswords.Select();
				// Opens the save dialog directly; if the user dismisses it, _passwordsSaved stays
				// false and the form still refuses to close.
				uxSavePasswords.PerformClick();
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// Writes one "username,password" line per created user, in creation order and
		/// ASCII-encoded. Any exception shows a warning and leaves _passwordsSaved false, so the
		/// user can try again.
		/// </summary>
		private void uxSavePasswords_Click( object sender, EventArgs e )
		{
			if ( _dictUserPass.Count > 0 )
			{
				// Select a CSV file for the output.
				SaveFileDialog dlg = new SaveFileDialog();
				dlg.AddExtension = ( true );
				// New file names are allowed; OverwritePrompt still asks before an existing file
				// is replaced.
				dlg.CheckFileExists = ( false );
				dlg.CheckPathExists = ( false );
				dlg.CreatePrompt = ( false );
				dlg.DefaultExt = "csv";
				dlg.FileName = ( "Passwords.csv" );
				dlg.Filter = "CSV files (*.csv)|*.csv|Text files (*.txt)|*.txt|All files (*.*)|*.*";
				dlg.OverwritePrompt = ( true );
				dlg.Title = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_uxSavePasswordsClick_SavePasswords;
				if ( dlg.ShowDialog( this ) == DialogResult.OK )
				{
					// Create the output file and save the usernames with passwords.
					FileStream fs = null;
					StreamWriter sw = null;
					try
					{
						// FileMode.Create truncates an existing file; FileShare.Read lets other
						// processes read it while it is written.
						fs = new FileStream( dlg.FileName , FileMode.Create , FileAccess.ReadWrite , FileShare.Read );
						sw = new StreamWriter( fs , Encoding.ASCII );
						foreach ( string username in _dictUserPassKeysInOrder )
						{
							string escapedUserName = EscapeValueForCsv( username );
							string escapedPassword = EscapeValueForCsv( _dictUserPass[username] );
							sw.WriteLine( "{0},{1}" , escapedUserName , escapedPassword );
						}
						sw.Flush();
						sw.Close();
						_passwordsSaved = ( true );
					}
					catch ( Exception ex )
					{
						MessageBox.Show( this , ex.Message , ResourceFiles.LocalizedResources.SR_Warning , MessageBoxButtons.OK , MessageBoxIcon.Warning );
					}
					finally
					{
						// Repeats the close for the error path; closing an already-closed writer
						// or stream does nothing.
						if ( sw != null ) sw.Close();
						if ( fs != null ) fs.Close();
					}
				}
			}
		}

		/// <summary>
		/// Quotes a value only when it holds a comma, a double quote, CR or LF, doubling any inner
		/// quotes. For example, ab"c,d becomes "ab""c,d", while a plain name is returned unchanged.
		/// </summary>
		private string EscapeValueForCsv( string value )
		{
			// Bah - silly CSVs.
			if ( value.Contains( "," ) || value.Contains( "\"" ) || value.Contains( "\n" ) || value.Contains( "\r" ) )
			{
				value = value.Replace( "\"" , "\"\"" );
				value = "\"" + value + "\"";
			}
			return ( value );
		}

		#region Backgound Worker event handlers
		/// <summary>
		/// Runs on the UI thread. It applies the percentage and status text, then pulses the worker
		/// that is waiting in Monitor.Wait. Every ReportProgress call in this form passes a string
		/// state, so UserState.ToString() has a value.
		/// </summary>
		private void BatchCreateWorker_ProgressChanged( object sender , ProgressChangedEventArgs e )
		{
			lock ( _lockUI )
			{
				uxProgress.Value = ( e.ProgressPercentage );
				uxStatus.Text = ( e.UserState.ToString() );
				Monitor.Pulse( _lockUI );
			}
		}

		/// <summary>
		/// Runs on the UI thread after the worker returns, throws or cancels. The summary is built
		/// in every case, so partial results show even after an error.
		/// </summary>
		private void BatchCreateWorker_RunWorkerCompleted( object sender , RunWorkerCompletedEventArgs e )
		{
			uxOkCancel.Text = ResourceFiles.LocalizedResources.SR_OK;
			uxOkCancel.Enabled = ( true );

			// Shown whenever any user was created, even after an error or cancel, because those
			// passwords exist only in memory.
			if ( _dictUserPass.Count > 0 )
			{
				uxSavePasswords.Visible = ( true );
			}

			StringBuilder sb = new StringBuilder();
			if ( _catalogsAlreadyExists.Count > 0 )
			{
				sb.AppendLine( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_BatchCreateWorkerRunWorkerCompleted_CatalogsSkipped );
				foreach ( string name in _catalogsAlreadyExists )
				{
					sb.Append( "  " );
					sb.AppendLine( name );
				}
				sb.AppendLine();
			}
			sb.AppendLine( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_BatchCreateWorkerRunWorkerCompleted_NewCatalogsCreated );
			sb.AppendLine( string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_BatchCreateWorkerRunWorkerCompleted_CatalogsCreated , _catalogsCreated.ToString( "N0" ) ) );
			uxSummary.Text = ( sb.ToString() );

			if ( e.Error != null )
			{
				uxOkCancel.DialogResult = ( DialogResult.Abort );
				// Exceptions from CreateCatalogs arrive here as e.Error, carrying the line number
				// and name they built. An empty message falls back to generic text.
				string message = ( e.Error.Message.Length > 0 ? e.Error.Message : ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_BatchCreateWorkerRunWorkerCompleted_ErrorCreatingCatalogs );
				MessageBox.Show( this , message , ResourceFiles.LocalizedResources.SR_Error , MessageBoxButtons.OK );
			}
			else if ( e.Cancelled )
			{
				uxOkCancel.DialogResult = ( DialogResult.Cancel );
				string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_BatchCreateWorkerRunWorkerCompleted_BatchCreationCancelled;
				MessageBox.Show( this , message , ResourceFiles.LocalizedResources.SR_Cancelled , MessageBoxButtons.OK );
			}
			else
			{
				uxOkCancel.DialogResult = ( DialogResult.OK );
				string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_BatchCreateWorkerRunWorkerCompleted_BatchCreationCompleted;
				// Forces a full bar on success, whatever the last reported value was.
				uxProgress.Value = uxProgress.Maximum;
				MessageBox.Show( this , message , ResourceFiles.LocalizedResources.SR_Finished , MessageBoxButtons.OK );
			}
		}

		/// <summary>
		/// Runs on a worker thread. The BackgroundWorker catches any exception from CreateCatalogs
		/// and passes it to RunWorkerCompleted as e.Error.
		/// </summary>
		private void BatchCreateWorker_DoWork( object sender , DoWorkEventArgs e )
		{
			BackgroundWorker worker = sender as BackgroundWorker;

			CreateCatalogs( worker , e );
		}
		#endregion

		/// <summary>
		/// Maps an item within a step to an overall percentage, giving each step an equal share of
		/// the bar and rounding half up by adding 0.5 before truncating. Example: item 1 of 4 in
		/// step 1 of 3 gives (0.25 + 0) / 3 = 0.0833, then 8.33 + 0.5 = 8.83, which becomes 8. Item
		/// 4 of 4 in step 3 gives (1 + 2) / 3 = 1, which becomes 100. Zero totals or an item or
		/// step past its total return 0, keeping the value inside the bar's 0..100 range.
		/// </summary>
		private int CalcProgress( long currentItem , long totalItems , long currentStep , long totalSteps )
		{
			// Ensure no division by zero error.
			if ( totalItems == 0 || totalSteps == 0 ) return ( 0 );

			// Validate the arguments.
			if ( currentItem > totalItems || currentStep > totalSteps ) return ( 0 );

			// Calculate the progress.
			float itemProgress = (float) currentItem / (float) totalItems;
			// Steps are numbered from 1, so the completed steps before this one are currentStep -
			// 1.
			float stepsToDate = currentStep - 1;
			float progress = ( itemProgress + stepsToDate ) / (float) totalSteps;

			return ( (int) ( ( progress * 100f ) + 0.5f ) );
		}

		/// <summary>
		/// Reads the file three times through one enumerator. A failure in the first two passes
		/// throws before any catalog exists, although folders made in the second pass stay. In the
		/// third pass, a failure stops the batch and leaves earlier lines' catalogs, users and
		/// groups in place. Cancellation is checked once per line; it sets e.Cancel and returns,
		/// and the finally block closes the file.
		/// </summary>
		private void CreateCatalogs( BackgroundWorker worker , DoWorkEventArgs e )
		{
			// Initialize common variables.
			BatchNewCatalogsData args = e.Argument as BatchNewCatalogsData;
			// One step per pass, matching the two increments of currentStep before the second and
			// third passes.
			int numSteps = 3;
			int currentStep = 0;
			// Each name becomes a user name, group name and folder name, so it must match the
			// user-name pattern.
			Regex regxUser = new Regex( ContentCentral.BusinessObjects.User.regxUserName );
			// Holds the names seen in the first pass, compared case-insensitively. It serves for
			// duplicate detection and as the list of candidate users in the license check.
			Dictionary<string,string> dictLines = new Dictionary<string,string>( StringComparer.CurrentCultureIgnoreCase );

			// Validate the load file.
			worker.ReportProgress( 0 , ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_CountingLines );
			Dravobex.NetExt.IO.CsvReader loadFile = new Dravobex.NetExt.IO.CsvReader( args.LoadFilePath );
			try
			{
				// Determine the number of lines in the file.
				long fileLineCount = loadFile.GetLineCount();


				// Load each line.

				long fileLine = 0;
				IEnumerator<string[]> enumerator = loadFile.GetEnumerator();
				currentStep = 1;
				while ( enumerator.MoveNext() )
				{
					// Handle cancellation, if any.
					if ( worker.CancellationPending )
					{
						e.Cancel = ( true );
						return;
					}

					// Handle the next file line.
					fileLine++;
					string[] cols = enumerator.Current;
					// Records with no columns are skipped, but fileLine has already advanced, so
					// line numbers in messages still count every record.
					if ( cols.Length >= 1 )
					{
						// Names are trimmed in every pass, so the folders, catalog and user all
						// use the same trimmed value.
						string name = cols[0].Trim();

						// Update the progress.
						lock ( _lockUI )
						{
							string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ValidatingLoadFile;
							// Calling ReportProgress while holding the lock means the handler
							// cannot pulse before this thread waits. Wait releases the lock,
							// letting the handler in, and the worker then pauses once per line
							// until the UI has updated.
							worker.ReportProgress( CalcProgress( fileLine , fileLineCount , currentStep , numSteps ) , message );
							Monitor.Wait( _lockUI );
						}

						// Comparison is case-insensitive, so "Sales" and "sales" on different
						// lines stop the batch.
						if ( dictLines.ContainsKey( name ) )
						{
							string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ProblemValidatingLoadFile + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Line , fileLine.ToString( "N0" ) ) + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Name , name ) + Environment.NewLine + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ExistsMoreThanOnce , name ) + Environment.NewLine;
							throw new ApplicationException( message );
						}
						dictLines.Add( name , "" );

						if ( ! regxUser.IsMatch( name ) )
						{
							string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ProblemValidatingLoadFile + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Line , fileLine.ToString( "N0" )) + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Name , name ) + Environment.NewLine + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_InvalidUserName , name ) + Environment.NewLine;
							message += ContentCentral.BusinessObjects.User.regxUserNameAllowedText;
							throw new ApplicationException( message );
						}

					}
				}


				// Validate number of users.

				ContentCentral.BusinessObjects.Licensing.UserLicense userLicense = new ContentCentral.BusinessObjects.Licensing.UserLicense();
				// Only applies when named-user licensing is in force and users are to be created.
				// If the current count plus every name fits, no per-name lookup is done. Otherwise
				// only names with no existing user are counted. Example: a limit of 50, 45 in use
				// and 10 names of which 4 exist: 55 > 50, so each new name is counted and the
				// sixth new one reaches 51 and throws.
				if ( userLicense.UserModel == ContentCentral.BusinessObjects.Licensing.UserModel.Named && ( args.CreateUserGroup & CreateUserGroupOption.User ) == CreateUserGroupOption.User )
				{
					int licensedUsers = ContentCentral.BusinessObjects.User.TotalLicensableUserCount();
					if ( licensedUsers + dictLines.Count > userLicense.NumberOfUsers )
					{
						// Reused across iterations through the out parameters.
						string domainName = null , userName = null;
						foreach ( string fullUserName in dictLines.Keys )
						{
							// Splits each name into domain and user parts for the existence
							// lookup.
							ContentCentral.BusinessObjects.User.SplitDomainUserName( fullUserName , out domainName , out userName );

							if ( ! ContentCentral.BusinessObjects.User.Exists( domainName , userName ) )
							{
								licensedUsers++;
								if ( licensedUsers > userLicense.NumberOfUsers )
								{
									string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ProblemValidatingLoadFile + Environment.NewLine;
									message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_TotalUsers , userLicense.NumberOfUsers ) + Environment.NewLine;
									message += ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ContactDravobexMoreUsers;
									throw new ApplicationException( message );
								}
							}
						}
					}
				}


				// Validate the file system.

				enumerator.Reset(); // Return enumerator to first line.
				// fileLine restarts so messages in this pass report the file's own line numbers
				// again.
				currentStep++;
				fileLine = 0;
				while ( enumerator.MoveNext() )
				{
					// Handle cancellation, if any.
					if ( worker.CancellationPending )
					{
						e.Cancel = ( true );
						return;
					}

					// Handle the next file line.
					fileLine++;
					string[] cols = enumerator.Current;
					if ( cols.Length >= 1 )
					{
						string name = cols[0].Trim();

						// Update the progress.
						lock ( _lockUI )
						{
							worker.ReportProgress( CalcProgress( fileLine , fileLineCount , currentStep , numSteps ) , ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_CreatingFolders );
							Monitor.Wait( _lockUI );
						}

						// Validate the main folders.
						string indexLoc = Path.Combine( args.IndexLocationBaseFolder , name );
						string docCapture = Path.Combine( args.DocAndCaptureBaseFolder , name );
						DirectoryInfo dir = new DirectoryInfo( indexLoc );
						// GetFiles with no arguments lists only top-level files, so an existing
						// index folder may hold sub-folders but no files.
						if ( dir.Exists && dir.GetFiles().Length != 0 )
						{
							string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ProblemCreatingFolders + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Line , fileLine.ToString( "N0" )) + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Name , name ) + Environment.NewLine + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ContainsFiles , dir.FullName ) + Environment.NewLine;
							message +=  ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_IndexFoldersMustBeEmpty;
							throw new ApplicationException( message );
						}

						// Validate the scan processing folders.
						foreach ( ContentCentral.BusinessObjects.CaptureJob job in args.CaptureJobBaseFolders )
						{
							dir = new DirectoryInfo( Path.Combine( job.Folder , name ) );
							if ( dir.Exists && dir.GetFiles().Length != 0 )
							{
								string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ProblemCreatingFolders + Environment.NewLine;
								message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Line , fileLine.ToString( "N0" )) + Environment.NewLine;
								message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Name , name ) + Environment.NewLine + Environment.NewLine;
								message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ContainsFiles , dir.FullName ) + Environment.NewLine;
								message +=  ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ScansFoldersMustBeEmpty;
								throw new ApplicationException( message );
							}
							else if ( ! dir.Exists )
							{
								// Folder doesn't exist, create it now for checking permissions.
								Directory.CreateDirectory( dir.FullName );
							}
						}

						// Create the folders.
						if ( ! Directory.Exists( indexLoc ) )
						{
							// CreateDirectory also creates any missing parent folders. These
							// folders stay if a later line or pass fails.
							Directory.CreateDirectory( indexLoc );
						}
						if ( ! Directory.Exists( docCapture ) )
						{
							Directory.CreateDirectory( docCapture );
						}
					}
				}


				// Create the catalogs.

				ContentCentral.BusinessObjects.Catalog catTemplate = new ContentCentral.BusinessObjects.Catalog();
				// The template is loaded once and reused for every name.
				catTemplate.LoadByPrimaryKey( (Guid) args.CatalogTemplate.Id );
				enumerator.Reset(); // Return enumerator to first line.
				currentStep++;
				fileLine = 0;
				while ( enumerator.MoveNext() )
				{
					// Handle cancellation, if any.
					if ( worker.CancellationPending )
					{
						e.Cancel = ( true );
						return;
					}

					// Handle the next file line.
					fileLine++;
					string[] cols = enumerator.Current;
					if ( cols.Length >= 1 )
					{
						string name = cols[0].Trim();
						// The description is taken untrimmed and defaults to empty when the line
						// has a single column.
						string description = cols.Length > 1 ? cols[1] : "";

						// Update the progress.
						lock ( _lockUI )
						{
							worker.ReportProgress( CalcProgress( fileLine , fileLineCount , currentStep , numSteps ) , string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_CreatingCatalog , name ) );
							Monitor.Wait( _lockUI );
						}

						// Create the catalog.
						try
						{
							// Create the new catalog.
							ContentCentral.BusinessObjects.Catalog newCat = new ContentCentral.BusinessObjects.Catalog();
							// An existing catalog with this name is recorded for the summary and
							// skipped, with no user, group or permission work for that line.
							if ( newCat.LoadCustom( name ) )
							{
								_catalogsAlreadyExists.Add( name );
								continue;
							}

							// Define standard catalog values.
							string indexLoc = Path.Combine( args.IndexLocationBaseFolder , name );
							string docCapture = Path.Combine( args.DocAndCaptureBaseFolder , name );
							newCat.AddNew();
							newCat.CaptureBaseDestinationPath = ( docCapture );
							newCat.Description = ( description );
							newCat.ExcludeFilters = ( catTemplate.ExcludeFilters );
							newCat.DefaultDocType.FileBuildingEnabled = ( catTemplate.DefaultDocType.FileBuildingEnabled );
							newCat.DefaultDocType.FolderBuildingEnabled = ( catTemplate.DefaultDocType.FolderBuildingEnabled );
							newCat.DefaultDocType.FolderEmptyFieldText = ( catTemplate.DefaultDocType.FolderEmptyFieldText );
							newCat.DefaultDocType.FolderFileBuilderInvalidChar = ( catTemplate.DefaultDocType.FolderFileBuilderInvalidChar );
							// The template's NonQCardUser is kept only if that user is also being
							// added to the catalog. Otherwise the first member of the
							// "Administrators" group is used, and if that group has no members the
							// value stays null.
							newCat.DefaultDocType.NonQCardUser = ( null );
							newCat.IncludeFilters = ( catTemplate.IncludeFilters );
							newCat.Name = ( name );
							foreach ( ContentCentral.BusinessObjects.User user in args.AddExistingUsersToCatalog )
							{
								if ( catTemplate.DefaultDocType.NonQCardUser == user.Id )
								{
									newCat.DefaultDocType.NonQCardUser = ( catTemplate.DefaultDocType.NonQCardUser );
									break;
								}
							}
							if ( newCat.DefaultDocType.NonQCardUser == null )
							{
								ContentCentral.BusinessObjects.Group adminGroup = new ContentCentral.BusinessObjects.Group();
								adminGroup.LoadCustom( "Administrators" );
								ContentCentral.BusinessObjects.GroupMembershipCollection adminGroupMemberCol = new ContentCentral.BusinessObjects.GroupMembershipCollection();
								adminGroupMemberCol.LoadByGroup( (Guid) adminGroup.Id );
								foreach ( ContentCentral.BusinessObjects.GroupMembership mbr in adminGroupMemberCol )
								{
									newCat.DefaultDocType.NonQCardUser = ( mbr.UserId );
									break;
								}
							}
							newCat.IndexPath = ( indexLoc );
							newCat.ScheduleEnable = ( catTemplate.ScheduleEnable );
							newCat.ScheduleHour = ( catTemplate.ScheduleHour );
							newCat.ScheduleIntervalInMinutes = ( catTemplate.ScheduleIntervalInMinutes );
							newCat.ScheduleMinute = ( catTemplate.ScheduleMinute );

							// Add custom catalog values.
							newCat.CatalogFolderToCatalogCollectionByCatalogId.AddNew().Folder = ( docCapture );

							newCat.isClone = true;

							// Save the catalog.
							newCat.Save();
							_catalogsCreated++;

							// Create the user, if requested.
							ContentCentral.BusinessObjects.User newUser = new ContentCentral.BusinessObjects.User();
							// The short-circuit means the lookup runs only when users are
							// requested. If a user with this name already exists, the load leaves
							// newUser holding that user: no password is generated, but the
							// membership and permission steps below still apply to it.
							if ( ( args.CreateUserGroup & CreateUserGroupOption.User ) == CreateUserGroupOption.User &&
								! newUser.LoadByOptionalDomainAndUsername( null , name ) )
							{
								newUser.AddNew();
								newUser.AllowChangePassword = ( args.AllowUserPasswordChange );
								newUser.AllowUpdateProfile = ( args.AllowUserProfileUpdate );
								string password = newUser.GenerateAndAssignRandomPassword( false );
								newUser.UserName = ( name );
								newUser.Save();
								// Recording the password here is what makes the save button appear
								// and blocks closing until it is saved.
								_dictUserPass.Add( name , password );
								_dictUserPassKeysInOrder.Add( name );
							}

							// Create the group, if requested.
							ContentCentral.BusinessObjects.Group newGroup = new ContentCentral.BusinessObjects.Group();
							// As with users, an existing group of this name is loaded and reused
							// instead of being created.
							if ( ( args.CreateUserGroup & CreateUserGroupOption.Group ) == CreateUserGroupOption.Group &&
								!newGroup.LoadCustom( name ) )
							{
								newGroup.AddNew();
								newGroup.Name = ( name );
								newGroup.Save();
							}

							// Associate the new group with the new user.
							if ( args.CreateUserGroup == CreateUserGroupOption.UserAndGroup )
							{
								newGroup.AddUser( (Guid) newUser.Id );
							}

							// Add the new user to any additional groups.
							foreach ( ContentCentral.BusinessObjects.Group group in args.AddCreatedUserToGroups )
							{
								ContentCentral.BusinessObjects.GroupMembership membership = new ContentCentral.BusinessObjects.GroupMembership();
								if ( ! membership.LoadCustom( (Guid) group.Id , (Guid) newUser.Id ) )
								{
									membership.AddNew();
									membership.GroupId = ( (Guid) group.Id );
									membership.UserId = ( (Guid) newUser.Id );
									membership.Save();
								}
							}

							// Add the new group to any additional users.
							foreach ( ContentCentral.BusinessObjects.User user in args.AddUsersToCreatedGroup )
							{
								ContentCentral.BusinessObjects.GroupMembership membership = new ContentCentral.BusinessObjects.GroupMembership();
								if ( ! membership.LoadCustom( (Guid) newGroup.Id , (Guid) user.Id ) )
								{
									membership.AddNew();
									membership.GroupId = ( (Guid) newGroup.Id );
									membership.UserId = ( (Guid) user.Id );
									membership.Save();
								}
							}

							// For each document type...
							foreach ( ContentCentral.BusinessObjects.DocType sourceDocType in catTemplate.DocTypeCollectionByCatalogId )
							{
								// Create the document type.
								ContentCentral.BusinessObjects.DocType newDocType = ContentCentral.BusinessObjects.DocType.CreateNewFromExisting( (Guid) newCat.Id , (Guid) sourceDocType.Id , sourceDocType.Name , sourceDocType.Description );
								if ( newDocType.Name == catTemplate.DefaultDocType.Name )
								{
									newCat.DefaultDocTypeId = ( (Guid) newDocType.Id );
								}


								// Create the document type capture jobs.
								foreach ( ContentCentral.BusinessObjects.CaptureJob captJob in args.CaptureJobBaseFolders )
								{
									if ( captJob.UpToDocTypeByDocTypeId.Name == newDocType.Name )
									{
										ContentCentral.BusinessObjects.CaptureJob newJob = newDocType.CaptureJobCollectionByDocTypeId.AddNew();
										newJob.DescriptorTypeEnum = captJob.DescriptorTypeEnum;
										newJob.Enabled = captJob.Enabled;
										newJob.Folder = Path.Combine( captJob.Folder , name );
										newJob.InputSourceEnum = captJob.InputSourceEnum;
										newJob.Name = captJob.Name;
										newJob.NoDescriptorSkipCodingQueue = captJob.NoDescriptorSkipCodingQueue;
										newJob.ProcessingTypeEnum = captJob.ProcessingTypeEnum;
										newJob.DocTypeId = ( (Guid) newDocType.Id );
									}
								}
								// Saved for every document type, even when no jobs matched.
								newDocType.CaptureJobCollectionByDocTypeId.Save();

								// Create the permissions.
								if ( args.CreateUserGroup == CreateUserGroupOption.User  )
								{
									ContentCentral.BusinessObjects.DocTypePermission perms = new ContentCentral.BusinessObjects.DocTypePermission();
									perms.AddNew();
									perms.AllowDocAdd = ( args.CreatedUserPermissions.AllowDocAdd );
									perms.AllowDocBrowse = ( args.CreatedUserPermissions.AllowDocBrowse );
									perms.AllowDocDelete = ( args.CreatedUserPermissions.AllowDocDelete );
									perms.AllowDocEdit = ( args.CreatedUserPermissions.AllowDocEdit );
									perms.AllowDocMetaEdit = ( args.CreatedUserPermissions.AllowDocMetaEdit );
									perms.AllowDocSearch = ( args.CreatedUserPermissions.AllowDocSearch );
									perms.AllowDocView = ( args.CreatedUserPermissions.AllowDocView );
									perms.AllowApprovalProcessAssign = ( args.CreatedUserPermissions.AllowApprovalProcessAssign );
									perms.AllowRetentionOverride = ( args.CreatedUserPermissions.AllowRetentionOverride );
									perms.AllowDocTypeAdmin = ( args.CreatedUserPermissions.AllowDocTypeAdmin );
									perms.DocTypeId = ( (Guid) newDocType.Id );
									perms.UserId = ( newUser.Id );
									perms.Save();
								}
								else if ( ( args.CreateUserGroup & CreateUserGroupOption.Group ) == CreateUserGroupOption.Group )
								{
									ContentCentral.BusinessObjects.DocTypePermission perms = new ContentCentral.BusinessObjects.DocTypePermission();
									perms.AddNew();
									perms.AllowDocAdd = ( args.CreatedGroupPermissions.AllowDocAdd );
									perms.AllowDocBrowse = ( args.CreatedGroupPermissions.AllowDocBrowse );
									perms.AllowDocDelete = ( args.CreatedGroupPermissions.AllowDocDelete );
									perms.AllowDocEdit = ( args.CreatedGroupPermissions.AllowDocEdit );
									perms.AllowDocMetaEdit = ( args.CreatedGroupPermissions.AllowDocMetaEdit );
									perms.AllowDocSearch = ( args.CreatedGroupPermissions.AllowDocSearch );
									perms.AllowDocView = ( args.CreatedGroupPermissions.AllowDocView );
									perms.AllowApprovalProcessAssign = ( args.CreatedGroupPermissions.AllowApprovalProcessAssign );
									perms.AllowRetentionOverride = ( args.CreatedGroupPermissions.AllowRetentionOverride );
									perms.AllowDocTypeAdmin = ( args.CreatedGroupPermissions.AllowDocTypeAdmin );
									perms.DocTypeId = ( (Guid) newDocType.Id );
									perms.GroupId = ( newGroup.Id );
									perms.Save();
								}
								// For each existing user, a new permission row is added to
								// saveUsers only when no row exists for this document type and
								// user. The collection is saved once, and only when it has rows.
								ContentCentral.BusinessObjects.DocTypePermissionCollection saveUsers = new ContentCentral.BusinessObjects.DocTypePermissionCollection();
								foreach ( ContentCentral.BusinessObjects.User user in args.AddExistingUsersToCatalog )
								{
									ContentCentral.BusinessObjects.DocTypePermission perms = new ContentCentral.BusinessObjects.DocTypePermission();
									if ( ! perms.LoadByDocTypeAndGuid( (Guid) newDocType.Id , (Guid) user.Id , ContentCentral.BusinessObjects.GuidType.User ) )
									{
										perms = saveUsers.AddNew();
									}

									ContentCentral.BusinessObjects.DocTypePermission userPerms = args.AddExistingUsersToDocTypePermissions[user];
									perms.AllowDocAdd = ( userPerms.AllowDocAdd );
									perms.AllowDocBrowse = ( userPerms.AllowDocBrowse );
									perms.AllowDocDelete = ( userPerms.AllowDocDelete );
									perms.AllowDocEdit = ( userPerms.AllowDocEdit );
									perms.AllowDocMetaEdit = ( userPerms.AllowDocMetaEdit );
									perms.AllowDocSearch = ( userPerms.AllowDocSearch );
									perms.AllowDocView = ( userPerms.AllowDocView );
									perms.AllowApprovalProcessAssign = ( userPerms.AllowApprovalProcessAssign );
									perms.AllowRetentionOverride = ( userPerms.AllowRetentionOverride );
									perms.AllowDocTypeAdmin = ( userPerms.AllowDocTypeAdmin );
									perms.DocTypeId = ( (Guid) newDocType.Id );
									perms.UserId = ( user.Id );
								}
								if ( saveUsers.Count > 0 ) saveUsers.Save();
								// Same pattern as the users above, for existing groups, with rows
								// looked up by group id.
								ContentCentral.BusinessObjects.DocTypePermissionCollection saveGroups = new ContentCentral.BusinessObjects.DocTypePermissionCollection();
								foreach ( ContentCentral.BusinessObjects.Group group in args.AddExistingGroupsToCatalog )
								{
									ContentCentral.BusinessObjects.DocTypePermission perms = new ContentCentral.BusinessObjects.DocTypePermission();
									if ( ! perms.LoadByDocTypeAndGuid( (Guid) newDocType.Id , (Guid) group.Id , ContentCentral.BusinessObjects.GuidType.Group ) )
									{
										perms = saveGroups.AddNew();
									}

									ContentCentral.BusinessObjects.DocTypePermission groupPerms = args.AddExistingGroupsToDocTypePermissions[group];
									perms.AllowDocAdd = ( groupPerms.AllowDocAdd );
									perms.AllowDocBrowse = ( groupPerms.AllowDocBrowse );
									perms.AllowDocDelete = ( groupPerms.AllowDocDelete );
									perms.AllowDocEdit = ( groupPerms.AllowDocEdit );
									perms.AllowDocMetaEdit = ( groupPerms.AllowDocMetaEdit );
									perms.AllowDocSearch = ( groupPerms.AllowDocSearch );
									perms.AllowDocView = ( groupPerms.AllowDocView );
									perms.AllowApprovalProcessAssign = ( groupPerms.AllowApprovalProcessAssign );
									perms.AllowRetentionOverride = ( groupPerms.AllowRetentionOverride );
									perms.AllowDocTypeAdmin = ( groupPerms.AllowDocTypeAdmin );
									perms.DocTypeId = ( (Guid) newDocType.Id );
									perms.GroupId = ( group.Id );
								}
								if ( saveGroups.Count > 0 ) saveGroups.Save();
							}

							// Stores the DefaultDocTypeId assigned in the loop above.
							newCat.Save();
						}
						catch ( Exception ex )
						{
							string message = ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_ProblemCreatingCatalogs + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Line , fileLine.ToString( "N0" )) + Environment.NewLine;
							message += string.Format( ResourceFiles.LocalizedResources.SR_formBatchCreateCatalogs_CreateCatalogs_Name , name ) + Environment.NewLine + Environment.NewLine;
							message += ex.Message;
							throw new ApplicationException( message );
						}
					}
				}
			}
			finally
			{
				// Runs on success, on a cancel return and on any exception, so the load file is
				// always released.
				loadFile.Close();
			}
		}

		/// <summary>
		/// Disposes the designer components along with the form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The worker must be set to report progress and support cancellation, because
		/// ReportProgress and CancelAsync depend on those flags. The bar's 0..100 range matches
		/// CalcProgress, and the Load event wired here is what starts the batch.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( formBatchCreateCatalogs ) );
			this.BatchCreateWorker = new System.ComponentModel.BackgroundWorker();
			this.uxOkCancel = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.uxProgress = new Dravobex.NetExt.WinControls.SmoothProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.uxStatus = new System.Windows.Forms.Label();
			this.uxSummary = new System.Windows.Forms.TextBox();
			this.uxSavePasswords = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// BatchCreateWorker
			// 
			this.BatchCreateWorker.WorkerReportsProgress = true;
			this.BatchCreateWorker.WorkerSupportsCancellation = true;
			// 
			// uxOkCancel
			// 
			resources.ApplyResources( this.uxOkCancel , "uxOkCancel" );
			this.uxOkCancel.BackColor = System.Drawing.Color.White;
			this.uxOkCancel.Name = "uxOkCancel";
			this.uxOkCancel.UseVisualStyleBackColor = false;
			this.uxOkCancel.Click += new System.EventHandler( this.uxOkCancel_Click );
			// 
			// label2
			// 
			resources.ApplyResources( this.label2 , "label2" );
			this.label2.Name = "label2";
			// 
			// uxProgress
			// 
			this.uxProgress.BackColor = System.Drawing.Color.Transparent;
			this.uxProgress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources( this.uxProgress , "uxProgress" );
			this.uxProgress.Maximum = 100;
			this.uxProgress.Minimum = 0;
			this.uxProgress.Name = "uxProgress";
			this.uxProgress.ProgressBarColor = System.Drawing.Color.FromArgb( 226 , 136 , 48 );
			this.uxProgress.Style = Dravobex.NetExt.WinControls.SmoothProgressBarStyle.Solid;
			this.uxProgress.Value = 0;
			// 
			// label1
			// 
			resources.ApplyResources( this.label1 , "label1" );
			this.label1.Name = "label1";
			// 
			// uxStatus
			// 
			resources.ApplyResources( this.uxStatus , "uxStatus" );
			this.uxStatus.Name = "uxStatus";
			// 
			// uxSummary
			// 
			this.uxSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this.uxSummary , "uxSummary" );
			this.uxSummary.Name = "uxSummary";
			this.uxSummary.ReadOnly = true;
			this.uxSummary.TabStop = false;
			// 
			// uxSavePasswords
			// 
			resources.ApplyResources( this.uxSavePasswords , "uxSavePasswords" );
			this.uxSavePasswords.BackColor = System.Drawing.Color.White;
			this.uxSavePasswords.Name = "uxSavePasswords";
			this.uxSavePasswords.UseVisualStyleBackColor = false;
			this.uxSavePasswords.Click += new System.EventHandler( this.uxSavePasswords_Click );
			// 
			// formBatchCreateCatalogs
			// 
			resources.ApplyResources( this , "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.uxSavePasswords );
			this.Controls.Add( this.uxSummary );
			this.Controls.Add( this.uxStatus );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.uxProgress );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.uxOkCancel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formBatchCreateCatalogs";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler( this.formBatchCreateCatlaogs_Load );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}
}
