/*
 * Provides the builder that CreateInstance returns for jobs with an Xml descriptor. Its
 * BuildDocuments override has an empty body, so calling it changes no files or records.
 */
using System.Text;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging;
using Dravobex.ContentCentral.BusinessObjects.Imaging.FileConversion;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders
{
    public class XmlDescriptorDocumentBuilder : DocumentBuilderBase
    {
        #region Constructor

        public XmlDescriptorDocumentBuilder(JobProcessor jobProcessor) : base(jobProcessor) { }

        #endregion

        #region Methods

        public override void BuildDocuments()
        {
        }

        #endregion
    }
}
