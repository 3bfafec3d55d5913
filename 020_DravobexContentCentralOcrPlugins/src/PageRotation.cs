/*
 * Reads, reconciles and stores a page rotation angle in degrees, normalized into the range 0 to
 * under 360. Read takes the first "rotation" element of a results tree and returns 0 if it is
 * missing or unparsable. Write drops the first such element and appends a new one to the root.
 */
using System.Linq;
using System.Xml.Linq;

namespace Dravobex.ContentCentral.OcrPlugins
{
    internal static class PageRotation
    {
        /// <summary>
        /// Any disagreement falls back to 0; for example, detected 90 with original 180 gives 0.
        /// </summary>
        public static double Corroborate(double detected, double? original) =>
            original == null || original.Value == detected ? detected : 0.0;

        public static double Combine(double detected, double residual)
        {
            // C# remainder keeps the dividend's sign, so -90 stays -90 and the shift makes it 270.
            double angle = (detected + residual) % 360.0;
            if (angle < 0) angle += 360.0;
            return angle;
        }

        public static double Read(XElement results)
        {
            XElement rotationElement = results == null
                ? null
                : results.Descendants("rotation").FirstOrDefault();

            if (rotationElement == null)
                return 0.0;

            if (!double.TryParse(rotationElement.Value,
                                 System.Globalization.NumberStyles.Any,
                                 System.Globalization.CultureInfo.InvariantCulture,
                                 out double value))
                return 0.0;

            value %= 360.0;
            if (value < 0) value += 360.0;
            return value;
        }

        public static void Write(XElement results, double angle)
        {
            XElement existing = results.Descendants("rotation").FirstOrDefault();
            if (existing != null) existing.Remove();
            results.Add(new XElement("rotation", angle));
        }
    }
}
