/*
 * Base for zonal processors that read text by OCR. It turns stored field zones into OcrZones with
 * the same position and size. The source zone is kept as each OcrZone's tag so that a result can
 * be traced back to its field.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.OcrPlugins;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition
{
    public abstract class ZonalOcrProcessor : ZonalProcessorBase
    {
        //************************************************************************

        protected ZonalOcrProcessor(string workingFolder)
            : base(workingFolder)
        {
        }

        //************************************************************************

        protected OcrZone DocTypeFieldRecognitionZone2OcrZone(DocTypeFieldRecognitionZone zone)
        {
            // Each .Value throws InvalidOperationException if the zone has no left, top, width or
            // height.
            return new OcrZone(zone.LeftPosition.Value, 
                               zone.TopPosition.Value,
                               zone.Width.Value,
                               zone.Height.Value,
                               zone); //** TAG
        }
        
        //************************************************************************

        protected List<OcrZone> DocTypeFieldRecognitionZones2OcrZones(List<DocTypeFieldRecognitionZone> zones)
        {
            List<OcrZone> result = new List<OcrZone>();

            // The output matches the input one to one and in order, so an empty list gives an
            // empty list.
            foreach (DocTypeFieldRecognitionZone zone in zones)
            {
                result.Add(this.DocTypeFieldRecognitionZone2OcrZone(zone));
            }

            return result;
        }

    }
}
