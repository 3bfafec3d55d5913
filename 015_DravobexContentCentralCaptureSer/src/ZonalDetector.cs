/*
 * Walks the current capture job's pages that still need zonal detection and runs each barcode or
 * OCR recognition zone against the page image. Each non-empty result is stored as a new zonal
 * child row, then the page is marked complete and saved. DetectZonals drives the page loop and
 * calls RecognizeZoneUsingZonalProcessor for each zone. Barcode zones on one page share a single
 * barcode processor, while each OCR zone gets a fresh plugin processor. The barcode engine and
 * image-preparation settings are read from OcrSettings on first use and cached for the life of the
 * instance. A failing zone is logged and skipped so the remaining zones still run, and the abort
 * check runs after each page.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Imaging.Barcoding;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.CaptureService.JobProcessors.ZonalRecognition;
using System;
using System.Diagnostics;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// Determines and gathers field recognition zone data from captured images (CJSPII child CJSPIIZ rows).
	/// </summary>
	public class ZonalDetector
	{
		/// <summary>Instance of parent JobProcessor class - providing us access to working folder and the OCR plugin</summary>
		protected JobProcessor _jobProcessor;

		/// <summary>
		/// Null until BarcodeEngine or AdvancedImagePreparation is first read; afterwards these
		/// hold the cached OcrSettings values, so later changes to the settings are not seen by
		/// this instance.
		/// </summary>
		private BarcodeEngineKind? _barcodeEngine;
		private bool? _advancedImagePreparation;

		/// <summary>
		/// Instantiates a ZonalDetector so we can detect zones in doc type recognition templates
		/// </summary>
		/// <param name="jobProcessor">Job processor instance</param>
		public ZonalDetector(JobProcessor jobProcessor)
		{
			_jobProcessor = jobProcessor;
		}

		private BarcodeEngineKind BarcodeEngine
		{
			get
			{
				if (!_barcodeEngine.HasValue)
				{
					_barcodeEngine = new OcrSettings().BarcodeEngine;
				}
				return _barcodeEngine.Value;
			}
		}

		private bool AdvancedImagePreparation
		{
			get
			{
				if (!_advancedImagePreparation.HasValue)
				{
					_advancedImagePreparation = new OcrSettings().AdvancedImagePreparationEnabled;
				}
				return _advancedImagePreparation.Value;
			}
		}

		#region DetectZonals
		/// <summary>
		/// Detect zonals from recognition zones
		/// </summary>
		/// <param name="zones">Recognition zone collection</param>
		public void DetectZonals(DocTypeFieldRecognitionZoneCollection zones)
		{
			// A null or empty collection returns before any page is loaded, so no page is marked
			// complete.
			if (zones == null || zones.Count < 1)
			{
				return;
			}

			var spi = new CaptureJobSinglePageImageItem();

			// get all of our unprocessed/unzoned job pages (single page images - enumerated by this job)
			while (spi.LoadNextForZonalDetection(_jobProcessor.CaptureJob.Id.Value))
			{
				// Created by the first barcode zone on this page and reused by its later barcode
				// zones; it is reset to null for each page, so processors are never shared across
				// pages.
				ZonalBarcodeProcessor pageBarcodeProcessor = null;

				try
				{
					foreach (var z in zones)
					{
						// Barcode zones are matched by enum, OCR zones by string comparison; a
						// zone of any other type adds no row, but the page is still marked
						// complete.
						if (z.RecognitionTypeEnum == ZonalRecognitionType.Barcode)
						{
							try
							{
								RecognitionZone recognitionZone = RecognizeZoneUsingZonalProcessor(true, spi, z, ref pageBarcodeProcessor);
								// Any non-empty barcode result is kept, whereas OCR results at 754
								// must contain non-whitespace; in both cases the untrimmed value
								// is stored.
								if (recognitionZone != null && recognitionZone.Result.Length > 0)
								{
									// The new row is only added to the page's collection here; it
									// is written to storage by spi.Save below.
									CaptureJobSinglePageImageItemZonal czone = spi.CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.AddNew();
									czone.ZonalValue = recognitionZone.Result;
									czone.DocTypeFieldRecognitionZoneId = z.Id.Value;
								}
							}
							catch (Exception ex)
							{
								// log it for the operator
								string despite = Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_UnexpectedError;
								despite = despite + "== " + Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
								despite += ex.ToString();
								_jobProcessor.WriteEvent(despite, System.Diagnostics.EventLogEntryType.Error);
							}
						}
						else if (z.RecognitionType == ZonalRecognitionType.Ocr.ToString())
						{
							try
							{
								RecognitionZone recognitionZone = RecognizeZoneUsingZonalProcessor(false, spi, z, ref pageBarcodeProcessor);
								if (recognitionZone != null && recognitionZone.Result.Trim().Length > 0)
								{

									CaptureJobSinglePageImageItemZonal czone = spi.CaptureJobSinglePageImageItemZonalCollectionByCaptureJobSinglePageImageItemId.AddNew();
									czone.ZonalValue = recognitionZone.Result;
									czone.DocTypeFieldRecognitionZoneId = z.Id.Value;
								}
							}
							catch (Exception ex)
							{
								// log it for the operator
								string despite = Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_UnexpectedError;
								despite = despite + "== " + Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
								despite += ex.ToString();
								_jobProcessor.WriteEvent(despite, System.Diagnostics.EventLogEntryType.Error);
							}
						}
					} //handle zone

					// mark page complete
					spi.ZonalCheckComplete = true;
					// Runs even when some zones failed and were only logged, so such pages are
					// still saved as complete. If this save throws, the outer catch logs the error
					// and the loop continues.
					spi.Save();
				}
				catch (Exception ex)
				{
					// log unexpected error for operator
					string despite = Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_UnexpectedError;

					// Unlike the per-zone messages, this page-level message also appends every
					// inner exception.
					despite += Environment.NewLine + Environment.NewLine;
					despite += "== " + Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_Exception + " ==" + Environment.NewLine;
					despite += ex.ToString() + Environment.NewLine + Environment.NewLine;

					// add inner exceptions
					while (ex.InnerException != null)
					{
						ex = ex.InnerException;
						despite += "== " + Dravobex.ContentCentral.CaptureService.ResourceFiles.LocalizedResources.SR_CaptureService_InnerException + " ==" + Environment.NewLine;
						despite += ex.ToString() + Environment.NewLine + Environment.NewLine;
					}

					_jobProcessor.WriteEvent(despite, System.Diagnostics.EventLogEntryType.Error);
				}

				// user requested service to stop temporarily (or permanently)
				if (_jobProcessor.CheckForAbort())
				{
					// The abort check comes after the current page has been handled, so a stop
					// never leaves a page half-processed.
					return;
				}

				// get more
				spi = new CaptureJobSinglePageImageItem();
			} // non-processed pages in job
		}
		#endregion

		/// <summary>
		/// The ref parameter hands a newly created barcode processor back to DetectZonals for reuse
		/// on the same page.
		/// </summary>
		private RecognitionZone RecognizeZoneUsingZonalProcessor(bool useBarCodeProcessor, CaptureJobSinglePageImageItem spi, DocTypeFieldRecognitionZone z, ref ZonalBarcodeProcessor pageBarcodeProcessor)
		{
			ZonalProcessorBase p;
			if (useBarCodeProcessor)
			{
				if (pageBarcodeProcessor == null)
				{
					var barcodeProcessor = ZonalProcessorBase.CreateZonalBarcodeInstance(_jobProcessor.WorkingFolder);
					barcodeProcessor.BarcodeEngine = BarcodeEngine;
					barcodeProcessor.AdvancedImagePreparationEnabled = AdvancedImagePreparation;
					pageBarcodeProcessor = barcodeProcessor;
				}

				p = pageBarcodeProcessor;
			}
			else
			{
				// A new OCR processor is created for every OCR zone, with no reuse.
				p = ZonalProcessorBase.CreatePluginZonalOcrInstance(_jobProcessor.OcrPlugin, _jobProcessor.WorkingFolder);
			}

			return p.PerformZonalRecognition(z, spi.CaptureJobSinglePageImageItemData.UpToCaptureJobSinglePageImageItem);
		}
	}
}
