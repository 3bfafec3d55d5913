/*
 * Builds a PDF from a collection of captured page items by handing them to the OCR plugin. The
 * abstract PdfBuilder holds the working folder, and its factory returns the plugin-backed
 * implementation, which logs how long the build took.
 */
using System;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using GdPicture14;
using Dravobex.ContentCentral.OcrPlugins;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
    public abstract class PdfBuilder
    {
        protected string _workingFolder;

        protected PdfBuilder(string workingFolder)
        {
            this._workingFolder = workingFolder;
        }

        public abstract void BuildPdf(CaptureJobSinglePageImageItemCollection pages, string outputFilePath, bool generatePDFA);

        /// <summary>
        /// Returns a PluginPdfBuilder whatever plugin or folder is passed.
        /// </summary>
        public static PdfBuilder CreatePluginInstance(OcrPlugin ocrPlugin, string workingFolder)
        {
            return new PluginPdfBuilder(ocrPlugin, workingFolder);
        }
    }

    public class PluginPdfBuilder : PdfBuilder
    {
        protected OcrPlugin _ocrPlugin;

        public PluginPdfBuilder(OcrPlugin ocrPlugin, string workingFolder)
            : base(workingFolder)
        {
            this._ocrPlugin = ocrPlugin;
        }

        /// <summary>
        /// pages[0] is read for the opening log entry before the plugin is called, so the
        /// collection is expected to hold at least one page. The elapsed time comes from wall-clock
        /// DateTime.Now and is logged rounded to whole seconds.
        /// </summary>
        public override void BuildPdf(CaptureJobSinglePageImageItemCollection pages, string outputFilePath, bool generatePDFA)
        {
            DateTime start = DateTime.Now;

            LogHelper.Log(" Building Capture Job Input Item Id " + pages[0].CaptureJobInputItemId.ToString() + " and Capture Job Single Page Image Item Id " + pages[0].Id.ToString(), System.Diagnostics.TraceEventType.Verbose, "Capture Service");

            _ocrPlugin.BuildPdf(pages, _workingFolder, outputFilePath, generatePDFA);

            DateTime stop = DateTime.Now;

            LogHelper.Log("Building " + Path.GetFileName(outputFilePath) + " took " + stop.Subtract(start).TotalSeconds.ToString("0") + " seconds to perform and contained " + pages.Count.ToString() + " pages", System.Diagnostics.TraceEventType.Verbose, "PDF");
        }
    }
}
