/*
 * Checks that the two factory methods return the exact importer and document-builder types
 * expected for jobs made by TestJobs.Processor. Each theory row is one combination of input
 * source, descriptor type and processing type. The processor handed to the factory is the only
 * input, so the choice is exercised only through the three job enums set there.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CaptureService.JobProcessors.DocumentBuilders;
using Dravobex.ContentCentral.CaptureService.JobProcessors.Importers;
using Xunit;

namespace Dravobex.ContentCentral.CaptureService.Tests
{
    /// <summary>Which importer and which document builder a job gets, by its input source, descriptor and processing type.</summary>
    public class JobSetupTests
    {
        /// <summary>
        /// Assert.IsType demands the exact runtime type, so a factory that returned a subclass of
        /// the expected importer would fail the row. For the same source, the Xml descriptor
        /// expects its own importer while the other descriptors share one: Email with QCard expects
        /// EmailItemImporter, but Email with Xml expects XmlDescriptorEmailItemImporter.
        /// </summary>
        [Theory]
        [InlineData(CaptureInputSource.Folder, CaptureDescriptorType.None, typeof(FolderItemImporter))]
        [InlineData(CaptureInputSource.Folder, CaptureDescriptorType.QCard, typeof(FolderItemImporter))]
        [InlineData(CaptureInputSource.Folder, CaptureDescriptorType.Zonal, typeof(FolderItemImporter))]
        [InlineData(CaptureInputSource.Folder, CaptureDescriptorType.Xml, typeof(XmlDescriptorFolderItemImporter))]
        [InlineData(CaptureInputSource.Email, CaptureDescriptorType.QCard, typeof(EmailItemImporter))]
        [InlineData(CaptureInputSource.Email, CaptureDescriptorType.Xml, typeof(XmlDescriptorEmailItemImporter))]
        [InlineData(CaptureInputSource.Database, CaptureDescriptorType.QCard, typeof(DatabaseItemImporter))]
        public void TheImporterFollowsTheInputSourceAndDescriptor(CaptureInputSource source, CaptureDescriptorType descriptor, Type importer)
        {
            // Processing type is held at Image because only the source and the descriptor vary in
            // this theory.
            var processor = TestJobs.Processor(source, descriptor, CaptureProcessingType.Image);

            Assert.IsType(importer, ItemImporterBase.CreateInstance(processor));
        }

        /// <summary>
        /// Here the source is held at Folder and the descriptor varies with the processing type;
        /// None alone gives different builders for Image and Electronic.
        /// </summary>
        [Theory]
        [InlineData(CaptureDescriptorType.None, CaptureProcessingType.Image, typeof(NoDescriptorImageDocumentBuilder))]
        [InlineData(CaptureDescriptorType.None, CaptureProcessingType.Electronic, typeof(ElectronicDocumentBuilder))]
        [InlineData(CaptureDescriptorType.QCard, CaptureProcessingType.Image, typeof(QCardDescriptorImageDocumentBuilder))]
        [InlineData(CaptureDescriptorType.Zonal, CaptureProcessingType.Image, typeof(ZonalDescriptorDocumentBuilder))]
        [InlineData(CaptureDescriptorType.Xml, CaptureProcessingType.Electronic, typeof(XmlDescriptorDocumentBuilder))]
        public void TheDocumentBuilderFollowsTheDescriptorAndProcessingType(CaptureDescriptorType descriptor, CaptureProcessingType processing, Type builder)
        {
            var processor = TestJobs.Processor(CaptureInputSource.Folder, descriptor, processing);

            Assert.IsType(builder, DocumentBuilderBase.CreateInstance(processor));
        }
    }
}
