/*
 * Wraps GdPicture imaging and OCR objects in scoped calls: each call registers the license key,
 * creates a fresh object, hands it to the callback and disposes it once the callback returns or
 * throws.
 */
using System;

using GdPicture14;

namespace Dravobex.Ocr.Imaging
{
    internal class GdPicture
    {
        #region Scoped Usage

        public static void UseImaging(Action<GdPictureImaging> callback)
            => UseImaging<object>((gdpI) => { callback(gdpI); return null; });

        /// <summary>
        /// The object is disposed on return, so the callback must not keep it or return anything
        /// that reads from it later; the void overloads come here and return null.
        /// </summary>
        public static T UseImaging<T>(Func<GdPictureImaging, T> callback)
        {
            new LicenseManager().RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");
            using (var gdpI = new GdPictureImaging())
            {
                return callback(gdpI);
            }
        }

        public static void UseOcr(Action<GdPictureOCR> callback)
            => UseOcr<object>((gdpOcr) => { callback(gdpOcr); return null; });

        public static T UseOcr<T>(Func<GdPictureOCR, T> callback)
        {
            new LicenseManager().RegisterKEY("YOUR-GDPICTURE-LICENSE-KEY");
            using (var gdpOcr = new GdPictureOCR())
            {
                return callback(gdpOcr);
            }
        }

        #endregion
    }
}
