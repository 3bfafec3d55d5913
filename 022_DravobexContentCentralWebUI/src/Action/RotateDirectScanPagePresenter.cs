/*
 * Rotates the direct-scan images for either one content item or each selected card, and queues a
 * client script that refreshes each card's thumbnail. For non-Ajax requests the constructor does
 * all the work: it checks the content location and the direct-scan session id, then calls
 * ProcessItem once per item. ProcessItem finds the item's image file in the session's app-data
 * directory and passes it to PerformImageRotation, which loads, rotates and saves the file in
 * place with GdPicture. ProcessItem then sends a base64 thumbnail of the saved file to the view.
 */
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.CaptureNew;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Utility;
using System.IO;
using GdPicture14;
using System.Drawing;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class RotateDirectScanPagePresenter : LocalUserControlMaterialDesignPresenter
    {
        public RotateDirectScanPagePresenter(RotateDirectScanPageView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            
            // For Ajax construction nothing below runs: no checks are made and no files are
            // touched.
            if (!isAjax)
            {
                if (_localView.ContentLocation == null) throw new Exception(Resources.exception_CannotDetermineContentLocation);
                
                // The session id is read from the form data given to the base presenter. Without
                // it the session directory cannot be found, so construction stops with
                // MissingFieldException.
                Guid? directScanSessionId = KeyValueUtility.GetDirectScanSessionGuidFromCollection(_formData);
                
                if (directScanSessionId == null) throw new System.MissingFieldException(Resources.exception_DirectScanSessionCannotBeDetermined);

                string errorReport = null;
                int itemsNotRemoved = 0;
                var successfullyHandledContentItemAndCardIds = new List<Guid>();

                // A single ContentItemId takes precedence; the selected cards are used only when
                // it is null.
                if (_localView.ContentItemId != null)
                {
                    ProcessItem(ref errorReport, ref itemsNotRemoved, successfullyHandledContentItemAndCardIds, directScanSessionId.Value, _localView.ContentItemId.Value);
                }
                else
                {
                    IEnumerable<string> cardIds = this.GetSelectedCardIds();

                    foreach (string cardId in cardIds)
                    {
                        // Each card id is converted to the item guid whose file name pattern is
                        // looked up.
                        Guid actionItemId = this.GetActionItemGuidFromCardId(cardId);
                        ProcessItem(ref errorReport, ref itemsNotRemoved, successfullyHandledContentItemAndCardIds, directScanSessionId.Value, actionItemId);
                    }
                }
            }
        }

        private void ProcessItem(ref string errorReport, ref int itemsNotRemoved, List<Guid> successfullyHandledContentItemAndCardIds, Guid directScanSessionId, Guid contentItemId)
        {
            #region Rotate picture
            string wildcardFileName = DirectScanHelper.GetWildcardFileNameForCardId(contentItemId);
            // Only files in this session's directory that match the item's wildcard pattern are
            // considered. When nothing matches, matchingFiles[0] throws IndexOutOfRangeException.
            string[] matchingFiles = Directory.GetFiles(DirectScanHelper.GetAppDataDirectoryForDirectScanSession(directScanSessionId), wildcardFileName);

            // Rotate the image 90 degrees
            PerformImageRotation(matchingFiles[0]);

            // Refresh the thumbnail in the UI
            byte[] originalImageBytes = File.ReadAllBytes(matchingFiles[0]);
            // The bytes are read after rotation, so the thumbnail shows the image as it was just
            // saved.
            Size imageSize;
            // This produces one call per item, such as dsUpdateContentCardImage('<item guid>',
            // '<thumbnail source>', 120, 90);. The width and height are those reported through
            // imageSize.
            _localView.AddScriptContentToInitialScriptsContainer(string.Format("dsUpdateContentCardImage('{0}', '{1}', {2}, {3});", contentItemId, DirectScanOutputPresenter.CreateBase64ThumbnailImageSource(originalImageBytes, out imageSize), imageSize.Width, imageSize.Height));
            #endregion
        }

        private void PerformImageRotation(string filePath)
        {
            GdImage gdImage = new GdImage();

            int imgID = 0;

            try
            {
                // LoadImage returns the handle that the later calls use. If it throws, imgID stays
                // 0, which tells the catch block there is nothing to release.
                imgID = gdImage.LoadImage(filePath);
                // Rotate90FlipNone turns the image 90 degrees clockwise with no flip.
                gdImage.RotateImage(imgID, RotateFlipType.Rotate90FlipNone);
                DirectScanHelper.SaveFormatType format = DirectScanHelper.GetFormatFromFileExtension(filePath);
                // The save format comes from the file's own extension, so the file is rewritten in
                // place in the same format.
                DirectScanHelper.SaveGdPictureImageAccordingToFormat(gdImage, imgID, filePath, format);

                // On success the handle is released here; on failure it is released in the catch
                // block instead.
                gdImage.ReleaseImage(imgID);
            }
            catch (Exception)
            {
                // Exceptions are not rethrown. The caller goes on and builds the thumbnail from
                // whatever file is on disk.
                try
                {
                    if (imgID != 0)
                        gdImage.ReleaseImage(imgID);

                    // Forces a garbage collection and waits for pending finalizers before the
                    // method returns.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch { /* Everything's already been released */ }
            }
        }
        #region Private properties
        
        /// <summary>
        /// Typed reference to the view, set in the constructor. It supplies the content location
        /// and item id and receives the script output.
        /// </summary>
        private RotateDirectScanPageView_I _localView
        {
            get; 
            set;
        }
        #endregion
    }
}
