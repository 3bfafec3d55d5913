/*
 * Defines the contract each OCR engine DLL implements; OcrPlugin finds implementing types by this
 * interface's name and forwards every OCR and PDF call to one of them.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.OcrPlugins
{
	public interface IOcrPluginInterface
	{
		string OcrName();
		void PerformZonalOcr(string singlePageImagePath, List<OcrZone> zones, string ocrXml);
		XElement PerformPageOcr(Stream bitonalImageStream, Stream originalImageStream, bool zonalOcrRequired);
		void BuildPdf(CaptureJobSinglePageImageItemCollection pages, string workingFolder, string outputFilePath, bool generatePDFA);
		XElement GetEmptyOcrData();
	}
}
