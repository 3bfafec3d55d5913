/*
 * Chooses and constructs the document builder for a capture job, and gives every builder the job
 * processor it works on. CreateInstance switches on the job's descriptor type. Jobs with no
 * descriptor are further split by their processing type.
 */
using System;
using System.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    public abstract class DocumentBuilderBase
    {
        #region Constructor

        public DocumentBuilderBase(JobProcessor jobProcessor) { _jobProcessor = jobProcessor; }

        #endregion

        #region Fields

        /// <summary>
        /// Set once by the constructor, and read by subclasses for the capture job, working
        /// folders, OCR plugin and event writer.
        /// </summary>
        protected JobProcessor _jobProcessor;

        #endregion

        #region LogHelper

        /// <summary>
        /// When message is non-null, the exception is wrapped as the inner exception of a new one
        /// carrying message. Any error thrown while logging is swallowed, so reporting a failure
        /// never raises a second one.
        /// </summary>
        protected static void SafeLogException(Exception ex, string message)
        {
            try
            {
                LogHelper.Log(message == null ? ex : new Exception(message, ex), TraceEventType.Error, "Capture Service");
            }
            catch { }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when nothing matches: an unlisted descriptor type, or a descriptor type of
        /// None with a processing type other than Image or Electronic.
        /// </summary>
        public static DocumentBuilderBase CreateInstance(JobProcessor jobProcessor)
        {
            switch (jobProcessor.CaptureJob.DescriptorTypeEnum)
            {
                case CaptureDescriptorType.Zonal:
                    return new ZonalDescriptorDocumentBuilder(jobProcessor);
                case CaptureDescriptorType.None:
                    switch (jobProcessor.CaptureJob.ProcessingTypeEnum.Value)
                    {
                        case CaptureProcessingType.Image: return new NoDescriptorImageDocumentBuilder(jobProcessor);
                        case CaptureProcessingType.Electronic: return new ElectronicDocumentBuilder(jobProcessor);
                    }
                    // Reached only for a None descriptor whose processing type is neither Image
                    // nor Electronic, and it falls through to the null return.
                    break;
                case CaptureDescriptorType.QCard:
                    return new QCardDescriptorImageDocumentBuilder(jobProcessor);
                case CaptureDescriptorType.Xml:
                    return new XmlDescriptorDocumentBuilder(jobProcessor);
            }
            return null;
        }

        public abstract void BuildDocuments();

        #endregion
    }
}
