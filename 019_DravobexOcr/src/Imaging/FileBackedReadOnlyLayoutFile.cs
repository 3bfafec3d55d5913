using System;
using System.IO.Compression;

using IronOcr;

namespace Dravobex.Ocr.Imaging
{
    public class FileBackedReadOnlyLayoutFile : LayoutFileBase
    {
        // Persistent FilePath used only during the OCR result rebuilding process
        private readonly string FilePath;

        private FileBackedReadOnlyLayoutFile(string filePath)
        {
            FilePath = filePath;
        }

        private static FileBackedReadOnlyLayoutFile FromFileInternal(bool withRecovery, string layoutFilePath, string[] imageFilePaths, out OcrResult ocrResult, OcrEngine engine)
        {
            var ret = new FileBackedReadOnlyLayoutFile(layoutFilePath);
            ret._zipArchive = OpenFileBackedArchive(layoutFilePath);

            ocrResult = withRecovery
                    ? OcrResultFromLayoutFileWithRecovery(ret, imageFilePaths, engine)
                    : OcrResultFromLayoutFileNoRecovery(ret, imageFilePaths);

            return ret;
        }

        public static FileBackedReadOnlyLayoutFile FromFileWithRecovery(string layoutFilePath, string imageFilePath, out OcrResult ocrResult, OcrEngine engine)
            => FromFileWithRecovery(layoutFilePath, new[] { imageFilePath }, out ocrResult, engine);

        public static FileBackedReadOnlyLayoutFile FromFileWithRecovery(string layoutFilePath, string[] imageFilePaths, out OcrResult ocrResult, OcrEngine engine)
            => FromFileInternal(true, layoutFilePath, imageFilePaths, out ocrResult, engine);

        public static FileBackedReadOnlyLayoutFile FromFileNoRecovery(string layoutFilePath, string imageFilePath, out OcrResult ocrResult)
            => FromFileNoRecovery(layoutFilePath, new[] { imageFilePath }, out ocrResult);

        public static FileBackedReadOnlyLayoutFile FromFileNoRecovery(string layoutFilePath, string[] imageFilePaths, out OcrResult ocrResult)
            => FromFileInternal(false, layoutFilePath, imageFilePaths, out ocrResult, null);

        private static ZipArchive OpenFileBackedArchive(string filePath)
            => ZipFile.Open(filePath, ZipArchiveMode.Read);

        private static OcrResult OcrResultFromLayoutFileNoRecovery(FileBackedReadOnlyLayoutFile layoutFile, string[] imagePaths)
            => OcrResultFromLayoutFileWithRecoveryInternal(layoutFile, imagePaths, null, true);

        private static OcrResult OcrResultFromLayoutFileWithRecovery(FileBackedReadOnlyLayoutFile layoutFile, string[] imagePaths, OcrEngine engine)
            => OcrResultFromLayoutFileWithRecoveryInternal(layoutFile, imagePaths, engine, true);

        private static OcrResult OcrResultFromLayoutFileWithRecoveryInternal(FileBackedReadOnlyLayoutFile layoutFile, string[] imagePaths, OcrEngine engine, bool throwOnException)
        {
            OcrResult ret = null;
            Exception cachedException = null;

            try
            {
                Recognition.IronOcrUtil.InitResultLicense();
                ret = OcrResult.FromJson(layoutFile.PageLayoutJson);

                ReflectionHelper.SetNonPublicPropertyByName(ret, "dhhphr", layoutFile.Pdf);
                ReflectionHelper.SetNonPublicPropertyByName(ret, "dhhphs", layoutFile.HOcr);
            }
            catch (Exception ex)
            {
                cachedException = ex;
                Configuration.ExceptionLogger(ex);
            }

            // If no engine was provided then we just return whatever we've got prior
            // this point. If the caller wants to throw on error we will have cached
            // exceptions and gathered information. If no caller specification then
            // the return object will be either be null or whatever was reloaded
            // from storage.
            if (engine == null)
            {
                if (cachedException != null)
                {
                    if (throwOnException) throw cachedException;
                    else return null;
                }
                return ret;
            }

            // If the rebuild executable crashed and returned unusable contents or
            // if we encountered an unrecoverable error, we'll create the Layout
            // file and then reload it.
            //
            // If the ParsedDocument's PageLayout Rect is not a valid image, this caused
            // issues with IronOCR's PageLayout deserialiser and breaks the library.
            //
            // If this returns NULL but no exception then it's likely the source image
            // was either unreadable or blank and the engine gave up processing
            // meaningful data.
            if (cachedException != null || IsOcrResultEmpty(ret))
            {
                var layoutFilePath = layoutFile.FilePath;

                try
                {
                    // Rebuild the Layout file for this page by invoking the recovery process
                    var inputWithOutput = new[] {
                        new CrossProcess.CreateLayoutFilesRequest.InputWithOutput(
                            new OcrInput(imagePaths),
                            layoutFilePath
                        )
                    };

                    if (engine.DocumentRecognition.CreateLayoutFilesExternal(inputWithOutput, out var errorOutput))
                    {
                        // Try again, having forced a rebuild of the Layout file
                        FromFileNoRecovery(layoutFilePath, imagePaths, out ret);
                    }
                    else
                    {
                        throw new OperationFailedException(errorOutput);
                    }
                }
                catch (Exception ex)
                {
                    Configuration.ExceptionLogger(ex);

                    // Layout file rebuild itself failed.
                    if (throwOnException)
                        throw new LayoutUnrecoverableException(layoutFilePath, imagePaths, "Layout file rebuild failed.", ex);
                    return null;
                }

                if (IsOcrResultEmpty(ret))
                {
                    if (throwOnException)
                        throw new LayoutUnrecoverableException(layoutFilePath, imagePaths,
                            "Layout file was rebuilt but the OCR result still contains no pages. The source image may be blank or unreadable.", null);
                    return null;
                }
            }

            return ret;
        }

        private static bool IsOcrResultEmpty(OcrResult ocrResult)
            => ocrResult?.Pages == null || ocrResult.Pages.Length == 0;
    }
}
