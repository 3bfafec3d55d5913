/*
 * Reads the text of one field zone on one page through an OCR plugin. The page image is written to
 * a TIFF in the working folder, and the zone is wrapped as a single OcrZone. The plugin then reads
 * that file. Afterwards the TIFF is deleted and the text is either cut down by the zone's regular
 * expression or trimmed. A null return means the configured pattern did not match the OCR text.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.OcrPlugins;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    public class PluginZonalOcrProcessor : ZonalOcrProcessor
    {
        /// <summary>
        /// The plugin that reads text from the zones; it is used by every call for this processor's
        /// lifetime.
        /// </summary>
        protected OcrPlugin _ocrPlugin;

        //************************************************************************

        public PluginZonalOcrProcessor(OcrPlugin ocrPlugin, string workingFolder)
            : base(workingFolder)
        {
            _ocrPlugin = ocrPlugin;
        }

        //************************************************************************

        public override RecognitionZone PerformZonalRecognition(DocTypeFieldRecognitionZone zone, CaptureJobSinglePageImageItem page)
        {
            //************************************
            string tiffFilePathName = this.PrepareImageForPlugin(page);
            
            //************************************
            List<DocTypeFieldRecognitionZone> captureZones = new List<DocTypeFieldRecognitionZone>();
            captureZones.Add(zone);
            // The zone goes into a one-element list because the conversion helper and the plugin
            // both take lists, so tempOcrZones[0] is always the given zone.
            List<OcrZone> tempOcrZones = this.DocTypeFieldRecognitionZones2OcrZones(captureZones);

            //************************************
            this._ocrPlugin.PerformZonalOcr(tiffFilePathName, tempOcrZones, page.CaptureJobSinglePageImageItemData.ItemOcrXml);
            // Built after the plugin call from the same OcrZone object that was passed to it.
            RecognitionZone result = new RecognitionZone(tempOcrZones[0]);

            try
            {
                // Failures to delete are swallowed so a leftover temp file cannot fail
                // recognition; the next call writes the same path anyway.
                File.Delete(tiffFilePathName);
            }
            catch { }
            
            //************************************
            if (zone.UseRegularExpression.GetValueOrDefault(false) && zone.RegularExpression != null && zone.RegularExpression.Trim() != "")
            {
                Regex reg = new Regex(zone.RegularExpression);
                // A Match has one capture when it succeeds and none when it fails, so this returns
                // null exactly when the pattern finds nothing in the text.
                if (reg.Match(result.Result).Captures.Count != 1)
                    return null;

                // Keeps only the matched part: the pattern \d+ on "Inv 1234 A" gives "1234".
                result.Result = reg.Match(result.Result).Captures[0].Value;
            }
            else
            {
                // With no usable pattern, only the surrounding whitespace is removed.
                result.Result = result.Result.Trim();
            }

            return result;
        }

        //************************************************************************

        private string PrepareImageForPlugin(CaptureJobSinglePageImageItem spi)
        {
            // The name is fixed as zonal.tif in the working folder, so each call overwrites the
            // previous image.
            string result = Path.Combine(this._workingFolder, "zonal");
            result += ".tif";
            spi.ItemDataCcittGroup4ToFile(result, true);
            return result;
        }
    }
}
