/*
 * Pulls messages from a mail server over POP3, IMAP or Microsoft Graph and treats any XML
 * attachments as descriptors. Each descriptor names the attached files to capture, along with
 * fields, a doc type, a destination and a processing type. ImportNewCaptureItems clears an "email"
 * subfolder of the working folder, dispatches on the job's server type, then stamps and saves the
 * job. Each protocol method wraps its client in three delegates (fetch headers, fetch one full
 * message, optionally delete it) and hands them to ImportEmails. ImportEmails walks the messages
 * in date order, saves attachments and calls ImportFileItems. It stops on throttling, abort, a
 * failed fetch or delete, or once _bytesAddedToDB passes 25 MB. ImportFileItems moves each
 * descriptor and its files into the working folder, then either queues a QCard batch (Direct) or
 * captures or queues the document (Express). Failures go to the unprocessable folder.
 */
namespace Dravobex.ContentCentral.CaptureService.JobProcessors.Importers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
    using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
    using Dravobex.NetExt.Collections;
    using Dravobex.NetExt.IO;
    using Chilkat;
    using EntitySpaces.Interfaces;
    using O2S.Components.PDF4NET;

    /// <summary>
    /// An email-based importer whose only per-instance state is the byte counter below; everything
    /// else, such as the working folders, the capture job and the abort flag, is reached through
    /// _jobProcessor handed to the base constructor.
    /// </summary>
    public class XmlDescriptorEmailItemImporter : EmailItemImporter
    {
        /// <summary>
        /// Nothing of its own to set up; _bytesAddedToDB starts at 0 and is reset again at the
        /// start of every ImportNewCaptureItems call anyway.
        /// </summary>
        public XmlDescriptorEmailItemImporter( JobProcessor jobProcessor )
        : base( jobProcessor )
        {
        }

        /// <summary>
        /// Running total of bytes queued as capture items during the current pass: the QCard PDFs,
        /// the linked files and the SystemStop card PDF. Only the Direct processing branch adds to
        /// it. ImportEmails compares it after each message against 25L * 1024 * 1024 = 26,214,400
        /// bytes and ends the pass once it is exceeded.
        /// </summary>
        private long _bytesAddedToDB;

        /// <summary>
        /// Entry point for one polling pass. The throttle arguments pass straight through to
        /// ImportEmails. LastImportTimeUtc is stamped and the job saved only when the chosen import
        /// method returns normally. An exception, such as the NotSupportedException from the OAuth2
        /// path, leaves the previous timestamp in place.
        /// </summary>
        public override void ImportNewCaptureItems( bool captureThrottlingEnabled, int throttleSizeInMB )
        {
            // Reset the counter
            this._bytesAddedToDB = 0;

            // copy email attachments (Documents) to working folder for processing...
            string tmpEmailFolder = Path.Combine( this._jobProcessor.WorkingFolder, "email" );
            // The folder must exist before GetFiles below and before SaveAllAttachments writes
            // into it.
            if( !Directory.Exists( tmpEmailFolder ) )
            {
                Directory.CreateDirectory( tmpEmailFolder );
            }

            // Empty whatever was left in the folder from a previous pass
            string[] existingFiles = Directory.GetFiles( tmpEmailFolder );
            // Deletion errors are swallowed, so a locked leftover stays put. It will be picked up
            // by ImportFileItems together with the first message's attachments, or swept to the
            // unprocessable folder after it.
            foreach( string existingFile in existingFiles )
            {
                try
                {
                    File.Delete( existingFile );
                }
                catch
                {
                }
            }

            // A server type not listed here imports nothing, yet still falls through to the
            // timestamp and Save below.
            switch( (EmailServerType) this._jobProcessor.CaptureJob.EmailServerTypeEnum )
            {
                case EmailServerType.POP3:
                    this.ImportPop3Items( tmpEmailFolder, captureThrottlingEnabled, throttleSizeInMB );
                    break;

                case EmailServerType.IMAP:
                    this.ImportImapItems( tmpEmailFolder, captureThrottlingEnabled, throttleSizeInMB );
                    break;

                case EmailServerType.OAuth2:
                    this.ImportOAuth2Items( tmpEmailFolder, captureThrottlingEnabled, throttleSizeInMB );
                    break;
            }

            // Set only after the whole import loop has finished, so the stamp marks the end of the
            // pass rather than its start.
            this._jobProcessor.CaptureJob.LastImportTimeUtc = DateTime.UtcNow;

            this._jobProcessor.CaptureJob.Save();
        }

        /// <summary>
        /// POP3 always deletes each message once its attachments have been processed. The finally
        /// block ends the POP3 session even when ImportEmails throws.
        /// </summary>
        private void ImportPop3Items( string tmpEmailFolder, bool captureThrottlingEnabled, int throttleSizeInMB )
        {
            // Connect and login to a Pop3 server...
            var mailman = this._jobProcessor.CaptureJob.CreateMailManPop3();

            // Events must be enabled for OnPercentDone to be raised during transfers; that handler
            // is what lets a long download be aborted part way through.
            mailman.EnableEvents = true;
            mailman.OnPercentDone += this.OnPercentDone;

            try
            {
                this.ImportEmails(
                    tmpEmailFolder: tmpEmailFolder,
                    captureThrottlingEnabled: captureThrottlingEnabled,
                    throttleSizeInMB: throttleSizeInMB,
                    fetchEmailBundleByHeaders: () =>
                    {
                        // Fetches headers only; each full message is downloaded one at a time
                        // inside the loop, so an early break leaves the rest untouched.
                        return new ChilkatEmailBundleWrapper( mailman.GetAllHeaders( 0 ) );
                    },
                    fetchSingleEmail: ( e ) =>
                    {
                        // The cast assumes the header object came from the
                        // ChilkatEmailBundleWrapper built just above; another IEmail type here
                        // would throw InvalidCastException.
                        return new ChilkatEmailWrapper( mailman.GetFullEmail( ((ChilkatEmailWrapper) e).Email ) );
                    },
                    deleteEmailAfterRetrieval: true,
                    deleteEmailFunction: ( e ) =>
                    {
                        // The boolean returned here decides whether ImportEmails keeps going;
                        // false ends the pass.
                        return mailman.DeleteEmail( ((ChilkatEmailWrapper) e).Email );
                    } );
            }
            finally
            {
                mailman.Pop3EndSession();
            }
        }

        /// <summary>
        /// IMAP reads only unseen messages and never passes a delete function, so ImportEmails
        /// leaves every message on the server. Disconnect runs in the finally block whatever
        /// happens inside.
        /// </summary>
        private void ImportImapItems( string tmpEmailFolder, bool captureThrottlingEnabled, int throttleSizeInMB )
        {
            // Connect and login to an IMAP server...
            var imap = this._jobProcessor.CaptureJob.CreateImap();

            imap.EnableEvents = true;
            imap.OnPercentDone += this.OnPercentDone;

            // The UNSEEN search runs once, before any message is processed, so the set of
            // candidates is fixed for the whole pass.
            try
            {
                // Find bundles (of email headers) from unread messages...
                var unreadMessagesUids = imap.Search( "UNSEEN", true );

                this.ImportEmails(
                    tmpEmailFolder: tmpEmailFolder,
                    captureThrottlingEnabled: captureThrottlingEnabled,
                    throttleSizeInMB: throttleSizeInMB,
                    fetchEmailBundleByHeaders: () =>
                    {
                        // Fetches headers for exactly the UIDs found by the UNSEEN search; with
                        // the second search argument true those are UIDs, matching FetchSingle
                        // below.
                        return new ChilkatEmailBundleWrapper( imap.FetchHeaders( unreadMessagesUids ) );
                    },
                    fetchSingleEmail: ( e ) =>
                    {
                        // Looks the full message up by the UID carried on the header; the true
                        // argument tells FetchSingle that the number is a UID, not a sequence
                        // number.
                        return new ChilkatEmailWrapper( imap.FetchSingle( e.GetImapUid(), true ) );
                    } );
            }
            finally
            {
                imap.Disconnect();
            }
        }

        /// <summary>
        /// Only a MicrosoftGraph client is handled; any other client object causes
        /// NotSupportedException. Every Graph call is async and is run on the thread pool and then
        /// blocked on with .Result, so failures surface as AggregateException to the caller.
        /// </summary>
        private void ImportOAuth2Items( string tmpEmailFolder, bool captureThrottlingEnabled, int throttleSizeInMB )
        {
            object oauth2Client = this._jobProcessor.CaptureJob.CreateOAuth2Client( out var oauth2Settings );

            // The client is created as object together with its settings; the type test both
            // checks and casts it.
            if( oauth2Client is MicrosoftGraph msGraph )
            {
                bool deleteEmailAfterRetrieval = oauth2Settings.DeleteEmailAfterCapture;

                // Unread filtering is turned on only when messages are kept. For example,
                // DeleteEmailAfterCapture = false gives unreadOnly = true; with deletion on, every
                // message is fetched because processed ones are removed from the mailbox.
                bool unreadOnly = !deleteEmailAfterRetrieval;

                this.ImportEmails(
                    tmpEmailFolder: tmpEmailFolder,
                    captureThrottlingEnabled: captureThrottlingEnabled,
                    throttleSizeInMB: throttleSizeInMB,
                    fetchEmailBundleByHeaders: () =>
                    {
                        // Task.Run moves the async call off the current context before .Result
                        // blocks on it; the wrapper keeps msGraph so it can make further calls.
                        return new MicrosoftGraphEmailBundleWrapper( msGraph, Task.Run( () => msGraph.GetAllEmailsHeadersOnly( unreadOnly ) ).Result );
                    },
                    fetchSingleEmail: ( e ) =>
                    {
                        // Re-fetches the complete message by the Id taken from the header-only
                        // message; the cast requires the header to come from
                        // MicrosoftGraphEmailBundleWrapper.
                        return new MicrosoftGraphEmailWrapper( msGraph, Task.Run( () => msGraph.GetFullMessageById( ((MicrosoftGraphEmailWrapper) e).Message.Id ) ).Result );
                    },
                    deleteEmailAfterRetrieval: deleteEmailAfterRetrieval,
                    deleteEmailFunction: ( e ) =>
                    {
                        // Blocks until the delete finishes and returns its success flag, which
                        // ImportEmails uses to decide whether to continue.
                        return Task.Run( () => msGraph.DeleteMessageById( ((MicrosoftGraphEmailWrapper) e).Message.Id ) ).Result;
                    } );
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Shared loop for all three protocols. deleteEmailFunction must be supplied whenever
        /// deleteEmailAfterRetrieval is true, because it is called without a null check. The folder
        /// is expected to be empty on entry and is emptied again after each message, so
        /// ImportFileItems only ever sees one message's attachments plus any leftovers that could
        /// not be removed.
        /// </summary>
        private void ImportEmails(
            string tmpEmailFolder,
            bool captureThrottlingEnabled,
            int throttleSizeInMB,
            Func<IEmailBundle> fetchEmailBundleByHeaders,
            Func<IEmail, IEmail> fetchSingleEmail,
            bool deleteEmailAfterRetrieval = false,
            Func<IEmail, bool> deleteEmailFunction = null )
        {
            IEmailBundle eb = null;
            string[] dirFiles;

            // EXAMINE ALL EMAIL MESSAGES ON THE SERVER
            // ---------------------------------------------------------------------------------------------------------------------

            // Find bundles (of email headers) from all messages...
            var bundle = fetchEmailBundleByHeaders();
            // Only the headers are fetched here; each full message is fetched on demand inside the
            // loop.
            eb = bundle;

            // A null or empty bundle ends the call with nothing done. Otherwise the bundle is
            // sorted by date first, so processing order follows message dates rather than server
            // order.
            if( eb != null && eb.MessageCount > 0 )
            {
                // Sort the email by date...
                eb.SortByDate( true );

                // For each old message, examine the email... store the files in temporary folder.
                for( int i = 0; i < eb.MessageCount; i++ )
                {
                    #region THROTTLING
                    
                    // Checked before each message, and disabled when throttleSizeInMB is zero or
                    // negative. Integer division truncates: 157,286,399 bytes gives 149 MB. With a
                    // limit of 150 the loop continues, and only a queue of 151 MB or more
                    // (strictly greater than the limit) stops it.
                    if( captureThrottlingEnabled && throttleSizeInMB > 0 )
                    {
                        // Refresh our understanding of the current queue size before looping
                        long queueSize = CaptureJobInputItemCollection.GetQueueSize();
                        // Convert to MB
                        int queueSizeMB = (int) (queueSize / (1024 * 1024));
                        if( queueSizeMB > throttleSizeInMB )
                        {
                            // Queue is too large - break out of the loop
                            break;
                        }
                    }
                    
                    #endregion

                    IEmail curEmail;
                    // This is only the header-level object from the bundle; it is immediately
                    // replaced by the full message fetched through the delegate.
                    curEmail = eb.GetEmail( i );

                    // Get the actual email using the header as lookup...
                    curEmail = fetchSingleEmail( curEmail );

                    // A null full message ends the pass; this and all later messages stay on the
                    // server and are tried again next poll.
                    if( curEmail == null )
                    {
                        // The email could not be retrieved... call it done for this round...
                        break;
                    }

                    // Save out any attachments...
                    curEmail.SaveAllAttachments( tmpEmailFolder );

                    // Import the files to the capture queue...
                    this.ImportFileItems( tmpEmailFolder, curEmail );

                    // Cleanup unprocessed files...
                    dirFiles = Directory.GetFiles( tmpEmailFolder );
                    // Anything ImportFileItems left in the folder is moved aside after each
                    // message. That covers attachments no descriptor referenced, descriptors
                    // skipped because a file was locked or missing, and files left behind when
                    // processing broke off. Linked files that were captured have already been
                    // moved to the working folder, so they are not seen here.
                    foreach( string file in dirFiles )
                    {
                        // The destination keeps the attachment's file name inside the
                        // unprocessable base folder.
                        string unprocessableFile = Path.Combine( this._jobProcessor.UnprocessableFolderBase, Path.GetFileName( file ) );
                        unprocessableFile = FilePath.ConstructFilePath( unprocessableFile, true );
                        try
                        {
                            // Copy with overwrite followed by delete acts as a move across
                            // volumes; if either step throws the error is ignored, and a file that
                            // could not be deleted will reappear with the next message's
                            // attachments.
                            File.Copy( file, unprocessableFile, true );
                            File.Delete( file );
                        }
                        catch
                        {
                        }
                    }

                    // - now they are added to the db, delete the email from server...
                    // ---------------------------------------------------------------------------------------------------------------------

                    if( deleteEmailAfterRetrieval )
                    {
                        // Delete this email bundle...
                        if( !deleteEmailFunction( curEmail ) )
                        {
                            // A failed delete stops the pass, so the message that was just
                            // captured stays on the server and is fetched again on the next poll.
                            break;      // I suppose this is bad, but at-least we cannot delete
                        }            // past emails... it can be considered done anyway...
                    }
                    // else: just leave it there everything still works for the next polling round...

                    // - now they are added to the db and email is deleted, move onto next email...
                    // ---------------------------------------------------------------------------------------------------------------------

                    // stop processing emails... inside the loop...
                    if( this._jobProcessor.CheckForAbort() || this._bytesAddedToDB > 25L * 1024 * 1024 )
                    {
                        // Checked after each message: an abort request, or more than 26,214,400
                        // bytes queued this pass. For example, two Direct descriptors adding 15 MB
                        // each reach 30 MB, so the loop stops after the second message and the
                        // rest wait for the next pass.
                        break;
                    }
                }
            }
        }

        // Processes the xml descriptor files in the import path and the files they reference...
        private void ImportFileItems( string importPath, IEmail e )
        {
            // Only .xml files are treated as descriptors; other attachments are reached only
            // through a descriptor's FilePaths, which are resolved with importPath as the base
            // folder.
            if( Directory.Exists( importPath ) )
            {
                var importFolder = new DirectoryInfo( importPath );

                var foundFiles = importFolder.GetFiles( "*.xml" );

                // GetLength(0) is the count of matched XML files; with none, the method does
                // nothing and ImportEmails sweeps all attachments to the unprocessable folder.
                if( foundFiles.GetLength( 0 ) > 0 )
                {
                    // Sort by last time the file writer, relative to emails, we are only processing xml
                    // files as a base file type for descriptors, we need to sort on them...
                    Array.Sort( foundFiles, FileSystemInfoLastWriteTimeComparer.Default );

                    // The descriptors are sorted by last write time, so attachments saved earlier
                    // are handled first.
                    foreach( var xmlFileNameOnly in foundFiles )
                    {
                        // The working copy of the descriptor lives in the working folder, not the
                        // email folder, under the same name. Any stale file at that path is
                        // deleted first so the File.Move further down does not fail because the
                        // destination exists.
                        string xmlFile = GetLengthCompliantPath( Path.Combine( this._jobProcessor.WorkingFolder, xmlFileNameOnly.Name ) );
                        try
                        {
                            File.Delete( xmlFile );
                        }
                        catch
                        {
                        }

                        // Loaded first from the email-folder copy for the checks, then reloaded
                        // from the working-folder copy after the move.
                        XmlDescriptor curXmlDescriptor;
                        // Working-folder paths of linked files moved so far. They are used for
                        // capture, for the unprocessable hand-off on error and for the final
                        // cleanup.
                        List<string> outputItems = new List<string>();

                        // 1-based counter that names the moved linked files.
                        int outputItemsIndex;

                        // Any exception in this block, such as a locked descriptor, a failed load
                        // or a failed move, breaks out of the descriptor loop entirely. The
                        // remaining XML files for this message are then swept to the unprocessable
                        // folder by ImportEmails. Opening with FileShare.None succeeds only if no
                        // other handle is open on the file.
                        try
                        {
                            // open xml file... while still in place-if deny access, continue loop but do not delete...
                            // this is important because the import program may still be writing to the file
                            using( FileStream testFileStream =
                            new FileStream( xmlFileNameOnly.FullName, FileMode.Open, FileAccess.ReadWrite, FileShare.None ) )
                            {
                            }

                            string errMessage = null;

                            // A schema failure sends the descriptor to the unprocessable folder
                            // with the validator's message and no attached files; the next
                            // descriptor is tried.
                            if( !XmlDescriptor.IsSchemaValid( xmlFileNameOnly.FullName, out errMessage ) )
                            {
                                // Write the file and linked files to the unprocessable folder...
                                XmlDescriptorFolderItemImporter.SendXmlAndFilesToUnprocessed(
                                    xmlFileToSend: xmlFileNameOnly.FullName,
                                    attachedFilesToSend: new List<string>(),
                                    unprocessableFolderBase: this._jobProcessor.UnprocessableFolderBase,
                                    unprocessedType: UnprocessedType.XmlDescriptorError,
                                    xmlDescriptor: null,
                                    errorReason: errMessage );

                                // Loop to next item...
                                continue;
                            }

                            curXmlDescriptor = new XmlDescriptor( this._jobProcessor.CaptureJob, xmlFileNameOnly.FullName, importPath );

                            // Three-state setting: null or false skips the check, and only true
                            // rejects a descriptor whose catalog and doc type are not both given
                            // and existing.
                            if( this._jobProcessor.CaptureJob.RejectXmlCatalogOrDocTypeMismatch.HasValue )
                            {
                                if( this._jobProcessor.CaptureJob.RejectXmlCatalogOrDocTypeMismatch.Value )
                                {
                                    if( !curXmlDescriptor.CatalogAndDocTypeProvidedAndExist )
                                    {
                                        // Write the file and linked files to the unprocessable folder...
                                        XmlDescriptorFolderItemImporter.SendXmlAndFilesToUnprocessed(
                                            xmlFileToSend: xmlFileNameOnly.FullName,
                                            attachedFilesToSend: new List<string>(),
                                            unprocessableFolderBase: this._jobProcessor.UnprocessableFolderBase,
                                            unprocessedType: UnprocessedType.XmlDescriptorError,
                                            xmlDescriptor: null,
                                            errorReason: Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_UnprocessedFileMessenger_CatalogDocTypeMissingOrMismatchedInXML );

                                        // Loop to next item...
                                        continue;
                                    }
                                }
                            }

                            #region NON-EMAIL FILE CHECK...
                            // check non email files referenced by the xml descriptor file...
                            // open them just like with the email checks..
                            // break out if any of them cannot be accessed... and once accessed, close them...

                            bool nonEmailFilesReady = true;

                            // Every referenced file must exist and be exclusively openable. The
                            // first failure skips this descriptor without moving it, so the XML
                            // and its files stay in the email folder and end up in the
                            // unprocessable folder after the message.
                            foreach( var nonEmailFile in curXmlDescriptor.FilePaths )
                            {
                                if( !File.Exists( nonEmailFile ) )
                                {
                                    nonEmailFilesReady = false;
                                    break;
                                }
                                else
                                {
                                    try
                                    {
                                        using( FileStream filestream =
                                                    new FileStream( nonEmailFile, FileMode.Open,
                                                    FileAccess.ReadWrite, FileShare.None ) )
                                        {
                                        }
                                    }
                                    catch
                                    {
                                        nonEmailFilesReady = false;
                                        break;
                                    }
                                }
                            }

                            // continue here skips only this descriptor; later descriptors in the
                            // same message are still tried.
                            if( !nonEmailFilesReady )
                            {
                                continue;
                            }
                            #endregion

                            // we're done checking for access to the file, move the descriptor file to the working folder
                            // so we can load it again and find all linked files to import...
                            File.Move( xmlFileNameOnly.FullName, xmlFile );
                        }
                        catch
                        {
                            // Reached when the checks or the move threw. It ends the loop for
                            // every remaining descriptor of this message, not just the current
                            // one.
                            break;
                        }

                        // important (being able to find the files and process)...
                        curXmlDescriptor = new XmlDescriptor( this._jobProcessor.CaptureJob, xmlFile, importPath );

                        #region MOVE LIST OF FILES TO IMPLICIT STORAGE FOLDER AND PATH WHEN POSSIBLE
                        // move list of files to implicit storage folder and path when possible...
                        outputItemsIndex = 0;
                        // Moves each linked file into the working folder under a numbered name
                        // that keeps the original extension. For example, attachments invoice.pdf
                        // and scan.TIF become 1.pdf and 2.TIF. The descriptor is reloaded from the
                        // working copy with importPath still as base, so FilePaths still point
                        // into the email folder.
                        try
                        {
                            foreach( string file in curXmlDescriptor.FilePaths )
                            {
                                outputItemsIndex++;
                                // "D" formats the counter as plain decimal digits with no padding,
                                // so the tenth file is 10.ext.
                                string curFile = Path.Combine( this._jobProcessor.WorkingFolder, outputItemsIndex.ToString( "D" ) + Path.GetExtension( file ) );

                                // incase a pre-existing file had the destination path to use...
                                try
                                {
                                    // Clears a numbered file left over from an earlier descriptor
                                    // whose cleanup failed, so the move below does not hit an
                                    // existing destination.
                                    File.Delete( curFile );
                                }
                                catch
                                {
                                }

                                File.Move( file, curFile );

                                // Added only after a successful move, so on error outputItems
                                // holds exactly the files already relocated, and those are what
                                // get sent to the unprocessable folder.
                                outputItems.Add( curFile );
                            }
                        }
                        catch( Exception ex )
                        {
                            // Write the files and linked files to the unprocessable folder...
                            XmlDescriptorFolderItemImporter.SendXmlAndFilesToUnprocessed(
                                xmlFileToSend: xmlFile,
                                attachedFilesToSend: outputItems,
                                unprocessableFolderBase: this._jobProcessor.UnprocessableFolderBase,
                                unprocessedType: UnprocessedType.XmlDescriptorError,
                                xmlDescriptor: curXmlDescriptor,
                                errorReason: ex.Message );

                            // cannot continue with this item, loop to next item...
                            continue;
                        }
                        #endregion
                        // Any exception from here to the end of capture sends the descriptor and
                        // its moved files to the unprocessable folder with the exception message.
                        // The working copies are deleted afterwards either way.
                        try
                        {
                            #region LOAD USER

                            // One batch id groups every capture item queued for this descriptor in
                            // the Direct branch: the QCard PDF, the linked files and the
                            // SystemStop card.
                            var batchId = Guid.NewGuid();
                            var batchUser = new User();
                            // The descriptor's DomainUserName is split into an optional domain and
                            // a username, and the user is loaded from them; this user is recorded
                            // as creator or operator in every branch below.
                            User.SplitDomainUserName( curXmlDescriptor.DomainUserName,
                            out string operatorDomain, out string operatorUserName );
                            batchUser.LoadByOptionalDomainAndUsername( operatorDomain, operatorUserName );

                            #endregion

                            #region MOVED THIS HIGHER: xmlDoctype 

                            // Just some quick checks for special fields & conditions XML Capture..
                            var postCaptureFields = Document.ConvertFieldsByNameToId( curXmlDescriptor.DocTypeId, curXmlDescriptor.Fields );

                            #endregion

                            // check for unsafe and null field values
                            ItemImporterBase.RejectUnsafeFieldValues( postCaptureFields.Values );

                            #region GET METADATA FROM EMAIL

                            // Metadata taken from the message itself, keyed by field Guid. Direct
                            // attaches it to the QCard PDF and linked-file items; Express uses it
                            // only to fill fields the XML left missing or empty.
                            var postCaptureCellSpacedFields = this.GetEmailCaptureFields( e );

                            #endregion

                            // Direct builds and queues a QCard batch; Express captures or queues
                            // the document immediately. Any other processing type captures
                            // nothing, but the files are still deleted below.
                            if( curXmlDescriptor.ProcessingType == CaptureProcessingType.Direct )
                            {
                                #region AUTO INCREMENT FIELD
                                // Auto-Increment any auto-incrementing fields...if it doesn't supply a value.
                                // This must occur just before "QCard.SetCreatePreCaptureAtomic"...
                                DocTypeFieldCollection autoIncrementFields;
                                // Collects the doc type's search fields so auto-increment values
                                // can be supplied.
                                autoIncrementFields = new DocTypeFieldCollection();

                                // For each auto-increment field the XML did not supply, its
                                // IncrementedValue is added. For example, if the XML gives
                                // InvoiceNo but omits a sequence field marked AutoIncrement, the
                                // sequence gets f.IncrementedValue while InvoiceNo is left as
                                // supplied.
                                if( autoIncrementFields.LoadByDocTypeIdAndFieldType( curXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both ) )
                                {
                                    // only auto increment fields
                                    foreach( DocTypeField f in autoIncrementFields )
                                    {
                                        if( f.AutoIncrement.Value )
                                        {
                                            if( !postCaptureFields.ContainsKey( f.Id.Value ) )
                                            {
                                                postCaptureFields.Add( f.Id.Value, f.IncrementedValue.ToString() );
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region CREATE QCARD
                                // A new QCard is filled by one of the two atomic setters depending
                                // on destination. Catalog passes the folder and file name
                                // overrides; PostScan passes the post-scan queue instead.
                                QCard card = new QCard();

                                card.AddNew();
                                if( curXmlDescriptor.Destination == XmlDescriptor.DestinationType.Catalog )
                                {
                                    card.SetCreatePreCaptureAtomic(
                                        null,
                                        batchUser.Id.Value,
                                        curXmlDescriptor.DocTypeId,
                                        postCaptureFields,
                                        new Dictionary<Guid, Guid>(),
                                        new Dictionary<Guid, Guid>(),
                                        0,
                                        this._jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value,
                                        this._jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value,
                                        WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
                                        curXmlDescriptor.FolderOverride,
                                        curXmlDescriptor.FileNameOverride,
                                        false );

                                    card.Save();
                                }
                                else if( curXmlDescriptor.Destination == XmlDescriptor.DestinationType.PostScan )
                                {
                                    card.SetCreateVersatileAtomic(
                                        null,
                                        batchUser.Id.Value,
                                        curXmlDescriptor.DocTypeId,
                                        curXmlDescriptor.PostScanQueue,
                                        postCaptureFields,
                                        new Dictionary<Guid, Guid>(),
                                        new Dictionary<Guid, Guid>(),
                                        0,
                                        this._jobProcessor.CaptureJob.DisableXmlOdbcLookup.Value,
                                        this._jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value,
                                        WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
                                        false );

                                    card.Save();
                                }
                                #endregion

                                #region ADD CAPTURE ITEMS
                                // All capture items for the batch are added inside one transaction
                                // scope, and Complete is called only after the QCard PDF, every
                                // linked file and the SystemStop card have been added.
                                using( var dtsUnprocessed = new DatabaseTransactionScope() )
                                {
                                    var captureJob = new CaptureJob();
                                    // Items are queued under the QCard capture job loaded for the
                                    // card's doc type, not under the email job running this
                                    // import; its Id and Priority are used for every item in the
                                    // batch.
                                    captureJob.LoadDatabaseQCardCaptureJob( card.DocTypeId.Value );

                                    #region QCARD PDF
                                    // Create a pdf of the QCard built from the xml...

                                    using( var contentStream = new MemoryStream() )
                                    {
                                        // Create the QCard pdf...
                                        var cardPdf = new QCardPdf();
                                        // Renders the saved card to PDF in memory; the Position
                                        // reset just after is needed so AddStreamCaptureItem reads
                                        // from the start rather than the end of what was written.
                                        cardPdf.CreateQCardPdf( card, contentStream, null, AutoPrintQCardOnOpen.NoPrint );

                                        contentStream.Position = 0;
                                        // Named after the descriptor, so order.xml yields
                                        // order.pdf.
                                        string contentFileName = Path.GetFileNameWithoutExtension( xmlFile ) + ".pdf";

                                        // Counted before the add so the 25 MB cap in ImportEmails
                                        // includes it.
                                        this._bytesAddedToDB += contentStream.Length;
                                        // The QCard PDF goes first in the batch and carries the
                                        // card id, the message date and the email capture fields.
                                        AddStreamCaptureItem(
                                            contentFileName,
                                            e.EmailDate,
                                            captureJob.Id.Value,
                                            batchId,
                                            false,
                                            card.Id,
                                            false,
                                            contentStream,
                                            postCaptureCellSpacedFields,
                                            captureJob.Priority.Value );
                                    }
                                    #endregion

                                    #region LINKED FILES

                                    // Add each linked file to the capture queue...
                                    foreach( string file in outputItems )
                                    {
                                        // Each linked file is measured from its working-folder
                                        // copy and queued with the same batch id and email fields,
                                        // but no card id.
                                        this._bytesAddedToDB += new FileInfo( file ).Length;
                                        AddFileCaptureItem(
                                            file,
                                            e.EmailDate,
                                            captureJob.Id.Value,
                                            batchId,
                                            false,
                                            null,
                                            false,
                                            postCaptureCellSpacedFields,
                                            captureJob.Priority.Value );
                                    }
                                    #endregion

                                    #region SENDING THE QCARD TO THE CLIENT!!!

                                    #region XML RESERVE #102
                                    // A reserved SystemStop card is rendered and queued last in
                                    // the batch with the same batch id; it carries no email
                                    // fields.
                                    using( var contentStream = new MemoryStream() )
                                    {
                                        // supply the client with the actual QCard...
                                        var xmlCard = new QCard();
                                        xmlCard.LoadCustom( QCardReserved.SystemStop );

                                        // Create the QCard pdf...
                                        var xmlQCardPdf = new QCardPdf();
                                        xmlQCardPdf.CreateQCardPdf( xmlCard, contentStream, null, AutoPrintQCardOnOpen.NoPrint );

                                        contentStream.Position = 0;

                                        // Uses the same descriptor-based file name as the first
                                        // QCard PDF, so both stream items in a batch share a name.
                                        string contentFileName = Path.GetFileNameWithoutExtension( xmlFile ) + ".pdf";

                                        // Also counted toward the per-pass 25 MB cap.
                                        this._bytesAddedToDB += contentStream.Length;
                                        AddStreamCaptureItem(
                                            contentFileName,
                                            e.EmailDate,
                                            captureJob.Id.Value,
                                            batchId,
                                            true,
                                            xmlCard.Id,
                                            false,
                                            contentStream,
                                            null,
                                            captureJob.Priority.Value );
                                    }
                                    #endregion

                                    #endregion

                                    // Reached only when every add above succeeded.
                                    dtsUnprocessed.Complete();
                                }
                                #endregion
                            }
                            else if( curXmlDescriptor.ProcessingType == CaptureProcessingType.Express )
                            {
                                #region AUTO INCREMENT FIELD
                                // Auto-Increment any auto-incrementing fields.
                                // Adds an incremented value when none was supplied
                                DocTypeFieldCollection autoIncrementFields = new DocTypeFieldCollection();
                                // Same auto-increment fill as in Direct: only AutoIncrement fields
                                // missing from the XML get a generated value.
                                if( autoIncrementFields.LoadByDocTypeIdAndFieldType( curXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both ) )
                                {
                                    // which fields are auto incrementing
                                    foreach( DocTypeField f in autoIncrementFields )
                                    {
                                        if( f.AutoIncrement.Value )
                                        {
                                            // if the value wasn't already supplied
                                            if( !postCaptureFields.ContainsKey( f.Id.Value ) )
                                            {
                                                postCaptureFields.Add( f.Id.Value, f.IncrementedValue.ToString() );
                                            }
                                        }
                                    }
                                }

                                // add supplied values as new field choices
                                DocTypeFieldCollection autoIncrementFields2 = new DocTypeFieldCollection();
                                // Loaded again with the same criteria. Each field that now has a
                                // value and allows new entries gets that value added as a choice,
                                // including values generated just above.
                                autoIncrementFields2.LoadByDocTypeIdAndFieldType( curXmlDescriptor.DocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both );
                                // which fields exist
                                foreach( DocTypeField f in autoIncrementFields2 )
                                {
                                    if( postCaptureFields.ContainsKey( f.Id.Value ) )
                                    {
                                        // only for fields that allow new entries
                                        if( f.AddNewEntry.GetValueOrDefault() )
                                        {
                                            // Called on the collection with the field's current
                                            // value and id; fields without AddNewEntry, or null
                                            // AddNewEntry, are skipped.
                                            autoIncrementFields2.UpdateFieldChoices( postCaptureFields[ f.Id.Value ], f.Id.Value, true, null, null );
                                        }
                                    }
                                }
                                #endregion

                                #region OVERRIDE FIELD VALUES FROM EMAIL IF MISSING

                                // Runs after the choice update, so values filled from the email
                                // are not added as field choices. XML values win whenever present:
                                // XML Subject "" with email "Hello" gives "Hello", while XML
                                // Subject "Order" stays "Order".
                                foreach( KeyValuePair<Guid, string> postCaptureCellSpacedField in postCaptureCellSpacedFields )
                                {
                                    if( !postCaptureFields.ContainsKey( postCaptureCellSpacedField.Key ) || string.IsNullOrEmpty( postCaptureFields[ postCaptureCellSpacedField.Key ] ) )
                                    {
                                        postCaptureFields[ postCaptureCellSpacedField.Key ] = postCaptureCellSpacedField.Value;
                                    }
                                }

                                #endregion

                                // Only the first linked file is captured; a descriptor with no
                                // files throws on outputItems[0] and is sent to the unprocessable
                                // folder by the outer catch.
                                if( curXmlDescriptor.Destination == XmlDescriptor.DestinationType.Catalog )
                                {
                                    #region CAPTURE THE DOCUMENT
                                    // capture the first linked file as a document, through its capture form when one is named...
                                    using( var fileStream = new FileStream( outputItems[ 0 ], FileMode.Open, FileAccess.Read, FileShare.Read ) )
                                    {
                                        // Stays null unless the override is exactly a backslash or
                                        // a relative path; any other rooted override leaves it
                                        // null.
                                        string folderOverride = null;

                                        if( curXmlDescriptor.FolderOverride != null )
                                        {
                                            // A bare "\" or a relative path is taken relative to the catalog's capture base path...
                                            if( curXmlDescriptor.FolderOverride == @"\" || !Path.IsPathRooted( curXmlDescriptor.FolderOverride ) )
                                            {
                                                var catalog = new Catalog();
                                                catalog.LoadCustom( curXmlDescriptor.CatalogName );
                                                // Outer whitespace and leading or trailing slashes
                                                // are stripped before combining with the catalog's
                                                // capture base path. For example, "Invoices\2024\"
                                                // becomes base\Invoices\2024, and a bare "\" trims
                                                // to "" and yields the base path itself.
                                                folderOverride = curXmlDescriptor.FolderOverride.Trim().Trim( '\\', '/' ).Trim();
                                                folderOverride = Path.Combine( catalog.CaptureBaseDestinationPath, folderOverride );
                                            }
                                        }

                                        // -1 or lower in the descriptor means unknown and is
                                        // passed as null.
                                        int? totalPages = null;
                                        if( curXmlDescriptor.TotalPages > -1 )
                                        {
                                            totalPages = curXmlDescriptor.TotalPages;
                                        }

                                            var docTypeCaptureForm = new DocTypeCaptureForm();
                                            // The capture-form path needs both a form name and a
                                            // successful load of that form for the doc type;
                                            // otherwise the file is captured as a plain electronic
                                            // document. Only the electronic branch passes
                                            // folderOverride and FileNameOverride.
                                            if( !string.IsNullOrEmpty( curXmlDescriptor.CaptureForm ) && docTypeCaptureForm.LoadByDocTypeAndName( curXmlDescriptor.DocTypeId, curXmlDescriptor.CaptureForm ) )
                                            {
                                            // Load doctype fields
                                            var docTypeFields = new DocTypeFieldCollection();
                                            // The doc type's search fields are handed to the form
                                            // processor along with the uploaded file.
                                            docTypeFields.LoadByDocTypeIdAndFieldType(
                                                docTypeId: curXmlDescriptor.DocTypeId,
                                                fieldType: DocTypeFieldType.Search,
                                                lineItemFieldTypes: DocTypeFieldLineItemType.Both );

                                            // Get cscMaps and remove form fields from postCaptureFields
                                            var cscMaps = new Dictionary<string, string>();
                                            int minimumAnnotations = 0;
                                            bool disableQCard = false;

                                            // Reads the uploaded file through the named form. It
                                            // fills cscMaps, may update postCaptureFields and
                                            // minimumAnnotations through ref, and returns the
                                            // stream that is stored instead of the original file.
                                            MemoryStream revStream =
                                                DocTypeCaptureForm.ProcessExistingCaptureFormUpload( 
                                                    curXmlDescriptor.DocTypeId, 
                                                    docTypeCaptureForm.FormTypeEnum, 
                                                    fileStream,
                                                    Stream.Null,
                                                    docTypeFields, 
                                                    ref cscMaps, 
                                                    ref postCaptureFields, 
                                                    docTypeCaptureForm.SubmitButtonName,
                                                    docTypeCaptureForm.AllowRevisionsByAnnotationsOnly.Value,
                                                    docTypeCaptureForm.MinimumAnnotations,
                                                    ref minimumAnnotations,
                                                    ref disableQCard );
                                                {
                                                    // Both redaction maps are passed empty, so no
                                                    // redaction items are requested for form captures.
                                                    Dictionary<Guid, Guid> redactionItemsToCreateByProfileId = new Dictionary<Guid, Guid>();
                                                    Dictionary<Guid, Guid> redactionItemsToCreateByTemplateId = new Dictionary<Guid, Guid>();

                                                    // store the file in the Document Archive and assign Capture Form Values
                                                    Document.CaptureFormDocument(
                                                        null,
                                                        docTypeCaptureForm.Id.Value,
                                                        docTypeCaptureForm.NameAsFilename,
                                                        revStream,
                                                        postCaptureFields,
                                                        redactionItemsToCreateByProfileId,
                                                        redactionItemsToCreateByTemplateId,
                                                        cscMaps,
                                                        minimumAnnotations,
                                                        batchUser,
                                                        "CaptureService",
                                                        null,
                                                        QCardCodingTime.PreCapture,
                                                        totalPages,
                                                        null );
                                                }
                                            }
                                            else
                                            {
                                                // The stored name is the original attachment name
                                                // from FilePaths[0], not the numbered working copy,
                                                // while the content comes from the working copy
                                                // opened above.
                                                Document.CaptureElectronicDocument(
                                                    null,
                                                    curXmlDescriptor.DocTypeId,
                                                    Path.GetFileName( curXmlDescriptor.FilePaths[ 0 ] ),
                                                    fileStream,
                                                    postCaptureFields,
                                                    new Dictionary<Guid, Guid>(),
                                                    new Dictionary<Guid, Guid>(),
                                                    batchUser,
                                                    "CaptureService",
                                                    folderOverride,
                                                    curXmlDescriptor.FileNameOverride,
                                                    fileStream.Length,
                                                    WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
                                                    this._jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value,
                                                    LogEntry.CaptureActionType.CaptureJobXML,
                                                    QCardCodingTime.PreCapture,
                                                    this._jobProcessor.Edition,
                                                    true,
                                                    totalPages,
                                                    null,
                                                    true,
                                                    null );
                                            }
                                        }
                                    #endregion
                                }
                                else if( curXmlDescriptor.Destination == XmlDescriptor.DestinationType.PostScan )
                                {
                                    #region POST SCAN QUEUE - MOVE TO THE POST QUEUE FOLDER TO KICK OFF THE WORKFLOW TRIGGER!
                                    // The file goes into a per-user subfolder of the system
                                    // post-scan queue, named as the user's DomainUserName with
                                    // invalid path characters replaced by "_", then "_" and the
                                    // user's Guid; the folder is created on first use.
                                    var systemFolders = new SystemFolders();
                                    var postScanPath = systemFolders.PostScanQueue;
                                    postScanPath = Path.Combine( 
                                        postScanPath, 
                                        PathUtility.SubstituteInvalidPathChars( batchUser.DomainUserName, "_" ) + "_" + batchUser.Id.Value.ToString() );

                                    if( !Directory.Exists( postScanPath ) )
                                    {
                                        Directory.CreateDirectory( postScanPath );
                                    }

                                    // Starts from the original attachment name, which the doc
                                    // type's file build rules may rewrite using the field values;
                                    // the combined path is then passed through
                                    // FilePath.ConstructFilePath with true.
                                    string newFileName = Path.GetFileName( curXmlDescriptor.FilePaths[ 0 ] );
                                    newFileName = DocTypeFileBuildItemCollection.BuildFileName( curXmlDescriptor.DocTypeId, postCaptureFields, newFileName, null );
                                    string operatorFileName = FilePath.ConstructFilePath( Path.Combine( postScanPath, newFileName ), true );

                                    // Copy the file
                                    LogEntry postEntry;
                                    // The queue record is saved and its coding-queue arrival
                                    // command is created before the file copy. If the copy fails,
                                    // the partly written file is removed and the exception
                                    // rethrown, so Complete is skipped and the outer catch sends
                                    // everything to the unprocessable folder.
                                    using( var dtsAlterCfss = new DatabaseTransactionScope() )
                                    {
                                        // Defaults to 1. The descriptor's TotalPages wins when it
                                        // is 0 or more; otherwise the page count is read from the
                                        // file only when the extension is exactly ".pdf", so
                                        // ".PDF" keeps 1.
                                        int totalPages = 1;
                                        if( curXmlDescriptor.TotalPages > -1 )
                                        {
                                            totalPages = curXmlDescriptor.TotalPages;
                                        }
                                        else if( Path.GetExtension( outputItems[ 0 ] ) == ".pdf" )
                                        {
                                            try
                                            {
                                                // A null document or a read error leaves totalPages
                                                // at 1 instead of failing the capture.
                                                using( PDFDocument doc = FileConverter.OpenPdfDocumentWithRepair( outputItems[ 0 ] ) )
                                                {
                                                    if( doc != null )
                                                    {
                                                        totalPages = doc.Pages.Count;
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                // continue with total pages at "1" if there's an issue reading the doc
                                            }
                                        }

                                        var pscDoc = PostScanDocument.AddDocToPostScanQueue(
                                            null,
                                            curXmlDescriptor.DocTypeId,
                                            curXmlDescriptor.PostScanQueue,
                                            batchUser.Id.Value,
                                            batchUser.Id.Value, 
                                            batchUser.DomainUserName,
                                            operatorFileName,
                                            postCaptureFields,
                                            totalPages,
                                            WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
                                            null );

                                        // Saved before the command below, because that command
                                        // needs the record's Id.
                                        pscDoc.Save();

                                        // Queue the coding queue arrival command for the document
                                        WorkflowTrigger.CreateCodingQueueArrivalServiceCommand(
                                            pscDoc.Id.Value,
                                            pscDoc.UpToDocTypeByDocTypeId.CatalogId.Value,
                                            pscDoc.DocTypeId.Value,
                                            WorkflowTrigger.TriggerType.CaptureSourceType.CaptureJobXml,
                                            pscDoc.DocumentPath,
                                            postCaptureFields,
                                            new Dictionary<Guid, Guid>(),
                                            new Dictionary<Guid, Guid>(),
                                            pscDoc.UserId.Value,
                                            this._jobProcessor.CaptureJob.DisableXmlWorkflowProcessing.Value,
                                            this._jobProcessor.Edition );

                                        try
                                        {
                                            // The copy fails if operatorFileName already exists,
                                            // since overwrite is not requested.
                                            File.Copy( outputItems[ 0 ], operatorFileName );
                                        }
                                        catch
                                        {
                                            // delete the file from the filesystem if it copied but the transaction failed
                                            try
                                            {
                                                File.Delete( operatorFileName );
                                            }
                                            catch
                                            {
                                            }

                                            // Rethrowing keeps dtsAlterCfss from being completed.
                                            throw;
                                        }

                                        // The copy was successful, so create the thumbnail while the transaction lock is still open
                                        pscDoc.CreateThumbnail( operatorFileName );

                                        // Completed only after the record, the command, the copy
                                        // and the thumbnail all succeeded.
                                        dtsAlterCfss.Complete();
                                    }

                                    #region LOG THIN ENTRY
                                    // The log entry is written after the transaction closes, and a
                                    // failed save is ignored, so a logging error cannot send an
                                    // already-queued document to the unprocessable folder.
                                    postEntry = new LogEntry();
                                    postEntry.AddNew();
                                    postEntry.Action = LogEntry.CaptureActionType.CaptureJobXML.ToString();
                                    postEntry.CodingTimeEnum = QCardCodingTime.PostCapture;
                                    postEntry.UserId = batchUser.Id.Value;
                                    postEntry.DomainUserName = batchUser.DomainUserName;
                                    postEntry.IPAddress = "CaptureService";
                                    postEntry.DocumentPath = operatorFileName;
                                    try
                                    {
                                        postEntry.Save();
                                    }
                                    catch
                                    {
                                    }
                                    #endregion
                                    #endregion
                                }
                            }
                        }
                        catch( Exception ex )
                        {
                            // Write the files and linked file to the unprocessable folder...
                            XmlDescriptorFolderItemImporter.SendXmlAndFilesToUnprocessed(
                                xmlFileToSend: xmlFile,
                                attachedFilesToSend: outputItems,
                                unprocessableFolderBase: this._jobProcessor.UnprocessableFolderBase,
                                unprocessedType: UnprocessedType.XmlDescriptorError,
                                xmlDescriptor: curXmlDescriptor,
                                errorReason: ex.Message );
                        }

                        // always delete processed files... (even if they failed to process...)

                        #region DELETE XML LIST
                        try
                        {
                            // Remove the xml list file
                            File.Delete( xmlFile );
                        }
                        catch
                        {
                        }
                        #endregion
                        #region DELETE LINKED FILES
                        // Working copies of linked files are removed whether capture succeeded or
                        // failed; errors are ignored, and a leftover numbered file is deleted
                        // before reuse by a later descriptor.
                        foreach( string outputItem in outputItems )
                        {
                            // Remove the linked file
                            try
                            {
                                File.Delete( outputItem );
                            }
                            catch
                            {
                            }
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// Progress callback wired to the POP3 and IMAP clients. Setting Abort cancels the transfer
        /// in progress when the job processor reports an abort; ImportEmails also checks for abort
        /// between messages.
        /// </summary>
        void OnPercentDone( object sender, PercentDoneEventArgs args )
        {
            if( this._jobProcessor.CheckForAbort() )
            {
                args.Abort = true;
            }
        }
    }
}
