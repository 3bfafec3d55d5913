/*
 * Removes metadata from a PDF read from one stream and writes the result to another, using
 * PDF4NET. TryStrip loads the document and swaps its information dictionary for a new one holding
 * only the parts the caller keeps. It then blanks the XMP metadata, saves, and logs a summary. Any
 * exception is logged and turned into a false return, so callers test the result instead of
 * catching. Both logging helpers swallow their own errors, so logging cannot change that result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using O2S.Components.PDF4NET;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Strips Document Information Dictionary metadata (Author/Title/Subject/Keywords/etc.
    /// and custom properties) and the XMP metadata stream from a PDF stream.
    /// </summary>
    public static class PdfMetadataStripper
    {
        // PDF4NET serial required for save operations.
        private const string PDF4NET_SERIAL = "PDF4NET-SERIAL-PLACEHOLDER";

        public static bool TryStrip( Stream input, Stream output, bool stripCustomProperties,
            bool stripStandardProperties )
        {
            if ( input == null ) throw new ArgumentNullException( "input" );
            if ( output == null ) throw new ArgumentNullException( "output" );
            // With neither flag set there is nothing to remove, so the method returns false before
            // reading input or writing output.
            if ( !stripCustomProperties && !stripStandardProperties ) return false;

            try
            {
                PDFDocument doc = new PDFDocument( input );
                doc.SerialNumber = PDF4NET_SERIAL;

                // customCount holds how many custom properties the source had, whether or not they
                // are stripped; it is used only in the log line.
                int customCount = 0;
                bool standardStripped = false;

                // Document Information dictionary: replace with a new PDFDocumentInformation
                // that keeps only what the caller asked to preserve.
                if ( doc.DocumentInformation != null )
                {
                    PDFDocumentInformation existing = doc.DocumentInformation;
                    // Starting from a new object means any field not copied below is left at the
                    // replacement's default rather than carried over.
                    PDFDocumentInformation replacement = new PDFDocumentInformation();

                    if ( existing.CustomProperties != null )
                        customCount = existing.CustomProperties.Count;

                    if ( !stripStandardProperties )
                    {
                        // Copy the well-known fields.
                        replacement.Author = existing.Author;
                        replacement.Subject = existing.Subject;
                        replacement.Keywords = existing.Keywords;
                        replacement.Title = existing.Title;
                        replacement.Creator = existing.Creator;
                    }
                    else
                        standardStripped = true;

                    // Custom properties are copied key by key into the replacement only when the
                    // caller keeps them; otherwise the replacement starts with none.
                    if ( !stripCustomProperties && existing.CustomProperties != null )
                    {
                        foreach ( string key in existing.CustomProperties.Properties )
                            replacement.CustomProperties[ key ] = existing.CustomProperties[ key ];
                    }

                    doc.DocumentInformation = replacement;
                }

                // Blank the XMP metadata stream so it doesn't keep the removed values.
                if ( doc.Metadata != null )
                    doc.Metadata.XMPMetadata = string.Empty;

                // Saving comes after both the dictionary swap and the XMP blanking, so the output
                // reflects both changes.
                doc.Save( output );

                // Reached only after a successful save, so a logged summary means the output was
                // written.
                LogStripped( stripCustomProperties, customCount, standardStripped );
                return true;
            }
            catch ( PDFInvalidPasswordException ex )
            {
                // A document the library cannot open for lack of a password ends the same way as
                // any other failure: logged, then false.
                LogException( ex );
                return false;
            }
            catch ( Exception ex )
            {
                LogException( ex );
                return false;
            }
        }

        private static void LogStripped( bool customStripped, int customCount, bool standardStripped )
        {
            try
            {
                LogHelper.Log( string.Format( "PDF metadata stripped (custom={0}, standard={1}, customPropCount={2}).",
                    customStripped, standardStripped, customCount ), TraceEventType.Information, "PDF" );
            }
            catch { /* logging must not throw */ }
        }

        private static void LogException( Exception ex )
        {
            try
            {
                LogHelper.Log( ex, TraceEventType.Warning, "PDF" );
            }
            catch { /* logging must not throw */ }
        }
    }
}
