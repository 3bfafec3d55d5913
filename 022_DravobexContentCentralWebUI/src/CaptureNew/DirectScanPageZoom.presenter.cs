/*
 * Builds the zoom view for one scanned page. It finds the image file saved for a direct-scan
 * session and card, then embeds that file in the page as a base64 data URI. All the work happens
 * in the constructor, and only for non-AJAX requests; the AJAX content call returns null. Any
 * failure, such as a missing session id or not exactly one matching file, is caught and passed to
 * the view's LogAndShowException instead of propagating.
 */
using System;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System.Collections.Specialized;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;
using System.IO;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public class DirectScanPageZoomPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// The session id is read through the base class's _formData, and the card id from the
        /// formData argument itself. On a normal load both come from the query string.
        /// </summary>
        public DirectScanPageZoomPresenter(DirectScanPageZoomView_I view, NameValueCollection formData = null, bool isAjax = false)
        : base(view, formData, isAjax)
        {
            _localView = view;

            try
            {
                if(!isAjax)
                {
                    var directoryId = KeyValueUtility.GetDirectScanSessionGuidFromCollection(_formData);
                    // Without a session id there is no directory to search, so the constructor
                    // stops here and the error is shown in the view.
                    if(!directoryId.HasValue)
                    {
                        throw new MissingFieldException(Properties.Resources.exception_DirectScanSessionCannotBeDetermined);
                    }

                    var cardId = KeyValueUtility.GetContentItemGuidFromCollection(formData);
                    // When no card id is supplied, nothing is loaded and SetImageSource is never
                    // called.
                    if(cardId != null)
                    {
                        // Get the saved files for this session and card ID
                        var filePattern = DirectScanHelper.GetWildcardFileNameForCardId(cardId.Value);
                        var directory = DirectScanHelper.GetAppDataDirectoryForDirectScanSession(directoryId.Value);

                        var results = Directory.GetFiles(directory, filePattern);
                        // Zero matches and several matches are both rejected, because the pattern
                        // must identify a single image file.
                        if(results.Length != 1)
                        {
                            throw new MissingFieldException(Properties.Resources.exception_DirectScanUnableToFindSourceImageFile);
                        }

                        var sourceFilePath = results[0];
                        var formatForFile = DirectScanHelper.GetFormatFromFileExtension(sourceFilePath);
                        var formatPrefix = DirectScanHelper.GetBase64DataUriStartForFormat(formatForFile);

                        // The whole file is read into memory and encoded. Base64 makes the src
                        // about a third larger than the file: a 3 MB scan becomes roughly 4 MB of
                        // markup.
                        _localView.SetImageSource(formatPrefix + Convert.ToBase64String(File.ReadAllBytes(results[0])));
                    }
                }
            }
            catch(Exception ex)
            {
                _localView.LogAndShowException(ex);
            }
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }


        #region Private members

        /// <summary>
        /// Typed as the zoom view interface so the constructor can call SetImageSource on it.
        /// </summary>
        private DirectScanPageZoomView_I _localView { get; set; }

        #endregion //Private members
    }
}
