using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dravobex.Ocr.Imaging;
using Dravobex.Ocr.Imaging.Recognition;

namespace Dravobex.Ocr
{
    /// <summary>
    /// Runs IronOCR out of process: the worker writes a layout file per input and the results are read back from
    /// those files. The layout files live until this engine is disposed.
    /// </summary>
    public sealed class OcrEngine : IDisposable
    {
        private readonly List<string> _layoutFilePaths = new List<string>();

        public DocumentRecognition DocumentRecognition => DocumentRecognition.Instance;

        public IronOcr.OcrResult[] UseIronOcrEngineOutProc(TesseractConfiguration tesseractConfiguration,
            Func<IronTesseractProxy, IronOcr.OcrResult[]> callback)
        {
            return callback(new IronTesseractProxy(this, tesseractConfiguration));
        }

        public void Dispose()
        {
            foreach (string layoutFilePath in _layoutFilePaths)
            {
                FileHandler.RemoveFileSafe(layoutFilePath);
            }
            _layoutFilePaths.Clear();
        }

        /// <summary>
        /// Reads inputs the way an in-process IronTesseract would, one result per input, with the work done by the
        /// worker process.
        /// </summary>
        public sealed class IronTesseractProxy
        {
            private readonly OcrEngine _engine;
            private readonly TesseractConfiguration _tesseractConfiguration;

            internal IronTesseractProxy(OcrEngine engine, TesseractConfiguration tesseractConfiguration)
            {
                _engine = engine;
                _tesseractConfiguration = tesseractConfiguration;
            }

            public IronOcr.OcrResult[] Read(CrossProcess.CreateLayoutFilesRequest.Input[] inputs)
            {
                var inputsWithOutput = inputs.Select(input =>
                {
                    string layoutFilePath = Path.GetTempFileName();
                    _engine._layoutFilePaths.Add(layoutFilePath);
                    return new CrossProcess.CreateLayoutFilesRequest.InputWithOutput(input.OcrInput, layoutFilePath);
                }).ToArray();

                if (!_engine.DocumentRecognition.CreateLayoutFilesExternal(inputsWithOutput, out string errorMessage,
                        _tesseractConfiguration))
                {
                    throw new OperationFailedException(errorMessage);
                }

                return inputsWithOutput.Select(input =>
                {
                    using (FileBackedReadOnlyLayoutFile.FromFileWithRecovery(input.OutputFilePath, input.OcrInput.FilePaths,
                            out IronOcr.OcrResult ocrResult, _engine))
                    {
                        return ocrResult;
                    }
                }).ToArray();
            }
        }
    }
}
